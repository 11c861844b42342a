/*
 * Wraps one local message queue as a queue of strings. The constructor builds a path from the name
 * with GetLocalQueuePath and opens a handle whose XML formatter accepts string and
 * Notifications.Message bodies. Enqueue sends a string, and Dequeue blocks for at most Timeout and
 * returns the body or null. The static Create and Delete methods work on a path with no instance,
 * so constructing an MSMQ does not itself create the queue. Dispose releases the handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.Reflection;
using System.Threading;
using Mirilix.Studio.Notifications;
using log4net;
using Demeanor;
using Message = System.Messaging.Message;

namespace Mirilix.Studio.MSMQ
{
    public class MSMQ : IQueue, IDisposable
    {
        /// <summary>
        /// One static logger shared by all instances, keyed by the declaring type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the open MessageQueue handle, not a name string.
        /// </summary>
        private readonly MessageQueue _queueName;
        private TimeSpan _timeout;

        public MSMQ(string queueName)
        {
            // Dequeue waits 100 ms by default unless a caller changes Timeout.
            Timeout = TimeSpan.FromMilliseconds(100);
            string localQueuePath = GetLocalQueuePath(queueName);
            _queueName = CreateMessageQueue(localQueuePath);
        }

        public int Length
        {
            get
            {
                // GetAllMessages reads every message currently in the queue, so the count is a
                // snapshot and its cost grows with the queue's size.
                return _queueName.GetAllMessages().Count();
            }
        }

        public TimeSpan Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        /// <summary>
        /// Sends a string value to the message queue.
        /// </summary>
        /// <param name="input">the message to put into the queue</param>
        public void Enqueue(string input)
        {
            var message = new Message(input);
            // The string body is serialized by the message's formatter when it is sent.
            _queueName.Send(message);
        }

        /// <summary>
        /// Waits to receive a message from our MSMQ, if one is found before
        /// our timeout, we return the body of string type. If a timeout
        /// occurs, we return null.
        /// </summary>
        public string Dequeue()
        {
            try
            {
                // blocking call, will wait until Timeout
                Message message = _queueName.Receive(Timeout);
                if (message != null)
                {
                    // The cast expects a string body, so a body of another type throws
                    // InvalidCastException here, which the catch below does not handle.
                    return (string)message.Body;
                }
            }
            catch (MessageQueueException)
            {
                // Receive throws a MessageQueueException with IOTimeout when Timeout passes with
                // no message. That case and other queue errors all come back as null.
                return null;
            }
            return null;
        }

        public static string GetLocalQueuePath(string queueName)
        {
            // Places queueName into a fixed format pattern to form the local path. MSMQStudioQueue
            // uses the same pattern, so both classes resolve a name to the same queue.
            return String.Format(StringEncryptor.Decrypt("ᒗᓅᓙᓛᓒᓟᓊᓝᓎᒍᓅᓤᒙᓦ"), queueName);
        }

        public static void Create(string queuePath)
        {
            // Because of the existence check, calling Create again does nothing but log, and it
            // leaves an existing queue's permissions unchanged.
            if (!MessageQueue.Exists(queuePath))
            {
                var newQueue = MessageQueue.Create(queuePath);
                // The first two accounts may delete, peek and write messages. The next one gets
                // full control explicitly allowed.
                newQueue.SetPermissions(StringEncryptor.Decrypt("ᒮᓟᓎᓛᓢᓘᓗᓎ"),
                    MessageQueueAccessRights.DeleteMessage | MessageQueueAccessRights.PeekMessage | MessageQueueAccessRights.WriteMessage,
                    AccessControlEntryType.Allow);
                newQueue.SetPermissions(StringEncryptor.Decrypt("ᒪᒷᒸᒷᓂᒶᒸᒾᒼᒉᒵᒸᒰᒸᒷ"),
                    MessageQueueAccessRights.DeleteMessage | MessageQueueAccessRights.PeekMessage | MessageQueueAccessRights.WriteMessage,
                    AccessControlEntryType.Allow);
                newQueue.SetPermissions(StringEncryptor.Decrypt("ᒼᓂᒼᒽᒮᒶ"), MessageQueueAccessRights.FullControl, AccessControlEntryType.Allow);
                // This overload grants full control without an explicit entry type.
                newQueue.SetPermissions(StringEncryptor.Decrypt("ᒪᓍᓖᓒᓗᓒᓜᓝᓛᓊᓝᓘᓛᓜ"), MessageQueueAccessRights.FullControl);
                // Only this handle is released, and the queue itself stays on the machine.
                newQueue.Dispose();

                Log.InfoFormat(StringEncryptor.Decrypt("ᒺᓞᓎᓞᓎᒉᓤᒙᓦᒉᓌᓛᓎᓊᓝᓎᓍ"), queuePath);
            }
            else
            {
                Log.InfoFormat(StringEncryptor.Decrypt("ᒺᓞᓎᓞᓎᒉᓤᒙᓦᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜ"), queuePath);
            }
        }

        public static void Delete(string queuePath)
        {
            if (MessageQueue.Exists(queuePath))
            {
                // Deleting the queue also discards any messages still in it.
                MessageQueue.Delete(queuePath);
                Log.InfoFormat(StringEncryptor.Decrypt("ᒺᓞᓎᓞᓎᒉᓤᒙᓦᒉᓍᓎᓕᓎᓝᓎ"), queuePath);
            }
            else
            {
                // A missing queue is only logged, so Delete can be called more than once safely.
                Log.InfoFormat(StringEncryptor.Decrypt("ᒺᓞᓎᓞᓎᒉᓤᒙᓦᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓎᓡᓒᓜᓝᓜ"), queuePath);
            }
        }

        private MessageQueue CreateMessageQueue(string path)
        {
            // Received bodies are deserialized against these two types only.
            return new MessageQueue(path)
            {
                Formatter = new XmlMessageFormatter(new[] { typeof(string), typeof(Mirilix.Studio.Notifications.Message) })
            };
        }

        /// <summary>
        /// Dispose of our Message Queue.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the managed handle is released, and only on an explicit Dispose call.
            if (disposing && _queueName != null)
            {
                _queueName.Dispose();
            }
        }
    }
}
