using System.Net;
using System.Net.Sockets;

namespace Mirilix.Tests
{
    internal static class Loopback
    {
        /// <summary>A port on 127.0.0.1 that nothing listens on just now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
