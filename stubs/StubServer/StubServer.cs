// Stand-in for the outside HTTP services that the Common library calls, which cannot be reached
// here: AMap's reverse geocoder (restapi.amap.com), the your-IP page of www.net.cn, the Feishu bot
// webhook (FeishuWebhook), the log collector (EvroLinUpLogAddress) and the payment gateway (PayUrl).
// Any other path echoes the request. It answers by path whatever the Host, so the fixed hosts reach
// it through a defaultProxy setting. Run it as a program (port from the first argument, 18080 by
// default) or start it in-process; it keeps every request it received.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace StubServer
{
    /// <summary>A request as the stand-in received it.</summary>
    public class ReceivedRequest
    {
        public string Method { get; set; }
        public string Url { get; set; }
        public string Path { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string Body { get; set; }
        /// <summary>The query's fields and, for a form post, the body's.</summary>
        public NameValueCollection Fields { get; set; }
    }

    public class StubServer : IDisposable
    {
        // A handful of city centres for the reverse geocoder: province, city, district, adcode, citycode, longitude, latitude.
        private static readonly object[][] Cities =
        {
            new object[] { "广东省", "广州市", "越秀区", "440104", "020", 113.264385, 23.129112 },
            new object[] { "广东省", "深圳市", "福田区", "440304", "0755", 114.057868, 22.543099 },
            new object[] { "北京市", "北京市", "东城区", "110101", "010", 116.407526, 39.904030 },
            new object[] { "上海市", "上海市", "黄浦区", "310101", "021", 121.473701, 31.230416 },
            new object[] { "四川省", "成都市", "青羊区", "510105", "028", 104.066541, 30.572269 },
            new object[] { "浙江省", "杭州市", "上城区", "330102", "0571", 120.155070, 30.274084 },
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();

        /// <summary>Writes one line per request to the console when set.</summary>
        public bool PrintRequests { get; set; }

        public StubServer(int port)
        {
            listener.Prefixes.Add("http://+:" + port + "/");
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            var server = new StubServer(port) { PrintRequests = true };
            server.Start();
            Console.WriteLine("StubServer listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Every request received so far.</summary>
        public List<ReceivedRequest> Requests
        {
            get
            {
                lock (requests)
                {
                    return requests.ToList();
                }
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        // A thread per request: /slow must not hold up the others.
                        new Thread(() => Handle(context)) { IsBackground = true }.Start();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                HttpListenerRequest req = context.Request;
                string body;
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection query = HttpUtility.ParseQueryString(req.Url.Query);
                var fields = new NameValueCollection(query);
                if ((req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                {
                    fields.Add(HttpUtility.ParseQueryString(body));
                }
                var received = new ReceivedRequest
                {
                    Method = req.HttpMethod,
                    Url = req.Url.ToString(),
                    Path = req.Url.AbsolutePath,
                    Headers = req.Headers.AllKeys.ToDictionary(k => k, k => req.Headers[k]),
                    Body = body,
                    Fields = fields
                };
                lock (requests)
                {
                    requests.Add(received);
                }
                if (PrintRequests)
                {
                    Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + received.Method + " " + received.Url + " " + body.Replace("\r", "").Replace("\n", " "));
                }
                Answer(context.Response, received, query, req.RemoteEndPoint.Address.ToString());
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("StubServer: " + ex.Message);
            }
        }

        private static void Answer(HttpListenerResponse response, ReceivedRequest req, NameValueCollection query, string callerIp)
        {
            int status = 200;
            string contentType = "application/json; charset=utf-8";
            Encoding encoding = Encoding.UTF8;
            string text;
            if (req.Path == "/v3/geocode/regeo")
            {
                // AMap requires a key parameter and rejects a request without a valid one; this
                // handler reads only location and answers whatever key is sent.
                text = JsonConvert.SerializeObject(Regeo(req.Fields["location"]));
            }
            else if (req.Path == "/static/customercare/yourip.asp")
            {
                contentType = "text/html; charset=gbk";
                encoding = Encoding.GetEncoding("gbk");
                // Shows the address the listener saw the request come from, which behind a local
                // proxy is a local one, whereas the real page shows the caller's public address.
                text = "<html><head><meta charset=\"gbk\"></head><body><p>您的本地上网IP是：<font color=\"red\">" + callerIp + "</font></p></body></html>";
            }
            else if (req.Path.StartsWith("/open-apis/bot/v2/hook/"))
            {
                // Any hook token and any body get success here, whereas Feishu answers an unknown
                // token with a non-zero error code.
                text = "{\"code\":0,\"msg\":\"success\"}";
            }
            else if (req.Path.StartsWith("/xml/PayLog/"))
            {
                // Like a search index, an index name must be all lower case.
                string index = req.Fields["Index"];
                if (index != null && index != index.ToLowerInvariant())
                {
                    status = 400;
                    text = "{\"error\":\"invalid_index_name_exception\",\"index\":" + JsonConvert.ToString(index) + "}";
                }
                else
                {
                    contentType = "text/plain; charset=utf-8";
                    text = "ok";
                }
            }
            else if (req.Path == "/PayV2")
            {
                contentType = "text/xml; charset=utf-8";
                string orderId = req.Fields["order_id"];
                text = string.IsNullOrEmpty(orderId)
                    ? "<WU_ROOT><BODY><HEAD><CODE>40001</CODE><MESSAGE>缺少参数 order_id</MESSAGE></HEAD></BODY></WU_ROOT>"
                    : "<WU_ROOT><BODY><HEAD><CODE>0</CODE><MESSAGE>订单 " + SecurityElement.Escape(orderId) + " 金额 " + SecurityElement.Escape(req.Fields["money"] ?? "") + " 已受理</MESSAGE></HEAD></BODY></WU_ROOT>";
            }
            else if (req.Path == "/slow")
            {
                Thread.Sleep(int.Parse(req.Fields["ms"] ?? "0"));
                contentType = "text/plain; charset=utf-8";
                text = "slow";
            }
            else
            {
                text = JsonConvert.SerializeObject(new
                {
                    code = "0",
                    msg = req.Method + " " + req.Path,
                    data = new
                    {
                        contentType = req.Headers.ContainsKey("Content-Type") ? req.Headers["Content-Type"] : null,
                        authorization = req.Headers.ContainsKey("Authorization") ? req.Headers["Authorization"] : null,
                        headers = req.Headers,
                        query = query.AllKeys.Where(k => k != null).ToDictionary(k => k, k => query[k]),
                        body = req.Body
                    }
                });
            }
            byte[] bytes = encoding.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>AMap's answer for the nearest city centre, or its error shape when the location is missing or unparsable.</summary>
        private static object Regeo(string location)
        {
            string[] parts = (location ?? "").Split(',');
            double lng, lat;
            if (parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lng)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat))
            {
                return new { status = "0", info = "INVALID_PARAMS", infocode = "20000" };
            }
            // Whatever the distance, the answer is the nearest of six centres by squared degree
            // difference. For 113.3245,23.1000, Guangzhou's 0.0045 beats Shenzhen's 0.85, while
            // real AMap describes the place itself.
            object[] city = Cities.OrderBy(c => Math.Pow((double)c[5] - lng, 2) + Math.Pow((double)c[6] - lat, 2)).First();
            return new
            {
                status = "1",
                info = "OK",
                infocode = "10000",
                regeocode = new
                {
                    formatted_address = (string)city[0] + city[1] + city[2],
                    addressComponent = new { province = city[0], city = city[1], district = city[2], adcode = city[3], citycode = city[4] }
                }
            };
        }
    }
}
