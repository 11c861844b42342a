using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "zpl" element; it may occur many times under "present".
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Zpl : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "zpl";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Zpl"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Zpl(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Zpl"/> class.
        /// </summary>
        public Zpl() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the batch output.
        /// </summary>
        /// <value>
        /// The batch output.
        /// </value>
        public BatchOutput BatchOutput { get { return batchOutput; } }

        /// <summary>
        /// Gets the flip label.
        /// </summary>
        /// <value>
        /// The flip label.
        /// </value>
        public FlipLabel FlipLabel { get { return flipLabel; } }

        /// <summary>
        /// Gets the XDC.
        /// </summary>
        /// <value>
        /// The XDC.
        /// </value>
        public Xdc Xdc { get { return xdc; } }

        #region XFA Child Elements
        [XFAXMLElement("batchOutput")]
        private BatchOutput batchOutput;

        [XFAXMLElement("flipLabel")]
        private FlipLabel flipLabel;

        [XFAXMLElement("xdc")]
        private Xdc xdc;
        #endregion
    }
}
