/*
 * Gathers 39 distinct string constants used as key names, each spelled in exact camelCase, such as
 * "adjustData" or "outputXSL". Because they are const, the C# compiler copies each value into the
 * code that reads it, so a changed value takes effect only where that code is rebuilt. The class
 * is internal, so the keys are visible only inside this assembly.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    internal static class ConfigCommonKeys
    {
        public const string KEY_COMMON = "common";
        public const string KEY_ADJUST_DATA = "adjustData";
        /// <summary>
        /// Plain "data" sits beside "dataGroup" and "dataValue" in DataCommonKeys, so a test on
        /// this key must compare whole strings, not prefixes.
        /// </summary>
        public const string KEY_DATA = "data";
        public const string KEY_ATTRIBUTES = "attributes";
        public const string KEY_BASE = "base";
        public const string KEY_DEBUG = "debug";
        public const string KEY_EXCLUDENS = "excludeNS";
        public const string KEY_GROUPPARENT = "groupParent";
        public const string KEY_IFEMPTY = "ifEmpty";
        public const string KEY_INCREMENTALLOAD = "incrementalLoad";
        /// <summary>
        /// "locale" is a prefix of "localeSet" on the next line, so a starts-with match would
        /// confuse the two keys.
        /// </summary>
        public const string KEY_LOCALE = "locale";
        public const string KEY_LOCALESET = "localeSet";
        public const string KEY_LOG = "log";
        public const string KEY_MESSAGE = "message";
        public const string KEY_MESSAGING = "messaging";
        public const string KEY_MODE = "mode";
        public const string KEY_MSGID = "msgId";
        public const string KEY_NAMEATTR = "nameAttr";
        public const string KEY_OUTPUTXSL = "outputXSL";
        public const string KEY_PICTURE = "picture";
        public const string KEY_PRESENCE = "presence";
        public const string KEY_RANGE = "range";
        public const string KEY_RECORD = "record";
        public const string KEY_RELEVANT = "relevant";
        public const string KEY_RENAME = "rename";
        public const string KEY_SEVERITY = "severity";
        public const string KEY_STARTNODE = "startNode";
        public const string KEY_STARTPAGE = "startPage";
        public const string KEY_SUPPRESSBANNER = "suppressBanner";
        public const string KEY_TEMPLATE = "template";
        public const string KEY_THRESHOLD = "threshold";
        public const string KEY_TO = "to";
        public const string KEY_TRANSFORM = "transform";
        public const string KEY_URI = "uri";
        public const string KEY_VALIDATIONMESSAGING = "validationMessaging";
        public const string KEY_VERSIONCONTROL = "versionControl";
        public const string KEY_WHITESPACE = "whitespace";
        public const string KEY_WINDOW = "window";
        public const string KEY_XSL = "xsl";
    }
}
