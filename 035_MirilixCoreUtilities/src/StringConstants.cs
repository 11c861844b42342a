/*
 * Collects shared names used across the product: registry key paths and value names, install-path
 * suffixes, and string keys for features and line-style events. The const members are fixed text.
 * The static readonly members embed the product year returned by
 * UtilitiesFactory.Worker.GetBrand(), so they are computed when the class is initialized.
 */
namespace Mirilix.Core.Utilities
{
    using Mirilix.Core.Utilities.Dependencies;

    public static class StringConstants
    {
        public const string ADD_MARKUP_WITH_LINE_STYLE = "AddMarkupWithLineStyle";
        public const string MANAGE_LINE_STYLE_SETS = "ManageLineStyleSets";
        /// <summary>
        /// This is the relative form, without a hive prefix; the REG_KEY_HKCU_ and REG_KEY_HKLM_
        /// members spell out the same path with the full hive name in front.
        /// </summary>
        public const string REG_KEY_MIRILIX_BASE = @"Software\Mirilix Software\";
        /// <summary>
        /// {0} takes the product folder. string.Format with "2017" gives
        /// HKEY_CURRENT_USER\Software\Mirilix Software\2017\.
        /// </summary>
        public const string REG_KEY_HKCU_BB_FMT = @"HKEY_CURRENT_USER\Software\Mirilix Software\{0}\";
        /// <summary>
        /// The same per-product key as REG_KEY_HKCU_BB_FMT with the Revu subkey appended; {0} again
        /// takes the product folder.
        /// </summary>
        public const string REG_KEY_HKCU_BB_REVU_FMT = @"HKEY_CURRENT_USER\Software\Mirilix Software\{0}\Revu\";
        public const string REG_KEY_HKCU_MIRILIX_BASE = @"HKEY_CURRENT_USER\Software\Mirilix Software\";
        public const string REG_KEY_HKLM_BB_FMT = @"HKEY_LOCAL_MACHINE\Software\Mirilix Software\{0}\";
        public const string REG_KEY_HKLM_MIRILIX_BASE = @"HKEY_LOCAL_MACHINE\Software\Mirilix Software\";
        public const string REG_KEY_LICENSE_EDITION = "Edition";
        /// <summary>
        /// The registry value name is Registered, which differs from the constant's own name.
        /// </summary>
        public const string REG_KEY_LICENSE_SERIALNUMBER = "Registered";
        /// <summary>
        /// This is a regular string, so the escaped backslash leaves Revu followed by one
        /// backslash, ready to append to a key path that already ends in a backslash.
        /// </summary>
        public const string REG_KEY_PATH_REVU = "Revu\\";
        public const string REG_VALUE_STR_REVU_BUILD_NUM = "RevuBuildNo";
        public const string PATH_BBREVU_SUFFIX = @"Mirilix Software\Mirilix Revu";
        /// <summary>
        /// {0} is filled by string.Format; PATH_BBREVU_SUFFIX_CURRENT below builds the same path
        /// from the brand's ProductYear and adds a trailing backslash.
        /// </summary>
        public const string PATH_BBREVU_SUFFIX_FMT = @"Mirilix Software\Mirilix Revu\{0}";
        public const string REVU_VER_2016 = "2016";
        public const string REVU_VER_2017 = "2017";

