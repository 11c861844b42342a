/*
 * Wraps a "relevant" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("relevant")]
    internal class Relevant : ConfigurationElement
    {
        public Relevant(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Relevant()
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
