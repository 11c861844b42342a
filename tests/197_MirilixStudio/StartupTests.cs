using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Security;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Owin.Hosting;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.DataHandler;
using Microsoft.Owin.Security.DataProtection;
using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
using Mirilix.Studio;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR;
using Mirilix.Studio.SignalRProxy;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    // The SignalR proxy's start, hosted by OWIN's HttpListener server on a loopback address, and the
    // client SDK's SignalR client talking to its hub with a bearer token. The host hands the pipeline
    // ASP.NET's machine-key protection for bearer tokens, as IIS's OWIN host does (Mono has no DPAPI,
    // the self-host's default); the token is one the auth server's pipeline would issue under it.
    [Collection("SignalR proxy start")]
    public class StartupTests : IDisposable
    {
        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        public void Dispose()
        {
            if (StudioServerHub.Server != null)
            {
                var queue = typeof(SignalRServer).GetField("m_oStudioQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(StudioServerHub.Server) as IDisposable;
                if (queue != null)
                {
                    queue.Dispose();
                }
            }
            StudioServerHub.Server = null;
            CachedSettings.SetValue(null, null);
        }

        class MachineKeyProtection : IDataProtectionProvider, IDataProtector
        {
            readonly string[] purposes;
            public MachineKeyProtection(params string[] purposes) { this.purposes = purposes; }
            public IDataProtector Create(params string[] purposes) { return new MachineKeyProtection(purposes); }
            public byte[] Protect(byte[] userData) { return MachineKey.Protect(userData, purposes); }
            public byte[] Unprotect(byte[] protectedData) { return MachineKey.Unprotect(protectedData, purposes); }
        }

        static string LoopbackUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://" + IPAddress.Loopback + ":" + port + "/";
        }

        [Fact]
        public void The_hosted_start_serves_the_hub_to_the_SDKs_SignalR_client_and_passes_the_queues_messages_on_to_it()
        {
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings { QueueConnectionString = "queue", UdpEncryptionKey = "udp-key" });
            string url = LoopbackUrl();

            using (WebApp.Start(url, app =>
            {
                app.SetDataProtectionProvider(new MachineKeyProtection());
                new Startup().Configuration(app);
            }))
            {
                Assert.Equal("udp-key", StudioServerHub.Server.UdpEncryptionKey);
                Assert.Equal(TimeSpan.FromSeconds(110), GlobalHost.Configuration.ConnectionTimeout);
                Assert.Equal(TimeSpan.FromSeconds(10), GlobalHost.Configuration.KeepAlive);

                var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "ann@example.com") }, "Bearer");
                string token = new TicketDataFormat(new MachineKeyProtection("Microsoft.Owin.Security.OAuth", "Access_Token", "v1"))
                    .Protect(new AuthenticationTicket(identity, new AuthenticationProperties()));
                var client = new SignalRClient(url, 20000, "Bearer " + token, CancellationToken.None, new StudioLogger(m => { }));
                Assert.True(client.ConnectAsync().Result);
                try
                {
                    Assert.Equal(0, client.Invoke<int>("TestWithErrorCode").Result);

                    // 117's token login behind the hub: the pattern of allowed user agents is a hidden string, so every client is refused.
                    var answer = client.Invoke<LoginToSessionResponse>("LoginToSession", "12345", "Studio_Server/3.5", "123-456-789", "Ann").Result;
                    Assert.Equal(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT, answer.errorCode);
                    Assert.Equal(CErrorCodes.Lookup(answer.errorCode), answer.errorMessage);

                    // A reply the service queues for this connection reaches the client.
                    var received = new TaskCompletionSource<Dictionary<string, string>>();
                    client.RegisterCommand("EC", d => received.TrySetResult(d));
                    var connection = (HubConnection)typeof(SignalRClient).GetField("m_oHubConnection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
                    byte[] buffer = new SignalRTransportEncoder().Encode("EC", new Dictionary<string, string> { { "CM", "hello" } });
                    StudioServerHub.Server.OnQueueReceive(new SignalREndPoint(connection.ConnectionId).ToString(), buffer);

                    Assert.True(received.Task.Wait(20000));
                    Assert.Equal("hello", received.Task.Result["CM"]);
                }
                finally
                {
                    client.Close(false);
                }
            }
        }
    }
}
