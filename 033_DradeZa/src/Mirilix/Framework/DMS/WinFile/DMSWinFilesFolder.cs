/*
 * Provides an ADMSFolder implementation whose only real work is local path handling: the
 * constructor hands the DMS and path to the base class, temp file names pass through untouched,
 * and path segments are joined with System.IO.
 */
using System.IO;

namespace Mirilix.Framework.DMS.WinFile
{
    public class DMSWinFilesFolder: ADMSFolder
    {
        public DMSWinFilesFolder(ADMS pDMS, string pPath): base(pDMS, pPath)
        {
            
        }

        /// <summary>
        /// The name comes back exactly as given, so callers get no separate temporary copy or
        /// renamed path.
        /// </summary>
        public override string GetTempFileName(string pFileName)
        {
            return pFileName;
        }

        public override ADMSDocument CreateNewDocument(string pFileName, bool pOverwrite, bool pShowErrorMsg)
        {
            return null;
        }

        public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
        {
            return null;
        }

        public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null)
        {
            return null;
        }

        public override ADMSFolder[] GetDMSFolders()
        {
            return null;
        }

        public override bool FileExists(string pFileName)
        {
            return false;
        }

        /// <summary>
        /// Path.Combine throws on a null segment, and a rooted later segment discards everything
        /// before it, e.g. ("C:\a", "D:\b") gives "D:\b".
        /// </summary>
        public override string Combine(params string[] pPath)
        {
            return Path.Combine(pPath);
        }
    }
}
