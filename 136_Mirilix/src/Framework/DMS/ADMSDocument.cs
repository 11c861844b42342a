using System.Linq;
using System.IO;

using Mirilix;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;

namespace Mirilix.Framework.DMS
{
    /// <summary>
    /// This is designed to be the interface between a abstract dms document type and the C# document object
    /// 
    /// </summary>
    public abstract class ADMSDocument : Mirilix.Framework.DocComponents.IDocComponentFactoryProvider, IDocumentSource
    {
        protected ADMS m_oDMS; // The DMS provider for this document (this class is just an abstract base)
        protected Document m_oDocument; // The C# document object (this class is just a way to lie about the real file location and do special actions)
        protected string m_sLocalPath; // The fallback full path to the document (most DMS's keep a local copy with the full path) This provides direct access to that fallback
        protected bool m_bNewDocument; // This is used when you want to have a local file that represents a new DMS document (does not have an id)
        private ADMSCheckoutState m_CachedCheckoutState; // This is the cached checkout state to keep us from hitting the server constantly

        public abstract void RefreshCheckOutState();
        public abstract bool Closed();
        public abstract bool CheckOut(bool pIsBatchOpen = false);
        bool IDocumentSource.CheckOut() { return CheckOut(false); }
        public abstract bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false);
        public abstract bool CheckInCommentDlg(int pProgressID);
        public abstract bool UndoCheckOut();
        public abstract bool UpdateCheckOut(int pProgressID);
        public abstract bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID);
        public abstract bool CheckForUpdate();

        public abstract bool AutomatedCheckout(int pProgressID);
        public abstract bool AutomatedCheckin(int pProgressID, string pComments);
        public abstract bool AutomatedUpdateCheckout(int pProgressID, string pComments);
        public abstract bool AutomatedReleaseCheckoutNotModified(int pProgressID);

        public bool CheckInCommentDlg()
        {
            return CheckInCommentDlg(-1);
        }

        public bool FinalizeSaveAs(bool pCheckSameDoc)
        {
            return FinalizeSaveAs(pCheckSameDoc, -1);
        }

        public bool AutomatedCheckout()
        {
            return AutomatedCheckout(-1);
        }

        public bool AutomatedReleaseCheckoutNotModified()
        {
            return AutomatedReleaseCheckoutNotModified(-1);
        }

        public abstract void ShowProperties();

        /// <summary>
        /// Set when the document was checked out as one of a batch of files opened together, so the
        /// batch can release it again.
        /// </summary>
        public bool IsBatchCheckout { get; set; }

        public abstract string RemoteFileName { get; }
        public abstract string RemoteFilePath { get; }
        public abstract string LocalFileName { get; }

        public abstract void ExploreFilePath();

        public abstract ADMSFolder GetDMSFolder();

        /// <summary>
        /// The running program's factory, or the default one when no core or container is there.
        /// </summary>
        public virtual DradeZa.Dependencies.DocComponents.IDocComponentFactory CreateDocComponentFactory()
        {
            if (Redline.Core != null && Redline.Core.Container != null)
            {
                return Redline.Core.Container.CreateDocComponentFactory();
            }
            return new Mirilix.Framework.DocComponents.DefaultDocComponentFactory();
        }

        /// <summary>
        /// Keeps the provider, the cached checkout state, the fallback local path and the
        /// new-document flag. The C# document is attached later through SetDocument and stays null
        /// until then.
        /// </summary>
        public ADMSDocument(ADMS pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, bool pNewDocument)
        {
            m_oDMS = pDMS;
            m_oDocument = null;
            // Goes through the virtual setter, so a subclass override already filters the initial
            // state here. The local-files document, for example, drops Rogue and Conflict.
            this.SetCachedCheckedOutState(pCheckedOutState);
            m_sLocalPath = pLocalPath;
            m_bNewDocument = pNewDocument;
        }
        public ADMS DMS { get { return m_oDMS; } }
        public Document Document { get { return m_oDocument; } }
        public void SetDocument(Document pDocument) 
        { 
            m_oDocument = pDocument; 
            // An explicit local path always wins. The document's file name only fills it in when
            // none was given.
            if (string.IsNullOrEmpty(m_sLocalPath) && (pDocument != null))
            {
                m_sLocalPath = pDocument.FullFileName;
            }
        }

        #region ADOBE_MODIFICATIONS
        public virtual bool AllowRelativePath { get { return true; } }
        public virtual bool IsReadOnlyCopy { get { return false; } }
        public virtual bool CanSaveAs { get { return true; } }
        #endregion

        public virtual bool AllowsCheckinComments { get { return true; } }
        public virtual string RemoteFilePathUriString { get { return RemoteFilePath; } }
        public virtual bool CanBeAddedToSession { get { return true; } }

        // The document's open interceptor, title and context-menu builders: null lets the
        // document use its defaults.
        public virtual DradeZa.Dependencies.DocComponents.IDocOpenInterceptor GetOpenInterceptor(DradeZa.Document d) { return null; }
        public virtual DradeZa.Dependencies.DocComponents.ITitleBuilder GetTitleBuilder(DradeZa.Document d) { return null; }
        public virtual DradeZa.Dependencies.DocComponents.IDocumentContextMenuBuilder GetContextMenuBuilder(DradeZa.Document d) { return null; }

        // Whether this document's remote path is the (lower-case) file name key.
        public virtual bool PathEqual(string pFilenameKey)
        {
            return !string.IsNullOrEmpty(RemoteFilePath) && RemoteFilePath.ToLower() == pFilenameKey;
        }


        // GetCheckoutState - Gets the current checked-out state of the file
        // pRefresh == true tells us to refresh the state from the DMS itself
        public virtual ADMSCheckoutState GetCheckoutState(bool pRefresh = false)
        {
            // Without pRefresh the cached value is returned and the server is not asked. The value
            // can be stale until a subclass's RefreshCheckOutState updates the cache.
            if (pRefresh) this.RefreshCheckOutState();
            return (m_CachedCheckoutState);
        }

        // SetCachedCheckedOutState - Sets the cached checkout state and will keep the DMS from questioning the DMS again
        public virtual void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
        {
            m_CachedCheckoutState = pCheckoutState;
        }

        // IsAvailable - Returns true if this document is NOT currently checked-out
        public virtual bool IsAvailable(bool pRefresh = false)
        {
            // A document counts as available only in the None state. Any other state, including
            // ToMe, makes this false.
            return (this.GetCheckoutState(pRefresh) == ADMSCheckoutState.None);
        }

        // CanEdit - Returns true if this document is checked-out to the current user
        public virtual bool CanEdit(bool pRefresh = false)
        {
            return (this.GetCheckoutState(pRefresh) == ADMSCheckoutState.ToMe);
        }

        // CanCheckIn - Returns true if this document is checked-out to the current user 
        public virtual bool CanCheckIn(bool pRefresh = false)
        {
            return (this.GetCheckoutState(pRefresh) == ADMSCheckoutState.ToMe);
        }


        // UpdateCheckOut - Updates this document based on the checkout status of another C# object
        public void UpdateCheckOut(ADMSDocument dmsDoc)
        {
            // Copying from itself is skipped. The source's cached state is read without asking the
            // server.
            if (this != dmsDoc)
            {
                this.SetCachedCheckedOutState(dmsDoc.GetCheckoutState());
            }
        }

        // ReleaseLocalFile - allows anyone to release the local file for copying, etc.
        public void ReleaseLocalFile()
        {
            if (m_oDocument != null)
            {
                // Listeners are told before the password is cached and the file is released, so
                // they still see the document while it is open.
                DMSManager.Get().DoDMSDocumentReleased(this);
                m_oDocument.DMSCachePW();
                m_oDocument.ReleaseDocument();
            }
        }

        public bool UpdateLocalFile(string pFilename, ADMSCheckoutState pCheckedOutState)
        {
            bool bReturn = true;
            this.SetCachedCheckedOutState(pCheckedOutState);
            // The new path replaces the old one and the new-document flag is cleared, even when
            // UpdateFileName fails.
            m_sLocalPath = pFilename;
            if (m_oDocument != null)
            {
                bReturn = m_oDocument.UpdateFileName(pFilename);
            }
            m_bNewDocument = false;
            return (bReturn);
        }

        public virtual bool CopyToLocalFile(string pFilename)
        {
            bool bReturn = true;
            // When the source file does not exist, nothing changes and false is returned.
            if (!File.Exists(pFilename))
                return false;
            if (m_oDocument != null)
            {
                // The open document lets go of its file before the copy, so File.Copy can
                // overwrite m_sLocalPath.
                m_oDocument.ReleaseDocument();
            }

            bool bPreviousReadonly = false;
            if (File.Exists(m_sLocalPath))
            {
                FileInfo fi = new FileInfo(m_sLocalPath);
                bPreviousReadonly = fi.IsReadOnly;
                // The read-only flag is cleared for the overwrite and put back afterwards.
                // Example: a read-only local copy stays read-only once the new content is in
                // place.
                fi.IsReadOnly = false;
            }
            // The third argument, true, lets File.Copy replace an existing local copy.
            File.Copy(pFilename, m_sLocalPath, true);
            if (bPreviousReadonly)
            {
                FileInfo fi = new FileInfo(m_sLocalPath);
                fi.IsReadOnly = true;
            }

            if (m_oDocument != null)
            {
                // The document is pointed at m_sLocalPath, the local copy just written.
                bReturn = m_oDocument.UpdateFileName(m_sLocalPath);
            }
            m_bNewDocument = false;
            return (bReturn);
        }

        public string FileNameOnly
        {
            // The remote path is handed to the provider's factory. Both remote factories return
            // null for paths without their own prefix.
            get { return m_oDMS.DMSConfig.DMSFactory.GetFileName(this.RemoteFilePath); }
        }

        public virtual string RemoteFilePathDisplay 
        {
            get { return this.RemoteFilePath; }
        }

        public bool NewDocument { get { return m_bNewDocument; } }
        #region ADOBE_MODIFICATIONS
        public virtual bool EnableVersionHistory { get { return false; } }
        public virtual void ShowVersionHistory() { }
        #endregion

        public void UpdateForSave(string pFilename)
        {
        }

        /// <summary>
        /// Told when the document was opened without being shown; project documents mark their
        /// file as opened.
        /// </summary>
        public virtual void SilentOpenedDMSDocument()
        {
        }

        /// <summary>
        /// Told when a newly uploaded document is opened; project documents mark their file open.
        /// </summary>
        public virtual void NewUploadedDocumentOpened()
        {
        }

        /// <summary>
        /// Told when the document's window closes, before the store's Closed; project documents
        /// mark their file as no longer open.
        /// </summary>
        public virtual void CloseDMSDocument()
        {
        }

        /// <summary>
        /// Whether this is a document of a project store with a valid project file; false for
        /// other stores.
        /// </summary>
        public virtual bool IsProjectFileAndValid()
        {
            return false;
        }

    }
}
