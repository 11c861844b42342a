using Mirilix.Framework.Redline;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DradeZa.DocumentManagementSystems
{
    /// <summary>
    /// Abstract class: Bridge connecting Redline Core to a Document Management System
    /// Go to <see cref="ADMS"/> and Derived classes for implementation details.
    /// </summary>
    public abstract class ADMSBridge
    {
        #region Constructor
        /// <summary>
        /// Each back end derives from this and is chosen by ADMSItem.DMS according to the item's
        /// type.
        /// </summary>
        protected ADMSBridge()
        {
        }
        #endregion Constructor
        #region Abstract Methods
        /// <summary>
        /// Logs the user into the Document Management System.
        /// </summary>
        /// <returns>True if the operation succeeded.</returns>
        public abstract bool Login();

        /// <summary>
        /// Logs the user out of the Document Management System.
        /// </summary>
        /// <returns>True if the operation succeeded.</returns>
        public abstract bool LogoutInternal();

        /// <summary>
        /// Opens the Open file dialog.
        /// </summary>
        /// <returns></returns>
        public abstract DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList);

        /// <summary>
        /// Opens the Save As dialog.
        /// </summary>
        /// <returns></returns>
        public abstract DialogResult SaveAsDlg(Document pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument);

        /// <summary>
        /// Opens an DMS file.
        /// </summary>
        /// <param name="pFilePath">File full path.</param>
        /// <returns>An open document.</returns>
        public abstract Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore);
                    
        /// <summary>
        /// Checks if the path points to a DMS file.
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns>True if ADMS path, False if it is not.</returns>
        public abstract ADMSDocument IsDMSDocument(string pFilePath);

        /// <summary>
        /// Checks out a document.
        /// </summary>
        /// <param name="pDMSFilePath">DMS file</param>
        /// <returns></returns>
        public abstract ADMSDocument CheckOut(string pDMSFilePath);

        /// <summary>
        /// Initializes the Document Management System.
        /// </summary>
        /// <param name="pDMSItem">Document Management System item.</param>
        public abstract void Initialize(ADMSItem pDMSItem);

        ///<summary>
        ///Uninitialize the Document Management System. Called when Mirilix closes.
        ///</summary>
        public abstract void Uninitialize();

        /// <summary>
        /// Full file path name.
        /// </summary>
        public abstract string SourcePath { get; }
        #endregion Abstract Methods
        #region Class Methods

        /// <summary>
        /// Opens a file that is not a PDF from the document management system, checking it out when
        /// pCheckout is set.
        /// </summary>
        public abstract void OpenNonPDFFile(string pFilePath, bool pCheckout);
        /// <summary>
        /// Opens the path as a document management file and returns its ADMSDocument instead of an
        /// open Document.
        /// </summary>
        public abstract ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut);

        #endregion Class Methods
    }
}
