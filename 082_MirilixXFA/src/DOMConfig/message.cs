using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// This class provides the application XFA Message Details
    /// </summary>
    [DOMXFAName("message")]
    class Message : ConfigurationElement
    {
        /// <summary>
        /// Message settings pairing an id with a severity. Each stays null when its element is
        /// absent.
        /// </summary>
        [XFAXMLElement("msgId")]
        private MsgId msgId;
        [XFAXMLElement("severity")]
        private Severity severity;
        public Message(ConfigurationElement parent) : base(parent) { }
        public Message() : this(null) { }

        /// <summary>
        /// Return the MsgId object
        /// </summary>
        public MsgId MsgId
        {
            get
            {
                return msgId; 
            }
        }
        /// <summary>
        /// Return the Severity object
        /// </summary>
        public Severity Severity
        {
            get
            {
                return severity; 
            }
        }
    }
}
