/*
 * Connects to SharePoint sites through their SOAP web services and maps document operations (open,
 * save as, check out, check in, versions, metadata and folders) onto them. Login, transfers,
 * checkout calls and item parsing are left to abstract members that subclasses implement.
 * IdentifySiteRoot walks URL prefixes to find a site root, Initialize copies the configuration,
 * the service proxies are bound on a background thread, and most operations start with Login().
 * Remote files are mirrored into a local drafts folder laid out from the site URL and library
 * path, and each draft's write time is set to the server's modified time so later comparisons show
 * which copy is newer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint;
using ClaimClientContext = Mirilix.Framework.DMS.SharePoint.DMSSharePoint.ClaimClientContext;
using ClaimsWebAuth = Mirilix.Framework.DMS.SharePoint.DMSSharePoint.ClaimsWebAuth;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using Mirilix.Windows.Printing;
using Mirilix.Windows.View.Input;
using DialogQuestion = Mirilix.Framework.Dialogs.DialogQuestion;

namespace Mirilix.Windows.DMS.SharePoint
{
    using Redline = Mirilix.Framework.Redline;

  /// <summary>
  /// This class handles all communication with SharePoint and exposes base methods that may be called by derived classes.
  /// </summary>
  public abstract class DMSSharePoint : ADMS
  {
    /// <summary>
    /// DMS Registration Key Name Constant
    /// </summary>
    public const string REG_SHAREPOINT = "SharePoint2007";

    /// <summary>
    /// DMS Prefix MRU Key Constant
    /// </summary>
    public const string PREFIX_KEY = "SP:";

    /// <summary>
    /// Characters that SaveAsDlgStatic rejects in a file name and that
    /// RemoveInvalidFilenameCharacters replaces with '_' inside each path segment. The '/' in the
    /// set never reaches the replacement there, because the path is split on '/' first, so
    /// separators survive.
    /// </summary>
    private const string INVALID_CHARS = @"*\:<>?|/";

    /// <summary>
    /// A thread that is used to call Initialize without freezing the main thread - used in case webservice calls stall.
    /// </summary>
    protected Thread m_oInitializeThread;

    /// <summary>
    /// true if the DMS has been initialized
    /// </summary>
    protected bool m_bInitialized;

    /// <summary>
    /// Filled lazily by LocalDraftsFolder. Null means it is not resolved yet or resolution failed,
    /// and the next access tries again. SetLocalDraftsFolder can overwrite it directly.
    /// </summary>
    private string m_sLocalDraftsFolder;

    /// <summary>
    /// When true, InitializeAuthenticationService returns at once without trying claims or forms
    /// login. It is set when the claims helper reports forms as confirmed off. IdentifySiteRoot
    /// copies it from one candidate site to the next so the probe is not repeated for every path
    /// level.
    /// </summary>
    private bool m_bSkipFormsChecking;

    /// <summary>
    /// Performed a diagnostic on the non-confirmed site.  The returned pages from this site allow us to conclude the site is likely SharePoint 2007.
    /// </summary>
    protected bool m_bIsSharePoint;

    /// <summary>
    /// Also indicates that we should lock-out SharePoint specific code to prevent crashing
    /// </summary>
    protected bool m_bTreatAsNotSharePoint;

    /// <summary>
    /// If the user has cancelled out of the required metadata edit dialog, set this bool to indicate we should throw away the checkin command.
    /// </summary>
    private bool m_bUserCancelledRequiredMetadataInput;

    /// <summary>
    /// if true, hide browser and progress dialogs for connection process
    /// </summary>
    protected bool m_bHideConnectionDialog;

    /// <summary>
    /// Lets GetItemsHelper write the lookup-column-threshold warning only once for the life of this
    /// instance, however many pages or queries hit the threshold.
    /// </summary>
    private bool m_bLoggedExceedColumnThresholdWarning;

    /// <summary>
    /// If true, silently download requested documents without giving the user an option to check the document out
    /// </summary>
    private bool m_bDownloadFilesSilently;

    /// <summary>
    /// Stores the major version number of the SharePoint site.
    /// </summary>
    protected SharePointVersion m_eSharePointVersion;

    /// <summary>
    /// Exact dotted version string taken from the version response header or from the claims
    /// handshake. SetSharePointMajorVersion reads parts 0 and 3 of it, so it needs at least four
    /// dot-separated parts when parsed. Null or empty means not yet detected, which makes
    /// IdentifySiteRoot ping the site.
    /// </summary>
    private string m_sSpExactVersion;

    /// <summary>
    /// Once we log the version to the debug window once we do initial detection, there is no need to log it again for the life of this SharePoint object.  We still should make this detection operation only once when we cache the data row.
    /// </summary>
    protected bool m_bLoggedVersion;

    /// <summary>
    /// Controls the filter in the SelectFile "Open" dialogs
    /// </summary>
    private DMSFileFilterType m_eBrowseFilterType;

    /// <summary>
    /// Custom Filter file extenstion
    /// </summary>
    private string m_sCustomFileFilter;

    /// <summary>
    /// Names reported to analytics for each detected version. Unknown and SP_FUTURE both report
    /// "Other", and AnalyticsLogSharePointVersion also falls back to "Other" for any value missing
    /// here.
    /// </summary>
    private Dictionary<SharePointVersion, string> _sharePointVersionDictionary = new Dictionary<SharePointVersion, string>
    {
      {SharePointVersion.Unknown, "Other"},
      {SharePointVersion.SP_2007, "2007"},
      {SharePointVersion.SP_2010, "2010"},
      {SharePointVersion.SP_2013, "2013"},
      {SharePointVersion.SP_2016, "2016"},
      {SharePointVersion.SP_2019, "2019"},
      {SharePointVersion.SP_ONLINE, "Online"},
      {SharePointVersion.SP_FUTURE, "Other"}
    };

    /// <summary>
    /// Path segment found in version-history URLs. IdentifySiteRoot cuts the path at its first
    /// occurrence to obtain the site URL without probing.
    /// </summary>
    public const string VTI_HISTORY = "_vti_history";
    public const string METADATA_REQUIRED = "__BB_REQUIRED__";
    public const string METADATA_HIDDEN = "__BB_HIDDEN__";
    public const string METADATA_DISPLAYNAME = "__BB_DISPLAYNAME__";
    /// <summary>
    /// Placeholder swapped in for "://" while IdentifySiteRoot counts '/' separators, so the
    /// protocol's two slashes are not taken as path levels. It is swapped back before a candidate
    /// is stored.
    /// </summary>
    protected const string HTTP_SUFFIX = "__HTTP_SUFFIX__";
    /// <summary>
    /// Stands in for ':' when BuildLocalPath turns the site URL into local folder names, for
    /// example the port separator in host:8080, because ':' is not allowed inside a Windows path
    /// segment.
    /// </summary>
    private const string COLON_SUBSTITUTE = "__PORT__";
    protected const string FORMS_PATH = "Forms";
    /// <summary>
    /// Response header whose presence marks a server as SharePoint in PingSharePointSite. Its value
    /// is the exact version string stored in m_sSpExactVersion.
    /// </summary>
    public const string RESPONSE_HEADER_VERSION = "MicrosoftSharePointTeamServices";
    public const string X_MSDAVEXT_ERROR = "X-MSDAVEXT_Error";
    /// <summary>
    /// Retry count passed to every WebUtil.TryReadURL call made by PingSharePointSite.
    /// </summary>
    protected const int DEFAULT_WEB_RETRY = 3;
    protected const int MAX_METADATA_ALLOWED_LENGTH = 255;

    /// <summary>
    /// Metadata field tables keyed by content type ID. TryParseMetaDataSchema adds each content
    /// type only once, under m_oMetaFieldLockObject, and entries are never removed for the life of
    /// the instance.
    /// </summary>
    private Dictionary<string, DataTable> m_oMetaFieldDataTables;
    /// <summary>
    /// Choice values for Choice, MultiChoice and WorkflowStatus fields. Each list is keyed by a
    /// random 8-character ID, and the metadata row stores that ID in its CHOICES column so the list
    /// can be found again.
    /// </summary>
    internal Dictionary<string, List<string>> MetaFieldChoiceLists;
    /// <summary>
    /// Lookup choice lists keyed the same way as MetaFieldChoiceLists. Inner keys are positive
    /// lookup item IDs; key 0 is left free for the "(none)" entry that GetPossibleMetadataFields
    /// adds to optional single-select fields.
    /// </summary>
    internal Dictionary<string, SortedDictionary<int, string>> MetaFieldLookupLists;
    /// <summary>
    /// Serializes TryParseMetaDataSchema, so two threads cannot process the same library or add the
    /// same content type table twice.
    /// </summary>
    private object m_oMetaFieldLockObject;
    /// <summary>
    /// Cached GetListCollection result. It is used only while the factory's CacheListsFlag is set,
    /// and ClearFileInformationCache resets it together with that flag.
    /// </summary>
    private XmlElement m_oListCollectionInfoCache;

    private readonly InputManager _inputManager;
    protected readonly IShowMessage _messageManager;
    private readonly IWinDMSManager _dmsManager;

    public const string SP_LIST_NAME = "listName";
    public const string SP_LIST_TITLE = "listTitle";
    public const string SP_LIST_GUID = "listGUID";
    public const string SP_LIST_PATH = "listPath";
    public const string SP_DATA_DOCUMENT_NAME = "documentName";
    public const string SP_DATA_DOCUMENT_TYPE = "documentType";
    public const string SP_DATA_DOC_ID = "docID";
    public const string SP_DATA_CREATED = "created";
    public const string SP_DATA_CREATED_BY = "createdBy";
    public const string SP_DATA_AUTHOR = "author";
    public const string SP_DATA_LAST_MODIFIED = "lastModified";
    public const string SP_DATA_LAST_MODIFIED_BY = "lastModifiedBy";
    public const string SP_DATA_EDITOR = "editor";
    public const string SP_DATA_CHECKED_OUT = "checkedOut";
    public const string SP_DATA_CHECKED_OUT_BY = "checkedOutBy";
    public const string SP_DATA_CHECKED_OUT_USER_ID = "checkedOutUserID";
    public const string SP_DATA_FILESIZE = "documentFileSize";
    public const string SP_DATA_LATEST_VERSION = "latestVersion";
    public const string SP_DATA_IS_SUBFOLDER = "IsSubFolder";
    public const string SP_DATA_LIBRARY_FOLDER = "libraryFolder";
    public const string SP_DATA_CONTENT_TYPE = "contentType";
    public const string SP_DATA_CONTENT_TYPE_ID = "contentTypeId";
    public const string SP_DATA_DOCUMENT_TITLE = "documentTitle";
    public const string SP_DATA_METADATA_FIELDS = "metaDataFields";
    public const string SP_DATA_YES = "Yes";
    public const string SP_DATA_NO = "No";
    private const string SP_USER_LOGIN_NAME = "LoginName";
    private const string SP_USER_REAL_NAME = "Name";
    private const string SP_USER_ID = "ID";
    public const string SP_VERSIONDATA_VERSION = "version";
    public const string SP_VERSIONDATA_CREATED = "created";
    public const string SP_VERSIONDATA_CREATED_BY = "createdBy";
    public const string SP_VERSIONDATA_URL = "versionUrl";
    public const string SP_VERSIONDATA_FILESIZE = "versionSize";
    public const string SP_VERSIONDATA_COMMENTS = "versionComments";
    public const string SP_VERSIONDATA_IS_LATEST = "isLatest";
    public const string SP_METADATA_NAME = "Name";
    public const string SP_METADATA_TYPE = "Type";
    public const string SP_METADATA_DISPLAY_NAME = "DisplayName";
    public const string SP_METADATA_FORMAT = "Format";
    public const string SP_METADATA_DESCRIPTION = "Description";
    public const string SP_METADATA_DEFAULT = "Default";
    public const string SP_METADATA_USER_SELECTION_MODE = "UserSelectionMode";
    public const string SP_METADATA_USER_SELECTION_SCOPE = "UserSelectionScope";
    public const string SP_METADATA_HIDDEN = "Hidden";
    public const string SP_METADATA_REQUIRED = "Required";
    public const string SP_METADATA_READ_ONLY = "ReadOnly";
    public const string SP_METADATA_PERCENTAGE = "Percentage";
    public const string SP_METADATA_ENFORCE_UNIQUE_VALUES = "EnforceUniqueValues";
    public const string SP_METADATA_FILL_IN_CHOICE = "FillInChoice";
    public const string SP_METADATA_MIN = "Min";
    public const string SP_METADATA_MAX = "Max";
    public const string SP_METADATA_DECIMALS = "Decimals";
    public const string SP_METADATA_MAX_LENGTH = "MaxLength";
    public const string SP_METADATA_LCID = "LCID";
    public const string SP_METADATA_RESULT_TYPE = "ResultType";
    public const string SP_METADATA_LIST = "List";
    public const string SP_METADATA_SHOW_FIELD = "ShowField";
    public const string SP_METADATA_MULT = "Mult";
    public const string SP_METADATA_RELATIONSHIP_DELETE_BEHAVIOR = "RelationshipDeleteBehavior";
    public const string SP_METADATA_UNLIMITED_LENGTH_DOCUMENT_LIBRARY = "UnlimitedLengthInDocumentLibrary";
    public const string SP_METADATA_CHOICES = "CHOICES";
    public const string SP_METADATA_CHOICE = "Choice";
    public const string SP_METADATA_MULTI_CHOICE = "MultiChoice";
    public const string SP_METADATA_WORKFLOW_STATUS = "WorkflowStatus";
    public const string SP_METADATA_TRUE = "TRUE";
    public const string SP_METADATA_FALSE = "FALSE";

    /// <summary>
    /// Service endpoint paths appended directly to DataSource, so DataSource must end with '/'. The
    /// site roots that IdentifySiteRoot builds always do.
    /// </summary>
    private const string SP_AUTHENTICATION_SERVICE_SUFFIX = "_vti_bin/Authentication.asmx";
    private const string SP_DWS_SERVICE_SUFFIX = "_vti_bin/Dws.asmx";
    private const string SP_LISTS_SERVICE_SUFFIX = "_vti_bin/Lists.asmx";
    private const string SP_USERGROUP_SERVICE_SUFFIX = "_vti_bin/UserGroup.asmx";
    private const string SP_VERSIONS_SERVICE_SUFFIX = "_vti_bin/Versions.asmx";
    private const string SP_PEOPLE_SERVICE_SUFFIX = "_vti_bin/People.asmx";

    /// <summary>
    /// Service proxies created by BindServices and dropped by UnbindServices. They stay null until
    /// a bind has completed, so code that calls them relies on initialization having finished.
    /// </summary>
    private SharePointAuthenticationSvc m_oAuthenticationSvc;
    private SharePointDwsSvc m_oDwsSvc;
    private SharePointUserGroupSvc m_oUserGroupSvc;
    protected SharePointVersionsSvc m_oVersionsSvc;
    private SharePointPeopleSvc m_oPeopleSvc;

    #region Abstract Methods

    /// <summary>
    /// Transport-specific steps that subclasses supply. The concrete methods below call them after
    /// Login() and usually inside a progress dialog.
    /// </summary>
    protected abstract bool FileExists(string pOnlinePath, string pPathSuffix);

    protected abstract bool Login(string pDataSource, string pLoginName, string pDomain, SecureString pPassword, out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds);

    protected abstract override Task<bool> LogoutInternal();

    protected abstract bool CheckOutFile(DMSSharePointDocument pSharePointDocument, string lastModified);

    protected abstract bool DownloadFileToStream(string pOnlinePath, Stream receiveFileStream, out string statusMessage);

    protected abstract bool CheckInFile(DMSSharePointDocument pSharePointDocument, string pComments);

    protected abstract bool UploadFileToSharePoint(string pLocalPath, string pOnlinePath);

    protected abstract bool UndoCheckOutFromSharePoint(string remoteFileName);

    /// <summary>
    /// Returns the list item row for one file, or null when the file is absent. GetCheckedOutState
    /// reads the lastModified, checkedOut, checkedOutBy and lastModifiedBy columns as strings, so
    /// an implementation must fill them with string values.
    /// </summary>
    protected abstract DataRow GetDocumentDataRow(string pRemoteFileName, string pLibraryFolder, out string pListId, bool bShowProgressDlg);

    /// <summary>
    /// Turns paged GetListItems replies into rows with the SP_DATA_* columns. GetDMSDocuments and
    /// GetDMSFolders depend on documentName, documentType and IsSubFolder being present.
    /// </summary>
    internal abstract DataTable BuildDataTableFromItemsList(List<XmlNode> pItemsList, string pCurLevelListName, Guid rootLibraryId);

    internal abstract Dictionary<string, string> GetLibraryNamesFromSite(bool pGetAllLists = false);

    /// <summary>
    /// Builds the version table. RestoreOldVersion and DeleteOldVersion pass the XML returned by
    /// their service call here, while QueryVersions(string) passes null.
    /// </summary>
    internal abstract DataTable QueryVersions(string pFileName, string pXmlQuery);

    #endregion

    /// <summary>
    /// Registers one hook for the whole type on the shared error report. Whenever a SoapException
    /// with non-empty detail text is reported, that detail text is appended to the report.
    /// </summary>
    static DMSSharePoint()
    {
      PDFUtil.Report.OnInterceptException += delegate(Exception pE, StringBuilder pSB)
      {
        if (pE is SoapException)
        {
          SoapException se = pE as SoapException;
          if (se.Detail != null && !string.IsNullOrEmpty(se.Detail.InnerText))
          {
            pSB.Append("\r\n\t\t");
            pSB.Append("Soap Exception Detail: " + se.Detail.InnerText);
            pSB.Append("\r\n");
          }
        }
      };
    }

    /// <summary>
    /// Site URL
    /// </summary>
    protected string DataSource { get; set; }

    internal string LoginName { get; set; }

    internal string Domain { get; set; }

    /// <summary>
    /// Display name the site shows for the current user. QueryUserRealName resolves it lazily, and
    /// GetCheckedOutState compares it with a file's checkedOutBy value when the login name does not
    /// match.
    /// </summary>
    public string RealName { get; set; }

    /// <summary>
    /// True once the Lists service answered, or failed in a way that shows the URL is a real site
    /// rather than a 404. IdentifySiteRoot records failed candidates that never got this flag as
    /// not SharePoint destinations.
    /// </summary>
    protected bool SiteNameValidated { get; set; }

    /// <summary>
    /// Set after a failed QueryUserRealName, so GetCheckedOutState stops repeating the user lookup
    /// for the rest of this instance's life.
    /// </summary>
    protected bool CannotQueryUserGroup { get; set; }

    /// <summary>
    /// Set when claims cookies were obtained or a forms login succeeded. SetupServiceCredentials
    /// and PingSharePointSite then send CookieContainer with their requests.
    /// </summary>
    protected bool FormsAuthentication { get; set; }

    /// <summary>
    /// Read from preferences on every access. It decides whether the hidden library prefix is
    /// trimmed from library paths in AuditAndCleanLibraryStringPrefix and the path helpers.
    /// </summary>
    internal static bool SelectivelyTrimHiddenPath
    {
      get
      {
        return APreferences.Keg.DMSSharePointSelectivelyTrimHiddenPath;
      }
    }

    protected SharePointListsSvc ListsSvc { get; set; }

    /// <summary>
    /// return proper backslash delimited form
    /// </summary>
    protected string LoginAndDomainName
    {
      // Gives "domain\login" when a domain is set, otherwise the bare login name.
      get
      {
        if (string.IsNullOrEmpty(Domain))
        {
          return LoginName;
        }
        else
        {
          return string.Format("{0}\\{1}", Domain, LoginName);
        }
      }
      set
      {
        try
        {
          if (value.Contains("\\"))
          {
            string[] sa = value.Split('\\');
            Domain = sa[0];
            LoginName = sa[1];
          }
          else
          {
            Domain = string.Empty;
            LoginName = value;
          }
        }
        catch (Exception)
        {
          LoginName = value;
        }
      }
    }

    /// <summary>
    /// Holds the local URL information obtained from SharePoint
    /// </summary>
    protected Dictionary<string, DataRow> DataRowFileInfoCache { get; set; }

    #region Construction / Destruction

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="inputManager"></param>
    /// <param name="dmsManager"></param>
    public DMSSharePoint(InputManager inputManager, IWinDMSManager dmsManager)
    {
      // Resets every credential, authentication and detection flag. m_bIsSharePoint starts true,
      // so a site counts as SharePoint until a probe shows otherwise, and UseDefaultCredentials
      // starts true.
      _dmsManager = dmsManager;
      DataSource = string.Empty;
      LoginName = string.Empty;
      SecurePassword = new SecureString();
      Domain = string.Empty;
      UseDefaultCredentials = true;
      FormsAuthentication = false;
      m_bSkipFormsChecking = false;
      BypassingForms = false;
      CertificateAuthentication = false;
      SiteNameValidated = false;
      m_bIsSharePoint = true;
      m_bTreatAsNotSharePoint = false;

      CannotQueryUserGroup = false;
      m_bUserCancelledRequiredMetadataInput = false;
      m_bHideConnectionDialog = false;
      m_bLoggedExceedColumnThresholdWarning = false;
      m_bDownloadFilesSilently = false;
      _inputManager = inputManager;
      // The starting browse filter comes from a preference: PDF-only when it is set, all files
      // otherwise.
      if (APreferences.Keg.DMSSharePointDefaultFileFilterPDF)
      {
        this.m_eBrowseFilterType = DMSFileFilterType.PDF;
      }
      else
      {
        this.m_eBrowseFilterType = DMSFileFilterType.All;
      }
      this.m_sCustomFileFilter = string.Empty;

      m_eSharePointVersion = SharePointVersion.Unknown;
      m_sSpExactVersion = null;
      m_bLoggedVersion = false;
      {
        // Cookies, the initialization thread and all service proxies stay null until
        // CallInitializationThread and BindServices run.
        CookieContainer = null;
        m_oInitializeThread = null;

        m_oAuthenticationSvc = null;
        m_oDwsSvc = null;
        ListsSvc = null;
        m_oUserGroupSvc = null;
        m_oVersionsSvc = null;
        m_oPeopleSvc = null;
      }

      // These caches start empty and are filled on demand for the instance's lifetime. Only
      // DataRowFileInfoCache and the list collection cache are cleared by
      // ClearFileInformationCache.
      ContentTypesWithUndefinedRequiredMetadata = new List<string>();
      LibrariesCheckedForContentTypes = new Dictionary<string, string>();

      m_oMetaFieldDataTables = new Dictionary<string, DataTable>();
      MetaFieldChoiceLists = new Dictionary<string, List<string>>();
      MetaFieldLookupLists = new Dictionary<string, SortedDictionary<int, string>>();
      m_oMetaFieldLockObject = new object();

      DataRowFileInfoCache = new Dictionary<string, DataRow>();
      m_oListCollectionInfoCache = null;

      // The message manager is taken from the DMS manager, so dmsManager must not be null.
      _messageManager = _dmsManager.MessageManager;
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Finds the site root for a path and registers a new configuration for it. It returns false on
    /// cancel, when the path is not SharePoint, or on any exception. When the matching
    /// configuration already existed, it returns true without adding anything.
    /// </summary>
    public static bool AddNewDMSSharePoint(string pPath, bool pSkipFileExistsCheck, bool pWebDavCheck,
                                           out ADMSConfig pDMSItem, out bool pUserCancelled, out bool pIsSharePoint, IWinDMSManager dmsManager,
                                           bool pHideConnnectionDialog = false)
    {
      pDMSItem = null;
      pUserCancelled = false;
      pIsSharePoint = true;
      try
      {
        bool bSiteAlreadyExists;
        pDMSItem = IdentifySiteRoot(pPath, pSkipFileExistsCheck, pWebDavCheck, out bSiteAlreadyExists, out pUserCancelled, out pIsSharePoint, dmsManager, pHideConnnectionDialog);
        if (pUserCancelled || !pIsSharePoint)
        {
          return false;
        }
        else if (bSiteAlreadyExists)
        {
          return pDMSItem != null;
        }
        else
        {
          // Only a newly created configuration reaches this call, so an existing configuration is
          // never added a second time.
          return AddNewDMSSharePoint(pDMSItem, dmsManager);
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    /// <summary>
    /// Numbers the new configuration after the current count of non-project configurations, then
    /// adds it. A null configuration returns false.
    /// </summary>
    public static bool AddNewDMSSharePoint(ADMSConfig pNewADMS, IWinDMSManager dmsManager)
    {
      try
      {
        if (pNewADMS != null)
        {
          pNewADMS.Renumber(dmsManager.ADMSConfigsNoProjects.Count);
          dmsManager.Add(pNewADMS);
        }
        else
        {
          return false;
        }
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    /// <summary>
    /// Certificate collection shared by all instances and loaded the first time CertCollection is
    /// read.
    /// </summary>
    private static X509Certificate2Collection s_CertCollection;

    /// <summary>
    /// Opens the local machine's personal certificate store read-only and caches its certificates.
    /// If opening fails, the cache stays null and the next access tries again. The store is closed
    /// in finally in either case, and errors from closing are ignored.
    /// </summary>
    protected static X509Certificate2Collection CertCollection
    {
      get
      {
        if (s_CertCollection == null)
        {
          X509Store store = null;
          try
          {
            store = new X509Store(StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            s_CertCollection = store.Certificates;
          }
          catch (Exception Err)
          {
            PDFUtil.Report.Err(Err);
          }
          finally
          {
            if (store != null)
            {
              try { store.Close(); }
              catch { /* Can't do anything about this anyway */ }
            }
          }
        }
        return s_CertCollection;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pPath">file path</param>
    /// <param name="pSkipFileExistCheck">if true, skip file existance check</param>
    /// <param name="pWebDavCheck"></param>
    /// <param name="pSiteAlreadyExists">on output, indicates if the file exists already</param>
    /// <param name="pUserCancelled">on output, indicates if the user cancelled the operation</param>
    /// <param name="pIsSharePoint">on output, indicates if the resource is in a SharePoint library</param>
    /// <param name="dmsManager"></param>
    /// <param name="pHideConnectionDialog"></param>
    /// <returns>null on failure</returns>
    internal static ADMSConfig IdentifySiteRoot(string pPath, bool pSkipFileExistCheck, bool pWebDavCheck,
                                                out bool pSiteAlreadyExists, out bool pUserCancelled, out bool pIsSharePoint,
                                                IWinDMSManager dmsManager,
                                                bool pHideConnectionDialog = false)
    {
      // Starts optimistic: pIsSharePoint stays true unless the ignore list, a probe or a failed
      // login proves otherwise.
      ADMSConfig dmsItem = null;
      pSiteAlreadyExists = false;
      pUserCancelled = false;
      pIsSharePoint = true;

      DateTime methodStart = DateTime.Now;
      if (APreferences.Keg.DMSSharePointExtraLogging)
      {
        PDFUtil.Report.Err("Beginning SP IdentifySiteRoot() call...");
      }

      try
      {
        // PREFIX_KEY is three characters long, so Substring(3) strips it. The ToUpper test makes
        // the prefix match case-insensitive.
        if (pPath.ToUpper().StartsWith(PREFIX_KEY))
        {
          pPath = pPath.Substring(3);
        }

        // A version-history URL carries its own site: everything before the first VTI_HISTORY
        // segment becomes the site. No login or probe is done on this path.
        if (DMSManager.IsSharePointVersionHistory(pPath))
        {
          dmsItem = dmsManager.CreateNewDMSConfig(REG_SHAREPOINT, -1);
          dmsItem.Site = pPath.Substring(0, pPath.IndexOf(VTI_HISTORY));
          dmsItem.Initialize();
          return dmsItem;
        }

        var fileName = Path.GetFileName(pPath);
        var possibleSiteRoots = new List<string>();
        var exclusionList = new List<ADMSConfig>();
        var notSharePointDestinations = new List<string>();
        for (int i = 0; i < 50; i++)
        {
          string cleanPath = pPath.Replace("://", HTTP_SUFFIX);
          // When no '/' follows the host, IndexOf returns -1, so indexOfFirstSep becomes 0. The
          // first candidate is then empty and skipped below, and the next level reaches the end,
          // which leaves zero candidates and returns null.
          int indexOfFirstSep = cleanPath.IndexOf("/") + 1;
          bool reachedEnd = false;
          for (int j = 0; j < i; j++)
          {
            int indexOfNextSep = cleanPath.Substring(indexOfFirstSep).IndexOf("/");
            if (indexOfNextSep == -1)
            {
              reachedEnd = true;
              break;
            }
            indexOfFirstSep += indexOfNextSep + 1;
          }
          if (reachedEnd)
          {
            break;
          }
          cleanPath = cleanPath.Substring(0, indexOfFirstSep).Replace(HTTP_SUFFIX, "://");

          // A candidate on the ignore list ends the whole search at once and marks the path as not
          // SharePoint.
          foreach (string adm in dmsManager.SharePointIgnoreSites)
          {
            if (string.Compare(adm, cleanPath, true) == 0)
            {
              pIsSharePoint = false;
              return null;
            }
          }

          // An existing configuration for this candidate is remembered, so it is reused later
          // instead of created again. Only the first match per candidate is kept.
          foreach (ADMSConfig adm in dmsManager.ADMSConfigs)
          {
            if (string.Compare(adm.Site, cleanPath, true) == 0)
            {
              exclusionList.Add(adm);
              break;
            }
          }
          
          if (!cleanPath.IsNullOrEmpty())
          {
            possibleSiteRoots.Add(cleanPath);
          }
        }

        if (possibleSiteRoots.Count == 0)
        {
          return null;
        }
        
        // After reversing, the deepest candidate is tried first, so a subsite wins over its parent
        // site when both would answer.
        possibleSiteRoots.Reverse();

        //The order of possibleSiteRoots matches the order of attempt in the loop
        pSiteAlreadyExists = false;
        // These carry results from one candidate to the next: credentials the user typed during a
        // failed login, the detected version, and the forms-skip decision. Later candidates
        // therefore neither ping again nor prompt again.
        string currentUsername = string.Empty;
        SecureString currentPassword = new SecureString();
        string currentDomain = string.Empty;
        string currentExactVersion = string.Empty;
        SharePointVersion SetOnceSharePointVersion = SharePointVersion.Unknown;
        bool skipFormsChecking = false;
        bool loginNeeded = false;
        bool hasNotChanged = false;
        foreach (string siteUrl in possibleSiteRoots)
        {
          if (!notSharePointDestinations.Contains(siteUrl))
          {
            dmsItem = null;
            bool bSiteAlreadyExists = false;
            foreach (ADMSConfig adm in exclusionList)
            {
              if (string.Compare(adm.Site, siteUrl, true) == 0)
              {
                dmsItem = adm;
                bSiteAlreadyExists = true;

                // After an earlier candidate failed its login, an existing configuration left in
                // the error state is set back to ready so it can be tried with the carried
                // credentials.
                if (loginNeeded && dmsItem.DMS.DMSState == DMSState.error)
                {
                  dmsItem.DMS.DMSState = DMSState.ready;
                }

                break;
              }
            }
            if (dmsItem == null)
            {
              // A new configuration takes its authentication mode from the new-connection
              // preference.
              var dmsSharePointConfig = (DMSSharePointConfig)dmsManager.CreateNewDMSConfig(REG_SHAREPOINT, -1);
              dmsSharePointConfig.AuthMode = (DMSSharePointConfig.SharePointAuthMode)(int)APreferences.Keg.DMSSharePointNewConnectionAuthMode;
              dmsItem = dmsSharePointConfig;

              dmsItem.Site = siteUrl;
              dmsItem.Initialize();
            }

            var dms = dmsItem.DMS as DMSSharePoint;
            dms.m_bHideConnectionDialog = pHideConnectionDialog;

            // The version and forms decision found by an earlier candidate are copied in. The site
            // is pinged only when no version is known yet, and a version the ping finds is kept
            // for the following candidates.
            dms.m_sSpExactVersion = currentExactVersion;
            dms.m_eSharePointVersion = SetOnceSharePointVersion;
            dms.m_bSkipFormsChecking = skipFormsChecking;
            
            if (string.IsNullOrEmpty(dms.m_sSpExactVersion))
            {
                dms.PingSharePointSite(null, false);
            }
            if (!string.IsNullOrEmpty(dms.m_sSpExactVersion))
            {
                currentExactVersion = dms.m_sSpExactVersion;
                SetOnceSharePointVersion = dms.m_eSharePointVersion;
            }
            
            bool login = false;
            // Error popups are allowed only on the last, shallowest candidate, and never when the
            // connection dialog is hidden. Earlier candidates fail quietly so the next level can
            // be tried.
            bool lastIteration = possibleSiteRoots.IndexOf(siteUrl) == possibleSiteRoots.Count - 1 && !pHideConnectionDialog;
            // True when no existing configuration matched any candidate and the call came from a
            // WebDAV check. It is passed to Login as the possibly-not-SharePoint hint.
            bool singleSiteNoPossibleCalls = exclusionList.Count == 0 && pWebDavCheck;
            if (!dms.m_bTreatAsNotSharePoint && dms.LoginWithCancelOut(currentUsername, currentDomain, currentPassword, out pUserCancelled, !lastIteration, singleSiteNoPossibleCalls, ref hasNotChanged))
            {
              login = true;
            }
            else if (dms.m_bTreatAsNotSharePoint)
            {
              // A candidate found not to be SharePoint stops the search. The last entry of the
              // reversed list, which is the host root, goes onto the ignore list so later paths on
              // that host return early.
              pIsSharePoint = false;
              dmsManager.UpdateSharePointIgnoreSites(possibleSiteRoots[possibleSiteRoots.Count - 1]);
              return null;
            }
            else if (!dms.m_bIsSharePoint)
            {
              pIsSharePoint = false;
              return null;
            }
            else if (pUserCancelled)
            {
              return null;
            }
            else
            {
              // On a failed login, the name, password and domain the user entered are kept for the
              // next candidate, and loginNeeded lets existing error-state configurations be
              // retried.
              currentUsername = dms.LoginName;
              currentPassword = dms.SecurePassword;
              currentDomain = dms.Domain;
              loginNeeded = true;

              if (!dms.SiteNameValidated)
              {
                // A candidate whose URL was never confirmed as a site is recorded, so it is
                // skipped if it comes up again.
                notSharePointDestinations.Add(dmsItem.Site);
              }
              if (dms.m_bSkipFormsChecking)
              {
                skipFormsChecking = true;
              }
            }

            if (login)
            {
              pSiteAlreadyExists = bSiteAlreadyExists;
              // If this file exists, this site is valid.  This does cache the index, but it shouldn't matter too much.
              bool useless;
              // Path relative to the matched site. The site is stripped case-insensitively when it
              // is a prefix; otherwise a plain replace of the site text is used.
              string relativePath = pPath.StartsWith(dmsItem.Site, StringComparison.OrdinalIgnoreCase) ? pPath.Substring(dmsItem.Site.Length) : pPath.Replace(dmsItem.Site, "");
              // The site counts as found only when the file exists there, unless the caller
              // skipped that check. A failed file check ends the search with null instead of
              // trying parent levels.
              if (pSkipFileExistCheck || ConfirmFileInCurrentSite(dms, fileName, relativePath, out useless))
              {
                // The hidden-dialog setting applies only to this probing pass, so it is cleared
                // before the configuration is returned.
                dms.m_bHideConnectionDialog = false; 
                return dmsItem;
              }
              PDFUtil.Report.Err(@"Identify Site Root", "Site should have been correct, but file match was unsuccessful.");
              return null;
            }
          }
        } //end of for loop

        //if AddNew via clipboard hyperlink operation, stop here to prevent a modal error mid clipboard operationss
        if (!pWebDavCheck && !pHideConnectionDialog)
        {
          // Shown only for interactive, non-WebDAV calls with a visible dialog. Clipboard and
          // background probes therefore fail without a modal message.
          dmsManager.MessageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointCannotLocateFile);
        }
      }

      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }

      finally
      {
        if (APreferences.Keg.DMSSharePointExtraLogging)
        {
          var methodDuration = DateTime.Now.Subtract(methodStart);
          PDFUtil.Report.Err(string.Format("Ending SP IdentifySiteRoot() call... (duration: {0:0.000} sec)", methodDuration.TotalSeconds));
        }
      }

      return null;
    }

    /// <summary>
    /// Logs in again with error popups allowed, then asks the subclass whether the file exists
    /// under the given relative path. Any exception counts as not found.
    /// </summary>
    internal static bool ConfirmFileInCurrentSite(DMSSharePoint pDms, string pFileName, string pPathSuffix, out bool bUserCancelled)
    {
      bUserCancelled = false;
      try
      {
        // Make sure we are still logged in to site                
        if (!pDms.LoginWithCancelOut(out bUserCancelled, false, false))
        {
          return false;
        }
        return pDms.FileExists(pFileName, pPathSuffix);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Strips the configuration's hidden library prefix from a library path only when all of these
    /// hold: the prefix is set, the ignore-hidden-paths preference is off, selective trimming is
    /// on, and the path starts with the prefix. Otherwise the path is returned unchanged.
    /// </summary>
    internal static string AuditAndCleanLibraryStringPrefix(ADMSConfig pConfig, string pLibraryPath)
    {
      if (pConfig != null && !string.IsNullOrEmpty(pConfig.HiddenLibraryStr) && !APreferences.Keg.DMSSharePointIgnoreHiddenPaths
        && SelectivelyTrimHiddenPath && pLibraryPath.StartsWith(pConfig.HiddenLibraryStr))
      {
        return pLibraryPath.Substring(pConfig.HiddenLibraryStr.Length);
      }
      else
      {
        return pLibraryPath;
      }
    }

    #endregion Static Methods

    #region Properties

    internal System.Security.SecureString SecurePassword { get; set; }

    internal bool IsFormsAuthentication
    {
      get
      {
        return FormsAuthentication;
      }
    }

    /// <summary>
    /// Getter / Setter - Browsing file filter mode
    /// </summary>
    internal DMSFileFilterType BrowseFilterType
    {
      get
      {
        return m_eBrowseFilterType;
      }
      set
      {
        m_eBrowseFilterType = value;
      }
    }

    /// <summary>
    /// Getter - Custom extension filter text
    /// </summary>
    internal string CustomFileFilter
    {
      get
      {
        return m_sCustomFileFilter;
      }
    }

    /// <summary>
    /// Write-only switch read by RetrieveFile. When set, out-of-date files are downloaded without a
    /// progress dialog and without the read-only prompts of the dialog path.
    /// </summary>
    public override bool ShouldDownloadFilesSilently
    {
      set
      {
        if (value)
        {
          m_bDownloadFilesSilently = true;
        }
        else
        {
          m_bDownloadFilesSilently = false;
        }
      }
    }

    internal bool UseLegacyAuthentication { get; set; }

    public string MyRealName
    {
      get
      {
        return RealName;
      }
      set
      {
        RealName = value;
      }
    }

    /// <summary>
    /// Cookies from a claims or forms login. SetupServiceCredentials hands the same container to
    /// every service proxy, and UnbindServices clears it.
    /// </summary>
    protected System.Net.CookieContainer CookieContainer { get; set; }

    /// <summary>
    /// Passed to WebUtil.TryReadURL. It is set when default credentials are used instead of forms
    /// login, or when the forms login reported a wrong password.
    /// </summary>
    protected bool BypassingForms { get; set; }

    protected bool CertificateAuthentication { get; set; }

    protected bool UseDefaultCredentials { get; set; }
    
    /// <summary>
    /// Fetched from the utilities factory on every access rather than stored.
    /// </summary>
    protected IAnalytics Analytics
    {
      get
      {
        return UtilitiesFactory.Worker.GetAnalytics();
      }
    }

    /// <summary>
    /// List of libraries checked for content type data
    /// </summary>
    protected Dictionary<string, string> LibrariesCheckedForContentTypes { get; set; }

    /// <summary>
    /// List of content types with required metadata that doesn't define the default value or allow for an empty value
    /// </summary>
    protected List<string> ContentTypesWithUndefinedRequiredMetadata { get; set; }

    /// <summary>
    /// Exposes the same dictionary instance, so callers also see tables added after they took the
    /// reference.
    /// </summary>
    internal Dictionary<string, DataTable> MetaFieldDictionaries
    {
      get
      {
        return m_oMetaFieldDataTables;
      }
    }

    /// <summary>
    /// Local folder where SharePoint drafts are stored
    /// </summary>
    public string LocalDraftsFolder
    {
      // Resolves once. It uses the registry offline-options Location value under the current user
      // if present, otherwise a "SharePoint Drafts" folder in the user's documents, and creates
      // the directory if needed. On any failure it logs, stays null and is retried on the next
      // access, so callers can receive null.
      get
      {
        if (m_sLocalDraftsFolder == null)
        {
          try
          {
            RegistryKey offlineOptionsKey = null;
            try
            {
              string offlineOptionsKeyPath = @"Software\Microsoft\Office\Common\Offline\Options";
              string locationValueName = "Location";
              offlineOptionsKey = Registry.CurrentUser.OpenSubKey(offlineOptionsKeyPath);
              if (offlineOptionsKey != null)
              {
                m_sLocalDraftsFolder = (string)offlineOptionsKey.GetValue(locationValueName);
              }
            }
            catch (Exception)
            {
            }
            finally
            {
              if (offlineOptionsKey != null)
              {
                offlineOptionsKey.Close();
              }
            }

            // A missing or unreadable registry value falls back to the default location here.
            if (m_sLocalDraftsFolder == null)
            {
              m_sLocalDraftsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SharePoint Drafts");
            }
            if (!Directory.Exists(m_sLocalDraftsFolder))
            {
              Directory.CreateDirectory(m_sLocalDraftsFolder);
            }
          }
          catch (Exception Err)
          {
            PDFUtil.Report.Err(Err);
            m_sLocalDraftsFolder = null;
          }
        }
        return m_sLocalDraftsFolder;
      }
    }

    /// <summary>
    /// Replaces the folder without creating it on disk; LocalDraftsFolder then returns it as is,
    /// because it is no longer null.
    /// </summary>
    public void SetLocalDraftsFolder(string pNewDraftsFolder)
    {
      m_sLocalDraftsFolder = pNewDraftsFolder;
    }

    public override string SourcePath
    {
      get
      {
        return DataSource;
      }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Copies the site, login and password from the configuration. The login is replaced only when
    /// the configuration has one. An empty site leaves the instance in the error state, otherwise
    /// it becomes ready. The cast assumes a DMSSharePointConfig.
    /// </summary>
    public override void Initialize(ADMSConfig pDMSItem)
    {
      try
      {
        base.Initialize(pDMSItem);
        DataSource = pDMSItem.Site;
        if (!string.IsNullOrEmpty(pDMSItem.LoginNameNoDomain))
        {
          LoginName = pDMSItem.LoginNameNoDomain;
        }

        DMSSharePointConfig spConfig = pDMSItem as DMSSharePointConfig;
        // When only the plain Password is stored, it is copied once into a SecureString on the
        // configuration, and later calls reuse that copy.
        if (spConfig.SecurePassword == null && spConfig.Password != null)
        {
          spConfig.SecurePassword = new SecureString();
          foreach (char ch in spConfig.Password)
          {
            spConfig.SecurePassword.AppendChar(ch);
          }
        }
        SecurePassword = spConfig.SecurePassword;
        UseLegacyAuthentication = spConfig.UseLegacyAuthentication;

        if (string.IsNullOrEmpty(DataSource))
        {
          this.DMSState = DMSState.error;
          return;
        }
        CertificateAuthentication = pDMSItem.CertificateAuthentication;
        this.DMSState = DMSState.ready;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
    }

    /// <summary>
    /// Binds the services on a background STA thread so a stalled web call does not freeze the UI.
    /// DMSState becomes initializing here and then loggedIn or error when Initialize_Thread
    /// finishes.
    /// </summary>
    protected void CallInitializationThread()
    {
      this.DMSState = DMSState.initializing;
      m_oInitializeThread = new Thread(new ThreadStart(Initialize_Thread));
      m_oInitializeThread.Name = string.Format("DMSSharePoint Initialization Thread ({0})", DataSource);
      m_oInitializeThread.SetApartmentState(ApartmentState.STA);
      m_oInitializeThread.IsBackground = true;
      m_oInitializeThread.Start();
    }

    /// <summary>
    /// m_bInitialized is false while binding runs and becomes true only if every service bound. Any
    /// exception ends in the error state.
    /// </summary>
    private void Initialize_Thread()
    {
      try
      {
        m_bInitialized = false;
        try
        {
          m_bInitialized = BindServices();
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
        }

        if (m_bInitialized)
        {
          this.DMSState = DMSState.loggedIn;
        }
        else
        {
          this.DMSState = DMSState.error;
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        this.DMSState = DMSState.error;
      }
    }

    /// <summary>
    /// Authentication runs first because it sets FormsAuthentication, CookieContainer and
    /// BypassingForms, which SetupServiceCredentials reads for every later proxy. Its result is
    /// ignored, so a failed forms login still lets the Lists probe run. The Lists step also
    /// validates the site, and the first failing step stops the chain.
    /// </summary>
    private bool BindServices()
    {
      InitializeAuthenticationService();
      if (!InitializeListServiceClient())
      {
        return false;
      }
      if (!InitializeUserGroupService())
      {
        return false;
      }
      if (!InitializeVersionsService())
      {
        return false;
      }
      if (!InitializeDwsService())
      {
        return false;
      }
      if (!InitializePeopleService())
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Drops every proxy and the cookies, so the next bind starts without old authentication state.
    /// </summary>
    protected void UnbindServices()
    {
      m_oAuthenticationSvc = null;
      m_oDwsSvc = null;
      ListsSvc = null;
      m_oUserGroupSvc = null;
      m_oVersionsSvc = null;
      m_oPeopleSvc = null;
      CookieContainer = null;
      BypassingForms = false;
    }

    /// <summary>
    /// Chooses how later proxies authenticate. Certificate mode, or an earlier forms-off decision,
    /// returns true at once. With claims supported it fetches claims cookies and treats them as
    /// forms authentication. Otherwise default credentials bypass forms, and only with explicit
    /// credentials is a forms login made through the Authentication service.
    /// </summary>
    private bool InitializeAuthenticationService()
    {
      try
      {
        if (CertificateAuthentication || m_bSkipFormsChecking)
        {
          return true;
        }

        bool claimsNotEnabled = false;
        if (m_oDMSConfig.ClaimsSupported)
        {
          try
          {
            CookieCollection claimsCookies = ClaimClientContext.GetAuthenticatedCookies(DataSource, 925, 525);
            CookieContainer = new CookieContainer();
            CookieContainer.Add(claimsCookies);
            FormsAuthentication = true;
            return true;
          }
          catch (Exception Err)
          {
            // The claims helper reports a site without claims through this exact message text. The
            // configuration then stops trying claims for this site.
            if (Err.Message == "The requested site does not appear to have claims enabled or the Login Url has not been set.")
            {
              m_oDMSConfig.ClaimsSupported = false;
              claimsNotEnabled = true;
            }
          }
          finally
          {
            // The claims helper passes back the site version and the forms-off decision through
            // static fields shared by every instance. They are read and reset here so another site
            // does not inherit them.
            if (ClaimsWebAuth.SharePointVersion != null)
            {
              m_sSpExactVersion = ClaimsWebAuth.SharePointVersion;
              SetSharePointMajorVersion(false, false);
              ClaimsWebAuth.SharePointVersion = null;
            }
            if (ClaimsWebAuth.FormsConfirmedOff)
            {
              ClaimsWebAuth.FormsConfirmedOff = false;
              m_oDMSConfig.ClaimsSupported = false;
              FormsAuthentication = false;
              m_bSkipFormsChecking = true;
            }
          }
        }

        // On 2010 or later, a site without claims returns false here, before any forms login is
        // attempted.
        if (claimsNotEnabled && m_eSharePointVersion >= SharePointVersion.SP_2010)
        {
          return false;
        }

        // With default credentials no forms login is attempted, and BypassingForms tells
        // TryReadURL to skip forms handling.
        if (UseDefaultCredentials)
        {
          BypassingForms = true;
          return true;
        }

        m_oAuthenticationSvc = new SharePointAuthenticationSvc(DataSource + SP_AUTHENTICATION_SERVICE_SUFFIX);
        m_oAuthenticationSvc.CookieContainer = new CookieContainer();
        m_oAuthenticationSvc.AllowAutoRedirect = true;
        if (WebUtil.ProxyRequired)
        {
          m_oAuthenticationSvc.Proxy = WebRequest.GetSystemWebProxy();
        }

        // The password is unwrapped into a plain string only for this call.
        LoginResult loginResult = m_oAuthenticationSvc.Login(LoginName, new NetworkCredential(string.Empty, SecurePassword).Password);
        if (loginResult.ErrorCode == LoginErrorCode.NoError)
        {
          FormsAuthentication = true;
          BypassingForms = false;
          CookieContainer = m_oAuthenticationSvc.CookieContainer;
        }
        else if (loginResult.ErrorCode == LoginErrorCode.PasswordNotMatch)
        {
          // A wrong password still proves the site exists, so the site is marked validated and
          // forms are bypassed, but the method reports failure. Error codes other than NoError and
          // PasswordNotMatch fall through and count as success without forms cookies.
          SiteNameValidated = true;
          BypassingForms = true;
          return false;
        }
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    /// <summary>
    /// Creates the Lists proxy and calls GetListCollection as a connectivity probe. Success marks
    /// the site name as validated.
    /// </summary>
    private bool InitializeListServiceClient()
    {
      DateTime methodStart = DateTime.Now;
      if (APreferences.Keg.DMSSharePointExtraLogging)
      {
        PDFUtil.Report.Err("Beginning SP Lists service initialization...");
      }
      try
      {
        ListsSvc = new SharePointListsSvc(DataSource + SP_LISTS_SERVICE_SUFFIX);
        SetupServiceCredentials(ListsSvc);
        GetListCollection(false);
        SiteNameValidated = true;
        return true;
      }
      catch (Exception Err)
      {
        // A reply that is not XML means the URL is not a SharePoint site at all, so
        // SharePoint-specific code is locked out for it.
        if (Err is InvalidOperationException && Err.Message.Contains("but expected 'text/xml'"))
        {
          m_bTreatAsNotSharePoint = true;
          m_bIsSharePoint = false;
          return false;
        }

        // Classifies the failure for IdentifySiteRoot. No connection means not SharePoint. A 404
        // means this URL is not the site root, so a parent level should be tried. Any other
        // failure, such as a rejected login, means the site exists.
        string unableToConnectMessage = "Unable to connect to the remote server";
        if (Err.Message.Contains(unableToConnectMessage) || (Err.InnerException != null && Err.InnerException.Message.Contains(unableToConnectMessage)))
        {
          m_bIsSharePoint = false;
        }
        else if (Contains404NotFound(Err) || (Err.InnerException != null && Contains404NotFound(Err.InnerException)))
        {
          SiteNameValidated = false;
        }
        else
        {
          SiteNameValidated = true;
        }

        PDFUtil.Report.Debug(Err.Message);
        if (Err.InnerException != null)
        {
          PDFUtil.Report.Err(Err.InnerException.Message);
        }
        return false;
      }
      finally
      {
        if (APreferences.Keg.DMSSharePointExtraLogging)
        {
          var methodDuration = DateTime.Now.Subtract(methodStart);
          PDFUtil.Report.Err(string.Format("Ending SP Lists service initialization... (duration: {0:0.000} sec)", methodDuration.TotalSeconds));
        }
      }
    }

    /// <summary>
    /// True only when the message contains both "404" and "Not Found". A null exception or an empty
    /// message never matches.
    /// </summary>
    private bool Contains404NotFound(Exception e)
    {
      if (e == null)
      {
        return false;
      }
      string message = e.Message;
      if (string.IsNullOrEmpty(message))
      {
        return false;
      }
      string statusCode = "404";
      string statusDescription = "Not Found";
      return message.Contains(statusCode) && message.Contains(statusDescription);
    }

    private bool InitializeUserGroupService()
    {
      try
      {
        m_oUserGroupSvc = new SharePointUserGroupSvc(DataSource + SP_USERGROUP_SERVICE_SUFFIX);
        SetupServiceCredentials(m_oUserGroupSvc);
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    private bool InitializeVersionsService()
    {
      try
      {
        m_oVersionsSvc = new SharePointVersionsSvc(DataSource + SP_VERSIONS_SERVICE_SUFFIX);
        SetupServiceCredentials(m_oVersionsSvc);
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    private bool InitializeDwsService()
    {
      try
      {
        m_oDwsSvc = new SharePointDwsSvc(DataSource + SP_DWS_SERVICE_SUFFIX);
        SetupServiceCredentials(m_oDwsSvc);
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    private bool InitializePeopleService()
    {
      try
      {
        m_oPeopleSvc = new SharePointPeopleSvc(DataSource + SP_PEOPLE_SERVICE_SUFFIX);
        SetupServiceCredentials(m_oPeopleSvc);
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    /// <summary>
    /// Applies one credential scheme, and the first match wins: forms (cookies plus login and
    /// password), every certificate in the machine store, default Windows credentials, then
    /// explicit credentials without or with a domain. Auto-redirect is always enabled.
    /// </summary>
    private void SetupServiceCredentials(SoapHttpClientProtocol pSoapService)
    {
      if (FormsAuthentication)
      {
        pSoapService.CookieContainer = CookieContainer;
        pSoapService.Credentials = new NetworkCredential(LoginName, SecurePassword);
      }
      else if (CertificateAuthentication)
      {
        foreach (X509Certificate2 certificate in CertCollection)
        {
          pSoapService.ClientCertificates.Add(certificate);
        }
      }
      else if (UseDefaultCredentials)
      {
        pSoapService.Credentials = CredentialCache.DefaultCredentials;
      }
      else if (string.IsNullOrEmpty(Domain))
      {
        pSoapService.Credentials = new NetworkCredential(LoginName, SecurePassword);
      }
      else
      {
        pSoapService.Credentials = new NetworkCredential(LoginName, SecurePassword, Domain);
      }

      pSoapService.AllowAutoRedirect = true;
      // When a proxy is required, the system proxy is used with the same credentials as the
      // service. Otherwise the proxy is cleared, so no default proxy is used.
      if (WebUtil.ProxyRequired)
      {
        IWebProxy proxy = WebRequest.GetSystemWebProxy();
        proxy.Credentials = pSoapService.Credentials;
        pSoapService.Proxy = proxy;
        return;
      }
      pSoapService.Proxy = null;
    }

    public override void Uninitialize()
    {
      UnbindServices();
      m_bInitialized = false;
    }

    /// <summary>
    /// Passes empty credentials and a save-credentials flag whose result is thrown away; what Login
    /// does with empty values is up to the subclass.
    /// </summary>
    private bool LoginWithCancelOut(out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint)
    {
      bool saveCreds = false;
      return Login(DataSource, string.Empty, string.Empty, new SecureString(), out pUserCancelled, pSkipErrorPopup, pPossiblyNotSharePoint, ref saveCreds);
    }

    /// <summary>
    /// Passes caller-supplied credentials, as IdentifySiteRoot does to reuse what the user typed
    /// for an earlier candidate.
    /// </summary>
    private bool LoginWithCancelOut(string pLoginName, string pDomain, SecureString pPassword, out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds)
    {
      return Login(DataSource, pLoginName, pDomain, pPassword, out pUserCancelled, pSkipErrorPopup, pPossiblyNotSharePoint, ref pSaveCreds);
    }

    #endregion

    /// <summary>
    /// Reads a URL and inspects the version response header. With pFile it checks that file and
    /// returns whether it exists. Without it, it reads DataSource to detect the version and may
    /// then try the host root. A readable reply without the header marks the server as not
    /// SharePoint. The return value is meaningful only in file mode; version mode reports through
    /// fields.
    /// </summary>
    protected bool PingSharePointSite(string pFile, bool pLogVersion)
    {
      bool bFileExists = false;
      DialogSharePointProgress.RunProgress(delegate
      {
        bool bLoginResult = false;
        WebUtil.Response webResp = null;
        // The preference is in seconds; TryReadURL takes milliseconds, for example 30 becomes
        // 30000.
        int iTimeoutMillis = APreferences.Keg.DMSWebTimeout * 1000;
        // When the preference asks for the default user agent, null is passed; otherwise the
        // product's own agent string is sent.
        var productUserAgent = APreferences.Keg.DMSSharePointUseDefaultUserAgent
          ? null
          : WebUtilInfo.GetUserAgentString(false, UtilitiesFactory.Worker.GetBrand().ProductName, UtilitiesFactory.Worker.GetBrand().MajorVersion, UtilitiesFactory.Worker.GetBrand().MinorVersion);

        var siteOrFileUrl = this.DataSource;

        var rootLibraryUrl = string.Empty;

        var providedPathToCheck = !string.IsNullOrEmpty(pFile);
        var checkFile = providedPathToCheck;
        var loopMax = 1;

        if (providedPathToCheck)
        {
          siteOrFileUrl = pFile;
        }
        else
        {
          rootLibraryUrl = GetRootLibraryNameFromPathWithProtocol(siteOrFileUrl);
          loopMax = 2;
        }

        // The second attempt runs only when the first one threw: every success and every failure
        // without an exception breaks out of the loop.
        for (int checkAttemptNum = 0; checkAttemptNum < loopMax; checkAttemptNum++)
        {
          if (checkAttemptNum == 1)
          {
            siteOrFileUrl = rootLibraryUrl;
          }
          DateTime methodStart = DateTime.Now;
          if (APreferences.Keg.DMSSharePointExtraLogging)
          {
            PDFUtil.Report.Err("Beginning SP PingSharePointSite() call...");
          }
          try
          {
            // The credential choice mirrors SetupServiceCredentials, except that forms mode also
            // needs cookies to be present and an empty login name is treated like default
            // credentials.
            if (FormsAuthentication && CookieContainer != null)
            {
              bLoginResult = WebUtil.TryReadURL(siteOrFileUrl, iTimeoutMillis, DEFAULT_WEB_RETRY, checkFile, null,
                                                new List<string>() { RESPONSE_HEADER_VERSION }, out webResp,
                                                new NetworkCredential(LoginName, SecurePassword),
                                                CookieContainer, BypassingForms, false, productUserAgent);
            }
            else if (CertificateAuthentication)
            {
              bLoginResult = WebUtil.TryReadURL(siteOrFileUrl, iTimeoutMillis, DEFAULT_WEB_RETRY, checkFile, null,
                                                new List<string>() { RESPONSE_HEADER_VERSION }, out webResp, null,
                                                null, true, BypassingForms, productUserAgent);
            }
            else if (UseDefaultCredentials || string.IsNullOrEmpty(LoginName))
            {
              bLoginResult = WebUtil.TryReadURL(siteOrFileUrl, iTimeoutMillis, DEFAULT_WEB_RETRY, checkFile, null,
                                                new List<string>() { RESPONSE_HEADER_VERSION }, out webResp, null,
                                                null, false, false, productUserAgent);
            }
            else if (!string.IsNullOrEmpty(Domain))
            {
              bLoginResult = WebUtil.TryReadURL(siteOrFileUrl, iTimeoutMillis, DEFAULT_WEB_RETRY, checkFile, null,
                                                new List<string>() { RESPONSE_HEADER_VERSION }, out webResp, new NetworkCredential(LoginName, SecurePassword, Domain),
                                                null, BypassingForms, false, productUserAgent);
            }
            else
            {
              bLoginResult = WebUtil.TryReadURL(siteOrFileUrl, iTimeoutMillis, DEFAULT_WEB_RETRY, checkFile, null,
                                                new List<string>() { RESPONSE_HEADER_VERSION }, out webResp, new NetworkCredential(LoginName, SecurePassword),
                                                null, BypassingForms, false, productUserAgent);
            }
            if (bLoginResult)
            {
              // A readable reply without the version header comes from a server that is not
              // SharePoint.
              if (!webResp.RequestedHeaders.ContainsKey(RESPONSE_HEADER_VERSION))
              {
                m_bIsSharePoint = false;
                m_bTreatAsNotSharePoint = true;
                break;
              }
              else
              {
                if (checkFile)
                {
                  bFileExists = true;
                }
                else
                {
                  m_sSpExactVersion = webResp.RequestedHeaders[RESPONSE_HEADER_VERSION].First();
                  if (!string.IsNullOrEmpty(m_sSpExactVersion))
                  {
                    SetSharePointMajorVersion(pLogVersion, pLogVersion);
                  }
                  else
                  {
                    m_bIsSharePoint = false;
                    m_bTreatAsNotSharePoint = true;
                  }
                }
                break;
              }
            }
            else
            {
              PDFUtil.Report.Err(webResp.ErrorMessage);
              // Even a failed read may carry the version header, so version mode keeps it when
              // present and stops. In file mode a failed read simply means the file was not found.
              if (!checkFile)
              {
                if (webResp.RequestedHeaders.ContainsKey(RESPONSE_HEADER_VERSION))
                {
                  m_sSpExactVersion = webResp.RequestedHeaders[RESPONSE_HEADER_VERSION].First();
                }

                // When the failed reply had no header, this tests whatever version string was
                // already held before the call.
                if (!string.IsNullOrEmpty(m_sSpExactVersion))
                {
                  SetSharePointMajorVersion(pLogVersion, pLogVersion);
                }
                break;
              }
            }
          }
          catch (Exception ex)
          {
            PDFUtil.Report.Err(ex);
          }
          finally
          {
            // The reply stream is closed in finally, so every attempt releases its connection.
            if(webResp != null && webResp.Content != null){
              webResp.Content.Close();
            }
            if (APreferences.Keg.DMSSharePointExtraLogging)
            {
              var methodDuration = DateTime.Now.Subtract(methodStart);
              PDFUtil.Report.Err(string.Format("Ending SP PingSharePointSite() call... (duration: {0:0.000} sec)", methodDuration.TotalSeconds));
            }
          }
        }
      }, m_bHideConnectionDialog);

      return bFileExists;
    }

    /// <summary>
    /// Optionally logs the version, then sets the major version only while it is still Unknown, so
    /// detection and its analytics events happen once per instance. For example, "15.0.0.4420"
    /// gives major 15 and build 4420, which maps to SP_2013.
    /// </summary>
    protected void SetSharePointMajorVersion(bool pLogVersion, bool pSuccessfulMsg)
    {
      if (pLogVersion)
      {
        string leadText = "";
        if (pSuccessfulMsg)
        {
          leadText = "Successful login... ";
        }
        PDFUtil.Report.Msg(string.Format("{0}SharePoint URL: {1} ; SharePoint Version: {2}", leadText, DataSource, m_sSpExactVersion));
        m_bLoggedVersion = true;
      }

      if (m_eSharePointVersion != SharePointVersion.Unknown)
      {
        return;
      }

      // Parts 0 and 3 of the dotted string are the major and build numbers, so the string needs at
      // least four parts.
      string[] verInfo = m_sSpExactVersion.Split('.');
      m_eSharePointVersion = GetSharePointVersion(verInfo[0], verInfo[3]);
      AnalyticsLogSharePointVersion(m_eSharePointVersion);
      Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "AuthenticationType", "Legacy");
    }

    /// <summary>
    /// Shows the open dialog, then in one progress pass turns each selected remote file into a DMS
    /// document backed by a local draft, downloading when needed and optionally checking PDFs out.
    /// It returns Retry when login fails or the dialog asks for it, Cancel on cancel or error, and
    /// OK with the document list otherwise. Files that are already open and active add nothing to
    /// the list.
    /// </summary>
    internal static DialogResult OpenFilesDlgStatic(DMSSharePoint pDMS, string pInitialDirectory,
      bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSItem, string pCustomExtension, InputManager inputManager, IWinDMSManager dmsManager, bool pIsBatchOpen = false)
    {
      pDMSItem = null;
      pDMSDocumentList = null;
      try
      {
        if (pDMS != null && !string.IsNullOrEmpty(pDMS.DMSConfig.Site) && !pDMS.Login())
        {
          // Show no dialog since the login failed in a previous dialog of something else.
          return DialogResult.Retry;
        }
        DialogSharePointOpen dspo = new DialogSharePointOpen(pDMSFileFilter, pReadOnly);
        // A DMS whose filter is already All widens any request other than Custom to All.
        if(pDMS.BrowseFilterType == DMSFileFilterType.All && pDMSFileFilter != DMSFileFilterType.Custom)
        {
            pDMSFileFilter = DMSFileFilterType.All;
        }
        dspo.ActiveDMS = pDMS;

        //It's necessary to override 'BrowseFilterType' on the class, otherwise our 'Custom' functions will not work.
        DMSFileFilterType oldFilter = pDMS.BrowseFilterType;
        // The requested filter is written to the DMS because GetItems reads m_eBrowseFilterType
        // when it builds the list query. It is restored after the dialog only when it was Custom.
        pDMS.BrowseFilterType = pDMSFileFilter;

        if (pDMSFileFilter == DMSFileFilterType.Custom && !string.IsNullOrEmpty(pCustomExtension))
        {
          // The custom filter is stored lower-case without dots, so ".TXT" becomes "txt", matching
          // the File_x0020_Type value used in the query.
          pDMS.m_sCustomFileFilter = pCustomExtension.ToLower().Trim('.');
          dspo.SetCustomFilesFilter(pCustomExtension);
        }
        else
        {
          dspo.SelectFilesFilter(pDMSFileFilter);
        }
        
        //The initial folder path passed in can either be "File.Initial Open Directory" or an actual path. The first is always passed if the preference isn't set. Always erase if it's "File.Initial Open Directory" the user never specified a folder path
        if (pInitialDirectory == APreferences.Keg.InitialOpenDirectory)
        {
          pInitialDirectory = string.Empty;
        }
        //If an explicit path was passed, assign that to the dialog
        if (pDMS != null && !string.IsNullOrEmpty(pInitialDirectory))
        {
          if (pInitialDirectory.ToUpper().StartsWith(PREFIX_KEY))
          {
            pInitialDirectory = pInitialDirectory.Substring(3);
          }
          if (pInitialDirectory.StartsWith(pDMS.DataSource, StringComparison.OrdinalIgnoreCase))
          {
            pInitialDirectory = pInitialDirectory.Substring(pDMS.DataSource.Length)
              .Trim('/');
          }
          // Under the hidden library prefix, every occurrence of the prefix is removed. Otherwise
          // the path is used only when it is not an existing local directory, so a local folder
          // path is never sent to the site.
          if (!string.IsNullOrEmpty(pDMS.DMSConfig.HiddenLibraryStr) && pInitialDirectory.StartsWith(pDMS.DMSConfig.HiddenLibraryStr))
          {
            dspo.LibraryFolder = pInitialDirectory.Replace(pDMS.DMSConfig.HiddenLibraryStr, string.Empty);
          }
          else if (!Directory.Exists(pInitialDirectory))
          {
            dspo.LibraryFolder = pInitialDirectory;
          }
        }
        //If the bool is set, and "pInitialDirectory" wasn't "Initial Open Directory"
        if (APreferences.Keg.DMSStoreLastAccessedFolder && string.IsNullOrEmpty(pInitialDirectory))
        {
          //If this isn't the first time we have opened a SP folder, this will be set
          dspo.LibraryFolder = pDMS.DMSConfig.LastAccessedFolder;
        }

        DialogResult result = dspo.ShowDialog(pDMS.ParentForm);
        if (pDMS.BrowseFilterType == DMSFileFilterType.Custom)
        {
          pDMS.BrowseFilterType = oldFilter;
        }

        if (result == DialogResult.OK)
        {
          // The dialog may switch to another site's DMS, and everything below uses the DMS the
          // dialog returns.
          pDMS = dspo.ActiveDMS;
          if (pDMS == null)
          {
            return DialogResult.Cancel;
          }
          pDMSItem = pDMS.DMSConfig;

          // A configuration that is already stored writes the folder to preferences at once. A new
          // one keeps it in memory until it is added to the collection.
          if (APreferences.Keg.DMSStoreLastAccessedFolder)
          {
            pDMSItem.LastAccessedFolder = dspo.LibraryFolder;
            // If it's a stored ADMS config (vs. a new one), write preference, otherwise, hold into memory until we add it to the ADMS collection later
            if (pDMSItem.ID != -1)
            {
              APreferences.Keg.DMSItemLastAccessedFolderSet(pDMSItem.ID, pDMSItem.LastAccessedFolder);
            }
          }

          List<string> localFileNames = new List<string>();
          // Each selected file's draft path is built from the library folder, including its hidden
          // segment, and the file name.
          if (dspo.AreMultipleFilesSelected)
          {
            foreach (string remotefile in dspo.FileNames)
            {
              localFileNames.Add(pDMS.BuildLocalPath(dspo.LibraryFolderPlusHiddenSegment, remotefile));
            }
          }
          else
          {
            localFileNames.Add(pDMS.BuildLocalPath(dspo.LibraryFolderPlusHiddenSegment, dspo.FileName));
          }

          List<ADMSDocument> tempDMSlist = new List<ADMSDocument>();

          string sErrorMessage = string.Empty;
          // All downloads run under one progress dialog. Only the last error message survives the
          // loop and is shown afterwards.
          DialogSharePointProgress.RunProgress(delegate
          {
            foreach (string localFileName in localFileNames)
            {
              try
              {
                string localFileNameLongPath = localFileName;
                if (localFileName.IsLongPath())
                {
                  localFileNameLongPath = localFileName.ToLongPath();
                }
                string remotePath = SpPathCombine(dspo.FullFilePathFolderOnly, Path.GetFileName(localFileNameLongPath));
                bool bIsPdf = Path.GetExtension(localFileNameLongPath).ToLower() == ".pdf";
                bool bIsBex = Path.GetExtension(localFileNameLongPath).ToLower() == ".bex";
                DateTime remoteDateModified;
                bool bFileFound;
                // Checkout state matters only for .pdf and .bex files. Other types are treated as
                // not checked out, so they are never checked out on open and never reused from a
                // checked-out draft.
                ADMSCheckoutState fileCheckoutState = pDMS.GetCheckedOutState(remotePath, dspo.LibraryFolderPlusHiddenSegment, out remoteDateModified, out bFileFound);
                if (!bIsPdf && !bIsBex)
                {
                  fileCheckoutState = ADMSCheckoutState.None;
                }
                string tempFile = AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
                
                Document doc;
                bool bFileOpenedInRevu = IsFileAlreadyOpenInViewer(remotePath, localFileNameLongPath, out doc);
                // The local draft is reused without downloading when the file is checked out to
                // this user, because it may hold unsaved work, or when the file is already open.
                if (File.Exists(localFileNameLongPath) && ((fileCheckoutState == ADMSCheckoutState.ToMe) || bFileOpenedInRevu))
                {
                  // file is checked out by me, use local cache.  The file is already open and we aren't supposed to refresh the dialog.

                  DMSSharePointDocument newDoc = new DMSSharePointDocument(pDMS, fileCheckoutState, localFileNameLongPath, dspo.LibraryFolderPlusHiddenSegment, false, inputManager);
                  tempDMSlist.Add(newDoc);
                }
                else if (!bFileOpenedInRevu && pDMS.DownloadFile(localFileNameLongPath, remotePath, remoteDateModified, tempFile, out sErrorMessage))
                {
                  // The download went to a temp file, so a failed transfer never damages an
                  // existing draft. Only a successful download is copied over the draft.
                  try
                  {
                    // Overwrite the localFile with the temp file
                    File.Copy(tempFile, localFileNameLongPath, true);
                    File.Delete(tempFile);
                  }
                  catch
                  {
                    // If the copy fails but an older draft exists, that draft is still used. With
                    // no draft at all, the file is skipped.
                    try
                    {
                      // If no local copy is available after a failed overwrite, skip this document.
                      if (!File.Exists(localFileNameLongPath))
                      {
                        PDFUtil.Report.Err("Revu could not overwrite local draft of SharePoint document: " + remotePath);
                        continue;
                      }
                    }
                    catch (Exception ex)
                    {
                      PDFUtil.Report.Err(ex);
                      continue;
                    }

                  }

                  DMSSharePointDocument newDoc = new DMSSharePointDocument(pDMS, fileCheckoutState, localFileNameLongPath, dspo.LibraryFolderPlusHiddenSegment, false, inputManager);
                  // Checkout on open applies only to PDFs that no one has checked out. A failed
                  // checkout is logged, and the document is still added to the list.
                  if (dspo.CheckoutOnOpen & bIsPdf && fileCheckoutState == ADMSCheckoutState.None && !pDMS.CheckOut(newDoc, false, false, false, false, pIsBatchOpen))
                  {
                    PDFUtil.Report.Err("Unsuccessful attempt to checkout file: " + remotePath);
                  }
                  tempDMSlist.Add(newDoc);
                }
                else if (bFileOpenedInRevu && Redline.Core.Documents.IsInactive(doc))
                {
                  //Document should not be duplicated if the document is inactive
                  DMSSharePointDocument newDoc = new DMSSharePointDocument(pDMS, fileCheckoutState, localFileNameLongPath, dspo.LibraryFolderPlusHiddenSegment, false, inputManager);
                  tempDMSlist.Add(newDoc);
                }
              }
              catch (Exception ex)
              {
                PDFUtil.Report.Err(ex);
                sErrorMessage = ex.Message;
              }
            }
          }, false);
          if (!string.IsNullOrEmpty(sErrorMessage))
          {
            dmsManager.MessageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
          }
          pDMSDocumentList = tempDMSlist;
          return DialogResult.OK;
        }
        else
        {
          if (result == DialogResult.Retry)
          {
            return DialogResult.Retry;
          }
          else
          {
            return DialogResult.Cancel;
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return DialogResult.Cancel;
    }

    /// <summary>
    /// Looks up an open document, active or inactive, by its remote path, but only when the local
    /// draft exists. Without a draft it reports the file as not open.
    /// </summary>
    private static bool IsFileAlreadyOpenInViewer(string pRemoteFileName, string pLocalFileName, out Document pDoc)
    {
      pDoc = null;
      if (File.Exists(pLocalFileName))
      {
        pDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pRemoteFileName);
        return pDoc != null;
      }
      return false;
    }

    public override DialogResult OpenFilesDlg(string pInitialDirectory,
      bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension = "", bool pIsBatchOpen = false)
    {
      return OpenFilesDlgStatic(this, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out pDMSConfig, pCustomExtension, _inputManager, _dmsManager, pIsBatchOpen);
    }

    /// <summary>
    /// For use in Single and Multi Select
    /// </summary>
    /// <param name="pDMS"></param>
    /// <param name="pInitialDMSFolder"></param>
    /// <param name="pTitle"></param>
    /// <param name="pDMSFolderList"></param>
    /// <param name="pDMSConfig"></param>
    /// <param name="pAllowMultiSelect"></param>
    /// <returns></returns>
    private static DialogResult SelectFolderDlgStatic(DMSSharePoint pDMS, ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig, bool pAllowMultiSelect)
    {
      // Uses the same login and initial-folder handling as the open dialog, based on the initial
      // folder's site-relative path. It returns one DMSSharePointFolder per selected library
      // folder, each built from DataSource plus the folder name.
      pDMSFolderList = new List<ADMSFolder>();
      pDMSConfig = null;
      try
      {
        if (pDMS != null && !string.IsNullOrEmpty(pDMS.DMSConfig.Site) && !pDMS.Login())
        {
          // Show no dialog since the login failed in a previous dialog of something else.
          return DialogResult.Retry;
        }
        DialogSharePointSelectFolder dssf = new DialogSharePointSelectFolder(pAllowMultiSelect);
        dssf.ActiveDMS = pDMS;

        var initialDMSFolder = pInitialDMSFolder as DMSSharePointFolder;
        string fullPath = initialDMSFolder != null ? initialDMSFolder.PathNoSite : null;

        if (pDMS != null && !string.IsNullOrEmpty(fullPath))
        {
          if (!string.IsNullOrEmpty(pDMS.DMSConfig.HiddenLibraryStr) && fullPath.StartsWith(pDMS.DMSConfig.HiddenLibraryStr))
          {
            dssf.LibraryFolder = fullPath.Replace(pDMS.DMSConfig.HiddenLibraryStr, string.Empty);
          }
          else if (!Directory.Exists(fullPath))
          {
            dssf.LibraryFolder = fullPath;
          }
        }

        if (APreferences.Keg.DMSStoreLastAccessedFolder && string.IsNullOrEmpty(fullPath))
        {
          //If this isn't the first time we have opened a SP folder, this will be set
          dssf.LibraryFolder = pDMS.DMSConfig.LastAccessedFolder;
        }

        dssf.Text = pTitle;

        DialogResult result = dssf.ShowDialog(pDMS.ParentForm);

        if (result == DialogResult.OK)
        {
          pDMS = dssf.ActiveDMS;
          if (pDMS == null)
          {
            return DialogResult.Cancel;
          }
          pDMSConfig = pDMS.DMSConfig;

          //In multi-select, only one of the selected folder paths is recorded.
          if (APreferences.Keg.DMSStoreLastAccessedFolder)
          {
            // LibraryFolders[0] assumes the dialog returns at least one folder on OK. In
            // multi-select only that first folder is remembered.
            pDMSConfig.LastAccessedFolder = dssf.LibraryFolders[0];
            // If it's a stored ADMS config (vs. a new one), write preference, otherwise, hold into memory until we add it to the ADMS collection later
            if (pDMSConfig.ID != -1)
            {
              APreferences.Keg.DMSItemLastAccessedFolderSet(pDMSConfig.ID, pDMSConfig.LastAccessedFolder);
            }
          }
          foreach (string folderName in dssf.LibraryFolders)
          {
            pDMSFolderList.Add(
              new DMSSharePointFolder(pDMS, SpPathCombine(pDMS.DataSource, folderName))
            );
          }
          return DialogResult.OK;
        }
        else
        {
          if (result == DialogResult.Retry)
          {
            return DialogResult.Retry;
          }
          else
          {
            return DialogResult.Cancel;
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return DialogResult.Cancel;
    }

    /// <summary>
    /// Single-select view of the shared helper: it returns the first folder, or null when none came
    /// back, together with the helper's result unchanged.
    /// </summary>
    public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
    {
      List<ADMSFolder> pDMSFolderList;
      DialogResult result = SelectFolderDlgStatic(this, pInitialDMSFolder, pTitle, out pDMSFolderList, out pDMSConfig, false);
      if (pDMSFolderList == null || pDMSFolderList.Count == 0)
      {
        pDMSFolder = null;
        return result;
      }
      else
      {
        pDMSFolder = pDMSFolderList[0];
        return result;
      }
    }

    public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolder, out ADMSConfig pDMSConfig)
    {
      return SelectFolderDlgStatic(this, pInitialDMSFolder, pTitle, out pDMSFolder, out pDMSConfig, true);
    }

    private string BuildLocalPath(string pLibraryFolder, string pFileName)
    {
      string sitePath = this.DataSource.Replace("https://", "").Replace("http://", "").Replace("/", "\\").Replace(":", COLON_SUBSTITUTE);
      string localPath = Path.Combine(pLibraryFolder.Replace("/", "\\"), pFileName);

      return Path.Combine(LocalDraftsFolder, Path.Combine(sitePath, localPath));
    }

    /// <summary>
    /// Resolves a save-as target on the site and returns a DMS document bound to a local draft
    /// path, checking the file out when it already exists online. With pWebDavWorkaround the dialog
    /// is skipped and pNewFileName is the remote target. Retry means a login or checkout failed;
    /// Cancel covers user cancels, invalid names and files locked by other users.
    /// </summary>
    internal static DialogResult SaveAsDlgStatic(DMSSharePoint pDMS, IDMSSaveable pDocument, string pNewFileName,
      bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSItem, bool pWebDavWorkaround, InputManager inputManager, IWinDMSManager dmsManager, string pCustomExtension = "")
    {
      pDMSItem = null;
      pDMSDocument = null;

      try
      {
        if (pDMS != null && !string.IsNullOrEmpty(pDMS.DMSConfig.Site) && !pDMS.Login())
        {
          // Show no dialog since the login failed in a previous dialog of something else.
          return DialogResult.Retry;
        }

        string sLocalFileName = string.Empty;
        if (pDocument != null && pDocument.DMSDocument != null)
        {
          sLocalFileName = pDocument.DMSDocument.LocalFileName;
          if (pDMS != null && pPromptOverwrite && pDocument.DMSDocument is DMSSharePointDocument)
          {
            DMSSharePointDocument sp_doc = pDocument.DMSDocument as DMSSharePointDocument;
            string actualFileName = null;
            if (pUseDocumentNameForOverwrite)
            {
              actualFileName = pDocument.LocalFileName;
            }
            else
            {
              actualFileName = pNewFileName;
            }
            // The overwrite prompt appears only when saving back to the same DMS under the
            // document's current local file name, compared case-insensitively.
            if (pDMS == sp_doc.DMS && string.Compare(pNewFileName, sLocalFileName, true) == 0)
            {
              //Prompt user before overwriting existing file
              DialogQuestion dq = new DialogQuestion();
              var message = string.Format(CoreLoc.Translated.StrOverwriteExitingFileQuestionSharePoint, Path.GetFileName(actualFileName)).Replace(@"\r\n", "\r\n");
              dq.SetupQuestion(CoreLoc.Translated.StrSharePointOverwrite, message, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
              switch (dq.ShowDialog(pDMS.ParentForm))
              {
                case DialogResult.Yes:
                  {
                    // Yes reuses the current DMS document after checking it out. It is refused
                    // when a document is open under that remote path, unless
                    // pUseDocumentNameForOverwrite is set.
                    if (!pUseDocumentNameForOverwrite && Redline.Core.Documents[sp_doc.RemoteFilePath] != null)
                    {
                      dmsManager.MessageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrErrorFileIsCurrentlyOpened, Path.GetFileName(actualFileName)));
                      return DialogResult.Cancel;
                    }
                    //use existing DMSDoc
                    if (!pDMS.CheckOut(sp_doc, true, false, false, false, false))
                    {
                      //error messaging handled by dms.Checkout
                      return DialogResult.Retry;
                    }
                    pDMSDocument = sp_doc;
                    pDMSItem = pDMS.DMSConfig;
                    return DialogResult.OK;
                  }
                case DialogResult.Cancel:
                  {
                    return DialogResult.Cancel;
                  }
                // No falls through to the save dialog, so the user can choose a different name.
                case DialogResult.No:
                default:
                  {
                    break;
                  }
              }
            }

          }
        }
        else if (pDocument != null)
        {
          sLocalFileName = pDocument.FullFileName;
        }

        DialogSharePointSaveAs dssa = new DialogSharePointSaveAs();
        dssa.ActiveDMS = pDMS;

        dssa.FileName = Path.GetFileName(pNewFileName);

        DMSFileFilterType previousBrowseFilter = pDMS.BrowseFilterType;

        //Hack - override filter if extension in pNewFileName is not PDF.
        string ext = string.Empty;
        try
        {
          // The new name's extension picks the dialog filter. Custom uses that extension. A
          // non-PDF extension, or a DMS already showing all files, switches to All. A PDF name
          // under a PDF filter keeps the PDF filter.
          ext = Path.GetExtension(pNewFileName);
          if (!string.IsNullOrEmpty(ext))
          {
            if (pDMSFileFilter == DMSFileFilterType.Custom)
            {
              pDMS.BrowseFilterType = DMSFileFilterType.Custom;
              pDMS.m_sCustomFileFilter = ext.ToLower().Trim('.');
              dssa.SetCustomFilesFilter(ext);
            }
            else if (ext.ToLower() != ".pdf" || pDMS.BrowseFilterType == DMSFileFilterType.All)
            {
              dssa.SelectFilesFilter(DMSFileFilterType.All);
              pDMS.BrowseFilterType = DMSFileFilterType.All;
            }
          }
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
        }

        DialogResult result = DialogResult.OK;

        // The WebDAV path skips the dialog, and result stays OK.
        if (!pWebDavWorkaround)
        {
          // The starting folder is the new name's directory when the document has a default save
          // path; otherwise it is the last accessed folder, when that preference is on and a
          // folder is known.
          if (pDocument != null && !string.IsNullOrEmpty(pDocument.DefaultSavePath))
          {
            dssa.LibraryFolder = Path.GetDirectoryName(pNewFileName);
          }
          else if (APreferences.Keg.DMSStoreLastAccessedFolder && pDMS != null && !string.IsNullOrEmpty(pDMS.DMSConfig.LastAccessedFolder))
          {
            dssa.LibraryFolder = pDMS.DMSConfig.LastAccessedFolder;
          }

          result = dssa.ShowDialog(pDMS.ParentForm);
        }

        // Only a Custom filter is put back; an All filter set above stays on the DMS.
        if (pDMS.BrowseFilterType == DMSFileFilterType.Custom)
        {
          pDMS.BrowseFilterType = previousBrowseFilter;
        }

        if (result == DialogResult.OK)
        {
          pDMS = dssa.ActiveDMS;
          if (pDMS == null)
          {
            return DialogResult.Cancel;
          }
          // Invalid characters are rejected here rather than replaced, so the user sees a warning
          // and the save is cancelled.
          if (dssa.FileName.IndexOfAny(INVALID_CHARS.ToCharArray()) != -1)
          {
            dmsManager.MessageManager.DoWarningMessage(CoreLoc.Translated.ErrStrFilenameContainsInvalidCharacters);
            return DialogResult.Cancel;
          }
          pDMSItem = pDMS.DMSConfig;

          // We never want to store the webdav path and we saw no reason to introduce another
          // bool just to check for that condition.
          if (APreferences.Keg.DMSStoreLastAccessedFolder && !pWebDavWorkaround)
          {
            pDMSItem.LastAccessedFolder = dssa.LibraryFolder;
            // If it's a stored ADMS config (vs. a new one), write preference, otherwise, hold into memory until we add it to the ADMS collection later
            if (pDMSItem.ID != -1)
            {
              APreferences.Keg.DMSItemLastAccessedFolderSet(pDMSItem.ID, pDMSItem.LastAccessedFolder);
            }
          }

          //In case user removed extension upon save as, put extension back
          if (!string.IsNullOrEmpty(ext) && !dssa.FileName.ToLower().EndsWith(ext.ToLower()))
          {
            // Puts the original extension back when the typed name lost it. Under a PDF or Custom
            // filter, "plan." becomes "plan.pdf". Under All, "plan.v2" gains ".pdf" because its
            // extension is shorter than three characters, while "plan.docx" is kept, since a 3–4
            // character letters-or-digits extension counts as deliberate.
            char[] chars = new char[] { '.' };
            if (pDMS.BrowseFilterType == DMSFileFilterType.Custom || pDMS.BrowseFilterType == DMSFileFilterType.PDF)
            {
              dssa.FileName = dssa.FileName.TrimEnd(chars) + ext;
            }
            else
            {
              if (dssa.FileName.Contains("."))
              {
                string fileExtension = dssa.FileName.Substring(dssa.FileName.LastIndexOf(".") + 1);
                if (fileExtension.Length < 3 || fileExtension.Length > 4 || !fileExtension.All(Char.IsLetterOrDigit))
                {
                  dssa.FileName = dssa.FileName.TrimEnd(chars) + ext;
                }
              }
              else
              {
                dssa.FileName = dssa.FileName + ext;
              }
            }
          }
          string remoteFolder = string.Empty;
          string remoteFileName = string.Empty;
          // With WebDAV the folder is derived from the given remote path; otherwise both folder
          // and file come from the dialog.
          if (pWebDavWorkaround)
          {
            remoteFolder = pDMS.MakeLibraryFolderString(pNewFileName);
            remoteFileName = pNewFileName;
          }
          else
          {
            remoteFolder = dssa.LibraryFolderPlusHiddenSegment;
            remoteFileName = dssa.FullFilePath;
          }
          DateTime dummy;
          bool bFileExists;
          // A file checked out by another user cannot be a save target.
          ADMSCheckoutState fileCheckoutState= pDMS.GetCheckedOutState(remoteFileName, remoteFolder, out dummy, out bFileExists);
          if (fileCheckoutState == ADMSCheckoutState.NotMe)
          {
            dmsManager.MessageManager.DoErrorMessage(CoreLoc.Translated.StrErrorFileLockedByAnotherUser);
            return DialogResult.Cancel;
          }

          string localFileName = pDMS.BuildLocalPath(remoteFolder, dssa.FileName);
          if (localFileName.IsLongPath())
          {
            localFileName = localFileName.ToLongPath();
          }
          string localPath = Path.GetDirectoryName(localFileName);
          // Saving onto the document's own draft path reuses its DMS document after a checkout,
          // with the same open-document guard as the overwrite prompt.
          if (pDocument != null && pDocument.DMSDocument != null && string.Compare(localFileName, sLocalFileName, true) == 0)
          {
            //Save as the existing local file, but for a different document
            DMSSharePointDocument sp_doc = pDocument.DMSDocument as DMSSharePointDocument;
            string actualFileName = null;
            if (pUseDocumentNameForOverwrite)
            {
              actualFileName = pDocument.LocalFileName;
            }
            else
            {
              actualFileName = pNewFileName;
            }
            if (!pUseDocumentNameForOverwrite && Redline.Core.Documents[sp_doc.RemoteFilePath] != null)
            {
              dmsManager.MessageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrErrorFileIsCurrentlyOpened, Path.GetFileName(actualFileName)));
              return DialogResult.Cancel;
            }
            if (!pDMS.CheckOut(sp_doc, true, false, false, false, false))
            {
              //error messaging handled by dms.Checkout
              return DialogResult.Retry;
            }
            pDMSDocument = sp_doc;
            return DialogResult.OK;
          }
          // If the file already exists online, take it over by checking it out
          if (bFileExists)
          {
            // An existing online file is taken over. A new document bound to it is checked out if
            // no one has it, and JustCheckedOut is set so that a failed upload in CheckIn releases
            // the checkout again.
            pDMSDocument = new DMSSharePointDocument(pDMS, fileCheckoutState, localFileName, remoteFolder, true, inputManager);
            if (fileCheckoutState == ADMSCheckoutState.None)
            {
              if (!pDMS.CheckOut((DMSSharePointDocument)pDMSDocument, true, false, false, false, false))
              {
                return DialogResult.Cancel;
              }
              ((DMSSharePointDocument)pDMSDocument).JustCheckedOut = true;
            }
          }
          // A document that was never saved is first written to a temp PDF.
          if (pDocument != null && pDocument.IsNew)
          {
            string tempFile = AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
            if (pDocument.SaveAsTempFile(tempFile, Document.SaveTypeEnum.OnlySaveDirtyFields))
            {
              sLocalFileName = tempFile;
            }
          }

          if (!Directory.Exists(localPath))
          {
            Directory.CreateDirectory(localPath);
          }

          // A target that is not yet online gets a document in the None state bound to the draft
          // path.
          if (pDMSDocument == null)
          {
            pDMSDocument = new DMSSharePointDocument(pDMS, ADMSCheckoutState.None, localFileName, remoteFolder, true, inputManager);
          }

          return DialogResult.OK;
        }

        if (result == DialogResult.Retry)
        {
          return DialogResult.Retry;
        }
        else
        {
          return DialogResult.Cancel;
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return DialogResult.Cancel;
    }

    public override DialogResult SaveAsDlg(IDMSSaveable pDocument, string pNewFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSConfig, string pCustomExtension = "")
    {
      return SaveAsDlgStatic(this, pDocument, pNewFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pDMSFileFilter, out pDMSDocument, out pDMSConfig, false, _inputManager, _dmsManager, pCustomExtension);
    }

    /// <summary>
    /// Downloads the file if needed and opens it in the viewer. The read-only flag is true, so a
    /// file checked out to another user prompts for read-only viewing.
    /// </summary>
    public override Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, bool pActivateDocument = true)
    {
      Document document;
      DMSSharePointDocument sp_dms;
      RetrieveFile(pFilePath, pCheckOut, out dore, out document, out sp_dms, true, true, pOverrideDocuments : pOverrideDocuments);
      return document;
    }

    /// <summary>
    /// Same retrieval without opening the file in the viewer; returns the DMS document, or null on
    /// failure.
    /// </summary>
    public override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
    {
      Document document;
      DMSSharePointDocument sp_dms;
      Documents.DocumentOpenResultEnu dummy;
      RetrieveFile(pFilePath, pCheckOut, out dummy, out document, out sp_dms, false, true);
      return sp_dms;
    }

    /// <summary>
    /// Groups paths by folder and queries each folder in batches, filling DataRowFileInfoCache
    /// along the way. It returns null when nothing was collected or when the user cancels.
    /// </summary>
    public override List<ADMSDocument> OpenFileDMSMultipleDocuments(List<string> pFilePaths, out bool pUserCancelled)
    {
      pUserCancelled = false;
      List<ADMSDocument> tempDMSlist = new List<ADMSDocument>();

      /*
       * Aggregate list of files by folder
       */
      Dictionary<string, List<string>> fileDictionary = new Dictionary<string, List<string>>();
      // The batch size is the preference capped at the number of paths, so a short list is queried
      // in one call.
      int MaxQueryFiles = Math.Min(APreferences.Keg.DMSSharePointMaxQueryFiles, pFilePaths.Count);
      foreach (string pathToFile in pFilePaths)
      {
        string folderName = _dmsManager.GetDirectory(pathToFile);

        if (!fileDictionary.ContainsKey(folderName))
        {
          fileDictionary.Add(folderName, new List<string>());
        }

        fileDictionary[folderName].Add(Path.GetFileName(pathToFile));
      }

      foreach (var folderName in fileDictionary.Keys)
      {
        var pDMSSharePointFolder = new DMSSharePointFolder(this, folderName);

        /*
         * Now we have a list of files specific to this folder... Lets get documents in batches
         */
        var pFilesToQuery = fileDictionary[folderName];
        var index = 0;
        do
        {
          var tempQueryList = new List<string>();
          // Batch bounds step by MaxQueryFiles. With 7 files and a batch size of 3, the batches
          // are files 0–2, 3–5 and 6.
          for (int j = index; j < index + MaxQueryFiles; j++)
          {
            if (j >= pFilesToQuery.Count)
            {
              break;
            }
            tempQueryList.Add(pFilesToQuery[j]);
          }
          // A cancel in any batch abandons every document collected so far.
          List<ADMSDocument> tempDMSDocumentList = GetDMSDocuments(pDMSSharePointFolder, tempQueryList, out pUserCancelled);
          if (pUserCancelled)
          {
            return null;
          }

          if (tempDMSDocumentList != null && tempDMSDocumentList.Count > 0)
          {
            tempDMSlist.AddRange(tempDMSDocumentList);
          }
          index = index + MaxQueryFiles;
        } while (index < pFilesToQuery.Count);
      }

      //Return documents
      if (tempDMSlist.Count > 0)
      {
        return tempDMSlist;
      }

      return null;
    }

    /// <summary>
    /// Forgets cached file rows and the list collection, and turns off list caching on the factory.
    /// </summary>
    public override void ClearFileInformationCache()
    {
      DataRowFileInfoCache.Clear();
      m_oListCollectionInfoCache = null;
      m_oDMSConfig.DMSFactory.CacheListsFlag = false;
    }

    /// <summary>
    /// Retrieves the file without opening it in the viewer, then hands the local draft to the
    /// shell's default application.
    /// </summary>
    public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
    {
      ADMSDocument ad = OpenFileDMSDocument(pFilePath, pCheckout);
      if (ad != null)
      {
        try
        {
          Process.Start(new ProcessStartInfo(ad.LocalFileName));
        }
        catch (Exception err)
        {
          PDFUtil.Report.Err(err);
        }
      }
    }

    #region SP File Methods

    /// <summary>
    /// Retrieval used by folder listings: it downloads and creates the DMS document without opening
    /// it or checking it out.
    /// </summary>
    private void RetrieveFileDontOpen(string pFilePath, bool pCheckOut, out DMSSharePointDocument spDmsDoc)
    {
      Document document;
      Documents.DocumentOpenResultEnu dore;
      RetrieveFile(pFilePath, pCheckOut, out dore, out document, out spDmsDoc, false, false);
    }
    
    /// <summary>
    /// Brings a remote file's draft up to date and returns a DMS document for it, optionally
    /// checking it out and opening it. An already-open document is reused instead of downloading
    /// again. On failure the outputs stay null and dore stays Error.
    /// </summary>
    private void RetrieveFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore, out Document pDoc, out DMSSharePointDocument spDmsDoc, bool pOpenInRevu, bool pSharePointReadonlyFlag, bool pHideProgress = false, Documents pOverrideDocuments = null)
    {
      dore = Documents.DocumentOpenResultEnu.Error;
      pDoc = null;
      spDmsDoc = null;

      try
      {
        // fullRemoteFilePath always carries the prefix, which is the form open documents are
        // looked up by, while pFilePath loses it for the calls to the site.
        string fullRemoteFilePath = pFilePath; //with SP: and @ssl if present
        if (pFilePath.ToUpper().StartsWith(PREFIX_KEY))
        {
          pFilePath = pFilePath.Substring(3);
        }
        else
        {
          fullRemoteFilePath = PREFIX_KEY + pFilePath;
        }

        if (!Login())
        {
          return;
        }

        DateTime onlineLastModifiedDateTime = DateTime.MinValue;
        var libraryFolder = MakeLibraryFolderString(pFilePath);
        var remoteCheckoutState = ADMSCheckoutState.None;
        bool found;
        // A row cached by a batch open supplies the modified time without a server query. The
        // checkout state then stays None, and an unparsable time becomes MinValue, which makes any
        // existing draft count as current.
        if (DataRowFileInfoCache.ContainsKey(pFilePath))
        {
          DateTime.TryParse((string)DataRowFileInfoCache[pFilePath][SP_DATA_LAST_MODIFIED], out onlineLastModifiedDateTime);
        }
        else
        {
          // Without a cache hit the server is asked. For a file that is not found the modified
          // time is MaxValue, so an existing draft always counts as out of date and a download is
          // attempted.
          remoteCheckoutState = GetCheckedOutState(pFilePath, libraryFolder, out onlineLastModifiedDateTime, out found);
        }

        string strLocalFileName = BuildLocalPath(libraryFolder, Path.GetFileName(pFilePath));
        if (strLocalFileName.IsLongPath())
        {
          strLocalFileName = strLocalFileName.ToLongPath();
        }
        Documents documents = pOverrideDocuments ?? Redline.Core.Documents;

        // See if the file already exists locally
        bool localUpToDate = false;
        // The draft is current when it is not older than the server copy. DownloadFile sets the
        // draft's time to the server time, so an untouched download compares as equal.
        if (File.Exists(strLocalFileName))
        {
          DateTime localLastModifiedDateTime = File.GetLastWriteTime(strLocalFileName);
          localUpToDate = !IsUTCLocalTimeStampOlder(localLastModifiedDateTime, onlineLastModifiedDateTime);
        }

        bool bOkToCheckout = false;
        string sErrorMessage = string.Empty;

        // An already-open document wins over any download. A document with IsMipDocument set is
        // left alone; others are reported AlreadyOpen and, if requested, opened again through the
        // document list.
        if (IsFileAlreadyOpenInViewer(fullRemoteFilePath, strLocalFileName, out pDoc))
        {
          if (pDoc != null && pDoc.IsMipDocument)
          {
            return;
          }

          spDmsDoc = (DMSSharePointDocument)pDoc.DMSDocument;
          dore = Documents.DocumentOpenResultEnu.AlreadyOpen;
          if (pOpenInRevu)
          {
            pDoc = Redline.Core.Documents.Open(strLocalFileName, false, out dore, dmsDocument: spDmsDoc);
          }
          return;
        }
        if (localUpToDate)
        {
          bOkToCheckout = true;
        }
        else
        {
          // The silent path downloads without a progress dialog, and the draft counts only if it
          // exists afterwards.
          if (m_bDownloadFilesSilently)
          {
            if (!DownloadTempFile(strLocalFileName, pFilePath, onlineLastModifiedDateTime))
            {
              spDmsDoc = null;
            }
            else
            {
              bOkToCheckout = File.Exists(strLocalFileName);
            }
          }
          else
          {
            // Downloads to a temp file and copies it over the draft only on success, so a failed
            // copy leaves bOkToCheckout false.
            DialogSharePointProgress.RunProgress(delegate
            {
              try
              {
                //download the file to a temporary location
                string tempFile = AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
                bOkToCheckout = DownloadFile(strLocalFileName, pFilePath, onlineLastModifiedDateTime, tempFile, out sErrorMessage);
                if (bOkToCheckout)
                {
                  try
                  {
                    // Overwrite the localFile with the temp file
                    File.Copy(tempFile, strLocalFileName, true);
                    File.Delete(tempFile);
                  }
                  catch
                  {
                    bOkToCheckout = false;
                  }
                }
              }
              catch (Exception Err)
              {
                PDFUtil.Report.Err(Err);
              }
            }, pHideProgress);
          }
        }

        if (bOkToCheckout)
        {
          //First checkout the file if we need to, then browse to it and view it
          spDmsDoc = new DMSSharePointDocument(this, remoteCheckoutState, strLocalFileName, libraryFolder, false, _inputManager);

          // First try to use the URI to find the document if it exists
          Documents.DocumentOpenResultEnu theoryFileLookupSuccessful;
          // A document already listed under the draft path is closed so that the open below
          // attaches the new DMS document. One with IsMipDocument set is opened at once instead,
          // and the method returns without any checkout.
          Document foundSharePointDocByURL = documents.OpenShared(string.Empty, strLocalFileName, true, out theoryFileLookupSuccessful);
          if (foundSharePointDocByURL != null && foundSharePointDocByURL.IsMipDocument)
          {
            documents.Open(strLocalFileName, false, out dore, dmsDocument: spDmsDoc);
            return;
          }
          else if (foundSharePointDocByURL != null)
          {
            documents.Close(foundSharePointDocByURL);
          }

          if (pCheckOut)
          {
            // With the read-only flag the user may choose to view a file checked out by someone
            // else. Without the flag such a file yields no document.
            if (remoteCheckoutState == ADMSCheckoutState.NotMe)
            {
              if (pSharePointReadonlyFlag)
              {
                //Prompt to view read-only
                DialogQuestion dq = new DialogQuestion();
                string friendlyMessage = string.Format(CoreLoc.Translated.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                dq.SetupQuestion(CoreLoc.Translated.StrOpenFileReadOnly, friendlyMessage, DialogQuestion.DialogQuestionEnum.Yes_No);
                if (dq.ShowDialog(this.ParentForm) != DialogResult.Yes)
                {
                  spDmsDoc = null;
                  return;
                }
              }
              else
              {
                spDmsDoc = null;
                return;
              }
            }
            else if (remoteCheckoutState == ADMSCheckoutState.None)
            {
              //SharePoint 2007 remote file not checked out by you and SharePointReadonlyFlag is false (this is a Pickup method call)
              if (CheckOut(spDmsDoc, false, true, false))
              {
                remoteCheckoutState = ADMSCheckoutState.ToMe;
              }
            }
          }
        }
        else
        {
          PDFUtil.Report.Err("Problem downloading file: " + pFilePath);
          if (!string.IsNullOrEmpty(sErrorMessage))
          {
            _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
          }
          return;
        }
        // Opening happens last, after any checkout, so the viewer receives a document whose state
        // is already up to date.
        if (pOpenInRevu)
        {
          pDoc = documents.Open(strLocalFileName, false, out dore, dmsDocument: spDmsDoc);
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
    }

    /// <summary>
    /// Returns true when the download succeeded, even if copying it over the draft then fails,
    /// because copy errors are swallowed. The silent caller therefore also checks that the draft
    /// exists.
    /// </summary>
    private bool DownloadTempFile(string pLocalFileName, string pFilePath, DateTime pOnlineLastModifiedDateTime)
    {
      string tempFile = AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
      string sErrorMessage;
      bool bResult = false;
      if (DownloadFile(pLocalFileName, pFilePath, pOnlineLastModifiedDateTime, tempFile, out sErrorMessage))
      {
        bResult = true;
        try
        {
          // Overwrite the localFile with the temp file
          File.Copy(tempFile, pLocalFileName, true);
          File.Delete(tempFile);
        }
        catch
        {
        }
      }
      return bResult;
    }

    /// <summary>
    /// Runs when a document closes. OK checks it in. Retry checks in and then checks out again so
    /// editing can continue. Ignore undoes the checkout and, if that worked, deletes the local
    /// draft. Any other result returns false. True means a choice was acted on, not that the server
    /// call succeeded.
    /// </summary>
    internal bool CheckinDlg(DMSSharePointDocument pSharePointDocument)
    {
      try
      {
        //This is called when closing the document, thus we don't need to check the folder path.
        if (!pSharePointDocument.CanCheckIn(false))
        {
          return false;
        }

        if (!Login())
        {
          return false;
        }

        string remoteFile = pSharePointDocument.RemoteFileName;

        bool bUploaded;
        DialogSharePointCloseDoc dspcd = new DialogSharePointCloseDoc(remoteFile);
        DialogResult result = dspcd.ShowDialog(ParentForm);
        if (result == DialogResult.OK)
        {
          CheckIn(pSharePointDocument, dspcd.CheckInComments, true, out bUploaded, false, -1);
        }
        else if (result == DialogResult.Retry)
        {
          if (CheckIn(pSharePointDocument, dspcd.CheckInComments, true, out bUploaded, false, -1))
          {
            this.CheckOut(pSharePointDocument, false, false, true);
            Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "UpdateServerCopy");
          }
        }
        else if (result == DialogResult.Ignore)
        {
          //keep local changes
          if (this.ReleaseCheckOut(pSharePointDocument, false))
          {
            try
            {
              //delete local file
              if (File.Exists(pSharePointDocument.LocalFileName))
              {
                File.Delete(pSharePointDocument.LocalFileName);
              }
            }
            catch
            {
            }
          }
        }
        else
        {
          return false;
        }

        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    /// <summary>
    /// Must run on the UI thread; from any other thread it re-invokes itself through the invoker
    /// with the same arguments. With the comments preference on and an editable document, it asks
    /// for a comment and whether to keep the file checked out. Otherwise it checks in with no
    /// comment.
    /// </summary>
    internal bool CheckInCommentsDlg(DMSSharePointDocument pSharePointDocument, bool pUpdateCheckout, bool pForceUpdate, out bool pUploaded, int pProgressID)
    {
      pUploaded = false; //output only
      if (!Redline.Core.GetInvoker().InvokeRequired)
      {
        try
        {
          if (!Login())
          {
            return false;
          }

          bool canEdit = pSharePointDocument.CanEdit(true);
          if (APreferences.Keg.DMSPromptForCheckinComments && canEdit)
          {
            DialogSharePointCheckInComments dsp = new DialogSharePointCheckInComments();
            // A forced update calls ForceCheckout on the dialog; otherwise pUpdateCheckout
            // pre-sets KeepCheckedOut.
            if (pForceUpdate)
            {
              dsp.ForceCheckout();
            }
            else if (pUpdateCheckout)
            {
              dsp.KeepCheckedOut = pUpdateCheckout;
            }

            DialogResult result = dsp.ShowDialog(this.ParentForm);
            if (result == DialogResult.OK)
            {
              if (this.CheckIn(pSharePointDocument, dsp.CheckinComments, false, out pUploaded, false, -1))
              {
                // A successful check-in clears the instance flag that records a cancelled
                // required-metadata prompt. A failed re-checkout is only logged, and the call
                // still returns true.
                m_bUserCancelledRequiredMetadataInput = false;
                if (dsp.KeepCheckedOut && !this.CheckOut(pSharePointDocument, false, false, false))
                {
                  PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
                }
                return true;
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            if (this.CheckIn(pSharePointDocument, null, false, out pUploaded, false, -1))
            {
              return true;
            }
            else
            {
              return false;
            }
          }
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
          return false;
        }
      }
      else
      {
        // We launch the code back to ourselves on the UI thread because this may be called from a background thread.
        return (bool)Redline.Core.GetInvoker().Invoke(new HandlerCheckInComments(this.CheckInCommentsDlg),
              new object[] { pSharePointDocument, pUpdateCheckout, pForceUpdate, pUploaded, pProgressID });
      }
    }

    /// <summary>
    /// Downloads the file if needed and checks it out without opening it. Returns null when
    /// retrieval fails, or when the file is checked out to someone else and read-only viewing is
    /// declined or not offered.
    /// </summary>
    public override ADMSDocument CheckOut(string pFilePath, bool pSharePointReadonlyFlag = true)
    {
      try
      {
        Documents.DocumentOpenResultEnu dummy;
        Document openDoc;
        DMSSharePointDocument spDoc;
        RetrieveFile(pFilePath, true, out dummy, out openDoc, out spDoc, false, pSharePointReadonlyFlag);
        return spDoc;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return null;
    }

    /// <summary>
    /// Checks out an already-bound document. It returns true at once when the file is already
    /// checked out to this user, without updating cached state or analytics. Only a file that
    /// exists online and is not checked out is sent to CheckOutFile, optionally after refreshing a
    /// stale draft. Failures are logged, and shown only when pShowErrors is set and the cause is a
    /// missing file or another user's lock.
    /// </summary>
    internal bool CheckOut(DMSSharePointDocument pSharePointDocument, bool pShowErrors, bool pRefreshLocal, bool pClosingDoc, bool pHideProgress = false, bool pIsBatchOpen = false)
    {
      string lastModified = "26 Sep 2009 00:01 GMT";
      bool bResult = false;
      bool bFileFoundOnline = true;
      ADMSCheckoutState fileCheckoutState = ADMSCheckoutState.None;
      
      if (!Login())
      {
        return false;
      }

      try
      {
        DateTime remoteDateModified;
        fileCheckoutState = GetCheckedOutState(pSharePointDocument.RemoteFileName, pSharePointDocument.DocLibraryFolder, out remoteDateModified, out bFileFoundOnline);
        if (fileCheckoutState == ADMSCheckoutState.ToMe)
        {
          return true;
        }
        else if (bFileFoundOnline && fileCheckoutState == ADMSCheckoutState.None)
        {
          // The draft is refreshed only when the server copy is strictly newer, so a draft with a
          // later write time keeps its content.
          if (pRefreshLocal && File.Exists(pSharePointDocument.LocalFileName))
          {
            DateTime localLastModifiedDateTime = File.GetLastWriteTime(pSharePointDocument.LocalFileName);
            bool serverCopyNewer;
            bool replaceLocal = IsUTCTimeStampDifferent(localLastModifiedDateTime, remoteDateModified, out serverCopyNewer);
            if (replaceLocal && serverCopyNewer)
            {
              this.ReDownloadOpenFile(pSharePointDocument, remoteDateModified);
            }
          }
          // The server time is sent as UTC text "day Mon year hour:minute GMT". Minutes are not
          // zero-padded, so 14:07 is written as 14:7.
          remoteDateModified = remoteDateModified.ToUniversalTime();
          lastModified = string.Format("{0} {1} {2} {3}:{4} GMT", remoteDateModified.Day, MonthShortString(remoteDateModified.Month), remoteDateModified.Year, remoteDateModified.Hour, remoteDateModified.Minute);
          DialogSharePointProgress.RunProgress(delegate
          {
        
            try
            {
              bResult = CheckOutFile(pSharePointDocument, lastModified);
            }
            catch (Exception Err)
            {
              PDFUtil.Report.Err(Err);
            }
          }, pHideProgress);
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      // Success records ToMe on the document, together with whether the checkout came from a batch
      // open.
      if (bResult)
      {
        pSharePointDocument.SetCachedCheckedOutState(ADMSCheckoutState.ToMe);
        pSharePointDocument.IsBatchCheckout = pIsBatchOpen;
      }
      else
      {
        //Note: if we fall-through the outer try/catch block above, this result string will represent failure in file throughout its life-span on screen.
        string msg = @"Failed to checkout file: {0}.{1}";
        string dlgMsg = "";
        bool bAlert = false;
        if (!bFileFoundOnline)
        {
          dlgMsg = CoreLoc.Translated.ErrStrSharePointFileNotLocated;
          bAlert = true;
          PDFUtil.Report.Err(String.Format(msg, pSharePointDocument.RemoteFileName, "  " + dlgMsg));
        }
        else if (fileCheckoutState == ADMSCheckoutState.NotMe)
        {
          dlgMsg = CoreLoc.Translated.ErrStrSharePointFileLockedByAnotherUser;
          bAlert = true;
          PDFUtil.Report.Err(String.Format(msg, pSharePointDocument.RemoteFileName, "  " + dlgMsg));

        }
        else
        {
          PDFUtil.Report.Err(String.Format(msg, pSharePointDocument.RemoteFileName, ""));
        }

        if (pShowErrors && bAlert)
        {
          _messageManager.DoErrorMessage(dlgMsg);
        }
      }

      if (bResult)
      {
        Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "Checkout");
      }
      return bResult;
    }

    /// <summary>
    /// Three-letter English month names for 1–12; any other value is returned as its number.
    /// </summary>
    private string MonthShortString(int pNumMonth)
    {
      switch (pNumMonth)
      {
        case 1: return "Jan";
        case 2: return "Feb";
        case 3: return "Mar";
        case 4: return "Apr";
        case 5: return "May";
        case 6: return "Jun";
        case 7: return "Jul";
        case 8: return "Aug";
        case 9: return "Sep";
        case 10: return "Oct";
        case 11: return "Nov";
        case 12: return "Dec";
      }
      return pNumMonth.ToString();
    }

    /// <summary>
    /// Downloads to a randomly named PDF in the documents temp folder and returns its path, or an
    /// empty string on login or download failure. The empty temp argument makes DownloadFile write
    /// straight to that path, and the file's time is set to now.
    /// </summary>
    public override string DownloadTemplate(string pFilePath)
    {
      if (!Login())
      {
        return string.Empty;
      }

      //download the file to a temporary location
      bool bSuccess = false;
      string tempTemplatePath = Path.Combine(Redline.Core.Documents.TempPath, Path.GetRandomFileName() + ".pdf");

      DialogSharePointProgress.RunProgress(delegate
      {
        try
        {
          string errorMessage;
          bSuccess = DownloadFile(tempTemplatePath, pFilePath, DateTime.Now, string.Empty, out errorMessage);
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
        }
      }, false);

      if (bSuccess)
      {
        return tempTemplatePath;
      }
      return string.Empty;
    }

    /// <summary>
    /// Creates the draft's folder, streams the remote file into pTempPath when one is given
    /// (otherwise into the draft itself), and on success sets the written file's time to the online
    /// modified time. The subclass status strings "empty" and "success" are not reported as errors;
    /// any other status text, or an exception message, becomes pErrorMessage.
    /// </summary>
    private bool DownloadFile(string pLocalPath, string pOnlinePath, DateTime pOnlineLastModifiedDate, string pTempPath, out string pErrorMessage)
    {
      pErrorMessage = string.Empty;
      try
      {
        string localPathLongPath = pLocalPath;
        if (pLocalPath.IsLongPath())
        {
          localPathLongPath = pLocalPath.ToLongPath();
        }
        string localPath = Path.GetDirectoryName(localPathLongPath);
        if (!Directory.Exists(localPath))
        {
          Directory.CreateDirectory(localPath);
        }

        if (!string.IsNullOrEmpty(pTempPath))
        {
          localPathLongPath = pTempPath; //files are downloaded to a temp location first, and then copied into our drafts location once a successful download occurs.
        }

        string soapCallReturnString = string.Empty;

        // FileMode.Create truncates any existing file at the target before the transfer starts.
        Stream receiveFileStream = new FileStream(localPathLongPath, FileMode.Create, FileAccess.Write);

        bool bDownloadedFile = this.DownloadFileToStream(pOnlinePath, receiveFileStream, out soapCallReturnString);

        // The stream is closed before the time stamp is set, so no later write changes the time
        // again.
        if (receiveFileStream != null)
        {
          receiveFileStream.Close();
        }

        if (bDownloadedFile && File.Exists(localPathLongPath))
        {
          //make sure file timestamp is same as online timestamp
          //this is important for future operations relying on comparing local timestamp to known online timestamp
          try
          {
            File.SetLastWriteTime(localPathLongPath, pOnlineLastModifiedDate);
          }
          catch (Exception)
          {
          }
          return true;
        }
        else
        {
          // On failure an empty or successful status is not passed on, so callers show no message
          // for it.
          if (soapCallReturnString != "empty" && soapCallReturnString != "success")
          {
            pErrorMessage = soapCallReturnString;
          }
          return false;
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);

        if (!string.IsNullOrEmpty(Err.Message))
        {
          pErrorMessage = Err.Message;
        }
        return false;
      }
    }

    protected bool ReDownloadOpenFile(DMSSharePointDocument pSharePointDocument, DateTime pOnlineLastModified)
    {
      /*
       * This method will download a new local copy of the remote document.  This may be called either to
       * update a file with unsaved changes (with user confirmation) or to overwrite a file that did not
       * have unsaved changes.  The later is most often necessary in Version restoration or when local
       * timestamps do not match online timestamp due to updates made by a coworker.
       */

      ADMSCheckoutState originalCheckoutState = pSharePointDocument.GetCheckoutState(false);
      // The document's local file is released before the copy and re-attached in finally with its
      // original checkout state, but only when the download succeeded. A failed download leaves
      // the document untouched.
      bool bDownloadSucceeded = false;
      string sErrorMessage = string.Empty;

      try
      {
        //download the file to a temporary location
        string tempFile = AFileSource.GetTempFile(Guid.NewGuid().ToString(), ".pdf");

        //Download...
        DialogSharePointProgress.RunProgress(delegate
        {
          bDownloadSucceeded = DownloadFile(pSharePointDocument.LocalFileName, pSharePointDocument.RemoteFileName, pOnlineLastModified, tempFile, out sErrorMessage);
        }, false);

        if (bDownloadSucceeded)
        {
          //File downloaded successfully.. OK to Copy over Local File
          try
          {
            pSharePointDocument.ReleaseLocalFile();
          }
          catch
          {
          }
          File.Copy(tempFile, pSharePointDocument.LocalFileName, true);
          File.Delete(tempFile);
        }
        else
        {
          // Show the download error
          if (!string.IsNullOrEmpty(sErrorMessage))
          {
            _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        //File not downloaded... Temp file silently overwritten on next download attempt.
        //Fall-through to finally case since this is the end of the method
      }
      finally
      {
        if (bDownloadSucceeded)
        {
          pSharePointDocument.UpdateLocalFile(pSharePointDocument.LocalFileName, originalCheckoutState);
        }
      }

      return bDownloadSucceeded;
    }

    /// <summary>
    /// Releases and re-attaches the same local file so the open document reloads from disk. The
    /// original checkout state is restored even if the release throws.
    /// </summary>
    private void ReOpenFile(DMSSharePointDocument pSharePointDocument)
    {
      ADMSCheckoutState originalCheckoutState = pSharePointDocument.GetCheckoutState(false);
      try
      {
        pSharePointDocument.ReleaseLocalFile();
      }
      finally
      {
        pSharePointDocument.UpdateLocalFile(pSharePointDocument.LocalFileName, originalCheckoutState);
      }
    }

    /// <summary>
    /// Saves a dirty document, uploads the draft, then checks it in unless pUploadOnlyNoCheckin is
    /// set. pUploaded reports the upload even when the check-in itself fails. A required-metadata
    /// problem opens the properties dialog first, and a recorded metadata cancel makes the method
    /// return false whatever the server did.
    /// </summary>
    internal bool CheckIn(DMSSharePointDocument pSharePointDocument, string pComments, bool pClosingDoc, out bool pUploaded,
                          bool pUploadOnlyNoCheckin, int pProgressID, bool pHideProgress = false)
    {
      var bResult = false;
      pUploaded = false; //output only
      bool bLocalUploadedFlag = false;
      var bAttemptedCheckin = false;
      try
      {
        if (!Login())
        {
          return false;
        }

        Document document = pSharePointDocument.Document;
        if (document != null && document.IsDirty)
        {
          // A save that fails stops the check-in before anything is uploaded.
          if (!document.Save(APreferences.Keg.DocumentSaveMode, pProgressID))
          {
            return false;
          }
        }
        if (pComments == null)
        {
          pComments = "";
        }

        bool bFileTooLarge = false;
        string sUploadError = string.Empty;
        DialogSharePointProgress.RunProgress(delegate
        {
          // Check-in is blocked when the user cancelled the metadata prompt and the document's
          // metadata was never validated.
          bool bEmptyRequiredMetadata = m_bUserCancelledRequiredMetadataInput && !pSharePointDocument.MetadataValidatedOnce;
          try
          {
            if (UploadFile(pSharePointDocument.LocalFileName, pSharePointDocument.RemoteFileName, out bFileTooLarge, out sUploadError))
            {
              bLocalUploadedFlag = true;
              if (pUploadOnlyNoCheckin)
              {
                bResult = false;
              }
              else
              {
                if (pSharePointDocument.CanCheckIn(true))
                {
                  //Observed case where upload fails due to required metadata fields, but user cancels out disallowing PUT to happen again
                  string contentType = LibrariesCheckedForContentTypes.ContainsKey(pSharePointDocument.DocLibraryFolder) ? LibrariesCheckedForContentTypes[pSharePointDocument.DocLibraryFolder] : string.Empty;
                  // When the library's default content type has required fields without defaults,
                  // a new document, or one with unvalidated metadata, must go through the
                  // properties dialog before checking in. The block is re-evaluated after the
                  // dialog closes.
                  if (!string.IsNullOrEmpty(contentType) && this.ContentTypesWithUndefinedRequiredMetadata.Contains(contentType) && (pSharePointDocument.NewDocument || bEmptyRequiredMetadata))
                  {
                    PDFUtil.Report.Err(CoreLoc.Translated.ErrStrSharePointEmptyRequiredMetadata);
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointEmptyRequiredMetadata);
                    this.ShowProperties(pSharePointDocument);
                    bEmptyRequiredMetadata = m_bUserCancelledRequiredMetadataInput && !pSharePointDocument.MetadataValidatedOnce;
                  }
                  if (!bEmptyRequiredMetadata)
                  {
                    bAttemptedCheckin = true;
                    bResult = CheckInFile(pSharePointDocument, pComments);
                  }
                }
              }
            }
            else
            {
              //If we just successfully checked-out and then cancelled out of the save process, and we're not going to be able to check it back in, revoke the check-out and let somebody else have it.
              //Additionally, if we've just checked it out and try forcing it back into standard mode (because somebody else had checked it out previously)
              //we also want to revoke the local copy of the document since our intent is simply to make sure local changes are saved remotely
              if (pSharePointDocument.JustCheckedOut)
              {
                ReleaseCheckOut(pSharePointDocument, true);
              }
            }
          }
          catch (System.Web.Services.Protocols.SoapException soap_err)
          {
            // A SOAP fault whose detail reports missing required properties opens the properties
            // dialog. Check-in is then retried straight through the Lists service unless the user
            // cancelled. Other faults are logged, and the same retry is made.
            bool bEmptyRequiredMetaData = false;
            if (soap_err.Detail != null && !string.IsNullOrEmpty(soap_err.Detail.InnerText))
            {
              if (soap_err.Detail.InnerText.Contains("You must fill out all required properties before checking in this document"))
              {
                //some required fields were empty...  From what I can gather, this exception is always going to correlate to bad metadata, so there is no need to parse out the record details.
                bEmptyRequiredMetaData = true;
              }
            }

            try
            {
              if (bEmptyRequiredMetaData)
              {
                PDFUtil.Report.Err(CoreLoc.Translated.ErrStrSharePointEmptyRequiredMetadata);
                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointEmptyRequiredMetadata);

                this.ShowProperties(pSharePointDocument);
                bEmptyRequiredMetadata = m_bUserCancelledRequiredMetadataInput && !pSharePointDocument.MetadataValidatedOnce;
              }
              else
              {
                PDFUtil.Report.Err(soap_err);
              }
              if (!bEmptyRequiredMetadata)
              {
                bAttemptedCheckin = true;
                bResult = ListsSvc.CheckInFile(pSharePointDocument.RemoteFileName, pComments, "0");
              }
            }
            catch (Exception Err)
            {
              PDFUtil.Report.Err(Err);
            }
          }
          catch (Exception Err)
          {
            PDFUtil.Report.Err(Err);
          }
        }, pHideProgress);

        //show one error or the other, not both.
        if (bFileTooLarge)
        {
          _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointFileTooLarge);
        }
        else if (!string.IsNullOrEmpty(sUploadError))
        {
          _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointUploadFailed + sUploadError);
        }
      }

      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }

      finally
      {
        // JustCheckedOut is cleared in every outcome, so the release-on-failed-upload rule applies
        // only to the first check-in after a take-over.
        pSharePointDocument.JustCheckedOut = false;
        pUploaded = bLocalUploadedFlag;
      }

      // The flag is instance-wide and is set or cleared by ShowProperties for new documents. While
      // it is set, every check-in through here returns false, even after a successful server call.
      if (m_bUserCancelledRequiredMetadataInput)
      {
        PDFUtil.Report.Err("Required metadata entry cancelled by user.  Aborting checkin attempt for file: " + pSharePointDocument.RemoteFileName);
        return false;
      }
      if (bResult)
      {
        pSharePointDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
        Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "Checkin");
      }
      else if (bAttemptedCheckin)
      {
        PDFUtil.Report.Err("Checkin unsuccessful for file: " + pSharePointDocument.RemoteFileName);
      }

      return bResult;
    }

    /// <summary>
    /// Maps failures to messages. A timeout anywhere in the inner exception chain gives the timeout
    /// text with the configured seconds. "413" or "ENTITY TOO LARGE" in the message sets
    /// pFileTooLarge. Anything else is wrapped in parentheses for appending to the upload-failed
    /// text.
    /// </summary>
    private bool UploadFile(string pLocalPath, string pOnlinePath, out bool pFileTooLarge, out string pErrorMessage)
    {
      pFileTooLarge = false;
      pErrorMessage = string.Empty;
      try
      {
        return  UploadFileToSharePoint(pLocalPath, pOnlinePath);          
      }      
      catch (Exception err) when (err.GetInnerException<TaskCanceledException>() != null)
      {
        pErrorMessage = string.Format(CoreLoc.Translated.ErrStrUploadTimeout, APreferences.Keg.DMSWebTimeout);
        PDFUtil.Report.Err("Sharepoint timeout", err);
        return false;
      }
      catch (Exception Err)
      {
        if (Err.Message != null)
        {
          if (Err.Message.Contains("413") || Err.Message.Contains("ENTITY TOO LARGE"))
          {
            pFileTooLarge = true;
          }
          else
          {
            pErrorMessage = string.Format("({0})", Err.Message);
          }
        }
        PDFUtil.Report.Err(Err);
        return false;
      }
    }

    /// <summary>
    /// Asks before discarding when the document has unsaved changes or its draft's time differs
    /// from the server's. After the checkout is undone, it re-downloads when the times differ, or
    /// reloads the draft from disk when only unsaved changes exist.
    /// </summary>
    internal bool UndoCheckOut(DMSSharePointDocument pSharePointDocument)
    {
      bool bResult = false;
      var bServerFileNewer = false;
      try
      {     
        if (!Login())
        {
          return false;
        }
        DateTime remoteLastModifiedDate;
        bool bFileFound;
        string libraryFolder = MakeLibraryFolderString(pSharePointDocument.RemoteFileName);
        GetCheckedOutState(pSharePointDocument.RemoteFileName, libraryFolder, out remoteLastModifiedDate, out bFileFound);
        DateTime localLastModifiedDateTime = File.GetLastWriteTime(pSharePointDocument.LocalFileName);
        bool serverCopyNewer;
        // bServerFileNewer is true for a difference in either direction, not only when the server
        // copy is newer.
        bServerFileNewer = IsUTCTimeStampDifferent(localLastModifiedDateTime, remoteLastModifiedDate, out serverCopyNewer);
        if (pSharePointDocument.Document != null && pSharePointDocument.Document.IsDirty || bServerFileNewer)
        {
          DialogQuestion dq = new DialogQuestion();
          string fileName = Path.GetFileName(pSharePointDocument.RemoteFileName);

          string msg = string.Format(CoreLoc.Translated.StrFileHasUnsavedChangesContinue, fileName);
          dq.SetupQuestion(CoreLoc.Translated.StrDocumentHasChanged, msg, DialogQuestion.DialogQuestionEnum.Yes_No);
          if (dq.ShowDialog(this.ParentForm) != DialogResult.Yes)
          {
            return false;
          }
        }
        if (ReleaseCheckOut(pSharePointDocument, false))
        {
          if (bServerFileNewer)
          {
            ReDownloadOpenFile(pSharePointDocument, remoteLastModifiedDate);
          }
          else if (pSharePointDocument.Document != null && pSharePointDocument.Document.IsDirty)
          {
            ReOpenFile(pSharePointDocument);
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return bResult;
    }

    /// <summary>
    /// Has three modes. The interactive mode checks in with comments and a forced keep-checked-out
    /// option, then checks out again if the document is still available. The silent mode checks in
    /// with the given comment and checks out the same way, but its result is only whether the
    /// upload happened. The upload-only mode returns pUploaded.
    /// </summary>
    internal bool UpdateServerCopy(DMSSharePointDocument pSharePointDocument, bool pCheckinCheckout, string pComments, bool pSilent, int pProgressID)
    {
      bool bResult = false;
      try
      {
        if (!Login())
        {
          return false;
        }
        if (pCheckinCheckout)
        {
          if (!pSilent)
          {
            bool bUploaded;
            if (this.CheckInCommentsDlg(pSharePointDocument, true, true, out bUploaded, -1))
            {
              Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "UpdateServerCopy");
              if (pSharePointDocument.IsAvailable(false))
              {
                if (this.CheckOut(pSharePointDocument, false, false, false))
                {
                  bResult = true;
                }
                else
                {
                  PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
                }
              }
            }
          }
          else
          {
            bool bUploaded;
            if (this.CheckIn(pSharePointDocument, pComments, false, out bUploaded, false, -1))
            {
              Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "UpdateServerCopy");
              if (pSharePointDocument.IsAvailable(false))
              {
                if (this.CheckOut(pSharePointDocument, false, false, false))
                {
                  bResult = true;
                }
                else
                {
                  PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
                }
              }
            }
            // In silent mode this overrides the checkout result above, so true means the file
            // reached the server.
            bResult = bUploaded;
          }
        }
        else
        {
          bool bUploaded;
          this.CheckIn(pSharePointDocument, string.Empty, false, out bUploaded, true, -1);
          bResult = bUploaded;
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return bResult;
    }

    /// <summary>
    /// Re-downloads the draft only when the server copy is strictly newer. True means the draft was
    /// replaced and the caller should reload it.
    /// </summary>
    internal bool CheckForUpdate(DMSSharePointDocument pSharePointDocument)
    {
      bool bResult = false;
      try
      {
        bool bFileFoundOnline = true;
        if (!Login())
        {
          return false;
        }
        DateTime remoteLastModifiedDate;
        this.GetCheckedOutState(pSharePointDocument.RemoteFileName, pSharePointDocument.DocLibraryFolder, out remoteLastModifiedDate, out bFileFoundOnline);
        if (bFileFoundOnline)
        {
          DateTime localLastModifiedDateTime = File.GetLastWriteTime(pSharePointDocument.LocalFileName);
          bool doesServerHaveNewer;
          if (IsUTCTimeStampDifferent(localLastModifiedDateTime, remoteLastModifiedDate, out doesServerHaveNewer) && doesServerHaveNewer)
          {
            if (ReDownloadOpenFile(pSharePointDocument, remoteLastModifiedDate))
            {
              // Reload the document 
              bResult = true;
            }
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return bResult;
    }

    /// <summary>
    /// Undoes a checkout. Without bSkipIfLocalFileNewer it assumes the file is checked out to this
    /// user and calls the server directly. With it, the server is queried first, and the undo is
    /// skipped when the draft's time differs from the server's at all or the file is not checked
    /// out to this user.
    /// </summary>
    internal bool ReleaseCheckOut(DMSSharePointDocument pSharePointDocument, bool bSkipIfLocalFileNewer)
    {
      bool bResult = false;
      bool badServerCopy = false;

      try
      {
        if (!Login())
        {
          return false;
        }
        ADMSCheckoutState fileCheckoutState = ADMSCheckoutState.ToMe;
        if (bSkipIfLocalFileNewer)
        {
          DateTime remoteDateModified;
          bool bFileFound;
          string libraryFolder = MakeLibraryFolderString(pSharePointDocument.RemoteFileName);
          fileCheckoutState = GetCheckedOutState(pSharePointDocument.RemoteFileName, libraryFolder, out remoteDateModified, out bFileFound);
          DateTime localLastModifiedDateTime = File.GetLastWriteTime(pSharePointDocument.LocalFileName);
          bool onlineHasNewer;
          badServerCopy = IsUTCTimeStampDifferent(localLastModifiedDateTime, remoteDateModified, out onlineHasNewer);
        }
        bool bAttemtpedUndo = false;
        // The undo runs only when its conditions hold, and bAttemtpedUndo separates a failed undo,
        // which is logged, from one that was skipped.
        if (!badServerCopy && fileCheckoutState == ADMSCheckoutState.ToMe)
        {
          DialogSharePointProgress.RunProgress(delegate
          {
            try
            {
              bAttemtpedUndo = true;
              bResult = UndoCheckOutFromSharePoint(pSharePointDocument.RemoteFileName);
            }
            catch (Exception Err)
            {
              PDFUtil.Report.Err(Err);
            }
          }, false);
        }
        if (bResult)
        {
          pSharePointDocument.SetCachedCheckedOutState(ADMSCheckoutState.None);
        }
        else if (bAttemtpedUndo)
        {
          PDFUtil.Report.Err("UndoCheckout failed for file: " + pSharePointDocument.RemoteFileName);
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      if (bResult)
      {
        Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "UndoCheckout");
      }
      return bResult;
    }

    /// <summary>
    /// Queries the server, updates the document's cached state when it changed, and reports whether
    /// the file is checked out to anyone.
    /// </summary>
    internal bool IsCheckedOut(DMSSharePointDocument pSharePointDocument)
    {
      if (!Login())
      {
        return false;
      }

      DateTime lastModified;
      bool bFileFound;
      string libraryFolder = MakeLibraryFolderString(pSharePointDocument.RemoteFileName);
      ADMSCheckoutState cs = GetCheckedOutState(pSharePointDocument.RemoteFileName, libraryFolder, out lastModified, out bFileFound);

      if (cs != pSharePointDocument.GetCheckoutState(false))
      {
        pSharePointDocument.SetCachedCheckedOutState(cs);
      }

      return cs != ADMSCheckoutState.None;
    }

    /// <summary>
    /// pToMe takes precedence over pToSomeoneElse; with neither set, any checkout counts. A failed
    /// login reports false.
    /// </summary>
    internal bool IsCheckedOut(string pRemoteFileName, bool pToMe, bool pToSomeoneElse)
    {
      if (!Login())
      {
        return false;
      }

      DateTime lastModified;
      bool bFileFound;
      string libraryFolder = MakeLibraryFolderString(pRemoteFileName);
      ADMSCheckoutState cs = GetCheckedOutState(pRemoteFileName, libraryFolder, out lastModified, out bFileFound);

      if (pToMe)
      {
        return cs == ADMSCheckoutState.ToMe;
      }
      else if (pToSomeoneElse)
      {
        return cs == ADMSCheckoutState.NotMe;
      }
      else
      {
        return cs != ADMSCheckoutState.None;
      }
    }

    /// <summary>
    /// Used when single step document searches are cancelled due to folders being too large
    /// </summary>
    /// <param name="pRemoteFileName">full remote path of file</param>
    /// <param name="pLibraryFolder"></param>
    /// <param name="pLastModifiedDate"></param>
    /// <param name="pFileFound"></param>
    /// <returns></returns>
    protected ADMSCheckoutState GetCheckedOutState(string pRemoteFileName, string pLibraryFolder, out DateTime pLastModifiedDate, out bool pFileFound)
    {
      // A missing file reports None with MaxValue as its modified time. A found file whose time
      // does not parse gets MinValue from TryParse.
      pLastModifiedDate = default(DateTime);
      pLastModifiedDate = DateTime.MaxValue;

      pFileFound = false;
      try
      {
        string listId;
        DataRow dataRow = GetDocumentDataRow(pRemoteFileName, pLibraryFolder, out listId, false);

        if (dataRow == null)
        {
          return ADMSCheckoutState.None;
        }

        pFileFound = true;

        DateTime.TryParse((string)dataRow[DMSSharePoint.SP_DATA_LAST_MODIFIED], out pLastModifiedDate);
        // For a checked-out file, the login name is compared with checkedOutBy first. Otherwise
        // the display name, resolved once and kept in RealName, decides between ToMe and NotMe.
        if ((string)dataRow[DMSSharePoint.SP_DATA_CHECKED_OUT] == DMSSharePoint.SP_DATA_YES)
        {
          string checkOutUserName = (string)dataRow[DMSSharePoint.SP_DATA_CHECKED_OUT_BY];
          if (MatchesFullUserName(LoginName, Domain, checkOutUserName))
          {
            return ADMSCheckoutState.ToMe;
          }

          if (string.IsNullOrEmpty(RealName))
          {
            string domainCheck = Domain;
            if (string.IsNullOrEmpty(domainCheck) && !this.IsFormsAuthentication)
            {
              if (((string)dataRow[DMSSharePoint.SP_DATA_LAST_MODIFIED_BY]).Contains(@"\"))
              {
                domainCheck = Path.GetDirectoryName((string)dataRow[DMSSharePoint.SP_DATA_LAST_MODIFIED_BY]);
              }
              else
              {
                domainCheck = string.Empty;
              }
            }

            // Forms logins without claims have no directory lookup, so the login name itself
            // stands in as the display name.
            if (IsFormsAuthentication && !m_oDMSConfig.ClaimsSupported)
            {
              this.RealName = LoginName;
            }
            else if (!CannotQueryUserGroup)
            {
              this.QueryUserRealName(LoginName, domainCheck);
            }
          }

          if (checkOutUserName == RealName)
          {
            return ADMSCheckoutState.ToMe;
          }
          else
          {
            return ADMSCheckoutState.NotMe;
          }
        }
        else
        {
          return ADMSCheckoutState.None;
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return ADMSCheckoutState.None;
    }

    /// <summary>
    /// Used to convert remote path to the path pattern expected by 'GetDocumentDataRow' which includes the root site name as its first folder
    /// </summary>
    /// <param name="pRemoteFileName"></param>
    /// <returns></returns>
    private string MakeLibraryFolderString(string pRemoteFileName)
    {
      try
      {
        string strPath = string.Empty;
        //Remove the site path from the beginning of the file path.
        if (pRemoteFileName.StartsWith(DataSource, StringComparison.OrdinalIgnoreCase))
        {
          strPath = Path.GetDirectoryName(pRemoteFileName.Substring(DataSource.Length));
        }
        // A path outside DataSource, or a file directly under the site, gives an empty string; any
        // exception gives null.
        if (string.IsNullOrEmpty(strPath))
        {
          return strPath; //this is definitely not a valid folder path...
        }
        return strPath.Trim('\\').Replace("\\", "/");
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Finds the list ID of the path's root library, loads that library's metadata schema once,
    /// then fetches items: several named files, the whole folder, or one file by name. Returns null
    /// when login fails.
    /// </summary>
    protected List<XmlNode> GetXmlItemsList(string pRemoteFileName, string pLibraryFolder, out string pListId, bool bShowProgressDlg, List<string> pFileNames = null)
    {
      //The path structure expected by the SP Lists web service call will vary according to which service entry point is made contact through (SharePoint site RootWeb path vs /sites/. Caching these values (this type of data isn't too transient anyway).
      pListId = null;

      if (!Login())
      {
        return null;
      }

      String rootLibrary = GetRootLibraryNameFromPath(pLibraryFolder, DMSConfig.HiddenLibraryStr);
      var rootLibraries = GetLibraryNamesFromSite(false);
      var lowerCasesLibrariesNames = new Dictionary<string, string>();
      foreach (var name in rootLibraries.Keys)
      {
        lowerCasesLibrariesNames.Add(name.ToLower(), name);
      }
      // The library name is matched case-insensitively against the site's libraries. A root
      // library that is not among them throws KeyNotFoundException to the caller.
      pListId = rootLibraries[lowerCasesLibrariesNames[rootLibrary.ToLower()]];
      var fullLibraries = GetLibraryNamesFromSite(true);
      // The schema is parsed with the full list of site lists, so lookup fields that point at
      // lists outside the libraries can still be matched.
      TryParseMetaDataSchema(pListId, pLibraryFolder, fullLibraries);
      if (pFileNames != null)
      {
        return GetItems(pListId, bShowProgressDlg, pLibraryFolder, null, pFileNames);
      }
      else if (string.IsNullOrEmpty(pRemoteFileName))
      {
        return GetItems(pListId, bShowProgressDlg, pLibraryFolder);
      }
      else
      {
        return GetItems(pListId, bShowProgressDlg, pLibraryFolder, Path.GetFileName(pRemoteFileName));
      }
    }

    /// <summary>
    /// Resolves the current user's display name into RealName. It tries several spellings of the
    /// account name against the UserGroup service, and falls back to the site's full user list. Any
    /// final failure stops further lookups for this instance.
    /// </summary>
    internal void QueryUserRealName(string pLoginName, string pDomainName)
    {
      string userGroupName = string.Empty;
      try
      {
        string logonMachine = string.Empty;

        if (string.IsNullOrEmpty(pLoginName))
        {
          RealName = null;
          return;
        }
        try
        {
          IPAddress dummyIPAddress = null;
          // An IP address as the domain is turned into its DNS host name; a failed lookup keeps
          // the text unchanged.
          if (IPAddress.TryParse(pDomainName, out dummyIPAddress))
          {
            logonMachine = Dns.GetHostEntry(pDomainName).HostName; //translates an IP address into the machine's host name
          }
          else
          {
            logonMachine = pDomainName;
          }
        }
        catch
        {
          logonMachine = pDomainName;
        }
        // The candidate account is "machine\login", with stray backslashes trimmed when either
        // part is empty.
        userGroupName = string.Format("{0}\\{1}", logonMachine, pLoginName).Trim(new char[] { '\\' });

        XmlElement nUserGroupNode = null;
        XmlElement allUsersGroupNode = null;
        string claimsEmployeePrefix = "i:0#.w|";

        // With default credentials on versions after 2007, the service returns the current user
        // directly, so no name guessing is needed.
        if (this.UseDefaultCredentials && m_eSharePointVersion > SharePointVersion.SP_2007)
        {
          nUserGroupNode = (XmlElement)m_oUserGroupSvc.GetCurrentUserInfo();
        }
        else
        {
          try
          {
            nUserGroupNode = (XmlElement)m_oUserGroupSvc.GetUserInfo(userGroupName);
          }
          catch (Exception Err)
          {
            // Fallbacks after the plain account name fails. An '@' name is tried without its part
            // after the last '@', then with '@' mapped to '_'. A dotted domain is tried with only
            // its first label.
            try
            {
              //"domain\user" attempt failed
              if (userGroupName.Contains("@"))
              {
                try
                {
                  //"user@domain" attempt failed
                  String userGroupSimpleName = userGroupName.Substring(0, userGroupName.LastIndexOf("@"));
                  nUserGroupNode = (XmlElement)m_oUserGroupSvc.GetUserInfo(userGroupSimpleName);
                  userGroupName = userGroupSimpleName;
                }
                catch (Exception)
                {
                }
                if (nUserGroupNode == null)
                {
                  userGroupName = userGroupName.Replace("@", "_"); //users account may be remapped...  This is a hack fix that should be used when email addresses are being used as login names in place of windows-based logins (and which do not match the email address).
                  nUserGroupNode = (XmlElement)m_oUserGroupSvc.GetUserInfo(userGroupName);
                }
              }
              else if (logonMachine.Contains("."))
              {
                userGroupName = string.Format("{0}\\{1}", logonMachine.Substring(0, logonMachine.IndexOf(".")), pLoginName);
                nUserGroupNode = (XmlElement)m_oUserGroupSvc.GetUserInfo(userGroupName);
              }
              else
              {
                // Rethrown into the catch below, which tries the claims form of the name and then
                // the full site user list before giving up.
                throw Err;
              }
            }
            catch
            {
              //If the current call doesn't support claims, retry with it added
              try
              {                
                  // The claims prefix is prepended to the same account name.
                  nUserGroupNode = (XmlElement)m_oUserGroupSvc.GetUserInfo(claimsEmployeePrefix + userGroupName);

              }
              catch (Exception)
              {

                // Before failing entirely, fall back to the site's full user collection.
                try
                {
                  // Only if every single-user attempt fails is the site's full user collection
                  // fetched and searched below.
                  allUsersGroupNode = (XmlElement)m_oUserGroupSvc.GetUserCollectionFromSite();
                }
                catch (Exception)
                {
                  // Rethrowing the first error reaches the outer catch, which falls back to the
                  // account name.
                  throw (Err);
                }

              }

            }
          }
        }
        if (APreferences.Keg.DMSSharePointXmlDebug && nUserGroupNode != null)
        {
          DumpXmlToFile(nUserGroupNode, "UserGroupOutput", true);
        }
        XmlDocument oDoc = new XmlDocument();
        string prefix = "";
        string tempName = "";
        bool bAllUsersQueryResult = allUsersGroupNode != null;
        bool bSingleUserBAD = false;
        string tName = string.Empty;

        XmlNodeList listOfAttributes = null;
        // The site-wide reply nests users one level deeper than a single-user reply, hence the
        // extra ChildNodes level.
        if (bAllUsersQueryResult)
        {
          oDoc.LoadXml(allUsersGroupNode.InnerXml);
          listOfAttributes = oDoc.ChildNodes[0].ChildNodes;
        }
        else
        {
          if (nUserGroupNode != null)
          {
            oDoc.LoadXml(nUserGroupNode.InnerXml);
          }
          listOfAttributes = oDoc.ChildNodes;
        }
        string userNamePossibility = string.Empty;
        int userCount = 0;
        for (int i = 0; i < listOfAttributes.Count; i++)
        {
          XmlAttributeCollection attributeCollection = listOfAttributes[i].Attributes;
          bool found = false;
          foreach (XmlAttribute attribute in attributeCollection)
          {
            tName = attribute.Name;
            switch (tName)
            {
              // Claims-style names are cut after the last '|' and then after the last ':', so
              // "a|b:user" leaves "user". An exact match of the whole candidate ends the search. A
              // name ending in the login, or in the login's part before '@', counts as one
              // possible match.
              case SP_USER_LOGIN_NAME:
                {
                  tempName = attribute.Value;
                  if (tempName.Contains("|"))
                  {
                    tempName = tempName.Substring(tempName.LastIndexOf("|") + 1);
                  }
                  if (tempName.Contains(":"))
                  {
                    tempName = tempName.Substring(tempName.LastIndexOf(":") + 1);
                  }
                  if (string.Compare(tempName, userGroupName, true) == 0)
                  {
                    bSingleUserBAD = true;
                  }
                  else if (tempName.EndsWith(pLoginName))
                  {
                    found = true;
                  }
                  else if (pLoginName.Contains("@") && tempName.EndsWith(pLoginName.Substring(0, pLoginName.LastIndexOf("@"))))
                  {
                    found = true;
                  }
                  break;
                }
              // Name holds the display name. It pairs with the same entry's login because the
              // entry is judged only after all its attributes have been read.
              case "Name":
                {
                  prefix = attribute.Value;
                  break;
                }
            }
          }
          if (bSingleUserBAD)
          {
            break;
          }
          if (found)
          {
            userNamePossibility = prefix;
            userCount++;
          }
        } //endOfPerUserLoop
        // The display name is taken from the last Name read when the single-user reply is trusted
        // or an exact match was found. Otherwise only a single loose match is accepted, and zero
        // or several matches leave RealName unchanged.
        if ((this.UseDefaultCredentials && m_eSharePointVersion > SharePointVersion.SP_2007) || bSingleUserBAD)
        {
          this.RealName = prefix;
        }
        else
        {
          if (userCount == 1)
          {
            this.RealName = userNamePossibility;
          }

        }
      }

      catch (Exception)
      {
        // A failed lookup disables further lookups for this instance and falls back to the
        // candidate account name.
        this.CannotQueryUserGroup = true;
        PDFUtil.Report.Err("NOTE: some SharePoint files checked out to you may show as locked due to restrictions on querying the site for your RealName attribute.");

        this.RealName = userGroupName;
      }
    }

    internal bool MatchesFullUserName(string pLoginUser, string pDomain, string pCompareToUser)
    {
      string loginUserLower = pLoginUser.ToLower();
      string compareToUserLower = pCompareToUser.ToLower();
      if (string.IsNullOrEmpty(pDomain))
      {
        if (loginUserLower == compareToUserLower)
        {
          return true;
        }
      }
      else
      {
        string domainLower = pDomain.ToLower();
        if (string.Format("{0}\\{1}", domainLower, loginUserLower) == compareToUserLower)
        {
          return true; //full-domain match
        }
        if (loginUserLower.Contains("@"))
        {
          loginUserLower = loginUserLower.Replace("@", "_");
          if (string.Format("{0}\\{1}", domainLower, loginUserLower) == compareToUserLower)
          {
            return true; //mapped email match
          }
        }
        if (domainLower.Contains(".") && string.Format("{0}\\{1}", domainLower.Substring(0, domainLower.IndexOf(".")), loginUserLower) == compareToUserLower)
        {
          return true; //sub-domain insensitive match
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the site's list collection, from the cache when caching is on. The call can run
    /// inside a progress dialog. Errors propagate to the caller, which InitializeListServiceClient
    /// uses to classify the site.
    /// </summary>
    internal XmlElement GetListCollection(bool bShowProgressDlg)
    {
      XmlElement enumListsResult = null;
      string exceptionMessage = string.Empty;
      DateTime methodStart = DateTime.Now;
      bool returningCachedResult = true;
      try
      {
        // The cache is used only while the factory flag is set, so turning the flag off forces a
        // fresh call even when a cached value exists.
        if (m_oDMSConfig.DMSFactory.CacheListsFlag && m_oListCollectionInfoCache != null)
        {
          return m_oListCollectionInfoCache;
        }

        returningCachedResult = false;
        if (APreferences.Keg.DMSSharePointExtraLogging)
        {
          PDFUtil.Report.Err("Beginning SP Lists.GetListCollection() call...");
        }
        if (bShowProgressDlg)
        {
          DialogSharePointProgress.RunProgress(delegate
          {
            try
            {
              enumListsResult = (XmlElement)ListsSvc.GetListCollection();
            }
            catch (Exception Err)
            {
              exceptionMessage = Err.Message;
            }
          }, m_bHideConnectionDialog);
        }
        else
        {
          enumListsResult = (XmlElement)ListsSvc.GetListCollection();
        }
        // An error caught inside the progress delegate is rethrown here as a
        // MessageSecurityException carrying only the message, so callers see failures on both
        // paths the same way.
        if (!string.IsNullOrEmpty(exceptionMessage))
        {
          throw new MessageSecurityException(exceptionMessage);
        }
        bool bLocalDebug = APreferences.Keg.DMSSharePointXmlDebug;
        APreferences.Keg.DMSSharePointXmlDebug = bLocalDebug;
        if (enumListsResult != null && bLocalDebug)
        {
          DumpXmlToFile(enumListsResult, "ListCollection", true);
        }
        // The result is stored only while caching is on, so a cache filled before
        // ClearFileInformationCache is never reused afterwards.
        if (m_oDMSConfig.DMSFactory.CacheListsFlag)
        {
          m_oListCollectionInfoCache = enumListsResult;
        }
      }
      finally
      {
        if (APreferences.Keg.DMSSharePointExtraLogging && !returningCachedResult)
        {
          var methodDuration = DateTime.Now.Subtract(methodStart);
          PDFUtil.Report.Err(string.Format("Ending SP List.GetListCollection() call... (duration: {0:0.000} sec)", methodDuration.TotalSeconds));
        }
      }
      
      return enumListsResult;
    }

    /// <summary>
    /// Builds a CAML query, view fields and options, then fetches every page. Without
    /// pMetaLookupField the where clause targets a file list, one file, or the browse filter. With
    /// it, only ID and the lookup field are requested, for lookup choice lists. Returns null when
    /// the Lists service is not bound or the query fails.
    /// </summary>
    internal List<XmlNode> GetItems(string pListGuid, bool bShowProgressDlg, string pFolder, string pFileToGet = null, List<string> pFileList = null, string pMetaLookupField = null)
    {
      if (ListsSvc == null)
      {
        return null;
      }

      List<XmlNode> items = null;
      DateTime methodStart = DateTime.Now;
      if (APreferences.Keg.DMSSharePointExtraLogging)
      {
        PDFUtil.Report.Err("Beginning SP Lists.GetItems() call...");
      }
      try
      {
        XmlDocument xDoc = new XmlDocument();
        XmlElement listQuery = xDoc.CreateElement("Query");
        XmlElement listViewFields = xDoc.CreateElement("ViewFields");
        XmlElement saferListViewFields = xDoc.CreateElement("ViewFields");
        XmlElement listQueryOptions = xDoc.CreateElement("QueryOptions");
        XmlElement saferListQueryOptions = xDoc.CreateElement("QueryOptions");

        string fileNameFieldRef = "'FileLeafRef'";
        // Versions after 2007 match file names on LinkFilename; 2007 uses FileLeafRef.
        if (m_eSharePointVersion > SharePointVersion.SP_2007)
        {
          fileNameFieldRef = "\"LinkFilename\"";
        }

        if (pMetaLookupField == null)
        {
          if (pFileList != null)
          {
            // For n names the query opens n−1 Or elements, writes the first Eq, then closes one Or
            // after each later Eq. Three names give Or(Or(Eq a, Eq b), Eq c), which CAML needs
            // because Or takes exactly two children.
            StringBuilder whereClause = new StringBuilder();
            whereClause.Append("<Where>");
            for (int i = 1; i < pFileList.Count; i++)
            {
              whereClause.Append("<Or>");
            }
            whereClause.Append(string.Format("<Eq><FieldRef Name={0} /><Value Type='Text'>{1}</Value></Eq>", fileNameFieldRef, EscapeIllegalXML(pFileList[0])));
            for (int i = 1; i < pFileList.Count; i++)
            {
              whereClause.Append(string.Format("<Eq><FieldRef Name={0} /><Value Type='Text'>{1}</Value></Eq></Or>", fileNameFieldRef, EscapeIllegalXML(pFileList[i])));
            }
            whereClause.Append("</Where>");
            listQuery.InnerXml = whereClause.ToString();
          }
          else if (!string.IsNullOrEmpty(pFileToGet))
          {
            listQuery.InnerXml = string.Format("<Where><Eq><FieldRef Name={0} /><Value Type='Text'>{1}</Value></Eq></Where>", fileNameFieldRef, EscapeIllegalXML(pFileToGet));
          }
          else if (m_eBrowseFilterType == DMSFileFilterType.PDF)
          {
            // Browse filters always keep folders in the results, so the dialog can still navigate
            // into subfolders.
            listQuery.InnerXml = "<Where><Or><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>bex</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>pdf</Value></Eq></Or></Where>";
          }
          else if (m_eBrowseFilterType == DMSFileFilterType.Image)
          {
            listQuery.InnerXml = "<Where><Or><Or><Or><Or><Or><Or><Or><Or><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>png</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>tif</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>tiff</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpg</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpeg</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpe</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jfif</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>gif</Value></Eq></Or><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>bmp</Value></Eq></Or></Where>";
          }
          else if (m_eBrowseFilterType == DMSFileFilterType.Custom && !string.IsNullOrEmpty(m_sCustomFileFilter))
          {
            listQuery.InnerXml = "<Where><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq>" + string.Format("<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>{0}</Value></Eq></Or></Where>", m_sCustomFileFilter);
          }
        }

        // The safer query asks only for the fields listed below, with mandatory columns off. The
        // full query leaves view fields empty, so the server returns its default set, including
        // custom metadata. Single-file queries use the full form; lookups always use the safer
        // one; browsing uses it unless the always-get-metadata preference is on.
        bool useSaferQuery = pMetaLookupField != null || (string.IsNullOrEmpty(pFileToGet) && !APreferences.Keg.DMSSharePointAlwaysGetMetadata);

        if (pMetaLookupField == null)
        {
          // These fields feed the document rows: names, types, dates, authors, checkout user,
          // size, version and title.
          EnableListViewField(xDoc, saferListViewFields, "ContentType");
          EnableListViewField(xDoc, saferListViewFields, "ContentTypeId");
          EnableListViewField(xDoc, saferListViewFields, SP_USER_ID);
          EnableListViewField(xDoc, saferListViewFields, "FileDirRef");
          EnableListViewField(xDoc, saferListViewFields, "LinkFilename");
          EnableListViewField(xDoc, saferListViewFields, "File_x0020_Type");
          EnableListViewField(xDoc, saferListViewFields, "Created");
          EnableListViewField(xDoc, saferListViewFields, "Created_x0020_By");
          EnableListViewField(xDoc, saferListViewFields, "Author");
          EnableListViewField(xDoc, saferListViewFields, "Modified");
          EnableListViewField(xDoc, saferListViewFields, "Modified_x0020_By");
          EnableListViewField(xDoc, saferListViewFields, "Editor");
          EnableListViewField(xDoc, saferListViewFields, "CheckoutUser");
          EnableListViewField(xDoc, saferListViewFields, "FileSizeDisplay");
          EnableListViewField(xDoc, saferListViewFields, "_UIVersionString");
          EnableListViewField(xDoc, saferListViewFields, "Title");
        }
        else
        {
          EnableListViewField(xDoc, saferListViewFields, SP_USER_ID);
          if (pMetaLookupField != SP_USER_ID)
          {
            EnableListViewField(xDoc, saferListViewFields, pMetaLookupField);
          }
        }

        XmlElement viewAttributes = xDoc.CreateElement("ViewAttributes");
        XmlElement saferViewAttributes = xDoc.CreateElement("ViewAttributes");
        // RecursiveAll returns items from every subfolder. Without it, the Folder option added
        // below limits results to pFolder.
        if (APreferences.Keg.DMSSharePointLegacyRecursiveQuery)
        {
          viewAttributes.SetAttribute("Scope", "RecursiveAll");
          saferViewAttributes.SetAttribute("Scope", "RecursiveAll");
        }
        listQueryOptions.AppendChild(viewAttributes);
        saferListQueryOptions.AppendChild(saferViewAttributes);
        // Dates are requested in UTC on both option sets, which the timestamp comparisons rely on.
        saferListQueryOptions.InnerXml += "<IncludeMandatoryColumns>False</IncludeMandatoryColumns>";
        listQueryOptions.InnerXml += "<DateInUtc>TRUE</DateInUtc>";
        saferListQueryOptions.InnerXml += "<DateInUtc>TRUE</DateInUtc>";
        if (!APreferences.Keg.DMSSharePointLegacyRecursiveQuery)
        {
          listQueryOptions.InnerXml += EscapeIllegalXML(string.Format("<Folder>{0}</Folder>", pFolder));
          saferListQueryOptions.InnerXml += EscapeIllegalXML(string.Format("<Folder>{0}</Folder>", pFolder));
        }

        // Paging elements are attached now, so GetItemsHelper can write the next-page position
        // into them between calls.
        XmlElement listQueryPaging = xDoc.CreateElement("Paging");
        XmlElement saferListQueryPaging = xDoc.CreateElement("Paging");
        listQueryOptions.AppendChild(listQueryPaging);
        saferListQueryOptions.AppendChild(saferListQueryPaging);

        // The safer elements replace both arguments, so the helper's threshold retry repeats the
        // same query.
        if (useSaferQuery)
        {
          listQueryOptions = saferListQueryOptions;
          listViewFields = saferListViewFields;
        }

        if (bShowProgressDlg)
        {
          DialogSharePointProgress.RunProgress(delegate
          {
            try
            {
              items = GetItemsHelper(pListGuid, listQuery, listViewFields, saferListViewFields, listQueryOptions, saferListQueryOptions, listQueryPaging, saferListQueryPaging);
            }
            catch (Exception Err)
            {
              PDFUtil.Report.Err(Err);
            }
          }, m_bHideConnectionDialog);
        }
        else
        {
          items = GetItemsHelper(pListGuid, listQuery, listViewFields, saferListViewFields, listQueryOptions, saferListQueryOptions, listQueryPaging, saferListQueryPaging);
        }

        if (items != null && APreferences.Keg.DMSSharePointXmlDebug)
        {
          for (int pageIndex = 0; pageIndex < items.Count; pageIndex++)
          {
            DumpXmlToFile(items[pageIndex], string.Format("ListItems_p{0}", pageIndex + 1), false);
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      finally
      {
        if (APreferences.Keg.DMSSharePointExtraLogging)
        {
          var methodDuration = DateTime.Now.Subtract(methodStart);
          PDFUtil.Report.Err(string.Format("Ending SP List.GetItems() call... (duration: {0:0.000} sec)", methodDuration.TotalSeconds));
        }
      }
      return items;
    }

    /// <summary>
    /// Fetches page after page until the reply has no next-page position. A lookup-threshold fault
    /// is retried with the safer fields, and any other failure is retried once with no query and no
    /// view fields. Returns null when no page was obtained.
    /// </summary>
    private List<XmlNode> GetItemsHelper(string pListGuid, XmlElement listQuery, XmlElement listViewFields, XmlElement saferListViewFields, XmlElement listQueryOptions, XmlElement saferListQueryOptions, XmlElement listQueryPaging, XmlElement saferListQueryPaging)
    {
      List<XmlNode> pages = null;
      XmlNode currentPage = null;
      // The page size comes from the rows-per-page preference.
      string rowLimit = APreferences.Keg.DMSSharePointRowsPerPage.ToString();
      bool hasMorePages = false;
      bool queryFailed = false;
      do
      {
        try
        {
          if (pListGuid != null)
          {
            currentPage = ListsSvc.GetListItems(pListGuid, string.Empty, listQuery, listViewFields, rowLimit, listQueryOptions, null);
          }
        }
        catch (SoapException soapErr)
        {
          // Only the lookup-threshold fault is retried with the safer fields; other SOAP faults
          // fall through to the unrestricted retry.
          if (soapErr.Detail != null && !string.IsNullOrEmpty(soapErr.Detail.InnerText) && soapErr.Detail.InnerText.Contains("exceeds the lookup column threshold"))
          {
            currentPage = ListsSvc.GetListItems(pListGuid, string.Empty, listQuery, saferListViewFields, rowLimit, saferListQueryOptions, null);
            if (!m_bLoggedExceedColumnThresholdWarning)
            {
              PDFUtil.Report.Err("Warning:  Some SharePoint metadata may be unavailable because the number of lookup columns in the library exceeds the lookup column threshold enforced by the administrator");
              m_bLoggedExceedColumnThresholdWarning = true;
            }
          }
          else
          {
            queryFailed = true;
          }
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
          queryFailed = true;
        }

        if (queryFailed)
        {
          try
          {
            //retry without any query or view field restrictions
            if (!string.IsNullOrEmpty(listQuery.InnerXml) || !string.IsNullOrEmpty(listViewFields.InnerXml))
            {
              // The emptied query and view fields stay empty for any later pages of the same call.
              listQuery.InnerXml = "";
              listViewFields.InnerXml = "";
              currentPage = ListsSvc.GetListItems(pListGuid, string.Empty, listQuery, listViewFields, rowLimit, listQueryOptions, null);
            }
          }
          catch (Exception Err)
          {
            PDFUtil.Report.Err(Err);
          }
        }

        hasMorePages = false;
        if (currentPage != null)
        {
          try
          {
            if (pages == null)
            {
              pages = new List<XmlNode>();
            }
            pages.Add(currentPage);
            // The second child of the reply carries ListItemCollectionPositionNext when more rows
            // remain. Copying it into both paging elements makes the next request return the
            // following page.
            foreach (XmlAttribute attribute in currentPage.FirstChild.NextSibling.Attributes)
            {
              if (attribute.Name == "ListItemCollectionPositionNext")
              {
                listQueryPaging.SetAttribute("ListItemCollectionPositionNext", attribute.Value);
                saferListQueryPaging.SetAttribute("ListItemCollectionPositionNext", attribute.Value);
                hasMorePages = true;
                break;
              }
            }
          }
          catch (Exception Err)
          {
            PDFUtil.Report.Err(Err);
          }
        }
      } while (hasMorePages);
      return pages;
    }

    private void EnableListViewField(XmlDocument pXmlDoc, XmlElement pListViewFields, string pFieldToEnable)
    {
      XmlElement fieldRef = pXmlDoc.CreateElement("FieldRef");
      fieldRef.SetAttribute("Name", pFieldToEnable);
      pListViewFields.AppendChild(fieldRef);
    }

    /// <summary>
    /// Gives the first folder of a library path. For "/lib/sub/x.pdf" it returns "lib". A hidden
    /// prefix is stripped before splitting, and again from the result when selective trimming is
    /// on. Null or empty input is returned unchanged.
    /// </summary>
    internal static string GetRootLibraryNameFromPath(string pPath, string pHiddenPathSegment)
    {
      if (string.IsNullOrEmpty(pPath))
      {
        return pPath;
      }

      pPath = pPath.Trim('/');

      if (!string.IsNullOrEmpty(pHiddenPathSegment) && pPath.StartsWith(pHiddenPathSegment))
      {
        pPath = pPath.Substring(pHiddenPathSegment.Length);
      }

      string rootFolder = string.Empty;
      int pos = pPath.IndexOf("/");
      if (pos > 0)
      {
        rootFolder = pPath.Substring(0, pos);
      }
      else
      {
        pos = pPath.IndexOf("\\");
        if (pos > 0)
        {
          rootFolder = pPath.Substring(0, pos);
        }
        else
        {
          rootFolder = pPath; //already just the folder name with no nesting
        }
      }

      if (DMSSharePoint.SelectivelyTrimHiddenPath && !string.IsNullOrEmpty(pHiddenPathSegment) && rootFolder.StartsWith(pHiddenPathSegment))
      {
        rootFolder = rootFolder.Substring(pHiddenPathSegment.Length);
      }

      return rootFolder;
    }
    
    /// <summary>
    /// Gives the library-and-folder part of a path. "lib/sub/x.pdf" gives "lib/sub", and a path
    /// without an extension is returned as is. The hidden prefix is removed only when selective
    /// trimming is off.
    /// </summary>
    internal static string GetLibraryNameAndFolderFromPath(string pPath, string pHiddenPathSegment)
    {
      if (string.IsNullOrEmpty(pPath))
      {
        return pPath;
      }

      pPath = pPath.Trim('/');

      if (!DMSSharePoint.SelectivelyTrimHiddenPath && !string.IsNullOrEmpty(pHiddenPathSegment) && pPath.StartsWith(pHiddenPathSegment))
      {
        pPath = pPath.Replace(pHiddenPathSegment, string.Empty);
      }

      if (Path.HasExtension(pPath))
      {
        return Path.GetDirectoryName(pPath).Replace("\\", "/");
      }

      return pPath;
    }

    internal static string GetRootLibraryNameFromPathWithProtocol(string pPath)
    {
      if (string.IsNullOrEmpty(pPath))
      {
        return pPath;
      }

      string protocol = string.Empty;

      if (pPath.StartsWith("http://"))
      {
        protocol = "http://";
        pPath = pPath.Substring(7);
      }
      else if (pPath.StartsWith("https://"))
      {
        protocol = "https://";
        pPath = pPath.Substring(8);
      }

      pPath = pPath.Trim('/');

      int pos = pPath.IndexOf("/");
      if (pos > 0)
      {
        return protocol + pPath.Substring(0, pos);
      }
      else
      {
        pos = pPath.IndexOf("\\");
        if (pos > 0)
        {
          return protocol + pPath.Substring(0, pos);
        }
        else
        {
          return protocol + pPath; //already just the folder name with no nesting
        }
      }
    }
    
    /// <summary>
    /// Queries the version list inside a progress dialog and shows the history dialog. Nothing is
    /// shown when login fails or the query returns null.
    /// </summary>
    internal void ShowVersionTable(DMSSharePointDocument pSharePointDocument)
    {
      try
      {
        if (!Login())
        {
          return;
        }

        DataTable versionData = null;
        DialogSharePointProgress.RunProgress(delegate
        {
          versionData = this.QueryVersions(pSharePointDocument.RemoteFileName);
        }, false);
        if (versionData != null)
        {
          DialogSharePointVersionHistory dsvh = new DialogSharePointVersionHistory(this, versionData, pSharePointDocument.RemoteFileName, pSharePointDocument.GetCheckoutState(true));
          dsvh.ShowDialog(this.ParentForm);
          Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "VersionHistory");
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
    }

    internal DataTable QueryVersions(string pFileName)
    {
      return QueryVersions(pFileName, null);
    }

    /// <summary>
    /// Downloads one old version to a free temp name and opens it. PDFs open directly, images are
    /// converted to PDF, and .bex, .bfx, .fdf and other types return null.
    /// </summary>
    internal Document ViewOldVersion(string pOnlinePath, string pVersion)
    {
      Document pdfDocResult = null;
      try
      {
        if (!Login())
        {
          return null;
        }

        string tempDirStr = System.IO.Path.GetTempPath();
        string suffix = string.Empty;
        string oldVerFileName = string.Empty;

        //use pSrc.Name + pVersion + tempgenid as temp filename
        int c = 0;
        // Finds a free temp name. The first try is name_version.ext, then name_version_1.ext,
        // name_version_2.ext and so on, giving up after about a thousand tries.
        do
        {
          if (c++ > 1000)
          {
            break;
          }

          oldVerFileName = System.IO.Path.Combine(tempDirStr, string.Format("{0}_{1}{2}{3}", Path.GetFileNameWithoutExtension(pOnlinePath), pVersion, suffix, System.IO.Path.GetExtension(pOnlinePath)));
          suffix = string.Format("_{0}", c);
        }
        while (System.IO.File.Exists(oldVerFileName));

        bool bDownloadedFile = false;
        string sErrorMessage = string.Empty;
        DialogSharePointProgress.RunProgress(delegate
        {
          bDownloadedFile = DownloadFile(oldVerFileName, pOnlinePath, DateTime.Now, null, out sErrorMessage);
        }, false);

        if (bDownloadedFile)
        {
          //Open old version

          switch (Path.GetExtension(pOnlinePath).ToLower())
          {
            case ".pdf":
              Documents.DocumentOpenResultEnu dore;
              pdfDocResult = Redline.Core.Documents.Open(oldVerFileName, out dore);
              break;
            case ".bex":
            case ".bfx":
            case ".fdf":
              return null;
            case ".png":
            case ".bmp":
            case ".dib":
            case ".jpg":
            case ".jpe":
            case ".gif":
            case ".tif":
            case ".jpeg":
            case ".jfif":
            case ".tiff":
              //Convert to image and open
              pdfDocResult = Mirilix.Framework.Printing.ImageToPDFProgress.Convert(true, false, true, true, oldVerFileName);
              break;
            default:
              //Unsupported file type
              return null;
          }

          if (pdfDocResult != null)
          {
            Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "ViewedOldVersion");
          }
          return pdfDocResult;
        }
        else
        {
          //failed to open old version
          PDFUtil.Report.Err(string.Format("Problem accessing version {0} of file {1}", pVersion, Path.GetFileName(oldVerFileName)));
          if (!string.IsNullOrEmpty(sErrorMessage))
          {
            _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStrSharePointFailedToDownload, sErrorMessage));
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return null;
    }

    /// <summary>
    /// Virtual so subclasses can restore another way. Returns false when the service call or
    /// reading its XML throws, and innerXml is then null.
    /// </summary>
    protected virtual bool DoRestoreOldVersion(string pCurFileName, string pVersion, out string innerXml)
    {
      XmlElement enumEleRet = null;
      string innerXmlStr = null;
      DialogSharePointProgress.RunProgress(delegate
      {
        try
        {
          enumEleRet = (XmlElement)m_oVersionsSvc.RestoreVersion(pCurFileName, pVersion);
          innerXmlStr = enumEleRet.InnerXml;
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
        }
      }, false);
      innerXml = innerXmlStr;
      return enumEleRet != null;
    }

    /// <summary>
    /// Restores a version and decides whether the restore produced a newer latest version than the
    /// one held when the file was checked out. Only then is the open document re-downloaded and
    /// true returned.
    /// </summary>
    internal bool RestoreOldVersion(string pCurFileName, string pVersion, string pLatestVersion, string pLatestVersionDate, out DataTable pNewQueryData)
    {
      pNewQueryData = null;
      //prefer this method to QueryVersions since we can get a result from both in a single call
      string innerXmlStr;
      if (!DoRestoreOldVersion(pCurFileName, pVersion, out innerXmlStr))
      {
        return false;
      }

      //build a datatable out of the innerxml result
      pNewQueryData = QueryVersions(pCurFileName, innerXmlStr); //throws error if not working.

      bool bIsLatestVersion = false;
      DateTime restoredVerCreated = DateTime.MinValue;
      DateTime originallyCheckedOutVerCreated = DateTime.MinValue;
      bool restoredVerParsed;
      Version latestServerVersion;
      // Version.TryParse needs at least two components, so a plain "10" does not parse and every
      // row skips the number test.
      restoredVerParsed = Version.TryParse(pLatestVersion, out latestServerVersion);

      foreach (DataRow r in pNewQueryData.Rows)
      {
        string versionString = (string)r[SP_VERSIONDATA_VERSION];
        Version restoredVersion;
        // A version number above the previous latest means the restore created a new version, for
        // example restoring 9.0 when 9.0 was latest produces 10.0.
        if (restoredVerParsed && Version.TryParse(versionString, out restoredVersion) && restoredVersion.CompareTo(latestServerVersion) > 0)
        {
          bIsLatestVersion = true; //checked out version had v.9 restored and new v.10 is most up to date version
          break;
        }

        // Failing that, the first row marked latest decides by date. Its creation time must be
        // later than the previous latest date, and an unparsable date leaves the answer false.
        if ((string)r[SP_VERSIONDATA_IS_LATEST] == SP_DATA_YES)
        {
          DateTime.TryParse((string)r[SP_VERSIONDATA_CREATED], out restoredVerCreated);
          DateTime.TryParse(pLatestVersionDate, out originallyCheckedOutVerCreated);
          if (restoredVerCreated == DateTime.MinValue || originallyCheckedOutVerCreated == DateTime.MinValue)
          {
            //can't determine if restored version is bigger/later (equal can happen as well)
          }
          else
          {
            bIsLatestVersion = restoredVerCreated > originallyCheckedOutVerCreated;
          }
          break;
        }
      }

      if (bIsLatestVersion)
      {
        //load in the modified content of the restored version (assumes document is checked out to current user if not new)
        foreach (Document openDoc in Redline.Core.Documents)
        {
          if (openDoc.DMSDocument != null)
          {
            if (string.Compare(openDoc.DMSDocument.RemoteFileName, pCurFileName, true) == 0)
            {

              Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "RestoredOldVersion");
              this.ReDownloadOpenFile(openDoc.DMSDocument as DMSSharePointDocument, restoredVerCreated);
              break;
            }
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Virtual counterpart of DoRestoreOldVersion for deletion, with the same failure reporting.
    /// </summary>
    protected virtual bool DoDeleteOldVersion(string pCurFileName, string pVersion, out string innerXml)
    {
      XmlElement enumEleRet = null;
      string innerXmlStr = null;
      DialogSharePointProgress.RunProgress(delegate
      {
        try
        {
          enumEleRet = (XmlElement)m_oVersionsSvc.DeleteVersion(pCurFileName, pVersion);
          innerXmlStr = enumEleRet.InnerXml;
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
        }
      }, false);
      innerXml = innerXmlStr;
      return enumEleRet != null;
    }

    /// <summary>
    /// Deletes a version and reports success only when that version no longer appears in the
    /// returned data.
    /// </summary>
    internal bool DeleteOldVersion(string pCurFileName, string pVersion, out DataTable pNewQueryData)
    {
      pNewQueryData = null;
      //prefer this method to QueryVersions since we can get a result from both in a single call
      string innerXmlStr;
      if (!DoDeleteOldVersion(pCurFileName, pVersion, out innerXmlStr))
      {
        return false;
      }
      //build a datatable out of the innerxml result
      pNewQueryData = QueryVersions(pCurFileName, innerXmlStr);
      // The returned XML is searched for the attribute text version="x"; only when there is no XML
      // are the table rows searched instead.
      if (innerXmlStr != null)
      {
        if (innerXmlStr.Contains(string.Format("version=\"{0}\"", pVersion)))
        {
          return false;
        }
        else
        {
          return true;
        }
      }
      else
      {
        foreach (DataRow r in pNewQueryData.Rows)
        {
          if ((string)r[SP_VERSIONDATA_VERSION] == pVersion)
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Creates a folder through the Dws service using a site-relative path. A folder that already
    /// exists counts as success and sets pAlreadyExists.
    /// </summary>
    internal virtual bool CreateSubFolderOnline(string pSubFolder, out bool pAlreadyExists)
    {
      pAlreadyExists = false;
      if (!Login())
      {
        return false;
      }
      string ret = null;
      DialogSharePointProgress.RunProgress(delegate
      {
        try
        {
          ret = m_oDwsSvc.CreateFolder(pSubFolder);
        }
        catch (Exception Err)
        {
          PDFUtil.Report.Err(Err);
        }
      }, false);
      // "<Result/>" is the plain success reply; any other reply must mention AlreadyExists to
      // count as success.
      if (ret == "<Result/>")
      {
        return true;
      }
      else if (ret != null && ret.Contains("AlreadyExists"))
      {
        pAlreadyExists = true; //result string returned once we knew remote operation successful.
        return true;
      }
      return false;
    }

    /// <summary>
    /// Searches people or groups and returns one list row per match. Returns false on any service
    /// error.
    /// </summary>
    internal bool SearchPeople(string pSearchText, SPPrincipalType pType, out List<ListViewItem> pFoundPeople, out bool pShowWarning)
    {
      pFoundPeople = new List<ListViewItem>();
      pShowWarning = false;
      try
      {
        PrincipalInfo[] principles = m_oPeopleSvc.SearchPrincipals(pSearchText, APreferences.Keg.DMSSharePointPeopleMax, pType);
        // A result count equal to the configured maximum may mean more matches were cut off, so
        // the caller is told to warn.
        if (principles.Count() == APreferences.Keg.DMSSharePointPeopleMax)
        {
          pShowWarning = true;
        }
        foreach (PrincipalInfo pi in principles)
        {
          // Columns are display name, account, email, department, title and principal type, with
          // empty strings for missing values. Tag holds the user info ID.
          ListViewItem li = new ListViewItem(pi.DisplayName);
          li.SubItems.Add(pi.AccountName);
          if (!string.IsNullOrEmpty(pi.Email))
          {
            li.SubItems.Add(pi.Email);
          }
          else
          {
            li.SubItems.Add("");
          }
          if (!string.IsNullOrEmpty(pi.Department))
          {
            li.SubItems.Add(pi.Department);
          }
          else
          {
            li.SubItems.Add("");
          }
          if (!string.IsNullOrEmpty(pi.Title))
          {
            li.SubItems.Add(pi.Title);
          }
          else
          {
            li.SubItems.Add("");
          }

          li.SubItems.Add(pi.PrincipalType.ToString());
          li.Tag = pi.UserInfoID;

          pFoundPeople.Add(li);
        }
        return true;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return false;
    }

    /// <summary>
    /// Resolves one user name to its principal ID. Any error, including an empty result, gives -1.
    /// </summary>
    internal int AssignPrincipalID(string pUser, SPPrincipalType pType)
    {
      try
      {
        string[] names = { pUser };
        PrincipalInfo[] principles = m_oPeopleSvc.ResolvePrincipals(names, pType, true);
        return principles[0].UserInfoID;
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return -1;
      }
    }

    /// <summary>
    /// Shows the properties dialog for a path and library; nothing is shown when the file's row is
    /// not found.
    /// </summary>
    internal void ShowProperties(string pRemoteFullPath, string pCurLibrary, bool pIsFileCheckedOutToMe)
    {
      try
      {
        string listId;
        DataRow doc = this.GetDocumentDataRow(pRemoteFullPath, pCurLibrary, out listId, true);
        if (doc != null)
        {
          DialogSharePointDocumentProperties dp = new DialogSharePointDocumentProperties(this, listId, doc, pCurLibrary, pIsFileCheckedOutToMe, _messageManager);
          dp.ShowDialog(this.ParentForm);
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
    }

    /// <summary>
    /// Shows the properties dialog for a document, marshalling to the UI thread when needed. OK
    /// marks the metadata as validated, and for a new document a Cancel is recorded in the instance
    /// flag that CheckIn checks.
    /// </summary>
    internal void ShowProperties(DMSSharePointDocument pSharePointDocument)
    {
      try
      {
        if (!Redline.Core.GetInvoker().InvokeRequired)
        {
          if (!Login())
          {
            return;
          }

          string listId;
          string libraryFolder = MakeLibraryFolderString(pSharePointDocument.RemoteFileName);
          DataRow doc = this.GetDocumentDataRow(pSharePointDocument.RemoteFileName, libraryFolder, out listId, true);
          if (doc != null)
          {
            DialogSharePointDocumentProperties dp = new DialogSharePointDocumentProperties(this, listId, doc, libraryFolder, pSharePointDocument.RemoteFileName, _messageManager);
            DialogResult result = dp.ShowDialog(this.ParentForm);
            if (result == DialogResult.OK)
            {
              pSharePointDocument.MetadataValidatedOnce = true;
            }
            // For new documents the flag is overwritten on every close, so a later OK clears an
            // earlier cancel.
            if (pSharePointDocument.NewDocument)
            {
              m_bUserCancelledRequiredMetadataInput = result == DialogResult.Cancel;
            }
          }
        }
        else
        {
          // We launch the code back to ourselves on the UI thread because this may be called from a background thread.
          Redline.Core.GetInvoker().Invoke(new HandlerShowProperties(ShowProperties), new object[] { pSharePointDocument });
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
    }

    /// <summary>
    /// Sends one update batch for a single item and reports whether the reply contains no error
    /// text.
    /// </summary>
    internal bool UpdateProperties(string pListId, string pFileID, Dictionary<string, string> pUpdates)
    {
      XmlDocument xDoc = new XmlDocument();
      XmlElement batchElem = xDoc.CreateElement("Batch");
      // OnError Continue lets the remaining fields be applied when one field fails.
      batchElem.SetAttribute("OnError", "Continue");
      batchElem.SetAttribute("ListVersion", "1");
      XmlElement methodElem = xDoc.CreateElement("Method");
      methodElem.SetAttribute(SP_USER_ID, "1");
      methodElem.SetAttribute("Cmd", "Update");
      batchElem.AppendChild(methodElem);

      // The ID field selects the item to update and must come before the changed fields.
      AppendUpdateField(xDoc, methodElem, SP_USER_ID, pFileID);

      foreach (string fieldName in pUpdates.Keys)
      {
        this.AppendUpdateField(xDoc, methodElem, fieldName, pUpdates[fieldName]);
      }

      XmlNode soapReturn = ListsSvc.UpdateListItems(pListId, batchElem);
      if (APreferences.Keg.DMSSharePointXmlDebug && soapReturn != null)
      {
        this.DumpXmlToFile(soapReturn, "UpdatedProperties", false);
      }
      // A reply with an ErrorText element counts as failure, even when other fields were updated.
      if (soapReturn != null && soapReturn.InnerXml.Contains("<ErrorText>"))
      {
        return false;
      }
      return true;
    }

    //Encoding non-standard characters is necessary; EscapeIllegalXML handles ampersands in the field markup.
    private void AppendUpdateField(XmlDocument pXmlDoc, XmlElement pMethodElement, string pFieldName, string pFieldData)
    {
      // Field names are encoded to the internal form, for example "Due Date" becomes
      // "Due_x0020_Date", and the whole fragment is parsed in by appending to InnerXml.
      pMethodElement.InnerXml += EscapeIllegalXML(string.Format("<Field Name='{0}'>{1}</Field>", CleanXmlPropertyName(pFieldName, true), pFieldData));
    }
       
    /// <summary>
    /// Loads the content types of a library and caches a metadata table for each of them. It runs
    /// once per library for the life of the instance. Returns true when the library was already
    /// processed or processing finished, and false on an exception, in which case the library is
    /// not recorded and will be processed again.
    /// </summary>
    internal bool TryParseMetaDataSchema(string pListId, string pLibraryFolder, Dictionary<string, string> pMetaListIDs)
    {
      bool ret = false;
      try
      {
        lock (m_oMetaFieldLockObject)
        {
          // The library key is the folder path as passed in, so different spellings of the same
          // library are processed separately.
          if (this.LibrariesCheckedForContentTypes.ContainsKey(pLibraryFolder))
          {
            return true; //this library has already been processed... This method only needs to be run once in the SharePoint DMS object's life-cycle.
          }

          /*
           * New "tempLookupLists" variable means that each time parseMetaDataSchema runs, a given lookup list from an MD_ table source
           * will only get downloaded ONCE...  This should result in up to a 10x performance gain overall when trying to obtain MD_ info
           * from a library with 10 different Content Types.
           * */
          Dictionary<string, List<XmlNode>> tempLookupListData = new Dictionary<string, List<XmlNode>>();
          string defaultContentTypeId;
          // The lookup-list cache is local to this run, so a lookup list shared by several content
          // types is downloaded only once per run.
          foreach (string sContentType in this.GetContentTypeIDs(pListId, out defaultContentTypeId))
          {
            if (!this.m_oMetaFieldDataTables.ContainsKey(sContentType))
            {
              bool requiredMetaDataGotchaFlag;
              this.m_oMetaFieldDataTables.Add(sContentType, this.GetPossibleMetadataFields(pListId, sContentType, tempLookupListData, pMetaListIDs, out requiredMetaDataGotchaFlag));
              if (requiredMetaDataGotchaFlag)
              {
                this.ContentTypesWithUndefinedRequiredMetadata.Add(sContentType);
              }
            }

          }

          // The default content type is recorded per library; CheckIn uses it to decide whether
          // the required-metadata check applies.
          LibrariesCheckedForContentTypes.Add(pLibraryFolder, defaultContentTypeId);
        }
        ret = true;
      }
      catch (Exception)
      {
        ret = false;
      }
      return ret;
    }

    /// <summary>
    /// Collects IDs of the library's content types whose Name is not Folder. The one named Document
    /// also becomes the default content type ID. Returns an empty list when the Lists service is
    /// not bound or the call fails.
    /// </summary>
    private List<string> GetContentTypeIDs(string pLibId, out string pDefaultContentTypeId)
    {
      List<string> sTypes = new List<string>();
      pDefaultContentTypeId = string.Empty;
      string tName = string.Empty;
      bool b_foundOne = false;
      bool b_foundFolder = false;
      bool b_foundDoc = false;
      if (this.ListsSvc == null)
      {
        return sTypes;
      }
      try
      {
        XmlNode resp = ListsSvc.GetListContentTypes(pLibId, null);
        if (resp != null)
        {
          foreach (XmlNode n in resp.ChildNodes)
          {
            b_foundFolder = false;
            foreach (XmlAttribute a in n.Attributes)
            {
              switch (a.Name)
              {
                case ("Name"):
                  {
                    if (a.Value == "Folder")
                    {
                      b_foundFolder = true;
                    }
                    else if (a.Value == "Document")
                    {
                      b_foundDoc = true;
                    }
                    break;
                  }
                case (SP_USER_ID):
                  {
                    tName = a.Value;
                    b_foundOne = true;
                    break;
                  }
              }
            }
            // Flags are cleared when an ID is used, so a Document flag carries over only until the
            // next added ID.
            if (b_foundOne && !b_foundFolder)
            {
              sTypes.Add(tName);
              b_foundOne = false;
              if (b_foundDoc)
              {
                pDefaultContentTypeId = tName;
                b_foundDoc = false;
              }
            }
          }
          if (APreferences.Keg.DMSSharePointXmlDebug)
          {
            this.DumpXmlToFile(resp, "ListsContentTypes", true);
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return sTypes;
    }


    /// <summary>
    /// Builds one row per exposed field of a content type, with its schema attributes and cached
    /// choice or lookup lists. pRequiredNoDefault is set when any exposed required field has no
    /// default. Returns null on any error.
    /// </summary>
    private DataTable GetPossibleMetadataFields(string pLibId, string pDocumentTypeId, Dictionary<string, List<XmlNode>> pTempLookupListData, Dictionary<string, string> pMetaListIDs, out bool pRequiredNoDefault)
    {
      //Metadata fields from the default SharePoint content types that are not exposed to users.
      List<string> hiddenMetaDataFields = new List<string>();

      //cache all the columns that we'll search for.

      pRequiredNoDefault = false;
      // All columns hold strings, and the attributes a field lacks stay DBNull.
      DataTable metadataTable = new DataTable();
      metadataTable.Columns.Add(SP_METADATA_NAME); //web library based name, potentially with underscores
      metadataTable.Columns.Add(SP_METADATA_TYPE); //required
      metadataTable.Columns.Add(SP_METADATA_DISPLAY_NAME);
      metadataTable.Columns.Add(SP_METADATA_HIDDEN);
      metadataTable.Columns.Add(SP_METADATA_REQUIRED);
      metadataTable.Columns.Add(SP_METADATA_FORMAT);
      metadataTable.Columns.Add(SP_METADATA_READ_ONLY);
      metadataTable.Columns.Add(SP_METADATA_MIN);
      metadataTable.Columns.Add(SP_METADATA_MAX);
      metadataTable.Columns.Add(SP_METADATA_DECIMALS);
      metadataTable.Columns.Add(SP_METADATA_PERCENTAGE);
      metadataTable.Columns.Add(SP_METADATA_MAX_LENGTH);
      metadataTable.Columns.Add(SP_METADATA_CHOICES);
      metadataTable.Columns.Add(SP_METADATA_USER_SELECTION_MODE);
      metadataTable.Columns.Add(SP_METADATA_LCID);
      metadataTable.Columns.Add(SP_METADATA_RESULT_TYPE);
      metadataTable.Columns.Add(SP_METADATA_LIST);
      metadataTable.Columns.Add(SP_METADATA_SHOW_FIELD);
      metadataTable.Columns.Add(SP_METADATA_MULT);
      
      try
      {
        // The excluded names below are system fields that are never shown as editable metadata.
        XmlNode resp = ListsSvc.GetListContentType(pLibId, pDocumentTypeId);
        if (resp != null)
        {
          //Exclusions
          hiddenMetaDataFields.Add("ContentType");
          hiddenMetaDataFields.Add("SelectFilename");
          hiddenMetaDataFields.Add("FileLeafRef");
          hiddenMetaDataFields.Add("Created");
          hiddenMetaDataFields.Add("Title");
          hiddenMetaDataFields.Add("Modified");
          hiddenMetaDataFields.Add("Modified_x0020_By");
          hiddenMetaDataFields.Add("Created_x0020_By");
          hiddenMetaDataFields.Add("_dlc_DocId");
          hiddenMetaDataFields.Add("_dlc_DocIdUrl");
          hiddenMetaDataFields.Add("_dlc_DocIdPersistId");
          // Only the Fields child holds the field definitions, one FieldRef-style node per field.
          foreach (XmlNode n1 in resp.ChildNodes)
          {
            if (n1.Name == "Fields")
            {
              foreach (XmlNode n2 in n1.ChildNodes)
              {
                DataRow r = metadataTable.NewRow();
                bool bHidden = false;
                bool bReq = false;
                bool bMult = false; //checkbox field (multiple choices)
                bool bHiddenAndOrReadOnly = false;
                bool bReadOnly = false;
                bool bMaybeRequiredNoDefaultValue = false;
                                
                List<XmlNode> tLookup = null;

                string t_meta_list = null;
                string t_list_id = null;

                foreach (XmlAttribute a in n2.Attributes)
                {
                  string val = a.Name;
                  switch (val)
                  {
                    case ("Name"):
                      {
                        // bHidden is set only when the field's Name is present and not excluded,
                        // and only such rows are added to the table.
                        if (hiddenMetaDataFields.Contains(a.Value))
                        {
                          break; //do not add this field to the list where the DisplayName is the same
                        }

                        bHidden = true;
                        r["Name"] = CleanXmlPropertyName(a.Value, false);
                        break;
                      }
                    case (SP_METADATA_DISPLAY_NAME):
                      {
                        r[SP_METADATA_DISPLAY_NAME] = a.Value;
                        break;
                      }
                    case (SP_METADATA_TYPE):
                      {
                        r[SP_METADATA_TYPE] = a.Value;
                        // Choice-type fields copy their CHOICES values into a cached list, and the
                        // row keeps only the list's key.
                        if (a.Value == SP_METADATA_CHOICE || a.Value == SP_METADATA_MULTI_CHOICE || a.Value == SP_METADATA_WORKFLOW_STATUS)
                        {
                          try
                          {
                            foreach (XmlNode n in n2.ChildNodes)
                            {
                              if (n.Name == SP_METADATA_CHOICES)
                              {
                                //build the actual value list and store it in cache
                                List<string> argChoices = new List<string>();
                                foreach (XmlNode c in n.ChildNodes)
                                {
                                  argChoices.Add(c.InnerText);
                                }
                                string metaChoiceListId;
                                do
                                {
                                  // The key is the first eight characters of a random file name,
                                  // and it is redrawn until unused.
                                  metaChoiceListId = Path.GetRandomFileName().Substring(0, 8);
                                }
                                while (MetaFieldChoiceLists.ContainsKey(metaChoiceListId));
                                MetaFieldChoiceLists.Add(metaChoiceListId, argChoices);

                                r[SP_METADATA_CHOICES] = metaChoiceListId;
                                break;
                              }
                            }
                          }
                          catch (Exception)
                          {
                            //skip
                          }
                        }
                        break;
                      }
                    case (SP_METADATA_HIDDEN):
                      {
                        r[SP_METADATA_HIDDEN] = a.Value;
                        bHiddenAndOrReadOnly = a.Value == SP_METADATA_TRUE;
                        break;
                      }
                    case (SP_METADATA_REQUIRED):
                      {
                        r[SP_METADATA_REQUIRED] = a.Value;
                        // Only required fields are checked for a default. Once one without a
                        // default has been found, later required fields skip the check.
                        if (a.Value == SP_METADATA_TRUE)
                        {
                          bReq = true;

                          if (pRequiredNoDefault)
                          {
                            //we've already determine the gotcha situation is present
                            break;
                          }

                          try
                          {
                            //Only evaluated for required fields
                            //Ones that do turn out to be required need to have a default value or the server will throw an unhelpful error message
                            //Ones that turn out not to be required need no default check, as empty values are always OPTIONAL
                            bool bHasDefaultValue = false;
                            foreach (XmlNode n in n2.ChildNodes)
                            {
                              if (n.Name == SP_METADATA_DEFAULT)
                              {
                                if (!string.IsNullOrEmpty(n.InnerText))
                                {
                                  bHasDefaultValue = true;
                                }
                                break;
                              }
                            }
                            bMaybeRequiredNoDefaultValue = !bHasDefaultValue;
                          }
                          catch (Exception)
                          {
                            bMaybeRequiredNoDefaultValue = true; //the default value threatens to cause a crash, either with the server or the app.
                          }
                        }
                        break;
                      }
                    case (SP_METADATA_FORMAT):
                      {
                        r[SP_METADATA_FORMAT] = a.Value;
                        break;
                      }
                    case (SP_METADATA_READ_ONLY):
                      {
                        r[SP_METADATA_READ_ONLY] = a.Value;
                        bReadOnly = a.Value == SP_METADATA_TRUE;
                        break;
                      }
                    case (SP_METADATA_MIN):
                      {
                        r[SP_METADATA_MIN] = a.Value;
                        break;
                      }
                    case (SP_METADATA_MAX):
                      {
                        r[SP_METADATA_MAX] = a.Value;
                        break;
                      }
                    case (SP_METADATA_DECIMALS):
                      {
                        r[SP_METADATA_DECIMALS] = a.Value;
                        break;
                      }
                    case (SP_METADATA_PERCENTAGE):
                      {
                        r[SP_METADATA_PERCENTAGE] = a.Value;
                        break;
                      }
                    case (SP_METADATA_MAX_LENGTH):
                      {
                        r[SP_METADATA_MAX_LENGTH] = a.Value;
                        break;
                      }
                    case (SP_METADATA_USER_SELECTION_MODE):
                      {
                        r[SP_METADATA_USER_SELECTION_MODE] = a.Value;
                        break;
                      }
                    case (SP_METADATA_LCID):
                      {
                        r[SP_METADATA_LCID] = a.Value;
                        break;
                      }
                    case (SP_METADATA_RESULT_TYPE):
                      {
                        r[SP_METADATA_RESULT_TYPE] = a.Value;
                        break;
                      }
                    case (SP_METADATA_LIST):
                      {
                        r[SP_METADATA_LIST] = a.Value;
                        try
                        {
                          // The List attribute is upper-cased and must appear among the dictionary
                          // values for ContainsValue to succeed, so those values must be upper
                          // case; the loop below then finds its key case-insensitively.
                          t_meta_list = a.Value.ToUpper();
                          if (pMetaListIDs != null && pMetaListIDs.ContainsValue(t_meta_list))
                          {
                            foreach (string s in pMetaListIDs.Keys)
                            {
                              if (string.Compare(pMetaListIDs[s], t_meta_list, true) == 0)
                              {
                                t_list_id = s;
                                break;
                              }
                            }
                          }
                        }
                        catch (Exception Err)
                        {
                          PDFUtil.Report.Err(Err);
                        }
                        break;
                      }
                    case (SP_METADATA_SHOW_FIELD):
                      {
                        r[SP_METADATA_SHOW_FIELD] = a.Value;
                        break;
                      }
                    case (SP_METADATA_MULT):
                      {
                        r[SP_METADATA_MULT] = a.Value;
                        bMult = a.Value == SP_METADATA_TRUE;
                        break;
                      }
                  }
                }
                //Add the row if we found what we wanted
                if (bHidden)
                {
                  // The required-without-default rule counts only for fields that are actually
                  // added.
                  if (bMaybeRequiredNoDefaultValue)
                  {
                    pRequiredNoDefault = true;
                  }
                  //Get the lookup list content (if any)
                  if (APreferences.Keg.DMSSharePointAllowMetadataLookup && !string.IsNullOrEmpty(t_meta_list) && !string.IsNullOrEmpty(t_list_id) && !bHiddenAndOrReadOnly && !bReadOnly)
                  {
                    // Lookup data is cached per list and display field, such as "LISTID:Title",
                    // because two fields may show different columns of the same list.
                    string multiLookupKey = string.Format("{0}:{1}", t_meta_list, r[SP_METADATA_SHOW_FIELD]);
                    if (pTempLookupListData.ContainsKey(multiLookupKey))
                    {
                      //list downloaded previously
                      tLookup = pTempLookupListData[multiLookupKey];
                    }
                    else
                    {
                      // Lookups are fetched only when the preference allows it and the field is
                      // editable.
                      tLookup = GetItems(t_meta_list, true, t_list_id, null, null, (string)r[SP_METADATA_SHOW_FIELD]);
                      pTempLookupListData.Add(multiLookupKey, tLookup);
                    }

                    SortedDictionary<int, string> newChoiceList = BuildChoiceListForLookup(tLookup, (string)r[SP_METADATA_SHOW_FIELD]);
                    if (newChoiceList != null && newChoiceList.Count > 0)
                    {
                      //build the actual value list and store it in cache
                      string metaLookupChoiceListId;
                      do
                      {
                        metaLookupChoiceListId = Path.GetRandomFileName().Substring(0, 8);
                      }
                      while (MetaFieldLookupLists.ContainsKey(metaLookupChoiceListId));

                      //if field is not required and does not allow multiple selections add empty value entry to list
                      if (!bReq && !bMult)
                      {
                        // Optional single-select lookups get a "(none)" entry at key 0, which
                        // never collides because BuildChoiceListForLookup keeps only positive IDs.
                        newChoiceList.Add(0, String.Format("({0})", CoreLoc.Translated.StrBlendModeNone));
                      }

                      //Add new choice list for next meta data row to reference, which may have a shared content list with this set.
                      MetaFieldLookupLists.Add(metaLookupChoiceListId, newChoiceList);
                      r[SP_METADATA_CHOICES] = metaLookupChoiceListId;
                    }
                  }
                  metadataTable.Rows.Add(r);
                }
              }
            }
          }
          if (APreferences.Keg.DMSSharePointXmlDebug)
          {
            this.DumpXmlToFile(resp, "ListsContentTypeMetadataFields", true);
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
        return null;
      }
      return metadataTable;
    }

    /// <summary>
    /// Turns lookup list pages into a map of item ID to display text, sorted by ID. Returns null
    /// for a blank show field.
    /// </summary>
    private SortedDictionary<int, string> BuildChoiceListForLookup(List<XmlNode> pLookupListNodes, string pShowField)
    {
      //For Title field: ows_Title = "<property val>", ows_MetaInfo = "<property val>", ows_ID = "<property val>" //valid key
      //For DateTime field: ows_Title = "<not set>", ows_MetaInfo = "<not set>", ows_DateTime = "<2008//08//28>", ows_ID = "<property val>" //valid key, DisplayName is always MetaInfo
      //For User field: ows_ID = "<property val>", ows_MetaInfo = "<id;#display name>", ows_UserName = "<display name>", ows_User = "<id>;#<display name>" //valid key is ID always

      //Probably best to assume if the "DisplayName" showfield value passed in is ID that a user field is needed
      if (string.IsNullOrWhiteSpace(pShowField))
      {
        return null;
      }
      // Attributes carry the "ows_" prefix; ows_ID is always the key, and when the show field is
      // ID its value serves as both key and text.
      string keyName = "ows_" + pShowField;
      string logicalKeyName = "ows_ID";
      if (pShowField == "ID")
      {
        keyName = logicalKeyName;
      }
      SortedDictionary<int, string> listChoiceOut = new SortedDictionary<int, string>();
      try
      {
        XmlDocument xDoc = new XmlDocument();
        foreach (XmlNode node in pLookupListNodes) //multiple chuncks of 2500, concated together...
        {
          xDoc.LoadXml(node.InnerXml);
          XmlNodeList nl = xDoc.ChildNodes[0].ChildNodes;
          for (int i = 0; i < nl.Count; i++)
          {
            XmlAttributeCollection xac = nl[i].Attributes;
            int keyVal = -1;
            string displayVal = "";

            // Each attribute is checked once: the show-field attribute gives the text and ows_ID
            // gives the key.
            if (pShowField != "ID")
            {
              //pass 1 for key name value
              foreach (XmlAttribute attr in xac)
              {
                if (attr.Name == keyName)
                {
                  displayVal = attr.Value;
                }
                else if (attr.Name == logicalKeyName)
                {
                  Int32.TryParse(attr.Value, out keyVal);
                }
              }
            }
            else
            {
              //same as above, but we're using the ID field for the text value, instead of the ID field data as the real lookup index
              foreach (XmlAttribute attr in xac)
              {
                if (attr.Name == keyName)
                {
                  displayVal = attr.Value;
                  Int32.TryParse(attr.Value, out keyVal);
                  break;
                }
              }
            }
            // A row is kept only with a positive key and non-empty text that is not already
            // present. For example, rows (7,"Alpha") and (9,"Alpha") keep only 7.
            if (keyVal > 0 && !string.IsNullOrEmpty(displayVal) && !listChoiceOut.ContainsValue(displayVal))
            {
              listChoiceOut.Add(keyVal, displayVal);
            }
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return listChoiceOut;
    }
    #endregion SP File Methods

    #region UI Methods

    /// <summary>
    /// Writes the dictionary as JSON-like text, for example {"a":"x","b":"y"}. Double quotes inside
    /// keys or values are preceded by a backslash; no other character is escaped.
    /// </summary>
    protected static string EncodeDictionaryToString(Dictionary<string, string> pData)
    {
      StringBuilder json = new StringBuilder();
      json.Append('{');
      foreach (var k in pData.Keys)
      {
        if (json.Length > 1)
        {
          json.Append(',');
        }
        string v = pData[k];
        json.Append('"');
        foreach (char ch in k)
        {
          if (ch == '\u0022')
          {
            json.Append('\u005C');
          }
          json.Append(ch);
        }
        json.Append('"');
        json.Append(':');
        json.Append('"');
        foreach (char ch in v)
        {
          if (ch == '\u0022')
          {
            json.Append('\u005C');
          }
          json.Append(ch);
        }
        json.Append('"');
      }
      json.Append('}');
      return json.ToString();
    }

    /// <summary>
    /// Parses text written by EncodeDictionaryToString with a small state machine. Quotes toggle
    /// string mode, and outside strings ':' ends a key while ',' and '}' store the current pair.
    /// Pairs with an empty key are dropped, and a repeated key throws from Dictionary.Add.
    /// </summary>
    internal static Dictionary<string, string> DecodeStringToDictionary(string pEncodedString, bool pCleanXmlStrings)
    {
      bool b_InStr = false;
      bool bEscaped = false;
      string key = null;
      StringBuilder s = new StringBuilder();
      Dictionary<string, string> ret = new Dictionary<string, string>();
      for (int i = 0; i < pEncodedString.Length; i++)
      {
        char c = pEncodedString[i];
        switch (c)
        {
          case ('{'):
            {
              if (b_InStr)
              {
                s.Append(c);
                break;
              }
              break;
            }
          case ('}'):
            {
              if (b_InStr)
              {
                s.Append(c);
              }
              else
              {
                if (!string.IsNullOrEmpty(key))
                {
                  ret.Add(key, s.ToString());
                }
                key = null;
                s.Length = 0; //same as s.Clear();
              }

              break;
            }
          // Inside a string a backslash is kept in the output and makes the next character
          // literal, so an escaped quote does not end the string. The continue skips the reset of
          // bEscaped at the bottom of the loop.
          case ('\\'):
            {
              if (b_InStr)
              {
                if (bEscaped)
                {
                  s.Append(c);
                }
                else
                {
                  s.Append(c);
                  bEscaped = true;
                  continue;
                }
              }

              break;
            }
          // Quotes are never stored; for example {"k":"v"} yields k mapped to v.
          case ('\u0022'):
            {
              if (b_InStr)
              {
                if (bEscaped)
                {
                  s.Append(c);
                }
                else
                {
                  b_InStr = false; //done with a key or value
                }
              }
              else
              {
                b_InStr = true; //starting 
              }
              break;
            }
          case (','):
            {
              if (b_InStr)
              {
                s.Append(c);
              }
              else
              {
                if (!string.IsNullOrEmpty(key))
                {
                  ret.Add(key, s.ToString());
                  key = null;
                  s.Length = 0; //same as s.Clear();
                }
              }

              break;
            }
          // Keys can be decoded from internal field names here, so "ows_Due_x0020_Date" becomes
          // "Due Date".
          case (':'):
            {
              if (b_InStr)
              {
                s.Append(c);
              }
              else
              {
                key = s.ToString();
                if (pCleanXmlStrings)
                {
                  key = CleanXmlPropertyName(key, false);
                }
                s.Length = 0; //same as s.Clear();
              }
              break;
            }

          default:
            {
              if (b_InStr)
              {
                s.Append(c);
              }
              break;
            }
        }
        bEscaped = false;
      }
      return ret;
    }

    /// <summary>
    /// Forward mode decodes _xHHHH_ escapes and removes "ows_". Reverse mode encodes a display name
    /// for the site, also escaping '-' and '.', so "Due-Date" becomes "Due_x002d_Date".
    /// </summary>
    private static string CleanXmlPropertyName(string pUncleanParam, bool pReverse)
    {
      if (!pReverse)
      {
        return XmlConvert.DecodeName(pUncleanParam).Replace("ows_", "");
      }
      else
      {
        return FixXmlEncodeCase(XmlConvert.EncodeName(pUncleanParam).Replace("-", "_x002d_").Replace(".", "_x002e_"));
      }
    }

    /// <summary>
    /// XmlConvert.EncodeName writes hex digits in upper case. This rewrites nine specific escapes
    /// to lower case, for example _x002D_ becomes _x002d_, so the encoded names take the lower-case
    /// form.
    /// </summary>
    private static string FixXmlEncodeCase(string pUpperCaseXmlProperty)
    {
      pUpperCaseXmlProperty = pUpperCaseXmlProperty.Replace("_x007C_", "_x007c_").Replace("_x002D_", "_x002d_").Replace("_x005C_", "_x005c_");

      pUpperCaseXmlProperty = pUpperCaseXmlProperty.Replace("_x002C_", "_x002c_").Replace("_x003F_", "_x003f_").Replace("_x00A3_", "_x00a3_");

      pUpperCaseXmlProperty = pUpperCaseXmlProperty.Replace("_x003C_", "_x003c_").Replace("_x003E_", "_x003e_").Replace("_x003D_", "_x003d_");

      return pUpperCaseXmlProperty;
    }

    #endregion UI Methods

    #region File Methods

    /// <summary>
    /// Opens Explorer on the remote folder of the document, the path before the last '/'.
    /// </summary>
    internal void ExploreFilePath(DMSSharePointDocument pSharePointDocument)
    {
      try
      {
        int i = pSharePointDocument.RemoteFileName.LastIndexOf('/');
        string path = pSharePointDocument.RemoteFileName.Substring(0, i);
        Process.Start(@"explorer", string.Format("\"{0}\"", path));
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
    }

    /// <summary>
    /// Maps a local draft path back to a site document. An already-tracked document is activated
    /// and returned. Otherwise the online path is rebuilt from the draft path, and a document is
    /// created only when the file exists on this site. Paths outside the drafts folder give null.
    /// </summary>
    public override ADMSDocument FindDMSDocument(string pFilePath)
    {
      try
      {
        //Only the local draft has meaning/need that's accessible inside of Revu (just because something's open doesn't mean it's authoritative).

        char[] trimChars = new char[] { '\\' };
        if (pFilePath.StartsWith(LocalDraftsFolder))
        {
          ADMSDocument ad = DMSManager.Get().FindADMSDocument(pFilePath);
          if (ad != null)
          {
            //If an ADMSDocument is present, it is already providing the document, so there is no need to search again.
            ((IActiveDataOLD)Redline.Core).ActivateDocument(ad.Document);
            return ad;
          }

          //Reconstruct the online path from the local draft path, then check whether the document exists in this site
          string strLibrary = Path.GetDirectoryName(pFilePath).Replace(LocalDraftsFolder, "").Trim(trimChars);
          string strSite = DataSource.Replace("https://", "").Replace("http://", "").Replace("/", "\\").Trim(trimChars);
          if (strLibrary.StartsWith(strSite))
          {
            strLibrary = strLibrary.Replace(strSite, "").Trim(trimChars);

            DateTime dummy;
            bool bFileFound;
            string onlinePath = DMSSharePoint.SpPathCombine(DataSource, strLibrary, Path.GetFileName(pFilePath));
            ADMSCheckoutState fileCheckoutState = this.GetCheckedOutState(onlinePath, strLibrary, out dummy, out bFileFound);
            if (bFileFound)
            {
              return new DMSSharePointDocument(this, fileCheckoutState, pFilePath, strLibrary, false, _inputManager);
            }
          }
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return null;
    }

    /// <summary>
    /// Debug dump of a reply to bbSP_prefix_random.xml in the temp folder. pAddRoot wraps the
    /// content in a root element because InnerXml can hold several top-level elements. Errors are
    /// ignored.
    /// </summary>
    protected void DumpXmlToFile(XmlNode pXmlData, string pAddlPrefix, bool pAddRoot)
    {
      try
      {
        StreamWriter sw = new StreamWriter(File.Open(Path.Combine(Path.GetTempPath(), string.Format("bbSP_{0}_{1}.xml", pAddlPrefix, Path.GetRandomFileName().Remove(8))), FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8);
        if (pAddRoot)
        {
          sw.Write("<root>");
        }
        sw.Write(pXmlData.InnerXml);
        if (pAddRoot)
        {
          sw.Write("</root>");
        }
        sw.Close();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Compares both times in UTC. Any difference, even under a second, counts as different, and
    /// pServerCopyNewer reports the direction.
    /// </summary>
    private bool IsUTCTimeStampDifferent(DateTime pLocalLastModifiedDateTime, DateTime pOnlineLastModifiedDateTime, out bool pServerCopyNewer)
    {
      pServerCopyNewer = false;
      if (pOnlineLastModifiedDateTime.ToUniversalTime() != pLocalLastModifiedDateTime.ToUniversalTime())
      {
        if (pOnlineLastModifiedDateTime.ToUniversalTime() > pLocalLastModifiedDateTime.ToUniversalTime())
        {
          pServerCopyNewer = true;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// True only when the local time is strictly earlier in UTC; equal times count as up to date.
    /// </summary>
    private bool IsUTCLocalTimeStampOlder(DateTime pLocalLastModifiedDateTime, DateTime pOnlineLastModifiedDateTime)
    {
      if (pLocalLastModifiedDateTime.ToUniversalTime() < pOnlineLastModifiedDateTime.ToUniversalTime())
      {
        return true;
      }
      return false;
    } 
    #endregion File Methods

    #region Hyperlink Methods

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pFilePath"></param>
    /// <param name="pIsHyperlink"></param>
    /// <param name="pSavingFile">if false, send the option to add a new dms config through SP instead of webdav</param>
    /// <param name="pCleanedFilePath"></param>
    /// <param name="pAdmsItem"></param>
    /// <param name="pUserCancelled"></param>
    /// <param name="pAllowAddNew"></param>
    /// <param name="dmsManager"></param>
    /// <returns></returns>
    public static bool WebDavPathIsSharePoint(string pFilePath, bool pIsHyperlink, bool pSavingFile, out string pCleanedFilePath, out ADMSConfig pAdmsItem, out bool pUserCancelled, bool pAllowAddNew, IWinDMSManager dmsManager)
    {
      // Decides whether a path or hyperlink should be handled as a SharePoint file. It may
      // register a new connection on the way. False sends the path to other handlers.
      pCleanedFilePath = string.Empty;
      pAdmsItem = null;
      pUserCancelled = false;
      try
      {
        // With the advanced test on, a path that is not an http, https or file URI is probed
        // locally. Access checks throw when the path cannot be reached, which drops into the
        // WebDAV logic below; a reachable or missing local path returns false.
        if (APreferences.Keg.DMSAdvancedTestIfSharePointPath)
        {
          //check if the file inside of a SharePoint context is accessible locally. If so, bail on this WebDAV logic so DMSLocal can process this hyperlink or open/save operation.
          {
            Uri cachedUri;
            if (!Uri.TryCreate(pFilePath, UriKind.Absolute, out cachedUri) || (cachedUri.Scheme != Uri.UriSchemeHttp && cachedUri.Scheme != Uri.UriSchemeHttps && !pFilePath.ToLower().StartsWith(@"file:")))
            {

              if (pSavingFile)
              {
                string strNewPath = Path.GetDirectoryName(pFilePath);
                if (Directory.Exists(strNewPath))
                {
                  Directory.GetAccessControl(strNewPath);
                }
              }

              else
              {
                //Can have us bail here, or try to open the file if it is in a UNC format
                if (File.Exists(pFilePath))
                {
                  File.GetAccessControl(pFilePath);
                }
              }
              return false;
            }
          }
        }
      }
      catch (InvalidOperationException)
      {
        //continue... this can be thrown by the webdav AJAX application and rather than having modal dialog or silent fail, allow webdav server to auto negotiate connection.

      }
      catch
      {
        //will eval webdav path...
      }

      bool bIsSharePoint = true;
      for (int loopCount = 0; loopCount < 2; loopCount++)
      {
        bool isHyperlink;
        bool isSavingFile;
        // Two passes differ only in the country-code conversion flag, so each spelling of the path
        // gets one chance to match or be added.
        pCleanedFilePath = DMSManager.ConvertSharePointCountryCode(WebUtilInfo.GetUNCPath(pFilePath), loopCount == 1, out isHyperlink, out isSavingFile);
        if (pCleanedFilePath.ToUpper().Contains(@"@SSL"))
        {
          //just in case we haven't cleaned out the '@SSL' operator up to this point...
          pCleanedFilePath = pCleanedFilePath.Replace(@"@SSL", "").Replace("@ssl", "").Replace(@"HTTP:", "HTTPS:").Replace(@"http:", "https:");
        }
        // Something that is not a hyperlink, not a save and not a file or web URL is not handled
        // here.
        if (!isHyperlink && !isSavingFile && !pCleanedFilePath.ToLower().StartsWith(@"file:") && !pCleanedFilePath.ToLower().StartsWith("http:") && !pCleanedFilePath.ToLower().StartsWith("https:"))
        {
          return false;
        }

        //Step 2: determine if the URL is a SharePoint URL
        bool bSiteMatchPossiblyNotSharePoint;
        // A known SharePoint connection claims PDFs, .bex files and folder paths (no '.' in the
        // last segment) without adding anything.
        if (dmsManager.GetSiteMatchWithCancel(pCleanedFilePath, out pAdmsItem, out bSiteMatchPossiblyNotSharePoint, out pUserCancelled, false, false) && pAdmsItem != null && pAdmsItem is DMSSharePointConfig)
        {
          if (pCleanedFilePath.EndsWith(@".pdf") || pCleanedFilePath.EndsWith(@".bex"))
          {
            return true;
          }
          try
          {
            string ext = Path.GetFileName(pCleanedFilePath.Trim('/'));
            if (ext.IndexOf(".") == -1)
            {
              //Ignore if its a folder... (IndexOf gives back -1 vs GetExtension giving an empty string)
              return true;
            }
          }
          catch
          {
          }
        }

        //Decode URL characters; this avoids issue with files indexed in 2010 w/ @ symbols showing up un-encoded and neither part or full matching a known site
        try
        {
          // Decoding lets a path with encoded characters match or be added as a site; a decode
          // failure keeps the original text.
          pCleanedFilePath = WebUtil.BBUrlDecode(pCleanedFilePath, true);
        }
        catch
        {
          //continue without decoding...
        }

        // Only when adding is allowed is a new connection created; the file-exists check is
        // skipped for saves, because the file may not exist yet.
        if (pAllowAddNew && AddNewDMSSharePoint(pCleanedFilePath, pSavingFile, true, out pAdmsItem, out pUserCancelled, out bIsSharePoint, dmsManager, false))
        {
          string eventType = dmsManager.IsFileSelectedFromBrowserOrExplorer ? "WinExplorer" : "FileOpenedInRevu";
          UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.DMSSharePoint, "CreateConnection", eventType);
          return true;
        }
        else if (pUserCancelled || !bIsSharePoint)
        {
          return false;
        }
      }

      return false;
    }

    #endregion Hyperlink Methods

    #region Documents and Folders

    /// <summary>
    /// Puts a local file into a site folder. A new file is copied to its draft and uploaded through
    /// CheckIn. An existing file is replaced only with pOverwrite, otherwise an error may be shown.
    /// Returns the document, or null on any failure.
    /// </summary>
    internal ADMSDocument CreateDocument(DMSSharePointFolder pDMSSharePointFolder, string pSourceFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false)
    {
      try
      {
        DMSSharePointDocument returnDMSDoc = null;
        string sFilePath = Path.GetFullPath(pSourceFileName);
        if (!File.Exists(sFilePath))
        {
          return null;
        }
        if (pDMSSharePointFolder.DMS != this)
        {
          return null;
        }
        if (!Login())
        {
          return null;
        }

        string fileName = Path.GetFileName(pSourceFileName);
        string sNewRemoteFileName = SpPathCombine(pDMSSharePointFolder.PathNoPrefix, fileName);
        string localFileName = BuildLocalPath(pDMSSharePointFolder.PathNoSite, fileName);
        // The existence check uses the folder object, so the decision does not depend on a cached
        // row.
        if (pDMSSharePointFolder.FileExists(fileName))
        {
          if (pOverwrite)
          {
            // When the target is open, its existing DMS document is checked out and its local
            // content replaced on the UI thread instead of uploading here.
            Document document = Redline.Core.Documents.GetActiveAndInactiveDocument(sNewRemoteFileName);
            if (document != null)
            {
              //The document is open: check it out and replace its local content
              Func<ADMSDocument> updateOpenDocument = new Func<ADMSDocument>(() =>
              {
                DMSSharePointDocument openSpDoc = document.DMSDocument as DMSSharePointDocument;
                if (!CheckOut(openSpDoc, pShowErrorMsg, false, false, pHideProgress, false))
                {
                  return null;
                }
                openSpDoc.CopyToLocalFile(sFilePath);
                return openSpDoc;
              });
              return Redline.Core.GetInvoker().Invoke<ADMSDocument>(updateOpenDocument);
            }

            // Otherwise the remote file is checked out into a new draft, overwritten with the
            // source and checked back in, all on the UI thread.
            Func<ADMSDocument> replaceRemoteDocument = new Func<ADMSDocument>(() =>
            {
              returnDMSDoc = CheckOut(sNewRemoteFileName, false) as DMSSharePointDocument;
              if (returnDMSDoc == null)
              {
                return null;
              }
              File.Copy(sFilePath, returnDMSDoc.LocalFileName, true);
              bool bUploaded;
              CheckIn(returnDMSDoc, string.Empty, false, out bUploaded, false, -1, pHideProgress);
              if (bUploaded)
              {
                return returnDMSDoc;
              }
              return null;
            });
            return Redline.Core.GetInvoker().Invoke<ADMSDocument>(replaceRemoteDocument);
          }

          // Without overwrite, an existing file only produces the message, and the method returns
          // null.
          if (pShowErrorMsg)
          {
            string msg = string.Format(CoreLoc.Translated.ErrCannotCreateFileAlreadyExists, sNewRemoteFileName);
            if (Redline.Core != null)
            {
              _messageManager.DoErrorMessage(msg);
            }
          }
        }
        else
        {
          // The draft folder is created before the copy, because a new target may not have a local
          // folder yet.
          string localPath = Path.GetDirectoryName(localFileName);
          if (!Directory.Exists(localPath))
          {
            Directory.CreateDirectory(localPath);
          }
          File.Copy(sFilePath, localFileName, true);
          returnDMSDoc = new DMSSharePointDocument(this, ADMSCheckoutState.None, localFileName, pDMSSharePointFolder.PathNoSite, true, _inputManager);
          bool bUploaded;
          CheckIn(returnDMSDoc, string.Empty, false, out bUploaded, false, -1, pHideProgress);
          if (bUploaded)
          {
            return returnDMSDoc;
          }
          return null;
        }
      }
      catch (Exception Err)
      {
        PDFUtil.Report.Err(Err);
      }
      return null;
    }

    public override ADMSFolder CreateFolder(string pPath, bool pCreateOnServer)
    {
      return new DMSSharePointFolder(this, pPath);
    }

    /// <summary>
    /// Creates a subfolder on the server using its site-relative path and returns a folder object
    /// for its full path. Returns null for a non-SharePoint parent, when pCreateOnServer is false,
    /// or when creation fails.
    /// </summary>
    public override ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, string pSubFolder, bool pCreateOnServer)
    {
      DMSSharePointFolder parentFolder = pParentDMSFolder as DMSSharePointFolder;
      if (parentFolder != null)
      {
        string fullPath = SpPathCombine(parentFolder.PathNoPrefix, pSubFolder);
        string sitePath = SpPathCombine(parentFolder.PathNoSite, pSubFolder);
        bool bAlreadyExists;
        if (pCreateOnServer && CreateSubFolderOnline(sitePath, out bAlreadyExists))
        {
          return CreateFolder(fullPath, false);
        }
        return null;
      }
      return null;
    }

    /// <summary>
    /// Logs in, queries the named files of one folder in a single call, and stores each returned
    /// row in DataRowFileInfoCache under its remote path, so RetrieveFile can skip its own query
    /// for those files. Dictionary.Add throws if a path is already cached.
    /// </summary>
    private List<ADMSDocument> GetDMSDocuments(DMSSharePointFolder pDMSSharePointFolder, List<string> pFilesToQuery, out bool pUserCancelled)
    {
      if (!LoginWithCancelOut(out pUserCancelled, false, false))
      {
        return null;
      }

      string listId;
      List<XmlNode> itemsList = GetXmlItemsList(null, pDMSSharePointFolder.PathNoSite, out listId, false, pFilesToQuery);
      if (itemsList == null)
      {
        return null;
      }

      DataTable itemsTable = BuildDataTableFromItemsList(itemsList, pDMSSharePointFolder.PathNoLibrary, Guid.Empty);
      List<ADMSDocument> documents = new List<ADMSDocument>();
      foreach (DataRow row in itemsTable.Rows)
      {
        string documentName = (string)row[SP_DATA_DOCUMENT_NAME];
        string remotePath = SpPathCombine(pDMSSharePointFolder.PathNoPrefix, documentName);
        // The remote path here must match the form RetrieveFile looks up, without the prefix.
        DataRowFileInfoCache.Add(remotePath, row);
      }

      if (documents.Count > 0)
      {
        return documents;
      }
      return null;
    }

    /// <summary>
    /// Lists the documents of one folder, optionally filtered by extension, skipping subfolders.
    /// Files that are not open are retrieved without opening, so their drafts are downloaded.
    /// Returns null when nothing matches.
    /// </summary>
    internal ADMSDocument[] GetDMSDocuments(DMSSharePointFolder pDMSSharePointFolder, string pFilterByExt = null)
    {
      string listId;
      List<XmlNode> itemsList = GetXmlItemsList(null, pDMSSharePointFolder.PathNoSite, out listId, false);
      if (itemsList == null)
      {
        return null;
      }

      DataTable itemsTable = BuildDataTableFromItemsList(itemsList, pDMSSharePointFolder.PathNoLibrary, Guid.Empty);
      List<ADMSDocument> documents = new List<ADMSDocument>();
      // The filter may come with or without its dot, so ".pdf" is compared both as ".pdf" and as
      // "pdf". The Substring(1) assumes a leading dot.
      string filterExtNoDot = !string.IsNullOrEmpty(pFilterByExt) ? pFilterByExt.Substring(1) : null;
      foreach (DataRow row in itemsTable.Rows)
      {
        if ((string)row[SP_DATA_IS_SUBFOLDER] == SP_DATA_YES)
        {
          continue;
        }

        string documentName = (string)row[SP_DATA_DOCUMENT_NAME];
        string documentType;
        if (row[SP_DATA_DOCUMENT_TYPE] is string)
        {
          documentType = (string)row[SP_DATA_DOCUMENT_TYPE];
        }
        else
        {
          documentType = Path.GetExtension(documentName);
        }

        if (string.IsNullOrEmpty(documentType) && !string.IsNullOrEmpty(pFilterByExt))
        {
          continue;
        }

        if (string.IsNullOrEmpty(pFilterByExt) || documentType.Equals(pFilterByExt, StringComparison.OrdinalIgnoreCase) || documentType.Equals(filterExtNoDot, StringComparison.OrdinalIgnoreCase))
        {
          string remotePath = SpPathCombine(pDMSSharePointFolder.PathNoPrefix, documentName);
          DMSSharePointDocument spDoc;
          // An open document's existing DMS document is reused, so its checkout state and unsaved
          // changes are kept.
          Document openDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(remotePath);
          if (openDoc != null && openDoc.DMSDocument != null)
          {
            spDoc = openDoc.DMSDocument as DMSSharePointDocument;
          }
          else
          {
            RetrieveFileDontOpen(remotePath, false, out spDoc);
          }
          if (spDoc != null)
          {
            documents.Add(spDoc);
          }
        }
      }

      if (documents.Count > 0)
      {
        return documents.ToArray();
      }
      return null;
    }

    /// <summary>
    /// Lists the subfolders of one folder as folder objects; returns null when there are none.
    /// </summary>
    internal ADMSFolder[] GetDMSFolders(DMSSharePointFolder pDMSSharePointFolder)
    {
      string listId;
      List<XmlNode> itemsList = GetXmlItemsList(null, pDMSSharePointFolder.PathNoSite, out listId, false);
      if (itemsList == null)
      {
        return null;
      }

      DataTable itemsTable = BuildDataTableFromItemsList(itemsList, pDMSSharePointFolder.PathNoLibrary, Guid.Empty);
      List<ADMSFolder> folders = new List<ADMSFolder>();
      foreach (DataRow row in itemsTable.Rows)
      {
        if ((string)row[SP_DATA_IS_SUBFOLDER] == SP_DATA_YES)
        {
          string folderName = (string)row[SP_DATA_DOCUMENT_NAME];
          folders.Add(new DMSSharePointFolder(this, string.Format("{0}/{1}", pDMSSharePointFolder.PathNoPrefix, folderName)));
        }
      }

      if (folders.Count > 0)
      {
        return folders.ToArray();
      }
      return null;
    }

    /// <summary>
    /// Checks existence by reading the file URL directly instead of querying the list.
    /// </summary>
    internal bool DocumentExists(DMSSharePointFolder pDMSSharePointFolder, string pFileName)
    {
      string remotePath = SpPathCombine(pDMSSharePointFolder.PathNoPrefix, pFileName);
      return PingSharePointSite(remotePath, false);
    }

    #endregion

    #region Path Helpers

    /// <summary>
    /// Replaces invalid characters with '_' in each '/'-separated segment. "a:b/c?d" becomes
    /// "a_b/c_d". Returns whether anything changed.
    /// </summary>
    private static bool RemoveInvalidFilenameCharacters(ref string pFilePath)
    {
      char[] invalidChars = INVALID_CHARS.ToCharArray();
      string originalPath = pFilePath;
      StringBuilder cleanPath = new StringBuilder();
      foreach (string segment in pFilePath.Split(Path.AltDirectorySeparatorChar))
      {
        if (cleanPath.Length > 0)
        {
          cleanPath.Append(Path.AltDirectorySeparatorChar);
        }
        cleanPath.Append(segment.Select(ch => invalidChars.Contains(ch) ? '_' : ch).ToArray());
      }
      pFilePath = cleanPath.ToString();
      return pFilePath != originalPath;
    }

    public static string SpPathCombine(params string[] pPath)
    {
      if (pPath.Length == 2)
      {
        pPath[1] = StringExtensions.PercentEncodeSpeacialChars(pPath[1]);
        RemoveInvalidFilenameCharacters(ref pPath[1]);
      }

      StringBuilder combined = new StringBuilder();
      foreach (string part in pPath)
      {
        combined.Append(part);
        combined.Append("/");
      }
      // Collapsing "//" also breaks "://", which the last Replace restores.
      combined.Replace("\\", "/").Replace("///", "/").Replace("//", "/").Replace(":/", "://");
      return combined.ToString().Trim('/');
    }

    public override DMSHyperlinkMode HyperlinkMode
    {
      get
      {
        return DMSHyperlinkMode.Absolute | DMSHyperlinkMode.Relative;
      }
    }

    /// <summary>
    /// Adds the prefix unless it is already present (checked case-insensitively).
    /// </summary>
    public override string BuildFullPath(string pURL)
    {
      if (pURL.StartsWith(PREFIX_KEY, StringComparison.OrdinalIgnoreCase))
      {
        return pURL;
      }
      return PREFIX_KEY + pURL;
    }

    /// <summary>
    /// First turns existing "&amp;#038;" back into '&amp;', then encodes every '&amp;', so
    /// already-encoded text is not encoded twice.
    /// </summary>
    private string EscapeIllegalXML(string pInputString)
    {
      return pInputString.Replace("&#038;", "&").Replace("&", "&#038;");
    }

    /// <summary>
    /// Whole kilobytes rounded down, with a minimum of 1: 500 bytes and 0 bytes both give 1, and
    /// 2048 gives 2.
    /// </summary>
    protected int ConvertBytesToKB(int fileSizeInBytes)
    {
      return Math.Max(1, fileSizeInBytes / 1024);
    }

    protected long ConvertLBytesToKB(long fileSizeInBytes)
    {
      return Math.Max(1L, fileSizeInBytes / 1024L);
    }

    #endregion

    #region Version Detection

    /// <summary>
    /// Non-numeric parts give Unknown.
    /// </summary>
    private SharePointVersion GetSharePointVersion(string pStrMajorVersion, string pStrBuildNumber)
    {
      int majorVersion;
      int buildNumber;
      if (int.TryParse(pStrMajorVersion, out majorVersion) && int.TryParse(pStrBuildNumber, out buildNumber))
      {
        return GetSharePointVersion(majorVersion, buildNumber);
      }
      return SharePointVersion.Unknown;
    }

    /// <summary>
    /// Maps major version 12, 14 and 15 to 2007, 2010 and 2013. Major 16 is split by build: 20000
    /// and above is Online, 10000 and above is 2019, and below that is 2016. Majors above 16 are
    /// SP_FUTURE, and anything else is Unknown.
    /// </summary>
    protected SharePointVersion GetSharePointVersion(int pMajorVersion, int pBuildNumber)
    {
      switch (pMajorVersion)
      {
        case 12:
          return SharePointVersion.SP_2007;
        case 14:
          return SharePointVersion.SP_2010;
        case 15:
          return SharePointVersion.SP_2013;
        case 16:
          if (pBuildNumber >= 20000)
          {
            return SharePointVersion.SP_ONLINE;
          }
          if (pBuildNumber >= 10000)
          {
            return SharePointVersion.SP_2019;
          }
          return SharePointVersion.SP_2016;
        default:
          return pMajorVersion > 16 ? SharePointVersion.SP_FUTURE : SharePointVersion.Unknown;
      }
    }

    /// <summary>
    /// Sends the version's analytics name, or "Other" when the version has no entry.
    /// </summary>
    protected void AnalyticsLogSharePointVersion(SharePointVersion pSharePointVersion)
    {
      string versionName;
      if (_sharePointVersionDictionary.TryGetValue(pSharePointVersion, out versionName))
      {
        Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "SharePointVersion", versionName);
        return;
      }
      Analytics.EventTrack(AnalyticsCategory.DMSSharePoint, "SharePointVersion", "Other");
    }

    #endregion

    /// <summary>
    /// Delegate types used with the invoker to re-run methods on the UI thread; their signatures
    /// match the methods they wrap, including out and ref parameters.
    /// </summary>
    private delegate bool HandlerCheckInComments(DMSSharePointDocument pSharePointDocument, bool pUpdateCheckout, bool pForceUpdate, out bool pUploaded, int pProgressID);

    protected delegate bool HandlerLogin(string pDataSource, string pLoginName, string pDomain, SecureString pPassword, out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds);

    private delegate void HandlerShowProperties(DMSSharePointDocument pSharePointDocument);
  }
}
