/*
 * Wraps a "msgId" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("msgId")]
    internal class MsgId : ConfigurationElement
    {
        public MsgId(ConfigurationElement parent)
            : base(parent)
        {
        }

        public MsgId()
            : this(null)
        {
        }

        public string Content
        {
            get
            {
                return (string)this.content;
            }
        }
    }
}
