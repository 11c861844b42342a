/*
 * Runs a message-mode named pipe listener named by the prefix plus this instance's ID, hands each
 * parsed incoming message to a registered command handler, and sends messages to other instances
 * by their ID. OnConnect completes each accepted connection, starts a read loop through OnRead,
 * and asks the UI control to open the next listener, so a fresh listener waits after every
 * connection. A CONNECT message records its sender ID in m_oPipeServerIDMap, and Send then answers
 * that peer over the same server pipe; for other peers Send opens and caches an outgoing client
 * pipe to the peer's pipe name. SendWaitForResponse blocks until a named reply command arrives or
 * 30 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities
{
    public class PipeServer
    {
        #region Variables

        /// <summary>
        /// Appended to the prefix, this forms this side's listening pipe name; it is also written
        /// as the ID field of every message this instance encodes.
        /// </summary>
        private string m_sID;
        private string m_sPipePrefix;
        /// <summary>
        /// Passed as the maximum server instance count to every listener created on this pipe name,
        /// so it caps the open listeners plus connected pipes sharing that name.
        /// </summary>
        private int m_iMax;
        /// <summary>
        /// Serializes SendWaitForResponse calls so only one request uses the shared notifier and
        /// response slot at a time.
        /// </summary>
        private object m_oSyncRoot = new object();
        private Control m_oInvokeControl;
        /// <summary>
        /// Command name to handler; PipeReadObj.Process looks up each completed message's CMD value
        /// here.
        /// </summary>
        private Dictionary<string, PipeUtil.PipeCommand> m_oCommands;
        /// <summary>
        /// Outgoing client pipes keyed by peer ID, created lazily by Send and reused while still
        /// connected.
        /// </summary>
        private Dictionary<string, NamedPipeClientStream> m_oPipeClients;
        /// <summary>
        /// Every server pipe not yet cleaned up, waiting or connected, so Close can shut down the
        /// ones no peer ever used.
        /// </summary>
        private HashSet<NamedPipeServerStream> m_oPipeServers;
        /// <summary>
        /// Peer ID to the server pipe on which that peer sent CONNECT; Send checks this map before
        /// opening a client pipe.
        /// </summary>
        private Dictionary<string, NamedPipeServerStream> m_oPipeServerIDMap;

        private ManualResetEvent m_oSendAndWaitNotifier;
        /// <summary>
        /// Reply data handed from ResponseHandler to SendWaitForResponse; each request sets it back
        /// to null after taking it.
        /// </summary>
        private Dictionary<string, string> m_oResponseData;

        /// <summary>
        /// When false, handlers run directly on the read callback thread instead of being posted to
        /// the control; SendWaitForResponse clears it so the reply handler can signal while the
        /// caller, possibly the UI thread, is blocked in WaitOne.
        /// </summary>
        private bool m_bInvoke;

        #endregion

        public PipeServer(string pID, string pPipePrefix, int pMax, Control pInvokeControl)
        {
            this.m_sID = pID;
            this.m_sPipePrefix = pPipePrefix;
            this.m_iMax = pMax;
            this.m_oInvokeControl = pInvokeControl;
            this.m_oCommands = new Dictionary<string, PipeUtil.PipeCommand>();
            this.m_oPipeClients = new Dictionary<string, NamedPipeClientStream>();
            this.m_oPipeServers = new HashSet<NamedPipeServerStream>();
            this.m_oPipeServerIDMap = new Dictionary<string, NamedPipeServerStream>();

            // Opens the first listener, so peers can connect as soon as the constructor returns.
            this.LaunchPipeServer();

            this.m_oCommands = new Dictionary<string, PipeUtil.PipeCommand>();

            this.m_oSendAndWaitNotifier = new ManualResetEvent(false);
            this.m_oResponseData = new Dictionary<string, string>();

            this.m_bInvoke = true;
        }

        public string Id
        {
            get { return this.m_sID; }
        }

        /// <summary>
        /// Creates one more server instance on the shared pipe name and starts an asynchronous
        /// wait; OnConnect gets the pipe back through AsyncState, and the set entry lets Close
        /// close it even if no peer ever connects.
        /// </summary>
        private void LaunchPipeServer()
        {
            NamedPipeServerStream oServerPipe = new NamedPipeServerStream(this.m_sPipePrefix + this.m_sID.ToString(),
                                                                          PipeDirection.InOut, this.m_iMax,
                                                                          PipeTransmissionMode.Message, PipeOptions.Asynchronous);
            oServerPipe.BeginWaitForConnection(OnConnect, oServerPipe);

            lock (this.m_oPipeServers)
            {
                this.m_oPipeServers.Add(oServerPipe);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when a peer connects or the waiting pipe is closed.
        /// </summary>
        private void OnConnect(IAsyncResult pRes)
        {
            NamedPipeServerStream oServer = pRes.AsyncState as NamedPipeServerStream;

            // Completes the wait; a pipe closed by Close ends here without a new listener.
            try
            {
                oServer.EndWaitForConnection(pRes);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // Each connection gets its own buffer, decoder and partial-message state, so data on
            // separate connections is never mixed.
            PipeUtil.PipeReadObj oReadObj = new PipeUtil.PipeReadObj(oServer);
            oServer.BeginRead(oReadObj.Buffer, 0, oReadObj.Buffer.Length, OnRead, oReadObj);

            // Opens the replacement listener on the control's thread; Control.BeginInvoke needs
            // the control's window handle to exist.
            this.m_oInvokeControl.BeginInvoke(new PipeHandler(this.LaunchPipeServer));
        }

        /// <summary>
        /// Forms a read loop: every completed chunk is parsed and another BeginRead is issued on
        /// the same pipe until an END message, a zero-byte read or disposal stops it.
        /// </summary>
        private void OnRead(IAsyncResult pRes)
        {
            PipeUtil.PipeReadObj oReadObj = pRes.AsyncState as PipeUtil.PipeReadObj;

            int iRead;
            try
            {
                // After Close or CleanupPipe disposes the pipe, EndRead throws
                // ObjectDisposedException and the loop ends here.
                iRead = oReadObj.Pipe.EndRead(pRes);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            // A zero-byte read means the peer closed its end.
            if (iRead > 0)
            {
                // Process parses the chunk, which may hold part of a message or several, and
                // returns as soon as it parses an END or CONNECT message.
                PipeUtil.PipeReadObj.PipeReadStatus iStatus = oReadObj.Process(this.m_oInvokeControl, this.m_bInvoke, iRead, this.m_oCommands);
                if (iStatus == PipeUtil.PipeReadObj.PipeReadStatus.End)
                {
                    this.CleanupPipe(oReadObj);
                }
                else
                {
                    if (iStatus == PipeUtil.PipeReadObj.PipeReadStatus.ClientConnect)
                    {
                        lock (this.m_oPipeServerIDMap)
                        {
                            // oReadObj.ID was just taken from the CONNECT message's ID field; a
                            // later CONNECT with the same ID replaces the earlier pipe.
                            this.m_oPipeServerIDMap[oReadObj.ID] = oReadObj.Pipe as NamedPipeServerStream;
                        }
                    }

                    // Reuses the same state object so a message split across reads continues where
                    // the last chunk stopped.
                    oReadObj.Pipe.BeginRead(oReadObj.Buffer, 0, oReadObj.Buffer.Length, OnRead, oReadObj);
                }
            }
            else
            {
                this.CleanupPipe(oReadObj);
            }
        }

        /// <summary>
        /// Removes the pipe from both server registries, disconnects and disposes it, and also
        /// drops any cached outgoing pipe to the same peer ID, so the next Send to that peer opens
        /// a fresh connection.
        /// </summary>
        private void CleanupPipe(PipeUtil.PipeReadObj pObj)
        {
            NamedPipeServerStream oPipe = pObj.Pipe as NamedPipeServerStream;

            lock (this.m_oPipeServers)
            {
                this.m_oPipeServers.Remove(oPipe);
            }

            lock (this.m_oPipeServerIDMap)
            {
                if (this.m_oPipeServerIDMap.ContainsKey(pObj.ID))
                {
                    this.m_oPipeServerIDMap.Remove(pObj.ID);
                }
            }

            // Disconnect is only valid on a connected pipe; it throws InvalidOperationException
            // otherwise.
            if (oPipe.IsConnected)
            {
                oPipe.Disconnect();
            }

            try
            {
                oPipe.Close();
                oPipe.Dispose();
            }
            catch { }

            // ID stays empty when no message carrying an ID field was parsed on this pipe.
            if (!string.IsNullOrEmpty(pObj.ID))
            {
                lock (this.m_oPipeClients)
                {
                    NamedPipeClientStream oClient;
                    if (this.m_oPipeClients.TryGetValue(pObj.ID, out oClient))
                    {
                        this.m_oPipeClients.Remove(pObj.ID);
                        try
                        {
                            oClient.Dispose();
                        }
                        catch { }
                    }
                }
            }
        }

        public void RegisterCommand(string pCommand, PipeUtil.PipeCommand pHandler)
        {
            // Replaces any handler already registered under the same name.
            this.m_oCommands[pCommand] = pHandler;
        }

        public void UnregisterCommand(string pCommand)
        {
            this.m_oCommands.Remove(pCommand);
        }

        /// <summary>
        /// Tells every outgoing peer END and then closes the client pipes, then closes the server
        /// pipes and empties the ID map.
        /// </summary>
        public void Close()
        {
            Dictionary<string, NamedPipeClientStream> oClients;

            lock (this.m_oPipeClients)
            {
                // Iterates a copy because Send, called in the loop, can add to or remove from
                // m_oPipeClients.
                oClients = new Dictionary<string, NamedPipeClientStream>(this.m_oPipeClients);
            }

            foreach (string sClientId in oClients.Keys)
            {
                NamedPipeClientStream oStream = oClients[sClientId];

                if (oStream.IsConnected)
                {
                    // Send looks in m_oPipeServerIDMap first, so a peer that also sent CONNECT to
                    // this instance receives END on that server pipe.
                    this.Send(sClientId, "END", new Dictionary<string, string>());
                }

                try
                {
                    // WaitForPipeDrain blocks until the peer has read what was written to this
                    // pipe.
                    oStream.WaitForPipeDrain();
                }
                catch { }

                try
                {
                    oStream.Close();
                }
                catch { }
            }

            List<NamedPipeServerStream> oServers;

            lock (this.m_oPipeServers)
            {
                oServers = new List<NamedPipeServerStream>(this.m_oPipeServers);
                this.m_oPipeServers.Clear();
            }

            lock (this.m_oPipeServerIDMap)
            {
                // A connected pipe can be in both collections, so it may be closed twice; the
                // empty catch absorbs that.
                oServers.AddRange(this.m_oPipeServerIDMap.Values);
                this.m_oPipeServerIDMap.Clear();
            }

            // Closing a waiting listener makes OnConnect return early, and closing a connected one
            // makes OnRead's EndRead throw, so no new listener or read follows.
            foreach (NamedPipeServerStream oServer in oServers)
            {
                try
                {
                    oServer.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Sends pCommand to pID and blocks up to 30 seconds for a message named pResponseCommand,
        /// returning its data; any exception yields null, and on timeout the result is whatever
        /// m_oResponseData held: the constructor's empty dictionary before the first request, null
        /// after one.
        /// </summary>
        public Dictionary<string, string> SendWaitForResponse(string pID, string pCommand, string pResponseCommand, Dictionary<string, string> pData)
        {
            lock (this.m_oSyncRoot)
            {
                try
                {
                    this.m_oSendAndWaitNotifier.Reset();
                    // Registered before sending so a fast reply is not missed; it overwrites any
                    // handler of that name, and the later UnregisterCommand removes the name
                    // entirely.
                    this.RegisterCommand(pResponseCommand, this.ResponseHandler);

                    byte[] oData = PipeUtil.Encode(this.m_sID, pCommand, pData);

                    this.m_bInvoke = false;
                    this.Send(pID, oData);
                    // The WaitOne result is not checked; whether m_oResponseData was set decides
                    // the outcome.
                    this.m_oSendAndWaitNotifier.WaitOne(30000);

                    this.UnregisterCommand(pResponseCommand);

                    Dictionary<string, string> oResult = this.m_oResponseData;
                    // Cleared so the next request cannot pick up this reply.
                    this.m_oResponseData = null;

                    return oResult;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    this.m_bInvoke = true;
                }
            }
        }

        /// <summary>
        /// Runs on the read thread; the data is stored before Set so the woken waiter sees it.
        /// </summary>
        private void ResponseHandler(string pID, Dictionary<string, string> pData)
        {
            this.m_oResponseData = pData;
            this.m_oSendAndWaitNotifier.Set();
        }

        public void Send(string pID, string pCommand, Dictionary<string, string> pData)
        {
            // Encode writes the CMD and ID entries into the caller's pData dictionary itself.
            byte[] oData = PipeUtil.Encode(this.m_sID, pCommand, pData);
            this.Send(pID, oData);
        }

        /// <summary>
        /// Routes a message: the server pipe of a peer that sent CONNECT first, otherwise a cached
        /// or newly opened client pipe to that peer's pipe name.
        /// </summary>
        private void Send(string pID, byte[] pData)
        {
            if (pData == null || pData.Length == 0)
            {
                return;
            }

            lock (this.m_oPipeServerIDMap)
            {
                NamedPipeServerStream oServer;
                // When the mapped server pipe is no longer connected the message is dropped, with
                // no fallback to a client pipe.
                if (this.m_oPipeServerIDMap.TryGetValue(pID, out oServer))
                {
                    if (oServer.IsConnected)
                    {
                        oServer.BeginWrite(pData, 0, pData.Length, OnWrite, oServer);
                    }
                    return;
                }
            }

            NamedPipeClientStream oPipe;
            lock (this.m_oPipeClients)
            {
                if (!this.m_oPipeClients.TryGetValue(pID, out oPipe))
                {
                    oPipe = null;
                }
                else if (!oPipe.IsConnected)
                {
                    // A disconnected cached client is disposed and replaced by a new connection
                    // below.
                    this.m_oPipeClients.Remove(pID);
                    try
                    {
                        oPipe.Dispose();
                    }
                    catch { }
                    oPipe = null;
                }
            }

            if (oPipe == null)
            {
                oPipe = new NamedPipeClientStream(".", this.m_sPipePrefix + pID.ToString(),
                                                 PipeDirection.InOut, PipeOptions.Asynchronous);
                // Connect with no timeout blocks until the peer's listener accepts the connection.
                oPipe.Connect();

                lock (this.m_oPipeClients)
                {
                    this.m_oPipeClients[pID] = oPipe;
                }
            }

            try
            {
                if (oPipe.IsConnected)
                {
                    oPipe.BeginWrite(pData, 0, pData.Length, OnWrite, oPipe);
                }
            }
            catch { }
        }

        /// <summary>
        /// Completes a write started by either pipe kind; write failures are ignored.
        /// </summary>
        private void OnWrite(IAsyncResult pRes)
        {
            try
            {
                (pRes.AsyncState as PipeStream).EndWrite(pRes);
            }
            catch { }
        }

        /// <summary>
        /// Lets LaunchPipeServer be passed to Control.BeginInvoke.
        /// </summary>
        private delegate void PipeHandler();
    }
}
