/*
 * Base type for items queued for upload to a session, saved as JSON and restored later. Serialize
 * stores the whole runtime object's JSON, together with its ID, in a PendingItemToken. FromString
 * first reads the text as a PendingItem to learn its Type, then reads it again as the matching
 * subclass and calls Initialize to reattach the uploader, which is not serialized. Subclasses
 * provide the upload task and any document or markup dependencies.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Client.Cache;
using Mirilix.Windows.Tabs.Studio.Models;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    [DataContract]
    public class PendingItem
    {
        [DataMember]
        public DateTime Created;

        [DataMember]
        public string Description;

        [DataMember]
        public Guid ID;

        [DataMember]
        public string Name;

        /// <summary>
        /// The field is protected but marked DataMember, so Json.NET still writes and reads it.
        /// FromString depends on this to pick the subclass.
        /// </summary>
        [DataMember]
        protected PendingItemType Type;

        [DataMember]
        public bool Uploaded;

        /// <summary>
        /// Not a DataMember, so it is lost in JSON and must be restored through Initialize before
        /// Session is used.
        /// </summary>
        protected SessionPendingUploader Uploader;
		
        /// <summary>
        /// Used on deserialization: ID and Created come from the JSON, and Uploader stays null
        /// until Initialize.
        /// </summary>
        [JsonConstructor]
        public PendingItem()
        {
            Uploaded = false;
        }

        /// <summary>
        /// A newly queued item gets a fresh Guid and the current UTC time.
        /// </summary>
        protected PendingItem(SessionPendingUploader pSessionUploader)
        {
            Uploaded = false;
            Uploader = pSessionUploader;
            Created = DateTime.UtcNow;
            ID = Guid.NewGuid();
        }

        protected IStudioSession Session
        {
            get { return Uploader.Session; }
        }

        [IgnoreDataMember]
        public virtual bool Ready
        {
            get { return true; }
        }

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
		/// Serializing this, the runtime object, includes the subclass's data members in the JSON.
		/// </summary>
		public PendingItemToken Serialize()
        {
            return new PendingItemToken
            {
                ID = ID,
                serialized = JsonConvert.SerializeObject(this, Formatting.None)
            };
        }

        public static PendingItem FromString(string serialized, SessionPendingUploader uploader)
        {
            // This first read exists only to get PendingType. A second read builds the concrete
            // type.
            var pi = JsonConvert.DeserializeObject<PendingItem>(serialized);
            switch(pi.PendingType)
            {
                case PendingItemType.Document:
                    var doc = JsonConvert.DeserializeObject<PendingDocument>(serialized);
                    doc.Initialize(uploader);
                    return doc;
                case PendingItemType.DocumentDeletion:
                    var delete = JsonConvert.DeserializeObject<PendingDocumentDeletion>(serialized);
                    delete.Initialize(uploader);
                    return delete;
                case PendingItemType.Markup:
                    var mark = JsonConvert.DeserializeObject<PendingMarkup>(serialized);
                    mark.Initialize(uploader);
                    return mark;
                case PendingItemType.Chat:
                    var chat = JsonConvert.DeserializeObject<PendingChat>(serialized);
                    chat.Initialize(uploader);
                     return chat;
                case PendingItemType.Alert:
                    var alert = JsonConvert.DeserializeObject<PendingAlert>(serialized);
                    alert.Initialize(uploader);
                    return alert;
				case PendingItemType.BatchMarkup:
					var mBatch = JsonConvert.DeserializeObject<PendingMarkupBatch>(serialized);
					mBatch.Initialize(uploader);
					return mBatch;
				case PendingItemType.View3D:
					var view3D = JsonConvert.DeserializeObject<Pending3DView>(serialized);
					view3D.Initialize(uploader);
                    return view3D;
                case PendingItemType.MarkupDeletion:
                    var markupDelete = JsonConvert.DeserializeObject<PendingMarkupDeletion>(serialized);
                    markupDelete.Initialize(uploader);
                    return markupDelete;
                case PendingItemType.Sequence:
                    var sequence = JsonConvert.DeserializeObject<PendingSequence>(serialized);
                    sequence.Initialize(uploader);
                    return sequence;
                case PendingItemType.MarkupPopupUpdate:
                    var markupPopup = JsonConvert.DeserializeObject<PendingMarkupPopupUpdate>(serialized);
                    markupPopup.Initialize(uploader);
                    return markupPopup;
                default:
                    // An unknown type comes back as a bare PendingItem with the uploader unset.
                    // Its GetUploadTask throws NotSupportedException.
                    return pi;
            }
        }

        /// <summary>
        /// The task that uploads this item; each kind of item gives its own.
        /// </summary>
        public virtual Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reattaches the uploader after deserialization. Subclasses override this to restore their
        /// own state.
        /// </summary>
        public virtual void Initialize(SessionPendingUploader uploader)
        {
            Uploader = uploader;
        }

        //Cannot upload this before this document has been uploaded.
        //If null, no dependency.
        public virtual int? GetDocumentIDDependency()
        {
            return null;
        }

        //Cannot upload before arguments are resolved to their serverID's
        public virtual int[] GetMarkupIDDependencies()
        {
            return null;
        }

        /// <summary>
        /// Replaces a markup ID that is no longer pending with its server ID; returns the number of
        /// dependencies left.
        /// </summary>
        public virtual int RemoveMarkupIDDependency(int markupID)
        {
            // Items that report markup dependencies must override this, because the base version
            // throws.
            throw new NotSupportedException();
        }
    }
}
