/*
 * Sends form-encoded requests to a remote service and returns the text content of its XML reply.
 * The two-argument HttpGet posts to the base URL from CustomParameterHelper through HttpPostPay.
 * The three-argument one builds a query string and issues a GET against a base URL the caller
 * supplies. Both append the method name and "?" to the base. Either HttpGet turns failures into an
 * XML error envelope string instead of an exception, so callers get plain inner text on success
 * and raw markup on error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;

namespace Common
{
    public class HttpHander
    {
        /// <summary>
        ///     验证SSL证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
            System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a server certificate only when no SSL policy error was reported; the GET
            // overload installs this method as the process-wide validation callback.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        ///     // http post请求
        /// </summary>
        /// <param name="sParams"></param>
        /// <param name="method">接口名称</param>
        /// <returns></returns>
        public string HttpGet(SortedDictionary<string, string> sParams, string method = "PayV2")
        {
            try
            {
                // A two-argument call binds to this overload rather than the Url one, because C#
                // prefers the candidate that needs no default filled in, so the second string is
                // the method name.
                var url = CustomParameterHelper.PayUrl + method + "?";
                return HttpPostPay(url, sParams);
            }
            catch (Exception ex)
            {
                // CODE is 200 even for this error, so callers must read TITLE and MESSAGE; the
                // message is the exception text directly followed by any inner exception text.
                return "<WU_ROOT><BODY><HEAD xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                       "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><TYPE>REMOTEACCESS</TYPE><CODE>200</CODE>" +
                       $"<TITLE>系统错误</TITLE><MESSAGE>{ex.Message + ex.InnerException?.Message}</MESSAGE></HEAD></BODY></WU_ROOT>";
            }
        }

        /// <summary>
        /// 支付接口专用请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static string HttpPostPay(string url, SortedDictionary<string, string> parameters)
        {
#pragma warning disable SYSLIB0014 // 类型或成员已过时
            // Unlike the Url overload, this path installs no certificate callback and catches
            // nothing, so network and XML errors propagate to the caller.
            var req = (HttpWebRequest)WebRequest.Create(url);
#pragma warning restore SYSLIB0014 // 类型或成员已过时

            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            // The timeout is fixed at 20 seconds and does not use the TimeOut app setting that the
            // GET overload reads.
            req.Timeout = 20000;

            //请求数据转码 
            var strContent = string.Join("&", parameters.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value)));

            // Pairs are joined in SortedDictionary key order; values are URL-encoded, keys are not.
            var data = Encoding.UTF8.GetBytes(strContent);

            //设置长度
            req.ContentLength = data.Length;
            //写入请求流
            using (var stream = req.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
                stream.Dispose();
            }

            // 获得响应流
            string str;
            string strResult = "";
            // The response is read line by line and joined without newlines before parsing.
            using (var webResponse = (HttpWebResponse)req.GetResponse())
            using (var sr = webResponse.GetResponseStream())
#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
            using (var reader = new StreamReader(sr, Encoding.UTF8))
            {
                while ((str = reader.ReadLine()) != null)
                {
                    strResult += str;
                }
            }
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
            XmlDocument doc = new XmlDocument();
            // LoadXml throws if the body is not well-formed XML; InnerText then joins all text
            // nodes into one string and drops element names.
            doc.LoadXml(strResult);
            return doc.InnerText;
        }

        /// <summary>
        ///     // http get请求
        /// </summary>
        /// <param name="sParams"></param>
        /// <param name="Url"></param>
        /// <param name="method">接口名称</param>
        /// <returns></returns>
        public string HttpGet(SortedDictionary<string, string> sParams, string Url, string method = "PayV2")
        {
            try
            {
                // The method name and "?" are appended to the caller's base, so with the default
                // the URL becomes base + "PayV2?", followed by the encoded parameters.
                Url = Url + method + "?";

                if (Url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // The assignment is global to ServicePointManager, so it affects every later
                    // HTTPS request in the process, not just this one.
                    ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                }

                // Keys follow SortedDictionary order and values are URL-encoded; e.g. {a:"1", b:"x
                // y"} yields "a=1&b=x+y&", and the trailing & is trimmed next.
                var paramList = sParams.Keys.Aggregate(string.Empty, (current, key) => current + (key + "=" + HttpUtility.UrlEncode(sParams[key]) + "&"));
                paramList = paramList.TrimEnd('&');
#pragma warning disable SYSLIB0014 // 类型或成员已过时
                var req = (HttpWebRequest)WebRequest.Create(Url + paramList);
#pragma warning restore SYSLIB0014 // 类型或成员已过时
                req.Method = "GET";

                var TimeOut = 20;
                try
                {
                    // A missing or non-numeric setting makes int.Parse throw, and the default of
                    // 20 stays.
                    TimeOut = int.Parse(ConfigurationManager.AppSettings.Get("TimeOut"));
                }
                catch
                {
                }

                // TimeOut is in seconds and converted here: a setting of "30" gives 30000 ms.
                req.Timeout = TimeOut * 1000;
                req.ContentType = "application/x-www-form-urlencoded";

                // 获得响应流
                using (var webResponse = (HttpWebResponse)req.GetResponse())
                using (var sr = webResponse.GetResponseStream())
                using (var reader = new StreamReader(sr, Encoding.GetEncoding("utf-8")))
                {
                    // The whole body is read at once, unlike the line-joining loop in HttpPostPay,
                    // so line breaks reach the XML parser.
                    var strResult = reader.ReadToEnd();

                    reader.Close();
                    sr.Close();

                    var doc = new XmlDocument();
                    doc.LoadXml(strResult);
                    return doc.InnerText;
                }
            }
            catch (Exception ex)
            {
                return "<WU_ROOT><BODY><HEAD xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                       "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><TYPE>REMOTEACCESS</TYPE><CODE>200</CODE>" +
                       $"<TITLE>系统错误</TITLE><MESSAGE>{ex.Message + ex.InnerException?.Message}</MESSAGE></HEAD></BODY></WU_ROOT>";
            }
        }
    }
}
