using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "ps" config element; every child is optional and stays null when absent.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Ps : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "ps";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Ps"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Ps(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Ps"/> class.
        /// </summary>
        public Ps() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the batch output.
        /// </summary>
        /// <value>
        /// The batch output.
        /// </value>
        public BatchOutput BatchOutput { get { return batchOutput; } }

        /// <summary>
        /// Gets the compress.
        /// </summary>
        /// <value>
        /// The compress.
        /// </value>
        public Compress Compress { get { return compress; } }

        /// <summary>
        /// Gets the font information.
        /// </summary>
        /// <value>
        /// The font information.
        /// </value>
        public FontInfo FontInfo { get { return fontInfo; } }

        /// <summary>
        /// Gets the jog.
        /// </summary>
        /// <value>
        /// The jog.
        /// </value>
        public Jog Jog { get { return jog; } }

        /// <summary>
        /// Gets the medium information.
        /// </summary>
        /// <value>
        /// The medium information.
        /// </value>
        public MediumInfo MediumInfo { get { return mediumInfo; } }

        /// <summary>
        /// Gets the output bin.
        /// </summary>
        /// <value>
        /// The output bin.
        /// </value>
        public OutputBin OutputBin { get { return outputBin; } }

        /// <summary>
        /// Gets the staple.
        /// </summary>
        /// <value>
        /// The staple.
        /// </value>
        public Staple Staple { get { return staple; } }

        /// <summary>
        /// Gets the XDC.
        /// </summary>
        /// <value>
        /// The XDC.
        /// </value>
        public Xdc Xdc { get { return xdc; } }

        #region XFA Child Elements
        /// <summary>
        /// Each of these fields is filled only if the matching element occurs under "ps"; otherwise
        /// it is null.
        /// </summary>
        [XFAXMLElement("batchOutput")]
        private BatchOutput batchOutput;

        [XFAXMLElement("compress")]
        private Compress compress;

        [XFAXMLElement("fontInfo")]
        private FontInfo fontInfo;

        [XFAXMLElement("jog")]
        private Jog jog;

        [XFAXMLElement("mediumInfo")]
        private MediumInfo mediumInfo;

        [XFAXMLElement("outputBin")]
        private OutputBin outputBin;

        [XFAXMLElement("staple")]
        private Staple staple;

        [XFAXMLElement("xdc")]
        private Xdc xdc;
        #endregion
    }
}
