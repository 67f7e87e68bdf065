/*
 * Fills Data from the data field of a response JSON. Other fields are ignored, and an absent data
 * field leaves Data null.
 */
using Newtonsoft.Json;

namespace com.caltazo.response
{
    /// <summary>
    /// 网关响应信封,data为AES加密的业务响应
    /// </summary>
    public class EncryptedResponse
    {
        public EncryptedResponse(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        [JsonProperty("data")]
        public string Data { get; set; }
    }
}
