using System.Linq;
using System.Net.NetworkInformation;

namespace ZalneZo
{
    partial class MisaTo
    {
        // The login settings that MisaTo.3 posts with each request (config.loginConfig.PCMac, "pc_mac") are not in the
        // first commit: the machine's MAC address, as the name says (the first interface that has one).
        static class config
        {
            internal static class loginConfig
            {
                internal static string PCMac => NetworkInterface.GetAllNetworkInterfaces()
                    .Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(m => m.Length > 0) ?? "";
            }
        }
    }
}
