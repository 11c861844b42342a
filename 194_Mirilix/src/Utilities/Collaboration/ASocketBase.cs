/*
 * Provides the shared machinery for the socket and datagram ends of a command protocol. Each
 * message is a command name plus string key/value data, encoded by the inherited transport encoder
 * and dispatched to a handler registered under that name. Socket traffic runs through CSslSocket:
 * InitalizeReceiveing starts a read loop, and OnReceive re-arms it after every read. Datagrams are
 * encrypted before sending and decrypted before decoding. m_bIsServer decides how failures
 * surface: a client raises DisconnectedEvent for closed or broken connections, while a server
 * reports them through OnError with the remote endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Mirilix.Utilities.Collaboration
{
    public abstract class ASocketBase : ACommunicationBase
    {
        #region CONSTANTS

        /// <summary>
        /// Default read/write timeout in milliseconds (60000 ms, one minute) that a new CSslSocket
        /// starts with until its Timeout is assigned.
        /// </summary>
        public const Int32 TIMEOUT_MINIMUM = 60000;

        // The names the studio server's socket end (117's CServer) registers and sends.

        /// <summary>
        /// The server's ping, which the client echoes; it does not count as activity.
        /// </summary>
        public const String COMMAND_HEARTBEAT = "Ping";
        /// <summary>
        /// The server's answer to a datagram keep-alive.
        /// </summary>
        public const String COMMAND_KEEPALIVE = "UdpHeartbeat";
        /// <summary>
        /// Sent by the end that closes the connection.
        /// </summary>
        public const String COMMAND_GOODBYE = "Exit";
        /// <summary>
        /// Tells the server the client's timeout (PROPERTY_TIMEOUT, in milliseconds).
        /// </summary>
        public const String COMMAND_TIMEOUT = "Timeout";
        /// <summary>
        /// Key under which the timeout value travels inside the COMMAND_TIMEOUT message.
        /// </summary>
        public const String PROPERTY_TIMEOUT = "Timeout";
        /// <summary>
        /// The packet number a datagram carries.
        /// </summary>
        public const String PROPERTY_PACKETID = "T";
        /// <summary>
        /// The error text and code of a reply, as CCommands reads them.
        /// </summary>
        public const String PROPERTY_ERROR = CCommands.KEY_ERROR;
        public const String PROPERTY_ERRORCODE = CCommands.KEY_ERROR_CODE;

        #endregion

        #region EVENTS

        /// <summary>
        /// Raised with the failing socket's endpoint (or null when no socket is known) and a text
        /// built from a resource prefix, the method name and the exception.
        /// </summary>
        public event HandlerSocketError OnError;

        /// <summary>
        /// Raised by the client-side paths (m_bIsServer false) when the remote end closes, or when
        /// a read, send or connect fails with an IOException.
        /// </summary>
        public event Action<Exception> DisconnectedEvent;

        #endregion

        #region VARIABLES

        protected Int32 m_iPort;
        protected Socket m_oUdpSocket;
        /// <summary>
        /// A single 4096-byte buffer serves every datagram read, so only one BeginReceiveFrom may
        /// be pending at a time.
        /// </summary>
        protected Byte[] m_oUdpBuffer;
        /// <summary>
        /// Datagram peer; stays null until a subclass connects the datagram socket, and is exposed
        /// as RemoteEndPoint.
        /// </summary>
        protected EndPoint m_oUdpEndPoint;

        /// <summary>
        /// Starts at construction time and moves on each send except heartbeat echoes.
        /// </summary>
        protected DateTime m_oLastActivity;
        /// <summary>
        /// Chooses between DisconnectedEvent (client) and OnError (server) when a connection fails.
        /// </summary>
        protected Boolean m_bIsServer;

        #endregion

        #region PROPERTIES

        public DateTime LastActivity
        {
            get
            {
                return m_oLastActivity;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get
            {
                return m_oUdpEndPoint;
            }
        }

        #endregion

        #region CONSTRUCTOR

        protected ASocketBase(Int32 pPort, Boolean pIsServer)
        {
            m_iPort = pPort;
            m_oUdpSocket = null;

            m_oUdpBuffer = new Byte[4096];
            m_oUdpEndPoint = null;

            m_oLastActivity = DateTime.Now;
            m_bIsServer = pIsServer;
        }

        #endregion

        /// <summary>
        /// Starts the read loop for one connection: a fresh ReceiveTransport holds the buffer and
        /// decoder, and OnReceive reuses that same state for every later read. If the socket is
        /// already closed or disconnected, BeginReceive returns null without a callback and no loop
        /// starts.
        /// </summary>
        protected void InitalizeReceiveing(CSslSocket pClient)
        {
            try
            {
                ReceiveTransport oClient = new ReceiveTransport(pClient);

                pClient.BeginReceive(oClient.Buffer, 0, oClient.Buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), oClient);
            }
            catch (Exception e)
            {
                DoError(pClient, Properties.Resources.Error_UnhandledInLibrary + "InitalizeReceiveing: " + e.ToString());
            }
        }

        /// <summary>
        /// Completes one read, dispatches the bytes and posts the next read. A client whose socket
        /// is no longer connected stops silently, while a server goes on so that EndReceive can
        /// report the state. Zero bytes ends the loop: this happens on a remote close, and also
        /// when the TcpClient is no longer connected, because EndReceive then returns 0. A client
        /// then raises DisconnectedEvent; a server reports an error for that socket.
        /// </summary>
        private void OnReceive(IAsyncResult ar)
        {
            ReceiveTransport oClient = ar.AsyncState as ReceiveTransport;
            CSslSocket pHandler = oClient.Socket;

            // if we are dealing with the client, then shirk away if the connectinon has already been terminated
            //
            if (!pHandler.Connected && !m_bIsServer)
            {
                // return since the socket is no longer connected
                //
                return;
            }

            try
            {
                Int32 iBytesRead = pHandler.EndReceive(ar);
                if (iBytesRead > 0)
                {
                    // The bytes of this single read are decoded as one message; see
                    // ReceiveTransport.Process.
                    ProcessCommand(oClient, iBytesRead);
                }
                else
                {
                    if (!m_bIsServer)
                    {
                        RaiseDisconnectedEvent(new System.IO.IOException("Connection closed by remote host"));
                    }
                    else
                    {
                        DoError(pHandler, Properties.Resources.Error_UnhandledInLibrary + "Closing this client");
                    }
                    return;
                }

                // Don't set up another read if the socket is closing.
                //
                if (pHandler.Connected)
                {
                    pHandler.BeginReceive(oClient.Buffer, 0, oClient.Buffer.Length, 0, new AsyncCallback(OnReceive), oClient);
                }
            }
            catch (System.IO.IOException e)
            {
                if (!m_bIsServer)
                {
                    RaiseDisconnectedEvent(e);
                }
                else
                {
                    DoError(pHandler, Properties.Resources.Error_UnhandledInLibrary + "CSslSocket.OnReceive(): " + e.ToString());
                }
            }
            catch (Exception e)
            {
                DoError(pHandler, Properties.Resources.Error_UnhandledInLibrary + "CSslSocket.OnReceive(): " + e.ToString());
            }
        }
        
        /// <summary>
        /// Entries whose value is null are dropped before encoding, e.g. {A:"1", B:null} goes out
        /// as {A:"1"}. The write is asynchronous: CSslSocket.BeginSend blocks until any earlier
        /// write on that socket has ended, and OnSend ends this one. A null pData throws inside the
        /// try and is reported through DoError.
        /// </summary>
        public virtual void Send(CSslSocket pSocket, String pCommand, Dictionary<String, String> pData)
        {
            try
            {
                Dictionary<String, String> oData = pData.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
                if (pCommand != COMMAND_HEARTBEAT)
                {
                    m_oLastActivity = DateTime.Now;
                }
                Byte[] oBytes = m_oTransportEncoder.Encode(pCommand, oData);
                pSocket.BeginSend(oBytes, 0, oBytes.Length, 0, new AsyncCallback(OnSend), (Object)pSocket);
            }
            catch (System.IO.IOException e)
            {
                if (!m_bIsServer)
                {
                    RaiseDisconnectedEvent(e);
                }
                else
                {
                    DoError(pSocket, Properties.Resources.Error_UnhandledInLibrarySend + "Send(): " + e.ToString());
                }
            }
            catch (Exception e)
            {
                DoError(pSocket, Properties.Resources.Error_UnhandledInLibrarySend + "Send(): " + e.ToString());
            }
        }


        /// <summary>
        /// Builds the dictionary from a flat params list through GetDataFromParams, then takes the
        /// dictionary path; CClient passes key, value pairs such as { PROPERTY_TIMEOUT, "60000" }.
        /// </summary>
        public void Send(CSslSocket pSocket, String pCommand, params String[] pData)
        {
            Dictionary<String, String> oData = m_oTransportEncoder.GetDataFromParams(pData);
            Send(pSocket, pCommand, oData);
        }

        /// <summary>
        /// Ends the write started by Send. CSslSocket.EndSend returns its send handle even when the
        /// write fails, so the next send is not blocked; the failure is reported with the exception
        /// message only.
        /// </summary>
        protected void OnSend(IAsyncResult iar)
        {
            CSslSocket pSocket = iar.AsyncState as CSslSocket;
            
            try
            {
                pSocket.EndSend(iar);
            }
            catch (Exception e)
            {
                DoError(pSocket, Properties.Resources.Error_UnhandledInLibrarySend + "OnSend(): " + e.Message);
            }
        }
        
        protected virtual void RaiseDisconnectedEvent(Exception e)
        {
            if (this.DisconnectedEvent != null)
            {
                this.DisconnectedEvent(e);
            }
        }

        /// <summary>
        /// The endpoint comes from the socket when one is given; CClient passes its m_pSocket,
        /// which is null before a connection exists.
        /// </summary>
        protected virtual void DoError(CSslSocket pSocket, String pError)
        {
            EndPoint oEndPoint = pSocket != null ? pSocket.EndPoint : null;
            if (OnError != null)
            {
                OnError(oEndPoint, pError);
            }
        }

        /// <summary>
        /// Virtual so a subclass can intercept incoming messages; the default decodes with the
        /// connection's own encoder and dispatches on the registered socket commands.
        /// </summary>
        protected virtual void ProcessCommand(ReceiveTransport pReceiveTransport, Int32 pBytes)
        {
            pReceiveTransport.Process(pBytes, m_oCommands);
        }

        /// <summary>
        /// Decrypts, decodes and dispatches one datagram, then returns the packet number it
        /// carried. The result is -1 in three cases: decryption yields null, the command has no
        /// registered handler, or PROPERTY_PACKETID is missing or not an integer. For example, a
        /// handled datagram with T="42" returns 42, and one with T="x" returns -1. The handler runs
        /// before the number is read.
        /// </summary>
        protected virtual Int32 ProcessUdpCommand(EndPoint pEndPoint, Byte[] pBuffer, Int32 pBytes)
        {
            Byte[] oBuffer = ProcessUdpEncryption(pBuffer, pBytes, UdpProcessModeEnum.Decrypt);
            if (oBuffer == null)
            {
                return -1;
            }
            
            Transport pTransport = m_oTransportEncoder.Decode(oBuffer, oBuffer.Length);
            if (m_oUdpCommands.TryGetValue(pTransport.Command, out HandlerUdpCommand pCommand))
            {
                pCommand(pEndPoint, pTransport.Data);

                if (pTransport.Data.TryGetValue(PROPERTY_PACKETID, out String value) && Int32.TryParse(value, out int result))
                {
                    return result;
                }
            }

            return -1;
        }

        /// <summary>
        /// Takes the same flat key, value params as the socket Send overload.
        /// </summary>
        public void SendUdp(EndPoint pEndPoint, String pCommand, params String[] pData)
        {
            Dictionary<String, String> oData = m_oTransportEncoder.GetDataFromParams(pData);
            SendUdp(pEndPoint, pCommand, oData);
        }

        /// <summary>
        /// Filters null values, encodes and encrypts like the socket path, but sends only when
        /// encryption returned bytes and a datagram socket exists. Otherwise, and on any exception,
        /// the message is dropped without notice.
        /// </summary>
        public void SendUdp(EndPoint pEndPoint, String pCommand, Dictionary<String, String> pData)
        {
            try
            {
                Dictionary<String, String> oData = pData.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
                Byte[] oBytes = m_oTransportEncoder.Encode(pCommand, oData);
                Byte[] oEncryptedBytes = ProcessUdpEncryption(oBytes, oBytes.Length, UdpProcessModeEnum.Encrypt);

                if (oEncryptedBytes != null && m_oUdpSocket != null)
                {
                    m_oUdpSocket.BeginSendTo(oEncryptedBytes, 0, oEncryptedBytes.Length, SocketFlags.None, pEndPoint, new AsyncCallback(OnSendUdp), (Object)m_oUdpSocket);
                }
            }
            catch
            {
                // do nothing; UDP send; may fail every once in a while
            }
        }

        /// <summary>
        /// Sends prepared bytes exactly as given, with no encoding, no encryption and no exception
        /// handling; nothing is sent when no datagram socket exists.
        /// </summary>
        public void SendUdp(EndPoint pEndPoint, Byte[] pBytes)
        {
            if (m_oUdpSocket != null)
            {
                m_oUdpSocket.BeginSendTo(pBytes, 0, pBytes.Length, SocketFlags.None, pEndPoint, new AsyncCallback(OnSendUdp), (Object)m_oUdpSocket);
            }
        }

        /// <summary>
        /// Datagram send completions ignore every failure, matching how SendUdp treats them.
        /// </summary>
        protected void OnSendUdp(IAsyncResult iar)
        {
            Socket pSocket = iar.AsyncState as Socket;

            try
            {
                pSocket.EndSendTo(iar);
            }
            catch
            {
                // donothing; UDP send; may fail every once in a while
            }
        }

        #region INNER CLASSES

        /// <summary>
        /// Per-connection receive state: the connection, a buffer sized to that connection's
        /// receive buffer size, and an encoder instance of its own.
        /// </summary>
        protected class ReceiveTransport
        {
            private CSslSocket m_pSocket;
            private Byte[] m_oBuffer;
            private TransportEncoder m_oEncoder = new TransportEncoder();

            public ReceiveTransport(CSslSocket pSocket)
            {
                m_pSocket = pSocket;

                m_oBuffer = new Byte[m_pSocket.ReceiveBufferSize];
            }

            public CSslSocket Socket
            {
                get
                {
                    return m_pSocket;
                }
            }

            public Byte[] Buffer
            {
                get
                {
                    return m_oBuffer;
                }
            }

            /// <summary>
            /// Decodes bytes 0 to pBytes-1 of the buffer as one Transport and calls the handler
            /// registered for its command with the connection's endpoint; a message with an unknown
            /// command is dropped.
            /// </summary>
            public void Process(Int32 pBytes, Dictionary<String, HandlerCommand> pCommands)
            {
                Transport pTransport = m_oEncoder.Decode(m_oBuffer, pBytes);
                if (pCommands.TryGetValue(pTransport.Command, out HandlerCommand pCommand))
                {
                    pCommand(m_pSocket.EndPoint, pTransport.Data);
                }
            }
        }

        #endregion
    }
}
