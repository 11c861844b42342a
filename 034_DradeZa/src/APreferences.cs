/*
 * Defines the vocabulary of the preferences class: several hundred key strings written as dotted
 * 'Group.Name' text, most paired with a DEFAULT_ value of the matching type, plus export markers,
 * page-size codes and a set of static cache fields. Literal defaults are const. Defaults that need
 * work at run time, such as the login name, localized strings, folder paths and colors turned into
 * ints with ToArgb, are static readonly and are computed once, when the type is first initialized.
 * Static fields belong to the type, so s_oDictionary and the s_ caches each hold one value shared
 * by every APreferences object in the process.
 */
using Mirilix.Core.NORTEVEX.Loader;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.OpenLocationHelpers;
using Mirilix.Core.XFA;
using DradeZa;
using DradeZa.Basic;
using DradeZa.Event;
using DradeZa.Fonts;
using DradeZa.Security;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Utilities;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, System.ComponentModel.INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        /// <summary>
        /// Static field typed as the class itself, so it is one slot for the whole process rather
        /// than one per object. It starts null, and code reading it has to cope with that until
        /// something assigns it.
        /// </summary>
        private static APreferences s_oKeg;
        /// <summary>
        /// These export markers are public const, so another assembly that reads them keeps the
        /// literal it was built against; a change here reaches such callers only after they are
        /// rebuilt. EXPORT_VERSION is a double: written with ToString() under the invariant culture
        /// it appears as '2', not '2.0', so a version check should parse and compare the number
        /// rather than the text.
        /// </summary>
        public const string EXPORT_KEY_HEADER = "RevuPreferenceDictionary";
        public const string EXPORT_KEY_VERSION = "Version";
        public const string EXPORT_KEY_MERGE = "Merge";
        public const double EXPORT_VERSION = 2.0;
        /// <summary>
        /// From here on, most settings come as a pair: KEY_X holds the dotted text that names the
        /// setting, and DEFAULT_X holds the fallback value in the setting's own type, whether bool,
        /// int, float, string or an enum. Pairing is by name only, since the order in which
        /// constants are declared has no effect.
        /// </summary>
        private const string KEY_DEBUG_BOMBARDER = "Debug.Bombarder";
        private const bool DEFAULT_DEBUG_BOMBARDER = false;
        /// <summary>
        /// The save mode is a bare int, 1 by default, so what each number means is settled wherever
        /// the value is interpreted, not by an enum in this declaration.
        /// </summary>
        private const string KEY_SAVEMODE = "General.SaveMode";
        private const int DEFAULT_SAVEMODE = 1;
        private const string KEY_PAGELAYOUT = "Document.PageLayout";
        private const DocumentPageLayoutEnum DEFAULT_PAGELAYOUT = DocumentPageLayoutEnum.AutoDetectByPageSize;
        /// <summary>
        /// The _OLD key keeps its own text and an int default next to the two enum-valued display
        /// keys that follow. The three texts differ, so an exact-text lookup cannot confuse a value
        /// kept under one with the others.
        /// </summary>
        private const string KEY_PAGEDISPLAY_OLD = "Document.PageDisplay";
        private const int DEFAULT_PAGEDISPLAY_OLD = 0;
        private const string KEY_SINGLE_DISPLAY = "Document.SingleDisplay";
        private const DocumentDisplayEnum DEFAULT_SINGLE_DISPLAY = DocumentDisplayEnum.FitPage;
        private const string KEY_CONTINUOUS_DISPLAY = "Document.ContinuousDisplay";
        private const DocumentDisplayEnum DEFAULT_CONTINUOUS_DISPLAY = DocumentDisplayEnum.FitWidth;
        private const string KEY_ROTATE_ALL_PAGES_BY_DEFAULT = "Document.RotateAllPagesByDefault";
        private const bool DEFAULT_ROTATE_ALL_PAGES_BY_DEFAULT = true;
        private const string KEY_AUTO_REORDER_BOOKMARKS = "Document.AutoReorderBookmarks";
        private const bool DEFAULT_AUTO_REORDER_BOOKMARKS = true;
        /// <summary>
        /// The key text reads 'Document.PropmtLockedFiles'. The string, not the constant name, is
        /// the key, so a differently spelled string would name a different setting and would not
        /// match values kept under this one.
        /// </summary>
        private const string KEY_DOCUMENT_PROMPT_LOCKED_FILES = "Document.PropmtLockedFiles";
        private const bool DEFAULT_DOCUMENT_PROMPT_LOCKED_FILES = true;
        private const string KEY_DOCUMENT_OPEN_LAST_PAGE_POSITION = "Document.OpenLastPagePosition";
        private const bool DEFAULT_DOCUMENT_OPEN_LAST_PAGE_POSITION = true;
        private const string KEY_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE = "Document.ShowCoverPageSideBySide";
        private const bool DEFAULT_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE = false;
        private const string KEY_RECENT_FILE_ENABLE = "FileManager.RecentEnable";
        private const bool DEFAULT_RECENT_FILE_ENABLE = true;
        private const string KEY_RECENT_FILE_SHOW_PREVIEW = "FileManager.RecentShowPreview";
        private const bool DEFAULT_RECENT_FILE_SHOW_PREVIEW = true;
        /// <summary>
        /// Two separate limits: a count, 20 by default, and an age bucket from
        /// RecentFileMaxDaysEnum, the 90-day member by default. Neither default depends on the
        /// other.
        /// </summary>
        private const string KEY_RECENT_FILE_DISPLAY_LIMIT = "FileManager.RecentMaxCount";
        private const int DEFAULT_RECENT_FILE_DISPLAY_LIMIT = 20;
        private const string KEY_RECENT_FILE_HISTORY_LIMIT = "FileManager.RecentMaxDays";
        private const RecentFileMaxDaysEnum DEFAULT_RECENT_FILE_HISTORY_LIMIT = RecentFileMaxDaysEnum._90Days;
        /// <summary>
        /// The database version is text, '3.5', not a number. Ordering it against another version
        /// string needs parsing first, because an ordinal text comparison puts '10.0' before '3.5'
        /// ('1' sorts before '3').
        /// </summary>
        private const string KEY_RECENT_FILE_DATABASE_VERSION = "FileManager.RecentDataBaseVersion";
        private const string DEFAULT_RECENT_FILE_DATABSE_VERSION = "3.5";
        private const string KEY_DMS_PROJECT_CHECKOUT_ON_OPEN = "DocManSysProject.CheckOutOnOpen";
        private const bool DEFAULT_DMS_PROJECT_CHECKOUT_ON_OPEN = false;
        private const string KEY_DMS_PROMPT_FOR_CHECKIN_COMMENTS = "DocManSys.PromptForCheckinComments";
        private const bool DEFAULT_DMS_PROMPT_FOR_CHECKIN_COMMENTS = true;
        private const string KEY_DMS_USE_DEFAULT_CREDENTIALS = "DocManSys.UseDefaultCredentials";
        private const bool DEFAULT_DMS_USE_DEFAULT_CREDENTIALS = true;
        private const string KEY_DMS_PROMPT_CHECKOUT_IE = "DocManSys.PromptForCheckoutFromIE";
        private const bool DEFAULT_DMS_PROMPT_CHECKOUT_IE = true;
        private const string KEY_DMS_STORE_LAST_ACCESSED_FOLDER = "DocManSys.StoreLastAccessedFolder";
        private const bool DEFAULT_DMS_STORE_LAST_ACCESSED_FOLDER = true;
        /// <summary>
        /// Three separate SharePoint path tests, each with its own key. The plain test defaults to
        /// true, while the advanced and web-tab variants default to false, so turning one on leaves
        /// the others as they are.
        /// </summary>
        private const string KEY_DMS_TEST_IF_SHAREPOINT_PATH = "DocManSys.TestIfSharePointPath";
        private const bool DEFAULT_DMS_TEST_IF_SHAREPOINT_PATH = true;
        private const string KEY_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH = "DocManSys.AdvancedTestIfSharePointPath";
        private const bool DEFAULT_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH = false;
        private const string KEY_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH = "DocManSys.WebTabTestIfSharePointPath";
        private const bool DEFAULT_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH = false;
        private const string KEY_DMS_SHAREPOINT_SITES_TO_IGNORE = "DocManSys.SharePointIgnoreSites";
        private const string DEFAULT_DMS_SHAREPOINT_SITES_TO_IGNORE = "";
        private const string KEY_DMS_CACHE_SHAREPOINT_FILES = "DocManSys.CacheSharePointFiles";
        private const bool DEFAULT_DMS_CACHE_SHAREPOINT_FILES = false;
        private const string KEY_DMS_SHAREPOINT_USE_EXISTING_COOKIES = "DocManSys.SharePointUseExistingCookies";
        private const bool DEFAULT_DMS_SHAREPOINT_USE_EXISTING_COOKIES = true;
        private const string KEY_DMS_SHAREPOINT_FILE_FILTER_PDF = "DocManSys.DefaultFileFilterPDF";
        private const bool DEFAULT_DMS_SHAREPOINT_FILE_FILTER_PDF = true;
        /// <summary>
        /// The web timeout default of 120 is a bare int with no unit in its declaration.
        /// </summary>
        private const string KEY_DMS_WEB_TIMEOUT = "DocManSys.WebTimeout";
        private const int DEFAULT_DMS_WEB_TIMEOUT = 120;
        private const string KEY_DMS_SP_DISABLE_LOGIN_ITERATION = "DocManSys.DisableLoginIteration";
        private const bool DEFAULT_DMS_SP_DISABLE_LOGIN_ITERATION = false;
        private const string KEY_DMS_SP_EXTRA_LOGGING = "DocManSys.ExtraSharePointLogging";
        private const bool DEFAULT_DMS_SP_EXTRA_LOGGING = false;
        private const string KEY_DMS_TOOLBAR_INTEGRATION_ONLY = "DocManSys.ToolbarIntegrationOnly";
        private const bool DEFAULT_DMS_TOOLBAR_INTEGRATION_ONLY = false;
        private const string KEY_DMS_SELECTION_DIALOG = "DocManSys.SelectionDialog";
        private const bool DEFAULT_DMS_SELECTION_DIALOG = false;
        private const string KEY_DMS_AUTODETECT_PROJECTWISE = "DocManSys.AutoDetectProjectWise";
        private const bool DEFAULT_DMS_AUTODETECT_PROJECTWISE = true;
        private const string KEY_DMS_PROJECTWISE_PRELOAD_DATASOURCES = "DocManSys.ProjectWisePreloadDatasources";
        private const bool DEFAULT_DMS_PROJECTWISE_PRELOAD_DATASOURCES = true;
        private const string KEY_DMS_SHAREPOINT_XML_DEBUG = "DocManSys.SharePointXmlDebug";
        private const bool DEFAULT_DMS_SHAREPOINT_XML_DEBUG = false;
        private const string KEY_DMS_SHAREPOINT_ALWAYS_GET_METADATA = "DocManSys.SharePointAlwaysGetMetadata";
        private const bool DEFAULT_DMS_SHAREPOINT_ALWAYS_GET_METADATA = false;
        private const string KEY_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS = "DocManSys.SharePointIgnoreHiddenPaths";
        private const bool DEFAULT_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS = false;
        private const string KEY_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH = "DocManSys.SharePointSelectivelyTrimHiddenPath";
        private const bool DEFAULT_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH = false;
        /// <summary>
        /// Three independent numeric caps for SharePoint queries: 100 files per query, 250 rows per
        /// page and 100 people. Each has its own key and default, so changing one does not adjust
        /// the others.
        /// </summary>
        private const string KEY_DMS_SHAREPOINT_MAX_QUERY_FILES = "DocManSys.SharePointMaxQueryFiles";
        private const int DEFAULT_DMS_SHAREPOINT_MAX_QUERY_FILES = 100;
        private const string KEY_DMS_SHAREPOINT_ROWS_PER_PAGE = "DocManSys.SharePointRowsPerPage";
        private const int DEFAULT_DMS_SHAREPOINT_ROWS_PER_PAGE = 250;
        private const string KEY_DMS_SHAREPOINT_MAX_PEOPLE = "DocManSys.SharePointPeopleMax";
        private const int DEFAULT_DMS_SHAREPOINT_MAX_PEOPLE = 100;
        private const string KEY_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP = "DocManSys.SharePointAllowMetadataLookup";
        private const bool DEFAULT_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP = true;
        private const string KEY_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY = "DocManSys.SharePointLegacyRecursiveQuery";
        private const bool DEFAULT_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY = false;
        private const string KEY_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY = "DocManSys.SharePointPerFolderRecursiveQuery";
        private const bool DEFAULT_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY = false;
        private const string KEY_DMS_SHAREPOINT_USE_DEFAULT_USERAGENT = "DocManSys.SharePointDefaultUserAgent";
        private const bool DEFAULT_SHAREPOINT_USE_DEFAULT_USERAGENT = false;
        /// <summary>
        /// ActiveIndex and Count are whole keys, both defaulting to 0, while the item keys below
        /// end in a dot, leaving room for a suffix. If an item index is appended, for example 2 to
        /// KEY_DMS_ITEM_SITE, the result is 'DocManSys.Site.2', so the trailing dot must stay for
        /// joined keys to keep that shape.
        /// </summary>
        private const string KEY_DMS_ITEM_ACTIVE_INDEX = "DocManSys.ActiveIndex";
        private const int DEFAULT_DMS_ITEM_ACTIVE_INDEX = 0;
        private const string KEY_DMS_ITEM_COUNT = "DocManSys.Count";
        private const int DEFAULT_DMS_ITEM_COUNT = 0;
        private const string KEY_DMS_ITEM_REGKEY = "DocManSys.RegKey.";
        private const string DEFAULT_DMS_ITEM_REGKEY = "";
        /// <summary>
        /// Despite TYPE in the constant name, the key text is 'DocManSys.VersionNumber.', a dotted
        /// prefix like the neighbouring item keys, with an int default of 0.
        /// </summary>
        private const string KEY_DMS_ITEM_TYPE = "DocManSys.VersionNumber.";
        private const int DEFAULT_DMS_ITEM_TYPE = 0;
        private const string KEY_DMS_ITEM_SITE = "DocManSys.Site.";
        private const string DEFAULT_DMS_ITEM_SITE = "";
        private const string KEY_DMS_ITEM_SITE_ALIAS = "DocManSys.SiteAlias.";
        private const string DEFAULT_DMS_ITEM_SITE_ALIAS = "";
        private const string KEY_DMS_ITEM_DOCUMENT_LIBRARY = "DocManSys.DocumentLibrary.";
        private const string DEFAULT_DMS_ITEM_DOCUMENT_LIBRARY = "";
        private const string KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY = "DocManSys.DocumentHiddenLibrary.";
        private const string DEFAULT_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY = "";
        private const string KEY_DMS_ITEM_LAST_ACCESSED_FOLDER = "DocManSys.LastAccessedLibraryPath.";
        private const string DEFAULT_DMS_ITEM_LAST_ACCESSED_FOLDER = "";
        private const string KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION = "DocManSys.CertificateAuthentication.";
        private const bool DEFAULT_DMS_ITEM_CERTIFICATE_AUTHENTICATION = false;
        private const string KEY_DMS_ITEM_CLAIMS_SUPPORTED = "DocManSys.ClaimsSupported.";
        private const bool DEFAULT_DMS_ITEM_CLAIMS_SUPPORTED = true;
        /// <summary>
        /// The per-item checkout keys end in a dot and have no DEFAULT_ constant of their own. Each
        /// instead has a plain companion key, 'DocManSys.DefaultCheckoutOnOpen' and
        /// 'DocManSys.DefaultCheckoutOnOpenFromHyperlinks', whose bool default is false.
        /// </summary>
        private const string KEY_DMS_ITEM_CHECKOUT_ON_OPEN = "DocManSys.CheckoutOnOpen.";
        private const string KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN = "DocManSys.DefaultCheckoutOnOpen";
        private const bool DEFAULT_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN = false;
        /// <summary>
        /// The per-item text is spelled 'CheckcoutOnOpenFromHyperlinks.', while its companion below
        /// is 'DefaultCheckoutOnOpenFromHyperlinks'. The two are distinct strings, so one cannot be
        /// built from the other just by adding or removing 'Default'.
        /// </summary>
        private const string KEY_DMS_ITEM_CHECKOUT_ON_OPEN_FROM_HYPERLINKS = "DocManSys.CheckcoutOnOpenFromHyperlinks.";
        private const string KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN_FROM_HYPERLINKS = "DocManSys.DefaultCheckoutOnOpenFromHyperlinks";
        private const bool DEFAULT_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN_FROM_HYPERLINKS = false;
        /// <summary>
        /// Go by the key text here. The constant with DEFAULT in its name holds
        /// 'DocManSys.UseLegacyAuthentication', and the one without it holds
        /// 'DocManSys.DefaultUseLegacyAuthentication'. Both share the single bool default, true,
        /// declared just below them.
        /// </summary>
        private const string KEY_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION = "DocManSys.UseLegacyAuthentication";
        private const string KEY_DMS_SHAREPOINT_USE_LEGACY_AUTHENTICATION = "DocManSys.DefaultUseLegacyAuthentication";
        private const bool DEFAULT_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION = true;
        /// <summary>
        /// Login name and password use the same per-item prefix form as the site keys, ending in a
        /// dot so an item suffix can follow.
        /// </summary>
        private const string KEY_DMS_ITEM_LOGINNAME = "DocManSys.LoginName.";
        private const string DEFAULT_DMS_ITEM_LOGINNAME = "";
        private const string KEY_DMS_ITEM_PASSWORD = "DocManSys.Password.";
        private const string DEFAULT_DMS_ITEM_PASSWORD = "";
        /// <summary>
        /// Storage mode and its version are two separate plain int settings, defaulting to 1 and 0.
        /// </summary>
        private const string KEY_DMS_DESIRED_STORAGE_MODE = "DocManSys.DesiredStorageMode";
        private const int DEFAULT_DMS_DESIRED_STORAGE_MODE = 1;
        private const string KEY_DMS_STORAGE_MODE_VERSION = "DocManSys.StorageModeVersion";
        private const int DEFAULT_DMS_STORAGE_MODE_VERSION = 0;
        /// <summary>
        /// The six insert-page bools here all default to false. The key text 'IncludeBookMarks' has
        /// a capital M, and keys are matched as written.
        /// </summary>
        private const string KEY_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS = "DocInsertPages.IncludeBookMarks";
        private const bool DEFAULT_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS = false;
        private const string KEY_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS = "DocInsertPages.IncludeFileAttachments";
        private const bool DEFAULT_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS = false;
        private const string KEY_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES = "DocInsertPages.MergeDocProperties";
        private const bool DEFAULT_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES = false;
        private const string KEY_DOC_INSERT_PAGES_MERGE_LAYERS = "DocInsertPages.MergeLayers";
        private const bool DEFAULT_DOC_INSERT_PAGES_MERGE_LAYERS = false;
        private const string KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME = "DocInsertPages.UseFileNameAsLayerName";
        private const bool DEFAULT_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME = false;
        private const string KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL = "DocInsertPages.UseFileNameAsPageLabel";
        private const bool DEFAULT_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL = false;
        private const string KEY_DOC_REPLACE_PAGES_CONTENT_ONLY = "DocReplacePages.ContentOnly";
        private const bool DEFAULT_DOC_REPLACE_PAGES_CONTENT_ONLY = false;
        /// <summary>
        /// Placement and relative-to position are bare ints defaulting to 0. Blank pages have a
        /// separate pair under the 'DocInsertBlankPage.' group, so the two sets are stored apart.
        /// </summary>
        private const string KEY_DOC_INSERT_PAGES_PLACEMENT = "DocInsertPages.InsertPlacement";
        private const int DEFAULT_DOC_INSERT_PAGES_PLACEMENT = 0;
        private const string KEY_DOC_INSERT_PAGES_INSERT_RELATIVE_TO = "DocInsertPages.InsertRelativeTo";
        private const int DEFAULT_DOC_INSERT_PAGES_INSERT_RELATIVE_TO = 0;
        private const string KEY_DOC_INSERT_BLANK_PAGE_PLACEMENT = "DocInsertBlankPage.InsertPlacement";
        private const int DEFAULT_DOC_INSERT_BLANK_PAGE_PLACEMENT = 0;
        private const string KEY_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO = "DocInsertBlankPage.InsertRelativeTo";
        private const int DEFAULT_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO = 0;
        private const string KEY_USERNAME = "General.UserName";
        /// <summary>
        /// Evaluated once at type initialization. When Features.DEMO is false it takes
        /// Environment.UserName, the account name of the user running the process; otherwise it
        /// takes a fixed display string. Being static readonly, it does not follow a later change
        /// of account.
        /// </summary>
        private static readonly string DEFAULT_USERNAME = !Features.DEMO ? Environment.UserName : "Mirilix User";
        private const string KEY_TIFF_DIR = "QuickTiff.QuickTiffFileDir";
        /// <summary>
        /// A const string can be null, and this default is. Code that consumes the folder setting
        /// has to handle null rather than assume a usable path; the exchange-domain default below
        /// is null too.
        /// </summary>
        private const string DEFAULT_TIFF_DIR = null;
        private const string KEY_DOC_RECOVERY = "General.DocRecovery";
        private const bool DEFAULT_DOC_RECOVERY = true;
        private const string KEY_AUTO_COMPLETE = "General.AutoComplete";
        private const bool DEFAULT_AUTO_COMPLETE = true;
        private const string KEY_FIND_HYPERLINKS_IN_PDF = "General.FindHyperlinksInPDF";
        private const bool DEFAULT_FIND_HYPERLINKS_IN_PDF = true;
        private const string KEY_MULTI_REVU = "General.MultiRevu";
        private const bool DEFAULT_MULTI_REVU = true;
        private const string KEY_EXCHANGE_DOMAIN = "General.ExchangeDomain";
        private const string DEFAULT_EXCHANGE_DOMAIN = null;
        /// <summary>
        /// KEY_UNITS has no DEFAULT_ constant beside it. The matching static field is s_eUnits of
        /// type UnitsEnu, which holds the enum's zero value until assigned.
        /// </summary>
        private const string KEY_UNITS = "Units.Units";
        private const string KEY_SHOWGRID = "Units.ShowGrid";
        private const bool DEFAULT_SHOWGRID = false;
        private const string KEY_SNAPTOGRID = "Units.SnapToGrid";
        private const bool DEFAULT_SNAPTOGRID = false;
        /// <summary>
        /// Grid spacing is a float, 0.25 by default, and its declaration carries no unit of its
        /// own.
        /// </summary>
        private const string KEY_GRIDSPACING = "Units.GridSpacing";
        private const float DEFAULT_GRIDSPACING = 0.25f;
        /// <summary>
        /// Snap targets are independent bools. Content and markup default to false, while lines,
        /// form, midpoints, endpoints, curves, page boundary and intersections default to true. The
        /// nine s_bSnapTo fields declared near the end carry the same names.
        /// </summary>
        private const string KEY_SNAP_TO_CONTENT = "Units.SnapToContent";
        private const bool DEFAULT_SNAP_TO_CONTENT = false;
        private const string KEY_SNAP_TO_LINES = "Units.SnapToLines";
        private const bool DEFAULT_SNAP_TO_LINES = true;
        private const string KEY_SNAP_TO_MARKUP = "Units.SnapToMarkup";
        private const bool DEFAULT_SNAP_TO_MARKUP = false;
        private const string KEY_SNAP_TO_FORM = "Units.SnapToForm";
        private const bool DEFAULT_SNAP_TO_FORM = true;
        private const string KEY_SNAP_TO_MIDPOINTS = "Units.SnapToMidPoints";
        private const bool DEFAULT_SNAP_TO_MIDPOINTS = true;
        private const string KEY_SNAP_TO_ENDPOINTS = "Units.SnapToEndPoints";
        private const bool DEFAULT_SNAP_TO_ENDPOINTS = true;
        private const string KEY_SNAP_TO_CURVES = "Units.SnapToCurves";
        private const bool DEFAULT_SNAP_TO_CURVES = true;
        private const string KEY_SNAP_TO_PAGE_BOUNDARY = "Units.SnapToPageBoundary";
        private const bool DEFAULT_SNAP_TO_PAGE_BOUNDARY = true;
        private const string KEY_SNAP_TO_INTERSECTIONS = "Units.SnapToIntersections";
        private const bool DEFAULT_SNAP_TO_INTERSECTIONS = true;
        private const string KEY_SNAP_IGNORE_TINY_LINE_SEGMENTS = "Units.IgnoreTinyLineSegments";
        private const bool DEFAULT_SNAP_IGNORE_TINY_LINE_SEGMENTS = true;
        /// <summary>
        /// Sensitivity is an int, 10 by default, with a matching static field s_iSnapSensitivity.
        /// </summary>
        private const string KEY_SNAP_SENSITIVITY = "Units.SnapSensitivity";
        private const int DEFAULT_SNAP_SENSITIVITY = 10;
        private const string KEY_SNAP_COLOR = "Units.SnapColor";
        /// <summary>
        /// Static readonly with no initializer, so this field can get a value only inside a static
        /// constructor of APreferences; without such an assignment it stays 0.
        /// </summary>
        private static readonly int DEFAULT_SNAP_COLOR;
        private const string KEY_IMPORT_IMAGE_COLORSPACE = "Import.ImageColorspace";
        private const ImageColorspace DEFAULT_IMPORT_IMAGE_COLORSPACE = ImageColorspace.DetermineAutomatically;
        private const string KEY_IMPORT_IMAGE_DPI = "Import.ImageDPI";
        private const ResolutionEnu DEFAULT_IMPORT_IMAGE_DPI = ResolutionEnu.AutoDetect;
        private const string KEY_IMPORT_SCAN_IMAGE_AS_JPEG = "Import.ScanImageAsJpeg";
        private const bool DEFAULT_IMPORT_SCAN_IMAGE_AS_JPEG = true;
        private const string KEY_EXPORT_IMAGE_COLORSPACE = "Export.ImageColorspace";
        private const ImageColorspace DEFAULT_EXPORT_IMAGE_COLORSPACE = ImageColorspace.DetermineAutomatically;
        private const string KEY_EXPORT_IMAGE_DPI = "Export.ImageDPI";
        private const ResolutionEnu DEFAULT_EXPORT_IMAGE_DPI = ResolutionEnu.AutoDetect;
        private const string KEY_EXPORT_IMAGE_PAGE_NUMBERING = "Export.ImagePageNumbering";
        /// <summary>
        /// A plain literal, yet declared static readonly instead of const, which makes it a
        /// run-time field. It cannot appear where C# requires a constant, such as a case label, an
        /// attribute argument or an optional-parameter default.
        /// </summary>
        private static readonly string DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING = "_Page###";
        private const string KEY_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION = "Export.ImageMonochromeTiffCompression";
        private const CompressionEnu DEFAULT_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION = CompressionEnu.CCITT_G4;
        private const string KEY_EXPORT_IMAGE_OPEN_IN_VIEWER = "Export.ImageOpenInViewer";
        private const bool DEFAULT_EXPORT_IMAGE_OPEN_IN_VIEWER = true;
        private const string KEY_EXPORT_CREATE_MULTI_PAGE_TIFFS = "Export.CreateMultiPageTIFFs";
        private const bool DEFAULT_EXPORT_CREATE_MULTI_PAGE_TIFFS = true;
        private const string KEY_EXPORT_LAST_REGION_OUTPUT_TYPE = "Export.LastRegionOutputType";
        private const int DEFAULT_EXPORT_LAST_REGION_OUTPUT_TYPE = 2;
        private const string KEY_EXPORT_EXCEL_WORKSHEET_MODE = "Export.ExcelWorksheetMode";
        private const WorkbookSettingsEnu DEFAULT_EXPORT_EXCEL_WORKSHEET_MODE = WorkbookSettingsEnu.SingleWorksheet;
        private const string KEY_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT = "Export.ExcelIncludeNonTableContent";
        private const bool DEFAULT_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT = true;
        private const string KEY_EXPORT_EXCEL_COMBINE_TABLES = "Export.ExcelCombineTables";
        private const bool DEFAULT_EXPORT_EXCEL_COMBINE_TABLES = true;
        /// <summary>
        /// Thousands separator and decimal symbol default to comma and period, and auto-detect
        /// defaults to true. These are three separate keys, so setting the symbols does not by
        /// itself turn auto-detect off.
        /// </summary>
        private const string KEY_EXPORT_EXCEL_THOUSANDS_SEPARATOR = "Export.ExcelThousandsSeparator";
        private const ThousandsEnu DEFAULT_EXPORT_EXCEL_THOUSANDS_SEPARATOR = ThousandsEnu.Comma;
        private const string KEY_EXPORT_EXCEL_DECIMAL_SYMBOL = "Export.ExcelDecimalSymbol";
        private const SymbolEnu DEFAULT_EXPORT_EXCEL_DECIMAL_SYMBOL = SymbolEnu.Period;
        private const string KEY_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR = "Export.ExcelAutoDetectSeparator";
        private const bool DEFAULT_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR = true;
        private const string KEY_EXPORT_PPT_DETECT_LISTS = "Export.PowerPointDetectLists";
        private const bool DEFAULT_EXPORT_PPT_DETECT_LISTS = true;
        private const string KEY_EXPORT_PPT_INCLUDE_MARKUPS = "Export.PowerPointIncludeMarkups";
        private const bool DEFAULT_EXPORT_PPT_INCLUDE_MARKUPS = true;
        private const string KEY_EXPORT_WORD_RECONSTRUCTION_MODE = "Export.WordReconstructionMode";
        private const WordReconstructionEnu DEFAULT_EXPORT_WORD_RECONSTRUCTION_MODE = WordReconstructionEnu.Flowing;
        private const string KEY_EXPORT_WORD_HEADERS_FOOTERS = "Export.WordHeadersFooters";
        private const WordHeadersFooters DEFAULT_EXPORT_WORD_HEADERS_FOOTERS = WordHeadersFooters.Retain;
        private const string KEY_EXPORT_WORD_IMAGE_ANCHORING = "Export.WordImageAnchoring";
        private const int DEFAULT_EXPORT_WORD_IMAGE_ANCHORING = 0;
        private const string KEY_EXPORT_WORD_DETECT_LISTS = "Export.WordDetectLists";
        private const bool DEFAULT_EXPORT_WORD_DETECT_LISTS = true;
        private const string KEY_EXPORT_WORD_INCLUDE_MARKUPS = "Export.WordIncludeMarkups";
        private const bool DEFAULT_EXPORT_WORD_INCLUDE_MARKUPS = true;
        private const string KEY_EXPORT_OFFICE_OCR_USAGE = "Export.OfficeOcrUsage";
        private const RecoveryTypeEnu DEFAULT_EXPORT_OFFICE_OCR_USAGE = RecoveryTypeEnu.ProcessScannedContentOnly;
        private const string KEY_EXPORT_OFFICE_OCR_NSE_MODE = "Export.OfficeOcrNseMode";
        private const int DEFAULT_EXPORT_OFFICE_OCR_NSE_MODE = 1;
        private const string KEY_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT = "Export.OfficeKeepInvisibleText";
        private const bool DEFAULT_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT = true;
        /// <summary>
        /// The key text is 'Markup.StickyMarkupTools', although the constant is KEY_REUSE; lookups
        /// go by the text.
        /// </summary>
        private const string KEY_REUSE = "Markup.StickyMarkupTools";
        private const bool DEFAULT_REUSE = false;
        private const string KEY_DYNAMICDEFAULT = "Markup.AutoSetAsDefault";
        private const bool DEFAULT_DYNAMICDEFAULT = false;
        private const string KEY_AUTOSIZEFREETEXT = "Markup.AutoSizeFreeText";
        private const bool DEFAULT_AUTOSIZEFREETEXT = false;
        private const string KEY_SCALEGROUPPROPERTIES = "Markup.ScaleGroupProperties";
        private const bool DEFAULT_SCALEGROUPPROPERTIES = true;
        private const string KEY_COPYTEXTINTOTEXTMARKUP = "Markup.CopyTextIntoTextMarkup";
        private const bool DEFAULT_COPYTEXTINTOTEXTMARKUP = true;
        private const string KEY_USE_RELATIVE_PATHS = "Markup.UseRelativePaths";
        private const bool DEFAULT_USE_RELATIVE_PATHS = true;
        private const string KEY_ACTION_SET_NEW_WINDOW = "Markup.ActionNewWindow";
        private const bool DEFAULT_ACTION_SET_NEW_WINDOW = true;
        private const string KEY_DEFAULT_IMAGE_ENCODING = "Markup.DefaultImageEncoding";
        private const int DEFAULT_DEFAULT_IMAGE_ENCODING = 0;
        private const string KEY_MARKUPTAB_ZOOMFIT = "Markup.ZoomFitMarkups";
        private const bool DEFAULT_MARKUPTAB_ZOOMFIT = false;
        private const string KEY_MARKUPTAB_USERICHTEXT = "Markup.MarkupTabUseRichText";
        private const bool DEFAULT_MARKUPTAB_USERICHTEXT = false;
        private const string KEY_MARKUPTAB_WORDWRAP = "Markup.MarkupTabWordWrap";
        private const bool DEFAULT_MARKUPTAB_WORDWRAP = true;
        /// <summary>
        /// The markup dimmer default is the int 40, while its static field s_fMarkupDimFraction is
        /// a float. The two are different representations, so code filling that field has to
        /// convert between them.
        /// </summary>
        private const string KEY_MARKUPDIMMER = "Markup.MarkupDimmer";
        private const int DEFAULT_MARKUPDIMMER = 40;
        private const string KEY_MARKUP_EMBED_FONTS = "Markup.EmbedFonts";
        private const bool DEFAULT_MARKUP_EMBED_FONTS = true;
        private const string KEY_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS = "Markup.ShowAuthorAndDateInPopups";
        private const bool DEFAULT_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS = false;
        private const string KEY_MARKUP_PRINT_POPUPS = "Markup.PrintPopups";
        private const bool DEFAULT_MARKUP_PRINT_POPUPS = true;
        /// <summary>
        /// Print popup opacity is an int, 70 by default. It is a whole number, not a 0 to 1
        /// fraction like the float opacities of the overlay and stamp settings further down.
        /// </summary>
        private const string KEY_MARKUP_PRINT_POPUP_OPACITY = "Markup.PrintPopupOpacity";
        private const int DEFAULT_MARKUP_PRINT_POPUP_OPACITY = 70;
        private const string KEY_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES = "Markup.DragBehaviorForShapes";
        private const DragBehaviorForShapesEnum DEFAULT_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES = DragBehaviorForShapesEnum.DragRectangle;
        /// <summary>
        /// The default state model is stored by name, the text 'Review', so it is matched as text
        /// rather than by a number.
        /// </summary>
        private const string KEY_MARKUP_DEFAULT_STATE_MODEL = "Markup.DefaultStateModel";
        private const string DEFAULT_MARKUP_DEFAULT_STATE_MODEL = "Review";
        private const string KEY_MARKUP_RETAIN_LAYER_INFO_ON_COPY = "Markup.RetainLayerInfoOnCopy";
        private const bool DEFAULT_MARKUP_RETAIN_LAYER_INFO_ON_COPY = true;
        private const string KEY_MARKUPTAB_EXPORT_EXCLUDE_FILTERED_MARKUPS = "Markup.ExportExcludeFilteredMarkups";
        private const bool DEFAULT_MARKUPTAB_EXPORT_EXLUDE_FILTERED_MARKUPS = false;
        /// <summary>
        /// The split-count pair sits in the middle of this pair: DEFAULT_SPLIT_COUNT_BY_SPACE comes
        /// before its own key, and DEFAULT_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT comes after it.
        /// Constant order has no effect in C#, so pairing is by name. The group-columns key text is
        /// 'Markup.OldStyleGroupColumns'.
        /// </summary>
        private const string KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT = "Markup.OldStyleGroupColumns";
        private const bool DEFAULT_SPLIT_COUNT_BY_SPACE = true;
        private const string KEY_SPLIT_COUNT_BY_SPACE = "Markup.SplitCountBySpace";
        private const bool DEFAULT_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT = false;
        private const string KEY_REUSE_MEASUREMENT_PROPERTIES = "Markup.ReuseMeasurementProperties";
        private const bool DEFAULT_REUSE_MEASUREMENT_PROPERTIES = false;
        private const string KEY_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR = "Markup.AlwaysShowReplyIndicator";
        private const bool DEFAULT_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR = true;
        /// <summary>
        /// In the sketch pairs each default is declared before its key, and both sketch settings
        /// default to false.
        /// </summary>
        private const bool DEFAULT_SKETCHTAB_RELATIVE_ROTATION_INPUT = false;
        private const string KEY_SKETCHTAB_RELATIVE_ROTATION_INPUT = "SketchToScale.RelativeRotationInput";
        private const bool DEFAULT_SKETCHTAB_DEFAULT_ELLIPSE_MODE = false;
        private const string KEY_SKETCHTAB_DEFAULT_ELLIPSE_MODE = "SketchToScale.DefaultEllipseMode";
        /// <summary>
        /// The old mouse-wheel keys hold bools, while the newer ones add 'Int' to the text and hold
        /// MouseWheelZoomEnum values. Because the texts differ, a bool kept under an old key is not
        /// picked up by an exact-text lookup of the new key. The defaults line up as true with Zoom
        /// for single view and false with Scroll for continuous view.
        /// </summary>
        private const string KEY_MOUSEWHEEL_ZOOMSINGLE_OLD = "Navigation.MouseWheelZoomSingle";
        private const bool DEFAULT_MOUSEWHEEL_ZOOMSINGLE_OLD = true;
        private const string KEY_MOUSEWHEEL_ZOOMCONTINUOUS_OLD = "Navigation.MouseWheelZoomContinuous";
        private const bool DEFAULT_MOUSEWHEEL_ZOOMCONTINUOUS_OLD = false;
        private const string KEY_MOUSEWHEEL_ZOOMSINGLE = "Navigation.MouseWheelZoomSingleInt";
        private const MouseWheelZoomEnum DEFAULT_MOUSEWHEEL_ZOOMSINGLE = MouseWheelZoomEnum.Zoom;
        private const string KEY_MOUSEWHEEL_ZOOMCONTINUOUS = "Navigation.MouseWheelZoomContinuousInt";
        private const MouseWheelZoomEnum DEFAULT_MOUSEWHEEL_ZOOMCONTINUOUS = MouseWheelZoomEnum.Scroll;
        private const string KEY_MOUSEWHEEL_INVERTMOUSEWHEEL = "Navigation.InvertMouseWheel";
        private const bool DEFAULT_MOUSEWHEEL_INVERTMOUSEWHEEL = false;
        private const string KEY_MOUSEWHEEL_SENSITIVITY = "Navigation.MouseWheelSensitivity";
        private const int DEFAULT_MOUSEWHEEL_SENSITIVITY = 4;
        private const string KEY_SYNCHRONIZE_VIEWS = "Navigation.SynchronizeViews";
        private const bool DEFAULT_SYNCHRONIZE_VIEWS = false;
        private const string KEY_SYNCHRONIZE_VIEWS_MODE = "Navigation.SynchronizeViewsMode";
        private const SynchronizeViewsModeEnum DEFAULT_SYNCHRONIZE_VIEWS_MODE = SynchronizeViewsModeEnum.Document;
        /// <summary>
        /// Horizontal scrolling is off and vertical scrolling on by default. Showing the vertical
        /// bar on the left is a separate flag, off by default.
        /// </summary>
        private const string KEY_HORIZONTAL_SCROLLBAR = "Navigation.EnableHorizontalScroll";
        private const bool DEFAULT_HORIZONTAL_SCROLLBAR = false;
        private const string KEY_VERTICAL_SCROLLBAR = "Navigation.EnableVerticalScroll";
        private const bool DEFAULT_VERTICAL_SCROLLBAR = true;
        private const string KEY_SHOW_VERTICAL_SCROLLBAR_ON_LEFT = "Navigation.VerticalScrollOnLeft";
        private const bool DEFAULT_SHOW_VERTICAL_SCROLLBAR_ON_LEFT = false;
        private const string KEY_HORIZONTAL_MOUSE_WHEEL = "Navigation.EnableHorizontalMouseWheel";
        /// <summary>
        /// A literal held in a static readonly field, so the same run-time field rule as the
        /// page-numbering default applies.
        /// </summary>
        private static readonly bool DEFAULT_HORIZONTAL_MOUSE_WHEEL = false;
        /// <summary>
        /// These three are static but neither const nor readonly. Code in the class can reassign
        /// the key text or the 6400 maximum-zoom default at run time, and any change is seen by
        /// every later reader in the process. The running maximum zoom has its own field,
        /// s_fMaximumZoom.
        /// </summary>
        private static string KEY_LOCK_PANNING_IN_FIT_WIDTH = "Navigation.LockPanning";
        private static bool DEFAULT_LOCK_PANNING_IN_FIT_WIDTH = false;
        private static string KEY_MAXIMUM_ZOOM = "Navigation.MaximumZoom";
        private static float DEFAULT_MAXIMUM_ZOOM = 6400f;
        private const string KEY_MOUSE3D = "Navigation.Mouse3D";
        private const bool DEFAULT_MOUSE3D = true;
        private const string KEY_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS = "Navigation.AccessMenusViaKeyboardAccelerators";
        private const bool DEFAULT_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS = false;
        private const string KEY_MOUSE_CROSSHAIRS = "Navigation.MouseCrosshairs";
        private const bool DEFAULT_MOUSE_CROSSHAIRS = false;
        private const string KEY_PRESENTATION_LOOP_AFTER_LAST_PAGE = "Presentation.LoopAfterLastPage";
        private const bool DEFAULT_PRESENTATION_LOOP_AFTER_LAST_PAGE = false;
        private const string KEY_PRESENTATION_AUTO_ADVANCE = "Presentation.AutoAdvance";
        private const bool DEFAULT_PRESENTATION_AUTO_ADVANCE = false;
        private const string KEY_PRESENTATION_AUTO_ADVANCE_TIME = "Presentation.AutoAdvanceTime";
        private const int DEFAULT_PRESENTATION_AUTO_ADVANCE_TIME = 5;
        private const string KEY_PRESENTATION_BACKGROUND_COLOR = "Presentation.BackgroundColor";
        /// <summary>
        /// The int -16777216 equals -0x1000000, the same value as DEFAULT_KEY_SIGN_SEAL_DATE_COLOR
        /// further down, which is marked there as opaque black.
        /// </summary>
        private const int DEFAULT_PRESENTATION_BACKGROUND_COLOR = -16777216;
        private const string KEY_PRESENTATION_MOUSE_CURSOR = "Presentation.MouseCursor";
        private const PresentationMouseEnum DEFAULT_PRESENTATION_MOUSE_CURSOR = PresentationMouseEnum.DelayHide;
        private const string KEY_PRESENTATION_PAGE_TRANSITION = "Presentation.PageTransition";
        private const PresentationTransitionEnum DEFAULT_PRESENTATION_PAGE_TRANSITION = PresentationTransitionEnum.None;
        private const string KEY_PRESENTATION_DIRECTION = "Presentation.Direction";
        private const PresentationDirectionEnum DEFAULT_PRESENTATION_DIRECTION = PresentationDirectionEnum.Down;
        /// <summary>
        /// The boolean-operation setting is a bare int, 1 by default, with a matching static field
        /// s_iApplyBooleanOperation.
        /// </summary>
        private const string KEY_APPLY_BOOLEAN_OPERATION = "Rendering.ApplyBooleanOperation";
        private const int DEFAULT_APPLY_BOOLEAN_OPERATION = 1;
        /// <summary>
        /// The force-default key has no DEFAULT_ constant here. The engine default is
        /// RenderingEngine2D.SkiaGpu, and its static field s_iRenderEngine is typed
        /// RenderingEngine2D despite the i prefix in its name.
        /// </summary>
        private const string KEY_FORCE_DEFAULT_RENDER_ENGINE = "Rendering.ForceDefaultRenderEngine2019";
        private const string KEY_RENDER_ENGINE = "Rendering.RenderEngine";
        private const RenderingEngine2D DEFAULT_RENDER_ENGINE = RenderingEngine2D.SkiaGpu;
        private const string KEY_RENDER_STYLE = "Rendering.RenderStyle";
        /// <summary>
        /// Style and rate are bare int codes, 1 and 2 by default, with s_iRenderStyle as the
        /// matching static field for the style.
        /// </summary>
        private const int DEFAULT_RENDER_STYLE = 1;
        private const string KEY_RENDER_RATE = "Rendering.RenderRate";
        private const int DEFAULT_RENDER_RATE = 2;
        private const string KEY_BLENDMODES = "Rendering.BlendModes";
        private const bool DEFAULT_BLENDMODES = true;
        private const string KEY_FILLANTIALIAS = "Rendering.FillAntiAlias";
        private const bool DEFAULT_FILLANTIALIAS = true;
        private const string KEY_ENABLE_RENDER_PREVIEW_WHEN_PANNING = "Rendering.EnableRenderPreviewWhenPanning";
        private const bool DEFAULT_ENABLE_RENDER_PREVIEW_WHEN_PANNING = true;
        private const string KEY_ENHANCE_THIN_LINES = "Rendering.EnhanceThinLines";
        private const bool DEFAULT_ENHANCE_THIN_LINES = true;
        /// <summary>
        /// The key text is 'Rendering.CMYKColorCalabration' and has to be kept exactly as written
        /// to keep matching.
        /// </summary>
        private const string KEY_CMYK_COLOR_CALIBRATION = "Rendering.CMYKColorCalabration";
        private const bool DEFAULT_CMYK_COLOR_CALIBRATION = true;
        /// <summary>
        /// The page dimmer default is the int 40, while the static fields hold it in two other
        /// shapes: s_fPageDimFraction as a float and s_iPageDimByte as a byte. A byte holds only 0
        /// to 255, so a value placed there has to be scaled into that range.
        /// </summary>
        private const string KEY_PAGEDIMMER = "Rendering.PageDimmer";
        private const int DEFAULT_PAGEDIMMER = 40;
        /// <summary>
        /// The printing DPI cap defaults to 300, and the rendering resolution is a float defaulting
        /// to 0.
        /// </summary>
        private const string KEY_PRINTING_DPI = "Printing.MaxDPI";
        private const int DEFAULT_PRINTING_DPI = 300;
        private const string KEY_RESOLUTION = "Rendering.Resolution";
        private const float DEFAULT_RESOLUTION = 0;
        private const string KEY_RENDER_LINE_WEIGHTS_ON = "Rendering.LineWeightsOn";
        private const bool DEFAULT_RENDER_LINE_WEIGHTS_ON = true;
        private const string KEY_PAGE_MANAGER_TIMEOUT = "Rendering.PageManagerTimeout";
        /// <summary>
        /// The product 30 * 60 * 1000 is worked out in int arithmetic as 1,800,000 and then widened
        /// to long. That fits, but a longer span written the same way, such as 30 * 24 * 60 * 60 *
        /// 1000 = 2,592,000,000, exceeds int.MaxValue (2,147,483,647) and is rejected at build time
        /// as a constant expression. Writing one factor as a long literal, such as 1000L, avoids
        /// that.
        /// </summary>
        private const long DEFAULT_PAGE_MANAGER_TIMEOUT = 30 * 60 * 1000; // 30 minutes
        private const string KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED = "Rendering.CanvasMeasurementDisplayCollapsed";
        private const bool DEFAULT_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED = false;

        /// <summary>
        /// PDF/A options: the lock flag is a bool defaulting to true, while format, unsupported
        /// annotations, 3D content, transparency and embedded files are bare int codes, all 0
        /// except 3D content at 1. The key texts 'UnsuportedAnnotations' and 'Transparence' are
        /// matched as written.
        /// </summary>
        private const string KEY_PDFA_LOCK_READONLY = "PDFA.LockReadonly";
        private const bool DEFAULT_PDFA_LOCK_READONLY = true;
        private const string KEY_PDFA_FORMAT = "PDFA.Format";
        private const int DEFAULT_PDFA_FORMAT = 0;
        private const string KEY_PDFA_UNSUPORTED_ANNOTATIONS = "PDFA.UnsuportedAnnotations";
        private const int DEFAULT_PDFA_UNSUPORTED_ANNOTATIONS = 0;
        private const string KEY_PDFA_3D_CONTENT = "PDFA.ThreeDContent";
        private const int DEFAULT_PDFA_3D_CONTENT = 1;
        private const string KEY_PDFA_TRANSPARENCE = "PDFA.Transparence";
        private const int DEFAULT_PDFA_TRANSPARENCE = 0;
        private const string KEY_PDFA_EMBEDDED_FILES = "PDFA.EmbeddedFiles";
        private const int DEFAULT_PDFA_EMBEDDED_FILES = 0;

        private const string KEY_ANNOTATION3D_RENDERING_ENABLED = "Annotation3D.RenderingEnabled";
        private const bool DEFAULT_ANNOTATION3D_RENDERING_ENABLED = true;
        private const string KEY_ANNOTATION3D_RENDERING_ENGINE = "Annotation3D.RenderingEngine";
        /// <summary>
        /// The 3D engine defaults to RenderingEngine3D.DirectX11Hardware, and the separate
        /// hardware-rendering bool also defaults to true. They are two keys, so one can change
        /// without the other.
        /// </summary>
        private const RenderingEngine3D DEFAULT_ANNOTATION3D_RENDERING_ENGINE = RenderingEngine3D.DirectX11Hardware;
        private const string KEY_ANNOTATION3D_HARWARE_RENDERING = "Annotation3D.HardwareRendering";
        private const bool DEFAULT_ANNOTATION3D_HARWARE_RENDERING = true;
        private const string KEY_ANNOTATION3D_DOUBLESIDED_RENDERING = "Annotation3D.DoubleSidedRendering";
        private const bool DEFAULT_ANNOTATION3D_DOUBLESIDED_RENDERING = false;
        private const string KEY_ANNOTATION3D_BACKFACE_LIGHTING = "Annotation3D.BackfaceLighting";
        private const bool DEFAULT_ANNOTATION3D_BACKFACE_LIGHTING = false;
        private const string KEY_ANNOTATION3D_MARKUP_INDICATOR_SIZE = "Annotation3D.MarkupIndicatorSize";
        private const IndicatorSizeEnum DEFAULT_ANNOTATION3D_MARKUP_INDICATOR_SIZE = IndicatorSizeEnum.Medium;
        private const string KEY_ANNOTATION3D_DEFAULT_INTERACTION = "Annotation3D.DefaultInteraction";
        private const ModelNavigationEnum DEFAULT_ANNOTATION3D_DEFAULT_INTERACTION = ModelNavigationEnum.Spin;
        private const string KEY_ANNOTATION3D_SHOW_ORIENTATION_AXIS = "Annotation3D.OrientationAxis";
        private const bool DEFAULT_ANNOTATION3D_SHOW_ORIENTATION_AXIS = true;
        private const string KEY_ANNOTATION3D_SHOW_ROTATION_CENTER = "Annotation3D.ShowRotationCenter";
        private const bool DEFAULT_ANNOTATION3D_SHOW_ROTATION_CENTER = true;
        private const string KEY_ANNOTATION3D_AUTOHIDE_OCCLUSIONS = "Annotation3D.AutohideOcclusions";
        private const bool DEFAULT_ANNOTATION3D_AUTOHIDE_OCCLUSIONS = true;
        private const string KEY_ANNOTATION3D_ZOOM_ON_SELECTION = "Annotation3D.ZoomOnSelection";
        private const bool DEFAULT_ANNOTATION3D_ZOOM_ON_SELECTION = true;
        private const string KEY_ANNOTATION3D_SELECTION_COLOR = "Annotation3D.SelectionColor";
        /// <summary>
        /// Colors are built by wrapping a System.Drawing color in BBColor and calling ToArgb, which
        /// runs at type initialization. The result is an int, so the setting is kept in the same
        /// int shape as the other color keys.
        /// </summary>
        private static readonly int DEFAULT_ANNOTATION3D_SELECTION_COLOR = new BBColor(Color.LightPink).ToArgb();
        private const string KEY_ANNOTATION3D_BBOX_COLOR = "Annotation3D.BBoxColor";
        private static readonly int DEFAULT_ANNOTATION3D_BBOX_COLOR = new BBColor(Color.White).ToArgb();
        private const string KEY_ANNOTATION3D_SHOW_BBOX = "Annotation3D.ShowBBox";
        /// <summary>
        /// From here the 3D bools and timing values are static readonly rather than const, although
        /// each is a literal or an enum member. They behave as run-time fields, and the float
        /// timing values 300, 7500 and 3000 carry no unit in their declarations.
        /// </summary>
        private static readonly bool DEFAULT_ANNOTATION3D_SHOW_BBOX = true;
        private const string KEY_ANNOTATION3D_SHOW_TOOLBAR = "Annotation3D.ShowToolbar";
        private static readonly bool DEFAULT_ANNOTATION3D_SHOW_TOOLBAR = true;
        private const string KEY_ANNOTATION3D_SHOW_MARKUP_INDICATORS = "Annotation3D.ShowMarkupIndicators";
        private static readonly bool DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS = false;
        private const string KEY_ANNOTATION3D_VIEW_TRANSITION_TIME = "Annotation3D.ViewTransitionTime";
        private static readonly float DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME = 300;
        private const string KEY_ANNOTATION3D_ANIMATION_FRAMERATE = "Annotation3D.AnimationFrameRate";
        private static readonly FrameRateEnum DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE = FrameRateEnum.Normal;
        private const string KEY_ANNOTATION3D_ANIMATION_ROTATE_TIME = "Annotation3D.AnimationRotateTime";
        private static readonly float DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME = 7500;
        private const string KEY_ANNOTATION3D_ANIMATIONROTATE_LOOP = "Annotation3D.AnimationRotateLoop";
        private static readonly bool DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP = true;
        private const string KEY_ANNOTATION3D_ANIMATIONROTATE_REVERSE = "Annotation3D.AnimationRotateReverse";
        private static readonly bool DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE = false;
        private const string KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME = "Annotation3D.AnimationCycleViewsTime";
        private static readonly float DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME = 3000;
        private const string KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP = "Annotation3D.AnimationCycleViewsLoop";
        private static readonly bool DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP = true;
        private const string KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE = "Annotation3D.AnimationCycleViewsReverse";
        private static readonly bool DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE = false;
        private const string KEY_ANNOTATION3D_ADD_BACKGROUND_COLOR = "Annotation3D.AddBGColor";
        private static readonly int DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR = new BBColor(Color.DarkSlateBlue).ToArgb();
        private const string KEY_ANNOTATION3D_ADD_LIGHTING_MODE = "Annotation3D.AddLightingMode";
        /// <summary>
        /// Lighting and render modes are stored as ints cast from their enums, Simple and Both, so
        /// each default is the member's underlying number. If those members are numbered
        /// implicitly, reordering the enum would change the stored default.
        /// </summary>
        private static readonly int DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE = (int)AddLightingModeEnum.Simple;
        private const string KEY_ANNOTATION3D_ADD_RENDER_MODE = "Annotation3D.AddRenderMode";
        private static readonly int DEFAULT_ANNOTATION3D_ADD_RENDER_MODE = (int)AddRenderingModeEnum.Both;

        /// <summary>
        /// The signature password timeout defaults to the int 5, with no unit in its declaration.
        /// </summary>
        private const string KEY_SIGNATURE_PASSWORD_TIMEOUT = "Signature.PasswordTimeout";
        private const int DEFAULT_SIGNATURE_PASSWORD_TIMEOUT = 5;
        private const string KEY_SIGNATURE_DIGITAL_IDS_PATH = "Signature.DigitalIDsPath";
        /// <summary>
        /// Path.Combine joins UserAppDataPath with 'Digital_IDs' using the platform separator,
        /// giving '&lt;base&gt;\Digital_IDs' on Windows. This runs during type initialization. If
        /// any static initializer of the type throws, the type stays unusable for the rest of the
        /// process, and every later access raises TypeInitializationException.
        /// </summary>
        private static readonly string DEFAULT_SIGNATURE_DIGITAL_IDS_PATH = Path.Combine(System.Windows.Forms.Application.UserAppDataPath, "Digital_IDs");
        private const string KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH = "Signature.TrustedIdentitiesPath";
        /// <summary>
        /// The trusted-identities folder is derived the same way, with 'Trusted_Identities' as its
        /// last segment.
        /// </summary>
        private static readonly string DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH = Path.Combine(System.Windows.Forms.Application.UserAppDataPath, "Trusted_Identities");
        private const string KEY_SIGNATURE_ALGORITHM = "Signature.Algorithm";
        private const AlgorithmEnum DEFAULT_SIGNATURE_ALGORITHM = AlgorithmEnum.SHA256;
        /// <summary>
        /// The key text reads 'Signature.RestrictChangesWhichInvalidateSignatures', while the
        /// constant name speaks of allowing edits. The stored key and its false default are what
        /// count, so take the meaning of true from the code that reads it.
        /// </summary>
        private const string KEY_ALLOW_EDITS_TO_SIGNED_FILES = "Signature.RestrictChangesWhichInvalidateSignatures";
        private const bool DEFAULT_ALLOW_EDITS_TO_SIGNED_FILES = false;

        /// <summary>
        /// Snapshots default to a resolution of 96, with vector capture and markups included.
        /// Markups in snapshots taken from spaces are a separate flag that defaults to false.
        /// </summary>
        private const string KEY_SNAPSHOT_RESOLUTION = "Snapshot.SnapshotResolution";
        private const int DEFAULT_SNAPSHOT_RESOLUTION = 96;
        private const string KEY_TAKE_VECTOR_SNAPSHOT = "Snapshot.TakeVectorSnapshots";
        private const bool DEFAULT_TAKE_VECTOR_SNAPSHOT = true;
        private const string KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS = "Snapshot.IncludeMarkupsInSnapshots";
        private const bool DEFAULT_INCLUDE_MARKUPS_IN_SNAPSHOTS = true;
        private const string KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES = "Snapshot.IncludeMarkupsInSnapshotsFromSpaces";
        private const bool DEFAULT_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES = false;

        private const string KEY_TWAIN_ENABLED = "Scanning.TwainEnabled";
        private const bool DEFAULT_TWAIN_ENABLED = true;

        private const string KEY_SPELLING_ENABLE_SPELL_CHECK = "Spelling.EnableSpellCheck";
        private const bool DEFAULT_SPELLING_ENABLE_SPELL_CHECK = true;
        private const string KEY_SPELLING_CHECK_UPPERCASE = "Spelling.CheckUppercase";
        private const bool DEFAULT_SPELLING_CHECK_UPPERCASE = false;
        /// <summary>
        /// These spelling defaults are static but neither const nor readonly, and they have no
        /// initializer. The two colors start at 0 and the dictionary name starts null, and code in
        /// the class can assign them later.
        /// </summary>
        private const string KEY_SPELLING_SPELL_CHECK_COLOR = "Spelling.SpellCheckColor";
        private static int DEFAULT_SPELLING_SPELL_CHECK_COLOR;
        private const string KEY_SPELLING_DICTIONARY = "Spelling.Dictionary";
        private static string DEFAULT_SPELLING_DICTIONARY;
        private const string KEY_SPELLING_CUSTOM_WORD_COUNT = "Spelling.CustomWordCount";
        private const int DEFAULT_SPELLING_CUSTOM_WORD_COUNT = 0;
        /// <summary>
        /// Custom words use a count key plus a prefix with no trailing dot, unlike the DocManSys
        /// item prefixes. If an index is appended, 3 gives 'Spelling.CustomWord3'.
        /// </summary>
        private const string KEY_SPELLING_CUSTOM_WORD_PREFIX = "Spelling.CustomWord";
        private const string KEY_SPELLING_MARKUP_COLOR = "Spelling.MarkupColor";
        private static int DEFAULT_SPELLING_MARKUP_COLOR;
        private const string KEY_SPELLING_MARKUP_PLACE_SUGGESTIONS = "Spelling.MarkupPlaceSuggestions";
        private const bool DEFAULT_SPELLING_MARKUP_PLACE_SUGGESTIONS = false;


        /// <summary>
        /// Start-up keys use two group names, 'StartPanel.' and 'Startup.', and two styles of key
        /// name, such as 'DISPLAY_START_PAGE' next to 'StartWithHomePages'. Code that selects keys
        /// by group prefix has to look under both.
        /// </summary>
        private const string KEY_STARTUP_STARTPAGE = "StartPanel.DISPLAY_START_PAGE";
        private const bool DEFAULT_STARTUP_STARTPAGE = true;
        private const string KEY_STARTUP_HOMEPAGES = "Startup.StartWithHomePages";
        private const bool DEFAULT_STARTUP_HOMEPAGES = false;
        private const string KEY_STARTUP_NEWSREFRESHINTERVAL = "StartPanel.NEWS_REFRESH_INTERVAL";
        private const int DEFAULT_STARTUP_NEWSREFRESHINTERVAL = 1;
        private const string KEY_STARTUP_GOOGLE_SEARCH_PDF = "StartPanel.GoogleSearchPDF";
        private const bool DEFAULT_STARTUP_GOOGLE_SEARCH_PDF = false;
        private const string KEY_STARTUP_SHOW_RECENTS_ON_OPEN = "Startup.ShowRecentsOnOpen";
        private const bool DEFAULT_STARTUP_SHOW_RECENTS_ON_OPEN = false;
        private const string KEY_STARTUP_REOPEN_FILES_LAST_SESSION = "Startup.ReopenFilesLastSession";
        private const bool DEFAULT_STARTUP_REOPEN_FILES_LAST_SESSION = false;
        private const string KEY_STARTUP_OPEN_ON_STARTUP_PATH = "Startup.OpenOnStartupPath";
        private const string KEY_DEFAULT_STARTUP_OPEN_ON_STARTUP_PATH = "";
        /// <summary>
        /// The getting-started key has no DEFAULT_ constant beside it.
        /// </summary>
        private const string KEY_STARTUP_GETTING_STARTED = "Startup.GettingStarted";

        private const string KEY_WEB_FOCUS_ON_NEW_TAB = "Web.FocusOnNewTab";
        private const bool DEFAULT_WEB_FOCUS_ON_NEW_TAB = true;
        private const string KEY_WEB_OPEN_PDF_SPLIT_VIEW = "Web.OpenWebPDFsInSplitView";
        private const bool DEFAULT_WEB_OPEN_PDF_SPLIT_VIEW = true;
        private const string KEY_WEB_USE_STANDARD_FAVORITES = "Web.UseStandardFavorites";
        private const bool DEFAULT_WEB_USE_STANDARD_FAVORITES = false;
        private const string KEY_WEB_STANDARD_FAVORITES_PATH = "Web.StandardFavoritesPath";
        private const string DEFAULT_WEB_STANDARD_FAVORITES_PATH = "";
        private const string KEY_WEB_SHOW_SCRIPT_ERRORS = "Web.ShowScriptErrors";
        private const bool DEFAULT_WEB_SHOW_SCRIPT_ERRORS = false;
        private const string KEY_WEB_SHOW_ACTION_URI_IN_TAB = "Web.ShowActionURIInTab";
        private const bool DEFAULT_WEB_SHOW_ACTION_URI_IN_TAB = true;

        /// <summary>
        /// The GPU keys break the naming pattern: their defaults are WEB_USE_GPU_DEFAULT,
        /// WEB_ENABLE_GPU_OPTIMIZATIONS and WEB_ENABLE_GPU_MEM_BUFFERS_DEFAULT rather than DEFAULT_
        /// names, so a search for DEFAULT_ will not find them.
        /// </summary>
        private const string KEY_WEB_USE_GPU = "Web.UseGpu";
        private const bool WEB_USE_GPU_DEFAULT = true;

        private const string KEY_WEB_ENABLE_GPU_OPTIMIZATIONS = "Web.EnableGpuOptimizations";
        private const bool WEB_ENABLE_GPU_OPTIMIZATIONS = true;

        private const string KEY_WEB_ENABLE_GPU_MEM_BUFFERS = "Web.EnableNativeGpuMemoryBuffers";
        private const bool WEB_ENABLE_GPU_MEM_BUFFERS_DEFAULT = false;


        /// <summary>
        /// Public page-size codes 0 to 5. DEFAULT_MARKUP_SUMMARY_PAGE_SIZE and
        /// DEFAULT_SESSION_REPORT_PAGE_SIZE refer to PAGE_SIZE_LETTER by name, while
        /// DEFAULT_COMPARE_REPORT_PAGE_SIZE is written as a literal 0 that only has the same value.
        /// </summary>
        public const int PAGE_SIZE_LETTER = 0;
        public const int PAGE_SIZE_TABLOID = 1;
        public const int PAGE_SIZE_LEGAL = 2;
        public const int PAGE_SIZE_EXECUTIVE = 3;
        public const int PAGE_SIZE_A4 = 4;
        public const int PAGE_SIZE_A3 = 5;

        /// <summary>
        /// Excluding filtered markups, excluding hidden columns, formatting numbers and including
        /// replies all default to true. The column key text says 'ExcludeHiddenColumns', though its
        /// constant says FILTERED.
        /// </summary>
        private const string KEY_EXCLUDE_FILTERED_MARKUPS = "MarkupSummary.ExcludeFilteredMarkups";
        private const bool DEFAULT_EXCLUDE_FILTERED_MARKUPS = true;
        private const string KEY_EXCLUDE_FILTERED_COLUMNS = "MarkupSummary.ExcludeHiddenColumns";
        private const bool DEFAULT_EXCLUDE_FILTERED_COLUMNS = true;
        private const string KEY_FORMAT_NUMBERS = "MarkupSummary.FormatNumbers";
        private const bool DEFAULT_FORMAT_NUMBERS = true;
        private const string KEY_INCLUDE_REPLIES = "MarkupSummary.IncludeReplies";
        private const bool DEFAULT_INCLUDE_REPLIES = true;

        private const string KEY_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF = "MarkupSummary.AppendToCurrent";
        private const bool DEFAULT_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF = false;
        private const string KEY_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS = "MarkupSummary.UseCurrentColumnWidths";
        private const bool DEFAULT_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS = true;
        /// <summary>
        /// Margins are floats: 0.5 on three sides and 0.6667 at the top, which is 2/3 rounded to
        /// four places. The declarations carry no unit.
        /// </summary>
        private const string KEY_MARKUP_SUMMARY_LEFT_MARGIN = "MarkupSummary.LeftMargin";
        private const float DEFAULT_MARKUP_SUMMARY_LEFT_MARGIN = 0.5f;
        private const string KEY_MARKUP_SUMMARY_TOP_MARGIN = "MarkupSummary.TopMargin";
        private const float DEFAULT_MARKUP_SUMMARY_TOP_MARGIN = 0.6667f;
        private const string KEY_MARKUP_SUMMARY_RIGHT_MARGIN = "MarkupSummary.RightMargin";
        private const float DEFAULT_MARKUP_SUMMARY_RIGHT_MARGIN = 0.5f;
        private const string KEY_MARKUP_SUMMARY_BOTTOM_MARGIN = "MarkupSummary.BottomMargin";
        private const float DEFAULT_MARKUP_SUMMARY_BOTTOM_MARGIN = 0.5f;
        private const string KEY_MARKUP_SUMMARY_CREATE_HYPERLINKS = "MarkupSummary.CreateHyperlinks";
        private const bool DEFAULT_MARKUP_SUMMARY_CREATE_HYPERLINKS = false;
        private const string KEY_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT = "MarkupSummary.IncludePageContent";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT = true;
        private const string KEY_MARKUP_SUMMARY_CONTENT_PADDING = "MarkupSummary.ContentPadding";
        private const float DEFAULT_MARKUP_SUMMARY_CONTENT_PADDING = 0.25f;
        private const string KEY_MARKUP_SUMMARY_INCLUDE_TOTALS = "MarkupSummary.IncludeTotals";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_TOTALS = true;
        /// <summary>
        /// The totals-style and XML-totals keys use the groups 'MarkupSummaryIncludeTotals.' and
        /// 'XMLSummaryIncludeTotals.' rather than 'MarkupSummary.'. Code that selects keys by the
        /// 'MarkupSummary.' prefix would not pick them up; both texts end in '.Style'.
        /// </summary>
        private const string KEY_MARKUP_SUMMARY_STYLE = "MarkupSummary.Style";
        private const string KEY_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE = "MarkupSummaryIncludeTotals.Style";
        private const string KEY_XML_SUMMARY_INCLUDE_TOTALS = "XMLSummaryIncludeTotals.Style";
        private const int DEFAULT_MARKUP_SUMMARY_STYLE = 0;
        private const int DEFAULT_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE = 0;

        private const string KEY_MARKUP_SUMMARY_PREVIEW_SIZE = "MarkupSummary.PreviewSize";
        private const int DEFAULT_MARKUP_SUMMARY_PREVIEW_SIZE = 0;
        private const string KEY_MARKUP_SUMMARY_PAGE_SIZE = "MarkupSummary.PageSize";
        /// <summary>
        /// Declared static readonly, though its value is the const PAGE_SIZE_LETTER, 0. The
        /// session-report page size further down uses the same value as a const.
        /// </summary>
        private static readonly int DEFAULT_MARKUP_SUMMARY_PAGE_SIZE = PAGE_SIZE_LETTER;
        private const string KEY_MARKUP_SUMMARY_ORIENTATION = "MarkupSummary.Orientation";
        private const int DEFAULT_MARKUP_SUMMARY_ORIENTATION = 0;
        private const string KEY_MARKUP_SUMMARY_OPENFILE = "MarkupSummary.OpenFile";
        private const bool DEFAULT_MARKUP_SUMMARY_OPENFILE = true;
        private const string KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS = "MarkupSummary.IncludeColumnHeaders";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_COLHEADERS = true;
        private const string KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS = "MarkupSummary.IncludeIDColumns";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS = false;

        private const string KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS = "MarkupSummary.IncludeMeasurementUnits";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS = false;
        private const string KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM = "MarkupSummary.IncludeCaptureMediaAddendum";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM = false;
        private const string KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED = "MarkupSummary.AttachMediaAsLinked";
        private const bool DEFAULT_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED = false;

        private const string KEY_MARKUP_SUMMARY_SAVE_LOCATION = "MarkupSummary.SaveLocation";
        private const string DEFAULT_MARKUP_SUMMARY_SAVE_LOCATION = "";

        //Export settings memory
        private const string KEY_MARKUP_SUMMARY_EXPORT_FORMAT = "MarkupSummary.ExportFormat";
        /// <summary>
        /// The export format defaults to 2. The template, page-break, page-break-per, spaces,
        /// replace, split, date, empty-column and unselected-column keys after it have no DEFAULT_
        /// constant here; of this group, only include-units has one, true.
        /// </summary>
        private const int DEFAULT_MARKUP_SUMMARY_EXPORT_FORMAT = 2;
        private const string KEY_MARKUP_SUMMARY_TEMPLATE = "MarkupSummary.Template";
        private const string KEY_MARKUP_SUMMARY_PAGE_BREAK = "MarkupSummary.InsertPageBreak";
        private const string KEY_MARKUP_SUMMARY_PAGE_BREAK_PER = "MarkupSummary.InsertPageBreakPer";
        private const string KEY_MARKUP_SUMMARY_SPACES = "MarkupSummary.IncludeSpaces";
        private const string KEY_MARKUP_SUMMARY_REPLACE_EXISTING = "MarkupSummary.ReplaceExisting";
        private const string KEY_MARKUP_SUMMARY_SPLIT_REPORT = "MarkupSummary.SplitReport";
        private const string KEY_MARKUP_SUMMARY_APPEND_DATE = "MarkupSummary.AppendDate";
        private const string KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS = "MarkupSummary.ShowEmptyColumns";
        private const string KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS = "MarkupSummary.ShowUnselectedColumns";
        private const string KEY_MARKUP_SUMMARY_INCLUDE_UNITS = "MarkupSummary.IncludeUnits";
        private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_UNITS = true;


        private const string KEY_SIGN_SEAL_ADD_SIGNATURE = "SignSeal.AddSignature";
        private const bool DEFAULT_SIGN_SEAL_ADD_SIGNATURE = false;

        private const string KEY_SIGN_SEAL_SAVE_LOCATION = "SignSeal.SaveLocation";
        private const string DEFAULT_SIGN_SEAL_SAVE_LOCATION = "";

        private const string KEY_SIGN_SEAL_SIGNATURE_WIDTH = "SignSeal.SignatureWidth";
        /// <summary>
        /// The signature box size defaults to 206 by 108, kept as two separate int keys.
        /// </summary>
        private const int DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH = 206;
        private const string KEY_SIGN_SEAL_SIGNATURE_HEIGHT = "SignSeal.SignatureHeight";
        private const int DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT = 108;

        /// <summary>
        /// Digital ID type and signature type are bare ints defaulting to 0. These defaults use a
        /// DEFAULT_KEY_ prefix rather than plain DEFAULT_.
        /// </summary>
        private const string KEY_SIGN_SEAL_DIGITAL_ID_TYPE = "SignSeal.DigitalIDType";
        private const int DEFAULT_KEY_SIGN_SEAL_DIGITAL_ID_TYPE = 0;
        private const string KEY_SIGN_SEAL_DIGITAL_ID = "SignSeal.DigitalID";
        private const string DEFAULT_KEY_SIGN_SEAL_DIGITAL_ID = "";
        private const string KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE = "SignSeal.DigitalSignatureType";
        private const int DEFAULT_KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE = 0;

        private const string KEY_SIGN_SEAL_REASON = "SignSeal.Reason";
        private const string DEFAULT_KEY_SIGN_SEAL_REASON = "";
        private const string KEY_SIGN_SEAL_LOCATION = "SignSeal.Location";
        private const string DEFAULT_KEY_SIGN_SEAL_LOCATION = "";
        private const string KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO = "SignSeal.ContactInfo";
        private const string DEFAULT_KEY_SIGN_SEAL_CONTACT_INFO = "";

        private const string KEY_SIGN_SEAL_DIGITAL_APPEARANCE = "SignSeal.Appearance";
        private const string DEFAULT_KEY_SIGN_SEAL_APPEARANCE = "";
        private const string KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION = "SignSeal.SealLocation";
        private const string DEFAULT_KEY_SIGN_SEAL_SEAL_LOCATION = "";
        private const string KEY_SIGN_SEAL_DIGITAL_SEAL_PATH = "SignSeal.SealPath";
        private const string DEFAULT_KEY_SIGN_SEAL_SEAL_PATH = "";

        /// <summary>
        /// Seal and date each have a recovery flag defaulting to true and a flatten flag defaulting
        /// to false, stored under four separate keys.
        /// </summary>
        private const string KEY_SIGN_SEAL_ALLOW_RECOVERY = "SignSeal.AllowSealRecovery";
        private const bool DEFAULT_KEY_SIGN_SEAL_ALLOW_RECOVERY = true;
        private const string KEY_SIGN_SEAL_FLATTEN_SEAL = "SignSeal.FlattenSeal";
        private const bool DEFAULT_KEY_SIGN_SEAL_FLATTEN_SEAL = false;

        private const string KEY_SIGN_SEAL_ALLOW_MARKUP_RECOVERY_DATE = "SignSeal.AllowMarkupRecoveryDate";
        private const bool DEFAULT_KEY_SIGN_SEAL_ALLOW_MARKUP_RECOVERY_DATE = true;
        private const string KEY_SIGN_SEAL_FLATTEN_DATE = "SignSeal.FlattenDate";
        private const bool DEFAULT_KEY_SIGN_SEAL_FLATTEN_DATE = false;

        private const string KEY_SIGN_SEAL_ADD_DATE = "SignSeal.AddDate";
        private const bool DEFAULT_KEY_SIGN_SEAL_ADD_DATE = false;
        private const string KEY_SIGN_SEAL_DATE_FORMAT = "SignSeal.DateFormat";
        /// <summary>
        /// A .NET custom date format: MM is the two-digit month, dd the two-digit day and yyyy the
        /// four-digit year. '/' is replaced by the date separator of the culture used for
        /// formatting, so under a culture whose separator is a dot or a dash the output shows that
        /// instead.
        /// </summary>
        private const string DEFAULT_KEY_SIGN_SEAL_DATE_FORMAT = "MM/dd/yyyy";
        private const string KEY_SIGN_SEAL_FONT_SIZE = "SignSeal.FontSize";
        /// <summary>
        /// The font size is a float, 12, and the family is stored by name, so it has to match a
        /// font name known where it is resolved.
        /// </summary>
        private const float DEFAULT_KEY_SIGN_SEAL_FONT_SIZE = 12;
        private const string KEY_SIGN_SEAL_FONT_FAMILY = "SignSeal.FontFamily";
        private const string DEFAULT_KEY_SIGN_SEAL_FONT_FAMILY = "Helvetica";
        private const string KEY_SIGN_SEAL_SIGNATURE_PLACEMENT = "SignSeal.SignaturePlacement";
        private const int DEFAULT_KEY_SIGN_SEAL_SIGNATURE_PLACEMENT = 0;

        private const string KEY_SIGN_SEAL_DATE_COLOR = "SignSeal.DateColor";
        private const int DEFAULT_KEY_SIGN_SEAL_DATE_COLOR = -0x1000000; // opaque black color
        private const string KEY_SIGN_SEAL_DATE_PLACEMENT = "SignSeal.DatePlacement";
        private const int DEFAULT_KEY_SIGN_SEAL_DATE_PLACEMENT = 0;


        private const string KEY_SIGN_SEAL_EXISTING_DATES = "SignSeal.ExistingDate";
        private const string DEFAULT_KEY_SIGN_SEAL_EXISTING_DATES = "";


        /// <summary>
        /// Compare grid is a float, 0.25 by default, while sensitivity, bound sensitivity and
        /// density are ints of 64, 10 and 2.
        /// </summary>
        private const string KEY_COMPARE_CONFIG_NAME = "CompareDocuments.ConfigName";
        private const string DEFAULT_COMPARE_CONFIG_NAME = "";
        private const string KEY_COMPARE_GRID = "CompareDocuments.CompareGrid";
        private const float DEFAULT_COMPARE_GRID = 0.25f;
        private const string KEY_COMPARE_SENSITIVITY = "CompareDocuments.CompareSensitivity";
        private const int DEFAULT_COMPARE_SENSITIVITY = 64;
        private const string KEY_COMPARE_BOUND_SENSITIVITY = "CompareDocuments.CompareBoundSensitivity";
        private const int DEFAULT_COMPARE_BOUND_SENSITIVITY = 10;
        private const string KEY_COMPARE_DENSITY = "CompareDocuments.CompareDensity";
        private const int DEFAULT_COMPARE_DENSITY = 2;
        private const string KEY_COMPARE_AUTO_ALIGN = "CompareDocuments.CompareAutoAlign";
        private const bool DEFAULT_COMPARE_AUTO_ALIGN = false;
        /// <summary>
        /// Both offsets default to 0, and auto-align defaults to false.
        /// </summary>
        private const string KEY_COMPARE_OFFSET_X = "CompareDocuments.CompareOffsetX";
        private const float DEFAULT_COMPARE_OFFSET_X = 0f;
        private const string KEY_COMPARE_OFFSET_Y = "CompareDocuments.CompareOffsetY";
        private const float DEFAULT_COMPARE_OFFSET_Y = 0f;
        private const string KEY_COMPARE_TYPE = "CompareDocuments.CompareType";
        private const int DEFAULT_COMPARE_TYPE = 0;
        private const string KEY_COMPARE_PROXIMITY_RANGE = "CompareDocuments.CompareProxRange";
        private const int DEFAULT_COMPARE_PROXIMITY_RANGE = 1;
        private const string KEY_COMPARE_RENDER_DPI = "CompareDocuments.RenderDPI";
        private const int DEFAULT_COMPARE_RENDER_DPI = 72;
        private const string KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS = "CompareDocuments.IncludeFlattenedMarkups";
        private const bool DEFAULT_COMPARE_INCLUDE_FLATTENED_MARKUPS = false;
        private const string KEY_COMPARE_RENDER_MARKUPS = "CompareDocuments.RenderMarkups";
        private const bool DEFAULT_COMPARE_RENDER_MARKUPS = false;
        private const string KEY_COMPARE_MARGIN_IGNORE = "CompareDocuments.Margin";
        /// <summary>
        /// 1f / 16f is a constant expression that comes out exactly as 0.0625, because 16 is a
        /// power of two.
        /// </summary>
        private const float DEFAULT_COMPARE_MARGIN_IGNORE = 1f / 16f;
        private const string KEY_COMPARE_MARKUP_COLOR = "CompareDocuments.MarkupColor";
        /// <summary>
        /// Markup color and fill color, blue and white, are built through BBColor at type
        /// initialization and held as ints.
        /// </summary>
        private static readonly int DEFAULT_COMPARE_MARKUP_COLOR = new BBColor(Color.Blue).ToArgb();
        private const string KEY_COMPARE_MARKUP_FILL_COLOR = "CompareDocuments.MarkupFillColor";
        private static readonly int DEFAULT_COMPARE_MARKUP_FILL_COLOR = new BBColor(Color.White).ToArgb();
        /// <summary>
        /// Opacity here is an int, 40, while width is a float, 1.0.
        /// </summary>
        private const string KEY_COMPARE_MARKUP_OPACITY = "CompareDocuments.MarkupOpacity";
        private const int DEFAULT_COMPARE_MARKUP_OPACITY = 40;
        private const string KEY_COMPARE_MARKUP_WIDTH = "CompareDocuments.MarkupWidth";
        private const float DEFAULT_COMPARE_MARKUP_WIDTH = 1.0f;
        private const string KEY_COMPARE_MARKUP_CLOUD = "CompareDocuments.MarkupCloud";
        private const bool DEFAULT_COMPARE_MARKUP_CLOUD = true;
        private const string KEY_COMPARE_MARKUP_LOCK = "CompareDocuments.MarkupLock";
        private const bool DEFAULT_COMPARE_MARKUP_LOCK = true;
        private const string KEY_COMPARE_MARKUP_SUBJECT = "CompareDocuments.MarkupSubject";

        /// <summary>
        /// Localized text is fetched once, when the type initializes, and then held. If the lookup
        /// depends on the current UI language, a later change of language does not refresh this
        /// default; the file suffix and report title below work the same way.
        /// </summary>
        private static readonly string DEFAULT_COMPARE_MARKUP_SUBJECT = ExternalizedStrings.GetString(ExternalizedStrings.StringIDEnu.CompareMarkupSubject);
        private const string KEY_COMPARE_MARKUP_APPLY = "CompareDocuments.MarkupApply";
        private const int DEFAULT_COMPARE_MARKUP_APPLY = 1;
        private const string KEY_COMPARE_BATCH_MARKUP_APPLY = "CompareDocuments.BatchMarkupApply";
        private const int DEFAULT_COMPARE_BATCH_MARKUP_APPLY = 0;

        private const string KEY_COMPARE_USE_CUSTOM_SAVE_PATH = "CompareDocuments.UseCustomSavePath";
        private const bool DEFAULT_COMPARE_USE_CUSTOM_SAVE_PATH = false;
        private const string KEY_COMPARE_CUSTOM_SAVE_PATH = "CompareDocuments.CustomSavePath";
        private const string DEFAULT_COMPARE_CUSTOM_SAVE_PATH = "";
        private const string KEY_COMPARE_FILE_SUFFIX = "CompareDocuments.FileSuffix";
        private static readonly string DEFAULT_COMPARE_FILE_SUFFIX = ExternalizedStrings.GetString(ExternalizedStrings.StringIDEnu.CompareSuffix);
        private const string KEY_COMPARE_SETTINGS_MODIFIED = "CompareDocuments.SettingsModified";
        private const bool DEFAULT_COMPARE_SETTINGS_MODIFIED = false;

        /// <summary>
        /// The hollow threshold is a float, 0.6. Store-PNG, split screen and force-dimmer are
        /// independent bools, defaulting to false, true and false.
        /// </summary>
        private const string KEY_COMPARE_STORE_PNG = "CompareDocuments.StorePng";
        private const bool DEFAULT_COMPARE_STORE_PNG = false;
        private const string KEY_COMPARE_HOLLOW_THRESHOLD = "CompareDocuments.HollowThreshold";
        private const float DEFAULT_COMPARE_HOLLOW_THRESHOLD = 0.6f;
        private const string KEY_COMPARE_SPLIT_SCREEN = "CompareDocuments.SplitScreen";
        private const bool DEFAULT_COMPARE_SPLIT_SCREEN = true;
        private const string KEY_COMPARE_FORCE_DIMMER = "CompareDocuments.ForceDimmer";
        private const bool DEFAULT_COMPARE_FORCE_DIMMER = false;

        // Compare report settings keys
        private const string KEY_COMPARE_REPORT_ENABLED = "CompareDocuments.ReportEnabled";
        private const bool DEFAULT_COMPARE_REPORT_ENABLED = false;
        /// <summary>
        /// The report type key text ends in 'ReportTypeInt' and holds an int, 0 by default.
        /// </summary>
        private const string KEY_COMPARE_REPORT_TYPE = "CompareDocuments.ReportTypeInt";
        private const int DEFAULT_COMPARE_REPORT_TYPE = 0;
        private const string KEY_COMPARE_OPEN_FILE = "CompareDocuments.ReportOpenFile";
        private const bool DEFAULT_COMPARE_OPEN_FILE = true;
        private const string KEY_COMPARE_USE_HEADERS = "CompareDocuments.ReportUseColumnHeaders";
        private const bool DEFAULT_COMPARE_USE_HEADERS = true;
        private const string KEY_COMPARE_REPORT_FILENAME = "CompareDocuments.ReportSaveFilename";
        private const string DEFAULT_COMPARE_REPORT_FILENAME = "";
        private const string KEY_COMPARE_CREATE_HYPERLINKS = "CompareDocuments.ReportCreateHyperlinks";
        private const bool DEFAULT_COMPARE_CREATE_HYPERLINKS = true;
        private const string KEY_COMPARE_CREATE_TIMESTAMPS = "CompareDocuments.ReportCreateTimestamps";
        private const bool DEFAULT_COMPARE_CREATE_TIMESTAMPS = false;
        private const string KEY_COMPARE_CREATE_DATESTAMPS = "CompareDocuments.ReportCreateDatestamps";
        private const bool DEFAULT_COMPARE_CREATE_DATESTAMPS = true;
        private const string KEY_COMPARE_AUTOSAVE_REPORT = "CompareDocuments.ReportAutoSave";
        private const bool DEFAULT_COMPARE_AUTOSAVE_REPORT = true;
        private const string KEY_COMPARE_OVERWRITE_REPORT = "CompareDocuments.ReportOverwrite";
        private const bool DEFAULT_COMPARE_OVERWRITE_REPORT = false;
        private const string KEY_COMPARE_REPORT_TITLE = "CompareDocuments.ReportTitle";
        private static readonly string DEFAULT_COMPARE_REPORT_TITLE = ExternalizedStrings.GetString(ExternalizedStrings.StringIDEnu.CompareReportTitle);
        private const string KEY_COMPARE_REPORT_SAVE_FOLDER = "CompareDocuments.ReportSaveFolder";
        /// <summary>
        /// The report page size is a literal 0, equal to PAGE_SIZE_LETTER in value only.
        /// Orientation here is a bool, false by default, unlike the markup-summary orientation,
        /// which is an int code.
        /// </summary>
        private const string KEY_COMPARE_REPORT_PAGE_SIZE = "CompareDocuments.ReportPageSize";
        private const int DEFAULT_COMPARE_REPORT_PAGE_SIZE = 0;
        private const string KEY_COMPARE_REPORT_ORIENTATION = "CompareDocuments.ReportOrientation";
        private const bool DEFAULT_COMPARE_REPORT_ORIENTATION = false;

        // Compare batch settings
        private const string KEY_COMPARE_BATCH_WINDOW_WIDTH = "CompareDocuments.BatchWindowWidth";
        /// <summary>
        /// The batch window defaults to 1150 by 536. The column widths give 250 + 155 + 85 = 490
        /// for side A and the same for side B, 980 in all, which is narrower than the 1150 window
        /// width.
        /// </summary>
        private const int DEFAULT_COMPARE_BATCH_WINDOW_WIDTH = 1150;
        private const string KEY_COMPARE_BATCH_WINDOW_HEIGHT = "CompareDocuments.BatchWindowHeight";
        private const int DEFAULT_COMPARE_BATCH_WINDOW_HEIGHT = 536;
        private const string KEY_COMPARE_BATCH_COLUMN_FILE_A = "CompareDocuments.BatchColumnFileA";
        private const int DEFAULT_COMPARE_BATCH_COLUMN_FILE_A = 250;
        private const string KEY_COMPARE_BATCH_COLUMN_PATH_A = "CompareDocuments.BatchColumnPathA";
        private const int DEFAULT_COMPARE_BATCH_COLUMN_PATH_A = 155;
        private const string KEY_COMPARE_BATCH_COLUMN_PAGES_A = "CompareDocuments.BatchColumnPagesA";
        private const int DEFAULT_COMPARE_BATCH_COLUMN_PAGES_A = 85;
        private const string KEY_COMPARE_BATCH_COLUMN_FILE_B = "CompareDocuments.BatchColumnFileB";
        private const int DEFAULT_COMPARE_BATCH_COLUMN_FILE_B = 250;
        private const string KEY_COMPARE_BATCH_COLUMN_PATH_B = "CompareDocuments.BatchColumnPathB";
        private const int DEFAULT_COMPARE_BATCH_COLUMN_PATH_B = 155;
        private const string KEY_COMPARE_BATCH_COLUMN_PAGES_B = "CompareDocuments.BatchColumnPagesB";
        private const int DEFAULT_COMPARE_BATCH_COLUMN_PAGES_B = 85;

        /// <summary>
        /// Markup and form-field deletion modes are int codes, 0 and 1. Bookmark, metadata,
        /// hyperlink and document-info deletion are bools, all false by default.
        /// </summary>
        private const string KEY_REDACTION_DELETE_MARKUP_MODE = "Redaction.DeleteMarkupMode";
        private const int DEFAULT_REDACTION_DELETE_MARKUP_MODE = 0;
        private const string KEY_REDACTION_DELETE_FORMFIELD_MODE = "Redaction.DeleteFormFieldMode";
        private const int DEFAULT_REDACTION_DELETE_FORMFIELD_MODE = 1;
        private const string KEY_REDACTION_DELETE_BOOKMARKS = "Redaction.DeleteBookmarks";
        private const bool DEFAULT_REDACTION_DELETE_BOOKMARKS = false;
        private const string KEY_REDACTION_DELETE_METADATA = "Redaction.DeleteMetadata";
        private const bool DEFAULT_REDACTION_DELETE_METADATA = false;
        private const string KEY_REDACTION_DELETE_HYPERLINKS = "Redaction.DeleteHyperlinks";
        private const bool DEFAULT_REDACTION_DELETE_HYPERLINKS = false;
        private const string KEY_REDACTION_DELETE_DOCUMENT_INFO = "Redaction.DeleteDocumentInfo";
        private const bool DEFAULT_REDACTION_DELETE_DOCUMENT_INFO = false;

        /// <summary>
        /// The signing defaults for digital ID, appearance, reason, location and contact info are
        /// null strings, so code reading them must allow for null. The certificate flag defaults to
        /// false and its options int to 1.
        /// </summary>
        private const string KEY_SIGN_DIGITALID = "Sign.DigitalID";
        private const string DEFAULT_SIGN_DIGITALID = null;
        private const string KEY_SIGN_APPEARANCE = "Sign.Appearance";
        private const string DEFAULT_SIGN_APPEARANCE = null;
        private const string KEY_SIGN_CERTIFICATE = "Sign.Certificate";
        private const bool DEFAULT_SIGN_CERTIFICATE = false;
        private const string KEY_SIGN_CERTIFICATE_OPTIONS = "Sign.CertificateOptions";
        private const int DEFAULT_SIGN_CERTIFICATE_OPTIONS = 1;
        private const string KEY_SIGN_REASON = "Sign.Reason";
        private const string DEFAULT_SIGN_REASON = null;
        private const string KEY_SIGN_LOCATION = "Sign.Location";
        private const string DEFAULT_SIGN_LOCATION = null;
        private const string KEY_SIGN_CONTACTINFO = "Sign.ContactInfo";
        private const string DEFAULT_SIGN_CONTACTINFO = null;


        /// <summary>
        /// Package grid: row size 1 and five column widths of 54, 420, 200, 100 and 200, which add
        /// up to 974.
        /// </summary>
        private const string KEY_PACKAGE_ROW_SIZE = "Package.RowSize";
        private const int DEFAULT_KEY_PACKAGE_ROW_SIZE = 1;
        private const string KEY_PACKAGE_COLUMN0_WIDTH = "Package.Column0Width";
        private const int DEFAULT_PACKAGE_COLUMN0_WIDTH = 54;
        private const string KEY_PACKAGE_COLUMN1_WIDTH = "Package.Column1Width";
        private const int DEFAULT_PACKAGE_COLUMN1_WIDTH = 420;
        private const string KEY_PACKAGE_COLUMN2_WIDTH = "Package.Column2Width";
        private const int DEFAULT_PACKAGE_COLUMN2_WIDTH = 200;
        private const string KEY_PACKAGE_COLUMN3_WIDTH = "Package.Column3Width";
        private const int DEFAULT_PACKAGE_COLUMN3_WIDTH = 100;
        private const string KEY_PACKAGE_COLUMN4_WIDTH = "Package.Column4Width";
        private const int DEFAULT_PACKAGE_COLUMN4_WIDTH = 200;

        /// <summary>
        /// The flatten keys below have no DEFAULT_ constants here, apart from the two property
        /// options and capture media. The text 'FlattenMarkups.FlattenCirlce' is the key as
        /// written, and the measure-area key leaves out the 'Flatten' word its neighbours use.
        /// </summary>
        private const string KEY_FLATTEN_ALLOW_ANNOT_RECOVERY = "FlattenMarkups.AllowAnnotRecovery";
        private const string KEY_FLATTEN_EXCLUDE_FILTERED_MARKUPS = "FlattenMarkups.ExcludeFilteredMarkups";
        private const string KEY_FLATTEN_CIRCLE = "FlattenMarkups.FlattenCirlce";
        private const string KEY_FLATTEN_FILE_ATTACHMENT = "FlattenMarkups.FlattenFileAttachment";
        private const string KEY_FLATTEN_FLAG = "FlattenMarkups.FlattenFlag";
        private const string KEY_FLATTEN_FREE_TEXT = "FlattenMarkups.FlattenFreeText";
        private const string KEY_FLATTEN_IMAGE = "FlattenMarkups.FlattenImage";
        private const string KEY_FLATTEN_INK = "FlattenMarkups.FlattenInk";
        private const string KEY_FLATTEN_LINE = "FlattenMarkups.FlattenLine";
        private const string KEY_FLATTEN_MEASURE_AREA = "FlattenMarkups.MeasureArea";
        private const string KEY_FLATTEN_POLYGON = "FlattenMarkups.FlattenPolygon";
        private const string KEY_FLATTEN_CLOUD9 = "FlattenMarkups.FlattenCloud9";
        private const string KEY_FLATTEN_POLYLINE = "FlattenMarkups.FlattenPolyline";
        private const string KEY_FLATTEN_SQUARE = "FlattenMarkups.FlattenSquare";
        private const string KEY_FLATTEN_NOTE = "FlattenMarkups.FlattenNote";
        private const string KEY_FLATTEN_GROUPS = "FlattenMarkups.FlattenGroups";
        private const string KEY_FLATTEN_TEXTSTAMP = "FlattenMarkups.FlattenTextStamp";
        private const string KEY_FLATTEN_SNAPSHOT = "FlattenMarkups.FlattenSnapshot";
        private const string KEY_FLATTEN_TEXTMARKUP = "FlattenMarkups.FlattenTextMarkup";
        private const string KEY_FLATTEN_FORMFIELDS = "FlattenMarkups.FlattenFormFields";
        private const string KEY_FLATTEN_LEAVE_MARKUP_ON_LAYER = "FlattenMarkups.LeaveMarkupsOnLayer";
        private const string KEY_FLATTEN_SELECTED_LAYER_ONLY = "FlattenMarkups.SelectedLayerOnly";
        private const string KEY_FLATTEN_OVERLAY_LAYER_TEXT = "FlattenMarkups.OverlayLayerText";
        private const string KEY_FLATTEN_OVERLAY_FONT = "FlattenMarkups.OverlayFont";
        private const string KEY_FLATTEN_OVERLAY_FONT_SIZE = "FlattenMarkups.OverlayFontSize";
        private const string KEY_FLATTEN_OVERLAY_FONT_COLOR = "FlattenMarkups.OverlayFontColor";
        private const string KEY_FLATTEN_OVERLAY_FONT_UNDERLINE = "FlattenMarkups.OverlayFontUnderline";
        private const string KEY_FLATTEN_OVERLAY_OFFSET_X = "FlattenMarkups.OverlayOffsetX";
        private const string KEY_FLATTEN_OVERLAY_OFFSET_Y = "FlattenMarkups.OverlayOffsetY";
        private const string KEY_FLATTEN_OVERLAY_OFFSET_ORIGIN = "FlattenMarkups.OverlayOrigin";

        /// <summary>
        /// Flattened properties use a count key together with key, index and checked keys, none
        /// ending in a dot. If an entry number is appended to one, the result is text such as
        /// 'FlattenMarkups.PropertyKey0'.
        /// </summary>
        private const string KEY_FLATTEN_PROPERTY_COUNT = "FlattenMarkups.PropertyCount";
        private const string KEY_FLATTEN_PROPERTY_KEY = "FlattenMarkups.PropertyKey";
        private const string KEY_FLATTEN_PROPERTY_INDEX = "FlattenMarkups.PropertyIndex";
        private const string KEY_FLATTEN_PROPERTY_CHECKED = "FlattenMarkups.PropertyChecked";
        private const string KEY_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION = "FlattenMarkups.PropertyIncludeLayerOption";
        private const bool DEFAULT_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION = false;
        private const string KEY_FLATTEN_SHOW_PROPERTIES_IN_POPUP = "FlattenMarkups.ShowPropertiesInPopup";
        private const bool DEFAULT_FLATTEN_SHOW_PROPERTIES_IN_POPUP = false;

        private const string KEY_FLATTEN_CAPTURE_MEDIA = "FlattenMarkups.CaptureMedia";
        private const bool DEFAULT_FLATTEN_CAPTURE_MEDIA = false;
        private const string KEY_FLATTEN_CAPTURE_SUMMARY_TITLE = "FlattenMarkups.CaptureSummaryTitle";

        /// <summary>
        /// The two capture-summary titles come from different string IDs. This one is public and
        /// the flatten one below is private, and both are fetched at type initialization.
        /// </summary>
        public static readonly string DEFAULT_CAPTURE_SUMMARY_TITLE = ExternalizedStrings.GetString(ExternalizedStrings.StringIDEnu.CaptureSummaryTitle);

        private static readonly string DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE = ExternalizedStrings.GetString(ExternalizedStrings.StringIDEnu.FlattenCaptureSummaryTitle);

        /// <summary>
        /// The bookmark export output path key has no default beside it.
        /// </summary>
        private const string KEY_EXPORT_BOOKMARKS_OUTPUT_PATH = "ExportBookmarks.OutputPath";

        // Overlay Pages Settings
        private const string KEY_OVERLAY_PAGES_BATCH_OUTPUT_PATH = "OverlayPages.BatchOutputPath";
        /// <summary>
        /// The overlay output path default is static readonly, not const. Like the overlay colors
        /// built with BBColor below, it is set at type initialization.
        /// </summary>
        private static readonly string DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH = "";
        private const string KEY_OVERLAY_PAGES_COLOR1 = "OverlayPages.Color1";
        /// <summary>
        /// The eight overlay colors are numbered 1 to 8 in their key texts, in the order red, lime,
        /// blue, cyan, magenta, orange, blue violet and yellow. The layer-add block further down
        /// repeats the same eight in the same order.
        /// </summary>
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR1 = new BBColor(Color.Red).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR2 = "OverlayPages.Color2";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR2 = new BBColor(Color.Lime).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR3 = "OverlayPages.Color3";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR3 = new BBColor(Color.Blue).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR4 = "OverlayPages.Color4";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR4 = new BBColor(Color.Cyan).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR5 = "OverlayPages.Color5";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR5 = new BBColor(Color.Magenta).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR6 = "OverlayPages.Color6";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR6 = new BBColor(Color.Orange).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR7 = "OverlayPages.Color7";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR7 = new BBColor(Color.BlueViolet).ToArgb();
        private const string KEY_OVERLAY_PAGES_COLOR8 = "OverlayPages.Color8";
        private static readonly int DEFAULT_OVERLAY_PAGES_COLOR8 = new BBColor(Color.Yellow).ToArgb();
        /// <summary>
        /// Page range type 2 and layer name type 0 are bare int codes.
        /// </summary>
        private const string KEY_OVERLAY_PAGES_PAGE_RANGE_TYPE = "OverlayPages.PageRangeType";
        private const int DEFAULT_OVERLAY_PAGES_PAGE_RANGE_TYPE = 2;
        private const string KEY_OVERLAY_PAGES_LAYER_NAME_TYPE = "OverlayPages.LayerNameType";
        private const int DEFAULT_OVERLAY_PAGES_LAYER_NAME_TYPE = 0;
        private const string KEY_OVERLAY_PAGES_BACKGROUND_COLOR = "OverlayPages.BackgroundColor";
        private static readonly int DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR = new BBColor(Color.White).ToArgb();
        private const string KEY_OVERLAY_PAGES_BLENDMODE = "OverlayPages.BlendMode";
        /// <summary>
        /// Overlay blend defaults to Darken, whereas the otherwise parallel layer-add blend
        /// defaults to None.
        /// </summary>
        private const BlendModeEnum DEFAULT_OVERLAY_PAGES_BLENDMODE = BlendModeEnum.Darken;
        private const string KEY_OVERLAY_PAGES_OPACITY = "OverlayPages.Opacity";
        /// <summary>
        /// Opacity and scale default to 1, and rotation and both offsets to 0, all floats. Offset
        /// units, scale-relative and the two offset-from choices are int codes 0, 1, 1 and 1.
        /// </summary>
        private const float DEFAULT_OVERLAY_PAGES_OPACITY = 1;
        private const string KEY_OVERLAY_PAGES_ROTATION = "OverlayPages.Rotation";
        private const float DEFAULT_OVERLAY_PAGES_ROTATION = 0;
        private const string KEY_OVERLAY_PAGES_SCALE_ADJUSTMENT = "OverlayPages.ScaleAdjustment";
        private const bool DEFAULT_OVERLAY_PAGES_SCALE_ADJUSTMENT = false;
        private const string KEY_OVERLAY_PAGES_SCALE = "OverlayPages.Scale";
        private const float DEFAULT_OVERLAY_PAGES_SCALE = 1;
        private const string KEY_OVERLAY_PAGES_OFFSET_X = "OverlayPages.OffsetX";
        private const float DEFAULT_OVERLAY_PAGES_OFFSET_X = 0;
        private const string KEY_OVERLAY_PAGES_OFFSET_Y = "OverlayPages.OffsetY";
        private const float DEFAULT_OVERLAY_PAGES_OFFSET_Y = 0;
        private const string KEY_OVERLAY_PAGES_OFFSET_UNITS = "OverlayPages.OffsetUnits";
        private const int DEFAULT_OVERLAY_PAGES_OFFSET_UNITS = 0;
        private const string KEY_OVERLAY_PAGES_SCALE_RELATIVE = "OverlayPages.ScaleRelative";
        private const int DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE = 1;
        private const string KEY_OVERLAY_PAGES_OFFSET_X_FROM = "OverlayPages.OffsetXFrom";
        private const int DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM = 1;
        private const string KEY_OVERLAY_PAGES_OFFSET_Y_FROM = "OverlayPages.OffsetYFrom";
        private const int DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM = 1;
        private const string KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS = "OverlayPages.IncludeFlattenedMarkups";
        private const bool DEFAULT_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS = false;
        /// <summary>
        /// This advanced color shading flag, true by default, has no counterpart among the
        /// layer-add keys.
        /// </summary>
        private const string KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING = "OverlayPages.AdvancedColorShading";
        private const bool DEFAULT_OVERLAY_PAGES_ADVANCED_COLOR_SHADING = true;

        // Layer Plans Settings
        private const string KEY_LAYER_ADD_PAGES_COLOR1 = "LayerAddPages.Color1";
        /// <summary>
        /// Same color order as the overlay block, under the 'LayerAddPages.' group.
        /// </summary>
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR1 = new BBColor(Color.Red).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR2 = "LayerAddPages.Color2";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR2 = new BBColor(Color.Lime).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR3 = "LayerAddPages.Color3";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR3 = new BBColor(Color.Blue).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR4 = "LayerAddPages.Color4";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR4 = new BBColor(Color.Cyan).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR5 = "LayerAddPages.Color5";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR5 = new BBColor(Color.Magenta).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR6 = "LayerAddPages.Color6";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR6 = new BBColor(Color.Orange).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR7 = "LayerAddPages.Color7";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR7 = new BBColor(Color.BlueViolet).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_COLOR8 = "LayerAddPages.Color8";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR8 = new BBColor(Color.Yellow).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE = "LayerAddPages.PageRangeType";
        private const int DEFAULT_LAYER_ADD_PAGES_PAGE_RANGE_TYPE = 2;
        private const string KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE = "LayerAddPages.LayerNameType";
        private const int DEFAULT_LAYER_ADD_PAGES_LAYER_NAME_TYPE = 0;
        private const string KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR = "LayerAddPages.BackgroundColor";
        private static readonly int DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR = new BBColor(Color.White).ToArgb();
        private const string KEY_LAYER_ADD_PAGES_BLENDMODE = "LayerAddPages.BlendMode";
        private const BlendModeEnum DEFAULT_LAYER_ADD_PAGES_BLENDMODE = BlendModeEnum.None;
        private const string KEY_LAYER_ADD_PAGES_OPACITY = "LayerAddPages.Opacity";
        private const float DEFAULT_LAYER_ADD_PAGES_OPACITY = 1;
        private const string KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS = "LayerAddPages.IncludeFlattenedMarkups";
        private const bool DEFAULT_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS = false;
        private const string KEY_LAYER_ADD_PAGES_ROTATION = "LayerAddPages.Rotation";
        /// <summary>
        /// Rotation is written 0f here, while the overlay rotation is written 0; both are the float
        /// zero.
        /// </summary>
        private const float DEFAULT_LAYER_ADD_PAGES_ROTATION = 0f;
        private const string KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT = "LayerAddPages.ScaleAdjustment";
        private const bool DEFAULT_LAYER_ADD_PAGES_SCALE_ADJUSTMENT = false;
        private const string KEY_LAYER_ADD_PAGES_SCALE = "LayerAddPages.Scale";
        private const float DEFAULT_LAYER_ADD_PAGES_SCALE = 1;
        private const string KEY_LAYER_ADD_PAGES_OFFSET_X = "LayerAddPages.OffsetX";
        private const float DEFAULT_LAYER_ADD_PAGES_OFFSET_X = 0;
        private const string KEY_LAYER_ADD_PAGES_OFFSET_Y = "LayerAddPages.OffsetY";
        private const float DEFAULT_LAYER_ADD_PAGES_OFFSET_Y = 0;
        private const string KEY_LAYER_ADD_PAGES_OFFSET_UNITS = "LayerAddPages.OffsetUnits";
        private const int DEFAULT_LAYER_ADD_PAGES_OFFSET_UNITS = 0;
        private const string KEY_LAYER_ADD_PAGES_SCALE_RELATIVE = "LayerAddPages.ScaleRelative";
        private const int DEFAULT_LAYER_ADD_PAGES_SCALE_RELATIVE = 1;
        private const string KEY_LAYER_ADD_PAGES_OFFSET_X_FROM = "LayerAddPages.OffsetXFrom";
        private const int DEFAULT_LAYER_ADD_PAGES_OFFSET_X_FROM = 1;
        private const string KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM = "LayerAddPages.OffsetYFrom";
        private const int DEFAULT_LAYER_ADD_PAGES_OFFSET_Y_FROM = 1;

        /// <summary>
        /// The Studio block uses public const for keys and defaults, so code outside the class can
        /// read them directly.
        /// </summary>
        public const string KEY_STUDIO_URL = "Studio.URL";
        public const string KEY_STUDIO_UK_URL = "studio-uk.example";
        public const string KEY_STUDIO_CACHE = "Studio.ServerCache";
        public const string KEY_STUDIO_IGNORED_SERVER_LIST = "Studio.IgnoredServerList";
        public const string KEY_STUDIO_DEV_GDS = "Studio.UseDevGDS";
        public const string KEY_STUDIO_QA_GDS = "Studio.UseQaGDS";
        public const string KEY_STUDIOSDK_CACHE = "StudioSDK.ServerCache";
        public const string DEFAULT_STUDIO_URL = "studio.example";
        public const string DEFAULT_STUDIO_UK_URL = "studio-uk.example";
        public const string DEFAULT_PRODUCTION_URL = "studio.example";
        public const string KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY = "Studio.Toolbar.Integration.Only";
        public const bool DEFAULT_STUDIO_TOOLBAR_INTEGRATION_ONLY = true;
        public const string KEY_STUDIO_FORCE_PROXY_USE = "Studio.Force.Proxy";
        public const bool DEFAULT_STUDIO_FORCE_PROXY_USE = false;
        /// <summary>
        /// These defaults come before their keys, which appear further down as
        /// KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD and KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW.
        /// </summary>
        public const bool DEFAULT_STUDIO_CLOSE_DOCS_WITH_DASHBOARD = false;
        public const bool DEFAULT_STUDIO_OPEN_DOCS_SPLIT_VIEW = true;
        /// <summary>
        /// Named KEY_ but holds the bool false; its key text is KEY_STUDIO_REQUIRE_OFFLINE_PIN
        /// below. KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT and
        /// KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS_DEFAULT follow the same naming and also hold
        /// values, not key texts.
        /// </summary>
        public const bool KEY_STUDIO_REQUIRE_OFFLINE_PIN_DEFAULT = false;
        public const string KEY_STUDIO_PROMPT_CHOOSE_SERVER = "Studio.PromptChooseServer";
        public const bool DEFAULT_STUDIO_PROMPT_CHOOSE_SERVER = true;
        /// <summary>
        /// 0.333 approximates one third; as a float it is not exactly 1/3.
        /// </summary>
        public const float KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT = 0.333f;
        /// <summary>
        /// The sort, filter and view keys for the Studio lists have no defaults here.
        /// </summary>
        public const string KEY_SESSIONLIST_SORTORDER = "Studio.SessionList.FileSortOrder";
        public const string KEY_PROJECTLIST_SORTORDER = "Studio.ProjectList.FileSortOrder";
        public const string KEY_STUDIO_CURRENT_TAB_VIEW = "Studio.DockTab.CurrentView";
        public const string KEY_STUDIO_PROJECTS_FILTERMODE = "Studio.DockTab.Projects.FilterMode";
        public const string KEY_STUDIO_PROJECTS_SORTMODE = "Studio.DockTab.Projects.SortMode";
        public const string KEY_STUDIO_PROJECTS_SORTORDER = "Studio.DockTab.Projects.SortOrder";
        public const string KEY_STUDIO_SESSIONS_FILTERMODE = "Studio.DockTab.Sessions.FilterMode";
        public const string KEY_STUDIO_SESSIONS_SORTMODE = "Studio.DockTab.Sessions.SortMode";
        public const string KEY_STUDIO_SESSIONS_SORTORDER = "Studio.DockTab.Sessions.SortOrder";
        public const string KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD = "Studio.Dashboard.CloseRelatedDocs";
        public const string KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW = "Studio.Dashboard.OpenDocsSplitView";
        public const string KEY_STUDIO_REQUIRE_OFFLINE_PIN = "Studio.RequireOfflinePIN";
        public const string KEY_STUDIO_DASHBOARD_SPLIT_RATIO = "Studio.Dashboard.SplitRatio";
        public const string KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS = "Studio.Documents.Explorer.ShowDetails";
        public const bool KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS_DEFAULT = false;

        /// <summary>
        /// Session keys are public const as well. For sounds and flash the default is declared
        /// before the key, and the host user name key has no default beside it.
        /// </summary>
        public const string KEY_SESSION_USER_EMAIL = "Session.HostEmail";
        public const string DEFAULT_SESSION_USER_EMAIL = "";
        public const string KEY_SESSION_USER_NAME = "Session.HostUserName";
        public const string KEY_SESSION_USER_PASSWORD = "Session.PasswordProtected";
        public const string DEFAULT_SESSION_USER_PASSWORD = "";
        public const string KEY_SESSION_ATTENDEE_SAVE = "Session.AttendeeSave";
        public const bool DEFAULT_SESSION_ATTENDEE_SAVE = true;
        public const string KEY_SESSION_ATTENDEE_PRINT = "Session.AttendeePrint";
        public const bool DEFAULT_SESSION_ATTENDEE_PRINT = true;
        public const string KEY_SESSION_ATTENDEE_MARKUP = "Session.AttendeeMarkup";
        public const bool DEFAULT_SESSION_ATTENDEE_MARKUP = true;
        public const string KEY_SESSION_ATTENDEE_MARKUP_ALERT = "Session.AttendeeMarkupAlert";
        public const bool DEFAULT_SESSION_ATTENDEE_MARKUP_ALERT = true;
        public const string KEY_SESSION_ATTENDEE_ADD_DOCUMENTS = "Session.AttendeeAddDocuments";
        public const bool DEFAULT_SESSION_ATTENDEE_ADD_DOCUMENTS = false;
        public const string KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED = "Session.AttendeeLoginPasswordRequired";
        public const bool DEFAULT_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED = true;
        public const string KEY_SESSION_EMAIL_NOTIFICATION = "Session.EmailNotification";
        public const bool DEFAULT_SESSION_EMAIL_NOTIFICATION = false;
        public const string KEY_SESSION_REMEMBER_PASSWORD = "Session.RememberPassword";
        public const bool DEFAULT_SESSION_REMEMBER_PASSWORD = true;
        public const bool DEFAULT_SESSION_ENABLE_SOUNDS = true;
        public const string KEY_SESSION_ENABLE_SOUNDS = "Session.EnableSounds";
        public const bool DEFAULT_SESSION_ENABLE_FLASH = true;
        public const string KEY_SESSION_ENABLE_FLASH = "Session.EnableFlash";
        public const string DEFAULT_SESSION_STATUSES = "";
        public const string KEY_SESSION_STATUSES = "Session.Statuses";
        /// <summary>
        /// The session file sort order defaults to the int code 4.
        /// </summary>
        public const int DEFAULT_SESSION_FILE_SORTORDER = 4;
        public const string KEY_SESSION_FILE_SORTORDER = "Session.FileSortOrder";

        /// <summary>
        /// The four migration keys have no defaults here. The check-box key text is
        /// 'MigrateTypewrittenText.Checkbox', with a lower-case b.
        /// </summary>
        private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD = "MigrateTypewrittenText.TextField";
        private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX = "MigrateTypewrittenText.ComboBox";
        private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX = "MigrateTypewrittenText.Checkbox";
        private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON = "MigrateTypewrittenText.RadioButton";

        private const string KEY_DEFAULT_TEMPLATE_NAME = "Document.DefaultTemplateName";
        /// <summary>
        /// The template name is localized text fetched at type initialization.
        /// </summary>
        private static readonly string DEFAULT_DEFAULT_TEMPLATE_NAME = ExternalizedStrings.GetString(ExternalizedStrings.StringIDEnu.StringUntitled);
        private const string KEY_DEFAULT_PAGE_WIDTH = "Document.DefaultPageWidth";
        /// <summary>
        /// Page width and height come from Converter.UnitsToPoints applied to 8.5 and 11 inches.
        /// Because that is a method call, they are static readonly and run once at type
        /// initialization, unlike the const page style 0 and page count 1.
        /// </summary>
        private static readonly float DEFAULT_DEFAULT_PAGE_WIDTH = Converter.UnitsToPoints(8.5f, UnitsEnu.In);
        private const string KEY_DEFAULT_PAGE_HEIGHT = "Document.DefaultPageHeight";
        private static readonly float DEFAULT_DEFAULT_PAGE_HEIGHT = Converter.UnitsToPoints(11f, UnitsEnu.In);
        private const string KEY_DEFAULT_PAGE_STYLE = "Document.DefaultPageStyle";
        private const int DEFAULT_DEFAULT_PAGE_STYLE = 0;
        private const string KEY_DEFAULT_PAGE_COUNT = "Document.DefaultPageCount";
        private const int DEFAULT_DEFAULT_PAGE_COUNT = 1;

        /// <summary>
        /// This key text has no group prefix and no dot, unlike nearly every other key here.
        /// </summary>
        private const string KEY_TABLET_PEN_INPUT_CAPS = "TabletPenInputCAPS";
        private const bool DEFAULT_TABLET_PEN_INPUT_CAPS = false;

        private const string KEY_SHOW_RULERS = "Misc.ShowRulers";
        private const bool DEFAULT_SHOW_RULERS = false;

        /// <summary>
        /// All three directory defaults are null. The create-directory key constant is spelled
        /// DIRRECTORY, while its text is 'Misc.InitialCreateDirectory'.
        /// </summary>
        private const string KEY_INITIAL_OPEN_DIRECTORY = "Misc.InitialOpenDirectory";
        private const string DEFAULT_INITIAL_OPEN_DIRECTORY = null;
        private const string KEY_INITIAL_OPEN_DIRECTORY_BEX = "Misc.InitialOpenDirectoryBEX";
        private const string DEFAULT_INITIAL_OPEN_DIRECTORY_BEX = null;
        private const string KEY_INITIAL_CREATE_DIRRECTORY = "Misc.InitialCreateDirectory";
        private const string DEFAULT_INITIAL_CREATE_DIRECTORY = null;
        private const string KEY_LAST_PAGE_ROTATION = "Misc.LastPageRotation";
        /// <summary>
        /// Last page rotation defaults to 90, and the three OCR helper flags that follow default to
        /// false.
        /// </summary>
        private const int DEFAULT_LAST_PAGE_ROTATION = 90;
        private const string KEY_AUTOMARK_OCR_FAVOR_NUMBERS = "Misc.AutoMarkOCRFavorNumbers";
        private const bool DEFAULT_AUTOMARK_OCR_FAVOR_NUMBERS = false;
        private const string KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS = "Misc.AutoMarkOCRFixDollarSigns";
        private const bool DEFAULT_AUTOMARK_OCR_FIX_DOLLAR_SIGNS = false;
        private const string KEY_AUTOMARK_OCR_KEEP_TEMP_FILES = "Misc.AutoMarkOCRKeepTempFiles";
        private const bool DEFAULT_AUTOMARK_OCR_KEEP_TEMP_FILES = false;
        /// <summary>
        /// Custom colors use a count plus a prefix with no trailing dot. The per-color default is
        /// 0; read as ARGB like the ToArgb defaults, 0 has an alpha of 0.
        /// </summary>
        private const string KEY_CUSTOM_COLOR_COUNT = "CustomColors.Count";
        private const int DEFAULT_CUSTOM_COLOR_COUNT = 0;
        private const string KEY_CUSTOM_COLOR_COLOR_PREFIX = "CustomColors.Color";
        private const int DEFAULT_CUSTOM_COLOR = 0;
        private const string KEY_VIEWED_WORKFLOWS = "Misc.NewWorkflows";
        /// <summary>
        /// The default is seven 'NAME:number;' pairs, each ended by a semicolon. Splitting it on
        /// ';' with String.Split gives eight pieces, the last empty, so a parser has to skip empty
        /// entries. Splitting a piece such as 'ISSUES:5' on ':' gives the name and '5'.
        /// </summary>
        private const string DEFAULT_KEY_VIEWED_WORKFLOWS = "COLLAB:5;DOC_MGMT:5;DRAWINGS:4;DRAWING_MGMT:5;ISSUES:5;MARKUPS:5;TAKEOFF:5;";

        private const string KEY_APPLY_STAMP_FILENAME = "ApplyStamp.FileName";
        private const string DEFAULT_APPLY_STAMP_FILENAME = null;
        private const string KEY_APPLY_STAMP_ANCHOR = "ApplyStamp.Anchor";

        /// <summary>
        /// The anchor is stored as the ToString text of ImageStampAnchor.Center. If that is an
        /// enum, the text is the member name, so renaming the member changes the default, and
        /// values stored under the old name would no longer parse.
        /// </summary>
        private static readonly string DEFAULT_APPLY_STAMP_ANCHOR = ImageStampUtilities.ImageStampAnchor.Center.ToString();
        private const string KEY_APPLY_STAMP_X = "ApplyStamp.X";
        /// <summary>
        /// Stamp placement defaults: X, Y and rotation are 0, and scale and opacity are 1, all
        /// floats.
        /// </summary>
        private const float DEFAULT_APPLY_STAMP_X = 0.0f;
        private const string KEY_APPLY_STAMP_Y = "ApplyStamp.Y";
        private const float DEFAULT_APPLY_STAMP_Y = 0.0f;
        private const string KEY_APPLY_STAMP_ROTATION = "ApplyStamp.Rotation";
        private const float DEFAULT_APPLY_STAMP_ROTATION = 0.0f;
        private const string KEY_APPLY_STAMP_SCALE = "ApplyStamp.Scale";
        private const float DEFAULT_APPLY_STAMP_SCALE = 1.0f;
        private const string KEY_APPLY_STAMP_OPACITY = "ApplyStamp.Opacity";
        private const float DEFAULT_APPLY_STAMP_OPACITY = 1.0f;
        private const string KEY_APPLY_STAMP_BLENDMODE = "ApplyStamp.BlendMode";
        /// <summary>
        /// The blend mode default is likewise held as the ToString text of Blend.None rather than
        /// as a number.
        /// </summary>
        private static readonly string DEFAULT_APPLY_STAMP_BLENDMODE = Blend.None.ToString();
        private const string KEY_APPLY_STAMP_LOCK = "ApplyStamp.Lock";
        private const bool DEFAULT_APPLY_STAMP_LOCK = false;

        /// <summary>
        /// Extract options: delete-after, separate files and page label default to false, while
        /// overwrite and open files default to true.
        /// </summary>
        private const string KEY_EXTRACT_PAGES_DELETE_PAGES_AFTER = "ExtractPages.DeletePages";
        private const bool DEFAULT_EXTRACT_PAGES_DELETE_PAGES_AFTER = false;
        private const string KEY_EXTRACT_PAGES_AS_SEPARATE_FILES = "ExtractPages.AsSeparateFiles";
        private const bool DEFAULT_EXTRACT_PAGES_AS_SEPARATE_FILES = false;
        private const string KEY_EXTRACT_USE_PAGE_LABEL = "ExtractPages.UsePageLabel";
        private const bool DEFAULT_EXTRACT_USE_PAGE_LABEL = false;
        private const string KEY_EXTRACT_OVERWRITE_EXISTING_FILES = "ExtractPages.OverwriteExistingFiles";
        private const bool DEFAULT_EXTRACT_OVERWRITE_EXISTING_FILES = true;
        private const string KEY_EXTRACT_PAGES_OPEN_FILES = "ExtractPages.OpenFiles";
        private const bool DEFAULT_EXTRACT_PAGES_OPEN_FILES = true;

        private const string KEY_FORMS_HIGHLIGHT = "Forms.Highlight";
        private const bool DEFAULT_FORMS_HIGHLIGHT = true;
        private const string KEY_FORMS_SHOWALLPAGES = "Forms.ShowAllPages";
        private const bool DEFAULT_FORMS_SHOWALLPAGES = false;
        /// <summary>
        /// This forms-related key lives in the 'General.' group, not 'Forms.'.
        /// </summary>
        private const string KEY_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS = "General.EnableSingleKeyShortcutsWithFormFields";
        private const bool DEFAULT_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS = false;
        private const string KEY_FORMS_HIGHLIGHT_COLOR = "Forms.HighlightColor";
        /// <summary>
        /// Static and mutable, starting at 0. The constant is spelled HILIGHT, while its key
        /// constant is KEY_FORMS_HIGHLIGHT_COLOR.
        /// </summary>
        private static int DEFAULT_FORMS_HILIGHT_COLOR = 0;
        private const string KEY_FORMS_ENABLE_DYNAMICXFA = "Forms.EnableDynamicXFA";
        private const bool DEFAULT_FORMS_ENABLE_DYNAMICXFA = true;

        private const string KEY_ENABLE_JAVASCRIPT = "General.EnableJavaScript";
        private const bool DEFAULT_ENABLE_JAVASCRIPT = true;
        /// <summary>
        /// Trusted locations use a count key and a prefix, with no defaults here. Trusting
        /// certified documents defaults to false, and JavaScript itself to enabled.
        /// </summary>
        private const string KEY_JAVASCRIPT_TRUST_CERTIFIED = "JavaScript.TrustCertified";
        private const bool DEFAULT_JAVASCRIPT_TRUST_CERTIFIED = false;
        private const string KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT = "JavaScript.TrustedLocationsCount";
        private const string KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX = "JavaScript.TrustedLocations";

        private const string KEY_FLAGS_COLOR = "Flags.Color";
        /// <summary>
        /// Uses System.Drawing's Color.ToArgb directly, without BBColor. For Color.Red that is
        /// 0xFFFF0000, which as an int is -65536.
        /// </summary>
        private static readonly int DEFAULT_FLAGS_COLOR = Color.Red.ToArgb();
        private const string KEY_FLAGS_FONTSTYLE = "Flags.FontStyle";
        private static readonly OutlineItemFlagEnu DEFAULT_FLAGS_FONTSTYLE = OutlineItemFlagEnu.Flag_Red;

        //view mode
        private const string KEY_FULLSCREEN_VIEWMODE = "ViewMode.FullScreen";
        private static readonly bool DEFAULT_FULLSCREEN_VIEWMODE = false;

        private const string KEY_ADD_IMAGE_DIRECTORY = "AddImage.Directory";
        /// <summary>
        /// Resolved once at type initialization through Environment.GetFolderPath for the user's
        /// pictures folder.
        /// </summary>
        private static readonly string DEFAULT_ADD_IMAGE_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        private const string KEY_TOOL_SET_RECENTS_PROPERIES_MODE = "ToolSetRecents.ProperiesMode";
        /// <summary>
        /// The recent tool set list is capped at 12 by default. The key text 'ProperiesMode' is
        /// matched as written.
        /// </summary>
        private const bool DEFAULT_TOOL_SET_RECENTS_PROPERIES_MODE = true;
        private const string KEY_TOOL_SET_RECENTS_MAX_RECENTS = "ToolSetRecents.MaxRecents";
        private const int DEFAULT_TOOL_SET_RECENTS_MAX_RECENTS = 12;

        // Space Brwoser
        private const string KEY_SPACE_HIGHLIGHT = "Space.Highlight";
        private const bool DEFAULT_SPACE_HIGHLIGHT = true;

        // Layer Manager
        private const string KEY_LAYER_DELETE_ANNOTATIONS = "Layers.DeleteAnnoations";
        /// <summary>
        /// The key text 'Layers.DeleteAnnoations' is used verbatim. Deleting annotations and
        /// deleting page content both default to false.
        /// </summary>
        private const bool DEFAULT_LAYER_DELETE_ANNOTATIONS = false;
        private const string KEY_LAYER_DELETE_PAGE_CONTENT = "Layers.DeletePageContent";
        private const bool DEFAULT_LAYER_DELETE_PAGE_CONTENT = false;
        private const string KEY_HIDE_CHILD_LAYERS = "Layers.HideChildLayers";
        private const bool DEFAULT_HIDE_CHILD_LAYERS = true;
        private const string KEY_LAYERS_ON_PAGE_ONLY = "Layers.OnPageOnly";
        private const bool DEFAULT_LAYERS_ON_PAGE_ONLY = false;
        private const string KEY_LAYERS_SORT_APLHABETICALLY = "Layers.SortAlphabetically";
        private const bool DEFAULT_LAYERS_SORT_APLHABETICALLY = false;
        /// <summary>
        /// Wheel mode is stored under the key text 'Layers.Dial' and defaults to
        /// WheelModeEnum.Isolate.
        /// </summary>
        private const string KEY_WHEEL_MODE = "Layers.Dial";
        private const WheelModeEnum DEFAULT_WHEEL_MODE = WheelModeEnum.Isolate;

        //Split Doc
        private const string KEY_SPLIT_DOC_PAGE_COUNT = "SplitDoc.PageCount";
        /// <summary>
        /// Split defaults are 2 pages or 2 MB per part, with split-by and name-type int codes 0 and
        /// 2. The prefix label has no default.
        /// </summary>
        private const int DEFAULT_SPLIT_DOC_PAGE_COUNT = 2;
        private const string KEY_SPLIT_DOC_FILE_SIZE_MB = "SplitDoc.FileSizeMB";
        private const int DEFAULT_SPLIT_DOC_FILE_SIZE_MB = 2;
        private const string KEY_SPLIT_DOC_SPLIT_BY = "SplitDoc.SplitBy";
        private const int DEFAULT_SPLIT_DOC_SPLIT_BY = 0;
        private const string KEY_SPLIT_DOC_FILE_NAME_TYPE = "SplitDoc.FileNameType";
        private const int DEFAULT_SPLIT_DOC_FILE_NAME_TYPE = 2;
        private const string KEY_SPLIT_DOC_PREFIX_LABEL = "SplitDoc.PrefixLabel";
        /// <summary>
        /// The append-label key text is 'SplitDoc.ApplenLabel'. Its default ' - pages ###-###'
        /// begins with a space and is static readonly rather than const.
        /// </summary>
        private const string KEY_SPLIT_DOC_APPEND_LABEL = "SplitDoc.ApplenLabel";
        private static readonly string DEFAULT_SPLIT_DOC_APPEND_LABEL = " - pages ###-###";
        private const string KEY_SPLIT_DOC_CREATE_SUBFOLDER = "SplitDoc.CreateSubfolder";
        private const bool DEFAULT_SPLIT_DOC_CREATE_SUBFOLDER = false;

        private const string KEY_ENCRYPTION_LEVEL = "Encryption.Level";
        private const EncryptionLevelEnum DEFAULT_ENCRYPTION_LEVEL = EncryptionLevelEnum.AES128;


        //Tool Chest
        private const string KEY_TOOLCHEST_COLUMN0_WIDTH = "ToolChest.Column0Width";
        /// <summary>
        /// Tool chest column widths are 32, 120, 120 and 80, 352 in total.
        /// </summary>
        private const int DEFAULT_TOOLCHEST_COLUMN0_WIDTH = 32;
        private const string KEY_TOOLCHEST_COLUMN1_WIDTH = "ToolChest.Column1Width";
        private const int DEFAULT_TOOLCHEST_COLUMN1_WIDTH = 120;
        private const string KEY_TOOLCHEST_COLUMN2_WIDTH = "ToolChest.Column2Width";
        private const int DEFAULT_TOOLCHEST_COLUMN2_WIDTH = 120;
        private const string KEY_TOOLCHEST_COLUMN3_WIDTH = "ToolChest.Column3Width";
        private const int DEFAULT_TOOLCHEST_COLUMN3_WIDTH = 80;

        private const string KEY_CAMERA_DEVICE = "Camera.Device";
        private const string DEFAULT_CAMERA_DEVICE = "";
        private const string KEY_CAMERA_MODE = "Camera.Mode";
        private const int DEFAULT_CAMERA_MODE = 0;

        private const string KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR = "Markup.PhotoDragDropBehavior";
        /// <summary>
        /// Tablet defaults are static readonly enum values. Camera and video resolution default to
        /// Normal, while image capture defaults to High; the static fields m_eCameraResolution,
        /// m_eVideoResolution and m_eImageResolution are of the same enum type.
        /// </summary>
        private static readonly PhotoDragDropBehaviorEnu DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR = PhotoDragDropBehaviorEnu.ToPageCenter;
        private const string KEY_TABLET_CAMERA_RESOLUTION = "Markup.CameraToolResolution";
        private static readonly CameraToolResolutionEnu DEFAULT_TABLET_CAMERA_RESOLUTION = CameraToolResolutionEnu.Normal;
        private const string KEY_TABLET_VIDEO_RESOLUTION = "Markup.VideoToolResolution";
        private static readonly CameraToolResolutionEnu DEFAULT_TABLET_VIDEO_RESOLUTION = CameraToolResolutionEnu.Normal;
        private const string KEY_CAPTURE_IMAGE_RESOLUTION = "Markup.CaptureImageResolution";
        private static readonly CameraToolResolutionEnu DEFAULT_CAPTURE_IMAGE_RESOLUTION = CameraToolResolutionEnu.High;
        private const string KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT = "Markup.CameraToolReverseOnPortrait";
        private const bool DEFAULT_TABLET_CAMERA_REVERSE_ON_PORTRAIT = false;

        // Batch Match Settings
        private const string KEY_BATCHMATCH_CAPS_SENSITIVE = "BatchMatch.CapsSensitive";
        /// <summary>
        /// Batch match is case-insensitive by default, with type index 0, slip-sheet mode 1 and a
        /// minimum expected label length of 4. Copying markups, unflattening before copy, stamping
        /// revisions and inserting redirect destinations default to true; flattening after copy
        /// defaults to false.
        /// </summary>
        private const bool DEFAULT_BATCHMATCH_CAPS_SENSITIVE = false;
        private const string KEY_BATCHMATCH_TYPE_INDEX = "BatchMatch.Type";
        private const int DEFAULT_BATCHMATCH_TYPE_INDEX = 0;
        private const string KEY_BATCHMATCH_SLIPSHEET_MODE = "BatchMatch.SlipSheetMode";
        private const int DEFAULT_BATCHMATCH_SLIPSHEET_MODE = 1;
        private const string KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS = "BatchMatch.SlipSheetCopyMarkups";
        private const bool DEFAULT_BATCHMATCH_SLIPSHEET_COPY_MARKUPS = true;
        private const string KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY = "BatchMatch.SlipSheetCopyMarkupsUnflattenBefore";
        private const bool DEFAULT_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY = true;
        private const string KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY = "BatchMatch.SlipSheetCopyMarkupsFlattenAfter";
        private const bool DEFAULT_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY = false;
        private const string KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS = "BatchMatch.SlipSheetStampRevisions";
        private const bool DEFAULT_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS = true;
        private const string KEY_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH = "BatchMatch.MinExpectedLabelLength";
        private const int DEFAULT_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH = 4;
        private const string KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS = "BatchMatch.SlipSheetInsertRedirectDestinations";
        private const bool DEFAULT_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS = true;

        /// <summary>
        /// Holds settings as text: keys and values are both strings, so every number, color or enum
        /// has to be turned to and from text. If the dictionary is created without a comparer,
        /// lookups are ordinal and case-sensitive, so 'Units.Units' and 'units.units' would be two
        /// keys. It starts null.
        /// </summary>
        private static Dictionary<string, string> s_oDictionary = null;
        /// <summary>
        /// Static fields named after the grid, snap, dimmer, rendering, 3D and zoom settings above.
        /// Being static, each holds a single process-wide value, and until assigned each holds its
        /// type's zero value: false, 0 or the enum's zero member.
        /// </summary>
        private static UnitsEnu s_eUnits;
        private static bool s_bShowGrid, s_bSnapToGrid;
        private static float s_fGridSpacing;
        private static bool s_bSnapToContent, s_bSnapToMarkup, s_bSnapToForm, s_bSnapToLines, s_bSnapToMidPoints, s_bSnapToEndPoints, s_bSnapToCurves, s_bSnapToPageBoundary, s_bSnapToIntersections;
        private static bool s_bSnapIgnoreTinyLineSegments;
        private static int s_iSnapSensitivity;
        /// <summary>
        /// The BBColor fields have no initializer. If BBColor is a class they start null; if it is
        /// a struct they start at its default value.
        /// </summary>
        private static BBColor s_oSnapColor;
        private static bool s_bReuseMeasurementProperties;
        private static bool s_bMarkupAlwaysShowReplyIndicator;
        private static float s_fMarkupDimFraction;
        private static int s_iApplyBooleanOperation;
        private static RenderingEngine2D s_iRenderEngine;
        private static int s_iRenderStyle;
        private static bool s_bBlendModes;
        private static bool s_bFillAntialias;
        private static bool s_bEnableRenderPreviewWhenPanning;
        private static bool s_bEnhanceThinLines;
        private static bool s_bCMYKColorCalibration;
        private static float s_fPageDimFraction;
        private static byte s_iPageDimByte;
        private static int s_iPrintingDPI;
        private static float s_fResolution;
        private static bool s_bRenderLineWeightsOn;
        private static bool s_bAnnotation3DShowOrientationAxis;
        private static bool s_bAnnotation3DZoomOnSelection;
        private static bool s_bAnnotation3DDoubleSidedRendering;
        private static bool s_bAnnotation3DBackfaceLighting;
        private static bool s_bAnnotation3DShowRotationCenter;
        private static bool s_bAnnotation3DAutohideOcclusions;
        private static BBColor s_oAnnotation3DSelectionColor;
        private static BBColor s_oAnnotation3DBBoxColor;
        private static bool s_bAnnotation3DShowBBox;
        private static float s_fMaximumZoom;
        /// <summary>
        /// Static despite the m_ prefix, so these three are shared by every instance.
        /// </summary>
        private static CameraToolResolutionEnu m_eCameraResolution;
        private static CameraToolResolutionEnu m_eVideoResolution;
        private static CameraToolResolutionEnu m_eImageResolution;
        /// <summary>
        /// Typed long to match DEFAULT_PAGE_MANAGER_TIMEOUT, which is also long. The field name is
        /// spelled 'Manger'.
        /// </summary>
        private static long _pageMangerTimeout;
        private static bool s_bMeasurementDisplayCollapsed;

        private const string KEY_SHOW_STUDIO_AGREEMENT = "Studio.ShowAgreementScreen";
        private const bool DEFAULT_SHOW_STUDIO_AGREEMENT = true;

        // Room Extraction Settings
        private const string WALL_TOOL_SCALE = "RoomExtraction.WallToolScale";
        private const string WALL_TOOL_COLOR = "RoomExtraction.WallToolColor";
        private const float DEFAULT_TOOL_SCALE = 1f;
        private const string FLOOR_TOOL_SCALE = "RoomExtraction.FloorToolScale";
        private const string FLOOR_TOOL_COLOR = "RoomExtraction.FloorToolColor";
        private const string USE_8CELL_NEIGHBORHOOD = "RoomExtraction.Use8CellNeighborhood";
        private const string FILL_SPEED = "RoomExtraction.FillSpeed";
        private const float DEFAULT_FILL_SPEED = .2f;
        private const string HIDE_MARKUPS = "RoomExtraction.HideMarkups";
        private const string ROOM_EX_DPI = "RoomExtraction.DPI";
        private const int DEFAULT_DPI = 300;

        /// <summary>
        /// Session report keys live under 'Studio.Session.Report.'. The title, notes title and
        /// notes defaults are null, the report type is int 0, and the page size is the const
        /// PAGE_SIZE_LETTER.
        /// </summary>
        private const string KEY_SESSION_REPORT_SESSION_ID = "Studio.Session.Report.SessionID";
        private const string DEFAULT_SESSION_REPORT_SESSION_ID = "";

        private const string KEY_SESSION_REPORT_REPORT_TYPE = "Studio.Session.Report.ReportType";
        private const int DEFAULT_SESSION_REPORT_REPORT_TYPE = 0;

        private const string KEY_SESSION_REPORT_TITLE = "Studio.Session.Report.Title";
        private const string DEFAULT_SESSION_REPORT_TITLE = null;

        private const string KEY_SESSION_REPORT_NOTES_TITLE = "Studio.Session.Report.NotesTitle";
        private const string DEFAULT_SESSION_REPORT_NOTES_TITLE = null;

        private const string KEY_SESSION_REPORT_NOTES = "Studio.Session.Report.Notes";
        private const string DEFAULT_SESSION_REPORT_NOTES = null;

        private const string KEY_SESSION_REPORT_PAGE_SIZE = "Studio.Session.Report.PageSize";
        private const int DEFAULT_SESSION_REPORT_PAGE_SIZE = PAGE_SIZE_LETTER;

        /// <summary>
        /// Landscape, attendees, documents, record and the date, time, document and page columns
        /// all default to true; among these report flags, only filtered-items-only defaults to
        /// false.
        /// </summary>
        private const string KEY_SESSION_REPORT_LANDSCAPE = "Studio.Session.Report.Landscape";
        private const bool DEFAULT_SESSION_REPORT_LANDSCAPE = true;

        private const string KEY_SESSION_REPORT_SHOW_ATTENDEES = "Studio.Session.Report.ShowAttendees";
        private const bool DEFAULT_SESSION_REPORT_SHOW_ATTENDEES = true;

        private const string KEY_SESSION_REPORT_SHOW_DOCUMENTS = "Studio.Session.Report.ShowDocuments";
        private const bool DEFAULT_SESSION_REPORT_SHOW_DOCUMENTS = true;

        private const string KEY_SESSION_REPORT_SHOW_RECORD = "Studio.Session.Report.ShowRecord";
        private const bool DEFAULT_SESSION_REPORT_SHOW_RECORD = true;

        private const string KEY_SESSION_REPORT_FILTERED_ITEMS_ONLY = "Studio.Session.Report.FilteredItemsOnly";
        private const bool DEFAULT_SESSION_REPORT_FILTERED_ITEMS_ONLY = false;

        private const string KEY_SESSION_REPORT_COLUMN_DATE = "Studio.Session.Report.ColumnDate";
        private const bool DEFAULT_SESSION_REPORT_COLUMN_DATE = true;

        private const string KEY_SESSION_REPORT_COLUMN_TIME = "Studio.Session.Report.ColumnTime";
        private const bool DEFAULT_SESSION_REPORT_COLUMN_TIME = true;

        private const string KEY_SESSION_REPORT_COLUMN_DOCUMENT = "Studio.Session.Report.ColumnDocument";
        private const bool DEFAULT_SESSION_REPORT_COLUMN_DOCUMENT = true;

        private const string KEY_SESSION_REPORT_COLUMN_PAGE = "Studio.Session.Report.ColumnPage";
        private const bool DEFAULT_SESSION_REPORT_COLUMN_PAGE = true;

        /// <summary>
        /// System font fallback, repair on open and extended logging default to false, while repair
        /// backup and the font cache extension default to true. The repair default is named
        /// DEFAULT_REPAIR_FONTS, without ON_OPEN.
        /// </summary>
        private const string KEY_ENABLE_SYSTEMFONT_FALLBACK = "Fonts.Fallback";
        private const bool DEFAULT_ENABLE_SYSTEMFONT_FALLBACK = false;

        private const string KEY_REPAIR_FONTS_ON_OPEN = "Fonts.RepairFontsOnOpen";
        private const bool DEFAULT_REPAIR_FONTS = false;
        private const string KEY_REPAIR_FONTS_BACKUP = "Fonts.RepairFontsBackup";
        private const bool DEFAULT_REPAIR_FONTS_BACKUP = true;
        private const string KEY_FONTS_EXTENDED_LOG = "Fonts.ExtendedLog";
        private const bool DEFAULT_FONTS_EXTENDED_LOG = false;

        private const string KEY_USE_FONTCACHE_EXTENSION = "Fonts.FontCacheExtension";
        private const bool DEFAULT_USE_FONTCACHE_EXTENSION = true;


        /// <summary>
        /// The two mode keys, one for the default mode and one for the last used mode, share the
        /// single default declared below, the LastUsed member.
        /// </summary>
        private const string KEY_REVUAPP_DEFAULTMODE = "General.RevuAppDefaultModeInt";
        private const string KEY_REVUAPP_LASTUSEDMODE = "General.RevuAppLastUsedModeInt";
        private const RevuAppModesEnum DEFAULT_REVUAPP_MODE = RevuAppModesEnum.LastUsed;
    }
}
