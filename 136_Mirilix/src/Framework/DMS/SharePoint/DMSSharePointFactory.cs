/*
 * Registers and describes the single SharePoint store type. It builds DMSSharePointConfig settings
 * and DMSSharePoint connections, and recognises "SP:" paths for display names and file names. It
 * also normalises site text through CleanSiteName, which the config's Site setter calls. One
 * factory serves every SharePoint connection, and it offers the document library and alias fields
 * as well as the site.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix;
using DradeZa;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.SharePoint
{
    public class DMSSharePointFactory : ADMSFactory
    {
        static  public void Register()
        {
            DMSManager dms = DMSManager.Get();
            dms.RegisterFactory(new DMSSharePointFactory(dms));
        }

        public DMSSharePointFactory(DMSManager pDMSManager)
            : base(pDMSManager, 1.0f, 2.0f)
        {
        }
        public override string Prefix { get { return ("SP:"); } }
        public override string RegKey { get { return ("SharePoint2007"); } }
        public override string DisplayName { get { return (Properties.Resources.StrSharepoint2007); } }
        public override bool CanCreateMoreThanOne { get { return (true); } }
        public override bool SelectionIntegration { get { return (true); } }
        public override bool ToolbarIntegration { get { return (APreferences.Keg.DMSToolbarIntegrationOnly); } }
        public override bool SupportSingleDialogForMultipleConfigs { get { return (true); } }
        public override bool UseDocLibrary { get { return (true); } }
        public override bool UseAlias { get { return (true); } }

        /// <summary>
        /// Reads and writes the base class field directly.
        /// </summary>
        public override bool CacheListsFlag
        {
            get { return m_bCacheListsFlag; }
            set { m_bCacheListsFlag = value; }
        }

        public override ADMSConfig CreateDMSConfig(int pIndex, bool pLoadFromPreferences)
        {
            return (new DMSSharePointConfig(pIndex, this, pLoadFromPreferences));
        }

        public override ADMS CreateDMS(ADMSConfig pDMSConfigItem)
        {
            if (pDMSConfigItem is DMSSharePointConfig)
            {
                ADMS dmsSharePoint = new DMSSharePoint();
                dmsSharePoint.Initialize(pDMSConfigItem);
                return (dmsSharePoint);
            }
            return (null);
        }

        /// <summary>
        /// The display path is the full "SP:" path, unchanged, matched in any case. Any other path
        /// gives null.
        /// </summary>
        public override string GetDisplayFilePath(string pFilePath)
        {
            if ((!String.IsNullOrEmpty(pFilePath)) && (pFilePath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase)))
            {
                return (pFilePath);
            }
            return (null);
        }

        /// <summary>
        /// Returns the text after the last '/' or '\' of an "SP:" path. It gives null for other
        /// paths, or when there is no separator.
        /// </summary>
        public override string GetFileName(string pFilePath)
        {
            if ((!String.IsNullOrEmpty(pFilePath)) && (pFilePath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase)))
            {
                int nNameStart = pFilePath.LastIndexOfAny(new char[] { '/', '\\' });
                if (nNameStart > -1)
                {
                    return (pFilePath.Substring(nNameStart + 1));
                }
            }
            return (null);
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Any other input comes back ending in exactly
        /// one '/'.
        /// </summary>
        public override string CleanSiteName(string pNewSite)
        {
            if (!String.IsNullOrEmpty(pNewSite))
            {
                // Backslashes after "http:" or "https:" are rewritten to "//", but only when the
                // text contains a doubled backslash somewhere.
                if (pNewSite.Contains(@"\\"))
                {
                    pNewSite = pNewSite.Replace(@"http:\\", @"http://");
                    pNewSite = pNewSite.Replace(@"https:\\", @"https://");
                }

                // if the path is encoded, decode it before doing work on it...
                if (pNewSite.Contains("%"))
                {
                    pNewSite = Core.Utilities.WebUtil.BBUrlDecode(pNewSite, true); 
                }

                // Trimming happens after decoding. For example, "sites/team//" loses its trailing
                // slashes to become "sites/team", then gets one added back as "sites/team/".
                pNewSite = pNewSite.Trim();
                pNewSite = pNewSite.TrimEnd('/'); // Using / instead of \.  (Both work, but / works better since we'll be using a URL and converting to \ for file paths
                // Sharepoint always gives a reference to /Lists/List%20Name/How%20are%20you.pdf where there are no subfolders, so there must be a '/'.  However, it
                // Also refuses to navigate there if there is a trailing '/'.  Result, all Sharepoint string should end with '/' (It preclused files ending in '/')
                pNewSite += '/';
            }
            return (pNewSite);
        }

        public override string GetBlankSiteErrorMessage()
        {
            return (Properties.Resources.ErrMsgEnterSharePointSite);
        }
    }
}
