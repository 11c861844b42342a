using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Studio.Log;

namespace Mirilix.Core.Utilities.Studio.Sessions.ServerState.SignalR
{
	/// <summary>
	/// Wraps one HubConnection at a time and rebuilds it on each connect, so subscribers and
	/// handlers must outlive any single connection.
	/// </summary>
	public class SignalRClient
	{
		private HubConnection m_oHubConnection;
		private IHubProxy m_oProxy;
		private readonly Dictionary<string, IDisposable> m_oOutstandingCommands = new Dictionary<string, IDisposable>();

		private const Int32 m_iDisconnectTimeout = 5;
		private readonly Int32 m_iTimeout;
		private readonly string m_sURL;
		private readonly string authorizationString;
		private readonly CancellationToken leaveSessionCancelToken;
		private readonly IStudioLogger logger;

		private Guid _ConnectionGuid;
		/// <summary>
		/// These lists keep every subscriber so they can be reattached to each new HubConnection
		/// built by InitializeConnectionAndProxy.
		/// </summary>
		private readonly List<Action<Exception>> ErrorHandlers = new List<Action<Exception>>();
		private readonly List<Action> ConnectionSlowHandlers = new List<Action>();
		private readonly List<Action> ClosedHandlers = new List<Action>();
		private readonly List<Action> ReconnectingHandlers = new List<Action>();
		private readonly List<Action> ReconnectedHandlers = new List<Action>();
		/// <summary>
		/// Guards connect and the one-shot lost-connection flag; each holds one entry, so
		/// ConnectAsync and LostConnection exclude each other.
		/// </summary>
		private readonly SemaphoreSlim connectionSync = new SemaphoreSlim(1);
		private readonly SemaphoreSlim _TestConnectionLock = new SemaphoreSlim(1);
		private bool lostConnection;
		private bool logHandlersAdded;
		/// <summary>
		/// doubles as connection flag for TestConnection
		/// </summary>
		private volatile bool connected;

		/// <summary>
		/// Updated by incoming commands and passed connection tests; the heartbeat tests the link
		/// only once this is more than three minutes old.
		/// </summary>
		private DateTime _lastActivity;
		private System.Timers.Timer _heartbeatTimer;
		private readonly SemaphoreSlim _heartbeatLock = new SemaphoreSlim(1);

		/// <summary>
		/// Used in test scenarios to test an expired user token while connecting
		/// </summary>
		public Dictionary<string, string> UserTokenForTestConnection { get; set; }

		private IExpiringAuthenticator _expiringAuthenticator;
		private IHostnameProvider _hostNameProvider;

		public SignalRClient(
			IHostnameProvider hostNameProvider,
			int pTimeout,
			string pAuthenticationHeaderString, 
			CancellationToken pLeaveSessionCancelToken, 
			IStudioLogger pLogger,
			IExpiringAuthenticator expiringAuthenticator)
		{
			if (hostNameProvider == null)
			{
				throw new ArgumentNullException(nameof(hostNameProvider));
			}
			m_sURL = hostNameProvider.SignalRHostname;
			m_iTimeout = pTimeout;
			authorizationString = pAuthenticationHeaderString;
			leaveSessionCancelToken = pLeaveSessionCancelToken;
			logger = pLogger;

			_expiringAuthenticator = expiringAuthenticator;
			_hostNameProvider = hostNameProvider;
		}

		private void InitializeConnectionAndProxy()
		{
			// A new id makes any TestConnection still waiting on the old connection return without
			// acting.
			_ConnectionGuid = Guid.NewGuid();
			logger.Debug("InitializeConnectionAndProxy " + _ConnectionGuid);

			// Detach handlers from the old connection first so its late events cannot reach
			// subscribers twice.
			if (m_oHubConnection != null)
			{
				UnRegisterErrorHandlers();
				((IConnection)m_oHubConnection).Disconnect();
			}

			m_oHubConnection = new HubConnection(m_sURL);
			m_oHubConnection.TransportConnectTimeout = TimeSpan.FromMilliseconds(m_iTimeout);

			// Default set to 2 in net framework. Hitting that limit more mega files concurrently
			//https://github.com/SignalR/SignalR/issues/465
			// setting to 10 seems to work for 4 mega file uploads and 17 thumbnails
			ServicePointManager.DefaultConnectionLimit = 10;

			// Headers must be set before Start; the header value is fixed for the life of this
			// client.
			m_oHubConnection.Headers.Add("Authorization", authorizationString);

			if (WebUtil.ProxyRequired)
			{
				m_oHubConnection.Proxy = WebRequest.GetSystemWebProxy();
				m_oHubConnection.Credentials = CredentialCache.DefaultCredentials;
			}

			// Runs on every rebuild; the logging and TestConnection handlers below are added to the
			// event lists only once.
			RegisterErrorHandlers();

			//Microsoft recommends registering the error handlers, setting timeouts, and setting credentials on the HubConnection object, 
			//so these operations should be performed before creating the proxy.
			//https://docs.microsoft.com/en-us/aspnet/signalr/overview/guide-to-the-api/hubs-api-guide-net-client							
			m_oProxy = new ExpiringHubProxy(_expiringAuthenticator, _hostNameProvider, m_oHubConnection, "StudioServerHub");
		}

