/*
 * Checks GetSystemInfo's machine lookups against what .NET itself reports on the same machine, and
 * checks that the IPv4 address list has no duplicates and contains the single-address lookup.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Xunit;

namespace Common.Tests
{
    public class GetSystemInfoTests
    {
        [Fact]
        public void WmiLookups_AnswerFromThisMachine()
        {
            // The accepted MAC set holds every interface that is up and has an IPv4 unicast
            // address, each written as colon-separated uppercase hex pairs such as
            // 00:1A:2B:3C:4D:5E.
            var upIPv4Macs = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up
                    && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork))
                .Select(n => string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))))
                .ToList();

            string mac = GetSystemInfo.GetMac();
            Assert.Contains(mac, upIPv4Macs);
            // The other two MAC lookups must return the same address with hyphens in place of
            // colons.
            Assert.Equal(mac.Replace(':', '-'), GetSystemInfo.getMacAddr_Local());
            Assert.Equal(GetSystemInfo.getMacAddr_Local(), GetSystemInfo.GetMacAddress());
            Assert.Equal(Environment.UserName, GetSystemInfo.GetUserName());
            Assert.True(long.Parse(GetSystemInfo.GetTotalPhysicalMemory()) > 0);
            Assert.NotEqual("unknown", GetSystemInfo.GetSystemName());
            Assert.NotEqual("", GetSystemInfo.GetSystemName());
        }

        [Fact]
        public void DnsLookups_AddressListHasNoDuplicatesAndHoldsTheFirst()
        {
            var list = GetSystemInfo.GetClientLocalIPv4AddressList();

            Assert.Equal(list.Distinct().Count(), list.Count);
            Assert.Contains(GetSystemInfo.GetClientLocalIPv4Address(), list);
        }
    }
}
