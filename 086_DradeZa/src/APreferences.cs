using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Security;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa;

/// <summary>
/// Helper class for managing the application's internal properties
/// </summary>
public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
{
    /// <summary>
    /// Static field of this class's own type: one reference for the whole process, visible to every
    /// thread.
    /// </summary>
    private static APreferences s_oKeg;

    #region EXPORT KEY

    /// <summary>
    /// Public const: the text is copied into every assembly that references it at compile time, so
    /// a change reaches those assemblies only when they are rebuilt.
    /// </summary>
    public const string EXPORT_KEY_HEADER = "RevuPreferenceDictionary";


    public const string EXPORT_KEY_VERSION = "Version";

    public const string EXPORT_KEY_MERGE = "Merge";

    /// <summary>
    /// Public const double, so it is also copied into calling assemblies at compile time. Whole
    /// numbers such as 2.0 are exact in binary, but decimal fractions such as 2.1 are not, so an
    /// equality test against a later fractional version needs care.
    /// </summary>
    public const double EXPORT_VERSION = 2.0;

    #endregion

    #region Debug

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DEBUG_BOMBARDER = "Debug.Bombarder";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DEBUG_BOMBARDER = false;
    #endregion

    #region General

    #region Document

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SAVEMODE = "General.SaveMode";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_SAVEMODE = 1;


    #region Document -> Page Layout

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_PAGELAYOUT = "Document.PageLayout";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const DocumentPageLayoutEnum DEFAULT_PAGELAYOUT = DocumentPageLayoutEnum.AutoDetectByPageSize;

    #endregion

    #region Document -> Page Display
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_PAGEDISPLAY_OLD = "Document.PageDisplay";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PAGEDISPLAY_OLD = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SINGLE_DISPLAY = "Document.SingleDisplay";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const DocumentDisplayEnum DEFAULT_SINGLE_DISPLAY = DocumentDisplayEnum.FitPage;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_CONTINUOUS_DISPLAY = "Document.ContinuousDisplay";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const DocumentDisplayEnum DEFAULT_CONTINUOUS_DISPLAY = DocumentDisplayEnum.FitWidth;
    #endregion

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ROTATE_ALL_PAGES_BY_DEFAULT = "Document.RotateAllPagesByDefault";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ROTATE_ALL_PAGES_BY_DEFAULT = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_AUTO_REORDER_BOOKMARKS = "Document.AutoReorderBookmarks";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_AUTO_REORDER_BOOKMARKS = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOCUMENT_PROMPT_LOCKED_FILES = "Document.PropmtLockedFiles";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOCUMENT_PROMPT_LOCKED_FILES = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOCUMENT_OPEN_LAST_PAGE_POSITION = "Document.OpenLastPagePosition";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOCUMENT_OPEN_LAST_PAGE_POSITION = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE = "Document.ShowCoverPageSideBySide";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOCUMENT_SHOW_COVER_PAGE_SIDE_BY_SIDE = false;
    #endregion //Document

    #region File Manager

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_RECENT_FILE_ENABLE = "FileManager.RecentEnable";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_RECENT_FILE_ENABLE = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_RECENT_FILE_SHOW_PREVIEW = "FileManager.RecentShowPreview";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_RECENT_FILE_SHOW_PREVIEW = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_RECENT_FILE_DISPLAY_LIMIT = "FileManager.RecentMaxCount";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_RECENT_FILE_DISPLAY_LIMIT = 20;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_RECENT_FILE_HISTORY_LIMIT = "FileManager.RecentMaxDays";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const RecentFileMaxDaysEnum DEFAULT_RECENT_FILE_HISTORY_LIMIT = RecentFileMaxDaysEnum._90Days;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_RECENT_FILE_DATABASE_VERSION = "FileManager.RecentDataBaseVersion";

    /// <summary>
    /// Default value for database.
    /// </summary>
    private const string DEFAULT_RECENT_FILE_DATABSE_VERSION = "3.5";
    #endregion //File Manager

    #region DocumentManagementSystems
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_PROJECT_CHECKOUT_ON_OPEN = "DocManSysProject.CheckOutOnOpen";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_PROJECT_CHECKOUT_ON_OPEN = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_PROMPT_FOR_CHECKIN_COMMENTS = "DocManSys.PromptForCheckinComments";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_PROMPT_FOR_CHECKIN_COMMENTS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_USE_DEFAULT_CREDENTIALS = "DocManSys.UseDefaultCredentials";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_USE_DEFAULT_CREDENTIALS = true;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_DMS_PROMPT_CHECKOUT_IE = "DocManSys.PromptForCheckoutFromIE";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_PROMPT_CHECKOUT_IE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_STORE_LAST_ACCESSED_FOLDER = "DocManSys.StoreLastAccessedFolder";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_STORE_LAST_ACCESSED_FOLDER = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_TEST_IF_SHAREPOINT_PATH = "DocManSys.TestIfSharePointPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_TEST_IF_SHAREPOINT_PATH = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH = "DocManSys.AdvancedTestIfSharePointPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_ADVANCED_TEST_IF_SHAREPOINT_PATH = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH = "DocManSys.WebTabTestIfSharePointPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_WEBTAB_TEST_IF_SHAREPOINT_PATH = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_SITES_TO_IGNORE = "DocManSys.SharePointIgnoreSites";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_SHAREPOINT_SITES_TO_IGNORE = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_CACHE_SHAREPOINT_FILES = "DocManSys.CacheSharePointFiles";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_CACHE_SHAREPOINT_FILES = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_USE_EXISTING_COOKIES = "DocManSys.SharePointUseExistingCookies";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_USE_EXISTING_COOKIES = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_FILE_FILTER_PDF = "DocManSys.DefaultFileFilterPDF";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_FILE_FILTER_PDF = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_WEB_TIMEOUT = "DocManSys.WebTimeout";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_WEB_TIMEOUT = 120;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SP_DISABLE_LOGIN_ITERATION = "DocManSys.DisableLoginIteration";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SP_DISABLE_LOGIN_ITERATION = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SP_EXTRA_LOGGING = "DocManSys.ExtraSharePointLogging";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SP_EXTRA_LOGGING = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_TOOLBAR_INTEGRATION_ONLY = "DocManSys.ToolbarIntegrationOnly";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_TOOLBAR_INTEGRATION_ONLY = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SELECTION_DIALOG = "DocManSys.SelectionDialog";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SELECTION_DIALOG = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_AUTODETECT_PROJECTWISE = "DocManSys.AutoDetectProjectWise";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_AUTODETECT_PROJECTWISE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_PROJECTWISE_PRELOAD_DATASOURCES = "DocManSys.ProjectWisePreloadDatasources";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_PROJECTWISE_PRELOAD_DATASOURCES = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_XML_DEBUG = "DocManSys.SharePointXmlDebug";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_XML_DEBUG = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_ALWAYS_GET_METADATA = "DocManSys.SharePointAlwaysGetMetadata";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_ALWAYS_GET_METADATA = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS = "DocManSys.SharePointIgnoreHiddenPaths";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_IGNORE_HIDDEN_PATHS = false;


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH = "DocManSys.SharePointSelectivelyTrimHiddenPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_SELECTIVELY_TRIM_HIDDEN_PATH = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_MAX_QUERY_FILES = "DocManSys.SharePointMaxQueryFiles";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_SHAREPOINT_MAX_QUERY_FILES = 100;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_ROWS_PER_PAGE = "DocManSys.SharePointRowsPerPage";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_SHAREPOINT_ROWS_PER_PAGE = 250;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_MAX_PEOPLE = "DocManSys.SharePointPeopleMax";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_SHAREPOINT_MAX_PEOPLE = 100;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP = "DocManSys.SharePointAllowMetadataLookup";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_ALLOW_METADATA_LOOKUP = true;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY = "DocManSys.SharePointLegacyRecursiveQuery";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_LEGACY_RECURSIVE_QUERY = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY = "DocManSys.SharePointPerFolderRecursiveQuery";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_PER_FOLDER_RECURSIVE_QUERY = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_USE_DEFAULT_USERAGENT = "DocManSys.SharePointDefaultUserAgent";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SHAREPOINT_USE_DEFAULT_USERAGENT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_ACTIVE_INDEX = "DocManSys.ActiveIndex";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_ITEM_ACTIVE_INDEX = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_COUNT = "DocManSys.Count";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_ITEM_COUNT = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_REGKEY = "DocManSys.RegKey.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_REGKEY = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_TYPE = "DocManSys.VersionNumber.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_ITEM_TYPE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_SITE = "DocManSys.Site.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_SITE = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_SITE_ALIAS = "DocManSys.SiteAlias.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_SITE_ALIAS = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_DOCUMENT_LIBRARY = "DocManSys.DocumentLibrary.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_DOCUMENT_LIBRARY = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY = "DocManSys.DocumentHiddenLibrary.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_DOCUMENT_HIDDEN_LIBRARY = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_LAST_ACCESSED_FOLDER = "DocManSys.LastAccessedLibraryPath.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_LAST_ACCESSED_FOLDER = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_CERTIFICATE_AUTHENTICATION = "DocManSys.CertificateAuthentication.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_ITEM_CERTIFICATE_AUTHENTICATION = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_CLAIMS_SUPPORTED = "DocManSys.ClaimsSupported.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_ITEM_CLAIMS_SUPPORTED = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_CHECKOUT_ON_OPEN = "DocManSys.CheckoutOnOpen.";
    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN = "DocManSys.DefaultCheckoutOnOpen";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_CHECKOUT_ON_OPEN_FROM_HYPERLINKS = "DocManSys.CheckcoutOnOpenFromHyperlinks.";
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN_FROM_HYPERLINKS = "DocManSys.DefaultCheckoutOnOpenFromHyperlinks";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_ITEM_DEFAULT_CHECKOUT_ON_OPEN_FROM_HYPERLINKS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_AUTHENTICATION = "DocManSys.Authentication.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_ITEM_AUTHENTICATION = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION = "DocManSys.UseLegacyAuthentication";
    
    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_USE_LEGACY_AUTHENTICATION = "DocManSys.DefaultUseLegacyAuthentication";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_DEFAULT_USE_LEGACY_AUTHENTICATION = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_NEW_CONNECTION_AUTH_MODE = "DocManSys.NewSharePointAuthMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const PreferenceSharePointAuthMode DEFAULT_DMS_SHAREPOINT_NEW_CONNECTION_AUTH_MODE = PreferenceSharePointAuthMode.Legacy;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_AUTHMODE = "DocManSys.SharepointAuthMode";
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_AUTHORITYHOST = "DocManSys.SharepointAuthorityHost";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_USE_GRAPH_API = "DocManSys.UseGraphAPI";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_DEFAULT_USE_GRAPH_API = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_USE_REVERTCHANGES_FOR_UNDOCHECKOUT = "DocManSys.UseRevertChangesForUndoCheckout";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_USE_REVERTCHANGES_FOR_UNDOCHECKOUT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_OVERRIDE_CLIENTID = "DocManSys.OverrideClientId";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_OVERRIDE_CLIENTID = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_CLIENTID_OVERRIDE = "DocManSys.ClientIdOverride";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_SHAREPOINT_CLIENTID_OVERRIDE = "YOUR_CLIENT_ID";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_OVERRIDE_TENANTID = "DocManSys.OverrideTenantId";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_OVERRIDE_TENANTID = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_TENANTID_OVERRIDE = "DocManSys.TenantIdOverride";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_SHAREPOINT_TENANTID_OVERRIDE = "common";


    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DMS_SHAREPOINT_REMEMBER_ME = "DocManSys.SharePointRememberMe";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DMS_SHAREPOINT_REMEMBER_ME = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_LOGINNAME = "DocManSys.LoginName.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_LOGINNAME = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_ITEM_PASSWORD = "DocManSys.Password.";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_DMS_ITEM_PASSWORD = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_DESIRED_STORAGE_MODE = "DocManSys.DesiredStorageMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_DESIRED_STORAGE_MODE = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DMS_STORAGE_MODE_VERSION = "DocManSys.StorageModeVersion";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DMS_STORAGE_MODE_VERSION = 0;
    #endregion //DocumentManagementSystems

    #region DocInsertPages

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS = "DocInsertPages.IncludeBookMarks";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_INSERT_PAGES_INCLUDE_BOOKMARKS = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS = "DocInsertPages.IncludeFileAttachments";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_INSERT_PAGES_INCLUDE_FILEATTACHMENTS = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES = "DocInsertPages.MergeDocProperties";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_INSERT_PAGES_MERGE_DOCUMENT_PROPERTIES = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_MERGE_LAYERS = "DocInsertPages.MergeLayers";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_INSERT_PAGES_MERGE_LAYERS = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME = "DocInsertPages.UseFileNameAsLayerName";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_INSERT_PAGES_USE_FILENAME_AS_LAYERNAME = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL = "DocInsertPages.UseFileNameAsPageLabel";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_INSERT_PAGES_USE_FILENAME_AS_PAGE_LABEL = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_REPLACE_PAGES_CONTENT_ONLY = "DocReplacePages.ContentOnly";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_DOC_REPLACE_PAGES_CONTENT_ONLY = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_PLACEMENT = "DocInsertPages.InsertPlacement";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_DOC_INSERT_PAGES_PLACEMENT = 0;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_PAGES_INSERT_RELATIVE_TO = "DocInsertPages.InsertRelativeTo";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_DOC_INSERT_PAGES_INSERT_RELATIVE_TO = 0;


    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_BLANK_PAGE_PLACEMENT = "DocInsertBlankPage.InsertPlacement";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_DOC_INSERT_BLANK_PAGE_PLACEMENT = 0;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO = "DocInsertBlankPage.InsertRelativeTo";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_DOC_INSERT_BLANK_PAGE_INSERT_RELATIVE_TO = 0;
    #endregion

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_USERNAME = "General.UserName";
    /// <summary>
    /// Default value for key.
    /// </summary>
	private static readonly string DEFAULT_USERNAME = System.Environment.UserName;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_TIFF_DIR = "QuickTiff.QuickTiffFileDir";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_TIFF_DIR = null;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DOC_RECOVERY = "General.DocRecovery";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DOC_RECOVERY = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_AUTO_COMPLETE = "General.AutoComplete";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_AUTO_COMPLETE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FIND_HYPERLINKS_IN_PDF = "General.FindHyperlinksInPDF";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_FIND_HYPERLINKS_IN_PDF = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MULTI_REVU = "General.MultiRevu";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MULTI_REVU = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXCHANGE_DOMAIN = "General.ExchangeDomain";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_EXCHANGE_DOMAIN = null;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_CAN_DRAWINGS_TO_BIM = "General.CanDrawingsToBim";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_CAN_DRAWINGS_TO_BIM = false;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_CAN_ADVANCED_PROJECTS_SEARCH = "General.CanAdvancedProjectsSearch";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_CAN_ADVANCED_PROJECTS_SEARCH = false;
    #endregion //General

    #region Units
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_UNITS = "Units.Units";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SHOWGRID = "Units.ShowGrid";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SHOWGRID = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAPTOGRID = "Units.SnapToGrid";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAPTOGRID = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_GRIDSPACING = "Units.GridSpacing";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_GRIDSPACING = 0.25f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_CONTENT = "Units.SnapToContent";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_CONTENT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_CONTENT_ALIGNMENT = "Units.SnapToContentAlignment";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_CONTENT_ALIGNMENT = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_LINES = "Units.SnapToLines";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_LINES = true;



    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_MARKUP = "Units.SnapToMarkup";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_MARKUP = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_FORM = "Units.SnapToForm";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_FORM = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_MIDPOINTS = "Units.SnapToMidPoints";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_MIDPOINTS = true;


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_ENDPOINTS = "Units.SnapToEndPoints";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_ENDPOINTS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_CURVES = "Units.SnapToCurves";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_CURVES = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_PAGE_BOUNDARY = "Units.SnapToPageBoundary";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_PAGE_BOUNDARY = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_TO_INTERSECTIONS = "Units.SnapToIntersections";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_TO_INTERSECTIONS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_IGNORE_TINY_LINE_SEGMENTS = "Units.IgnoreTinyLineSegments";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SNAP_IGNORE_TINY_LINE_SEGMENTS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_SENSITIVITY = "Units.SnapSensitivity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_SNAP_SENSITIVITY = 10;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SNAP_COLOR = "Units.SnapColor";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_SNAP_COLOR = BBColor.CYAN.RGBAToInt();

    #region Import

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_IMPORT_IMAGE_COLORSPACE = "Import.ImageColorspace";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const ImageColorspace DEFAULT_IMPORT_IMAGE_COLORSPACE = ImageColorspace.DetermineAutomatically;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_IMPORT_IMAGE_DPI = "Import.ImageDPI";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const ResolutionEnu DEFAULT_IMPORT_IMAGE_DPI = ResolutionEnu.AutoDetect;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_IMPORT_SCAN_IMAGE_AS_JPEG = "Import.ScanImageAsJpeg";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_IMPORT_SCAN_IMAGE_AS_JPEG = true;
    #endregion

    #region Export

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_IMAGE_COLORSPACE = "Export.ImageColorspace";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const ImageColorspace DEFAULT_EXPORT_IMAGE_COLORSPACE = ImageColorspace.DetermineAutomatically;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_IMAGE_DPI = "Export.ImageDPI";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const ResolutionEnu DEFAULT_EXPORT_IMAGE_DPI = ResolutionEnu.AutoDetect;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_IMAGE_PAGE_NUMBERING = "Export.ImagePageNumbering";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly string DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING = L.Default("DradeZa.APreferences.0();DradeZa.APreferences.1();DradeZa.APreferences.2();DradeZa.APreferences.3();DradeZa.APreferences.4(No Numbering)\n|DradeZa.APreferences.5()DradeZa.APreferences.6()DradeZa.APreferences.7()DradeZa.APreferences.8(Page Number Sequentially)\n|DradeZa.APreferences.9()DradeZa.APreferences.10()DradeZa.APreferences.11()DradeZa.APreferences.12(Suffix Page Number Sequentially)\n|DradeZa.APreferences.13()DradeZa.APreferences.14()DradeZa.APreferences.15()DradeZa.APreferences.16(Suffix Page Label)");

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION = "Export.ImageMonochromeTiffCompression";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const CompressionEnu DEFAULT_EXPORT_IMAGE_MONOCHROME_TIFF_COMPRESSION = CompressionEnu.CCITT_G4;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_IMAGE_OPEN_IN_VIEWER = "Export.ImageOpenInViewer";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_IMAGE_OPEN_IN_VIEWER = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_CREATE_MULTI_PAGE_TIFFS = "Export.CreateMultiPageTIFFs";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_CREATE_MULTI_PAGE_TIFFS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_LAST_REGION_OUTPUT_TYPE = "Export.LastRegionOutputType";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_EXPORT_LAST_REGION_OUTPUT_TYPE = 2;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_EXCEL_WORKSHEET_MODE = "Export.ExcelWorksheetMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const WorkbookSettingsEnu DEFAULT_EXPORT_EXCEL_WORKSHEET_MODE = WorkbookSettingsEnu.SingleWorksheet;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT = "Export.ExcelIncludeNonTableContent";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_EXCEL_INCLUDE_NON_TABLE_CONTENT = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_EXCEL_COMBINE_TABLES = "Export.ExcelCombineTables";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_EXCEL_COMBINE_TABLES = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_EXCEL_THOUSANDS_SEPARATOR = "Export.ExcelThousandsSeparator";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const ThousandsEnu DEFAULT_EXPORT_EXCEL_THOUSANDS_SEPARATOR = ThousandsEnu.Comma;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_EXCEL_DECIMAL_SYMBOL = "Export.ExcelDecimalSymbol";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const SymbolEnu DEFAULT_EXPORT_EXCEL_DECIMAL_SYMBOL = SymbolEnu.Period;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR = "Export.ExcelAutoDetectSeparator";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_EXCEL_AUTO_DETECT_SEPARATOR = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_PPT_DETECT_LISTS = "Export.PowerPointDetectLists";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_PPT_DETECT_LISTS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_PPT_INCLUDE_MARKUPS = "Export.PowerPointIncludeMarkups";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_PPT_INCLUDE_MARKUPS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_WORD_RECONSTRUCTION_MODE = "Export.WordReconstructionMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
	private const WordReconstructionEnu DEFAULT_EXPORT_WORD_RECONSTRUCTION_MODE = WordReconstructionEnu.Flowing;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_WORD_HEADERS_FOOTERS = "Export.WordHeadersFooters";
    /// <summary>
    /// Default value for key.
    /// </summary>
	private const WordHeadersFooters DEFAULT_EXPORT_WORD_HEADERS_FOOTERS = WordHeadersFooters.Retain;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_EXPORT_WORD_IMAGE_ANCHORING = "Export.WordImageAnchoring";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_EXPORT_WORD_IMAGE_ANCHORING = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_WORD_DETECT_LISTS = "Export.WordDetectLists";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_WORD_DETECT_LISTS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_WORD_INCLUDE_MARKUPS = "Export.WordIncludeMarkups";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_WORD_INCLUDE_MARKUPS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_OFFICE_OCR_USAGE = "Export.OfficeOcrUsage";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const RecoveryTypeEnu DEFAULT_EXPORT_OFFICE_OCR_USAGE = RecoveryTypeEnu.ProcessScannedContentOnly;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_OFFICE_OCR_NSE_MODE = "Export.OfficeOcrNseMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_EXPORT_OFFICE_OCR_NSE_MODE = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT = "Export.OfficeKeepInvisibleText";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT = true;
    #endregion // end Export
    #endregion // end Units

    #region Markup

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REUSE = "Markup.StickyMarkupTools";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REUSE = false;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_ENABLE_MARKUP_CYCLE_SELECTION = "Markup.EnableMarkupCycleSelection";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_ENABLE_MARKUP_CYCLE_SELECTION = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DYNAMICDEFAULT = "Markup.AutoSetAsDefault";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_DYNAMICDEFAULT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_AUTOSIZEFREETEXT = "Markup.AutoSizeFreeText";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_AUTOSIZEFREETEXT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SCALEGROUPPROPERTIES = "Markup.ScaleGroupProperties";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SCALEGROUPPROPERTIES = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COPYTEXTINTOTEXTMARKUP = "Markup.CopyTextIntoTextMarkup";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COPYTEXTINTOTEXTMARKUP = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_USE_RELATIVE_PATHS = "Markup.UseRelativePaths";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_USE_RELATIVE_PATHS = true;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_ACTION_SET_NEW_WINDOW = "Markup.ActionNewWindow";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_ACTION_SET_NEW_WINDOW = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_DEFAULT_IMAGE_ENCODING = "Markup.DefaultImageEncoding";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_DEFAULT_IMAGE_ENCODING = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUPTAB_ZOOMFIT = "Markup.ZoomFitMarkups";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUPTAB_ZOOMFIT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUPTAB_USERICHTEXT = "Markup.MarkupTabUseRichText";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUPTAB_USERICHTEXT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUPTAB_WORDWRAP = "Markup.MarkupTabWordWrap";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUPTAB_WORDWRAP = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUPDIMMER = "Markup.MarkupDimmer";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MARKUPDIMMER = 40;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_EMBED_FONTS = "Markup.EmbedFonts";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_EMBED_FONTS = true;

    /// <summary>
    /// The stored key says "Author", while the constant names say "TITLE". The string is the
    /// persistent identity: renaming the constant is harmless, but editing the string orphans
    /// values saved under it.
    /// </summary>
    private const string KEY_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS = "Markup.ShowAuthorAndDateInPopups";
    private const bool DEFAULT_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS = false;

    private const string KEY_MARKUP_PRINT_POPUPS = "Markup.PrintPopups";
    private const bool DEFAULT_MARKUP_PRINT_POPUPS = true;

    private const string KEY_MARKUP_PRINT_POPUP_OPACITY = "Markup.PrintPopupOpacity";
    /// <summary>
    /// Kept as an int; the compare section's fill and line opacities also use int values (40 and
    /// 100).
    /// </summary>
    private const int DEFAULT_MARKUP_PRINT_POPUP_OPACITY = 70;

    private const string KEY_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES = "Markup.DragBehaviorForShapes";
    private const DragBehaviorForShapesEnum DEFAULT_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES = DragBehaviorForShapesEnum.DragRectangle;

    private const string KEY_MARKUP_DEFAULT_STATE_MODEL = "Markup.DefaultStateModel";
	/// <summary>
	/// A const literal rather than a call to L.Default, so it is a compile-time constant and can be
	/// used wherever a constant is required.
	/// </summary>
	private const string DEFAULT_MARKUP_DEFAULT_STATE_MODEL = "Review";

    private const string KEY_MARKUP_RETAIN_LAYER_INFO_ON_COPY = "Markup.RetainLayerInfoOnCopy";
    private const bool DEFAULT_MARKUP_RETAIN_LAYER_INFO_ON_COPY = true;

    /// <summary>
    /// Toolchest -> Markup Summary
    /// </summary>
    private const string KEY_MARKUPTAB_EXPORT_EXCLUDE_FILTERED_MARKUPS = "Markup.ExportExcludeFilteredMarkups";
    /// <summary>
    /// This key is Markup.ExportExcludeFilteredMarkups, with a default of false. It is a separate
    /// setting from MarkupSummary.ExcludeFilteredMarkups, which defaults to true, and the two are
    /// stored independently.
    /// </summary>
    private const bool DEFAULT_MARKUPTAB_EXPORT_EXLUDE_FILTERED_MARKUPS = false;

    /// <summary>
    /// Toolchest -> Markup Summary -> Advanced
    /// </summary>
    private const string KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT = "Markup.OldStyleGroupColumns";
    /// <summary>
    /// This key and its default sit between KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT and that
    /// key's default below.
    /// </summary>
    private const string KEY_SPLIT_COUNT_BY_SPACE = "Markup.SplitCountBySpace";
    private const bool DEFAULT_SPLIT_COUNT_BY_SPACE = true;
    /// <summary>
    /// Default for KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT, whose stored key text is
    /// Markup.OldStyleGroupColumns, not a name built from the constant.
    /// </summary>
    private const bool DEFAULT_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT = false;

    private const string KEY_REUSE_MEASUREMENT_PROPERTIES = "Markup.ReuseMeasurementProperties";
    private const bool DEFAULT_REUSE_MEASUREMENT_PROPERTIES = false;

    private const string KEY_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR = "Markup.AlwaysShowReplyIndicator";
    private const bool DEFAULT_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR = true;



    private const string KEY_MARKUP_ENABLE_LAST_SELECTED_SCALE = "Markup.EnableLastSelectedScale";
    private const bool DEFAULT_MARKUP_ENABLE_LAST_SELECTED_SCALE = true;

    private const string KEY_MARKUP_LAST_SELECTED_SCALE_INT = "Markup.LastSelectedScaleInt";
    /// <summary>
    /// -1 cannot collide with a zero-based index, so this default stays distinguishable from a
    /// saved first entry. The precision and Y-scale defaults below use the same value.
    /// </summary>
    private const int DEFAULT_MARKUP_LAST_SELECTED_SCALE_INT = -1;

    private const string KEY_MARKUP_LAST_SELECTED_PRECISION_INT = "Markup.LastSelectedPrecisionInt";
    private const int DEFAULT_MARKUP_LAST_SELECTED_PRECISION_INT = -1;

    private const string KEY_MARKUP_LAST_SELECTED_SEPARATE_Y_SCALE = "Markup.LastSelectedSeparateYScale";
    /// <summary>
    /// Read together with KEY_MARKUP_LAST_SELECTED_Y_SCALE_INT below; both default to an unset
    /// state (false and -1).
    /// </summary>
    private const bool DEFAULT_MARKUP_LAST_SELECTED_SEPARATE_Y_SCALE = false;

    private const string KEY_MARKUP_LAST_SELECTED_Y_SCALE_INT = "Markup.LastSelectedYScaleInt";
    private const int DEFAULT_MARKUP_LAST_SELECTED_Y_SCALE_INT = -1;

    private const string KEY_ENABLE_ANGLE_BRACKET_COLUMN_NAME_SYNTAX = "Markup.EnableAngleBracketColumnNameSyntax";
    private const bool DEFAULT_ENABLE_ANGLE_BRACKET_COLUMN_NAME_SYNTAX = true;
    #endregion

    #region SketchTab

    /// <summary>
    /// Property key
    /// </summary>
    private const bool DEFAULT_SKETCHTAB_RELATIVE_ROTATION_INPUT = false;
    /// <summary>
    /// The stored prefix is SketchToScale, not the region's SketchTab name. The default is declared
    /// above its key here, the reverse of most pairs in this class.
    /// </summary>
    private const string KEY_SKETCHTAB_RELATIVE_ROTATION_INPUT = "SketchToScale.RelativeRotationInput";

    private const bool DEFAULT_SKETCHTAB_DEFAULT_ELLIPSE_MODE = false;
    /// <summary>
    /// Same SketchToScale prefix and default-before-key order as the pair above.
    /// </summary>
    private const string KEY_SKETCHTAB_DEFAULT_ELLIPSE_MODE = "SketchToScale.DefaultEllipseMode";

    #endregion

    #region Navigation

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MOUSEWHEEL_ZOOMSINGLE_OLD = "Navigation.MouseWheelZoomSingle";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MOUSEWHEEL_ZOOMSINGLE_OLD = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MOUSEWHEEL_ZOOMCONTINUOUS_OLD = "Navigation.MouseWheelZoomContinuous";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MOUSEWHEEL_ZOOMCONTINUOUS_OLD = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MOUSEWHEEL_ZOOMSINGLE = "Navigation.MouseWheelZoomSingleInt";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const MouseWheelZoomEnum DEFAULT_MOUSEWHEEL_ZOOMSINGLE = MouseWheelZoomEnum.Zoom;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MOUSEWHEEL_ZOOMCONTINUOUS = "Navigation.MouseWheelZoomContinuousInt";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const MouseWheelZoomEnum DEFAULT_MOUSEWHEEL_ZOOMCONTINUOUS = MouseWheelZoomEnum.Scroll;




    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MOUSEWHEEL_INVERTMOUSEWHEEL = "Navigation.InvertMouseWheel";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MOUSEWHEEL_INVERTMOUSEWHEEL = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MOUSEWHEEL_SENSITIVITY = "Navigation.MouseWheelSensitivity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MOUSEWHEEL_SENSITIVITY = 4;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SYNCHRONIZE_VIEWS = "Navigation.SynchronizeViews";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SYNCHRONIZE_VIEWS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SYNCHRONIZE_VIEWS_MODE = "Navigation.SynchronizeViewsMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const SynchronizeViewsModeEnum DEFAULT_SYNCHRONIZE_VIEWS_MODE = SynchronizeViewsModeEnum.Document;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_HORIZONTAL_SCROLLBAR = "Navigation.EnableHorizontalScroll";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_HORIZONTAL_SCROLLBAR = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_VERTICAL_SCROLLBAR = "Navigation.EnableVerticalScroll";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_VERTICAL_SCROLLBAR = true;

    /// <summary>
    /// Separate from KEY_VERTICAL_SCROLLBAR above. One key stores whether the bar is enabled, and
    /// this one stores which side it is drawn on.
    /// </summary>
    private const string KEY_SHOW_VERTICAL_SCROLLBAR_ON_LEFT = "Navigation.VerticalScrollOnLeft";
    private const bool DEFAULT_SHOW_VERTICAL_SCROLLBAR_ON_LEFT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_HORIZONTAL_MOUSE_WHEEL = "Navigation.EnableHorizontalMouseWheel";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly bool DEFAULT_HORIZONTAL_MOUSE_WHEEL = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private static string KEY_LOCK_PANNING_IN_FIT_WIDTH = "Navigation.LockPanningInFitWidth";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static bool DEFAULT_LOCK_PANNING_IN_FIT_WIDTH = false;

    /// <summary>
    /// Toolchest -> General -> Viewing
    /// </summary>
    private static string KEY_MAXIMUM_ZOOM = "Navigation.MaximumZoom";
    /// <summary>
    /// Static but neither const nor readonly, like the other Navigation entries from
    /// KEY_LOCK_PANNING_IN_FIT_WIDTH down. Any code in this class can reassign them. Because the
    /// key strings are not compile-time constants, they cannot be used as switch case labels or
    /// attribute arguments.
    /// </summary>
    private static float DEFAULT_MAXIMUM_ZOOM = 16.0f;

    /// <summary>
    /// Toolchest -> General -> Viewing -> Advanced
    /// </summary>
    private static string KEY_AUTOMATION_TEST_ADJUST_ZOOM_FIT = "Navigation.AutomationTestModeAdjustZoomFit";
    /// <summary>
    /// Same mutable static form as the entries above, so its value is whatever it was last
    /// assigned, not necessarily false.
    /// </summary>
    private static bool DEFAULT_AUTOMATION_TEST_ADJUST_ZOOM_FIT = false;
    #endregion // end Navigation

    #region 3D

    /// <summary>
    /// Enable or Disable 3d Mouse : KEY.
    /// </summary>
    private const string KEY_MOUSE3D = "Navigation.Mouse3D";

    /// <summary>
    /// Enable or Disable 3d Mouse : Default.
    /// </summary>
    private const bool DEFAULT_MOUSE3D = true;

    /// <summary>
    /// Stored under the Navigation prefix even though it is declared in the 3D region, so export
    /// and import group it with the navigation keys by its text.
    /// </summary>
    private const string KEY_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS = "Navigation.AccessMenusViaKeyboardAccelerators";
    private const bool DEFAULT_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS = false;

    /// <summary>
    /// Also under the Navigation prefix despite its region.
    /// </summary>
    private const string KEY_MOUSE_CROSSHAIRS = "Navigation.MouseCrosshairs";
    private const bool DEFAULT_MOUSE_CROSSHAIRS = false;
    #endregion

    #region Presentation

    private const string KEY_PRESENTATION_LOOP_AFTER_LAST_PAGE = "Presentation.LoopAfterLastPage";
    private const bool DEFAULT_PRESENTATION_LOOP_AFTER_LAST_PAGE = false;

    private const string KEY_PRESENTATION_AUTO_ADVANCE = "Presentation.AutoAdvance";
    private const bool DEFAULT_PRESENTATION_AUTO_ADVANCE = false;

    private const string KEY_PRESENTATION_AUTO_ADVANCE_TIME = "Presentation.AutoAdvanceTime";
    /// <summary>
    /// Read together with KEY_PRESENTATION_AUTO_ADVANCE above, whose default is false, so this time
    /// has no effect until auto-advance is turned on.
    /// </summary>
    private const int DEFAULT_PRESENTATION_AUTO_ADVANCE_TIME = 5;

    private const string KEY_PRESENTATION_BACKGROUND_COLOR = "Presentation.BackgroundColor";
    /// <summary>
    /// As an unsigned literal, 0xff000000 is 4,278,190,080, which is beyond int.MaxValue
    /// (2,147,483,647), so the cast needs unchecked. The cast reinterprets the same 32 bits as
    /// -16,777,216. The other colour defaults in this class come from BBColor.RGBAToInt(), so a
    /// hand-written literal like this one must use the same bit layout for the two to compare
    /// equal.
    /// </summary>
    private const int DEFAULT_PRESENTATION_BACKGROUND_COLOR = unchecked((int)0xff000000); // black

    private const string KEY_PRESENTATION_MOUSE_CURSOR = "Presentation.MouseCursor";
    private const PresentationMouseEnum DEFAULT_PRESENTATION_MOUSE_CURSOR = PresentationMouseEnum.DelayHide;

    private const string KEY_PRESENTATION_PAGE_TRANSITION = "Presentation.PageTransition";
    private const PresentationTransitionEnum DEFAULT_PRESENTATION_PAGE_TRANSITION = PresentationTransitionEnum.None;

    private const string KEY_PRESENTATION_DIRECTION = "Presentation.Direction";
    private const PresentationDirectionEnum DEFAULT_PRESENTATION_DIRECTION = PresentationDirectionEnum.Down;
    #endregion

    #region Rendering

    /// <summary>
    /// Stored as an int, and cached in s_iApplyBooleanOperation below.
    /// </summary>
    private const string KEY_APPLY_BOOLEAN_OPERATION = "Rendering.ApplyBooleanOperation";
    private const int DEFAULT_APPLY_BOOLEAN_OPERATION = 1;

    private const string KEY_FORCE_DEFAULT_RENDER_ENGINE = "Rendering.ForceDefaultRenderEngine2019";

    private const string KEY_RENDER_ENGINE = "Rendering.RenderEngine";
    /// <summary>
    /// Enum default; its cached counterpart is s_iRenderEngine, which is typed RenderingEngine2D
    /// despite its int-style prefix.
    /// </summary>
    private const RenderingEngine2D DEFAULT_RENDER_ENGINE = RenderingEngine2D.SkiaGpu;

    private const string KEY_RENDER_STYLE = "Rendering.RenderStyle";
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
    /// The key text must stay exactly as written, spelling included. Any edit makes it a different
    /// key from the one existing values were saved under, and those values would then read back as
    /// the default.
    /// </summary>
    private const string KEY_CMYK_COLOR_CALIBRATION = "Rendering.CMYKColorCalabration";
    private const bool DEFAULT_CMYK_COLOR_CALIBRATION = true;

    /// <summary>
    /// Same factory value of 40 as KEY_MARKUPDIMMER, but a separate stored setting. Changing one
    /// does not change the other.
    /// </summary>
    private const string KEY_PAGEDIMMER = "Rendering.PageDimmer";
    private const int DEFAULT_PAGEDIMMER = 40;

    private const string KEY_PRINTING_DPI = "Printing.MaxDPI";
    /// <summary>
    /// Stored under the Printing prefix even though it is declared in the Rendering region. The
    /// cached copy is s_iPrintingDPI.
    /// </summary>
    private const int DEFAULT_PRINTING_DPI = 300;

    private const string KEY_RESOLUTION = "Rendering.Resolution";
    /// <summary>
    /// Cached in s_fResolution, which starts at this 0f default until a stored value replaces it.
    /// </summary>
    private const float DEFAULT_RESOLUTION = 0f;

    private const string KEY_RENDER_LINE_WEIGHTS_ON = "Rendering.LineWeightsOn";
    private const bool DEFAULT_RENDER_LINE_WEIGHTS_ON = true;

    private const string KEY_RENDER_INVERT_COLORS = "Rendering.InvertColors";
    private const bool DEFAULT_RENDER_INVERT_COLORS = false;

    private const string KEY_RENDER_INVERT_BACKGROUND_COLOR = "Rendering.InvertBackgroundColor";
    /// <summary>
    /// Unlike the other colour defaults, this one is public and static but neither const nor
    /// readonly. Any code can reassign it at run time, and every later reader then sees the new
    /// value. Its initial value comes from BBColor.WHITE.RGBAToInt() when the type is initialised.
    /// </summary>
    public static int DEFAULT_RENDER_INVERT_BACKGROUND_COLOR = BBColor.WHITE.RGBAToInt();

    private const string KEY_RENDER_INVERT_PHOTOGRAPHS = "Rendering.InvertPhotographs";
    private const bool DEFAULT_RENDER_INVERT_PHOTOGRAPHS = false;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PAGE_MANAGER_TIMEOUT = "Rendering.PageManagerTimeout";
    /// <summary>
    /// Default value as number of milliseconds.
    /// </summary>
    private const long DEFAULT_PAGE_MANAGER_TIMEOUT = 30 * 60 * 1000;

    /// <summary>
    /// Cached in s_bMeasurementDisplayCollapsed below.
    /// </summary>
    private const string KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED = "Rendering.CanvasMeasurementDisplayCollapsed";
    private const bool DEFAULT_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED = false;
    #endregion

    #region PDF/A

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PDFA_LOCK_READONLY = "PDFA.LockReadonly";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_PDFA_LOCK_READONLY = true;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PDFA_FORMAT = "PDFA.Format";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PDFA_FORMAT = 0;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PDFA_UNSUPORTED_ANNOTATIONS = "PDFA.UnsuportedAnnotations";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PDFA_UNSUPORTED_ANNOTATIONS = 0;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PDFA_3D_CONTENT = "PDFA.ThreeDContent";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PDFA_3D_CONTENT = 1;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PDFA_TRANSPARENCE = "PDFA.Transparence";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PDFA_TRANSPARENCE = 0;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PDFA_EMBEDDED_FILES = "PDFA.EmbeddedFiles";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PDFA_EMBEDDED_FILES = 0;
    #endregion

    #region 3D Annotations

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_RENDERING_ENABLED = "Annotation3D.RenderingEnabled";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_RENDERING_ENABLED = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_RENDERING_ENGINE = "Annotation3D.RenderingEngine";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const RenderingEngine3D DEFAULT_ANNOTATION3D_RENDERING_ENGINE = RenderingEngine3D.DirectX11Hardware;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_HARWARE_RENDERING = "Annotation3D.HardwareRendering";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_HARWARE_RENDERING = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_DOUBLESIDED_RENDERING = "Annotation3D.DoubleSidedRendering";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_DOUBLESIDED_RENDERING = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_BACKFACE_LIGHTING = "Annotation3D.BackfaceLighting";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_BACKFACE_LIGHTING = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_MARKUP_INDICATOR_SIZE = "Annotation3D.MarkupIndicatorSize";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const IndicatorSizeEnum DEFAULT_ANNOTATION3D_MARKUP_INDICATOR_SIZE = IndicatorSizeEnum.Medium;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_DEFAULT_INTERACTION = "Annotation3D.DefaultInteraction";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const ModelNavigationEnum DEFAULT_ANNOTATION3D_DEFAULT_INTERACTION = ModelNavigationEnum.Spin;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_SHOW_ORIENTATION_AXIS = "Annotation3D.OrientationAxis";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_SHOW_ORIENTATION_AXIS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_SHOW_ROTATION_CENTER = "Annotation3D.ShowRotationCenter";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_SHOW_ROTATION_CENTER = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_AUTOHIDE_OCCLUSIONS = "Annotation3D.AutohideOcclusions";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_AUTOHIDE_OCCLUSIONS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ZOOM_ON_SELECTION = "Annotation3D.ZoomOnSelection";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_ANNOTATION3D_ZOOM_ON_SELECTION = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_SELECTION_COLOR = "Annotation3D.SelectionColor";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly int DEFAULT_ANNOTATION3D_SELECTION_COLOR = BBColor.YELLOW.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_BBOX_COLOR = "Annotation3D.BBoxColor";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly int DEFAULT_ANNOTATION3D_BBOX_COLOR = BBColor.BLACK.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_SHOW_BBOX = "Annotation3D.ShowBBox";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_SHOW_BBOX = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_SHOW_TOOLBAR = "Annotation3D.ShowToolbar";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_SHOW_TOOLBAR = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_SHOW_MARKUP_INDICATORS = "Annotation3D.ShowMarkupIndicators";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_VIEW_TRANSITION_TIME = "Annotation3D.ViewTransitionTime";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly float DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME = 0.0f;
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_VIEW_TRANSITIONS = "Annotation3D.ViewTransitions";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_VIEW_TRANSITIONS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATION_FRAMERATE = "Annotation3D.AnimationFrameRate";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly FrameRateEnum DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE = FrameRateEnum.f25;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATION_ROTATE_TIME = "Annotation3D.AnimationRotateTime";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly float DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME = 5.0f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATIONROTATE_LOOP = "Annotation3D.AnimationRotateLoop";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATIONROTATE_REVERSE = "Annotation3D.AnimationRotateReverse";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME = "Annotation3D.AnimationCycleViewsTime";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly float DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME = 3.0f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP = "Annotation3D.AnimationCycleViewsLoop";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE = "Annotation3D.AnimationCycleViewsReverse";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly bool DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ADD_BACKGROUND_COLOR = "Annotation3D.AddBGColor";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly int DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR = BBColor.WHITE.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ADD_LIGHTING_MODE = "Annotation3D.AddLightingMode";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly int DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE = (int)MeshLightingModeEnum.Solid;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ANNOTATION3D_ADD_RENDER_MODE = "Annotation3D.AddRenderMode";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly int DEFAULT_ANNOTATION3D_ADD_RENDER_MODE = (int)MeshRenderingModeEnum.Shaded;
    #endregion // 3D Annotations

    #region Signature
    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_SIGNATURE_PASSWORD_TIMEOUT = "Signature.PasswordTimeout";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_SIGNATURE_PASSWORD_TIMEOUT = 5;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGNATURE_DIGITAL_IDS_PATH = "Signature.DigitalIDsPath";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly string DEFAULT_SIGNATURE_DIGITAL_IDS_PATH = null;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH = "Signature.TrustedIdentitiesPath";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private static readonly string DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH = null;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGNATURE_ALGORITHM = "Signature.Algorithm";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const AlgorithmEnum DEFAULT_SIGNATURE_ALGORITHM = AlgorithmEnum.SHA256;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ALLOW_EDITS_TO_SIGNED_FILES = "Signature.RestrictChangesWhichInvalidateSignatures";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_ALLOW_EDITS_TO_SIGNED_FILES = false;

    #endregion //Signature

    #region Snapshot
    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_SNAPSHOT_RESOLUTION = "Snapshot.SnapshotResolution";

    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_SNAPSHOT_RESOLUTION = 96;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_TAKE_VECTOR_SNAPSHOT = "Snapshot.TakeVectorSnapshots";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_TAKE_VECTOR_SNAPSHOT = true;

    /// <summary>
    /// Separate from the Spaces variant below, whose default is false, so the two snapshot sources
    /// can differ.
    /// </summary>
    private const string KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS = "Snapshot.IncludeMarkupsInSnapshots";
    private const bool DEFAULT_INCLUDE_MARKUPS_IN_SNAPSHOTS = true;

    private const string KEY_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES = "Snapshot.IncludeMarkupsInSnapshotsFromSpaces";
    private const bool DEFAULT_INCLUDE_MARKUPS_IN_SNAPSHOTS_FROM_SPACES = false;
    #endregion

    #region Scanning

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_TWAIN_ENABLED = "Scanning.TwainEnabled";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const bool DEFAULT_TWAIN_ENABLED = true;
    #endregion

    #region Spelling
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_ENABLE_SPELL_CHECK = "Spelling.EnableSpellCheck";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SPELLING_ENABLE_SPELL_CHECK = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_CHECK_UPPERCASE = "Spelling.CheckUppercase";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SPELLING_CHECK_UPPERCASE = false;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_SPELLING_SPELL_CHECK_COLOR = "Spelling.SpellCheckColor";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static int DEFAULT_SPELLING_SPELL_CHECK_COLOR = BBColor.CYAN.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_DICTIONARY = "Spelling.Dictionary";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static string DEFAULT_SPELLING_DICTIONARY = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_CUSTOM_WORD_COUNT = "Spelling.CustomWordCount";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_SPELLING_CUSTOM_WORD_COUNT = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_CUSTOM_WORD_PREFIX = "Spelling.CustomWord";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_MARKUP_COLOR = "Spelling.MarkupColor";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static int DEFAULT_SPELLING_MARKUP_COLOR = BBColor.CYAN.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SPELLING_MARKUP_PLACE_SUGGESTIONS = "Spelling.MarkupPlaceSuggestions";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SPELLING_MARKUP_PLACE_SUGGESTIONS = false;

    #endregion // end Spelling

    #region Start Page
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_STARTPAGE = "StartPanel.DISPLAY_START_PAGE";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_STARTUP_STARTPAGE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_HOMEPAGES = "Startup.StartWithHomePages";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_STARTUP_HOMEPAGES = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_BLANKPAGE = "Startup.StartWithBlankPage";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_POSITIONS = "Startup.StartupPositions";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_NEWSREFRESHINTERVAL = "StartPanel.NEWS_REFRESH_INTERVAL";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_STARTUP_NEWSREFRESHINTERVAL = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_GOOGLE_SEARCH_PDF = "StartPanel.GoogleSearchPDF";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_STARTUP_GOOGLE_SEARCH_PDF = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_SHOW_RECENTS_ON_OPEN = "Startup.ShowRecentsOnOpen";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_STARTUP_SHOW_RECENTS_ON_OPEN = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_REOPEN_FILES_LAST_SESSION = "Startup.ReopenFilesLastSession";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_STARTUP_REOPEN_FILES_LAST_SESSION = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_OPEN_ON_STARTUP_PATH = "Startup.OpenOnStartupPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string KEY_DEFAULT_STARTUP_OPEN_ON_STARTUP_PATH = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_STARTUP_GETTING_STARTED = "Startup.GettingStarted";
    #endregion

    #region Web

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_FOCUS_ON_NEW_TAB = "Web.FocusOnNewTab";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_WEB_FOCUS_ON_NEW_TAB = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_OPEN_PDF_SPLIT_VIEW = "Web.OpenWebPDFsInSplitView";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_WEB_OPEN_PDF_SPLIT_VIEW = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_USE_STANDARD_FAVORITES = "Web.UseStandardFavorites";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_WEB_USE_STANDARD_FAVORITES = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_STANDARD_FAVORITES_PATH = "Web.StandardFavoritesPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_WEB_STANDARD_FAVORITES_PATH = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_SHOW_SCRIPT_ERRORS = "Web.ShowScriptErrors";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_WEB_SHOW_SCRIPT_ERRORS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_SHOW_ACTION_URI_IN_TAB = "Web.ShowActionURIInTab";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_WEB_SHOW_ACTION_URI_IN_TAB = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_WEB_USE_GPU = "Web.UseGpu";
    /// <summary>
    /// Default for KEY_WEB_USE_GPU; it carries a DEFAULT suffix rather than the DEFAULT prefix used
    /// elsewhere.
    /// </summary>
    private const bool WEB_USE_GPU_DEFAULT = true;

    private const string KEY_WEB_ENABLE_GPU_OPTIMIZATIONS = "Web.EnableGpuOptimizations";
    /// <summary>
    /// Default for KEY_WEB_ENABLE_GPU_OPTIMIZATIONS, even though its name has no DEFAULT part.
    /// </summary>
    private const bool WEB_ENABLE_GPU_OPTIMIZATIONS = true;

    private const string KEY_WEB_ENABLE_GPU_MEM_BUFFERS = "Web.EnableNativeGpuMemoryBuffers";
    private const bool WEB_ENABLE_GPU_MEM_BUFFERS_DEFAULT = false;

    /// <summary>
    /// Key only; no default constant sits beside it.
    /// </summary>
    private const string KEY_BROWSER_RUNTIME = "Web.BrowserRuntime";
    #endregion

    #region Markup Summary
    /// <summary>
    /// These numbers are the values the markup-summary page size setting holds, since
    /// DEFAULT_MARKUP_SUMMARY_PAGE_SIZE is PAGE_SIZE_LETTER. Renumbering one would change the
    /// meaning of values already saved. Being public const, each number is also compiled into any
    /// other assembly that uses it.
    /// </summary>
    public const int PAGE_SIZE_LETTER = 0;
    public const int PAGE_SIZE_TABLOID = 1;
    public const int PAGE_SIZE_LEGAL = 2;
    public const int PAGE_SIZE_EXECUTIVE = 3;
    public const int PAGE_SIZE_A4 = 4;
    public const int PAGE_SIZE_A3 = 5;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXCLUDE_FILTERED_MARKUPS = "MarkupSummary.ExcludeFilteredMarkups";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXCLUDE_FILTERED_MARKUPS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXCLUDE_FILTERED_COLUMNS = "MarkupSummary.ExcludeHiddenColumns";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_EXCLUDE_FILTERED_COLUMNS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FORMAT_NUMBERS = "MarkupSummary.FormatNumbers";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_FORMAT_NUMBERS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_INCLUDE_REPLIES = "MarkupSummary.IncludeReplies";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_INCLUDE_REPLIES = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_INCLUDE_FULL_STATUS_HISTORY = "MarkupSummary.IncludeFullStatusHistory";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_INCLUDE_FULL_STATUS_HISTORY = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_INCLUDE_STATUS_AUTHOR_AND_TIME = "MarkupSummary.IncludeStatusAuthorAndTime";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_INCLUDE_STATUS_AUTHOR_AND_TIME = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF = "MarkupSummary.AppendToCurrent";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_APPEND_TO_CURRENT_PDF = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS = "MarkupSummary.UseCurrentColumnWidths";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_USE_CURRENT_COLUMN_WIDTHS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_LEFT_MARGIN = "MarkupSummary.LeftMargin";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_MARKUP_SUMMARY_LEFT_MARGIN = 0.5f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_TOP_MARGIN = "MarkupSummary.TopMargin";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_MARKUP_SUMMARY_TOP_MARGIN = 0.6667f; // 2 thirds of an inch

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_RIGHT_MARGIN = "MarkupSummary.RightMargin";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_MARKUP_SUMMARY_RIGHT_MARGIN = 0.5f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_BOTTOM_MARGIN = "MarkupSummary.BottomMargin";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_MARKUP_SUMMARY_BOTTOM_MARGIN = 0.5f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_CREATE_HYPERLINKS = "MarkupSummary.CreateHyperlinks";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_CREATE_HYPERLINKS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT = "MarkupSummary.IncludePageContent";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_PAGE_CONTENT = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_CONTENT_PADDING = "MarkupSummary.ContentPadding";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_MARKUP_SUMMARY_CONTENT_PADDING = 0.25f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_TOTALS = "MarkupSummary.IncludeTotals";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_TOTALS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_STYLE = "MarkupSummary.Style";

    /// <summary>
    /// The stored key's root is MarkupSummaryIncludeTotals, with no dot before "IncludeTotals". It
    /// therefore groups apart from the MarkupSummary.* keys above.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE = "MarkupSummaryIncludeTotals.Style";

    /// <summary>
    /// Another separate root, XMLSummaryIncludeTotals, so it is stored apart from both the markup
    /// summary keys and the totals-style key above.
    /// </summary>
    private const string KEY_XML_SUMMARY_INCLUDE_TOTALS = "XMLSummaryIncludeTotals.Style";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MARKUP_SUMMARY_STYLE = 0;

    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MARKUP_SUMMARY_INCLUDE_TOTALS_STYLE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_PREVIEW_SIZE = "MarkupSummary.PreviewSize";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MARKUP_SUMMARY_PREVIEW_SIZE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_PAGE_SIZE = "MarkupSummary.PageSize";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_MARKUP_SUMMARY_PAGE_SIZE = PAGE_SIZE_LETTER;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_ORIENTATION = "MarkupSummary.Orientation";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MARKUP_SUMMARY_ORIENTATION = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_OPENFILE = "MarkupSummary.OpenFile";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_OPENFILE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_COLHEADERS = "MarkupSummary.IncludeColumnHeaders";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_COLHEADERS = true;

    /// <summary>
    /// Defaults to false, unlike the column-header option above, which defaults to true.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS = "MarkupSummary.IncludeIDColumns";
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_ID_COLUMNS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS = "MarkupSummary.IncludeMeasurementUnits";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_MEASUREMENT_UNITS = false;

    /// <summary>
    /// Read together with KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED below; both default to false.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM = "MarkupSummary.IncludeCaptureMediaAddendum";
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_CAPTURE_MEDIA_ADDENDUM = false;

    private const string KEY_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED = "MarkupSummary.AttachMediaAsLinked";
    private const bool DEFAULT_MARKUP_SUMMARY_ATTACH_MEDIA_AS_LINKED = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_SAVE_LOCATION = "MarkupSummary.SaveLocation";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_MARKUP_SUMMARY_SAVE_LOCATION = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_EXPORT_FORMAT = "MarkupSummary.ExportFormat";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_MARKUP_SUMMARY_EXPORT_FORMAT = 2;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_TEMPLATE = "MarkupSummary.Template";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_PAGE_BREAK = "MarkupSummary.InsertPageBreak";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_PAGE_BREAK_PER = "MarkupSummary.InsertPageBreakPer";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_SPACES = "MarkupSummary.IncludeSpaces";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_REPLACE_EXISTING = "MarkupSummary.ReplaceExisting";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_SPLIT_REPORT = "MarkupSummary.SplitReport";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_APPEND_DATE = "MarkupSummary.AppendDate";
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_SHOW_EMPTY_COLUMNS = "MarkupSummary.ShowEmptyColumns";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_SHOW_UNSELECTED_COLUMNS = "MarkupSummary.ShowUnselectedColumns";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_INCLUDE_UNITS = "MarkupSummary.IncludeUnits";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_INCLUDE_UNITS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_MARKUP_SUMMARY_CAN_XML_SUMMARY_TO_BBCLOUD = "MarkupSummary.CanXMLSummaryToBBCloud";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_MARKUP_SUMMARY_CAN_XML_SUMMARY_TO_BBCLOUD = false;
    #endregion

    #region Sign Seal

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_ADD_SIGNATURE = "SignSeal.AddSignature";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SIGN_SEAL_ADD_SIGNATURE = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_SIGNATURE_WIDTH = "SignSeal.SignatureWidth";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_SIGN_SEAL_SIGNATURE_WIDTH = 206;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_SIGNATURE_HEIGHT = "SignSeal.SignatureHeight";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_SIGN_SEAL_SIGNATURE_HEIGHT = 108;


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_ID_TYPE = "SignSeal.DigitalIDType";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_KEY_SIGN_SEAL_DIGITAL_ID_TYPE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_ID = "SignSeal.DigitalID";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_DIGITAL_ID = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE = "SignSeal.DigitalSignatureType";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_KEY_SIGN_SEAL_DIGITAL_SIGNATURE_TYPE = 0;


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_REASON = "SignSeal.Reason";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_REASON = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_LOCATION = "SignSeal.Location";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_LOCATION = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_CONTACT_INFO = "SignSeal.ContactInfo";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_CONTACT_INFO = "";


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_APPEARANCE = "SignSeal.Appearance";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_APPEARANCE = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_SEAL_LOCATION = "SignSeal.SealLocation";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_SEAL_LOCATION = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DIGITAL_SEAL_PATH = "SignSeal.SealPath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_SEAL_PATH = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_ALLOW_RECOVERY = "SignSeal.AllowSealRecovery";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_KEY_SIGN_SEAL_ALLOW_RECOVERY = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_FLATTEN_SEAL = "SignSeal.FlattenSeal";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_KEY_SIGN_SEAL_FLATTEN_SEAL = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_ALLOW_MARKUP_RECOVERY_DATE = "SignSeal.AllowMarkupRecoveryDate";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_KEY_SIGN_SEAL_ALLOW_MARKUP_RECOVERY_DATE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_FLATTEN_DATE = "SignSeal.FlattenDate";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_KEY_SIGN_SEAL_FLATTEN_DATE = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_ADD_DATE = "SignSeal.AddDate";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_KEY_SIGN_SEAL_ADD_DATE = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DATE_FORMAT = "SignSeal.DateFormat";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_FONT_SIZE = "SignSeal.FontSize";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_KEY_SIGN_SEAL_FONT_SIZE = 12.0f;


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_FONT_FAMILY = "SignSeal.FontFamily";


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_SIGNATURE_PLACEMENT = "SignSeal.SignaturePlacement";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_KEY_SIGN_SEAL_SIGNATURE_PLACEMENT = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DATE_COLOR = "SignSeal.DateColor";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_KEY_SIGN_SEAL_DATE_COLOR = unchecked((int)0xff000000); // black


    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_DATE_PLACEMENT = "SignSeal.DatePlacement";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_KEY_SIGN_SEAL_DATE_PLACEMENT = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_SEAL_EXISTING_DATES = "SignSeal.ExistingDate";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_KEY_SIGN_SEAL_EXISTING_DATES = "";
    #endregion // end Sign & Seal

    #region CompareDocuments

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_CONFIG_NAME = "CompareDocuments.ConfigName";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_COMPARE_CONFIG_NAME = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_GRID = "CompareDocuments.CompareGrid";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_COMPARE_GRID = 0.25f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_SENSITIVITY = "CompareDocuments.CompareSensitivity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_SENSITIVITY = 64;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BOUND_SENSITIVITY = "CompareDocuments.CompareBoundSensitivity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BOUND_SENSITIVITY = 10;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_DENSITY = "CompareDocuments.CompareDensity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_DENSITY = 2;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_AUTO_ALIGN = "CompareDocuments.CompareAutoAlign";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_AUTO_ALIGN = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_OFFSET_X = "CompareDocuments.CompareOffsetX";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_COMPARE_OFFSET_X = 0f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_OFFSET_Y = "CompareDocuments.CompareOffsetY";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_COMPARE_OFFSET_Y = 0f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_TYPE = "CompareDocuments.CompareType";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_TYPE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_PROXIMITY_RANGE = "CompareDocuments.CompareProxRange";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_PROXIMITY_RANGE = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_RENDER_DPI = "CompareDocuments.RenderDPI";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_RENDER_DPI = 72;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_INCLUDE_FLATTENED_MARKUPS = "CompareDocuments.IncludeFlattenedMarkups";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_INCLUDE_FLATTENED_MARKUPS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_RENDER_MARKUPS = "CompareDocuments.RenderMarkups";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_RENDER_MARKUPS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARGIN_IGNORE = "CompareDocuments.Margin";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_COMPARE_MARGIN_IGNORE = 0.0625f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_AUTO_ALIGN_MIN_ITEM_SIZE = "CompareDocuments.AutoAlignMinItemSize";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Single DEFAULT_AUTO_ALIGN_MIN_ITEM_SIZE = 9f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_COLOR = "CompareDocuments.MarkupColor";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_COMPARE_MARKUP_COLOR = BBColor.RED.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_FILL_COLOR = "CompareDocuments.MarkupFillColor";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_COMPARE_MARKUP_FILL_COLOR = BBColor.YELLOW.RGBAToInt();

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_FILL_OPACITY = "CompareDocuments.MarkupOpacity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_MARKUP_FILL_OPACITY = 40;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_LINE_OPACITY = "CompareDocuments.MarkupLineOpacity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_MARKUP_LINE_OPACITY = 100;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_WIDTH = "CompareDocuments.MarkupWidth";
    /// <summary>
    /// Default value for key.
    /// </summary>

    private const Single DEFAULT_COMPARE_MARKUP_WIDTH = 1.0f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_CLOUD = "CompareDocuments.MarkupCloud";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_MARKUP_CLOUD = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_LOCK = "CompareDocuments.MarkupLock";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_MARKUP_LOCK = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_SUBJECT = "CompareDocuments.MarkupSubject";
    /// <summary>
    /// Default value for key.
    /// </summary>

    private static readonly string DEFAULT_COMPARE_MARKUP_SUBJECT = L.Default("COMPARE DOCUMENTS");

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_MARKUP_APPLY = "CompareDocuments.MarkupApply";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_MARKUP_APPLY = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_MARKUP_APPLY = "CompareDocuments.BatchMarkupApply";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_MARKUP_APPLY = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_USE_CUSTOM_SAVE_PATH = "CompareDocuments.UseCustomSavePath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_USE_CUSTOM_SAVE_PATH = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_CUSTOM_SAVE_PATH = "CompareDocuments.CustomSavePath";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_COMPARE_CUSTOM_SAVE_PATH = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_FILE_SUFFIX = "CompareDocuments.FileSuffix";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly string DEFAULT_COMPARE_FILE_SUFFIX = L.Default("COMPARED");

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_SETTINGS_MODIFIED = "CompareDocuments.SettingsModified";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_SETTINGS_MODIFIED = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_STORE_PNG = "CompareDocuments.StorePng";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_STORE_PNG = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_HOLLOW_THRESHOLD = "CompareDocuments.HollowThreshold";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_COMPARE_HOLLOW_THRESHOLD = 0.6f;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_SPLIT_SCREEN = "CompareDocuments.SplitScreen";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_SPLIT_SCREEN = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_FORCE_DIMMER = "CompareDocuments.ForceDimmer";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_FORCE_DIMMER = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_ENABLED = "CompareDocuments.ReportEnabled";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_REPORT_ENABLED = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_TYPE = "CompareDocuments.ReportTypeInt";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_REPORT_TYPE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_OPEN_FILE = "CompareDocuments.ReportOpenFile";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_OPEN_FILE = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_USE_HEADERS = "CompareDocuments.ReportUseColumnHeaders";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_USE_HEADERS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_FILENAME = "CompareDocuments.ReportSaveFilename";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_COMPARE_REPORT_FILENAME = "";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_CREATE_HYPERLINKS = "CompareDocuments.ReportCreateHyperlinks";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_CREATE_HYPERLINKS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_CREATE_TIMESTAMPS = "CompareDocuments.ReportCreateTimestamps";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_CREATE_TIMESTAMPS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_CREATE_DATESTAMPS = "CompareDocuments.ReportCreateDatestamps";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_CREATE_DATESTAMPS = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_AUTOSAVE_REPORT = "CompareDocuments.ReportAutoSave";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_AUTOSAVE_REPORT = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_OVERWRITE_REPORT = "CompareDocuments.ReportOverwrite";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_OVERWRITE_REPORT = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_TITLE = "CompareDocuments.ReportTitle";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly string DEFAULT_COMPARE_REPORT_TITLE = L.Default("Document Comparison Report");

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_SAVE_FOLDER = "CompareDocuments.ReportSaveFolder";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_PAGE_SIZE = "CompareDocuments.ReportPageSize";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_REPORT_PAGE_SIZE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_REPORT_ORIENTATION = "CompareDocuments.ReportOrientation";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_COMPARE_REPORT_ORIENTATION = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_WINDOW_WIDTH = "CompareDocuments.BatchWindowWidth";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_WINDOW_WIDTH = 1150;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_WINDOW_HEIGHT = "CompareDocuments.BatchWindowHeight";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_WINDOW_HEIGHT = 536;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_COLUMN_FILE_A = "CompareDocuments.BatchColumnFileA";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_COLUMN_FILE_A = 250;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_COLUMN_PATH_A = "CompareDocuments.BatchColumnPathA";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_COLUMN_PATH_A = 155;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_COLUMN_PAGES_A = "CompareDocuments.BatchColumnPagesA";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_COLUMN_PAGES_A = 85;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_COLUMN_FILE_B = "CompareDocuments.BatchColumnFileB";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_COLUMN_FILE_B = 250;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_COLUMN_PATH_B = "CompareDocuments.BatchColumnPathB";
    /// <summary>
    /// Default value for key.
    /// </summary>

    private const int DEFAULT_COMPARE_BATCH_COLUMN_PATH_B = 155;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_COMPARE_BATCH_COLUMN_PAGES_B = "CompareDocuments.BatchColumnPagesB";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_COMPARE_BATCH_COLUMN_PAGES_B = 85;


    #endregion //CompareDocuments

    #region Redaction
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REDACTION_DELETE_MARKUP_MODE = "Redaction.DeleteMarkupMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_REDACTION_DELETE_MARKUP_MODE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REDACTION_DELETE_FORMFIELD_MODE = "Redaction.DeleteFormFieldMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_REDACTION_DELETE_FORMFIELD_MODE = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REDACTION_DELETE_BOOKMARKS = "Redaction.DeleteBookmarks";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REDACTION_DELETE_BOOKMARKS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REDACTION_DELETE_METADATA = "Redaction.DeleteMetadata";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REDACTION_DELETE_METADATA = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REDACTION_DELETE_HYPERLINKS = "Redaction.DeleteHyperlinks";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REDACTION_DELETE_HYPERLINKS = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REDACTION_DELETE_DOCUMENT_INFO = "Redaction.DeleteDocumentInfo";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REDACTION_DELETE_DOCUMENT_INFO = false;
    #endregion

    #region Digitally Sign

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_DIGITALID = "Sign.DigitalID";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_SIGN_DIGITALID = null;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_APPEARANCE = "Sign.Appearance";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_SIGN_APPEARANCE = null;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_CERTIFICATE = "Sign.Certificate";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_SIGN_CERTIFICATE = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_CERTIFICATE_OPTIONS = "Sign.CertificateOptions";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const int DEFAULT_SIGN_CERTIFICATE_OPTIONS = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_REASON = "Sign.Reason";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_SIGN_REASON = null;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SIGN_LOCATION = "Sign.Location";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_SIGN_LOCATION = null;

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_SIGN_CONTACTINFO = "Sign.ContactInfo";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const string DEFAULT_SIGN_CONTACTINFO = null;
    #endregion

    #region Package

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PACKAGE_ROW_SIZE = "Package.RowSize";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_KEY_PACKAGE_ROW_SIZE = 1;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PACKAGE_COLUMN0_WIDTH = "Package.Column0Width";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PACKAGE_COLUMN0_WIDTH = 54;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PACKAGE_COLUMN1_WIDTH = "Package.Column1Width";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PACKAGE_COLUMN1_WIDTH = 420;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PACKAGE_COLUMN2_WIDTH = "Package.Column2Width";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PACKAGE_COLUMN2_WIDTH = 200;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PACKAGE_COLUMN3_WIDTH = "Package.Column3Width";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PACKAGE_COLUMN3_WIDTH = 100;

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_PACKAGE_COLUMN4_WIDTH = "Package.Column4Width";
    /// <summary>
    /// Default value for property.
    /// </summary>
    private const int DEFAULT_PACKAGE_COLUMN4_WIDTH = 200;
    #endregion

    #region Flatten Markups

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_ALLOW_ANNOT_RECOVERY = "FlattenMarkups.AllowAnnotRecovery";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_EXCLUDE_FILTERED_MARKUPS = "FlattenMarkups.ExcludeFilteredMarkups";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_CIRCLE = "FlattenMarkups.FlattenCirlce";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_FILE_ATTACHMENT = "FlattenMarkups.FlattenFileAttachment";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_FLAG = "FlattenMarkups.FlattenFlag";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_FREE_TEXT = "FlattenMarkups.FlattenFreeText";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_IMAGE = "FlattenMarkups.FlattenImage";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_INK = "FlattenMarkups.FlattenInk";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_LINE = "FlattenMarkups.FlattenLine";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_MEASURE_AREA = "FlattenMarkups.MeasureArea";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_POLYGON = "FlattenMarkups.FlattenPolygon";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_CLOUD9 = "FlattenMarkups.FlattenCloud9";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_POLYLINE = "FlattenMarkups.FlattenPolyline";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_SQUARE = "FlattenMarkups.FlattenSquare";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_NOTE = "FlattenMarkups.FlattenNote";

    /// <summary>
    /// Property Key.
    /// </summary>
    private const string KEY_FLATTEN_GROUPS = "FlattenMarkups.FlattenGroups";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_TEXTSTAMP = "FlattenMarkups.FlattenTextStamp";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_SNAPSHOT = "FlattenMarkups.FlattenSnapshot";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_TEXTMARKUP = "FlattenMarkups.FlattenTextMarkup";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_FORMFIELDS = "FlattenMarkups.FlattenFormFields";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_LEAVE_MARKUP_ON_LAYER = "FlattenMarkups.LeaveMarkupsOnLayer";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_SELECTED_LAYER_ONLY = "FlattenMarkups.SelectedLayerOnly";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_OVERLAY_LAYER_TEXT = "FlattenMarkups.OverlayLayerText";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_OVERLAY_FONT = "FlattenMarkups.OverlayFont";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_OVERLAY_FONT_SIZE = "FlattenMarkups.OverlayFontSize";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_OVERLAY_FONT_COLOR = "FlattenMarkups.OverlayFontColor";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_OVERLAY_FONT_UNDERLINE = "FlattenMarkups.OverlayFontUnderline";

    /// <summary>
    /// The X offset, Y offset and origin keys below have no default constants next to them.
    /// </summary>
    private const string KEY_FLATTEN_OVERLAY_OFFSET_X = "FlattenMarkups.OverlayOffsetX";
    
    private const string KEY_FLATTEN_OVERLAY_OFFSET_Y = "FlattenMarkups.OverlayOffsetY";

    private const string KEY_FLATTEN_OVERLAY_OFFSET_ORIGIN = "FlattenMarkups.OverlayOrigin";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_PROPERTY_COUNT = "FlattenMarkups.PropertyCount";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_PROPERTY_KEY = "FlattenMarkups.PropertyKey";

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_PROPERTY_INDEX = "FlattenMarkups.PropertyIndex";

    /// <summary>
    /// Property key.
    /// </summary>

    private const string KEY_FLATTEN_PROPERTY_CHECKED = "FlattenMarkups.PropertyChecked";

    /// <summary>
    /// Default of false for including the layer option among the flatten properties.
    /// </summary>
    private const string KEY_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION = "FlattenMarkups.PropertyIncludeLayerOption";
    private const bool DEFAULT_FLATTEN_PROPERTY_INCLUDE_LAYER_OPTION = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_FLATTEN_SHOW_PROPERTIES_IN_POPUP = "FlattenMarkups.ShowPropertiesInPopup";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_FLATTEN_SHOW_PROPERTIES_IN_POPUP = false;

    /// <summary>
    /// Read together with KEY_FLATTEN_CAPTURE_SUMMARY_TITLE below, which supplies the title used
    /// when media is captured.
    /// </summary>
    private const string KEY_FLATTEN_CAPTURE_MEDIA = "FlattenMarkups.CaptureMedia";
    private const bool DEFAULT_FLATTEN_CAPTURE_MEDIA = false;

    private const string KEY_FLATTEN_CAPTURE_SUMMARY_TITLE = "FlattenMarkups.CaptureSummaryTitle";
    /// <summary>
    /// Public and readonly rather than const, so other assemblies read the current value instead of
    /// a compiled-in copy. It is computed once, when the type is initialised, not on each read.
    /// </summary>
    public static readonly string DEFAULT_CAPTURE_SUMMARY_TITLE = L.Default("Capture Media Report");
    /// <summary>
    /// Static initialisers within one file run in textual order, so DEFAULT_CAPTURE_SUMMARY_TITLE
    /// must stay declared above this field; moved below it, this field would copy null.
    /// Initialisers in other parts of this partial class have no defined order relative to this
    /// file, so a static field in another part must not read this one from its own initialiser.
    /// </summary>
    private static readonly string DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE = DEFAULT_CAPTURE_SUMMARY_TITLE;
    #endregion

    #region Export Bookmarks

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_EXPORT_BOOKMARKS_OUTPUT_PATH = "ExportBookmarks.OutputPath";

    #endregion


    #region OverlayPages
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_BATCH_OUTPUT_PATH = "OverlayPages.BatchOutputPath";

    /// <summary>
    /// A null default, not an empty string. A check against "" alone does not catch it, so use
    /// string.IsNullOrEmpty.
    /// </summary>
    private static readonly string DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH = null;


    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR1 = "OverlayPages.Color1";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR1 = BBColor.CYAN.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR2 = "OverlayPages.Color2";

    /// <summary>
    /// Default value for key.
    /// </summary>

    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR2 = BBColor.MAGENTA.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR3 = "OverlayPages.Color3";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR3 = BBColor.GREEN.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR4 = "OverlayPages.Color4";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR4 = BBColor.YELLOW.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR5 = "OverlayPages.Color5";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR5 = BBColor.BLUE.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR6 = "OverlayPages.Color6";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR6 = BBColor.RED.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR7 = "OverlayPages.Color7";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR7 = BBColor.BLACK.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_COLOR8 = "OverlayPages.Color8";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_COLOR8 = BBColor.GRAY.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_PAGE_RANGE_TYPE = "OverlayPages.PageRangeType";
    /// <summary>
    /// Default values for key.
    /// </summary>
    private const int DEFAULT_OVERLAY_PAGES_PAGE_RANGE_TYPE = 2;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_LAYER_NAME_TYPE = "OverlayPages.LayerNameType";
    /// <summary>
    /// Default values for key.
    /// </summary>
    private const int DEFAULT_OVERLAY_PAGES_LAYER_NAME_TYPE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_BACKGROUND_COLOR = "OverlayPages.BackgroundColor";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR = BBColor.WHITE.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_BLENDMODE = "OverlayPages.BlendMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum DEFAULT_OVERLAY_PAGES_BLENDMODE = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Difference;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_OPACITY = "OverlayPages.Opacity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_OVERLAY_PAGES_OPACITY = 1.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_ROTATION = "OverlayPages.Rotation";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_OVERLAY_PAGES_ROTATION = 0.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_SCALE_ADJUSTMENT = "OverlayPages.ScaleAdjustment";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_OVERLAY_PAGES_SCALE_ADJUSTMENT = false;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_SCALE = "OverlayPages.Scale";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_OVERLAY_PAGES_SCALE = 1.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_OFFSET_X = "OverlayPages.OffsetX";

    /// <summary>
    /// This zero offset pairs with the offset-units and from-reference defaults below; the stored
    /// number means nothing without them.
    /// </summary>
    private const float DEFAULT_OVERLAY_PAGES_OFFSET_X = 0.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_OFFSET_Y = "OverlayPages.OffsetY";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_OVERLAY_PAGES_OFFSET_Y = 0.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_OFFSET_UNITS = "OverlayPages.OffsetUnits";

    /// <summary>
    /// Units are stored as a plain int index, so its numbering has to match the choices offered for
    /// it.
    /// </summary>
    private const int DEFAULT_OVERLAY_PAGES_OFFSET_UNITS = 0;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_SCALE_RELATIVE = "OverlayPages.ScaleRelative";

    /// <summary>
    /// Stored as an int, not a bool, even though its name reads like an on/off switch.
    /// </summary>
    private const int DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_OFFSET_X_FROM = "OverlayPages.OffsetXFrom";

    // --------------------    

    private const int DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_OFFSET_Y_FROM = "OverlayPages.OffsetYFrom";

    // --------------------    

    private const int DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM = 1;
    
    /// <summary>
    /// Separate from the compare and add-pages-as-layers flattened-markup keys, which also default
    /// to false. Each feature keeps its own stored value.
    /// </summary>
    private const string KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS = "OverlayPages.IncludeFlattenedMarkups";
    private const bool DEFAULT_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS = false;

    private const string KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING = "OverlayPages.AdvancedColorShading";
    private const bool DEFAULT_OVERLAY_PAGES_ADVANCED_COLOR_SHADING = true;

    /// <summary>
    /// The key keeps its lowercase "s". Under ordinal comparison a change of case is a different
    /// key, so values saved under this spelling would no longer be found.
    /// </summary>
    private const string KEY_SHOW_MANUAL_ALIGN_POINTS = "OverlayPages.showManualAlignPoints";
    private const bool DEFAULT_SHOW_MANUAL_ALIGN_POINTS = true;

    #endregion
    #region OffsetObject
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OFFSET_PREVIEW = "Offset.Preview";
    /// <summary>
    /// Default values for key.
    /// </summary>
    private static readonly bool DEFAULT_OFFSET_PREVIEW = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OFFSET_COPIES = "Offset.Copies";
    /// <summary>
    /// Default values for key.
    /// </summary>
	private static readonly uint DEFAULT_OFFSET_COPIES = 0u;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_OFFSET_DISTANCE = "Offset.Distance";
    /// <summary>
    /// Default values for key.
    /// </summary>
    private static readonly float DEFAULT_OFFSET_DISTANCE = 0.0f;


    #endregion //OffsetObject

    #region AddPagesAsLayers

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR1 = "LayerAddPages.Color1";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR1 = BBColor.CYAN.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR2 = "LayerAddPages.Color2";

    /// <summary>
    /// Default value for key.
    /// </summary>

    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR2 = BBColor.MAGENTA.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR3 = "LayerAddPages.Color3";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR3 = BBColor.GREEN.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR4 = "LayerAddPages.Color4";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR4 = BBColor.YELLOW.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR5 = "LayerAddPages.Color5";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR5 = BBColor.BLUE.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR6 = "LayerAddPages.Color6";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR6 = BBColor.RED.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR7 = "LayerAddPages.Color7";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR7 = BBColor.BLACK.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_COLOR8 = "LayerAddPages.Color8";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_COLOR8 = BBColor.GRAY.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE = "LayerAddPages.PageRangeType";
    /// <summary>
    /// Default values for key.
    /// </summary>
    private const int DEFAULT_LAYER_ADD_PAGES_PAGE_RANGE_TYPE = 2;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE = "LayerAddPages.LayerNameType";
    /// <summary>
    /// Default values for key.
    /// </summary>
    private const int DEFAULT_LAYER_ADD_PAGES_LAYER_NAME_TYPE = 0;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR = "LayerAddPages.BackgroundColor";

    /// <summary>
    /// Default value for key.
    /// </summary>
    private static readonly int DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR = BBColor.WHITE.RGBAToInt();

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_BLENDMODE = "LayerAddPages.BlendMode";
    /// <summary>
    /// Default value for key.
    /// </summary>
#if REPEATED_DECLARATION // repeats P DEFAULT_LAYER_ADD_PAGES_BLENDMODE kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
    private const Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum DEFAULT_LAYER_ADD_PAGES_BLENDMODE = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
#endif // REPEATED_DECLARATION

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_OPACITY = "LayerAddPages.Opacity";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_LAYER_ADD_PAGES_OPACITY = 1.0f;

    /// <summary>
    /// Same name pattern as the overlay-pages key, but stored under LayerAddPages, so the two
    /// features never share a value.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS = "LayerAddPages.IncludeFlattenedMarkups";
    private const bool DEFAULT_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS = false;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_ROTATION = "LayerAddPages.Rotation";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_LAYER_ADD_PAGES_ROTATION = 0.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT = "LayerAddPages.ScaleAdjustment";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_LAYER_ADD_PAGES_SCALE_ADJUSTMENT = false;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_SCALE = "LayerAddPages.Scale";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_LAYER_ADD_PAGES_SCALE = 1.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_OFFSET_X = "LayerAddPages.OffsetX";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_LAYER_ADD_PAGES_OFFSET_X = 0.0f;

    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_OFFSET_Y = "LayerAddPages.OffsetY";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const float DEFAULT_LAYER_ADD_PAGES_OFFSET_Y = 0.0f;

    // --------------------  

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_OFFSET_UNITS = "LayerAddPages.OffsetUnits";
    /// <summary>
    /// These int defaults mirror the overlay-pages set above. Changing one set does not change the
    /// other.
    /// </summary>
    private const int DEFAULT_LAYER_ADD_PAGES_OFFSET_UNITS = 0;


    // --------------------    

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_SCALE_RELATIVE = "LayerAddPages.ScaleRelative";
    /// <summary>
    /// Stored as an int, like its overlay-pages counterpart.
    /// </summary>
    private const int DEFAULT_LAYER_ADD_PAGES_SCALE_RELATIVE = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_OFFSET_X_FROM = "LayerAddPages.OffsetXFrom";

    /// <summary>
    /// Same factory value as the overlay-pages X-from default, but a separate constant.
    /// </summary>
    private const int DEFAULT_LAYER_ADD_PAGES_OFFSET_X_FROM = 1;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM = "LayerAddPages.OffsetYFrom";
    /// <summary>
    /// Same factory value as the overlay-pages Y-from default, but a separate constant.
    /// </summary>
    private const int DEFAULT_LAYER_ADD_PAGES_OFFSET_Y_FROM = 1;

    #endregion Add Page as Layers

    #region Studio #2

    /// <summary>
    /// Public const, so the key text is compiled into any assembly that uses it.
    /// </summary>
    public const string KEY_STUDIO_URL = "Studio.URL";

    /// <summary>
    /// Despite the KEY prefix, this holds the same string as DEFAULT_STUDIO_UK_URL below, not a
    /// dotted key path like its neighbours.
    /// </summary>
    public const string KEY_STUDIO_UK_URL = "studio-uk.example";

    /// <summary>
    /// Separate from KEY_STUDIOSDK_CACHE below; the two caches are stored under different roots.
    /// </summary>
    public const string KEY_STUDIO_CACHE = "Studio.ServerCache";

    public const string KEY_STUDIO_IGNORED_SERVER_LIST = "Studio.IgnoredServerList";

    /// <summary>
    /// The dev, QA and stage keys are separate booleans. Nothing in this declaration prevents more
    /// than one of them from being set at the same time.
    /// </summary>
    public const string KEY_STUDIO_DEV_GDS = "Studio.UseDevGDS";

    public const string KEY_STUDIO_QA_GDS = "Studio.UseQaGDS";

    public const string KEY_STUDIO_STAGE_GDS = "Studio.UseStageGDS";

    public const string STUDIO_URL_DEV = "studio-dev.example";

    public const string STUDIO_URL_QA = "studio-qa.example";

    /// <summary>
    /// STUDIO_URL_PROD, DEFAULT_STUDIO_URL and DEFAULT_PRODUCTION_URL hold the same text as three
    /// independent constants. Editing one leaves the other two unchanged.
    /// </summary>
    public const string STUDIO_URL_PROD = "studio.example";

    /// <summary>
    /// A different root from KEY_STUDIO_CACHE above, so the two caches never overwrite each other.
    /// </summary>
    public const string KEY_STUDIOSDK_CACHE = "StudioSDK.ServerCache";

    /// <summary>
    /// Default Value 
    /// </summary>
    public const string DEFAULT_STUDIO_URL = "studio.example";

    /// <summary>
    /// Default Value 
    /// </summary>
    public const string DEFAULT_STUDIO_UK_URL = "studio-uk.example";

    /// <summary>
    /// Default Value 
    /// </summary>
    public const string DEFAULT_PRODUCTION_URL = "studio.example";

    /// <summary>
    /// Public const key and default; both are compiled into calling assemblies.
    /// </summary>
    public const string KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY = "Studio.Toolbar.Integration.Only";
    public const bool DEFAULT_STUDIO_TOOLBAR_INTEGRATION_ONLY = true;

    /// <summary>
    /// Defaults to false, so proxy use is not forced unless a stored value says otherwise.
    /// </summary>
    public const string KEY_STUDIO_FORCE_PROXY_USE = "Studio.Force.Proxy";
    public const bool DEFAULT_STUDIO_FORCE_PROXY_USE = false;

    /// <summary>
    /// These two defaults are declared ahead of their keys, KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD
    /// and KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, which come further down.
    /// </summary>
    public const bool DEFAULT_STUDIO_CLOSE_DOCS_WITH_DASHBOARD = false;
    public const bool DEFAULT_STUDIO_OPEN_DOCS_SPLIT_VIEW = true;

    /// <summary>
    /// Despite the KEY prefix, this is the bool default for KEY_STUDIO_REQUIRE_OFFLINE_PIN declared
    /// below.
    /// </summary>
    public const bool KEY_STUDIO_REQUIRE_OFFLINE_PIN_DEFAULT = false;

    /// <summary>
    /// Key to enable or disable showing Choose Server prompt when opening .soldaza file
    /// </summary>
    public const string KEY_STUDIO_PROMPT_CHOOSE_SERVER = "Studio.PromptChooseServer";
    /// <summary>
    /// Default for KEY_STUDIO_PROMPT_CHOOSE_SERVER directly above.
    /// </summary>
    public const bool DEFAULT_STUDIO_PROMPT_CHOOSE_SERVER = true;

    /// <summary>
    /// Defaults to true.
    /// </summary>
    public const string KEY_STUDIO_USE_MY_REVU_LOGIN_CREDENTIALS = "Studio.UseMyRevuLoginCredentials";
    public const bool DEFAULT_STUDIO_USE_MY_REVU_LOGIN_CREDENTIALS = true;
    /// <summary>
    /// Despite the KEY prefix, this is the float default for KEY_STUDIO_DASHBOARD_SPLIT_RATIO
    /// below. 0.333f is just under one third.
    /// </summary>
    public const float KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT = 0.333f;

    /// <summary>
    /// Separate from KEY_STUDIO_SESSIONS_SORTORDER and KEY_SESSION_FILE_SORTORDER, each of which
    /// stores its own value.
    /// </summary>
    public const string KEY_SESSIONLIST_SORTORDER = "Studio.SessionList.FileSortOrder";

    /// <summary>
    /// Separate from KEY_STUDIO_PROJECTS_SORTORDER, which lives under the DockTab path.
    /// </summary>
    public const string KEY_PROJECTLIST_SORTORDER = "Studio.ProjectList.FileSortOrder";

    /// <summary>
    /// Key to store current Studio tab view displayed.
    /// </summary>
    public const string KEY_STUDIO_CURRENT_TAB_VIEW = "Studio.DockTab.CurrentView";

    /// <summary>
    /// Key definition for the Studio Projects tab filter mode setting.
    /// </summary>
    public const string KEY_STUDIO_PROJECTS_FILTERMODE = "Studio.DockTab.Projects.FilterMode";

    /// <summary>
    /// Key definition for the Studio Projects tab sort mode setting.
    /// </summary>
    public const string KEY_STUDIO_PROJECTS_SORTMODE = "Studio.DockTab.Projects.SortMode";

    /// <summary>
    /// Key definition for the Studio Projects tab sort order setting.
    /// </summary>
    public const string KEY_STUDIO_PROJECTS_SORTORDER = "Studio.DockTab.Projects.SortOrder";

    /// <summary>
    /// Key definition for the Studio Sessions tab filter mode setting.
    /// </summary>
    public const string KEY_STUDIO_SESSIONS_FILTERMODE = "Studio.DockTab.Sessions.FilterMode";

    /// <summary>
    /// Key definition for the Studio Sessions tab sort mode setting.
    /// </summary>
    public const string KEY_STUDIO_SESSIONS_SORTMODE = "Studio.DockTab.Sessions.SortMode";

    /// <summary>
    /// Key definition for the Studio Sessions tab sort order setting.
    /// </summary>
    public const string KEY_STUDIO_SESSIONS_SORTORDER = "Studio.DockTab.Sessions.SortOrder";

    /// <summary>
    /// Property key.
    /// </summary>
    public const string KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD = "Studio.Dashboard.CloseRelatedDocs";

    /// <summary>
    /// Property key.
    /// </summary>
    public const string KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW = "Studio.Dashboard.OpenDocsSplitView";

    /// <summary>
    /// Property key.
    /// </summary>
    public const string KEY_STUDIO_REQUIRE_OFFLINE_PIN = "Studio.RequireOfflinePIN";

    /// <summary>
    /// Its default is KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT, declared further up.
    /// </summary>
    public const string KEY_STUDIO_DASHBOARD_SPLIT_RATIO = "Studio.Dashboard.SplitRatio";

    /// <summary>
    /// Property key.
    /// </summary>
    public const string KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS = "Studio.Documents.Explorer.ShowDetails";

    /// <summary>
    /// Property key default value.
    /// </summary>
    public const bool KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS_DEFAULT = false;

    /// <summary>
    /// True when every section of the dashboard's navigation bar is collapsed.
    /// </summary>
    public const string KEY_STUDIO_DASHBOARD_NAVBAR_ALL_COLLAPSED = "Studio.Dashboard.Navbar.AllCollapsed";

    /// <summary>
    /// True when every section of the dashboard is expanded.
    /// </summary>
    public const string KEY_STUDIO_DASHBOARD_ALL_EXPANDED = "Studio.Dashboard.AllExpanded";

    /// <summary>
    /// True when the dashboard's navigation bar lists files as well as folders.
    /// </summary>
    public const string KEY_STUDIO_DASHBOARD_NAVBAR_SHOW_FILES_ENABLED = "Studio.Dashboard.Navbar.ShowFilesEnabled";

    /// <summary>
    /// True when the dashboard's navigation bar is expanded.
    /// </summary>
    public const string KEY_STUDIO_DASHBOARD_NAVBAR_EXPANDED = "Studio.Dashboard.Navbar.Expanded";

    /// <summary>
    /// True when the dashboard's navigation bar spans the dashboard's full height.
    /// </summary>
    public const string KEY_STUDIO_DASHBOARD_NAVBAR_SPANNED = "Studio.Dashboard.Navbar.Spanned";

    /// <summary>
    /// The documents explorer's shown columns: column names separated by commas.
    /// </summary>
    public const string KEY_STUDIO_DOCUMENTS_EXPLORER_VISIBLE_COLUMNS = "Studio.Documents.Explorer.VisibleColumns";

    /// <summary>
    /// The name of the column the documents explorer is sorted on.
    /// </summary>
    public const string KEY_STUDIO_DOCUMENTS_EXPLORER_SORTED_COLUMN = "Studio.Documents.Explorer.SortedColumn";

    /// <summary>
    /// The documents explorer's sort direction by name (Ascending or Descending).
    /// </summary>
    public const string KEY_STUDIO_DOCUMENTS_EXPLORER_SORT_DIRECTION = "Studio.Documents.Explorer.SortDirection";

    /// <summary>
    /// The documents explorer's column order: column names separated by commas.
    /// </summary>
    public const string KEY_STUDIO_DOCUMENTS_EXPLORER_COLUMN_ORDER = "Studio.Documents.Explorer.ColumnOrder";

    /// <summary>
    /// True when the drawings explorer shows item details.
    /// </summary>
    public const string KEY_STUDIO_DRAWINGS_EXPLORER_SHOW_DETAILS = "Studio.Drawings.Explorer.ShowDetails";

    /// <summary>
    /// The drawings explorer's shown columns: column names separated by commas.
    /// </summary>
    public const string KEY_STUDIO_DRAWINGS_EXPLORER_VISIBLE_COLUMNS = "Studio.Drawings.Explorer.VisibleColumns";

    /// <summary>
    /// The name of the column the drawings explorer is sorted on.
    /// </summary>
    public const string KEY_STUDIO_DRAWINGS_EXPLORER_SORTED_COLUMN = "Studio.Drawings.Explorer.SortedColumn";

    /// <summary>
    /// The drawings explorer's column order: column names separated by commas.
    /// </summary>
    public const string KEY_STUDIO_DRAWINGS_EXPLORER_COLUMN_ORDER = "Studio.Drawings.Explorer.ColumnOrder";

    /// <summary>
    /// Which older versions of a drawing are downloaded: 0 all of them, 1 the two most recent.
    /// </summary>
    public const string KEY_STUDIO_DRAWINGS_DOWNLOAD_OLD_VERSIONS_MODE = "Studio.Drawings.DownloadOldVersionsMode";

    /// <summary>
    /// The stored key text is Session.HostEmail, even though the constant name says USER.
    /// </summary>
    public const string KEY_SESSION_USER_EMAIL = "Session.HostEmail";

    public const string DEFAULT_SESSION_USER_EMAIL = "";

    /// <summary>
    /// Stored as Session.HostUserName. No default constant sits beside it.
    /// </summary>
    public const string KEY_SESSION_USER_NAME = "Session.HostUserName";

    /// <summary>
    /// The stored key text is Session.PasswordProtected, not a name derived from the constant.
    /// </summary>
    public const string KEY_SESSION_USER_PASSWORD = "Session.PasswordProtected";

    public const string DEFAULT_SESSION_USER_PASSWORD = "";

    /// <summary>
    /// The attendee permission keys below all default to true except AttendeeAddDocuments.
    /// </summary>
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

    /// <summary>
    /// Defaults to true.
    /// </summary>
    public const string KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED = "Session.AttendeeLoginPasswordRequired";

    public const bool DEFAULT_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED = true;

    public const string KEY_SESSION_EMAIL_NOTIFICATION = "Session.EmailNotification";

    public const bool DEFAULT_SESSION_EMAIL_NOTIFICATION = false;

    /// <summary>
    /// Defaults to true.
    /// </summary>
    public const string KEY_SESSION_REMEMBER_PASSWORD = "Session.RememberPassword";

    public const bool DEFAULT_SESSION_REMEMBER_PASSWORD = true;

    /// <summary>
    /// From here down, each default is declared above its key, the reverse of the session entries
    /// before it.
    /// </summary>
    public const bool DEFAULT_SESSION_ENABLE_SOUNDS = true;

    public const string KEY_SESSION_ENABLE_SOUNDS = "Session.EnableSounds";

    public const bool DEFAULT_SESSION_ENABLE_FLASH = true;

    public const string KEY_SESSION_ENABLE_FLASH = "Session.EnableFlash";

    public const string DEFAULT_SESSION_STATUSES = "";

    public const string KEY_SESSION_STATUSES = "Session.Statuses";

    /// <summary>
    /// Default for KEY_SESSION_FILE_SORTORDER below, held as a plain int.
    /// </summary>
    public const int DEFAULT_SESSION_FILE_SORTORDER = 4;

    public const string KEY_SESSION_FILE_SORTORDER = "Session.FileSortOrder";

    #endregion // end Studio

    #region MigrateTypewrittenText keys

    /// <summary>
    /// The four migrate keys have no default constants beside them.
    /// </summary>
    private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD = "MigrateTypewrittenText.TextField";

    private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX = "MigrateTypewrittenText.ComboBox";

    /// <summary>
    /// The stored key text spells "Checkbox" as one word, unlike the constant name.
    /// </summary>
    private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX = "MigrateTypewrittenText.Checkbox";

    private const string KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON = "MigrateTypewrittenText.RadioButton";
    #endregion // End MigrateTypewrittenText

    #region Default Template Settings

    private const string KEY_DEFAULT_TEMPLATE_NAME = "Document.DefaultTemplateName";

    /// <summary>
    /// Computed once at type initialisation through L.Default, not on each read.
    /// </summary>
    private static readonly string DEFAULT_DEFAULT_TEMPLATE_NAME = L.Default("New Document Default");

    private const string KEY_DEFAULT_PAGE_WIDTH = "Document.DefaultPageWidth";

    /// <summary>
    /// Evaluated once, when the type is initialised. If PageSizeList.GetDefaultPageWidth() would
    /// later return something else, this field keeps the first result. An exception here fails type
    /// initialisation for the whole class, as with any static initialiser.
    /// </summary>
    private static readonly float DEFAULT_DEFAULT_PAGE_WIDTH = PageSizeList.GetDefaultPageWidth();

    private const string KEY_DEFAULT_PAGE_HEIGHT = "Document.DefaultPageHeight";

    /// <summary>
    /// Same single evaluation as the page width above, so the width and height defaults are both
    /// taken at type initialisation.
    /// </summary>
    private static readonly float DEFAULT_DEFAULT_PAGE_HEIGHT = PageSizeList.GetDefaultPageHeight();

    private const string KEY_DEFAULT_PAGE_STYLE = "Document.DefaultPageStyle";

    private const int DEFAULT_DEFAULT_PAGE_STYLE = 0;

    private const string KEY_DEFAULT_PAGE_COUNT = "Document.DefaultPageCount";

    private const int DEFAULT_DEFAULT_PAGE_COUNT = 1;
    #endregion

    #region cf_tabletpeninput

    /// <summary>
    /// No dotted prefix, unlike nearly every other key in this class, so it does not group under
    /// any section.
    /// </summary>
    private const string KEY_TABLET_PEN_INPUT_CAPS = "TabletPenInputCAPS";

    private const bool DEFAULT_TABLET_PEN_INPUT_CAPS = false;

    /// <summary>
    /// Stored under the Misc prefix.
    /// </summary>
    private const string KEY_SHOW_RULERS = "Misc.ShowRulers";

    private const bool DEFAULT_SHOW_RULERS = false;

    #endregion

    private const string KEY_INITIAL_OPEN_DIRECTORY = "Misc.InitialOpenDirectory";

    /// <summary>
    /// A null default, as are the two initial-directory defaults below. A check against "" alone
    /// does not catch these.
    /// </summary>
    private const string DEFAULT_INITIAL_OPEN_DIRECTORY = null;

    private const string KEY_INITIAL_OPEN_DIRECTORY_BEX = "Misc.InitialOpenDirectoryBEX";

    private const string DEFAULT_INITIAL_OPEN_DIRECTORY_BEX = null;

    /// <summary>
    /// The key text is "InitialCreateDirectory". Only the constant name differs from it.
    /// </summary>
    private const string KEY_INITIAL_CREATE_DIRRECTORY = "Misc.InitialCreateDirectory";

    private const string DEFAULT_INITIAL_CREATE_DIRECTORY = null;

    private const string KEY_LAST_PAGE_ROTATION = "Misc.LastPageRotation";
    /// <summary>
    /// Stored as an int.
    /// </summary>
    private const int DEFAULT_LAST_PAGE_ROTATION = 90;

    private const string KEY_AUTOMARK_OCR_FAVOR_NUMBERS = "Misc.AutoMarkOCRFavorNumbers";

    private const bool DEFAULT_AUTOMARK_OCR_FAVOR_NUMBERS = false;

    private const string KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS = "Misc.AutoMarkOCRFixDollarSigns";

    private const bool DEFAULT_AUTOMARK_OCR_FIX_DOLLAR_SIGNS = false;

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const string KEY_AUTOMARK_OCR_KEEP_TEMP_FILES = "Misc.AutoMarkOCRKeepTempFiles";

    private const bool DEFAULT_AUTOMARK_OCR_KEEP_TEMP_FILES = false;

    /// <summary>
    /// Count key paired with the CustomColors.Color prefix below. A list saved under these names is
    /// read back only while both strings stay unchanged.
    /// </summary>
    private const string KEY_CUSTOM_COLOR_COUNT = "CustomColors.Count";
    private const int DEFAULT_CUSTOM_COLOR_COUNT = 0;

    private const string KEY_CUSTOM_COLOR_COLOR_PREFIX = "CustomColors.Color";
    private const int DEFAULT_CUSTOM_COLOR = (int)0x00000000;

    private const string KEY_VIEWED_WORKFLOWS = "Misc.NewWorkflows";
    /// <summary>
    /// Seven NAME:number entries, each ending in ";", including the last one. Splitting on ";"
    /// therefore yields an empty final piece, which a reader has to skip or remove.
    /// </summary>
    private const string DEFAULT_KEY_VIEWED_WORKFLOWS = "COLLAB:5;DOC_MGMT:5;DRAWINGS:4;DRAWING_MGMT:5;ISSUES:5;MARKUPS:5;TAKEOFF:5;";

    private const string KEY_APPLY_STAMP_FILENAME = "ApplyStamp.FileName";

    private const string DEFAULT_APPLY_STAMP_FILENAME = null;

    private const string KEY_APPLY_STAMP_ANCHOR = "ApplyStamp.Anchor";

    /// <summary>
    /// Computed once at type initialisation through L.Default.
    /// </summary>
    private static readonly string DEFAULT_APPLY_STAMP_ANCHOR = L.Default("NW");

    // ---------------------

    private const string KEY_APPLY_STAMP_X = "ApplyStamp.X";

    // ---------------------

    private const float DEFAULT_APPLY_STAMP_X = 0.0f;

    // ---------------------

    private const string KEY_APPLY_STAMP_Y = "ApplyStamp.Y";
    /// <summary>
    /// The X, Y, rotation, scale and opacity defaults for applying a stamp are floats, with scale
    /// and opacity at 1.0 and the rest at 0.
    /// </summary>
    private const float DEFAULT_APPLY_STAMP_Y = 0.0f;

    // ---------------------

    private const string KEY_APPLY_STAMP_ROTATION = "ApplyStamp.Rotation";
    private const float DEFAULT_APPLY_STAMP_ROTATION = 0.0f;

    // ---------------------

    private const string KEY_APPLY_STAMP_SCALE = "ApplyStamp.Scale";
    private const float DEFAULT_APPLY_STAMP_SCALE = 1.0f;

    // ---------------------

    private const string KEY_APPLY_STAMP_OPACITY = "ApplyStamp.Opacity";
    private const float DEFAULT_APPLY_STAMP_OPACITY = 1.0f;

    // ---------------------

    private const string KEY_APPLY_STAMP_BLENDMODE = "ApplyStamp.BlendMode";

    /// <summary>
    /// Computed once at type initialisation through L.Default, like the anchor default.
    /// </summary>
    private static readonly string DEFAULT_APPLY_STAMP_BLENDMODE = L.Default("Normal");

    // ---------------------

    private const string KEY_APPLY_STAMP_LOCK = "ApplyStamp.Lock";
    private const bool DEFAULT_APPLY_STAMP_LOCK = false;

    #region Extract Pages

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const string KEY_EXTRACT_PAGES_DELETE_PAGES_AFTER = "ExtractPages.DeletePages";
    private const bool DEFAULT_EXTRACT_PAGES_DELETE_PAGES_AFTER = false;

    private const string KEY_EXTRACT_PAGES_AS_SEPARATE_FILES = "ExtractPages.AsSeparateFiles";
    private const bool DEFAULT_EXTRACT_PAGES_AS_SEPARATE_FILES = false;

    private const string KEY_EXTRACT_USE_PAGE_LABEL = "ExtractPages.UsePageLabel";
    private const bool DEFAULT_EXTRACT_USE_PAGE_LABEL = false;

    private const string KEY_EXTRACT_OVERWRITE_EXISTING_FILES = "ExtractPages.OverwriteExistingFiles";
    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_EXTRACT_OVERWRITE_EXISTING_FILES = true;

    private const string KEY_EXTRACT_PAGES_OPEN_FILES = "ExtractPages.OpenFiles";
    private const bool DEFAULT_EXTRACT_PAGES_OPEN_FILES = true;

    #endregion Extract Pages

    #region Forms

    private const string KEY_FORMS_HIGHLIGHT = "Forms.Highlight";
    private const bool DEFAULT_FORMS_HIGHLIGHT = true;

    private const string KEY_FORMS_SHOWALLPAGES = "Forms.ShowAllPages";
    private const bool DEFAULT_FORMS_SHOWALLPAGES = false;

    /// <summary>
    /// Stored under the General prefix even though it is declared with the Forms settings.
    /// </summary>
    private const string KEY_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS = "General.EnableSingleKeyShortcutsWithFormFields";
    private const bool DEFAULT_ENABLE_SINGLE_KEY_SHORTCUTS_WITH_FORM_FIELDS = false;

    private const string KEY_FORMS_HIGHLIGHT_COLOR = "Forms.HighlightColor";
    /// <summary>
    /// Static but neither const nor readonly, so any code in the class can reassign it after type
    /// initialisation.
    /// </summary>
    private static int DEFAULT_FORMS_HILIGHT_COLOR = BBColor.CYAN.RGBAToInt();

    private const string KEY_FORMS_ENABLE_DYNAMICXFA = "Forms.EnableDynamicXFA";
    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_FORMS_ENABLE_DYNAMICXFA = true;

    #endregion // Forms

    #region JavaScript

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ENABLE_JAVASCRIPT = "General.EnableJavaScript";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_ENABLE_JAVASCRIPT = true;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_JAVASCRIPT_TRUST_CERTIFIED = "JavaScript.TrustCertified";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_JAVASCRIPT_TRUST_CERTIFIED = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_JAVASCRIPT_IMPORT_RESPONSES = "JavaScript.AutoOpen";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_JAVASCRIPT_IMPORT_RESPONSES = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_JAVASCRIPT_SAVEAS_RESPONSES = "JavaScript.AutoSave";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_JAVASCRIPT_SAVEAS_RESPONSES = false;

    /// <summary>
    /// The count keys here pair with the prefix keys that follow: trusted locations, trusted hosts
    /// and blocked hosts. Each list is saved under its own pair of names.
    /// </summary>
    private const string KEY_JAVASCRIPT_TRUSTED_LOCATIONS_COUNT = "JavaScript.TrustedLocationsCount";

    private const string KEY_JAVASCRIPT_TRUSTED_LOCATIONS_PREFIX = "JavaScript.TrustedLocations";

    private const string KEY_JAVASCRIPT_TRUSTED_HOSTS_COUNT = "JavaScript.TrustedHostsCount";

    private const string KEY_JAVASCRIPT_TRUSTED_HOSTS_PREFIX = "JavaScript.TrustedHosts";

    private const string KEY_JAVASCRIPT_BLOCKED_HOSTS_COUNT = "JavaScript.BlockedHostsCount";

    private const string KEY_JAVASCRIPT_BLOCKED_HOSTS_PREFIX = "JavaScript.BlockedHosts";

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const string KEY_JAVASCRIPT_NO_STYLE = "JavaScript.NoStyle";
    private const bool DEFAULT_JAVASCRIPT_NO_STYLE = false;

    #endregion // JavaScript

    #region Flags

    private const string KEY_FLAGS_COLOR = "Flags.Color";
    /// <summary>
    /// Computed from BBColor.RED.RGBAToInt() at type initialisation.
    /// </summary>
    private static readonly int DEFAULT_FLAGS_COLOR = BBColor.RED.RGBAToInt();

    private const string KEY_FLAGS_FONTSTYLE = "Flags.FontStyle";
    /// <summary>
    /// Enum default, held static readonly rather than const.
    /// </summary>
    private static readonly OutlineItemFlagEnu DEFAULT_FLAGS_FONTSTYLE = OutlineItemFlagEnu.Regular;

    #endregion

    private const string KEY_ADD_IMAGE_DIRECTORY = "AddImage.Directory";
    /// <summary>
    /// This initialiser calls AppInfos.GetInstance() and PlatformSupport while the type is being
    /// initialised. If either call throws, the runtime wraps the error in a
    /// TypeInitializationException, and every later use of APreferences in the process fails with
    /// that same exception. Anything called here therefore must not throw.
    /// </summary>
    private static readonly string DEFAULT_ADD_IMAGE_DIRECTORY = PlatformSupport.getClientExamplesDirectory(AppInfos.GetInstance().InstallDir);

    /// <summary>
    /// Key only; no default constant sits beside it.
    /// </summary>
    private const string KEY_ADD_STAMP_DIRECTORY = "AddStamp.Directory";

    #region Tool Sets

    /// <summary>
    /// The key text must stay exactly as spelled; any edit makes it a different key from the one
    /// values were saved under.
    /// </summary>
    private const string KEY_TOOL_SET_RECENTS_PROPERIES_MODE = "ToolSetRecents.ProperiesMode";
    private const bool DEFAULT_TOOL_SET_RECENTS_PROPERIES_MODE = true;

    private const string KEY_TOOL_SET_RECENTS_MAX_RECENTS = "ToolSetRecents.MaxRecents";
    /// <summary>
    /// Stored as an int, with a factory value of 12.
    /// </summary>
    private const int DEFAULT_TOOL_SET_RECENTS_MAX_RECENTS = 12;
    #endregion

    #region Space

    private const string KEY_SPACE_HIGHLIGHT = "Space.Highlight";
    private const bool DEFAULT_SPACE_HIGHLIGHT = true;

    #endregion // end Space

    #region Layers

    /// <summary>
    /// The key text must stay exactly as spelled, for the same reason.
    /// </summary>
    private const string KEY_LAYER_DELETE_ANNOTATIONS = "Layers.DeleteAnnoations";
    private const bool DEFAULT_LAYER_DELETE_ANNOTATIONS = false;

    private const string KEY_LAYER_DELETE_PAGE_CONTENT = "Layers.DeletePageContent";
    private const bool DEFAULT_LAYER_DELETE_PAGE_CONTENT = false;

    private const string KEY_HIDE_CHILD_LAYERS = "Layers.HideChildLayers";
    private const bool DEFAULT_HIDE_CHILD_LAYERS = true;

    private const string KEY_LAYERS_ON_PAGE_ONLY = "Layers.OnPageOnly";
    private const bool DEFAULT_LAYERS_ON_PAGE_ONLY = false;

    /// <summary>
    /// The stored key text is spelled correctly; only the constant names differ from it.
    /// </summary>
    private const string KEY_LAYERS_SORT_APLHABETICALLY = "Layers.SortAlphabetically";
    private const bool DEFAULT_LAYERS_SORT_APLHABETICALLY = false;

    /// <summary>
    /// The stored key text is Layers.Dial, although the constant and enum speak of a wheel mode.
    /// </summary>
    private const string KEY_WHEEL_MODE = "Layers.Dial";
    private const WheelModeEnum DEFAULT_WHEEL_MODE = WheelModeEnum.Isolate;

    #endregion

    #region Split Document

    private const string KEY_SPLIT_DOC_PAGE_COUNT = "SplitDoc.PageCount";
    /// <summary>
    /// The page count and the file size in MB below both default to 2. They are separate stored
    /// values.
    /// </summary>
    private const int DEFAULT_SPLIT_DOC_PAGE_COUNT = 2;

    private const string KEY_SPLIT_DOC_FILE_SIZE_MB = "SplitDoc.FileSizeMB";
    private const int DEFAULT_SPLIT_DOC_FILE_SIZE_MB = 2;

    private const string KEY_SPLIT_DOC_SPLIT_BY = "SplitDoc.SplitBy";
    /// <summary>
    /// Stored as an int, not an enum.
    /// </summary>
    private const int DEFAULT_SPLIT_DOC_SPLIT_BY = 0;

    private const string KEY_SPLIT_DOC_FILE_NAME_TYPE = "SplitDoc.FileNameType";
    private const int DEFAULT_SPLIT_DOC_FILE_NAME_TYPE = 2;

    /// <summary>
    /// Key only; no default constant sits beside it.
    /// </summary>
    private const string KEY_SPLIT_DOC_PREFIX_LABEL = "SplitDoc.PrefixLabel";

    /// <summary>
    /// The key text must stay exactly as spelled.
    /// </summary>
    private const string KEY_SPLIT_DOC_APPEND_LABEL = "SplitDoc.ApplenLabel";
    /// <summary>
    /// Computed once at type initialisation through L.Default.
    /// </summary>
    private static readonly string DEFAULT_SPLIT_DOC_APPEND_LABEL = L.Default("Split.");

    private const string KEY_SPLIT_DOC_CREATE_SUBFOLDER = "SplitDoc.CreateSubfolder";
    private const bool DEFAULT_SPLIT_DOC_CREATE_SUBFOLDER = false;

    #endregion // Split Documents

    #region Security

    /// <summary>
    /// Property key
    /// </summary>
    private const string KEY_ENCRYPTION_LEVEL = "Encryption.Level";
    /// <summary>
    /// Enum const default; being private, its value is compiled only into this class.
    /// </summary>
    private const EncryptionLevelEnum DEFAULT_ENCRYPTION_LEVEL = EncryptionLevelEnum.AES128;
    #endregion // end Security

    #region Toolchest

    /// <summary>
    /// The four column-width defaults are 32, 120, 120 and 80.
    /// </summary>
    private const string KEY_TOOLCHEST_COLUMN0_WIDTH = "ToolChest.Column0Width";
    private const int DEFAULT_TOOLCHEST_COLUMN0_WIDTH = 32;
    private const string KEY_TOOLCHEST_COLUMN1_WIDTH = "ToolChest.Column1Width";
    private const int DEFAULT_TOOLCHEST_COLUMN1_WIDTH = 120;
    // --------------------------------------

    private const string KEY_TOOLCHEST_COLUMN2_WIDTH = "ToolChest.Column2Width";
    private const int DEFAULT_TOOLCHEST_COLUMN2_WIDTH = 120;

    private const string KEY_TOOLCHEST_COLUMN3_WIDTH = "ToolChest.Column3Width";
    private const int DEFAULT_TOOLCHEST_COLUMN3_WIDTH = 80;

    // --------------------------------------

    private const string KEY_PROPERTIES_MODE_COMMENT_OPTION = "ToolChest.PropertiesModeCommentOption";
	/// <summary>
	/// Enum const default.
	/// </summary>
	private const PropertiesModeCommentOptionEnum DEFAULT_PROPERTIES_MODE_COMMENT_OPTION = PropertiesModeCommentOptionEnum.ApplyCommentForNonTextBoxes;


    private const string KEY_TOOLCHEST_UPDATE_TOOLSET_ON_REUSE = "ToolChest.UpdateToolSetOnReuse";

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const bool DEFAULT_TOOLCHEST_UPDATE_TOOLSET_ON_REUSE = false;
    #endregion // end Tool Chest

    #region Camera

    private const string KEY_CAMERA_DEVICE = "Camera.Device";

    /// <summary>
    /// An empty default here, where several other string defaults in this class are null.
    /// </summary>
    private const string DEFAULT_CAMERA_DEVICE = "";

    private const string KEY_CAMERA_MODE = "Camera.Mode";

    private const int DEFAULT_CAMERA_MODE = 0;

    private const string KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR = "Markup.PhotoDragDropBehavior";
    /// <summary>
    /// Static readonly rather than const, unlike most enum defaults in this class. Its value is
    /// fixed once the type has been initialised.
    /// </summary>
    private static readonly PhotoDragDropBehaviorEnu DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR = PhotoDragDropBehaviorEnu.PinOnly;

    private const string KEY_TABLET_CAMERA_RESOLUTION = "Markup.CameraToolResolution";
    /// <summary>
    /// Cached in m_eCameraResolution below.
    /// </summary>
    private static readonly CameraToolResolutionEnu DEFAULT_TABLET_CAMERA_RESOLUTION = CameraToolResolutionEnu.Medium;

    private const string KEY_TABLET_VIDEO_RESOLUTION = "Markup.VideoToolResolution";
    /// <summary>
    /// Cached in m_eVideoResolution below.
    /// </summary>
    private static readonly CameraToolResolutionEnu DEFAULT_TABLET_VIDEO_RESOLUTION = CameraToolResolutionEnu.Medium;

    private const string KEY_CAPTURE_IMAGE_RESOLUTION = "Markup.CaptureImageResolution";

    /// <summary>
    /// Cached in m_eImageResolution below.
    /// </summary>
    private static readonly CameraToolResolutionEnu DEFAULT_CAPTURE_IMAGE_RESOLUTION = CameraToolResolutionEnu.Medium;

    private const string KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT = "Markup.CameraToolReverseOnPortrait";
    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const bool DEFAULT_TABLET_CAMERA_REVERSE_ON_PORTRAIT = false;
    #endregion // end Camera Tool

    #region Batch Match

    private const string KEY_BATCHMATCH_CAPS_SENSITIVE = "BatchMatch.CapsSensitive";
    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const bool DEFAULT_BATCHMATCH_CAPS_SENSITIVE = false;

    private const string KEY_BATCHMATCH_TYPE_INDEX = "BatchMatch.Type";
    /// <summary>
    /// Stored as an int index.
    /// </summary>
    private const int DEFAULT_BATCHMATCH_TYPE_INDEX = 0;

    private const string KEY_BATCHMATCH_SLIPSHEET_MODE = "BatchMatch.SlipSheetMode";
    /// <summary>
    /// Stored as an int.
    /// </summary>
    private const int DEFAULT_BATCHMATCH_SLIPSHEET_MODE = 1;

    private const string KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS = "BatchMatch.SlipSheetCopyMarkups";
    private const bool DEFAULT_BATCHMATCH_SLIPSHEET_COPY_MARKUPS = true;

    private const string KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY = "BatchMatch.SlipSheetCopyMarkupsUnflattenBefore";
    /// <summary>
    /// Defaults to true; the matching flatten-after-copy default below is false.
    /// </summary>
    private const bool DEFAULT_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY = true;

    private const string KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY = "BatchMatch.SlipSheetCopyMarkupsFlattenAfter";
    private const bool DEFAULT_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY = false;

    private const string KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS = "BatchMatch.SlipSheetStampRevisions";
    private const bool DEFAULT_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS = true;

    private const string KEY_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH = "BatchMatch.MinExpectedLabelLength";
    /// <summary>
    /// Stored as an int, with a factory value of 4.
    /// </summary>
    private const int DEFAULT_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH = 4;

    private const string KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS = "BatchMatch.SlipSheetInsertRedirectDestinations";
    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS = true;

    #endregion Batch Match

    /// <summary>
    /// A single dictionary shared by the whole process. Dictionary&lt;TKey,TValue&gt; supports many
    /// concurrent readers only while no thread writes to it, so any write that can overlap other
    /// access needs a lock around every use. With the default comparer, keys match by ordinal,
    /// case-sensitive comparison, so every key string in this class must be used exactly as
    /// spelled, including case.
    /// </summary>
    private static Dictionary<string, string> s_oDictionary;

    #region Snap Properties

    /// <summary>
    /// The fields from here to the end of this region are static, so one value exists per process
    /// and every APreferences instance shares it. Each sits beside a stored key of the same topic
    /// above. A write that updates the stored key without updating the matching field leaves
    /// readers of the field with the old value.
    /// </summary>
    private static UnitsEnu s_eUnits;

    private static bool s_bShowGrid;

    private static bool s_bSnapToGrid;

    private static float s_fGridSpacing;

    private static bool s_bSnapToContent;

    private static bool s_bSnapToContentAlignment;

    private static bool s_bSnapToMarkup;

    private static bool s_bSnapToForm;

    private static bool s_bSnapToLines;

    private static bool s_bSnapToMidPoints;

    private static bool s_bSnapToEndPoints;

    private static bool s_bSnapToCurves;

    private static bool s_bSnapToPageBoundary;

    private static bool s_bSnapToIntersections;

    private static bool s_bSnapIgnoreTinyLineSegments;

    /// <summary>
    /// Cached from KEY_SNAP_SENSITIVITY, whose default is 10.
    /// </summary>
    private static int s_iSnapSensitivity;

    /// <summary>
    /// Cached as a BBColor, while DEFAULT_SNAP_COLOR is an int from RGBAToInt, so reading or
    /// writing it involves a conversion between the two forms.
    /// </summary>
    private static BBColor s_oSnapColor;

    private static bool s_bReuseMeasurementProperties;

    private static bool s_bMarkupAlwaysShowReplyIndicator;

    /// <summary>
    /// Held as a float, while KEY_MARKUPDIMMER's default is the int 40. This field holds a
    /// converted form, not the stored integer.
    /// </summary>
    private static float s_fMarkupDimFraction;

    private static int s_iApplyBooleanOperation;

    /// <summary>
    /// Typed RenderingEngine2D despite the int-style prefix.
    /// </summary>
    private static RenderingEngine2D s_iRenderEngine;

    private static int s_iRenderStyle;

    private static bool s_bBlendModes;

    private static bool s_bFillAntialias;

    private static bool s_bEnableRenderPreviewWhenPanning;

    private static bool s_bEnhanceThinLines;

    private static bool s_bCMYKColorCalibration;

    /// <summary>
    /// A fraction form and a byte form are cached side by side. Where both come from one setting,
    /// writing one without the other leaves them disagreeing.
    /// </summary>
    private static float s_fPageDimFraction;

    private static byte s_iPageDimByte;

    private static int s_iPrintingDPI;

    private static float s_fResolution;

    private static bool s_bRenderLineWeightsOn;

    private static bool s_bRenderInvertColors;

    /// <summary>
    /// Holds an int colour value, matching DEFAULT_RENDER_INVERT_BACKGROUND_COLOR, not a bool.
    /// </summary>
    private static int s_bRenderInvertBackgroundColor;

    private static bool s_bRenderInvertPhotographs;

    private static bool s_bAnnotation3DShowOrientationAxis;

    private static bool s_bAnnotation3DZoomOnSelection;

    private static bool s_bAnnotation3DDoubleSidedRendering;

    private static bool s_bAnnotation3DBackfaceLighting;

    private static bool s_bAnnotation3DShowRotationCenter;

    private static bool s_bAnnotation3DAutohideOcclusions;

    /// <summary>
    /// Cached as a BBColor, while DEFAULT_ANNOTATION3D_SELECTION_COLOR is an int.
    /// </summary>
    private static BBColor s_oAnnotation3DSelectionColor;

    private static BBColor s_oAnnotation3DBBoxColor;

    private static bool s_bAnnotation3DShowBBox;

    /// <summary>
    /// Cached copy of KEY_MAXIMUM_ZOOM, whose default of 16.0f is itself a mutable static.
    /// </summary>
    private static float s_fMaximumZoom;

    /// <summary>
    /// The m_ prefix notwithstanding, these three resolution fields are static and shared by every
    /// instance.
    /// </summary>
    private static CameraToolResolutionEnu m_eCameraResolution;

    private static CameraToolResolutionEnu m_eVideoResolution;

    private static CameraToolResolutionEnu m_eImageResolution;

    /// <summary>
    /// Milliseconds, going by the comment on DEFAULT_PAGE_MANAGER_TIMEOUT. 30 * 60 * 1000 =
    /// 1,800,000, which is 30 minutes. That product is evaluated as int before it is widened to
    /// long. Constant arithmetic is checked at compile time, so raising a factor until the product
    /// passes 2,147,483,647 gives a build error rather than a silent wrap.
    /// </summary>
    private static long _pageMangerTimeout;

    /// <summary>
    /// Cached from KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED.
    /// </summary>
    private static bool s_bMeasurementDisplayCollapsed;

    /// <summary>
    /// Cached from KEY_ENABLE_ANGLE_BRACKET_COLUMN_NAME_SYNTAX.
    /// </summary>
    private static bool s_bEnableAngleBracketColumnNameSyntax;
    #endregion //End Snap Preference Properties

    #region Studio Preferences Properties

    private const string KEY_SHOW_STUDIO_AGREEMENT = "Studio.ShowAgreementScreen";
    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_SHOW_STUDIO_AGREEMENT = true;
    #endregion // End Studio Preferences Properties

    #region Room Extraction Settings

    /// <summary>
    /// These room extraction keys have no KEY_ prefix but are key strings like the rest.
    /// </summary>
    private const string WALL_TOOL_SCALE = "RoomExtraction.WallToolScale";
    private const string WALL_TOOL_COLOR = "RoomExtraction.WallToolColor";
    /// <summary>
    /// Only one tool-scale default is declared, between the wall keys and the floor keys.
    /// </summary>
    private const float DEFAULT_TOOL_SCALE = 1f;
    // ----------------

    private const string FLOOR_TOOL_SCALE = "RoomExtraction.FloorToolScale";
    /// <summary>
    /// No colour default constant sits beside the wall or floor colour keys.
    /// </summary>
    private const string FLOOR_TOOL_COLOR = "RoomExtraction.FloorToolColor";

    // ----------------
    
    private const string USE_8CELL_NEIGHBORHOOD = "RoomExtraction.Use8CellNeighborhood";

    // ----------------

    private const string FILL_SPEED = "RoomExtraction.FillSpeed";

    /// <summary>
    /// The float default for FILL_SPEED.
    /// </summary>
    private const float DEFAULT_FILL_SPEED = 0.2f;

    // ----------------

    private const string HIDE_MARKUPS = "RoomExtraction.HideMarkups";

    // ----------------

    private const string ROOM_EX_DPI = "RoomExtraction.DPI";
    /// <summary>
    /// Generic name, declared directly under ROOM_EX_DPI. The printing, compare and snapshot DPI
    /// defaults have their own constants.
    /// </summary>
    private const int DEFAULT_DPI = 300;

    #endregion // End Room Extraction

    #region Session Report preferences keys

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_SESSION_ID = "Studio.Session.Report.SessionID";
    /// <summary>
    /// An empty default. The title and notes defaults below are null instead, so a check against ""
    /// alone catches only this one.
    /// </summary>
    private const string DEFAULT_SESSION_REPORT_SESSION_ID = "";
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_REPORT_TYPE = "Studio.Session.Report.ReportType";
    /// <summary>
    /// Stored as an int.
    /// </summary>
    private const int DEFAULT_SESSION_REPORT_REPORT_TYPE = 0;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_TITLE = "Studio.Session.Report.Title";
    private const string DEFAULT_SESSION_REPORT_TITLE = null;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_NOTES_TITLE = "Studio.Session.Report.NotesTitle";
    private const string DEFAULT_SESSION_REPORT_NOTES_TITLE = null;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_NOTES = "Studio.Session.Report.Notes";
    private const string DEFAULT_SESSION_REPORT_NOTES = null;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_PAGE_SIZE = "Studio.Session.Report.PageSize";
    /// <summary>
    /// Stored as an int.
    /// </summary>
    private const int DEFAULT_SESSION_REPORT_PAGE_SIZE = 0;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_LANDSCAPE = "Studio.Session.Report.Landscape";
    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_SESSION_REPORT_LANDSCAPE = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_SHOW_ATTENDEES = "Studio.Session.Report.ShowAttendees";
    private const bool DEFAULT_SESSION_REPORT_SHOW_ATTENDEES = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_SHOW_DOCUMENTS = "Studio.Session.Report.ShowDocuments";
    private const bool DEFAULT_SESSION_REPORT_SHOW_DOCUMENTS = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_SHOW_RECORD = "Studio.Session.Report.ShowRecord";
    private const bool DEFAULT_SESSION_REPORT_SHOW_RECORD = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_FILTERED_ITEMS_ONLY = "Studio.Session.Report.FilteredItemsOnly";
    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const bool DEFAULT_SESSION_REPORT_FILTERED_ITEMS_ONLY = false;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_COLUMN_DATE = "Studio.Session.Report.ColumnDate";
    private const bool DEFAULT_SESSION_REPORT_COLUMN_DATE = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_COLUMN_TIME = "Studio.Session.Report.ColumnTime";
    private const bool DEFAULT_SESSION_REPORT_COLUMN_TIME = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_COLUMN_DOCUMENT = "Studio.Session.Report.ColumnDocument";
    private const bool DEFAULT_SESSION_REPORT_COLUMN_DOCUMENT = true;
    // ---------------------------

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_SESSION_REPORT_COLUMN_PAGE = "Studio.Session.Report.ColumnPage";
    private const bool DEFAULT_SESSION_REPORT_COLUMN_PAGE = true;
    // ---------------------------
    #endregion	// End Session Report

    #region Fonts
    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_ENABLE_SYSTEMFONT_FALLBACK = "Fonts.Fallback";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_ENABLE_SYSTEMFONT_FALLBACK = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REPAIR_FONTS_ON_OPEN = "Fonts.RepairFontsOnOpen";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REPAIR_FONTS_ON_OPEN = false;

    /// <summary>
    /// Property key.
    /// </summary>
    private const string KEY_REPAIR_FONTS_ON_OPEN_IGNORE = "Fonts.RepairFontsOnOpenIgnore";
    /// <summary>
    /// Default value for key.
    /// </summary>
    private const bool DEFAULT_REPAIR_FONTS_ON_OPEN_IGNORE = true;
    
    /// <summary>
    /// The summary comment between this key and its default applies to the pair.
    /// </summary>
    private const string KEY_REPAIR_FONTS_BACKUP = "Fonts.RepairFontsBackup";
    /// <summary>
    /// Ttoolchest->General->Fonts
    /// </summary>
    private const bool DEFAULT_REPAIR_FONTS_BACKUP = true;

    private const string KEY_FONTS_EXTENDED_LOG = "Fonts.ExtendedLog";

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const bool DEFAULT_FONTS_EXTENDED_LOG = false;

    private const string KEY_USE_FONTCACHE_EXTENSION = "Fonts.FontCacheExtension";

    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_USE_FONTCACHE_EXTENSION = true;

    #endregion // Fonts

    #region B8772 

    private const string KEY_SAVE_LOCALE = "Locale.Save";

    /// <summary>
    /// Defaults to false.
    /// </summary>
    private const bool DEFAULT_SAVE_LOCALE = false;

    private const string KEY_SYNC_LANGUAGE = "Sync.Language";

    /// <summary>
    /// Defaults to true.
    /// </summary>
    private const bool DEFAULT_SYNC_LANGUAGE = true;

    #endregion B8772 - Last Remnant
}