		private void UnRegisterErrorHandlers()
		{
			if (_heartbeatTimer != null)
			{
				CleanUpTimer();
			}
			foreach (var errorHandler in ErrorHandlers)
			{
				m_oHubConnection.Error -= errorHandler;
			}
			foreach (var connectionSlowHandler in ConnectionSlowHandlers)
			{
				m_oHubConnection.ConnectionSlow -= connectionSlowHandler;
			}
			foreach (var closedHandler in ClosedHandlers)
			{
				m_oHubConnection.Closed -= closedHandler;
			}
			foreach (var reconnectingHandler in ReconnectingHandlers)
			{
				m_oHubConnection.Reconnecting -= reconnectingHandler;
			}
			foreach (var reconnectedHandler in ReconnectedHandlers)
			{
				m_oHubConnection.Reconnected -= reconnectedHandler;
			}
		}
		private void RegisterErrorHandlers()
		{
			foreach (var errorHandler in ErrorHandlers)
			{
				m_oHubConnection.Error += errorHandler;
			}
			foreach (var connectionSlowHandler in ConnectionSlowHandlers)
			{
				m_oHubConnection.ConnectionSlow += connectionSlowHandler;
			}
			foreach (var closedHandler in ClosedHandlers)
			{
				m_oHubConnection.Closed += closedHandler;
			}
			foreach (var reconnectingHandler in ReconnectingHandlers)
			{
				m_oHubConnection.Reconnecting += reconnectingHandler;
			}
			foreach (var reconnectedHandler in ReconnectedHandlers)
			{
				m_oHubConnection.Reconnected += reconnectedHandler;
			}

			if (logHandlersAdded)
			{
				return;
			}
			logHandlersAdded = true;

			Error += e =>
			{
				logger.ErrorException("Error", e);
    			if (_heartbeatTimer != null)
				{
					TestConnection();
				}
			};

			Reconnecting += () =>
			{
				logger.Debug("Reconnecting");
				TestConnection();
			};

			Closed += () =>
			{
				logger.Debug("Closed");
				TestConnection();
			};
		}

