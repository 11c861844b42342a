/*
 * Connects documents to a SharePoint site through its Lists, UserGroup, Versions, Dws and
 * Authentication SOAP services, plus direct HTTP downloads and uploads, and keeps each opened file
 * as a local draft under a drafts folder that mirrors the site URL. A site is found by walking a
 * path's candidate roots and trying to log in at each one. LoginDetailed asks for credentials,
 * starts a background thread that builds the service proxies, and waits for it behind a progress
 * dialog; DMSState then reads loggedIn or error. Most remote operations call Login first, which
 * returns at once when already logged in. Check-out state comes from list rows that
 * GetListItemsData parses into a DataTable and that are matched to the user by IsMe or by a
 * looked-up display name. The credential fields, session cookies and authentication flags are
 * shared by every request builder, so they must be settled before the services are prepared.
 */
namespace DradeZa.DocumentManagementSystems {
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics;
  using System.Drawing;
  using System.IO;
  using System.Net;
  using System.Security.Cryptography.X509Certificates;
  using System.Text;
  using System.Threading;
  using System.Web.Services;
  using System.Web.Services.Protocols;
  using System.Windows.Forms;
  using System.Xml;

  using Microsoft.Win32;

  using Mirilix.Framework;
  using Mirilix.Framework.Dialogs;
  using Mirilix.Framework.Printing;
  using Mirilix.Framework.Redline;
  using DradeZa.DocumentManagementSystems.DMSDialogs;
  using DradeZa.DocumentManagementSystems;
  using Mirilix.Properties;
  using DradeZa.Util;
  using DradeZa.Util.Cookies;
  using Mirilix.SoapSupport;

  /// <summary>
  /// Summary description for DMSSharePoint.
  /// </summary>
  public partial class DMSSharePoint : ADMS {
    /// <summary>
    /// Path segment that marks a version-history URL; DMSItemIdentifySharePointSite takes
    /// everything before it as the site root.
    /// </summary>
    public const string VTI_HISTORY = "_vti_history";
    /// <summary>
    /// Marker that GetContentTypeFields appends as "||__REQUIRED__" to an encoded field type, and
    /// that IsRequiredMetadata looks for.
    /// </summary>
    public const string METADATA_REQUIRED = "__REQUIRED__";

    public const String SP_LIST_NAME = "listName";
    public const String SP_LIST_TITLE = "listTitle";
    public const String SP_LIST_GUID = "listGUID";
    public const String SP_LIST_PATH = "listPath";

    // List of DataDictionary keys associated with a document for the DMS
    public const String SP_DATA_DOCUMENT_NAME = "documentName";
    public const String SP_DATA_DOCUMENT_TYPE = "documentType";
    public const String SP_DATA_DOC_ID = "docID";
    public const String SP_DATA_CREATED = "created";
    public const String SP_DATA_CREATED_BY = "createdBy";
    public const String SP_DATA_AUTHOR = "author";
    public const String SP_DATA_LAST_MODIFIED = "lastModified";
    public const String SP_DATA_LAST_MODIFIED_BY = "lastModifiedBy";
    public const String SP_DATA_EDITOR = "editor";
    /// <summary>
    /// Holds SP_DATA_YES or SP_DATA_NO. GetListItemsData sets it from whether a CheckoutUser
    /// attribute was present, and GetCheckedOutState compares it with ==.
    /// </summary>
    public const String SP_DATA_CHECKED_OUT = "checkedOut";
    public const String SP_DATA_CHECKED_OUT_BY = "checkedOutBy";
    public const String SP_DATA_CHECKED_OUT_USER_ID = "checkedOutUserID";
    /// <summary>
    /// Size in whole kilobytes, never below 1 (GetListItemsData uses Math.Max(1, bytes / 1024)).
    /// </summary>
    public const String SP_DATA_FILESIZE = "documentFileSize";
    public const String SP_DATA_LATEST_VERSION = "latestVersion";
    /// <summary>
    /// SP_DATA_YES when the row's ContentType attribute is exactly "Folder", otherwise SP_DATA_NO.
    /// </summary>
    public const String SP_DATA_IS_SUBFOLDER = "IsSubFolder";
    /// <summary>
    /// Folder path relative to the site root, with the list-item id prefix and the site's own path
    /// removed, e.g. "Docs/sub".
    /// </summary>
    public const String SP_DATA_LIBRARY_FOLDER = "libraryFolder";
    public const String SP_DATA_CONTENT_TYPE = "contentType";
    public const String SP_DATA_DOCUMENT_TITLE = "documentTitle";
    /// <summary>
    /// Leftover user metadata attributes, serialized by DictionaryToString and read back with
    /// StringToDictionary.
    /// </summary>
    public const String SP_DATA_METADATA_FIELDS = "metaDataFields";
    /// <summary>
    /// Exact strings compared with ==, so producers and consumers must use these constants and not
    /// their own spellings.
    /// </summary>
    public const String SP_DATA_YES = "Yes";
    public const String SP_DATA_NO = "No";

    /// <summary>
    /// The first three of these also serve as the XML attribute names that GetVersionData switches
    /// on, so changing their values would stop those attributes from being read.
    /// </summary>
    public const String SP_VERSIONDATA_VERSION = "version";
    public const String SP_VERSIONDATA_CREATED = "created";
    public const String SP_VERSIONDATA_CREATED_BY = "createdBy";
    public const String SP_VERSIONDATA_URL = "versionUrl";
    public const String SP_VERSIONDATA_FILESIZE = "versionSize";
    public const String SP_VERSIONDATA_COMMENTS = "versionComments";
    /// <summary>
    /// Set to SP_DATA_YES on the version whose number carried an '@' in the service reply.
    /// </summary>
    public const String SP_VERSIONDATA_IS_LATEST = "isLatest";

    /// <summary>
    /// Background thread that builds the service proxies. LoginDetailed joins it with a timeout, so
    /// it must be assigned before that wait.
    /// </summary>
    private Thread threadInitialization;
    /// <summary>
    /// Written by the initialization thread and used by it to pick loggedIn or error; Uninitialize
    /// resets it.
    /// </summary>
    private bool m_bLoginSuccessful;

    /// <summary>
    /// Site root URL. Service endpoints are built by appending "_vti_bin/..." with no separator, so
    /// it is expected to end in '/', as the roots built by DMSItemIdentifySharePointSite do.
    /// </summary>
    private string m_sSource;
    /// <summary>
    /// Cached drafts folder. Null means not resolved yet or the last attempt failed, and
    /// LocalDraftsFolder then tries again.
    /// </summary>
    private string m_oCachedDraftsFolder;
    /// <summary>
    /// Display name the site uses for this user. It is compared with the checked-out-by value when
    /// the login name alone does not match.
    /// </summary>
    private string m_sMyRealName;

    private string m_sSharePointLogin;
    private string m_sPassword;
    private string m_sDomain;

    /// <summary>
    /// True makes the SOAP and HTTP calls use the Windows logon credentials. LoginDetailed
    /// recomputes it on each attempt.
    /// </summary>
    private bool m_bUseDefaultCredentials;
    /// <summary>
    /// Set true only after claims cookies or a forms login succeed. When true, requests carry
    /// msharePointCookies together with a NetworkCredential.
    /// </summary>
    private bool m_bUseIntegratedAuthentication;
    /// <summary>
    /// Passed as the last argument of every WebUtil download and upload.
    /// </summary>
    private bool m_bDAVUseIntegrated;
    /// <summary>
    /// Copied from the DMS item. When it is set, requests present the local machine certificate
    /// collection.
    /// </summary>
    private bool m_bCertificateAuthentication;
    /// <summary>
    /// Set once the Lists probe or the forms login shows a server is answering at this URL. A false
    /// value ends the login loop early and makes DMSItemIdentifySharePointSite reject the site.
    /// </summary>
    private bool m_bSharePointSitePresent;
    /// <summary>
    /// Cleared when the server cannot be reached at all. The login returns false, and the site walk
    /// gives up and reports the path as not SharePoint.
    /// </summary>
    private bool m_bKeepTrying;
    /// <summary>
    /// Set when the user picks Ignore in the login dialog, so the walk adds the host root to the
    /// ignore list.
    /// </summary>
    private bool m_bIgnoreSharePointSite;
    /// <summary>
    /// Set after RetrieveMyRealName fails, so later state checks skip the slow lookup chain.
    /// </summary>
    private bool m_bRealNameLookupFailed;

    /// <summary>
    /// Set by ShowProperties when the user cancels the metadata dialog for a new document.
    /// CheckInPrivate then skips the check-in and clears it.
    /// </summary>
    private bool m_oCancelMetaData;
    /// <summary>
    /// Compared numerically; values above 1 switch the file query field and allow
    /// GetCurrentUserInfo.
    /// </summary>
    private SharePointVersion m_oVersion;
    private string m_sRestrictSubSite;

    /// <summary>
    /// Selects the CAML Where clause used when a folder is listed.
    /// </summary>
    private DMSFileFilterType m_SharePointFilesFilter;        
    /// <summary>
    /// Session cookies from the claims or forms login, shared by SOAP proxies and HTTP transfers.
    /// </summary>
    private CookieContainer msharePointCookies;
    /// <summary>
    /// Despite its name it holds library folder paths, which CacheRequiredMetadataFields adds and
    /// CheckInPrivate matches against LibraryFolderPlusHiddenSegment.
    /// </summary>
    private List<string> m_oListGuidsWithRequiredFields;
    /// <summary>
    /// Library folder -&gt; (field name -&gt; encoded field type). It is filled once per folder and
    /// emptied at logout.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> m_oListsWithRequiredFields;

    /// <summary>
    /// SOAP proxies; they stay null until the initialization thread builds them and are dropped by
    /// ClearServices.
    /// </summary>
    private SharePointAuthenticationSvc AuthenticationSvc;
    private SharePointDwsSvc DwsSvc;
    private SharePointListsSvc ListsSvc;
    private SharePointUserGroupSvc UserGroupSvc;
    private SharePointVersionsSvc VersionsSvc;

    /// <summary>
    /// Static, so every instance shares one read of the machine certificate store.
    /// </summary>
    private static X509Certificate2Collection s_oCertificates;

    internal string SharePointLogin {
      get { return m_sSharePointLogin; }
      set { m_sSharePointLogin = value; }
    }
    internal string SharePointDomain {
      get { return m_sDomain; }
      set { m_sDomain = value; }
    }
    internal string SharePointPassword {
      get { return m_sPassword; }
      set { m_sPassword = value; }
    }
    internal bool UseIntegratedAuthentication {
      get { return m_bUseIntegratedAuthentication; }
    }
    internal DMSFileFilterType FilesFilter {
      get { return m_SharePointFilesFilter; }
      set { m_SharePointFilesFilter = value; }
    }
    /// <summary>
    /// Combines the domain and login as "DOMAIN\login", or gives just the login when no domain is
    /// set; the login dialog shows and returns this form.
    /// </summary>
    private string DomainAndLogin {
      get {
        if (string.IsNullOrEmpty(m_sDomain)) {
          return m_sSharePointLogin;
        } else {
          return string.Format(@"{0}\{1}", m_sDomain, m_sSharePointLogin);
        }
      }
      set {
        try {
          if (value.Contains("\\")) {
            char[] chTemp = { '\\' };
            string[] sTemp = value.Split(chTemp);
            m_sDomain = sTemp[0];
            m_sSharePointLogin = sTemp[1];
          } else {
            m_sDomain = string.Empty;
            m_sSharePointLogin = value;
          }
        } catch (Exception) {
          m_sSharePointLogin = value;
        }
      }
    }
    internal Dictionary<string, Dictionary<string, string>> ListsWithRequiredMetadata {
      get { return m_oListsWithRequiredFields; }
    }

    /// <summary>
    /// Starts with default Windows credentials and the PDF filter; the site and credentials arrive
    /// later through Initialize or LoginDetailed.
    /// </summary>
    public DMSSharePoint() {
      this.m_sSource = string.Empty;

      this.m_sSharePointLogin = string.Empty;
      this.m_sPassword = string.Empty;
      this.m_sDomain = string.Empty;

      this.m_bUseDefaultCredentials = true;
      this.m_bUseIntegratedAuthentication = false;
      this.m_bDAVUseIntegrated = false;
      this.m_bCertificateAuthentication = false;
      this.m_bSharePointSitePresent = false;
      this.m_bKeepTrying = true;
      this.m_bIgnoreSharePointSite = false;
      this.m_bRealNameLookupFailed = false;

      this.m_oCancelMetaData = false;
      this.m_SharePointFilesFilter = DMSFileFilterType.PDF;
      this.m_oVersion = SharePointVersion.Unknown;

      this.m_sRestrictSubSite = null;
      this.msharePointCookies = null;

      this.threadInitialization = null;

      this.AuthenticationSvc = null;
      this.DwsSvc = null;
      this.ListsSvc = null;
      this.UserGroupSvc = null;
      this.VersionsSvc = null;

      this.m_oListGuidsWithRequiredFields = new List<string>();
      this.m_oListsWithRequiredFields = new Dictionary<string, Dictionary<string, string>>();
    }

    /// <summary>
    /// Resolves pPath to a site item and registers it. The result is true when the item already
    /// existed or was added, and false on cancel, on a non-SharePoint path or on any exception.
    /// </summary>
    public static bool AddNewDMSSharePoint(
      string pPath, bool pSkipFileExistsCheck, bool pWebDavCheck,
      out ADMSItem pDMSItem, out bool pUserCancelled, out bool pIsSharePoint
      ) {

      pDMSItem = null;
      pUserCancelled = false;
      pIsSharePoint = true;
      try {
        bool bDMSAlreadyExists;
        pDMSItem = DMSItemIdentifySharePointSite(pPath, pSkipFileExistsCheck, pWebDavCheck, out bDMSAlreadyExists, out pUserCancelled, out pIsSharePoint);

        if (pUserCancelled || !pIsSharePoint) {
          return false;
        }
        // An item that was already registered is returned through pDMSItem without being added
        // again.
        if (bDMSAlreadyExists) {
          return true;
        }
        return AddNewDMSSharePoint(pDMSItem);
      } catch (Exception ex) {
        PDFUtil.Report.Err(ex);
        return false;
      }
    }

    /// <summary>
    /// Appends an item to the global list; its index is the filtered count taken before the add, so
    /// it points at the new slot.
    /// </summary>
    public static bool AddNewDMSSharePoint(ADMSItem pNewADMS) {
      try {
        if (pNewADMS != null) {
          pNewADMS.DMSItemIndex = ADMS.ADMSItemsFiltered.Count;
          ADMS.Add(pNewADMS);
        } else {
          return false;
        }
        return true;
      } catch (Exception ex) {
        PDFUtil.Report.Err(ex);
        return false;
      }
    }

    /// <summary>
    /// Loaded lazily from the LocalMachine store. If opening the store fails, the field stays null
    /// and the next access tries again.
    /// </summary>
    private static X509Certificate2Collection Certificates {
      get {
        if (s_oCertificates == null) {
          X509Store oStore = null;
          try {
            try {
              oStore = new X509Store(StoreLocation.LocalMachine);
              oStore.Open(OpenFlags.ReadOnly);
              s_oCertificates = oStore.Certificates;
            } catch (Exception exc) {
              PDFUtil.Report.Err(exc);
            }
          } finally {
            // The store is closed whether or not the read worked; an error while closing is
            // ignored.
            if (oStore != null) {
              try {
                oStore.Close();
              } catch {
              }
            }
          }
        }
        return s_oCertificates;
      }
    }

