/*
 * Stores and reads user preferences through an indexer-style pair of helpers, Get(key, fallback)
 * and Set(key, value). Nearly every setting comes as a pair: a _Default property that supplies the
 * fallback value, and a property that passes its key constant and that fallback to Get, or its key
 * and value to Set. Enum settings are cast to int for storage and cast back on read. Many DMS keys
 * have OS_LABEL appended, and per-item DMS keys also have an index appended, with getters falling
 * back first to a shared "-1" entry and then to a constant. Static helpers map UnitsEnu values to
 * display text, and BuildKey derives suffixed keys from an MD5 hash.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Mirilix.Core.SharedUtilities.Time;
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Types.Core.Presentation;
using Mirilix.Types.Core.Extensibility;
using Mirilix.Types.Core.DocumentModel;
using Mirilix.Types.Core.DocumentModel.Text;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.SnapUtils;
using Mirilix.Types.Core.Collections;
using Mirilix.Types.Core.Collections.hybrid_trees;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Types.Core.Settings;
using Mirilix.Types.Core.DocumentModel.Annotation;
using Mirilix.Plugin.Core.Localization.Util;
using Mirilix.Core.Localization.Util;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Plugin.Util;
using Mirilix.Core.Brand;
using System.Globalization;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        #region PDF Preferences

        /// <exclude />
        public static APreferences Keg
        {
            // The shared instance is built by PDFFactory.Worker.CreatePreferences on the first
            // read while s_oKeg is null, and every later read returns that cached object without
            // calling the factory again.
            get
            {
                if (s_oKeg == null)
                {
                    s_oKeg = PDFFactory.Worker.CreatePreferences();
                }
                return s_oKeg;
            }
        }

        /// <summary>
        /// Determines whether the specified units enum corresponds with metric units.
        /// </summary>
        /// <param name="pUnits">The units in question.</param>
        /// <returns>true if it represents metric units, false otherwise.</returns>
        public static bool UnitsAreMetric(UnitsEnu pUnits)
        {
            // Only cm and mm count as metric. inch, pt and pc fall into the same branch as
            // default, so any value outside these five, such as an undefined integer cast to
            // UnitsEnu, also returns false.
            switch (pUnits)
            {
                case UnitsEnu.cm:
                case UnitsEnu.mm:
                    return true;

                case UnitsEnu.inch:
                case UnitsEnu.pt:
                case UnitsEnu.pc:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts a UnitsEnu into its localized name.
        /// </summary>
        /// <param name="pUnitsEnu">The units.</param>
        /// <returns>The localized name of the UnitsEnu.</returns>
        public static string UnitsEnuToString(UnitsEnu pUnitsEnu)
        {
            // Each of the five known units maps to its own localized resource string. Any other
            // value leaves the switch without returning and reaches the inches fallback below, so
            // the result is always one of these five resource strings.
            switch (pUnitsEnu)
            {
                case UnitsEnu.inch:
                    return PDF.Properties.Resources.StrInches;
                case UnitsEnu.cm:
                    return PDF.Properties.Resources.StrCentimeters;
                case UnitsEnu.mm:
                    return PDF.Properties.Resources.StrMillimeters;
                case UnitsEnu.pt:
                    return PDF.Properties.Resources.StrPoints;
                case UnitsEnu.pc:
                    return PDF.Properties.Resources.StrPicas;
            }
            // Reached only for values not matched above, so an unrecognized unit is shown as
            // inches rather than causing an error.
            return PDF.Properties.Resources.StrInches;
        }

        /// <summary>
        /// Converts a UnitsEnu into the abbreviated string version of the units.
        /// </summary>
        /// <param name="pUnitsEnu">The units.</param>
        /// <returns>An abbreviation of the UnitsEnu.</returns>
        public static string UnitsEnuToStringAbbreviated(UnitsEnu pUnitsEnu)
        {
            // The abbreviations are fixed literals and are not localized, unlike UnitsEnuToString.
            // Unknown values fall through to "in", matching the inches fallback used there.
            switch (pUnitsEnu)
            {
                case UnitsEnu.inch:
                    return "in";
                case UnitsEnu.cm:
                    return "cm";
                case UnitsEnu.mm:
                    return "mm";
                case UnitsEnu.pt:
                    return "pt";
                case UnitsEnu.pc:
                    return "pc";
            }
            return "in";
        }

        /// <summary>
        /// Converts a string representation of a unit to a UnitsEnu.
        /// </summary>
        /// <param name="units">The string representation of the unit, typically from serialized data. Note that the
        /// string will be matched case insensitively.</param>
        public UnitsEnu StringToUnitsEnum(string units)
        {
            // Looks up names in Core.Localization's translated resources, not in the
            // PDF.Properties.Resources used by UnitsEnuToString, so a match depends on the strings
            // in that assembly. This is an instance method, and units must not be null because
            // units.Equals is called on it directly.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(Core.Localization.Properties.Translated.Resources));

            // Loops over language names, not over units, so the first supported language whose
            // name for any unit matches wins. Within one language the checks run in the order cm,
            // inch, mm, pc, pt. Each key is passed to new CultureInfo, so a key that is not a
            // valid culture name throws CultureNotFoundException. If GetString returns null for a
            // culture, Equals(null) is simply false and the loop moves on.
            foreach (string lang in LocalizationUtilCore.SupportedLanguageNames.Keys)
            {
                // The comparison uses InvariantCultureIgnoreCase, so "CENTIMETERS" and
                // "centimeters" both match the resource text "Centimeters". The text must match in
                // full, so an abbreviation such as "cm" matches only if a resource's whole text is
                // "cm".
                if (units.Equals(rm.GetString("StrCentimeters", new CultureInfo(lang)), StringComparison.InvariantCultureIgnoreCase))
                {
                    return UnitsEnu.cm;
                }
                // This lookup uses the resource name "strInches", while the lines around it use
                // the "Str" prefix. The name is passed to GetString exactly as written.
                if (units.Equals(rm.GetString("strInches", new CultureInfo(lang)), StringComparison.InvariantCultureIgnoreCase))
                {
                    return UnitsEnu.inch;
                }
                if (units.Equals(rm.GetString("StrMillimeters", new CultureInfo(lang)), StringComparison.InvariantCultureIgnoreCase))
                {
                    return UnitsEnu.mm;
                }
                if (units.Equals(rm.GetString("StrPicas", new CultureInfo(lang)), StringComparison.InvariantCultureIgnoreCase))
                {
                    return UnitsEnu.pc;
                }
                if (units.Equals(rm.GetString("StrPoints", new CultureInfo(lang)), StringComparison.InvariantCultureIgnoreCase))
                {
                    return UnitsEnu.pt;
                }

            }
            // Reached when no unit name in any supported language matches, including for an empty
            // string, so unrecognized text quietly becomes DEFAULT_UNITS rather than throwing.
            return DEFAULT_UNITS;
        }

        /// <summary>
        /// These events are declared on the settings object, but no accessor in this file raises
        /// any of them. Setting a property here does not invoke them from this code.
        /// </summary>
        public event UnitsHandler OnUnitsChanged;
        public event SnapToContentHandler OnSnapToContentChanged;
        public event Handler OnPreferencesUpdated;

        public event ReusePropertiesHandler OnReusePropertiesChanged;
        public event UserSettingsLoadedHandler OnUserSettingsLoaded;

        /// <summary>
        /// With a null or empty suffix the base key is returned unchanged. Otherwise the suffix is
        /// hashed, so any suffix text, whatever its length or characters, becomes a fixed-form
        /// token. The same suffix always yields the same key, which keeps stored values reachable
        /// across runs.
        /// </summary>
        public static string BuildKey(string pBaseKey, string pSuffixKey)
        {
            if (string.IsNullOrEmpty(pSuffixKey))
            {
                return pBaseKey;
            }
            // gets the md5 hash for the key, converts it into a string value that can be put into a settings file, and then strips off the ( and ) that pdf requires the string be enclosed with
            string lSuffix = PDFUtil.ByteToStr(Mirilix.Core.Utilities.Cryptography.BBMD5.ComputeHash(PDFUtil.StrToByte(pSuffixKey)));
            // The hashed string is rewritten as a PDF hex string, which adds one wrapping
            // character at each end. The next line removes those two characters.
            lSuffix = PDFUtil.ToPDFStringHex(lSuffix);
            // Substring(1, Length - 2) needs at least two characters. With zero or one character
            // the length argument is negative and Substring throws ArgumentOutOfRangeException, so
            // this relies on ToPDFStringHex always returning its two wrapping characters.
            lSuffix = lSuffix.Substring(1, lSuffix.Length - 2);
            // If only the two wrapping characters came back, the inner part is empty and the base
            // key is used alone, with no trailing underscore.
            if (string.IsNullOrEmpty(lSuffix))
            {
                return pBaseKey;
            }
            // Joins the parts as base, underscore, hash. For a base key "K" and a processed hash
            // token "H", the result is "K_H".
            StringBuilder lBuilder = new StringBuilder();
            lBuilder.Append(pBaseKey);
            lBuilder.Append('_');
            lBuilder.Append(lSuffix);
            return lBuilder.ToString();
        }
        #region Generic Settings
        /// <summary>
        /// Debug switch; it stays off unless something stores true under KEY_DEBUG_BOMBARDER.
        /// </summary>
        public bool DebugBombarder_Default
        {
            get
            {
                return false;
            }
        }

        public bool DebugBombarder
        {
            get
            {
                // Reads through Get with DebugBombarder_Default as the fallback argument, the same
                // read pattern every simple setting below follows.
                return Get(APreferences.KEY_DEBUG_BOMBARDER, DebugBombarder_Default);
            }
            set
            {
                Set(APreferences.KEY_DEBUG_BOMBARDER, value);
            }
        }

        /// <summary>
        /// Gets the default document save mode. (Not Serialized)
        /// </summary>
        public Document.SaveTypeEnum DocumentSaveMode_Default
        {
            get
            {
                // Publish is the save type supplied when nothing has been stored. The summary
                // above notes this default is not serialized, and this getter simply returns the
                // constant.
                return Document.SaveTypeEnum.Publish;
            }
        }
        /// <summary>
        /// Used to record document save setting.
        /// </summary>
        public Document.SaveTypeEnum DocumentSaveMode
        {
            get
            {
                // The enum is stored as an int: the setter casts value to int, and the getter
                // casts the stored int back. A C# enum cast does not validate its input, so a
                // stored number with no matching SaveTypeEnum member is returned as that raw value
                // without an error.
                return (Document.SaveTypeEnum)(Get(KEY_SAVEMODE, (int)DocumentSaveMode_Default));
            }
            set
            {
                Set(KEY_SAVEMODE, (int)value);
            }
        }

        /// <summary>
        /// Called PageMode in pages SDK
        /// </summary>
        /// <exclude />
        public DocumentPageLayoutEnum DocumentPageLayout_Default
        {
            get
            {
                // AutoDetectByPageSize is the layout supplied when nothing is stored under
                // KEY_PAGELAYOUT.
                return DocumentPageLayoutEnum.AutoDetectByPageSize;
            }
        }

        /// <summary>
        /// Called PageMode in pages SDK
        /// </summary>
        /// <exclude />
        public DocumentPageLayoutEnum DocumentPageLayout
        {
            get
            {
                // Stored as int in the same way as DocumentSaveMode, so renumbering
                // DocumentPageLayoutEnum members would change how existing stored values are read
                // back.
                return (DocumentPageLayoutEnum)(Get(KEY_PAGELAYOUT, (int)DocumentPageLayout_Default));
            }
            set
            {
                Set(KEY_PAGELAYOUT, (int)value);
            }
        }

        /// <summary>
        /// Called ZoomType in pages SDK
        /// </summary>
        /// <exclude />
        public int DocumentPageDisplay_Default_old
        {
            get
            {
                // The older zoom-type setting uses a plain int rather than an enum, with 0 as its
                // fallback.
                return 0;
            }
        }

        /// <summary>
        /// Called ZoomType in pages SDK
        /// </summary>
        /// <exclude />
        public int DocumentPageDisplay_old
        {
            get
            {
                // Reads and writes the raw int under KEY_PAGEDISPLAY_OLD without any enum
                // conversion, separate from the single and continuous display settings below.
                return Get(KEY_PAGEDISPLAY_OLD, (int)DocumentPageDisplay_Default_old);
            }
            set
            {
                Set(KEY_PAGEDISPLAY_OLD, value);
            }
        }

        public DocumentDisplayEnum DocumentSingleDisplay_Default
        {
            get
            {
                // Single-page display and continuous display keep separate keys and separate
                // defaults: FitPage here and FitWidth for continuous.
                return DocumentDisplayEnum.FitPage;
            }
        }
        public DocumentDisplayEnum DocumentSingleDisplay
        {
            get
            {
                // Cast to and from int in the same way as the other enum settings, under
                // KEY_SINGLE_DISPLAY.
                return (DocumentDisplayEnum)(Get(KEY_SINGLE_DISPLAY, (int)DocumentSingleDisplay_Default));
            }
            set
            {
                Set(KEY_SINGLE_DISPLAY, (int)value);
            }
        }

        public DocumentDisplayEnum DocumentContinousDisplay_Default
        {
            get
            {
                // FitWidth is the fallback for continuous display, read through
                // DocumentContinousDisplay_Default, whose name is spelled differently from the
                // property that uses it.
                return DocumentDisplayEnum.FitWidth;
            }
        }

        public DocumentDisplayEnum DocumentContinuousDisplay
        {
            get
            {
                // Stored under KEY_CONTINUOUS_DISPLAY, so changing the continuous mode does not
                // affect the single-page mode.
                return (DocumentDisplayEnum)(Get(KEY_CONTINUOUS_DISPLAY, (int)DocumentContinousDisplay_Default));
            }
            set
            {
                Set(KEY_CONTINUOUS_DISPLAY, (int)value);
            }
        }


        /// <exclude />
        public bool DocumentRotateAllPagesByDefault_Default
        {
            get { return true; }
        }
        public bool DocumentRotateAllPagesByDefault
        {
            // Defaults to true. The getter and setter share KEY_ROTATE_ALL_PAGES_BY_DEFAULT.
            get { return Get(KEY_ROTATE_ALL_PAGES_BY_DEFAULT, DocumentRotateAllPagesByDefault_Default); }
            set { Set(KEY_ROTATE_ALL_PAGES_BY_DEFAULT, value); }
        }

        public bool DocumentAutoReorderBookmarks_Default
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Whether we should autoreorder bookmarks when pages are reordered.
        /// </summary>
        public bool DocumentAutoReorderBookmarks
        {
            get
            {
                // Defaults to true, per DocumentAutoReorderBookmarks_Default.
                return Get(KEY_AUTO_REORDER_BOOKMARKS, DocumentAutoReorderBookmarks_Default);
            }
            set
            {
                Set(KEY_AUTO_REORDER_BOOKMARKS, value);
            }
        }

        /// <exclude />
        public bool DocumentPromptLockedFiles_Default
        {
            get
            {
                return true;
            }
        }

        /// <exclude />
        public bool DocumentPromptLockedFiles
        {
            get
            {
                // Defaults to true. This setting is marked exclude, like its default.
                return Get(KEY_DOCUMENT_PROMPT_LOCKED_FILES, DocumentPromptLockedFiles_Default);
            }
            set
            {
                Set(KEY_DOCUMENT_PROMPT_LOCKED_FILES, value);
            }
        }

        public bool DocumentOpenToLastPagePostion_Default
        {
            get
            {
                return true;
            }
        }

        public bool DocumentOpenToLastPagePostion
        {
            get
            {
                // Defaults to true. The key and property keep the "Postion" spelling, and any
                // stored entry is read under that exact key constant.
                return Get(KEY_DOCUMENT_OPEN_LAST_PAGE_POSITION, DocumentOpenToLastPagePostion_Default);
            }
            set
            {
                Set(KEY_DOCUMENT_OPEN_LAST_PAGE_POSITION, value);
            }
        }

        public bool DocumentShowCoverPageSideBySide_Default
        {
            get
            {
                return false;
            }
        }

        public bool DocumentShowCoverPageSideBySide
        {
            get
            {
                // Defaults to false, so the cover page is not shown side by side until a value is
                // stored.
                return Get(KEY_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE, DocumentShowCoverPageSideBySide_Default);
            }
            set
            {
                Set(KEY_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE, value);
            }
        }

        #region recent files
        public bool RecentFileEnable_Default
        {
            get
            {
                return true;
            }
        }
        public bool RecentFileEnable
        {
            get
            {
                // Recent-file settings follow the same key-and-fallback pattern and none add
                // OS_LABEL, so each is one shared entry.
                return Get(KEY_RECENT_FILE_ENABLE, RecentFileEnable_Default);
            }
            set
            {
                Set(KEY_RECENT_FILE_ENABLE, value);
            }
        }
        public bool RecentFileShowPreview_Default
        {
            get
            {
                return true;
            }
        }
        public bool RecentFileShowPreview
        {
            get
            {
                // Defaults to true, per RecentFileShowPreview_Default.
                return Get(KEY_RECENT_FILE_SHOW_PREVIEW, RecentFileShowPreview_Default);
            }
            set
            {
                Set(KEY_RECENT_FILE_SHOW_PREVIEW, value);
            }
        }
        public int RecentFileMaxCount_Default
        {
            get
            {
                // The display limit fallback comes from the constant
                // DEFAULT_RECENT_FILE_DISPLAY_LIMIT, not from a literal.
                return DEFAULT_RECENT_FILE_DISPLAY_LIMIT;
            }
        }
        public int RecentFileMaxCount
        {
            get
            {
                // The count is passed through without range checks, so zero or a negative number
                // is returned as stored.
                return Get(APreferences.KEY_RECENT_FILE_DISPLAY_LIMIT, RecentFileMaxCount_Default);
            }
            set
            {
                Set(APreferences.KEY_RECENT_FILE_DISPLAY_LIMIT, value);
            }
        }
        public RecentFileMaxDaysEnum RecentFileMaxDays_Default
        {
            get
            {
                // Ninety days is the history fallback, stored as the int value of _90Days.
                return RecentFileMaxDaysEnum._90Days;
            }
        }
        public RecentFileMaxDaysEnum RecentFileMaxDays
        {
            get
            {
                // Stored as int under KEY_RECENT_FILE_HISTORY_LIMIT and cast back, with the same
                // unchecked enum cast as the other enum settings.
                return (RecentFileMaxDaysEnum)(Get(KEY_RECENT_FILE_HISTORY_LIMIT, (int)RecentFileMaxDays_Default));
            }
            set
            {
                Set(KEY_RECENT_FILE_HISTORY_LIMIT, (int)value);
            }
        }
        public string DefaultRecentFileDataBaseVersion_Default
        {
            get
            {
                // Returns the version constant used as the fallback for the recent-file database
                // version.
                return DEFAULT_RECENT_FILE_DATABSE_VERSION;
            }
        }
        public string RecentFileDataBaseVersion
        {
            get
            {
                // Passes DEFAULT_RECENT_FILE_DATABSE_VERSION directly as the fallback rather than
                // going through DefaultRecentFileDataBaseVersion_Default. Both currently yield the
                // same constant, so changing one getter does not change the other.
                return Get(KEY_RECENT_FILE_DATABASE_VERSION, DEFAULT_RECENT_FILE_DATABSE_VERSION);
            }
            set
            {
                Set(KEY_RECENT_FILE_DATABASE_VERSION, value);
            }
        }
        #endregion
        #region DMS Project Settings 

        public bool DMSProjectsCheckoutOnOpen_Default
        {
            get
            {
                // Project checkout on open defaults to false and is read under a key without
                // OS_LABEL. It is a different key from the per-item DMSItemCheckoutOnOpen settings
                // further down.
                return false;
            }
        }

        public bool DMSProjectsCheckoutOnOpen
        {
            get
            {
                // Stored under KEY_DMS_PROJECT_CHECKOUT_ON_OPEN alone, so one value covers every
                // OS_LABEL.
                return Get(KEY_DMS_PROJECT_CHECKOUT_ON_OPEN, DMSProjectsCheckoutOnOpen_Default);
            }
            set
            {
                Set(KEY_DMS_PROJECT_CHECKOUT_ON_OPEN, value);
            }
        }

        public bool DMSPromptForCheckinComments_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSPromptForCheckinComments
        {
            get
            {
                // OS_LABEL is appended to the key, so each label has its own stored entry: a value
                // written while OS_LABEL is "A" is not seen when reading with a different label,
                // which falls back to true instead.
                return Get(KEY_DMS_PROMPT_FOR_CHECKIN_COMMENTS + OS_LABEL, DMSPromptForCheckinComments_Default);
            }
            set
            {
                Set(KEY_DMS_PROMPT_FOR_CHECKIN_COMMENTS + OS_LABEL, value);
            }
        }

        public bool DMSUseDefaultCredentials_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSUseDefaultCredentials
        {
            get
            {
                // Per-label like the check-in prompt, with true as the fallback.
                return Get(KEY_DMS_USE_DEFAULT_CREDENTIALS + OS_LABEL, DMSUseDefaultCredentials_Default);
            }
            set
            {
                Set(KEY_DMS_USE_DEFAULT_CREDENTIALS + OS_LABEL, value);
            }
        }

        public bool DMSPromptForCheckoutFromIE_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSPromptForCheckoutFromIE
        {
            get
            {
                // Per-label key with a true fallback.
                return Get(KEY_DMS_PROMPT_CHECKOUT_IE + OS_LABEL, DMSPromptForCheckoutFromIE_Default);
            }
            set
            {
                Set(KEY_DMS_PROMPT_CHECKOUT_IE + OS_LABEL, value);
            }
        }

        public bool DMSStoreLastAccessedFolder_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSStoreLastAccessedFolder
        {
            get
            {
                // Per-label key. Defaults to true, so the folder is stored unless turned off.
                return Get(KEY_DMS_STORE_LAST_ACCESSED_FOLDER + OS_LABEL, DMSStoreLastAccessedFolder_Default);
            }
            set
            {
                Set(KEY_DMS_STORE_LAST_ACCESSED_FOLDER + OS_LABEL, value);
            }
        }

        public bool DMSTestIfSharePointPath_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSTestIfSharePointPath
        {
            get
            {
                // The basic SharePoint path test defaults to true, while the advanced and web-tab
                // variants below default to false. All three are per-label keys.
                return Get(KEY_DMS_TEST_IF_SHAREPOINT_PATH + OS_LABEL, DMSTestIfSharePointPath_Default);
            }
            set
            {
                Set(KEY_DMS_TEST_IF_SHAREPOINT_PATH + OS_LABEL, value);
            }
        }

        public bool DMSAdvancedTestIfSharePointPath_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSAdvancedTestIfSharePointPath
        {
            get
            {
                // Per-label key, off by default.
                return Get(KEY_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH + OS_LABEL, DMSAdvancedTestIfSharePointPath_Default);
            }
            set
            {
                Set(KEY_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH + OS_LABEL, value);
            }
        }

        public bool DMSWebTabTestIfSharePointPath_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSWebTabTestIfSharePointPath
        {
            get
            {
                // Per-label key, off by default.
                return Get(KEY_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH + OS_LABEL, DMSWebTabTestIfSharePointPath_Default);
            }
            set
            {
                Set(KEY_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH + OS_LABEL, value);
            }
        }

        public string DMSSharePointIgnoreSites_Default
        {
            get
            {
                // The ignore list defaults to an empty string. Its format is decided wherever it
                // is parsed, not by this accessor.
                return "";
            }
        }

        public string DMSSharePointIgnoreSites
        {
            get
            {
                // This key has no OS_LABEL, so the ignore list is shared across labels, as are the
                // other SharePoint settings below that omit it.
                return Get(KEY_DMS_SHAREPOINT_SITES_TO_IGNORE, DMSSharePointIgnoreSites_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_SITES_TO_IGNORE, value);
            }
        }

        public bool DMSCacheSharePointFiles_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSCacheSharePointFiles
        {
            get
            {
                // Per-label key, off by default, so SharePoint file caching is opt-in.
                return Get(KEY_DMS_CACHE_SHAREPOINT_FILES + OS_LABEL, DMSCacheSharePointFiles_Default);
            }
            set
            {
                Set(KEY_DMS_CACHE_SHAREPOINT_FILES + OS_LABEL, value);
            }
        }

        public bool DMSSharePointUseExistingCookies_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSSharePointUseExistingCookies
        {
            get
            {
                // Shared key without OS_LABEL, on by default.
                return Get(KEY_DMS_SHAREPOINT_USE_EXISTING_COOKIES, DMSSharePointUseExistingCookies_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_USE_EXISTING_COOKIES, value);
            }
        }

        public bool DMSSharePointDefaultFileFilterPDF_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSSharePointDefaultFileFilterPDF
        {
            get
            {
                // Shared key without OS_LABEL, defaulting to true for the PDF file filter.
                return Get(KEY_DMS_SHAREPOINT_FILE_FILTER_PDF, DMSSharePointDefaultFileFilterPDF_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_FILE_FILTER_PDF, value);
            }
        }

        public int DMSWebTimeout_Default
        {
            get
            {
                // 120 is the timeout fallback. This accessor returns it as a plain int and
                // attaches no unit.
                return 120;
            }
        }

        public int DMSWebTimeout
        {
            get
            {
                // Per-label key. No bounds are applied, so zero or a negative value stored here is
                // returned unchanged.
                return Get(KEY_DMS_WEB_TIMEOUT + OS_LABEL, DMSWebTimeout_Default);
            }
            set
            {
                Set(KEY_DMS_WEB_TIMEOUT + OS_LABEL, value);
            }
        }

        public bool DMSDisableLoginIteration_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSDisableLoginIteration
        {
            get
            {
                // Shared key without OS_LABEL, off by default.
                return Get(KEY_DMS_SP_DISABLE_LOGIN_ITERATION, DMSDisableLoginIteration_Default);
            }
            set
            {
                Set(KEY_DMS_SP_DISABLE_LOGIN_ITERATION, value);
            }
        }

        public bool DMSSharePointExtraLogging_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointExtraLogging
        {
            get
            {
                // Shared key, off by default, so extra logging is opt-in.
                return Get(KEY_DMS_SP_EXTRA_LOGGING, DMSSharePointExtraLogging_Default);
            }
            set
            {
                Set(KEY_DMS_SP_EXTRA_LOGGING, value);
            }
        }

        public bool DMSToolbarIntegrationOnly_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSToolbarIntegrationOnly
        {
            get
            {
                // Per-label key, off by default.
                return Get(KEY_DMS_TOOLBAR_INTEGRATION_ONLY + OS_LABEL, DMSToolbarIntegrationOnly_Default);
            }
            set
            {
                Set(KEY_DMS_TOOLBAR_INTEGRATION_ONLY + OS_LABEL, value);
            }
        }

        public bool DMSShowSelectionDialog_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSShowSelectionDialog
        {
            get
            {
                // Per-label key, off by default.
                return Get(KEY_DMS_SELECTION_DIALOG + OS_LABEL, DMSShowSelectionDialog_Default);
            }
            set
            {
                Set(KEY_DMS_SELECTION_DIALOG + OS_LABEL, value);
            }
        }

        public bool DMSAutoDetectProjectWise_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSAutoDetectProjectWise
        {
            get
            {
                // Per-label key, on by default.
                return Get(KEY_DMS_AUTODETECT_PROJECTWISE + OS_LABEL, DMSAutoDetectProjectWise_Default);
            }
            set
            {
                Set(KEY_DMS_AUTODETECT_PROJECTWISE + OS_LABEL, value);
            }
        }

        public bool DMSProjectWisePreloadDatasources_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSProjectWisePreloadDatasources
        {
            get
            {
                // Per-label key, on by default.
                return Get(KEY_DMS_PROJECTWISE_PRELOAD_DATASOURCES + OS_LABEL, DMSProjectWisePreloadDatasources_Default);
            }
            set
            {
                Set(KEY_DMS_PROJECTWISE_PRELOAD_DATASOURCES + OS_LABEL, value);
            }
        }

        public bool DMSSharePointXmlDebug_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointXmlDebug
        {
            get
            {
                // Shared key, off by default.
                return Get(KEY_DMS_SHAREPOINT_XML_DEBUG, DMSSharePointXmlDebug_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_XML_DEBUG, value);
            }
        }


        public bool DMSSharePointAlwaysGetMetadata_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointAlwaysGetMetadata
        {
            get
            {
                // Shared key, off by default.
                return Get(KEY_DMS_SHAREPOINT_ALWAYS_GET_METADATA, DMSSharePointAlwaysGetMetadata_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_ALWAYS_GET_METADATA, value);
            }
        }

        public bool DMSSharePointIgnoreHiddenPaths_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointIgnoreHiddenPaths
        {
            get
            {
                // Shared key, off by default. Its related trim setting below is a separate key
                // with its own default.
                return Get(KEY_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS, DMSSharePointIgnoreHiddenPaths_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS, value);
            }
        }

        public bool DMSSharePointSelectivelyTrimHiddenPath_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointSelectivelyTrimHiddenPath
        {
            get
            {
                // Shared key, off by default, and independent of the ignore-hidden-paths value
                // above.
                return Get(KEY_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH, DMSSharePointSelectivelyTrimHiddenPath_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH, value);
            }
        }

        public int DMSSharePointMaxQueryFiles_Default
        {
            get
            {
                // The query limit falls back to 100.
                return 100;
            }
        }

        public int DMSSharePointMaxQueryFiles
        {
            get
            {
                // Shared key. The int is returned as stored, with no range check.
                return Get(KEY_DMS_SHAREPOINT_MAX_QUERY_FILES, DMSSharePointMaxQueryFiles_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_MAX_QUERY_FILES, value);
            }
        }

        public int DMSSharePointRowsPerPage_Default
        {
            get
            {
                // The rows-per-page fallback is 250, separate from the 100-file query limit above.
                return 250;
            }
        }

        public int DMSSharePointRowsPerPage
        {
            get
            {
                // Shared key. Zero or negative stored values pass through unchanged.
                return Get(KEY_DMS_SHAREPOINT_ROWS_PER_PAGE, DMSSharePointRowsPerPage_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_ROWS_PER_PAGE, value);
            }
        }


        public int DMSSharePointPeopleMax_Default
        {
            get
            {
                // The people limit falls back to 100.
                return 100;
            }
        }

        public int DMSSharePointPeopleMax
        {
            get
            {
                // Shared key, with no bounds applied here.
                return Get(KEY_DMS_SHAREPOINT_MAX_PEOPLE, DMSSharePointPeopleMax_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_MAX_PEOPLE, value);
            }
        }


        public bool DMSSharePointLegacyRecursiveQuery_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointLegacyRecursiveQuery
        {
            get
            {
                // Shared key, off by default.
                return Get(KEY_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY, DMSSharePointLegacyRecursiveQuery_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY, value);
            }
        }

        public bool DMSSharePointAllowMetadataLookup_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSSharePointAllowMetadataLookup
        {
            get
            {
                // Shared key, on by default.
                return Get(KEY_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP, DMSSharePointAllowMetadataLookup_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP, value);
            }
        }

        public bool DMSSharePerFolderRecursiveQuery_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePerFolderRecursiveQuery
        {
            get
            {
                // Shared key, off by default. It is a separate key from the legacy recursive query
                // setting.
                return Get(KEY_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY, DMSSharePerFolderRecursiveQuery_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY, value);
            }
        }

        public bool DMSSharePointUseDefaultUserAgent_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSSharePointUseDefaultUserAgent
        {
            get
            {
                // Shared key, off by default.
                return Get(KEY_DMS_SHAREPOINT_USE_DEFAULT_USERAGENT, DMSSharePointUseDefaultUserAgent_Default);
            }
            set
            {
                Set(KEY_DMS_SHAREPOINT_USE_DEFAULT_USERAGENT, value);
            }
        }



        public int DMSItemActiveIndex_Default
        {
            get
            {
                // The active item index falls back to 0, the first slot.
                return 0;
            }
        }

        public int DMSItemActiveIndex
        {
            get
            {
                // Per-label key. Nothing here checks the index against DMSItemCount, so an index
                // beyond the count is stored and returned as given.
                return Get(KEY_DMS_ITEM_ACTIVE_INDEX + OS_LABEL, DMSItemActiveIndex_Default);
            }
            set
            {
                Set(KEY_DMS_ITEM_ACTIVE_INDEX + OS_LABEL, value);
            }
        }

        public int DMSItemCount_Default
        {
            get
            {
                // With no stored count the fallback is 0.
                return 0;
            }
        }

        public int DMSItemCount
        {
            get
            {
                // Per-label key. Neither this setter nor DMSItemActiveIndex's setter reads the
                // other value.
                return Get(KEY_DMS_ITEM_COUNT + OS_LABEL, DMSItemCount_Default);
            }
            set
            {
                Set(KEY_DMS_ITEM_COUNT + OS_LABEL, value);
            }
        }

        public string DMSItemRegKey_Default
        {
            get
            {
                return "";
            }
        }

        public string DMSItemRegKeyGet(int pIndex)
        {
            // The per-item key is the base key, then OS_LABEL, then the index text. For index 2
            // the lookup order is the "...2" entry, then the "...-1" entry, then the empty
            // default. The inner Get for "-1" is evaluated on every call because it is an
            // argument, so it runs even when the indexed entry exists.
            return Get(KEY_DMS_ITEM_REGKEY + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_REGKEY + OS_LABEL + "-1", DMSItemRegKey_Default));
        }

        public void DMSItemRegKeySet(int pIndex, string pValue)
        {
            // Writes only the indexed key. Calling it with -1 writes the entry that every index
            // falls back to, because -1.ToString() produces the "-1" suffix the getters read.
            Set(KEY_DMS_ITEM_REGKEY + OS_LABEL + pIndex.ToString(), pValue);
        }

        public int DMSItemType_Default
        {
            get
            {
                return 0;
            }
        }

        public int DMSItemTypeGet(int pIndex)
        {
            // Same three-step chain as the registry key: indexed entry, then the "-1" entry, then
            // 0.
            return Get(KEY_DMS_ITEM_TYPE + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_TYPE + OS_LABEL + "-1", DMSItemType_Default));
        }

        public void DMSItemTypeSet(int pIndex, int pValue)
        {
            // Writes the indexed type only. The shared "-1" fallback is left untouched unless
            // pIndex is -1.
            Set(KEY_DMS_ITEM_TYPE + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemSite_Default
        {
            get
            {
                return "";
            }
        }

        public string DMSItemSiteGet(int pIndex)
        {
            // Indexed site, falling back to the "-1" site and then to an empty string.
            return Get(KEY_DMS_ITEM_SITE + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_SITE + OS_LABEL + "-1", DMSItemSite_Default));
        }

        public void DMSItemSiteSet(int pIndex, string pValue)
        {
            // Stores the site for one index under the per-label, per-index key.
            Set(KEY_DMS_ITEM_SITE + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemSiteAlias_Default
        {
            get
            {
                return "";
            }
        }

        public string DMSItemSiteAliasGet(int pIndex)
        {
            // Indexed alias, then the "-1" alias, then an empty string.
            return Get(KEY_DMS_ITEM_SITE_ALIAS + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_SITE_ALIAS + OS_LABEL + "-1", DMSItemSiteAlias_Default));
        }

        public void DMSItemSiteAliasSet(int pIndex, string pValue)
        {
            // Writes only the key for pIndex.
            Set(KEY_DMS_ITEM_SITE_ALIAS + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemDocumentLibrary_Default
        {
            get
            {
                return "";
            }
        }

        public string DMSItemDocumentLibraryGet(int pIndex)
        {
            // Indexed library, then the "-1" library, then an empty string.
            return Get(KEY_DMS_ITEM_DOCUMENT_LIBRARY + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_DOCUMENT_LIBRARY + OS_LABEL + "-1", DMSItemDocumentLibrary_Default));
        }

        public void DMSItemDocumentLibrarySet(int pIndex, string pValue)
        {
            // Writes only the key for pIndex.
            Set(KEY_DMS_ITEM_DOCUMENT_LIBRARY + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemDocumentHiddenLibrary_Default
        {
            get
            {
                return "";
            }
        }

        public string DMSItemDocumentHiddenLibraryGet(int pIndex)
        {
            // Indexed hidden library, then the "-1" entry, then an empty string.
            return Get(KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY + OS_LABEL + "-1", DMSItemDocumentHiddenLibrary_Default));
        }

        public void DMSItemDocumentHiddenLibrarySet(int pIndex, string pValue)
        {
            // Writes only the key for pIndex.
            Set(KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY + OS_LABEL + pIndex.ToString(), pValue);
        }

        public string DMSItemLastAccessedFolder_Default
        {
            get
            {
                return "";
            }
        }

        public string DMSItemLastAccessedFolderGet(int pIndex)
        {
            // Indexed last folder, then the "-1" folder, then an empty string. This is independent
            // of the global DMSStoreLastAccessedFolder switch, which this getter does not consult.
            return Get(KEY_DMS_ITEM_LAST_ACCESSED_FOLDER + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_LAST_ACCESSED_FOLDER + OS_LABEL + "-1", DMSItemLastAccessedFolder_Default));
        }

        public void DMSItemLastAccessedFolderSet(int pIndex, string pValue)
        {
            // Writes only the key for pIndex.
            Set(KEY_DMS_ITEM_LAST_ACCESSED_FOLDER + OS_LABEL + pIndex.ToString(), pValue);
        }

        public bool DMSItemCertificateAuthentication_Default
        {
            get
            {
                return false;
            }
        }

        public bool DMSItemCertificateAuthenticationGet(int pIndex)
        {
            // Same chain for a bool: the indexed entry, then the "-1" entry, then false.
            return Get(KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION + OS_LABEL + "-1", DMSItemCertificateAuthentication_Default));
        }

        public void DMSItemCertificateAuthenticationSet(int pIndex, bool pValue)
        {
            // Writes only the key for pIndex.
            Set(KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION + OS_LABEL + pIndex.ToString(), pValue);
        }

        public bool DMSItemClaimsSupported_Default
        {
            get
            {
                return true;
            }
        }

        public bool DMSItemClaimsSupportedGet(int pIndex)
        {
            // Same chain, but the final fallback is true, so claims support counts as on when
            // neither the indexed nor the "-1" entry exists.
            return Get(KEY_DMS_ITEM_CLAIMS_SUPPORTED + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_CLAIMS_SUPPORTED + OS_LABEL + "-1", DMSItemClaimsSupported_Default));
        }

        public void DMSItemClaimsSupportedSet(int pIndex, bool pValue)
        {
            // Writes only the key for pIndex.
            Set(KEY_DMS_ITEM_CLAIMS_SUPPORTED + OS_LABEL + pIndex.ToString(), pValue);
        }

        public bool DMSItemCheckoutOnOpen_Default
        {
            get
            {
                // Unlike the constant defaults above, this default is itself read from storage
                // under KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN, with no OS_LABEL, and only falls
                // back to false when that key is absent.
                return Get(KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN, false);
            }
        }

        public bool DMSItemCheckoutOnOpenGet(int pIndex)
        {
            // There is no "-1" step here. For index 3 the lookup is the "...3" entry, then the
            // stored KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN value, then false.
            return Get(KEY_DMS_ITEM_CHECKOUT_ON_OPEN + OS_LABEL + pIndex.ToString(), DMSItemCheckoutOnOpen_Default);
        }

        public void DMSItemCheckoutOnOpenSet(int pIndex, bool pValue)
        {
            // Writes only the indexed entry. The shared default key read by
            // DMSItemCheckoutOnOpen_Default is not written by this setter.
            Set(KEY_DMS_ITEM_CHECKOUT_ON_OPEN + OS_LABEL + pIndex.ToString(), pValue);
        }

        public bool DMSItemCheckoutOnOpenFromHyperlinks_Default
        {
            get
            {
                // A stored, configurable default like the checkout-on-open one, under its own key,
                // with false as the final fallback.
                return Get(KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN_FROM_HYPERLINKS, false);
            }
        }

        public bool DMSItemCheckoutOnOpenFromHyperlinksGet(int pIndex)
        {
            // Indexed entry first, then the stored hyperlink default, then false, again without a
            // "-1" step.
            return Get(KEY_DMS_ITEM_CHECKOUT_ON_OPEN_FROM_HYPERLINKS + OS_LABEL + pIndex.ToString(), DMSItemCheckoutOnOpenFromHyperlinks_Default);
        }

        public void DMSItemCheckoutOnOpenFromHyperlinksSet(int pIndex, bool pValue)
        {
            // Writes only the indexed hyperlink entry.
            Set(KEY_DMS_ITEM_CHECKOUT_ON_OPEN_FROM_HYPERLINKS + OS_LABEL + pIndex.ToString(), pValue);
        }

        public bool DMSSharePointUseLegacyAuthentication_Default
        {
            get
            {
                // The default is read from storage under
                // KEY_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION and falls back to true, so
                // legacy authentication is on unless a stored value turns it off.
                return Get(KEY_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION, true);
            }
        }

        public bool DMSSharePointUseLegacyAuthenticationGet(int pIndex)
        {
            // For index 1 the lookup is the "...1" entry under the per-label key, then the stored
            // legacy-authentication default, then true. There is no "-1" fallback step.
            return Get(KEY_DMS_SHAREPOINT_USE_LEGACY_AUTHENTICATION + OS_LABEL + pIndex.ToString(), DMSSharePointUseLegacyAuthentication_Default);
        }
        #endregion
        #endregion
        #endregion
    }
}
