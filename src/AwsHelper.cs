/*
 * Fetches a URL by HTTP GET and returns its body read as UTF-8 and then URL-decoded. The timeout
 * comes from the TimeOut app setting, in seconds.
 */
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Common
{
    public class AwsHelper
    {
        /// <summary>
        /// 获取AWS内容
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetAWSContent(string url)
        {
            string content = string.Empty;
            // This sets the protocol on the process-wide ServicePointManager, not only on this
            // request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(url);
            wReq.Method = "GET";
            wReq.ContentType = "text/html;charset=UTF-8";
            var stime = 20;
            try
            {
                // A missing or non-numeric setting throws inside int.Parse and is swallowed, which
                // leaves the 20-second default. A setting of 30 gives a 30000 ms timeout.
                stime = int.Parse(ConfigurationManager.AppSettings.Get("TimeOut"));
            }
            catch { }
            wReq.Timeout = (stime * 1000);
            
            // Errors from the request are not caught here and reach the caller.
            HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse();
            Stream s = wResp.GetResponseStream();
            StreamReader objReader = new StreamReader(s, Encoding.UTF8);
            content = objReader.ReadToEnd();
            objReader.Close();
            s.Close();
            wResp.Close();
            if (!string.IsNullOrEmpty(content))
            {
                content = HttpUtility.UrlDecode(content);
                return content;
            }
            else
            {
                return "";
            }
        }
    }
}
