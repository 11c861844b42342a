/*
 * Holds the settings of one document-management location and also serves as a list row. The row's
 * Text is the factory's display name, its second cell is the site alias or site, and its third
 * cell is the connection state. Load and Save move the authentication mode, plus whatever
 * subclasses add in LoadData and SaveData, to and from the preferences under the configuration's
 * index; both skip an index of -1. The factory creates the connection object lazily through the
 * DMS property, and it is cached until RebuildDMS drops it. Refresh rebuilds the row and runs
 * after loading, on Initialize, after logout and on every connection state change.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Properties;

namespace Mirilix.Framework.DMS
{
    /// <summary>
    /// The class represents a specific DMS configuration
    /// This class is also an interface to the preferences class (though not strongly tied).
    /// </summary>
    public abstract class ADMSConfig : ListViewItem, IComparable<ADMSConfig>
    {
        /// <summary>
        /// preferences are stored in pairs, this is the 0 based index (so item 1's key is Key_000)
        /// </summary>
        protected int m_iIndex;

        /// <summary>
        /// Supplies the display name, priority, integration flags and manager, and creates the
        /// connection object.
        /// </summary>
        protected ADMSFactory m_oDMSFactory;

        // settings
        protected string m_sSite;
        protected string m_sDocumentLibrary;
        protected string m_sSiteAlias;
        protected string m_sHiddenLibrary;
        protected string m_sLastAccessedFolder;
        protected string m_sLoginName;
        protected string m_sDomain;
        protected string m_sPassword;
        protected bool m_bCertificateAuthentication;
        protected bool m_bClaimsSupported;
        protected bool m_bCheckoutOnOpen;
        protected bool m_bCheckoutOnOpenFromHyperlinks;
        protected int m_iAuthentication;

        /// <summary>
        /// Set on the first read of the DMS property. While it is null, Refresh shows an empty
        /// status and the DMSState property reports start.
        /// </summary>
        private ADMS m_oDMS;

        public ADMSConfig(int pIndex, ADMSFactory pDMSFactory, bool pLoadFromPreferences)
        {
            m_oDMSFactory = pDMSFactory;
            m_oDMS = null;
            m_iIndex = pIndex;

            // default settings
            m_sSite = string.Empty;
            m_sDocumentLibrary = string.Empty;
            m_sSiteAlias = string.Empty;
            m_sHiddenLibrary = string.Empty;
            m_sLastAccessedFolder = string.Empty;
            m_sLoginName = string.Empty;
            m_sDomain = string.Empty;
            m_sPassword = string.Empty;
            m_bCertificateAuthentication = false;
            m_bClaimsSupported = true;
            // Both checkout settings start from the preference defaults and keep them unless
            // loading or a setter changes them.
            m_bCheckoutOnOpen = APreferences.Keg.DMSItemCheckoutOnOpen_Default;
            m_bCheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinks_Default;

            // A caller passing false gets only the defaults above until Load is called.
            if (pLoadFromPreferences)
            {
                Load();
            }
        }

        public void Initialize()
        {
            // ToString is called only to make the lazy DMS getter create the connection, so that
            // Refresh below can show its state.
            this.DMS.ToString();
            Refresh();
        }

        public void Load()
        {
            // An index of -1 marks a configuration with no preferences slot; loading then leaves
            // every setting as it is.
            if (m_iIndex > -1)
            {
                m_iAuthentication = APreferences.Keg.DMSItemAuthenticationGet(m_iIndex);
                LoadData();
                // Refresh comes after LoadData so the row shows the loaded site and alias.
                Refresh();
            }
        }

        public virtual void LoadData()
        {
        }

        public void Save()
        {
            // Uses the same -1 guard as Load. SaveData runs after the shared authentication value
            // is written.
            if (m_iIndex > -1)
            {
                APreferences.Keg.DMSItemAuthenticationSet(m_iIndex, m_iAuthentication);
                SaveData();
            }
        }

        public virtual void SaveData()
        {
        }

        public void CopyCredentials(ADMSConfig pCopyTo)
        {
            // Copies only the login name, domain and password into the target's fields. Nothing is
            // saved or refreshed on either side.
            pCopyTo.m_sLoginName = m_sLoginName;
            pCopyTo.m_sDomain = m_sDomain;
            pCopyTo.m_sPassword = m_sPassword;
        }

        public void Refresh()
        {
            // Off the UI thread, the call is queued on the invoker and this call returns at once,
            // so the row changes later rather than before Refresh returns.
            if (Redline.Core != null && Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().BeginInvoke(new Handler(Refresh), new object[0]);
                return;
            }

            Text = m_oDMSFactory.DisplayName;
            // A non-empty alias wins over the site. With no alias the site is shown, even when it
            // is empty too.
            if (!string.IsNullOrEmpty(m_sSiteAlias))
            {
                // SubItems[0] of a list item is its own Text, so the count reaches 2 once the site
                // cell exists. The first Refresh adds that cell and later calls overwrite it.
                if (SubItems.Count >= 2)
                {
                    SubItems[1].Text = m_sSiteAlias;
                }
                else
                {
                    SubItems.Add(m_sSiteAlias);
                }
            }
            else
            {
                if (SubItems.Count >= 2)
                {
                    SubItems[1].Text = m_sSite;
                }
                else
                {
                    SubItems.Add(m_sSite);
                }
            }

            var sStatus = string.Empty;
            // Without a connection the status cell stays empty; a state not listed below also
            // leaves it empty.
            if (m_oDMS != null)
            {
                switch (m_oDMS.DMSState)
                {
                    case DMSState.start:
                        sStatus = Resources.StrStart;
                        break;

                    case DMSState.initializing:
                        sStatus = Resources.StrInitializing;
                        break;

                    case DMSState.ready:
                        sStatus = Resources.StrReady;
                        break;

                    case DMSState.loggedIn:
                        sStatus = Resources.StrLoggedIn;
                        break;

                    case DMSState.loggedOut:
                        sStatus = Resources.StrLoggedOut;
                        break;

                    case DMSState.error:
                        sStatus = Resources.StrError;
                        break;
                }
            }

            // The site cell exists by now, so a third cell can only be the status. It is
            // overwritten if present and appended otherwise.
            if (SubItems.Count >= 3)
            {
                SubItems[2].Text = sStatus;
            }
            else
            {
                SubItems.Add(sStatus);
            }
        }

        public virtual void Renumber(int pIndex)
        {
            // If the factory allows several configurations, this one takes its new position and
            // its preferences are rewritten there at once. If the factory allows only one, the
            // index drops to -1 and Load and Save stop touching preferences.
            if (m_oDMSFactory.CanCreateMoreThanOne)
            {
                m_iIndex = pIndex;
                Save(); //save with new index
            }
            else
            {
                m_iIndex = -1;
            }
        }

        public abstract string DisplayName { get; }

        public abstract string DisplayNameFull { get; }

        public DMSManager DMSManager
        {
            get
            {
                return m_oDMSFactory.DMSManager;
            }
        }

        internal static string GetDMSConfigNameForID(int pID)
        {
            // A stored key name wins. Only when it is empty is the name derived from the stored
            // type number.
            var type = APreferences.Keg.DMSItemRegKeyGet(pID); // might have been set based on a DMS instance
            if (string.IsNullOrEmpty(type))
            {
                // Type numbers 0 to 3 map to fixed names; any other number falls back to the same
                // name as type 2.
                switch (APreferences.Keg.DMSItemTypeGet(pID))
                {
                    case 0:
                        type = "ProjectWise v8i";
                        break;

                    case 1:
                        type = "ProjectWise XM";
                        break;

                    case 2:
                        type = "SharePoint2007";
                        break;

                    case 3:
                        type = "Studio Project";
                        break;

                    default:
                        type = "SharePoint2007"; //shouldn't be needed, default to newset HostTypeXXX value (note hard coded, would need updated with each new value added to enum HostTypeXXX)
                        break;
                }
            }
            return type;
        }

        public int ID
        {
            get { return m_iIndex; }
        }

        public ADMSFactory DMSFactory
        {
            get
            {
                return m_oDMSFactory;
            }
        }

        /// <summary>
        /// Returns the type-specific DMS object.
        /// </summary>
        public ADMS DMS
        {
            get
            {
                // Created once by the factory and then reused; after construction, RebuildDMS is
                // the only member here that clears it.
                if (m_oDMS == null)
                {
                    m_oDMS = m_oDMSFactory.CreateDMS(this);
                }

                return m_oDMS;
            }
        }

        /// <summary>
        /// Closes this configuration's connection, when one was made, without logging out first
        /// (a logout raises CanLogout, whose handlers may ask the user). The DMS manager calls it
        /// for every configuration as the program closes.
        /// </summary>
        public void DeleteTimedOutFilesWithoutUserPrompt()
        {
            if (m_oDMS != null)
            {
                m_oDMS.Uninitialize();
            }
        }

        /// <summary>
        /// Drops the connection object, closing it first, so the next use creates it anew from the
        /// current settings.
        /// </summary>
        public void RebuildDMS()
        {
            if (m_oDMS != null)
            {
                m_oDMS.Uninitialize();
                m_oDMS = null;
            }
            // Reading DMS here recreates the connection at once from the current settings, before
            // this method returns.
            this.DMS.ToString();
        }

        /// <summary>
        /// The login mode of the connection (a DMSProjectWise.Authentication value for ProjectWise).
        /// </summary>
        public int Authentication
        {
            get { return m_iAuthentication; }
            set { m_iAuthentication = value; }
        }

        public bool ToolbarIntegrationOnly
        {
            get { return m_oDMSFactory.ToolbarIntegration; }
        }

        public bool SelectionIntegration
        {
            get { return m_oDMSFactory.SelectionIntegration; }
        }

        public virtual string Site
        {
            get
            {
                return m_sSite;
            }

            set
            {
                m_sSite = value;
            }
        }

        public virtual string DocumentLibrary
        {
            get
            {
                return m_sDocumentLibrary;
            }

            set
            {
                m_sDocumentLibrary = value;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public DMSState DMSState
        {
            get
            {
                // A configuration with no connection yet counts as being in the start state.
                if (m_oDMS == null)
                {
                    return DMSState.start;
                }
                else
                {
                    return m_oDMS.DMSState;
                }
            }
        }

        public string SiteAlias
        {
            get
            {
                return m_sSiteAlias;
            }

            set
            {
                m_sSiteAlias = value;
            }
        }

        public string HiddenLibraryStr
        {
            get
            {
                return m_sHiddenLibrary;
            }

            set
            {
                m_sHiddenLibrary = value;
            }
        }

        public string LastAccessedFolder
        {
            get
            {
                return m_sLastAccessedFolder;
            }

            set
            {
                m_sLastAccessedFolder = value;
            }
        }

        public virtual string LoginName
        {
            get
            {
                return m_sLoginName;
            }

            set
            {
                m_sLoginName = value;
            }
        }

        public string LoginNameNoDomain
        {
            get
            {
                // Returns the stored login name unchanged. It holds no domain when set through
                // LoginAndDomainName, but the LoginName setter can store any text.
                return m_sLoginName;
            }
        }

        public string Domain
        {
            get
            {
                return m_sDomain;
            }

            set
            {
                m_sDomain = value;
            }
        }

        public string Password
        {
            get
            {
                return m_sPassword;
            }

            set
            {
                m_sPassword = value;
            }
        }

        public bool CertificateAuthentication
        {
            get
            {
                return m_bCertificateAuthentication;
            }

            set
            {
                m_bCertificateAuthentication = value;
            }
        }

        public bool ClaimsSupported
        {
            get
            {
                return m_bClaimsSupported;
            }

            set
            {
                m_bClaimsSupported = value;
                // This setter and both checkout setters write the preference at once under the
                // current index; that write does not go through Save's -1 guard. The other setters
                // here only change their field.
                APreferences.Keg.DMSItemClaimsSupportedSet(m_iIndex, m_bClaimsSupported);
            }
        }

        public bool CheckoutOnOpen
        {
            get
            {
                return m_bCheckoutOnOpen;
            }

            set
            {
                m_bCheckoutOnOpen = value;
                APreferences.Keg.DMSItemCheckoutOnOpenSet(m_iIndex, m_bCheckoutOnOpen);
            }
        }

        public bool CheckoutOnOpenFromHyperlinks
        {
            get
            {
                return m_bCheckoutOnOpenFromHyperlinks;
            }

            set
            {
                m_bCheckoutOnOpenFromHyperlinks = value;
                APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinksSet(m_iIndex, m_bCheckoutOnOpenFromHyperlinks);
            }
        }

        /// <summary>
        /// Whether a file opened from this location is checked out: the hyperlink setting for a
        /// file opened from a hyperlink, the open setting otherwise.
        /// </summary>
        internal bool ShouldCheckoutOnOpen(bool pIsHyperlink)
        {
            return pIsHyperlink ? m_bCheckoutOnOpenFromHyperlinks : m_bCheckoutOnOpen;
        }

        public string LoginAndDomainName
        {
            get
            {
                // An empty domain gives the bare login name; otherwise domain and name are joined
                // by one backslash, so DOM and ann give DOM\ann.
                if (string.IsNullOrEmpty(m_sDomain))
                {
                    return m_sLoginName;
                }
                else
                {
                    return string.Format("{0}\\{1}", m_sDomain, m_sLoginName);
                }
            }

            set
            {
                try
                {
                    // Only the first two pieces are kept: DOM\ann sets domain DOM and login ann,
                    // and A\B\C sets A and B. Without a backslash the domain is cleared.
                    if (value.Contains("\\"))
                    {
                        var sep = new char[] { '\\' };
                        var split = value.Split(sep);
                        m_sDomain = split[0];
                        m_sLoginName = split[1];
                    }
                    else
                    {
                        m_sDomain = string.Empty;
                        m_sLoginName = value;
                    }
                }
                catch (Exception)
                {
                    // A null value fails at Contains and ends up here, so null is stored as the
                    // login name and the old domain stays.
                    m_sLoginName = value;
                }
            }
        }

        public virtual int GetSiteMatch(string pFilePath, bool pSkipFileCheck, out int pPartialValue)
        {
            pPartialValue = -1;
            // The base returns -1 for both the match and the partial value.
            return -1;
        }

        public void Login()
        {
            // Goes through the DMS property, so logging in creates the connection when none
            // exists.
            DMS.Login();
        }

        public void Logout()
        {
            // Only a connection that exists and is logged in is logged out. Refresh runs in every
            // case to show the resulting state.
            if (m_oDMS != null && m_oDMS.DMSState == DMSState.loggedIn)
            {
                m_oDMS.Logout();
            }

            Refresh();
        }

        public static void DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // The control's item index is matched to the manager's ADMSConfigs by position, so
                // the items must be in the same order as that list. An index out of range draws
                // nothing.
                var dmsman = DMSManager.Get();
                if (e.Index >= 0 && e.Index < dmsman.ADMSConfigs.Count)
                {
                    var config = dmsman.ADMSConfigs[e.Index];
                    // A disabled item gets the plain control background and gray text instead of
                    // the state-dependent background.
                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    }
                    else
                    {
                        e.DrawBackground();
                    }

                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    var color = e.ForeColor;
                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
                    {
                        color = SystemColors.GrayText;
                    }

                    // The edit part of a combo box, and any row without a second cell, draws the
                    // DisplayName text across the full width.
                    if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit
                        || config.SubItems.Count < 2)
                    {
                        var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                        var text = config.ToString();
                        var rect = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, color, flags);
                    }
                    else
                    {
                        var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                        // Refresh runs before the cells are read so the columns show the current
                        // site and state. On the UI thread it fills the cells before the reads
                        // below.
                        config.Refresh();
                        var text = config.Text;
                        // Draws three fixed columns: the name from 0 to 150 pixels, the site from
                        // 150 to 470 and the status from 470 to 570, each cut with an ellipsis.
                        var rect = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, 150, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, color, flags);

                        text = config.SubItems[1].Text;
                        rect = new System.Drawing.Rectangle(e.Bounds.X + 150, e.Bounds.Y, 320, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, color, flags);

                        // Relies on the status cell that Refresh creates as the third cell.
                        text = config.SubItems[2].Text;
                        rect = new System.Drawing.Rectangle(e.Bounds.X + 470, e.Bounds.Y, 100, e.Bounds.Height);
                        TextRenderer.DrawText(e.Graphics, text, e.Font, rect, color, flags);
                    }
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are reported here instead of being thrown out of the draw
                // handler.
                PDFUtil.Report.Err(ex);
            }
        }

        internal void Uninitialize()
        {
            Logout();
            if (m_oDMS != null)
            {
                // Only ready, logged-out and error connections are closed. A connection still in
                // start, initializing or logged-in state is left open.
                switch (m_oDMS.DMSState)
                {
                    case DMSState.ready:
                    case DMSState.loggedOut:
                    case DMSState.error:
                        m_oDMS.Uninitialize();
                        break;
                }
            }
        }

        internal bool CheckoutOnOpenDepending(bool pIsFromHyperlink)
        {
            // Gives the same result as ShouldCheckoutOnOpen for the same argument.
            if (pIsFromHyperlink)
            {
                return m_bCheckoutOnOpenFromHyperlinks;
            }
            else
            {
                return m_bCheckoutOnOpen;
            }
        }

        public int CompareTo(ADMSConfig other)
        {
            // Sorts by factory priority, lower first, then by site ignoring case. At equal
            // priority, sites alpha and Beta sort alpha first.
            if (m_oDMSFactory.Priority < other.m_oDMSFactory.Priority)
            {
                return -1;
            }
            else if (m_oDMSFactory.Priority > other.m_oDMSFactory.Priority)
            {
                return 1;
            }
            else
            {
                return string.Compare(m_sSite, other.Site, true);
            }
        }
    }
}
