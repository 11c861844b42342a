using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;

namespace DradeZa.Remote
{
    public abstract class ARemoteDocument
    {
        #region public ARemoteDocument.StatusEnum enum

        public enum StatusEnum
        {
            UploadRequired = 0,
            Uploading = 1,
            UploadCancelled = 2,
            UploadFailed = 3,
            DownloadRequired = 4,
            Downloading = 5,
            DownloadCancelled = 6,
            DownloadFailed = 7,
            Ready = 8,
            FailedPassword = 9,
            Open = 10,
            Closed = 11,
            Posting = 12,
            PostingCancelled = 13,
            PostingRejected = 14,
            Pending = 15,
            // may be downloaded, but is not loaded by default (BFX package entry with Load=false)
            Downloadable = 16,
            Remote = 17,
            Local = 18,
            Unknown = 19,
            Processing = 20,
            Deleted = 21,
            Connected = 22,
            Downloaded = 23,
            IsOpening = 24,
            kDocRemoved = 25,
            INVALID = 26,
            Closing = 32
        }

        #endregion public ARemoteDocument.StatusEnum enum

        protected Documents m_oDocuments = null; // Parent managing Documents
        protected Document m_oDocument = null; // The Document corresponding to the remote document
        protected StatusEnum m_eStatus; // The remote document Status
        protected float m_fProgress; // The Progress for the current operation
        #region Progress Calculatioins
        protected int m_iProgressBytes;
        protected int m_iProgressTotal;
        #endregion
        public delegate void HandlerCommitMarkups(Document pDocument, List<int> pPages);

        #region public ARemoteDocument(Documents pDocuments)

        /// <summary>
        /// The parent collection is kept and used later by Close and Detach; Detach dereferences it
        /// without a null check.
        /// </summary>
        public ARemoteDocument(Documents pDocuments)
        {
            m_oDocuments = pDocuments;
            m_oDocument = null;
            // A new remote document starts as needing download with no document loaded and zero
            // progress.
            m_eStatus = StatusEnum.DownloadRequired;
            m_fProgress = 0;
        } // ARemoteDocument(Documents)

        #endregion public ARemoteDocument(Documents pDocuments)

        #region Abstract Member Functions

        protected internal abstract bool CanSave { get; }
        protected internal abstract bool CanSaveAs { get; }

        protected internal abstract bool FlagPrintDoc { get; }
        protected internal abstract bool FlagPrintDocHigh { get; }
        protected internal abstract bool FlagModifyDoc { get; }
        protected internal abstract bool FlagCopyFrom { get; }
        protected internal abstract bool FlagCommenting { get; }
        protected internal abstract bool FlagFillFormFields { get; }
        protected internal abstract bool FlagCopyFromWAccess { get; }
        protected internal abstract bool FlagAssembleDoc { get; }

        #endregion

        public abstract string UserName { get; }

        public abstract string RemoteID { get; }

        public abstract string RemoteFileName { get; }

        public abstract string SourceName { get; }

        public abstract string SourceId { get; }

        public virtual bool Enable3DMarkupViews { get; set; } = false;

        public abstract bool Post();

        public abstract void CommitMarkups(Document pDocument, List<int> pPages);

        /// <summary>
        /// The local folder or file that relative paths of this remote document (comment files,
        /// inserted pages) are resolved against.
        /// </summary>
        public abstract string GetLocalPath();

        /// <summary>
        /// When true, saving the document posts it through Post(), as every remote document did
        /// before; a remote document that saves as a plain local file returns false.
        /// </summary>
        public virtual bool InterceptSaving => true;

        /// <summary>
        /// Defaults to requiring registration; subclasses override to grant other permissions.
        /// </summary>
        public virtual BFXRemoteDocumentPackage.RemotePermissionsEnum Permissions
        {
            get { return BFXRemoteDocumentPackage.RemotePermissionsEnum.RegistrationRequired; }
        }

        #region Document Attributes

        #region public Document Document { get; }

        /// <summary>
        /// Gets the DradeZa.Document member
        /// </summary>
        /// <returns>the DradeZa.Document member</returns>
        public DradeZa.Document Document
        {
            get { return m_oDocument; }
        }

        #endregion public DradeZa.Document Document { get; set; }



