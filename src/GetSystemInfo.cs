/*
 * Gathers identity details for the running machine. WMI classes supply the user, MAC, disk model,
 * CPU, OS, memory and baseboard values, and DNS lookups of the local host name supply IP
 * addresses. Every method is static and stands alone. Nearly all of them catch any exception and
 * return the text "unknown"; the IPv4 address list instead returns whatever it had collected.
 * Where a WMI class has several instances, most loops keep the value of the last instance visited,
 * while the baseboard lookup keeps the first.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net;
using System.Net.Sockets;

namespace Common
{
    public class GetSystemInfo
    {
        public static string GetUserName()
        {
            try
            {
                var strUserName = string.Empty;

                var mc = new ManagementClass("Win32_ComputerSystem");

#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // Each instance overwrites the previous value, so with no instances the result
                    // stays empty; a null UserName makes ToString throw, which the catch turns
                    // into "unknown".
                    strUserName = mo["UserName"].ToString();
                }

                return strUserName;
            }
            catch
            {
                return "unknown";
            }
        }

        public static string GetMacAddress()
        {
            try
            {
                // getMacAddr_Local already catches its own exceptions, so both paths yield
                // "unknown" on failure.
                return getMacAddr_Local();
            }
            catch
            {
                return "unknown";
            }
        }

        public static string GetMac()
        {
            try
            {
                var strMac = string.Empty;

                var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // The direct (bool) cast throws if IPEnabled is null, which ends the whole
                    // lookup as "unknown"; getMacAddr_Local uses Convert.ToBoolean instead, which
                    // maps null to false.
                    if ((bool)mo["IPEnabled"])
                    {
                        // The last IP-enabled adapter wins, and the MAC keeps its colon
                        // separators.
                        strMac = mo["MacAddress"].ToString();
                    }
                }

                return strMac;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        /// 获取Local Mac 地址
        /// </summary>
        /// <returns></returns>
        public static string getMacAddr_Local()
        {
            // Starting at null lets the method tell "no IP-enabled adapter found" apart from a
            // found address, and return "unknown" for the former.
            string strMac = null;

            try
            {
                var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    if (Convert.ToBoolean(mo["IPEnabled"]))
                    {
                        strMac = mo["MacAddress"].ToString();
#pragma warning disable CS8602 // 解引用可能出现空引用。
                        // Colons become hyphens, so the colon-separated byte pairs come back
                        // hyphen-separated.
                        strMac = strMac.Replace(':', '-');
#pragma warning restore CS8602 // 解引用可能出现空引用。
                    }

#pragma warning disable CS8602 // 解引用可能出现空引用。
                    // Each WMI object is disposed as soon as it has been inspected, whether or not
                    // it matched.
                    mo.Dispose();
#pragma warning restore CS8602 // 解引用可能出现空引用。
                }
                if (strMac == null)
                {
                    return "unknown";
                }
                return strMac;
            }
            catch (Exception)
            {
                return "unknown";
            }
        }

        #region 返回客户端本地IP6地址信息

        public static string GetClientLocalIPv6Address()
        {
            try
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());
                // Returns the first entry DNS lists for the local host name, of whichever address
                // family that entry has.
                return host.AddressList[0].ToString();
            }
            catch
            {
                return "unknown";
            }
        }

        #endregion 返回客户端本地IP6地址信息

        #region 返回客户端本地IP4地址信息

        public static string GetClientLocalIPv4Address()
        {
            try
            {
                var host = Dns.Resolve(Dns.GetHostName());
                // Only the first address of the resolved host is returned.
                return host.AddressList[0].ToString();
            }
            catch
            {
                return "unknown";
            }
        }

        #endregion 返回客户端本地IP4地址信息

        #region 返回客户端本地IP4地址列表

        public static List<string> GetClientLocalIPv4AddressList()
        {
            var IPs = new List<string>();

            try
            {
                var hostEntry = Dns.Resolve(Dns.GetHostName());
                foreach (var tmpIP in hostEntry.AddressList)
                {
                    // Addresses are compared by their string form, so an address that appears
                    // twice in the DNS result is added once.
                    if (!IPs.Contains(tmpIP.ToString()))
                    {
                        IPs.Add(tmpIP.ToString());
                    }
                }
            }
            catch
            {
            }

            // A resolution failure is swallowed, so callers get an empty or partly filled list
            // rather than "unknown".
            return IPs;
        }

        #endregion 返回客户端本地IP4地址列表

        #region 返回客户端IPv4地址

        public static string GetClientInternetIPAddress()
        {
            try
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());

                for (var i = 0; i < host.AddressList.Length; i++)
                {
                    // Scans in DNS order and returns the first IPv4 (InterNetwork) entry, skipping
                    // IPv6 ones.
                    if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        return host.AddressList[i].ToString();
                    }
                }

                // An empty string, not "unknown", means the lookup succeeded but the host has no
                // IPv4 address.
                return "";
            }
            catch (Exception)
            {
                return "unknown";
            }
        }

        #endregion 返回客户端IPv4地址

        /// <summary>
        ///     获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public static string GetDiskID()
        {
            try
            {
                var strHardDiskID = string.Empty;

                var mc = new ManagementClass("Win32_DiskDrive");

#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // Returns the Model text of the last drive enumerated; a null Model makes
                    // ToString throw and the method return "unknown".
                    strHardDiskID = mo.Properties["Model"].Value.ToString();
                }

                return strHardDiskID;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        ///     获取CPU的序列号
        /// </summary>
        /// <returns></returns>
        public static string GetCpuID()
        {
            try
            {
                var strCpuID = string.Empty;

                var mc = new ManagementClass("Win32_Processor");

#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // Keeps the ProcessorId of the last processor instance, so a machine with
                    // several processors reports only one.
                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                }

                return strCpuID;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        ///     获取系统类型
        /// </summary>
        /// <returns></returns>
        public static string GetSystemType()
        {
            try
            {
                var strSystemType = string.Empty;

                var mc = new ManagementClass("Win32_ComputerSystem");

#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // The SystemType string of the last Win32_ComputerSystem instance is returned
                    // as-is.
                    strSystemType = mo["SystemType"].ToString();
                }

                return strSystemType;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        ///     获取操作系统名称
        /// </summary>
        /// <returns></returns>
        public static string GetSystemName()
        {
            try
            {
                var strSystemName = string.Empty;

                var query = new ManagementObjectSearcher("root\\CIMV2", "SELECT PartComponent FROM Win32_SystemOperatingSystem");
#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in query.Get())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // This PartComponent value is overwritten by the Caption query below whenever
                    // that query yields any instance, so it survives only when
                    // Win32_OperatingSystem returns nothing.
                    strSystemName = mo["PartComponent"].ToString();
                }

                query = new ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_OperatingSystem");
#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in query.Get())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    strSystemName = mo["Caption"].ToString();
                }

                return strSystemName;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        ///     获取物理内存
        /// </summary>
        /// <returns></returns>
        public static string GetTotalPhysicalMemory()
        {
            try
            {
                var strTotalPhysicalMemory = string.Empty;

                var mc = new ManagementClass("Win32_ComputerSystem");

#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in mc.GetInstances())
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    // TotalPhysicalMemory is a byte count, returned as its decimal string with no
                    // unit conversion.
                    strTotalPhysicalMemory = mo["TotalPhysicalMemory"].ToString();
                }

                return strTotalPhysicalMemory;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        ///     获取主板ID
        /// </summary>
        /// <returns></returns>
        public static string GetMotherBoardID()
        {
            try
            {
                var mc = new ManagementClass("Win32_BaseBoard");
                var moc = mc.GetInstances();
                // Stays null when Win32_BaseBoard has no instances, so this method can return null
                // rather than "unknown".
                string motherBoard = null;
#pragma warning disable CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
#pragma warning disable CS8602 // 解引用可能出现空引用。
                foreach (ManagementObject mo in moc)
#pragma warning restore CS8602 // 解引用可能出现空引用。
#pragma warning restore CS8600 // 将 null 字面量或可能为 null 的值转换为非 null 类型。
                {
                    motherBoard = mo.Properties["SerialNumber"].Value.ToString();
                    // Unlike the other WMI lookups, only the first instance is read.
                    break;
                }

                return motherBoard;
            }
            catch
            {
                return "unknown";
            }
        }
    }
}
