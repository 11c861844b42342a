/*
 * Runs asynchronous traffic over a CSslSocket stream and over a plain UDP socket, using the
 * handler tables and cipher inherited from ACommunicationBase. InitalizeReceiveing starts a
 * receive loop in which Client_Read gives each chunk to a per-socket ReceiveTransport, which
 * decodes it and invokes the handler registered for its command. Client_Read then posts the next
 * read while the socket is still connected. Outgoing data is converted from parameters to a
 * dictionary, stripped of null values and encoded, then sent with BeginSend, or for UDP encrypted
 * and sent with BeginSendTo. Errors go to OnError, except that a client treats a closed or reset
 * stream as a disconnect and raises DisconnectedEvent instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Security.Cryptography;
using Mirilix.Studio.Data;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Collaboration
{
    public abstract class ASocketBase : ACommunicationBase
    {
        public const Int32 TIMEOUT_MINIMUM = 60000;

        /// <summary>
        /// Subscribers receive the socket's end point, or null when no socket was given, together
        /// with a text message.
        /// </summary>
        public event HandlerSocketError OnError;
        public event Action<Exception> DisconnectedEvent;

        //
        // Constructor
        //
        protected ASocketBase( Int32 pPort, bool pIsServer )
        {
            m_iPort = pPort;
            m_oUdpSocket = null;
            // UDP reads use a fixed 4096-byte buffer; the UDP socket and end point stay null here
            // until a derived class assigns them.
            m_oUdpBuffer = new Byte[4096];
            m_oUdpEndPoint = null;
            m_oLastActivity = DateTime.Now;
            m_bIsServer = pIsServer;
        }

        //
        // LastActivity
        //
        public DateTime LastActivity
        {
            get { return m_oLastActivity; }
        }
        //
        // RemoteEndPoint
        //
        public EndPoint RemoteEndPoint
        {
            get { return m_oUdpEndPoint; }
        }
        //
        // InitalizeReceiving
        //
        protected void InitalizeReceiveing(CSslSocket pClient)
        {
            try
            {
                // Each connection gets its own transport, whose buffer is sized to the socket's
                // ReceiveBufferSize. The transport travels as async state so that Client_Read
                // knows which socket and buffer the data belongs to.
                ReceiveTransport lTransport = new ReceiveTransport(pClient);

                pClient.BeginReceive(lTransport.Buffer, 0, lTransport.Buffer.Length, SocketFlags.None,
                    new AsyncCallback(Client_Read), lTransport);
            }
            catch (Exception e)
            {
                DoError(pClient, "InitializeReceiving -- " + e.ToString());
            }
        }
        //
        // Client_Read
        //
        private void Client_Read(IAsyncResult ar)
        {
            ReceiveTransport lTransport = ar.AsyncState as ReceiveTransport;
            CSslSocket lClient = lTransport.Socket;

            // If we're dropped and this isn't the server we skip processing
            if (!lClient.Connected && !m_bIsServer)
            {
                // A dropped client ends its loop here without calling EndReceive or raising any
                // event; a server goes on so that EndReceive completes the read and any error
                // reaches DoError.
                return;
            }
                try
                {
                    Int32 lBytes = lClient.EndReceive(ar);

                    if (lBytes > 0)
                    {
                        // The chunk is decoded and its handler runs on this callback before the
                        // next read is posted, so a slow handler holds up further reads on this
                        // socket.
                        ProcessCommand(lTransport, lBytes);
                    }
                    // Client disconnected
                    else if (lBytes == 0)
                    {
                        // Zero bytes means the peer closed the stream: a client raises a
                        // disconnect and a server reports an error, and in both cases no further
                        // read is posted.
                        if (!m_bIsServer)
                        {
                            RaiseDisconnectedEvent(new IOException("Connection closed by remote host"));
                            return;
                        }
                        DoError(lClient, "InitializeReceiving -- lBytes == 0");
                        return;
                    }

                    // If we're still connected then continue reading
                    if (lClient.Connected)
                    {
                        // Reuses the same transport and buffer; the previous chunk has been fully
                        // handled above, so its data can be overwritten.
                        lClient.BeginReceive(lTransport.Buffer, 0, lTransport.Buffer.Length, SocketFlags.None,
                            new AsyncCallback(Client_Read), lTransport);
                    }
                }
                catch (System.IO.IOException e) // Forcibly kicked by remote host (normal circumstance for a client, shouldn't happen with a server since they are generally stable)
                {
                    // If we're a client then we can assume we're disconnecting from the server
                    if (!m_bIsServer)
                    {
                        // For a client, a reset connection counts as a normal disconnect rather
                        // than an error.
                        RaiseDisconnectedEvent(e);
                        return;
                    }

                    DoError(lClient, "InitializeReceiving -- " + e.ToString());
                }
                catch (Exception e)
                {
                    DoError(lClient, "InitializeReceiving -- " + e.ToString());
                }
 
        }
        //
        // Send
        //
        public virtual void Send(CSslSocket pSocket, String pCommand, Dictionary<String, String> pData)
        {
            // Null values are dropped before encoding, so {A:"1", B:null} is sent as {A:"1"}; a
            // null pData throws on that step and ends in DoError.
            try
            {
                // Remove any null values
                Dictionary<string, string> lSendData = 
                    pData.Where(a => a.Value != null).ToDictionary(a => a.Key, a => a.Value);
                // Update our activity time
                if ( pCommand != Commands.STUDIO_PING )
                {
                    // Only sends move LastActivity forward, and pings don't, so keep-alives alone
                    // leave it unchanged; received data never updates it.
                    m_oLastActivity = DateTime.Now;
                }
                // Get the encoded data
                var lData = m_oTransportEncoder.Encode(pCommand, lSendData);
                // Try to send the request
                pSocket.BeginSend(lData, 0, lData.Length, SocketFlags.None, new AsyncCallback(OnSend), pSocket);
            }
            catch (System.IO.IOException e) // Forcibly kicked by remote host
            {
                // If we're a client then we can assume we're disconnecting from the server
                if (!m_bIsServer)
                {
                    RaiseDisconnectedEvent(e);
                    return;
                }

                DoError(pSocket, "Send -- " + e.ToString());
            }
            catch (Exception e)
            {
                DoError(pSocket, "Send -- " + e.ToString());
            }
        }
        //
        // Send
        //
        public void Send(CSslSocket pSocket, String pCommand, params String[] pData)
        {
            // The encoder builds the key/value dictionary from the parameter array, and the
            // dictionary overload then does the actual send.
            Dictionary<string, string> lData = m_oTransportEncoder.GetDataFromParams(pData);

            Send(pSocket, pCommand, lData);
        }
        //
        // OnSend
        //
        protected void OnSend(IAsyncResult iar)
        {
            CSslSocket lSocket = iar.AsyncState as CSslSocket;
            try
            {
                // Completes the send started in Send; an error here is reported with only the
                // exception message, not the full trace.
                lSocket.EndSend(iar);
            }
            catch (Exception e)
            {
                DoError(lSocket, "Send -- " + e.Message);
            }
        }

        //
        // RaiseDisconnectedEvent
        //
        protected virtual void RaiseDisconnectedEvent(Exception e)
        {
            // With no subscriber, the disconnect is dropped.
            if (DisconnectedEvent != null)
            {
                DisconnectedEvent(e);
            }
        }

        //
        // DoError
        //
        protected virtual void DoError(CSslSocket pSocket, String pError)
        {
            // A null socket gives a null end point instead of throwing.
            EndPoint lEndPoint = (pSocket != null ? pSocket.EndPoint : null);
            if (OnError != null)
            {
                OnError(lEndPoint, pError);
            }
        }
        //
        // ProcessCommand
        //
        protected virtual void ProcessCommand(ReceiveTransport pReceiveTransport, Int32 pBytes)
        {
            // Decoding and handler lookup happen in the transport; a command with no registered
            // handler is ignored.
            pReceiveTransport.Process(pBytes, m_oCommands);
        }
        //
        // ProcessUdpCommand
        //
        protected virtual Int32 ProcessUdpCommand(EndPoint pEndPoint, Byte[] pBuffer, Int32 pBytes)
        {
            // A missing cipher, a wrong key or a damaged datagram all give null, and the datagram
            // is then dropped with -1.
            Byte[] lData = ProcessUdpEncryption(pBuffer, pBytes, UdpProcessModeEnum.Decrypt);
            if (lData == null)
            {
                return ( -1 );
            }
                
            Transport l_oTransport = m_oTransportEncoder.Decode(lData, lData.Length);

            HandlerUdpCommand lHandler;
            // Only a datagram whose command has a registered handler can yield a number; any other
            // command returns -1 without running anything.
            if (m_oUdpCommands.TryGetValue(l_oTransport.Command, out lHandler))
            {
                lHandler.Invoke(pEndPoint, l_oTransport.Data);
                string lTid;
                // After the handler runs, an integer "T" entry is returned, so T="42" returns 42;
                // a missing or non-numeric value returns -1, the same result as a failure.
                if ( l_oTransport.Data.TryGetValue("T", out lTid ) )
                    {
                    int iTid;
                    if ( int.TryParse( lTid, out iTid ) )
                    {
                        return ( iTid );
                    }
                    
                }
            }
            return ( -1 );
        }
        //
        // SendUdp
        //
        public void SendUdp(EndPoint pEndPoint, String pCommand, params String[] pData)
        {
            Dictionary<string, string> lData = m_oTransportEncoder.GetDataFromParams(pData);

            SendUdp(pEndPoint, pCommand, lData);
        }
        //
        // SendUdp
        //
        public void SendUdp(EndPoint pEndPoint, String pCommand, Dictionary<string, string> pData)
        {
            try
            {
                // Remove any null values
                Dictionary<string, string> lSendData = 
                    pData.Where(a => a.Value != null).ToDictionary(a => a.Key, a => a.Value);

                var lData = m_oTransportEncoder.Encode(pCommand, lSendData);

                // The datagram goes out only when both a cipher and a UDP socket exist; otherwise,
                // and on any exception, nothing is sent and the caller is not told.
                Byte[] lEncryptedData = ProcessUdpEncryption(lData, lData.Length, UdpProcessModeEnum.Encrypt);
                if (lEncryptedData != null && m_oUdpSocket != null)
                {
                    m_oUdpSocket.BeginSendTo(lEncryptedData, 0, lEncryptedData.Length, 
                        SocketFlags.None, pEndPoint, new AsyncCallback(OnSendUdp), m_oUdpSocket);
                }
            }
            catch
            {
            }
        }
        //
        // SendUdp
        //
        public void SendUdp(EndPoint pEndPoint, Byte[] pBytes)
        {
            // The bytes go out exactly as given, with no encoding or encryption; while the UDP
            // socket is null nothing is sent.
            if (m_oUdpSocket != null)
            {
                m_oUdpSocket.BeginSendTo(pBytes, 0, pBytes.Length, SocketFlags.None, pEndPoint, new AsyncCallback(OnSendUdp), m_oUdpSocket);
            }
        }
        //
        // OnSendUdp
        //
        protected void OnSendUdp(IAsyncResult iar)
        {
            Socket lSocket = iar.AsyncState as Socket;
            try
            {
                // Errors that occur while completing a UDP send are discarded.
                lSocket.EndSendTo(iar);
            }
            catch { }
        }

        //
        // Members
        //
        protected Int32                 m_iPort;
        /// <summary>
        /// While this is null, every SendUdp overload sends nothing.
        /// </summary>
        protected Socket                m_oUdpSocket;
        protected Byte[]                m_oUdpBuffer;
        /// <summary>
        /// RemoteEndPoint returns this value; it stays null unless a derived class assigns it.
        /// </summary>
        protected EndPoint              m_oUdpEndPoint;
        protected DateTime              m_oLastActivity;
        /// <summary>
        /// Decides whether a closed or reset stream is handled as a disconnect (client) or as an
        /// error (server).
        /// </summary>
        protected bool                  m_bIsServer;

        //
        // ReceiveTransport
        //
        protected class ReceiveTransport
        {
            //
            // Constructor
            //
            public ReceiveTransport(CSslSocket pSocket)
            {
                m_oSocket = pSocket;
                // The buffer is sized once from the socket's ReceiveBufferSize, which also limits
                // how many bytes a single read can return.
                m_oBuffer = new Byte[m_oSocket.ReceiveBufferSize];
            }

            //
            // Socket Property
            //
            public CSslSocket Socket
            {
                get { return m_oSocket; }
            }
            //
            // Buffer Property
            //
            public Byte[] Buffer
            {
                get { return m_oBuffer; }
            }
            //
            // Process
            //
            public void Process(Int32 pBytes, Dictionary<String, HandlerCommand> pCommands)
            {
                // Decodes with this transport's own encoder, using bytes from the start of the
                // buffer up to pBytes.
                Transport l_oTransport = m_oTransportEncoder.Decode(m_oBuffer, pBytes);
                HandlerCommand l_oHandler;
                if (pCommands.TryGetValue(l_oTransport.Command, out l_oHandler))
                {
                    // The handler receives the socket's end point and the decoded key/value data.
                    l_oHandler.Invoke(m_oSocket.EndPoint, l_oTransport.Data);
                }
            }

            //
            // Members
            //
            private CSslSocket m_oSocket;
            private Byte[] m_oBuffer;
            private TransportEncoder m_oTransportEncoder = new TransportEncoder();
        }
    }
}
