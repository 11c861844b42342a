using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
    [DataContract]
    public class PendingDocument : PendingItem
    {
        [DataMember]
        public FileProperty Document;

        [IgnoreDataMember]
        public IStudioSessionDocument ssd;

        [JsonConstructor]
        public PendingDocument() {}

        public PendingDocument(SessionPendingUploader uploader, FileProperty Document) : base(uploader)
        {
            this.Document = Document;
            Initialize(uploader);
        }

        /// <summary>
        /// Registers a client-side pending document each time it runs, including after
        /// deserialization, and needs Document to be non-null.
        /// </summary>
        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            base.Initialize(uploader);
            Type = PendingItemType.Document;
            Name = Document.Name;
            Description = string.Format("Uploading Document '{0}'", Name);
            ssd = Session.SessionDocuments.AddPendingDocument(Document); // Client side IStudioSessionDocument only! Don't let server get this object!
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
	        return new Task<PendingUploadResult>(()=>
	        {
				// Blocks the task thread until the list is refreshed so the Contains check below
				// sees the server's current documents.
				Session.SessionDocuments.RefreshSessionDocumentList(false).ConfigureAwait(false).GetAwaiter().GetResult();

				// Check if we already have a document in the session with the exact same name 
				if(!Session.SessionDocuments.Contains(ssd)) 
				{
                    // The pending entry is removed from the list and the queue restarted; Success
                    // drops this item so it is not retried.
                    StudioContainer.Instance.Dialogs.DoErrorMessage(string.Format(StudioContainer.Instance.Strings.StrFileAlreadyExistsCanNotAdd, ssd.Name));
                    Session.SessionUploader.DeleteDocument(ssd.DocumentID, ssd.Name, false);
                    Session.SessionDocuments.RemoveFromList(ssd);
                    Session.SessionUploader.StartUploading();
                    return PendingUploadResult.Success;
                }

				// Captured before upload because the pending ID is needed afterwards to rewire
				// dependents to the new server ID.
				int pendingDocID = ssd.DocumentID;

				UploadSessionPendingDocumentsModel uploader = new UploadSessionPendingDocumentsModel(Session, new[] {ssd});
				
				try
				{
					uploader.Task(cancelToken);
				}
				catch (OperationCanceledException)
				{
					// A cancellation we requested drops the item; any other cancellation is
					// retried.
					if (cancelToken.IsCancellationRequested)
					{
						return PendingUploadResult.Success;
					}
					return PendingUploadResult.Retry;
				}
				catch (StudioException e)
				{
					if (e.ErrorCode == 16000)
					{
						// Attempt to spawn a save-as dialog from the active document (if any)
						IStudioSessionDocument doc = Session.SessionDocuments.FindSessionDocument(Document.DocumentID);

						OfferSaveAsActiveDocument(doc);

						// doc comes from FindSessionDocument and is used without a null check.
						Session.SessionUploader.DeleteDocument(doc.DocumentID, doc.Name, false);
						Session.SessionDocuments.RemoveFromList(doc);

						return PendingUploadResult.Success;
					}
				}

				if (uploader.UploadSuccessful)
				{
					// The document now carries the server-assigned ID, which the next line passes
					// to dependents.
					Document = ssd.GetData(); // Swap out the FileData object with what the server returned to us to represent more than just data pending upload.

					Uploader.PendingDocumentIsNowUploaded(pendingDocID, Document.DocumentID); // update the markups that depend on the pending Document!
					StudioManager.Client.SendDocumentRefresh(Uploader.Session.SessionID);
					StudioManager.Client.SendPositionUpdate(true);
					return PendingUploadResult.Success;
				}

				// 16000 offers save-as, 30000 retries silently, and anything else asks the user to
				// retry.
				switch (uploader.ErrorCode)
				{
					case 16000:
						return PendingUploadResult.Failed_Offer_SaveAs;
					case 30000:
						return PendingUploadResult.Retry;
					default:
						return PendingUploadResult.Failed_Offer_Retry;
				}
			}
	        );
        }

        private void OfferSaveAsActiveDocument(IStudioSessionDocument sessionDoc)
        {
            StudioContainer.Instance.Dialogs.ShowUploadDocumentPermissionDeniedSaveAs(Document.Name, delegate(string FileName)
            {
                // Save-as is granted only for the duration of the SaveAs call, then the session's
                // own permissions are restored, even when the save fails.
                sessionDoc.UpdatePermissions(Session.SessionPermissions.Permissions | (int)DradeZa.Remote.StudioRemoteDocument.PermissionsEnum.CanSave);
                try
                {
                    sessionDoc.SaveAs(FileName, true);
                }
                finally
                {
                    sessionDoc.UpdatePermissions(Session.SessionPermissions.Permissions); // By writing back only the Permissions field, we will not affect changes from the server (to the Remark field for example)
                }
            });
        }

        public override int? GetDocumentIDDependency()
        {
            return Document.DocumentID;
        }
    }
}
