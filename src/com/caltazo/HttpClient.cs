/*
 * Wraps one HttpWebRequest that posts an encrypted body and turns the encrypted reply back into
 * plain JSON. A constructor sets the headers and a 300-second timeout. Post then writes the body
 * and reads the reply. It RSA-decrypts the AES key carried in the reply's encryptKey header with
 * the client pfx, and uses that key to AES-decrypt the reply's data field. Each instance can send
 * only one request, because an HttpWebRequest cannot be reused once its response has been read.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using com.caltazo.response;
using com.caltazo.exception;

namespace com.caltazo
{
    public class HttpClient
    {
        private readonly HttpWebRequest _request;
        public HttpClient(string url, string contentType)
        {
            this._request = (HttpWebRequest)WebRequest.Create(url);
            this._request.ContentType = contentType;
            this._request.Method = "POST";
            this._request.Timeout = 300 * 1000;
        }

        /// <summary>
        /// The encryptKey header carries the caller's RSA-encrypted AES key, which the server needs
        /// in order to read the AES-encrypted body.
        /// </summary>
        public HttpClient(string url, string merchantId, string encryptKey, string requestId, string partnerId)
        {
            this._request = (HttpWebRequest)WebRequest.Create(url);

            //contentType要求使用下面这种方式
            this._request.ContentType = "application/vnd.sydetec-v3.0+json";
            this._request.Headers.Add("encryptKey", encryptKey);
            this._request.Headers.Add("merchantId", merchantId);
            this._request.Headers.Add("requestId", requestId);
            this._request.Headers.Add("partnerId", partnerId);
            this._request.Method = "POST";
            this._request.Timeout = 300 * 1000;
        }
        public string Post(string data, string privatepfxpath, string pfxPassword)
        {
            byte[] byteData = Encoding.GetEncoding("UTF-8").GetBytes(data);
            Stream writer = this._request.GetRequestStream();
            writer.Write(byteData, 0, byteData.Length);
            writer.Close();
            // Called outside the try block, so a WebException from a timeout or an error status
            // reaches the caller as is and is not wrapped in UnknownException.
            HttpWebResponse response = (HttpWebResponse)this._request.GetResponse();
            StringBuilder result = new StringBuilder();
            string output = "";
            try
            {
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8"));
                result.Append(sr.ReadToEnd());
                String encryptKey = response.Headers["encryptKey"];
                // A reply without this header is treated as a plain error, and its raw body
                // becomes the exception message.
                if (string.IsNullOrEmpty(encryptKey))
                {
                    throw new ResponseException(result.ToString());
                }
                //返回的EncryptKey请求头(base64编码)通过网关服务私钥解密，得到商户的AES签名和验签密钥
                String aesString = Rsa.CFCADecryption(privatepfxpath, encryptKey, pfxPassword);
                EncryptedResponse resp = new EncryptedResponse(result.ToString());
                //返回的数据体需要通过AES解密,得到业务响应的json数据
                output = Aes.Decrypt(resp.Data, aesString);

            }
            catch (ResponseException)
            {
                // Rethrown unchanged so that the general handler below does not wrap the
                // missing-header case.
                throw;
            }
            catch (Exception ex)
            {
                throw new UnknownException(ex.Message, ex);
            }
            finally
            {
                // Runs on every path, including the rethrows, so the response is always released.
                response.Close();
            }
            return output;
        }
    }
}
