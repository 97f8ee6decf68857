// Stand-in for the maker's licence library (machine id part); the licence check itself always refuses (see GenerateLicense).
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace LicenseGenerator
{
    public static class GenerateCVI
    {
        // This machine's id: a hash of the MAC addresses of its network cards that are not down and
        // not loopback, as 20 uppercase hex digits; "blank" when there is no such card.
        // The key argument is not used.
        public static string CreateCVI(string dllKey)
        {
            List<string> macs = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Down || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                if (mac.Length > 0 && mac.Any(b => b != 0))
                {
                    macs.Add(string.Concat(mac.Select(b => b.ToString("X2"))));
                }
            }
            if (macs.Count == 0)
            {
                return "blank";
            }

            macs.Sort();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.ASCII.GetBytes(string.Join(",", macs)));
                return string.Concat(hash.Take(10).Select(b => b.ToString("X2")));
            }
        }
    }
}
