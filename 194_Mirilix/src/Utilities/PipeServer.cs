namespace Mirilix.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO.Pipes;
    using System.Threading;
    using System.Windows.Forms;

    using Mirilix.Core.Utilities;

    using PipeCommand = Utilities.PipeUtil.PipeCommand;
    using PipeReadObj = Utilities.PipeUtil.PipeReadObj;

    /// <summary>
    /// Listens on a named pipe built from the prefix and this process's ID, and sends to peers by
    /// opening a client pipe to the prefix plus their ID.
    /// </summary>
    public class PipeServer
    {
        private string pID;
        private string pPipePrefix;
        private int pMax;
        private Control pInvokeControl;
        private Dictionary<string, PipeCommand> pCommands;
        private Dictionary<string, NamedPipeClientStream> pClients;
        private HashSet<NamedPipeServerStream> pServers;
        private Dictionary<string, NamedPipeServerStream> pClientServers;
        private object sync = new object();

        // response
        ManualResetEvent rSync;
        Dictionary<string, string> rData;
        bool invoke;

        public PipeServer(string pID, string pPipePrefix, int pMax, Control pInvokeControl)
        {
            this.pID = pID;
            this.pPipePrefix = pPipePrefix;
            this.pMax = pMax;
            this.pInvokeControl = pInvokeControl;

            this.pCommands = new Dictionary<string, PipeCommand>();
            this.pClients = new Dictionary<string, NamedPipeClientStream>();
            this.pServers = new HashSet<NamedPipeServerStream>();
            this.pClientServers = new Dictionary<string, NamedPipeServerStream>();

            // The first listener starts before the command table is replaced below, so no handler
            // may be registered until the constructor returns.
            this.WaitForClient();

            // Replaces the table made above; any registration made before this line would be lost.
            this.pCommands = new Dictionary<string, PipeCommand>();
            this.rSync = new ManualResetEvent(false);
            this.rData = new Dictionary<string, string>();
            this.invoke = true;
        }

        private void WaitForClient()
        {
            // Message mode and asynchronous I/O let each connection read its commands through
            // BeginRead without blocking a thread.
            NamedPipeServerStream pServer = new NamedPipeServerStream(this.pPipePrefix + this.pID.ToString(), PipeDirection.InOut, this.pMax, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
            pServer.BeginWaitForConnection(WaitForClient_callback, pServer);

            lock (pServers)
            {
                pServers.Add(pServer);
            }
        }

        private delegate void ListenCallback();

        /// <summary>
        /// Each accepted connection gets its own reader, and a fresh listener is queued on the UI
        /// thread so the next client can connect.
        /// </summary>
        private void WaitForClient_callback(IAsyncResult pResult)
        {
            NamedPipeServerStream pServer = pResult.AsyncState as NamedPipeServerStream;
            try
            {
                pServer.EndWaitForConnection(pResult);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (OperationCanceledException)
            {
                return;
            }
            PipeReadObj pRead = new PipeReadObj(pServer);
            pServer.BeginRead(pRead.Buffer, 0, pRead.Buffer.Length, new AsyncCallback(PipeRead_callback), pRead);
            // Needs the invoke control to have a created handle, or BeginInvoke throws and no
            // further clients are accepted.
            this.pInvokeControl.BeginInvoke(new ListenCallback(this.WaitForClient));
        }

        private void PipeRead_callback(IAsyncResult pResult)
        {
            PipeReadObj pRead = pResult.AsyncState as PipeReadObj;

            // Zero bytes means the peer closed the pipe, which leads to cleanup below.
            int bytesRead;
            try
            {
                bytesRead = pRead.Pipe.EndRead(pResult);
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            if (bytesRead > 0)
            {
                PipeReadObj.PipeReadStatus status = pRead.Process(this.pInvokeControl, this.invoke, bytesRead, pCommands);
                switch (status)
                {
                    case PipeReadObj.PipeReadStatus.End:
                        this.PipeClose(pRead);
                        return;

                    case PipeReadObj.PipeReadStatus.ClientConnect:
                        // Once the peer names itself, replies to that ID go back over this same
                        // server pipe instead of a new client pipe.
                        lock (pClientServers)
                        {
                            pClientServers[pRead.ID] = pRead.Pipe as NamedPipeServerStream;
                        }
                        break;
                }

                // The reader keeps its parse state between reads, so a command split across two
                // reads is still assembled.
                pRead.Pipe.BeginRead(pRead.Buffer, 0, pRead.Buffer.Length, new AsyncCallback(PipeRead_callback), pRead);
            }
            else
            {
                this.PipeClose(pRead);
            }
        }

        /// <summary>
        /// Removes the pipe from every table before closing it, so SendBytes stops picking it up
        /// for writes.
        /// </summary>
        private void PipeClose(PipeReadObj pRead)
        {
            NamedPipeServerStream pServer = pRead.Pipe as NamedPipeServerStream;

            lock (pServers)
            {
                pServers.Remove(pServer);
            }

            lock (pClientServers)
            {
                if (pClientServers.ContainsKey(pRead.ID))
                {
                    pClientServers.Remove(pRead.ID);
                }
            }

            if (pServer.IsConnected)
            {
                pServer.Disconnect();
            }

            try
            {
                pServer.Close();
                pServer.Dispose();
            }
            catch { }

            // An empty ID means the peer never sent an ID field, so no client entry can belong to
            // it.
            if (!string.IsNullOrEmpty(pRead.ID))
            {
                lock (pClients)
                {
                    NamedPipeClientStream pClient;
                    if (pClients.TryGetValue(pRead.ID, out pClient))
                    {
                        pClients.Remove(pRead.ID);
                        try
                        {
                            pClient.Dispose();
                        }
                        catch { }
                    }
                }
            }
        }

        public void RegisterCommand(string pCommand, PipeCommand pHandler)
        {
            this.pCommands[pCommand] = pHandler;
        }

        public void UnregisterCommand(string pCommand)
        {
            this.pCommands.Remove(pCommand);
        }

        /// <summary>
        /// Each connected client is told to close, then drained so the close message is delivered
        /// before the stream is closed.
        /// </summary>
        public void Close()
        {
            Dictionary<string, NamedPipeClientStream> pClientsCopy;

            lock (this.pClients)
            {
                pClientsCopy = new Dictionary<string, NamedPipeClientStream>(this.pClients);
            }

            foreach (string ID in pClientsCopy.Keys)
            {
                NamedPipeClientStream pClient = pClientsCopy[ID];

                if (pClient.IsConnected)
                {
                    this.Send(ID, "close", new Dictionary<string, string>());
                }

                try
                {
                    pClient.WaitForPipeDrain();
                }
                catch { }

                try
                {
                    pClient.Close();
                }
                catch { }
            }

            List<NamedPipeServerStream> pServersCopy;

            lock (this.pServers)
            {
                pServersCopy = new List<NamedPipeServerStream>(this.pServers);
                this.pServers.Clear();
            }

            lock (this.pClientServers)
            {
                pServersCopy.AddRange(this.pClientServers.Values);
                this.pClientServers.Clear();
            }

            foreach (NamedPipeServerStream pServer in pServersCopy)
            {
                try
                {
                    pServer.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Only one request may wait at a time; handlers run on the reader thread while waiting,
        /// since a UI-thread wait would block invoked handlers.
        /// </summary>
        public Dictionary<string, string> SendWaitForResponse(string pID, string pCommand, string pResponseCommand, Dictionary<string, string> pData)
        {
            lock (this.sync)
            {
                try
                {
                    this.rSync.Reset();
                    this.RegisterCommand(pResponseCommand, this.ResponseCommand);
                    byte[] pBytes = PipeUtil.Encode(this.pID, pCommand, pData);
                    this.invoke = false;
                    this.SendBytes(pID, pBytes);
                    // Waits up to 30 seconds; on timeout the result is whatever rData holds, which
                    // is null after an earlier call.
                    this.rSync.WaitOne(30000);
                    this.UnregisterCommand(pResponseCommand);
                    var retVal = this.rData;
                    this.rData = null;
                    return retVal;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    this.invoke = true;
                }
            }
        }

        /// <summary>
        /// Runs on the pipe reader thread because invoke is false during the wait.
        /// </summary>
        private void ResponseCommand(string pID, Dictionary<string, string> pData)
        {
            this.rData = pData;
            this.rSync.Set();
        }

        public void Send(string pID, string pCommand, Dictionary<string, string> pData)
        {
            byte[] pBytes = PipeUtil.Encode(this.pID, pCommand, pData);
            this.SendBytes(pID, pBytes);
        }

        /// <summary>
        /// Prefers the server pipe the peer connected on; otherwise it opens, or reuses, a client
        /// pipe to the peer's own listener.
        /// </summary>
        private void SendBytes(string pID, byte[] pBytes)
        {
            if (pBytes == null || pBytes.Length == 0) return;

            NamedPipeServerStream pClientServer;

            lock (this.pClientServers)
            {
                if (this.pClientServers.TryGetValue(pID, out pClientServer))
                {
                    if (pClientServer.IsConnected)
                    {
                        pClientServer.BeginWrite(pBytes, 0, pBytes.Length, new AsyncCallback(PipeWrite_callback), pClientServer);
                    }

                    // A known but disconnected peer is skipped silently rather than reached over a
                    // new client pipe.
                    return;
                }
            }

            NamedPipeClientStream pClient;

            lock (this.pClients)
            {
                if (!this.pClients.TryGetValue(pID, out pClient))
                {
                    pClient = null;
                }
                else if (!pClient.IsConnected)
                {
                    this.pClients.Remove(pID);
                    try
                    {
                        pClient.Dispose();
                    }
                    catch { }
                    pClient = null;
                }
            }

            if (pClient == null)
            {
                pClient = new NamedPipeClientStream(".", this.pPipePrefix + pID.ToString(), PipeDirection.InOut, PipeOptions.Asynchronous);
                // Connect has no timeout and blocks until the peer's pipe exists.
                pClient.Connect();

                lock (this.pClients)
                {
                    this.pClients[pID] = pClient;
                }
            }

            try
            {
                if (pClient.IsConnected)
                {
                    pClient.BeginWrite(pBytes, 0, pBytes.Length, new AsyncCallback(PipeWrite_callback), pClient);
                }
            }
            catch { }
        }

        private void PipeWrite_callback(IAsyncResult pResult)
        {
            PipeStream pClient = pResult.AsyncState as PipeStream;
            try
            {
                pClient.EndWrite(pResult);
            }
            catch { }
        }
    }
}
