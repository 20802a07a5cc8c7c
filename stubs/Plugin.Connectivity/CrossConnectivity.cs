// Stand-in for Xam.Plugin.Connectivity (not served): the members ObreLia calls.
// IsRemoteReachable never contacts the named host: this machine has no internet, so it probes
// the endpoint in CONNECTIVITY_PROBE (host:port, default localhost:5080, the service stand-in).
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        public bool IsConnected =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            var probe = (Environment.GetEnvironmentVariable("CONNECTIVITY_PROBE") ?? "localhost:5080").Split(':');
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(probe[0], int.Parse(probe[1]));
                    return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }
    }
}
