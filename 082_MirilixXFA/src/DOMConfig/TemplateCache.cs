using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "templateCache" element.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class TemplateCache : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "templateCache";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateCache"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public TemplateCache(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateCache"/> class.
        /// </summary>
        public TemplateCache() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the maximum entries.
        /// </summary>
        /// <value>
        /// The maximum entries.
        /// </value>
        public CData MaxEntries { get { return maxEntries; } }

        #region XFA Child Properties
        /// <summary>
        /// Starts as an empty CData so this property is never null when the attribute is absent.
        /// </summary>
        [XFAXMLProperty("maxEntries")]
        private CData maxEntries = (CData)string.Empty;
        #endregion
    }
}
