using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Wave_API_Communicator.Logic
{
    public static class FindLocalIP
    {
        /// <summary>
        /// Chooses the server's LAN address among its remote addresses: the first private IPv4
        /// address (10/8, 172.16/12, 192.168/16), else the first other IPv4 address, else empty.
        /// </summary>
        public static string GetLocalIPv4Address(List<string>? addresses)
        {
            var ipv4 = (addresses ?? new List<string>())
                .Select(a => IPAddress.TryParse(a, out var ip) ? ip : null)
                .Where(ip => ip != null && ip.AddressFamily == AddressFamily.InterNetwork)
                .ToList();
            var lan = ipv4.FirstOrDefault(ip =>
            {
                var b = ip!.GetAddressBytes();
                return b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168);
            });
            return (lan ?? ipv4.FirstOrDefault())?.ToString() ?? string.Empty;
        }
    }
}
