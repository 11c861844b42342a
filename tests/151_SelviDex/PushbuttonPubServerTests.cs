using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.SelviDexPlugIns
{
    // A host application opens the pub server and publishes its address in the user's registry; a
    // child of the host (Maya/Max) shares its pub at that address. The server and the child each run
    // in an application domain of their own, as the two processes would. The domains are not unloaded:
    // under Mono the test host crashed now and then in a later window's X11 calls once they had been.
    public class PushbuttonPubServerTests
    {
        [Fact]
        public void AChildSharesItsPubAtThePublishedAddressWhichServesThisMachineOnly()
        {
            string appName = "TestHost" + Guid.NewGuid().ToString("N");
            AppDomain serverDomain = AppDomain.CreateDomain("pub-server", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain childDomain = AppDomain.CreateDomain("pub-child", null, AppDomain.CurrentDomain.SetupInformation);
            var server = (ServerRun)serverDomain.CreateInstanceAndUnwrap(typeof(ServerRun).Assembly.FullName, typeof(ServerRun).FullName);
            string uri = server.CreateServer(appName);
            Assert.NotNull(uri);

            var child = (ChildRun)childDomain.CreateInstanceAndUnwrap(typeof(ChildRun).Assembly.FullName, typeof(ChildRun).FullName);
            child.SharePub(uri, appName);
            Assert.True(server.HasPub(appName));

            // the server's port does not answer at this machine's network address
            IPAddress network = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            if (network != null)
                Assert.Throws<SocketException>(() => new TcpClient().Connect(network, new Uri(uri).Port));
        }

        public class ServerRun : MarshalByRefObject
        {
            // Opens the server as the host's start does and returns the address it published.
            public string CreateServer(string appName)
            {
                Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
                PushbuttonPubServer.CreateServer(appName);
                var key = BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins", true);
                if (key == null)
                    return null;
                string uri = key.GetValue("pbPubServerPort" + appName) as string;
                key.DeleteValue("pbPubServerPort" + appName, false);
                key.Close();
                return uri;
            }

            public bool HasPub(string appName)
            {
                return PushbuttonPubServer.PbPub(appName) != null;
            }
        }

        public class ChildRun : MarshalByRefObject
        {
            // The child's side of BroadcastPub: its own channel, then the pub shared at the server's address.
            public void SharePub(string uri, string appName)
            {
                Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
                ChannelServices.RegisterChannel(new HttpChannel(new Hashtable { { "port", 0 } }, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider()), false);
                var server = (PushbuttonPubServer)Activator.GetObject(typeof(PushbuttonPubServer), uri + "/PushbuttonPubServer");
                server.SharePub(new PushbuttonPub(), appName);
            }
        }
    }
}
