/*
 * Resolves this machine's address in two ways: a public IPv4 address read out of a downloaded web
 * page, and a local IPv4 address taken from configuration, the default route or the host's DNS
 * entry. The public lookups getIPAddr, getIPAddrPubic and GetPid share one cache entry under the
 * key "PUBIP", so whichever runs first downloads the page and the others reuse its result, even an
 * empty one. GetPidAddr only reads that entry and never downloads. getIPPrefix masks trailing
 * segments with asterisks, and GetIPFromHtml applies the same address pattern to text the caller
 * supplies. The lookup methods turn failures into log entries or fallback return values rather
 * than exceptions.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Common
{
    /// <summary>
    /// 获取IP地址
    /// </summary>
    public class IPHelper
    {
        /// <summary>
        /// All members are static; the instance constructor does no work.
        /// </summary>
        public IPHelper()
        {
        }

        /// <summary>
        /// 获取当前访问IP
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string getIPAddr(HttpContext context = null)
        {
            string ip = "未知";
            try
            {
                // Any non-null cache entry, including "", skips the download entirely; only a
                // missing entry triggers a request.
                object ip1 = DataCache.GetCache("PUBIP");
                if (ip1 == null)
                {
                    try
                    {
                        var pageHtml = string.Empty;
                        // The stopwatch is read after the inner try, so when the download throws
                        // before Stop, the logged time runs up to the moment it is read.
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();//  开始监视代码运行时间
                        // Download failures are only logged. Execution continues with an empty
                        // page, the regex finds no match, and ip1 becomes "".
                        try
                        {
                            using (WebClient MyWebClient = new WebClient())
                            {
                                // The page bytes are decoded as GBK; if that code page is not
                                // available in the runtime, GetEncoding throws into the catch
                                // below and the page stays empty.
                                Encoding encoding = Encoding.GetEncoding("gbk");
                                //添加额外的HTTP头。User-Agent用户代理，表示浏览器
                                MyWebClient.Headers.Add("User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/68.0.3440.84 Safari/537.36");
                                MyWebClient.UseDefaultCredentials = false;//不向外部站点提供本机的身份验证信息
                                // DownloadData blocks the calling thread until the response
                                // arrives or the request fails.
                                Byte[] pageData = MyWebClient.DownloadData("http://www.net.cn/static/customercare/yourip.asp");  //从指定网站下载数据
                                pageHtml = encoding.GetString(pageData);
                            }
                            stopwatch.Stop();//  停止监视
                        }
                        catch (Exception ex)
                        {
                            LoggerHelper.Log("获取地址失败！" + ex.Message + ex.InnerException?.Message);
                        }
                        // The timing line is logged whether or not the download succeeded.
                        LoggerHelper.Log("获取地址耗时：" + stopwatch.ElapsedMilliseconds);//获取性能监控时间

                        // Matches four dot-separated segments, each limited to 0–255 by its
                        // alternatives (25[0-5], 2[0-4]\d, 1\d{2}, [1-9]?\d). Regex.Match returns
                        // the first such run in the page, so any earlier address-shaped text on
                        // the page wins over later text.
                        string pat = @"(?:(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))\.){3}(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))";
                        Match m = Regex.Match(pageHtml, pat);
                        if (m.Success)
                        {
                            ip1 = m.Value;
                        }
                        else
                        {
                            ip1 = "";
                        }
                        // When there was no match, "" is cached like an address, so the download
                        // is not repeated until the entry expires.
                        LoggerHelper.Log(ip1.ToString());
                        DataCache.SetCache("PUBIP", ip1.ToString());
                    }
                    catch (Exception)
                    {
                        DataCache.SetCache("PUBIP", ip1.ToString());
                    }
                }
                if (string.IsNullOrEmpty(ip1.ToString()))
                {
                    ip1 = "127.0.0.1";
                }
                return ip1.ToString();
            }
            catch (Exception ex)
            {
                LoggerHelper.Log("获取本机公网IP地址失败：" + ex.Message);
            }
            return ip;
        }

        public static string getIPAddrPubic()
        {
            try
            {
                object ip1 = DataCache.GetCache("PUBIP");
                if (ip1 == null)
                {
                    try
                    {
                        var pageHtml = string.Empty;
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();//  开始监视代码运行时间
                        try
                        {
                            using (WebClient MyWebClient = new WebClient())
                            {
                                Encoding encoding = Encoding.GetEncoding("gbk");
                                //添加额外的HTTP头。User-Agent用户代理，表示浏览器
                                MyWebClient.Headers.Add("User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/68.0.3440.84 Safari/537.36");
                                MyWebClient.UseDefaultCredentials = false;//不向外部站点提供本机的身份验证信息
                                Byte[] pageData = MyWebClient.DownloadData("http://www.net.cn/static/customercare/yourip.asp");  //从指定网站下载数据
                                pageHtml = encoding.GetString(pageData);
                            }
                            stopwatch.Stop();//  停止监视
                        }
                        catch (Exception ex)
                        {
                            LoggerHelper.Log("获取地址失败！" + ex.Message + ex.InnerException?.Message);
                        }
                        LoggerHelper.Log("获取地址耗时：" + stopwatch.ElapsedMilliseconds);//获取性能监控时间

                        string pat = @"(?:(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))\.){3}(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))";
                        Match m = Regex.Match(pageHtml, pat);
                        if (m.Success)
                        {
                            ip1 = m.Value;
                        }
                        else
                        {
                            ip1 = "";
                        }
                        LoggerHelper.Log(ip1.ToString());
                        DataCache.SetCache("PUBIP", ip1.ToString());
                    }
                    catch (Exception)
                    {
                        DataCache.SetCache("PUBIP", ip1.ToString());
                    }
                }
                if (string.IsNullOrEmpty(ip1.ToString()))
                {
                    ip1 = "127.0.0.1";
                }
                return ip1.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 根据IP获取IP的前N位。
        /// 如果为-1或IP段小于N值，则返回原来IP
        /// </summary>
        /// <param name="myIP"></param>
        /// <param name="myPreNum"></param>
        /// <returns>12.23.*.*  或者 12.23.*</returns>
        public static string getIPPrefix(string myIP, int myPreNum)
        {
            // Stays empty for a null or empty input, and that empty string is the return value.
            string ip = "";
            if (!string.IsNullOrEmpty(myIP))
            {
                // -1（或0）表示不取前N位，返回原来IP
                if (myPreNum <= 0)
                {
                    return myIP;
                }
                string[] myIPStrList = myIP.Split(new char[] { '.' });
                int count = myIPStrList.Length < myPreNum ? myIPStrList.Length : myPreNum;
                for (int i = 0; i < count; i++)
                {
                    ip = ip + myIPStrList[i] + ".";
                }
                // Drops the trailing dot left by the loop.
                ip = ip.Substring(0, ip.LastIndexOf("."));
                if (myIPStrList.Length > myPreNum)
                {
                    // One ".*" per segment beyond myPreNum, so for a positive count the result has
                    // as many segments as the input.
                    int starCount = myIPStrList.Length - myPreNum;
                    string stars = "";
                    for (int i = 0; i < starCount; i++)
                    {
                        stars += ".*";
                    }
                    ip += stars;
                }
            }
            return ip;
        }

        /// <summary>
        /// Returns the first 0–255 dotted-quad substring of pageHtml, or "" when there is none; it
        /// neither downloads nor touches the cache, and a null argument makes Regex.Match throw.
        /// </summary>
        public static string GetIPFromHtml(string pageHtml)
        {
            string pat = @"(?:(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))\.){3}(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))";

            string ip = "";
            Match m = Regex.Match(pageHtml, pat);
            if (m.Success)
            {
                ip = m.Value;
            }
            return ip;
        }
        //获取本机公网IP（不做空值兜底）
        public static string GetPid()
        {
            // Same download and cache entry as getIPAddr, but without the loopback substitution: a
            // page with no address leaves "" in the cache and "" is returned, and an unexpected
            // exception also yields "".
            try
            {
                object ip1 = DataCache.GetCache("PUBIP");
                if (ip1 == null)
                {
                    try
                    {
                        var pageHtml = string.Empty;
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();//  开始监视代码运行时间
                        try
                        {
                            using (WebClient MyWebClient = new WebClient())
                            {
                                Encoding encoding = Encoding.GetEncoding("gbk");
                                //添加额外的HTTP头。User-Agent用户代理，表示浏览器
                                MyWebClient.Headers.Add("User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/68.0.3440.84 Safari/537.36");
                                MyWebClient.UseDefaultCredentials = false;//不向外部站点提供本机的身份验证信息
                                Byte[] pageData = MyWebClient.DownloadData("http://www.net.cn/static/customercare/yourip.asp");  //从指定网站下载数据
                                pageHtml = encoding.GetString(pageData);
                            }
                            stopwatch.Stop();//  停止监视
                        }
                        catch (Exception ex)
                        {
                            LoggerHelper.Log("获取地址失败！" + ex.Message + ex.InnerException?.Message);
                        }
                        LoggerHelper.Log("获取地址耗时：" + stopwatch.ElapsedMilliseconds);//获取性能监控时间

                        string pat = @"(?:(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))\.){3}(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))";
                        Match m = Regex.Match(pageHtml, pat);
                        if (m.Success)
                        {
                            ip1 = m.Value;
                        }
                        else
                        {
                            ip1 = "";
                        }
                        LoggerHelper.Log(ip1.ToString());
                        DataCache.SetCache("PUBIP", ip1.ToString());
                    }
                    catch (Exception)
                    {
                        DataCache.SetCache("PUBIP", ip1.ToString());
                    }
                }
                return ip1.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Never downloads: it returns the cached "PUBIP" value once one of the lookups has stored
        /// it, and otherwise a fixed fallback string, which is also what every exception path
        /// returns.
        /// </summary>
        public static string GetPidAddr()
        {
            try
            {
                try
                {
                    object ip1 = DataCache.GetCache("PUBIP");
                    if (ip1 == null)
                    {
                        return "中国四川成都";
                    }
                    return ip1.ToString();
                }
                catch (Exception)
                {
                    return "中国四川成都";
                }
            }
            catch (Exception)
            {
                return "中国四川成都";
            }
        }

        /// <summary>
        /// 获取当前访问IP
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string getIPAddrOLD(HttpContext context = null)
        {
            // Stays empty when DNS resolution throws, because the catch is silent, or when the
            // host entry holds no IPv4 address.
            string ip = string.Empty;

            try
            {
                System.Net.IPHostEntry IpEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                // With more than one resolved address the configured CustomParameterHelper.IPV4 is
                // returned instead of choosing among them; with a single address it is returned
                // only if it is IPv4.
                if (IpEntry.AddressList.Count() > 1)
                {
                    ip = CustomParameterHelper.IPV4;
                }
                else
                {
                    foreach (IPAddress IPA in IpEntry.AddressList)
                    {
                        if (IPA.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            //IPv4 Address
                            ip = IPA.ToString();
                            LoggerHelper.Log("IPv4 Address: " + IPA.ToString());
                            break;
                        }
                    }
                }

            }
            catch
            {

            }

            return ip;
        }

        /// <summary>
        /// Tries three sources in order and returns the first hit: the configured IPV4, then the
        /// local end of a UDP socket connected toward an external address, then the first IPv4 host
        /// address that is neither loopback nor link-local. Each failure is logged before the next
        /// source is tried, and "" comes back when all of them fail.
        /// </summary>
        public static string getIPAddrAuto()
        {
            // 优先配置：多网卡/网段映射场景下，直接使用配置的 IPV4
            try
            {
                string cfgIp = CustomParameterHelper.IPV4;
                if (!string.IsNullOrWhiteSpace(cfgIp))
                {
                    // Whitespace-only configuration counts as unset, so " " falls through to route
                    // detection; a real value is returned trimmed.
                    return cfgIp.Trim();
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Log("读取IPV4配置失败：" + ex.Message);
            }

            // 方案一：默认路由探测
            // 原理：对一个外部 IP 发起 UDP Connect（不发送数据报），
            //       系统只做路由查找并绑定出口网卡，
            //       LocalEndPoint 即为默认出口网卡的 IP。
            try
            {
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
                {
                    // Connect throws when the machine has no route to that address, which is
                    // logged and drops through to the host enumeration below.
                    s.Connect("114.114.114.114", 65530);
                    // A loopback local endpoint is rejected and also falls through to enumeration.
                    if (s.LocalEndPoint is IPEndPoint localEp && !IPAddress.IsLoopback(localEp.Address))
                    {
                        return localEp.Address.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Log("默认路由获取本机IP失败：" + ex.Message);
            }

            // 方案二：遍历所有网卡，挑选第一张可用的 IPv4 地址（不是回环、且不是链路本地 169.254.*）
            // 适用场景：没有默认路由的机器（如隔离网段、纯内网环境）
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress ipAddr in hostEntry.AddressList)
                {
                    // Addresses are checked in the order DNS returns them; IPv6 entries are
                    // skipped, and the link-local test is a prefix comparison on the textual form.
                    if (ipAddr.AddressFamily == AddressFamily.InterNetwork
                        && !IPAddress.IsLoopback(ipAddr)
                        && !ipAddr.ToString().StartsWith("169.254."))
                    {
                        return ipAddr.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Log("网卡遍历获取本机IP失败：" + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// 根据IP获取IP的前N段，其余段用*代替。比如192.168.16.100，传递3,返回192.168.16.*
        /// </summary>
        /// <param name="myIP"></param>
        /// <param name="myPreNum"></param>
        /// <returns></returns>
        public static string getIPPrefixOLD(string myIP, int myPreNum)
        {
            string ip = "";
            if (!string.IsNullOrEmpty(myIP))
            {
                // -1（或0）表示不取前N位，返回原来IP
                if (myPreNum <= 0)
                {
                    return myIP;
                }
                string[] myIPStrList = myIP.Split(new char[] { '.' });
                int count = myIPStrList.Length < myPreNum ? myIPStrList.Length : myPreNum;
                for (int i = 0; i < count; i++)
                {
                    ip = ip + myIPStrList[i] + ".";
                }
                ip = ip.Substring(0, ip.LastIndexOf("."));
                if (myIPStrList.Length > myPreNum)
                {
                    int starCount = myIPStrList.Length - myPreNum;
                    string stars = "";
                    for (int i = 0; i < starCount; i++)
                    {
                        stars += ".*";
                    }
                    ip += stars;
                }
            }
            return ip;
        }
    }
}
