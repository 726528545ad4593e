/*
 * Small network helpers: find this machine's IPv4 address on its Wi-Fi adapter, and test whether a
 * string is made only of digits and dots.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Obvino.Shared.Core
{
    public class NetworkUtils
    {

        public static IPAddress GetLocalIPAddress()
        {
            // Only an up, wireless or Ethernet interface named exactly "Wi-Fi" qualifies; returns
            // the first IPv4 unicast address found, or null.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                            || n.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .Where(n => n.Name == "Wi-Fi")
                .SelectMany(n => n.GetIPProperties()?.UnicastAddresses)
                .Where(n => n.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(g => g?.Address)
                .Where(a => a != null)
                .FirstOrDefault();
        }

        public static bool IsIpAddressV4(string hostNameOrIpAddress)
        {
            foreach (char c in hostNameOrIpAddress.ToCharArray())
            {
                if(!(Char.IsDigit(c) || c.Equals('.')))
                    return false;
            }

            return true;
        }
    }
}
