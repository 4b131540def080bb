using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Common.Tests
{
    [Collection("StubServer")]
    public class HttpHelperTests
    {
        private const string Base = "http://127.0.0.1:18080/";

        /// <summary>A form value with the characters that form encoding reserves.</summary>
        private const string Reserved = "a&b=c+d 中";

        public class Order
        {
            public string order_id { get; set; }
            public int money { get; set; }
        }

        /// <summary>The stand-in's echo: msg is the method and path, data the request.</summary>
        private static JObject Echo(string answer)
        {
            return JObject.Parse(answer);
        }

        /// <summary>One field of the form body that the stand-in echoed.</summary>
        private static string FormField(string answer, string name)
        {
            // Parses the echoed body as form data, so a value decodes back to what was sent only
            // when the sender escaped &, =, + and the space.
            return HttpUtility.ParseQueryString((string)Echo(answer)["data"]["body"])[name];
        }

        [Fact]
        public void PostGeneric_SendsObjectAsFormFields()
        {
            // Object properties become form fields in declaration order, with the int written as
            // text.
            var echo = Echo(HttpHelper.Post(Base + "form", new Order { order_id = "A1", money = 5 }));

            Assert.Equal("POST /form", (string)echo["msg"]);
            Assert.Equal("application/x-www-form-urlencoded", (string)echo["data"]["contentType"]);
            Assert.Equal("order_id=A1&money=5", (string)echo["data"]["body"]);

            // With ContentType.Xml the same object arrives as its JSON text.
            var xml = Echo(HttpHelper.Post(Base + "form", new Order { order_id = "A1", money = 5 }, ContentType.Xml));
            Assert.Equal("{\"order_id\":\"A1\",\"money\":5}", (string)xml["data"]["body"]);
        }

        [Fact]
        public void PostList_SendsJson_FormUrlEncodedThrows()
        {
            var list = new List<Order> { new Order { order_id = "A1", money = 1 }, new Order { order_id = "A2", money = 2 } };
            var echo = Echo(HttpHelper.Post(Base + "list", list));

            Assert.Equal("application/json", (string)echo["data"]["contentType"]);
            Assert.Equal("[{\"order_id\":\"A1\",\"money\":1},{\"order_id\":\"A2\",\"money\":2}]", (string)echo["data"]["body"]);
            // A list cannot be form encoded; this overload throws ArgumentException instead.
            Assert.Throws<ArgumentException>(() => HttpHelper.Post(Base + "list", list, ContentType.FormUrlEncoded));
        }

        [Fact]
        public void PostDictionary_BodyFollowsContentType_TokenAndHeadersSent()
        {
            var data = new Dictionary<string, object> { { "xml", "<a>1</a>" }, { "other", "x" } };

            // With Json the whole dictionary is serialized, the token goes out as a Bearer
            // authorization, and each extra header is passed through by name.
            var json = Echo(HttpHelper.Post(Base + "dict", data, ContentType.Json, "tok", new Dictionary<string, string> { { "X-Trace", "t1" } }));
            Assert.Equal("{\"xml\":\"<a>1</a>\",\"other\":\"x\"}", (string)json["data"]["body"]);
            Assert.Equal("Bearer tok", (string)json["data"]["authorization"]);
            Assert.Equal("t1", (string)json["data"]["headers"]["X-Trace"]);

            // With Xml only the value under the xml key is sent, as the body itself; without a
            // token no authorization header is sent.
            var xml = Echo(HttpHelper.Post(Base + "dict", new Dictionary<string, object> { { "xml", "<a>1</a>" } }, ContentType.Xml));
            Assert.Equal("application/xml", (string)xml["data"]["contentType"]);
            Assert.Equal("<a>1</a>", (string)xml["data"]["body"]);
            Assert.Null((string)xml["data"]["authorization"]);

            // With Binary the byte array under file is sent raw as octet-stream, so the echo shows
            // its UTF-8 text.
            var bytes = new Dictionary<string, object> { { "file", Encoding.UTF8.GetBytes("raw-bytes") } };
            var binary = Echo(HttpHelper.Post(Base + "dict", bytes, ContentType.Binary));
            Assert.Equal("application/octet-stream", (string)binary["data"]["contentType"]);
            Assert.Equal("raw-bytes", (string)binary["data"]["body"]);
        }

        [Fact]
        public void PostUrlDic_And_CheckPost_SendFormFields()
        {
            var dic = new Dictionary<string, string> { { "a", "1" }, { "b", "2" } };

            Assert.Equal("a=1&b=2", (string)Echo(HttpHelper.Post(Base + "dic", dic))["data"]["body"]);
            // CheckPost encodes the dictionary the same way as Post.
            Assert.Equal("a=1&b=2", (string)Echo(HttpHelper.CheckPost(Base + "check", dic))["data"]["body"]);

            var reserved = new Dictionary<string, string> { { "sign", Reserved } };
            Assert.Equal(Reserved, FormField(HttpHelper.Post(Base + "dic", reserved), "sign"));
            Assert.Equal(Reserved, FormField(HttpHelper.CheckPost(Base + "check", reserved), "sign"));
        }

        [Fact]
        public void PostERRORtOrOOT_SendsJson_EmptyWhenNothingListens()
        {
            var echo = Echo(HttpHelper.PostERRORtOrOOT(Base + "err", "{\"code\":\"500\"}"));
            Assert.Equal("application/json", (string)echo["data"]["contentType"]);
            Assert.Equal("{\"code\":\"500\"}", (string)echo["data"]["body"]);

            // Nothing listens on port 1, so the failed connection yields an empty string instead
            // of an exception.
            Assert.Equal("", HttpHelper.PostERRORtOrOOT("http://127.0.0.1:1/err", "{}"));
        }

        [Fact]
        public void PostERP_NormalisesAnswerToPayRespone_SendsBearer()
        {
            var answer = JObject.Parse(HttpHelper.PostERP(Base + "erp", new Dictionary<string, string> { { "a", "1" } }, "jwt"));

            // Whatever the server answers, the result is re-serialized with exactly code, msg and
            // data, in that order.
            Assert.Equal(new[] { "code", "msg", "data" }, answer.Properties().Select(p => p.Name).ToArray());
            Assert.Equal("POST /erp", (string)answer["msg"]);
            Assert.Equal("Bearer jwt", (string)answer["data"]["authorization"]);
            Assert.Equal(Reserved, FormField(HttpHelper.PostERP(Base + "erp", new Dictionary<string, string> { { "sign", Reserved } }, "jwt"), "sign"));
        }

        [Fact]
        public void Get_SendsQueryAndToken()
        {
            // The space in A 1 is escaped in the query and decodes back; money becomes the text 3.
            var generic = Echo(HttpHelper.Get(Base + "get", new Order { order_id = "A 1", money = 3 }));
            Assert.Equal("A 1", (string)generic["data"]["query"]["order_id"]);
            Assert.Equal("3", (string)generic["data"]["query"]["money"]);

            // A query already in the URL is kept, and the dictionary's pairs are appended after
            // it.
            var echo = Echo(HttpHelper.Get(Base + "get?x=1", new Dictionary<string, object> { { "y", 2 } }, "tok"));
            Assert.Equal("GET /get", (string)echo["msg"]);
            Assert.Equal("1", (string)echo["data"]["query"]["x"]);
            Assert.Equal("2", (string)echo["data"]["query"]["y"]);
            Assert.Equal("Bearer tok", (string)echo["data"]["authorization"]);
        }

        [Fact]
        public void HttpHelperFixed_PostAndGet_TimeoutException()
        {
            Assert.Equal("a=1", (string)Echo(HttpHelperFixed.Post(Base + "fixed", new Dictionary<string, string> { { "a", "1" } }))["data"]["body"]);
            Assert.Equal(Reserved, FormField(HttpHelperFixed.Post(Base + "fixed", new Dictionary<string, string> { { "sign", Reserved } }), "sign"));
            Assert.Equal("2", (string)Echo(HttpHelperFixed.Get(Base + "fixed", new Dictionary<string, object> { { "b", 2 } }))["data"]["query"]["b"]);

            // The slow endpoint delays its answer by ms milliseconds; a timeout argument of 1 ends
            // the wait well before 3000 ms, which surfaces as TimeoutException whether ms goes in
            // the URL or in the dictionary.
            Assert.Throws<TimeoutException>(() => HttpHelperFixed.Post(Base + "slow?ms=3000", new Dictionary<string, string>(), 1));
            Assert.Throws<TimeoutException>(() => HttpHelperFixed.Get(Base + "slow", new Dictionary<string, object> { { "ms", 3000 } }, 1));
        }

        [Fact]
        public void HttpRequestConfig_InitializeGlobalSettings()
        {
            // Both settings are first set to other values so the assertions show that
            // InitializeGlobalSettings changed them; ServicePointManager is process-wide, so the
            // new values stay for later tests.
            ServicePointManager.DefaultConnectionLimit = 2;
            ServicePointManager.Expect100Continue = true;

            HttpRequestConfig.InitializeGlobalSettings();

            Assert.Equal(100, ServicePointManager.DefaultConnectionLimit);
            Assert.False(ServicePointManager.Expect100Continue);
        }
    }
}
