/*
 * Holds string constants for configuration element names, each value being the exact,
 * case-sensitive XML local name. Many values, such as "common", "data" and "debug", equal the
 * className of the matching ConfigurationElement subclass. LCConfigKeys repeats most of these
 * names and adds many more.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    class AdobeConfigKeys
    {
        /// <summary>
        /// Together with KEY_ACROBAT7, this is one of the few names here with no counterpart in
        /// LCConfigKeys.
        /// </summary>
        public const string KEY_ACROBAT = "acrobat";
        public const string KEY_ACROBAT7 = "acrobat7";
        /// <summary>
        /// Same text as Agent.className, and LCConfigKeys has no agent key.
        /// </summary>
        public const string KEY_AGENT = "agent";
        public const string KEY_ADJUSTDATA = "adjustData";
        public const string KEY_ALWAYSEMBED = "alwaysEmbed";
        /// <summary>
        /// Same text as Area.className; Area reads an integer level attribute and leaves Level at 0
        /// when it is absent or not numeric.
        /// </summary>
        public const string KEY_AREA = "area";
        public const string KEY_ATTRIBUTES = "attributes";
        /// <summary>
        /// Same text as AutoSave.className, whose TypedContent maps unparsable text to
        /// AutoSaveContent.unknown.
        /// </summary>
        public const string KEY_AUTOSAVE = "autoSave";
        public const string KEY_BASE = "base";
        public const string KEY_BATCHOUTPUT = "batchOutput";
        /// <summary>
        /// Every child key in Common's lookup tables also appears here except localeSet, which only
        /// LCConfigKeys lists.
        /// </summary>
        public const string KEY_COMMON = "common";
        public const string KEY_CONFIG = "config";
        public const string KEY_DATA = "data";
        /// <summary>
        /// Debug's only child property key is "uri", listed here as KEY_URI.
        /// </summary>
        public const string KEY_DEBUG = "debug";
        public const string KEY_DEFAULTTYPEFACE = "defaultTypeface";
        /// <summary>
        /// Same text as DynamicRender.className, which has no counterpart in LCConfigKeys.
        /// </summary>
        public const string KEY_DYNAMICRENDER = "dynamicRender";
        public const string KEY_EMBED = "embed";
        public const string KEY_EQUATE = "equate";
        public const string KEY_EQUATERANGE = "equateRange";
        public const string KEY_EXCLUDENS = "excludeNS";
        public const string KEY_FLIPLABEL = "flipLabel";
        public const string KEY_FONTINFO = "fontInfo";
        public const string KEY_GROUPPARENT = "groupParent";
        public const string KEY_IFEMPTY = "ifEmpty";
        public const string KEY_INCREMENTALLOAD = "incrementalLoad";
        public const string KEY_LABELPRINTER = "labelPrinter";
        public const string KEY_LOCALE = "locale";
        public const string KEY_LOG = "log";
        public const string KEY_MAP = "map";
        public const string KEY_MESSAGE = "message";
        public const string KEY_MESSAGING = "messaging";
        public const string KEY_MODE = "mode";
        public const string KEY_MSGID = "msgId";
        public const string KEY_NAMEATTR = "nameAttr";
        public const string KEY_NEVEREMBED = "neverEmbed";
        public const string KEY_OUTPUTXSL = "outputXSL";
        public const string KEY_PICTURE = "picture";
        public const string KEY_PRESENCE = "presence";
        public const string KEY_PRESENT = "present";
        public const string KEY_RANGE = "range";
        public const string KEY_RECORD = "record";
        public const string KEY_RELEVANT = "relevant";
        public const string KEY_RENAME = "rename";
        public const string KEY_SEVERITY = "severity";
        public const string KEY_STARTNODE = "startNode";
        public const string KEY_STARTPAGE = "startPage";
        public const string KEY_SUBMITURL = "submitUrl";
        public const string KEY_SUBSETBELOW = "subsetBelow";
        public const string KEY_SUPPRESSBANNER = "suppressBanner";
        public const string KEY_TRACE = "trace";
        public const string KEY_TEMPLATE = "template";
        public const string KEY_THRESHOLD = "threshold";
        public const string KEY_TO = "to";
        public const string KEY_TRANSFORM = "transform";
        public const string KEY_URI = "uri";
        public const string KEY_VALIDATE = "validate";
        /// <summary>
        /// This name has no counterpart in LCConfigKeys.
        /// </summary>
        public const string KEY_VALIDATEAPPROVALSIGNATURES = "validateApprovalSignatures";
        public const string KEY_VALIDATIONMESSAGING = "validationMessaging";
        public const string KEY_VERSIONCONTROL = "versionControl";
        /// <summary>
        /// Spelled with a capital S, while LCConfigKeys.KEY_WHITESPACE is all lower case; XML names
        /// are case-sensitive, so the two match different elements.
        /// </summary>
        public const string KEY_WHITESPACE = "whiteSpace";
        public const string KEY_WINDOW = "window";
        public const string KEY_XDC = "xdc";
        public const string KEY_XSL = "xsl";
    }
}
