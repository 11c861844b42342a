/*
 * Keeps the client-side state of one document shared through a remote studio session. That state
 * is its file metadata, the access flags it was granted, and every remote markup known for it,
 * grouped per page and keyed by markup ID. OpenDocument opens the local copy, then
 * ProcessLoadMarkups turns each stored markup text into an annotation: the current user's own
 * markups go onto the real document and everyone else's onto a lazily created PhantomDocument.
 * Later add, update, delete and popup notifications arrive through ProcessBatchMarkups, while
 * CommitMarkups copies the remote markups into a document as ordinary annotations. The bring/send
 * methods change stacking order by asking a caller-supplied handler for new sort keys, and views
 * and sequences are applied next to the markups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;

namespace DradeZa.Remote
{
    /// <summary>
    /// Overrides the permission flags and feature switches of ARemoteDocument. The outer per-page
    /// markup map is a ConcurrentDictionary, while each inner page dictionary is guarded by locking
    /// on that dictionary itself, so every read or write of a page's markups takes that lock.
    /// </summary>
    public class StudioRemoteDocument : ARemoteDocument
    {
        /// <summary>
        /// The move methods call this with this document's ID, the ID of the markup being moved and
        /// the ID of the markup it is placed against, or -1 when there is none. The returned value
        /// becomes the moved markup's new SortKey and is also reported in the method's result map.
        /// </summary>
        public delegate double MoveRemoteMarkupHandler(int pDocumentID, int pSource, int pTarget);

        /// <summary>
        /// OpenDocument sets Opening before activation, then Open on success or FailedPassword on
        /// failure. The constructor and Detach set Closed, and ProcessBatchMarkups, AddMarkup,
        /// UpdatePopup and DeleteMarkup only touch live annotations while the status is Open.
        /// </summary>
        public enum OpenStatusEnum { FailedPassword, Opening, Open, Closed, FullForSession };
        /// <summary>
        /// Initial is -1, so UploadRequired is 0 and the rest count up from there. Update only
        /// moves the status out of Initial, choosing UploadRequired, DownloadRequired or Ready;
        /// every other value is set from outside this class through the TransferStatus property.
        /// </summary>
        public enum TransferStatusEnum { Initial = -1, UploadRequired, Uploading, UploadCancelled, UploadFailed, DownloadRequired, Downloading, DownloadCancelled, DownloadFailed, Ready, WaitingUpload, WaitingDownload, Excluded, Local, Stopped, Obsolete };
        /// <summary>
        /// Bit flags combined from the integer given to the constructor or UpdatePermissions. For
        /// example, 5 is CanSave|CanMarkup: CanSaveAs, FlagCopyFrom, FlagCopyFromWAccess and
        /// FlagCommenting become true, while both print flags stay false.
        /// </summary>
        [Flags]
        public enum PermissionsEnum { CanSave = 1, CanPrint = 2, CanMarkup = 4, FullControl = 8 };

        #region Protected Members
        protected TransferStatusEnum m_eTransferStatus;
        protected OpenStatusEnum m_eOpenStatus;
        #endregion Protected Members

        #region KEY_DEFINES

        #region File Data
        /// <summary>
        /// Dictionary keys that fromDictionary reads from a server record. Every key must be
        /// present, and the numeric ones must parse, or construction and Update throw.
        /// </summary>
        public const String KEY_ID = "ID";
        public const String KEY_NAME = "Name";
        /// <summary>
        /// The value stored under this key is parsed as an Int64 and later turned into a DateTime
        /// through its tick count, so it must be a tick value and not a formatted date.
        /// </summary>
        public const String KEY_UPLOADED = "Uploaded";
        public const String KEY_SIZE = "Size";
        public const String KEY_RESSIZE = "RSize";
        public const String KEY_LOCATION = "Location";
        public const String KEY_SOURCE = "Source";
        public const String KEY_CRC = "CRC";
        #endregion

        #region RemoteMarkup Data
        #endregion

        #region Page Data
        #endregion

        #region Document Data
        #endregion

        #endregion

        #region Private Members

        #region File Data
        /// <summary>
        /// A negative ID means the file has no server identity yet. When the transfer status is
        /// still Initial, Update maps that to UploadRequired, and RemoteID and the temp document
        /// path are built from this number.
        /// </summary>
        private Int32 m_iDocumentID;
        private String m_sFileName;
        private DateTime m_dUploadDate;
        
        private Int32 m_iSize;
        private Int32 m_iResSize;
        private String m_sCRC;
        private String m_sLocation;
        private String m_sSourceLocation;
        private Int32 m_iUploaderID;
        private Int32? m_iProjectItemID;
        private String m_sUserID;
        private String m_sUserName;
        /// <summary>
        /// Read on every permission property access, so UpdatePermissions takes effect immediately
        /// without reopening the document.
        /// </summary>
        private PermissionsEnum m_oPermissions;
        #endregion

        #region RemoteMarkup Data
        /// <summary>
        /// Page index maps to markup ID, which maps to the remote markup record. The outer map is
        /// concurrent, and each inner dictionary must be locked on itself while it is read or
        /// changed.
        /// </summary>
        private IDictionary<Int32, Dictionary<Int32, StudioRemoteMarkup>> m_oMarkups;
        /// <summary>
        /// Page index maps to annotation NameID, which maps to the sort key the markup had when its
        /// annotation was deleted. Documents_OnAnnotationDelete fills this map and TryGetOldSortkey
        /// reads it.
        /// </summary>
        private Dictionary<Int32, Dictionary<String, Double>> m_oMarkupSortkeys;
        private List<StudioRemoteView> m_oViews;
        private List<StudioRemoteSequences> m_oSequences;
        /// <summary>
        /// Holds markups, views and sequences that belong to other users. The TempDocument property
        /// creates it on first use, and ClearMarkups closes it and sets it back to null so the next
        /// access builds a fresh one.
        /// </summary>
        private PhantomDocument m_oPRIVATE_TempDocument;

        private bool m_bCommitingMarkups = false;
        #endregion

        #region Page Data
        /// <summary>
        /// Set to true at the end of ProcessLoadMarkups, even when loading failed, and reset to
        /// false in Close.
        /// </summary>
        private Boolean m_bProcessedMarkups;
        #endregion

        #region Document Data
        #endregion

        #endregion

        #region Public Members

        #region Properties

        #region Properties - File
        public TransferStatusEnum TransferStatus
        {
            get { return m_eTransferStatus; }
            set { m_eTransferStatus = value; }
        }

        public OpenStatusEnum OpenStatus
        {
            get { return m_eOpenStatus; }
            set { m_eOpenStatus = value; }
        }
        #endregion

        #region Properties - RemoteMarkup
        public List<StudioRemoteView> Views
        {
            get { return m_oViews; }
        }
        #endregion

        #region Properties - Page
        #endregion

        #region Properties - Document
        #endregion

        #endregion Properties

        #region Functions

        #region Constructors

        #region Constructors - File
        /// <summary>
        /// Builds a FileProperty from a server record keyed by the KEY_ constants. A missing key
        /// throws KeyNotFoundException and a non-numeric ID, size or upload value throws
        /// FormatException. UploaderID and ProjectItemID are not read here, so they keep whatever a
        /// new FileProperty starts with.
        /// </summary>
        private static FileProperty fromDictionary(Dictionary<String, String> pData)
        {
            var fileProp = new FileProperty();
            fileProp.DocumentID = Int32.Parse(pData[KEY_ID]);
            fileProp.Name = pData[KEY_NAME];
            fileProp.Uploaded = Int64.Parse(pData[KEY_UPLOADED]);
            fileProp.Size = Int32.Parse(pData[KEY_SIZE]);
            fileProp.Location = pData[KEY_LOCATION];
            fileProp.CRC = pData[KEY_CRC];
            fileProp.Source = pData[KEY_SOURCE];
            fileProp.RSize = Int32.Parse(pData[KEY_RESSIZE]);
            return fileProp;
        }

        /// <summary>
        /// Converts the dictionary first, so a malformed record fails before any base-class setup
        /// or event subscription happens.
        /// </summary>
        public StudioRemoteDocument(Documents pDocuments, Dictionary<String, String> pData, String pUserID, String pUserName, Int32 pPermissions)
            : this(pDocuments, fromDictionary(pData), pUserID, pUserName, pPermissions)
        { }

        /// <summary>
        /// Replies that arrived before the markup they answer, keyed by the PDF string form of
        /// their IRT entry. ProcessBatchMarkups attaches them and removes the key once a markup
        /// whose NameID matches that key is added.
        /// </summary>
        private readonly Dictionary<string, List<AnnotationMarkup>> DisconnectedReplies = new Dictionary<string, List<AnnotationMarkup>>();
        #endregion

        #region Constructors - File2
        /// <summary>
        /// Subscribes to annotation deletions, puts every field into a known empty state, and then
        /// calls Update. Because the transfer status is still Initial at that moment, the first
        /// Update decides whether the file must be uploaded, downloaded or is ready.
        /// </summary>
        public StudioRemoteDocument(Documents pDocuments, FileProperty pData, String pUserID, String pUserName, Int32 pPermissions) : base (pDocuments)
        {
            m_oMarkupSortkeys = new Dictionary<int, Dictionary<String, Double>>();
            // The handler is removed again in Close. Without that, the shared Documents object
            // would keep calling into this instance after it has closed.
            if (m_oDocuments != null)
            {
                m_oDocuments.OnAnnotationDelete += new HandlerAnnotation(Documents_OnAnnotationDelete);
            }

            // Reset all just in case.
            m_iDocumentID = -1;
            m_sFileName = null;
            m_dUploadDate = DateTime.MinValue;
            m_iSize = -1;
            m_iResSize = 0;
            m_sCRC = null;
            m_sLocation = null;
            m_sSourceLocation = null;
            m_fProgress = 0.0f;
            m_sUserID = pUserID;
            m_sUserName = pUserName;
            // The integer is cast without checking, so any bits outside the defined flags are kept
            // but are never tested by the permission properties.
            m_oPermissions = (PermissionsEnum)pPermissions;

            // markups
            m_oMarkups = new ConcurrentDictionary<Int32, Dictionary<Int32, StudioRemoteMarkup>>();
            m_oViews = new List<StudioRemoteView>();
            m_oSequences = new List<StudioRemoteSequences>();
            m_oPRIVATE_TempDocument = null;
            m_bCommitingMarkups = false;
            m_bProcessedMarkups = false;

            m_eOpenStatus = OpenStatusEnum.Closed;
            m_eTransferStatus = TransferStatusEnum.Initial;

            // m_iSize is -1 at this point, so during construction Update reports DownloadRequired
            // for any real size. It reports Ready only when the record's size is also -1.
            Update(pData);
        }

        /// <summary>
        /// Saves the sort key of a deleted annotation so a later re-creation can restore its place
        /// in the stacking order. The lookup is by the page index of the deleted annotation and
        /// matches the remote markup whose live annotation has the same NameID.
        /// </summary>
        void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            // Deletions raised for annotations of other remote documents are ignored, because the
            // Documents event is shared by all of them.
            if (pAnnotation.Document.RemoteDocument != this)
                return;

            bool newDict = false;
            Dictionary<String, Double> dict;
            if (!m_oMarkupSortkeys.TryGetValue(pAnnotation.Page.Index, out dict))
            {
                dict = new Dictionary<String, Double>();
                newDict = true;
            }

            if (pAnnotation == null || pAnnotation.Page == null) return;
            List<StudioRemoteMarkup> markups = GetMarkups(pAnnotation.Page.Index);
            if (markups == null)
                return;

            foreach (StudioRemoteMarkup m in markups)
            {
                // If more than one remote markup carried the same NameID, the last one in sorted
                // order wins, because each match overwrites the dictionary entry.
                if (m.Markup != null && pAnnotation.NameID == m.Markup.NameID)
                    dict[pAnnotation.NameID] = m.SortKey;
            }

            // A new page dictionary is stored only when it received an entry, so pages never get
            // empty records just because an unrelated annotation was deleted.
            if (newDict && dict.Count != 0)
                m_oMarkupSortkeys.Add(pAnnotation.Page.Index, dict);
        }

        /// <summary>
        /// Returns true and the stored key only when both the page and the name were recorded by
        /// the delete handler. Otherwise it returns false with SortKey set to null.
        /// </summary>
        public bool TryGetOldSortkey(int PageIndex, String Name, out double? SortKey)
        {
            SortKey = null;
            Double outSortKey = -1;

            Dictionary<String, Double> dict;
            if (!m_oMarkupSortkeys.TryGetValue(PageIndex, out dict))
                return false;

            if (!dict.TryGetValue(Name, out outSortKey))
                return false;
            SortKey = outSortKey;

            return true;
        }

        /// <summary>
        /// Builds the reverse of Update: a new FileProperty from the current fields. The upload
        /// date is written back as ticks, so passing the result to Update reproduces the same date.
        /// </summary>
        public FileProperty GetData()
        {
            // Create the new File Property with all the data.
            var property = new FileProperty();
            property.CRC = m_sCRC;
            property.DocumentID = m_iDocumentID;
            property.Location = m_sLocation;
            property.Name = m_sFileName;
            property.RSize = m_iResSize;
            property.Size = m_iSize;
            property.Source = m_sSourceLocation;
            property.Uploaded = m_dUploadDate.Ticks;
            property.UploaderID = m_iUploaderID;
            property.ProjectItemID = m_iProjectItemID;
            
            return property;
        }

        public void Update(Dictionary<String, String> pData)
        {
            Update(fromDictionary(pData));
        }

        /// <summary>
        /// Takes the new ID first, converts the tick count to a DateTime (which throws for values
        /// outside the DateTime range), and decides the transfer status before any other field is
        /// overwritten.
        /// </summary>
        public void Update(FileProperty pData)
        {
				m_iDocumentID = pData.DocumentID;
				var uploadDate = new DateTime(pData.Uploaded);

            // Example: a record with ID 42 and Size 1024 arriving while m_iSize is still -1 gives
            // DownloadRequired. A record with ID -1 gives UploadRequired whatever its size. Once
            // the status has left Initial, later updates keep it unchanged.
            if (TransferStatus == TransferStatusEnum.Initial)
            {
                if (m_iDocumentID < 0)
                {
                    TransferStatus = TransferStatusEnum.UploadRequired;
                }
                else if (m_iSize != pData.Size)
                {
                    TransferStatus = TransferStatusEnum.DownloadRequired;
                }
                else
                {
                    TransferStatus = TransferStatusEnum.Ready;
                }
            }
            
				// These fields are copied only after the status check, because that check compares
				// the incoming size against the previous m_iSize.
				m_sFileName = pData.Name;
				m_iResSize = pData.RSize;
				m_sCRC = pData.CRC;
				m_sLocation = pData.Location;
				m_sSourceLocation = pData.Source;
				m_dUploadDate = uploadDate;
				m_iSize = pData.Size;
            m_iUploaderID = pData.UploaderID;
            m_iProjectItemID = pData.ProjectItemID;
        }
        #endregion

        #region Constructors - MarkUp

        #endregion
        #region Constructors - Page
        #endregion
        #region Constructors - Document
        #endregion

        #endregion /Constructors

        #region Accessors

        #region Accessors - File
        public virtual Int32 DocumentID
        {
            get { return m_iDocumentID; }
            set { m_iDocumentID = value; }
        }
        public String FileName
        {
            get { return m_sFileName; }
        }
        public DateTime UploadDate
        {
            get { return m_dUploadDate; }
        }
        public virtual Int32 Size
        {
            get { return m_iSize; }
        }
        public Int32 RSize
        {
            get { return m_iResSize; }
        }

        /// <summary>
        /// Adds the file size and the resource size. Example: Size 1000 and RSize 200 gives 1200.
        /// Before an Update with real values, this is -1 + 0 = -1.
        /// </summary>
        public Int32 TotalFileSizeAndRSize
        {
            get { return m_iSize + m_iResSize; }
        }
        public virtual String CRC
        {
            get { return m_sCRC; }
        }
        public String Location
        {
            get { return m_sLocation; }
        }
        public String SourceLocation
        {
            get { return m_sSourceLocation; }
        }
        public Int32 UploaderID
        {
            get { return m_iUploaderID; }
        }
        public Int32? ProjectItemID
        {
            get { return m_iProjectItemID; }
        }
        #endregion

        #region Accessors - RemoteMarkup
        #endregion
        #region Accessors - Page
        public Boolean ProcessedMarkups
        {
            get { return m_bProcessedMarkups; }
        }
        #endregion
        #region Accessors - Document
        #endregion

		#endregion Acessors

        #region Overrides

        #region Document Permissions
        /// <summary>
        /// Plain saving is always refused for a remote document. Saving a copy and copying content
        /// both depend on the CanSave flag, printing at either quality depends on CanPrint, and
        /// commenting depends on CanMarkup.
        /// </summary>
        protected internal override Boolean CanSave
        {
            get { return false; }
        }
        protected internal override Boolean CanSaveAs
        {
            get { return (m_oPermissions & PermissionsEnum.CanSave) == PermissionsEnum.CanSave;  }
        }
        protected internal override Boolean FlagPrintDoc
        {
            get { return (m_oPermissions & PermissionsEnum.CanPrint) == PermissionsEnum.CanPrint; }
        }
        protected internal override Boolean FlagPrintDocHigh
        {
            get { return (m_oPermissions & PermissionsEnum.CanPrint) == PermissionsEnum.CanPrint; }
        }
        protected internal override Boolean FlagModifyDoc
        {
            get { return false; }
        }
        /// <summary>
        /// FlagCopyFrom and FlagCopyFromWAccess share the CanSave bit, so one permission grants
        /// both save-as and content copying.
        /// </summary>
        protected internal override Boolean FlagCopyFrom
        {
            get { return (m_oPermissions & PermissionsEnum.CanSave) == PermissionsEnum.CanSave; }
        }
        protected internal override Boolean FlagCommenting
        {
            get { return (m_oPermissions & PermissionsEnum.CanMarkup) == PermissionsEnum.CanMarkup; }
        }
        protected internal override Boolean FlagFillFormFields
        {
            get { return false; }
        }
        protected internal override Boolean FlagCopyFromWAccess
        {
            get { return (m_oPermissions & PermissionsEnum.CanSave) == PermissionsEnum.CanSave; }
        }
        protected internal override Boolean FlagAssembleDoc
        {
            get { return false; }
        }
        #endregion

        #region Remote Document

        #region Remote Document User
        public String UserID
        {
            get { return m_sUserID; }
        }
        public override String UserName
        {
            get { return m_sUserName; }
        }
        #endregion

        /// <summary>
        /// The server ID as text. It also names the stream in OpenDocument and is returned as
        /// SourceId.
        /// </summary>
        public override String RemoteID
        {
            get { return m_iDocumentID.ToString(); }
        }
        public override String RemoteFileName
        {
            get { return m_sFileName; }
        }

        /// <summary>
        /// Clears the loaded-markups flag so a reopen runs ProcessLoadMarkups again, and
        /// unsubscribes the delete handler. Removing a newly built delegate works because delegates
        /// compare equal when they share the same target and method.
        /// </summary>
        protected internal override void Close()
        {
            base.Close();
            m_bProcessedMarkups = false;
            if (m_oDocuments != null)
            {
                m_oDocuments.OnAnnotationDelete -= new HandlerAnnotation(Documents_OnAnnotationDelete);
            }
        }

        #region Remote Document Markups

        /// <summary>
        /// Takes a snapshot of one page's markups under the page lock and sorts the copy with
        /// StudioRemoteMarkup's own ordering. It returns null when the page has no entry, and
        /// callers treat that null as "nothing to do".
        /// </summary>
        private List<StudioRemoteMarkup> GetMarkups(Int32 pPageIndex)
        {
            Dictionary<Int32, StudioRemoteMarkup> markups;
            if (m_oMarkups.TryGetValue(pPageIndex, out markups))
            {
                List<StudioRemoteMarkup> list;
                lock (markups)
                    list = markups.Values.ToList();
                list.Sort();
                return list;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns 0 for a page with no entry. The count is read from the live page dictionary, not
        /// from a snapshot.
        /// </summary>
        public Int32 GetMarkupCount(Int32 pPageIndex)
        {
            Dictionary<Int32, StudioRemoteMarkup> markups;
            if (m_oMarkups.TryGetValue(pPageIndex, out markups))
            {
                return markups.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an unknown page, otherwise a sorted array copy that the caller can
        /// enumerate while other threads change the page.
        /// </summary>
        public StudioRemoteMarkup[] GetMarkupsThreadSafe(Int32 pPageIndex)
        {
            var list = GetMarkups(pPageIndex);
            if (list == null)
                return null;

            lock (list)
                return list.ToArray();            
        }

        /// <summary>
        /// Moves a record from its old key to its new key while keeping the same object, for
        /// example from markup ID 17 to 205. If the new ID is already present, that entry is
        /// replaced. Nothing happens when the page or the old ID is unknown.
        /// </summary>
        public void UpdateMarkupID(int pPageIndex, int pOldMarkupID, int pNewMarkupID)
        {
            Dictionary<Int32, StudioRemoteMarkup> markups;
            StudioRemoteMarkup m;
            if (m_oMarkups.TryGetValue(pPageIndex, out markups))
            {
                lock (markups)
                {
                    if (markups.TryGetValue(pOldMarkupID, out m))
                    {
                        markups.Remove(pOldMarkupID);
                        markups[pNewMarkupID] = m;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null both when the page has no entry and when the page has no markup with that
        /// ID.
        /// </summary>
        public StudioRemoteMarkup GetMarkup(Int32 pMarkupID, Int32 pPageIndex)
        {
            Dictionary<Int32, StudioRemoteMarkup> markups;
            StudioRemoteMarkup retM = null;
            if (m_oMarkups.TryGetValue(pPageIndex, out markups))
            {
                lock (markups)
                    markups.TryGetValue(pMarkupID, out retM);
            }
            else
            {
                return null;
            }

            return retM;
        }
        #endregion

        #region Remote Document Pages
        #endregion

        #region Remote Document
        /// <summary>
        /// Checks the field directly, so it does not force the phantom document to be created the
        /// way TempDocument would.
        /// </summary>
        public bool HasTempDocument
        {
            get { return (m_oPRIVATE_TempDocument != null); }
        }
        /// <summary>
        /// Built on first access under TempPath as "&lt;documentID&gt;.&lt;fileName&gt;". For
        /// example, ID 42 and file name "plan.pdf" give "42.plan.pdf". The same instance is then
        /// reused until ClearMarkups discards it.
        /// </summary>
        public override PhantomDocument TempDocument
        {
            get
            {
                if (m_oPRIVATE_TempDocument == null)
                {
                    // PhantomDocument is the temp remote document: it copies the blank pages, the
                    // columns and the status definitions of the real document itself.
                    m_oPRIVATE_TempDocument = new PhantomDocument(m_oDocuments, System.IO.Path.Combine(m_oDocuments.TempPath, m_iDocumentID.ToString() + "." + m_sFileName), this, m_oDocument);
                }
                return m_oPRIVATE_TempDocument;
            }
        }

        /// <summary>
        /// Reports success without doing any work.
        /// </summary>
        public override Boolean Post()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Wraps the local file in a TempFileStream together with the document's CRC, which
        /// OpenDocument then hands to the document for opening.
        /// </summary>
        public TempFileStream GetTempFileStream(String pFilePath)
        {
            return new TempFileStream(pFilePath, m_sCRC, false, true, true);
        }

        /// <summary>
        /// Opens the local file into this remote document and activates it through Documents. Only
        /// a successful activation marks the document Open and loads its markups. The optional
        /// action and the markup load run on the main thread through the invoker when the caller is
        /// on another thread.
        /// </summary>
        public Boolean OpenDocument(IMainThreadInvoker pInvokeControl, String pFilePath, Boolean pProcessOpenActions, Action afterOpeningAction = null)
        {
            // The Document is created once and reused, so reopening after Close keeps the same
            // object and only opens the new stream into it.
            if (m_oDocument == null)
                m_oDocument = new Document(m_oDocuments, this);

            m_eOpenStatus = OpenStatusEnum.Opening;

            TempFileStream tempStream = GetTempFileStream(pFilePath);
            m_oDocument.Open(tempStream, RemoteID);
	        // Activation result decides the open status. The third argument is passed as false and
	        // pProcessOpenActions is forwarded unchanged.
	        Documents.DocumentOpenResultEnu result = m_oDocuments.ActivateRemoteDocument(pInvokeControl, this, false, pProcessOpenActions);
            switch (result)
            {
                case Documents.DocumentOpenResultEnu.PasswordFailure:
                    m_eOpenStatus = OpenStatusEnum.FailedPassword;
                    return false;

                // A missing file is also reported through the FailedPassword status, together with
                // an error message.
                case Documents.DocumentOpenResultEnu.FileNotFound: //document open failed
                    m_eOpenStatus = OpenStatusEnum.FailedPassword;
                    PDFUtil.Report.Err("Failed: File Not Found");
                    return false;

                case Documents.DocumentOpenResultEnu.Success: //document open succesful
                    m_eOpenStatus = OpenStatusEnum.Open;
                    // afterOpeningAction runs before ProcessLoadMarkups, so it sees the document
                    // before any remote markups are placed on it.
                    if (pInvokeControl.InvokeRequired)
                    {
                        if (afterOpeningAction != null) pInvokeControl.Invoke(new Handler(afterOpeningAction), null);
                        pInvokeControl.Invoke(new Handler(ProcessLoadMarkups), null);
                    }
                    else
                    {
                        if (afterOpeningAction != null) afterOpeningAction();
                        ProcessLoadMarkups();
                    }
                    return true;
            }
            // Any other activation result returns false and leaves the status at Opening.
            return false;
        }

        /// <summary>
        /// Commits every page of the open document, limited to markups whose UserID is in the given
        /// set, or all markups when the set is null.
        /// </summary>
        public void CommitMarkups(HashSet<String> pUserIDs)
        {
            CommitMarkups(m_oDocument, null, pUserIDs);
        }

        /// <summary>
        /// Override used by the base class. It commits the chosen pages with no user filter.
        /// </summary>
        public override void CommitMarkups(Document pDocument, List<Int32> pPages)
        {
            CommitMarkups(pDocument, pPages, null);
        }

        /// <summary>
        /// Same as the three-argument commit, then optionally clears the target document's dirty
        /// state. The reset runs only if the commit did not throw.
        /// </summary>
        public void CommitMarkups(Document pDocument, List<Int32> pPages, HashSet<String> pUserIDs, bool pResetDirty)
        {
            CommitMarkups(pDocument, pPages, pUserIDs);
            if (pResetDirty)
                pDocument.ResetDirty();
        }

        /// <summary>
        /// Copies remote markups into pDocument as ordinary annotations inside one annotation
        /// batch. Views and other users' sequences are applied first. Then, for each page, markups
        /// tagged with this user's ID are deleted, remote children are dropped from untagged ones,
        /// and the remote records are recreated in sort order. Reply structures and statuses are
        /// built only after every page is done.
        /// </summary>
        public void CommitMarkups(Document pDocument, List<Int32> pPages, HashSet<String> pUserIDs)
        {
            try
            {
                // The flag is cleared again in the finally block, so it cannot stay set after an
                // exception.
                CommitingMarkups = true;
                pDocument.Documents.DoBatchAnnotationBegin(pDocument, "Commit Markups", true);

                this.ApplyViews(pDocument);
                this.CommitSequences(pDocument);
                List<AnnotationMarkup> moveMarkups = new List<AnnotationMarkup>();
                foreach (Int32 pageIndex in m_oMarkups.Keys)
                {
                    // With a page list, pages not in the list are skipped entirely. A null list
                    // commits every page that has markups.
                    if (pPages != null && !pPages.Contains(pageIndex))
                        continue;

                    Dictionary<Int32, StudioRemoteMarkup> pageMarkups = m_oMarkups[pageIndex];
                    List<StudioRemoteMarkup> markups;
                    lock (pageMarkups)
                        markups = pageMarkups.Values.ToList();
                    markups.Sort();

                    // With a page list, the target page is the page's position in that list, not
                    // its original index. For example, pages [3, 7] put the markups of page 7 on
                    // target page 1. Without a list the index is used unchanged.
                    Int32 pageNumber = pageIndex;
                    if (pPages != null)
                        pageNumber = pPages.IndexOf(pageIndex);
                    var page = pDocument.DocCatalog.Pages[pageNumber];
                    // Annotations are loaded and copied into an array first, because deletions in
                    // the loop below change the page's collection.
                    page.Annotations.Load(false);
                    Annotation[] annotations = page.Annotations.ToArray();
                    foreach (Annotation annot in annotations)
                    {
                        AnnotationMarkup markup = annot as AnnotationMarkup;
                        if (markup != null)
                        {
                            // Markups tagged with this user's ID are removed so the fresh copies
                            // created below do not sit next to stale ones.
                            if (markup.RemoteID == UserID)
                            {
                                page.Annotations.Delete(markup, true);
                            }
                            else
                            {
                                if (markup.RemoteID == null)
                                {
                                    markup.DropRemoteChildren();
                                }
                            }
                        }
                    }

                    foreach (StudioRemoteMarkup m in markups)
                    {
                        // A null user set commits everyone's markups. Otherwise only markups whose
                        // UserID is in the set are recreated.
                        if (pUserIDs == null || pUserIDs.Contains(m.UserID))
                        {
                            // Passing true places the copy on the target page and removes its
                            // RemoteUserID, so it becomes an ordinary annotation and is not linked
                            // back to the remote record.
                            AnnotationMarkup nm = LoadMarkup(page, m, true);
                            if (nm != null)
                            {
                                moveMarkups.Add(nm);
                            }
                        }
                    }
                }

                // We must know if we are using 15.1 structures for blank status updates.
                bool using15status = false;
                // A document whose BSIStatus has properties takes the status-property path, which
                // replays status history onto parent markups. Otherwise each markup just gets its
                // reply structure built and is rebuilt.
                var bsiStatusUpdate = pDocument.DocCatalog.BSIStatus;
                if (bsiStatusUpdate != null)
                {
                    using15status = bsiStatusUpdate.HasProperties;
                }

                if (using15status)
                {
                    HandleStatusProperties(moveMarkups, false, pDocument);
                }
                else
                {
                    foreach (var am in moveMarkups)
			           {
                        am.BuildReplyStructure(); // reply tracker
                        am.Rebuild(false);
                    }
                }
            }
            finally
            {
                // Ending the batch in finally keeps batch begin and end paired even when a page
                // fails.
                pDocument.Documents.DoBatchAnnotationEnd(pDocument);
                CommitingMarkups = false;
            }
			// Runs only when the commit finished without an exception, because it sits after the
			// try/finally.
			pDocument.Documents.DoImportComments(pDocument);
        }

        /// <summary>
        /// Raised for each parked reply that ProcessBatchMarkups attaches to a newly added markup.
        /// </summary>
        public event HandlerAnnotation OnAnnotationAttached;

        /// <summary>
        /// First load of all remote markups after a successful open, inside one annotation batch.
        /// Views and sequences are applied, then every page's markups are loaded in sort order.
        /// Reply, group and status structures are built only after all pages, because a reply can
        /// refer to a markup on a later page or later in the order. Afterwards it raises the
        /// sequence and import notifications, clears the dirty flag and reports load completion.
        /// </summary>
        private void ProcessLoadMarkups()
        {
            try
            {
                Boolean sequencesAffected = false;

                try
                {
                    m_oDocument.Documents.DoBatchAnnotationBegin(m_oDocument, "Load Markups", true);
                    // apply any views
                    ApplyViews();
                    // True only when a sequence of the current user was applied to the real
                    // document. That decides whether DoSequencesUpdated is raised after the batch.
                    sequencesAffected = ApplySequences();

                    List<AnnotationMarkup> moveMarkups = new List<AnnotationMarkup>();

                    foreach (Int32 pageIndex in m_oMarkups.Keys)
                    {
                        Dictionary<Int32, StudioRemoteMarkup> page_markups = m_oMarkups[pageIndex];
                        // Annotations are loaded before adding, so new markups join the page's
                        // existing annotation list instead of replacing it.
                        Page page = m_oDocument.DocCatalog.Pages[pageIndex];
                        page.Annotations.Load(false);

                        List<StudioRemoteMarkup> markups;
                        lock (page_markups)
                            markups = page_markups.Values.ToList();
                        markups.Sort();

                        foreach (StudioRemoteMarkup m in markups)
                        {
                            try
                            {
                                // Passing false means other users' markups go to the temp document
                                // and the remote record keeps a link to the annotation it created.
                                AnnotationMarkup nm = LoadMarkup(page, m, false);
                                if (nm != null)
                                {
                                    moveMarkups.Add(nm);
                                }
                            }
                            catch (Exception e)
                            {
                                // The markup's stored text is read only to put it in the error
                                // report. A failure to read it is ignored, and the report shows
                                // "Failed to load" instead.
                                String blob = null;
                                try
                                {
                                    blob = PDFUtil.ZippedFileToString(m.GetLocalFileName());
                                }
                                catch (Exception) { } // we are already in a bad spot, don't bother

                                PDFUtil.Report.Err(e, String.Format("Failed to load {0} Markup with ID {1} and Blob {2} ", Enum.GetName(typeof(AnnotationTypeEnu), m.AnnotType), m.MarkupID, blob ?? "Failed to load"));
                                // A markup that fails to load is dropped from the page so later
                                // batches and reorder operations do not try to use it. This is
                                // safe during the loop because the loop walks a copied list.
                                lock (page_markups)
                                    page_markups.Remove(m.MarkupID);
                            }
                        }
                    }

                    // We must know if we are using 15.1 structures for blank status updates.
                    bool using15status = false;
                    var bsiStatusUpdate = m_oDocument.DocCatalog.BSIStatus;
                    if (bsiStatusUpdate != null)
                    {
                        using15status = bsiStatusUpdate.HasProperties;
                    }

                    // Same status decision as in CommitMarkups. Here the non-status path also
                    // builds the nested group structure before rebuilding.
                    if (using15status)
                    {
                        HandleStatusProperties(moveMarkups, false);
                    }
                    else
                    {
                        foreach (var am in moveMarkups)
				        {
                            am.BuildReplyStructure(); // reply tracker
                            am.BuildNestedGroupStructure();
                            am.Rebuild(false);
                        }
                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                }
                finally
                {
                    m_oDocument.Documents.DoBatchAnnotationEnd(m_oDocument);
                }

                if (sequencesAffected)
                {
                    m_oDocument.Documents.DoSequencesUpdated(m_oDocument, loading: true);
                }
                m_oDocument.Documents.DoImportComments(m_oDocument);

                // Cleared after all loading, so placing remote markups does not count as a user
                // edit.
                m_oDocument.IsDirty = false;
                m_oDocuments.DoRemoteDocumentMarkupLoadComplete(this);
            }
            finally
            {
                // Set in the outer finally, so ProcessedMarkups turns true even when loading
                // failed part way.
                m_bProcessedMarkups = true;
            }
        }

        /// <summary>
        /// Applies one batch of remote notifications while the document is open and returns true.
        /// When it is not open, or an exception is logged, it returns false. Adds, updates and
        /// deletes of markups and popup changes are applied in order. Every touched page is then
        /// re-sorted, group children whose parent has changed are unlinked, and reply and status
        /// structures are rebuilt for every added or updated markup.
        /// </summary>
        public bool ProcessBatchMarkups(List<AStudioRemoteBatchItem> pTracker)
		{
			try
			{
				if (m_eOpenStatus == OpenStatusEnum.Open)
				{
					List<AnnotationMarkup> moveMarkups = new List<AnnotationMarkup>();
					HashSet<Int32> pageSet = new HashSet<Int32>();
					
					// Process the created items so that we get all the replies and pops.

					foreach (AStudioRemoteBatchItem action in pTracker)
					{
						if (action.Skip)
							continue;

						// The page comes from the item's page number, and the page index is
						// recorded so the sorting pass below covers each touched page once.
						var page = m_oDocument.DocCatalog.Pages[action.PageNumber];
						page.Annotations.Load(false);
						var pageIndex = page.Index;

						if (!pageSet.Contains(pageIndex))
							pageSet.Add(pageIndex);

						// Items whose remote record is unknown are logged quietly and skipped;
						// they do not fail the batch.
						StudioRemoteMarkup sr = GetMarkup(action.MarkupID, action.PageNumber);
						if (sr == null)
						{
							PDFUtil.Report.MsgSilent(String.Format("Remote markup with ID {0} not found in StudioRemoteDocument", action.MarkupID));
							continue;
						}

                        var markupBatchItem = action as StudioRemoteMarkupBatchItem;
                        if (markupBatchItem != null)
                        {
                            switch (markupBatchItem.NotifyType)
                            {
                                // A new markup is loaded, and a continue here skips to the next
                                // batch item when there was no markup text.
                                case Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum.Add:
                                    {
                                        var nm = LoadMarkup(page, sr, false);
                                        if (nm == null)
                                            continue;
						            
                                        moveMarkups.Add(nm);

						        // A reply whose IRT parent is not on the document yet is parked
						        // under the PDF string of its IRT value, so it can be attached
						        // when that parent arrives in a later batch.
						        if (nm.Dict.GetKeys().Contains("IRT") && nm.InReplyTo == null)
						        {
							        this.AddDisconnectedReply(nm.Dict["IRT"].ToPDFString(), nm);
						        }

                                        // The key is built the same way as the IRT keys, as a PDF
                                        // string, so a parent whose NameID matches a parked IRT
                                        // key is found.
                                        var key = new DradeZa.PDFTypes.PDFName(nm.NameID).ToPDFString();
						        if (DisconnectedReplies.ContainsKey(key))
						        {
							        var replies = DisconnectedReplies[key];
							        // Only parked replies still without a parent are attached.
							        // Replies that found their parent some other way in the
							        // meantime are left alone.
							        var topReplies = replies.Where(markup => (null != markup && null == markup.InReplyTo));
                                    foreach (AnnotationMarkup reply in topReplies)
                                    {
                                        if (OnAnnotationAttached != null)
                                            OnAnnotationAttached(reply);

                                        var status = reply as AnnotationText;
                                        // A text reply with a non-empty State is a status change,
                                        // so it is added to the new markup's status list and
                                        // applied at once. Any other reply is simply re-parented
                                        // and rebuilt.
                                        if (status != null && !String.IsNullOrEmpty(status.State))
                                        {
                                            nm.AddStatus(status);
                                            nm.ProcessStatusPropertiesUpdate(status.StateModel, status.State, false);
                                        }
                                        else
                                        {
                                            reply.SetReplyTo(nm);
                                            reply.Rebuild();
                                        }
                                    }
						                        
							        nm.BuildReplyStructure();
							        // The key is removed after attaching, so the same replies are
							        // not attached twice.
							        DisconnectedReplies.Remove(key);
						        }
                                    }
                                    break;
                                case Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum.Update:
                                    // Re-applies the stored markup text to the existing
                                    // annotation. A markup that was never loaded is skipped by the
                                    // continue below, so it is not rebuilt.
                                    UpdateMarkup(sr, false);
					        
                                    if (sr.Markup == null)
								        continue;

                                    moveMarkups.Add(sr.Markup);
                                    break;
                                case Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum.Delete:

                                    // We need to clear the grouped markup's GroupTo field before destroying the annotation so that the group doesn't think the annotation is still there.
                                    if (!(sr == null || sr.Markup == null || sr.Markup.GroupParent == null))
                                        sr.Markup.ClearGroupTo();

                                    DeleteMarkup(sr);
                                    break;
                            }
                        }
                        else
                        {
                            // Items that are neither markup nor popup items fall through here with
                            // no action.
                            var popupBatchItem = action as StudioRemotePopupBatchItem;
                            if (popupBatchItem != null)
                            {
                                UpdatePopup(sr);
                            }
                        }
                    }

					// Sort all the markups in case there have been order changes.

					foreach (int pageIndex in pageSet)
                    {
                        // Each touched page's markups are re-sorted after sort keys may have
                        // changed during the batch.
                        List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pageIndex);
                        if (allPageMarkups != null)
                        {
                            lock (allPageMarkups)
                            {
                                allPageMarkups.Sort();
                            }
                        }
                    }

                    // We must know if we are using 15.1 structures for blank status updates.
                    bool using15status = false;
                    var bsiStatusUpdate = m_oDocument.DocCatalog.BSIStatus;
                    if (bsiStatusUpdate != null)
                    {
                        using15status = bsiStatusUpdate.HasProperties;
                    }

                    // A group child whose GroupParent no longer points at this markup, for example
                    // after an update regrouped it, is removed from this markup's children before
                    // the structures are rebuilt.
                    foreach (var am in moveMarkups)
				    {
                        if (am.GroupChildrenCount > 0)
                        {
                            foreach (AnnotationMarkup child in am.GetGroupChildren())
                            {
                                if (child.GroupParent != am)
                                    am.RemoveReply(child);
                            }
                        }
                    }

                    // Passing true wraps each rebuild in a hidden transaction on the real
                    // document. The plain path builds every reply structure before rebuilding any
                    // markup, so a rebuild always sees finished replies.
                    if (using15status)
                    {
                        HandleStatusProperties(moveMarkups, true);
                    }
                    else
                    {
                        foreach (var am in moveMarkups)
				        {
                            am.BuildReplyStructure(); // reply tracker
                        }


                        foreach (var am in moveMarkups)
                            am.Rebuild(false);
                    }
						
					return true;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return false;
		}

        /// <summary>
        /// Replays status properties for one page's loaded markups without creating transactions.
        /// It returns at once for a page with no entry and skips records that have no live
        /// annotation.
        /// </summary>
        public void HandleStatusProperties(Int32 pageIndex)
        {
            Dictionary<Int32, StudioRemoteMarkup> page_markups;
            if (!m_oMarkups.TryGetValue(pageIndex, out page_markups))
                return;

            List<StudioRemoteMarkup> markups;
            lock (page_markups)
                markups = page_markups.Values.ToList();

            UpdateStatusMarkups(markups.Select(a => a.Markup).Where(a => a != null).ToList(), false);
        }

        private void HandleStatusProperties(List<AnnotationMarkup> markups, bool CreateTransactions)
        {
            HandleStatusProperties(markups, CreateTransactions, m_oDocument);
        }

        /// <summary>
        /// Three passes: build every reply structure, replay statuses, then rebuild each markup not
        /// returned by UpdateStatusMarkups. The passes are ordered so that status replay sees
        /// complete reply chains.
        /// </summary>
        private void HandleStatusProperties(List<AnnotationMarkup> markups, bool CreateTransactions, Document pDocument)
        {
            foreach (var am in markups)
            {
                DocumentTransaction transaction = null;
                // Transactions are only opened for markups on pDocument. Markups living in the
                // temp document are changed without one.
                var createTransaction = CreateTransactions && (am.Document == pDocument);
                if (createTransaction)
                {
                    transaction = pDocument.TransactionStart(string.Empty, DocTransRebuildEnum.annot, null);
                    transaction.Visible = false;
                }

                am.BuildReplyStructure(); // reply tracker

                if (createTransaction)
                    pDocument.TransactionEnd();
            }

            // The returned set is used to leave markups out of the rebuild pass. Every markup not
            // in it is rebuilt.
            var markupTracker = UpdateStatusMarkups(markups, CreateTransactions, pDocument);
            foreach (var am  in markups.Where(m => !markupTracker.Contains(m)).ToList())
            {
                var createTransaction = CreateTransactions && (am.Document == pDocument);
                DocumentTransaction transaction = null;
                if (createTransaction)
                {
                    transaction = pDocument.TransactionStart(string.Empty, DocTransRebuildEnum.annot, null);
                    transaction.Visible = false;
                }

                am.Rebuild(false);

                if (createTransaction)
                    pDocument.TransactionEnd();
            }
        }

        private HashSet<AnnotationMarkup> UpdateStatusMarkups(List<AnnotationMarkup> markups, Boolean CreateTransactions)
        {
            return UpdateStatusMarkups(markups, CreateTransactions, m_oDocument);
        }

        /// <summary>
        /// For each markup, applies its latest status to itself, then replays the whole status
        /// history of its root parent onto that parent. Markup-tab rebuilding is suspended for the
        /// whole loop and resumed in finally, so one failure does not leave the tab frozen.
        /// </summary>
        private HashSet<AnnotationMarkup> UpdateStatusMarkups(List<AnnotationMarkup> markups, Boolean CreateTransactions, Document pDocument)
        {
            var modifiedParents = new HashSet<AnnotationMarkup>();
            try
            {
                pDocument.Documents.SuspendMarkupTabRebuild();

                foreach (var markup in markups)
                {
                    // Update markup for latest status change.
                    var latestStatus = markup.StateLatest;
                    // Only the newest status is applied to the markup itself. Older statuses are
                    // applied through the parent replay below.
                    if (latestStatus != null)
                    {
                        markup.ProcessStatusPropertiesUpdate(latestStatus.StateModel, latestStatus.State, false);
                    }

                    // Update parent for all status changes.
                    var parent = markup.InReplyToRoot;
                    // When several replies share one root, that root's history is replayed once
                    // for each of them.
                    if (parent != null && parent.StateHistory != null)
                    {
                        foreach (var status in parent.StateHistory)
                        {
                            if (status != null)
                            {
                                var createTransaction = CreateTransactions && (parent.Document == pDocument);
                                DocumentTransaction transaction = null;
                                if (createTransaction)
                                {
                                    transaction = pDocument.TransactionStart(string.Empty, DocTransRebuildEnum.annot, null);
                                    transaction.Visible = false;
                                }

                                try
                                {
                                    // Set around each status call and cleared in finally, so
                                    // status replay does not add entries to the toolchest even if
                                    // the call throws.
                                    parent.SuppressAddingToToolchest = true;
                                    parent.ProcessStatusPropertiesUpdate(status.StateModel, status.State, false);
                                }
                                finally
                                {
                                    parent.SuppressAddingToToolchest = false;
                                }

                                if (createTransaction)
                                    pDocument.TransactionEnd();
                            }
                        }
                    }
                }
            }
            finally
            {
                pDocument.Documents.ResumeMarkupTabRebuild();
            }

            return modifiedParents;
        }

        /// <summary>
        /// Returns null when the record has no markup text, and callers skip it. The current user's
        /// markups, and every markup during a commit, go on the given page. Other users' markups go
        /// to the page with the same index in the temp document.
        /// </summary>
        private AnnotationMarkup LoadMarkup(Page pPage, StudioRemoteMarkup pRemoteMarkup, Boolean pCommitMarkups)
        {
            var markupData = pRemoteMarkup.LoadRawMarkupText();
            if (String.IsNullOrEmpty(markupData))
                return null;

            Document targetDocument;
            Page targetPage;

            if (pRemoteMarkup.UserID == UserID || pCommitMarkups)
            {                
                targetDocument = pPage.Document;
                targetPage = pPage;
            }
            else
            {
                targetDocument = TempDocument;
                targetPage = targetDocument.DocCatalog.Pages[pPage.Index];
                // The temp page's annotations are loaded before adding, for the same reason as on
                // real pages.
                targetPage.Annotations.Load(false);
            }

            return ApplyRemoteMarkupToPage(targetDocument, targetPage, pRemoteMarkup, markupData, pCommitMarkups);
        }

        /// <summary>
        /// Creates the annotation from the stored text and adds it to the target page. The markup's
        /// resources are loaded into the target document first, because the annotation text may
        /// refer to them. The before-add notification runs before creation. A popup is created when
        /// the record has one.
        /// </summary>
        private AnnotationMarkup ApplyRemoteMarkupToPage(Document pTargetDocument, Page pTargetPage, StudioRemoteMarkup pRemoteMarkup, string pMarkupData, Boolean pCommitMarkups)
        {
            pRemoteMarkup.LoadResources(pTargetDocument);
                
            pTargetDocument.Documents.DoAnnotationBeforeAdd(pTargetPage);

            var annotation = Annotation.CreateAnnotation(pTargetDocument, pTargetPage, pRemoteMarkup.AnnotType, pMarkupData, false) as AnnotationMarkup;

            // A committed copy loses its RemoteUserID entry, so it is no longer treated as a
            // markup tied to a remote user.
            if (pCommitMarkups)
                annotation.Dict.Remove("RemoteUserID");

            pTargetPage.Annotations.Add(annotation);

            // The popup takes its open state and rectangle from the remote record and is rebuilt
            // at once. The annotation itself is rebuilt later by the caller.
            if (pRemoteMarkup.HasPopup)
            {
                var popup = pTargetPage.Annotations.Add(AnnotationTypeEnu.popup) as AnnotationPopup;
                popup.PopupParent = annotation;
                popup.Open = pRemoteMarkup.PopupOpen;
                popup.Rectangle = pRemoteMarkup.PopupRectangle;
                annotation.Popup = popup;

                popup.Rebuild();
            }

            // Only a live load links the record to its annotation. During a commit the copy lives
            // in another document and must not replace that link.
            if (!pCommitMarkups)
                pRemoteMarkup.Markup = annotation;
            
            return annotation;
        }

        /// <summary>
        /// Adds the markup to the list for this IRT key, creating the list on first use, so several
        /// replies can wait for the same parent.
        /// </summary>
        private void AddDisconnectedReply(string pIRTKey, AnnotationMarkup pMarkup)
        {
            List<AnnotationMarkup> replyList;
            if (!DisconnectedReplies.TryGetValue(pIRTKey, out replyList))
            {
                replyList = new List<AnnotationMarkup>();
            }

            replyList.Add(pMarkup);
            DisconnectedReplies[pIRTKey] = replyList;
        }

        /// <summary>
        /// Registers a remote markup under its page and ID and, when pLoad is true, shows it right
        /// away if the document is open. Returns true on success, or false after logging any
        /// exception.
        /// </summary>
        public Boolean AddMarkup(StudioRemoteMarkup pMarkup, Boolean pLoad)
        {

	        try
	        {
                Int32 pageIndex = pMarkup.PageIndex;

		        Dictionary<Int32, StudioRemoteMarkup> markups;
		        // The page entry is created when it is first needed.
		        if (!m_oMarkups.TryGetValue(pageIndex, out markups))
		        {
			        markups = new Dictionary<Int32, StudioRemoteMarkup>();
			        m_oMarkups.Add(pageIndex, markups);
		        }

		        lock (markups)
		        {
			        // A duplicate ID keeps the record already stored and ignores the new one.
			        if (!markups.ContainsKey(pMarkup.MarkupID))
			        {
				        markups.Add(pMarkup.MarkupID, pMarkup);
			        }

			        // From here on pMarkup is the stored record, so loading works on the instance
			        // the page dictionary actually holds.
			        pMarkup = markups[pMarkup.MarkupID];
		        }
		  
		        if (pLoad)
		        {
			        // A record that already has a live annotation is not loaded again. If the
			        // document is not open, the record is only stored and waits for
			        // ProcessLoadMarkups.
			        if (m_eOpenStatus == OpenStatusEnum.Open && pMarkup.Markup == null)
			        {
				        Page page = m_oDocument.DocCatalog.Pages[pageIndex];
				        page.Annotations.Load(false);
                    				
                        AnnotationMarkup nm = LoadMarkup(page, pMarkup, false);
					
				        if (nm != null)
				        {
					        nm.BuildReplyStructure(); //reply tracker
					        nm.Rebuild(false);
				        }
			        }
		        }

                return true;
	        }
	        catch (Exception e)
	        {
		        PDFUtil.Report.Err(e);
	        }
            return false;
        }

        

        /// <summary>
        /// Forgets every markup record and throws away the temp document. Its state models are
        /// detached after closing, and the next TempDocument access builds a new phantom document.
        /// </summary>
        public void ClearMarkups()
        {
            m_oMarkups.Clear();
            if (m_oPRIVATE_TempDocument != null)
            {
                m_oPRIVATE_TempDocument.Close(false);
                m_oPRIVATE_TempDocument.DetachStateModels();
                m_oPRIVATE_TempDocument = null;
            }
        }

        /// <summary>
        /// Re-applies the record's stored text to its existing annotation. It does nothing when the
        /// record is null, when the text is empty, or when the record has no live annotation.
        /// </summary>
        private void UpdateMarkup(StudioRemoteMarkup pRemoteMarkup, bool pCommit)
        {
            string blob = null;

            if (pRemoteMarkup != null)
            {
                // The cached file is read while holding the record's lock, so another thread using
                // the same lock cannot change it during the read.
                lock (pRemoteMarkup)
                {
                    blob = PDFUtil.ZippedFileToString(pRemoteMarkup.GetLocalFileName());
                }
            }

            if (!String.IsNullOrEmpty(blob))
            {
                var markup = pRemoteMarkup.Markup;
                if (markup != null)
                {
                    // Resources go into the document the annotation lives in: the real document
                    // for the current user's markups, the temp document for others.
                    if (pRemoteMarkup.UserID == UserID)
                    {
                        pRemoteMarkup.LoadResources(m_oDocument);
                    }
                    else
                    {
                        pRemoteMarkup.LoadResources(TempDocument);
                    }

                    // Edit is called before SetData. Reply and group structures are then rebuilt,
                    // because the new data may change what the markup replies to or is grouped
                    // with.
                    markup.Edit();
                    markup.SetData(blob, pCommit, true);
                    markup.BuildReplyStructure(); // reply tracker
                    markup.BuildNestedGroupStructure();
                    markup.Rebuild();
                }
            }
        }

        /// <summary>
        /// Brings the annotation's popup in line with the remote record while the document is open.
        /// It returns true when done or when the record has no live annotation, and false when the
        /// document is not open or an exception is logged.
        /// </summary>
        public Boolean UpdatePopup(StudioRemoteMarkup pRemoteMarkup)
        {
            try
            {
                if (m_eOpenStatus == OpenStatusEnum.Open)
                {
                    var modified = false;
                    var markup = pRemoteMarkup.Markup;
                    if (markup == null)
                        return true;

                    if (pRemoteMarkup.HasPopup)
                    {
                        AnnotationPopup popup = markup.Popup;
                        // A missing popup is created and attached. The markup is marked for edit
                        // first, because its popup link changes.
                        if (popup == null)
                        {
                            popup = markup.Page.Annotations.Add(AnnotationTypeEnu.popup) as AnnotationPopup;
                            popup.PopupParent = markup;
                            markup.Edit();
                            modified = true;
                            markup.Popup = popup;
                        }
                        popup.Open = pRemoteMarkup.PopupOpen;
                        popup.Rectangle = pRemoteMarkup.PopupRectangle;
                        popup.Rebuild();
                    }
                    else
                    {
                        // When the record no longer has a popup, an existing one is deleted and
                        // unlinked.
                        if (markup.Popup != null)
                        {
                            markup.Page.Annotations.Delete(markup.Popup);
                            markup.Edit();
                            modified = true;
                            markup.Popup = null;
                        }
                    }

                    // The markup is rebuilt only when a popup was added or removed. A change to
                    // just the open state or rectangle only rebuilds the popup.
                    if (modified)
                    {
                        markup.Rebuild(false);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return false;
        }

        /// <summary>
        /// Removes a remote markup: its cached file is deleted in every case. When the document is
        /// open and the record has a live annotation, other users' annotations are also deleted and
        /// the record is removed from its page. A null record returns true with no action.
        /// </summary>
        public Boolean DeleteMarkup(StudioRemoteMarkup pRemoteMarkup)
        {
            try
            {
                if (pRemoteMarkup != null)
                {
                    pRemoteMarkup.DeleteCachedFile();
                    if (m_eOpenStatus == OpenStatusEnum.Open && pRemoteMarkup != null && pRemoteMarkup.Markup != null)
                    {
                        var markup = pRemoteMarkup.Markup;

                        var page = markup.Page;
                        var markupPageIndex = page.Index;

                        // The current user's annotations stay on the page; only the link to the
                        // record is cleared.
                        if (pRemoteMarkup.UserID != UserID)
                        {
                            // A free text annotation is taken out of its sequence before being
                            // deleted.
                            if (markup is AnnotationFreeText) (markup as AnnotationFreeText).SetSequence(null, 0);
                            page.Annotations.Delete(markup);
                        }
                        
                        pRemoteMarkup.Markup = null;

                        // The page index comes from the annotation's page, which is the same index
                        // the record is stored under.
                        Dictionary<Int32, StudioRemoteMarkup> markups;
                        if (m_oMarkups.TryGetValue(markupPageIndex, out markups))
                        {
                            lock (markups)
                                markups.Remove(pRemoteMarkup.MarkupID);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return false;
        }

        public void UpdatePermissions(Int32 pPermissions)
        {
            m_oPermissions = (PermissionsEnum)pPermissions;
        }

        /// <summary>
        /// Applies new sort keys from a markup-ID map to that page's records and re-sorts. Records
        /// missing from the map keep their keys, and an unknown page does nothing.
        /// </summary>
        public void UpdateOrder(Int32 pPageIndex, Dictionary<Int32, Double> pOrderCache)
        {
            List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pPageIndex);
            if (allPageMarkups == null)
                return;

            lock (allPageMarkups)
            {
                Double newSortKey;
                foreach (StudioRemoteMarkup markup in allPageMarkups)
                {
                    if (pOrderCache.TryGetValue(markup.MarkupID, out newSortKey))
                        markup.SortKey = newSortKey;
                }
                allPageMarkups.Sort();
            }
        }

        /// <summary>
        /// Moves annotations to the top of the stacking order. In intergroup mode only a single
        /// annotation is handled, and it is moved to the top of its own group. Otherwise every
        /// selected markup on the page is moved above the page's top markup, chaining each one onto
        /// the previous so their relative order is kept. It returns the changed sort keys by markup
        /// ID, or null when nothing could be resolved.
        /// </summary>
        public Dictionary<Int32, Double> BringToFront(List<Annotation> pActiveAnnotations, Page pPage, Boolean pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            Int32 pageIndex = pPage.Index;

            List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pageIndex);
            if (allPageMarkups == null)
                return null;

            lock (allPageMarkups)
	        {
                Dictionary<Int32, Double> orderUpdates = new Dictionary<Int32, Double>();
	        	if (pInterGroup)
		        {
			        // Intergroup mode with more than one selected annotation returns null without
			        // moving anything.
			        if (pActiveAnnotations.Count == 1)
			        {
				        Annotation active = pActiveAnnotations[0];
				        List<StudioRemoteMarkup> activeMarkups = this.BuildSortedMarkupListGroup(active, pPage);
				        // The group's list is sorted, so its last element is the group's top
				        // member and is the target.
				        StudioRemoteMarkup target = activeMarkups[activeMarkups.Count - 1];
				        foreach (StudioRemoteMarkup m in activeMarkups)
				        {
					        if (m.Markup == active)
					        {
						        // If the active annotation already is the group's top member, the
						        // result is an empty map and nothing moves.
						        if (m == target)
							        break;
						        Double sortKey = pMoveHandler(m_iDocumentID, m.MarkupID, target.MarkupID);
						        m.SortKey = sortKey;
						        orderUpdates[m.MarkupID] = sortKey;
						        break;
					        }
				        }
				        allPageMarkups.Sort();
				        return orderUpdates;
			        }
			        return null;
		        }

		        // Returns null when the selection contains a non-markup, an annotation from
		        // another page, or nothing that has a remote record.
		        List<StudioRemoteMarkup> sortedMarkups = this.BuildSortedMarkupList(pActiveAnnotations, pPage);
		        if (sortedMarkups == null || sortedMarkups.Count == 0)
			        return null;

		        // The first move targets the page's current top markup. Each later move targets
		        // the markup moved just before it. Example: page A,B,C,D,E with B and D selected:
		        // B is moved against E, then D against B.
		        StudioRemoteMarkup targetUpdate = allPageMarkups[allPageMarkups.Count - 1];
		        foreach (StudioRemoteMarkup m in sortedMarkups)
		        {
			        Double sortKey = pMoveHandler(m_iDocumentID, m.MarkupID, targetUpdate.MarkupID);
			        m.SortKey = sortKey;
			        orderUpdates[m.MarkupID] = sortKey;
			        targetUpdate = m;
		        }
		        allPageMarkups.Sort();
		        return orderUpdates;
	        }
        }

        /// <summary>
        /// Moves annotations to the bottom of the stacking order, either alone inside their group
        /// (intergroup mode) or across the page. It returns the changed sort keys by markup ID, or
        /// null when nothing could be resolved.
        /// </summary>
        public Dictionary<Int32, Double> SendToBack(List<Annotation> pActiveAnnotations, Page pPage, Boolean pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            Int32 pageIndex = pPage.Index;

            List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pageIndex);
            if (allPageMarkups == null)
                return null;

            lock (allPageMarkups)
            {
                Dictionary<Int32, Double> orderUpdates = new Dictionary<Int32, Double>();
                if (pInterGroup)
                {
                    if (pActiveAnnotations.Count == 1)
                    {
                        Annotation active = pActiveAnnotations[0];
                        List<StudioRemoteMarkup> activeMarkups = this.BuildSortedMarkupListGroup(active, pPage);

                        // The target is the markup directly below the group's lowest member in
                        // the page order. When there is no such markup, -1 is passed. The move
                        // handler returns the new sort key for the moved markup, and that key is
                        // stored locally and reported in the returned map.
                        Int32 activeIndex = allPageMarkups.IndexOf(activeMarkups[0]) - 1;
                        Int32 target = activeIndex >= 0 ? allPageMarkups[activeIndex].MarkupID : -1;
                        foreach (StudioRemoteMarkup m in activeMarkups)
                        {
                            if (m.Markup == active)
                            {
                                if (m.MarkupID == target)
                                    break;
                                Double sortKey = pMoveHandler(m_iDocumentID, m.MarkupID, target);
                                m.SortKey = sortKey;
                                orderUpdates[m.MarkupID] = sortKey;
                                break;
                            }
                        }
                        allPageMarkups.Sort();
                        return orderUpdates;
                    }
                    return null;
                }

                List<StudioRemoteMarkup> sortedMarkups = this.BuildSortedMarkupList(pActiveAnnotations, pPage);
                if (sortedMarkups == null || sortedMarkups.Count == 0)
                    return null;

                // Handled from highest to lowest, and every one is passed -1 as its target.
                // Example: with B and D selected, D is moved first, then B.
                sortedMarkups.Reverse();
                foreach (StudioRemoteMarkup m in sortedMarkups)
                {
                    Double sortKey = pMoveHandler(m_iDocumentID, m.MarkupID, -1);
                    m.SortKey = sortKey;
                    orderUpdates[m.MarkupID] = sortKey;
                }
                allPageMarkups.Sort();

                return orderUpdates;
            }
        }

        /// <summary>
        /// Moves annotations up one step. In intergroup mode the single active annotation is placed
        /// against the markup just above it on the page, but not past its group's top member.
        /// Otherwise the selection is placed above the markup just over its highest member, and
        /// when that markup belongs to a group, above that whole group.
        /// </summary>
        public Dictionary<Int32, Double> BringForward(List<Annotation> pActiveAnnotations, Page pPage, Boolean pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            Int32 pageIndex = pPage.Index;

            List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pageIndex);
            if (allPageMarkups == null)
                return null;

            lock (allPageMarkups)
            {
                Dictionary<Int32, Double> orderUpdates = new Dictionary<Int32, Double>();

                if (pInterGroup)
                {
                    if (pActiveAnnotations.Count == 1)
                    {
                        Annotation active = pActiveAnnotations[0];
                        List<StudioRemoteMarkup> activeMarkups = this.BuildSortedMarkupListGroup(active, pPage);
                        Int32 index;
                        foreach (StudioRemoteMarkup m in activeMarkups)
                        {
                            if (m.Markup == active)
                            {
                                // The index of the markup directly above the active one. When the
                                // active markup is the top of the page, there is nothing above it
                                // and the method returns null.
                                index = allPageMarkups.IndexOf(m) + 1;
                                if (index == allPageMarkups.Count)
                                    return null; // cannot bring forward

                                StudioRemoteMarkup target = allPageMarkups[index];
                                // No move when the next markup is the active one itself or the
                                // active one is already its group's top member; the result is an
                                // empty map.
                                if (m == target || m == activeMarkups[activeMarkups.Count - 1])
                                    break; // already right there

                                Double newSortKey = pMoveHandler(m_iDocumentID, m.MarkupID, target.MarkupID);
                                m.SortKey = newSortKey;
                                orderUpdates[m.MarkupID] = newSortKey;
                                break;
                            }
                        }
                        allPageMarkups.Sort();
                        return orderUpdates;
                    }
                    return null;
                }

                List<StudioRemoteMarkup> sortedMarkups = this.BuildSortedMarkupList(pActiveAnnotations, pPage);
                if (sortedMarkups == null || sortedMarkups.Count == 0)
                    return null;

                // The target is the markup just above the highest selected one. Example: page
                // A,B,C,D with A selected gives index 1, which is B.
                Int32 targetIndex = allPageMarkups.IndexOf(sortedMarkups[sortedMarkups.Count - 1]) + 1;
                if (targetIndex == allPageMarkups.Count)
                {
                    if (sortedMarkups.Count == 1)
                        return null; // can't move, we are at the very top
                    // When the selection already reaches the top and has several members, the
                    // target becomes the top markup itself, which is one of the selected markups.
                    targetIndex--; // we shouldn't try and move it above itself, so move the target up one.
                }
                StudioRemoteMarkup targetMarkup = allPageMarkups[targetIndex];

                // When the target belongs to a group, the target becomes that group's member with
                // the highest sort key, so the selection jumps over the whole group. Example: B
                // grouped with C makes C the target for A.
                HashSet<AnnotationMarkup> hash = AnnotationMarkup.GetGroupHash(targetMarkup.Markup);

                if (hash != null)
                {
                    Double sortKey = double.MinValue;
                    for (Int32 i = 0; i < allPageMarkups.Count; i++)
                    {
                        StudioRemoteMarkup m = allPageMarkups[i];
                        if (hash.Contains(m.Markup) && m.SortKey > sortKey)
                        {
                            sortKey = m.SortKey;
                            targetIndex = i;
                            targetMarkup = m;
                        }
                    }
                }
                

                // The first selected markup is placed against the target, and each following one
                // against the markup moved before it, so their relative order is kept.
                foreach (StudioRemoteMarkup m in sortedMarkups)
                {
                    Double newSortKey = pMoveHandler(m_iDocumentID, m.MarkupID, targetMarkup.MarkupID);
                    m.SortKey = newSortKey;
                    orderUpdates[m.MarkupID] = newSortKey;
                    targetMarkup = m;
                }

                allPageMarkups.Sort();
                return orderUpdates;
            }
        }

        public void SortMarkupsOnPage(Int32 pageIndex)
        {
            List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pageIndex);
            if (allPageMarkups == null)
                return;

            allPageMarkups.Sort();
        }

        /// <summary>
        /// Moves annotations down one step. Intergroup mode handles one annotation and keeps it
        /// inside its group. Otherwise the selection is placed against the markup two steps below
        /// the current lower neighbour, and a grouped neighbour is stepped over as a whole. It
        /// returns the changed sort keys by markup ID, or null when nothing could be resolved.
        /// </summary>
        public Dictionary<Int32, Double> SendBackward(List<Annotation> pActiveAnnotations, Page pPage, Boolean pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            Int32 pageIndex = pPage.Index;

            List<StudioRemoteMarkup> allPageMarkups = GetMarkups(pageIndex);
            if (allPageMarkups == null)
                return null;

            lock (allPageMarkups)
            {
                Dictionary<Int32, Double> orderUpdates = new Dictionary<Int32, Double>();

                if (pInterGroup)
                {
                    if (pActiveAnnotations.Count == 1)
                    {
                        Annotation active = pActiveAnnotations[0];
                        List<StudioRemoteMarkup> activeMarkups = this.BuildSortedMarkupListGroup(active, pPage);
                        Int32 index, target;
                        foreach (StudioRemoteMarkup m in activeMarkups)
                        {
                            if (m.Markup == active)
                            {
                                // The target is two positions below the active markup, or -1 when
                                // fewer than two markups lie beneath it. Example: active at index
                                // 3 targets index 1.
                                index = allPageMarkups.IndexOf(m) - 2;
                                target = index >= 0 ? allPageMarkups[index].MarkupID : -1;
                                // The group's lowest member is not moved, because moving it would
                                // take it out below its group; the result is an empty map.
                                if (m.MarkupID == target || m == activeMarkups[0])
                                    break;
                                Double newSortKey = pMoveHandler(m_iDocumentID, m.MarkupID, target);
                                m.SortKey = newSortKey;
                                orderUpdates[m.MarkupID] = newSortKey;
                                break;
                            }
                        }
                        allPageMarkups.Sort();
                        return orderUpdates;
                    }
                    return null;
                }

                List<StudioRemoteMarkup> sortedMarkups = this.BuildSortedMarkupList(pActiveAnnotations, pPage);
                if (sortedMarkups == null || sortedMarkups.Count == 0)
                    return null;

                // The lower neighbour of the lowest selected markup. A single selected markup that
                // is already at the bottom returns null.
                Int32 targetIndex = allPageMarkups.IndexOf(sortedMarkups[0]) - 1;
                if (targetIndex < 0 && sortedMarkups.Count == 1)
                    return null; // we can't move, we are already at the bottom.
                
                if(targetIndex >= 0 )
                {
                    // When the neighbour belongs to a group, the index jumps to that group's
                    // member with the lowest sort key, so the whole group is stepped over.
                    HashSet<AnnotationMarkup> hash = AnnotationMarkup.GetGroupHash(allPageMarkups[targetIndex].Markup);
                
                    if (hash != null)
                    {
                        Double sortKey = double.MaxValue;
                        for (Int32 i = 0; i < allPageMarkups.Count; i++)
                        {
                            StudioRemoteMarkup m = allPageMarkups[i];
                            if (hash.Contains(m.Markup) && m.SortKey < sortKey)
                            {
                                sortKey = m.SortKey;
                                targetIndex = i;
                            }
                        }
                    }
                }

                // The target is one below the chosen neighbour, or -1 when none exists. Example:
                // page A,B,C,D,E with D selected targets B. If C is grouped with B, the target
                // becomes A.
                targetIndex--;
                Int32 targetID = targetIndex >= 0 ? allPageMarkups[targetIndex].MarkupID : -1;
                // Handled from highest to lowest, and every selected markup is passed the same
                // target ID.
                sortedMarkups.Reverse();
                foreach (StudioRemoteMarkup m in sortedMarkups)
                {
                    Double newSortKey = pMoveHandler(m_iDocumentID, m.MarkupID, targetID);
                    m.SortKey = newSortKey;
                    orderUpdates[m.MarkupID] = newSortKey;
                }
                allPageMarkups.Sort();

                return orderUpdates;
            }
        }

        /// <summary>
        /// Maps the selected annotations to their remote records on the page, sorted by the record
        /// ordering. Annotations without a record are left out silently.
        /// </summary>
        private List<StudioRemoteMarkup> BuildSortedMarkupList(List<Annotation> pActiveAnnotations, Page pPage)
        {
            List<StudioRemoteMarkup> sortedMarkups;
            lock (sortedMarkups = GetMarkups(pPage.Index))
            {
                List<StudioRemoteMarkup> retMarkups = new List<StudioRemoteMarkup>();
                foreach (Annotation active in pActiveAnnotations)
                {
                    AnnotationMarkup am = active as AnnotationMarkup;
                    // One non-markup annotation or one annotation from another page makes the
                    // whole selection invalid, and the result is null.
                    if (am == null)
                        return null;
                    if (active.Page != pPage)
                        return null;
                    foreach (StudioRemoteMarkup m in sortedMarkups)
                    {
                        if (m.Markup == am)
                        {
                            retMarkups.Add(m);
                            break;
                        }
                    }
                }
                retMarkups.Sort();
                return retMarkups;
            }
        }

        /// <summary>
        /// Returns the sorted records of the whole group containing the annotation: its parent plus
        /// every child. The result is null for annotations that are not grouped markups.
        /// </summary>
        private List<StudioRemoteMarkup> BuildSortedMarkupListGroup(Annotation pAnnotation, Page pPage)
        {
            AnnotationMarkup am = pAnnotation as AnnotationMarkup;
            if (am != null && am.IsGrouped)
            {
                AnnotationMarkup parent = am;
                // A grouped child is replaced by its group parent, so the list is the same
                // whichever member was selected.
                if (!parent.IsGroupedParent)
                    parent = parent.GroupParent as AnnotationMarkup;

                List<Annotation> pList = new List<Annotation>();
                pList.Add(parent);
                pList.AddRange(parent.GetGroupChildren());

                return this.BuildSortedMarkupList(pList, pPage);
            }
            return null;
        }
        #endregion

        #region Remote Sequences
        /// <summary>
        /// Creates a view record and appends it. Views are only applied later, by ApplyViews or
        /// ApplyView.
        /// </summary>
        public StudioRemoteView AddView(Int32 pPageIndex, Int32 pAnnotationXRef, Int32 pViewID, String pSessionID, Int32 pDocumentID, Int32 pSize)
        {
            StudioRemoteView view = new StudioRemoteView(pPageIndex, pAnnotationXRef, pViewID, pSessionID, pDocumentID, pSize);
            m_oViews.Add(view);
            return view;
        }

        /// <summary>
        /// The sequence's user ID is stored as text, so FindSequences and the user comparisons
        /// elsewhere use string equality.
        /// </summary>
        public void AddSequence(Sequence sequence)
        {
            StudioRemoteSequences sequences = new StudioRemoteSequences(sequence.SequenceID, sequence.UserID.ToString(), sequence.Data);
            m_oSequences.Add(sequences);
        }

        // Used for converting a local document with sequence data to a remote one.
        public void AddSequences(Int32 pSequenceID, String pUserID, String pSequenceData)
        {
            StudioRemoteSequences sequences = new StudioRemoteSequences(pSequenceID, pUserID, pSequenceData);
            m_oSequences.Add(sequences);
        }

        /// <summary>
        /// Returns the first sequence set for the given user, or null when none matches.
        /// </summary>
        public StudioRemoteSequences FindSequences(String pUserID)
        {
            foreach (StudioRemoteSequences seq in m_oSequences)
            {
                if (seq.UserID == pUserID)
                {
                    return seq;
                }
            }
            return null;
        }

        public void ClearSequences()
        {
            m_oSequences.Clear();
        }

        public void ClearViews()
        {
            m_oViews.Clear();
        }

        /// <summary>
        /// Replaces each view's ID with the translator's result, in list order.
        /// </summary>
        public void UpdateViewIDs(Func<int, int> IDTranslator)
        {
            foreach (var view in m_oViews)
            {
                view.ViewID = IDTranslator(view.ViewID);
            }
        }

        /// <summary>
        ///     Apply the view for this remote document.
        /// </summary>
        /// <returns>TRUE if all the views were applied successfully, FALSE otherwise.</returns>
        public bool ApplyViews()
        {
            return ApplyViews(m_oDocument);
        }

        /// <summary>
        ///     Apply the view for this remote document to the given document.
        /// </summary>
        public bool ApplyViews(Document doc)
        {
            try
            {
                var allSucceeded = true;
                foreach (var view in m_oViews)
                {
                    // Uses &= rather than &&, so every view is still attempted after one fails and
                    // the result is false if any failed.
                    allSucceeded &= this.ApplyView(view, doc);
                }
                return allSucceeded;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
        }

        /// <summary>
        ///     Apply a given view for this remote document.
        /// </summary>
        /// <returns>TRUE if applied successfully, otherwise return FALSE</returns>
        public bool ApplyView(StudioRemoteView pView)
        {
            return ApplyView(pView, m_oDocument);
        }

        /// <summary>
        ///     Apply a given view for a given document.
        /// </summary>
        /// <param name="pView"> View to be applied. </param>
        /// <param name="doc"> Document which should have the view applied. </param>
        /// <returns>TRUE if applied successfully, otherwise return FALSE</returns>
        public bool ApplyView(StudioRemoteView pView, Document doc)
        {
            try
            {
                // Errors from the view are logged and reported as false, not thrown.
                return pView.ApplyView(doc);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
        }


        /// <summary>
        /// Applies one sequence set to the real document, and returns false after logging when it
        /// throws.
        /// </summary>
        public Boolean ApplySequence(StudioRemoteSequences pSequence)
        {
            try
            {
                pSequence.ApplySequences(m_oDocument);
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Loads one markup resource into the real document, and returns false after logging when
        /// it throws.
        /// </summary>
        public Boolean ApplyResource(StudioRemoteMarkupResource pResource)
        {
            try
            {
                pResource.LoadResource(m_oDocument);
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Applies only other users' sequences to the target document. An exception is logged and
        /// stops the remaining sequences.
        /// </summary>
        public void CommitSequences(Document pDocument)
        {
            try
            {
                foreach (StudioRemoteSequences seq in m_oSequences)
                {
                    if (seq.UserID != m_sUserID)
                    {
                        seq.ApplySequences(pDocument);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// During the initial load, the current user's sequences go to the real document and
        /// everyone else's to the temp document. It returns whether the user's own sequences were
        /// among them, and false when an exception is logged.
        /// </summary>
        public Boolean ApplySequences()
        {
            try
            {
                Boolean containsSync = false;
                foreach (StudioRemoteSequences seq in m_oSequences)
                {
                    if (seq.UserID == m_sUserID)
                    {
                        containsSync = true;
                        seq.ApplySequences(m_oDocument);
                    }
                    else
                    {
                        var tempDoc = TempDocument;
                        seq.ApplySequences(tempDoc);
                    }
                }
                return containsSync;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Clears every record's link to its annotation, working on a flattened copy of all pages.
        /// </summary>
        private void DetachMarkups()
        {
            var markups = m_oMarkups.Values.SelectMany(a => a.Values).ToArray();
            foreach (var m in markups)
            {
                m.Markup = null;
            }
        }

        /// <summary>
        /// Turns the session document into a standalone one. Record links are dropped first, then
        /// every status in each markup's history is replayed onto it inside one transaction. The
        /// base detach runs after that, and the status is set to Closed.
        /// </summary>
        public override void Detach()
        {
            DetachMarkups();
            m_oDocument.TransactionStart("Apply session statuses");
            foreach(var page in m_oDocument.DocCatalog.Pages)
            {
                foreach (var markup in page.Annotations.OfType<AnnotationMarkup>())
                {
                    if (markup.StateHistory != null)
                    {
                        foreach (var status in markup.StateHistory)
                        {
                            // Passing true here differs from the loading paths, which pass false
                            // when replaying statuses.
                            markup.ProcessStatusPropertiesUpdate(status.StateModel, status.State, true);
                        }
                    }
                }
            }
            m_oDocument.TransactionEnd();
            base.Detach();
            OpenStatus = OpenStatusEnum.Closed;
        }
		   
		public override Boolean SupportsStudio3DFunctionality()
		{
			return true;
		}
		
        public override String SourceName => RemoteFileName;
        public override String SourceId => RemoteID;
        /// <summary>
        /// Returns null when no Document has been created yet.
        /// </summary>
        public override String GetLocalPath() => m_oDocument?.LocalFileName;
        /// <summary>
        /// The remaining feature switches return fixed answers for every remote studio document,
        /// whatever permissions were granted.
        /// </summary>
        public override Boolean SupportsImplicitMarkupColorByStatus => false;

        public Boolean HasMarkupSizeLimit
        {
            get
            {
                return true;
            }
        }
        public override Boolean SupportsEditHyperlinkActions
		{
            get { return false; }
		}

		public override bool SupportsCheckmarkOthersMarkups
		{
			get { return false; }
		}

        public override Boolean SupportsCalibration
        {
            get { return false; }
        }

        public override Boolean SupportsSaveDocument
        {
            get
            {
                return false;
            }
        }

		public override Boolean SupportsFlagMarkups
        {
			get { return false; }
        }

	public override Boolean SupportsToggleMarkupLock
        {
            get { return false; }
        }

        public override Boolean SupportsMarkupAlerts
        {
            get { return true; }
        }

        public override Boolean SupportsEmail
        {
			get { return false; }
        }
		
        public override Boolean SupportsSerializingCustomStateModels
        {
            get { return false; }
        }
		#endregion
        #endregion
        #endregion
    }
}
