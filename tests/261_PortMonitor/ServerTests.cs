using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Mirilix.Tests.PortMonitor
{
    /// <summary>The port monitor's print server: it accepts clients on its port and reports each on its timer.</summary>
    public class ServerTests
    {
        [Fact]
        public void AcceptsAClientAndRefusesASecondStart()
        {
            int port;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();

            var server = new global::PortMonitor.Server(port);
            TcpClient accepted = null;
            server.Connect += (s, e) => accepted = e.Client;
            server.Start();
            try
            {
                Assert.Throws<Exception>(() => server.Start());
                // the server listens on this machine's first host address
                using (var client = new TcpClient())
                {
                    client.Connect(Dns.GetHostEntry(Dns.GetHostName()).AddressList[0], port);
                    DateTime until = DateTime.Now.AddSeconds(10);
                    while (accepted == null && DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                    Assert.NotNull(accepted);
                }
            }
            finally { server.Stop(); accepted?.Close(); }
        }
    }
}
