/*
 * Wraps one configured document management connection as a WinForms ListViewItem, holding its
 * type, site, library, alias, credentials and checkout flags. Load and Save read and write these
 * settings through PreferenceKeg slots keyed by settingsIndex, while the StudioProject type and
 * index -1 are kept in memory only. The DMS property builds the matching ADMS backend on first
 * use, and Login, Logout and DisconnectDMS drive it. Refresh copies the name, the site or alias,
 * and the backend state into the item's three text columns, which DrawItem paints for owner-drawn
 * lists over ADMS.ADMSItems. IsOpenDocumentOnDMS measures how well a file path belongs to this
 * connection.
 */
using Mirilix.Framework.Dialogs;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace DradeZa.DocumentManagementSystems
{
    /// <summary>
    /// Describes a Document Management Service (SharePoint, ProjectWise, etc).
    /// </summary>
      public class ADMSItem : ListViewItem
      {

          /// <summary>
          /// Preference slot for this item; a value of -1 makes Load and Save skip all preference
          /// reads and writes.
          /// </summary>
          private int settingsIndex;
        private DMSType dmsType;

        /* SharePoint stuff */
        private string spSite;
        private string spDocumentLibrary;
        private string spSiteAlias;
        private string spHiddenLibraryStr;
        private string spLastAccessedFolder;	// for "Last Folder Used" tab.  Mirilix helper that allows user to go to last folder and cache path via SettingsManager
        /* Credentials */
        private string spLoginName;
        private string spDomain;	// only used for workspace logins - the domain name the user is logging in to
        private string spPassword; // currently, we are not really using this for a user ideally,if "Remember Password" is on, the app has to protect this, then.
        private bool certificateAuthentication;

        private bool spClaimsSupported; // new claims support for SharePoint Server 2010
        private bool checkoutOnOpen;    // single document - | This is for Markup Editing on files opened from the UI, never used when created from OpenUrl.
        private bool checkoutOnOpenFromHyperlinks; //allows users to open a file simply as read only when the user just wants to view the document(clicked a link)

        /// <summary>
        /// Backend created on the first read of DMS and kept afterwards; it stays null for
        /// DMSType.None and unlisted types.
        /// </summary>
        private ADMS dms;
        /// <summary>
        /// Within this class it is set to true only by CreateStudioADMSItem; the constructor resets
        /// it to false.
        /// </summary>
        private bool toolbarIntegrationOnly;
        public bool ToolbarIntegrationOnly
        {
            get { return this.toolbarIntegrationOnly; }
            set { this.toolbarIntegrationOnly = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pIndex">Index in the registy settings.</param>
        /// <param name="pDMSType">Type of Document Management System.</param>
        /// <param name="pLoadFromPreferences">Flag to load attributes from the application Preferences.</param>
        public ADMSItem(int pIndex, DMSType pDMSType, bool pLoadFromPreferences)
        {
            // String fields start empty rather than null, so the SubItems, StartsWith and Length
            // calls in Refresh and IsOpenDocumentOnDMS have values to work on before Load runs;
            // claims support defaults to true and the checkout flags take the PreferenceKeg
            // defaults.
            this.dms = null;

            this.dmsType = pDMSType;
            this.settingsIndex = pIndex;
            this.spSite = string.Empty;
            this.spDocumentLibrary = string.Empty;
            this.spSiteAlias = string.Empty;
            this.spHiddenLibraryStr = string.Empty;
            this.spLastAccessedFolder = string.Empty;
            this.spLoginName = string.Empty;
            this.spDomain = string.Empty;
            this.spPassword = string.Empty;

            this.certificateAuthentication = false;
            this.spClaimsSupported = true;
            this.checkoutOnOpen = PreferenceKeg.DMSItemCheckoutOnOpen_Default;
            this.checkoutOnOpenFromHyperlinks = PreferenceKeg.DMSItemCheckoutOnOpenFromHyperlinks_Default;

            this.ToolbarIntegrationOnly = false;

            if (pLoadFromPreferences)
            {
                // Load can replace dmsType with the stored type, so for an item with a valid index
                // the type passed in is only a starting value.
                this.Load();
            }
        }

        /// <summary>
        /// Initializes the Document Management System.
        /// </summary>
        public void Initialize()
        {
            // Reading DMS creates the backend for this type, which is then initialized with this
            // item's settings; Refresh then shows the resulting state in the status column.
            DMS.Initialize(this);
            Refresh();
        }

        /// <summary>
        /// Load attributes from the application Preferences.
        /// </summary>
        public void Load()
        {
            // Studio items are built from login data, not from preferences, so nothing is loaded
            // and Refresh is not called on this path.
            if (this.dmsType == DMSType.StudioProject) return;

            if (this.settingsIndex > -1)
            {
                // The stored type overrides the one given to the constructor and decides below how
                // the stored login name is parsed.
                this.dmsType = (DMSType)PreferenceKeg.DMSItemTypeGet(settingsIndex);
                this.spSite = PreferenceKeg.DMSItemSiteGet(settingsIndex);
                this.spDocumentLibrary = PreferenceKeg.DMSItemDocumentLibraryGet(settingsIndex);
                this.spSiteAlias = PreferenceKeg.DMSItemSiteAliasGet(settingsIndex);

                // Note that we're intentionally not fetching this if the admin has disabled the hidden path fetch functionality
                if (PreferenceKeg.DMSSharePointIgnoreHiddenPaths == false)
                {
                    this.spHiddenLibraryStr = PreferenceKeg.DMSItemDocumentHiddenLibraryGet(settingsIndex);                    
                }
                
                this.spLastAccessedFolder = PreferenceKeg.DMSItemLastAccessedFolderGet(settingsIndex);

                if (this.dmsType == DMSType.SharePoint2007)
                {
                    // SharePoint logins are stored as one domain\login string, which the
                    // LoginAndDomainName setter splits into domain and login; other types store
                    // the bare login name and leave spDomain unchanged.
                    this.LoginAndDomainName = PreferenceKeg.DMSItemLoginNameGet(settingsIndex);
                }
                else
                {
                    this.spLoginName = PreferenceKeg.DMSItemLoginNameGet(settingsIndex);
                }
                this.spPassword = PreferenceKeg.DMSItemPasswordGet(settingsIndex);

                this.certificateAuthentication = PreferenceKeg.DMSItemCertificateAuthenticationGet(settingsIndex);
                this.spClaimsSupported = PreferenceKeg.DMSItemClaimsSupportedGet(settingsIndex);

                this.checkoutOnOpen = PreferenceKeg.DMSItemCheckoutOnOpenGet(settingsIndex);
                this.checkoutOnOpenFromHyperlinks = PreferenceKeg.DMSItemCheckoutOnOpenFromHyperlinksGet(settingsIndex);
            }

            // else, see ADMSItem.CreateStudioADMSItem();
            this.Refresh();
        }

        /// <summary>
        /// Save attributes to the application Preferences.
        /// </summary>
        public void Save()
        {
            // Mirrors Load: Studio items return at once, index -1 writes nothing, and every
            // non-Studio path ends with Refresh.
            if (this.dmsType == DMSType.StudioProject) return;

            if (this.settingsIndex > -1)
            {
                PreferenceKeg.DMSItemTypeSet(this.settingsIndex, (int)this.dmsType);
                PreferenceKeg.DMSItemSiteSet(this.settingsIndex, this.spSite);
                PreferenceKeg.DMSItemDocumentLibrarySet(this.settingsIndex, this.spDocumentLibrary);
                PreferenceKeg.DMSItemSiteAliasSet(this.settingsIndex, this.spSiteAlias);

                // Note that we're intentionally not saving this if the admin has disabled the hidden path fetch functionality
                if (PreferenceKeg.DMSSharePointIgnoreHiddenPaths == false)
                {
                    PreferenceKeg.DMSItemDocumentHiddenLibrarySet(this.settingsIndex, this.spHiddenLibraryStr);                    
                }

                PreferenceKeg.DMSItemLastAccessedFolderSet(this.settingsIndex, this.spLastAccessedFolder);
                if (this.dmsType == DMSType.SharePoint2007)
                {
                    // The combined domain\login form is written so that Load can split it back
                    // into its two fields.
                    PreferenceKeg.DMSItemLoginNameSet(this.settingsIndex, this.LoginAndDomainName);
                }
                else
                {
                    PreferenceKeg.DMSItemLoginNameSet(this.settingsIndex, this.spLoginName);
                }
                PreferenceKeg.DMSItemPasswordSet(this.settingsIndex, this.spPassword);

                PreferenceKeg.DMSItemCertificateAuthenticationSet(this.settingsIndex, this.certificateAuthentication);
                PreferenceKeg.DMSItemClaimsSupportedSet(this.settingsIndex, this.spClaimsSupported);

                PreferenceKeg.DMSItemCheckoutOnOpenSet(this.settingsIndex, this.checkoutOnOpen);
                PreferenceKeg.DMSItemCheckoutOnOpenFromHyperlinksSet(this.settingsIndex, this.checkoutOnOpenFromHyperlinks);
            }

            this.Refresh();
        }

        /// <summary>
        /// Copies the login credentials onto another ADMSItem.
        /// </summary>
        public void CopyCredentials(ADMSItem pCopyTo)
        {
            // Only login, domain and password are copied; the target keeps its own site, library
            // and checkout flags.
            pCopyTo.spLoginName = this.spLoginName;
            pCopyTo.spDomain = this.spDomain;
            pCopyTo.spPassword = this.spPassword;
        }
        
        /// <summary>
        /// Refreshes the item name and login status.
        /// </summary>
        public void Refresh()
        {
            // Refresh changes ListViewItem text, so a call from a worker thread is posted to the
            // UI thread through the framework's parent control and returns at once without
            // waiting.
            if (Mirilix.Framework.Redline.Core.ParentControl.InvokeRequired)
            {
                // Call delegate
                Mirilix.Framework.Redline.Core.ParentControl.BeginInvoke(new Handler(this.Refresh));
            }
            else
            {
                // Column 0 (Text) gets the type name; an unlisted type leaves the previous text in
                // place.
                switch (this.dmsType)
                {
                    case DMSType.None: this.Text = Properties.Resources.StrMyComputer; break;
                    case DMSType.ProjectWiseV8i: this.Text = Properties.Resources.StrProjectWiseV8i; break;
                    case DMSType.ProjectWiseV8XM: this.Text = Properties.Resources.StrProjectWiseV8XM; break;
                    case DMSType.SharePoint2007: this.Text = Properties.Resources.StrSharepoint2007; break;
                    case DMSType.StudioProject: this.Text = BrandManager.ProductNameLongStudioProjects; break;
                }

                // Column 1 shows the alias when one is set, else the site; it is added on the
                // first Refresh and overwritten on later ones, which keeps the column layout
                // fixed.
                if (!string.IsNullOrEmpty(this.spSiteAlias))
                {
                    if (this.SubItems.Count >= 2)
                    {
                        this.SubItems[1].Text = this.spSiteAlias;
                    }
                    else
                    {
                        this.SubItems.Add(this.spSiteAlias);
                    }
                }
                else
                {
                    if (this.SubItems.Count >= 2)
                    {
                        this.SubItems[1].Text = this.spSite;
                    }
                    else
                    {
                        this.SubItems.Add(this.spSite);
                    }
                }

                // Column 2 holds the backend state text, which stays empty while no backend exists
                // or for an unlisted state.
                string sStatus = string.Empty;
                if (this.dms != null)
                {
                    switch (this.dms.DMSState)
                    {
                        case ADMSState.start: sStatus = Properties.Resources.StrStart; break;
                        case ADMSState.initializing: sStatus = Properties.Resources.StrInitializing; break;
                        case ADMSState.ready: sStatus = Properties.Resources.StrReady; break;
                        case ADMSState.loggedIn: sStatus = Properties.Resources.StrLoggedIn; break;
                        case ADMSState.loggedOut: sStatus = Properties.Resources.StrLoggedOut; break;
                        case ADMSState.error: sStatus = Properties.Resources.StrError; break;
                    }
                }

                if (this.SubItems.Count >= 3)
                {
                    this.SubItems[2].Text = sStatus;
                }
                else
                {
                    this.SubItems.Add(sStatus);
                }
            }
        }

        /// <summary>
        /// Index in the registy settings.
        /// </summary>
        internal int Index
        {
            get
            {
                return this.settingsIndex;
            }
            set
            {
                // Add Studio support
                if (this.dmsType == DMSType.StudioProject) return;

                // Setting the index saves the whole item to the new slot at once; Studio items
                // ignore the change.
                this.settingsIndex = value;
                this.Save();
            }
        }

        /// <summary>
        /// Document Management System.
        /// </summary>
        public ADMS DMS
        {
            get
            {
                // ProjectWise V8i and V8XM share one backend class, Studio uses the shared proxy
                // instance instead of a new object, and None or unknown types leave dms null, so
                // DMS can return null.
                if (this.dms == null)
                {
                    switch (this.dmsType)
                    {
                        case DMSType.ProjectWiseV8i:
                        case DMSType.ProjectWiseV8XM:
                            this.dms = new DMSProjectWise();
                            break;
                        case DMSType.SharePoint2007:
                            this.dms = new DMSSharePoint();
                            break;
                        case DMSType.StudioProject:
                            this.dms = DMSProxy.DMSProxyStudio;
                            break;
                        default:
                            break;
                    }
                }
                return this.dms;
            }
        }

        public string Site
        {
            get 
            {
                return this.spSite; 
            }
            set 
            {
                if (this.dmsType == DMSType.SharePoint2007 && !string.IsNullOrEmpty(value))
                {
                    string sUrl = value;

                    // Support RPC decoding. 
                    if (sUrl.Contains("%"))
                    {
                        sUrl = WebUtil.BBUrlDecode(sUrl, true);
                    }

                    sUrl = sUrl.Trim();
                    if (!sUrl.EndsWith("/"))
                    {
                        sUrl += "/";
                    }
                    this.spSite = sUrl;
                }
                else
                {
                    this.spSite = value; 
                }
            }
        }
        public string DocumentLibrary
        {
            get 
            { 
                return this.spDocumentLibrary; 
            }
            set 
            {
                // The library is decoded in the same way when it contains '%', then trimmed of
                // spaces and of leading and trailing slashes, e.g. '/Shared Documents/' becomes
                // 'Shared Documents'.
                string sPath = value;

                // Support RPC decoding.
                if (sPath.Contains("%"))
                {
                    sPath = WebUtil.BBUrlDecode(sPath, true);
                }

                this.spDocumentLibrary = sPath.Trim().Trim('/'); 
            }
        }
        public string SiteAlias 
        {
            get 
            { 
                return this.spSiteAlias; 
            }
            set 
            { 
                this.spSiteAlias = value; 
            }
        }
        public string HiddenLibraryStr
        {
            get
            {
                return this.spHiddenLibraryStr;
            }
            set
            {
                this.spHiddenLibraryStr = value;
            }
        }
        public string LastAccessedFolder
        {
            get
            {
                return this.spLastAccessedFolder;
            }
            set
            {
                this.spLastAccessedFolder = value;
            }
        }
        public string LoginName 
        {
            get 
            { 
                return this.spLoginName; 
            }
            set 
            { 
                this.spLoginName = value; 
            }
        }
        public string Domain
        {
            get
            {
                return this.spDomain;
            }
            set 
            {
                this.spDomain = value;
            }
        }
        public string Password 
        {
            get 
            { 
                return this.spPassword; 
            }
            set 
            { 
                this.spPassword = value; 
            }
        }
        public bool CertificateAuthentication 
        {
            get 
            { 
                return this.certificateAuthentication; 
            }
            set 
            { 
                this.certificateAuthentication = value; 
            }
        }
        public bool ClaimsSupported 
        { 
            get 
            { 
                return this.spClaimsSupported; 
            }
            set 
            { 
                this.spClaimsSupported = value; 
                // Unlike the plain setters, this one and the two checkout setters write straight
                // to the preference slot, including when settingsIndex is -1.
                PreferenceKeg.DMSItemClaimsSupportedSet(this.settingsIndex, this.spClaimsSupported);
            }
        }
        public bool CheckoutOnOpen 
        { 
            get 
            { 
                return this.checkoutOnOpen; 
            }
            set 
            { 
                this.checkoutOnOpen = value; 
                PreferenceKeg.DMSItemCheckoutOnOpenSet(this.settingsIndex, this.checkoutOnOpen);
            }
        }
        public bool CheckoutOnOpenFromHyperlinks
        {
            get
            {
                return this.checkoutOnOpenFromHyperlinks;
            }
            set
            {
                this.checkoutOnOpenFromHyperlinks = value;
                PreferenceKeg.DMSItemCheckoutOnOpenFromHyperlinksSet(this.settingsIndex, this.checkoutOnOpenFromHyperlinks);
            }
        }
        public DMSType DMSTypeValue 
        { 
            get 
            { 
                return this.dmsType; 
            } 
            set 
            {
                this.dmsType = value;
            }
        }
        public ADMSState DMSState 
        {
            get
            {
                // Reports start while no backend has been created.
                if (this.dms == null) 
                    return ADMSState.start;
                else 
                    return this.dms.DMSState;
            }
        }
        
        public string LoginAndDomainName
        {
            get 
            {
                if (string.IsNullOrEmpty(this.spDomain))
                    return this.spLoginName;

                return string.Format("{0}\\{1}", this.spDomain, this.spLoginName);
            }
            set 
            {
                try
                {
                    // A value containing a backslash is split on it; the first part becomes the
                    // domain and the second the login, and any further parts are dropped, so
                    // 'a\b\c' gives domain 'a' and login 'b'. A null value throws inside the try,
                    // and the catch stores it as the login.
                    if (value.Contains(@"\"))
                    {
                        char[] delim = { '\\' };
                        string[] vals = value.Split(delim);
                        this.spDomain = vals[0];
                        this.spLoginName = vals[1];
                    }
                    else
                    {
                        this.spDomain = string.Empty;
                        this.spLoginName = value;
                    }
                }
                catch (Exception)
                {
                    this.spLoginName = value;
                }
            }
        }

        internal int IsOpenDocumentOnDMS(string pFilePath, out int pIndex)
        {
            // The result is the site length when the path starts with Site (for SharePoint only if
            // the item lookup succeeds), -2 when a SharePoint lookup tried ATH and failed, and
            // otherwise -1. For paths outside Site, a partial match is reported only through
            // pIndex, while -1 is still returned.
            pIndex = -1;

            if (pFilePath != null)
            {
                string sAdmsType = "";

                // Typed paths lose their three-character prefix, which is kept upper-cased in
                // sAdmsType; ProjectWise paths also lose a leading pair of slashes, e.g.
                // PW:\\srv:ds\dir\f becomes srv:ds\dir\f. Untyped paths are handled as SharePoint
                // URLs.
                if (ADMS.IsADMS(pFilePath))
                {
                    bool blBool = ADMS.IsProjectWise(pFilePath);
                    sAdmsType = pFilePath.Substring(0, 3).ToUpper();
                    pFilePath = pFilePath.Substring(3);
                    if (blBool == true)
                    {
                        if (pFilePath.StartsWith(@"\\") || pFilePath.StartsWith(@"//"))
                        {
                            pFilePath = pFilePath.Substring(2);
                        }
                    }
                }
                else
                {
                    sAdmsType = "SP:";
                }

                // The prefix test ignores case, and an empty Site matches every path.
                if (pFilePath.StartsWith(this.spSite, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (this.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                    {
                        if (ADMS.IsSharePointVersionHistory(pFilePath))
                        {
                            // A version-history URL is cut back to its site part and only counts
                            // as a match when the rest equals the stored site, ignoring case.
                            pFilePath = pFilePath.Substring(0, pFilePath.IndexOf("_vti_history"));
                            return string.Equals(pFilePath, this.spSite, System.StringComparison.OrdinalIgnoreCase) ? this.spSite.Length : -1; // We never want to save to a history folder, so just open the file.
                        }

                        // A name without an extension is treated as a folder, so sFileName is
                        // cleared and only the path is looked up.
                        string sFileName = Path.GetFileName(pFilePath);
                        if (Path.GetFileNameWithoutExtension(pFilePath) == sFileName)
                        {
                            sFileName = null;
                        }

                        // Only pass DocumentLibraryPath, not SiteCollectionPath.
                        // Though this code works for PW, we don't yet know if the combination of '%' and '?'
                        // are escaped in PW URIs.
                        string sPath = pFilePath.Substring(this.spSite.Length);
                        bool blTriedATH = false;
                        if (DMSSharePoint.GetSharePointItem(this.DMS as DMSSharePoint, sFileName, sPath, out blTriedATH))
                        {
                            return this.spSite.Length;
                        }
                        else if (blTriedATH)
                        {
                            // If we are using ATH; then assume is probably leaf folder or library
                            return -2;
                        }

                        return -1;
                    }
                    else
                    {
                        // Non-SharePoint types match on the site prefix alone.
                        return this.spSite.Length;
                    }
                }
                switch (sAdmsType)
                {
                    case "PW:":
                        // ProjectWise fallback: the first segment before a backslash is split on
                        // ':' and its second token is checked against Site, e.g. srv:ds\dir\f
                        // gives token 'ds', and if Site contains 'ds' then pIndex becomes 2. A
                        // path with no backslash, or with no colon in that segment, gives -1.
                        int sPos1 = pFilePath.IndexOf('\\');
                        if (sPos1 == -1)
                        {
                            return -1;
                        }
                        pFilePath = pFilePath.Substring(0, sPos1);
                        sPos1 = pFilePath.IndexOf(':');
                        if (sPos1 == -1)
                        {
                            return -1;
                        }
                        string[] sTokens = pFilePath.Split(new char[] { ':' });
                        if (sTokens.Length > 1 && Site.Contains(sTokens[1]))
                        {
                            pIndex = sTokens[1].Length;
                        }
                        break;
                    case "SP:":
                        // SharePoint fallback: trailing segments are cut off one at a time until
                        // what remains ends with DocumentLibrary, and sIndex then takes its
                        // length; with an empty library or no match the loop runs out of slashes
                        // and returns -1.
                        int sIndex = 0;
                        do
                        {
                            int sPos = pFilePath.LastIndexOf('/');
                            if (sPos == -1)
                            {
                                return -1;
                            }
                            pFilePath = pFilePath.Substring(0, sPos);
                            if (this.spDocumentLibrary != null && this.spDocumentLibrary != "" && pFilePath.EndsWith(this.spDocumentLibrary))
                            {
                                sIndex = this.spDocumentLibrary.Length;
                                break;
                            }
                        } while (true);
                        int pos2 = pFilePath.LastIndexOf('/');
                        if (pos2 == -1)
                        {
                            pIndex = sIndex;
                            return -1;
                        }
                        pFilePath = System.IO.Path.GetFileName(pFilePath.Substring(0, pos2)).ToLower();
                        if (pFilePath == System.IO.Path.GetFileName(this.spSite).ToLower())
                        {
                            sIndex += pFilePath.Length;
                            pIndex = sIndex;
                        }
                        break;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the name of the DMS.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Short label for lists: ProjectWise sites drop everything up to the first ':', e.g.
            // 'PW:srv' shows as 'V8i srv'; SharePoint prefers the alias over the site; unknown
            // types return the raw site.
            switch (this.dmsType)
            {
                case DMSType.ProjectWiseV8i:
                    int sIndex = this.spSite.IndexOf(":");
                    if (sIndex > -1) return "V8i " + this.spSite.Substring(sIndex + 1);    // cut off "PW/NE:" portion.
                    return "V8i " + this.spSite;
                case DMSType.ProjectWiseV8XM:
                    int sIndex2 = this.spSite.IndexOf(":");
                    if (sIndex2 > -1) return "V8xm " + this.spSite.Substring(sIndex2 + 1);    // cut off "PW/NE:" portion.
                    return "V8xm " + this.spSite;
                case DMSType.SharePoint2007:
                    string sRetVal = "SP ";	// used to be fully Sharepoint2002, SP works better.

                    if (!string.IsNullOrEmpty(this.spSiteAlias)) return sRetVal + this.spSiteAlias;
                    return sRetVal + this.spSite;
                case DMSType.StudioProject: return BrandManager.ProductNameLongStudioProjects; // Add Studio support
                case DMSType.None: return Properties.Resources.StrNone;

                default: return this.spSite;
            }
        }
        public string ToStringFull()
        {
            // Long label in the form 'type name - alias or site'; None returns only the none text,
            // and an unlisted type yields ' - ' followed by the alias or site.
            StringBuilder sb = new StringBuilder();
            switch (this.dmsType)
            {
                case DMSType.ProjectWiseV8i:
                    sb.Append(Properties.Resources.StrProjectWiseV8i);
                    break;
                case DMSType.ProjectWiseV8XM:
                    sb.Append(Properties.Resources.StrProjectWiseV8XM);
                    break;
                case DMSType.SharePoint2007:
                    sb.Append(Properties.Resources.StrSharepoint2007);
                    break;
                case DMSType.StudioProject: // Add Studio support
                    sb.Append(BrandManager.ProductNameLongStudioProjects);
                    break;
                case DMSType.None: return Properties.Resources.StrNone;
            }

            sb.Append(" - ");

            if (!string.IsNullOrEmpty(this.spSiteAlias)) sb.Append(this.spSiteAlias);
            else sb.Append(this.spSite);

            return sb.ToString();
        }

        public void Login()
        {
            // The call goes through DMS, so the backend is created on demand; the Login result is
            // not kept here and the item is not refreshed.
            this.DMS.Login();
        }

        public void Logout()
        {
            // Logout reaches only an existing backend that is logged in; Refresh runs in every
            // case.
            if (this.dms != null)
            {
                if (this.dms.DMSState == ADMSState.loggedIn)
                {
                    this.dms.Logout();
                }
            }
            this.Refresh();
        }

        public static void DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // DrawItem handler for owner-drawn lists whose entries line up with
                // ADMS.ADMSItems; an out-of-range index draws nothing, and any exception is passed
                // to the error report instead of escaping the paint.
                if (e.Index >= 0 && e.Index < ADMS.ADMSItems.Count)
                {
                    ADMSItem itm = ADMS.ADMSItems[e.Index];
                    // Draw the background of the item.
                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    }
                    else
                    {
                        e.DrawBackground();
                    }

                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                    // Draw the current item text based on the current Font 
                    // and the custom brush settings.

                    Color foreColor = e.ForeColor;

                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        foreColor = SystemColors.GrayText;
                    }

                    // The combo box edit area, and items with fewer than two subitems, get the
                    // one-line ToString label; list rows get three columns at offsets 0, 150 and
                    // 470 with widths 150, 320 and 100 pixels, each cut with an end ellipsis.
                    if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit || itm.SubItems.Count < 2)
                    {
                        // Draw the text on the item.
                        TextFormatFlags tff =
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping |
                            TextFormatFlags.PreserveGraphicsTranslateTransform;
                        string text = itm.ToString();
                        Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, foreColor, tff);
                    }
                    else
                    {
                        // Draw the text on the item.
                        TextFormatFlags tff =
                            TextFormatFlags.EndEllipsis |
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping |
                            TextFormatFlags.PreserveGraphicsTranslateTransform;

                        // Refresh updates Text and the subitems before they are drawn.
                        itm.Refresh();
                        string text = itm.Text;
                        Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, 150, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, foreColor, tff);

                        text = itm.SubItems[1].Text;
                        rect = new Rectangle(e.Bounds.X + 150, e.Bounds.Y, 320, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, foreColor, tff);

                        text = itm.SubItems[2].Text;
                        rect = new Rectangle(e.Bounds.X + 470, e.Bounds.Y, 100, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, foreColor, tff);
                    }
                }
            }

            catch (Exception e00)
            {
                DradeZa.Util.PDFUtil.Report.Err(e00);
            }
        }

        internal void DisconnectDMS()
        {
            // Logs out first; the backend is then uninitialized only when its state is ready,
            // loggedOut or error.
            this.Logout();
            if (this.dms != null)
            {
                if (this.dms.DMSState == ADMSState.ready ||
                    this.dms.DMSState == ADMSState.loggedOut ||
                    this.dms.DMSState == ADMSState.error)
                {
                    this.dms.Uninitialize();
                }
            }
        }

        /// <summary>
        /// Creates the Studio item and initializes it. 
        /// Will be called from Login forms. 
        /// </summary>
        public static ADMSItem CreateStudioADMSItem(string pEmail, string pPassword)
        {
            // Studio Projects settings are not persisted.
            ADMSItem admsItem = new ADMSItem(-1, DMSType.None, false);

            // The item is created as None with index -1, so nothing is loaded, yet these setters
            // still write to preference slot -1; the projects preference sets both checkout flags.
            admsItem.CheckoutOnOpen = PreferenceKeg.DMSProjectsCheckoutOnOpen;
            admsItem.CheckoutOnOpenFromHyperlinks = PreferenceKeg.DMSProjectsCheckoutOnOpen;
            admsItem.ToolbarIntegrationOnly = true;

            // The type becomes StudioProject only after the setup above, so from here on Load,
            // Save and Index changes are ignored, and Initialize resolves DMS to the shared Studio
            // proxy.
            admsItem.dmsType = DMSType.StudioProject;

            admsItem.spSite = string.Format("https://{0}", PreferenceKeg.StudioURL);
            admsItem.spLoginName = pEmail;
            admsItem.spPassword = pPassword;

            admsItem.Initialize();
            return admsItem;
        }

        internal bool FromHyperlink(bool blHyperlink)
        {
            // Picks which checkout flag applies: the hyperlink flag for links, otherwise the flag
            // for files opened from the UI.
            if (blHyperlink)
            {
                return checkoutOnOpenFromHyperlinks;
            }
            return this.checkoutOnOpen;
        }

        /// <summary>
        /// Document Management System type.
        /// </summary>
        public enum DMSType
        {
            /// <summary>
            /// None is -1 and the other values start at 0; Save stores the type as an int and Load
            /// casts it back, so these values must stay fixed.
            /// </summary>
            None = -1,
            ProjectWiseV8i = 0,
            ProjectWiseV8XM = 1,
            SharePoint2007 = 2,
            StudioProject = 3
        }
    }
}
