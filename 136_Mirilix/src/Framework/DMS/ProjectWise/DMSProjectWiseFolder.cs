/*
 * Represents a folder in a DMSProjectWise connection. The path is stored with a PW: prefix
 * alongside the project ID, and document, subfolder and existence calls are passed to the
 * connection cast to DMSProjectWise. The other members convert paths. GetLocalPath appends the
 * project and document IDs to a file path, and EndPathMatches compares a path's folder part with
 * this folder. GetProjectWisePath and ProjectWisePath strip the prefix, leading backslashes, the
 * first path segment and a leading Documents folder.
 */
using System;

namespace Mirilix.Framework.DMS.ProjectWise
{
    public class DMSProjectWiseFolder : ADMSFolder
    {
        private int m_iProjectID;

        public DMSProjectWiseFolder(ADMS pDMS, int pProjectID, string pPath)
            : base(pDMS, pPath)
        {
            // Path.Combine returns pPath alone when it is rooted. For example, SourcePath Srv\Data
            // and pPath Proj\Docs give PW:Srv\Data\Proj\Docs once the prefix below is added.
            m_sPath = System.IO.Path.Combine(m_oDMS.SourcePath, pPath);
            if (!m_sPath.StartsWith("PW:", StringComparison.OrdinalIgnoreCase))
            {
                m_sPath = "PW:" + m_sPath;
            }
            m_iProjectID = pProjectID;
        }

        public override ADMSDocument CreateNewDocument(string pLocalFilePath, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false)
        {
            // The cast assumes the folder belongs to a DMSProjectWise connection, and the
            // hide-progress flag is not passed on.
            return (m_oDMS as DMSProjectWise).CreateDocument(this, pLocalFilePath, pOverwrite, pShowErrorMsg);
        }

        public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
        {
            return m_oDMS.CreateSubFolder(this, pSubFolderName, pCreateOnServer);
        }

        public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null)
        {
            return (m_oDMS as DMSProjectWise).GetDocuments(this, pFilterByExt);
        }

        public override ADMSFolder[] GetDMSFolders()
        {
            return (m_oDMS as DMSProjectWise).GetSubFolders(this);
        }

        public override bool FileExists(string pFileName)
        {
            // they can either pass us just a file name, or a full path
            // if it starts with our path, we need to strip it off
            if (pFileName.StartsWith(this.Path, StringComparison.OrdinalIgnoreCase))
                pFileName = pFileName.Substring(this.Path.Length + 1);

            // With Path PW:A\B, the input PW:A\B\f.pdf is reduced to f.pdf before the lookup.
            return (m_oDMS as DMSProjectWise).DocumentExists(this, pFileName);
        }

        // internal
        internal string GetLocalPath(int pDocumentID, string pFileName)
        {
            // Appends .project,document to the file name. Folder PW:A\B, file x.pdf, project 12
            // and document 34 give PW:A\B\x.pdf.12,34. Only the file-name part of pFileName is
            // used.
            var sPath = System.IO.Path.Combine(this.Path, System.IO.Path.GetFileName(pFileName)) + '.' + m_iProjectID.ToString() + ',' + pDocumentID.ToString();
            return sPath;
        }

        internal bool EndPathMatches(string pPath)
        {
            if (!string.IsNullOrEmpty(pPath))
            {
                // Takes the folder part before the last slash or backslash. For Proj\Docs\f.pdf it
                // tests whether this folder's path ends with Proj\Docs, ignoring case. An empty,
                // null or separator-free path gives false.
                var idx = pPath.LastIndexOfAny(new char[] { '\\', '/' });
                if (idx > -1)
                {
                    string testpath = pPath.Substring(0, idx);
                    return m_sPath.EndsWith(testpath, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        internal static string GetProjectWisePath(string pPath)
        {
            var path = pPath;

            // Example: PW:\Srv:DS\Documents\Proj\Sub loses the prefix, the single leading
            // backslash, the first segment Srv:DS and then Documents\, leaving Proj\Sub. A path
            // with no backslash after its first segment gives an empty string.
            if (path.StartsWith("PW:", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(3);
            }

            if (path.StartsWith("\\\\"))
            {
                path = path.Substring(2);
            }
            else if (path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }

            var idx = path.IndexOf("\\");
            if (idx == -1)
            {
                return string.Empty;
            }

            path = path.Substring(idx + 1);

            // Ten is the length of Documents\ including its backslash.
            if (path.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                path = path.Substring(10);

            return path;
        }

        internal string ProjectWisePath
        {
            get
            {
                // Same steps as GetProjectWisePath, applied to this folder's own path.
                var path = this.Path;

                if (path.StartsWith("PW:", StringComparison.OrdinalIgnoreCase))
                {
                    path = path.Substring(3);
                }

                if (path.StartsWith("\\\\"))
                {
                    path = path.Substring(2);
                }
                else if (path.StartsWith("\\"))
                {
                    path = path.Substring(1);
                }

                var idx = path.IndexOf("\\");
                if (idx == -1)
                {
                    return string.Empty;
                }

                path = path.Substring(idx + 1);

                if (path.StartsWith("Documents\\", StringComparison.OrdinalIgnoreCase))
                    path = path.Substring(10);

                return path;
            }
        }

        public override string Combine(params string[] pPath)
        {
            // Plain file-system joining with no handling of the PW: prefix.
            return System.IO.Path.Combine(pPath);
        }

        public int ProjectID
        {
            get { return m_iProjectID; }
        }
    }
}
