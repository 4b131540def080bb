/*
 * Holds the settings that HttpHelperFixed applies to each request, along with process-wide
 * ServicePointManager defaults. ConfigureRequest takes the caller's positive timeout or
 * GetConfigTimeout's result, turns off keep-alive and redirects, and enables gzip and deflate
 * decompression. It also tunes the request's ServicePoint, which requests to the same host share.
 * InitializeGlobalSettings changes defaults for the whole process, including a connection limit
 * that HttpHelper also assigns, so whichever write happens last decides it.
 */
using System;
using System.Configuration;
using System.Net;

namespace Common
{
    /// <summary>
    /// HTTP请求配置类，统一管理所有HTTP连接的配置参数
    /// </summary>
    public static class HttpRequestConfig
    {
        /// <summary>
        /// Fallback, in seconds, when the TimeOut setting is missing, not an integer, or cannot be
        /// read.
        /// </summary>
        private static readonly int DefaultTimeout = 20;
        private static readonly int MaxConnectionLimit = 100;
        
        /// <summary>
        /// 配置HTTP请求的连接参数和超时设置
        /// </summary>
        /// <param name="request">HTTP请求对象</param>
        /// <param name="timeoutSeconds">超时时间（秒），0表示使用配置文件中的设置</param>
        public static void ConfigureRequest(HttpWebRequest request, int timeoutSeconds = 0)
        {

            // 设置超时时间
            int timeout = timeoutSeconds > 0 ? timeoutSeconds : GetConfigTimeout();
            request.Timeout = timeout * 1000;
            request.ReadWriteTimeout = timeout * 1000;

            // 配置连接池
            request.KeepAlive = false; // 关闭HTTP连接复用 在发生 100-continue 时复用连接可能会导致一些问题
            // These assignments change the ServicePoint shared by every request to the same
            // scheme, host and port, so they also affect requests that were not configured here.
            if (request.ServicePoint != null)
            {
                //如果ServicePoint已经关闭了，Send时会报“无法连接到服务器”的异常，所以每次调用方法都要重新创建HttpWebRequest对象
                request.ServicePoint.ConnectionLimit = MaxConnectionLimit;
                request.ServicePoint.MaxIdleTime = 5000; // 减少空闲超时时间
                
                // 禁用Nagle算法和100-continue
                request.ServicePoint.UseNagleAlgorithm = false;
                request.ServicePoint.Expect100Continue = false;
            }

            request.AllowAutoRedirect = false;

            // 启用GZip和Deflate自动解压缩
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

        /// <summary>
        /// 从配置文件获取超时时间
        /// </summary>
        /// <returns>超时时间（秒）</returns>
        private static int GetConfigTimeout()
        {
            try
            {
                string timeoutStr = ConfigurationManager.AppSettings.Get("TimeOut");
                // Any integer that parses is returned unchanged, with no range check. A missing or
                // non-numeric value returns 20 without logging; only an exception while reading
                // the configuration is logged.
                if (!string.IsNullOrEmpty(timeoutStr) && int.TryParse(timeoutStr, out int timeout))
                {
                    return timeout;
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Log($"获取超时配置失败: {ex.Message}，使用默认值{DefaultTimeout}秒");
            }
            return DefaultTimeout;
        }

        /// <summary>
        /// 初始化全局HTTP配置
        /// </summary>
        public static void InitializeGlobalSettings()
        {
            // 设置全局连接限制
            ServicePointManager.DefaultConnectionLimit = MaxConnectionLimit;

            // 设置TLS版本
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            // 禁用Expect100Continue头
            ServicePointManager.Expect100Continue = false;

            // 设置DNS刷新时间
            ServicePointManager.DnsRefreshTimeout = 120000; // 2分钟

            LoggerHelper.Log("HTTP全局配置初始化完成");
        }
    }
}
