using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;

namespace Common.Tests
{
    /// <summary>The fixed services and the payment gateway, answered by the stand-in.</summary>
    [Collection("StubServer")]
    public class ServiceCallTests
    {
        private const string Base = "http://127.0.0.1:18080/";

        private readonly StubServer.StubServer server;

        public ServiceCallTests(StubServerFixture fixture)
        {
            server = fixture.Server;
        }

        [Fact]
        public void AmapUtil_GetLocationByLngLat_ReturnsCity()
        {
            // Both the text and the numeric overload resolve to a city name; text that is not a
            // coordinate pair yields an empty string.
            Assert.Equal("广州市", AmapUtil.GetLocationByLngLat("113.324520,23.099994"));
            Assert.Equal("深圳市", AmapUtil.GetLocationByLngLat(114.06, 22.54));
            Assert.Equal("", AmapUtil.GetLocationByLngLat("not-a-location"));
        }

        [Fact]
        public void IPHelper_PublicAddressLookups_CacheUnderPUBIP()
        {
            // Counted against the earlier total because the server's request log is shared across
            // tests.
            int before = server.Requests.Count(r => r.Path == "/static/customercare/yourip.asp");

            DataCache.RemoveCache("PUBIP");
            Assert.Equal("127.0.0.1", IPHelper.getIPAddr());
            Assert.Equal("127.0.0.1", IPHelper.GetPidAddr());
            DataCache.RemoveCache("PUBIP");
            Assert.Equal("127.0.0.1", IPHelper.getIPAddrPubic());
            DataCache.RemoveCache("PUBIP");
            Assert.Equal("127.0.0.1", IPHelper.GetPid());

            // Three fetches for four lookups: GetPidAddr reuses the address cached by getIPAddr,
            // and each RemoveCache forces the next lookup to fetch.
            Assert.Equal(before + 3, server.Requests.Count(r => r.Path == "/static/customercare/yourip.asp"));
        }

        [Fact]
        public void IPHelper_PublicAddressLookups_FailedLookupIsCachedEmpty()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Nothing listens on port 1, so the your-IP page cannot be fetched.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            try
            {
                DataCache.RemoveCache("PUBIP");
                Assert.Equal("127.0.0.1", IPHelper.getIPAddr());
                Assert.Equal("", DataCache.GetCache("PUBIP"));
                DataCache.RemoveCache("PUBIP");
                Assert.Equal("127.0.0.1", IPHelper.getIPAddrPubic());
                DataCache.RemoveCache("PUBIP");
                // Unlike the other lookups, GetPid returns the failure as an empty string.
                Assert.Equal("", IPHelper.GetPid());
                Assert.Equal("", DataCache.GetCache("PUBIP"));
            }
            finally
            {
                // Restores the process-wide proxy and drops the cached empty entry so later tests
                // fetch normally.
                WebRequest.DefaultWebProxy = proxy;
                DataCache.RemoveCache("PUBIP");
            }
        }

        [Fact]
        public void HttpHander_HttpGet_PostsOrGetsThePayV2Envelope()
        {
            var order = new SortedDictionary<string, string> { { "order_id", "P100" }, { "money", "15" } };

            // The one-argument call posts the order and joins the answer's code and message;
            // reserved characters in order_id must survive the form encoding.
            Assert.Equal("0订单 P100 金额 15 已受理", new HttpHander().HttpGet(order));
            Assert.Equal("POST", server.Requests.Last().Method);
            Assert.Equal("0订单 P&1=2+3 金额 15 已受理", new HttpHander().HttpGet(new SortedDictionary<string, string> { { "order_id", "P&1=2+3" }, { "money", "15" } }));

            // With two arguments the method-name overload is chosen, so the GET one takes all three.
            Assert.Equal("40001缺少参数 order_id", new HttpHander().HttpGet(new SortedDictionary<string, string> { { "money", "1" } }, Base, "PayV2"));
            Assert.Equal("GET", server.Requests.Last().Method);
            Assert.Equal("/PayV2", server.Requests.Last().Path);

            // A method name the server does not serve returns its HTML error page as the result.
            Assert.Contains("<TITLE>系统错误</TITLE>", new HttpHander().HttpGet(order, Base, "NotXml"));
        }

        [Fact]
        public void AwsHelper_GetAWSContent_UrlDecodesTheBody()
        {
            // The path is sent percent-encoded and the answer comes back decoded.
            Assert.Contains("GET /aws/你好", AwsHelper.GetAWSContent(Base + "aws/%E4%BD%A0%E5%A5%BD"));
        }
    }
}
