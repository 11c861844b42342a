/*
 * Queues deletion of a session document and carries it out on the server when the upload queue
 * runs the task. Process deletes by ID, tells the session cache that the deletion is done and
 * refreshes the documents. Error code 16000 shows a message and drops the request, while other
 * StudioExceptions offer a retry.
 */
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
    public class PendingDocumentDeletion : PendingItem
    {
        [DataMember]
        public int DocumentID;

        [JsonConstructor]
        public PendingDocumentDeletion(){}

        public PendingDocumentDeletion(SessionPendingUploader uploader, int docID, string name)
            : base(uploader)
        {
            DocumentID = docID;
            Name = string.Format("{0} {1}", StudioContainer.Instance.Strings.StrDelete, name);
            Description = "Delete Document";
            Initialize(uploader);
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            Type = PendingItemType.DocumentDeletion;
            base.Initialize(uploader);
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
	        return new Task<PendingUploadResult>(Process);
        }

        private PendingUploadResult Process()
        {
            IStudioClient client = StudioManager.Client;

            try
            {
                client.StudioWebService.DeleteFileByID(Uploader.Session.SessionID, DocumentID);
                // Runs only after DeleteFileByID returns without an exception, so the cache is
                // updated only once the server call has gone through.
                Session.SessionCacheService.PendingDocumentDeletionIsNowDeleted(Uploader.Email, Session.SessionID, DocumentID);

                StudioManager.Client.RefreshDocuments();
                return PendingUploadResult.Success;
            }
            catch (StudioException e)
            {
                if (e.ErrorCode == 16000)
                {
                    StudioContainer.Instance.Dialogs.DoErrorMessage(StudioContainer.Instance.Strings.StrCouldNotDeleteDocumentPermissionDenied);
                    Session.SessionDocuments.RefreshSessionDocumentList(false);
                    return PendingUploadResult.Success; // Remove the pending Document Deletion request from the queue
                }
                // Any other error code offers a retry; exceptions that are not StudioException are
                // not caught here and propagate out of the task.
                return PendingUploadResult.Failed_Offer_Retry;
            }
        }
    }
}
