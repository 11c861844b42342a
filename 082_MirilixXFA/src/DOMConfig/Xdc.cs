using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "xdc" element, which is shared by the ps, zpl and webClient elements.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Xdc : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "xdc";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Xdc"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Xdc(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Xdc"/> class.
        /// </summary>
        public Xdc() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the XSL.
        /// </summary>
        /// <value>
        /// The XSL.
        /// </value>
        public Xsl Xsl { get { return xsl; } }

        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>
        /// The URI.
        /// </value>
        public Uri Uri { get { return uri; } }

        #region XFA Child Elements
        /// <summary>
        /// Either field may be null when its element is absent.
        /// </summary>
        [XFAXMLElement("xsl")]
        public Xsl xsl;

        [XFAXMLElement("uri")]
        public Uri uri;
        #endregion
    }
}
