using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element for specifying which font typefaces to always embed.
    /// </summary>
    class AlwaysEmbed : ConfigurationElement
    {
        /// <summary>
        /// Must match the XML element name exactly, since element lookup is case-sensitive.
        /// </summary>
        public override string className
        {
            get { return "alwaysEmbed"; }
        }

        public AlwaysEmbed(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Provides a comma-delimited string of what typefaces to always embed.
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
        }

    }
}
