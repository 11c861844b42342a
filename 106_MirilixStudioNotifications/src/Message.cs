/*
 * Holds an untyped message body and a creation time as plain read-write properties with no
 * validation. The generic subclass sets Created to UTC now when it is constructed.
 */
using System;

namespace Mirilix.Studio.Notifications
{
    public class Message:IMessage
    {
        object body;

        DateTime created;

        public object Body
        {
            get
            {
                return body;
            }
            set
            {
                this.body = value;
            }
        }

        public DateTime Created
        {
            get
            {
                return created;
            }

            set
            {
                this.created = value;
            }
        }
    }
}
