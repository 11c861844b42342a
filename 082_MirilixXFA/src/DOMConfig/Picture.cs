/*
 * Wraps a "picture" configuration element whose Content property returns the element's stored
 * content converted to a string.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("picture")]
    internal class Picture : ConfigurationElement
    {
        public Picture(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Picture()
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
