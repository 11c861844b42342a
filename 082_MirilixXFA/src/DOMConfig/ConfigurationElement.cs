/*
 * Defines the base type for configuration DOM elements and the pdf element built on it. Attributes
 * on each field name the XML attribute, child element or text content it corresponds to, and the
 * read-only properties return those fields; nothing in these classes assigns them. Each
 * configuration element reports the configuration root as its RootSOMExpression, which DOMElement
 * falls back on when resolving a qualified relative SOM path from an element with no SOM address
 * anywhere up its parent chain.
 */
using System;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;
using Mirilix.XFA.SOM;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Shared by every configuration element type: the desc and lock properties and the text
    /// content apply to all of them.
    /// </summary>
    internal class ConfigurationElement : DOMElement
    {
        [XFAXMLProperty("desc")]
        private CData desc;
        [XFAXMLProperty("lock")]
        private Lock _lock;
        /// <summary>
        /// Protected so that derived classes, such as the enum content wrappers, can read and
        /// convert the element's text.
        /// </summary>
        [XFAXMLPCData]
        protected CData content;

        public CData Desc { get { return this.desc; } }
        public Lock Lock { get { return this._lock; } }
        
        /// <summary>
        /// A null parent makes this element its own RootParent, because DOMElement walks Parent
        /// until it reaches null.
        /// </summary>
        public ConfigurationElement(ConfigurationElement parent)
            :base(parent)
        {
        }

        /// <summary>
        /// GetFirstAvailableSOMExpressionRecur returns this when neither the element nor any
        /// ancestor has a SOMAddress.
        /// </summary>
        public override SOMExpression RootSOMExpression
        {
            get { return SOMExpression.ConfigurationRootNodeName; }
        }
    }

    /// <summary>
    /// XFAName reads this attribute by reflection and caches "pdf"; a type with more than one such
    /// attribute makes XFAName throw InvalidOperationException.
    /// </summary>
    [DOMXFAName("pdf")]
    internal class Pdf : ConfigurationElement
    {
        /// <summary>
        /// Each child field's attribute gives the XFA element name it is bound to; for example, the
        /// compression field corresponds to a compression child element.
        /// </summary>
        [XFAXMLElement("adobeExtensionLevel")]
        private AdobeExtensionLevel adobeExtensionLevel;
        [XFAXMLElement("batchOutput")]
        private BatchOutput batchOutput;
        [XFAXMLElement("compression")]
        private Compression compression;
        [XFAXMLElement("creator")]
        private Creator creator;
        [XFAXMLElement("encryption")]
        private Encryption encryption;
        [XFAXMLElement("fontInfo")]
        private FontInfo fontInfo;
        [XFAXMLElement("interactive")]
        private Interactive interactive;
        [XFAXMLElement("linearized")]
        private Linearized linearized;
        [XFAXMLElement("openAction")]
        private OpenAction openAction;
        [XFAXMLElement("pdfa")]
        private Pdfa pdfa;
        [XFAXMLElement("producer")]
        private Producer producer;
        [XFAXMLElement("renderPolicy")]
        private RenderPolicy renderPolicy;
        [XFAXMLElement("scriptModel")]
        private ScriptModel scriptModel;
        [XFAXMLElement("silentPrint")]
        private SilentPrint silentPrint;
        [XFAXMLElement("submitFormat")]
        private SubmitFormat submitFormat;
        [XFAXMLElement("tagged")]
        private Tagged tagged;
        [XFAXMLElement("version")]
        private Version version;
        [XFAXMLElement("viewerPreferences")]
        private ViewerPreferences viewerPreferences;
        [XFAXMLElement("xdc")]
        private Xdc xdc;

        public Pdf(ConfigurationElement parent) : base(parent) { }
        /// <summary>
        /// Builds a detached pdf element that is its own root.
        /// </summary>
        public Pdf() : this(null) { }

        public AdobeExtensionLevel AdobeExtensionLevel { get { return this.adobeExtensionLevel; } }
        public BatchOutput BatchOutput { get { return this.batchOutput; } }
        public Compression Compression { get { return this.compression; } }
        public Creator Creator { get { return this.creator; } }
        public Encryption Encryption { get { return this.encryption; } }
        public FontInfo FontInfo { get { return this.fontInfo; } }
        public Interactive Interactive { get { return this.interactive; } }
        public Linearized Linearized { get { return this.linearized; } }
        public OpenAction OpenAction { get { return this.openAction; } }
        public Pdfa Pdfa { get { return this.pdfa; } }
        public Producer Producer { get { return this.producer; } }
        public RenderPolicy RenderPolicy { get { return this.renderPolicy; } }
        public ScriptModel ScriptModel { get { return this.scriptModel; } }
        public SilentPrint SilentPrint { get { return this.silentPrint; } }
        public SubmitFormat SubmitFormat { get { return this.submitFormat; } }
        public Tagged Tagged { get { return this.tagged; } }
        public Version Version { get { return this.version; } }
        public ViewerPreferences ViewerPreferences { get { return this.viewerPreferences; } }
        public Xdc Xdc { get { return this.xdc; } }
    }
}
