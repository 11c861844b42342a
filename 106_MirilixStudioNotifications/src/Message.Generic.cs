/*
 * Wraps a typed body in a Message stamped with the current UTC time, and casts the stored body
 * back to T on read.
 */
using System;

namespace Mirilix.Studio.Notifications
{
    public class Message<T> : Message,IMessage<T>
    {
        public Message()
        {
            Created = DateTime.UtcNow;
        }

        public Message(T body) : this()
        {
            Body = body;
        }

        public T GetBody()
        {
            return (T)Body;
        }
    }
}
