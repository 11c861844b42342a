/*
 * Implements IStudioQueue over local queues, carrying raw byte payloads with an optional label
 * used as a correlation id. Each queue handle is cached by name in _subscriber and created on
 * first use by Send or BeginReceive. Initialize creates an internal cancellation source and links
 * it with the caller's token, and the receive loops and Dispose both rely on it. Each BeginReceive
 * call starts a background task that polls its queue once a second and passes each message's label
 * and bytes to the callback until either token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Messaging;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Notifications;
using log4net;
using Demeanor;
using Message = System.Messaging.Message;

namespace Mirilix.Studio.MSMQ
{
    public class MSMQStudioQueue : IStudioQueue, IDisposable
    {
        /// <summary>
        /// This logger is per instance, unlike the static one in MSMQ.
        /// </summary>
        private readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Maps each queue name to its open handle. The dictionary also serves as the lock object
        /// for all access to it.
        /// </summary>
        private Dictionary<string, MessageQueue> _subscriber;
        private CancellationToken _cancelToken;
        private CancellationTokenSource _cancelSource;

        public MSMQStudioQueue()
        {
            _subscriber = new Dictionary<string, MessageQueue>();
        }

        public bool Initialize(string pConnectionString, CancellationToken pToken)
        {
            _cancelSource = new CancellationTokenSource();
            // Cancelling either the internal source or the caller's token stops every receive
            // loop.
            _cancelToken = CancellationTokenSource.CreateLinkedTokenSource(_cancelSource.Token, pToken).Token;
            return true;
        }

        private MessageQueue CreateMessageQueue(string path)
        {
            return new MessageQueue(path)
            {
                Formatter = new XmlMessageFormatter(new[] { typeof(string), typeof(Message) })
            };
        }

        private static string GetLocalQueuePath(string queueName)
        {
            return string.Format(StringEncryptor.Decrypt("ᒗᓅᓙᓛᓒᓟᓊᓝᓎᒍᓅᓤᒙᓦ"), queueName);
        }

        public void DeclareQueue(string queueName)
        {
            string localQueuePath = GetLocalQueuePath(queueName);
            lock (_subscriber)
            {
                // Declaring a name again replaces the cached handle with a new one.
                _subscriber[queueName] = CreateMessageQueue(localQueuePath);
            }
        }

        private MessageQueue GetQueue(string pQueue)
        {
            lock (_subscriber)
            {
                // The nested lock in DeclareQueue does not deadlock, because a Monitor lets the
                // same thread enter again.
                if (!_subscriber.ContainsKey(pQueue))
                {
                    DeclareQueue(pQueue);
                }
                return _subscriber[pQueue];
            }
        }

        public void Send(string pQueue, string pCorrelationId, byte [] pBuffer, int pBytes)
        {
            MessageQueue queue = GetQueue(pQueue);

            // BodyStream bypasses the formatter and sends only the first pBytes bytes. For
            // example, a 1024-byte buffer with pBytes 10 sends 10 bytes.
            Message message = new Message() { BodyStream = new MemoryStream(pBuffer, 0, pBytes) };
            if (pCorrelationId != null)
            {
                // The receiver gets the label back as the first callback argument.
                message.Label = pCorrelationId;
            }
            queue.Send(message);
        }

        public void Send(string pQueue, byte[] pBuffer, int pBytes)
        {
            Send(pQueue, null, pBuffer, pBytes);
        }

        public void BeginReceive(string pQueue, Action<string, byte[]> pOnReceive)
        {
            MessageQueue queue = GetQueue(pQueue);

            // If the token is already cancelled, Task.Run does not start the loop at all.
            Task.Run(() =>
            {
                while (!_cancelToken.IsCancellationRequested)
                {
                    try
                    {
                        // A 1-second timeout makes Receive throw IOTimeout on an empty queue. The
                        // loop catches that and checks cancellation about once a second.
                        Message message = queue.Receive(TimeSpan.FromSeconds(1));
                        if (message == null)
                        {
                            continue;
                        }
                        // A body that is not a MemoryStream is skipped without a callback.
                        MemoryStream stream = message.BodyStream as MemoryStream;
                        if (stream != null)
                        {
                            byte[] body = stream.ToArray();
                            // The callback runs on the loop's task thread, and any exception it
                            // throws is logged by the general catch.
                            pOnReceive(message.Label, body);
                        }
                    }
                    catch (MessageQueueException e) when (e.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
                    {
                    }
                    catch (Exception e)
                    {
                        Log.Error(StringEncryptor.Decrypt("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᒉᓒᓗᒉ") + pQueue, e);
                        // Pauses one second, or less if cancelled, before retrying, so a
                        // persistent error does not spin the loop.
                        _cancelToken.WaitHandle.WaitOne(TimeSpan.FromSeconds(1));
                    }
                }
            }, _cancelToken);
        }

        public void Dispose()
        {
            // Ends every receive loop within about a second. This throws if Initialize never ran,
            // because the source would then be null.
            _cancelSource.Cancel();
        }

    }
}
