/*
 * Implements the client end of the connection. It resolves the host, opens a TLS connection within
 * the timeout, tells the server its timeout and starts the inherited read loop. Connect blocks on
 * m_oConnectWaiter until OnConnect, CancelConnect or the timeout releases it, then starts a timer
 * that reports an error once nothing has been read for the socket's timeout. Datagrams use a
 * separate connected socket, and its read loop keeps running only while the socket connection is
 * marked connected. SendWaitForResponse turns the asynchronous protocol into a blocking request
 * through a temporary response handler, m_oReceiveWaiter and m_oReceivedData, and it shares
 * m_oHeartbeatMutex with the timer check.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Timers;

namespace Mirilix.Utilities.Collaboration
{
    public class CClient : ASocketBase
    {
        #region CONSTANTS

        /// <summary>
        /// The id read for a user, token, document or page that a packet does not carry.
        /// </summary>
        public const Int32 DefaultInvalidID = -1;

        /// <summary>
        /// The sort key read for a markup whose packet carries none.
        /// </summary>
        public const Double DefaultInvalidSortKey = -1;

        #endregion

        #region VARIABLES

        /// <summary>
        /// Each host may be a name or an IP literal; see GetHostAddress.
        /// </summary>
        private readonly String m_sTcpHost;
        private readonly String m_sUdpHost;

        /// <summary>
        /// Milliseconds. It bounds the connect wait and each SendWaitForResponse, becomes the
        /// socket's read/write timeout, and sets the heartbeat timer to a third of its value.
        /// </summary>
        private Int32 m_iTimeout;

        /// <summary>
        /// Released by OnConnect on success or failure and by CancelConnect; reset at the start of
        /// each Connect.
        /// </summary>
        private ManualResetEvent m_oConnectWaiter;
        /// <summary>
        /// Released by OnCommandResponse; SendWaitForResponse resets it before sending.
        /// </summary>
        private ManualResetEvent m_oReceiveWaiter;

        /// <summary>
        /// Hands the reply from OnCommandResponse to the waiting SendWaitForResponse; it is cleared
        /// after each read so a later timeout is not mistaken for a reply.
        /// </summary>
        private Dictionary<String, String> m_oReceivedData;
        private CSslSocket m_pSocket;

        private IPAddress m_pTcpAddress;
        private IPAddress m_pUdpAddress;

        /// <summary>
        /// Held by SendWaitForResponse for the whole request and by the timer check, so the check
        /// waits until a pending request has finished.
        /// </summary>
        private Object m_oHeartbeatMutex;

        private Boolean m_bConnected;
        /// <summary>
        /// m_bConnecting marks a Connect in progress; m_bClosing tells a late OnConnect to discard
        /// its connection and blocks a second CancelConnect.
        /// </summary>
        private Boolean m_bConnecting;
        private Boolean m_bClosing;

        private System.Timers.Timer m_pTimer;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// For a server whose socket and datagram ends share one host.
        /// </summary>
        public CClient(String pHost, Int32 pPort, Int32 pTimeout)
            : this(pHost, pHost, pPort, pTimeout)
        {
        }

        public CClient(String pTcpHost, String pUdpHost, Int32 pPort, Int32 pTimeout)
            : base(pPort, false)
        {
            m_sTcpHost = pTcpHost;
            m_sUdpHost = pUdpHost;

            m_iTimeout = pTimeout;

            m_oConnectWaiter = new ManualResetEvent(false);
            m_oReceiveWaiter = new ManualResetEvent(false);

            m_oHeartbeatMutex = new Object();

            m_bConnected = false;
            m_bConnecting = false;
            m_bClosing = false;

            m_pTimer = new System.Timers.Timer();
            // The check runs every third of the timeout, e.g. 60000 ms gives 20000 ms.
            // System.Timers.Timer rejects an interval of zero, so a timeout below 3 ms makes this
            // line throw.
            m_pTimer.Interval = pTimeout / 3;
            m_pTimer.Elapsed += OnHeartbeatCheck;

            // Register all internal commands
            //
            RegisterCommand(COMMAND_HEARTBEAT, OnCommandHeartbeat);
            // Registered so that keep-alive datagrams find a handler and ProcessUdpCommand returns
            // their packet number.
            RegisterUdpCommand(COMMAND_KEEPALIVE, OnCommandKeepAlive);
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// Echoes the server's ping back with the data it carried, unchanged.
        /// </summary>
        private void OnCommandHeartbeat(EndPoint pEndPoint, Dictionary<String, String> pData)
        {
            Send(m_pSocket, COMMAND_HEARTBEAT, pData);
        }

        private void OnCommandKeepAlive(EndPoint pEndPoint, Dictionary<String, String> pData)
        {
            
        }

        #endregion

        /// <summary>
        /// Runs as a timer callback on a thread-pool thread. It compares the time since the
        /// socket's last non-empty read with the socket's timeout. With a 60000 ms timeout and the
        /// last read 61 s ago, the timer stops and OnError fires for the socket. It does not close
        /// the socket itself.
        /// </summary>
        void OnHeartbeatCheck(Object source, ElapsedEventArgs e)
        {
            lock (m_oHeartbeatMutex)
            {
                if (m_pSocket != null)
                {
                    Double span = (DateTime.Now - m_pSocket.LastReadTime).TotalMilliseconds;
                    if (span >= m_pSocket.Timeout)
                    {
                        m_pTimer.Stop();

                        DoError(m_pSocket, Properties.Resources.Error_ConnectionTimedOutt);
                    }
                }
            }
        }

        public CSslSocket Socket
        {
            get
            {
                return m_pSocket;
            }
        }

        /// <summary>
        /// Resolves the datagram host and, if no datagram socket exists yet, creates one connected
        /// to host:port and starts the datagram read loop. A name with no IPv4 address leaves
        /// everything unchanged, and any exception leaves m_oUdpSocket null.
        /// </summary>
        public void ConnectUdp()
        {
            try
            {
                m_pUdpAddress = GetHostAddress(m_sUdpHost);
                if (m_oUdpSocket == null && m_pUdpAddress != null)
                {
                    m_oUdpEndPoint = new IPEndPoint(m_pUdpAddress, m_iPort);
                    m_oUdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // Connecting a datagram socket fixes its default peer, so the system delivers
                    // only datagrams from that address.
                    m_oUdpSocket.Connect(m_oUdpEndPoint);

                    EndPoint pEndPoint = m_oUdpEndPoint;
                    m_oUdpSocket.BeginReceiveFrom(m_oUdpBuffer, 0, m_oUdpBuffer.Length, SocketFlags.None, ref pEndPoint, new AsyncCallback(OnReceiveUdp), (Object)m_oUdpSocket);
                }
            }
            catch
            {
                m_oUdpSocket = null;
            }
        }

        /// <summary>
        /// Blocks for up to the timeout while OnConnect runs on another thread, and returns whether
        /// the connection came up; the heartbeat timer starts only on success. On timeout,
        /// m_bClosing is set before the TcpClient is closed, so an OnConnect that still runs
        /// discards its connection. A null address from GetHostAddress makes BeginConnect throw,
        /// and the catch returns false.
        /// </summary>
        public Boolean Connect()
        {
            try
            {
                m_oConnectWaiter.Reset();
                m_bConnecting = true;
                m_bClosing = false;

                m_pTcpAddress = GetHostAddress(m_sTcpHost);
                
                TcpClient pClient = new TcpClient();    
                pClient.BeginConnect(m_pTcpAddress, m_iPort, new AsyncCallback(OnConnect), (Object)pClient);

                // Wait for connection timeout
                //
                if (!m_oConnectWaiter.WaitOne(m_iTimeout))
                {
                    m_bClosing = true;
                    pClient.Close();
                    m_bConnected = false;
                }

                Boolean oResult = this.Connected;              
                if (oResult)
                {
                    m_pTimer.Start();
                }

                return oResult;
            }
            catch
            {
                m_bConnected = false; 
                return false;
            }
            finally
            {
                m_bConnecting = false;
            }
        }

        /// <summary>
        /// Uses an IP literal as it is. Otherwise it returns the first IPv4 address from DNS, or
        /// null when DNS gives none, because TryParse leaves null on failure. DNS errors propagate
        /// to the caller.
        /// </summary>
        IPAddress GetHostAddress(String pHostName)
        {
            IPAddress pIPAddress;
            if (!IPAddress.TryParse(pHostName, out pIPAddress))
            {
                IPHostEntry tEntry = Dns.GetHostEntry(pHostName);
                foreach (IPAddress tIP in tEntry.AddressList)
                {
                    if (tIP.AddressFamily == AddressFamily.InterNetwork)
                    {
                        pIPAddress = tIP;
                        break;
                    }
                }
            }
            return pIPAddress;
        }

        /// <summary>
        /// Aborts a Connect that is waiting by closing any sockets and releasing m_oConnectWaiter.
        /// Connect then returns Connected, which is false unless OnConnect had already finished.
        /// Calls made outside a connect, or repeated calls, do nothing.
        /// </summary>
        public void CancelConnect()
        {
            try
            {
                // Only save to invoke if in connecting mode
                //
                if (m_bConnecting && !m_bClosing)
                {
                    m_bClosing = true;
                    if (m_pSocket != null)
                    {
                        m_pSocket.Close();
                    }
                    if (m_oUdpSocket != null)
                    {
                        m_oUdpSocket.Close();
                    }
                    m_oConnectWaiter.Set();
                }
            }
            catch
            {
                // do nothing
            }
        }

        public Boolean Connected
        {
            get
            {
                return m_bConnected;
            }
        }

        /// <summary>
        /// A non-forced close first sends COMMAND_GOODBYE through the normal send path. Errors
        /// while closing are ignored, and both sockets are dropped so that a later ConnectUdp can
        /// create a new datagram socket.
        /// </summary>
        public void Close(Boolean pForce)
        {
            if (!pForce)
            {
                // Notify the server that we are leaving
                //
                Send(m_pSocket, COMMAND_GOODBYE);    
            }

            m_pTimer.Stop();

            // Cleared before the sockets close so that OnReceiveUdp does not post another read.
            m_bConnected = false;
            try
            {
                if (m_pSocket != null)
                {
                    m_pSocket.Close();
                }
                if (m_oUdpSocket != null)
                {
                    m_oUdpSocket.Close();
                }                
            }
            catch
            {
            }
            m_pSocket = null;
            m_oUdpSocket = null;
        }

        /// <summary>
        /// Runs on an I/O thread when the TCP connect completes. The order matters: the timeout
        /// message goes out before the read loop starts, and m_bConnected is set only after both,
        /// just before m_oConnectWaiter releases Connect. Any failure closes the TcpClient, clears
        /// m_bConnected and releases Connect; an IOException raises DisconnectedEvent, and any
        /// other exception raises OnError.
        /// </summary>
        private void OnConnect(IAsyncResult ar)
        {
            TcpClient oClient = ar.AsyncState as TcpClient;
            try
            {
                // Check to see if this socket has been killed, if so quit
                //
                if (m_bClosing)
                {
                    oClient.Close();
                    return;
                }

                oClient.EndConnect(ar);
                SslStream pSslStream = new SslStream(oClient.GetStream(), false);  

                m_pSocket = new CSslSocket(oClient, pSslStream);
                // Assigning Timeout also applies the value to the stream's read and write
                // timeouts.
                m_pSocket.Timeout = m_iTimeout;

                // Try to authenticate against the remote server
                //
                pSslStream.AuthenticateAsClient(m_sTcpHost);

                // Set the read and write timeouts
                //
                pSslStream.ReadTimeout = m_iTimeout;
                pSslStream.WriteTimeout = m_iTimeout;

                // Tell the Server what the client timeout is, so it can use it
                //
                Send(m_pSocket, COMMAND_TIMEOUT, new[] { PROPERTY_TIMEOUT, m_iTimeout.ToString() });

                // Initalize the receiveing process
                //
                InitalizeReceiveing(m_pSocket);
                m_bConnected = true;
            }
            catch (System.IO.IOException e)
            {
                m_bConnected = false;

                // Signal and reset the event
                //
                m_oConnectWaiter.Set();

                RaiseDisconnectedEvent(e);
                oClient.Close();
                return;
            }
            catch (Exception e)
            {
                m_bConnected = false;

                // Signal and reset the event
                //
                m_oConnectWaiter.Set();

                DoError(m_pSocket, Properties.Resources.Error_UnhandledInLibraryConnect + "CSslSocket.OnConnect(): " + e.ToString());
                oClient.Close();
                return;
            }

            // Signal and reset the event
            //
            m_oConnectWaiter.Set();
        }

        /// <summary>
        /// Completes one datagram read into the shared buffer and dispatches it with the sender's
        /// address. It re-arms only while Connected is true; any failure, including a closed
        /// socket, ends the loop without notice.
        /// </summary>
        private void OnReceiveUdp(IAsyncResult ar)
        {
            Socket pSocket = ar.AsyncState as Socket;
            try
            {
                if (!pSocket.Connected)
                {
                    return;
                }

                // Placeholder that EndReceiveFrom replaces with the sender's address.
                EndPoint pEndPoint = new IPEndPoint(0, 0);

                Int32 iBytesRead = pSocket.EndReceiveFrom(ar, ref pEndPoint);
                if (iBytesRead > 0)
                {
                    ProcessUdpCommand(pEndPoint, m_oUdpBuffer, iBytesRead);
                }

                // don't set up another read if the socket is closing.
                if (this.Connected)
                {
                    EndPoint pNewEndPoint = m_oUdpEndPoint;
                    m_oUdpSocket.BeginReceiveFrom(m_oUdpBuffer, 0, m_oUdpBuffer.Length, 0, ref pNewEndPoint, new AsyncCallback(OnReceiveUdp), (Object)m_oUdpSocket);
                }
            }
            catch
            {
                // do nothing; UDP send; may fail every once in a while
            }
        }

        /// <summary>
        /// Sends a request and blocks until the reply arrives. The handler for pResponseCommand is
        /// registered before the send so a fast reply is not missed, and it is removed after the
        /// wait. The send goes straight to pSocket.BeginSend, without Send's null-value filter. If
        /// no reply arrives within the timeout, the result carries PROPERTY_ERROR with the timeout
        /// text and PROPERTY_ERRORCODE with the TCP error type, and OnError fires. An IOException
        /// marks the client disconnected and returns null; any other exception also returns null.
        /// </summary>
        public Dictionary<String, String> SendWaitForResponse(CSslSocket pSocket, String pCommand, String pResponseCommand, Dictionary<String, String> pData)
        {
            lock (m_oHeartbeatMutex)
            {
                try
                {
                    m_oLastActivity = DateTime.Now;

                    m_oReceiveWaiter.Reset();

                    RegisterCommand(pResponseCommand, OnCommandResponse);
                    
                    Byte[] oBytes = m_oTransportEncoder.Encode(pCommand, pData);
                    pSocket.BeginSend(oBytes, 0, oBytes.Length, 0, new AsyncCallback(OnSend), (Object)pSocket);

                    m_oReceiveWaiter.WaitOne(m_iTimeout);

                    UnregisterCommand(pResponseCommand);

                    Dictionary<String, String> oData = m_oReceivedData;

                    m_oReceivedData = null;

                    if (oData == null)
                    {                       

                        oData = new Dictionary<String, String>();
                        oData[PROPERTY_ERROR] = Properties.Resources.Error_ConnectionTimedOutt;
                        oData[PROPERTY_ERRORCODE] = ((Int32)ErrorTypeEnum.TCP).ToString();

                        DoError(m_pSocket, Properties.Resources.Error_ConnectionTimedOutt);
                    }

                    return oData;
                }
                catch (System.IO.IOException e)
                {
                    m_bConnected = false;
                    RaiseDisconnectedEvent(e);
                    return null;
                }
                catch (Exception e)
                {
                    DoError(pSocket, "Unhandled in library 'Utilities.dll': CClient.SendWaitForResponse(): - " + e.ToString());
                    return null;
                }
            }
        }

        /// <summary>
        /// Takes flat key, value params, as in the other overloads.
        /// </summary>
        public Dictionary<String, String> SendWaitForResponse(CSslSocket pSocket, String pCommand, String pResponseCommand, params String[] pData)
        {
            Dictionary<String, String> oData = m_oTransportEncoder.GetDataFromParams(pData);
            return SendWaitForResponse(pSocket, pCommand, pResponseCommand, oData);
        }

        /// <summary>
        /// Runs on the read thread and stores the reply before releasing the waiter, so
        /// SendWaitForResponse sees the data once WaitOne returns.
        /// </summary>
        private void OnCommandResponse(EndPoint pEndPoint, Dictionary<String, String> pData)
        {
            m_oReceivedData = pData;

            m_oReceiveWaiter.Set();
        }
    }
}
