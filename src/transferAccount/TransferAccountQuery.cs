/*
 * Handles a form post that queries a transfer and writes the reply to the page. The request holds
 * only the merchant, request and partner ids. It is signed over its sorted values with the client
 * pfx and sent AES-encrypted, with the AES key RSA-encrypted under the server certificate in a
 * header. The reply is accepted only after its hmac-free values hash and verify against the server
 * certificate, and only SUCCESS or FAILED is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.caltazo;
using com.caltazo.entity;
using com.caltazo.response;
using com.caltazo.exception;
using Newtonsoft.Json.Linq;
using System.Text;


namespace transferAccount
{
    /// <summary>
    /// 企业对外付款到银行卡--查询Demo
    /// </summary>
    public class TransferAccountQuery : BaseRequest
    {
        public override void OnProcessRequest(HttpContext context)
        {
            //支付测试域名
            string url = System.Web.Configuration.WebConfigurationManager.AppSettings["gatewayUrl"] + "/transferAccount/query";

            //-----------------数据签名-产品服务及其私钥-------------
            //2.如果需要进行签名请设置私钥证书路径和私钥证书密码；
            //私钥pfx证书路径
            string privatepfxpath = System.Web.HttpContext.Current.Server.MapPath("../cfca/client.pfx");
            //私钥证书密码
            string pfxpassword = "your-pfx-password";
            //---------------------------------------------------

            //-------------ClientEncryptKey产品服务中心公钥、数据RSA加密--------------
            //1.下载支付-产品服务中心公钥
            //公钥cer证书路径
            string publicKeyPath = System.Web.HttpContext.Current.Server.MapPath("../cfca/server.cer");

            //2.生成16位的随机串
            String aesData = Aes.GenerateRandomNumber(16);
            //3.使用产品服务中心公钥对“随机串”进行RSA加密
            String encryptKey = Rsa.CFCAencryption(publicKeyPath, aesData);
            //---------------------------------------------------

            //2.产品服务查询接口基准数据------------------------------
            QueryEntity order = new QueryEntity();
            // These three form values also feed the HTTP headers below; a missing one stays null.
            order.MerchantId = context.Request.Form["merchantId"];
            order.RequestId = context.Request.Form["requestId"];
            order.PartnerId = context.Request.Form["partnerId"];

            //--------------发送Http请求-----------------------
            //1.产品服务请求基准数据

            //（1）将请求接口入参数据按JSON的key排序
            JObject obj = JObject.Parse(order.Json);
            // Flattening sorts keys and appends "#" after each non-empty scalar, giving the exact
            // string the signature covers.
            var list = GetValue.GetValues(obj);
            string allvalue = string.Join("", list);//排序拼装
            string signvalue = SHA1.EncryptToSHA1(allvalue);
            //（2）使用CFCA私钥对拼接字符按RSA算法进行加密获得hmac
            String hmac = Rsa.privateSign(privatepfxpath, signvalue, pfxpassword);
            //3.请求接口hmac签名
            order.Hmac = hmac;

            //拼接数据
            StringBuilder sb = new StringBuilder();
            sb.Append(allvalue);
            sb.Append(hmac);
            sb.Append("#");


            //2.产品服务网关请求Http
            //（1）设置网关请求URL
            //URL,支付分配的测试环境商户号，CFCA公钥文件路径，随机数，企业编号，服务编码
            String merchantId = context.Request.Form["merchantId"];
            String requestId = context.Request.Form["requestId"];
            String partnerId = context.Request.Form["partnerId"];

            // Uses the aesData sent RSA-encrypted in the encryptKey header; order.Json is read
            // after Hmac is set.
            String dataAes = Aes.Encrypt(order.Json, aesData);

            //3.2 调用httpClient接口
            HttpClient http = new HttpClient(url, merchantId, encryptKey, requestId, partnerId);

            // Throws ResponseException if the reply has no encryptKey header and UnknownException
            // if decrypting it fails; otherwise returns the plain reply JSON.
            String result = http.Post(dataAes, privatepfxpath, pfxpassword);

            // 产品服务响应结果基准数据(result)

            //（1）获取响应结果基准数据，得到hmac后将hmac移除基准数据
            JObject jresult = JObject.Parse(result);
            // Removing hmac lets the remaining values be hashed the same way the server hashed
            // them before signing.
            jresult.Remove("hmac");

            //（2）将响应结果基准数据结构化后按JSON的key进行排序
            JObject newResult = JObject.Parse(jresult.ToString());
            // The re-parsed copy no longer holds hmac, so its flattened values match what the
            // signature covers.
            var listResult = GetValue.GetValues(newResult);
            string resultValue = string.Join("", listResult);
            //（3）根据产品服务定义，对排序后的value值拼接字符串进行SHA1加密
            String signResultvalue = SHA1.EncryptToSHA1(resultValue);

            //（4）使用CFCA公钥验签
            PayResponse resp = new PayResponse(result);
            // Verification precedes the status check, so a reply that fails it throws
            // HmacVerifyException whatever its status.
            bool success = Rsa.VerifySign(signResultvalue, publicKeyPath, resp.Hmac);
            if (!success)
                throw new HmacVerifyException(result);
            //(5)返回信息
            if (resp.Status == "SUCCESS")
            {
                context.Response.Clear();
                context.Response.Write("处理成功！<br/>");
                context.Response.Write(result);
            }
            else if (resp.Status == "FAILED")
            {
                context.Response.Clear();
                context.Response.Write("处理失败！<br/>");
                context.Response.Write(result);
            }
            else
            {
                // Statuses other than SUCCESS or FAILED, including a missing one, raise
                // ResponseException with the raw reply.
                throw new ResponseException(result);
            }
        }

    }
}
