/*
 * Holds the "message" children of a "messaging" configuration element and exposes their collection
 * through Messages.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMRoots;

    [DOMXFAName("messaging")]
    internal class Messaging : ConfigurationElement
    {
        /// <summary>
        /// Initialized here so the collection exists before any message child is added.
        /// </summary>
        [XFAXMLChild("message")]
        private Children<Message> messages = new Children<Message>();

        public Messaging(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Messaging()
            : this(null)
        {
        }

        public Children<Message> Messages
        {
            get
            {
                return this.messages;
            }
        }
    }
}
