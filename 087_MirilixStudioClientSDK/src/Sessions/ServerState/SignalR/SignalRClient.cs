/*
 * Keeps one SignalR hub connection to "StudioServerHub" open for a session and checks that it
 * still carries traffic. Each ConnectAsync builds a fresh HubConnection and proxy. Subscribers to
 * the public connection events live in lists owned by this class, so they are moved from the old
 * connection to the new one. A successful start arms a 30-second timer; when no hub message has
 * been seen for over 15 seconds, TestConnection sends "ConnectionTest" and waits up to 20 seconds
 * for a reply. If none arrives, it closes the connection and raises LostSessionConnection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using System.Security.Authentication;
using System.Threading;
using System.Timers;
using Mirilix.Core.Utilities;
using System.Net;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.SignalR
{
	using ConnectionState = Microsoft.AspNet.SignalR.Client.ConnectionState;

	public class SignalRClient
	{
		HubConnection m_oHubConnection;
		IHubProxy m_oProxy;

		/// <summary>
		/// Seconds passed to Stop by CancelConnect.
		/// </summary>
		const int m_iDisconnectTimeout = 5;
		/// <summary>
		/// Milliseconds, used both as the transport connect timeout and as the default timeout for
		/// ConnectAsync.
		/// </summary>
		readonly int m_iTimeout;
		readonly string m_sURL;
		readonly string authorizationString;
		readonly CancellationToken leaveSessionCancelToken;
		readonly IStudioLogger logger;

		/// <summary>
		/// Keyed by command name. Registering the same name again disposes the previous
		/// subscription and replaces it.
		/// </summary>
		readonly Dictionary<string, IDisposable> m_oOutstandingCommands = new Dictionary<string, IDisposable> ();

		/// <summary>
		/// These lists hold the event subscribers. InitializeConnectionAndProxy detaches them from
		/// the old HubConnection and attaches them to the new one, so a handler added once survives
		/// reconnects.
		/// </summary>
		readonly List<Action<Exception>> ErrorHandlers = new List<Action<Exception>>();
		readonly List<Action> ConnectionSlowHandlers = new List<Action>();
		readonly List<Action> ClosedHandlers = new List<Action>();
		readonly List<Action> ReconnectingHandlers = new List<Action>();
		readonly List<Action> ReconnectedHandlers = new List<Action>();

		/// <summary>
		/// connectionSync lets only one connect attempt rebuild the connection at a time.
		/// _TestConnectionLock keeps connection tests from overlapping. _heartbeatLock guards
		/// _lastActivity between hub callbacks and the timer check.
		/// </summary>
		readonly SemaphoreSlim connectionSync = new SemaphoreSlim(1);
		readonly SemaphoreSlim _TestConnectionLock = new SemaphoreSlim(1);
		readonly SemaphoreSlim _heartbeatLock = new SemaphoreSlim(1);

		/// <summary>
		/// Replaced on each new connection and on a lost connection; it only tags log lines so that
		/// separate attempts can be told apart.
		/// </summary>
		Guid _ConnectionGuid;

		bool m_bLogHandlersAdded;

		internal Dictionary<string, string> TestConnectionData;

		public SignalRClient (string url, 
			int pTimeout, 
			string pAuthenticationHeaderString, 
			CancellationToken pLeaveSessionCancelToken,
			IStudioLogger pLogger)
		{
			m_sURL = url;			
			m_iTimeout = pTimeout;
			this.authorizationString = pAuthenticationHeaderString;
			leaveSessionCancelToken = pLeaveSessionCancelToken;
			logger = pLogger;
		}

		void InitializeConnectionAndProxy()
		{
			this._ConnectionGuid = Guid.NewGuid();
			this.logger.Debug($"InitializeConnectionAndProxy {this._ConnectionGuid}");
			// The old connection's handlers and timer are removed before Stop, so its Closed event
			// and heartbeat do not start tests during the replacement.
			if (this.m_oHubConnection != null)
			{
                UnRegisterErrorHandlers();

				this.m_oHubConnection.Stop();
			}

			// Commands registered earlier through RegisterCommand belong to the previous proxy and
			// must be registered again after each connect.
			this.m_oHubConnection = new HubConnection(this.m_sURL);
			this.m_oHubConnection.TransportConnectTimeout = TimeSpan.FromMilliseconds(this.m_iTimeout);
			this.m_oHubConnection.Headers.Add("Authorization", authorizationString);

			this.RegisterErrorHandlers();

			this.m_oProxy = this.m_oHubConnection.CreateHubProxy("StudioServerHub");
		}

        void UnRegisterErrorHandlers()
        {
            // With the timer cleared, TestConnection returns immediately until a new start arms it
            // again.
            if (_heartbeatTimer != null)
            {
                CleanUpTimer();
            }

            foreach (var handler in ErrorHandlers)
            {
                this.m_oHubConnection.Error -= handler;
            }
            foreach (var handler in ConnectionSlowHandlers)
            {
                this.m_oHubConnection.ConnectionSlow -= handler;
            }
            foreach (var handler in ClosedHandlers)
            {
                this.m_oHubConnection.Closed -= handler;
            }
            foreach (var handler in ReconnectingHandlers)
            {
                this.m_oHubConnection.Reconnecting -= handler;
            }
            foreach (var handler in ReconnectedHandlers)
            {
                this.m_oHubConnection.Reconnected -= handler;
            }
        }
		void RegisterErrorHandlers()
		{
			foreach (var handler in ErrorHandlers)
			{
				this.m_oHubConnection.Error += handler;
			}
			foreach (var handler in ConnectionSlowHandlers)
			{
				this.m_oHubConnection.ConnectionSlow += handler;
			}
			foreach (var handler in ClosedHandlers)
			{
				this.m_oHubConnection.Closed += handler;
			}
			foreach (var handler in ReconnectingHandlers)
			{
				this.m_oHubConnection.Reconnecting += handler;
			}
			foreach (var handler in ReconnectedHandlers)
			{
				this.m_oHubConnection.Reconnected += handler;
			}

			// The logging handlers are added through the public events, which store them in the
			// lists and attach them to the current connection. The flag stops later connections
			// from adding them a second time.
			if (m_bLogHandlersAdded)
				return;
			m_bLogHandlersAdded = true;

			// log handlers
			Error += (Exception e) =>
			{
				logger.ErrorException("Error", e);
				if (_heartbeatTimer != null)
				{
					TestConnection();
				}
			};

			// TestConnection is started without being awaited, so these handlers return at once;
			// it does nothing while no heartbeat timer is armed.
			Reconnecting += () =>
			{
				logger.Debug("Reconnecting");
				TestConnection();
			};

			Reconnected += () =>
			{
				logger.Debug("Reconnected");
				TestConnection();
			};

			Closed += () =>
			{
				logger.Debug("Closed");
				TestConnection();
			};

			ConnectionSlow += () =>
			{
				logger.Debug("ConnectionSlow");
				TestConnection();
			};
		}

		#region overrides to preserve handler registration

		public event Action<Exception> Error {
			add
			{
				// Stored first, so the handler is re-attached to every future HubConnection; it is
				// attached now only if a connection already exists.
				ErrorHandlers.Add(value);

				// just in case... only if we have an actual connection will we place it on the queue
				if (this.m_oHubConnection != null) {
					this.m_oHubConnection.Error += value;
				}
			}
			remove
			{
				// Removing it from the list keeps it off future connections as well.
				ErrorHandlers.Remove(value);

				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Error -= value;
				}
			}
		}
		public event Action ConnectionSlow
		{
			add
			{
				ConnectionSlowHandlers.Add(value);

				// just in case... only if we have an actual connection will we place it on the queue
				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.ConnectionSlow += value;
				}
			}
			remove
			{
				ConnectionSlowHandlers.Remove(value);

				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.ConnectionSlow -= value;
				}
			}
		}
		public event Action Closed
		{
			add
			{
				ClosedHandlers.Add(value);

				// just in case... only if we have an actual connection will we place it on the queue
				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Closed += value;
				}
			}
			remove
			{
				ClosedHandlers.Remove(value);

				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Closed -= value;
				}
			}
		}
		public event Action Reconnecting
		{
			add
			{
				ReconnectingHandlers.Add(value);

				// just in case... only if we have an actual connection will we place it on the queue
				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Reconnecting += value;
				}
			}
			remove
			{
				ReconnectingHandlers.Remove(value);

				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Reconnecting -= value;
				}
			}
		}
		public event Action Reconnected
		{
			add
			{
				ReconnectedHandlers.Add(value);

				// just in case... only if we have an actual connection will we place it on the queue
				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Reconnected += value;
				}
			}
			remove
			{
				ReconnectedHandlers.Remove(value);

				if (this.m_oHubConnection != null)
				{
					this.m_oHubConnection.Reconnected -= value;
				}
			}
		}

		/// <summary>
		/// Raised by LostConnection after a failed connection test, once the connection has already
		/// been closed.
		/// </summary>
		public event Action LostSessionConnection;

		#endregion

		/// <summary>
		/// Connects and waits for the outcome of ConnectAsync, run on the thread pool so that a
		/// caller on the UI thread does not wait on its own context.
		/// </summary>
		public bool Connect()
		{
			return Task.Run(() => ConnectAsync()).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Returns true only if Start succeeds; after the timeout it still waits for the attempt
		/// to end. Failures are logged and return false instead of throwing.
		/// </summary>
		public async Task<bool> ConnectAsync (int? pTimeoutOverride = null)
		{
			// Milliseconds. The override applies only to the race below, not to the transport
			// connect timeout, which always comes from m_iTimeout.
			var connectionTimeout = (pTimeoutOverride ??  this.m_iTimeout);
			logger.Debug($"ConnectAsync started. {_ConnectionGuid}");

			// StartNew with an async lambda yields Task<Task<bool>>; Unwrap exposes the inner task
			// so its bool result and completion can be awaited.
			var connectTask = Task.Factory.StartNew(async () =>
			{
				try
				{
					logger.Debug("connectAsync before wait");
					await this.connectionSync.WaitAsync();

					InitializeConnectionAndProxy ();
					logger.Debug("connectAsync before connectAsync ");
					var connected = false;

					try
					{
						// Only a successful Start arms the heartbeat timer. On failure the proxy
						// is cleared, so Send, Invoke and RegisterCommand have no proxy until a
						// later connect succeeds.
						await this.m_oHubConnection.Start();
						logger.Debug("Connection get started");
						CheckLastActivity();
						connected = true;
					}
					catch (Exception e)
					{
						logger.Debug("connectAsync Error on connection start: " + e);
						// when connection errors out, restore to pre-connection state
						this.m_oProxy = null;
					}

					logger.Debug("SignalRClient after connect and before TestConnection");
					this.logger.Debug($"SignalRClient testconnection check connection state :{_ConnectionGuid} {connected}");
					var result = connected;
					var guid = _ConnectionGuid;
					logger.Debug($"SignalRClient returning {result} {guid}");
					return result;
				}
				finally
				{
					this.connectionSync.Release();
				}
			}).Unwrap();

			try
			{
				bool res;
				var cancelTokenSource = new CancellationTokenSource();
				var timeoutTask = Task.Delay(connectionTimeout);

				try
				{
					logger.Debug("connectAsync before while");

					while (true)
					{
						// Example with a 5000 ms timeout: if Start returns true after 2 s,
						// connectTask wins and true is returned. If Start is still running at 5 s,
						// the timeout wins, and the code below still awaits the attempt and
						// returns its result.
						var t = await Task.WhenAny(connectTask, timeoutTask);

						if (t == timeoutTask)
						{
							if (cancelTokenSource != null)
							{
								// check if cancel token is non-null because 
								// this may get set to null by the exiting context cancel token
								// if connectTask finishes successfully before timeoutTask
								cancelTokenSource.Cancel();
							}
							break;
						}

						// connectTask has already finished, so Result returns without blocking. A
						// false result breaks out to the wait below.
						res = connectTask.Result;
						logger.Debug($"connectAsync connec task successful connection : {res}");
						if (res == true)
						{
							logger.Debug("connectAsync true");
							cancelTokenSource.Cancel();
							cancelTokenSource = null;

							return true;
						}
						break;
					}

					try
					{
						logger.Debug("SignalRClient Cancelling connect task");
						cancelTokenSource.Cancel();
						// Whether the timeout fired or Start returned false, the attempt is
						// awaited to its end, so a late success still returns true.
						if (await connectTask)
						{
							return true;
						}
					}
					catch (TaskCanceledException)
					{
						logger.Debug($"SignalRClient.connectAsync TaskCanceledException {_ConnectionGuid}");
						// do nothing if the task was canceled
					}
					catch (AggregateException e)
					{
						var logString = "";

						// Handle returns true for every inner exception, so nothing is rethrown.
						// Cancellations are dropped and every other inner exception is only
						// logged.
						e.Flatten().Handle(inner =>
						{
							if (inner is TaskCanceledException)
							{
								// do nothing if the task was canceled
							}
							else
							{
								logString += inner.ToString();
							}

							return true;
						});

						logger.Debug($"SignalRClient.connectAsync AggregateException {logString} {_ConnectionGuid}");
					}
					catch (Exception e)
					{
						logger.Debug($"SignalRClient.connectAsync Exception {e.Message} {_ConnectionGuid}");
					}
				}
				finally
				{
					if (cancelTokenSource != null)
					{
						cancelTokenSource.Dispose();
					}
				}
			}
			catch (AggregateException ex) {

				logger.Debug($"connectAsync AggregateException {ex.ToString()} ");
			}
			catch (Exception e)
			{
				this.logger.ErrorException("", e);
			}

			this.logger.Debug("connectAsync return false");

			// Every timeout without a late success, every failed start and every logged exception
			// ends here with false.
			return false;
		}


		public void CheckLastActivity()
		{
			this._lastActivity = DateTime.UtcNow;

			// 30000 ms interval with the default AutoReset, so the check repeats every 30 s until
			// CleanUpTimer stops it; each successful start replaces the field with a new timer.
			this._heartbeatTimer = new System.Timers.Timer(30000);
			this._heartbeatTimer.Elapsed += this.CheckConnectionTimerElapsed;
			this._heartbeatTimer.Start();
		}

		public void CancelConnect()
		{
			try
			{
				// Only a connection that is still connecting is stopped. Any exception, including
				// one from a null connection before the first connect, is swallowed.
				if (this.m_oHubConnection.State == ConnectionState.Connecting)
				{
					this.m_oHubConnection.Stop(TimeSpan.FromSeconds(m_iDisconnectTimeout));
				}
			}
			catch
			{
			}
		}

		public bool Connected { get { return this.m_oHubConnection != null && this.m_oHubConnection.State == ConnectionState.Connected; } }

		/// <summary>
		/// Stops the timer and the connection and detaches the handlers, but keeps them in the
		/// lists so the next ConnectAsync re-attaches them. Errors are swallowed.
		/// </summary>
		[DebuggerHidden]
		public void Close(bool pWaitForExit)
		{
			try
			{
				CleanUpTimer();
				this.m_oHubConnection.Stop();

                UnRegisterErrorHandlers();
			}
			catch
			{
			}
		}

		public void RegisterCommandAddEventName(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler)
		{
			Action<Dictionary<string, string>> handler = (pData) =>
			{
				// Writes the command name into the received dictionary under "EventName" before
				// the caller's handler runs, overwriting any value the server sent under that key.
				pData["EventName"] = pResponseCommand;
				pResponseHandler(pData);
			};
			RegisterCommand (pResponseCommand, handler);
		}

		public void RegisterCommand(string pResponseCommand, Action<Dictionary<string, string>> pResponseHandler)
		{
			IDisposable oPrevious;
			// A null entry, as left by UnregisterCommand, is skipped; otherwise the old
			// subscription is disposed, so each name keeps at most one live handler.
			if (this.m_oOutstandingCommands.TryGetValue(pResponseCommand, out oPrevious) && oPrevious != null)
			{
				oPrevious.Dispose();
			}
			// Needs a proxy from a successful connect. The wrapper refreshes the activity time
			// before the handler runs.
			this.m_oOutstandingCommands[pResponseCommand] =
				this.m_oProxy.On<Dictionary<string, string>>(pResponseCommand, LogLatestActivity(pResponseHandler));
		}

		public void UnregisterCommand(string pResponseCommand)
		{
			// The name must have been registered before, because the indexer throws
			// KeyNotFoundException for an unknown key. The entry is kept with a null value.
			this.m_oOutstandingCommands[pResponseCommand]?.Dispose();
			this.m_oOutstandingCommands[pResponseCommand] = null;
		}

		public void Send(string pCommand, Dictionary<string, string> pData)
		{
			// Starts the call without awaiting it; it needs a proxy from a successful connect.
			this.m_oProxy.Invoke(pCommand, pData);
		}

		public Task<T> Invoke<T>(string method, params object[] args)
		{
			return m_oProxy.Invoke<T>(method, args);
		} 

		internal async Task TestConnection()
		{
			// if we do not have a timer, return
			if (_heartbeatTimer == null)
				return;

			// can't acquire the lock, so for simplicity, we consider the test to be passing
			if (!await _TestConnectionLock.WaitAsync(TimeSpan.FromSeconds(15)))
			{
				logger.Debug("Test Connection lock timedout");
				return;
			}

			// Cleared before subscribing, so the wait below ends only on a reply that arrives
			// during this test.
			connected = false;

			IDisposable registration = null;
            // Snapshot of the activity time. The reply handler passes the test because its wrapper
            // moves _lastActivity past the snapshot; for example, snapshot T0 and reply stamped T0
            // + 2.3 s.
            var testTimestamp = _lastActivity;

			logger.Debug("Running connection test");

			// set up a temporary event to validate activity on the wire
			registration = this.m_oProxy.On<Dictionary<string, string>>("ConnectionTest", LogLatestActivity((pData) =>
						 {
							 if(connected || testTimestamp != _lastActivity)
							 {
								 ConnectionTestPassed();
							 }
						 }));

			TestConnectionData = new Dictionary<string, string>();

			using (registration)
			using (var testTokenSource = new CancellationTokenSource())
			{
				try
				{
					testTokenSource.CancelAfter(new TimeSpan(0, 0, 20)); //Only wait for 20 seconds for a heartbeat

					if (connected)
					{
						logger.Debug("test is connected");
					}
					else
    					Send("ConnectionTest", null);

					// Polls every 100 ms. After 20 s the delay throws TaskCanceledException, which
					// counts as a lost connection unless the flag was set in the meantime.
					while (!connected)
					{
						await Task.Delay(100, testTokenSource.Token);
					}
				}
				catch (WebException e)
				{
					// Unlike the other failures, a WebException is only logged and does not close
					// the connection.
					logger.ErrorException("TestConnection", e);
				}
				catch (TaskCanceledException)
				{
					if (!connected)
					{
						logger.Debug("Test task cancel");
						LostConnection();
					}
				}
				catch (Exception e)
				{
					logger.ErrorException("TestConnection", e);
					LostConnection();
				}
				finally
				{
					// Released on every path through the try, so a later test can take the lock.
					_TestConnectionLock.Release();
				}
			}
		}

		void LostConnection()
		{
			logger.Debug("Lost connection");
			// A new guid makes log lines from later attempts show a different connection.
			_ConnectionGuid = Guid.NewGuid();

			Close(false);


			if (LostSessionConnection != null)
			{
				LostSessionConnection();
			}
		}


		async void CheckConnectionTimerElapsed(object state, ElapsedEventArgs args)
		{
			// Measured before the lock is taken. For example, if the last message arrived 40 s
			// before a tick, 40 > 15 and a test runs; if it arrived 10 s before, the tick does
			// nothing.
			var time = DateTime.UtcNow - _lastActivity;
			try
			{
				await _heartbeatLock.WaitAsync();
				var span = new TimeSpan(0, 0, 15);
				if (time > span)
				{
					TestConnection();
				}
			}
			finally
			{
				_heartbeatLock.Release();
			}
		}

		/// <summary>
		/// Wraps an Action delegate to log the time when the delegate is invoked.
		/// This is used to determine if the connection is indeed established
		/// </summary>
		/// <param name="innerAction"></param>
		/// <returns></returns>
		Action<Dictionary<string, string>> LogLatestActivity(Action<Dictionary<string, string>> innerAction) {
			return (dictionary) => {
				try {
					// The stamp is written before innerAction runs, which is what lets
					// TestConnection's reply handler see a changed timestamp.
					_heartbeatLock.Wait();
					_lastActivity = DateTime.UtcNow;
				} finally {
					_heartbeatLock.Release();
				}
				innerAction(dictionary);
			};
		}

		/// <summary>
		/// ConnectionTestPassed sets this flag; TestConnection clears it before each test.
		/// </summary>
		volatile bool connected = false;

		DateTime _lastActivity;
		/// <summary>
		/// Null until a successful start and again after CleanUpTimer; TestConnection treats null
		/// as "not monitoring".
		/// </summary>
		System.Timers.Timer _heartbeatTimer;

		void CleanUpTimer()
		{
			// Each step has its own try, so a failure in one step still lets the next run; the
			// field ends as null.
			try
			{
				if(_heartbeatTimer != null)
				{
					_heartbeatTimer.Stop();
				}
			}
			catch {}
			try {
				if(_heartbeatTimer != null)
				{
					_heartbeatTimer.Close();
				}
			} catch {}

			try
			{
				_heartbeatTimer.Elapsed -= CheckConnectionTimerElapsed;
				_heartbeatTimer = null;
			} catch {}
		}

		void ConnectionTestPassed()
		{
			connected = true;
			logger.Debug("Connection test passed");
		}
    }
}
