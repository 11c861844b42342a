using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using System.Threading.Tasks;
using Mirilix.Framework.DMS;


namespace Mirilix.Windows.DMS.WinFile
{
    /// <summary>
    /// Local file system exposed as a DMS source. Only folder creation, path building and document
    /// folder lookup do real work here; the remaining members throw NotImplementedException.
    /// </summary>
    public class DMSWinFiles : ADMS
    {
        /// <summary>
        /// Shared with DMSWinFilesFactory.RegKey, so changing it changes the key this source is
        /// identified by in configuration.
        /// </summary>
        public const string REG_KEY = "WinFiles";
        private static DMSWinFiles m_oInstance;

        /// <summary>
        /// Singleton instance to DMSWinFiles
        /// </summary>
        public static ADMS Instance
        {
            get
            {
                // Lazy creation with no lock: two threads reaching this check at the same moment
                // can each construct an instance, so first access belongs on one thread.
                if (m_oInstance == null) { m_oInstance = new DMSWinFiles(); }
                return m_oInstance;
            }
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        private DMSWinFiles() { }

        /// <summary>
        /// Log into a DMS. Returns false if login is cancelled or invalid
        /// </summary>
        /// <returns></returns>
        public override bool Login()
        {
            // Every member that throws here fails at run time when called, so callers must reach
            // this source only through the members that return.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Logout of the DMS. Returns false if logout fails
        /// </summary>
        protected override Task<bool> LogoutInternal()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a file dialog for the DMS to open a given file
        /// </summary>
        /// <param name="pInitialDirectory"></param>
        /// <param name="pReadOnly"></param>
        /// <param name="pMultiSelect"></param>
        /// <param name="pDMSFileFilter"></param>
        /// <param name="pDMSDocumentList"></param>
        /// <param name="pDMSConfig"></param>
        /// <param name="pCustomExtension"></param>
        /// <returns></returns>
        public override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension, bool pIsBatchOpen = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a folder browsing dialog for the DMS to open a given folder
        /// </summary>
        /// <param name="pInitialDMSFolder"></param>
        /// <param name="pTitle"></param>
        /// <param name="pDMSFolder"></param>
        /// <param name="pDMSConfig"></param>
        /// <returns></returns>
        public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a folder browsing dialog for the DMS to open a given folder
        /// </summary>
        /// <param name="pInitialDMSFolder"></param>
        /// <param name="pTitle"></param>
        /// <param name="pDMSFolder"></param>
        /// <param name="pDMSConfig"></param>
        /// <returns></returns>
        public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolder, out ADMSConfig pDMSConfig)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a dialog for a 'Save As' for the given document
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="pFileName"></param>
        /// <param name="pPromptOverwrite"></param>
        /// <param name="pUseDocumentNameForOverwrite"></param>
        /// <param name="pUseActive"></param>
        /// <param name="pDMSFileFilter"></param>
        /// <param name="pDMSDocument"></param>
        /// <param name="pDMSConfig"></param>
        /// <param name="pCustomExtension"></param>
        /// <returns></returns>
        public override DialogResult SaveAsDlg(IDMSSaveable pDocument, string pFileName,
            bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive,
            DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument,
            out ADMSConfig pDMSConfig,
            string pCustomExtension = "")
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a PDF file from the DMS
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pCheckOut"></param>
        /// <param name="dore"></param>
        /// <param name="pOverrideDocuments"></param>
        /// <param name="pActivateDocument"></param>
        /// <returns></returns>
        public override DradeZa.Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, bool pActivateDocument = true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a PDF file from the DMS
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pCheckOut"></param>
        /// <returns></returns>
        public override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Opens a non-pdf file from the DMS
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pCheckout"></param>
        public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an ADMSDocument instance for a given file
        /// </summary>
        public override ADMSDocument FindDMSDocument(string pFilePathLocal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks out a given DMS file
        /// </summary>
        /// <param name="pDMSFilePath"></param>
        /// <param name="pSharePointReadonlyFlag"></param>
        /// <returns></returns>
        public override ADMSDocument CheckOut(string pDMSFilePath, bool pSharePointReadonlyFlag = true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Uninitialize the WinFiles DMS
        /// </summary>
        public override void Uninitialize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// On-line path to DMS Source
        /// </summary>
        public override string SourcePath
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Creates a given DMSFolder instance from a file path
        /// </summary>
        public override ADMSFolder CreateFolder(string pPath, bool pCreateOnServer)
        {
            // The existence check is skipped when pCreateOnServer is false, so the returned folder
            // may name a directory that does not exist. CreateDirectory also creates missing
            // parent directories.
            if (pCreateOnServer && !System.IO.Directory.Exists(pPath))
                System.IO.Directory.CreateDirectory(pPath);
            // The path is wrapped exactly as passed, without normalising or validating it.
            return new DMSWinFilesFolder(this, pPath);
        }

        /// <summary>
        /// Creates a given DMSFolder instance from sub folder
        /// </summary>
        public override ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, string pSubFolder, bool pCreateOnServer)
        {
            // If pSubFolder is rooted, Path.Combine discards the parent path and the result is
            // pSubFolder alone. For example, "C:\a" with "b" gives "C:\a\b", but with "D:\b" gives
            // "D:\b".
            string fullPath = System.IO.Path.Combine(pParentDMSFolder.Path, pSubFolder);
            // The same rule applies as in CreateFolder: nothing is created on disk unless
            // pCreateOnServer is true.
            if (pCreateOnServer && !System.IO.Directory.Exists(fullPath))
                System.IO.Directory.CreateDirectory(fullPath);
            return new DMSWinFilesFolder(this, fullPath);
        }

        /// <summary>
        /// What features this DMS supports regarding hyperlink handling
        /// Specifically, returns if account information is required in hyperlinks and if resolving is used
        /// </summary>
        public override DMSHyperlinkMode HyperlinkMode
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Builds a full path to the source given a relative path
        /// </summary>
        /// <param name="pURL">Only relative path</param>
        /// <returns></returns>
        public override string BuildFullPath(string pURL)
        {
            // Local paths are already complete, so the input is returned unchanged; a relative
            // path stays relative.
            return pURL;
        }
    }
}
