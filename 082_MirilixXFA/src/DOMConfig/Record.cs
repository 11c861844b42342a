/*
 * Wraps a "record" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("record")]
    internal class Record : ConfigurationElement
    {
        public Record(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Record()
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
