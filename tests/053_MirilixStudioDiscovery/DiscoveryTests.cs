using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Dependencies;
using System.Web.Http.Dispatcher;
using System.Web.Routing;
using Mirilix.Studio.Discovery;
using Mirilix.Studio.Discovery.Models;
using Mirilix.Studio.Discovery.Repository;
using Newtonsoft.Json.Linq;
using Xunit;
using StudioSettings = Mirilix.Studio.Settings;

namespace Mirilix.Tests.StudioDiscovery
{
    /// <summary>Hands the discovery controller its repository, as the web site's container does.</summary>
    internal sealed class RepositoryResolver : IDependencyResolver
    {
        private readonly IApiRepository _repository;
        public RepositoryResolver(IApiRepository repository) { _repository = repository; }
        public object GetService(Type serviceType) =>
            serviceType == typeof(Mirilix.Studio.Discovery.Controllers.ApiController) ? new Mirilix.Studio.Discovery.Controllers.ApiController(_repository) : null;
        public IEnumerable<object> GetServices(Type serviceType) => Enumerable.Empty<object>();
        public IDependencyScope BeginScope() => this;
        public void Dispose() { }
    }

    /// <summary>The site's own assemblies, as the build manager lists them under ASP.NET.</summary>
    internal sealed class SiteAssemblies : IAssembliesResolver
    {
        public ICollection<System.Reflection.Assembly> GetAssemblies() => new[] { typeof(RouteConfig).Assembly };
    }

    public class DiscoveryTests : IDisposable
    {
        private readonly string _settingsPath = StudioSettings.GetSettingsXmlFilePath();
        private readonly byte[] _savedSettings;

        public DiscoveryTests()
        {
            // The repository reads the host name from the server's settings file, as on a server.
            _savedSettings = File.Exists(_settingsPath) ? File.ReadAllBytes(_settingsPath) : null;
            Assert.True(StudioSettings.SaveToXML(new StudioSettings
            {
                HostName = "studio.test:8080", ConnectionString = "", CacheConnectionString = "", ServiceAccountPassword = "", UdpEncryptionKey = ""
            }));
        }

        public void Dispose()
        {
            if (_savedSettings != null) File.WriteAllBytes(_settingsPath, _savedSettings);
            else File.Delete(_settingsPath);
        }

        [Fact]
        public void ServesTheServiceListThroughItsRoute()
        {
            // Plays the ASP.NET host: the site's virtual root, then the site's own route table.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            var config = GlobalConfiguration.Configuration;
            config.DependencyResolver = new RepositoryResolver(new InMemoryApiRepository());
            // Outside ASP.NET the build manager lists no assemblies; the site's bin holds the controller.
            config.Services.Replace(typeof(IAssembliesResolver), new SiteAssemblies());
            config.EnsureInitialized();

            using (var client = new HttpClient(new HttpServer(config)))
            {
                var all = JArray.Parse(client.GetStringAsync("http://localhost/api/api").Result);
                Assert.Equal(12, all.Count);

                var user = JObject.Parse(client.GetStringAsync("http://localhost/api/api/User").Result);
                Assert.Equal("http://studio.test:8080/BakerStreetProduction/bakerstreetserver-1.3.0-SNAPSHOT/api/user", (string)user["FullUrl"]);

                // An unknown id answers null rather than an error.
                var unknown = client.GetAsync("http://localhost/api/api/Nope").Result;
                Assert.True(unknown.IsSuccessStatusCode);
                Assert.Equal("null", unknown.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void RepositoryKeepsAddedEntriesAndRestoresBuiltIns()
        {
            var repo = new InMemoryApiRepository();
            var sockets = repo.Get("Sockets");
            Assert.Equal("ws://studio.test:8080/ws/position", sockets.FullUrl);
            Assert.Equal("WebSockets", sockets.Protocol);
            Assert.Equal("studio.test:8080", repo.Get("Settings").FullUrl);

            repo.Add(new Api { Id = "Extra", FullUrl = "x" });
            repo.Update(new Api { Id = "User", FullUrl = "changed" });
            repo.Delete(new Api { Id = "Billing" });
            repo.Delete(new Api { Id = "Absent" });
            Assert.Equal(12, repo.GetAll().Count());

            repo.AddMissingEntries();
            Assert.Equal(13, repo.GetAll().Count());
            Assert.Equal("x", repo.Get("Extra").FullUrl);
            Assert.Equal(new InMemoryApiRepository().Get("User"), repo.Get("User"));
            Assert.NotEqual(repo.Get("User"), repo.Get("Group"));
            Assert.Throws<ArgumentNullException>(() => repo.Get(null));
            Assert.Throws<ArgumentNullException>(() => new Mirilix.Studio.Discovery.Controllers.ApiController(null));
        }
    }
}
