/*
 * Defines the base for one document-management connection. Initialize binds a subclass to its
 * configuration, the DMSState property reports its progress, and subclasses supply the dialogs and
 * the file, folder and login operations as overrides. Setting DMSState sends the change out in a
 * fixed order: the configuration's list entry is refreshed, then the main display is refreshed
 * unless the program is closing, then the DMS manager is told. Logout asks the manager for
 * permission before the subclass's LogoutInternal runs. DMSManager and ParentForm are read through
 * the configuration, so they need Initialize to have run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Framework.DMS
{
    public abstract class ADMS
    {
        /// <summary>
        /// Null from construction until Initialize. The manager and the parent form are both
        /// reached through this configuration.
        /// </summary>
        protected ADMSConfig m_oDMSConfig;
        private DMSState _DMSState;

        public ADMS()
        {
            m_oDMSConfig = null;
        }

        public virtual void Initialize(ADMSConfig pDMSConfig)
        {
            m_oDMSConfig = pDMSConfig;
            // Assigned through the property, not the field, so the configuration's list entry, the
            // display and the manager learn of the starting state at once.
            DMSState = DMSState.start;
        }

        public abstract bool Login();

        public DMSManager DMSManager
        {
            get
            {
                return m_oDMSConfig.DMSManager;
            }
        }

        /// <summary>
        /// Configuration we're logged into
        /// </summary>
        public ADMSConfig DMSConfig
        {
            get
            {
                return m_oDMSConfig;
            }
        }

        public DMSState DMSState
        {
            get
            {
                return this._DMSState;
            }
            set
            {
                // The field is set before the refreshes because ADMSConfig.Refresh reads this
                // state to pick its status text.
                this._DMSState = value;
                if (m_oDMSConfig != null)
                {
                    m_oDMSConfig.Refresh();
                }
                if (Redline.Core != null)
                {
                    if (!Redline.Core.Closing)
                    {
                        Redline.Core.RefreshDisplay();
                    }
                }
                this.DMSManager.DoDMSStateUpdate(this);
            }
        }

        /// <summary>
        /// Determines whether files should be downloaded silently.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [download files silently]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool ShouldDownloadFilesSilently
        {
            // The base ignores the value; only an overriding setter acts on it.
            set { }
        }

        public virtual int Flags
        {
            // Write-only like the property above; the base discards the value.
            set { }
        }

        /// <summary>
        /// The base never reports a cancelled login.
        /// </summary>
        public virtual bool CanceledLogin
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Logs out.
        /// </summary>
        /// <returns>Returns true if logout is sucessfull, i.e.  the user is logged out of the document managment system.</returns>
        public async Task<bool> Logout()
        {
            // The manager decides whether logout may go ahead. On false the method returns false
            // and LogoutInternal is never called.
            var bRetVal = this.DMSManager.DoCanLogout(this);

            if (bRetVal)
            {
                return await LogoutInternal();
            }
            else
            {
                return bRetVal;
            }
        }

        protected abstract Task<bool> LogoutInternal();

        public abstract DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension = "", bool pIsBatchOpen = false);

        public abstract DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig);

        public abstract DialogResult SaveAsDlg(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSConfig, string pCustomExtension = "");

        public abstract Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, bool pActivateDocument = true);

        public abstract ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut);

        public virtual bool WorkingOffline
        {
            get
            {
                return false;
            }
        }

        public virtual ADMSDocument OpenAsDMSDocument(string pFilePathLocal)
        {
            // By default, opening as a document is only a lookup of the document already known for
            // that local path.
            return FindDMSDocument(pFilePathLocal);
        }

        public abstract void OpenNonPDFFile(string pFilePath, bool pCheckout);

        public abstract ADMSDocument FindDMSDocument(string pFilePathLocal);

        public abstract ADMSDocument CheckOut(string pDMSFilePath, bool pSharePointReadonlyFlag = true);

        public virtual List<ADMSDocument> OpenFileDMSMultipleDocuments(List<string> pFilePaths, out bool pUserCancelled)
        {
            // The base does not open several documents at once: it reports no cancellation and
            // returns null, so callers must handle a null list.
            pUserCancelled = false;
            return null;
        }

        public abstract ADMSFolder CreateFolder(string pPath, bool pCreateOnServer);

        public abstract ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, string pSubFolder, bool pCreateOnServer);

        public abstract void Uninitialize();

        public abstract string SourcePath { get; }

        public virtual void ClearFileInformationCache()
        {
        }

        public abstract DMSHyperlinkMode HyperlinkMode { get; }

        public abstract string BuildFullPath(string pURL);

        public virtual string DownloadTemplate(string pFilePath)
        {
            // The base downloads nothing and returns an empty string.
            return string.Empty;
        }

        public System.Windows.Forms.IWin32Window ParentForm
        {
            get
            {
                return m_oDMSConfig.DMSManager.ParentForm;
            }
        }

        internal virtual string FormatURIPath(string pPath)
        {
            // Returns the path unchanged unless a subclass overrides it.
            return pPath;
        }

        public abstract DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig);

        /// <summary>
        /// Offers to switch to the project or server that the file path names. Only project stores
        /// prompt; the others show nothing and return false.
        /// </summary>
        /// <returns>Whether a prompt was displayed.</returns>
        public virtual bool PromptToSwitchProject(string pFilePath)
        {
            return false;
        }
    }
}
