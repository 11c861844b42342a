/*
 * Wraps a SignalR hub proxy so that every Invoke overload first refreshes the Authorization header
 * on the shared HubConnection with a token from the expiring authenticator, then forwards the call
 * unchanged. Subscribe, the indexer and JsonSerializer pass straight through without touching the
 * header. The header lives on the connection, so each refresh applies to whatever that connection
 * sends next.
 */
using Mirilix.Core.Utilities.Authenticators;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR
{
	internal class ExpiringHubProxy : IHubProxy
	{
		public ExpiringHubProxy(IExpiringAuthenticator expiringAuthenticator, IHostnameProvider hostNameProvider, HubConnection hubConnection, string hubProxyName)
		{
			// A blank or whitespace name is rejected with ArgumentNullException, the same as a
			// null one. The connection is checked before it is used to create the proxy.
			if (string.IsNullOrWhiteSpace(hubProxyName)) throw new System.ArgumentNullException(nameof(hubProxyName));
			if (hubConnection == null) throw new System.ArgumentNullException(nameof(hubConnection));
			_expiringAuthenticator = expiringAuthenticator;
			_hubConnection = hubConnection;
			_hubProxy = _hubConnection.CreateHubProxy(hubProxyName);
			_hostNameProvider = hostNameProvider;
			if (_hubProxy == null) throw new System.Exception("Unable to create a Hub Proxy");
		}

		public async Task Invoke(string method, params object[] args)
		{
			await UpdateConnectionHeader();
			await _hubProxy.Invoke(method, args);
		}

		private async Task UpdateConnectionHeader()
		{
			// With no authenticator the header is left as it is. If the token lookup returns null,
			// the header is still set, to the bare prefix with no token.
			if (_expiringAuthenticator != null)
			{
				var token = (await _expiringAuthenticator.GetUserTokenAndEmail(_hostNameProvider, false))?.AccessToken;
				_hubConnection.Headers["Authorization"] = "bearer " + token;
			}
		}

		public async Task<T> Invoke<T>(string method, params object[] args)
		{
			await UpdateConnectionHeader();
			return await _hubProxy.Invoke<T>(method, args);
		}

		public async Task Invoke<T>(string method, System.Action<T> onProgress, params object[] args)
		{
			await UpdateConnectionHeader();
			await _hubProxy.Invoke(method, onProgress, args);
		}

		public async Task<TResult> Invoke<TResult, TProgress>(string method, System.Action<TProgress> onProgress, params object[] args)
		{
			await UpdateConnectionHeader();
			return await _hubProxy.Invoke<TResult, TProgress>(method, onProgress, args);
		}

		public Subscription Subscribe(string eventName)
		{
			return _hubProxy.Subscribe(eventName);
		}

		public JToken this[string name] { get { return _hubProxy[name]; } set { _hubProxy[name] = value; } }
		public JsonSerializer JsonSerializer => _hubProxy.JsonSerializer;

		private readonly IExpiringAuthenticator _expiringAuthenticator;
		private readonly HubConnection _hubConnection;
		private readonly IHubProxy _hubProxy;
		private readonly IHostnameProvider _hostNameProvider;
	}
}
