/*
 * Client end of a local named-pipe channel. The constructor connects to the pipe named by the
 * prefix plus the destination id, starts an asynchronous read loop and then sends a CONNECT
 * message. Each read is handed to PipeUtil.PipeReadObj.Process along with the command table, the
 * control and the _invoke flag. The loop re-arms itself until a read fails, the pipe yields zero
 * bytes or Process reports the end. Outgoing messages are encoded with the source id and written
 * asynchronously. SendWaitForResponse adds a blocking request/reply on top by temporarily
 * registering a handler that stores the reply and signals an event.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Windows.Forms;

using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Utilities
{
    /// <summary>
    /// Pipe client
    /// </summary>
    public class PipeClient
    {
        /// <summary>
        /// Source id that PipeUtil.Encode stamps on every outgoing message.
        /// </summary>
        private readonly string _id;
        private readonly Control _invokeControl;
        private readonly NamedPipeClientStream _clientPipe;
        /// <summary>
        /// Handlers keyed by command name. Process reads them from the read callback, and
        /// RegisterCommand and UnregisterCommand change them.
        /// </summary>
        private readonly Dictionary<string, PipeUtil.PipeCommand> _commands;
        /// <summary>
        /// Set by ResponseHandler when the awaited reply arrives. It is manual-reset, so
        /// SendWaitForResponse resets it before each send.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _sendAndWaitNotifier;
        /// <summary>
        /// Serializes SendWaitForResponse, so only one request at a time uses the shared event and
        /// _responseData.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Passes the reply from the read callback to the waiting caller; it is set to null after
        /// every wait.
        /// </summary>
        private Dictionary<string, string> _responseData;
        /// <summary>
        /// Passed to Process on every read; it is false only while SendWaitForResponse is waiting.
        /// </summary>
        private bool _invoke;


        /// <summary>
        /// exception event for subscribers
        /// </summary>
        public event EventHandler<Exception> ExceptionEvent;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="pSourceID"></param>
        /// <param name="pDestID"></param>
        /// <param name="pPipePrefix"></param>
        /// <param name="pInvokeControl">control to handle invoking</param>
        public PipeClient(String pSourceID, String pDestID, String pPipePrefix, Control pInvokeControl)
        {
            // source
            _id = pSourceID;

            // control to invoke commands for thread safety
            _invokeControl = pInvokeControl;

            // pipe
            _clientPipe = new NamedPipeClientStream(".", pPipePrefix + pDestID, PipeDirection.InOut, PipeOptions.Asynchronous);

            // initialize commands and events
            _commands = new Dictionary<string, PipeUtil.PipeCommand>();

            _sendAndWaitNotifier = new System.Threading.ManualResetEvent(false);
            _responseData = new Dictionary<string, string>();
            _invoke = true;

            // wait for the server
            _clientPipe.Connect(5000);

            // setup async message loop
            PipeUtil.PipeReadObj pipeReadObj = new PipeUtil.PipeReadObj(_clientPipe);
            // Connect above throws TimeoutException if no server accepts within 5000 ms, so
            // construction fails. Once connected, reading starts here, before CONNECT is sent.
            _clientPipe.BeginRead(pipeReadObj.Buffer, 0, pipeReadObj.Buffer.Length, OnRead, pipeReadObj);

            // then send the 'connect' command
            Send("CONNECT", new Dictionary<string, string>());
        }

        /// <summary>
        /// execute when client receives a command
        /// </summary>
        /// <param name="pRes"></param>
        private void OnRead(IAsyncResult pRes)
        {
            // read it
            PipeUtil.PipeReadObj pPipeReadObj = pRes.AsyncState as PipeUtil.PipeReadObj;
            int read;
            try
            {
                // A failing EndRead ends the loop by closing the pipe.
                read = pPipeReadObj.Pipe.EndRead(pRes);
            }
            catch (Exception)
            {
                CleanupPipe(pPipeReadObj);
                return;
            }
            // Zero bytes means the other end has closed the pipe.
            if (read > 0)
            {
                // Process receives the byte count of this read only; an End status stops the loop
                // instead of re-arming it.
                bool end = (pPipeReadObj.Process(_invokeControl, _invoke, read, _commands) == PipeUtil.PipeReadObj.PipeReadStatus.End);

                // check for end of communication signal
                if (end)
                    CleanupPipe(pPipeReadObj);
                else
                {
                    // continue the listen loop
                    pPipeReadObj.Pipe.BeginRead(pPipeReadObj.Buffer, 0, pPipeReadObj.Buffer.Length, OnRead, pPipeReadObj);
                }
            }
            else
                CleanupPipe(pPipeReadObj);
        }

        /// <summary>
        /// Closes and disposes the pipe carried by the read object, which is _clientPipe.
        /// </summary>
        private void CleanupPipe(PipeUtil.PipeReadObj pObj)
        {
            NamedPipeClientStream namedPipeClientStream = pObj.Pipe as NamedPipeClientStream;
            namedPipeClientStream.Close();
            namedPipeClientStream.Dispose();
        }

        /// <summary>
        /// register command
        /// </summary>
        /// <param name="pCommand"></param>
        /// <param name="pHandler"></param>
        public void RegisterCommand(String pCommand, PipeUtil.PipeCommand pHandler)
        {
            // The indexer assignment replaces any existing handler for the same command.
            _commands[pCommand] = pHandler;
        }

        /// <summary>
        /// unregister command
        /// </summary>
        /// <param name="pCommand"></param>
        public void UnregisterCommand(String pCommand)
        {
            // Removing a command that was never registered does nothing.
            _commands.Remove(pCommand);
        }

        /// <summary>
        /// close client pipe
        /// </summary>
        public void Close()
        {
            // END is written asynchronously, so WaitForPipeDrain below blocks until the server has
            // read it. Drain errors go to ExceptionEvent rather than to the caller.
            if (_clientPipe.IsConnected)
                Send("END", new Dictionary<string, string>());
            try
            {
                _clientPipe.WaitForPipeDrain();
            }
            catch (Exception e)
            {
                if (ExceptionEvent != null)
                    ExceptionEvent(this, e);
            }
            _clientPipe.Close();
        }

        /// <summary>
        /// Sends data to the server
        /// </summary>
        /// <param name="pCommand">event command</param>
        /// <param name="pData">data to send</param>
        public void Send(String pCommand, Dictionary<String, String> pData)
        {
            byte[] data = PipeUtil.Encode(_id, pCommand, pData);
            Send(data);
        }

        /// <summary>
        /// Sends data to the server
        /// </summary>
        /// <param name="pData"></param>
        public void Send(byte[] pData)
        {
            // Null or empty payloads are ignored, and when the pipe is not connected the data is
            // dropped without error.
            if (pData == null || pData.Length == 0)
                return;

            // Completion and any write error are handled in OnWrite, so this can return before the
            // data is written.
            if (_clientPipe.IsConnected)
                _clientPipe.BeginWrite(pData, 0, pData.Length, OnWrite, _clientPipe);
        }

        private void OnWrite(IAsyncResult pRes)
        {
            NamedPipeClientStream pipe = pRes.AsyncState as NamedPipeClientStream;
            try
            {
                // Write errors are reported through ExceptionEvent on the callback thread and are
                // never thrown to the caller of Send.
                pipe.EndWrite(pRes);
            }
            catch (Exception e)
            {
                if (ExceptionEvent != null)
                    ExceptionEvent(this, e);
            }
        }

        /// <summary>
        /// Send a command and then wait for a response
        /// </summary>
        /// <param name="pCommand"></param>
        /// <param name="pResponseCommand"></param>
        /// <param name="pData"></param>
        /// <returns></returns>
        public Dictionary<String, String> SendWaitForResponse(String pCommand, String pResponseCommand, Dictionary<String, String> pData)
        {
            // Runs in order: reset the event, install the reply handler, clear _invoke, send, wait
            // up to 30000 ms, remove the handler. A timeout returns null, and any exception is
            // reported and also returns null. Removing the handler leaves pResponseCommand
            // unregistered, even if another handler was registered for it before the call.
            lock (_syncRoot)
            {
                try
                {
                    _sendAndWaitNotifier.Reset();
                    RegisterCommand(pResponseCommand, ResponseHandler);

                    byte[] data = PipeUtil.Encode(_id, pCommand, pData);

                    _invoke = false;
                    Send(data);

                    if (!_sendAndWaitNotifier.WaitOne(30000))
                        _responseData = null;

                    UnregisterCommand(pResponseCommand);

                    Dictionary<String, String> x = _responseData;
                    _responseData = null;
                    return x;
                }
                catch (Exception e)
                {
                    if (ExceptionEvent != null)
                        ExceptionEvent(this, e);
                    return null;
                }
                finally
                {
                    // Restores normal invoking for later reads whether the wait succeeded, timed
                    // out or threw.
                    _invoke = true;
                }
            }

        }

        private void ResponseHandler(String pID, Dictionary<String, String> pData)
        {
            // The data is stored before Set, so the released caller reads this reply rather than
            // an earlier value.
            _responseData = pData;
            _sendAndWaitNotifier.Set();
        }
    }
}
