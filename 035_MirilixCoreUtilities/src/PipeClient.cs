using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Represents a client that connects to a PipeServer.  PipeServer and
    /// PipeClient are designed to provide intra-applicaton communication
    /// at a high level.
    /// </summary>
    public class PipeClient
    {
        /// <summary>
        /// Sent as the source ID in every encoded message.
        /// </summary>
        private readonly String _id;
        private readonly Control _invokeControl;
        private readonly NamedPipeClientStream _clientPipe;
        private readonly Dictionary<String, PipeUtil.PipeCommand> _commands;
        private readonly ManualResetEvent _sendAndWaitNotifier;
        private readonly object _syncRoot = new object();
        private Dictionary<String, String> _responseData;
        private Boolean _invoke;

        /// <summary>
        /// An event raised when an exception is recorded.
        /// This event occurs on the IO thread.
        /// </summary>
        public event EventHandler<Exception> ExceptionEvent;

        /// <summary>
        /// Create a new PipeClient
        /// </summary>
        /// <param name="pSourceID">The ID of the current application</param>
        /// <param name="pDestID">The ID of the destination application</param>
        /// <param name="pPipePrefix">The prefix the PipeServer's name starts with</param>
        /// <param name="pInvokeControl">The control used to invoke calls
        /// to the UI thread when the PipeClient receives a message</param>
        public PipeClient( String pSourceID, String pDestID, String pPipePrefix, Control pInvokeControl )
        {
            _id = pSourceID;
            _invokeControl = pInvokeControl;
            _commands = new Dictionary<string, PipeUtil.PipeCommand>();
            _sendAndWaitNotifier = new ManualResetEvent( false );
            _responseData = new Dictionary<string, string>();
            _invoke = true;

            // "." is the local machine; the pipe name is the prefix plus the destination ID.
            _clientPipe = new NamedPipeClientStream( ".",
                                                     pPipePrefix + pDestID,
                                                     PipeDirection.InOut,
                                                     PipeOptions.Asynchronous );
            // This will throw if there is no connection
            _clientPipe.Connect( 5000 );

            // Begin the first async read
            var obj = new PipeUtil.PipeReadObj( _clientPipe );
            // The read is started before CONNECT is sent so a reply is never missed.
            _clientPipe.BeginRead( obj.Buffer,
                                   0,
                                   obj.Buffer.Length,
                                   OnRead,
                                   obj );

            Send( "CONNECT", new Dictionary<string, string>() );
        }

        private void OnRead( IAsyncResult pRes )
        {
            var rObj = (PipeUtil.PipeReadObj)pRes.AsyncState;
            // Zero bytes means the server closed the pipe; the read loop then ends and the pipe is
            // disposed.
            Int32 nBytes;
            try
            {
                nBytes = rObj.Pipe.EndRead( pRes );
            }
            catch ( Exception )
            {
                CleanupPipe( rObj );
                return;
            }

            if ( nBytes > 0 )
            {
                // Handlers run on the UI thread through the control unless _invoke is false, as
                // during SendWaitForResponse.
                var status = rObj.Process( _invokeControl, _invoke, nBytes, _commands );
                if ( PipeUtil.PipeReadObj.PipeReadStatus.End == status )
                {
                    CleanupPipe( rObj );
                    return;
                }

                rObj.Pipe.BeginRead( rObj.Buffer,
                                     0,
                                     rObj.Buffer.Length,
                                     OnRead,
                                     rObj );
            }
            else
            {
                CleanupPipe( rObj );
            }
        }

        private void CleanupPipe( PipeUtil.PipeReadObj pObj )
        {
            NamedPipeClientStream pipe = (NamedPipeClientStream)pObj.Pipe;
            pipe.Close();
            pipe.Dispose();
        }

        /// <summary>
        /// Register a handler for a specific command
        /// </summary>
        /// <param name="pCommand">The command to be handled</param>
        /// <param name="pHandler">The method that will handler the command</param>
        public void RegisterCommand( String pCommand, PipeUtil.PipeCommand pHandler )
        {
            // One handler per command; registering again replaces the earlier one.
            _commands[pCommand] = pHandler;
        }

        /// <summary>
        /// Unregister the handler for the given command
        /// </summary>
        /// <param name="pCommand">The command unregister</param>
        public void UnregisterCommand( String pCommand )
        {
            _commands.Remove( pCommand );
        }

        /// <summary>
        /// Close the connection to the PipeServer.
        /// This method blocks until the connection is
        /// closed and all writes are complete.
        /// </summary>
        public void Close()
        {
            if ( _clientPipe.IsConnected )
            {
                // END is only sent while connected; writes are asynchronous, so draining below
                // waits for them.
                Send( "END", new Dictionary<String, String>() );
            }

            try
            {
                _clientPipe.WaitForPipeDrain();
            }
            catch ( Exception e )
            {
                ExceptionEvent?.Invoke( this, e );
            }
            _clientPipe.Close();
        }

        /// <summary>
        /// Send a command and data to the PipeServer asynchronously
        /// </summary>
        /// <param name="pCommand">The command to send</param>
        /// <param name="pData">The data associated with that command</param>
        public void Send( String pCommand, Dictionary<String, String> pData )
        {
            var buffer = PipeUtil.Encode( _id, pCommand, pData );
            Send( buffer );
        }

        /// <summary>
        /// Send a mesage to the PipeServer asynchronously
        /// </summary>
        /// <param name="pData">The message to send</param>
        public void Send( Byte[] pData )
        {
            // Empty or null messages are dropped, as are any sent after the pipe disconnects.
            if ( pData == null || pData.Length == 0 )
            {
                return;
            }

            if ( _clientPipe.IsConnected )
            {
                _clientPipe.BeginWrite( pData,
                                    0,
                                    pData.Length,
                                    OnWrite,
                                    _clientPipe );
            }
        }

        private void OnWrite( IAsyncResult pRes )
        {
            var pipe = (NamedPipeClientStream)pRes.AsyncState;

            try
            {
                // Write errors surface only through ExceptionEvent, on the IO thread.
                pipe.EndWrite( pRes );
            }
            catch ( Exception e )
            {
                ExceptionEvent?.Invoke( this, e );
            }
        }

        /// <summary>
        /// Send a message, and wait for the server to respond
        /// with a specific message.  30 seconds is allocated for the server
        /// to respond before it returns null instead.
        /// </summary>
        /// <param name="pCommand">The command to send</param>
        /// <param name="pResponseCommand">The command the server should respond with</param>
        /// <param name="pData">The data associated with the send command</param>
        /// <returns>The data associated with the response command</returns>
        public Dictionary<String, String> SendWaitForResponse( String pCommand,
                                                               String pResponseCommand,
                                                               Dictionary<String, String> pData )
        {
            // One request-response at a time, since the single notifier and response slot are
            // shared.
            lock ( _syncRoot )
            {
                try
                {
                    // Reset the notifier
                    _sendAndWaitNotifier.Reset();
                    // The handler replaces any existing handler for that command until it is
                    // unregistered.
                    RegisterCommand( pResponseCommand, ResponseHandler );

                    // Encode the raw data
                    var data = PipeUtil.Encode( _id, pCommand, pData );

                    // Setup and send some data
                    _invoke = false;
                    Send( data );

                    // Wait for a response
                    if ( !_sendAndWaitNotifier.WaitOne( 30000 ) )
                        _responseData = null;
                    UnregisterCommand( pResponseCommand );

                    // Save the response
                    var retVal = _responseData;

                    // Wipe it for the next go
                    _responseData = null;
                    return retVal;
                }
                catch ( Exception e )
                {
                    ExceptionEvent?.Invoke( this, e );
                    return null;
                }
                finally
                {
                    _invoke = true;
                }
            }
        }

        private void ResponseHandler( String pID, Dictionary<String, String> pData )
        {
            _responseData = pData;
            _sendAndWaitNotifier.Set();
        }
    }
}