    /// <summary>
    /// Walks the given path from the deepest candidate site root upwards and
    /// returns the DMS item of the first site that accepts a login.
    /// </summary>
    internal static ADMSItem DMSItemIdentifySharePointSite(string pPath, bool pSkipFileExistsCheck, bool pWebDavCheck,
      out bool pDMSAlreadyExists, out bool pUserCancelled, out bool pIsSharePoint) {
      ADMSItem oItem = null;
      pDMSAlreadyExists = false;
      pUserCancelled = false;
      pIsSharePoint = true;

      // Removes the first three characters, the length this code assumes for the SharePoint
      // prefix.
      if (pPath.ToUpper().StartsWith(PREFIX_SHAREPOINT)) {
        pPath = pPath.Substring(3);
      }

      // Version-history URLs skip the walk: the root is the text before "_vti_history", and the
      // item is built without logging in.
      if (ADMS.IsSharePointVersionHistory(pPath)) {
        oItem = new ADMSItem(-1, ADMSItem.DMSType.SharePoint2007, false);
        oItem.Site = pPath.Substring(0, pPath.IndexOf(VTI_HISTORY));
        oItem.Initialize();
        return oItem;
      }

      string sFileName = Path.GetFileName(pPath);
      List<string> lsCandidateSites = new List<string>();
      List<ADMSItem> lsKnownItems = new List<ADMSItem>();
      List<string> lsRejectedSites = new List<string>();

      // Depth counts path segments kept after the host; the loop stops when a depth has no further
      // '/', and 50 caps it.
      for (int iDepth = 0; iDepth < 50; iDepth++) {
        // Masks "://" so that the first '/' found is the one after the host name.
        string sSite = pPath.Replace("://", "__HTTP_SUFFIX__");
        int iEnd = sSite.IndexOf("/") + 1;
        bool bPastEnd = false;
        // Moves iEnd past one more '/' for each extra level of depth.
        for (int iSegment = 0; iSegment < iDepth; iSegment++) {
          int iSlash = sSite.Substring(iEnd).IndexOf("/");
          if (iSlash == -1) {
            bPastEnd = true;
            break;
          }
          iEnd += iSlash + 1;
        }
        if (bPastEnd) {
          break;
        }
        sSite = sSite.Substring(0, iEnd).Replace("__HTTP_SUFFIX__", "://");

        // A candidate that matches an ignored site makes the whole path non-SharePoint at once.
        foreach (string sIgnoredSite in ADMS.SharePointIgnoreSites) {
          if (string.Compare(sIgnoredSite, sSite, true) == 0) {
            pIsSharePoint = false;
            return null;
          }
        }

        // Records a registered item for this root, if any, so that its saved state and credentials
        // are reused and it is not added twice.
        foreach (ADMSItem oExisting in ADMS.ADMSItemsFiltered) {
          if (string.Compare(oExisting.Site, sSite, true) == 0) {
            lsKnownItems.Add(oExisting);
            break;
          }
        }
        lsCandidateSites.Add(sSite);
      }

      try {
        if (lsCandidateSites.Count == 0) {
          return null;
        }
        // Deepest candidate first; the host root, last in the list, is the only one whose login
        // errors are shown.
        lsCandidateSites.Reverse();
        pDMSAlreadyExists = false;

        string sLogin = string.Empty;
        string sPassword = string.Empty;
        string sDomain = string.Empty;

        foreach (string sSite in lsCandidateSites) {
          if (lsRejectedSites.Contains(sSite)) {
            continue;
          }

          oItem = null;
          bool bKnownItem = false;
          // Uses the registered item when one exists for this root; otherwise a throwaway item is
          // built and initialized for the attempt.
          foreach (ADMSItem oKnown in lsKnownItems) {
            if (string.Compare(oKnown.Site, sSite, true) == 0) {
              oItem = oKnown;
              bKnownItem = true;
            }
          }
          if (oItem == null) {
            oItem = new ADMSItem(-1, ADMSItem.DMSType.SharePoint2007, false);
            oItem.Site = sSite;
            oItem.Initialize();
          }

          DMSSharePoint oDMS = oItem.DMS as DMSSharePoint;
          bool bLoggedIn = false;
          // Errors are suppressed for every candidate except the last.
          bool bSuppressErrors = lsCandidateSites.IndexOf(sSite) != lsCandidateSites.Count - 1;
          // The WebDAV check flag reaches the login dialog only when none of the candidates is
          // already registered.
          bool bWebDavCheck = lsKnownItems.Count == 0 ? pWebDavCheck : false;

          if (!oDMS.Login(sLogin, sDomain, sPassword, out pUserCancelled, bSuppressErrors, bWebDavCheck)) {
            if (oDMS.m_bIgnoreSharePointSite) {
              pIsSharePoint = false;
              // Ignore chosen in the dialog puts the host root, not this candidate, on the ignore
              // list.
              ADMS.UpdateSharePointIgnoreSites(lsCandidateSites[lsCandidateSites.Count - 1]);
              return null;
            }
            // An unreachable server ends the walk: further candidates on the same host would fail
            // the same way.
            if (!oDMS.m_bKeepTrying) {
              pIsSharePoint = false;
              return null;
            }
            if (pUserCancelled) {
              return null;
            }
            // Reuse the entered credentials for the next candidate site
            sLogin = oDMS.m_sSharePointLogin;
            sPassword = oDMS.m_sPassword;
            sDomain = oDMS.m_sDomain;
            // A 404 from the Lists probe means no site lives at this root.
            if (!oDMS.m_bSharePointSitePresent) {
              lsRejectedSites.Add(oItem.Site);
            }
          } else {
            bLoggedIn = true;
          }

          if (bLoggedIn) {
            // The path counts as an existing DMS only when the root that logged in was already
            // registered.
            pDMSAlreadyExists = bKnownItem;
            bool bSavedForLater;
            string sRelativePath = pPath.StartsWith(oItem.Site, StringComparison.OrdinalIgnoreCase) ? pPath.Substring(oItem.Site.Length) : pPath.Replace(oItem.Site, "");
            if (pSkipFileExistsCheck || VerifySiteFile(oDMS, sFileName, sRelativePath, out bSavedForLater)) {
              return oItem;
            }
            PDFUtil.Report.Err("Identify Site Root", "Site should have been correct, but file match was unsuccessful.");
            return null;
          }
        }

        // The not-found message is shown only when no WebDAV check was requested.
        if (!pWebDavCheck) {
          Core.DoErrorMessage(Resources.ErrStrSharePointCannotLocateFile);
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return null;
    }

    /// <summary>
    /// Checks whether the given file (or folder, when no file name is given) exists on the site.
    /// </summary>
    internal static bool VerifySiteFile(DMSSharePoint pDMS, string pFileName, string pSitePath, out bool pSavedForLater) {
      // Matches on folder and name in the list rows. With no file name, a folder row whose path
      // equals pSitePath counts instead. Any failure, including both library lookups missing,
      // returns false.
      pSavedForLater = false;
      try {
        bool bFound = false;
        if (!pDMS.Login(out pSavedForLater, false, false)) {
          return false;
        }

        // Builds a lowercase-key index so that library names taken from the path match regardless
        // of case.
        XmlElement siteListCollection = pDMS.GetSharePointList(true);
        Dictionary<string, string> listTitlesByGuid = pDMS.GetListTitlesByGuid(siteListCollection);
        Dictionary<string, string> caseInsensitve = new Dictionary<string, string>();
        foreach (string sKey in listTitlesByGuid.Keys) {
          caseInsensitve.Add(sKey.ToLower(), sKey);
        }

        List<XmlNode> xnFiles = null;
        string sHiddenSegment = string.Empty;
        string sListGUID = string.Empty;
        try {
          // The library is the first path segment after any known hidden prefix; a missing key
          // throws and sends control to the catch.
          sListGUID = listTitlesByGuid[caseInsensitve[HiddenSegmentPrependedOntoLibraryPath(pSitePath, pDMS.DMSItem.HiddenLibraryStr).ToLower()]];
          xnFiles = pDMS.GetSharePointListItemsInFolder(sListGUID, true, GetLibraryFolderOnly(pSitePath, pDMS.DMSItem.HiddenLibraryStr), pFileName);
        } catch {
          // With no hidden prefix known yet, the first segment is tried as one. For
          // "sub/Docs/f/file.pdf" the hidden segment is "sub/" and the library becomes "Docs".
          if (string.IsNullOrEmpty(pDMS.DMSItem.HiddenLibraryStr)) {
            sHiddenSegment = HiddenSegmentPrependedOntoLibraryPath(pSitePath, string.Empty) + "/";
            sListGUID = listTitlesByGuid[caseInsensitve[HiddenSegmentPrependedOntoLibraryPath(pSitePath, sHiddenSegment).ToLower()]];
            xnFiles = pDMS.GetSharePointListItemsInFolder(sListGUID, true, GetLibraryFolderOnly(pSitePath, null), pFileName);
          }
        }

        DataTable dtListData = pDMS.GetListItemsData(xnFiles, null);
        foreach (DataRow rw in dtListData.Rows) {
          if (string.IsNullOrEmpty(pFileName)) {
            if (string.Compare((string)rw[SP_DATA_LIBRARY_FOLDER], pSitePath, true) != 0) {
              continue;
            }
            bFound = true;
            break;
          }
          // Files compare by parent folder, "\" turned into "/", and by name, both ignoring case.
          if (string.Compare((string)rw[SP_DATA_LIBRARY_FOLDER], Path.GetDirectoryName(pSitePath).Replace("\\", "/"), true) == 0 &&
              string.Compare((string)rw[SP_DATA_DOCUMENT_NAME], pFileName, true) == 0) {
            bFound = true;
            // The hidden segment found by the catch is kept on the DMS item only if it led to the
            // match and the preference to ignore hidden paths is off.
            if (PreferenceKeg.DMSSharePointIgnoreHiddenPaths || string.IsNullOrEmpty(sHiddenSegment)) {
              break;
            }
            pDMS.DMSItem.HiddenLibraryStr = sHiddenSegment;
            break;
          }
        }
        return bFound;
      } catch {
        return false;
      }
    }

    public string MyRealName {
      get { return m_sMyRealName; }
      set { m_sMyRealName = value; }
    }

    /// <summary>
    /// The registry value from the Office offline options wins; otherwise "SharePoint Drafts" under
    /// the personal documents folder is used. The folder is created on first access.
    /// </summary>
    public string LocalDraftsFolder {
      get {
        if (m_oCachedDraftsFolder == null) {
          try {
            RegistryKey draftsRegKey = null;
            try {
              string sRegistryKey = @"Software\Microsoft\Office\Common\Offline\Options";
              string sRegistryValue = "Location";

              draftsRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sRegistryKey);
              if (draftsRegKey != null) {
                m_oCachedDraftsFolder = (string)draftsRegKey.GetValue(sRegistryValue);
              }
            } catch (Exception) {
            } finally {
              if (draftsRegKey != null) {
                draftsRegKey.Close();
              }
            }

            // If needed, place under default documents location
            if (m_oCachedDraftsFolder == null) {
              m_oCachedDraftsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SharePoint Drafts");
            }

            // Ensure the folder is there
            if (!Directory.Exists(m_oCachedDraftsFolder)) {
              Directory.CreateDirectory(m_oCachedDraftsFolder);
            }
          } catch (Exception exc) {
            // Resets the cache so that the next access tries again instead of returning a path
            // that was never created.
            PDFUtil.Report.Err(exc);
            m_oCachedDraftsFolder = null;
          }
        }

        return m_oCachedDraftsFolder;
      }
    }

    /// <summary>
    /// Overrides the cached drafts folder without checking that it exists.
    /// </summary>
    public void SetLocalDraftsFolder(string pNewDraftsFolder) {
      m_oCachedDraftsFolder = pNewDraftsFolder;
    }


    public override string SourcePath {
      get { return m_sSource; }
    }

    /// <summary>
    /// Copies the site and the saved credentials from the item. No site leaves the state as error;
    /// otherwise it is ready, which is what LoginDetailed expects before starting initialization.
    /// </summary>
    public override void Initialize(ADMSItem pDMSItem) {
      try {
        base.Initialize(pDMSItem);
        m_sSource = pDMSItem.Site;

        if (!string.IsNullOrEmpty(pDMSItem.LoginName)) {
          m_sSharePointLogin = pDMSItem.LoginName;
        }
        if (!string.IsNullOrEmpty(pDMSItem.Password)) {
          m_sPassword = pDMSItem.Password;
        }

        if (string.IsNullOrEmpty(m_sSource)) {
          DMSState = ADMSState.error;
          return;
        }

        this.m_bCertificateAuthentication = pDMSItem.CertificateAuthentication;

        DMSState = ADMSState.ready;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
    }

    /// <summary>
    /// The state becomes initializing before the thread starts. The thread uses an STA apartment
    /// and runs in the background, so it does not keep the process alive.
    /// </summary>
    private void InitializeSourceThread() {
      DMSState = ADMSState.initializing;

      threadInitialization = new Thread(InitializeSourceThreadLoop);
      threadInitialization.Name = string.Format("DMSSharePoint Initialization Thread ({0})", m_sSource);
      threadInitialization.SetApartmentState(ApartmentState.STA);
      threadInitialization.IsBackground = true;
      threadInitialization.Start();
    }

    /// <summary>
    /// Every outcome, exceptions included, ends in loggedIn or error, which the waiting
    /// LoginDetailed reads after its join.
    /// </summary>
    private void InitializeSourceThreadLoop() {
      try {
        m_bLoginSuccessful = false;

        try {
          m_bLoginSuccessful = InitializeSourceThreadBody();
        } catch (Exception ex) {
          PDFUtil.Report.Err(ex);
        }

        if (m_bLoginSuccessful) {
          DMSState = ADMSState.loggedIn;
        } else {
          DMSState = ADMSState.error;
        }
      } catch (Exception ex) {
        PDFUtil.Report.Err(ex);
        DMSState = ADMSState.error;
      }
    }

    /// <summary>
    /// Runs the setup in a fixed order: authentication info first, because PrepareCommunications
    /// reads the flags and cookies it sets. The Lists probe then decides whether a usable site
    /// answered, and the other proxies are only built and configured.
    /// </summary>
    private bool InitializeSourceThreadBody() {

      InitializeInfo();

      if (!InitializeListWS()) {
        return false;
      }

      if (!InitializeUserGroupWS()) {
        return false;
      }

      if (!InitializeVersionsWS()) {
        return false;
      }

      if (!InitializeDwsWS()) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Drops the proxies and cookies so that the next login builds them again under the current
    /// credentials.
    /// </summary>
    private void ClearServices() {
      AuthenticationSvc = null;
      DwsSvc = null;
      ListsSvc = null;
      UserGroupSvc = null;
      VersionsSvc = null;

      msharePointCookies = null;

      m_bDAVUseIntegrated = false;
    }

    /// <summary>
    /// Chooses the authentication mode. Certificates need nothing more. Claims cookies are tried
    /// when the item supports them. Default credentials need no token. Otherwise a forms login is
    /// made against Authentication.asmx.
    /// </summary>
    private bool InitializeInfo() {
      try {
        if (m_bCertificateAuthentication) {
          return true;
        }

        CookieCollection oCookies;
        if (m_oDMSItem.ClaimsSupported) {
          try {
            // The two numbers are passed as given to the claims helper.
            oCookies = ClaimClientContext.GetAuthenticatedCookies(m_sSource, 925, 525);
            msharePointCookies = new CookieContainer();
            msharePointCookies.Add(oCookies);

            m_bUseIntegratedAuthentication = true;
            return true;
          } catch (Exception ex) {
            // Only this exact message turns claims off for the item; other claims failures fall
            // through to the next method.
            if (ex.Message == "The requested site does not appear to have claims enabled or the Login Url has not been set.") {
              m_oDMSItem.ClaimsSupported = false;
            }
          }
        }

        // With default credentials, WebDAV transfers are told to use integrated authentication.
        if (m_bUseDefaultCredentials) {
          m_bDAVUseIntegrated = true;
          return true;
        }

        AuthenticationSvc = new SharePointAuthenticationSvc(m_sSource + @"_vti_bin/Authentication.asmx");
        AuthenticationSvc.CookieContainer = new CookieContainer();
        AuthenticationSvc.AllowAutoRedirect = true;
        if (WebUtil.ProxyRequired) {
          AuthenticationSvc.Proxy = WebRequest.GetSystemWebProxy();
        }

        // A successful forms login keeps its cookie container for later calls. A wrong password
        // still proves the site exists and returns false. Other error codes return true with no
        // cookies.
        LoginResult oResult = AuthenticationSvc.Login(m_sSharePointLogin, m_sPassword);
        if (oResult.ErrorCode == LoginErrorCode.NoError) {
          m_bUseIntegratedAuthentication = true;
          m_bDAVUseIntegrated = false;
          msharePointCookies = AuthenticationSvc.CookieContainer;
        } else if (oResult.ErrorCode == LoginErrorCode.PasswordNotMatch) {
          m_bSharePointSitePresent = true;
          m_bDAVUseIntegrated = true;
          return false;
        }
        return true;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    /// <summary>
    /// Lists.asmx doubles as a connectivity probe: GetListCollection must answer for the login to
    /// count.
    /// </summary>
    private bool InitializeListWS() {
      // Try to test connectivity with ListsWS
      try {
        ListsSvc = new SharePointListsSvc(m_sSource + @"_vti_bin/Lists.asmx");
        PrepareCommunications(ListsSvc);
        GetSharePointList(false);
        m_bSharePointSitePresent = true;
        return true;
      } catch (Exception ex) {
        string sExpectedExceptionMessage = "Unable to connect to the remote server";
        string sAlternateExceptionMessage = "404: Not Found";

        // "Unable to connect" means no server, so the site walk stops. Any failure other than a
        // 404 means a server answered, e.g. with an authorization error, so the site is marked
        // present.
        if (ex.Message.Contains(sExpectedExceptionMessage) ||
          ex.InnerException != null && ex.InnerException.Message.Contains(sExpectedExceptionMessage)) {
          this.m_bKeepTrying = false;
        } else if (!ex.Message.Contains(sAlternateExceptionMessage)) {
          if (ex.InnerException == null || !ex.InnerException.Message.Contains(sAlternateExceptionMessage)) {
            m_bSharePointSitePresent = true;
          }
        }

        PDFUtil.Report.Debug(ex.Message);
        if (ex.InnerException != null) {
          PDFUtil.Report.Err(ex.InnerException.Message);
        }
        return false;
      }
    }

    private bool InitializeUserGroupWS() {
      try {
        UserGroupSvc = new SharePointUserGroupSvc(m_sSource + @"_vti_bin/UserGroup.asmx");
        PrepareCommunications(UserGroupSvc);

        return true;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    private bool InitializeVersionsWS() {
      try {
        VersionsSvc = new SharePointVersionsSvc(m_sSource + @"_vti_bin/Versions.asmx");
        PrepareCommunications(VersionsSvc);

        return true;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    private bool InitializeDwsWS() {
      try {
        DwsSvc = new SharePointDwsSvc(m_sSource + @"_vti_bin/Dws.asmx");
        PrepareCommunications(DwsSvc);
        return true;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    /// <summary>
    /// Auth precedence, shared by download and upload: session cookies, then client certificates,
    /// then Windows credentials, then explicit credentials with or without a domain.
    /// </summary>
    private void PrepareCommunications(System.Web.Services.Protocols.SoapHttpClientProtocol soap) {
      if (m_bUseIntegratedAuthentication) {
        soap.CookieContainer = msharePointCookies;
        soap.Credentials = new NetworkCredential(m_sSharePointLogin, m_sPassword);
      } else if (m_bCertificateAuthentication) {
        foreach (X509Certificate2 cert in Certificates) {
          soap.ClientCertificates.Add(cert);
        }
      } else if (m_bUseDefaultCredentials) {
        soap.Credentials = CredentialCache.DefaultCredentials;
      } else if (string.IsNullOrEmpty(m_sDomain)) {
        soap.Credentials = new NetworkCredential(m_sSharePointLogin, m_sPassword);
      } else {
        soap.Credentials = new NetworkCredential(m_sSharePointLogin, m_sPassword, m_sDomain);
      }
      soap.AllowAutoRedirect = true;

      // Process web proxy requirements
      if (WebUtil.ProxyRequired) {
        // The system proxy reuses the credentials chosen above.
        IWebProxy oNetworkWebProxy = WebRequest.GetSystemWebProxy();
        oNetworkWebProxy.Credentials = soap.Credentials;
        soap.Proxy = oNetworkWebProxy;
      } else {
        soap.Proxy = null;
      }
    }

    /// <summary>
    /// Drops the proxies but keeps the site and credentials, unlike LogoutInternal.
    /// </summary>
    public override void Uninitialize() {
      ClearServices();
      m_bLoginSuccessful = false;
    }


    /// <summary>
    /// Public entry that logs in with the item's stored site and credentials, with errors shown.
    /// </summary>
    public override bool Login() {
      bool bSavedForLater;
      return LoginDetailed(m_sSource, string.Empty,
        string.Empty, string.Empty, out bSavedForLater, false, false);
    }

    private bool Login(out bool bSavedForLater, bool pSuppressErrors, bool pWebDavCheck) {
      return LoginDetailed(m_sSource, string.Empty,
        string.Empty, string.Empty, out bSavedForLater, pSuppressErrors, pWebDavCheck);
    }

    private bool Login(string pLoginName, string pDomain, string pPassword, out bool bSavedForLater,
      bool pSuppressErrors, bool pWebDavCheck) {
      return LoginDetailed(m_sSource, pLoginName,
        pDomain, pPassword, out bSavedForLater, pSuppressErrors, pWebDavCheck);
    }

    /// <summary>
    /// Each credential is taken from the argument first, then from the DMS item, and otherwise kept
    /// from the current field. One login attempt per pass, inside a loop: with no login and default
    /// credentials preferred, the first pass tries Windows credentials and raises the attempt limit
    /// from 3 to 4, leaving three dialog passes after it.
    /// </summary>
    private bool LoginDetailed(string pSiteURLLazy, string pLoginNameLazy,
      string pDomainLazy, string pPasswordLazy, out bool SharePointDialogSavedForLater,
      bool pSuppressErrors, bool pWebDavCheck) {
      SharePointDialogSavedForLater = false;
      try {
        // early bail-outs
        if (DMSState == ADMSState.loggedIn) {
          return true;
        }

        // Get what you can from the DMSItem
        m_sSource = m_oDMSItem.Site;

        // login name
        if (!string.IsNullOrEmpty(pLoginNameLazy)) {
          m_sSharePointLogin = pLoginNameLazy;
        } else if (!string.IsNullOrEmpty(m_oDMSItem.LoginName)) {
          m_sSharePointLogin = m_oDMSItem.LoginName;
        }

        // domain
        if (!string.IsNullOrEmpty(pDomainLazy)) {
          m_sDomain = pDomainLazy;
        } else if (!string.IsNullOrEmpty(m_oDMSItem.Domain)) {
          m_sDomain = m_oDMSItem.Domain;
        }

        // password
        if (!string.IsNullOrEmpty(pPasswordLazy)) {
          m_sPassword = pPasswordLazy;
        } else if (!string.IsNullOrEmpty(m_oDMSItem.Password)) {
          m_sPassword = m_oDMSItem.Password;
        }


        if (string.IsNullOrEmpty(m_sSource)) {
          DMSState = ADMSState.error;
          PDFUtil.Report.Err("Cannot attempt SharePoint login because no library site is defined!");
          return false;
        }


        m_bCertificateAuthentication = m_oDMSItem.CertificateAuthentication;

        // Up to 3 attempts, only 1 if a password was already given
        bool bTryingPassword = !string.IsNullOrEmpty(m_sPassword) && !string.IsNullOrEmpty(m_sSharePointLogin);
        bool bRememberLogin = false;
        bool bSkippedDefaultAuthentication = false;
        int iImprovementCount = 0;
        int iAttemptsMax = 3;
        if (bTryingPassword) {
          iAttemptsMax = 1;
        }

        do {
          // Default Network Credentials do not require that the SharePoint login information 
          //  be set at all.  It uses the computer login.
          if (string.IsNullOrEmpty(m_sSharePointLogin) && PreferenceKeg.DMSUseDefaultCredentials) {
            // Default credentials are tried only on the first pass; later passes fall back to the
            // dialog.
            if (iImprovementCount == 0) {
              m_bUseDefaultCredentials = true;
              iAttemptsMax++;
            } else {
              bSkippedDefaultAuthentication = true;
            }
          } else {
            bSkippedDefaultAuthentication = true;
          }
          if (bSkippedDefaultAuthentication) {
            m_bUseDefaultCredentials = false;
          }

          // LOGIN
          if (!m_bUseDefaultCredentials) {
            if (!bTryingPassword || DMSState == ADMSState.error) {

              DialogSharePointLogin oLoginInfoDialog =
                new DialogSharePointLogin(m_sSource, pWebDavCheck);
              if (!string.IsNullOrEmpty(m_sSharePointLogin)) {
                oLoginInfoDialog.LoginName = DomainAndLogin;
              }

              // OK stores the entered credentials; Ignore marks the site to be ignored; any other
              // result reports "saved for later", which the site walk treats as a user cancel.
              DialogResult drResult = oLoginInfoDialog.ShowDialog(Core.ParentControl);

              if (drResult == DialogResult.OK) {
                DomainAndLogin = oLoginInfoDialog.LoginName;
                m_sPassword = oLoginInfoDialog.PassWord;
                if (oLoginInfoDialog.SaveCredentials) {
                  bRememberLogin = true;
                }
              } else if (drResult == DialogResult.Ignore) {
                this.m_bIgnoreSharePointSite = true;
                return false;
              } else {
                SharePointDialogSavedForLater = true;
                DMSState = ADMSState.ready;
                return false;
              }
            }
          }

          // Initialize Sharepoint Soap Objects if need be
          switch (DMSState) {
            // The thread is started only from these states, so a login with initialization still
            // running just waits again.
            case ADMSState.ready:
            case ADMSState.loggedOut:
            case ADMSState.error:
              InitializeSourceThread();
              break;
            default:
              break;
          }

          // Wait 300,000 ms if ClaimsSupported, otherwise 45,000 ms
          bool bInitFailed = false;
          if (threadInitialization != null) {
            // Claims logins get 300000 ms, others 45000 ms. A join that times out counts as a
            // failed initialization.
            Handler runProgressor = delegate {
              try {
                int iWaitTime = 300000;
                if (!m_oDMSItem.ClaimsSupported) {
                  iWaitTime = 45000;
                }
                bInitFailed = !threadInitialization.Join(iWaitTime);
              } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
                bInitFailed = true;
              }
            };
            DialogSharePointProgress.RunProgress(runProgressor);
          }

          // An unreachable server ends the login without showing a dialog.
          if (this.m_bKeepTrying == false) {
            return false;
          }

          if (bInitFailed) {
            // A timeout clears the credentials, so the next attempt asks again.
            m_sSharePointLogin = string.Empty;
            m_sDomain = string.Empty;
            m_sPassword = string.Empty;
            Core.DoErrorMessage(Resources.ErrStrSharePointInitTimeout);
            DMSState = ADMSState.error;
            return false;
          }

          // Success
          if (DMSState == ADMSState.loggedIn) {
            // With Windows credentials the environment's user and domain become the login, so
            // later IsMe comparisons have something to match.
            if (m_bUseDefaultCredentials) {
              m_sSharePointLogin = Environment.UserName;
              m_sDomain = Environment.UserDomainName;
            }
            if (bRememberLogin) {
              m_oDMSItem.LoginName = m_sSharePointLogin;
              m_oDMSItem.Domain = m_sDomain;
              m_oDMSItem.Password = m_sPassword;
            }

            // The version is fetched once per login session while unknown, because the queries in
            // this class branch on it.
            if (m_oVersion == SharePointVersion.Unknown) {
              RefreshWebServicesVersion();
            }
            return true;
          }
          // When the server does not look like a site, repeating the credential prompt cannot
          // help, so the loop ends.
          if (this.m_bSharePointSitePresent == false) {
            break;
          }
          iImprovementCount++;
        } while (!bSkippedDefaultAuthentication || iImprovementCount < iAttemptsMax);

        if (DMSState == ADMSState.error) {
          if (!pSuppressErrors) {
            m_sSharePointLogin = string.Empty;
            m_sPassword = string.Empty;
            m_sDomain = string.Empty;
            // Shows a login error only after the dialog was used, and a bad-site error when no
            // site answered.
            if (this.m_bSharePointSitePresent) {
              if (bSkippedDefaultAuthentication) {
                Core.DoErrorMessage(string.Format(Resources.ErrStrLoginSharePoint, m_sSource));
              }
            } else {
              Core.DoErrorMessage(string.Format(Resources.ErrStrLoginSharePointBadSite, m_sSource));
            }
          }
          return false;
        }
        return true;
      } catch (Exception exc) {
        // Any exception clears the credentials and leaves the state as error.
        m_sSharePointLogin = string.Empty;
        m_sPassword = string.Empty;
        m_sDomain = string.Empty;
        PDFUtil.Report.Err(exc);
        DMSState = ADMSState.error;
        return false;
      }
    }

    /// <summary>
    /// Runs the version query behind the progress dialog and stores the result in m_oVersion.
    /// </summary>
    private void RefreshWebServicesVersion() {
      Handler taskMethod = delegate {
        m_oVersion = GetWebServicesVersion();
      };
      DialogSharePointProgress.RunProgress(taskMethod);
    }

    /// <summary>
    /// Clears the site, the credentials, the cached display name and the required-metadata cache,
    /// so the next login starts fresh.
    /// </summary>
    protected override bool LogoutInternal() {
      ClearServices();
      m_sSource = string.Empty;
      m_sSharePointLogin = string.Empty;
      m_sPassword = string.Empty;
      m_sDomain = string.Empty;
      m_sMyRealName = string.Empty;
      m_bSharePointSitePresent = false;
      m_oListsWithRequiredFields.Clear();

      DMSState = ADMSState.loggedOut;
      m_bRealNameLookupFailed = false;
      return true;
    }



    /// <summary>
    /// Open Document from SharePoint site that is located by default.
    /// </summary>
    /// <param name="pDMS">Current Instance DMSSharePoint.</param>
    /// <param name="sDefaultDirectory">SharePoint Folder Path of the file.</param>
    /// <param name="bReadOnly">Whether the opened document is Read Only or not.</param>
    /// <param name="bMultiselect">Whether it is Multiselect mode or not.</param>
    /// <param name="pDMSFileFilter">File filter for the dialog.</param>
    /// <param name="pDMSDocumentList">Pointer where ADMSDocument, makedocuments are stored.</param>
    /// <param name="pADMSItem">DMS item of the site the files were opened from.</param>
    /// <returns>Dialogresult makes handler methods handle the results, 
    ///          - DialogResult.Cancel    Operation was cancelled by user.
    ///          - DialogResult.Retry     When user logs in to the site, it's a Dialogresult
    ///               that indicates this method needs to be called again.
    ///          - DialogResult.OK        Operation was Successful.</returns>
    internal static DialogResult OpenFilesDlg(DMSSharePoint pDMS, String sDefaultDirectory, Boolean bReadOnly, Boolean bMultiselect, 
      DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSItem pADMSItem) {
      // Static because the dialog can switch to a different site; the DMS it ends on
      // (dsto.ActiveDMS) is the one used afterwards.
      DMSSharePoint DMS = pDMS;
      pADMSItem = null;
      pDMSDocumentList = null;

      try {
        // Logs in only when the item already names a site; the dialog can take a site typed by the
        // user instead.
        if (DMS != null && !string.IsNullOrEmpty(DMS.DMSItem.Site)) { // Site on dialog may be input
          if (!DMS.Login()) {
            return DialogResult.Retry;
          }
        }

        // Call the dialog to show the shared points
        DialogSharePointOpen dsto = new DialogSharePointOpen();
        dsto.ActiveDMS = DMS;
        dsto.SetFilesFilter((int)pDMSFileFilter);

        // SharePoint will have to manage Images detection manually
        if (DMS != null) {
          DMS.FilesFilter = pDMSFileFilter;
        }

        // Attempt to use default directory information to set the initial folder
        if (sDefaultDirectory == PreferenceKeg.InitialOpenDirectory) {
          sDefaultDirectory = string.Empty;
        }
        if (DMS != null && !string.IsNullOrEmpty(sDefaultDirectory)) {
          if (sDefaultDirectory.ToUpper().StartsWith(PREFIX_SHAREPOINT)) {
            sDefaultDirectory = sDefaultDirectory.Substring(3);
          }
          if (sDefaultDirectory.StartsWith(DMS.m_sSource, StringComparison.OrdinalIgnoreCase)) {
            sDefaultDirectory = sDefaultDirectory.Substring(DMS.m_sSource.Length).Trim('/');
          }
          // A known hidden prefix is removed before the folder goes to the dialog. A value that is
          // an existing local directory is not used.
          if (!string.IsNullOrEmpty(DMS.DMSItem.HiddenLibraryStr) &&
            sDefaultDirectory.StartsWith(DMS.DMSItem.HiddenLibraryStr)) {
            dsto.LibraryFolder = sDefaultDirectory.Replace(DMS.DMSItem.HiddenLibraryStr, string.Empty);
          } else if (!Directory.Exists(sDefaultDirectory)) {
            dsto.LibraryFolder = sDefaultDirectory;
          }
        }

        // The last accessed folder is used only when no default directory survived.
        if (PreferenceKeg.DMSStoreLastAccessedFolder && DMS != null && string.IsNullOrEmpty(sDefaultDirectory)) {
          dsto.LibraryFolder = DMS.DMSItem.LastAccessedFolder;
        }

        DialogResult drResult = dsto.ShowDialog(Core.ParentControl);

        if (drResult == DialogResult.OK) { // SharePoint Open really did succeed
          DMS = dsto.ActiveDMS;
          if (DMS == null) {
            return DialogResult.Cancel;
          }
          pADMSItem = DMS.DMSItem;

          // Provide convenience to user by setting last accessed folder property + registry
          if (PreferenceKeg.DMSStoreLastAccessedFolder) {
            pADMSItem.LastAccessedFolder = dsto.LibraryFolder;
            // Saved to the preferences only for registered items; -1 marks an unregistered item.
            if (pADMSItem.DMSItemIndex != -1) {
              PreferenceKeg.DMSItemLastAccessedFolderSet(pADMSItem.DMSItemIndex, pADMSItem.LastAccessedFolder);
            }
          }

          List<string> localFileNames = new List<string>();
          if (dsto.AreMultipleFilesSelected) {
            foreach (String fileName in dsto.FileNames) {
              localFileNames.Add(DMS.GetLocalDftsPath(dsto.LibraryFolderPlusHiddenSegment, fileName));
            }
          } else {
            localFileNames.Add(DMS.GetLocalDftsPath(dsto.LibraryFolderPlusHiddenSegment, dsto.FileName));
          }

          List<ADMSDocument> tempDMSlist = new List<ADMSDocument>();

          string sErrorMessage = string.Empty;

          // Each selected file: read its online state, reuse the local draft if it is current,
          // otherwise download it into a temp file and copy that over the draft. Per-file errors
          // are logged, and only the last message is shown.
          Handler runProgressor = delegate {
            foreach (String localDocumentPath in localFileNames) {
              try {
                string sRemote = string.Format("{0}/{1}", dsto.FullFilePathFolderOnly, Path.GetFileName(localDocumentPath));
                bool bIsPdf = Path.GetExtension(localDocumentPath).ToLower() == ".pdf";

                // If the file is already checked out to the user, then the draft exists
                DateTime onlineLastModifiedDateTime;
                bool bFileFoundOnline;
                ADMSCheckoutState remotestatus = DMS.GetCheckedOutState(sRemote, dsto.LibraryFolderPlusHiddenSegment, out onlineLastModifiedDateTime, out bFileFoundOnline);
                // Only PDFs are tracked for check-out, so any other file is treated as not checked
                // out.
                if (!bIsPdf) {
                  remotestatus = ADMSCheckoutState.none;  // cannot checkout non-pdfs
                }

                Document dupe;
                bool bActiveDocOpen = SharePointDocOpenToTab(sRemote, localDocumentPath, out dupe);
                if (File.Exists(localDocumentPath)) {
                  // A draft that is checked out to the user or already open in a tab is taken as
                  // current, so no download happens.
                  if (remotestatus == ADMSCheckoutState.toMe || bActiveDocOpen) {
                    // Bypass temp file download since local is already current
                    DMSSharePointDocument dmsDocLocal = new DMSSharePointDocument(DMS, remotestatus,
                      localDocumentPath, dsto.LibraryFolderPlusHiddenSegment, false);
                    tempDMSlist.Add(dmsDocLocal);
                    continue;
                  }
                }

                // Downloads into a temp file first, so that a failed download does not destroy the
                // existing draft.
                string tempFileName = Path.GetTempFileName();
                if (bActiveDocOpen == false && DMS.DownloadFileDetailed(localDocumentPath, sRemote, onlineLastModifiedDateTime, tempFileName, out sErrorMessage)) {
                  try {
                    File.Copy(tempFileName, localDocumentPath, true);
                    File.Delete(tempFileName);
                  } catch {
                    DeleteTempFile(tempFileName);
                    // When the copy fails but an older draft exists, that draft is still opened;
                    // with no draft at all the file is skipped.
                    try {
                      if (!File.Exists(localDocumentPath)) {
                        PDFUtil.Report.Err("Revu could not overwrite local draft of SharePoint document: " + sRemote);
                        continue;
                      }
                    } catch (Exception exe) {
                      PDFUtil.Report.Err(exe);
                      continue;
                    }
                  }

                  DMSSharePointDocument dmsDoc = new DMSSharePointDocument(DMS, remotestatus,
                    localDocumentPath, dsto.LibraryFolderPlusHiddenSegment, false);
                  // Check-out on open applies only to PDFs that nobody holds.
                  if (dsto.CheckoutOnOpen) {
                    if (bIsPdf && remotestatus == ADMSCheckoutState.none) {
                      if (!DMS.CheckoutPrivate(dmsDoc, false, false, false)) {
                        PDFUtil.Report.Err("Unsuccessful attempt to checkout file: " + sRemote);
                      }
                    }
                  }

                  tempDMSlist.Add((ADMSDocument)dmsDoc);
                } else if (bActiveDocOpen && Core.Documents.IsInactive(dupe)) {
                  // Online-inactive dupes make no use of draft files
                  DMSSharePointDocument dmsDoc = new DMSSharePointDocument(DMS, remotestatus,
                    localDocumentPath, dsto.LibraryFolderPlusHiddenSegment, false);
                  tempDMSlist.Add((ADMSDocument)dmsDoc);
                }
                DeleteTempFile(tempFileName);
              } catch (Exception exc) {
                PDFUtil.Report.Err(exc);
                sErrorMessage = exc.Message;
              }
            }
          };
          // Results are read after RunProgress returns, so it is relied on to finish the delegate
          // first.
          DialogSharePointProgress.RunProgress(runProgressor);

          if (!string.IsNullOrEmpty(sErrorMessage)) {
            Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
          }

          pDMSDocumentList = tempDMSlist;
          return DialogResult.OK;
        } else if (drResult == DialogResult.Retry) {
          return DialogResult.Retry;
        }

        return DialogResult.Cancel;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return DialogResult.Cancel;
    }

    /// <summary>
    /// Check if the document is already opened in Revu.
    /// </summary>
    /// <param name="pRemoteProvidedFilePath">The remote provided file.</param>
    /// <param name="pLocalEvaluatedFilePath">The local evaluated file.</param>
    /// <param name="pFoundDocument">Ponter where found Document is stored.</param>
    /// <returns>true       - If Document are opened.
    ///           false     - If Document are not opened.</returns>
    private static bool SharePointDocOpenToTab(string pRemoteProvidedFilePath,
      string pLocalEvaluatedFilePath, out Document pFoundDocument) {
      // Looks for an open document only when the draft file exists, and matches it by the remote
      // path.
      pFoundDocument = null;
      if (File.Exists(pLocalEvaluatedFilePath)) {
        pFoundDocument = Core.Documents.GetActiveAndInactiveDocument(pRemoteProvidedFilePath);
        return pFoundDocument != null;
      }
      return false;
    }


    /// <summary>
    /// Open File(s) page's abstract method for Modularity.  SharePoint uses the static 
    /// open dialog instead, so this is not supported.
    /// </summary>
    protected override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly,
        bool pMultiSelect, DMSFileFilterType pDMSFileFilter,
        out List<ADMSDocument> pDMSDocumentList) {
      PDFUtil.Report.Err("Accessed non-static DMSSharePoint OpenFilesDlg");
      pDMSDocumentList = null;
      return DialogResult.Cancel;
    }

    private string GetLocalDftsPath(string pPathSegment, string pFileName) {
      string sLocalConvertedSourceFolder = m_sSource.Replace("https://", "").Replace("http://", "").Replace(@"/", @"\").Replace(":", "__PORT__");
      string sLocalConvertedFolder = Path.Combine(pPathSegment.Replace(@"/", @"\"), pFileName);
      // LocalDrafts, SpLocalRoot, FolderConvSubPath, FileName
      return Path.Combine(LocalDraftsFolder, Path.Combine(sLocalConvertedSourceFolder, sLocalConvertedFolder));
    }


    /// <summary>
    /// Save a document as in specified location in Document Management System
    /// opens a Save-As Dialog to get the path
    /// </summary>
    /// <param name="pDMS">Current Instance DMSSharePoint.</param>
    /// <param name="pDoc">Current or desired Document</param>
    /// <param name="pNewFileName">Recommended Filename for 1st presentation on Save As Dialog</param>
    /// <param name="pPromptOverwrite">whether the overwriting prompt should occur</param>
    /// <param name="pUseDocumentNameForOverwrite">whether the document's local name is used for the overwrite prompt</param>
    /// <param name="pDMSDocument">Pointer to Document that represents the SharePoint DMS result</param>
    /// <param name="pADMSItem">DMS item of the site the document was saved to</param>
    /// <param name="pSuppressDialog">whether to save to pNewFileName without showing the dialog</param>
    /// <returns>DialogResult.OK if the file was successfully saved, DialogResult.Cancel otherwise</returns>
    internal static DialogResult SaveAsDlg(DMSSharePoint pDMS, Document pDoc, string pNewFileName, 
        bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, 
        out ADMSDocument pDMSDocument, out ADMSItem pADMSItem, bool pSuppressDialog) {

      // The result is Retry when the login fails or a check-out fails, so the caller may call
      // again; Cancel covers user cancels and errors.
      pADMSItem = null;
      pDMSDocument = null;

      try {
        if (pDMS != null && !string.IsNullOrEmpty(pDMS.DMSItem.Site)) { // Site on dialog may be input
          if (!pDMS.Login()) {
            return DialogResult.Retry;
          }
        }

        string sOverwriteFileName = string.Empty;

        //pre-dialog prep
        if (pDoc != null && pDoc.DMSDocument != null) {
          sOverwriteFileName = pDoc.DMSDocument.LocalFileName;

          // The overwrite prompt appears only for a SharePoint document of this same DMS, saved
          // under the name it already has.
          if (pDMS != null && pPromptOverwrite && (pDoc.DMSDocument is DMSSharePointDocument)) {
            DMSSharePointDocument dmsdocA = (pDoc.DMSDocument as DMSSharePointDocument);
            string sLocalPromptFile = null;
            if (pUseDocumentNameForOverwrite) {
              sLocalPromptFile = pDoc.LocalFileName;
            } else {
              sLocalPromptFile = pNewFileName;
            }

            // Only prompt when saving over the same document of the same DMS
            if (pDMS == dmsdocA.DMS && string.Compare(pNewFileName, sOverwriteFileName, true) == 0) {
              DialogQuestion dq = new DialogQuestion();
              String sMsg = string.Format(Resources.StrOverwriteExitingFileQuestionSharePoint,
                Path.GetFileName(sLocalPromptFile)).Replace("\\r\\n", "\r\n");
              dq.SetupQuestion(Resources.StrSharePointOverwrite, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
              switch (dq.ShowDialog(Core.ParentControl)) {
                case DialogResult.No:
                  // No falls through to the normal Save As dialog.
                  break;

                case DialogResult.Yes:
                  //make sure the document is not open
                  if (!pUseDocumentNameForOverwrite && Core.Documents[dmsdocA.RemoteFilePath] != null) {
                    Core.DoErrorMessage(string.Format(Resources.StrErrorFileIsCurrentlyOpened,
                      Path.GetFileName(sLocalPromptFile)));
                    return DialogResult.Cancel;
                  }

                  // Overwriting in place needs the file checked out; the existing DMS document is
                  // returned unchanged.
                  if (!pDMS.CheckoutPrivate(dmsdocA, true, false, false)) {
                    return DialogResult.Retry;
                  }
                  pDMSDocument = dmsdocA;
                  pADMSItem = pDMS.DMSItem;
                  return DialogResult.OK;

                case DialogResult.Cancel:
                  return DialogResult.Cancel;
              }
            }
          }
        } else if (pDoc != null) { // Need ability to do (the equivalent of) Save As on newly created Documents
          sOverwriteFileName = pDoc.FullFileName;
        }

        //INSTANTIATE, SHOW, AND PROCESS THE SAVE AS DIALOG
        DialogSharePointSaveAs dsts = new DialogSharePointSaveAs();
        dsts.ActiveDMS = pDMS;
        dsts.FileName = Path.GetFileName(pNewFileName);

        // Attempt to only show files of the current type
        string extNew = string.Empty;
        try {
          extNew = Path.GetExtension(pNewFileName);
          // Non-PDF saves widen the filter to all files, both in the dialog and on the DMS.
          if (extNew.ToLower() != ".pdf") {
            dsts.SetFilesFilter((int)DMSFileFilterType.All);
            pDMS.FilesFilter = DMSFileFilterType.All;
          }
        } catch { }

        DialogResult drResult = DialogResult.OK;
        // pSuppressDialog saves straight to pNewFileName, using its folder as the library path.
        if (!pSuppressDialog) {
          // Set the subfolder name - if there was an override file, follow its lead
          if (pDoc != null && !string.IsNullOrEmpty(pDoc.DefaultSavePath)) {
            dsts.LibraryFolder = Path.GetDirectoryName(pNewFileName);
          } else if (PreferenceKeg.DMSStoreLastAccessedFolder && pDMS != null && !string.IsNullOrEmpty(pDMS.DMSItem.LastAccessedFolder)) {
            dsts.LibraryFolder = pDMS.DMSItem.LastAccessedFolder;
          }

          drResult = dsts.ShowDialog(Core.ParentControl);
        }

        if (drResult == DialogResult.OK) { // SharePoint SaveAs really did succeed
          pDMS = dsts.ActiveDMS;
          if (pDMS == null) {
            return DialogResult.Cancel;
          }
          pADMSItem = pDMS.DMSItem;
          
          // Provide convenience to user by setting last accessed folder property + registry
          if (PreferenceKeg.DMSStoreLastAccessedFolder && !pSuppressDialog) {
            pADMSItem.LastAccessedFolder = dsts.LibraryFolder;
            if (pADMSItem.DMSItemIndex != -1) {
              PreferenceKeg.DMSItemLastAccessedFolderSet(pADMSItem.DMSItemIndex, pADMSItem.LastAccessedFolder);
            }
          }

          // correct filetype from SaveAs Dialog
          if (!string.IsNullOrEmpty(extNew) && !dsts.FileName.ToLower().EndsWith(extNew.ToLower())) {
            dsts.FileName = dsts.FileName + extNew;
          }

          string pathSegmentForLocalDft = string.Empty;
          string pathLocalDft = string.Empty;
          if (pSuppressDialog) {
            pathSegmentForLocalDft = pDMS.GetLibraryFolderOnly(pNewFileName);
            pathLocalDft = pNewFileName;
          } else {
            pathSegmentForLocalDft = dsts.LibraryFolderPlusHiddenSegment;
            pathLocalDft = dsts.FullFilePath;
          }


          DateTime onlineLastChanged;
          Boolean bFileFound;
          ADMSCheckoutState state = pDMS.GetCheckedOutState(pathLocalDft, pathSegmentForLocalDft, out onlineLastChanged, out bFileFound);
          // A file held by someone else cannot be saved over, so the save is cancelled.
          if (state == ADMSCheckoutState.notMe) {
            Core.DoErrorMessage(Resources.StrErrorFileLockedByAnotherUser);
            return DialogResult.Cancel;
          }

          string sLocalDraftDplusNew = pDMS.GetLocalDftsPath(pathSegmentForLocalDft, dsts.FileName);
          string sLocalDraftFolder = Path.GetDirectoryName(sLocalDraftDplusNew);

          // Saving to the draft the document already uses is treated as an overwrite: the file is
          // checked out and the same DMS document is returned.
          if (pDoc != null && pDoc.DMSDocument != null
              && string.Compare(sLocalDraftDplusNew, sOverwriteFileName, true) == 0) {
            DMSSharePointDocument dmsDoc = (pDoc.DMSDocument as DMSSharePointDocument);
            string sLocalFileForRemoteWarning = null;
            if (pUseDocumentNameForOverwrite) {
              sLocalFileForRemoteWarning = pDoc.LocalFileName;
            } else {
              sLocalFileForRemoteWarning = pNewFileName;
            }

            //verify the doc that we are replacing is not opened
            if (!pUseDocumentNameForOverwrite && Core.Documents[dmsDoc.RemoteFilePath] != null) {
              Core.DoErrorMessage(string.Format(Resources.StrErrorFileIsCurrentlyOpened,
                Path.GetFileName(sLocalFileForRemoteWarning)));
              return DialogResult.Cancel;
            }

            if (!pDMS.CheckoutPrivate(dmsDoc, true, false, false)) {
              return DialogResult.Retry;
            }

            pDMSDocument = dmsDoc;

            return DialogResult.OK;
          }

          // An existing online file is checked out now and flagged, so that CheckInPrivate undoes
          // the check-out if the upload later fails.
          if (bFileFound) {
            // Associate with existing online doc
            pDMSDocument = new DMSSharePointDocument(pDMS, state, sLocalDraftDplusNew, pathSegmentForLocalDft, true);
            if (state == ADMSCheckoutState.none) {
              if (!pDMS.CheckoutPrivate((pDMSDocument as DMSSharePointDocument), true, false, false)) {
                return DialogResult.Cancel;
              } else {
                ((DMSSharePointDocument)pDMSDocument).CheckedOutForSaveAs = true;
              }
            }
          }

          // A new, never-saved document is first written to a temp file.
          if (pDoc != null && pDoc.IsNew) {
            string sNewFilePath = Path.GetTempFileName();
            if (pDoc.SaveAsTempFile(sNewFilePath, Document.SaveTypeEnum.IncrimentalUpdate)) {
              sOverwriteFileName = sNewFilePath;
            }
          }

          // for saving "New" documents with new names
          if (!Directory.Exists(sLocalDraftFolder)) {
            Directory.CreateDirectory(sLocalDraftFolder);
          }

          // A file that is not yet online gets a fresh DMS document in state none.
          if (pDMSDocument == null) {
            pDMSDocument = new DMSSharePointDocument(pDMS, ADMSCheckoutState.none, sLocalDraftDplusNew, pathSegmentForLocalDft, true);
          }

          return DialogResult.OK;
        } else if (drResult == DialogResult.Retry) {
          return DialogResult.Retry;
        }

        return DialogResult.Cancel;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return DialogResult.Cancel;
    }

    /// <summary>
    /// Save As page's abstract method for Modularity.  SharePoint uses the static 
    /// save as dialog instead, so this is not supported.
    /// </summary>
    protected override DialogResult SaveAsDlg(Document pDocument, String pNewFileName, 
        Boolean pPromptOverwrite, Boolean pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument) {
      PDFUtil.Report.Err("Accessed non-static DMSSharePoint SaveAsDlg");
      pDMSDocument = null;
      return DialogResult.Cancel;
    }


    /// <summary>
    /// Open & Checkout a document within a DMS for Document Management
    /// </summary>
    /// <returns>The Reference to the instantiated Revu document.</returns>
    protected override Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore) {
      // Opens the draft in a tab; the DMS document produced on the way is discarded.
      Document document;
      DMSSharePointDocument dmsdocShim;
      this.OpenFileGuts(pFilePath, pCheckOut, out dore, out document, out dmsdocShim, true, true);
      return document;
    }

    /// <summary>
    /// Open & Checkout a document within a DMS for Document Management
    /// </summary>
    /// <returns>The DMS document, or null if the file could not be opened.</returns>
    protected override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut) {
      // Prepares the draft and the DMS document without opening a tab.
      Document document;
      DMSSharePointDocument dmsdoc;
      Documents.DocumentOpenResultEnu dore;
      this.OpenFileGuts(pFilePath, pCheckOut, out dore, out document, out dmsdoc, false, true);
      return dmsdoc;
    }

    /// <summary>
    /// Steps: log in, read the online state, make sure the local draft is current (reuse it, find
    /// it open in a tab, or download it), build the DMS document, check it out if asked, then
    /// optionally open it.
    /// </summary>
    private void OpenFileGuts(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore,
        out Document pInstantiatedDocument, out DMSSharePointDocument pInstantiatedDMSSharePointDocument,
        Boolean bOpenWhenComplete, Boolean bPromptReadOnly = true) {
      dore = Documents.DocumentOpenResultEnu.FileLocked;
      pInstantiatedDocument = null;
      pInstantiatedDMSSharePointDocument = null;

      try {
        // Both spellings of the path, with and without the prefix, are needed: the tab lookup uses
        // the prefixed form and the remote calls use the bare URL.
        string sPossibleSharedPathPrefix = pFilePath;
        if (pFilePath.ToUpper().StartsWith(PREFIX_SHAREPOINT)) {
          pFilePath = pFilePath.Substring(3);
        } else {
          sPossibleSharedPathPrefix = PREFIX_SHAREPOINT + pFilePath;
        }

        // Login when the user actually opens the file, if not sooner
        if (!Login()) {
          return;
        }

        string sLibraryFolder = GetLibraryFolderOnly(pFilePath);

        DateTime onlineLastChanged;
        Boolean bFileFound;
        ADMSCheckoutState remotestatus = GetCheckedOutState(pFilePath, sLibraryFolder, out onlineLastChanged, out bFileFound);

        // Get the local draft file
        string sLocalDraftD = GetLocalDftsPath(sLibraryFolder, Path.GetFileName(pFilePath));

        bool bLocalDraftCurrent = false;
        // The draft is current when it is not older than the online copy. With no online row the
        // date stays at DateTime.MaxValue, so an existing draft counts as stale and is downloaded
        // again.
        if (File.Exists(sLocalDraftD)) {
          DateTime LocalLastChanged = File.GetLastWriteTime(sLocalDraftD);
          bLocalDraftCurrent = !IsDraftOlder(LocalLastChanged, onlineLastChanged);
        }

        bool bDraftReady = false;
        string sErrorMessage = string.Empty;

        //_____________________________________________________________________________________
        // DOWNLOAD THE FILE TO D

        if (SharePointDocOpenToTab(sPossibleSharedPathPrefix, sLocalDraftD, out pInstantiatedDocument)) {
          pInstantiatedDMSSharePointDocument = (DMSSharePointDocument)pInstantiatedDocument.DMSDocument;
          dore = Documents.DocumentOpenResultEnu.Success;
        } else if (bLocalDraftCurrent) { // keep existing local file
          bDraftReady = true;
        } else {
          Handler runProgressor = delegate {
            string tempFileName = Path.GetTempFileName();
            bDraftReady = DownloadFileDetailed(sLocalDraftD, pFilePath, onlineLastChanged, tempFileName, out sErrorMessage);
            if (bDraftReady) {
              try {
                File.Copy(tempFileName, sLocalDraftD, true);
                File.Delete(tempFileName);
              } catch {
                bDraftReady = false;
              }
            }
            DeleteTempFile(tempFileName);
          };
          DialogSharePointProgress.RunProgress(runProgressor);
        }


        //_____________________________________________________________________________________
        // CREATE THE DMS DOCUMENT AND CHECK IT OUT, IF NEEDED

        if (bDraftReady) {

          pInstantiatedDMSSharePointDocument = new DMSSharePointDocument(
              this, remotestatus, sLocalDraftD, sLibraryFolder, false);

          if (pCheckOut) {
            // A file held by another user either opens read-only after a Yes, or, when no prompt
            // is allowed, returns no document.
            if (remotestatus == ADMSCheckoutState.notMe) {
              if (bPromptReadOnly) {
                DialogQuestion dq = new DialogQuestion();
                string sMsg = string.Format(Resources.StrFileCheckedOutByAnotherUserReadOnly, pFilePath);
                dq.SetupQuestion(Resources.StrOpenFileReadOnly, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No);
                if (dq.ShowDialog(Core.ParentControl) != DialogResult.Yes) {
                  pInstantiatedDMSSharePointDocument = null; // instantiated within this method
                  return;
                }
              } else {
                pInstantiatedDMSSharePointDocument = null;
                return;
              }
            } else if (remotestatus == ADMSCheckoutState.none) { 
              // pRefreshLocalDraft is true here, so a draft that differs from the online copy is
              // downloaded again before the check-out.
              if (CheckoutPrivate(pInstantiatedDMSSharePointDocument, false, true, false)) {
                remotestatus = ADMSCheckoutState.toMe;
              }
            }
          }
        } else {
          PDFUtil.Report.Err("Problem downloading file: " + pFilePath);
          if (!string.IsNullOrEmpty(sErrorMessage)) {
            Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
          }
          return;
        }


        //_____________________________________________________________________________________
        // Open the local draft with its DMS document

        if (bOpenWhenComplete) {
          pInstantiatedDocument = Core.Documents.Open(sLocalDraftD, false, out dore, false, pInstantiatedDMSSharePointDocument);
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
    }


    /// <summary>
    /// Acts only on files checked out to this user. Dialog results: OK checks in, Retry checks in
    /// and then checks out again, Ignore undoes the check-out and deletes the draft. Anything else
    /// returns false.
    /// </summary>
    internal Boolean CloseDocAndDMSState(DMSSharePointDocument pSharePointDocument) {
      try {
        if (pSharePointDocument.IsCheckedOut(true) != ADMSCheckoutState.toMe) {
          return false;
        }
        if (!Login()) {
          return false;
        }

        DialogSharePointCloseDoc dscd = new DialogSharePointCloseDoc(pSharePointDocument.RemoteFileName);
        DialogResult DR = dscd.ShowDialog(Core.ParentControl);
        bool discard;
        if (DR == DialogResult.OK) { //CheckIn
          this.CheckInPrivate(pSharePointDocument, dscd.CheckInComments, true, out discard, false, -1);
        } else if (DR == DialogResult.Retry) {  //CheckIn & CheckOut
          if (this.CheckInPrivate(pSharePointDocument, dscd.CheckInComments, true, out discard, false, -1)) {
            this.CheckoutPrivate(pSharePointDocument, false, false, true);
          }
        } else if (DR == DialogResult.Ignore) {  // Undo Check Out
          if (this.UndoCheckoutPrivate(pSharePointDocument)) {
            try {
              // Delete the local file if undo CO was successful...
              if (File.Exists(pSharePointDocument.LocalFileName)) {
                File.Delete(pSharePointDocument.LocalFileName);
              }
            } catch { }
          }
        } else {
          return false;
        }
        return true;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    /// <summary>
    /// Reruns itself on the UI thread when called from elsewhere, because it may show a dialog.
    /// </summary>
    internal Boolean CheckInWithComments(DMSSharePointDocument pSharePointDocument, Boolean pUpdateCheckout,
        Boolean pForceUpdate, out Boolean pUploaded, int pProgressID) {
      pUploaded = false;
      if (Core.ParentControl.InvokeRequired) {
        return (bool)Core.ParentControl.Invoke(new HandlerCheckInComments(CheckInWithComments),
          new object[] { pSharePointDocument, pUpdateCheckout, pForceUpdate, pUploaded, pProgressID });
      }

      try {
        if (!Login()) {
          return false;
        }

        bool bCheckedOutToMe = pSharePointDocument.IsCheckedOut(true) == ADMSCheckoutState.toMe;
        // The comment prompt appears only for files checked out to the user and when the
        // preference asks for it; otherwise the file is checked in with no comment.
        if (PreferenceKeg.DMSPromptForCheckinComments && bCheckedOutToMe) {
          DialogSharePointCheckInComments dlgComments = new DialogSharePointCheckInComments();
          // ForceCheckout wins over pUpdateCheckout; either one leads to a check-out right after
          // the check-in.
          if (pForceUpdate) {
            dlgComments.ForceCheckout();
          } else if (pUpdateCheckout) {
            dlgComments.KeepCheckedOut = pUpdateCheckout;
          }
          if (dlgComments.ShowDialog(Core.ParentControl) != DialogResult.OK) {
            return false;
          }
          if (!this.CheckInPrivate(pSharePointDocument, dlgComments.CheckinComments, false, out pUploaded, false, -1)) {
            return false;
          }
          // Clears any earlier metadata cancel before the follow-up check-out.
          m_oCancelMetaData = false;
          if (dlgComments.KeepCheckedOut && !this.CheckoutPrivate(pSharePointDocument, false, false, false)) {
            PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
          }
          return true;
        }

        return this.CheckInPrivate(pSharePointDocument, null, false, out pUploaded, false, -1);
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    /// <summary> Checks out the specified file from the source control</summary>
    /// <param name="pFilePath">Specifies the file to check out</param>
    /// <param name="pSharePointReadonlyFlag">Whether to offer opening read-only when locked by another user</param>
    /// <returns>Referance to the open DMSDocument</returns>
    protected override ADMSDocument CheckOut(string pFilePath, bool pSharePointReadonlyFlag = true) {
      Document document;
      DMSSharePointDocument dmsDoc;
      Documents.DocumentOpenResultEnu dore;
      this.OpenFileGuts(pFilePath, true, out dore, out document, out dmsDoc, false, pSharePointReadonlyFlag);
      return dmsDoc;
    }


    /// <summary>
    /// The result is true when the file is or becomes checked out to this user. On failure it logs
    /// why, and with pShowErrors it shows a message for "not found" and "locked by another user".
    /// </summary>
    internal Boolean CheckoutPrivate(
        DMSSharePointDocument pSharePointDocument, 
        Boolean pShowErrors,
        Boolean pRefreshLocalDraft,
        Boolean pDiscardDraftClone) {
      String lastModified = "26 Sep 2009 00:01 GMT";
      Boolean bResult = false;
      Boolean bFileFound = true;
      ADMSCheckoutState fileState = ADMSCheckoutState.none;

      if (!Login()) { // error handled within the function
        return false;
      }

      try {
        DateTime onlineLastModified;
        fileState = this.GetCheckedOutState(
          pSharePointDocument.RemoteFileName, pSharePointDocument.LibraryFolderPlusHiddenSegment,
          out onlineLastModified, out bFileFound);

        // Already checked out to the user, so no call to the server is needed.
        if (fileState == ADMSCheckoutState.toMe) {
          return true;
        }

        if (bFileFound && fileState == ADMSCheckoutState.none) {
          // pRefreshLocalDraft downloads the online copy again when the draft's timestamp differs
          // in either direction.
          if (pRefreshLocalDraft && File.Exists(pSharePointDocument.LocalFileName)) {
            DateTime localLastModified = File.GetLastWriteTime(pSharePointDocument.LocalFileName);

            if (this.IsDraftOutOfDate(localLastModified, onlineLastModified)) {
              this.CheckinPrivateClaimingCheckedOutStateFailure(pSharePointDocument, onlineLastModified);
            }
          }
          // Sends the last-modified time in UTC without zero padding, e.g. day 5, month 3, hour 9
          // and minute 7 give "5 Mar <year> 9:7 GMT".
          onlineLastModified = onlineLastModified.ToUniversalTime();
          lastModified = string.Format("{0} {1} {2} {3}:{4} GMT", onlineLastModified.Day, NumberToMonthConverter(onlineLastModified.Month), onlineLastModified.Year, onlineLastModified.Hour, onlineLastModified.Minute);

          Handler runProgressor = delegate {
            try {
              // The second argument asks the server for a normal check-out, not one to a local
              // copy.
              bResult = ListsSvc.CheckOutFile(pSharePointDocument.RemoteFileName, "false", lastModified);
            } catch (Exception exc) {
              PDFUtil.Report.Err(exc);
            }
          };
          DialogSharePointProgress.RunProgress(runProgressor);
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }

      if (bResult) {
        pSharePointDocument.SetCheckedOutState(ADMSCheckoutState.toMe);
      } else {
        const String CHECKOUT_FAILED = "Failed to checkout file: {0}.{1}";
        string sExcuse = "";
        bool bAccompanyingDialog = false;
        if (bFileFound == false) {
          sExcuse = Resources.ErrStrSharePointFileNotLocated;
          bAccompanyingDialog = true;
          PDFUtil.Report.Err(String.Format(CHECKOUT_FAILED, pSharePointDocument.RemoteFileName, "  " + sExcuse));
        } else if (fileState == ADMSCheckoutState.notMe) {
          sExcuse = Resources.ErrStrSharePointFileLockedByAnotherUser;
          bAccompanyingDialog = true;
          PDFUtil.Report.Err(String.Format(CHECKOUT_FAILED, pSharePointDocument.RemoteFileName, "  " + sExcuse));
        } else {
          PDFUtil.Report.Err(String.Format(CHECKOUT_FAILED, pSharePointDocument.RemoteFileName, ""));
        }

        if (pShowErrors) {
          if (bAccompanyingDialog) {
            Core.DoErrorMessage(sExcuse);
          }
        }
      }
      return bResult;
    }

    /// <summary>
    /// Turns 1..12 into three-letter English month names; any other value comes back as its digits.
    /// </summary>
    private String NumberToMonthConverter(int iMonth) {
      switch (iMonth) {
        case 1:
          return "Jan";
        case 2:
          return "Feb";
        case 3:
          return "Mar";
        case 4:
          return "Apr";
        case 5:
          return "May";
        case 6:
          return "Jun";
        case 7:
          return "Jul";
        case 8:
          return "Aug";
        case 9:
          return "Sep";
        case 10:
          return "Oct";
        case 11:
          return "Nov";
        case 12:
          return "Dec";
        default:
          return iMonth.ToString();
      }
    }

    /// <summary>
    /// Downloads to a random .pdf under the documents temp path and returns that path, or an empty
    /// string when the login or the download fails.
    /// </summary>
    protected override string DownloadTemplate(string pFilePath) {
      if (!Login()) {
        return string.Empty;
      }

      bool validDownload = false;
      string templatePath = Path.Combine(Core.Documents.TempPath, Path.GetRandomFileName() + ".pdf");

      Handler runProgressor = delegate {
        try {
          string sErrorMessage;
          validDownload = DownloadFileDetailed(templatePath, pFilePath, DateTime.Now, string.Empty, out sErrorMessage);
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
        }
      };
      DialogSharePointProgress.RunProgress(runProgressor);

      if (validDownload) return templatePath;
      return string.Empty;
    }

    /// <summary>
    /// Writes to pPathOnClient, or to the alternate target path when one is given, while still
    /// creating the folder of pPathOnClient for the later copy. The file's last-write time is set
    /// to the server time, so IsDraftOlder and IsDraftOutOfDate later compare equal for an
    /// unchanged draft.
    /// </summary>
    private bool DownloadFileDetailed(string pPathOnClient, string pPathOnServer, DateTime pDateOnServer,
      string pFixPath, out string pError) {
      pError = string.Empty;
      try {
        string sLocalDraftFolder = Path.GetDirectoryName(pPathOnClient);
        if (!Directory.Exists(sLocalDraftFolder)) {
          Directory.CreateDirectory(sLocalDraftFolder);
        }

        if (!string.IsNullOrEmpty(pFixPath)) {
          pPathOnClient = pFixPath;
        }

        string pWebErrorMessage = string.Empty;
        string contentType;
        bool bResult = false;

        Stream outputStream = new FileStream(pPathOnClient, FileMode.Create, FileAccess.Write);
        // DMSWebTimeout is in seconds; WebUtil takes milliseconds.
        int iWebTimeout = PreferenceKeg.DMSWebTimeout * 1000;

        // The same auth precedence as PrepareCommunications; the cookie and certificate branches
        // apply only when those objects exist.
        if (m_bUseIntegratedAuthentication && msharePointCookies != null) {
          bResult = WebUtil.DownloadFile(
            pPathOnServer,
            null,
            -1,
            out pWebErrorMessage,
            out contentType,
            outputStream,
            true,
            false,
            -1,
            iWebTimeout,
            new NetworkCredential(m_sSharePointLogin, m_sPassword),
            msharePointCookies,
            null,
            m_bDAVUseIntegrated);
        } else if (m_bCertificateAuthentication && Certificates != null) {
          bResult = WebUtil.DownloadFile(
            pPathOnServer,
            null,
            -1,
            out pWebErrorMessage,
            out contentType,
            outputStream,
            true,
            false,
            -1,
            iWebTimeout,
            null,
            null,
            Certificates,
            m_bDAVUseIntegrated);
        } else if (m_bUseDefaultCredentials) {
          bResult = WebUtil.DownloadFile(
            pPathOnServer,
            null,
            -1,
            out pWebErrorMessage,
            out contentType,
            outputStream,
            true,
            false,
            -1,
            iWebTimeout,
            CredentialCache.DefaultCredentials,
            null,
            null,
            m_bDAVUseIntegrated);
        } else if (!string.IsNullOrEmpty(m_sDomain)) {
          bResult = WebUtil.DownloadFile(
            pPathOnServer,
            null,
            -1,
            out pWebErrorMessage,
            out contentType,
            outputStream,
            true,
            false,
            -1,
            iWebTimeout,
            new NetworkCredential(m_sSharePointLogin, m_sPassword, m_sDomain),
            null,
            null,
            m_bDAVUseIntegrated);
        } else {
          bResult = WebUtil.DownloadFile(
            pPathOnServer,
            null,
            -1,
            out pWebErrorMessage,
            out contentType,
            outputStream,
            true,
            false,
            -1,
            iWebTimeout,
            new NetworkCredential(m_sSharePointLogin, m_sPassword),
            null,
            null,
            m_bDAVUseIntegrated);
        }

        if (outputStream != null) {
          outputStream.Close();
        }

        if (bResult && File.Exists(pPathOnClient)) {
          try {
            File.SetLastWriteTime(pPathOnClient, pDateOnServer);
          } catch (Exception) {
          }
          return true;
        }

        // "empty" and "success" from WebUtil are not shown as errors.
        if (pWebErrorMessage != "empty" && pWebErrorMessage != "success") {
          pError = pWebErrorMessage;
        }
        return false;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        if (!string.IsNullOrEmpty(exc.Message)) {
          pError = exc.Message;
        }
        return false;
      }
    }

    /// <summary>
    /// Downloads the online copy into a temp file, releases the local file, and copies the download
    /// over the draft. The document reloads the draft with its earlier check-out state only if the
    /// download succeeded.
    /// </summary>
    private void CheckinPrivateClaimingCheckedOutStateFailure(DMSSharePointDocument pSharePointDocument,
      DateTime pOnlineLastModified) {
      ADMSCheckoutState remotestatus = pSharePointDocument.IsCheckedOut(false);
      bool bDownloadSucceeded = false;
      string sErrorMessage = string.Empty;
      try {
        try {
          string tempFile = Path.GetTempFileName();

          Handler runProgressor = delegate {
            bDownloadSucceeded = DownloadFileDetailed(pSharePointDocument.LocalFileName, pSharePointDocument.RemoteFileName,
              pOnlineLastModified, tempFile, out sErrorMessage);
          };
          DialogSharePointProgress.RunProgress(runProgressor);

          if (bDownloadSucceeded) {
            try {
              pSharePointDocument.ReleaseLocalFile();
            } catch {
            }
            File.Copy(tempFile, pSharePointDocument.LocalFileName, true);
            File.Delete(tempFile);
          } else if (!string.IsNullOrEmpty(sErrorMessage)) {
            Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointFormattedDownloadFailed, sErrorMessage));
          }
          DeleteTempFile(tempFile);
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
        }
      } finally {
        if (bDownloadSucceeded) {
          pSharePointDocument.UpdateLocalFile(pSharePointDocument.LocalFileName, remotestatus);
        }
      }
    }

    /// <summary>
    /// Releases the local file and reloads the draft with the current state, leaving its content as
    /// it is on disk.
    /// </summary>
    private void CheckinPrivateLeavingCheckedOutStateFailure(DMSSharePointDocument pSharePointDocument) {
      ADMSCheckoutState remotestatus = pSharePointDocument.IsCheckedOut(false);
      try {
        pSharePointDocument.ReleaseLocalFile();
      } finally {
        pSharePointDocument.UpdateLocalFile(pSharePointDocument.LocalFileName, remotestatus);
      }
    }

    /// <summary>
    /// Saves a dirty document, uploads the draft, and then checks the file in if it is checked out
    /// to this user. pUploadOnlyNoCheckIn stops after the upload and returns false, so callers read
    /// pDocUploaded instead. Returns true only when CheckInFile succeeds.
    /// </summary>
    internal Boolean CheckInPrivate(DMSSharePointDocument pSharePointDocument,
        string pComments,
        Boolean pAlwaysCheckIn,
        out Boolean pDocUploaded,
        Boolean pUploadOnlyNoCheckIn,
        int pProgressID) {
      Boolean bResult = false;
      pDocUploaded = false;
      Boolean bAUploadOccurred = false;
      Boolean bAttemptedCheckin = false;

      try {
        try {
          if (!Login()) { // error handled within the function
            return false;
          }

          // If it's dirty, save it
          Document revuDocument = pSharePointDocument.Document;
          // A failed save stops the check-in, so an outdated draft is not uploaded.
          if (revuDocument != null && revuDocument.IsDirty && !revuDocument.Save(PreferenceKeg.DocumentSaveMode, pProgressID)) {
            return false;
          }

          if (pComments == null) {
            pComments = "";
          }

          bool bFileTooLarge = false;
          string sUploadError = string.Empty;

          Handler runProgressor = delegate {
            try {
              //upload the remote file
              if (UploadFile(pSharePointDocument.LocalFileName, pSharePointDocument.RemoteFileName, out bFileTooLarge, out sUploadError)) {
                bAUploadOccurred = true;

                // and check it in
                if (pUploadOnlyNoCheckIn) {
                  bResult = false;
                } else if (pSharePointDocument.IsCheckedOut(true) == ADMSCheckoutState.toMe) {

                  // A new document whose metadata dialog was cancelled is not checked in.
                  bool bSkipCheckin = m_oCancelMetaData && !pSharePointDocument.MetadataEntered;

                  // Lists with required metadata need the user to fill it in before the checkin
                  if (m_oListGuidsWithRequiredFields.Contains(pSharePointDocument.LibraryFolderPlusHiddenSegment)) {
                    bool bApparentlyNewDoc = pSharePointDocument.NewDocument;
                    if (bApparentlyNewDoc || bSkipCheckin) {
                      PDFUtil.Report.Err(Resources.ErrStrSharePointEmptyRequiredMetadata);
                      Core.DoErrorMessage(Resources.ErrStrSharePointEmptyRequiredMetadata);
                      this.ShowProperties(pSharePointDocument);
                      bSkipCheckin = m_oCancelMetaData && !pSharePointDocument.MetadataEntered;
                    }
                  }

                  if (bSkipCheckin == false) {
                    bAttemptedCheckin = true;
                    bResult = ListsSvc.CheckInFile(pSharePointDocument.RemoteFileName, pComments, "0");
                  }
                }
              } else if (pSharePointDocument.CheckedOutForSaveAs) {
                this.UndoCheckoutPrivate(pSharePointDocument);
              }
            } catch (Exception exc) {
              PDFUtil.Report.Err(exc);
            }
          };
          DialogSharePointProgress.RunProgress(runProgressor);

          if (bFileTooLarge) {
            Core.DoErrorMessage(Resources.ErrStrSharePointFileTooLarge);
          } else if (!string.IsNullOrEmpty(sUploadError)) {
            Core.DoErrorMessage(Resources.ErrStrSharePointUploadFailed + sUploadError);
          }
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
        }
      } finally {
        // Always clears the Save As flag and reports whether an upload happened, even on an early
        // return.
        pSharePointDocument.CheckedOutForSaveAs = false;
        pDocUploaded = bAUploadOccurred;
      }

      // A metadata cancel overrides the result, so the caller sees false and the flag is reset for
      // the next check-in.
      if (this.m_oCancelMetaData) {
        this.m_oCancelMetaData = false;
        PDFUtil.Report.Err("Required metadata entry cancelled by user.  Aborting checkin attempt for file: " + pSharePointDocument.RemoteFileName);
        return false;
      }

      if (bResult) { // checkin statement must have succeeded...
        pSharePointDocument.SetCheckedOutState(ADMSCheckoutState.none);
      } else if (bAttemptedCheckin) {
        PDFUtil.Report.Err("Checkin unsuccessful for file: " + pSharePointDocument.RemoteFileName);
      }

      return bResult;
    }

    /// <summary>
    /// The same auth precedence as the download. A server error containing "ENTITY TOO LARGE" sets
    /// pFileTooLarge; other errors come back in parentheses for the message.
    /// </summary>
    private bool UploadFile(string pLocalFile, string pRemoteFile, out bool pFileTooLarge, out string pError) {
      pFileTooLarge = false;
      pError = string.Empty;
      try {
        bool bResult = false;
        int iWebTimeout = PreferenceKeg.DMSWebTimeout * 1000;
        // A null user agent lets WebUtil use its default when that preference is set.
        string sUserAgent = PreferenceKeg.DMSSharePointUseDefaultUserAgent ? null : WebUtil.GetUserAgentString(false);

        if (m_bUseIntegratedAuthentication && msharePointCookies != null) {
          bResult = WebUtil.UploadFile(pRemoteFile, pLocalFile, iWebTimeout, 3, true, true, false, -1,
            new NetworkCredential(m_sSharePointLogin, m_sPassword), msharePointCookies, null, m_bDAVUseIntegrated, sUserAgent);
        } else if (m_bCertificateAuthentication && Certificates != null) {
          bResult = WebUtil.UploadFile(pRemoteFile, pLocalFile, iWebTimeout, 3, true, true, false, -1,
            null, null, Certificates, m_bDAVUseIntegrated, sUserAgent);
        } else if (m_bUseDefaultCredentials) {
          bResult = WebUtil.UploadFile(pRemoteFile, pLocalFile, iWebTimeout, 3, true, true, false, -1,
            CredentialCache.DefaultCredentials, null, null, m_bDAVUseIntegrated, sUserAgent);
        } else if (!string.IsNullOrEmpty(m_sDomain)) {
          bResult = WebUtil.UploadFile(pRemoteFile, pLocalFile, iWebTimeout, 3, true, true, false, -1,
            new NetworkCredential(m_sSharePointLogin, m_sPassword, m_sDomain), null, null, m_bDAVUseIntegrated, sUserAgent);
        } else {
          bResult = WebUtil.UploadFile(pRemoteFile, pLocalFile, iWebTimeout, 3, true, true, false, -1,
            new NetworkCredential(m_sSharePointLogin, m_sPassword), null, null, m_bDAVUseIntegrated, sUserAgent);
        }
        return bResult;
      } catch (Exception exc) {
        if (exc.Message != null) {
          if (exc.Message.Contains("ENTITY TOO LARGE")) {
            pFileTooLarge = true;
          } else {
            pError = string.Format("({0})", exc.Message);
          }
        }
        PDFUtil.Report.Err(exc);
        return false;
      }
    }

    /// <summary>
    /// Asks first when the document has unsaved changes or the draft differs from the online copy.
    /// After the undo, an out-of-date draft is downloaded again; otherwise a dirty document is
    /// reloaded from disk.
    /// </summary>
    internal bool UndoCheckoutWithPrompt(DMSSharePointDocument pSharePointDocument) {
      bool bResult = false;
      bool bDraftOutOfDate = false;
      try {
        if (!Login()) {
          return false;
        }

        DateTime onlineLastModified;
        bool bFileFound;
        string sLibraryFolder = GetLibraryFolderOnly(pSharePointDocument.RemoteFileName);
        GetCheckedOutState(pSharePointDocument.RemoteFileName, sLibraryFolder, out onlineLastModified, out bFileFound);
        DateTime localLastModified = File.GetLastWriteTime(pSharePointDocument.LocalFileName);
        bDraftOutOfDate = this.IsDraftOutOfDate(localLastModified, onlineLastModified);

        if (pSharePointDocument.Document != null && pSharePointDocument.Document.IsDirty || bDraftOutOfDate) {
          DialogQuestion dq = new DialogQuestion();
          string sMsg = string.Format(Resources.StrFileHasUnsavedChangesContinue, Path.GetFileName(pSharePointDocument.RemoteFileName));
          dq.SetupQuestion(Resources.StrDocumentHasChanged, sMsg, DialogQuestion.DialogQuestionEnum.Yes_No);
          if (dq.ShowDialog(Core.ParentControl) != DialogResult.Yes) {
            return false;
          }
        }

        if (this.UndoCheckoutPrivate(pSharePointDocument)) {
          bResult = true;
          if (bDraftOutOfDate) {
            this.CheckinPrivateClaimingCheckedOutStateFailure(pSharePointDocument, onlineLastModified);
          } else if (pSharePointDocument.Document != null && pSharePointDocument.Document.IsDirty) {
            CheckinPrivateLeavingCheckedOutStateFailure(pSharePointDocument);
          }
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return bResult;
    }

    /// <summary>
    /// With pCheckInCheckOut it runs a forced check-in and, once the state is none, checks the file
    /// out again. Otherwise it only uploads, and the result is whether the upload happened.
    /// </summary>
    internal bool UploadOrCheckInCheckOut(DMSSharePointDocument pSharePointDocument, bool pCheckInCheckOut, int pProgressID) {
      bool bFlagResultSuccess = false;
      try {
        if (!Login()) {
          return false;
        }

        if (pCheckInCheckOut) {
          bool bUploaded;
          if (this.CheckInWithComments(pSharePointDocument, true, true, out bUploaded, -1) &&
              pSharePointDocument.IsCheckedOut(false) == ADMSCheckoutState.none) {
            if (this.CheckoutPrivate(pSharePointDocument, false, false, false)) {
              bFlagResultSuccess = true;
            } else {
              PDFUtil.Report.Err("Checkin succeeded, but subsequent Checkout failed for file: " + pSharePointDocument.RemoteFileName);
            }
          }
        } else {
          bool bUploaded;
          this.CheckInPrivate(pSharePointDocument, string.Empty, false, out bUploaded, true, -1);
          bFlagResultSuccess = bUploaded;
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return bFlagResultSuccess;
    }

    // Undo Checkout
    internal Boolean UndoCheckoutPrivate(DMSSharePointDocument pSharePointDocument) {
      Boolean bResult = false;
      try {
        if (!Login()) {
          return false;
        }

        Handler runProgressor = delegate {
          try {
            bResult = ListsSvc.UndoCheckOut(pSharePointDocument.RemoteFileName);
          } catch (Exception exc) {
            PDFUtil.Report.Err(exc);
          }
        };
        DialogSharePointProgress.RunProgress(runProgressor);

        if (bResult) {
          pSharePointDocument.SetCheckedOutState(ADMSCheckoutState.none);
        } else {
          PDFUtil.Report.Err("UndoCheckout failed for file: " + pSharePointDocument.RemoteFileName);
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return bResult;
    }

    /// <summary>
    /// Makes the document's cached state match the server; any check-out, by anyone, counts as
    /// true.
    /// </summary>
    internal Boolean IsCheckedOutPrivate(DMSSharePointDocument pSharePointDocument) {
      if (!Login()) { // error handled within the function
        return false;
      }

      DateTime lastModified;
      bool foundFile;
      string sLibraryFolder = GetLibraryFolderOnly(pSharePointDocument.RemoteFileName);
      ADMSCheckoutState actualState = GetCheckedOutState(
        pSharePointDocument.RemoteFileName, sLibraryFolder,
        out lastModified, out foundFile);
      if (actualState != pSharePointDocument.IsCheckedOut(false)) {
        pSharePointDocument.SetCheckedOutState(actualState);
      }
      return actualState != ADMSCheckoutState.none;
    }

    /// <summary>
    /// toMe takes precedence over notMe; with neither set, any check-out counts.
    /// </summary>
    internal Boolean IsCheckedOutPrivate(string pFullFilePathFolderOnly, Boolean toMe, Boolean notMe) { 
      if (!Login()) { // error handled within the function
        return false;
      }

      DateTime lastModified;
      bool foundFile;
      string sLibraryFolder = GetLibraryFolderOnly(pFullFilePathFolderOnly);
      ADMSCheckoutState fileState = GetCheckedOutState(
        pFullFilePathFolderOnly, sLibraryFolder,
        out lastModified, out foundFile);
      if (toMe) {
        return fileState == ADMSCheckoutState.toMe;
      } else if (notMe) {
        return fileState == ADMSCheckoutState.notMe;
      } else {
        return !(fileState == ADMSCheckoutState.none);
      }
    }

    protected ADMSCheckoutState GetCheckedOutState(
      string pRemoteFileName, string pLibraryFolder, out DateTime pLastModifiedDate, out bool pFileFound) {
      // Identify max time... In case there is issue with the comparison to follow...
      pLastModifiedDate = default(DateTime);
      // Stays at DateTime.MaxValue when no row is found, so the online copy looks newest; a
      // TryParse that fails later sets it to DateTime.MinValue instead.
      pLastModifiedDate = DateTime.MaxValue;
      pFileFound = false;
        
      try {
        string sListGUID;
        DataRow dr = GetRowFromListData(pRemoteFileName, pLibraryFolder, out sListGUID, false);
        if (dr == null) {
          return ADMSCheckoutState.none;
        }
        pFileFound = true;

        string lastModified = (string)dr[SP_DATA_LAST_MODIFIED];
        DateTime.TryParse(lastModified, out pLastModifiedDate);
        if ((string)dr[SP_DATA_CHECKED_OUT] == SP_DATA_YES) {
          string sRemoteID = (string)dr[SP_DATA_CHECKED_OUT_BY];
          // A direct login match is tried first; the display-name lookup that follows is slower.
          if (IsMe(m_sSharePointLogin, m_sDomain, sRemoteID)) {
            return ADMSCheckoutState.toMe;
          }

          if (string.IsNullOrEmpty(m_sMyRealName)) {
            string sRLBDomain = m_sDomain;
            if (string.IsNullOrEmpty(sRLBDomain) && !m_bUseIntegratedAuthentication) {
              if (((string)dr[SP_DATA_LAST_MODIFIED_BY]).Contains(@"\")) {
                sRLBDomain = Path.GetDirectoryName((string)dr[SP_DATA_LAST_MODIFIED_BY]);
              } else {
                sRLBDomain = string.Empty;
              }
            }
            // With cookie auth and claims off, the login itself is used as the display name.
            if (m_bUseIntegratedAuthentication && m_oDMSItem.ClaimsSupported == false) {
              m_sMyRealName = m_sSharePointLogin;
            } else if (m_bRealNameLookupFailed == false) {
              RetrieveMyRealName(m_sSharePointLogin, sRLBDomain);
            }
          }

          // Anything else means the checked-out-by name is not this user, so the file is locked by
          // another user.
          if (sRemoteID == m_sMyRealName) {
            return ADMSCheckoutState.toMe;
          } else {
            return ADMSCheckoutState.notMe;
          }
        }
        return ADMSCheckoutState.none;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return ADMSCheckoutState.none;
      }
    }

    /// <summary>
    /// Queries the list row of a file from Sharepoint.
    /// </summary>
    /// <param name="pRemoteFileName">Full remote path of the file</param>
    /// <param name="sLibraryFolder">Library folder of the file</param>
    /// <param name="sListGUID">Guid of the list holding the file</param>
    /// <param name="bGetUserProperties">Whether to query with a progress dialog and report errors</param>
    /// <returns>The row of the file, or null if not found</returns>
    private DataRow GetRowFromListData(string pRemoteFileName, string sLibraryFolder, out string sListGUID, bool bGetUserProperties) {
      // Also caches the library's required-field info as a side effect. Returns null when the
      // library lookup fails, when no row matches, or when the folder argument is empty.
      sListGUID = string.Empty;
      try {
        XmlElement siteListCollection = GetSharePointList(bGetUserProperties);
        Dictionary<string, string> listTitlesByGuid = GetListTitlesByGuid(siteListCollection);
        Dictionary<string, string> caseInsensitve = new Dictionary<string, string>();
        foreach (string sGuid in listTitlesByGuid.Keys) {
          caseInsensitve.Add(sGuid.ToLower(), sGuid);
        }
        // Library GUID lookup: the first folder segment, lowercased, leads to the original key and
        // from there to the list's Name value.
        sListGUID = listTitlesByGuid[caseInsensitve[HiddenSegmentPrependedOntoLibraryPath(sLibraryFolder, DMSItem.HiddenLibraryStr).ToLower()]];
        CacheRequiredMetadataFields(sListGUID, sLibraryFolder);

        List<XmlNode> xnFiles = GetSharePointListItemsInFolder(sListGUID, bGetUserProperties, sLibraryFolder, Path.GetFileName(pRemoteFileName));
        if (xnFiles == null) {
          PDFUtil.Report.Err("Unable to query information on file: " + pRemoteFileName);
          return null;
        }

        DataTable dtListData = GetListItemsData(xnFiles, sLibraryFolder);

        foreach (DataRow rw in dtListData.Rows) {
          string sFileName = Path.GetFileName(pRemoteFileName);
          if (string.Compare((string)rw[DMSSharePoint.SP_DATA_DOCUMENT_NAME], sFileName, true) == 0) {
            // A matching name with an empty folder is treated as not found.
            if (string.IsNullOrEmpty(sLibraryFolder)) {
              return null;
            }
            if (string.Compare((string)rw[DMSSharePoint.SP_DATA_LIBRARY_FOLDER], sLibraryFolder, true) == 0) {
              return rw;
            }
          }
        }
        return null;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc, "Unable to query information on file: " + pRemoteFileName);
        return null; // File not found.
      }
    }


    /// <summary>
    /// Fills m_sMyRealName, trying in turn: the current-user call (default credentials on versions
    /// above 1), "domain\login", the prefixed form, '@' turned into '_' or the domain before its
    /// first dot, and finally a search of the site's user collection. On failure it marks the
    /// lookup as failed and falls back to "domain\login".
    /// </summary>
    internal void RetrieveMyRealName(string sLoginName, string sThisDomain) {
      string sSplitDomain = string.Empty;
      try {
        if (string.IsNullOrEmpty(sLoginName)) {
          m_sMyRealName = null;
          return;
        }
        string sResolvedDomain = string.Empty;
        IPAddress ipa;
        IPHostEntry iphe;
        try {
          ipa = null;
          // An IP address given as the domain is replaced by its host name.
          if (IPAddress.TryParse(sThisDomain, out ipa)) {
            iphe = Dns.GetHostEntry(sThisDomain);
            sResolvedDomain = iphe.HostName;
          } else {
            sResolvedDomain = sThisDomain;
          }
        } catch {
          sResolvedDomain = sThisDomain;
        }
        // Leading and trailing backslashes are trimmed, so an empty domain leaves just the login.
        sSplitDomain = string.Format(@"{0}\{1}", sResolvedDomain, sLoginName).Trim(new char[] { '\\' });

        XmlElement xWSreturn = null;
        XmlElement xWSreturnMultiple = null;

        string sFedAuthPrefix = @"i:0#.w|";
        if (m_bUseDefaultCredentials && (int)m_oVersion > 1) {
          xWSreturn = (XmlElement)UserGroupSvc.GetCurrentUserInfo();
        } else {
          try {
            //First chance should work through domain\login name
            xWSreturn = (XmlElement)UserGroupSvc.GetUserInfo(sSplitDomain);
          } catch (Exception exc) {
            try {
              xWSreturn = (XmlElement)UserGroupSvc.GetUserInfo(sFedAuthPrefix + sSplitDomain);
            } catch (Exception) {
              try {
                // Next chance: e-mail style login or the short form of a dotted domain
                if (sSplitDomain.Contains("@")) {
                  sSplitDomain = sSplitDomain.Replace("@", "_");
                  xWSreturn = (XmlElement)UserGroupSvc.GetUserInfo(sSplitDomain);
                } else if (sResolvedDomain.Contains(".")) {
                  sSplitDomain = string.Format(@"{0}\{1}", sResolvedDomain.Substring(0, sResolvedDomain.IndexOf(".")), sLoginName);
                  xWSreturn = (XmlElement)UserGroupSvc.GetUserInfo(sSplitDomain);
                } else {
                  // Rethrowing here sends control to the next catch, which searches the user
                  // collection.
                  throw exc;
                }
              } catch {
                // Last chance: search the user collection of the site for the login name
                try {
                  xWSreturnMultiple = (XmlElement)UserGroupSvc.GetUserCollectionFromSite();
                } catch (Exception) {
                  throw exc;
                }
              }
            }
          }
        }

        if (PreferenceKeg.DMSSharePointXmlDebug && xWSreturn != null) {
          SharePointOutputDebug(xWSreturn, "UserGroupOutput", true);
        }

        // Either we deal with an array to be sorted through, or we can find the realname 
        XmlDocument doc = new XmlDocument();

        string sUserRemoteSearchName = "";
        string sRealName = "";
        Boolean bResolveCollection = (xWSreturnMultiple != null);
        Boolean bFlagFirstLoginNameFound = false;
        String sAttributeName = string.Empty;
        XmlNodeList xnl = null;

        // A user collection nests its users one level deeper than a single user reply.
        if (bResolveCollection) {
          doc.LoadXml(xWSreturnMultiple.InnerXml);
          xnl = doc.ChildNodes[0].ChildNodes;
        } else {
          doc.LoadXml(xWSreturn.InnerXml);
          xnl = doc.ChildNodes;
        }

        string sTempPrevDisplayName = string.Empty;
        int iLastLoginNameOccurrences = 0;
        for (int iXdx = 0; iXdx < xnl.Count; iXdx++) {
          XmlAttributeCollection xac = xnl[iXdx].Attributes;
          Boolean bFlagLastLoginNameFound = false;
          foreach (XmlAttribute xa in xac) {
            sAttributeName = xa.Name;
            switch (sAttributeName) {
              case "LoginName":
                sUserRemoteSearchName = xa.Value;
                // Keeps only the part after the last '|' and then after the last ':', so decorated
                // login names compare as "domain\login".
                if (sUserRemoteSearchName.Contains(@"|")) {
                  sUserRemoteSearchName = sUserRemoteSearchName.Substring(sUserRemoteSearchName.LastIndexOf(@"|") + 1);
                }
                if (sUserRemoteSearchName.Contains(@":")) {
                  sUserRemoteSearchName = sUserRemoteSearchName.Substring(sUserRemoteSearchName.LastIndexOf(@":") + 1);
                }

                // An exact match ends the search; a name that only ends with the login is counted
                // instead.
                if (string.Compare(sUserRemoteSearchName, sSplitDomain, true) == 0) {
                  bFlagFirstLoginNameFound = true;
                } else if (sUserRemoteSearchName.EndsWith(sLoginName)) {
                  bFlagLastLoginNameFound = true;
                }
                break;
              case "Name":
                sRealName = xa.Value;
                break;
              default:
                break;
            }
          }
          if (bFlagFirstLoginNameFound) {
            break;
          }
          if (bFlagLastLoginNameFound) {
            sTempPrevDisplayName = sRealName;
            iLastLoginNameOccurrences++;
          }
        }
        // The display name from an exact match, or from the current-user call, is used. Otherwise
        // the name is used only when a single user ended with the login, so several candidates
        // leave it unset.
        if (m_bUseDefaultCredentials && (int)m_oVersion > 1 || bFlagFirstLoginNameFound) {
          m_sMyRealName = sRealName;
        } else if (iLastLoginNameOccurrences == 1) {
          m_sMyRealName = sTempPrevDisplayName;
        }
      } catch (Exception) {
        m_bRealNameLookupFailed = true;
        PDFUtil.Report.Err("NOTE: some SharePoint files checked out to you may show as locked due to restrictions on querying the site for your RealName attribute.");
        m_sMyRealName = sSplitDomain;
      }
    }

    /// <summary>
    /// Identifies whether the string representation of the user matches the login name provided.
    /// </summary>
    /// <param name="sLoginName">Login name to use for comparison</param>
    /// <param name="sThatDomain">Domain of login name</param>
    /// <param name="sIDEmailFormat">Sharepoint representation of the user</param>
    /// <returns></returns>
    internal Boolean IsMe(String sLoginName, String sThatDomain, string sIDEmailFormat) {
      String sSplitDomain = sLoginName.ToLower();
      string sThisIdentity = sIDEmailFormat.ToLower();
      if (string.IsNullOrEmpty(sThatDomain)) {
        return sSplitDomain == sThisIdentity;
      }
      string sThisDomain = sThatDomain.ToLower();
      if (string.Format(@"{0}\{1}", sThisDomain, sSplitDomain) == sThisIdentity) {
        return true;
      }
      if (sSplitDomain.Contains("@")) {
        sSplitDomain = sSplitDomain.Replace("@", "_");
        if (string.Format(@"{0}\{1}", sThisDomain, sSplitDomain) == sThisIdentity) {
          return true;
        }
      }
      if (sThisDomain.Contains(".") && string.Format(@"{0}\{1}", sThisDomain.Substring(0, sThisDomain.IndexOf(".")), sSplitDomain) == sThisIdentity) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Query rows and columns from a web method notation sharepoint list.
    /// </summary>
    /// <param name="pXmlFolders">List of files and respective metadata in a particular path</param>
    /// <param name="pRestrictFolder">Only rows whose folder ends with this are kept; null keeps all</param>
    /// <returns></returns>
    internal DataTable GetListItemsData(List<XmlNode> pXmlFolders, String pRestrictFolder) {
      // One row per item across all pages. A row is kept only if it has at least one recognized
      // field and, when pRestrictFolder is given, its folder ends with it. Returns null if parsing
      // fails.
      try {
        XmlDocument doc = new XmlDocument();
        DataTable newtable = new DataTable();
        newtable.Columns.Add(SP_DATA_DOCUMENT_NAME);
        newtable.Columns.Add(SP_DATA_DOC_ID);
        newtable.Columns.Add(SP_DATA_DOCUMENT_TYPE);
        newtable.Columns.Add(SP_DATA_CREATED);
        newtable.Columns.Add(SP_DATA_CREATED_BY);
        newtable.Columns.Add(SP_DATA_AUTHOR);
        newtable.Columns.Add(SP_DATA_LAST_MODIFIED);
        newtable.Columns.Add(SP_DATA_LAST_MODIFIED_BY);
        newtable.Columns.Add(SP_DATA_EDITOR);
        newtable.Columns.Add(SP_DATA_CHECKED_OUT);
        newtable.Columns.Add(SP_DATA_CHECKED_OUT_BY);
        newtable.Columns.Add(SP_DATA_CHECKED_OUT_USER_ID);
        newtable.Columns.Add(SP_DATA_FILESIZE);
        newtable.Columns.Add(SP_DATA_LATEST_VERSION);
        newtable.Columns.Add(SP_DATA_IS_SUBFOLDER);
        newtable.Columns.Add(SP_DATA_LIBRARY_FOLDER);
        newtable.Columns.Add(SP_DATA_CONTENT_TYPE);
        newtable.Columns.Add(SP_DATA_DOCUMENT_TITLE);
        newtable.Columns.Add(SP_DATA_METADATA_FIELDS);

        String sAttributeName = string.Empty;
        foreach (XmlNode xnflu in pXmlFolders) {
          doc.LoadXml(xnflu.InnerXml);
          XmlNodeList xnl = doc.ChildNodes[0].ChildNodes;
          for (int iXdx = 0; iXdx < xnl.Count; iXdx++) {
            DataRow newrow = newtable.NewRow();
            XmlAttributeCollection xac = xnl[iXdx].Attributes;
            Boolean bAcceptableData = false;
            Boolean bIsSubFolder = false;
            Boolean bFileIsCheckedOut = false;
            Boolean bInRestrictedFolder = false;
            Dictionary<string, string> dictMetadataFields = new Dictionary<string, string>();
            foreach (XmlAttribute xa in xac) {
              sAttributeName = xa.Name;
              switch (sAttributeName) {
                case "ows_ContentType":
                  newrow[SP_DATA_CONTENT_TYPE] = xa.Value;
                  if (xa.Value == "Folder") {
                    bIsSubFolder = true;
                  }
                  break;
                case "ows_ID":
                  newrow[SP_DATA_DOC_ID] = xa.Value;
                  break;
                case "ows_FileDirRef":
                  string sLibraryId = xa.Value;
                  if (pRestrictFolder == null || sLibraryId.ToLower().EndsWith(pRestrictFolder.ToLower())) {
                    bInRestrictedFolder = true;
                  }
                  sLibraryId = sLibraryId.Substring(sLibraryId.IndexOf(";#") + 2);
                  string sCurrentSite = m_sSource.Replace("://", "__HTTP_SUFFIX__");
                  try {
                    sCurrentSite = sCurrentSite.Substring(sCurrentSite.IndexOf(@"/") + 1);
                    if (!string.IsNullOrEmpty(sCurrentSite) && sLibraryId.ToLower().StartsWith(sCurrentSite.ToLower())) {
                      sLibraryId = sLibraryId.Substring(sCurrentSite.Length);
                    }
                  } catch {
                  }
                  newrow[SP_DATA_LIBRARY_FOLDER] = sLibraryId;
                  break;
                case "ows_LinkFilename": //Document Name for both a document and a folder
                  newrow[SP_DATA_DOCUMENT_NAME] = xa.Value;
                  bAcceptableData = true;
                  break;
                case "ows_File_x0020_Type":
                  newrow[SP_DATA_DOCUMENT_TYPE] = xa.Value;
                  bAcceptableData = true;
                  break;
                case "ows_Created":
                  newrow[SP_DATA_CREATED] = xa.Value;
                  bAcceptableData = true;
                  break;
                case "ows_Created_x0020_By":
                  string sCreatedByUser = xa.Value;
                  if (sCreatedByUser.Contains(@"|")) {
                    sCreatedByUser = sCreatedByUser.Substring(sCreatedByUser.LastIndexOf(@"|") + 1);
                  }
                  if (sCreatedByUser.Contains(@":")) {
                    sCreatedByUser = sCreatedByUser.Substring(sCreatedByUser.LastIndexOf(@":") + 1);
                  }
                  newrow[SP_DATA_CREATED_BY] = sCreatedByUser;
                  bAcceptableData = true;
                  break;
                case "ows_Author":
                  // Drops the "id;#" prefix, keeping the display part.
                  newrow[SP_DATA_AUTHOR] = xa.Value.Substring(xa.Value.IndexOf(";#") + 2);
                  bAcceptableData = true;
                  break;
                case "ows_Modified":
                  newrow[SP_DATA_LAST_MODIFIED] = xa.Value;
                  bAcceptableData = true;
                  break;
                case "ows_Modified_x0020_By":
                  String sModifiedBy = xa.Value;
                  if (sModifiedBy.Contains(@"|")) {
                    sModifiedBy = sModifiedBy.Substring(sModifiedBy.LastIndexOf(@"|") + 1);
                  }
                  if (sModifiedBy.Contains(":")) {
                    sModifiedBy = sModifiedBy.Substring(sModifiedBy.LastIndexOf(@":") + 1);
                  }
                  newrow[SP_DATA_LAST_MODIFIED_BY] = sModifiedBy;
                  bAcceptableData = true;
                  break;
                case "ows_Editor":
                  newrow[SP_DATA_EDITOR] = xa.Value.Substring(xa.Value.IndexOf(";#") + 2);
                  bAcceptableData = true;
                  break;
                case "ows_CheckoutUser":
                  // Splits "7;#Name" into the user id "7" and the name. Any CheckoutUser attribute
                  // marks the row as checked out.
                  newrow[SP_DATA_CHECKED_OUT_USER_ID] = xa.Value.Substring(0, xa.Value.IndexOf(";#"));
                  newrow[SP_DATA_CHECKED_OUT_BY] = xa.Value.Substring(xa.Value.IndexOf(";#") + 2);
                  bFileIsCheckedOut = true;
                  bAcceptableData = true;
                  break;
                case "ows_FileSizeDisplay":
                  int iFileSize = 0;
                  int.TryParse(xa.Value, out iFileSize);
                  // Bytes to kilobytes, never below 1: 500 gives 1, 2048 gives 2.
                  newrow[SP_DATA_FILESIZE] = Math.Max(1, iFileSize / 1024);
                  break;
                case "ows__UIVersionString":
                  newrow[SP_DATA_LATEST_VERSION] = xa.Value;
                  bAcceptableData = true;
                  break;
                case "ows_Title":
                  newrow[SP_DATA_DOCUMENT_TITLE] = xa.Value;
                  break;
                // System fields that are not kept as metadata
                case "Etag":
                case "ows__CheckinComment":
                case "ows__EditMenuTableEnd":
                case "ows__EditMenuTableStart":
                case "ows__EditMenuTableStart2":
                case "ows__IsCurrentVersion":
                case "ows__Level":
                case "ows__ModerationStatus":
                case "ows__UIVersion":
                case "ows_BaseName":
                case "ows_CheckedOutTitle":
                case "ows_CheckedOutUserId":
                case "ows_Combine":
                case "ows_ContentTypeId":
                case "ows_Created_x0020_Date":
                case "ows_DocIcon":
                case "ows_EncodedAbsUrl":
                case "ows_File_x0020_Size":
                case "ows_FileLeafRef":
                case "ows_FileRef":
                case "ows_FolderChildCount":
                case "ows_FSObjType":
                case "ows_GUID":
                case "ows_IsCheckedoutToLocal":
                case "ows_ItemChildCount":
                case "ows_Last_x0020_Modified":
                case "ows_LinkCheckedOutTitle":
                case "ows_LinkFilename2":
                case "ows_LinkFilenameNoMenu":
                case "ows_MetaInfo":
                case "ows_Order":
                case "ows_owshiddenversion":
                case "ows_ParentLeafName":
                case "ows_ParentVersionString":
                case "ows_PermMask":
                case "ows_ProgId":
                case "ows_RepairDocument":
                case "ows_ScopeId":
                case "ows_SelectFilename":
                case "ows_SelectTitle":
                case "ows_ServerUrl":
                case "ows_SortBehavior":
                case "ows_UniqueId":
                case "ows_VirusStatus":
                case "ows_WorkflowVersion":
                case "xmlns:z":
                  break;
                default:
                  // Remaining fields are user metadata
                  if (!string.IsNullOrEmpty(xa.Value) &&
                      xa.Name.Length < 255 && xa.Value.Length < 255) {
                    dictMetadataFields.Add(xa.Name, xa.Value);
                  }
                  break;
              }
            }
            if (bAcceptableData && bInRestrictedFolder) {
              if (bIsSubFolder) {
                newrow[SP_DATA_IS_SUBFOLDER] = SP_DATA_YES;
              } else {
                newrow[SP_DATA_IS_SUBFOLDER] = SP_DATA_NO;
              }
              if (bFileIsCheckedOut) {
                newrow[SP_DATA_CHECKED_OUT] = SP_DATA_YES;
              } else {
                newrow[SP_DATA_CHECKED_OUT] = SP_DATA_NO;
              }
              newrow[SP_DATA_METADATA_FIELDS] = DictionaryToString(dictMetadataFields);

              newtable.Rows.Add(newrow);
              // AcceptChanges after each add leaves no pending row states in the returned table.
              newtable.AcceptChanges();
              bAcceptableData = false;
            }
          }
        }
        return newtable;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return null;
      }
    }

    /// <summary>
    /// Queries the list collection from the sharepoint site.
    /// </summary>
    /// <param name="bGetListProperties">If true, the query runs with a progress dialog and its errors are thrown</param>
    /// <returns></returns>
    internal XmlElement GetSharePointList(Boolean bGetListProperties) {
      // With bGetListProperties the call runs behind the progress dialog and its error comes back
      // as a MessageSecurityException; without it, errors pass straight to the caller. Either way
      // callers catch them.
      XmlElement siteListCollection = null;
      string exceptionMessage = string.Empty;

      if (bGetListProperties == true) {
        Handler runProgressor = delegate {
          try {
            siteListCollection = (XmlElement)ListsSvc.GetListCollection();
          } catch (Exception ex) {
            exceptionMessage = ex.Message;
          }
        };
        DialogSharePointProgress.RunProgress(runProgressor);
      } else {
        siteListCollection = (XmlElement)ListsSvc.GetListCollection();
      }

      // This exception is caught in the calling function...
      if (!string.IsNullOrEmpty(exceptionMessage)) {
        throw new System.ServiceModel.Security.MessageSecurityException(exceptionMessage);
      }

      Boolean sharepointDebug = PreferenceKeg.DMSSharePointXmlDebug;
      PreferenceKeg.DMSSharePointXmlDebug = sharepointDebug;
      if (siteListCollection != null) {
        if (sharepointDebug) {
          SharePointOutputDebug(siteListCollection, "ListCollection", true);
        }
      }
      return siteListCollection;
    }

    /// <summary>
    /// Parse the list guids by their library folder names from the list collection.
    /// </summary>
    /// <param name="siteListCollection">The listcollection XML element queried from SP.</param>
    /// <returns></returns>
    internal Dictionary<string, string> GetListTitlesByGuid(XmlElement siteListCollection) {
      // Despite its name, it maps each document library's folder name to the list's Name
      // attribute, which callers use as the list GUID. Returns null on a null input or a parse
      // error.
      if (siteListCollection == null) {
        return null;
      }
      Dictionary<string, string> dictGuidWithDisplayName = null;
      try {
        XmlDocument doc = new XmlDocument();
        dictGuidWithDisplayName = new Dictionary<string, string>();
        string sAttrName = string.Empty;
        doc.LoadXml("<root>" + siteListCollection.InnerXml + "</root>");
        XmlNodeList xnl = doc.ChildNodes[0].ChildNodes;
        List<String> lsValidListTitlesToIgnore = new List<String>();

        // Special Sharepoint Lists to Ignore
        lsValidListTitlesToIgnore.Add("_catalogs/");
        lsValidListTitlesToIgnore.Add("Reporting Templates");

        for (int iXdx = 0; iXdx < xnl.Count; iXdx++) {
          XmlAttributeCollection xac = xnl[iXdx].Attributes;
          Boolean bInIgnoreList = false;
          Boolean bFlagHasValidListInfo = false;
          String sNameAttributeValue = null;
          String sDefaultViewNameAttributeValue = null;
          foreach (XmlAttribute xa in xac) {
            sAttrName = xa.Name;
            switch (sAttrName) {
              case "Name":
                sDefaultViewNameAttributeValue = xa.Value;
                break;
              case "DefaultViewUrl":
                try {
                  // Only lists whose default view sits under a "Forms" folder are kept; `continue`
                  // skips to the next attribute here.
                  if (string.IsNullOrEmpty(xa.Value) || !xa.Value.Contains(@"/")) {
                    continue;
                  } else {
                    string sFullPath = Path.GetDirectoryName(xa.Value);
                    if (!sFullPath.EndsWith("Forms")) {
                      continue;
                    }
                  }
                } catch (Exception) {
                  continue;
                }
                bInIgnoreList = false;
                foreach (string sListIgnoreTitleBase in lsValidListTitlesToIgnore) {
                  if (xa.Value.Contains(sListIgnoreTitleBase)) {
                    bInIgnoreList = true;
                    break;
                  }
                }
                if (bInIgnoreList == false) {
                  // For "/sites/a/Shared Documents/Forms/AllItems.aspx" the key becomes "Shared
                  // Documents", two directory levels up from the view page.
                  sNameAttributeValue = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(xa.Value)));
                  bFlagHasValidListInfo = true;
                }
                break;
              default:
                break;
            }
          }
          if (bFlagHasValidListInfo && (!string.IsNullOrEmpty(sNameAttributeValue)) && (!string.IsNullOrEmpty(sDefaultViewNameAttributeValue))) {
            dictGuidWithDisplayName.Add(sNameAttributeValue, sDefaultViewNameAttributeValue);
            sDefaultViewNameAttributeValue = null;
            sNameAttributeValue = null;
            bFlagHasValidListInfo = false;
          }
        }
        return dictGuidWithDisplayName;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return null;
      }
    }

    /// <summary>
    /// Lists a folder; the other overload also asks for one file by name.
    /// </summary>
    internal List<XmlNode> GetSharePointListItemsInFolder(string sListGuid, string sFolder, bool bGetListProperties) {
      return GetSharePointListItemsInFolder(sListGuid, bGetListProperties, sFolder, null);
    }

    /// <summary>
    /// Builds the CAML query: an exact file-name match when a file is given, otherwise folders plus
    /// the filter's extensions. The All filter sends no Where clause.
    /// </summary>
    internal List<XmlNode> GetSharePointListItemsInFolder(string sListGuid, bool bGetListProperties, string sFolder, string sReturnParticularFile) {
      List<XmlNode> xnflu = null;
      try {
        XmlDocument doc = new XmlDocument();
        XmlElement listQuery = doc.CreateElement("Query");
        XmlElement listViewFields = doc.CreateElement("ViewFields");
        XmlElement listQueryOptions = doc.CreateElement("QueryOptions");

        if (!string.IsNullOrEmpty(sReturnParticularFile)) {
          // The file name is XML-escaped because it is placed inside the query markup.
          string sEscapedFile = System.Security.SecurityElement.Escape(sReturnParticularFile);
          // Versions above 1 match on LinkFilename, older ones on FileLeafRef.
          if ((int)m_oVersion > 1) {
            listQuery.InnerXml = "<Where><Eq><FieldRef Name=\"LinkFilename\" /><Value Type=\"Text\">" + sEscapedFile + "</Value></Eq></Where>";
          } else {
            listQuery.InnerXml = "<Where><Eq><FieldRef Name='FileLeafRef' /><Value Type='Text'>" + sEscapedFile + "</Value></Eq></Where>";
          }
        } else if (m_SharePointFilesFilter == DMSFileFilterType.PDF) {
          listQuery.InnerXml = "<Where><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq><Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>pdf</Value></Eq></Or></Where>";
        } else if (m_SharePointFilesFilter == DMSFileFilterType.Image) {
          listQuery.InnerXml = "<Where><Or><Or><Or><Or><Or><Or><Or><Or><Or><Eq><FieldRef Name=\"ContentType\" /><Value Type='Text'>Folder</Value></Eq>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>png</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>tif</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>tiff</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpg</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpeg</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jpe</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>jfif</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>gif</Value></Eq></Or>" +
                "<Eq><FieldRef Name=\"File_x0020_Type\" /><Value Type='Text'>bmp</Value></Eq></Or></Where>";
        }

        // A folder listing asks only for the columns GetListItemsData reads, unless the preference
        // asks for all metadata.
        bool bOptimizedQuery = string.IsNullOrEmpty(sReturnParticularFile) && !PreferenceKeg.DMSSharePointAlwaysGetMetadata;
        if (bOptimizedQuery) {
          ListViewFieldFromName(doc, listViewFields, "ContentType");
          ListViewFieldFromName(doc, listViewFields, "ID");
          ListViewFieldFromName(doc, listViewFields, "FileDirRef");
          ListViewFieldFromName(doc, listViewFields, "LinkFilename");
          ListViewFieldFromName(doc, listViewFields, "File_x0020_Type");
          ListViewFieldFromName(doc, listViewFields, "Created");
          ListViewFieldFromName(doc, listViewFields, "Created_x0020_By");
          ListViewFieldFromName(doc, listViewFields, "Author");
          ListViewFieldFromName(doc, listViewFields, "Modified");
          ListViewFieldFromName(doc, listViewFields, "Modified_x0020_By");
          ListViewFieldFromName(doc, listViewFields, "Editor");
          ListViewFieldFromName(doc, listViewFields, "CheckoutUser");
          ListViewFieldFromName(doc, listViewFields, "FileSizeDisplay");
          ListViewFieldFromName(doc, listViewFields, "_UIVersionString");
          ListViewFieldFromName(doc, listViewFields, "Title");
        } 

        XmlElement listViewAttributes = doc.CreateElement("ViewAttributes");
        // The legacy setting queries the whole list recursively; otherwise the query is limited to
        // sFolder.
        if (PreferenceKeg.DMSSharePointLegacyRecursiveQuery) {
          listViewAttributes.SetAttribute("Scope", "RecursiveAll");
        }
        listQueryOptions.AppendChild(listViewAttributes);
        if (bOptimizedQuery) {
          listQueryOptions.InnerXml += "<IncludeMandatoryColumns>False</IncludeMandatoryColumns>";
        }
        listQueryOptions.InnerXml += "<DateInUtc>TRUE</DateInUtc>";
        if (!PreferenceKeg.DMSSharePointLegacyRecursiveQuery) {
          listQueryOptions.InnerXml += string.Format("<Folder>{0}</Folder>", System.Security.SecurityElement.Escape(sFolder));
        }

        // Setup paging in case a large number of documents need to be queried
        XmlElement listQueryPaging = doc.CreateElement("Paging");
        listQueryOptions.AppendChild(listQueryPaging);

        if (bGetListProperties) {
          Handler runProgressor = delegate {
            try {
              xnflu = GetListItems(sListGuid, listQuery, listViewFields, listQueryOptions, listQueryPaging);
            } catch (Exception exc) {
              PDFUtil.Report.Err(exc);
            }
          };
          DialogSharePointProgress.RunProgress(runProgressor);
        } else {
          xnflu = GetListItems(sListGuid, listQuery, listViewFields, listQueryOptions, listQueryPaging);
        }

        if (xnflu != null && PreferenceKeg.DMSSharePointXmlDebug) {
          for (int iXdx = 0; iXdx < xnflu.Count; iXdx++) {
            SharePointOutputDebug(xnflu[iXdx], string.Format("ListItems_p{0}", iXdx + 1), false);
          }
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return xnflu;
    }


    /// <summary>
    /// Reads page after page, passing back ListItemCollectionPositionNext until a reply has none.
    /// If a call fails, it is tried once more with empty query and view fields. Returns null when
    /// no page arrives.
    /// </summary>
    private List<XmlNode> GetListItems(string sListGuid, XmlElement listQuery, XmlElement listViewFields, XmlElement listQueryOptions,
      XmlElement listQueryPaging) {
      List<XmlNode> xnflu = null;
      XmlNode xn = null;

      String sSharePointRowsPerPage = PreferenceKeg.DMSSharePointRowsPerPage.ToString();

      #region FOR EACH PAGE
      Boolean bAnotherPageNeeded = false;
      do {
        xn = null;
        try {
          if (sListGuid != null) {
            xn = ListsSvc.GetListItems(sListGuid, string.Empty, listQuery, listViewFields, sSharePointRowsPerPage, listQueryOptions, null);
          }
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
          try {
            if (!string.IsNullOrEmpty(listQuery.InnerXml) || !string.IsNullOrEmpty(listViewFields.InnerXml)) {
              listQuery.InnerXml = "";
              listViewFields.InnerXml = "";
              xn = ListsSvc.GetListItems(sListGuid, string.Empty, listQuery, listViewFields, sSharePointRowsPerPage, listQueryOptions, null);
            }
          } catch (Exception exc2) {
            PDFUtil.Report.Err(exc2);
          }
        }

        bAnotherPageNeeded = false;

        if (xn != null) {
          try {
            if (xnflu == null) {
              xnflu = new List<XmlNode>();
            }
            xnflu.Add(xn);
            // The paging attribute is read from the reply's second child node.
            XmlAttributeCollection xac = xn.FirstChild.NextSibling.Attributes;
            foreach (XmlAttribute xa in xac) {
              if (xa.Name == "ListItemCollectionPositionNext") {
                listQueryPaging.SetAttribute("ListItemCollectionPositionNext", xa.Value);
                bAnotherPageNeeded = true;
                break;
              }
            }
          } catch (Exception exc) {
            PDFUtil.Report.Err(exc);
          }
        }
      } while (bAnotherPageNeeded);
      #endregion

      return xnflu;
    }

    private void ListViewFieldFromName(XmlDocument doc, XmlElement listViewFields, string sFieldRef) {
      XmlElement fieldRef = doc.CreateElement("FieldRef");
      fieldRef.SetAttribute("Name", sFieldRef);

      listViewFields.AppendChild(fieldRef);
    }

    /// <summary>
    /// Returns the first path segment after trimming '/' and removing a hidden prefix:
    /// "sub/Docs/f/x.pdf" with hidden "sub/" gives "Docs", and with no hidden prefix gives "sub".
    /// </summary>
    internal static string HiddenSegmentPrependedOntoLibraryPath(string sLibraryFolder, string sHiddenFolder) {
      if (string.IsNullOrEmpty(sLibraryFolder)) {
        return sLibraryFolder;
      } else {
        sLibraryFolder = sLibraryFolder.Trim(new char[] { '/' });
        if (!string.IsNullOrEmpty(sHiddenFolder) && sLibraryFolder.StartsWith(sHiddenFolder)) {
          sLibraryFolder = sLibraryFolder.Replace(sHiddenFolder, string.Empty);
        }
        int idx = sLibraryFolder.IndexOf(@"/");
        if (idx > 0) {
          return sLibraryFolder.Substring(0, idx);
        } else {
          idx = sLibraryFolder.IndexOf(@"\");
          if (idx > 0) {
            return sLibraryFolder.Substring(0, idx);
          }
        }
        return sLibraryFolder;
      }
    }

    /// <summary>
    /// Removes the hidden prefix and, when the last segment has an extension, the file name:
    /// "Docs/sub/x.pdf" gives "Docs/sub".
    /// </summary>
    internal static string GetLibraryFolderOnly(string pSharePointPath, string sHiddenLibraryStrCanBeEmpty) {
      if (string.IsNullOrEmpty(pSharePointPath)) {
        return pSharePointPath;
      } else {
        pSharePointPath = pSharePointPath.Trim(new char[] { '/' });
        if (!string.IsNullOrEmpty(sHiddenLibraryStrCanBeEmpty) && 
            pSharePointPath.StartsWith(sHiddenLibraryStrCanBeEmpty)) {
          pSharePointPath = pSharePointPath.Replace(sHiddenLibraryStrCanBeEmpty, string.Empty);
        }

        if (Path.HasExtension(pSharePointPath)) {
          return Path.GetDirectoryName(pSharePointPath).Replace("\\", "/");
        }

        return pSharePointPath;
      }
    }

    internal void ShowVersionHistory(DMSSharePointDocument pSharePointDocument) {
      try {
        if (!Login()) {
          return;
        }

        DataTable versionData = null;
        Handler runProgressor = delegate {
          versionData = GetVersionData(pSharePointDocument.RemoteFileName);
        };
        DialogSharePointProgress.RunProgress(runProgressor);

        if (versionData != null) {
          DialogSharePointVersionHistory dvh = new DialogSharePointVersionHistory(this, versionData,
            pSharePointDocument.RemoteFileName, pSharePointDocument.IsCheckedOut(true));
          dvh.ShowDialog(Core.ParentControl);
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
    }

    /// <summary>
    /// Asks the Versions service for the file's history.
    /// </summary>
    internal DataTable GetVersionData(string pRemoteFileName) {
      return GetVersionData(pRemoteFileName, null);
    }

    /// <summary>
    /// Parses either the service reply or XML that the caller passes in (after a restore or
    /// delete). Only "result" elements become rows, and a row needs at least one recognized
    /// attribute.
    /// </summary>
    internal DataTable GetVersionData(string pRemoteFileName, string pVersionsXml) {
      try {
        DataTable dtVersions = new DataTable();
        dtVersions.Columns.Add(SP_VERSIONDATA_VERSION);
        dtVersions.Columns.Add(SP_VERSIONDATA_CREATED);
        dtVersions.Columns.Add(SP_VERSIONDATA_CREATED_BY);
        dtVersions.Columns.Add(SP_VERSIONDATA_FILESIZE);
        dtVersions.Columns.Add(SP_VERSIONDATA_COMMENTS);
        dtVersions.Columns.Add(SP_VERSIONDATA_URL);
        dtVersions.Columns.Add(SP_VERSIONDATA_IS_LATEST);

        string sVersionsXml = "";
        if (string.IsNullOrEmpty(pVersionsXml)) {
          XmlElement xVersions = (XmlElement)VersionsSvc.GetVersions(pRemoteFileName);
          sVersionsXml = xVersions.InnerXml;
          if (PreferenceKeg.DMSSharePointXmlDebug && sVersionsXml != null) {
            SharePointOutputDebug(xVersions, "VersionData", true);
          }
        } else {
          sVersionsXml = pVersionsXml;
        }

        XmlDocument doc = new XmlDocument();
        string sAttributeName = string.Empty;
        doc.LoadXml("<root>" + sVersionsXml + "</root>");
        XmlNodeList xnl = doc.ChildNodes[0].ChildNodes;
        for (int iXdx = 0; iXdx < xnl.Count; iXdx++) {
          if (xnl[iXdx].Name != "result") {
            continue;
          }
          DataRow newrow = dtVersions.NewRow();
          XmlAttributeCollection xac = xnl[iXdx].Attributes;
          bool bAcceptableData = false;
          foreach (XmlAttribute xa in xac) {
            sAttributeName = xa.Name;
            switch (sAttributeName) {
              case SP_VERSIONDATA_VERSION:
                string sVersion = xa.Value;
                // The '@' marks the current version, e.g. "@3.0" is stored as "3.0" with the
                // latest flag set.
                if (sVersion.Contains("@")) {
                  newrow[SP_VERSIONDATA_IS_LATEST] = SP_DATA_YES;
                  sVersion = sVersion.Replace("@", "");
                } else {
                  newrow[SP_VERSIONDATA_IS_LATEST] = SP_DATA_NO;
                }
                newrow[SP_VERSIONDATA_VERSION] = sVersion;
                bAcceptableData = true;
                break;
              case SP_VERSIONDATA_CREATED:
                newrow[SP_VERSIONDATA_CREATED] = xa.Value;
                bAcceptableData = true;
                break;
              case SP_VERSIONDATA_CREATED_BY:
                string sCreatedBy = xa.Value;
                if (sCreatedBy.Contains("|")) {
                  sCreatedBy = sCreatedBy.Substring(sCreatedBy.LastIndexOf("|") + 1);
                }
                if (sCreatedBy.Contains(":")) {
                  sCreatedBy = sCreatedBy.Substring(sCreatedBy.LastIndexOf(":") + 1);
                }
                newrow[SP_VERSIONDATA_CREATED_BY] = sCreatedBy;
                bAcceptableData = true;
                break;
              case "size":
                int iFileSize = 0;
                int.TryParse(xa.Value, out iFileSize);
                newrow[SP_VERSIONDATA_FILESIZE] = Math.Max(1, iFileSize / 1024);
                bAcceptableData = true;
                break;
              case "comments":
                newrow[SP_VERSIONDATA_COMMENTS] = xa.Value;
                bAcceptableData = true;
                break;
              case "url":
                newrow[SP_VERSIONDATA_URL] = xa.Value;
                bAcceptableData = true;
                break;
              default:
                break;
            }
          }
          if (bAcceptableData) {
            dtVersions.Rows.Add(newrow);
            dtVersions.AcceptChanges();
            bAcceptableData = false;
          }
        }
        return dtVersions;
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return null;
      }
    }

    /// <summary>
    /// Downloads a version to a unique temp name and opens it: PDFs open directly, images are
    /// converted, and any other type returns null.
    /// </summary>
    internal Document OpenVersion(string pOnlinePath, string pVersion) {
      Document oDocument = null;
      try {
        if (!Login()) {
          return null;
        }

        string sTempFolder = Path.GetTempPath();
        string sSuffix = string.Empty;
        string oldVerFileName = string.Empty;
        int iAttempt = 0;
        // Names go "name_ver.ext", then "name_ver_1.ext", "name_ver_2.ext" and so on, until one is
        // free or about 1000 tries have been used.
        do {
          if (iAttempt++ > 1000) {
            break;
          }
          oldVerFileName = Path.Combine(sTempFolder, string.Format("{0}_{1}{2}{3}",
            Path.GetFileNameWithoutExtension(pOnlinePath), pVersion, sSuffix, Path.GetExtension(pOnlinePath)));
          sSuffix = string.Format("_{0}", iAttempt);
        } while (File.Exists(oldVerFileName));

        bool bDownloadedFile = false;
        string sErrorMessage = string.Empty;
        Handler runProgressor = delegate {
          bDownloadedFile = DownloadFileDetailed(oldVerFileName, pOnlinePath, DateTime.Now, null, out sErrorMessage);
        };
        DialogSharePointProgress.RunProgress(runProgressor);

        if (bDownloadedFile) {
          Documents.DocumentOpenResultEnu dore;
          switch (Path.GetExtension(pOnlinePath).ToLower()) {
            case ".pdf":
              oDocument = Core.Documents.Open(oldVerFileName, out dore);
              break;
            case ".bfx":
            case ".fdf":
              return null;
            case ".bmp":
            case ".dib":
            case ".jpg":
            case ".jpeg":
            case ".jpe":
            case ".jfif":
            case ".gif":
            case ".tif":
            case ".tiff":
            case ".png":
              oDocument = ImageToPDFProgress.Convert(true, false, true, true, new string[] { oldVerFileName });
              break;
            default:
              return null;
          }
          return oDocument;
        }

        PDFUtil.Report.Err(string.Format("Problem accessing version {0} of file {1}", pVersion, Path.GetFileName(oldVerFileName)));
        if (!string.IsNullOrEmpty(sErrorMessage)) {
          Core.DoErrorMessage(string.Format("SharePoint Document failed to download.  ({0})", sErrorMessage));
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return null;
    }

    /// <summary>
    /// Restores a version, then treats the restore as successful only when the current version's
    /// created time is now later than pLatestCreated. In that case an open copy of the file gets
    /// its draft downloaded again.
    /// </summary>
    internal bool RestoreVersion(string pCurFileName, string pVersion, string pLatestCreated, out DataTable pVersionData) {
      XmlElement xOut = null;
      pVersionData = null;

      Handler runProgressor = delegate {
        try {
          xOut = (XmlElement)VersionsSvc.RestoreVersion(pCurFileName, pVersion);
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
        }
      };
      DialogSharePointProgress.RunProgress(runProgressor);

      if (xOut == null) {
        return false;
      }

      pVersionData = GetVersionData(pCurFileName, xOut.InnerXml);
      if (pVersionData == null) {
        return false;
      }

      DateTime dtRestoredCreated = DateTime.MinValue;
      DateTime dtPreviousCreated = DateTime.MinValue;
      bool bRestoredIsNewer = false;
      foreach (DataRow dr in pVersionData.Rows) {
        if ((string)dr[SP_VERSIONDATA_IS_LATEST] == SP_DATA_YES) {
          DateTime.TryParse((string)dr[SP_VERSIONDATA_CREATED], out dtRestoredCreated);
          DateTime.TryParse(pLatestCreated, out dtPreviousCreated);
          if (dtRestoredCreated != DateTime.MinValue && dtPreviousCreated != DateTime.MinValue) {
            bRestoredIsNewer = dtRestoredCreated > dtPreviousCreated;
          }
          break;
        }
      }

      if (bRestoredIsNewer) {
        // Refresh the local draft of an open copy of the document
        foreach (Document doc in Core.Documents) {
          if (doc.DMSDocument != null && string.Compare(doc.DMSDocument.RemoteFileName, pCurFileName, true) == 0) {
            this.CheckinPrivateClaimingCheckedOutStateFailure(doc.DMSDocument as DMSSharePointDocument, dtRestoredCreated);
            break;
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Deletion counts as successful when the returned version list no longer contains
    /// version="pVersion".
    /// </summary>
    internal bool DeleteVersion(string pCurFileName, string pVersion, out DataTable pVersionData) {
      pVersionData = null;
      XmlElement xOut = null;

      Handler runProgressor = delegate {
        try {
          xOut = (XmlElement)VersionsSvc.DeleteVersion(pCurFileName, pVersion);
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
        }
      };
      DialogSharePointProgress.RunProgress(runProgressor);

      if (xOut == null) {
        return false;
      }

      pVersionData = GetVersionData(pCurFileName, xOut.InnerXml);
      if (xOut.InnerXml.Contains(string.Format("version=\"{0}\"", pVersion))) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Succeeds only when the Dws reply is exactly "&lt;Result/&gt;".
    /// </summary>
    internal bool CreateFolder(string pSubFolder) {
      if (!Login()) {
        return false;
      }

      string ret = null;
      Handler runProgressor = delegate {
        try {
          ret = DwsSvc.CreateFolder(pSubFolder);
        } catch (Exception exc) {
          PDFUtil.Report.Err(exc);
        }
      };
      DialogSharePointProgress.RunProgress(runProgressor);

      return ret == "<Result/>";
    }

    /// <summary>
    /// Opens the properties dialog for a file, given its path and library folder.
    /// </summary>
    internal void ShowProperties(string pRemoteFileName, string pLibraryFolder, bool pReadOnly) {
      try {
        string sListGUID;
        DataRow dr = GetRowFromListData(pRemoteFileName, pLibraryFolder, out sListGUID, true);
        if (dr != null) {
          DialogSharePointDocumentProperties dlgProperties = new DialogSharePointDocumentProperties(this, sListGUID, dr, pLibraryFolder, pReadOnly);
          dlgProperties.ShowDialog(Core.ParentControl);
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
    }

    /// <summary>
    /// Reruns itself on the UI thread when needed. For a new document, Cancel sets the flag that
    /// makes CheckInPrivate skip the check-in.
    /// </summary>
    internal void ShowProperties(DMSSharePointDocument pSharePointDocument) {
      try {
        if (Core.ParentControl.InvokeRequired) {
          Core.ParentControl.Invoke(new HandlerShowProperties(ShowProperties), new object[] { pSharePointDocument });
          return;
        }

        if (!Login()) {
          return;
        }

        string sListGUID;
        string sLibraryFolder = GetLibraryFolderOnly(pSharePointDocument.RemoteFileName);
        DataRow dr = GetRowFromListData(pSharePointDocument.RemoteFileName, sLibraryFolder, out sListGUID, true);
        if (dr != null) {
          DialogSharePointDocumentProperties dlgProperties = new DialogSharePointDocumentProperties(this, sListGUID, dr, sLibraryFolder, pSharePointDocument.RemoteFileName);
          DialogResult drResult = dlgProperties.ShowDialog(Core.ParentControl);
          if (drResult == DialogResult.OK) {
            pSharePointDocument.MetadataEntered = true;
          }
          if (pSharePointDocument.NewDocument) {
            m_oCancelMetaData = drResult == DialogResult.Cancel;
          }
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
    }

    /// <summary>
    /// Sends one Update method holding the ID field and then each given field. Field names are
    /// encoded and values XML-escaped by AppendField. Returns false when the reply contains
    /// "&lt;ErrorText&gt;".
    /// </summary>
    internal bool UpdateListItemProperties(string pListGuid, string pItemID, Dictionary<string, string> pFields) {
      XmlDocument doc = new XmlDocument();
      XmlElement batch = doc.CreateElement("Batch");
      batch.SetAttribute("OnError", "Continue");
      batch.SetAttribute("ListVersion", "1");

      XmlElement method = doc.CreateElement("Method");
      method.SetAttribute("ID", "1");
      method.SetAttribute("Cmd", "Update");
      batch.AppendChild(method);

      AppendField(doc, method, "ID", pItemID);
      foreach (string sField in pFields.Keys) {
        AppendField(doc, method, sField, pFields[sField]);
      }

      XmlNode xnResult = ListsSvc.UpdateListItems(pListGuid, batch);
      if (PreferenceKeg.DMSSharePointXmlDebug && xnResult != null) {
        SharePointOutputDebug(xnResult, "UpdatedProperties", false);
      }
      if (xnResult.InnerXml.Contains("<ErrorText>")) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Appends through InnerXml, so the escaping done here keeps the markup valid.
    /// </summary>
    private void AppendField(XmlDocument doc, XmlElement method, string sFieldName, string sValue) {
      method.InnerXml += string.Format("<Field Name='{0}'>{1}</Field>", ConvertFieldName(sFieldName, true), System.Security.SecurityElement.Escape(sValue));
    }

    /// <summary>
    /// Loads the document content type's fields once per library folder. A folder with a required
    /// field that has no default goes on the list CheckInPrivate checks.
    /// </summary>
    internal bool CacheRequiredMetadataFields(string pListGuid, string pLibraryFolder) {
      try {
        if (!m_oListsWithRequiredFields.ContainsKey(pLibraryFolder)) {
          bool bHasUnsetRequiredField;
          string sContentTypeId = GetDocumentContentTypeId(pListGuid);
          m_oListsWithRequiredFields.Add(pLibraryFolder, GetContentTypeFields(pListGuid, sContentTypeId, out bHasUnsetRequiredField));
          if (bHasUnsetRequiredField) {
            m_oListGuidsWithRequiredFields.Add(pLibraryFolder);
          }
        }
        return true;
      } catch (Exception) {
        return false;
      }
    }

    /// <summary>
    /// Returns the ID of the first content type named "Document", or an empty string when there is
    /// none or the call fails.
    /// </summary>
    private string GetDocumentContentTypeId(string pListGuid) {
      string sContentTypeId = string.Empty;
      string sId = string.Empty;
      bool bIsDocument = false;
      try {
        XmlNode xnContentTypes = ListsSvc.GetListContentTypes(pListGuid, null);
        if (xnContentTypes != null) {
          foreach (XmlNode xnContentType in xnContentTypes.ChildNodes) {
            foreach (XmlAttribute xa in xnContentType.Attributes) {
              switch (xa.Name) {
                case "Name":
                  if (xa.Value == "Document") {
                    bIsDocument = true;
                  }
                  break;
                case "ID":
                  sId = xa.Value;
                  break;
                default:
                  break;
              }
            }
            if (bIsDocument) {
              sContentTypeId = sId;
              break;
            }
          }
          if (PreferenceKeg.DMSSharePointXmlDebug) {
            SharePointOutputDebug(xnContentTypes, "ListsContentTypes", true);
          }
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return sContentTypeId;
    }

    /// <summary>
    /// Encodes each user field's type as "Type||extra||...": choices "Choice||A||B"; a Number with
    /// Percentage, Min 0 and Max 1 becomes "Number%||MIN=0||MAX=1"; required fields end with
    /// "||__REQUIRED__". Returns null on an error.
    /// </summary>
    private Dictionary<string, string> GetContentTypeFields(string pListGuid, string pContentTypeId, out bool pHasUnsetRequiredField) {
      Dictionary<string, string> dictFields = new Dictionary<string, string>();
      List<string> lsSystemFields = new List<string>();
      pHasUnsetRequiredField = false;
      try {
        XmlNode xnContentType = ListsSvc.GetListContentType(pListGuid, pContentTypeId);
        if (xnContentType != null) {
          // These names are skipped, so they are never offered as editable metadata.
          lsSystemFields.Add("ContentType");
          lsSystemFields.Add("SelectFilename");
          lsSystemFields.Add("FileLeafRef");
          lsSystemFields.Add("Created");
          lsSystemFields.Add("Title");
          lsSystemFields.Add("Modified");
          lsSystemFields.Add("Modified_x0020_By");
          lsSystemFields.Add("Created_x0020_By");

          foreach (XmlNode xnChild in xnContentType.ChildNodes) {
            if (xnChild.Name != "Fields") {
              continue;
            }
            string sFieldName = string.Empty;
            string sFieldType = string.Empty;
            foreach (XmlNode xnField in xnChild.ChildNodes) {
              bool bUserField = false;
              bool bRequired = false;
              bool bRequiredWithoutDefault = false;
              bool bPercentage = false;
              string sMin = string.Empty;
              string sMax = string.Empty;
              foreach (XmlAttribute xa in xnField.Attributes) {
                switch (xa.Name) {
                  case "Name":
                    if (!lsSystemFields.Contains(xa.Value)) {
                      bUserField = true;
                      sFieldName = ConvertFieldName(xa.Value, false);
                    }
                    break;
                  case "Type":
                    sFieldType = xa.Value;
                    if (string.Compare(sFieldType, "Choice", true) == 0 || string.Compare(sFieldType, "WorkflowStatus", true) == 0) {
                      try {
                        foreach (XmlNode xnChoices in xnField.ChildNodes) {
                          if (string.Compare(xnChoices.Name, "CHOICES", true) == 0) {
                            StringBuilder sbChoices = new StringBuilder();
                            foreach (XmlNode xnChoice in xnChoices.ChildNodes) {
                              sbChoices.Append(xnChoice.InnerText + "||");
                            }
                            // Trailing pipes are trimmed: "Choice||A||B||" becomes "Choice||A||B".
                            sFieldType = string.Format("{0}||{1}", sFieldType, sbChoices.ToString()).TrimEnd(new char[] { '|' });
                            break;
                          }
                        }
                      } catch (Exception) {
                      }
                    }
                    break;
                  case "Required":
                    bRequired = xa.Value == "TRUE";
                    // The default check runs only until one required field without a default is
                    // found.
                    if (bRequired && !pHasUnsetRequiredField) {
                      try {
                        bool bHasDefault = false;
                        foreach (XmlNode xnDefault in xnField.ChildNodes) {
                          if (string.Compare(xnDefault.Name, "Default", true) == 0) {
                            if (!string.IsNullOrEmpty(xnDefault.InnerText)) {
                              bHasDefault = true;
                            }
                            break;
                          }
                        }
                        bRequiredWithoutDefault = !bHasDefault;
                      } catch (Exception) {
                        bRequiredWithoutDefault = true;
                      }
                    }
                    break;
                  case "Percentage":
                    bPercentage = xa.Value == "TRUE";
                    break;
                  case "Min":
                    sMin = xa.Value;
                    break;
                  case "Max":
                    sMax = xa.Value;
                    break;
                  default:
                    break;
                }
              }

              if (bUserField) {
                if (string.Compare(sFieldType, "Number", true) == 0 || string.Compare(sFieldType, "Currency", true) == 0) {
                  if (bPercentage) {
                    sFieldType = "Number%";
                  }
                  if (!string.IsNullOrEmpty(sMin)) {
                    sFieldType = string.Format("{0}||MIN={1}", sFieldType, sMin);
                  }
                  if (!string.IsNullOrEmpty(sMax)) {
                    sFieldType = string.Format("{0}||MAX={1}", sFieldType, sMax);
                  }
                }
                if (bRequired) {
                  sFieldType = string.Format("{0}||{1}", sFieldType, METADATA_REQUIRED);
                  if (bRequiredWithoutDefault) {
                    pHasUnsetRequiredField = true;
                  }
                }
                dictFields.Add(sFieldName, sFieldType);
              }
            }
          }

          if (PreferenceKeg.DMSSharePointXmlDebug) {
            SharePointOutputDebug(xnContentType, "ListsContentTypeDocument", true);
          }
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
        return null;
      }
      return dictFields;
    }

    /// <summary>
    /// Tests for the marker that GetContentTypeFields appends.
    /// </summary>
    internal static bool IsRequiredMetadata(string pFieldType) {
      return pFieldType.Contains("||" + METADATA_REQUIRED);
    }

    /// <summary>
    /// Writes {"key":"value",...}, escaping only double quotes with a backslash, e.g.
    /// {"ows_Dept":"Sales"}. StringToDictionary reads this format back.
    /// </summary>
    private static string DictionaryToString(Dictionary<string, string> pDictionary) {
      StringBuilder sb = new StringBuilder();
      sb.Append('{');
      foreach (string sKey in pDictionary.Keys) {
        if (sb.Length > 1) {
          sb.Append(',');
        }
        string sValue = pDictionary[sKey];
        sb.Append('"');
        foreach (char ch in sKey) {
          if (ch == '"') {
            sb.Append('\\');
          }
          sb.Append(ch);
        }
        sb.Append('"');
        sb.Append(':');
        sb.Append('"');
        foreach (char ch in sValue) {
          if (ch == '"') {
            sb.Append('\\');
          }
          sb.Append(ch);
        }
        sb.Append('"');
      }
      sb.Append('}');
      return sb.ToString();
    }

    /// <summary>
    /// Reads DictionaryToString output. Text outside quotes is ignored, ':' ends a key, and ',' or
    /// '}' ends a value. With pDecodeNames, {"ows_Due_x0020_Date":"x"} gives the key "Due Date".
    /// </summary>
    internal static Dictionary<string, string> StringToDictionary(string pText, bool pDecodeNames) {
      bool bInQuotes = false;
      bool bEscaped = false;
      string sKey = null;
      StringBuilder sb = new StringBuilder();
      Dictionary<string, string> dictResult = new Dictionary<string, string>();
      for (int iIdx = 0; iIdx < pText.Length; iIdx++) {
        char ch = pText[iIdx];
        if (bEscaped) {
          sb.Append(ch);
          bEscaped = false;
          continue;
        }
        switch (ch) {
          case '"':
            bInQuotes = !bInQuotes;
            break;
          case '\\':
            if (bInQuotes) {
              bEscaped = true;
            }
            break;
          case '{':
            if (bInQuotes) {
              sb.Append(ch);
            }
            break;
          case '}':
            if (bInQuotes) {
              sb.Append(ch);
            } else {
              if (!string.IsNullOrEmpty(sKey)) {
                dictResult.Add(sKey, sb.ToString());
              }
              sKey = null;
              sb.Length = 0;
            }
            break;
          case ':':
            if (bInQuotes) {
              sb.Append(ch);
            } else {
              sKey = sb.ToString();
              if (pDecodeNames) {
                sKey = ConvertFieldName(sKey, false);
              }
              sb.Length = 0;
            }
            break;
          case ',':
            if (bInQuotes) {
              sb.Append(ch);
            } else if (!string.IsNullOrEmpty(sKey)) {
              dictResult.Add(sKey, sb.ToString());
              sKey = null;
              sb.Length = 0;
            }
            break;
          default:
            if (bInQuotes) {
              sb.Append(ch);
            }
            break;
        }
      }
      return dictResult;
    }

    /// <summary>
    /// Decoding removes _xHHHH_ escapes and "ows_". Encoding escapes characters as XmlConvert does,
    /// also turns '-' into _x002d_, and lowercases several hex escapes, e.g. "a|b" becomes
    /// "a_x007c_b".
    /// </summary>
    private static string ConvertFieldName(string pName, bool pEncode) {
      if (!pEncode) {
        return XmlConvert.DecodeName(pName).Replace("ows_", "");
      }
      return LowerCaseHexEscapes(XmlConvert.EncodeName(pName).Replace("-", "_x002d_"));
    }

    private static string LowerCaseHexEscapes(string pName) {
      pName = pName.Replace("_x007C_", "_x007c_").Replace("_x002D_", "_x002d_").Replace("_x005C_", "_x005c_");
      pName = pName.Replace("_x002C_", "_x002c_").Replace("_x003F_", "_x003f_").Replace("_x00A3_", "_x00a3_");
      pName = pName.Replace("_x003C_", "_x003c_").Replace("_x003E_", "_x003e_").Replace("_x003D_", "_x003d_");
      return pName;
    }

    /// <summary>
    /// Opens Explorer on the URL of the file's folder; double quotes are removed so the path
    /// argument stays quoted correctly.
    /// </summary>
    internal void OpenContainingFolder(DMSSharePointDocument pSharePointDocument) {
      try {
        int iLastSlash = pSharePointDocument.RemoteFileName.LastIndexOf('/');
        string sFolder = pSharePointDocument.RemoteFileName.Substring(0, iLastSlash).Replace("\"", string.Empty);
        Process.Start("explorer", string.Format("\"{0}\"", sFolder));
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
    }

    private string GetLibraryFolderOnly(string pRemotePath) {
      try {
        string sFolder = string.Empty;
        if (pRemotePath.StartsWith(m_sSource, StringComparison.OrdinalIgnoreCase)) {
          sFolder = Path.GetDirectoryName(pRemotePath.Substring(m_sSource.Length));
        }
        if (string.IsNullOrEmpty(sFolder)) {
          return sFolder;
        }
        return sFolder.Trim(new char[] { '\\' }).Replace("\\", "/");
      } catch {
        return null;
      }
    }

    /// <summary>
    /// Maps a local draft path back to a DMS document. An already open document is activated and
    /// returned. Otherwise the site folder is removed from the draft path, the remote URL is
    /// rebuilt, and a document is returned if the file is found online.
    /// </summary>
    protected override ADMSDocument IsDMSDocument(string pFilePath) {
      try {
        char[] chTrim = new char[] { '\\' };
        if (pFilePath.StartsWith(LocalDraftsFolder)) {
          ADMSDocument oOpenDocument = Core.Documents.FindDMSDocument(pFilePath);
          if (oOpenDocument != null) {
            Core.ActivateDocument(oOpenDocument.Document);
            return oOpenDocument;
          }

          string sLibraryFolder = Path.GetDirectoryName(pFilePath).Replace(LocalDraftsFolder, "").Trim(chTrim);
          // The same folder-name changes GetLocalDftsPath makes when it builds the draft path.
          string sSiteFolder = m_sSource.Replace("https://", "").Replace("http://", "").Replace("/", "\\").Replace(":", "__PORT__").Trim(chTrim);
          if (sLibraryFolder.StartsWith(sSiteFolder)) {
            sLibraryFolder = sLibraryFolder.Replace(sSiteFolder, "").Trim(chTrim).Replace("\\", "/");
            string sRemoteFile = string.Format("{0}{1}/{2}", m_sSource, sLibraryFolder, Path.GetFileName(pFilePath));
            DateTime onlineLastModified;
            bool bFileFound;
            ADMSCheckoutState state = GetCheckedOutState(sRemoteFile, sLibraryFolder, out onlineLastModified, out bFileFound);
            if (bFileFound) {
              return new DMSSharePointDocument(this, state, pFilePath, sLibraryFolder, false);
            }
          }
        }
      } catch (Exception exc) {
        PDFUtil.Report.Err(exc);
      }
      return null;
    }

    /// <summary>
    /// Writes the XML to "bbSP_&lt;name&gt;_&lt;8 random chars&gt;.xml" in the temp folder, wrapped
    /// in &lt;root&gt; when asked.
    /// </summary>
    private void SharePointOutputDebug(XmlNode xn, string sName, bool bRootWrap) {
      try {
        string outputLoc = Path.Combine(Path.GetTempPath(), string.Format("bbSP_{0}_{1}.xml", sName, Path.GetRandomFileName().Remove(8)));
        Stream s = File.Open(outputLoc, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
        StreamWriter swOutput = new StreamWriter(s, Encoding.UTF8);
        if (bRootWrap) {
          swOutput.Write("<root>");
        }
        swOutput.Write(xn.InnerXml);
        if (bRootWrap) {
          swOutput.Write("</root>");
        }
        swOutput.Close();
      } catch { 
        // Debug output must not stop the caller
      }
    }

    /// <summary>
    /// Any difference in UTC time counts; a draft newer than the online copy also counts as out of
    /// date.
    /// </summary>
    private Boolean IsDraftOutOfDate(DateTime localLastChanged, DateTime onlineLastChanged) {
      return localLastChanged.ToUniversalTime() != onlineLastChanged.ToUniversalTime();
    }

    /// <summary>
    /// True only when the draft is strictly older than the online copy.
    /// </summary>
    private Boolean IsDraftOlder(DateTime localLastChanged, DateTime onlineLastChanged) {
      return localLastChanged.ToUniversalTime() < onlineLastChanged.ToUniversalTime();
    }

    /// <summary>
    /// Best-effort delete: a missing or locked temp file is left alone.
    /// </summary>
    private static void DeleteTempFile(string pTempFile) {
      try {
        if (!string.IsNullOrEmpty(pTempFile) && File.Exists(pTempFile)) {
          File.Delete(pTempFile);
        }
      } catch {
      }
    }

    /// <summary>
    /// Signatures for the Invoke calls that move CheckInWithComments and ShowProperties onto the UI
    /// thread.
    /// </summary>
    private delegate bool HandlerCheckInComments(DMSSharePointDocument pSharePointDocument, bool pUpdateCheckout, bool pForceUpdate, out bool pUploaded, int pProgressID);
    private delegate void HandlerShowProperties(DMSSharePointDocument pSharePointDocument);
  }
}
