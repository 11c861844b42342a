namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Full list of keys which are used by analytics server
    /// Added, but not exclusive, to the list of START's  arguments.
    /// </summary>
    public class AnalyticsKey
    {
        /// <summary>
        /// Determines the unique user id
        /// </summary>
        public const string USER_ID = "uid";

        public const string SESSION_ID = "sessId";

        public const string USER_TYPE = "uT";

        /// <summary>
        /// Determines the category of an event
        /// </summary>
        public const string EVENT_CATEGORY = "evCat";

        /// <summary>
        /// Name of the event, such as button name or a setting name
        /// </summary>
        public const string EVENT_NAME = "evName";

        /// <summary>
        /// Value of the event, such as the pressed state of a button, or the new value for a setting
        /// </summary>
        public const string EVENT_VALUE = "evValue";

        /// <summary>
        /// Dll path location used by the customers 
        /// </summary>
        public const string LOCATION = "loc";

        //-------------------------------------------------------

        /// <summary>
        /// OperatingSystem value, such as Win. Could be "OSx" or "iOS"
        /// </summary>
        public const string OPERATING_SYSTEM = "OS";

        /// <summary>
        /// Version of operating system, such as "Windows Vista"
        /// </summary>
        public const string OPERATING_SYSTEM_VERSION = "OSver";

        /// <summary>
        /// .Net, only if its .Net
        /// </summary>
        public const string DOT_NET_VERSION = "netVer";

        /// <summary>
        /// .Net version
        /// </summary>
        public const string DOT_NET_CORE_VERSION = "netCoreVer";

        /// <summary>
        /// .Net release key
        /// </summary>
        public const string DOT_NET_RELEASE_KEY = "netReleaseKey";

        /// <summary>
        /// RAM Available
        /// </summary>
        public const string TOTAL_MEMORY_AVAILABLE = "memAv";

        public const string TOTAL_MEMORY_INSTALLED = "memIn";

        public const string NUMBER_CPU_CORES = "cores";
        public const string GPU = "gpu";
        public const string ACTIVE_GPU = "activeGpu";

        /// <summary>
        /// OS Locale
        /// </summary>
        public const string OS_LOCALE = "osLoc";

        /// <summary>
        /// UI Locale
        /// </summary>
        public const string UI_LOCALE = "uiLoc";

        /// <summary>
        /// Screen resolution
        /// </summary>
        public const string SCREEN_RES = "scrRes";

        public const string SCREEN_DPI = "scrDPI";

        public const string NUMBER_OF_SCREENS = "numScr";

        /// <summary>
        /// Plugin Version
        /// </summary>
        public const string PLUGIN_VERSION = "pluginVer";

        /// <summary>
        /// Program Version
        /// </summary>
        public const string REVU_VERSION = "appVer";

        /// <summary>
        /// List of installed Revu versions
        /// </summary>
        public const string REVU_INSTALLED_VERSIONS = "installedVers";

        /// <summary>
        /// 32 or 64 bit
        /// </summary>
        public const string RUNTIME_ARCHITECTURE = "arch";

        /// <summary>
        /// The License the user has 
        /// </summary>
        public const string LICENSE_TYPE = "lcT";

        /// <summary>
        /// The Revu Edition
        /// </summary>
        public const string REVU_EDITION = "apEd";

        public const string PLATFORM = "plt";

        /// <summary>
        /// Additional information about an event, such as exception's complete text.
        /// </summary>
        public const string ADDITIONAL_TEXT = "addText";

        public const string MESSAGE = "message";

        public const string EVENT_SOURCE = "evSource";

        public const string MANUFACTURER = "mfr";
        public const string MODEL = "model";
        public const string CPU_MODEL = "cpu";
    }
}
