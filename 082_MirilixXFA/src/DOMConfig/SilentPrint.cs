using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "silentPrint" config element; both children are optional and may be null.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class SilentPrint : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "silentPrint";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SilentPrint"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public SilentPrint(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SilentPrint"/> class.
        /// </summary>
        public SilentPrint() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the add silent print.
        /// </summary>
        /// <value>
        /// The add silent print.
        /// </value>
        public AddSilentPrint AddSilentPrint { get { return addSilentPrint; } }

        /// <summary>
        /// Gets the name of the printer.
        /// </summary>
        /// <value>
        /// The name of the printer.
        /// </value>
        public PrinterName PrinterName { get { return printerName; } }

        #region XFA Child Elements
        /// <summary>
        /// Filled only when the element is present in the XML.
        /// </summary>
        [XFAXMLElement("addSilentPrint")]
        private AddSilentPrint addSilentPrint;

        [XFAXMLElement("printerName")]
        private PrinterName printerName;
        #endregion
    }
}
