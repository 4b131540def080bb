/*
 * Checks IPHelper's text-only address handling: masking trailing parts, pulling an address out of
 * HTML, and the automatic pick.
 */
using Xunit;

namespace Common.Tests
{
    public class IPHelperTests
    {
        [Fact]
        public void GetIPPrefix_MasksTrailingParts()
        {
            // The count is the number of leading parts kept: 2 keeps 192.168 and stars the rest;
            // counts out of range leave the address whole, and null gives an empty string.
            Assert.Equal("192.168.*.*", IPHelper.getIPPrefix("192.168.16.100", 2));
            Assert.Equal("192.168.16.100", IPHelper.getIPPrefix("192.168.16.100", 6));
            Assert.Equal("", IPHelper.getIPPrefix(null, 2));
            Assert.Equal("10.1.2.*", IPHelper.getIPPrefixOLD("10.1.2.3", 3));
            Assert.Equal("192.168.16.100", IPHelper.getIPPrefix("192.168.16.100", -1));
            Assert.Equal("10.1.2.3", IPHelper.getIPPrefixOLD("10.1.2.3", 0));
        }

        [Fact]
        public void GetIPFromHtml_FirstAddressOrEmpty()
        {
            // Only the first dotted quad is taken; 999.1.1 has three parts, so nothing matches.
            Assert.Equal("58.60.1.2", IPHelper.GetIPFromHtml("<p>您的IP：58.60.1.2 来自 10.0.0.1</p>"));
            Assert.Equal("", IPHelper.GetIPFromHtml("<p>none 999.1.1</p>"));
        }

        [Fact]
        public void GetIPAddrAuto_ReturnsConfiguredIPV4()
        {
            Assert.Equal("127.0.0.1", IPHelper.getIPAddrAuto());
        }
    }
}
