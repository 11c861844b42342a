/*
 * Connects the studio's message queues to SignalR clients. Messages read from the SignalR queue
 * are decoded and pushed to the matching connection on a background task. Send calls SignalR
 * endpoints directly and puts encoded messages for any other endpoint on the TCP queue. SendUdp
 * encodes, encrypts and queues every message on the UDP queue. The receive callback and all send
 * paths share the encoder and client proxy factory built in the constructor, and every exception
 * they catch is only written to the log.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Mirilix.Studio.Collaboration;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using System.Threading.Tasks;

namespace Mirilix.Studio.SignalRProxy
{
    public partial class SignalRServer : ACommunicationBase, IServer
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The SignalR queue is the only one read, by OnQueueReceive; the TCP and UDP queues are
        /// only written to, by Send and SendUdp.
        /// </summary>
        private const string DEFAULT_SIGNALRSEND_QUEUE_NAME = "MirilixSignalRMessageQueue";
        private const string DEFAULT_TCPSEND_QUEUE_NAME = "MirilixTCPMessageQueue";
        private const string DEFAULT_UDPSEND_QUEUE_NAME = "MirilixUDPMessageQueue";

        private readonly IStudioQueue m_oStudioQueue;
        public static IStudioQueue m_oQueue;
        private SignalRTransportEncoder m_oTransportEncoder;
        private SignalRClientProxyFactory m_oClientProxyFactory;

        /// <summary>
        /// Receiving starts only after the encoder and proxy factory are created; a failure here is
        /// only logged, leaving the object partly built.
        /// </summary>
        public SignalRServer(IStudioQueue pQueue, string pUdpEncryptionKey)
        {
            try
            {
                UdpEncryptionKey = pUdpEncryptionKey;

                m_oStudioQueue = pQueue;

                m_oTransportEncoder = new SignalRTransportEncoder();
                // The hub context comes from GlobalHost so the factory can address clients from
                // outside a hub method call, such as the queue callback.
                m_oClientProxyFactory = new SignalRClientProxyFactory(GlobalHost.ConnectionManager.GetHubContext<StudioServerHub>());
                m_oStudioQueue.BeginReceive(DEFAULT_SIGNALRSEND_QUEUE_NAME, OnQueueReceive);
            }
            catch (Exception e)
            {
                DoError(e);
            }
        }

        #region Private/Protected methods

        /// <summary>
        /// Queue callback: pEndPointId names the target connection and pBuffer holds an encoded
        /// command. Ids that do not parse to a SignalREndPoint are dropped silently. Parsing, proxy
        /// lookup and decoding run on the calling thread and are not caught here; only the client
        /// call itself runs on a new task.
        /// </summary>
        public void OnQueueReceive(string pEndPointId, byte[] pBuffer)
        {
            var oEndpoint = m_oTransportEncoder.ParseEndPoint(pEndPointId) as SignalREndPoint;
            if (oEndpoint == null)
            {
                return;
            }
                        
            IClientProxy signalRClient = m_oClientProxyFactory.GetClientProxy(oEndpoint);

            var transport = m_oTransportEncoder.Decode(pBuffer, pBuffer.Length);
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The decoded data is passed as one argument to the client method named by
                        // the command. A fault in the returned task is logged through the
                        // continuation, and a synchronous throw from Invoke is logged by the catch
                        // below.
                        signalRClient.Invoke(transport.Command, new object[] { transport.Data })
                            .ContinueWith(t => DoError(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                    }
                    catch (Exception e1)
                    {
                        DoError(e1);
                    }
                },
                TaskCreationOptions.PreferFairness);
        }

        /// <summary>
        /// SignalR endpoints are called directly, with the whole dictionary as the single argument.
        /// Any other endpoint is encoded and queued for the TCP side, with its string form as the
        /// second argument to the queue's Send. A null endpoint fails the type test, then throws on
        /// ToString, and that exception is logged.
        /// </summary>
        public void Send(EndPoint pEndPoint, string pCommand, Dictionary<string, string> pData)
        {
            try
            {
                if (pEndPoint is SignalREndPoint)
                {
                    IClientProxy signalRClient = m_oClientProxyFactory.GetClientProxy(pEndPoint as SignalREndPoint);

                    signalRClient.Invoke(pCommand, new object[] { pData })
                        .ContinueWith(t => DoError(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                    return;
                }

                var sQueuename = pEndPoint.ToString();

                var  buffer = m_oTransportEncoder.Encode(pCommand, pData);

                m_oStudioQueue.Send(DEFAULT_TCPSEND_QUEUE_NAME, sQueuename, buffer, buffer.Length);

            }
            catch (Exception e)
            {
                DoError(e);
            }
        }

        /// <summary>
        /// Converts the params array through the encoder and hands off to the dictionary overload,
        /// which logs its own failures, so this catch only sees errors from the conversion.
        /// </summary>
        public void Send(EndPoint pEndPoint, string pCommand, params string[] pData)
        {
            try
            {
                Dictionary<string, string> data = m_oTransportEncoder.GetDataFromParams(pData);
                this.Send(pEndPoint, pCommand, data);
            }
            catch (Exception e)
            {
                DoError(e);
            }
        }

        /// <summary>
        /// Unlike Send there is no SignalR branch: every endpoint type is encoded, encrypted in
        /// Encrypt mode and queued on the UDP queue. The length sent is that of the encrypted
        /// buffer, not the encoded one.
        /// </summary>
        public void SendUdp(EndPoint pEndPoint, string pCommand, Dictionary<string, string> pData)
        {
            try
            {
                var strQueuename = pEndPoint.ToString();
                var buffer = m_oTransportEncoder.Encode(pCommand, pData);
                var dataBuffer = this.ProcessUdpEncryption(buffer, buffer.Length, UdpProcessModeEnum.Encrypt);

                m_oStudioQueue.Send(DEFAULT_UDPSEND_QUEUE_NAME, strQueuename, dataBuffer, dataBuffer.Length);
            }
            catch (Exception e)
            {
                DoError(e);
            }
        }

        public void SendUdp(EndPoint pEndPoint, string pCommand, params string[] pData)
        {
            try
            {
                Dictionary<string, string> sData = m_oTransportEncoder.GetDataFromParams(pData);
                this.SendUdp(pEndPoint, pCommand, sData);
            }
            catch (Exception e)
            {
                DoError(e);
            }
        }

        /// <summary>
        /// Every error path ends here; for task continuations, e is the task's AggregateException.
        /// </summary>
        private void DoError(Exception e)
        {
            log.Error(@"Unhandled exception", e);
        }

        #endregion

        #region IStudioSocket members
        
        /// <summary>
        /// The method that will handle Exit events
        /// </summary>
        public event SocketHandler OnExit
        {
            add { }
            remove { }
        }


        /// <summary>
        /// The method that will handle Error events
        /// </summary>
        public event HandlerSocketError OnError
        {
            add { }
            remove { }
        }

        public void RemoveUdpConnection(int token)
        {
            
        }
        #endregion

        #region IServer members
        /// <summary>
        /// Registering events
        /// </summary>
        /// <param name="pKey">The key to be associated with these events</param>
        /// <param name="pHandler">The object that will process the event</param>
        public void RegisterEvent(string pKey, HandlerEvent pHandler)
        {
            // No events registered in this type of implemenation
        }
        #endregion
    }
}
