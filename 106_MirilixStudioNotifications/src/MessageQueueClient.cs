/*
 * Publishes values to a queue as JSON strings and reads them back as IMessage objects. Publish
 * wraps the value in a Message<T> and serializes it with full type names embedded. It then
 * enqueues the string either inline or on a thread-pool task, depending on the process-wide
 * SyncMode flag. Get dequeues one string and rebuilds the concrete message type from those
 * embedded names, so the reading side must be able to load the same assemblies.
 */
using Mirilix.Studio.Notifications;
using log4net;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Mirilix.Studio.Notifications
{
    public class MessageQueueClient : IMessageQueueClient
    {
        private readonly IQueue _quene;

        /// <summary>
        /// Static, so changing it affects every client instance in the process.
        /// </summary>
        private static bool _syncMode;

        public static bool SyncMode
        {
            get { return _syncMode; }
            set { _syncMode = value; }
        }

        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// TypeNameHandling.All writes a $type entry for each object, which is what lets Get
        /// deserialize straight to the IMessage interface.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full
        };

        public MessageQueueClient(IQueue queue)
        {
            _quene = queue;
        }

        #region PublicMethod

        public Task Publish<T>(T messageBody)
        {
            if (SyncMode)
            {
                Publish_<T>(messageBody);
                // Returns an already completed task, so in this mode an exception from Publish_
                // reaches the caller directly rather than through the task.
                return Task.FromResult(default(T));
            }
            return Task.Run(() => Publish_<T>(messageBody));
        }

        #endregion

        #region PrivateMethod

        void Publish_<T>(T messageBody)
        {
            try
            {
                var Message = new Message<T>(messageBody);
                var json = JsonConvert.SerializeObject(Message, _jsonSerializerSettings);

                _quene.Enqueue(json);
            }
            catch (Exception ex)
            {
                _log.Error("MessageQueueClient Publish get error ", ex);
                // Rethrows after logging, so the failure reaches the caller or faults the task.
                throw;
            }
        }

        public IMessage Get()
        {
            var streamContent = _quene.Dequeue();
            // A null from the queue is returned as null without deserializing.
            if (streamContent != null)
            {                
                var message = JsonConvert.DeserializeObject<IMessage>(streamContent, _jsonSerializerSettings);

                return message;
            }
            return null;
        }

        #endregion
    }
}
