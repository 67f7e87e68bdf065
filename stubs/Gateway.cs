// 支付网关的替身(stand-in): 不是网关本身,只在本机(127.0.0.1)替代它的企业对外付款服务,
// 供 src/transferAccount 的三个处理程序运行和测试。订单只保存在内存中。
// 用法: mono Gateway.exe http://127.0.0.1:端口  (在 stubs/ 下运行,读取 server.pfx 和 client.cer)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using com.caltazo;
using Newtonsoft.Json.Linq;

namespace gateway
{
    public class Gateway
    {
        //网关私钥证书和商户公钥证书
        private static readonly string ServerPfx = Path.GetFullPath("server.pfx");
        private static readonly string ClientCer = Path.GetFullPath("client.cer");
        private const string PfxPassword = "your-pfx-password";

        //按requestId保存的订单
        private static readonly Dictionary<string, JObject> Orders = new Dictionary<string, JObject>();

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0].TrimEnd('/') + "/");
            listener.Start();
            Console.WriteLine("gateway stand-in listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string output;
                try
                {
                    JObject answer = Answer(context.Request.Url.AbsolutePath, Verify(context.Request.Headers, body));
                    answer["hmac"] = Rsa.privateSign(ServerPfx, Sign(answer), PfxPassword);
                    //响应数据用新的随机AES密钥加密,密钥用商户公钥RSA加密后放入encryptKey响应头
                    string aesKey = Aes.GenerateRandomNumber(16);
                    context.Response.AddHeader("encryptKey", Rsa.CFCAencryption(ClientCer, aesKey));
                    output = new JObject { ["data"] = Aes.Encrypt(answer.ToString(), aesKey) }.ToString();
                }
                catch (Exception ex)
                {
                    //拒绝请求: HTTP 200,不带encryptKey响应头,响应体说明原因
                    output = new JObject { ["error"] = ex.Message }.ToString();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(output);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        //解密请求并验证hmac,返回去掉hmac的业务数据
        private static JObject Verify(NameValueCollection headers, string body)
        {
            if (string.IsNullOrEmpty(headers["merchantId"]))
                throw new Exception("merchantId header is empty");
            string aesKey = Rsa.CFCADecryption(ServerPfx, headers["encryptKey"], PfxPassword);
            JObject request = JObject.Parse(Aes.Decrypt(body, aesKey));
            string hmac = (string)request["hmac"];
            request.Remove("hmac");
            if (string.IsNullOrEmpty(hmac) || !Rsa.VerifySign(Sign(request), ClientCer, hmac))
                throw new Exception("hmac verify failed");
            return request;
        }

        //按key排序的value拼接串的SHA1
        private static string Sign(JObject data)
        {
            return SHA1.EncryptToSHA1(string.Join("", GetValue.GetValues(data)));
        }

        private static JObject Answer(string path, JObject request)
        {
            string requestId = (string)request["requestId"] ?? "";
            JObject order;
            switch (path)
            {
                case "/transferAccount/order":
                    if (Orders.ContainsKey(requestId))
                        return Failed(request, "requestId already used");
                    order = new JObject
                    {
                        ["status"] = "SUCCESS",
                        ["merchantId"] = request["merchantId"],
                        ["requestId"] = requestId,
                        ["partnerId"] = request["partnerId"],
                        ["orderId"] = Guid.NewGuid().ToString("N"),
                        ["amount"] = request["amount"],
                        ["currency"] = request["currency"]
                    };
                    Orders[requestId] = order;
                    return (JObject)order.DeepClone();
                case "/transferAccount/query":
                    if (!Orders.TryGetValue(requestId, out order))
                        return Failed(request, "order not found");
                    return (JObject)order.DeepClone();
                case "/transferAccount/generateTransferVoucher":
                    order = Orders.Values.FirstOrDefault(o => (string)o["orderId"] == (string)request["orderId"]);
                    if (order == null)
                        return Failed(request, "order not found");
                    JObject voucher = (JObject)order.DeepClone();
                    voucher["voucherNo"] = "V" + Guid.NewGuid().ToString("N");
                    return voucher;
                default:
                    return Failed(request, "unknown service " + path);
            }
        }

        private static JObject Failed(JObject request, string message)
        {
            return new JObject
            {
                ["status"] = "FAILED",
                ["merchantId"] = request["merchantId"],
                ["requestId"] = request["requestId"],
                ["message"] = message
            };
        }
    }
}
