/*
 * Shared request fields. Json renders them as camel-case JSON of the runtime type, so subclass
 * fields are included, MerchantId becomes merchantId, and nulls are written as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace com.caltazo.entity
{
    /// <summary>
    /// 查询接口入参;下单和获取凭证入参在此之上增加字段
    /// </summary>
    public class QueryEntity
    {
        public string MerchantId { get; set; }
        public string RequestId { get; set; }
        public string PartnerId { get; set; }
        public string Hmac { get; set; }

        /// <summary>
        /// 入参的JSON,key与表单字段同名,每次读取时重新生成
        /// </summary>
        [JsonIgnore]
        public string Json
        {
            get { return JsonConvert.SerializeObject(this, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() }); }
        }
    }
}
