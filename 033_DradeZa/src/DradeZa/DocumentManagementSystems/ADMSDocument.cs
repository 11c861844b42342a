/*
 * Abstract base for a document held in a document management system. It keeps the DMS, a cached
 * checkout state, the local path, a new-document flag and the attached Document, which starts
 * null. SetDocument attaches the Document, and the DMS operations are left to subclasses.
 * IsCheckedOut and CanEdit read the cached state, which only RefreshCheckedOutFlag, the setters,
 * UpdateCheckOut and UpdateLocalFile change. ReleaseLocalFile and UpdateLocalFile notify the
 * Document's collection.
 */
using DradeZa.DocComponents;
using System;
using System.Windows.Forms;
using Mirilix.Framework;

namespace DradeZa.DocumentManagementSystems
{    
    public abstract class ADMSDocument : IDocComponentFactoryProvider
    {
        protected ADMS m_oDMS;
        protected Document m_oDocument;
        protected string m_sLocalPath;
        private ADMSCheckoutState m_oCachedCheckoutState;
        protected bool m_bNewDocument;

        /// <summary>
        /// Subclasses must update CachedCheckedOutState here, because IsCheckedOut(true) returns
        /// that property right after this call.
        /// </summary>
        protected abstract void RefreshCheckedOutFlag();

        public abstract bool Closed();

        public abstract bool CheckOut();

        public abstract bool CheckIn(string pComments, int pProgressID);

        public abstract bool CheckInCommentDlg(int pProgressID);

        public abstract bool UndoCheckOut();

        public abstract bool UpdateCheckOut(int pProgressID);

        public abstract bool FinalizeSaveAs(int pProgressID);

        public abstract bool ReleaseCheckOut();

        public abstract void ShowProperties();

        public abstract string RemoteFileName { get; }

        public abstract string RemoteFilePathSimple { get; }

        public abstract string RemoteFilePath { get; }

        public abstract string LocalFileName { get; }

        public abstract void ExploreFilePath();

        public abstract DMSHyperlinkMode HyperlinkGoToRMode { get; }

        public abstract IDocComponentFactory CreateFactory();

        /// <summary>
        /// The constructor calls this virtual setter, so an override runs before the derived
        /// constructor body and cannot rely on derived fields.
        /// </summary>
        protected virtual ADMSCheckoutState CachedCheckedOutState
        {
            get { return m_oCachedCheckoutState; }
            set { m_oCachedCheckoutState = value; }
        }

        public ADMSDocument(ADMS pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, bool pNewDocument)
        {
            m_oDMS = pDMS;
            m_oDocument = null;
            CachedCheckedOutState = pCheckedOutState;
            m_sLocalPath = pLocalPath;
            m_bNewDocument = pNewDocument;
        }        

        public ADMS DMS
        {
            get { return m_oDMS; }
        }

        public Document Document
        {
            get { return m_oDocument; }
        }

        public virtual bool CanSaveAs
        {
            get { return true; }
        }

        /// <summary>
        /// pDocument must be non-null when no local path was given, since its FullFileName fills
        /// m_sLocalPath. A local path that is already set is kept.
        /// </summary>
        public void SetDocument(Document pDocument)
        {
            m_oDocument = pDocument;
            if (String.IsNullOrEmpty(m_sLocalPath))
            {
                m_sLocalPath = pDocument.FullFileName;
            }
        }

        /// <summary>
        /// With pRefresh false, no DMS query happens and the last cached state is returned.
        /// </summary>
        public ADMSCheckoutState IsCheckedOut(bool pRefresh)
        {
            if (pRefresh)
            {
                RefreshCheckedOutFlag();
            }
            return CachedCheckedOutState;
        }

        /// <summary>
        /// This uses the cached state without refresh, so it is true only if that cache says toMe.
        /// </summary>
        public virtual bool CanEdit
        {
            get { return (IsCheckedOut(false) == ADMSCheckoutState.toMe); }
        }

        public void SetCheckedOutState(ADMSCheckoutState pCheckedOutState)
        {
            CachedCheckedOutState = pCheckedOutState;
        }

        /// <summary>
        /// Copies only the cached checkout state of the given document, which must be non-null. The
        /// path, flags and attached Document stay as they are.
        /// </summary>
        public void UpdateCheckOut(ADMSDocument dmsDoc)
        {
            CachedCheckedOutState = dmsDoc.CachedCheckedOutState;
        }

        /// <summary>
        /// The collection is notified before InternalReleaseDMS runs, and the dirty flag is then
        /// cleared. m_oDocument itself stays set.
        /// </summary>
        public void ReleaseLocalFile()
        {
            if (m_oDocument != null)
            {
                m_oDocument.Documents.DoDMSDocumentReleased(this);
                m_oDocument.InternalReleaseDMS();
                m_oDocument.SetDirtyFlag(false);
            }
        }

        /// <summary>
        /// The state and path are stored before the rename. The new flag is cleared and the
        /// reattached notice fires even when UpdateFileName fails, and that failure shows only in
        /// the returned value. With no Document attached, the result is true.
        /// </summary>
        public bool UpdateLocalFile(string pFilename, ADMSCheckoutState pCheckedOutState)
        {
            bool lSuccess = true;
            CachedCheckedOutState = pCheckedOutState;
            m_sLocalPath = pFilename;
            if (m_oDocument != null)
            {
                lSuccess = m_oDocument.UpdateFileName(pFilename);
            }
            m_bNewDocument = false;
            if (m_oDocument != null)
            {
                m_oDocument.Documents.DoDMSDocumentReattached(this);
            }
            return lSuccess;
        }

        public bool NewDocument
        {
            get { return m_bNewDocument; }
        }

        public virtual bool EnableVersionHistory
        {
            get { return false; }
        }

        public virtual void ShowVersionHistory()
        {
        }
    }
}
