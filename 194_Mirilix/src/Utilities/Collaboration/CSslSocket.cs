/*
 * Wraps a TcpClient and the SslStream over it so that callers can treat the TLS connection like a
 * socket with Begin/End receive and send calls. Reads and writes go through the stream, while the
 * connection state and buffer size come from the TcpClient. An AutoResetEvent lets only one write
 * be outstanding: BeginSend takes it, EndSend returns it, and Close takes it to wait for a pending
 * write before disposing. Successful reads and writes record their times, and the client's timer
 * check reads the read time.
 */
using System;
using System.Net.Sockets;
using System.Net.Security;
using System.Net;
using System.Threading;

namespace Mirilix.Utilities.Collaboration
{
    public class CSslSocket
    {
        #region VARIABLES

        private TcpClient m_pTcpClient;
        private SslStream m_pSslStream;
        /// <summary>
        /// Starts signalled, meaning no write is outstanding.
        /// </summary>
        private AutoResetEvent m_pSendWaitHandle;
        private DateTime m_pLastReadTime;
        private DateTime m_pLastWriteTime;
        private Boolean m_bHeartbeatEnabled;
        private Int32 m_iTimeout;
        /// <summary>
        /// Volatile because BeginReceive reads it without taking m_pCloseLock.
        /// </summary>
        private volatile Boolean m_bIsClosed;
        private EndPoint m_pEndPoint;
        /// <summary>
        /// Serializes BeginSend's closed check and handle wait against Close setting the closed
        /// flag.
        /// </summary>
        private readonly Object m_pCloseLock = new Object();

        #endregion

        #region CONSTRUCTOR

        public CSslSocket(TcpClient pTCPClient, SslStream pSslStream)
        {
            m_pTcpClient = pTCPClient;
            m_pSslStream = pSslStream;
            m_pLastReadTime = DateTime.Now;
            m_pLastWriteTime = DateTime.Now;
            m_bHeartbeatEnabled = true;
            m_iTimeout = ASocketBase.TIMEOUT_MINIMUM;
            m_bIsClosed = false;
            m_pSendWaitHandle = new AutoResetEvent(true);

            // If the tcpclient is null, we are on the client
            //
            m_pEndPoint = pTCPClient != null ? m_pTcpClient.Client.RemoteEndPoint : new IPEndPoint(0, 0);
        }

        #endregion

        /// <summary>
        /// After the TcpClient check comes a read probe. A zero-timeout Poll in read mode is true
        /// when data is waiting or the peer has closed, and a one-byte Peek, which consumes
        /// nothing, then tells the two apart. For example, a peer that closed gives Poll true and
        /// Peek 0, so the result is false; pending data gives Peek 1, so the result is true. Any
        /// socket error counts as disconnected.
        /// </summary>
        public Boolean Connected
        {
            get
            {
                // Since this is only guaranteed by Boolean, check whether or not
                // we can successfully send a packet
                //
                if (!m_pTcpClient.Connected)
                {
                    return false;
                }

                try
                {
                    if (m_pTcpClient.Client.Poll(0, SelectMode.SelectRead))
                    {
                        Byte[] pTest = new Byte[1];
                        if (m_pTcpClient.Client.Receive(pTest, SocketFlags.Peek) == 0)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                    return false;
                }

                return true;
            }
        }

        public EndPoint EndPoint
        {
            get
            {
                return m_pEndPoint;
            }
            set
            {
                m_pEndPoint = value;
            }
        }

        public Int32 ReceiveBufferSize
        {
            get
            {
                return m_pTcpClient.ReceiveBufferSize;
            }
        }

        /// <summary>
        /// Returns null without starting a read when the socket is closed or the TcpClient reports
        /// disconnected; no callback follows, so OnReceive's loop stops.
        /// </summary>
        public IAsyncResult BeginReceive(Byte[] buffer, Int32 offset, Int32 size, SocketFlags socketFlags, AsyncCallback callback, Object state)
        {
            if (m_bIsClosed)
            {
                return null;
            }
            
            // Client may no longer be connected try again later
            //
            if (!m_pTcpClient.Connected)
            {
                return null;
            }

            return m_pSslStream.BeginRead(buffer, offset, size, callback, state);
        }

        /// <summary>
        /// Returns 0 when the TcpClient reports disconnected, which OnReceive treats like a remote
        /// close. LastReadTime moves only on reads that returned data.
        /// </summary>
        public Int32 EndReceive(IAsyncResult iar) 
        {
            // Client may no longer be connected try again later
            //
            if (!m_pTcpClient.Connected)
            {
                return 0;
            }

            Int32 iBytes = m_pSslStream.EndRead(iar);
            if (iBytes > 0)
            {
                m_pLastReadTime = DateTime.Now;
            }
            return iBytes;
        }

        /// <summary>
        /// Waits for the previous write to end while holding m_pCloseLock, so Close blocks until
        /// this send has taken the handle. A closed socket returns null and no callback follows. If
        /// BeginWrite throws, the handle is returned before the rethrow so that later sends do not
        /// block.
        /// </summary>
        public IAsyncResult BeginSend(Byte[] buffer, Int32 offset, Int32 size, SocketFlags socketFlags, AsyncCallback callback, Object state)
        {
            lock (m_pCloseLock)
            {
                if (m_bIsClosed)
                {
                    return null;
                }

                m_pSendWaitHandle.WaitOne();
            }

            try
            {
                return m_pSslStream.BeginWrite(buffer, offset, size, callback, state);
            }
            catch (Exception e)
            {
                m_pSendWaitHandle.Set();
                throw e;
            }            
        }

        /// <summary>
        /// The finally returns the handle even when EndWrite throws, so one failed write does not
        /// block every later send. After Close the stream is null and only the handle is set.
        /// </summary>
        public void EndSend(IAsyncResult iar)
        {
            try
            {
                if (m_pSslStream != null)
                {
                    m_pSslStream.EndWrite(iar);
                    m_pLastWriteTime = DateTime.Now;
                }
            }
            finally
            {
                m_pSendWaitHandle.Set();
            }
        }

        /// <summary>
        /// Only the first call gets past the lock. It waits for any outstanding write to end,
        /// disposes the stream and closes the TcpClient, then signals and closes the handle.
        /// </summary>
        public void Close()
        {
            lock (m_pCloseLock)
            {
                if (m_bIsClosed)
                {
                    return;
                }
                m_bIsClosed = true;
            }

            m_pSendWaitHandle.WaitOne();

            m_pSslStream.Close();
            m_pSslStream.Dispose();
            m_pSslStream = null;

            m_pTcpClient.Close();
            m_pSendWaitHandle.Set();
            m_pSendWaitHandle.Close();
        }

        public DateTime LastReadTime
        {
            get
            {
                return m_pLastReadTime;
            }
        }

        public DateTime LastWriteTime
        {
            get
            {
                return m_pLastWriteTime;
            }
        }

        public Boolean HeartbeatEnabled
        {
            get
            {
                return m_bHeartbeatEnabled;
            }
            set
            {
                m_bHeartbeatEnabled = value;
            }
        }

        /// <summary>
        /// Milliseconds; assigning it also sets the stream's read and write timeouts.
        /// </summary>
        public Int32 Timeout
        {
            get 
            {
                return m_iTimeout;
            }
            set
            {
                m_iTimeout = value;
                m_pSslStream.WriteTimeout = m_iTimeout;
                m_pSslStream.ReadTimeout = m_iTimeout;
            }
        }
    }
}
