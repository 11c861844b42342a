using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "webClient" element; it may occur many times under "present".
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class WebClient : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "webClient";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="WebClient"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public WebClient(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebClient"/> class.
        /// </summary>
        public WebClient() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the font information.
        /// </summary>
        /// <value>
        /// The font information.
        /// </value>
        public FontInfo FontInfo { get { return fontInfo; } }

        /// <summary>
        /// Gets the XDC.
        /// </summary>
        /// <value>
        /// The XDC.
        /// </value>
        public Xdc Xdc { get { return xdc; } }

        #region XFA Child Elements
        [XFAXMLElement("fontInfo")]
        private FontInfo fontInfo;

        [XFAXMLElement("xdc")]
        private Xdc xdc;
        #endregion
    }
}
