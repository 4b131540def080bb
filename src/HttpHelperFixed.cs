/*
 * Sends form POST and query-string GET requests and returns the response body decoded as UTF-8.
 * Each method creates a fresh HttpWebRequest and sets its method and content type. It then hands
 * the request to HttpRequestConfig.ConfigureRequest for timeout, connection, redirect and
 * decompression settings before any stream is opened or any response requested. A timed-out
 * WebException is logged and rethrown as TimeoutException, any other WebException is logged and
 * rethrown as is, and the finally block closes the response and aborts the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace Common
{
    /// <summary>
    /// HTTP请求工具类
    /// 提供连接池优化、超时控制等功能
    /// </summary>
    public class HttpHelperFixed
    {
        /// <summary>
        /// 推荐的POST请求方法
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="dic">表单参数字典</param>
        /// <param name="timeoutSeconds">超时时间</param>
        /// <returns>响应内容</returns>
        /// <exception cref="WebException">请求失败时抛出</exception>
        public static string Post(string url, Dictionary<string, string> dic, int timeoutSeconds = 0)
        {
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            Stream iStream = null;
            Stream reader = null;
            
            try
            {
                // ConfigureRequest has to run after Create and before GetRequestStream, since
                // HttpWebRequest rejects these property changes once the request has started; a
                // timeoutSeconds of 0 or less defers to the TimeOut setting.
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                
                // 使用统一的配置方法
                HttpRequestConfig.ConfigureRequest(httpWebRequest, timeoutSeconds);

                // 构建请求参数
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                // Values are URL-encoded and keys are not, e.g. {a:"1", b:"x y"} gives a=1&b=x+y;
                // an empty dic gives an empty body with ContentLength 0.
                foreach (var item in dic)
                {
                    if (i > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", item.Key, HttpUtility.UrlEncode(item.Value));
                    i++;
                }
                
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());
                httpWebRequest.ContentLength = data.Length;
                
                // 写入请求数据
                iStream = httpWebRequest.GetRequestStream();
                iStream.Write(data, 0, data.Length);
                iStream.Close();
                iStream = null;

                // 获取响应
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                reader = webResponse.GetResponseStream();
                
                // Disposing the StreamReader closes the response stream, so the reader.Close in
                // finally closes it a second time, which Stream allows.
                using (StreamReader sr = new StreamReader(reader, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (WebException webEx)
            {
                // Both branches log; only the timeout case changes the exception type.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    LoggerHelper.Log($"HTTP请求超时: {url}");
                    throw new TimeoutException($"请求超时: {url}", webEx);
                }
                else
                {
                    LoggerHelper.Log($"HTTP请求失败: {url}, 错误: {webEx.Message}");
                    throw;
                }
            }
            finally
            {
                // 确保资源被正确释放
                if (iStream != null) iStream.Close();
                if (reader != null) reader.Close();
                if (webResponse != null) webResponse.Close();
                if (httpWebRequest != null) httpWebRequest.Abort();
            }
        }

        /// <summary>
        /// 推荐的GET请求方法
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="paras">查询参数</param>
        /// <param name="timeoutSeconds">超时时间</param>
        /// <returns>响应内容</returns>
        /// <exception cref="WebException">请求失败时抛出</exception>
        public static string Get(string url, Dictionary<string, object> paras = null, int timeoutSeconds = 0)
        {
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            
            try
            {
                // 构建查询字符串
                if (paras != null && paras.Count > 0)
                {
                    // Null or empty paras leave url unchanged; otherwise the pairs are joined with
                    // & and added after ?, or after & when url already contains ?.
                    string queryString = string.Join("&", 
                        paras.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value?.ToString())));
                    url = url + (url.Contains("?") ? "&" : "?") + queryString;
                }
                
                // ConfigureRequest turns redirects off, so a 3xx reply is returned with its own
                // body instead of being followed.
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "GET";

                // 使用统一的配置方法
                HttpRequestConfig.ConfigureRequest(httpWebRequest, timeoutSeconds);

                // 获取响应
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                
                using (var responseStream = webResponse.GetResponseStream())
                using (var reader = new StreamReader(responseStream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException webEx)
            {
                // The logged and thrown messages carry the full url, query string included.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    LoggerHelper.Log($"HTTP请求超时: {url}");
                    throw new TimeoutException($"请求超时: {url}", webEx);
                }
                else
                {
                    LoggerHelper.Log($"HTTP请求失败: {url}, 错误: {webEx.Message}");
                    throw;
                }
            }
            finally
            {
                // 确保资源被正确释放
                if (webResponse != null) webResponse.Close();
                if (httpWebRequest != null) httpWebRequest.Abort();
            }
        }
    }
}
