/*
 * Client end of a named pipe that connects in its constructor, keeps one asynchronous read
 * outstanding and writes asynchronously. Incoming bytes are passed to PipeReadObj.Process together
 * with the invoke control, the listen flag and the command handler table. Outgoing messages are
 * built by PipeUtil.Encode and tagged with the source ID. SendWaitForResponse turns one command
 * into a blocking request by temporarily registering a handler for the reply command and waiting
 * on an event.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
    public class PipeClient
    {
        private string m_sSourceID;
        private Control m_InvokeControl;
        private NamedPipeClientStream m_Pipe;
        private ManualResetEvent m_AwaitResponse;
        private Dictionary<string, string> m_ResponseData;
        /// <summary>
        /// Passed to Process with each received chunk; it is false only while SendWaitForResponse
        /// is waiting.
        /// </summary>
        private bool m_bListen;

        public PipeClient(string pSourceID, string pDestID, string pPipePrefix, Control pInvokeControl)
        {

            m_sSourceID = pSourceID;

            m_InvokeControl = pInvokeControl;

            // The handler table and the event are created before the pipe connects because the
            // read callback can run as soon as BeginRead is issued.
            m_CommandHandlers = new Dictionary<string, PipeUtil.PipeCommand>();

            m_AwaitResponse = new ManualResetEvent(false);
            m_ResponseData = new Dictionary<string, string>();
            m_bListen = true;

            // The server name comes from a decoded lookup string and the pipe name is pPipePrefix
            // followed by pDestID; the Asynchronous option backs the BeginRead and BeginWrite
            // calls.
            m_Pipe = new System.IO.Pipes.NamedPipeClientStream(LookupStrings.DecodeString("ᒗ"), pPipePrefix + pDestID, System.IO.Pipes.PipeDirection.InOut, System.IO.Pipes.PipeOptions.Asynchronous);
            // Throws TimeoutException if no server accepts within 5 seconds, and the constructor
            // lets it propagate.
            m_Pipe.Connect(5000);
            PipeUtil.PipeReadObj pipeReadObj = new PipeUtil.PipeReadObj(m_Pipe);
            m_Pipe.BeginRead(pipeReadObj.Buffer, 0, pipeReadObj.Buffer.Length, ReadCallback, pipeReadObj);
            // Sent after the read is armed, so a reply to it is not missed.
            Send(LookupStrings.DecodeString("ᒬᒸᒷᒷᒮᒬᒽ"), new Dictionary<string, string>());
        }

        object m_Lock = new object();

        private void ReadCallback(IAsyncResult pResult)
        {
            PipeUtil.PipeReadObj prObj = pResult.AsyncState as PipeUtil.PipeReadObj;

            int conBytesRead;
            try
            {
                // A failed read or a zero-byte read, meaning the other end has closed, closes the
                // pipe and ends the read loop.
                conBytesRead = prObj.Pipe.EndRead(pResult);
            }
            catch (Exception)
            {
                Close(prObj);
                return;
            }
            if (conBytesRead > 0)
            {
                if (prObj.Process(m_InvokeControl, m_bListen, conBytesRead, m_CommandHandlers) == PipeUtil.PipeReadObj.PipeReadStatus.End)
                {
                    Close(prObj);
                }
                else
                {
                    // Re-arms the read with the same buffer, so only one read is outstanding at a
                    // time.
                    prObj.Pipe.BeginRead(prObj.Buffer, 0, prObj.Buffer.Length, ReadCallback, prObj);
                }
            }
            else
            {
                Close(prObj);
            }
        }

        private void Close(PipeUtil.PipeReadObj pReadObj)
        {
            NamedPipeClientStream client = pReadObj.Pipe as NamedPipeClientStream;
            client.Close();
            client.Dispose();
        }

        Dictionary<string, PipeUtil.PipeCommand> m_CommandHandlers;

        public void RegisterCommand(string pCommand, PipeUtil.PipeCommand pHandler)
        {
            // The indexer replaces any existing handler for the same command.
            m_CommandHandlers[pCommand] = pHandler;
        }

        public void UnregisterCommand(string pCommand)
        {
            m_CommandHandlers.Remove(pCommand);
        }

        public void Close()
        {
            if (m_Pipe.IsConnected)
            {
                // The closing command is queued with an asynchronous write; WaitForPipeDrain then
                // waits until the server has read the pending bytes, and its errors are ignored.
                Send(LookupStrings.DecodeString("ᒮᒷᒭ"), new Dictionary<string, string>());
            }

            try
            {
                m_Pipe.WaitForPipeDrain();
            }
            catch
            {
            }

            m_Pipe.Close();
        }

        public void Send(string pCommand, Dictionary<string, string> pData)
        {
            byte[] byteData = PipeUtil.Encode(m_sSourceID, pCommand, pData);
            Send(byteData);
        }

        public void Send(byte[] pData)
        {
            // Null or empty data is ignored, and data sent while disconnected is dropped without
            // an error.
            if (pData == null || pData.Length == 0)
            {
                return;
            }
            
            if (m_Pipe.IsConnected)
            {
                m_Pipe.BeginWrite(pData, 0, pData.Length, WriteCallback, m_Pipe);
            }
        }

        private void WriteCallback(IAsyncResult pResult)
        {
            NamedPipeClientStream pipeClient = pResult.AsyncState as NamedPipeClientStream;
            pipeClient.EndWrite(pResult);
        }

        /// <summary>
        /// The lock allows one request at a time. The event is reset and the reply handler
        /// registered before sending, so neither an earlier signal nor a fast reply is lost. The
        /// result is taken and the field cleared before returning, and any exception returns null.
        /// </summary>
        public Dictionary<string, string> SendWaitForResponse(string pCommand, string pResponseCommand, Dictionary<string, string> pData)
        {
            lock (m_Lock)
            {
                try
                {
                    // Send Refresh request to client
                    m_AwaitResponse.Reset();
                    RegisterCommand(pResponseCommand, new PipeUtil.PipeCommand(RefreshResponse));

                    byte[] byteData = PipeUtil.Encode(m_sSourceID, pCommand, pData);

                    m_bListen = false;
                    Send(byteData);

                    // After 30 seconds with no reply, null is returned.
                    if (!m_AwaitResponse.WaitOne(30000))
                        m_ResponseData = null;
                    UnregisterCommand(pResponseCommand);

                    Dictionary<string, string> tcs = m_ResponseData;
                    m_ResponseData = null;

                    return tcs;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    // Listening is restored whether the request succeeded, timed out or threw.
                    m_bListen = true;
                }
            }
        }

        private void RefreshResponse(string pDestID, Dictionary<string, string> pData)
        {
            // The data is stored before the event is set, so the waiting thread reads it once
            // WaitOne returns.
            m_ResponseData = pData;
            m_AwaitResponse.Set();
        }

    }
}
