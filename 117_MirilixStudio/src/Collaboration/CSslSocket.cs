/*
 * Wraps a TcpClient and its SslStream for CServer, recording when data was last read and written
 * so the heartbeat can measure silence. An AutoResetEvent lets one write be in flight at a time:
 * BeginSend takes it and EndSend returns it. Close marks the socket closed, waits for that write
 * to finish, then disposes the stream and client.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;

namespace Mirilix.Studio.Collaboration
{
	public class CSslSocket
	{
		private TcpClient
			m_oClient;

		private SslStream
			m_oStream;

		/// <summary>
		/// Starts signalled; a failed BeginWrite also returns it so later sends and Close are not
		/// blocked.
		/// </summary>
		private AutoResetEvent
			m_oSendEvent;

		private DateTime
			m_dtLastReadTime;

		private DateTime
			m_dtLastWriteTime;

		private bool
			m_bHeartbeatEnabled;

		private int
			m_iTimeout;

		/// <summary>
		/// Volatile because BeginReceive reads it outside m_oCloseLock.
		/// </summary>
		private volatile bool
			m_bClosed;

		private EndPoint
			m_oEndpoint;

		private readonly object
			m_oCloseLock = new object();

		public CSslSocket(TcpClient pTCPClient, SslStream pSslStream)
		{
			m_oClient = pTCPClient;
			m_oStream = pSslStream;
			m_dtLastReadTime = DateTime.Now;
			m_dtLastWriteTime = DateTime.Now;
			m_bHeartbeatEnabled = true;
			m_iTimeout = 60000;
			m_bClosed = false;
			m_oSendEvent = new AutoResetEvent(true);
			m_oEndpoint = pTCPClient != null ? m_oClient.Client.RemoteEndPoint : new IPEndPoint(0, 0);
		}

		public bool Connected
		{
			get
			{
				if (!m_oClient.Connected)
				{
					return false;
				}

				try
				{
					// Readable with zero bytes available means the peer has closed the connection.
					return !(m_oClient.Client.Poll(1, SelectMode.SelectRead) && m_oClient.Client.Available == 0);
				}
				catch
				{
					return false;
				}
			}
		}

		public EndPoint EndPoint
		{
			get { return m_oEndpoint; }
			set { m_oEndpoint = value; }
		}

		public int ReceiveBufferSize
		{
			get { return m_oClient.ReceiveBufferSize; }
		}

		/// <summary>
		/// Returns null instead of throwing once closed or disconnected, so callers must check the
		/// result.
		/// </summary>
		public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
		{
			if (m_bClosed)
			{
				return null;
			}

			if (!m_oClient.Connected)
			{
				return null;
			}

			return m_oStream.BeginRead(buffer, offset, size, callback, state);
		}

		public int EndReceive(IAsyncResult iar)
		{
			if (!m_oClient.Connected)
			{
				return 0;
			}

			var
				iCount = m_oStream.EndRead(iar);

			if (iCount > 0)
			{
				// A zero-byte read, the end of the stream, does not count as activity.
				m_dtLastReadTime = DateTime.Now;
			}
			
			return iCount;
		}

		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
		{
			lock (m_oCloseLock)
			{
				if (m_bClosed)
				{
					return null;
				}

				// The wait happens while holding m_oCloseLock, so a Close that starts during a
				// pending write blocks on the lock until EndSend signals.
				m_oSendEvent.WaitOne();
			}

			try
			{
				return m_oStream.BeginWrite(buffer, offset, size, callback, state);
			}
			catch (Exception e)
			{
				m_oSendEvent.Set();
				throw e;
			}
		}

		public void EndSend(IAsyncResult iar)
		{
			try
			{
				// This can be disposed if the main listener exits
				if (m_oStream != null)
				{
					m_oStream.EndWrite(iar);
					m_dtLastWriteTime = DateTime.Now;
				}
			}
			finally
			{
				m_oSendEvent.Set();
			}
		}

		public void Close()
		{
			lock (m_oCloseLock)
			{
				if (m_bClosed)
				{
					return;
				}

				m_bClosed = true;
			}

			// Waits for any write in progress before the stream is disposed.
			m_oSendEvent.WaitOne();

			m_oStream.Close();
			m_oStream.Dispose();
			m_oStream = null;

			m_oClient.Close();

			m_oSendEvent.Set();
			m_oSendEvent.Close();
		}

		public DateTime LastReadTime
		{
			get { return m_dtLastReadTime; }
		}

		public DateTime LastWriteTime
		{
			get { return m_dtLastWriteTime; }
		}

		public bool HeartbeatEnabled
		{
			get { return m_bHeartbeatEnabled; }
			set { m_bHeartbeatEnabled = value; }
		}

		public int Timeout
		{
			get { return m_iTimeout; }
			set
			{
				m_iTimeout = value;
				// Needs an open stream, since Close sets m_oStream to null.
				m_oStream.WriteTimeout = m_iTimeout;
				m_oStream.ReadTimeout = m_iTimeout;
			}
		}
	}
}
