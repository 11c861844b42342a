using System;
using System.Collections.Generic;
using Mirilix.Framework.DMS;
using System.Xml;
using System.Net;
using System.Data;
using System.IO;
using System.Threading;
using System.ComponentModel;
using Mirilix.Framework.DMS.SharePoint.SoapSupport;
using Mirilix.Framework.DMS.SharePoint;
using System.Web.Services;
using System.Web.Services.Protocols;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using System.Xml.Serialization;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Mirilix.Framework.DMS.SharePoint
{
    /// <summary>
    /// SharePoint services sever and authenticate class.
    /// It also retrieves Document libraries of a SharePoint server.
    /// </summary>
    public partial class DMSSharePoint : ADMS
    {
        #region Member variables

        Thread m_oThread = null;


        /// <summary>
        /// Specifies whether the SharePoint server is authenticated or not
        /// </summary>
        bool m_bIsSharePointAuthenticated = false;
        string m_oSite = string.Empty;
        string m_oLocalDraftsFolder = null;
        string m_MyRealName = null; // the user's display name
        string m_oUserName = string.Empty;
        string m_oPassword = string.Empty;
        string m_oDomain = string.Empty;
        /// <summary>
        /// Whether or not we should use the windows user to connect initially (regardless of if specified in pDMSConfig)
        /// </summary>
        bool b_oInitialIntegratedLogin = true;

        bool m_bFormAuth = false; // this variable identifies whether the site needs legacy form authentication or not

        bool m_bOpenConnectionDialog = false;

        bool m_bUserAuth = false; // this variable identifies whether the site needs legacy user authentication or not

        bool m_bCertAuth = false; // will be set to true if we should try certificate authentication

        bool b_oValidSharePointServer = false;

        bool m_bCanConnectToServer = true; // set to false if the remote server can't be reached

        bool m_bOfflineMode = false; // will be set to true if the server doesn't answer with a SharePoint response
        bool m_bConnectToDesignSpaceCancel = false;
        bool m_bDidShowValidateMarksPrompt = false;
        // Suppresses dialog popups sent to user
        bool m_bSuppressDialogPopups = false;
        bool m_bLearnMoreOfflineMode = false;
        bool m_bDownloadFilesSilently = false;

        SharePointVersion m_eVersion = SharePointVersion.Unknown;
        string m_oVersionString = null;
        bool m_bFixedVersion = false;

        DMSFileFilterType m_oDownloadFileFilter = DMSFileFilterType.PDF;
        string m_oDownloadFileFilterString = "";

        CookieContainer m_oClaimsCookieCollection = null;

        #endregion

        #region MessageConstants
        public const string REG_SHAREPOINT = "SharePoint2007";

        public const string PREFIX_KEY = "SP:";

        public const string VTI_HISTORY = "_vti_history";

        public const string METADATA_REQUIRED = "__BB_REQUIRED__";
        public const string METADATA_HIDDEN = "__BB_HIDDEN__";
        public const string METADATA_DISPLAYNAME = "__BB_DISPLAYNAME__";

        /// <summary>
        /// Tag returned from SharePoint. This field will return the name of the list.</summary>
        public const string SP_LIST_NAME = "listName";

        /// <summary>Tag returned from SharePoint. This field will return the title of the list.</summary>
        public const string SP_LIST_TITLE = "listTitle";

        /// <summary>Tag returned from SharePoint. This field will return the GUID of the list.</summary>
        public const string SP_LIST_GUID = "listGUID";

        /// <summary>Tag returned from SharePoint.crd This field will return the physical path of the list.</summary>
        public const string SP_LIST_PATH = "listPath";

        /// <summary>Tag returned from SharePoint integer file name part, not inluding the extension. This field will return the name of a file.</summary>
        public const string SP_DATA_DOCUMENT_NAME = "documentName";

        /// <summary>Tag returned from SharePoint integer extension only. This field will return the file type, as indicated by the extension.</summary>
        public const string SP_DATA_DOCUMENT_TYPE = "documentType";

        /// <summary>Tag returned from SharePoint string. This will return the ID of a file. The ID remains unchanged even if the name of the file is changed.</summary>
        public const string SP_DATA_DOC_ID = "docID";

        /// <summary>Specifies the field "created" returned by a SharePoint server</summary>
        public const string SP_DATA_CREATED = "created";

        /// <summary>Tag returned from SharePoint Gets or sets the name of the user who created the list item. This will be a string of login names.</summary>
        public const string SP_DATA_CREATED_BY = "createdBy";

        public const string SP_DATA_AUTHOR = "author";

        /// <summary>Specifies the field "lastModified" returned by a SharePoint server</summary>
        public const string SP_DATA_LAST_MODIFIED = "lastModified";

        /// <summary>Tag returned from SharePoint. This will return the name of the user who created/modified an item. This will be a string of login names.</summary>
        public const string SP_DATA_LAST_MODIFIED_BY = "lastModifiedBy";

        public const string SP_DATA_EDITOR = "editor";

        /// <summary>Tag returned from SharePoint. This will return if the file is currently being edited or not.</summary>
        public const string SP_DATA_CHECKED_OUT = "checkedOut";

        /// <summary>Tag returned from SharePoint. This will return the name of the user who a file is checked out to.</summary>
        public const string SP_DATA_CHECKED_OUT_BY = "checkedOutBy";

        /// <summary>Tag returned from SharePoint. This will return the ID of the user who a file is checked out to.</summary>
        public const string SP_DATA_CHECKED_OUT_USER_ID = "checkedOutUserID";

        /// <summary>Tag returned from SharePoint integer file size in bytes. This will return the file size.</summary>
        public const string SP_DATA_FILESIZE = "documentFileSize";

        /// <summary>Tag returned from SharePoint Gets or sets whether the item is new.This field is available only in workflows associated with lists and document libraries.</summary>
        public const string SP_DATA_LATEST_VERSION = "latestVersion";

        public const string SP_DATA_IS_SUBFOLDER = "IsSubFolder";

        public const string SP_DATA_LIBRARY_FOLDER = "libraryFolder";

        public const string SP_DATA_CONTENT_TYPE = "contentType";

        public const string SP_DATA_CONTENT_TYPE_ID = "contentTypeId";

        public const string SP_DATA_DOCUMENT_TITLE = "documentTitle";

        public const string SP_DATA_METADATA_FIELDS = "metaDataFields";

        public const string SP_DATA_YES = "Yes";
        public const string SP_DATA_NO = "No";

        /// <summary>Tag returned from SharePoint integer version number. This will return the file's version, i.e. 1.0, 1.1, etc...</summary>
        public const string SP_VERSIONDATA_VERSION = "version";

        /// <summary>Tag returned from SharePoint. This will return the exact date/time a file was created or modified.</summary>
        public const string SP_VERSIONDATA_CREATED = "created";

        /// <summary>Tag returned from SharePoint. This will return the name of the user who created/modified a version.</summary>
        public const string SP_VERSIONDATA_CREATED_BY = "createdBy";

        public const string SP_VERSIONDATA_URL = "versionUrl";

        /// <summary>Tag returned from SharePoint. This field will return the filesize of the version at its time of creation (in bytes).</summary>
        public const string SP_VERSIONDATA_FILESIZE = "versionSize";

        public const string SP_VERSIONDATA_COMMENTS = "versionComments";

        /// <summary>Tag returned from SharePoint. This field will return weither or not the version is the latest version or has been superseded by a newer version.</summary>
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

        public const string SP_METADATA_CHOICES = "CHOICES"; // the choices node
        public const string SP_METADATA_CHOICE = "Choice"; // nested within choices is all the choice nodes with options
        public const string SP_METADATA_MULTI_CHOICE = "MultiChoice"; // nested within choices is all the choice nodes with options

        public const string SP_METADATA_WORKFLOW_STATUS = "WorkflowStatus"; // both Internal Name and Display Name for http://schemas.microsoft.com/sharepoint/v3/fields/_ModerationStatus
        public const string SP_METADATA_TRUE = "TRUE"; // also there are some fields that specify TRUE/FALSE values. These are the text for the true field
        public const string SP_METADATA_FALSE = "FALSE"; // also there are some fields that specify TRUE/FALSE values. These are the text for the false field

        #endregion MessageConstants

        /// <summary>
        /// Represents the list of Document libraries. 
        /// </summary>
        List<string> m_asDocLibraries = new List<string>();

        /// <summary>
        /// Represents the list of Document libraries. 
        /// Key of the dictionary specifies the url of a document library. 
        /// Value specifies the title/name a document library.
        /// </summary>
        Dictionary<string, string> m_asDocLibraryTitles = new Dictionary<string, string>();

        internal Dictionary<string, DataTable> ContentsCache { get { return m_asContentsCache; } }
        /// <summary>Lookup options of the metadata fields, keyed by the reference their CHOICES column holds.</summary>
        internal Dictionary<string, SortedDictionary<int, string>> LookupDataCache { get { return m_asUnderscoreMetadataFileStack; } }
        /// <summary>Choice lists of the metadata fields, keyed by the reference their CHOICES column holds.</summary>
        internal Dictionary<string, List<string>> ChoiceDataCache { get { return m_asDocLibraryFiles; } }


        /// <summary>
        /// Represents the contents of a document libary.
        /// Key of the dictionary specifies the physical url of an document library.
        /// Value specifies a string array of all the fields including the filename of a document.
        /// </summary>
        Dictionary<string, DataTable> m_asContentsCache = new Dictionary<string, DataTable>();

        /// <summary>
        /// Represents the documents of a document libraries.
        /// Key of the dictionary specifies the physical url of an document library.
        /// Value specifies the documents within this document library. The value is stored to make things faster.
        /// </summary>
        internal Dictionary<string, List<string>> m_asDocLibraryFiles = new Dictionary<string, List<string>>();
        /// <summary>
        /// Underscore file sets, keyed by doc library URL path
        /// </summary>
        internal Dictionary<string, SortedDictionary<int, string>> m_asUnderscoreMetadataFileStack = new Dictionary<string, SortedDictionary<int, string>>();

        object m_oDocLibraryContentsCacheLock = new object();
        Dictionary<string, DataRow> m_asDocLibraryCurrentContents = new Dictionary<string, DataRow>();

        /// <summary>
        /// Represents the XmlNodeList of a document library query.
        /// </summary>
        XmlElement m_oDocLibraryCurrentContentsXmlNodeList = null;

        #region Locked request and reseponse variables

        SharePointAuthenticationSvc m_oLockedRequestAuthenticationSvc = null;
        SharePointDwsSvc m_oLockedRequestDwsSvc = null;
        SharePointListsSvc m_oLockedRequestListsSvc = null;
        SharePointUserGroupSvc m_oLockedRequestUserGroupSvc = null;
        SharePointVersionsSvc m_oLockedRequestVersionsSvc = null;
        SharePointPeopleSvc m_oLockedRequestPeopleSvc = null;
        #endregion
        static X509Certificate2Collection m_oCertificates;

        /// <summary>
        /// Hooks the shared exception interceptor once per process, before any instance exists.
        /// </summary>
        static DMSSharePoint()
        {
            PDFUtil.Report.OnInterceptException += AppendSoapExceptionDetail;
        }

        /// <summary>
        /// Loads the local-machine certificate store once and caches it. If opening the store
        /// fails, the error is reported and null is returned, and the load is tried again on the
        /// next access.
        /// </summary>
        private static X509Certificate2Collection Certificates
        {
            get
            {
                
                if (m_oCertificates == null)
                {
                    X509Store store = null;

                    try
                    {
                        store = new X509Store(
                            StoreLocation.LocalMachine
                            );

                        store.Open(OpenFlags.ReadOnly);

                        m_oCertificates = store.Certificates;
                    }
                    catch (Exception exc)
                    {
                        PDFUtil.Report.Err(exc);
                    }
                    finally
                    {
                        if (store != null)
                        {
                            try
                            {
                                store.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                return m_oCertificates;
            }
        }

        internal string UserName
        {
            get
            {
                return m_oUserName;
            }
            set
            {
                m_oUserName = value;
            }
        }

        internal string Domain
        {
            get
            {
                return m_oDomain;
            }
            set
            {
                m_oDomain = value;
            }
        }

        internal string Password
        {
            get
            {
                return m_oPassword;
            }
            set
            {
                m_oPassword = value;
            }
        }

        internal bool FormAuth
        {
            get
            {
                return m_bFormAuth;
            }
        }

        internal DMSFileFilterType DownloadFileFilter
        {
            get
            {
                return m_oDownloadFileFilter;
            }
            set
            {
                m_oDownloadFileFilter = value;
            }
        }

        internal string DownloadFileFilterString
        {
            get
            {
                return m_oDownloadFileFilterString;
            }
        }

        string m_oFullPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_oDomain))
                {
                    return m_oUserName;
                }
                return string.Format("{0}\\{1}", m_oDomain, m_oUserName);
            }
        }

        private void SetFullPath(string pVal)
        {
            try
            {
                if (pVal.Contains("\\"))
                {
                    char[] de = new char[] { '\\' };
                    string[] colSiteString = pVal.Split(de);
                    m_oDomain = colSiteString[0];

                    m_oUserName = colSiteString[1];
                }
                else
                {
                    m_oDomain = string.Empty;
                    m_oUserName = pVal;
                }
            }
            catch (Exception)
            {
                m_oUserName = pVal;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DMSSharePoint()
        {
            m_oSite = string.Empty;
            m_oUserName = string.Empty;
            m_oPassword = string.Empty;
            m_oDomain = string.Empty;

            b_oInitialIntegratedLogin = true;
            m_bFormAuth = false;
            // try to determine authentication types
            m_bUserAuth = false;
            m_bOpenConnectionDialog = false;
            m_bCertAuth = false;
            b_oValidSharePointServer = false;
            m_bCanConnectToServer = true;
            m_bOfflineMode = false;
            m_bConnectToDesignSpaceCancel = false;
            m_bDidShowValidateMarksPrompt = false;
            m_bSuppressDialogPopups = false;
            m_bLearnMoreOfflineMode = false;
            m_bDownloadFilesSilently = false;


            if (APreferences.Keg.DMSSharePointDefaultFileFilterPDF)
            {
                m_oDownloadFileFilter = DMSFileFilterType.PDF;
            }
            else
            {
                m_oDownloadFileFilter = DMSFileFilterType.All;
            }
            m_oDownloadFileFilterString = "";

            m_eVersion = SharePointVersion.Unknown;
            m_oVersionString = null;
            m_bFixedVersion = false;

            m_oClaimsCookieCollection = null;
            m_oThread = null;

            m_oLockedRequestAuthenticationSvc = null;
            m_oLockedRequestDwsSvc = null;
            m_oLockedRequestListsSvc = null;
            m_oLockedRequestUserGroupSvc = null;
            m_oLockedRequestVersionsSvc = null;
            m_oLockedRequestPeopleSvc = null;

            m_asDocLibraries = new List<string>();
            m_asDocLibraryTitles = new Dictionary<string, string>();

            m_asContentsCache = new Dictionary<string, DataTable>();
            m_asDocLibraryFiles = new Dictionary<string, List<string>>();
            m_asUnderscoreMetadataFileStack = new Dictionary<string, SortedDictionary<int, string>>();

            m_oDocLibraryContentsCacheLock = new object();
            m_asDocLibraryCurrentContents = new Dictionary<string, DataRow>();
            m_oDocLibraryCurrentContentsXmlNodeList = null;
        }



        /// <summary>
        /// Returns an ADMSConfig object that contains site root information.
        /// </summary>
        /// <param name="pPath">Path to file on sharepoint site</param>
        public static bool AddNewDMSSharePoint(string pPath, bool pSkipFileExistsCheck, bool pWebDavCheck, out ADMSConfig pDMSItem, out bool pUserCancelled, out bool pIsSharePoint, bool pHideConnnectionDialog = false)
        {
            // The out values are set before the try so every return path, including an exception,
            // leaves them defined.
            pDMSItem = null;
            pUserCancelled = false;
            pIsSharePoint = true;

            try
            {

                bool bHideDialog;

                pDMSItem = IdentifySiteRoot(pPath, pSkipFileExistsCheck, pWebDavCheck, out bHideDialog, out pUserCancelled, out pIsSharePoint, pHideConnnectionDialog);

                if (pUserCancelled || !pIsSharePoint)
                {
                    return false;
                }
                else if (bHideDialog)
                {
                    // When an existing config was found the dialog step is skipped and nothing is
                    // added again; success only depends on a config having been returned.
                    return (pDMSItem != null);
                }

                return AddNewDMSSharePoint(pDMSItem);
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return false;
            }
        }

        /// <summary>
        /// Numbers the new config from the current count of non-project configs before adding it,
        /// so it takes the next index. A null config returns false without changing anything.
        /// </summary>
        public static bool AddNewDMSSharePoint(ADMSConfig pNewADMS)
        {
            try
            {
                if (pNewADMS != null)
                {
                    pNewADMS.Renumber(Redline.Core.DMSManager.ADMSConfigsNoProjects.Count);
                    Redline.Core.DMSManager.Add(pNewADMS);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return false;
            }
        }

        internal static ADMSConfig IdentifySiteRoot(string pSite, 
            bool bSkipFileExistsCheck, 
            bool bSkipWebDavCheck, 
            out bool bHideDialog, 
            out bool bUserCancelled, 
            out bool bSharePointLocation,
            bool bHideAuthenticationDialog = false)
        {
            ADMSConfig oRetVal = null;

            // Initialize local vars
            bHideDialog = false;
            bUserCancelled = false;
            bSharePointLocation = true;

            if (APreferences.Keg.DMSSharePointExtraLogging)
            {
                PDFUtil.Report.Err("Beginning SP IdentifySiteRoot() call...");
            }
            DateTime oIdentifySiteRootStart = DateTime.Now;

            #region Clean up prefix key
            if (pSite.ToUpper().StartsWith(PREFIX_KEY))
            {
                // PREFIX_KEY is three characters long, so the substring drops exactly that prefix;
                // the match itself is case-insensitive through ToUpper.
                pSite = pSite.Substring(3);
            }
            #endregion Clean up prefix key

            if (DMSManager.IsSharePointVersionHistory(pSite))
            {
                // no authentication if it's a save to SharePoint version history
                oRetVal = Redline.Core.DMSManager.CreateNewDMSConfig(REG_SHAREPOINT, -1);
                // Version-history paths skip site discovery: everything before the "_vti_history"
                // segment is taken as the site root and no authentication is done.
                oRetVal.Site = pSite.Substring(0, pSite.IndexOf(VTI_HISTORY));


                oRetVal.Initialize();

                return oRetVal;
            }

            // This is the file name with extension of the path we're trying to connect to.
            string sFileName = Path.GetFileName(pSite);

            #region Local Variables

            // Store a list of parent directories of pSite (and pSite itself) to test for site roots
            List<string> siteParents = new List<string>();

            //  A list of DMSSharePoint objects matching the siteParents found above so we don't have to test
            // the same configurations twice
            List<ADMSConfig> activeSharePointSiteConfigs = new List<ADMSConfig>();

            // Sites to skip
            List<string> sites_toSkip = new List<string>();
            #endregion LocalVariables
            
            // for security, hard cap at 50
            for (int i = 0; i < 50; i++)
            {
                // Very roughly we are testing for https://site.com
                // https://site.com/something.pdf
                // and then increasing the size by one folder after each for loop (e.g.
                // https://site.com/otherFolder,
                // https://site.com/otherFolder/secondFolder,
                // https://site.com/otherFolder/secondFolder_something.pdf etc.)
                string sTemp = pSite.Replace("://", "__HTTP_SUFFIX__");
                int iStart = sTemp.IndexOf("/") + 1;
                bool bBreak = false;
                // Each inner pass advances iStart past one more "/" so that pass i keeps i folder
                // levels; when no "/" remains the whole walk stops, so the file name itself is
                // never added as a candidate.
                for (int j = 0; j < i; j++)
                {
                    string sSubStr = sTemp.Substring(iStart);
                    int iLoc = sSubStr.IndexOf("/");
                    if (iLoc == -1)
                    {
                        bBreak = true;
                        break;
                    }
                    iStart += (iLoc + 1);
                }

                // Once a level runs out of slashes, every deeper level would fail the same way, so
                // the outer loop ends rather than skipping this one level.
                if (bBreak) break;

                // Every candidate is cut just after a "/", so each site root ends with a slash;
                // the service URLs built later append "_vti_bin/..." directly and depend on that
                // trailing slash.
                sTemp = sTemp.Substring(0, iStart).Replace("__HTTP_SUFFIX__", "://");

                // A match anywhere in the ignore list rejects the whole path, not just this level,
                // so no deeper folder is ever tried for it either.
                foreach (string sIgnoreSite in Redline.Core.DMSManager.SharePointIgnoreSites)
                {
                    if (string.Compare(sIgnoreSite, sTemp, true) == 0)
                    {
                        //if the site is in ignore list, ignore it
                        /* This is necessary for the code to work currently: This will cause us to never
                         * try to connect to parent folders to this one */
                        bSharePointLocation = false;
                        return null;
                    }
                }

                // Only the first config with a matching site is kept per level; the list is
                // consulted later so existing configs are reused instead of being re-created and
                // re-authenticated.
                foreach (ADMSConfig oDMSSP in Redline.Core.DMSManager.ADMSConfigs)
                {
                    if (string.Compare(oDMSSP.Site, sTemp, true) == 0)
                    {
                        activeSharePointSiteConfigs.Add(oDMSSP);
                        break;
                    }
                }

                siteParents.Add(sTemp);
            }
            try
            {
                try
                {
                    if (siteParents.Count == 0)
                    {
                        return null;
                    }
                    // The candidates were built shortest first; reversing makes the deepest folder
                    // the first one tested, so the most specific site root wins.
                    siteParents.Reverse();

                    bHideDialog = false;

                    // Keeps track of the last connection info that worked successfully. We use this to try to authenticate
                    // to as many subsequent site roots as we can. 
                    string sUserName = string.Empty;
                    string sPassword = string.Empty;
                    string sDomain = string.Empty;
                    string sVersionString = string.Empty;
                    SharePointVersion eVersion = SharePointVersion.Unknown;
                    bool bUserAuth = false;
                    bool bFormAuth = false;
                    bool bMarkLastSubsiteForRetry = false;

                    foreach (string sPath in siteParents)
                    {
                        if (!sites_toSkip.Contains(sPath))
                        {


                            oRetVal = null;
                            bool bFoundActiveSite = false;

                            // testing each site unconditionally doesn't scale for deep file browsing, so we cache active DMS components to re-use
                            foreach (ADMSConfig oActiveSite in activeSharePointSiteConfigs)
                            {
                                if (string.Compare(oActiveSite.Site, sPath, true) == 0)
                                {
                                    oRetVal = oActiveSite;
                                    bFoundActiveSite = true;
                                    if (bMarkLastSubsiteForRetry && (oRetVal.DMS.DMSState == DMSState.error))
                                    {
                                        // make sure states are updated in case configs have failed before and we are trying once again
                                        oRetVal.DMS.DMSState = DMSState.ready;
                                    }
                                    break;
                                }
                            }

                            if (oRetVal == null)
                            {
                                oRetVal = Redline.Core.DMSManager.CreateNewDMSConfig(REG_SHAREPOINT, -1);
                                oRetVal.Site = sPath;
                                oRetVal.Initialize();
                            }

                            DMSSharePoint oRetDMS = (DMSSharePoint)oRetVal.DMS;

                            oRetDMS.m_bSuppressDialogPopups = bHideAuthenticationDialog;
                            oRetDMS.m_oVersionString = sVersionString;
                            oRetDMS.m_eVersion = eVersion;
                            oRetDMS.m_bUserAuth = bUserAuth;


                            bool bAuthenticated = false;

                            bool bShouldSessionize = true;

                            if (!bHideAuthenticationDialog)
                            {
                                // With the dialog allowed, only the last candidate in the reversed
                                // list (the shortest, top-level root) is tested without a session;
                                // every deeper one is sessionized. With the dialog hidden, every
                                // candidate is sessionized.
                                bShouldSessionize = siteParents.IndexOf(sPath) != siteParents.Count - 1;
                            }

                            bool bIsResubTestSite = false;
                            if (activeSharePointSiteConfigs.Count == 0)
                            {
                                // The WebDAV skip flag is only forwarded as the resubmit-test flag
                                // when no existing config matched any level of the path.
                                bIsResubTestSite = bSkipWebDavCheck;
                            }

                            // The version found at one level is carried into the next config, so
                            // it is only queried from the server when nothing earlier supplied it.
                            if (String.IsNullOrEmpty(oRetDMS.m_oVersionString))
                            {
                                // version unknown?
                                oRetDMS.CheckFileExists(null, false);
                            }

                            if (!String.IsNullOrEmpty(oRetDMS.m_oVersionString))
                            {
                                // use info from RetVal.DMS if it needs to be updated for something we tested
                                sVersionString = oRetDMS.m_oVersionString;
                                eVersion = oRetDMS.m_eVersion;
                            }


                            // Offline mode is checked before Login so a site already
                            // known not to answer as SharePoint is never contacted again.
                            // bFormAuth is passed by ref so a forms result found at one level
                            // carries on to the next.
                            if (oRetDMS.m_bOfflineMode || !oRetDMS.Login(sUserName,
                                                                                       sDomain,
                                                                                       sPassword,
                                                                                       out bUserCancelled,
                                                                                       bShouldSessionize,
                                                                                       bIsResubTestSite,
                                                                                       ref bFormAuth))
                            {
                                if (oRetDMS.m_bOfflineMode)
                                {
                                    bSharePointLocation = false;
                                    // The top-level root (last item after the reverse) is added to
                                    // the ignore list, so later calls for any path under this
                                    // server stop at the ignore check above.
                                    Redline.Core.DMSManager.UpdateSharePointIgnoreSites(siteParents[siteParents.Count - 1]);
                                    return null;
                                }
                                else if (!oRetDMS.m_bCanConnectToServer)
                                {
                                    bSharePointLocation = false;
                                    return null;
                                }
                                else
                                {
                                    if (bUserCancelled)
                                    {
                                        return null;
                                    }

                                    // Remember the connection info that was used so the subsites can try it too.
                                    sUserName = oRetDMS.m_oUserName;
                                    sPassword = oRetDMS.m_oPassword;
                                    sDomain = oRetDMS.m_oDomain;
                                    bMarkLastSubsiteForRetry = true;
                                    // a fail is not always fatal; we should still try authenticating subsites even if we can't get one
                                    if (!oRetDMS.b_oValidSharePointServer)
                                    {
                                        sites_toSkip.Add(oRetVal.Site);
                                    }

                                    if (oRetDMS.m_bUserAuth)
                                    {
                                        bUserAuth = true;
                                    }

                                    continue;
                                }
                            }
                            else
                            {
                                // Good so far!
                                bAuthenticated = true;
                            }
                            if (bAuthenticated)
                            {
                                // The connection dialog is only suppressed when the site came from
                                // an existing config; a newly created config is returned for the
                                // caller to register.
                                bHideDialog = bFoundActiveSite;

                                bool bTestCancelled;
                                // The path relative to the site root is what remains after
                                // removing the root's text from the full path; the prefix is
                                // matched ignoring case, like the site matching above.
                                string sRelativePath = pSite.StartsWith(oRetVal.Site, StringComparison.OrdinalIgnoreCase) ? pSite.Substring(oRetVal.Site.Length) : pSite.Replace(oRetVal.Site, "");
                                if (bSkipFileExistsCheck || TestFileMerge(oRetDMS, sFileName, sRelativePath, out bTestCancelled))
                                {
                                    oRetDMS.m_bSuppressDialogPopups = false;

                                    return oRetVal;
                                }

                                // Site should have been correct, but file match was unsuccessful
                                PDFUtil.Report.Err("Identify Site Root", "Site should have been correct, but file match was unsuccessful.");
                                // A site that authenticates but does not hold the file ends the
                                // search; shallower parents are not tried.
                                return null;
                            }
                        } // End of "If (!sites_toSkip.Contains(sPath))"
                    } // End of "Foreach (string sPath in siteParents)"
                    // The "cannot locate" message is shown only when neither the WebDAV check nor
                    // the dialogs are suppressed; the method then falls through to return null.
                    if (!bSkipWebDavCheck && !bHideAuthenticationDialog)
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointCannotLocateFile);
                    }
                }
                catch (Exception exc)
                {
                    PDFUtil.Report.Err(exc);
                }
            }
            finally
            {
                if (APreferences.Keg.DMSSharePointExtraLogging)
                {
                    DateTime oEndTime = DateTime.Now;
                    TimeSpan oDuration = oEndTime.Subtract(oIdentifySiteRootStart);
                    PDFUtil.Report.Err(string.Format("Ending SP IdentifySiteRoot() call... (duration: {0:0.000} sec)", oDuration.TotalSeconds));
                }
            }
            return null;

        }

        /// <summary>
        /// Checks that a file exists in a document library at the given site. SiteUpToFile is the
        /// path relative to the site root. Returns false on any exception, and true without
        /// searching rows when sFileName is empty.
        /// </summary>
        internal static bool TestFileMerge(DMSSharePoint oRetDMS, string sFileName, string SiteUpToFile, out bool bUserCancelled)
        {
            bUserCancelled = false;
            try
            {
                bool bFound = false;
                if (!oRetDMS.Login(out bUserCancelled, false, false))
                {
                    return false;
                }

                XmlElement DocLibraries = oRetDMS.GetListCollection(true);
                Dictionary<string, string> dctTitles = oRetDMS.GetProjectList(DocLibraries, false);
                Dictionary<string, string> dctTitlesLower = new Dictionary<string, string>();

                foreach (string sKey in dctTitles.Keys)
                {
                    dctTitlesLower.Add(sKey.ToLower(), sKey);
                }

                {
                    List<XmlNode> lst = null;

                    string sHiddenFolder = string.Empty;
                    string sPhysicalPath = string.Empty;
                    try
                    {
                        // Titles are looked up through a lower-cased key map so the library lookup
                        // is case-insensitive. A missing key throws, which sends control to the
                        // fallback in the catch block.
                        sPhysicalPath = dctTitles[dctTitlesLower[SpPathCombine(SiteUpToFile, oRetDMS.DMSConfig.HiddenLibraryStr).ToLower()]];

                        lst = oRetDMS.GetFileFolderInfo(sPhysicalPath, true,
                            GetDirPath(SiteUpToFile, oRetDMS.DMSConfig.HiddenLibraryStr),
                            sFileName, null, null);
                    }
                    catch
                    {
                        // The fallback is only tried when no hidden library string is configured;
                        // otherwise lst stays null and the empty result below returns false.
                        if (string.IsNullOrEmpty(oRetDMS.DMSConfig.HiddenLibraryStr))
                        {
                            sHiddenFolder = SpPathCombine(SiteUpToFile, string.Empty) + "/";

                            sPhysicalPath = dctTitles[dctTitlesLower[SpPathCombine(SiteUpToFile, sHiddenFolder).ToLower()]];
                            lst = oRetDMS.GetFileFolderInfo(sPhysicalPath, true,
                            GetDirPath(SiteUpToFile, null),
                            sFileName, null, null);
                        }
                    }

                    DataTable dt = oRetDMS.GetTableFromDataSet(lst, null);

                    if (dt == null)
                    {
                        return false;
                    }

                    if (String.IsNullOrEmpty(sFileName))
                    {
                        bFound = true;
                    }
                    else
                    {
                        // foreach URL...
                        foreach (DataRow drRow in dt.Rows)
                        {
                            // A row matches only when both its library folder (with backslashes
                            // turned into "/") and its document name equal the requested ones,
                            // ignoring case.
                            if (string.Compare((string)drRow[SP_DATA_LIBRARY_FOLDER],
                                Path.GetDirectoryName(SiteUpToFile).Replace("\\", "/"), true) == 0)
                            {
                                if (string.Compare((string)drRow[SP_DATA_DOCUMENT_NAME], sFileName, true) == 0)
                                {
                                    bFound = true;
                                    // The hidden folder found by the fallback is stored in the
                                    // config only after the file was actually found there, and
                                    // only when the preference does not say to ignore hidden
                                    // paths.
                                    if (!APreferences.Keg.DMSSharePointIgnoreHiddenPaths && !string.IsNullOrEmpty(sHiddenFolder))
                                    {
                                        // if this site is successful and we find we need to add a hidden path, add it.
                                        oRetDMS.DMSConfig.HiddenLibraryStr = sHiddenFolder;
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    return bFound;
                }
            }
            catch
            {
                return false;
            }
        }

        public override bool ShouldDownloadFilesSilently
        {
            set
            {
                m_bDownloadFilesSilently = value;
            }
        }

        public string MyRealName
        {
            get
            {
                return m_MyRealName;
            }
            set
            {
                m_MyRealName = value;
            }
        }

        /// <summary>
        /// Resolved lazily: the Office offline "Location" registry value first, otherwise
        /// "SharePoint Drafts" under My Documents, and the folder is created if missing. If any
        /// step throws, the field is reset to null so the next access tries again.
        /// </summary>
        public string LocalDraftsFolder
        {
            get
            {
                if (m_oLocalDraftsFolder == null)
                {
                    try
                    {
                        RegistryKey oKey = null;
                        try
                        {
                            string sKeyPath = "Software\\Microsoft\\Office\\Common\\Offline\\Options";
                            string sValueName = "Location";
                            oKey = Registry.CurrentUser.OpenSubKey(sKeyPath);
                            if (oKey != null)
                            {
                                m_oLocalDraftsFolder = (string)oKey.GetValue(sValueName);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (oKey != null)
                            {
                                oKey.Close();
                            }
                        }

                        if (m_oLocalDraftsFolder == null)
                        {
                            m_oLocalDraftsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SharePoint Drafts");
                        }

                        if (!Directory.Exists(m_oLocalDraftsFolder))
                        {
                            Directory.CreateDirectory(m_oLocalDraftsFolder);
                        }
                    }
                    catch (Exception exc)
                    {
                        PDFUtil.Report.Err(exc);
                        m_oLocalDraftsFolder = null;
                    }
                }
                return m_oLocalDraftsFolder;
            }
        }

        public void SetLocalDraftsFolder(string pNewDraftsFolder)
        {
            m_oLocalDraftsFolder = pNewDraftsFolder;
        }

        public override string SourcePath
        {
            get
            {
                return m_oSite;
            }
        }

        /// <summary>
        /// Credentials from the config only overwrite the current ones when they are non-empty. An
        /// empty site leaves the state as error, and certificate authentication is only read once a
        /// site is known.
        /// </summary>
        public override void Initialize(ADMSConfig pDMSItem)
        {
            try
            {
                base.Initialize(pDMSItem);
                m_oSite = pDMSItem.Site;

                if (!string.IsNullOrEmpty(pDMSItem.LoginNameNoDomain))
                {
                    m_oUserName = pDMSItem.LoginNameNoDomain;
                }
                if (!string.IsNullOrEmpty(pDMSItem.Password))
                {
                    m_oPassword = pDMSItem.Password;
                }

                if (string.IsNullOrEmpty(m_oSite))
                {
                    this.DMSState = DMSState.error;
                    return;
                }

                m_bCertAuth = pDMSItem.CertificateAuthentication;
                this.DMSState = DMSState.ready;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
            }
        }

        /// <summary>
        /// Services are set up on a background STA thread so the UI is not blocked; the state stays
        /// initializing until the thread ends in loggedIn or error.
        /// </summary>
        private void BeginInitialize()
        {
            this.DMSState = DMSState.initializing;
            m_oThread = new Thread(new ThreadStart(InitializeThreadProc));
            m_oThread.Name = string.Format("DMSSharePoint Initialization Thread ({0})", m_oSite);
            m_oThread.SetApartmentState(ApartmentState.STA);
            m_oThread.IsBackground = true;
            m_oThread.Start();
        }

        private void InitializeThreadProc()
        {
            try
            {
                // Reset first so that an exception in InitializeServices leaves the result false
                // and ends in error state.
                m_bIsSharePointAuthenticated = false;
                try
                {
                    m_bIsSharePointAuthenticated = InitializeServices();
                }
                catch (Exception exc)
                {
                    PDFUtil.Report.Err(exc);
                }

                if (m_bIsSharePointAuthenticated)
                {
                    this.DMSState = DMSState.loggedIn;
                }
                else
                {
                    this.DMSState = DMSState.error;
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                this.DMSState = DMSState.error;
            }
        }

        /// <summary>
        /// Forms authentication runs first so the cookie container is ready before the service
        /// clients are built. Its result is ignored here; only a failing service setup stops the
        /// chain, and the later services are then not created.
        /// </summary>
        private bool InitializeServices()
        {
            AuthenticateForms();

            if (!InitializeListsService())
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
            if (!InitDwsService())
            {
                return false;
            }
            if (!InitPeopleService())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops every service client together with the claims cookies, so the next initialization
        /// has to authenticate again.
        /// </summary>
        private void ResetServices()
        {
            m_oLockedRequestAuthenticationSvc = null;
            m_oLockedRequestDwsSvc = null;
            m_oLockedRequestListsSvc = null;
            m_oLockedRequestUserGroupSvc = null;
            m_oLockedRequestVersionsSvc = null;
            m_oLockedRequestPeopleSvc = null;
            m_oClaimsCookieCollection = null;
            m_bOpenConnectionDialog = false;
        }

        private bool AuthenticateForms()
        {
            try
            {
                // Certificate and user authentication need no forms or claims cookies.
                if (m_bCertAuth || m_bUserAuth)
                {
                    return true;
                }

                bool bClaimsNotEnabled = false;
                CookieCollection oCookies;

                if (m_oDMSConfig.ClaimsSupported)
                {
                    try
                    {
                        // The two numbers are passed straight through to the claims sign-in call;
                        // on success its cookies become the container used by later service
                        // requests.
                        oCookies = ClaimClientContext.GetAuthenticatedCookies(m_oSite, 925, 525);
                        m_oClaimsCookieCollection = new CookieContainer();
                        m_oClaimsCookieCollection.Add(oCookies);
                        m_bFormAuth = true;
                        return true;
                    }
                    catch (Exception exc)
                    {
                        // A claims failure is only treated as "claims not enabled" when the
                        // exception message matches this exact text; any other claims error falls
                        // through to the legacy paths below.
                        if (exc.Message == "The requested site does not appear to have claims enabled or the Login Url has not been set.")
                        {
                            m_oDMSConfig.ClaimsSupported = false;
                            bClaimsNotEnabled = true;
                        }
                    }
                    finally
                    {
                        // The claims sign-in reports the server version and the forms-off result
                        // through static fields; they are consumed here and cleared so the next
                        // sign-in does not read stale values.
                        if (ClaimsWebAuth.SharePointVersion != null)
                        {
                            m_oVersionString = ClaimsWebAuth.SharePointVersion;
                            UpdateVersion(false, false);
                            ClaimsWebAuth.SharePointVersion = null;
                        }

                        if (ClaimsWebAuth.FormsConfirmedOff)
                        {
                            ClaimsWebAuth.FormsConfirmedOff = false;
                            m_oDMSConfig.ClaimsSupported = false;
                            m_bFormAuth = false;
                            m_bUserAuth = true;
                        }
                    }
                }

                // Without claims on SharePoint 2010 or later, legacy forms login is not attempted.
                if (bClaimsNotEnabled && m_eVersion >= SharePointVersion.SP_2010)
                {
                    return false;
                }

                // While the initial integrated login is in force, the Windows user is used and the
                // connection dialog is only flagged for later, so no forms login request is sent.
                if (b_oInitialIntegratedLogin)
                {
                    m_bOpenConnectionDialog = true;
                    return true;
                }

                // m_oSite ends with "/", so the service URL is formed by simple concatenation; the
                // same holds for the other service clients below.
                m_oLockedRequestAuthenticationSvc = new SharePointAuthenticationSvc(m_oSite + "_vti_bin/Authentication.asmx");
                m_oLockedRequestAuthenticationSvc.CookieContainer = new CookieContainer();
                m_oLockedRequestAuthenticationSvc.AllowAutoRedirect = true;
                if (WebUtil.ProxyRequired)
                {
                    m_oLockedRequestAuthenticationSvc.Proxy = WebRequest.GetSystemWebProxy();
                }

                LoginResult oResult = m_oLockedRequestAuthenticationSvc.Login(m_oUserName, m_oPassword);
                if (oResult.ErrorCode == LoginErrorCode.NoError)
                {
                    m_bFormAuth = true;
                    m_bOpenConnectionDialog = false;
                    m_oClaimsCookieCollection = m_oLockedRequestAuthenticationSvc.CookieContainer;
                }
                else if (oResult.ErrorCode == LoginErrorCode.PasswordNotMatch)
                {
                    b_oValidSharePointServer = true;
                    m_bOpenConnectionDialog = true;
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return false;
            }
        }

        private bool InitializeListsService()
        {
            DateTime oStart = DateTime.Now;
            if (APreferences.Keg.DMSSharePointExtraLogging)
            {
                PDFUtil.Report.Err("Beginning SP Lists service initialization...");
            }

            try
            {
                m_oLockedRequestListsSvc = new SharePointListsSvc(m_oSite + "_vti_bin/Lists.asmx");
                ConfigureSoapClient(m_oLockedRequestListsSvc);
                // Fetching the library list is the live test of the connection; the server is only
                // marked as valid once this call succeeds.
                GetListCollection(false);
                b_oValidSharePointServer = true;
                return true;
            }
            catch (Exception exc)
            {
                // A reply that is not XML means the address is not answering as a SharePoint web
                // service, so the site goes into offline mode and is treated as unreachable.
                if (exc is InvalidOperationException && exc.Message.Contains("but expected 'text/xml'"))
                {
                    m_bOfflineMode = true;
                    m_bCanConnectToServer = false;
                    return false;
                }

                string sUnableToConnect = "Unable to connect to the remote server";
                if (exc.Message.Contains(sUnableToConnect) || (exc.InnerException != null && exc.InnerException.Message.Contains(sUnableToConnect)))
                {
                    m_bCanConnectToServer = false;
                }
                else if (IsNotFoundException(exc) || (exc.InnerException != null && IsNotFoundException(exc.InnerException)))
                {
                    b_oValidSharePointServer = false;
                }
                else
                {
                    b_oValidSharePointServer = true;
                }

                PDFUtil.Report.Debug(exc.Message);
                if (exc.InnerException != null)
                {
                    PDFUtil.Report.Err(exc.InnerException.Message);
                }
                return false;
            }
            finally
            {
                if (APreferences.Keg.DMSSharePointExtraLogging)
                {
                    TimeSpan oDuration = DateTime.Now.Subtract(oStart);
                    PDFUtil.Report.Err(string.Format("Ending SP Lists service initialization... (duration: {0:0.000} sec)", oDuration.TotalSeconds));
                }
            }
        }

        /// <summary>
        /// Matches by message text: both "404" and "Not Found" must appear. Null or empty messages
        /// are never treated as not-found.
        /// </summary>
        private bool IsNotFoundException(Exception pException)
        {
            if (pException == null)
            {
                return false;
            }

            string sMessage = pException.Message;
            if (string.IsNullOrEmpty(sMessage))
            {
                return false;
            }

            string sCode = "404";
            string sText = "Not Found";
            if (sMessage.Contains(sCode) && sMessage.Contains(sText))
            {
                return true;
            }
            return false;
        }

        private bool InitializeUserGroupService()
        {
            try
            {
                m_oLockedRequestUserGroupSvc = new SharePointUserGroupSvc(m_oSite + "_vti_bin/UserGroup.asmx");
                ConfigureSoapClient(m_oLockedRequestUserGroupSvc);
                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return false;
            }
        }

        private bool InitializeVersionsService()
        {
            try
            {
                m_oLockedRequestVersionsSvc = new SharePointVersionsSvc(m_oSite + "_vti_bin/Versions.asmx");
                ConfigureSoapClient(m_oLockedRequestVersionsSvc);
                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc);
                return false;
            }
        }

        #region Library paths

        /// <summary>
        /// The folder of a remote file relative to the site, with '/' separators; for example
        /// "http://host/site/Shared Documents/F/a.pdf" gives "Shared Documents/F". A path outside
        /// this site gives an empty folder.
        /// </summary>
        internal string GetLibraryFolder(string pRemoteFileName)
        {
            try
            {
                string sFolder = string.Empty;
                if (pRemoteFileName.StartsWith(m_oSite, StringComparison.OrdinalIgnoreCase))
                {
                    sFolder = Path.GetDirectoryName(pRemoteFileName.Substring(m_oSite.Length));
                }
                if (string.IsNullOrEmpty(sFolder))
                {
                    return sFolder;
                }
                return sFolder.Trim(new char[] { '\\' }).Replace("\\", "/");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The library segment of a site-relative folder: the hidden segment is removed and the
        /// first segment is kept, so "/Hidden/Lib/F/" with hidden "Hidden/" gives "Lib".
        /// </summary>
        internal static string GetSubFolderPath(string pLibraryFolder, string pHiddenFolder)
        {
            if (string.IsNullOrEmpty(pLibraryFolder))
            {
                return pLibraryFolder;
            }
            pLibraryFolder = pLibraryFolder.Trim(new char[] { '/' });
            if (!string.IsNullOrEmpty(pHiddenFolder) && pLibraryFolder.StartsWith(pHiddenFolder))
            {
                pLibraryFolder = pLibraryFolder.Replace(pHiddenFolder, string.Empty);
            }
            int idx = pLibraryFolder.IndexOf('/');
            if (idx < 0)
            {
                idx = pLibraryFolder.IndexOf('\\');
            }
            if (idx > 0)
            {
                return pLibraryFolder.Substring(0, idx);
            }
            return pLibraryFolder;
        }

        /// <summary>
        /// The folder part of a site-relative path, without the hidden segment; only a path that
        /// ends in a file name is cut to its folder, so "Lib/F/a.pdf" gives "Lib/F".
        /// </summary>
        internal static string GetDirPath(string pSitePath, string pHiddenFolder)
        {
            if (string.IsNullOrEmpty(pSitePath))
            {
                return pSitePath;
            }
            pSitePath = pSitePath.Trim(new char[] { '/' });
            if (!string.IsNullOrEmpty(pHiddenFolder) && pSitePath.StartsWith(pHiddenFolder))
            {
                pSitePath = pSitePath.Replace(pHiddenFolder, string.Empty);
            }
            if (Path.HasExtension(pSitePath))
            {
                return Path.GetDirectoryName(pSitePath).Replace("\\", "/");
            }
            return pSitePath;
        }

        #endregion Library paths

        #region Documents

        /// <summary>
        /// The library row of a remote file or folder; pListName gets the name of its list.
        /// Returns null when the item is not found.
        /// </summary>
        private DataRow GetDocument(string pRemoteFileName, string pVersion, out string pListName, bool pShowDialog)
        {
            return GetDataRow(pRemoteFileName, GetLibraryFolder(pRemoteFileName), out pListName, pShowDialog);
        }

        /// <summary>
        /// The server's current version label of a file, e.g. "3.0"; null when the versions cannot
        /// be read.
        /// </summary>
        private string GetFileVersion(string pRemoteFileName)
        {
            DataTable oVersions = GetVersionData(pRemoteFileName, null);
            if (oVersions != null)
            {
                foreach (DataRow dr in oVersions.Rows)
                {
                    if ((string)dr[SP_VERSIONDATA_IS_LATEST] == SP_DATA_YES)
                    {
                        return (string)dr[SP_VERSIONDATA_VERSION];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the properties dialog of a file in a library folder; the metadata can be edited
        /// only when the file is checked out to the user.
        /// </summary>
        internal void GetDocumentProperties(string pRemoteFileName, string pLibraryFolder, bool pCheckedOutToMe)
        {
            try
            {
                if (!Login())
                    return;
                string sListName;
                DataRow drDocument = GetDataRow(pRemoteFileName, pLibraryFolder, out sListName, true);
                if (drDocument != null)
                {
                    DMSDialogs.DialogSharePointDocumentProperties oDlg = new DMSDialogs.DialogSharePointDocumentProperties(this, sListName, drDocument, pLibraryFolder, pCheckedOutToMe);
                    oDlg.ShowDialog(ParentForm);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// True when a file opened from the browser is already checked out, to the user or to
        /// someone else, so there is no checkout to offer.
        /// </summary>
        internal bool FileIsReadOnlyAndNotCheckedOutIE(string pRemoteFileName)
        {
            return IsSharePointRemoteFileCheckedOut(pRemoteFileName, false, false);
        }

        internal bool FileIsReadOnlyAndNotCheckedOutIE(DMSSharePointDocument pSharePointDocument)
        {
            return pSharePointDocument.GetCheckoutState(true) != ADMSCheckoutState.None;
        }

        /// <summary>
        /// Opens an older version given by its version-history URL, e.g.
        /// ".../_vti_history/1026/Shared Documents/a.pdf". The number there is the version id
        /// (major * 512 + minor), so 1026 with separator "_" is version "2_2".
        /// </summary>
        internal Document GetVersionHistoryFileDocument(string pRemotePath, string pSeparator)
        {
            string sVersion = string.Empty;
            int idx = pRemotePath.IndexOf(VTI_HISTORY + "/", StringComparison.OrdinalIgnoreCase);
            if (idx >= 0)
            {
                string sRest = pRemotePath.Substring(idx + VTI_HISTORY.Length + 1);
                int iSlash = sRest.IndexOf('/');
                int iVersionId;
                if (iSlash > 0 && int.TryParse(sRest.Substring(0, iSlash), out iVersionId))
                {
                    sVersion = (iVersionId / 512) + pSeparator + (iVersionId % 512);
                }
            }
            return GetPreviousFileVersion(pRemotePath, sVersion);
        }

        /// <summary>
        /// Whether the site is reached with the Windows user's own credentials.
        /// </summary>
        internal bool ClaimsAuthenticationType
        {
            get
            {
                return b_oInitialIntegratedLogin;
            }
        }

        #endregion Documents

        #region Server check

        /// <summary>
        /// Sends a HEAD request for a file (or the site when pFile is null) with the site's
        /// credentials, reads the server version from the MicrosoftSharePointTeamServices header
        /// and sets bFileExists when the server answers OK.
        /// </summary>
        internal sealed class ba
        {
            public string pFile;
            public bool pLogVersion;
            public DMSSharePoint fuf;
            public bool bFileExists;

            internal void fug()
            {
                HttpWebResponse oResponse = null;
                try
                {
                    HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(string.IsNullOrEmpty(pFile) ? fuf.m_oSite : pFile);
                    oRequest.Method = "HEAD";
                    oRequest.Timeout = APreferences.Keg.DMSWebTimeout * 1000;
                    if (WebUtil.ProxyRequired)
                    {
                        oRequest.Proxy = WebRequest.GetSystemWebProxy();
                    }
                    // Same credential order as the downloads: claims cookies, certificate, Windows
                    // user, domain login, plain login.
                    if (fuf.m_bFormAuth && fuf.m_oClaimsCookieCollection != null)
                    {
                        oRequest.CookieContainer = fuf.m_oClaimsCookieCollection;
                    }
                    else if (fuf.m_bCertAuth && Certificates != null)
                    {
                        oRequest.ClientCertificates.AddRange(Certificates);
                    }
                    else if (fuf.b_oInitialIntegratedLogin)
                    {
                        oRequest.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (!string.IsNullOrEmpty(fuf.m_oDomain))
                    {
                        oRequest.Credentials = new NetworkCredential(fuf.m_oUserName, fuf.m_oPassword, fuf.m_oDomain);
                    }
                    else
                    {
                        oRequest.Credentials = new NetworkCredential(fuf.m_oUserName, fuf.m_oPassword);
                    }
                    oResponse = (HttpWebResponse)oRequest.GetResponse();
                    bFileExists = oResponse.StatusCode == HttpStatusCode.OK;
                }
                catch (WebException exc)
                {
                    // An error answer (e.g. 401 or 404) still carries the version header.
                    oResponse = exc.Response as HttpWebResponse;
                    bFileExists = false;
                }
                catch (Exception exc)
                {
                    PDFUtil.Report.Err(exc);
                    bFileExists = false;
                }
                if (oResponse != null)
                {
                    string sVersion = oResponse.Headers["MicrosoftSharePointTeamServices"];
                    oResponse.Close();
                    if (!string.IsNullOrEmpty(sVersion))
                    {
                        fuf.m_oVersionString = sVersion;
                        fuf.UpdateVersion(pLogVersion, false);
                    }
                }
            }
        }

        #endregion Server check

        #region Claims sign-in

        /// <summary>
        /// Claims (federated) sign-in: the site names its login page in the
        /// X-Forms_Based_Auth_Required header; that page is shown in a browser window and, once
        /// it returns to the site, the authentication cookies the browser got are handed back.
        /// </summary>
        public static class ClaimClientContext
        {
            public static CookieCollection GetAuthenticatedCookies(string pTargetSite, int pWidth, int pHeight)
            {
                ClaimsWebAuth oAuth = new ClaimsWebAuth(pTargetSite);
                return oAuth.Show(pWidth, pHeight);
            }
        }

        public class ClaimsWebAuth
        {
            /// <summary>The server version read from the last sign-in request, or null.</summary>
            public static string SharePointVersion;

            /// <summary>Set when the site answered without asking for forms sign-in.</summary>
            public static bool FormsConfirmedOff;

            string m_sLoginUrl;
            string m_sNavigationEndUrl;
            Uri m_oTargetSite;
            CookieCollection m_oCookies;

            internal ClaimsWebAuth(string pTargetSite)
            {
                m_oTargetSite = new Uri(pTargetSite);
                HttpWebResponse oResponse = null;
                try
                {
                    HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(m_oTargetSite);
                    oRequest.Method = "OPTIONS";
                    oResponse = (HttpWebResponse)oRequest.GetResponse();
                }
                catch (WebException exc)
                {
                    oResponse = exc.Response as HttpWebResponse;
                }
                if (oResponse != null)
                {
                    SharePointVersion = oResponse.Headers["MicrosoftSharePointTeamServices"];
                    m_sLoginUrl = oResponse.Headers["X-Forms_Based_Auth_Required"];
                    m_sNavigationEndUrl = oResponse.Headers["X-Forms_Based_Auth_Return_Url"];
                    FormsConfirmedOff = string.IsNullOrEmpty(m_sLoginUrl);
                    oResponse.Close();
                }
                if (string.IsNullOrEmpty(m_sLoginUrl))
                {
                    throw new Exception("The requested site does not appear to have claims enabled or the Login Url has not been set.");
                }
                if (string.IsNullOrEmpty(m_sNavigationEndUrl))
                {
                    m_sNavigationEndUrl = m_oTargetSite.ToString();
                }
            }

            internal CookieCollection Show(int pWidth, int pHeight)
            {
                using (System.Windows.Forms.Form oForm = new System.Windows.Forms.Form())
                using (System.Windows.Forms.WebBrowser oBrowser = new System.Windows.Forms.WebBrowser())
                {
                    oForm.Width = pWidth;
                    oForm.Height = pHeight;
                    oForm.Text = m_oTargetSite.Host;
                    oForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    oBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
                    oBrowser.ScriptErrorsSuppressed = true;
                    oBrowser.Navigated += delegate(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
                    {
                        // Back at the return page: the sign-in is done and the cookies are set.
                        if (e.Url.ToString().StartsWith(m_sNavigationEndUrl, StringComparison.OrdinalIgnoreCase))
                        {
                            m_oCookies = ReadBrowserCookies(m_oTargetSite);
                            oForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                        }
                    };
                    oForm.Controls.Add(oBrowser);
                    oBrowser.Navigate(m_sLoginUrl);
                    oForm.ShowDialog();
                }
                if (m_oCookies == null || m_oCookies.Count == 0)
                {
                    throw new Exception("The claims sign-in was not completed.");
                }
                return m_oCookies;
            }

            /// <summary>
            /// The browser's cookies for the site, HttpOnly ones included (FedAuth, rtFa).
            /// </summary>
            private static CookieCollection ReadBrowserCookies(Uri pSite)
            {
                CookieCollection oCookies = new CookieCollection();
                int iSize = 0;
                int iFlags = (int)Mirilix.Core.Utilities.Interop.Wininet.CookieDataFlagEnum.INTERNET_COOKIE_HTTPONLY;
                if (!Mirilix.Core.Utilities.Interop.Wininet.InternetGetCookieEx(pSite.ToString(), null, null, ref iSize, iFlags, IntPtr.Zero) || iSize <= 0)
                {
                    return oCookies;
                }
                System.Text.StringBuilder sbData = new System.Text.StringBuilder(iSize);
                if (!Mirilix.Core.Utilities.Interop.Wininet.InternetGetCookieEx(pSite.ToString(), null, sbData, ref iSize, iFlags, IntPtr.Zero))
                {
                    return oCookies;
                }
                foreach (string sPair in sbData.ToString().Split(';'))
                {
                    int idx = sPair.IndexOf('=');
                    if (idx > 0)
                    {
                        Cookie oCookie = new Cookie(sPair.Substring(0, idx).Trim(), sPair.Substring(idx + 1).Trim(), "/", pSite.Host);
                        oCookie.HttpOnly = true;
                        oCookies.Add(oCookie);
                    }
                }
                return oCookies;
            }
        }

        #endregion Claims sign-in
    }
}
