using System.IO;
using DradeZa;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DMS.WinFile
{
    public class DMSWinFilesFolder : ADMSFolder
    {
        /// <summary>
        /// A wrapper for a WinFiles folder
        /// </summary>
        /// <param name="pDMS"></param>
        /// <param name="pPath"></param>
        public DMSWinFilesFolder(ADMS pDMS, string pPath)
            : base(pDMS, pPath)
        {
        }

        /// <summary>
        /// Returns a temporary file name on the local drive (this is redundant for WinFiles but is used by other DMSs)
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        public override string GetTempFileName(string pFileName)
        {
            // Local files need no staging copy, so the name is returned unchanged.
            return pFileName;
        }

        /// <summary>
        /// The remaining folder operations return null or false, so callers must check for null
        /// before using the result. FileExists always reports false, whatever is on disk.
        /// </summary>
        public override ADMSDocument CreateNewDocument(string pFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress=false)
        {
            return null;
        }

        public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
        {
            return null;
        }

        public override ADMSDocument[] GetDMSDocuments(string pFilterByExt=null)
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

        public override string Combine(params string[] pPath)
        {
            // Same rule as Path.Combine: a rooted segment discards everything before it, and a
            // null array or element throws.
            return System.IO.Path.Combine(pPath);
        }
    }
}