        #region public void ClearDocument()
        /// <summary>
        /// Clears the Document member
        /// </summary>
        public void ClearDocument()
        {
            // Unlike Detach, this does not wait for a post to finish and does not notify the
            // parent collection.
            m_eStatus = StatusEnum.Closed;
            m_oDocument = null;
        } // ClearDocument()

        #endregion public void ClearDocument()

        #region public StatusEnum Status { get; }

        /// <summary>
        /// Gets the Status of the current request
        /// </summary>
        /// <returns>StatusEnum of the current request</returns>
        public StatusEnum Status
        {
            get { return m_eStatus; }
            set { m_eStatus = value; }
        }

        #endregion public StatusEnum Status { get; }

        #region public virtual InfoBannerDescriptor GetInfoBanner()
        public virtual InfoBannerDescriptor GetInfoBanner()
        {
            return null;
        }
        #endregion 

        #region public float Progress { get; set; } 

        /// <summary>
        /// Gets or sets the Progress as a fraction 0..1
        /// </summary>
        public float Progress
        {
            get
            {
                return m_fProgress;

            } // Progress Getter
            set
            {
                // Values outside 0..1 are silently ignored and the previous progress is kept.
                if (value >= 0 && value <= 1.0F)
                    m_fProgress = value;
            } // Progress Setter
        } // Progress

        #endregion

        #region public void ProgressReset()

        /// <summary>
        /// Resets the progress to start a fresh download.
        /// overload
        /// </summary>
        public void ProgressReset()
        {
            ProgressReset(-1);
        } // ProgressReset()

        #endregion public void ProgressReset()

        #region public int ProgressTotal { get; }

        /// <summary>
        /// Returns to total number of byts int the progress
        /// </summary>
        public int ProgressTotal
        {
            get { return m_iProgressTotal; }
        }

        #endregion public int ProgressTotal { get; }

        #region public int ProgressBytes { get; }

        /// <summary>
        /// Returns the number of bytes progressed so far
        /// </summary>
        public int ProgressBytes
        {
            get { return m_iProgressBytes; }
        }

        #endregion public int ProgressBytes { get; }

        #region public void ProgressReset(int pTotalProgress)

        /// <summary>
        /// Resets the progress to start a fresh download.
        /// If pTotalProgress is -1, the total and the bytes are cleared.
        /// If pTotalProgress is greater than the last value
        /// then it becomes the total and the bytes are reset to zero.
        /// </summary>
        /// <param name="pTotalProgress">m_iTotalProgress = pTotalProgress</param>
        public void ProgressReset(int pTotalProgress)
        {
            // Only a total larger than the current one replaces it, so a smaller or equal positive
            // total leaves both counters untouched, e.g. total 500 then 300 keeps 500.
            if (pTotalProgress > m_iProgressTotal)
            {
                m_iProgressTotal = pTotalProgress;
                m_iProgressBytes = 0;
            }
            else if (pTotalProgress == -1)
            {
                m_iProgressTotal = 0;
                m_iProgressBytes = 0;
            }
        } // ProgressReset()

        #endregion public void ProgressReset(int pTotalProgress)

        #region public void ProgressAdd(int pAddValue)

        /// <summary>
        /// Adds a progress value and calculates the new total progress value
        /// </summary>
        /// <param name="pAddValue">The number of bytes in the progress</param>
        public void ProgressAdd(int pAddValue)
        {
            // Bytes accumulate without a bound, but the fraction for a positive total is capped
            // at 1, e.g. 1200 of 1000 gives 1.
            m_iProgressBytes += pAddValue;
            // A zero total means the size is unknown, so progress stays at 0 rather than dividing
            // by zero.
            if (m_iProgressTotal == 0)
            {
                m_fProgress = 0;
            }
            else if (m_iProgressTotal > 0)
            {
                // Both counters are cast to float so the division is not integer division, e.g.
                // 250 of 1000 gives 0.25 instead of 0.
                m_fProgress = Math.Min(1.0f, (float)m_iProgressBytes / (float)m_iProgressTotal);
            }
            else if (m_iProgressBytes > m_iProgressTotal)
            {
                m_fProgress = 1.0f;
            }
            else
                m_fProgress = 0;
        } // ProgressAdd()

        #endregion public void ProgressAdd(int pAddValue)

        #region protected internal virtual void Close()