        /// <summary>
        /// These static readonly fields call GetBrand() when the type initializer runs, which
        /// happens no later than the first use of any of them. Const members are copied into
        /// calling code and do not trigger it. If GetBrand() throws, the failure surfaces as a
        /// TypeInitializationException on that first use. With a ProductYear of 2017 this field is
        /// Software\Mirilix Software\2017, with no hive prefix and no trailing backslash.
        /// </summary>
        public static readonly string REG_KEY_BB_CURRENT = string.Format(@"Software\Mirilix Software\{0}", UtilitiesFactory.Worker.GetBrand().ProductYear);
        public static readonly string REG_KEY_HKCU_BB_CURRENT = string.Format(@"HKEY_CURRENT_USER\Software\Mirilix Software\\{0}\", UtilitiesFactory.Worker.GetBrand().ProductYear);
        /// <summary>
        /// Field initializers run in textual order, so REG_KEY_HKCU_BB_CURRENT is already set when
        /// it is concatenated here. Moving this line above it would concatenate null and leave just
        /// Revu\.
        /// </summary>
        public static readonly string REG_KEY_HKCU_BB_REVU_CURRENT = (REG_KEY_HKCU_BB_CURRENT + @"Revu\");
        public static readonly string REG_KEY_HKLM_BB_CURRENT = string.Format(@"HKEY_LOCAL_MACHINE\Software\Mirilix Software\\{0}\", UtilitiesFactory.Worker.GetBrand().ProductYear);
        /// <summary>
        /// Unlike the other derived keys, this path ends without a trailing backslash.
        /// </summary>
        public static readonly string REG_KEY_HKLM_BB_CURRENT_LICENSES = (REG_KEY_HKLM_BB_CURRENT + @"Licenses");
        public static readonly string REG_KEY_HKLM_BB_REVU_CURRENT = (REG_KEY_HKLM_BB_CURRENT + @"Revu\");
        /// <summary>
        /// With a ProductYear of 2017 this gives Mirilix Software\Mirilix Revu\2017\.
        /// </summary>
        public static readonly string PATH_BBREVU_SUFFIX_CURRENT = string.Format(@"Mirilix Software\Mirilix Revu\{0}\", UtilitiesFactory.Worker.GetBrand().ProductYear);
        public const string REG_KEY_VIEWMODE_ONLY_NAME = "ViewModeOnly";
        public const string REG_KEY_DISABLE_STARTUP_MODE = "DisableStartupMode";
        public const string REG_KEY_DISABLE_INAPP_UPDATES = "DisableInAppUpdates";
        public const string REG_KEY_INAPP_UPDATE_VERSION_TO_SKIP = "InAppUpdateVersionToSkip";
        public const string REG_KEY_INAPP_UPDATE_RESUMING_OFFSETS = "InAppUpdateResuming";
        public const string REG_KEY_INAPP_UPDATE_POSTPONED = "InAppUpdatePostponed";
        public const string REG_KEY_INAPP_UPDATE_OVERRIDE = "InAppUpdateOverride";
        public const string REG_KEY_INAPP_UPDATE_REDIRECT = "InAppUpdateRedirect";

        public const int DEFAULT_VALUE_DEBUG_LOGGING = 1;
        /// <summary>
        /// Computed at compile time from the integer default, so setting
        /// DEFAULT_VALUE_DEBUG_LOGGING to 0 makes this false.
        /// </summary>
        public const bool DEFAULT_BOOL_DEBUG_LOGGING = (DEFAULT_VALUE_DEBUG_LOGGING > 0);
        public const string REG_KEY_DEBUG_VALUE_NAME = "DebugLogging";

        public const string REG_KEY_PRODUCT_PACKAGE = "ProductPackage";

        public const string REG_KEY_DISABLE_ROVER_PROMO = "DisableRoverPromo";
        public const string REG_KEY_ROVER_PROMO_TIME_STAMP = "RoverPromoTimeStamp";
        public const string REG_KEY_ROVER_PROMO_STATUS = "RoverPromoStatus";
        public const string REG_KEY_ROVER_PROMO_HELP_MENU_TEXT = "RoverPromoHelpMenuText";
        public const string WEB_PROTO_FILE_HEADER = @"file://";
        public const string strON = "ON";
        public const string strOFF = "OFF";
        public const string BB_OS_LOCALE = "bb-os-locale";
        public const string CLOUD_PLUS_LINE_STYLE = "CloudPlusLineStyle";
        public const string CLOUD_PLUS_LEADER_LINE_STYLE = "CloudPlusLeaderLineStyle";
        public const string REG_VALUE_STR_HELP_FOLDER_PATH = "HelpFolder";
        public const string SET_SCALE = "SetScale";
        public const string FROM_MEASURING = "FromMeasuring";
        public const string THUMBNAILS = "Thumbnails";
        public const string NAV_BAR = "NavBar";
        public const string PANEL = "Panel";
        public const string DPT = "DPT";
        public const string SUBJECT = "Subject";
        public const string LABEL = "Label";
        public const string DEPTH = "Depth";
        public const string SLOPE = "Slope";
        public const string REG_VALUE_STR_REVULAUNCHERFOLDER = "RevuLauncherFolder";
        public const string WIDTH = "Width";
        public const string HEIGHT = "Height";
        public const string RISE_DROP = "RiseDrop";
        public const string MODIFIED = "Modified";
        public const string SELECT_AREA_UNIT = "SelectAreaUnit";
        public const string SELECT_VOLUME_UNIT = "SelectVolumeUnit";
        public const string SELECT_DEPTH_UNIT = "SelectDepthUnit";
        public const string LINESTYLE_SOURCE = "linestyle_source";
        public const string LINESTYLE_NAME = "linestyle_name";
        public const string LINESTYLE_CHANGEDFROM = "linestyle_changedfrom";
        public const string MARKUP_TYPE = "markup_type";
        public const string MARKUP_CLASS = "markup_class";
        public const string CHANGED_MARKUP_LINE_STYLE = "ChangedMarkupLineStyle";
        public const string LINE_STYLE_SET_IMPORTED = "LineStyleSetImported";
        public const string LINE_STYLE_SET_EXPORTED = "LineStyleSetExported";
        public const string LINE_STYLE_SET_ADDED = "LineStyleSetAdded";
        public const string LINE_STYLE_SET_DELETED = "LineStyleSetDeleted";
        public const string LINE_STYLE_SET_MODIFIED = "LineStyleSetModified";
        /// <summary>
        /// The value AddNewCustomLineStyle does not follow the constant's name, so search by the
        /// string value when tracing where it is consumed.
        /// </summary>
        public const string NEW_CUSTOM_LINE_STYLE_ADDED = "AddNewCustomLineStyle";
        public const string LINE_STYLE_MODIFIED = "LineStyleModified";
        public const string LINE_STYLE_DELETED = "LineStyleDeleted";
        public const string FEATURE_NAME = "FeatureName";
        public const string CREATE_CONNECTION = "CreateConnection";
        public const string FILE_OPENED_IN_REVU = "FileOpenedInRevu";
    }
}
