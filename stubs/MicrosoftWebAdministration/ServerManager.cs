// Stand-in for Microsoft.Web.Administration (IIS configuration API), which no registry serves and which needs IIS.
// It keeps sites and application pools in memory for this process, in place of IIS's applicationHost.config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting = 0, Started = 1, Stopping = 2, Stopped = 3, Unknown = 4 }

    public enum ProcessModelIdentityType { LocalSystem = 0, LocalService = 1, NetworkService = 2, SpecificUser = 3, ApplicationPoolIdentity = 4 }

    public class ServerManager : IDisposable
    {
        private static readonly SiteCollection s_sites = new SiteCollection();
        private static readonly ApplicationPoolCollection s_pools = new ApplicationPoolCollection();

        public SiteCollection Sites => s_sites;
        public ApplicationPoolCollection ApplicationPools => s_pools;

        public void CommitChanges()
        {
        }

        public void Dispose()
        {
        }
    }

    public class SiteCollection : IEnumerable<Site>
    {
        private readonly List<Site> _items = new List<Site>();

        /// <summary>As in IIS, an unknown name gives null.</summary>
        public Site this[string name] { get { lock (_items) return _items.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); } }

        public Site Add(string name, string physicalPath, int port)
        {
            var site = new Site { Name = name };
            site.Applications.Add("/", physicalPath);
            lock (_items) _items.Add(site);
            return site;
        }

        public void Remove(Site element) { lock (_items) _items.Remove(element); }

        public IEnumerator<Site> GetEnumerator() { lock (_items) return _items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Site
    {
        public string Name { get; set; }
        public ApplicationCollection Applications { get; } = new ApplicationCollection();
        public List<Binding> Bindings { get; } = new List<Binding>();
        public ObjectState State { get; private set; } = ObjectState.Started;
        public ObjectState Start() { State = ObjectState.Started; return State; }
        public ObjectState Stop() { State = ObjectState.Stopped; return State; }
    }

    public class ApplicationCollection : IEnumerable<Application>
    {
        private readonly List<Application> _items = new List<Application>();

        public Application Add(string path, string physicalPath)
        {
            var app = new Application { Path = path, PhysicalPath = physicalPath, ApplicationPoolName = "DefaultAppPool" };
            _items.Add(app);
            return app;
        }

        public IEnumerator<Application> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Application
    {
        public string Path { get; set; }
        public string PhysicalPath { get; set; }
        public string ApplicationPoolName { get; set; }
    }

    public class ApplicationPoolCollection : IEnumerable<ApplicationPool>
    {
        private readonly List<ApplicationPool> _items = new List<ApplicationPool>();

        public ApplicationPool this[string name] { get { lock (_items) return _items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); } }

        public ApplicationPool Add(string name)
        {
            var pool = new ApplicationPool { Name = name };
            lock (_items) _items.Add(pool);
            return pool;
        }

        public IEnumerator<ApplicationPool> GetEnumerator() { lock (_items) return _items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ApplicationPool
    {
        public string Name { get; set; }
        public ObjectState State { get; private set; } = ObjectState.Started;
        public ObjectState Start() { State = ObjectState.Started; return State; }
        public ObjectState Stop() { State = ObjectState.Stopped; return State; }
        public ApplicationPoolProcessModel ProcessModel { get; } = new ApplicationPoolProcessModel();
    }

    public class ApplicationPoolProcessModel
    {
        public ProcessModelIdentityType IdentityType { get; set; } = ProcessModelIdentityType.ApplicationPoolIdentity;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
    }

    /// <summary>A site binding (protocol, address and port, the certificate of an HTTPS binding).</summary>
    public class Binding
    {
        public string Protocol { get; set; }
        public System.Net.IPEndPoint EndPoint { get; set; }
        public byte[] CertificateHash { get; set; }
    }
}