		/// <summary>
		/// Use for handling:
		/// An HTTP or communication error occured when making the request to the server,
		/// An exception was thrown by the server for this request, or
		/// An error occurred while processing the timeout for the send operation.
		/// </summary>
		public event Action<Exception> Error
		{
			// Handlers added before the first connect are only stored; they attach when a
			// connection is built.
			add
			{
				ErrorHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Error += value;
				}
			}
			remove
			{
				ErrorHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Error -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the HubConnection has been slow to respond to communication: 
		/// hasn’t seen a heartbeat or any other communication from the server for 25% of the disconnect timeout
		/// </summary>
		public event Action ConnectionSlow
		{
			add
			{
				ConnectionSlowHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.ConnectionSlow += value;
				}
			}
			remove
			{
				ConnectionSlowHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.ConnectionSlow -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the HubConnection has disconnected.
		/// </summary>
		public event Action Closed
		{
			add
			{
				ClosedHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Closed += value;
				}
			}
			remove
			{
				ClosedHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Closed -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the underlying connection is lost and the HubConnection raises Closed, but the HubConnection will attempt to reconnect
		/// </summary>
		public event Action Reconnecting
		{
			add
			{
				ReconnectingHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnecting += value;
				}
			}
			remove
			{
				ReconnectingHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnecting -= value;
				}
			}
		}

		/// <summary>
		/// Occurs when the HubConnection reconnects after losing connection.
		/// </summary>
		public event Action Reconnected
		{
			add
			{
				ReconnectedHandlers.Add(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnected += value;
				}
			}
			remove
			{
				ReconnectedHandlers.Remove(value);
				if (m_oHubConnection != null)
				{
					m_oHubConnection.Reconnected -= value;
				}
			}
		}

		public event Action LostSessionConnection;
		
		public async Task<bool> ConnectAsync(int? pTimeoutOverride = null)
		{
			if (leaveSessionCancelToken.IsCancellationRequested)
			{
				return false;
			}
			try
			{
				logger.Debug("ConnectAsync");
				// Blocks the calling thread, not async, so two connects run one after the other;
				// the second sees Connected and returns true.
				connectionSync.Wait();
				if (Connected)
				{
					logger.Debug("Already connected, returning true");
					return true;
				}
				// Clears the one-shot flag so a loss on this new connection is reported again.
				lostConnection = false;

				InitializeConnectionAndProxy();

				Task connectStart = m_oHubConnection.Start();
				// Waits for the override if given, else the constructor timeout, in milliseconds;
				// on timeout false is returned while Start may still be running.
				if (await Task.WhenAny(connectStart, Task.Delay(TimeSpan.FromMilliseconds(pTimeoutOverride ?? m_iTimeout))) == connectStart)
				{
					await connectStart;
					// Any heartbeat timer from an earlier connection is removed after a successful
					// start.
					if (_heartbeatTimer != null)
					{
						CleanUpTimer();
					}
					if (m_oHubConnection.Transport != null)
					{
						logger.Debug("Connected to signalr, transport: " + m_oHubConnection.Transport.Name);
					}
					else
					{
						logger.Warn("Connected to signalr with null transport");
					}
				}
				else
				{
					return false;
				}

				return Connected;
			}
			catch (Exception e)
			{
				logger.WarnException("Error connecting to signalr", e);
				throw;
			}
			finally
			{
				connectionSync.Release();
			}
		}

		/// <summary>
		/// Starts a 30-second heartbeat and stamps activity now; each call builds a new timer in
		/// place of the field without stopping the one before.
		/// </summary>
		public void CheckLastActivity()
		{
			_lastActivity = DateTime.UtcNow;

			//This is a resoluts, supported and way more sophisticated approach for keeping the connection alive
			//https://github.com/SignalR/SignalR/issues/2877#issuecomment-52457631
			_heartbeatTimer = new System.Timers.Timer(30000);
			_heartbeatTimer.Elapsed += CheckConnectionTimerElapsed;
			_heartbeatTimer.Start();
		}

		public void CancelConnect()
		{
			try
			{
				if (m_oHubConnection.State == ConnectionState.Connecting)
				{
					m_oHubConnection.Stop(TimeSpan.FromSeconds(m_iDisconnectTimeout));
				}
			}
			catch
			{
				// ignored
			}
		}

		public bool Connected
		{
			// False before the first connect, because the connection field is still null.
			get { return m_oHubConnection != null && m_oHubConnection.State == ConnectionState.Connected; }
		}

		/// <summary>
		/// Errors from a connection already torn down are swallowed so closing never throws.
		/// </summary>
		[System.Diagnostics.DebuggerHidden]
		public void Close(bool pWaitForExit)
		{
			try
			{
				((IConnection)m_oHubConnection).Disconnect();
				UnRegisterErrorHandlers();
			}
			catch
			{
				// ignored
			}
		}

		public void RegisterCommandAddEventName(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler)
		{
			Action<Dictionary<string, string>> responseHandler = delegate (Dictionary<string, string> pData)
			{
				pData["EventName"] = pResponseCommand;
				pResponseHandler(pData);
			};
			RegisterCommand(pResponseCommand, responseHandler);
		}
		/// <summary>
		/// Registering the same command again disposes the old handle and replaces it.
		/// </summary>
		public void RegisterCommand(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler)
		{
			if (m_oOutstandingCommands.TryGetValue(pResponseCommand, out IDisposable previous))
			{
				previous?.Dispose();
			}
			m_oOutstandingCommands[pResponseCommand] = m_oProxy.On(pResponseCommand, LogLatestActivity(pResponseHandler));
		}

		public void UnregisterCommand(string pResponseCommand)
		{
			m_oOutstandingCommands[pResponseCommand]?.Dispose();
			m_oOutstandingCommands[pResponseCommand] = null;
		}

		public void Send(string pCommand, Dictionary<string, string> pData)
		{
			m_oProxy.Invoke(pCommand, pData);
		}

		public Task<T> Invoke<T>(string method, params object[] args)
		{
			return m_oProxy.Invoke<T>(method, args);
		}

		internal async Task TestConnection()
		{
			if (leaveSessionCancelToken.IsCancellationRequested)
			{
				return;
			}
			// Captured before waiting so a test queued behind a reconnect can tell the connection
			// changed.
			Guid currentGuid = _ConnectionGuid;
			await _TestConnectionLock.WaitAsync(leaveSessionCancelToken);
			try
			{
				if (leaveSessionCancelToken.IsCancellationRequested)
				{
					return;
				}
				if (currentGuid != _ConnectionGuid)
				{
					return;
				}

				if (!Connected)
				{
					LostConnection();
					return;
				}

				logger.Debug("Testing connection " + currentGuid);
				// Cleared before the probe; only the server's TestConnection callback sets it back
				// to true.
				connected = false;
				using (m_oProxy.On("TestConnection", () =>
				{
					Task.Run(() =>
					{
						connected = true;
						logger.Debug("Connection test passed");
					});

				}))
				{
					if (!Connected)
					{
						LostConnection();
						return;
					}
					DateTime startedAttempt = DateTime.UtcNow;
					// The invoke is raced against 30 seconds so a hung server call cannot hold the
					// lock for ever.
					await Task.WhenAny(
						m_oProxy.Invoke("TestConnection", UserTokenForTestConnection),
						Task.Delay(TimeSpan.FromSeconds(30)));
					// Polls every 100 ms for up to 30 s after the attempt began, as the reply
					// arrives on another thread.
					while (!connected && DateTime.UtcNow - startedAttempt < TimeSpan.FromSeconds(30))
					{
						if (leaveSessionCancelToken.IsCancellationRequested)
						{
							return;
						}
						await Task.Delay(100);
					}
					if (leaveSessionCancelToken.IsCancellationRequested)
					{
						return;
					}

					if (!connected)
					{
						LostConnection();
					}
					else
					{
						_lastActivity = DateTime.UtcNow;
					}
				}
			}
			catch (Exception)
			{
				LostConnection();
			}
			finally
			{
				_TestConnectionLock.Release();
			}
		}

		/// <summary>
		/// Reports a loss at most once per connection; later callers return at once until
		/// ConnectAsync clears the flag.
		/// </summary>
		private void LostConnection()
		{
			connectionSync.Wait();
			try
			{
				if (lostConnection)
				{
					return;
				}
				lostConnection = true;
			}
			finally
			{
				connectionSync.Release();
			}
			logger.Debug("Lost connection");
			// A fresh id makes queued TestConnection calls on this connection stop early.
			_ConnectionGuid = Guid.NewGuid();
			Close(false);
			if (LostSessionConnection != null)
			{
				LostSessionConnection();
			}
		}

		/// <summary>
		/// Some network environments will cause the connection to hang and the reconnect logic to
		/// not get hit this timer ensures that we investigate after a fixed amount of time if the
		/// connection has can be reestablished.
		/// </summary>
		private async void CheckConnectionTimerElapsed(Object state, System.Timers.ElapsedEventArgs args)
		{
			try
			{
				// Shares the lock with LogLatestActivity so the activity time is not changed
				// during the check.
				await _heartbeatLock.WaitAsync();
				// The timer is stopped while testing so a slow test of up to about a minute does
				// not overlap the next tick.
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Stop();
				}

				if (leaveSessionCancelToken.IsCancellationRequested)
				{
					return;
				}

				// Tests when there was no activity for three minutes or the connection already
				// reports not connected.
				if (DateTime.UtcNow - _lastActivity > TimeSpan.FromMinutes(3) || !Connected)
				{
					await TestConnection();
				}
			}
			catch (Exception e)
			{
				logger.WarnException("Check connection timer error", e);
			}
			finally
			{
				// Using a finally block to ensure state has been set in case of exception in try block
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Start();
				}
				_heartbeatLock.Release();
			}
		}

