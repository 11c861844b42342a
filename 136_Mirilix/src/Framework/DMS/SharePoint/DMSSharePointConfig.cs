/*
 * Holds the settings of one SharePoint connection: the shared ADMSConfig fields, plus the sign-in
 * mode, authority host, Graph and undo-checkout switches, and client or tenant overrides. LoadData
 * and SaveData read and write all of these per connection index. The Site and DocumentLibrary
 * setters normalise the text they receive, and GetSiteMatch relies on that normalised site to
 * decide whether a path belongs here. InvokeDMSStateChanged refreshes the entry and raises
 * DMSStateChanged for any subscribers after a login or logout.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Azure.Identity;

using Mirilix;
using DradeZa;
using Mirilix.Core.Localization;

namespace Mirilix.Framework.DMS.SharePoint
{
    public class DMSSharePointConfig : ADMSConfig
    {
        /// <summary>
        /// Stored per connection as its integer value, in this order.
        /// </summary>
        public enum SharePointAuthMode
        {
            /// <summary>
            /// The integer values are what SaveData writes and LoadData casts back. Renumbering
            /// them would change what already stored connections mean.
            /// </summary>
            Legacy = 0,
            CSOM = 1,
            AzureAD = 2
        }

        /// <summary>
        /// Holds all three modes in their declared order.
        /// </summary>
        public static readonly SharePointAuthMode[] SupportedAuthModes =
        {
            SharePointAuthMode.Legacy,
            SharePointAuthMode.CSOM,
            SharePointAuthMode.AzureAD
        };

        /// <summary>
        /// The Microsoft Entra ID authority hosts a connection can sign in with, by display name.
        /// </summary>
        public static Dictionary<string, Uri> AzureHosts = new Dictionary<string, Uri>
        {
            { "Azure Public Cloud", AzureAuthorityHosts.AzurePublicCloud },
            { "Azure China", AzureAuthorityHosts.AzureChina },
            { "Azure Germany", AzureAuthorityHosts.AzureGermany },
            { "Azure Government", AzureAuthorityHosts.AzureGovernment }
        };

        /// <summary>
        /// Starts from the new-connection preference as it is when the object is built. LoadData
        /// replaces it with the stored value.
        /// </summary>
        private SharePointAuthMode m_eAuthMode = DefaultAuthMode;
        private string m_sAuthorityHost;
        /// <summary>
        /// Graph use and, below, remembering the sign-in both default to true until loaded or set.
        /// </summary>
        private bool m_bUseGraphAPI = true;
        private bool m_bUseRevertChangesForUndoCheckout;
        private bool m_bOverrideClientId;
        private string m_sClientIdOverride;
        private bool m_bOverrideTenantId;
        private string m_sTenantIdOverride;
        private bool m_bRememberMe = true;

        public event EventHandler DMSStateChanged;

        public DMSSharePointConfig(int pIndex, ADMSFactory pFactory, bool pLoadFromPreferences)
           : base(pIndex, pFactory, pLoadFromPreferences)
        {
        }
        
        /// <summary>
        /// Reads all settings for slot m_iIndex. The login goes through LoginAndDomainName, the
        /// same value the LoginName override exposes.
        /// </summary>
        public override void LoadData()
        {
            m_sSite = APreferences.Keg.DMSItemSiteGet(m_iIndex);
            m_sDocumentLibrary = APreferences.Keg.DMSItemDocumentLibraryGet(m_iIndex);
            m_sSiteAlias = APreferences.Keg.DMSItemSiteAliasGet(m_iIndex);

            // When the preference ignores hidden paths, m_sHiddenLibrary is neither read here nor
            // written in SaveData, so it keeps its current value.
            if (!APreferences.Keg.DMSSharePointIgnoreHiddenPaths)
            {
                m_sHiddenLibrary = APreferences.Keg.DMSItemDocumentHiddenLibraryGet(m_iIndex);
            }

            m_sLastAccessedFolder = APreferences.Keg.DMSItemLastAccessedFolderGet(m_iIndex);
            LoginAndDomainName = APreferences.Keg.DMSItemLoginNameGet(m_iIndex);
            m_sPassword = APreferences.Keg.DMSItemPasswordGet(m_iIndex);
            m_bCertificateAuthentication = APreferences.Keg.DMSItemCertificateAuthenticationGet(m_iIndex);
            m_bClaimsSupported = APreferences.Keg.DMSItemClaimsSupportedGet(m_iIndex);
            m_bCheckoutOnOpen = APreferences.Keg.DMSItemCheckoutOnOpenGet(m_iIndex);
            m_bCheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinksGet(m_iIndex);
            // A slot without a stored mode falls back to DefaultAuthMode. The stored integer is
            // cast without a range check, so 7 becomes an unnamed enum value that AuthModeToString
            // shows as "7".
            int? authMode = APreferences.Keg.DMSSharePointAuthModeGet(m_iIndex);
            m_eAuthMode = authMode.HasValue ? (SharePointAuthMode)authMode.Value : DefaultAuthMode;
            m_sAuthorityHost = APreferences.Keg.DMSSharePointAuthorityHostGet(m_iIndex);
            m_bUseGraphAPI = APreferences.Keg.DMSSharePointUseGraphAPIGet(m_iIndex);
            m_bUseRevertChangesForUndoCheckout = APreferences.Keg.DMSSharePointUseRevertChangesForUndoCheckoutGet(m_iIndex);
            m_bOverrideClientId = APreferences.Keg.DMSSharePointOverrideClientIdGet(m_iIndex);
            m_sClientIdOverride = APreferences.Keg.DMSSharePointClientIdOverrideGet(m_iIndex);
            m_bOverrideTenantId = APreferences.Keg.DMSSharePointOverrideTenantIdGet(m_iIndex);
            m_sTenantIdOverride = APreferences.Keg.DMSSharePointTenantIdOverrideGet(m_iIndex);
            m_bRememberMe = APreferences.Keg.DMSSharePointRememberMeGet(m_iIndex);
        }
        /// <summary>
        /// Mirrors LoadData and also writes the factory's RegKey. Only the password field is
        /// stored; SecurePassword is never written.
        /// </summary>
        public override void SaveData()
        {
            APreferences.Keg.DMSItemRegKeySet(m_iIndex, m_oDMSFactory.RegKey);
            APreferences.Keg.DMSItemSiteSet(m_iIndex, m_sSite);
            APreferences.Keg.DMSItemDocumentLibrarySet(m_iIndex, m_sDocumentLibrary);
            APreferences.Keg.DMSItemSiteAliasSet(m_iIndex, m_sSiteAlias);
            if(!APreferences.Keg.DMSSharePointIgnoreHiddenPaths)
            {
                APreferences.Keg.DMSItemDocumentHiddenLibrarySet(m_iIndex, m_sHiddenLibrary);
            }

            APreferences.Keg.DMSItemLastAccessedFolderSet(m_iIndex, m_sLastAccessedFolder);
            APreferences.Keg.DMSItemLoginNameSet(m_iIndex, this.LoginAndDomainName);
            APreferences.Keg.DMSItemPasswordSet(m_iIndex, m_sPassword);
            APreferences.Keg.DMSItemCertificateAuthenticationSet(m_iIndex, m_bCertificateAuthentication);
            APreferences.Keg.DMSItemClaimsSupportedSet(m_iIndex, m_bClaimsSupported);
            APreferences.Keg.DMSItemCheckoutOnOpenSet(m_iIndex, m_bCheckoutOnOpen);
            APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinksSet(m_iIndex, m_bCheckoutOnOpenFromHyperlinks);
            // Saves the mode as its integer, the reverse of the cast in LoadData.
            APreferences.Keg.DMSSharePointAuthModeSet(m_iIndex, (int)m_eAuthMode);
            APreferences.Keg.DMSSharePointAuthorityHostSet(m_iIndex, m_sAuthorityHost);
            APreferences.Keg.DMSSharePointUseGraphAPISet(m_iIndex, m_bUseGraphAPI);
            APreferences.Keg.DMSSharePointUseRevertChangesForUndoCheckoutSet(m_iIndex, m_bUseRevertChangesForUndoCheckout);
            APreferences.Keg.DMSSharePointOverrideClientIdSet(m_iIndex, m_bOverrideClientId);
            APreferences.Keg.DMSSharePointClientIdOverrideSet(m_iIndex, m_sClientIdOverride);
            APreferences.Keg.DMSSharePointOverrideTenantIdSet(m_iIndex, m_bOverrideTenantId);
            APreferences.Keg.DMSSharePointTenantIdOverrideSet(m_iIndex, m_sTenantIdOverride);
            APreferences.Keg.DMSSharePointRememberMeSet(m_iIndex, m_bRememberMe);
        }

        /// <summary>
        /// The mode a new connection starts with, as the preferences keep it.
        /// </summary>
        public static SharePointAuthMode DefaultAuthMode
        {
            // Casts the preference through int so the same numbers as SharePointAuthMode apply.
            // The preference is read on every call, but a connection's m_eAuthMode takes it only
            // when the object is built.
            get { return (SharePointAuthMode)(int)APreferences.Keg.DMSSharePointNewConnectionAuthMode; }
        }

        /// <summary>
        /// Gives the localized label for each named mode. Any other value is shown as its numeric
        /// text.
        /// </summary>
        public static string AuthModeToString(SharePointAuthMode pAuthMode)
        {
            switch (pAuthMode)
            {
                case SharePointAuthMode.Legacy:
                    return CoreLoc.Translated.StrLegacyAuthentication;
                case SharePointAuthMode.CSOM:
                    return CoreLoc.Translated.SharePointModernAuthentication;
                case SharePointAuthMode.AzureAD:
                    return CoreLoc.Translated.StrAzureIdentityAuthentication;
                default:
                    return pAuthMode.ToString();
            }
        }

        public SharePointAuthMode AuthMode
        {
            get { return m_eAuthMode; }
            set { m_eAuthMode = value; }
        }

        /// <summary>
        /// Whether the connection signs in the legacy way (user name and password over the SOAP services).
        /// </summary>
        public bool UseLegacyAuthentication
        {
            // True only for Legacy. CSOM and AzureAD both count as not legacy.
            get { return m_eAuthMode == SharePointAuthMode.Legacy; }
        }

        /// <summary>
        /// The password as the connection hands it to the server, kept in memory only (the stored one is Password).
        /// </summary>
        public System.Security.SecureString SecurePassword { get; set; }

        public string AuthorityHost
        {
            get { return m_sAuthorityHost; }
            set { m_sAuthorityHost = value; }
        }

        public bool UseGraphAPI
        {
            get { return m_bUseGraphAPI; }
            set { m_bUseGraphAPI = value; }
        }

        public bool UseRevertChangesForUndoCheckout
        {
            get { return m_bUseRevertChangesForUndoCheckout; }
            set { m_bUseRevertChangesForUndoCheckout = value; }
        }

        public bool OverrideClientId
        {
            get { return m_bOverrideClientId; }
            set { m_bOverrideClientId = value; }
        }

        public string ClientIdOverride
        {
            get { return m_sClientIdOverride; }
            set { m_sClientIdOverride = value; }
        }

        public bool OverrideTenantId
        {
            get { return m_bOverrideTenantId; }
            set { m_bOverrideTenantId = value; }
        }

        public string TenantIdOverride
        {
            get { return m_sTenantIdOverride; }
            set { m_sTenantIdOverride = value; }
        }

        public bool RememberMe
        {
            get { return m_bRememberMe; }
            set { m_bRememberMe = value; }
        }

        /// <summary>
        /// Refreshes the list entry and tells listeners that the connection's state changed (after
        /// a login or logout made outside the connection's own list).
        /// </summary>
        public void InvokeDMSStateChanged()
        {
            // Refresh runs before listeners are told. The event is raised only when at least one
            // handler is subscribed.
            Refresh();
            DMSStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public override string DisplayName
        {
            get 
            {
                // For example, alias "Team" gives "SP Team". With an empty alias, the site is used
                // as stored, including the trailing '/' that CleanSiteName adds.
                String sName = "SP ";
                if (!String.IsNullOrEmpty(m_sSiteAlias))
                {
                    return (sName + m_sSiteAlias);
                }
                else
                {
                    return (sName + m_sSite);
                }
            }
        }

        /// <summary>
        /// Maps onto LoginAndDomainName, so the login that is stored and the one that is shown are
        /// the same value.
        /// </summary>
        public override string LoginName
        {
            get
            {
                return this.LoginAndDomainName;
            }
            set
            {
                this.LoginAndDomainName = value;
            }
        }

        public override string DisplayNameFull
        {
            get
            {
                StringBuilder sbFullName = new StringBuilder();

                // Always uses the one SharePoint label, followed by the alias or, if the alias is
                // empty, the site.
                sbFullName.Append(Properties.Resources.StrSharepoint2007);

                sbFullName.Append(" - ");

                if (!String.IsNullOrEmpty(m_sSiteAlias))
                {
                    sbFullName.Append(m_sSiteAlias);
                }
                else
                {
                    sbFullName.Append(m_sSite);
                }

                return (sbFullName.ToString());
            }
        }

        override public string Site 
        {   get { return (m_sSite); }
            // The owning factory's CleanSiteName normalises the value before it is stored. With
            // the SharePoint factory, a non-empty site therefore ends in exactly one '/'.
            set { m_sSite = DMSFactory.CleanSiteName(value); }
        }

        public override string DocumentLibrary
        {
            get { return (m_sDocumentLibrary); }
            set 
            {
                // Text containing '%' is decoded once. Then spaces and '/' are trimmed from both
                // ends, so " /Shared Documents/ " becomes "Shared Documents".
                string work = value;
                if (work.Contains("%")) // if we are in a double encoded state...
                {
                    work = Core.Utilities.WebUtil.BBUrlDecode(work, true);
                }
                m_sDocumentLibrary = work.Trim().Trim('/'); 
            }
        }

        /// <summary>
        /// Returns the site length for a match, -2 when the server test flags the file name as bad,
        /// and -1 otherwise. pPartialValue always stays -1 for this store.
        /// </summary>
        public override int GetSiteMatch(string pFilePath, bool pSkipFileCheck, out int pPartialValue)
        {
            pPartialValue = -1;
            if (pFilePath != null)
            {
                // For a store path, the three-character prefix is cut off before comparing with
                // the site.
                if (Redline.Core.DMSManager.IsADMS(pFilePath))
                {
                    pFilePath = pFilePath.Substring(3);
                }

                if (pFilePath.StartsWith(m_sSite, StringComparison.OrdinalIgnoreCase))
                {
                    // A version-history path matches only if the text before "_vti_history" equals
                    // the site exactly, including its trailing '/'. No server test is made for
                    // such paths.
                    if (DMSManager.IsSharePointVersionHistory(pFilePath))
                    {
                        pFilePath = pFilePath.Substring(0, pFilePath.IndexOf("_vti_history"));
                        if (String.Equals(pFilePath, m_sSite, StringComparison.OrdinalIgnoreCase))
                        {
                            return (m_sSite.Length);
                        }
                        return (-1);
                    }

                    // A last part without an extension is passed on as a null file name, because
                    // the name with and without extension are then equal.
                    string sFileName = System.IO.Path.GetFileName(pFilePath);
                    if (System.IO.Path.GetFileNameWithoutExtension(pFilePath) == sFileName)
                    {
                        sFileName = null;
                    }
                    // The text after the site goes to the server test together with the file name.
                    // pSkipFileCheck skips that test and accepts any path that starts with the
                    // site.
                    string sRemainder = pFilePath.Substring(this.m_sSite.Length);
                    bool bIsBadName = false;
                    
                    if (pSkipFileCheck || DMSSharePoint.TestFileMerge(this.DMS as DMSSharePoint, sFileName, sRemainder, out bIsBadName))
                    {
                        return (m_sSite.Length);
                    }
                    if (bIsBadName)
                    {
                        return (-2); // bad file name... can't open this from SharePoint
                    }
                }
            }

            return (-1);
        }
    }
}
