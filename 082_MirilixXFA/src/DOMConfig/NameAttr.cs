/*
 * Wraps a "nameAttr" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("nameAttr")]
    internal class NameAttr : ConfigurationElement
    {
        public NameAttr(ConfigurationElement parent)
            : base(parent)
        {
        }

        public NameAttr()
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