		private Action<Dictionary<string, string>> LogLatestActivity(Action<Dictionary<string, string>> innerAction)
		{

			return (Dictionary<string, string> dictionary) =>
			{
				// Runs off the SignalR receive thread so waiting on the heartbeat lock does not
				// block incoming messages.
				Task.Run(() =>
				{
					try
					{
						_heartbeatLock.Wait();
						_lastActivity = DateTime.UtcNow;
					}
					finally
					{
						_heartbeatLock.Release();
					}

					innerAction(dictionary);
				});
			};
		}

		/// <summary>
		/// Each step is guarded on its own so a failure in Stop or Close still unhooks the handler
		/// and clears the field.
		/// </summary>
		private void CleanUpTimer()
		{
			// Exception thrown during heavy load.
			// The behavior of this method changes depending on the .NET Framework:
			// In .NET Framework versions 4.5 and later, an object created with the Timer(Action) constructor will be stopped and disposed.
			// When using the Timer(Action) constructor on .NET Framework versions 4, 3.5, 3.0, and 2.0,
			// this method does not stop and dispose of the last target of the timer because the timer has been lost. To prevent this,
			// the following example from Microsoft is leaky and has been rewritten to actually close the timer.
			// https://msdn.microsoft.com/en-us/library/b97tkt95(v=vs.110).aspx

			try
			{
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Stop();
				}
			}
			catch
			{
				//ignored
			}

			try
			{
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Close();
				}
			}
			catch
			{
				//ignored
			}

			try
			{
				if (_heartbeatTimer != null)
				{
					_heartbeatTimer.Elapsed -= CheckConnectionTimerElapsed;
				}
				_heartbeatTimer = null;
			}
			catch
			{
				//ignored
			}
		}
	}
}
