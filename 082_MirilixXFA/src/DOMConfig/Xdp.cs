using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "xdp" config element.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Xdp : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "xdp";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Xdp"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Xdp(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Xdp"/> class.
        /// </summary>
        public Xdp() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the packets.
        /// </summary>
        /// <value>
        /// The packets.
        /// </value>
        public Packets Packets { get { return packets; } }

        #region XFA Child Elements
        /// <summary>
        /// Stays null when no packets element is present.
        /// </summary>
        [XFAXMLElement("packets")]
        private Packets packets;
        #endregion
    }
}
