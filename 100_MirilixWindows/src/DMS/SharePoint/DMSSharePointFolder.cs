namespace Mirilix.Windows.DMS.SharePoint
{
    using System;
    using System.Collections.Generic;
    using DradeZa.Util;
    using Mirilix.Framework.DMS;
    using DMSDialogs = Mirilix.Framework.DMS.DMSDialogs;
    using static Mirilix.Windows.DMS.SharePoint.DMSSharePoint;

    public class DMSSharePointFolder : ADMSFolder
    {
        public DMSSharePointFolder(ADMS pDMS, string pPath) : base(pDMS, pPath)
        {
            // Reset after the base constructor so the stored path gets the prefix even when the
            // caller left it off; the check ignores case.
            m_sPath = pPath;
            if (!m_sPath.StartsWith("SP:", StringComparison.OrdinalIgnoreCase))
            {
                m_sPath = "SP:" + pPath;
            }
        }

        public override ADMSDocument CreateNewDocument(string pSourceFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false)
        {
            return (m_oDMS as DMSSharePoint).CreateDocument(this, pSourceFileName, pOverwrite, pShowErrorMsg, pHideProgress);
        }
        public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
        {
            return m_oDMS.CreateSubFolder(this, pSubFolderName, pCreateOnServer);
        }

        public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null)
        {
            return (m_oDMS as DMSSharePoint).GetDMSDocuments(this, pFilterByExt);
        }

        public override ADMSFolder[] GetDMSFolders()
        {
            return (m_oDMS as DMSSharePoint).GetDMSFolders(this);
        }

        public override bool FileExists(string pFileName)
        {
            if (pFileName.StartsWith(this.Path, StringComparison.OrdinalIgnoreCase))
            {
                pFileName = pFileName.Substring(this.Path.Length + 1);
            }
            return (m_oDMS as DMSSharePoint).DocumentExists(this, pFileName);
        }

        internal string PathNoPrefix
        {
            get
            {
                var s = this.Path;
                if (s.StartsWith("SP:", StringComparison.OrdinalIgnoreCase))
                {
                    s = s.Substring(3);
                }

                return s;
            }
        }

        internal string PathNoSite
        {
            get
            {
                var s = PathNoPrefix;
                if ((m_oDMS != null) && !string.IsNullOrEmpty(m_oDMS.SourcePath))
                {
                    // Assumes the folder path starts with the connection's source path; that many
                    // characters are removed and any slashes left at either end are trimmed.
                    s = s.Substring(m_oDMS.SourcePath.Length).Trim('/');
                }

                return s;
            }
        }

        internal string PathNoLibrary
        {
            get
            {
                var s = PathNoSite;
                try
                {
                    var indexOfAny = s.IndexOfAny(new char[] { '/', '\\' });
                    if (indexOfAny == -1)
                    {
                        // A path with no separator is just the library name, so nothing remains
                        // below the library.
                        return string.Empty;
                    }
                    s = s.Substring(indexOfAny + 1);
                }
                catch (ArgumentOutOfRangeException)
                {
                    s = string.Empty;
                }
                return s;
            }
        }

        internal string PathLibraryOnly
        {
            get
            {
                var s = PathNoSite;
                var indexOfAny = s.IndexOfAny(new char[] { '/', '\\' });
                if (indexOfAny == -1)
                {
                    return s;
                }
                s = s.Substring(0, indexOfAny);
                return s;
            }
        }

        public override string Combine(params string[] pPath)
        {
            return SpPathCombine(pPath);
        }

        public override void GetAllFilesInFolder(bool pRecursive, string pFilterByExt, List<ADMSDocument> pFiles)
        {
            // Errors are reported rather than thrown, so pFiles may hold only the files gathered
            // before the failure.
            DMSDialogs.DialogSharePointProgress.RunProgress(() =>
            {
                try
                {
                    DoGetAllFilesInFolder(pRecursive, pFilterByExt, pFiles);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }, false);
        }
    }
}
