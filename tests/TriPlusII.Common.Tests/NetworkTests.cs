/*
 * Checks the IPAddress extensions that apply a subnet mask, and the helpers that list this
 * machine's IPv4 addresses with a mask for each. A mask of the wrong address family makes the
 * subnet test return false and the broadcast calculation throw.
 */
namespace TriPlusII.Common.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;

    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class NetworkTests
    {
        [Fact]
        public void BroadcastAndNetworkAddressesAndSubnetMembershipFollowTheMask()
        {
            IPAddress address = IPAddress.Parse("198.51.100.77");
            IPAddress mask = IPAddress.Parse("255.255.255.192");
            // A mask ending in 192 keeps the top two bits of the last octet: 77 lies in the block
            // 64 to 127, so the network address ends in 64 and the broadcast address in 127.
            Assert.Equal(IPAddress.Parse("198.51.100.127"), address.GetBroadcastAddress(mask));
            Assert.Equal(IPAddress.Parse("198.51.100.64"), address.GetNetworkAddress(mask));

            Assert.True(address.IsInSameSubnet(IPAddress.Parse("198.51.100.100"), mask));
            // 130 falls in the next block, which starts at 128.
            Assert.False(address.IsInSameSubnet(IPAddress.Parse("198.51.100.130"), mask));
            // A null or IPv6 mask gives false rather than throwing, while GetBroadcastAddress
            // throws ArgumentException for the same mismatch.
            Assert.False(address.IsInSameSubnet(address, null));
            Assert.False(address.IsInSameSubnet(address, IPAddress.IPv6Loopback));
            Assert.Throws<ArgumentException>(() => address.GetBroadcastAddress(IPAddress.IPv6Loopback));
        }

        [Fact]
        public void ThisMachinesAddressesComeWithTheirMasksInStep()
        {
            // Seeded with one entry, so the equal-count check also proves that the helper clears
            // the list before filling it.
            List<IPAddress> masks = new List<IPAddress> { IPAddress.None };
            List<IPAddress> addresses = GenericUtilities.GetAllNetworkIPAddresses(ref masks);
            Assert.Equal(addresses.Count, masks.Count);
            for (int i = 0; i < addresses.Count; i++)
            {
                Assert.Equal(AddressFamily.InterNetwork, addresses[i].AddressFamily);
                Assert.False(IPAddress.IsLoopback(addresses[i]));
                Assert.True(addresses[i].IsInSameSubnet(addresses[i], masks[i]));
            }

            IPAddress own = GenericUtilities.GetIPAddress(Dns.GetHostName());
            // The own-host lookup may give null, but any address it does give is a non-loopback
            // IPv4 one, which is why localhost gives null.
            Assert.True(own == null || (own.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(own)));
            Assert.Null(GenericUtilities.GetIPAddress("localhost"));
        }
    }
}
