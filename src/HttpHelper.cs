/*
 * Sends HTTP POST and GET requests through HttpWebRequest and returns the response body decoded as
 * UTF-8 text. The general Post overload does the work for both generic Post<T> overloads. A
 * model's public properties, or a list wrapped under the key "__list__", reach it as a
 * Dictionary<string, object>, and the chosen ContentType turns that into a body. The other POST
 * methods each build a form-encoded or JSON body with their own fixed or configured timeout, and
 * Get<T> hands a converted parameter dictionary to Get, which appends it as a query string. Every
 * method that creates a request closes what it opened in a finally block. The static constructor,
 * the general Post and PostERRORtOrOOT also change process-wide ServicePointManager settings that
 * every request in the process shares.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;

using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// All members are static; the only state they share is ServicePointManager's process-wide
    /// configuration, which several methods here assign.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// Runs once, before the first use of HttpHelper, and raises the process-wide default
        /// per-host connection limit: a limit of 2 becomes 500, while 100 or more stays as it is.
        /// It applies to ServicePoints created afterwards, and the empty catch keeps any exception
        /// from making the type fail to initialize.
        /// </summary>
        static HttpHelper()
        {
            try
            {
                if (System.Net.ServicePointManager.DefaultConnectionLimit < 100)
                {
                    System.Net.ServicePointManager.DefaultConnectionLimit = 500;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Post请求（增强版本，支持JSON、XML、Text、Binary三种内容类型）
        /// </summary>
        /// <typeparam name="T">数据模型类型</typeparam>
        /// <param name="url">目标URL</param>
        /// <param name="data">要发送的数据模型实例（非List类型）</param>
        /// <param name="contentType">内容类型，默认为FormUrlEncoded</param>
        /// <param name="token">可选的认证令牌</param>
        /// <param name="headers">自定义HTTP头字典</param>
        /// <param name="ignoreCertificateErrors">是否忽略SSL证书验证错误</param>
        /// <param name="timeoutSeconds">请求超时时间（秒）</param>
        /// <returns>服务器响应字符串</returns>
        public static string Post<T>(
            string url,
            T data,
            ContentType contentType = ContentType.FormUrlEncoded,
            string token = null,
            Dictionary<string, string> headers = null,
            bool ignoreCertificateErrors = false,
            int timeoutSeconds = 0)
        {
            // 使用现有Post方法重载来处理绝大多数情况
            // 将泛型对象转换为Dictionary
            var dataDict = new Dictionary<string, object>();
            // A null model leaves the dictionary empty, which the general Post sends as an empty
            // form body with ContentLength 0, or as the JSON text {} for Json.
            if (data != null)
            {
                // Reads the public properties of the compile-time type T, not of the runtime
                // object, so a derived instance passed as its base type sends only the base type's
                // properties.
                foreach (var prop in typeof(T).GetProperties())
                {
                    var value = prop.GetValue(data);
                    // Each property name becomes a key with its raw value, e.g. Id = 5 and Name =
                    // null give {Id: 5, Name: null}; the form branch later writes the null as an
                    // empty value, Name=.
                    dataDict[prop.Name] = value;
                }
            }

            // Every option is forwarded unchanged, so the body format is decided entirely by the
            // general Post.
            return Post(url, dataDict, contentType, token, headers, ignoreCertificateErrors, timeoutSeconds);
        }

        /// <summary>
        /// Post请求（增强版本，支持List数据，自动序列化为JSON、XML或Text格式）
        /// </summary>
        /// <typeparam name="T">List中元素的类型</typeparam>
        /// <param name="url">目标URL</param>
        /// <param name="data">要发送的数据列表，将被序列化为JSON、XML或Text字符串</param>
        /// <param name="contentType">内容类型，必须是Json、Xml、Text、Binary、SoapXml或GraphQL之一</param>
        /// <param name="token">可选的认证令牌</param>
        /// <param name="headers">自定义HTTP头字典</param>
        /// <param name="ignoreCertificateErrors">是否忽略SSL证书验证错误</param>
        /// <param name="timeoutSeconds">请求超时时间（秒）</param>
        /// <returns>服务器响应字符串</returns>
        /// <exception cref="ArgumentException">当contentType为FormUrlEncoded或MultipartFormData时抛出</exception>
        public static string Post<T>(
            string url,
            List<T> data,
            ContentType contentType = ContentType.Json,
            string token = null,
            Dictionary<string, string> headers = null,
            bool ignoreCertificateErrors = false,
            int timeoutSeconds = 0)
        {
            // FormUrlEncoded and MultipartFormData are refused because their branch writes each
            // entry's ToString text, which for a list is its type name rather than its items.
            if (contentType != ContentType.Json && contentType != ContentType.Xml &&
                contentType != ContentType.Text && contentType != ContentType.Binary &&
                contentType != ContentType.SoapXml && contentType != ContentType.GraphQL)
            {
                throw new ArgumentException(
                    "List数据只支持Json、Xml、Text、Binary、SoapXml或GraphQL类型的ContentType",
                    nameof(contentType));
            }

            // The list is wrapped as the single entry "__list__", and the general Post recognises
            // exactly this shape and serializes the list itself, so Json sends a list of 1 and 2
            // as [1,2] rather than {"__list__":[1,2]}.
            var dataDict = new Dictionary<string, object>
            {
                { "__list__", data }
            };

            return Post(url, dataDict, contentType, token, headers, ignoreCertificateErrors, timeoutSeconds);
        }

        /// <summary>
        /// Post请求，可自定义
        /// </summary>
        /// <param name="url">目标URL</param>
        /// <param name="data">要发送的数据字典</param>
        /// <param name="contentType">内容类型，默认为FormUrlEncoded</param>
        /// <param name="token">可选的认证令牌</param>
        /// <param name="headers">自定义HTTP头字典</param>
        /// <param name="ignoreCertificateErrors">是否忽略SSL证书验证错误</param>
        /// <param name="timeoutSeconds">请求超时时间（秒）</param>
        /// <returns>服务器响应字符串</returns>
        public static string Post(
            string url,
            Dictionary<string, object> data,
            ContentType contentType = ContentType.FormUrlEncoded,
            string token = null,
            Dictionary<string, string> headers = null,
            bool ignoreCertificateErrors = false,
            int timeoutSeconds = 0)
        {
            // Declared outside the try so the finally block can close whatever was opened before a
            // failure.
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            Stream iStream = null;
            Stream reader = null;
            try
            {
                // 设置TLS版本
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                // A URL whose scheme is not http or https yields another WebRequest type, and the
                // cast then throws InvalidCastException, which bypasses the WebException handler
                // and is not logged.
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                // 处理SSL证书验证
                if (ignoreCertificateErrors)
                {
                    httpWebRequest.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                }

                httpWebRequest.Method = "POST";
                // A positive timeoutSeconds is used as is. Exactly 0 reads the TimeOut app setting
                // and keeps 20 if that is missing or not an integer. A negative value also gives
                // 20 but skips the setting, e.g. -5 means 20 seconds.
                int timeOut = timeoutSeconds > 0 ? timeoutSeconds : 20;
                if (timeoutSeconds == 0)
                {
                    try
                    {
                        // int.Parse throws on a null or non-numeric setting, and the empty catch
                        // then leaves the 20-second value in place.
                        timeOut = int.Parse(ConfigurationManager.AppSettings.Get("TimeOut"));
                    }
                    catch { }
                }
                // The same seconds value, in milliseconds, bounds getting the request stream and
                // response (Timeout) and each stream read or write (ReadWriteTimeout), so 30
                // becomes 30000.
                httpWebRequest.Timeout = timeOut * 1000;
                httpWebRequest.ReadWriteTimeout = timeOut * 1000;
                // Keep-alive lets the connection stay open for later requests to the same host.
                httpWebRequest.KeepAlive = true;

                // 根据内容类型设置Content-Type头
                switch (contentType)
                {
                    case ContentType.FormUrlEncoded:
                        httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                        break;
                    case ContentType.Json:
                        httpWebRequest.ContentType = "application/json";
                        break;
                    case ContentType.Xml:
                        httpWebRequest.ContentType = "application/xml";
                        break;
                    case ContentType.Text:
                        httpWebRequest.ContentType = "text/plain";
                        break;
                    case ContentType.MultipartFormData:
                        httpWebRequest.ContentType = "multipart/form-data";
                        break;
                    case ContentType.Binary:
                        httpWebRequest.ContentType = "application/octet-stream";
                        break;
                    case ContentType.SoapXml:
                        httpWebRequest.ContentType = "text/xml; charset=utf-8";
                        break;
                    case ContentType.GraphQL:
                        httpWebRequest.ContentType = "application/json";
                        break;
                }

                // 添加认证令牌（如果提供）
                if (!string.IsNullOrEmpty(token))
                {
                    // Set before the custom headers, so an Authorization entry in headers replaces
                    // this bearer value.
                    httpWebRequest.Headers["Authorization"] = $"Bearer {token}";
                }

                // 添加自定义头
                if (headers != null)
                {
                    // The indexer overwrites a header of the same name; restricted headers such as
                    // Content-Type or Content-Length make WebHeaderCollection throw
                    // ArgumentException, which is not caught here.
                    foreach (var header in headers)
                    {
                        httpWebRequest.Headers[header.Key] = header.Value;
                    }
                }

                // 根据内容类型构建请求正文
                byte[] requestBody = null;

                // 检查是否是List模式
                bool isListMode = data.ContainsKey("__list__") && data.Count == 1;
                // data must not be null, because ContainsKey is called on it unconditionally. List
                // mode needs "__list__" to be the only key, so a caller's own dictionary of that
                // shape is treated the same way; listData is then the list itself, and otherwise
                // the whole dictionary.
                object listData = isListMode ? data["__list__"] : data;

                switch (contentType)
                {
                    // Both form types produce key=value pairs joined by &, with only the values
                    // URL-encoded and keys written as given, e.g. {a:"x y", b:1} gives a=x+y&b=1.
                    case ContentType.FormUrlEncoded:
                    case ContentType.MultipartFormData:
                        // 表单数据或多部分表单数据（简化版）
                        var formData = new StringBuilder();
                        // index only decides whether a & separator goes before the pair.
                        int index = 0;
                        foreach (var item in data)
                        {
                            if (index > 0)
                                formData.Append("&");
                            formData.AppendFormat("{0}={1}",
                                item.Key,
                                HttpUtility.UrlEncode(item.Value?.ToString()));
                            index++;
                        }
                        requestBody = Encoding.UTF8.GetBytes(formData.ToString());
                        break;

                    // Newtonsoft serializes a dictionary as a JSON object keyed by its keys and a
                    // list as a JSON array.
                    case ContentType.Json:
                    case ContentType.GraphQL:
                        // JSON数据
                        string jsonData = JsonConvert.SerializeObject(listData);
                        requestBody = Encoding.UTF8.GetBytes(jsonData);
                        break;

                    // With more than one entry, or in list mode, the text is the JSON
                    // serialization, e.g. {"a":1,"b":2}. With one entry it is that value's
                    // ToString and the key is dropped. With no entries, or a null value, it is
                    // empty, because FirstOrDefault on an empty dictionary returns a pair whose
                    // Value is null.
                    case ContentType.Xml:
                    case ContentType.Text:
                    case ContentType.SoapXml:
                        // XML数据或文本数据
                        // 对于List数据或多个字段（如数据模型）也使用JSON序列化
                        string textData = isListMode || data.Count > 1
                            ? JsonConvert.SerializeObject(listData)
                            : data.FirstOrDefault().Value?.ToString() ?? string.Empty;
                        requestBody = Encoding.UTF8.GetBytes(textData);
                        break;

                    // Only the first entry counts: a byte[] value is sent unchanged, any other
                    // value is sent as the UTF-8 bytes of its ToString, and an empty dictionary
                    // sends no bytes.
                    case ContentType.Binary:
                        // 二进制数据
                        var binaryData = data.FirstOrDefault().Value as byte[];
                        if (binaryData != null)
                            requestBody = binaryData;
                        else
                            requestBody = Encoding.UTF8.GetBytes(data.FirstOrDefault().Value?.ToString() ?? string.Empty) ;
                        break;

                }

                // 设置内容长度并写入请求正文
                httpWebRequest.ContentLength = requestBody.Length;
                // ContentLength has to be set before GetRequestStream and match the bytes written.
                // The stream is closed before GetResponse so the body is complete, then nulled so
                // the finally block does not close it again.
                iStream = httpWebRequest.GetRequestStream();
                iStream.Write(requestBody, 0, requestBody.Length);
                iStream.Close();
                iStream = null;

                // 获取响应
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // GetResponse throws WebException for error statuses such as 404 or 500, so only
                // successful replies reach this read.
                reader = webResponse.GetResponseStream();

                // The body is decoded as UTF-8 whatever charset the server declares.
                using (var responseStream = new StreamReader(reader, Encoding.UTF8))
                {
                    return responseStream.ReadToEnd();
                }
            }
            catch (WebException webEx)
            {
                // Only WebException is logged here, timeouts included, and throw; rethrows it with
                // its stack trace intact; other exceptions pass through without logging.
                LoggerHelper.Log($"HTTP请求失败: {url}, 错误: {webEx.Message}");
                throw;
            }
            finally
            {
                // 确保资源被正确释放
                try
                {
                    // Runs after the return value is computed as well as after a failure. Closing
                    // an already closed stream is allowed, and the empty catch keeps a cleanup
                    // error from replacing the returned value or the original exception.
                    if (iStream != null) iStream.Close();
                    if (reader != null) reader.Close();
                    if (webResponse != null) webResponse.Close();
                    if (httpWebRequest != null) httpWebRequest.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// Form POST with a fixed 15-second timeout that ignores the TimeOut setting. Unlike the
        /// general Post it sends no token or custom headers, and it uses whatever TLS setting was
        /// last assigned in the process.
        /// </summary>
        public static string Post(string url, Dictionary<string, string> dic)
        {
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            Stream iStream = null;
            Stream reader = null;
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                int timeOut = 15;
                httpWebRequest.Timeout = timeOut * 1000;
                httpWebRequest.ReadWriteTimeout = timeOut * 1000;
                httpWebRequest.KeepAlive = true;

                StringBuilder buffer = new StringBuilder();
                int i = 0;
                // A null dic throws NullReferenceException here, outside the WebException handler.
                // Values are URL-encoded and keys are not, e.g. {id:"7", q:"a&b"} gives
                // id=7&q=a%26b.
                foreach (var item in dic)
                {
                    if (i > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", item.Key, HttpUtility.UrlEncode(item.Value));
                    i++;
                }
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());

                httpWebRequest.ContentLength = data.Length;
                iStream = httpWebRequest.GetRequestStream();
                iStream.Write(data, 0, data.Length);
                iStream.Close();
                iStream = null;

                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                reader = webResponse.GetResponseStream();
                // The StreamReader itself is not disposed; the finally block closes the underlying
                // response stream and the response.
                StreamReader sr = new StreamReader(reader, Encoding.UTF8);

                return sr.ReadToEnd();
            }
            catch (WebException webEx)
            {
                // A timeout becomes a TimeoutException with the WebException as its inner
                // exception, so callers catching only WebException will not see it; other failures
                // are logged and rethrown unchanged.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    LoggerHelper.Log($"HTTP请求超时: {url},错误: {webEx.Message}");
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
                try
                {
                    if (iStream != null) iStream.Close();
                    if (reader != null) reader.Close();
                    if (webResponse != null) webResponse.Close();
                    if (httpWebRequest != null) httpWebRequest.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// Same form POST as the two-argument Post, with a fixed 10-second limit instead of 15.
        /// </summary>
        public static string CheckPost(string url, Dictionary<string, string> dic)
        {
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            Stream iStream = null;
            Stream reader = null;
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                int timeOut = 10;
                httpWebRequest.Timeout = timeOut * 1000;
                httpWebRequest.ReadWriteTimeout = timeOut * 1000;
                httpWebRequest.KeepAlive = true;

                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (var item in dic)
                {
                    if (i > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", item.Key, HttpUtility.UrlEncode(item.Value));
                    i++;
                }
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());

                httpWebRequest.ContentLength = data.Length;
                iStream = httpWebRequest.GetRequestStream();
                iStream.Write(data, 0, data.Length);
                iStream.Close();
                iStream = null;

                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                reader = webResponse.GetResponseStream();

                StreamReader streamReader = new StreamReader(reader, Encoding.UTF8);

                return streamReader.ReadToEnd();
            }
            catch (WebException webEx)
            {
                // Same split as Post: a timeout becomes TimeoutException, and everything else is
                // logged and rethrown.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    LoggerHelper.Log($"HTTP请求超时: {url},错误: {webEx.Message}");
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
                //释放资源
                try
                {
                    if (iStream != null) iStream.Close();
                    if (reader != null) reader.Close();
                    if (webResponse != null) webResponse.Close();
                    if (httpWebRequest != null) httpWebRequest.Abort();
                }
                catch { }
            }
        }
        /// <summary>
        /// HTTP 200 异常 返回
        /// </summary>
        public static string PostERRORtOrOOT(string url, string msg)
        {
            // Sends msg as a JSON body and returns the reply. It returns an empty string on any
            // exception, so the result alone cannot tell a failure from an empty reply.
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            Stream iStream = null;
            Stream reader = null;
            try
            {
                // Assigns the process-wide default connection limit on every call; it applies to
                // ServicePoints created afterwards and overwrites the value the static constructor
                // may have set.
                System.Net.ServicePointManager.DefaultConnectionLimit = 10;

                // ContentLength is counted in UTF-8 here, and the StreamWriter below also writes
                // UTF-8 without a byte order mark by default, so the two match. A null msg throws
                // here and ends in the catch with an empty result.
                byte[] data = Encoding.UTF8.GetBytes(msg);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";

                httpWebRequest.ContentLength = data.Length;
                // The timeout comes from the TimeOut setting when it parses, otherwise 20 seconds;
                // there is no per-call override.
                int timeOut = 20; try { timeOut = int.Parse(ConfigurationManager.AppSettings.Get("TimeOut")); } catch { }
                httpWebRequest.Timeout = timeOut * 1000;
                httpWebRequest.ReadWriteTimeout = timeOut * 1000;
                httpWebRequest.KeepAlive = true;

                iStream = httpWebRequest.GetRequestStream();

                // Closing the writer also closes iStream, which is why iStream is nulled next
                // instead of being closed again in finally.
                StreamWriter swStream = new StreamWriter(iStream);
                swStream.Write(msg);
                swStream.Close();

                iStream = null;

                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                reader = webResponse.GetResponseStream();

                StreamReader sr = new StreamReader(reader,
                    System.Text.Encoding.GetEncoding("utf-8"));

                string strResult = sr.ReadToEnd();
                sr.Close();

                return strResult;
            }
            catch (Exception ex)
            {
                // Every exception type ends here, WebException or not; the log entry joins the
                // exception message, the inner message and the message that was sent.
                LoggerHelper.PayLog("ESerror", ex.Message + ex.InnerException?.Message + msg);
                return "";
            }
            finally
            {

                try
                {
                    if (iStream != null) iStream.Close();
                    if (reader != null) reader.Close();
                    if (webResponse != null) webResponse.Close();
                    if (httpWebRequest != null) httpWebRequest.Abort();
                }
                catch { }
            }
        }
        /// <summary>
        /// x-www-form-urlencoded方式传参,JWT ERP方法
        /// </summary>
        public static string PostERP(string url, Dictionary<string, string> dic, string token)
        {
            // Form POST with a bearer token that is added even when token is null or empty. The
            // reply is parsed as PayRespone and serialized again, so the returned JSON has
            // PayRespone's shape and formatting rather than the server's raw text.
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            Stream iStream = null;
            Stream reader = null;

            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.Headers["Authorization"] = $"Bearer {token}";

                int timeOut = 20; try { timeOut = int.Parse(ConfigurationManager.AppSettings.Get("TimeOut")); } catch { }
                httpWebRequest.Timeout = timeOut * 1000;
                httpWebRequest.ReadWriteTimeout = timeOut * 1000;
                httpWebRequest.KeepAlive = true;

                StringBuilder buffer = new StringBuilder();
                int i = 0;
                foreach (var item in dic)
                {
                    if (i > 0)
                        buffer.Append("&");
                    buffer.AppendFormat("{0}={1}", item.Key, HttpUtility.UrlEncode(item.Value));
                    i++;
                }
                byte[] data = Encoding.UTF8.GetBytes(buffer.ToString());

                httpWebRequest.ContentLength = data.Length;
                iStream = httpWebRequest.GetRequestStream();
                iStream.Write(data, 0, data.Length);
                iStream.Close();
                iStream = null;

                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                reader = webResponse.GetResponseStream();
                StreamReader sr = new StreamReader(reader, Encoding.UTF8);

                // A body that cannot be read as PayRespone JSON throws a JsonException, which is
                // not a WebException and so leaves without logging.
                return JsonConvert.SerializeObject(JsonConvert.DeserializeObject<PayRespone>(sr.ReadToEnd()));
            }
            catch (WebException webEx)
            {
                // Timeouts are logged and wrapped in TimeoutException; other WebExceptions are
                // rethrown without being logged.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    LoggerHelper.Log($"HTTP请求超时: {url}");
                    throw new TimeoutException($"请求超时: {url}", webEx);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                try
                {
                    if (iStream != null) iStream.Close();
                    if (reader != null) reader.Close();
                    if (webResponse != null) webResponse.Close();
                    if (httpWebRequest != null) httpWebRequest.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// 子系统Get
        /// </summary>
        public static string Get<T>(string url, T paras, string token = null, Dictionary<string, string> headers = null)
        {
            // 将参数对象转换为字典
            var dicParams = DictionaryHelper.GetDictionary<T>(paras, true, true);
            // After DictionaryHelper converts the parameter object, the request follows the same
            // path as a call to the dictionary overload.
            return Get(url, dicParams, token, headers);
        }

        /// <summary>
        /// Get请求
        /// </summary>
        public static string Get(string url, Dictionary<string, object> paras = null, string token = null, Dictionary<string, string> headers = null)
        {
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse webResponse = null;
            try
            {
                if (paras != null && paras.Count > 0)
                {
                    string queryString = string.Join("&", paras.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value?.ToString())));
                    url = url + (url.Contains("?") ? "&" : "?") + queryString;
                }
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "GET";

                // The timeout comes from the TimeOut setting or falls back to 20 seconds.
                int timeOut = 20; 
                try { timeOut = int.Parse(ConfigurationManager.AppSettings.Get("TimeOut")); }
                catch { }

                httpWebRequest.Timeout = timeOut * 1000;
                httpWebRequest.ReadWriteTimeout = timeOut * 1000;
                // Unlike the POST methods in this class, keep-alive is off, so the connection
                // closes after this request.
                httpWebRequest.KeepAlive = false;

                // 添加认证令牌（如果提供）
                if (!string.IsNullOrEmpty(token))
                {
                    httpWebRequest.Headers["Authorization"] = $"Bearer {token}";
                }

                // 添加自定义头
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        httpWebRequest.Headers[header.Key] = header.Value;
                    }
                }

                // Error statuses throw WebException here, before any body is read.
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                using (var responseStream = webResponse.GetResponseStream())
                using (var reader = new StreamReader(responseStream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException webEx)
            {
                // The logged and thrown messages carry the url with the query string already
                // appended.
                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    LoggerHelper.Log($"HTTP请求超时: {url}");
                    throw new TimeoutException($"请求超时: {url}", webEx);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // 确保资源被正确释放
                try
                {
                    if (webResponse != null) webResponse.Close();
                    if (httpWebRequest != null) httpWebRequest.Abort();
                }
                catch { }
            }
        }
    }
}
