/*
 * Wraps a "range" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    
    [DOMXFAName("range")]
    internal class Range : ConfigurationElement
    {
        public Range(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Range()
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
