/*
 * Wraps a "rename" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    
    [DOMXFAName("rename")]
    internal class Rename : ConfigurationElement
    {
        public Rename(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Rename()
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
