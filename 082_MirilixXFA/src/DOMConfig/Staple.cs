using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "staple" config element, which carries a mode attribute.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Staple : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "staple";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Staple"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Staple(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Staple"/> class.
        /// </summary>
        public Staple() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public StapleMode Mode { get { return mode; } }

        #region XFA Child Properties
        /// <summary>
        /// Read from the "mode" attribute rather than from a child element.
        /// </summary>
        [XFAXMLProperty("mode")]
        private StapleMode mode;
        #endregion
    }
}
