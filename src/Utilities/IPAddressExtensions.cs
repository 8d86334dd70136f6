/*
 * Extension methods that apply a subnet mask to an IPAddress byte by byte to get its network or
 * broadcast address and to compare two addresses' networks.
 */
using System;
using System.Net;

namespace Brimerel.TriPlusII.Utilities
{
    public static class IPAddressExtensions
    {
        /// <summary>
        /// Sets every host bit by ORing each byte with the inverted mask byte, so a byte of 10
        /// under a mask byte of 240 gives 10 | 15 = 15. The address and mask must have the same
        /// length, or ArgumentException is thrown.
        /// </summary>
        public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
        {
            var ipAddressBytes = address.GetAddressBytes();
            var subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAddressBytes.Length != subnetMaskBytes.Length) throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            var broadcastAddress = new byte[ipAddressBytes.Length];
            for (var i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte) (ipAddressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Clears every host bit by ANDing each byte with the mask byte, so the same byte of 10
        /// under 240 gives 0.
        /// </summary>
        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            var ipAddressBytes = address.GetAddressBytes();
            var subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAddressBytes.Length != subnetMaskBytes.Length)
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");

            var networkAddress = new byte[ipAddressBytes.Length];
            for (var i = 0; i < networkAddress.Length; i++)
            {
                networkAddress[i] = (byte) (ipAddressBytes[i] & subnetMaskBytes[i]);
            }
            return new IPAddress(networkAddress);
        }

        /// <summary>
        /// Compares the network parts of both addresses. A null mask gives false. Any error, such
        /// as an IPv4 address paired with an IPv6 mask, is logged and also gives false.
        /// </summary>
        public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
        {
            try
            {
                if (subnetMask == null)
                {
                    return false;
                }
                var network1 = GetNetworkAddress(address, subnetMask);
                var network2 = GetNetworkAddress(address2, subnetMask);

                return network1.Equals(network2);
            }
            catch (Exception err)
            {
                LogUtility.LogError(err);
            }
            return false;
        }
    }
}
