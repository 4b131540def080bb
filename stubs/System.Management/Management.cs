// Stand-in for Windows' WMI (System.Management), which Mono does not implement: it answers the
// classes that Common.GetSystemInfo asks for from this Linux machine (/proc, /sys, /etc/os-release
// and .NET's NetworkInterface). Only the members that GetSystemInfo calls are here.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(WmiClasses.Instances(className));
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string className;

        /// <summary>Only the class after FROM is read from the query; every property is filled.</summary>
        public ManagementObjectSearcher(string scope, string query)
        {
            className = Regex.Match(query, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(WmiClasses.Instances(className));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject : IDisposable
    {
        internal ManagementObject(Dictionary<string, object> values)
        {
            Properties = new PropertyDataCollection(values);
        }

        public PropertyDataCollection Properties { get; }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        /// <summary>
        /// Does nothing, whereas WMI's ManagementObject releases the underlying COM object it
        /// wraps.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        /// <summary>A property the class does not have throws, as WMI does.</summary>
        public PropertyData this[string propertyName]
        {
            get
            {
                if (!values.ContainsKey(propertyName))
                {
                    // WMI throws ManagementException ("Not found") here, not ArgumentException, so
                    // a catch written for ManagementException misses this one.
                    throw new ArgumentException("Not found: " + propertyName);
                }
                return new PropertyData(values[propertyName]);
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    /// <summary>The WMI classes answered, read from this machine; any other class has no instances.</summary>
    internal static class WmiClasses
    {
        public static List<ManagementObject> Instances(string className)
        {
            var list = new List<ManagementObject>();
            // An unknown class name makes WMI fail with ManagementException, while here it quietly
            // gives an empty list.
            switch (className)
            {
                case "Win32_ComputerSystem":
                    list.Add(Instance("UserName", Environment.UserName, "SystemType", SystemType(), "TotalPhysicalMemory", TotalPhysicalMemory()));
                    break;
                case "Win32_NetworkAdapterConfiguration":
                    // WMI lists no adapter for the loopback interface.
                    foreach (var nic in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    {
                        bool ipEnabled = nic.OperationalStatus == OperationalStatus.Up
                            && nic.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                        byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                        list.Add(Instance("IPEnabled", ipEnabled, "MacAddress", mac.Length == 0 ? null : string.Join(":", mac.Select(b => b.ToString("X2")))));
                    }
                    break;
                case "Win32_DiskDrive":
                    if (Directory.Exists("/sys/block"))
                    {
                        foreach (string disk in Directory.GetDirectories("/sys/block"))
                        {
                            string model = Path.Combine(disk, "device", "model");
                            if (File.Exists(model))
                            {
                                list.Add(Instance("Model", File.ReadAllText(model).Trim()));
                            }
                        }
                    }
                    break;
                case "Win32_Processor":
                    foreach (var cpu in CpuInfo().Where(c => c.ContainsKey("processor")))
                    {
                        string[] fields = cpu.ContainsKey("cpu family")
                            ? new[] { "cpu family", "model", "stepping" }
                            : new[] { "CPU implementer", "CPU variant", "CPU part", "CPU revision" };
                        // WMI's ProcessorId is 16 hex digits read through CPUID. This joins the
                        // hex of cpuinfo's family, model and stepping (or the ARM id fields), so
                        // its form and length differ.
                        list.Add(Instance("ProcessorId", string.Concat(fields.Select(f => cpu.ContainsKey(f) ? Convert.ToInt64(cpu[f], cpu[f].StartsWith("0x") ? 16 : 10).ToString("X2") : ""))));
                    }
                    break;
                case "Win32_BaseBoard":
                    try
                    {
                        // board_serial is normally readable only by root, and a failure leaves no
                        // instance at all, where WMI still returns one Win32_BaseBoard.
                        list.Add(Instance("SerialNumber", File.ReadAllText("/sys/class/dmi/id/board_serial").Trim()));
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "Win32_SystemOperatingSystem":
                    list.Add(Instance("PartComponent", "\\\\" + Environment.MachineName + "\\root\\cimv2:Win32_OperatingSystem=@"));
                    break;
                case "Win32_OperatingSystem":
                    list.Add(Instance("Caption", OsPrettyName()));
                    break;
            }
            return list;
        }

        private static ManagementObject Instance(params object[] namesAndValues)
        {
            var values = new Dictionary<string, object>();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                values[(string)namesAndValues[i]] = namesAndValues[i + 1];
            }
            return new ManagementObject(values);
        }

        private static string SystemType()
        {
            switch (RuntimeInformation.OSArchitecture)
            {
                case Architecture.X64: return "x64-based PC";
                case Architecture.X86: return "X86-based PC";
                case Architecture.Arm64: return "ARM64-based PC";
                default: return "ARM-based PC";
            }
        }

        /// <summary>MemTotal of /proc/meminfo (kB) in bytes, as a number like WMI's.</summary>
        private static ulong TotalPhysicalMemory()
        {
            string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            return ulong.Parse(Regex.Match(line, @"\d+").Value) * 1024;
        }

        /// <summary>The blocks of /proc/cpuinfo, each as its "key : value" lines.</summary>
        private static List<Dictionary<string, string>> CpuInfo()
        {
            var cpus = new List<Dictionary<string, string>> { new Dictionary<string, string>() };
            foreach (string line in File.ReadLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                if (line.Trim().Length == 0)
                {
                    cpus.Add(new Dictionary<string, string>());
                }
                else if (colon > 0)
                {
                    cpus[cpus.Count - 1][line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            return cpus;
        }

        private static string OsPrettyName()
        {
            string line = File.Exists("/etc/os-release") ? File.ReadLines("/etc/os-release").FirstOrDefault(l => l.StartsWith("PRETTY_NAME=")) : null;
            return line == null ? RuntimeInformation.OSDescription : line.Substring("PRETTY_NAME=".Length).Trim('"');
        }
    }
}
