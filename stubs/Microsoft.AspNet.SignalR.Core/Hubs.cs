// Stand-in for the hub types of ASP.NET SignalR 2's server (Microsoft.AspNet.SignalR.Core, whose package is not served
// here): only the members that 197_MirilixStudio calls. No transport is hosted: a hub context knows no connections, so
// a call to a client is dropped, as the real server drops a call to a connection id that is not connected.
using System;
using System.Collections.Concurrent;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>A proxy for calling methods on a client.</summary>
    public interface IClientProxy
    {
        Task Invoke(string method, params object[] args);
    }

    /// <summary>The clients of a hub, by connection id.</summary>
    public interface IHubConnectionContext<T>
    {
        T Client(string connectionId);
    }

    /// <summary>The clients of a hub as seen from one call: the caller among them.</summary>
    public interface IHubCallerConnectionContext<T> : IHubConnectionContext<T>
    {
        T Caller { get; }
    }

    public interface IHub : IDisposable
    {
        HubCallerContext Context { get; set; }
    }

    /// <summary>The name clients call a hub method by, where it differs from the method's own.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class HubMethodNameAttribute : Attribute
    {
        public HubMethodNameAttribute(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; private set; }
    }

    /// <summary>The connection that made the current hub call.</summary>
    public class HubCallerContext
    {
        public HubCallerContext(string connectionId, IPrincipal user)
        {
            ConnectionId = connectionId;
            User = user;
        }

        public string ConnectionId { get; private set; }

        public IPrincipal User { get; private set; }
    }
}

namespace Microsoft.AspNet.SignalR
{
    public interface IHubContext
    {
        IHubConnectionContext<IClientProxy> Clients { get; }
    }

    /// <summary>Base class of a hub: each client call runs on a new instance.</summary>
    public abstract class Hub : IHub
    {
        public HubCallerContext Context { get; set; }

        public IHubCallerConnectionContext<dynamic> Clients { get; set; }

        public virtual Task OnConnected()
        {
            return Task.FromResult(0);
        }

        public virtual Task OnDisconnected(bool stopCalled)
        {
            return Task.FromResult(0);
        }

        public virtual Task OnReconnected()
        {
            return Task.FromResult(0);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>The connection timeouts of the server.</summary>
    public class ConfigurationManager
    {
        public TimeSpan ConnectionTimeout { get; set; } = TimeSpan.FromSeconds(110);
        public TimeSpan DisconnectTimeout { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan? KeepAlive { get; set; } = TimeSpan.FromSeconds(10);
        public TimeSpan TransportConnectTimeout { get; set; } = TimeSpan.FromSeconds(5);
    }

    /// <summary>Hands out one context per hub type.</summary>
    public class ConnectionManager
    {
        readonly ConcurrentDictionary<Type, IHubContext> _contexts = new ConcurrentDictionary<Type, IHubContext>();

        public IHubContext GetHubContext<T>() where T : IHub
        {
            return _contexts.GetOrAdd(typeof(T), t => new HubContext());
        }

        class HubContext : IHubContext, IHubConnectionContext<IClientProxy>
        {
            public IHubConnectionContext<IClientProxy> Clients
            {
                get { return this; }
            }

            public IClientProxy Client(string connectionId)
            {
                return new ClientProxy();
            }
        }

        class ClientProxy : IClientProxy
        {
            public Task Invoke(string method, params object[] args)
            {
                return Task.FromResult(0);
            }
        }
    }

    /// <summary>The server's global settings and connection manager.</summary>
    public static class GlobalHost
    {
        public static readonly ConfigurationManager Configuration = new ConfigurationManager();

        public static readonly ConnectionManager ConnectionManager = new ConnectionManager();
    }
}
