/*
 * Exposes the PayUrl and IPV4 appSettings entries as properties; a missing key yields null,
 * because NameValueCollection.Get returns null for an unknown name.
 */
using System.Configuration;

namespace Common
{
    /// <summary>
    /// 自定义配置参数（appSettings）
    /// </summary>
    public static class CustomParameterHelper
    {
        /// <summary>
        /// 支付网关地址
        /// </summary>
        public static string PayUrl
        {
            get { return ConfigurationManager.AppSettings.Get("PayUrl"); }
        }

        /// <summary>
        /// 本机配置的IPV4地址
        /// </summary>
        public static string IPV4
        {
            get { return ConfigurationManager.AppSettings.Get("IPV4"); }
        }
    }
}
