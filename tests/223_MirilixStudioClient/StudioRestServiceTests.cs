using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
using Mirilix.Studio.Client;
using Xunit;
using Serialization = Mirilix.Studio.Data.ResponseObjects.Serialization;
using ServerProject = Mirilix.Studio.Data.ResponseObjects.Project;
using ServerResponse = Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The client's web service as the container builds it (ResolveWebServiceReference, the server and account
    /// from the program's settings, the host's user agent played by the test) against a loopback data service: a
    /// WCF host of the data service's operations behind https, answering with what the server's response objects
    /// serialise.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioRestServiceTests
    {
        [ServiceContract(Namespace = "https://studio.mirilix.com", Name = "IDataService")]
        public interface IDataServiceOperations
        {
            [OperationContract(Action = "https://studio.mirilix.com/IDataService/GetUserToken", ReplyAction = "https://studio.mirilix.com/IDataService/GetUserTokenResponse")]
            string GetUserToken(out int errorCode, string userEmail, string userPassword);

            [OperationContract(Action = "https://studio.mirilix.com/IDataService/GetProjectsJoined", ReplyAction = "https://studio.mirilix.com/IDataService/GetProjectsJoinedResponse")]
            string GetProjectsJoined(out int errorCode, string userToken);
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
        public sealed class DataService : IDataServiceOperations
        {
            public int SignInError;
            public readonly List<string> Seen = new List<string>();

            public string GetUserToken(out int errorCode, string userEmail, string userPassword)
            {
                var request = (HttpRequestMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpRequestMessageProperty.Name];
                lock (Seen) Seen.Add("GetUserToken " + userEmail + " " + userPassword + " " + request.Headers["User-Agent"]);
                errorCode = SignInError;
                return errorCode == 0 ? "tok-1" : null;
            }

            public string GetProjectsJoined(out int errorCode, string userToken)
            {
                lock (Seen) Seen.Add("GetProjectsJoined " + userToken);
                var joined = new ServerResponse();
                joined.Projects.Add(new ServerProject { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "ann@example.com", ContentHost = "db" });
                joined.Projects.Add(new ServerProject { PublicID = "444-555-666", Name = "Bridge", OwnerEmail = "bob@example.com", ContentHost = "s3" });
                errorCode = 0;
                return Serialization.SerializeObjectToXML(joined);
            }
        }

        /// <summary>The program's container; its host's user agent is the test's.</summary>
        private sealed class Program : StudioContainer
        {
            private sealed class UserAgent : IUserAgentProvider
            {
                public string GetUserAgent() { return "Revu/21"; }
            }

            public override IUserAgentProvider ResolveUserAgentProvider() { return new UserAgent(); }
        }

        /// <summary>
        /// The data service on loopback at the address the program's settings name, with the test's account;
        /// https (the loopback certificate of the tests) is taken off in front of the WCF host.
        /// </summary>
        private sealed class Server : IDisposable
        {
            public readonly DataService Service = new DataService();
            private readonly ServiceHost host;
            private readonly TcpListener front = new TcpListener(IPAddress.Loopback, 0);
            private readonly X509Certificate2 certificate;
            private readonly RemoteCertificateValidationCallback validation = ServicePointManager.ServerCertificateValidationCallback;
            private readonly string url = APreferences.Keg.StudioURL, servers = APreferences.Keg.StudioServerCache;
            private readonly IStudioContainer previous = StudioContainer.Instance;
            public readonly Program Container = new Program();

            public Server()
            {
                int back = Loopback.FreePort();
                host = new ServiceHost(Service, new Uri("http://127.0.0.1:" + back + "/RevuDataConnector/RevuDataConnector.DataService.svc"));
                host.AddServiceEndpoint(typeof(IDataServiceOperations), new WSHttpBinding(SecurityMode.None) { MessageEncoding = WSMessageEncoding.Mtom }, "");
                host.Open();

                certificate = new X509Certificate2(Convert.FromBase64String(Mirilix.Tests.Part100.SoapServer.Certificate), "x");
                ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
                front.Start();
                new Thread(() =>
                {
                    while (true)
                    {
                        TcpClient client;
                        try { client = front.AcceptTcpClient(); } catch { return; }
                        Task.Run(() => Relay(client, back));
                    }
                }) { IsBackground = true }.Start();

                APreferences.Keg.StudioURL = "127.0.0.1:" + ((IPEndPoint)front.LocalEndpoint).Port;
                APreferences.Keg.StudioServerCache = "";
                StudioContainer.SetInstance(Container);
                Container.ResolveCredentialsProvider().UpdateCredentials("ann@example.com", "secret", true, RequestedAuthenticationMode.StudioCredentialsOnly);
            }

            private void Relay(TcpClient pClient, int pBack)
            {
                using (pClient)
                using (var tls = new SslStream(pClient.GetStream()))
                using (var back = new TcpClient("127.0.0.1", pBack))
                {
                    try
                    {
                        tls.AuthenticateAsServer(certificate);
                        Task.WaitAny(tls.CopyToAsync(back.GetStream()), back.GetStream().CopyToAsync(tls));
                    }
                    catch (Exception) { }
                }
            }

            public void Dispose()
            {
                StudioContainer.SetInstance(previous);
                APreferences.Keg.StudioURL = url;
                APreferences.Keg.StudioServerCache = servers;
                ServicePointManager.ServerCertificateValidationCallback = validation;
                front.Stop();
                host.Abort();
            }
        }

        [Fact]
        public void The_joined_projects_come_from_the_server_the_settings_name_with_the_accounts_token()
        {
            using (var server = new Server())
            {
                IStudioWebService webService = server.Container.ResolveWebServiceReference();

                var joined = webService.GetProjectsJoined();

                Assert.Equal(new[] { "Tower", "Bridge" }, joined.Projects.Select(p => p.Name));
                Assert.Equal(new[] { "111-222-333", "444-555-666" }, joined.Projects.Select(p => p.PublicID));
                Assert.Equal("bob@example.com", joined.Projects[1].OwnerEmail);
                // signed in once with the account and the host's user agent; the listing carries the token
                Assert.Equal(new[] { "GetUserToken ann@example.com secret Revu/21", "GetProjectsJoined tok-1" }, server.Service.Seen);
            }
        }

        [Fact]
        public void A_refused_sign_in_is_raised_with_the_servers_error_code()
        {
            using (var server = new Server())
            {
                server.Service.SignInError = 12002;
                IStudioWebService webService = server.Container.ResolveWebServiceReference();

                var refused = Assert.Throws<StudioException>(() => webService.GetProjectsJoined());

                Assert.Equal(12002, refused.ErrorCode);
                Assert.Equal(new[] { "GetUserToken ann@example.com secret Revu/21" }, server.Service.Seen);
            }
        }
    }
}
