/*
 * Runs a collaboration server that accepts TLS clients over TCP and, on the same address and port,
 * receives UDP datagrams. Listen blocks its caller, starting one accept at a time; each accepted
 * client is authenticated, wrapped in a CSslSocket and kept in m_oSockets under its remote
 * endpoint, and commands reach the handlers registered in the constructor. A timer every 2000 ms
 * pings quiet sockets and drops those whose read silence reaches their timeout. ShutDown, called
 * from another thread, asks clients to exit, waits up to five seconds, then wakes the accept loop
 * so Listen closes what remains and returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Mirilix.Core.Utilities.Collaboration;
using log4net;

namespace Mirilix.Studio.Collaboration
{
	public class CServer : ASocketBase, IServer
	{
		public const int
			SIO_UDP_CONNRESET = -1744830452;

		/// <summary>
		/// Lower bound in milliseconds for a client's Timeout request and the starting timeout of
		/// every accepted socket.
		/// </summary>
		public const int
			SERVER_TIMEOUT_MINIMUM = 30000;

		private readonly ILog
			m_oLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public const int
			HEARTBEAT_SERVER_PROCESS_INTERVAL = 2000;

		public event SocketHandler
			OnExit;

		private readonly IPAddress
			m_oIpAddress;

		private readonly X509Certificate2
			m_oCertificate;

		private readonly ManualResetEvent
			m_oManualEvent;

		/// <summary>
		/// Live connections keyed by remote endpoint; entries leave through OnExitCommand, DoError
		/// or the final cleanup in Listen, and TryAdd refuses a second socket with an endpoint
		/// already present.
		/// </summary>
		private readonly ConcurrentDictionary<EndPoint, CSslSocket>
			m_oSockets;

		/// <summary>
		/// Maps a token returned by ProcessUdpCommand to the endpoint its latest datagram came
		/// from; a later datagram with the same token overwrites the entry.
		/// </summary>
		private readonly ConcurrentDictionary<int, EndPoint>
			m_oUdpSockets;

		/// <summary>
		/// Handlers looked up by command name for queued events; RegisterEvent uses Add, so
		/// registering the same key twice throws.
		/// </summary>
		protected readonly Dictionary<string, HandlerEvent>
			m_oEvents;

		private readonly System.Timers.Timer
			m_oHeartbeatTimer = new System.Timers.Timer();

		/// <summary>
		/// Keeps heartbeat ticks from overlapping, since the timer can raise Elapsed on a new
		/// thread while an earlier tick is still running.
		/// </summary>
		private readonly object
			m_oLock = new object();

		/// <summary>
		/// Set by ShutDown and read by the accept loop and OnAcceptTcpClient to stop taking
		/// clients.
		/// </summary>
		private bool
			m_bExit;

		/// <summary>
		/// Registers command handlers and configures the heartbeat timer but starts nothing; the
		/// timer only starts in Listen.
		/// </summary>
		public CServer(IPAddress pIPAddress, int pPort, X509Certificate2 pX509Cert, string pUdpEncryptionKey) : base(pPort, true)
		{
			m_oIpAddress = pIPAddress;
			m_oCertificate = pX509Cert;
			m_bExit = false;
			m_oManualEvent = new ManualResetEvent(false);
			m_oSockets = new ConcurrentDictionary<EndPoint, CSslSocket>();
			m_oUdpSockets = new ConcurrentDictionary<int, EndPoint>();
			RegisterCommand("Exit", OnExitCommand);
			RegisterCommand("Ping", OnPingCommand);
			RegisterCommand("Heartbeat", OnHeartbeatCommand);
			RegisterCommand("Timeout", OnTimeoutCommand);
			RegisterUdpCommand("UdpPing", OnUdpPingCommand);
			RegisterUdpCommand("UdpHeartbeat", OnUdpHeartbeatCommand);
			m_oHeartbeatTimer = new System.Timers.Timer();
			m_oHeartbeatTimer.Interval = 2000;
			m_oHeartbeatTimer.Elapsed += OnHearbeatTimer;
			UdpEncryptionKey = pUdpEncryptionKey;
			m_oEvents = new Dictionary<string, HandlerEvent>();
		}

		/// <summary>
		/// Sends Exit to every client, then polls every 100 ms for up to 5000 ms until m_oSockets
		/// is empty, before releasing the accept loop.
		/// </summary>
		public virtual void ShutDown()
		{
			foreach (var oSocket in m_oSockets.Values)
			{
				Send(oSocket, "Exit");
			}

			DateTime
				dtShutdownStarted = DateTime.Now;

			while ((DateTime.Now - dtShutdownStarted).TotalMilliseconds < 5000)
			{
				if (m_oSockets.Count == 0)
				{
					break;
				}

				Thread.Sleep(100);
			}

			// The flag is set before the event so the loop woken in Listen sees it and leaves.
			m_bExit = true;
			m_oManualEvent.Set();
		}

		private void OnExitCommand(
			EndPoint pEndPoint,
			Dictionary<string, string> pData)
		{
			CSslSocket
				oSocket;

			// A repeated Exit, or one arriving after a timeout removed the socket, closes nothing
			// but still raises OnExit.
			if (m_oSockets.TryRemove(pEndPoint, out oSocket))
			{
				oSocket.Close();
			}

			if (OnExit != null)
			{
				OnExit(pEndPoint);
			}
		}

		private void OnPingCommand(
			EndPoint pEndPoint,
			Dictionary<string, string> pData)
		{
		}

		private void OnHeartbeatCommand(
			EndPoint pEndPoint,
			Dictionary<string, string> pData)
		{
			CSslSocket
				oSocket;

			if (!m_oSockets.TryGetValue(pEndPoint, out oSocket))
			{
				return;
			}

			var
				bHeartbeat = CCommands.GetBool(pData, "Heartbeat", false);

			// A false value makes the heartbeat timer skip this socket entirely, so it is neither
			// pinged nor timed out.
			oSocket.HeartbeatEnabled = bHeartbeat;
		}

		private void OnTimeoutCommand(
			EndPoint pEndPoint,
			Dictionary<string, string> pData)
		{
			CSslSocket
				oSocket;

			if (!m_oSockets.TryGetValue(pEndPoint, out oSocket))
			{
				return;
			}

			var
				iTimeout = CCommands.GetInt(pData, "Timeout", SERVER_TIMEOUT_MINIMUM);

			// Requests below the minimum are ignored: 10000 keeps the current timeout while 45000
			// is applied; the fallback value equals the minimum, so a missing key changes nothing.
			if (iTimeout >= SERVER_TIMEOUT_MINIMUM)
			{
				oSocket.Timeout = iTimeout;
			}

			if (m_oLog.IsDebugEnabled)
			{
				m_oLog.DebugFormat("Timeout command received on socket {0}.  Socket timeout set to {1}", oSocket.EndPoint, oSocket.Timeout);
			}
		}

		private void OnUdpPingCommand(
					EndPoint pEndPoint, Dictionary<string, string> pData)
		{
			SendUdp(pEndPoint, "UdpPong");
		}
		private void OnUdpHeartbeatCommand(
			EndPoint pEndPoint, Dictionary<string, string> pData)
		{
			SendUdp(pEndPoint, "UdpHeartbeat");
		}

		private void OnHearbeatTimer(object pSender, ElapsedEventArgs pE)
		{
			// Returns at once rather than waiting, so a slow tick causes later ticks to be skipped
			// instead of queued.
			if (!Monitor.TryEnter(m_oLock))
			{
				m_oLog.WarnFormat("OnHearbeatTimer already executing when triggered, aborting");
				return;
			}

			if (m_oLog.IsDebugEnabled)
			{
				m_oLog.DebugFormat("OnHearbeatTimer triggered, {0} sockets connected", m_oSockets.Count);
			}

			try
			{
				DateTime
					dtNow = DateTime.Now;

				foreach (CSslSocket oSocket in m_oSockets.Values)
				{
					if (!oSocket.HeartbeatEnabled)
					{
						continue;
					}

					// With the 30000 ms starting timeout, a ping goes out once 10000 ms pass
					// without a read or write, and the socket is dropped after 30000 ms without a
					// read; ticks 2000 ms apart can make either up to two seconds late.
					int
						iTimeoutInterval = oSocket.Timeout / 3;

					double
						dTotalReadTime = (dtNow - oSocket.LastReadTime).TotalMilliseconds,
						dTotalWriteTime = (dtNow - oSocket.LastWriteTime).TotalMilliseconds;

					// Only read silence counts toward the timeout; the server's own pings refresh
					// LastWriteTime but cannot keep a silent client alive.
					if (dTotalReadTime >= oSocket.Timeout)
					{
						string
							sTimeout = string.Format("Socket {0} has timed out after {1}ms, closing connection", oSocket.EndPoint, oSocket.Timeout, dTotalReadTime);

						CSslSocket
							pExistingSocket;

						if (!m_oSockets.TryRemove(oSocket.EndPoint, out pExistingSocket))
						{
							// Cant use oSocket from the foreach scope in asynchronous operation
							// See https://stackoverflow.com/a/3107297/2371083
							pExistingSocket = oSocket;
						}

						// Closing runs on a separate task because Close waits for any pending
						// write, which would otherwise hold m_oLock and stall the timer.
						Task.Factory.StartNew(() => DoError(pExistingSocket, sTimeout), TaskCreationOptions.PreferFairness);
					}
					else if (dTotalWriteTime >= iTimeoutInterval || dTotalReadTime >= iTimeoutInterval)
					{
						CSslSocket
							pExistingSocket = oSocket;

						Task.Factory.StartNew(() =>
						{
							// Takes the same per-socket lock that Send(EndPoint, ...) uses; if a
							// send holds it, this ping is skipped and the next tick tries again.
							if (!Monitor.TryEnter(pExistingSocket))
							{
								return;
							}

							try
							{
								if (m_oLog.IsDebugEnabled)
								{
									m_oLog.DebugFormat("Sending heartbeat on socket {0}", pExistingSocket.EndPoint);
								}

								Send(pExistingSocket, "Ping");
							}
							finally
							{
								Monitor.Exit(pExistingSocket);
							}
						}, TaskCreationOptions.PreferFairness);
					}
				}
			}
			finally
			{
				Monitor.Exit(m_oLock);
			}

			if (m_oLog.IsDebugEnabled)
			{
				m_oLog.DebugFormat("OnHearbeatTimer completed");
			}
		}

		/// <summary>
		/// Drops the socket from m_oSockets and closes it; an error while closing is logged and
		/// swallowed so base.DoError still runs.
		/// </summary>
		protected override void DoError(CSslSocket pSocket, string pError)
		{
			CSslSocket
				pExistingSocket;

			m_oSockets.TryRemove(pSocket.EndPoint, out pExistingSocket);

			try
			{
				pSocket.Close();
			}
			catch (Exception e)
			{
				string
					message = string.Format("Error closing socket {0}", pSocket.EndPoint);
				m_oLog.Error(message, e);
			}

			base.DoError(pSocket, pError);
		}

		/// <summary>
		/// Blocks until ShutDown. Each pass resets the event, starts one accept and waits;
		/// OnAcceptTcpClient sets the event first, so the next accept is posted while the previous
		/// client is still being authenticated. The UDP socket is closed in every case, which ends
		/// its pending receive.
		/// </summary>
		public virtual void Listen()
		{
			// Falls back to IPAddress.Any when the configured address is not one of this host's
			// addresses.
			IPAddress
				oServerIP = GetIpAddress();

			IPEndPoint
				oEndPoint = new IPEndPoint(oServerIP, m_iPort);

			TcpListener
				oListener = new TcpListener(oEndPoint);

			// The UDP socket is bound to the same address and port as the TCP listener.
			m_oUdpEndPoint = oEndPoint;

			m_oUdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			m_oUdpSocket.IOControl((IOControlCode)SIO_UDP_CONNRESET, new byte[4], null);
			m_oUdpSocket.Bind(m_oUdpEndPoint);

			this.m_oHeartbeatTimer.Start();

			try
			{
				EndPoint oRemote = new IPEndPoint(0, 0);

				m_oUdpSocket.BeginReceiveFrom(m_oUdpBuffer, 0, m_oUdpBuffer.Length, SocketFlags.None, ref oRemote, OnReceiveUdp, m_oUdpSocket);

				// Allows up to 100 pending connections in the listener's backlog.
				oListener.Start(100);

				while (!m_bExit)
				{
					m_oManualEvent.Reset();
					oListener.BeginAcceptTcpClient(OnAcceptTcpClient, oListener);
					m_oManualEvent.WaitOne();
				}

				// Clients still connected after the loop ends are closed and reported through
				// OnExit one by one.
				foreach (var oSocket in m_oSockets.Values)
				{
					oSocket.Close();

					if (OnExit != null)
					{
						OnExit(oSocket.EndPoint);
					}
				}

				m_oSockets.Clear();
				oListener.Stop();
				this.m_oHeartbeatTimer.Stop();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			finally
			{
				m_oUdpSocket.Close();
			}
		}

		/// <summary>
		/// Endpoints not in m_oSockets are dropped silently; locking the socket keeps this send
		/// from interleaving with a heartbeat ping.
		/// </summary>
		public virtual void Send(EndPoint pEndPoint, string pCommand, Dictionary<string, string> pData)
		{
			CSslSocket
				oSocket;

			if (m_oSockets.TryGetValue(pEndPoint, out oSocket))
			{
				lock (oSocket)
				{
					Send(oSocket, pCommand, pData);
				}
			}
		}

		public virtual void Send(EndPoint pEndPoint, string pCommand, params string[] pData)
		{
			CSslSocket
				oSocket;

			if (m_oSockets.TryGetValue(pEndPoint, out oSocket))
			{
				lock (oSocket)
				{
					Send(oSocket, pCommand, pData);
				}
			}
		}

		/// <summary>
		/// Returns null for a token that has not arrived in any datagram or was removed.
		/// </summary>
		public EndPoint FindUdpEndPoint(int pToken)
		{
			EndPoint
				oEndPoint;

			if (m_oUdpSockets.TryGetValue(pToken, out oEndPoint))
			{
				return oEndPoint;
			}

			return null;
		}

		public void RemoveUdpConnection(int token)
		{
			EndPoint
				removed;

			this.m_oUdpSockets.TryRemove(token, out removed);
		}

		/// <summary>
		/// Only one receive into the shared m_oUdpBuffer is outstanding, and the next is posted
		/// only after ProcessUdpCommand returns, so the buffer is not overwritten while in use.
		/// ObjectDisposedException means Listen closed the socket, so no new receive is posted; any
		/// other error is swallowed and receiving continues.
		/// </summary>
		private void OnReceiveUdp(IAsyncResult iar)
		{
			Socket
				oListener = iar.AsyncState as Socket;

			try
			{
				EndPoint
					oRemote = new IPEndPoint(0, 0);

				int
					iReceived = oListener.EndReceiveFrom(iar, ref oRemote);

				if (iReceived > 0)
				{
					int
						iToken = ProcessUdpCommand(oRemote, m_oUdpBuffer, iReceived);

					// A negative token means the datagram is not bound to any UDP connection and
					// its sender is not recorded.
					if (iToken >= 0)
					{
						m_oUdpSockets[iToken] = oRemote;
					}
				}
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			catch (Exception)
			{
				// This is expected if the db listener closes the connection
			}

			EndPoint
				oEndPoint = new IPEndPoint(0, 0);

			oListener.BeginReceiveFrom(m_oUdpBuffer, 0, m_oUdpBuffer.Length, SocketFlags.None, ref oEndPoint, OnReceiveUdp, oListener);
		}

		private void OnAcceptTcpClient(IAsyncResult pAsyncResult)
		{
			// Wakes the accept loop before anything else so accepting continues even if this
			// client fails below.
			m_oManualEvent.Set();

			if (m_bExit)
			{
				return;
			}

			TcpListener
				oListener = pAsyncResult.AsyncState as TcpListener;

			TcpClient
				oClient;

			try
			{
				oClient = oListener.EndAcceptTcpClient(pAsyncResult);
			}
			catch (Exception e)
			{
				m_oLog.Error("Error accepting client", e);
				return;
			}

			oClient.NoDelay = true;

			SslStream
				oStream = new SslStream(oClient.GetStream(), false);

			// Create CSocket object
			CSslSocket
				oSocket = new CSslSocket(oClient, oStream);

			try
			{
				// The handshake runs synchronously on this callback thread; no client certificate
				// is required and certificate revocation is checked.
				oStream.AuthenticateAsServer(m_oCertificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, true);

				// Initialize the server side to the default timeout
				// this will be updated by the client after it connects with its timeout value
				oSocket.Timeout = SERVER_TIMEOUT_MINIMUM;
			}
			catch (Exception e)
			{
				// The socket is not in m_oSockets yet, so DoError only closes it and reports the
				// error.
				DoError(oSocket, e.Message);
				return;
			}

			// Receiving starts only after the socket is stored, so commands from the client can
			// always find it by endpoint.
			if (m_oSockets.TryAdd(oSocket.EndPoint, oSocket))
			{
				InitalizeReceiveing(oSocket);
			}
			else
			{
				DoError(oSocket, "Could not add socket " + oSocket.EndPoint);
			}
		}

		/// <summary>
		/// Uses the configured address only when the host's DNS lookup lists it.
		/// </summary>
		private IPAddress GetIpAddress()
		{
			var
				sHostName = Dns.GetHostName();

			var
				aoHostIps = Dns.GetHostAddresses(sHostName);

			if (aoHostIps.Any(IpMatches))
			{
				return m_oIpAddress;
			}
			else
			{
				m_oLog.WarnFormat("Current host addresses do not include: {0}.  Using Any instead of that address.", m_oIpAddress);
				return IPAddress.Any;
			}
		}

		public void RegisterEvent(string pKey, HandlerEvent pHandler)
		{
			m_oEvents.Add(pKey, pHandler);
		}

		private bool IpMatches(IPAddress pIP)
		{
			return pIP.Equals(m_oIpAddress);
		}
	}
}
