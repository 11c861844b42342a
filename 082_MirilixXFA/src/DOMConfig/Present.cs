using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Registers this class under the XFA element name "present" so the factory can map that config
    /// element to it.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Present : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "present";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Present"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Present(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Present"/> class.
        /// </summary>
        public Present() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the behavior override.
        /// </summary>
        /// <value>
        /// The behavior override.
        /// </value>
        public BehaviorOverride BehaviorOverride { get { return behaviorOverride; } }

        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <value>
        /// The cache.
        /// </value>
        public Cache Cache { get { return cache; } }

        /// <summary>
        /// Gets the common.
        /// </summary>
        /// <value>
        /// The common.
        /// </value>
        public Common Common { get { return common; } }

        /// <summary>
        /// Gets the copies.
        /// </summary>
        /// <value>
        /// The copies.
        /// </value>
        public Copies Copies { get { return copies; } }

        /// <summary>
        /// Gets the destination.
        /// </summary>
        /// <value>
        /// The destination.
        /// </value>
        public Destination Destination { get { return destination; } }

        /// <summary>
        /// Gets the incremental merge.
        /// </summary>
        /// <value>
        /// The incremental merge.
        /// </value>
        public IncrementalMerge IncrementalMerge { get { return incrementalMerge; } }

        /// <summary>
        /// Gets the layout.
        /// </summary>
        /// <value>
        /// The layout.
        /// </value>
        public Layout Layout { get { return layout; } }

        /// <summary>
        /// Gets the output.
        /// </summary>
        /// <value>
        /// The output.
        /// </value>
        public Output Output { get { return output; } }

        /// <summary>
        /// Gets the overprint.
        /// </summary>
        /// <value>
        /// The overprint.
        /// </value>
        public Overprint Overprint { get { return overprint; } }

        /// <summary>
        /// Gets the pagination.
        /// </summary>
        /// <value>
        /// The pagination.
        /// </value>
        public Pagination Pagination { get { return pagination; } }

        /// <summary>
        /// Gets the pagination override.
        /// </summary>
        /// <value>
        /// The pagination override.
        /// </value>
        public PaginationOverride PaginationOverride { get { return paginationOverride; } }

        /// <summary>
        /// Gets the script.
        /// </summary>
        /// <value>
        /// The script.
        /// </value>
        public Script Script { get { return script; } }

        /// <summary>
        /// Gets the validate.
        /// </summary>
        /// <value>
        /// The validate.
        /// </value>
        public Validate Validate { get { return validate; } }

        /// <summary>
        /// Gets the XDP.
        /// </summary>
        /// <value>
        /// The XDP.
        /// </value>
        public Xdp Xdp { get { return xdp; } }

        /// <summary>
        /// Gets the drivers.
        /// </summary>
        /// <value>
        /// The drivers.
        /// </value>
        public Children<Driver> Drivers { get { return drivers; } }

        /// <summary>
        /// Gets the label printers.
        /// </summary>
        /// <value>
        /// The label printers.
        /// </value>
        public Children<LabelPrinter> LabelPrinters { get { return labelPrinters; } }

        /// <summary>
        /// Gets the PCLS.
        /// </summary>
        /// <value>
        /// The PCLS.
        /// </value>
        public Children<Pcl> Pcls { get { return pcls; } }

        /// <summary>
        /// Gets the PDFS.
        /// </summary>
        /// <value>
        /// The PDFS.
        /// </value>
        public Children<Pdf> Pdfs { get { return pdfs; } }

        /// <summary>
        /// Gets the PSS.
        /// </summary>
        /// <value>
        /// The PSS.
        /// </value>
        public Children<Ps> Pss { get { return pss; } }

        /// <summary>
        /// Gets the submit urls.
        /// </summary>
        /// <value>
        /// The submit urls.
        /// </value>
        public Children<SubmitUrl> SubmitUrls { get { return submitUrls; } }

        /// <summary>
        /// Gets the web clients.
        /// </summary>
        /// <value>
        /// The web clients.
        /// </value>
        public Children<WebClient> WebClients { get { return webClients; } }

        /// <summary>
        /// Gets the ZPLS.
        /// </summary>
        /// <value>
        /// The ZPLS.
        /// </value>
        public Children<Zpl> Zpls { get { return zpls; } }

        #region XFA Child Elements
        /// <summary>
        /// Single-occurrence child elements stay null when the XML lacks them; callers must check
        /// each before use.
        /// </summary>
        [XFAXMLElement("behaviorOverride")]
        private BehaviorOverride behaviorOverride;

        [XFAXMLElement("cache")]
        private Cache cache;

        [XFAXMLElement("common")]
        private Common common;

        [XFAXMLElement("copies")]
        private Copies copies;

        [XFAXMLElement("destination")]
        private Destination destination;

        [XFAXMLElement("incrementalMerge")]
        private IncrementalMerge incrementalMerge;

        [XFAXMLElement("layout")]
        private Layout layout;

        [XFAXMLElement("output")]
        private Output output;

        [XFAXMLElement("overprint")]
        private Overprint overprint;

        [XFAXMLElement("pagination")]
        private Pagination pagination;

        [XFAXMLElement("paginationOverride")]
        private PaginationOverride paginationOverride;

        [XFAXMLElement("script")]
        private Script script;

        [XFAXMLElement("validate")]
        private Validate validate;

        [XFAXMLElement("xdp")]
        private Xdp xdp;

        /// <summary>
        /// Repeatable children are created empty up front, so these collections are never null even
        /// when no such element appears.
        /// </summary>
        [XFAXMLChild("driver")]
        private Children<Driver> drivers = new Children<Driver>();

        [XFAXMLChild("labelPrinter")]
        private Children<LabelPrinter> labelPrinters = new Children<LabelPrinter>();

        [XFAXMLChild("pcl")]
        private Children<Pcl> pcls = new Children<Pcl>();

        [XFAXMLChild("pdf")]
        private Children<Pdf> pdfs = new Children<Pdf>();

        [XFAXMLChild("ps")]
        private Children<Ps> pss = new Children<Ps>();

        [XFAXMLChild("submitUrl")]
        private Children<SubmitUrl> submitUrls = new Children<SubmitUrl>();

        [XFAXMLChild("webClient")]
        private Children<WebClient> webClients = new Children<WebClient>();

        [XFAXMLChild("zpl")]
        private Children<Zpl> zpls = new Children<Zpl>();
        #endregion
    }
}
