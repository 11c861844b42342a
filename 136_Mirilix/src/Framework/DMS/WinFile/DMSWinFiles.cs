/*
 * Provides one shared connection object for plain file-system folders. Login, logout, every
 * dialog, opening, lookup, checkout, Uninitialize, SourcePath and HyperlinkMode all throw
 * NotSupportedException, so callers can use it only for folders and paths. CreateFolder and
 * CreateSubFolder build DMSWinFilesFolder objects over local paths, creating the directory first
 * when asked. BuildFullPath returns its input.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Framework.DMS.WinFile
{
    /// <summary>
    /// A pseudo class to get us to the winfile implementation which is unique to other DMS's
    /// </summary>
    public class DMSWinFiles : ADMS
    {
        public const string REG_KEY = "WinFiles";

        /// <summary>
        /// Created on the first read of Instance and reused after that; the private constructor
        /// leaves Instance as the only way to get one.
        /// </summary>
        private static DMSWinFiles m_Instance;

        public static ADMS Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new DMSWinFiles();
                }

                return m_Instance;
            }
        }

        private DMSWinFiles()
        {
        }

        public override bool Login()
        {
            throw new NotSupportedException();
        }

        protected override Task<bool> LogoutInternal()
        {
            throw new NotSupportedException();
        }

        public override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension = "", bool pIsBatchOpen = false)
        {
            throw new NotSupportedException();
        }

        public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
        {
            throw new NotSupportedException();
        }

        public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig)
        {
            throw new NotSupportedException();
        }

        public override DialogResult SaveAsDlg(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSConfig, string pCustomExtension = "")
        {
            throw new NotSupportedException();
        }

        public override Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, bool pActivateDocument = true)
        {
            throw new NotSupportedException();
        }

        public override ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut)
        {
            throw new NotSupportedException();
        }

        public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
            throw new NotSupportedException();
        }

        public override ADMSDocument FindDMSDocument(string pFilePathLocal)
        {
            throw new NotSupportedException();
        }

        public override ADMSDocument CheckOut(string pDMSFilePath, bool pSharePointReadonlyFlag = true)
        {
            throw new NotSupportedException();
        }

        public override void Uninitialize()
        {
            throw new NotSupportedException();
        }

        public override string SourcePath
        {
            get { throw new NotSupportedException(); }
        }

        public override ADMSFolder CreateFolder(string pPath, bool pCreateOnServer)
        {
            // Creates the directory only when asked and only if it is missing;
            // Directory.CreateDirectory also creates any missing parents. The folder object is
            // returned whether or not anything was created.
            if (pCreateOnServer && !System.IO.Directory.Exists(pPath))
                System.IO.Directory.CreateDirectory(pPath);

            return new DMSWinFilesFolder(this, pPath);
        }

        public override ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, string pSubFolder, bool pCreateOnServer)
        {
            // The new path is the parent's Path joined with the subfolder name. A rooted
            // pSubFolder replaces the parent path entirely, as Path.Combine does.
            var newFolder = System.IO.Path.Combine(pParentDMSFolder.Path, pSubFolder);

            if (pCreateOnServer && !System.IO.Directory.Exists(newFolder))
                System.IO.Directory.CreateDirectory(newFolder);

            return new DMSWinFilesFolder(this, newFolder);
        }

        public override DMSHyperlinkMode HyperlinkMode
        {
            get { throw new NotSupportedException(); }
        }

        public override string BuildFullPath(string pURL)
        {
            // Local paths need no expansion, so the input comes back unchanged.
            return pURL;
        }
    }
}
