/*
 * Reads only status and hmac from decrypted JSON. Other fields are ignored, and malformed JSON
 * makes the constructor throw.
 */
using Newtonsoft.Json;

namespace com.caltazo.response
{
    /// <summary>
    /// 解密后的业务响应
    /// </summary>
    public class PayResponse
    {
        public PayResponse(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("hmac")]
        public string Hmac { get; set; }
    }
}
