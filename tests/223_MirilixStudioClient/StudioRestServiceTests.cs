using System;
using System.IO;
using System.Linq;
using DradeZa;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Tests.Part100;
using Xunit;
using Serialization = Mirilix.Studio.Data.ResponseObjects.Serialization;
using ServerProject = Mirilix.Studio.Data.ResponseObjects.Project;
using ServerResponse = Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The client's web service as the container builds it (ResolveWebServiceReference: the server and the account
    /// from the program's settings, the host's user agent played by the test) against the tests' loopback data
    /// service (https, SOAP 1.2 with MTOM, as Mono's WCF host reads no MTOM request), which answers the data
    /// service's operations with what the server's response objects serialise.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioRestServiceTests
    {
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
        /// The program's settings name the loopback server and the test's account for the time of a test.
        /// </summary>
        private sealed class Settings : IDisposable
        {
            private readonly string url = APreferences.Keg.StudioURL, servers = APreferences.Keg.StudioServerCache;
            private readonly IStudioContainer previous = StudioContainer.Instance;
            public readonly Program Container = new Program();

            public Settings(SoapServer pServer)
            {
                APreferences.Keg.StudioURL = pServer.Host;
                APreferences.Keg.StudioServerCache = "";
                StudioContainer.SetInstance(Container);
                Container.ResolveCredentialsProvider().UpdateCredentials("ann@example.com", "secret", true, RequestedAuthenticationMode.StudioCredentialsOnly);
            }

            /// <summary>
            /// The web service as the program resolves it, once the container's server discovery (a request the
            /// listener answers as any other, on the connection the calls then take) has ended.
            /// </summary>
            public IStudioWebService ResolveWebService()
            {
                IStudioWebService webService = Container.ResolveWebServiceReference();
                Assert.NotNull(Container.ResolveHostnameProvider().WcfHostname);
                return webService;
            }

            public void Dispose()
            {
                // the account's cache on this server, which the listed projects were written to
                IUserCodeProvider codes = Container.ResolveUserCodeProvider();
                string host = APreferences.Keg.StudioURL;
                if (codes.HasUserCodeFor(host, "ann@example.com"))
                {
                    string cache = Path.Combine(Path.GetDirectoryName(new DefaultUserCodeProviderPath().GetPath()), codes.GetUserCodeFor(host, "ann@example.com").ToString());
                    if (Directory.Exists(cache))
                        Directory.Delete(cache, true);
                }
                StudioContainer.SetInstance(previous);
                APreferences.Keg.StudioURL = url;
                APreferences.Keg.StudioServerCache = servers;
            }
        }

        [Fact]
        public void The_joined_projects_come_from_the_server_the_settings_name_with_the_accounts_token()
        {
            var joined = new ServerResponse();
            joined.Projects.Add(new ServerProject { PublicID = "111-222-333", Name = "Tower", OwnerEmail = "ann@example.com", ContentHost = "db" });
            joined.Projects.Add(new ServerProject { PublicID = "444-555-666", Name = "Bridge", OwnerEmail = "bob@example.com", ContentHost = "s3" });
            using (var server = new SoapServer(op =>
            {
                switch (op.Name)
                {
                    case "GetUserToken": return "<GetUserTokenResult>tok-1</GetUserTokenResult><errorCode>0</errorCode>";
                    case "GetProjectsJoined": return SoapServer.Result(op, Serialization.SerializeObjectToXML(joined));
                    default: return null;
                }
            }))
            using (var settings = new Settings(server))
            {
                IStudioWebService webService = settings.ResolveWebService();

                var listed = webService.GetProjectsJoined();

                Assert.Equal(new[] { "Tower", "Bridge" }, listed.Projects.Select(p => p.Name));
                Assert.Equal(new[] { "111-222-333", "444-555-666" }, listed.Projects.Select(p => p.PublicID));
                Assert.Equal("bob@example.com", listed.Projects[1].OwnerEmail);
                // signed in once with the account; the listing carries the token
                var calls = server.Seen.Where(o => o.Name != "").ToList();
                Assert.Equal(new[] { "GetUserToken", "GetProjectsJoined" }, calls.Select(o => o.Name));
                Assert.Contains(">ann@example.com<", calls[0].Body);
                Assert.Contains(">secret<", calls[0].Body);
                Assert.Contains(">tok-1<", calls[1].Body);
            }
        }

        [Fact]
        public void A_refused_sign_in_is_raised_with_the_servers_error_code()
        {
            using (var server = new SoapServer(op => op.Name == "GetUserToken" ? "<GetUserTokenResult></GetUserTokenResult><errorCode>12002</errorCode>" : null))
            using (var settings = new Settings(server))
            {
                IStudioWebService webService = settings.ResolveWebService();

                var refused = Assert.Throws<StudioException>(() => webService.GetProjectsJoined());

                Assert.Equal(12002, refused.ErrorCode);
                Assert.Equal(new[] { "GetUserToken" }, server.Seen.Where(o => o.Name != "").Select(o => o.Name));
            }
        }
    }
}
