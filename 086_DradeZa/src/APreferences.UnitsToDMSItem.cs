/*
 * Holds the application's preference accessors. The type exposes a lazily created shared instance,
 * plus static helpers that turn a UnitsEnu into a metric test, a localized name or a fixed
 * abbreviation. A parser matches localized unit names back to the enum, and BuildKey extends a
 * settings key with a hashed suffix. The rest is mostly pairs of an X_Default property and a
 * read/write property that hand a KEY_ constant and a literal to Get and Set, with enums stored as
 * ints. Many DMS keys get OS_LABEL appended, and the per-item DMS accessors also append the item
 * index and pass a shared entry or stored default as the fallback.
 */
using Mirilix.Utilities.Cryptography;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Text;

namespace DradeZa;

public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
{
    /// <summary>
    /// Shared instance. The first access asks PDFFactory.Worker to create it and caches it in
    /// s_oKeg. Every later access returns that same object until s_oKeg is cleared, so preferences
    /// read through Keg all go through one instance.
    /// </summary>
    public static APreferences Keg
    {
        get
        {
            // The null check is what makes creation lazy. The factory is only consulted when no
            // instance has been cached yet.
            if (s_oKeg == null)
            {
                s_oKeg = PDFFactory.Worker.CreatePreferences();
            }
            return s_oKeg;
        }
    }

    public event UnitsHandler OnUnitsChanged;
    public event SnapToContentHandler OnSnapToContentChanged;
    public event Handler OnPreferencesUpdated;
    public event ReusePropertiesHandler OnReusePropertiesChanged;
    public event UserSettingsLoadedHandler OnUserSettingsLoaded;

    /// <summary>
    /// Only Centimeters and Millimeters count as metric. Inches, Points, Picas and any value
    /// outside the named cases fall to the default branch and return false.
    /// </summary>
    public static bool UnitsAreMetric(UnitsEnu pUnits)
    {
        switch (pUnits)
        {
            case UnitsEnu.Centimeters:
            case UnitsEnu.Millimeters:
                {
                    return true;
                }

            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Returns the localized display name from the application's resources. Inches has no case of
    /// its own: it and any unlisted or out-of-range value land in the default branch, so an
    /// unexpected value shows as inches rather than throwing.
    /// </summary>
    public static string UnitsEnuToString(UnitsEnu pUnitsEnu)
    {
        switch (pUnitsEnu)
        {
            case UnitsEnu.Centimeters:
                {
                    return Properties.Resources.StrCentimeters;
                }

            case UnitsEnu.Millimeters:
                {
                    return Properties.Resources.StrMillimeters;
                }

            case UnitsEnu.Points:
                {
                    return Properties.Resources.StrPoints;
                }

            case UnitsEnu.Picas:
                {
                    return Properties.Resources.StrPicas;
                }

            default:
                {
                    return Properties.Resources.StrInches;
                }
        }
    }

    /// <summary>
    /// Unlike UnitsEnuToString, these abbreviations are fixed literals and are not localized. The
    /// default branch again covers Inches and any unlisted value, giving "in".
    /// </summary>
    public static string UnitsEnuToStringAbbreviated(UnitsEnu pUnitsEnu)
    {
        switch (pUnitsEnu)
        {
            case UnitsEnu.Centimeters:
                {
                    return "cm";
                }

            case UnitsEnu.Millimeters:
                {
                    return "mm";
                }

            case UnitsEnu.Points:
                {
                    return "pt";
                }

            case UnitsEnu.Picas:
                {
                    return "pc";
                }

            default:
                {
                    return "in";
                }
        }
    }

    /// <summary>
    /// Parses a unit name typed or stored in any supported language. For each language key it
    /// builds a CultureInfo and compares the input, ignoring case, against that culture's resource
    /// strings in the order centimeters, inches, millimeters, picas, points. The first match wins.
    /// A null argument throws NullReferenceException at the first comparison, while an empty
    /// language list or a string that matches nothing returns DEFAULT_UNITS.
    /// </summary>
    public UnitsEnu StringToUnitsEnum(string units)
    {
        // The lookup reads the shared translated resource set in Mirilix.Core.Localization, not
        // this assembly's Properties.Resources, so every language listed in SupportedLanguageNames
        // can be checked.
        ResourceManager units2resource = new ResourceManager(typeof(Mirilix.Core.Localization.Properties.Translated.Resources));
        foreach (string langName in LocalizationUtilCore.SupportedLanguageNames.Keys)
        {
            // When the resource manager returns null for a culture, string.Equals returns false
            // and the loop moves on instead of failing.
            if (units.Equals(units2resource.GetString("StrCentimeters", new CultureInfo(langName)), StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitsEnu.Centimeters;
            }

            if (units.Equals(units2resource.GetString("strInches", new CultureInfo(langName)), StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitsEnu.Inches;
            }

            if (units.Equals(units2resource.GetString("StrMillimeters", new CultureInfo(langName)), StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitsEnu.Millimeters;
            }

            if (units.Equals(units2resource.GetString("StrPicas", new CultureInfo(langName)), StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitsEnu.Picas;
            }

            if (units.Equals(units2resource.GetString("StrPoints", new CultureInfo(langName)), StringComparison.InvariantCultureIgnoreCase))
            {
                return UnitsEnu.Points;
            }
        }

        // Reached when no language produced a match, so unknown text quietly maps to the default
        // units instead of raising an error.
        return DEFAULT_UNITS;
    }

    /// <summary>
    /// Builds a settings key from a base key and an optional suffix. An empty or null suffix gives
    /// the base key unchanged. Otherwise the suffix is converted to bytes, hashed with BBMD5,
    /// turned back into a string, hex-encoded by ToPDFStringHex and stripped of its first and last
    /// characters. The result is "base_" plus that hex text, so the raw suffix text never appears
    /// in the key itself.
    /// </summary>
    public static string BuildKey(string pBaseKey, string pSuffixKey)
    {
        if (string.IsNullOrEmpty(pSuffixKey))
        {
            return pBaseKey;
        }

        // Hashing before encoding means the key's suffix depends only on the hash output, not on
        // which characters the caller's suffix contains.
        string tSuffix = PDFUtil.ByteToStr(BBMD5.ComputeHash(PDFUtil.StrToByte(pSuffixKey)));
        tSuffix = PDFUtil.ToPDFStringHex(tSuffix);
        // Assumes ToPDFStringHex returns at least its two enclosing characters. A result shorter
        // than two characters would make Substring throw ArgumentOutOfRangeException.
        tSuffix = tSuffix.Substring(1, tSuffix.Length - 2); // Remove enclosing <>
        // Guard for a hex body that is empty after the brackets are removed. The key then stays
        // the bare base key, with no trailing underscore.
        if (string.IsNullOrEmpty(tSuffix))
        {
            return pBaseKey;
        }

        // Example: base "Foo" with a non-empty suffix yields "Foo_" followed by the hex digits of
        // the suffix's hash.
        StringBuilder tBuffer = new StringBuilder();
        tBuffer.Append(pBaseKey);
        tBuffer.Append('_');
        tBuffer.Append(tSuffix);
        return tBuffer.ToString();
    }

    // Debug settings
    public bool DebugBombarder_Default => false;

    public bool DebugBombarder
    {
        get
        {
            // The literal false matches DebugBombarder_Default. Nothing ties the two together, so
            // a change to the default must be made in both places.
            return Get(KEY_DEBUG_BOMBARDER, false);
        }

        set
        {
            Set(KEY_DEBUG_BOMBARDER, value);
        }
    }

    // General Document Settings
    public Document.SaveTypeEnum DocumentSaveMode_Default => Document.SaveTypeEnum.Publish;

    /// <summary>
    /// Stored as an int and cast back to the enum on read. Any int that was written comes back as
    /// that enum value even if no member has it.
    /// </summary>
    public Document.SaveTypeEnum DocumentSaveMode
    {
        get
        {
            // The literal 1 is the int handed to Get alongside the key. It is written separately
            // from DocumentSaveMode_Default, so keeping the two in step is done by hand.
            return (Document.SaveTypeEnum)Get(KEY_SAVEMODE, 1);
        }

        set
        {
            Set(KEY_SAVEMODE, (int)value);
        }
    }

    public DocumentPageLayoutEnum DocumentPageLayout_Default => DocumentPageLayoutEnum.AutoDetectByPageSize;

    public DocumentPageLayoutEnum DocumentPageLayout
    {
        get
        {
            // Same int-backed pattern. The literal 5 is the value passed with the key, kept
            // separately from DocumentPageLayout_Default.
            return (DocumentPageLayoutEnum)Get(KEY_PAGELAYOUT, 5);
        }
        set
        {
            Set(KEY_PAGELAYOUT, (int)value);
        }
    }

    public int DocumentPageDisplay_Default_old => 0;

    /// <summary>
    /// Reads and writes a separate key from the newer single and continuous display settings, so
    /// values set through one are not seen by the others.
    /// </summary>
    public int DocumentPageDisplay_old
    {
        get
        {
            return Get(KEY_PAGEDISPLAY_OLD, 0);
        }
        set
        {
            Set(KEY_PAGEDISPLAY_OLD, value);
        }
    }

    public DocumentDisplayEnum DocumentSingleDisplay_Default => DocumentDisplayEnum.FitPage;

    public DocumentDisplayEnum DocumentSingleDisplay
    {
        get
        {
            // The single-page and continuous display settings use different keys and different
            // literals, 0 and 1. Each has its own _Default property that must be kept in line with
            // its literal.
            return (DocumentDisplayEnum)Get(KEY_SINGLE_DISPLAY, 0);
        }
        set
        {
            Set(KEY_SINGLE_DISPLAY, (int)value);
        }
    }

    public DocumentDisplayEnum DocumentContinousDisplay_Default => DocumentDisplayEnum.FitWidth;

    public DocumentDisplayEnum DocumentContinuousDisplay
    {
        get
        {
            return (DocumentDisplayEnum)Get(KEY_CONTINUOUS_DISPLAY, 1);
        }
        set
        {
            Set(KEY_CONTINUOUS_DISPLAY, (int)value);
        }
    }

    public bool DocumentRotateAllPagesByDefault_Default => true;

    public bool DocumentRotateAllPagesByDefault
    {
        get
        {
            return Get(KEY_ROTATE_ALL_PAGES_BY_DEFAULT, true);
        }
        set
        {
            Set(KEY_ROTATE_ALL_PAGES_BY_DEFAULT, value);
        }
    }

    public bool DocumentAutoReorderBookmarks_Default => true;

    public bool DocumentAutoReorderBookmarks
    {
        get
        {
            return Get(KEY_AUTO_REORDER_BOOKMARKS, true);
        }
        set
        {
            Set(KEY_AUTO_REORDER_BOOKMARKS, value);
        }
    }

    public bool DocumentPromptLockedFiles_Default => true;

    public bool DocumentPromptLockedFiles
    {
        get
        {
            return Get(KEY_DOCUMENT_PROMPT_LOCKED_FILES, true);
        }
        set
        {
            Set(KEY_DOCUMENT_PROMPT_LOCKED_FILES, value);
        }
    }

    public bool DocumentOpenToLastPagePostion_Default => true;

    public bool DocumentOpenToLastPagePostion
    {
        get
        {
            return Get(KEY_DOCUMENT_OPEN_LAST_PAGE_POSITION, true);
        }
        set
        {
            Set(KEY_DOCUMENT_OPEN_LAST_PAGE_POSITION, value);
        }
    }

    public bool DocumentShowCoverPageSideBySide_Default => false;

    public bool DocumentShowCoverPageSideBySide
    {
        get
        {
            return Get(KEY_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE, false);
        }
        set
        {
            Set(KEY_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE, value);
        }
    }

    public bool RecentFileEnable_Default => true;

    public bool RecentFileEnable
    {
        get
        {
            return Get(KEY_RECENT_FILE_ENABLE, true);
        }
        set
        {
            Set(KEY_RECENT_FILE_ENABLE, value);
        }
    }

    public bool RecentFileShowPreview_Default => true;

    public bool RecentFileShowPreview
    {
        get
        {
            return Get(KEY_RECENT_FILE_SHOW_PREVIEW, true);
        }
        set
        {
            Set(KEY_RECENT_FILE_SHOW_PREVIEW, value);
        }
    }

    public int RecentFileMaxCount_Default => DEFAULT_RECENT_FILE_DISPLAY_LIMIT;

    /// <summary>
    /// Both the getter and RecentFileMaxCount_Default use the same constant, so changing
    /// DEFAULT_RECENT_FILE_DISPLAY_LIMIT updates both.
    /// </summary>
    public int RecentFileMaxCount
    {
        get
        {
            return Get(KEY_RECENT_FILE_DISPLAY_LIMIT, DEFAULT_RECENT_FILE_DISPLAY_LIMIT);
        }
        set
        {
            Set(KEY_RECENT_FILE_DISPLAY_LIMIT, value);
        }
    }

    public RecentFileMaxDaysEnum RecentFileMaxDays_Default => RecentFileMaxDaysEnum._90Days;

    public RecentFileMaxDaysEnum RecentFileMaxDays
    {
        get
        {
            // Unlike the other enum settings, the value passed with the key comes from
            // RecentFileMaxDays_Default cast to int. The default therefore lives in one place.
            return (RecentFileMaxDaysEnum)Get(KEY_RECENT_FILE_HISTORY_LIMIT, (int)RecentFileMaxDays_Default);
        }
        set
        {
            Set(KEY_RECENT_FILE_HISTORY_LIMIT, (int)value);
        }
    }

    public string DefaultRecentFileDataBaseVersion_Default => DEFAULT_RECENT_FILE_DATABSE_VERSION;

    /// <summary>
    /// Kept as a string so the stored text is compared and replaced as-is. The default comes from
    /// the same constant as DefaultRecentFileDataBaseVersion_Default.
    /// </summary>
    public string RecentFileDataBaseVersion
    {
        get
        {
            return Get(KEY_RECENT_FILE_DATABASE_VERSION, DEFAULT_RECENT_FILE_DATABSE_VERSION);
        }
        set
        {
            Set(KEY_RECENT_FILE_DATABASE_VERSION, value);
        }
    }

    public bool DMSProjectsCheckoutOnOpen_Default => false;

    public bool DMSProjectsCheckoutOnOpen
    {
        get
        {
            return Get(KEY_DMS_PROJECT_CHECKOUT_ON_OPEN, false);
        }
        set
        {
            Set(KEY_DMS_PROJECT_CHECKOUT_ON_OPEN, value);
        }
    }

    public bool DMSPromptForCheckinComments_Default => true;

    public bool DMSPromptForCheckinComments
    {
        get
        {
            // OS_LABEL is appended in both the getter and the setter. The two must compose the key
            // identically, or a value that is written would never be read back.
            return Get(KEY_DMS_PROMPT_FOR_CHECKIN_COMMENTS + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_PROMPT_FOR_CHECKIN_COMMENTS + OS_LABEL, value);
        }
    }

    public bool DMSUseDefaultCredentials_Default => true;

    public bool DMSUseDefaultCredentials
    {
        get
        {
            return Get(KEY_DMS_USE_DEFAULT_CREDENTIALS + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_USE_DEFAULT_CREDENTIALS + OS_LABEL, value);
        }
    }

    public bool DMSPromptForCheckoutFromIE_Default => true;

    public bool DMSPromptForCheckoutFromIE
    {
        get
        {
            return Get(KEY_DMS_PROMPT_CHECKOUT_IE + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_PROMPT_CHECKOUT_IE + OS_LABEL, value);
        }
    }

    public bool DMSStoreLastAccessedFolder_Default => true;

    public bool DMSStoreLastAccessedFolder
    {
        get
        {
            return Get(KEY_DMS_STORE_LAST_ACCESSED_FOLDER + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_STORE_LAST_ACCESSED_FOLDER + OS_LABEL, value);
        }
    }

    public bool DMSTestIfSharePointPath_Default => true;

    public bool DMSTestIfSharePointPath
    {
        get
        {
            return Get(KEY_DMS_TEST_IF_SHAREPOINT_PATH + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_TEST_IF_SHAREPOINT_PATH + OS_LABEL, value);
        }
    }

    public bool DMSAdvancedTestIfSharePointPath_Default => false;

    public bool DMSAdvancedTestIfSharePointPath
    {
        get
        {
            return Get(KEY_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH + OS_LABEL, false);
        }
        set
        {
            Set(KEY_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH + OS_LABEL, value);
        }
    }

    public bool DMSWebTabTestIfSharePointPath_Default => false;

    public bool DMSWebTabTestIfSharePointPath
    {
        get
        {
            return Get(KEY_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH + OS_LABEL, false);
        }
        set
        {
            Set(KEY_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH + OS_LABEL, value);
        }
    }

    public string DMSSharePointIgnoreSites_Default => "";

    /// <summary>
    /// This key has no OS_LABEL suffix, unlike the neighbouring DMS settings. It is therefore
    /// stored under the bare constant, shared regardless of OS_LABEL's value.
    /// </summary>
    public string DMSSharePointIgnoreSites
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_SITES_TO_IGNORE, "");
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_SITES_TO_IGNORE, value);
        }
    }

    public bool DMSCacheSharePointFiles_Default => false;

    public bool DMSCacheSharePointFiles
    {
        get
        {
            // Caching uses the OS_LABEL suffix while the other SharePoint settings around it do
            // not. When adding a setting, check which form its existing stored values use before
            // changing the key.
            return Get(KEY_DMS_CACHE_SHAREPOINT_FILES + OS_LABEL, false);
        }
        set
        {
            Set(KEY_DMS_CACHE_SHAREPOINT_FILES + OS_LABEL, value);
        }
    }

    public bool DMSSharePointUseExistingCookies_Default => true;

    public bool DMSSharePointUseExistingCookies
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_USE_EXISTING_COOKIES, true);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_USE_EXISTING_COOKIES, value);
        }
    }

    public bool DMSSharePointDefaultFileFilterPDF_Default => true;

    public bool DMSSharePointDefaultFileFilterPDF
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_FILE_FILTER_PDF, true);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_FILE_FILTER_PDF, value);
        }
    }

    public int DMSWebTimeout_Default => 120;

    public int DMSWebTimeout
    {
        get
        {
            // The number 120 appears both here and in DMSWebTimeout_Default. Its unit is not
            // stated by this code.
            return Get(KEY_DMS_WEB_TIMEOUT + OS_LABEL, 120);
        }
        set
        {
            Set(KEY_DMS_WEB_TIMEOUT + OS_LABEL, value);
        }
    }

    public bool DMSDisableLoginIteration_Default => false;

    public bool DMSDisableLoginIteration
    {
        get
        {
            return Get(KEY_DMS_SP_DISABLE_LOGIN_ITERATION, false);
        }
        set
        {
            Set(KEY_DMS_SP_DISABLE_LOGIN_ITERATION, value);
        }
    }

    public bool DMSSharePointExtraLogging_Default => false;

    public bool DMSSharePointExtraLogging
    {
        get
        {
            return Get(KEY_DMS_SP_EXTRA_LOGGING, false);
        }
        set
        {
            Set(KEY_DMS_SP_EXTRA_LOGGING, value);
        }
    }

    public bool DMSToolbarIntegrationOnly_Default => false;

    public bool DMSToolbarIntegrationOnly
    {
        get
        {
            return Get(KEY_DMS_TOOLBAR_INTEGRATION_ONLY + OS_LABEL, false);
        }
        set
        {
            Set(KEY_DMS_TOOLBAR_INTEGRATION_ONLY + OS_LABEL, value);
        }
    }

    public bool DMSShowSelectionDialog_Default => false;

    public bool DMSShowSelectionDialog
    {
        get
        {
            return Get(KEY_DMS_SELECTION_DIALOG + OS_LABEL, false);
        }
        set
        {
            Set(KEY_DMS_SELECTION_DIALOG + OS_LABEL, value);
        }
    }

    public bool DMSAutoDetectProjectWise_Default => true;

    public bool DMSAutoDetectProjectWise
    {
        get
        {
            return Get(KEY_DMS_AUTODETECT_PROJECTWISE + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_AUTODETECT_PROJECTWISE + OS_LABEL, value);
        }
    }

    public bool DMSProjectWisePreloadDatasources_Default => true;

    public bool DMSProjectWisePreloadDatasources
    {
        get
        {
            return Get(KEY_DMS_PROJECTWISE_PRELOAD_DATASOURCES + OS_LABEL, true);
        }
        set
        {
            Set(KEY_DMS_PROJECTWISE_PRELOAD_DATASOURCES + OS_LABEL, value);
        }
    }

    public bool DMSSharePointXmlDebug_Default => false;

    public bool DMSSharePointXmlDebug
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_XML_DEBUG, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_XML_DEBUG, value);
        }
    }

    public bool DMSSharePointAlwaysGetMetadata_Default => false;

    public bool DMSSharePointAlwaysGetMetadata
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_ALWAYS_GET_METADATA, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_ALWAYS_GET_METADATA, value);
        }
    }

    public bool DMSSharePointIgnoreHiddenPaths_Default => false;

    public bool DMSSharePointIgnoreHiddenPaths
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS, value);
        }
    }

    public bool DMSSharePointSelectivelyTrimHiddenPath_Default => false;

    public bool DMSSharePointSelectivelyTrimHiddenPath
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH, value);
        }
    }

    public int DMSSharePointMaxQueryFiles_Default => 100;

    /// <summary>
    /// The limits 100, 250 and 100 on these SharePoint settings are plain ints with no range check
    /// in either accessor. Zero, negative or very large values are stored and returned as given.
    /// </summary>
    public int DMSSharePointMaxQueryFiles
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_MAX_QUERY_FILES, 100);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_MAX_QUERY_FILES, value);
        }
    }

    public int DMSSharePointRowsPerPage_Default => 250;

    public int DMSSharePointRowsPerPage
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_ROWS_PER_PAGE, 250);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_ROWS_PER_PAGE, value);
        }
    }

    public int DMSSharePointPeopleMax_Default => 100;

    public int DMSSharePointPeopleMax
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_MAX_PEOPLE, 100);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_MAX_PEOPLE, value);
        }
    }

    public bool DMSSharePointLegacyRecursiveQuery_Default => false;

    public bool DMSSharePointLegacyRecursiveQuery
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY, value);
        }
    }

    public bool DMSSharePointAllowMetadataLookup_Default => true;

    public bool DMSSharePointAllowMetadataLookup
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP, true);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP, value);
        }
    }

    public bool DMSSharePerFolderRecursiveQuery_Default => false;

    public bool DMSSharePerFolderRecursiveQuery
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY, value);
        }
    }

    public bool DMSSharePointUseDefaultUserAgent_Default => false;

    public bool DMSSharePointUseDefaultUserAgent
    {
        get
        {
            return Get(KEY_DMS_SHAREPOINT_USE_DEFAULT_USERAGENT, false);
        }
        set
        {
            Set(KEY_DMS_SHAREPOINT_USE_DEFAULT_USERAGENT, value);
        }
    }

    public int DMSItemActiveIndex_Default => 0;

    /// <summary>
    /// Index and count are kept per OS_LABEL, matching the per-item keys below, which also carry
    /// OS_LABEL.
    /// </summary>
    public int DMSItemActiveIndex
    {
        get
        {
            return Get(KEY_DMS_ITEM_ACTIVE_INDEX + OS_LABEL, 0);
        }
        set
        {
            Set(KEY_DMS_ITEM_ACTIVE_INDEX + OS_LABEL, value);
        }
    }

    public int DMSItemCount_Default => 0;

    public int DMSItemCount
    {
        get
        {
            return Get(KEY_DMS_ITEM_COUNT + OS_LABEL, 0);
        }
        set
        {
            Set(KEY_DMS_ITEM_COUNT + OS_LABEL, value);
        }
    }

    // DocumentManagementIntegrated Item Settings - these are stored by index (you should use DMSItemCount to determine the number of stored items)
    public string DMSItemRegKey_Default => "";

    /// <summary>
    /// Item keys are KEY_DMS_ITEM_REGKEY + OS_LABEL + the index text. The value passed as fallback
    /// is itself read from the same key with "-1" in place of the index, then "" if that is also
    /// unset. For index 2, the indexed key ends in "2" and the shared entry ends in "-1". The inner
    /// Get runs on every call, even when the indexed entry exists.
    /// </summary>
    public string DMSItemRegKeyGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_REGKEY + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_REGKEY + OS_LABEL + "-1", ""));
    }

    /// <summary>
    /// Writes only the indexed key. Calling it with index -1 writes the shared entry that every
    /// index reads through the getter, given the usual "-" negative sign in int.ToString.
    /// </summary>
    public void DMSItemRegKeySet(int pIndex, string pValue)
    {
        Set(KEY_DMS_ITEM_REGKEY + OS_LABEL + pIndex.ToString(), pValue);
    }

    public int DMSItemType_Default => 0;

    /// <summary>
    /// Same two-level lookup as the other item getters, with 0 as the last resort. The index is not
    /// range-checked, so any int, including ones beyond DMSItemCount, builds a key.
    /// </summary>
    public int DMSItemTypeGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_TYPE + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_TYPE + OS_LABEL + "-1", 0));
    }

    public void DMSItemTypeSet(int pIndex, int pValue)
    {
        Set(KEY_DMS_ITEM_TYPE + OS_LABEL + pIndex.ToString(), pValue);
    }

    public string DMSItemSite_Default => "";

    /// <summary>
    /// The per-item string getters for site, alias, library, hidden library and last folder all
    /// follow the same pattern. They read the indexed key, then the shared "-1" key, then "".
    /// </summary>
    public string DMSItemSiteGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_SITE + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_SITE + OS_LABEL + "-1", ""));
    }

    public void DMSItemSiteSet(int pIndex, string pValue)
    {
        Set(KEY_DMS_ITEM_SITE + OS_LABEL + pIndex.ToString(), pValue);
    }

    public string DMSItemSiteAlias_Default => "";

    public string DMSItemSiteAliasGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_SITE_ALIAS + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_SITE_ALIAS + OS_LABEL + "-1", ""));
    }

    public void DMSItemSiteAliasSet(int pIndex, string pValue)
    {
        Set(KEY_DMS_ITEM_SITE_ALIAS + OS_LABEL + pIndex.ToString(), pValue);
    }

    public string DMSItemDocumentLibrary_Default => "";

    public string DMSItemDocumentLibraryGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_DOCUMENT_LIBRARY + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_DOCUMENT_LIBRARY + OS_LABEL + "-1", ""));
    }

    public void DMSItemDocumentLibrarySet(int pIndex, string pValue)
    {
        Set(KEY_DMS_ITEM_DOCUMENT_LIBRARY + OS_LABEL + pIndex.ToString(), pValue);
    }

    public string DMSItemDocumentHiddenLibrary_Default => "";

    public string DMSItemDocumentHiddenLibraryGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY + OS_LABEL + "-1", ""));
    }

    public void DMSItemDocumentHiddenLibrarySet(int pIndex, string pValue)
    {
        Set(KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY + OS_LABEL + pIndex.ToString(), pValue);
    }

    public string DMSItemLastAccessedFolder_Default => "";

    public string DMSItemLastAccessedFolderGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_LAST_ACCESSED_FOLDER + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_LAST_ACCESSED_FOLDER + OS_LABEL + "-1", ""));
    }

    public void DMSItemLastAccessedFolderSet(int pIndex, string pValue)
    {
        Set(KEY_DMS_ITEM_LAST_ACCESSED_FOLDER + OS_LABEL + pIndex.ToString(), pValue);
    }

    public bool DMSItemCertificateAuthentication_Default => false;

    public bool DMSItemCertificateAuthenticationGet(int pIndex)
    {
        // Boolean variant of the same lookup. An item reads false when neither its own entry nor
        // the "-1" entry supplies a value.
        return Get(KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION + OS_LABEL + "-1", false));
    }

    public void DMSItemCertificateAuthenticationSet(int pIndex, bool pValue)
    {
        Set(KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION + OS_LABEL + pIndex.ToString(), pValue);
    }

    public bool DMSItemClaimsSupported_Default => true;

    public bool DMSItemClaimsSupportedGet(int pIndex)
    {
        // Here the last-resort value is true, matching DMSItemClaimsSupported_Default, so items
        // default to supporting claims.
        return Get(KEY_DMS_ITEM_CLAIMS_SUPPORTED + OS_LABEL + pIndex.ToString(), Get(KEY_DMS_ITEM_CLAIMS_SUPPORTED + OS_LABEL + "-1", true));
    }

    public void DMSItemClaimsSupportedSet(int pIndex, bool pValue)
    {
        Set(KEY_DMS_ITEM_CLAIMS_SUPPORTED + OS_LABEL + pIndex.ToString(), pValue);
    }

    /// <summary>
    /// Unlike the constant defaults above, this default is read from its own stored key, with no
    /// OS_LABEL and no index. Writing that key changes the default for every item that has no entry
    /// of its own.
    /// </summary>
    public bool DMSItemCheckoutOnOpen_Default => Get(KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN, false);

    public bool DMSItemCheckoutOnOpenGet(int pIndex)
    {
        // Falls back to the stored default rather than to a "-1" entry, so the "-1" convention
        // does not apply to this setting.
        return Get(KEY_DMS_ITEM_CHECKOUT_ON_OPEN + OS_LABEL + pIndex.ToString(), DMSItemCheckoutOnOpen_Default);
    }

    public void DMSItemCheckoutOnOpenSet(int pIndex, bool pValue)
    {
        Set(KEY_DMS_ITEM_CHECKOUT_ON_OPEN + OS_LABEL + pIndex.ToString(), pValue);
    }

    /// <summary>
    /// Same stored-default scheme as DMSItemCheckoutOnOpen_Default, under a separate key, so
    /// checkout on open from hyperlinks can default differently from ordinary opens.
    /// </summary>
    public bool DMSItemCheckoutOnOpenFromHyperlinks_Default => Get(KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN_FROM_HYPERLINKS, false);

    public bool DMSItemCheckoutOnOpenFromHyperlinksGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_CHECKOUT_ON_OPEN_FROM_HYPERLINKS + OS_LABEL + pIndex.ToString(), DMSItemCheckoutOnOpenFromHyperlinks_Default);
    }

    public void DMSItemCheckoutOnOpenFromHyperlinksSet(int pIndex, bool pValue)
    {
        Set(KEY_DMS_ITEM_CHECKOUT_ON_OPEN_FROM_HYPERLINKS + OS_LABEL + pIndex.ToString(), pValue);
    }

    /// <summary>
    /// A stored default read from the base authentication key itself, with no OS_LABEL or index,
    /// and 0 when nothing is stored there.
    /// </summary>
    public int DMSItemAuthentication_Default => Get(KEY_DMS_ITEM_AUTHENTICATION, 0);

    /// <summary>
    /// The per-item key extends the base authentication key with OS_LABEL and the index. When an
    /// item has no entry of its own, its value comes from the base key through
    /// DMSItemAuthentication_Default.
    /// </summary>
    public int DMSItemAuthenticationGet(int pIndex)
    {
        return Get(KEY_DMS_ITEM_AUTHENTICATION + OS_LABEL + pIndex.ToString(), DMSItemAuthentication_Default);
    }
}
