/*
 * Keeps the settings of one ProjectWise connection. LoadData and SaveData copy each field to and
 * from the preferences under the connection's index. The display properties build short and long
 * labels from the factory's registry key and the site. GetSiteMatch scores how well a file path
 * belongs to this connection. Only the key "ProjectWise XM" gets the XM wording, and every other
 * key gets the v8i text. DisplayName and the first match test read m_sSite directly, so the site
 * must be loaded or set before they are used.
 */
using System;
using System.Text;

using Mirilix;
using DradeZa;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.ProjectWise
{
    public class DMSProjectWiseConfig : ADMSConfig
    {
        public DMSProjectWiseConfig(int pIndex, ADMSFactory pDMSFactory, bool pLoadFromPreferences)
            : base(pIndex, pDMSFactory, pLoadFromPreferences)
        { }

        /// <summary>
        /// Reads every setting for slot m_iIndex. This store keeps no hidden library, so that field
        /// is always cleared to null.
        /// </summary>
        public override void LoadData()
        {
            m_sSite = APreferences.Keg.DMSItemSiteGet(m_iIndex);
            m_sDocumentLibrary = APreferences.Keg.DMSItemDocumentLibraryGet(m_iIndex);
            m_sSiteAlias = APreferences.Keg.DMSItemSiteAliasGet(m_iIndex);
            m_sHiddenLibrary = null;
            m_sLastAccessedFolder = APreferences.Keg.DMSItemLastAccessedFolderGet(m_iIndex);
            m_sLoginName = APreferences.Keg.DMSItemLoginNameGet(m_iIndex);
            m_sPassword = APreferences.Keg.DMSItemPasswordGet(m_iIndex);
            m_bCertificateAuthentication = APreferences.Keg.DMSItemCertificateAuthenticationGet(m_iIndex);
            m_bClaimsSupported = APreferences.Keg.DMSItemClaimsSupportedGet(m_iIndex);
            m_bCheckoutOnOpen = APreferences.Keg.DMSItemCheckoutOnOpenGet(m_iIndex);
            m_bCheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinksGet(m_iIndex);
        }
        /// <summary>
        /// Writes the factory's RegKey alongside the same fields LoadData reads. The hidden library
        /// is not written.
        /// </summary>
        public override void SaveData()
        {
            APreferences.Keg.DMSItemRegKeySet(m_iIndex, m_oDMSFactory.RegKey);
            APreferences.Keg.DMSItemSiteSet(m_iIndex, m_sSite);
            APreferences.Keg.DMSItemDocumentLibrarySet(m_iIndex, m_sDocumentLibrary);
            APreferences.Keg.DMSItemSiteAliasSet(m_iIndex, m_sSiteAlias);
            APreferences.Keg.DMSItemLastAccessedFolderSet(m_iIndex, m_sLastAccessedFolder);
            APreferences.Keg.DMSItemLoginNameSet(m_iIndex, m_sLoginName);
            APreferences.Keg.DMSItemPasswordSet(m_iIndex, m_sPassword);
            APreferences.Keg.DMSItemCertificateAuthenticationSet(m_iIndex, m_bCertificateAuthentication);
            APreferences.Keg.DMSItemClaimsSupportedSet(m_iIndex, m_bClaimsSupported);
            APreferences.Keg.DMSItemCheckoutOnOpenSet(m_iIndex, m_bCheckoutOnOpen);
            APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinksSet(m_iIndex, m_bCheckoutOnOpenFromHyperlinks);
        }

        public override string DisplayName
        {
            get 
            {
                // Drops the site text up to and including its first ':'. For example, site
                // "ws:plans" under key "ProjectWise XM" gives "V8xm plans", and under any other
                // key it gives "V8i plans". A site without ':' is used whole. m_sSite must not be
                // null here.
                switch (m_oDMSFactory.RegKey)
                {
                    case "ProjectWise XM":
                        {
                            int pos = m_sSite.IndexOf(":");
                            if (pos > -1)
                            {
                                return ("V8xm " + m_sSite.Substring(pos + 1));
                            }
                            else
                            {
                                return ("V8xm " + m_sSite);
                            }
                        }
                    case "ProjectWise v8i":
                    default:
                        {
                            int pos = m_sSite.IndexOf(":");
                            if (pos > -1)
                            {
                                return ("V8i " + m_sSite.Substring(pos + 1));
                            }
                            else
                            {
                                return ("V8i " + m_sSite);
                            }
                       }
                }
            }
        }

        public override string DisplayNameFull
        {
            get 
            {
                // Joins the version label from resources, " - ", and the alias. The site is used
                // instead when the alias is null or empty.
                StringBuilder sbFullName = new StringBuilder();
                switch (m_oDMSFactory.RegKey)
                {
                    case "ProjectWise XM":
                        sbFullName.Append(Properties.Resources.StrProjectWiseV8XM);
                        break;
                    case "ProjectWise v8i":
                    default:
                        sbFullName.Append(Properties.Resources.StrProjectWiseV8i);
                        break;
                }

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

        /// <summary>
        /// Returns the length of m_sSite when the path starts with it, otherwise -1. pPartialValue
        /// is set only for "PW:" paths whose data source part appears in the site, and even then
        /// the method returns -1, so callers must read both outputs.
        /// </summary>
        public override int GetSiteMatch(string pFilePath, bool pSkipFileCheck, out int pPartialValue)
        {
            pPartialValue = -1;
            if (pFilePath != null)
            {
                string sPrefix = "";
                // For a store path, the three-character prefix is kept upper-cased and cut off,
                // together with a leading pair of slashes. For example, "PW:\\ws:dt\a.dgn" becomes
                // "ws:dt\a.dgn".
                if (Redline.Core.DMSManager.IsADMS(pFilePath))
                {
                    sPrefix = pFilePath.Substring(0, 3).ToUpper();
                    pFilePath = pFilePath.Substring(3);
                    if (pFilePath.StartsWith(@"\\") || pFilePath.StartsWith(@"//"))
                    {// special case to keep PW2004 happy keep seeing "\\ws:"
                        pFilePath = pFilePath.Substring(2); // removing "\\"
                    }
                }

                // If the Site as passed in from PW matches our cache, return the length.  This skips the Datasource search which can be very slow
                if (!String.IsNullOrEmpty(m_sSite) && pFilePath.StartsWith(m_sSite, StringComparison.OrdinalIgnoreCase))
                {
                    // The comparison ignores case, so site "WS:DT" matches "ws:dt\a.dgn" and
                    // returns 5.
                    return m_sSite.Length;
                }

                // Only the first path segment is compared here. "ws:dt\a.dgn" is cut to "ws:dt"
                // and split at ':', and if the site contains "dt", pPartialValue becomes 2. If the
                // first segment has no '\' after it, or contains no ':', the method returns -1 and
                // pPartialValue stays -1.
                if (sPrefix == "PW:")
                { // possible could be the same datasource in different PW servers, checking for similarity
                    int nSlash = pFilePath.IndexOf('\\');
                    if (nSlash == -1) // pFilePath only have a single folder, which is the database for PW
                        return -1;// no match
                    pFilePath = pFilePath.Substring(0, nSlash);//cut off any thing after the syntax should be ws:dt
                    nSlash = pFilePath.IndexOf(':');
                    if (nSlash == -1) // should not happen, wrong formatting
                        return -1;// no match
                    string[] pathNodes = pFilePath.Split(':');
                    if (pathNodes.Length > 1 && Site.Contains(pathNodes[1]))
                    {
                        pPartialValue = pathNodes[1].Length;
                    }
                }
            }

            return -1;
        }
    }
}
