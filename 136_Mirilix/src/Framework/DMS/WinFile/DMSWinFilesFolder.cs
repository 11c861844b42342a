/*
 * Wraps a local folder where only GetTempFileName and Combine do work; GetTempFileName returns the
 * name unchanged. The listing and creating methods return null, and FileExists always reports
 * false.
 */
using System.IO;

namespace Mirilix.Framework.DMS.WinFile
{
    public class DMSWinFilesFolder : ADMSFolder
    {
        public DMSWinFilesFolder(ADMS pDMS, string pPath)
            : base(pDMS, pPath)
        { }

        public override string GetTempFileName(string pFileName)
        { // does nothing
            return (pFileName);
        }

        public override ADMSDocument CreateNewDocument(string pFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false)
        { // not used
            return (null);
        }

        public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
        { // not used
            return (null);
        }

        public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null)
        { // not used
            return (null);
        }

        public override ADMSFolder[] GetDMSFolders()
        { // not used
            return (null);
        }


        public override bool FileExists(string pFileName)
        { // not used
            return (false);
        }

        /// <summary>
        /// Path.Combine restarts at any rooted later segment, so ("a", "C:\b") gives "C:\b".
        /// </summary>
        public override string Combine(params string[] pPath)
        {
            return System.IO.Path.Combine(pPath);
        }
    }
}