        protected internal virtual void Close()
        {
            // Close blocks the caller until a post in progress or a rejected post leaves its
            // state, then marks the document Closed.
            switch(m_eStatus)
            {
                // A document that has not finished downloading keeps its download status instead
                // of becoming Closed.
                case StatusEnum.DownloadRequired:
                case StatusEnum.Downloading:
                    break;

                case StatusEnum.Posting:
                    // The status is changed elsewhere, so the loop pumps the parent's event queue
                    // every 100 ms to let that change arrive; with no change it never returns.
                    while (m_eStatus == StatusEnum.Posting)
                    {
                        System.Threading.Thread.Sleep(100);
                        m_oDocuments.DoProcessEventQueue();
                    }
                    m_eStatus = StatusEnum.Closed;
                    break;

                case StatusEnum.PostingRejected:
                    while (m_eStatus == StatusEnum.PostingRejected)
                    {
                        System.Threading.Thread.Sleep(100);
                        m_oDocuments.DoProcessEventQueue();
                    }
                    m_eStatus = StatusEnum.Closed;
                    break;

                default:
                    m_eStatus = StatusEnum.Closed;
                    break;
            }

        } // Close()

        #endregion protected internal virtual void Close()

        #region public virtual void Detach()

        public virtual void Detach()
        {
            // Close runs first so a pending post settles before the parent is told to detach the
            // document.
            Close();
            m_oDocuments.DoRemoteDocumentDetach(m_oDocument);
            // Cleared after the parent call because DoRemoteDocumentDetach receives the current
            // Document.
            m_oDocument = null;

        } // Detach()

        #endregion public virtual void Detach()

        #region public void Expire()

        public void Expire()
        {
            // Both the document and its owning Documents collection must exist before the expiry
            // is reported; otherwise Expire does nothing.
            if (Document != null && Document.Documents != null)
            {
                Document.Documents.DoDocumentExpired(Document);
            }
        }

        #endregion

        #region protected internal bool CommitingMarkups { get; set; }
        /// <summary>
        /// Only this class and its subclasses can set the flag; other code in the assembly can read
        /// it.
        /// </summary>
        protected internal bool CommitingMarkups { get; protected set; }
        #endregion

        #region public virtual Int64? MarkupSizeLimit
        /// <summary>
        /// Null means no limit on markup size unless a subclass overrides it.
        /// </summary>
        public virtual Int64? MarkupSizeLimit
        {
            get { return null; }
        }
        #endregion

        #endregion

        public abstract PhantomDocument TempDocument { get; }
        public abstract bool SupportsEditHyperlinkActions { get; }
        public abstract bool SupportsCheckmarkOthersMarkups { get; }
        public abstract bool SupportsCalibration { get; }
        public abstract bool SupportsSaveDocument { get; }
        public abstract bool SupportsFlagMarkups { get; }
        public abstract bool SupportsToggleMarkupLock { get; }
        public abstract bool SupportsMarkupAlerts { get; }
        public abstract bool SupportsEmail { get; }
        
        public virtual bool SupportsLateSequences
        {
            get { return false; }
        }

        public virtual bool SupportsMeasurements => true;

        /// <summary>
        /// Indicates whether or not to ignore onDocDirty events. Doing so would prevent the
        /// 'Document has been modified' from displaying when the document is closed.
        /// </summary>
        public virtual bool IgnoreOnDocDirty => false;

        protected void DoRemoteDocumentMarkupLoadComplete(Documents documents)
        {
            // Lets subclasses signal to the given collection that markups for this remote document
            // have finished loading.
            documents.DoRemoteDocumentMarkupLoadComplete(this);
        }

        public abstract bool SupportsImplicitMarkupColorByStatus { get; }

        public abstract bool SupportsSerializingCustomStateModels { get; }

        public abstract bool SupportsStudio3DFunctionality();

        // Uploads a new 3D view on its own before it is added to a markup (Annotation3D.AddNewView3D). The upload
        // goes to the collaboration server through the subclass that talks to it; this base has no server, so it
        // answers that nothing was uploaded, and the view is not added.
        public virtual System.Threading.Tasks.Task<bool> UploadNewView3D(Annotation3D pAnnotation, DradeZa.PDFGraphics3D.View3D pView3D)
        {
            return System.Threading.Tasks.Task.FromResult(false);
        }

        public virtual IRemoteAnnotationSource AnnotationSource => null;

        public virtual void ExecuteLink(string pLinkPath)
        {
        } // ExecuteLink()

    } // class ARemoteDocument
} // namespace DradeZa.Remote
