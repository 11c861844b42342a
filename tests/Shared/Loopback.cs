using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Mirilix.Tests
{
    internal static class Loopback
    {
        private static readonly HashSet<int> s_handedOut = new HashSet<int>();

        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on just now, and that no earlier test of this run
        /// was given: the program keeps a successful discovery answer for its URL for five minutes
        /// (207's <c>StartupUrlFetcher</c>), so a test whose server took an earlier test's port read
        /// that test's services.
        /// </summary>
        public static int FreePort()
        {
            lock (s_handedOut)
            {
                while (true)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    if (s_handedOut.Add(port))
                        return port;
                }
            }
        }
    }
}
