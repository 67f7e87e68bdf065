/*
 * Posts URL-encoded forms to the handler pages. Each reply is read as a heading, a full-width
 * exclamation mark, <br/> and a JSON body. Order places an order under a fresh requestId and
 * returns it, so the query and voucher tests can look up that same order by requestId or orderId.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace tests
{
    /// <summary>
    /// 通过运行中的站点(./run test 启动)像用户提交表单一样调用三个处理程序
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// SITE overrides the base URL. It should have no trailing slash, since /transferAccount/
        /// is appended to it.
        /// </summary>
        private static readonly string Site = Environment.GetEnvironmentVariable("SITE") ?? "http://127.0.0.1:18080";

        private static string Post(string handler, string fields)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                try
                {
                    return client.UploadString(Site + "/transferAccount/" + handler + ".ashx", fields);
                }
                catch (WebException ex)
                {
                    // WebClient throws on an error status, so the error page body is returned
                    // instead for the tests to check.
                    return new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8).ReadToEnd();
                }
            }
        }

        private static JObject Answer(string page, string heading)
        {
            Assert.StartsWith(heading + "！<br/>", page);
            // For 处理成功！<br/>{...}, IndexOf gives 5, and adding the 5 characters of <br/> starts
            // the parse at 10, the opening brace.
            return JObject.Parse(page.Substring(page.IndexOf("<br/>") + 5));
        }

        private static JObject Order(string requestId)
        {
            // amount 12.34 is a string both ways, so it must come back unchanged. notifyUrl is
            // percent-encoded so it stays one form value.
            JObject order = Answer(Post("TransferAccountOrder", "merchantId=M001&requestId=" + requestId + "&partnerId=P001&receiverId=6222021234567890&amount=12.34&currency=CNY&remark=test&notifyUrl=http%3A%2F%2F127.0.0.1%2Fnotify&deputeMark=0"), "处理成功");
            Assert.Equal(requestId, (string)order["requestId"]);
            Assert.Equal("12.34", (string)order["amount"]);
            Assert.NotEmpty((string)order["orderId"]);
            return order;
        }

        [Fact]
        public void PlaceOrder()
        {
            Order(Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void QueryOrder()
        {
            string requestId = Guid.NewGuid().ToString("N");
            JObject order = Order(requestId);

            JObject query = Answer(Post("TransferAccountQuery", "merchantId=M001&requestId=" + requestId + "&partnerId=P001"), "处理成功");
            Assert.Equal((string)order["orderId"], (string)query["orderId"]);
            Assert.Equal("12.34", (string)query["amount"]);
        }

        [Fact]
        public void GenerateTransferVoucher()
        {
            string requestId = Guid.NewGuid().ToString("N");
            string orderId = (string)Order(requestId)["orderId"];

            JObject voucher = Answer(Post("GenerateTransferVoucher", "merchantId=M001&requestId=" + requestId + "&partnerId=P001&orderId=" + orderId), "处理成功");
            Assert.Equal(orderId, (string)voucher["orderId"]);
            Assert.Equal("12.34", (string)voucher["amount"]);
            Assert.NotEmpty((string)voucher["voucherNo"]);
        }

        [Fact]
        public void QueryUnknownRequestIdFails()
        {
            // A fresh requestId has no order, so the page must carry the failure heading.
            Answer(Post("TransferAccountQuery", "merchantId=M001&requestId=" + Guid.NewGuid().ToString("N") + "&partnerId=P001"), "处理失败");
        }

        [Fact]
        public void GatewayRefusalNamesReason()
        {
            string page = Post("TransferAccountQuery", "merchantId=&requestId=" + Guid.NewGuid().ToString("N") + "&partnerId=P001");

            // Checked by substring instead of through Answer, so the exception name and the reason
            // text only need to appear somewhere on the page.
            Assert.Contains("ResponseException", page);
            Assert.Contains("merchantId header is empty", page);
        }
    }
}
