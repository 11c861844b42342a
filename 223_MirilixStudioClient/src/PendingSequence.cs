/*
 * Queues the upload of one document's sequence data, hidden from the user-visible pending list.
 * Its pending ID is derived from the document ID, so each document has one sequence item ID.
 * Before the first upload the sequence ID is temporary. After the server returns the real ID, the
 * item maps the old ID to the new one, notifies listeners and updates the cache.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using static Mirilix.Core.Utilities.Collaboration.CCommands;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
    public class PendingSequence : PendingItem
    {
        [DataMemberAttribute]
        public int UserID;

        [DataMemberAttribute]
        public int DocumentID;
        [DataMemberAttribute]
        public string SequenceData;
        [DataMemberAttribute]
        public int SequenceID;

        [JsonConstructor]
        public PendingSequence()
        {
        }

        public PendingSequence(SessionPendingUploader sessionPendingUploader, int userID, int documentID, string sequenceData, int pSequenceID)
            : base(sessionPendingUploader)
        {
            this.UserID = userID;
            this.DocumentID = documentID;
            this.SequenceData = sequenceData;
            // Any ID that is not positive, including 0, is replaced with a new pending ID from the
            // uploader.
            this.SequenceID = pSequenceID > 0 ? pSequenceID : sessionPendingUploader.GetNewPendingID();

			// The first four bytes come from the document ID as it was at construction, which may
			// still be temporary; the remaining bytes are fixed.
			byte[] idbytes = BitConverter.GetBytes(DocumentID);
			byte[] bytes = { 0, 0, 0, 0, 0xBB, 0xAA, 0xBB, 0xAA, 0xBB, 0xAA, 0xBB, 0xAD, 0xBB, 0xAD, 0xBB, 0xAA };
			bytes[0] = idbytes[0];
			bytes[1] = idbytes[1];
			bytes[2] = idbytes[2];
			bytes[3] = idbytes[3];
			ID = new Guid(bytes);

            Initialize(sessionPendingUploader);
        }

        public override void Initialize(SessionPendingUploader uploader)
        {
			// Unlike the other items, this Initialize is not sealed, so subclasses may override
			// it.
			Type = PendingItemType.Sequence;
            base.Initialize(uploader);
        }

        public override int? GetDocumentIDDependency()
        {
            return DocumentID;
        }

        public override bool ShowInPending
        {
            // don't want to see these in user-visible pending items
            get
            {
                return false;
            }
        }

        // allow records that havent uploaded yet
        public override bool Ready
        {
            get
            {
				// A temporary (negative) DocumentID is replaced in place by its server ID when
				// known; the item is not ready while it stays negative.
				if (DocumentID < 0)
				{
					DocumentID = Uploader.GetNonPendingID(DocumentID);
					if (DocumentID < 0)
					{
						return false;
					}
				}

                return true;
            }
        }

        /// <summary>
        /// The work function for uploading a document sequence.
        /// </summary>
        /// <returns>Result status.</returns>
        public override Task<PendingUploadResult> GetUploadTask(System.Threading.CancellationToken cancelToken)
        {
            return new Task<PendingUploadResult>(() =>
            {
                if ( Ready == false )
                    return PendingUploadResult.Retry;

                try
                {
                    // Kept so the cache and pending mapping can be keyed by the ID held before
                    // this upload.
                    int originalSequenceID = SequenceID;

                    IStudioWebService wsp = StudioManager.Client.StudioWebService;
                    // A temporary ID is sent as -1, otherwise the existing server ID. If this call
                    // throws, SequenceID is unchanged. If a later step throws, SequenceID already
                    // holds the server ID, so the next attempt sends that ID.
                    this.SequenceID = wsp.UploadSequence(Session.SessionID, DocumentID,
                                    SequenceData, (SequenceID < 0) ? -1 : SequenceID);

                    // Only a temporary (negative) ID is mapped to the server's.
                    if ( originalSequenceID < 0 )
                    {
                        Uploader.PendingItemIsNowUploaded(originalSequenceID, SequenceID);
                    }

                    StudioManager.Client.NotifySequences(DocumentID);
                    
                    Uploader.Cache.PendingDocumentSequenceIsNowUploaded(Uploader.Email, Session.SessionID, DocumentID, originalSequenceID, SequenceID);

                    return PendingUploadResult.Success;
                }
                catch
                {
                    // Every failure, including ones after the server accepted the sequence,
                    // returns Failed_Offer_Retry rather than Retry.
                    return PendingUploadResult.Failed_Offer_Retry;
                }
                
            });
        }
        
    }
}
