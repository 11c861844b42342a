/*
 * Defines string constants for configuration element names, each the exact, case-sensitive XML
 * local name. It covers far more names than AdobeConfigKeys. These include every child key in the
 * lookup tables of Cache, Common, Compression, Data, Debug and Driver, and most classNames of the
 * ConfigurationElement subclasses.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    class LCConfigKeys
    {
        /// <summary>
        /// The value keeps its uppercase ADBE_ prefix, so a name comparison must use this exact
        /// casing.
        /// </summary>
        public const string KEY_ADBE_JSCONSOLE = "ADBE_JSConsole";
        public const string KEY_ADBE_JSDEBUGGER = "ADBE_JSDebugger";
        public const string KEY_ACCESSIBLECONTENT = "accessibleContent";
        public const string KEY_ADDSILENTPRINT = "addSilentPrint";
        public const string KEY_ADDVIEWERPREFERENCES = "addViewerPreferences";
        public const string KEY_ADJUSTDATA = "adjustData";
        public const string KEY_ADOBEEXTENSIONLEVEL = "adobeExtensionLevel";
        public const string KEY_ALWAYSEMBED = "alwaysEmbed";
        /// <summary>
        /// Same text as Amd.className; Amd exposes the raw text through DOMConfigContentText.
        /// </summary>
        public const string KEY_AMD = "amd";       
        public const string KEY_ATTRIBUTES = "attributes";
        public const string KEY_BASE = "base";
        public const string KEY_BATCHOUTPUT = "batchOutput";
        /// <summary>
        /// Same text as BehaviorOverride.className, a raw-text element.
        /// </summary>
        public const string KEY_BEHAVIOROVERRIDE = "behaviorOverride";
        /// <summary>
        /// Cache looks up its single child property using the text of KEY_TEMPLATECACHE.
        /// </summary>
        public const string KEY_CACHE = "cache";
        /// <summary>
        /// Change parses this element's text into BinaryValue.
        /// </summary>
        public const string KEY_CHANGE = "change";
        public const string KEY_COMMON = "common";
        /// <summary>
        /// Compress reads a scope attribute, and a missing or unparsable scope leaves Scope at its
        /// default value.
        /// </summary>
        public const string KEY_COMPRESS= "compress";
        public const string KEY_COMPRESSLOGICALSTRUCTURE = "compressLogicalStructure";
        /// <summary>
        /// CompressObjectStream, like ContentCopy and DocumentAssembly, parses its text into
        /// BinaryValue.
        /// </summary>
        public const string KEY_COMPRESSOBJECTSTREAM = "compressObjectStream";
        /// <summary>
        /// Compression keys its children by compressLogicalStructure, compressObjectStream, level
        /// and type, all listed here.
        /// </summary>
        public const string KEY_COMPRESSION = "compression";
        /// <summary>
        /// Conformance parses its text into ConformanceContent through DOMConfigContentEnum.
        /// </summary>
        public const string KEY_CONFORMANCE = "conformance";
        public const string KEY_CONTENTCOPY = "contentCopy";
        /// <summary>
        /// Copies.Content falls back to 1 for empty, non-numeric, zero or negative text; for
        /// example, "0" gives 1 and "3" gives 3.
        /// </summary>
        public const string KEY_COPIES = "copies";
        public const string KEY_CREATOR = "creator";
        /// <summary>
        /// CurrentPage.Content gives 0 for empty, non-numeric or negative text; for example, "-2"
        /// gives 0 and "4" gives 4.
        /// </summary>
        public const string KEY_CURRENTPAGE = "currentPage";
        /// <summary>
        /// Data's two lookup tables use twelve keys in all, and every one of them appears in this
        /// class.
        /// </summary>
        public const string KEY_DATA = "data";
        public const string KEY_DEBUG = "debug";
        /// <summary>
        /// DefaultTypeface maps a writingScript of "*" to Star and otherwise parses the attribute
        /// by enum name.
        /// </summary>
        public const string KEY_DEFAULTTYPEFACE = "defaultTypeface";
        /// <summary>
        /// Destination parses its text into DestinationValue.
        /// </summary>
        public const string KEY_DESTINATION = "destination";
        public const string KEY_DOCUMENTASSEMBLY = "documentAssembly";
        /// <summary>
        /// Driver's two child keys are fontInfo and xdc, both listed here.
        /// </summary>
        public const string KEY_DRIVER = "driver";
        /// <summary>
        /// DuplexOption parses its text into DuplexOptionContent.
        /// </summary>
        public const string KEY_DUPLEXOPTION = "duplexOption";
        public const string KEY_EMBED = "embed";
        public const string KEY_ENCRYPT = "encrypt";
        public const string KEY_ENCRYPTION = "encryption";
        public const string KEY_ENCRYPTIONLEVEL = "encryptionLevel";
        public const string KEY_ENFORCE = "enforce";
        public const string KEY_EQUATE = "equate";
        public const string KEY_EQUATERANGE = "equateRange";
        public const string KEY_EXCLUDE = "exclude";
        public const string KEY_EXCLUDENS = "excludeNS";
        public const string KEY_FLIPLABEL = "flipLabel";
        public const string KEY_FONTINFO = "fontInfo";
        public const string KEY_FORMFIELDFILLING = "formFieldFilling";
        public const string KEY_GROUPPARENT = "groupParent";
        public const string KEY_IFEMPTY = "ifEmpty";
        public const string KEY_INCLUDEXDPCONTENT = "includeXDPContent";
        public const string KEY_INCREMENTALLOAD = "incrementalLoad";
        public const string KEY_INCREMENTALMERGE = "incrementalMerge";
        public const string KEY_INTERACTIVE = "interactive";
        public const string KEY_JOG = "jog";
        public const string KEY_LABELPRINTER = "labelPrinter";
        public const string KEY_LAYOUT = "layout";
        /// <summary>
        /// Compression uses this as a child element key, and Area separately reads an attribute of
        /// the same name.
        /// </summary>
        public const string KEY_LEVEL = "level";
        public const string KEY_LINEARIZED = "linearized";
        public const string KEY_LOCALE = "locale";
        /// <summary>
        /// This Common child key has no counterpart in AdobeConfigKeys.
        /// </summary>
        public const string KEY_LOCALESET = "localeSet";
        /// <summary>
        /// Common lists log among its repeating children, read as a list through Logs rather than
        /// as a single node.
        /// </summary>
        public const string KEY_LOG = "log";
        public const string KEY_MAP = "map";
        public const string KEY_MEDIUMINFO = "mediumInfo";
        public const string KEY_MESSAGE = "message";
        public const string KEY_MESSAGING = "messaging";
        public const string KEY_MODE = "mode";
        public const string KEY_MODIFYANNOTS = "modifyAnnots";
        public const string KEY_MSGID = "msgId";
        public const string KEY_NAMEATTR = "nameAttr";
        public const string KEY_NEVEREMBED = "neverEmbed";
        public const string KEY_NUMBEROFCOPIES = "numberOfCopies";
        public const string KEY_OPENACTION = "openAction";
        public const string KEY_OUTPUT = "output";
        public const string KEY_OUTPUTBIN = "outputBin";
        public const string KEY_OUTPUTXSL = "outputXSL";
        public const string KEY_OVERPRINT = "overprint";
        public const string KEY_PACKETS = "packets";
        public const string KEY_PAGEOFFSET = "pageOffset";
        public const string KEY_PAGERANGE = "pageRange";
        public const string KEY_PAGINATION = "pagination";
        public const string KEY_PAGINATIONOVERRIDE = "paginationOverride";
        public const string KEY_PART = "part";
        public const string KEY_PCL = "pcl";
        public const string KEY_PDF = "pdf";
        public const string KEY_PDFA = "pdfa";
        public const string KEY_PERMISSIONS = "permissions";
        public const string KEY_PICKTRAYBYPDFSIZE = "pickTrayByPDFSize";
        public const string KEY_PICTURE = "picture";
        public const string KEY_PLAINTEXTMETADATA = "plaintextMetadata";
        public const string KEY_PRESENCE = "presence";
        public const string KEY_PRESENT = "present";
        public const string KEY_PRINT = "print";
        public const string KEY_PRINTHIGHQUALITY = "printHighQuality";
        public const string KEY_PRINTSCALING = "printScaling";
        public const string KEY_PRINTERNAME = "printerName";
        public const string KEY_PRODUCER = "producer";
        public const string KEY_PS = "ps";
        public const string KEY_RANGE = "range";
        public const string KEY_RECORD = "record";
        public const string KEY_RELEVANT = "relevant";
        public const string KEY_RENAME = "rename";
        public const string KEY_RENDERPOLICY = "renderPolicy";
        public const string KEY_RUNSCRIPTS = "runScripts";
        public const string KEY_SCRIPT = "script";
        public const string KEY_SCRIPTMODEL = "scriptModel";
        public const string KEY_SEVERITY = "severity";
        public const string KEY_SILENTPRINT = "silentPrint";
        public const string KEY_STAPLE = "staple";
        public const string KEY_STARTNODE = "startNode";
        public const string KEY_STARTPAGE = "startPage";
        public const string KEY_SUBMITFORMAT = "submitFormat";
        public const string KEY_SUBMITURL = "submitUrl";
        public const string KEY_SUBSETBELOW = "subsetBelow";
        /// <summary>
        /// A Common child key, like KEY_TEMPLATE, KEY_VALIDATIONMESSAGING and KEY_VERSIONCONTROL.
        /// </summary>
        public const string KEY_SUPPRESSBANNER = "suppressBanner";
        public const string KEY_TAGGED = "tagged";
        public const string KEY_TEMPLATE = "template";
        /// <summary>
        /// The only key in Cache's child property table.
        /// </summary>
        public const string KEY_TEMPLATECACHE = "templateCache";
        public const string KEY_THRESHOLD = "threshold";
        public const string KEY_TO = "to";
        public const string KEY_TRANSFORM = "transform";
        /// <summary>
        /// Compression maps this key to the Type class in the DOMConfig namespace, not to
        /// System.Type.
        /// </summary>
        public const string KEY_TYPE = "type";
        /// <summary>
        /// Both Data and Debug use this as a child property key.
        /// </summary>
        public const string KEY_URI = "uri";
        public const string KEY_VALIDATE = "validate";
        public const string KEY_VALIDATIONMESSAGING = "validationMessaging";
        public const string KEY_VERSION = "version";
        public const string KEY_VERSIONCONTROL = "versionControl";
        public const string KEY_VIEWERPREFERENCES = "viewerPreferences";
        public const string KEY_WEBCLIENT = "webClient";
        /// <summary>
        /// All lower case here, while AdobeConfigKeys.KEY_WHITESPACE is "whiteSpace"; XML names are
        /// case-sensitive, so the two name different elements.
        /// </summary>
        public const string KEY_WHITESPACE = "whitespace";
        public const string KEY_WINDOW = "window";
        public const string KEY_XDC = "xdc";
        public const string KEY_XDP = "xdp";
        public const string KEY_XSL = "xsl";
        /// <summary>
        /// The only constant here without the KEY_ prefix, so it is referenced as LCConfigKeys.ZPL.
        /// </summary>
        public const string ZPL = "zpl";
    }
}
