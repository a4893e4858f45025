// Stand-in for Plugin.Connectivity: IsConnected reads this machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        /// <summary>Set by a host or test to simulate a connection state; null reads the machine.</summary>
        public static bool? IsConnectedOverride { get; set; }

        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        // Loopback counts: the app's server runs on 127.0.0.1 (Linux reports lo as Unknown, not Up).
        public bool IsConnected => CrossConnectivity.IsConnectedOverride ??
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                || (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down));
    }
}
