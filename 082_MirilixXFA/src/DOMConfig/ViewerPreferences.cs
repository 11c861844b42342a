using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps "viewerPreferences"; every child is optional and may be null.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class ViewerPreferences : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "viewerPreferences";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerPreferences"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ViewerPreferences(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerPreferences"/> class.
        /// </summary>
        public ViewerPreferences() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the ad e js console.
        /// </summary>
        /// <value>
        /// The ad e js console.
        /// </value>
        public ADBE_JSConsole ADBE_JSConsole { get { return aDBE_JSConsole; } }

        /// <summary>
        /// Gets the ad e js debugger.
        /// </summary>
        /// <value>
        /// The ad e js debugger.
        /// </value>
        public ADBE_JSDebugger ADBE_JSDebugger { get { return aDBE_JSDebugger; } }

        /// <summary>
        /// Gets the duplex option.
        /// </summary>
        /// <value>
        /// The duplex option.
        /// </value>
        public DuplexOption DuplexOption { get { return duplexOption; } }

        /// <summary>
        /// Gets the enforce.
        /// </summary>
        /// <value>
        /// The enforce.
        /// </value>
        public Enforce Enforce { get { return enforce; } }

        /// <summary>
        /// Gets the number of copies.
        /// </summary>
        /// <value>
        /// The number of copies.
        /// </value>
        public NumberOfCopies NumberOfCopies { get { return numberOfCopies; } }

        /// <summary>
        /// Gets the page range.
        /// </summary>
        /// <value>
        /// The page range.
        /// </value>
        public PageRange PageRange { get { return pageRange; } }

        /// <summary>
        /// Gets the pick tray by PDF size.
        /// </summary>
        /// <value>
        /// The pick tray by PDF size.
        /// </value>
        public PickTrayByPDFSize PickTrayByPDFSize { get { return pickTrayByPDFSize; } }

        /// <summary>
        /// Gets the print scaling.
        /// </summary>
        /// <value>
        /// The print scaling.
        /// </value>
        public PrintScaling PrintScaling { get { return printScaling; } }

        #region XFA Child Elements
        /// <summary>
        /// These element names keep the exact casing used in the XML, including the ADBE prefix.
        /// </summary>
        [XFAXMLElement("ADBE_JSConsole")]
        private ADBE_JSConsole aDBE_JSConsole;

        [XFAXMLElement("ADBE_JSDebugger")]
        private ADBE_JSDebugger aDBE_JSDebugger;

        [XFAXMLElement("duplexOption")]
        private DuplexOption duplexOption;

        [XFAXMLElement("enforce")]
        private Enforce enforce;

        [XFAXMLElement("numberOfCopies")]
        private NumberOfCopies numberOfCopies;

        [XFAXMLElement("pageRange")]
        private PageRange pageRange;

        [XFAXMLElement("pickTrayByPDFSize")]
        private PickTrayByPDFSize pickTrayByPDFSize;

        [XFAXMLElement("printScaling")]
        private PrintScaling printScaling;
        #endregion
    }
}
