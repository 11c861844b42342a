/*
 * Decorates a SignalR hub proxy so that every Invoke first refreshes the connection's
 * Authorization header with a freshly fetched bearer token. Only then does it forward the call to
 * the real proxy. Subscribe, the state indexer and JsonSerializer pass straight through without
 * touching the header. Because the header lives on the shared HubConnection, each refresh also
 * affects every later request made over that connection.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Authenticators;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Common.Utilities.Studio.Sessions.ServerState.SignalR
{
    internal class ExpiringHubProxy : IHubProxy
    {
        private readonly IExpiringAuthenticator _expiringAuthenticator;
        private readonly HubConnection _hubConnection;
        private readonly IHubProxy _hubProxy;
        private readonly IHostnameProvider _hostNameProvider;

        /// <summary>
        /// The hub proxy is created from the connection here, so hubConnection must be checked
        /// before use. A missing authenticator is allowed and turns the header refresh into a
        /// no-op.
        /// </summary>
        public ExpiringHubProxy(IExpiringAuthenticator expiringAuthenticator, IHostnameProvider hostNameProvider, HubConnection hubConnection, string hubProxyName)
        {
            if (string.IsNullOrWhiteSpace(hubProxyName))
            {
                throw new ArgumentNullException("hubProxyName");
            }

            if (hubConnection == null)
            {
                throw new ArgumentNullException("hubConnection");
            }

            this._expiringAuthenticator = expiringAuthenticator;
            this._hubConnection = hubConnection;
            this._hubProxy = this._hubConnection.CreateHubProxy(hubProxyName);
            this._hostNameProvider = hostNameProvider;

            if (this._hubProxy == null)
            {
                throw new Exception("Unable to create a Hub Proxy");
            }
        }

        /// <summary>
        /// The header must be updated before delegating, so the request goes out with the current
        /// token rather than an expired one.
        /// </summary>
        public async Task Invoke(string method, params object[] args)
        {
            await this.UpdateConnectionHeader();

            await this._hubProxy.Invoke(method, args);
        }

        /// <summary>
        /// Awaits the authenticator on every call. With token "abc", the header becomes "bearer
        /// abc" and overwrites any earlier value. With no authenticator, the existing header is
        /// left as is.
        /// </summary>
        private async Task UpdateConnectionHeader()
        {
            if (this._expiringAuthenticator != null)
            {
                var token = await this._expiringAuthenticator.GetUserToken(this._hostNameProvider);

                this._hubConnection.Headers["Authorization"] = $"bearer {token}";
            }
        }

        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            await this.UpdateConnectionHeader();

            return await this._hubProxy.Invoke<T>(method, args);
        }

        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            await this.UpdateConnectionHeader();

            await this._hubProxy.Invoke<T>(method, onProgress, args);
        }

        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args)
        {
            await this.UpdateConnectionHeader();

            return await this._hubProxy.Invoke<TResult, TProgress>(method, onProgress, args);
        }

        /// <summary>
        /// No token refresh here, since subscribing only registers a local event handler.
        /// </summary>
        public Subscription Subscribe(string eventName)
        {
            return this._hubProxy.Subscribe(eventName);
        }

        /// <summary>
        /// Reads and writes hub state on the wrapped proxy directly.
        /// </summary>
        public JToken this[string name]
        {
            get
            {
                return this._hubProxy[name];
            }
            set
            {
                this._hubProxy[name] = value;
            }
        }

        public JsonSerializer JsonSerializer
        {
            get
            {
                return this._hubProxy.JsonSerializer;
            }
        }
    }
}
