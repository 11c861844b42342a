using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Sessions;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Base class for pending items. Provides common fields and functionalities.
    /// </summary>
    [DataContract]
    public class PendingItem
    {
        /// <summary>
        /// When this PendingItem is created, in UTC.
        /// </summary>
        [DataMember]
        public DateTime Created;

        /// <summary>
        /// Description of the PendingItem that represents user intent. (i.e. Adding document X to Session Y)
        /// </summary>
        [DataMember]
        public string Description;

        /// <summary>
        /// The unique ID of this PendingItem.
        /// </summary>
        [DataMember]
        public Guid ID;

        /// <summary>
        /// Name of the PendingItem to be displayed in the UI.
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// Type is serialized so that FromString can read it from the base class and then
        /// deserialize the right subclass.
        /// </summary>
        [DataMember]
        protected PendingItemType Type;

        /// <summary>
        /// Whether this item was already uploaded.
        /// </summary>
        [DataMember]
        public bool Uploaded;

        /// <summary>
        /// Uploader is not serialized, so an item loaded from storage has no session until
        /// Initialize is called.
        /// </summary>
        protected SessionPendingUploader Uploader;

        [JsonConstructor]
        public PendingItem()
        {
            Uploaded = false;
        }

        protected PendingItem(SessionPendingUploader pSessionUploader)
        {
            Uploaded = false;
            Uploader = pSessionUploader;

            //We should be storing this timestamp as UTC to avoid confusion
            Created = DateTime.UtcNow;

            //A PendingItem is always created with a new GUID
            //This GUID emulates object identity and is used to uniquely identify each new PendingItem
            ID = Guid.NewGuid();
        }

        protected IStudioSession Session
        {
            get { return Uploader.Session; }
        }

        /// <summary>
        /// Indicates whether item is ready to be uploaded.
        /// For instance, an annotation related to a pending document is not ready until the document is uploaded.
        /// </summary>
        [IgnoreDataMember]
        public virtual bool Ready
        {
            get { return true; }
        }

        /// <summary>
        /// Whether this item should be shown in PendingForm.
        /// Document revision are suppressed from the list.
        /// </summary>
        [IgnoreDataMember]
        public virtual bool ShowInPending
        {
            get { return true; }
        }

        public PendingItemType PendingType
        {
            get { return Type; }
        }

        /// <summary>
        /// Transform PendingItem into serialized form.
        /// </summary>
        /// <returns>A serialized object that can be stored as string.</returns>
        public PendingItemToken Serialize()
        {
            string serialized = JsonConvert.SerializeObject(this, Formatting.None);

            var storage = new PendingItemToken()
            {
                ID = ID,
                serialized = serialized
            };
            return storage;
        }

        /// <summary>
        /// Reconstruct a PendingItem from a serialized object.
        /// </summary>
        /// <param name="serialized">Serialized form (string or other) of PendingItem object.</param>
        /// <param name="uploader">The Session that contains this PendingItem</param>
        /// <returns>A performable PendingItem.</returns>
        public static PendingItem FromString(string serialized, SessionPendingUploader uploader)
        {
            // The JSON is parsed twice: first as the base class to read Type, then again as the
            // concrete subclass.
            PendingItem item = JsonConvert.DeserializeObject<PendingItem>(serialized);

            switch (item.PendingType)
            {
                case PendingItemType.Document:
                    PendingDocument pDoc = JsonConvert.DeserializeObject<PendingDocument>(serialized);
                    // A concrete item built this way has only its serialized fields set, so
                    // Initialize must run to attach the uploader and fill in non-serialized state.
                    pDoc.Initialize(uploader);
                    return pDoc;
                case PendingItemType.DocumentDeletion:
                    PendingDocumentDeletion pDocDel = JsonConvert.DeserializeObject<PendingDocumentDeletion>(serialized);
                    pDocDel.Initialize(uploader);
                    return pDocDel;
                case PendingItemType.Markup:
                    PendingMarkup pMarkup = JsonConvert.DeserializeObject<PendingMarkup>(serialized);
                    pMarkup.Initialize(uploader);
                    return pMarkup;
                case PendingItemType.Chat:
                    PendingChat pChat = JsonConvert.DeserializeObject<PendingChat>(serialized);
                    pChat.Initialize(uploader);
                    return pChat;
                case PendingItemType.Alert:
                    PendingAlert pAlert = JsonConvert.DeserializeObject<PendingAlert>(serialized);
                    pAlert.Initialize(uploader);
                    return pAlert;
                case PendingItemType.BatchMarkup:
                    PendingMarkupBatch pMarkupBatch = JsonConvert.DeserializeObject<PendingMarkupBatch>(serialized);
                    pMarkupBatch.Initialize(uploader);
                    return pMarkupBatch;
                case PendingItemType.View3D:
                    Pending3DView pView3D = JsonConvert.DeserializeObject<Pending3DView>(serialized);
                    pView3D.Initialize(uploader);
                    return pView3D;
                case PendingItemType.MarkupDeletion:
                    PendingMarkupDeletion pMarkupDel = JsonConvert.DeserializeObject<PendingMarkupDeletion>(serialized);
                    pMarkupDel.Initialize(uploader);
                    return pMarkupDel;
                case PendingItemType.Sequence:
                    PendingSequence pSequence = JsonConvert.DeserializeObject<PendingSequence>(serialized);
                    pSequence.Initialize(uploader);
                    return pSequence;
                case PendingItemType.MarkupPopupUpdate:
                    PendingMarkupPopupUpdate pMarkupPopupUpdate = JsonConvert.DeserializeObject<PendingMarkupPopupUpdate>(serialized);
                    pMarkupPopupUpdate.Initialize(uploader);
                    return pMarkupPopupUpdate;
                default:
                    // An unknown type returns the plain base item without calling Initialize, so
                    // its Uploader is null and its GetUploadTask throws.
                    return item;
            }
        }

        /// <summary>
        /// Obtain the upload task associated with this PendingItem
        /// </summary>
        /// <returns></returns>
        public virtual Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Called when this PendingItem is deserialized from cache.
        /// This is used to reconstruct things like SessionListView from the SessionID. 
        /// </summary>
        /// <param name="uploader">The SessionPendingUploader that owns this PendingItem.</param>
        public virtual void Initialize(SessionPendingUploader uploader)
        {
            Uploader = uploader;
        }

        /// <summary>
        /// The document ID that this PendingItem depends on, or null if it does not depend on a pending document to be uploaded.
        /// </summary>
        /// <returns></returns>
        public virtual int? GetDocumentIDDependency()
        {
            return null;
        }

        /// <summary>
        /// The markup ID(s) that this PendingItem depends on.
        /// </summary>
        /// <returns>Array of markup IDs that this PendingItem depends on; null if no dependency.</returns>
        public virtual int[] GetMarkupIDDependencies()
        {
            return null;
        }

        /// <summary>
        /// Replace a markup ID that is no longer pending with the new ID.
        /// </summary>
        /// <param name="markupID">The new markup ID.</param>
        /// <returns>The number of dependencies replaced.</returns>
        public virtual int RemoveMarkupIDDependency(int markupID)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Represents a 3D view set by the user on some Studio Session.
    /// It can be uploaded with a PDF or markup to the Studio Session.
    /// </summary>
    [DataContract]
    public class Pending3DView : PendingItem
    {
        /// <summary>
        /// All the arguments required to set a 3D View.
        /// </summary>
        [DataMember] public SessionEventHandlers.SessionViewArgs viewArgs; //For serialization

        /// <summary>
        /// Represents the 3D view in Studio. Typically set after upload is done.
        /// </summary>
        [DataMember]
        public int viewID;

        /// <summary>
        /// Used by JSON deserialization; viewArgs comes from the JSON, and Uploader stays null
        /// until Initialize is called.
        /// </summary>
        [JsonConstructor]
        public Pending3DView()
        {
        }

        public Pending3DView(SessionPendingUploader uploader, SessionEventHandlers.SessionViewArgs args)
            : base(uploader)
        {
            viewArgs = args;
            viewID = uploader.GetNewPendingID();
            Name = StudioContainer.Instance.Strings.StrUploadPendingView;

            // Initialize sets Type, so a 3D view must go through it; otherwise Serialize would
            // write the wrong type.
            Initialize(uploader);
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            Uploader = uploader;
            Type = PendingItemType.View3D;

            // The web service reference is not serialized and must be attached from the owning
            // session each time the item is initialized.
            viewArgs.PService = Session.StudioWebService;
        }

        public override bool Ready
        {
            get
            {
                // Negative IDs mean the markup or document has not been uploaded yet. Each one is
                // swapped for its server ID once it is known, and the item waits while either is
                // still negative.
                if (viewArgs.PAnnotationId < 0)
                {
                    viewArgs.PAnnotationId = Uploader.GetNonPendingID(viewArgs.PAnnotationId);

                    if (viewArgs.PAnnotationId < 0)
                    {
                        return false;
                    }
                }

                if (viewArgs.PDocumentId < 0)
                {
                    viewArgs.PDocumentId = Uploader.GetNonPendingID(viewArgs.PDocumentId);

                    if (viewArgs.PDocumentId < 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            // The task is returned without being started, so the caller must start it.
            return new Task<PendingUploadResult>(SetRemote3DViewTask);
        }

        public override int? GetDocumentIDDependency()
        {
            return viewArgs.PDocumentId;
        }

        public override int[] GetMarkupIDDependencies()
        {
            return new int[] { viewArgs.PAnnotationId };
        }

        public override int RemoveMarkupIDDependency(int markupID)
        {
            // Markup IDs are resolved lazily in Ready, so nothing is replaced here.
            return 0;
        }

        private PendingUploadResult SetRemote3DViewTask()
        {
            // Ready is checked again at run time because the dependencies may still be pending
            // when the task runs.
            if (!Ready)
            {
                return PendingUploadResult.Retry;
            }
            bool uploaded = false;
            try
            {
                int viewIDold = viewID;
                viewID = SessionViews.UploadView(Session, viewArgs, null);
                uploaded = true;
                // The old pending ID is mapped to the server ID before the local file and cache
                // are moved, so other items waiting on this view can resolve it.
                Uploader.PendingItemIsNowUploaded(viewIDold, viewID);
                SessionViews.MoveLocalFile(Session.SessionID, viewIDold, viewID);

                try
                {
                    StudioManager.Client.Notify3DView(viewArgs, viewID);
                }
                catch
                {
                }

                Uploader.Cache.PendingDocument3DViewIsNowUploaded(Uploader.Email, Session.SessionID,
                    viewArgs.PDocumentId, viewIDold);

                return PendingUploadResult.Success;
            }
            catch
            {
                // Once the view is on the server it is not uploaded again. Any earlier failure is
                // reported as a retryable failure.
                if (uploaded)
                {
                    return PendingUploadResult.Success;
                }
                return PendingUploadResult.Failed_Offer_Retry;
            }
        }
    }



    public class AlertArgs
    {
        public AlertArgs(int[] recipients, string[] groups, Mirilix.Studio.Data.AlertSubject[] subjects, string displayValue, string pagePosition, string sessionPublicID, List<string> chatMessage)
        {
            Recipients = recipients;
            Groups = groups;
            Subjects = subjects;
            DisplayValue = displayValue;
            PagePosition = pagePosition;
            SessionPublicId = sessionPublicID;
            ChatMessages = chatMessage;
        }

        public int[] Recipients { get; private set; }

        public string[] Groups { get; private set; }

        public Mirilix.Studio.Data.AlertSubject[] Subjects { get; private set; }

        public string DisplayValue { get; private set; }

        public string PagePosition { get; private set; }

        public string SessionPublicId { get; private set; }

        public List<string> ChatMessages { get; set; }

    }

}
