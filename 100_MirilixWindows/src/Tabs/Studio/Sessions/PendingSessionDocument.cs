using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Newtonsoft.Json;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	/// <summary>
	/// Defines a document in a session that will be performed later.
	/// </summary>

	[DataContract]
	public class PendingDocument : PendingItem
	{
		/// <summary>
		/// Gets the file properties of the document to be uploaded.
		/// </summary>
		[DataMember]
		public FileProperty Document;
		/// <summary>
		/// Gets the session document.
		/// </summary>
		[IgnoreDataMember]
		public IStudioSessionDocument ssd;
		/// <summary>
		/// Creates self with serialized values.
		/// </summary>
		[JsonConstructor]
		public PendingDocument() {}
		/// <summary>
		/// Constructs a new instance of the class.
		/// </summary>
		/// <param name="uploader">The uploader to create the artificats i</param>
		/// <param name="Document">The document File Property class</param>
		public PendingDocument(SessionPendingUploader uploader, FileProperty Document) : base(uploader)
		{
			this.Document = Document;
			Initialize(uploader);
		}
		/// <summary>
		/// Initializes the item to the specified uploader.
		/// </summary>
		/// <param name="uploader">The uploader to initialize the item to.</param>
		public override sealed void Initialize(SessionPendingUploader uploader)
		{
			base.Initialize(uploader);
			Type = PendingItemType.Document;
			// Document must already be set, either by the constructor or by deserialization,
			// before Initialize runs.
			this.Name = Document.Name;
			this.Description = string.Format("Uploading Document '{0}'", this.Name);
			
			//Add the pending document to the list
			this.ssd = Session.SessionDocuments.AddPendingDocument(this.Document);
		}
		/// <summary>
		/// Gets a task to upload the item.
		/// </summary>
		/// <param name="cancelToken">Cancellation token.</param>
		/// <returns>An upload task.</returns>
		public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
		{
			return new Task<PendingUploadResult>(() =>
			{
				//Get the temporary docuemnt ID.
				int tmpDocId = this.ssd.DocumentID;

				//Upload the document
				UploadSessionPendingDocumentsModel uploadModel = new UploadSessionPendingDocumentsModel(Session, new[] { this.ssd });
				try
				{
					// This runs on the task thread and can raise OperationCanceledException or
					// StudioException.
					uploadModel.Task(cancelToken);
				}
				catch (OperationCanceledException)
				{
					//Its successful if the thread cancellation was intentional (i.e. media team wanted to delete the session)
					if (cancelToken.IsCancellationRequested)
						return PendingUploadResult.Success;
					else
						return PendingUploadResult.Retry;
				}
				catch (StudioException rE)
				{
					// Error code 16000 leads the user through a permission-denied dialog that
					// offers to save the document locally instead.
					if (rE.ErrorCode == 16000)
					{
						var doc = Session.SessionDocuments.FindSessionDocument(this.Document.DocumentID);
						// The dialogs have to run on the UI thread. Invoke blocks until the user
						// has answered.
						Revu.Application.GetInvoker().Invoke(new Action(() =>
						{
							//Ask the user if they want to SaveAs the document
							var dialog = new DialogQuestion();
							dialog.SetupQuestion(Properties.Resources.StrPermissionDenied, String.Format(Properties.Resources.StrCantUploadDocumentsPermissionDenied, this.Document.Name), DialogQuestion.DialogQuestionEnum.Yes_No);
							dialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
							if (dialog.ShowDialog(Mirilix.Framework.Redline.Core.ParentWindow) == DialogResult.Yes)
							{
								var saveFileDialog = new SaveFileDialog() { DefaultExt = ".pdf", FileName = this.Document.Name, OverwritePrompt = true, Filter = Properties.Resources.StrFilterPDF };
								if (saveFileDialog.ShowDialog(Mirilix.Framework.Redline.Core.ParentWindow) == DialogResult.OK)
								{
									// Permission bit 1 is added only for the duration of SaveAs
									// and is then reset to the session's permissions.
									doc.UpdatePermissions(Session.SessionPermissions.Permissions | 1);
									try
									{
										doc.SaveAs(saveFileDialog.FileName, true);
									}
									catch (System.IO.IOException ioEx)
									{
										Mirilix.Framework.Redline.Core.DoErrorMessage(ioEx.Message);
									}
									finally
									{
										doc.UpdatePermissions(Session.SessionPermissions.Permissions);
									}
								}
							}

							return;
						}));
						// Whether or not the user saved a copy, the document is removed and the
						// item counts as done, so it is not retried.
						Session.SessionUploader.DeleteDocument(doc.DocumentID, doc.Name, false);
						Session.SessionDocuments.DeletePendingDocument(doc);
						return PendingUploadResult.Success;
					}
				}
				
				// A StudioException with a code other than 16000 is not caught here. It faults the
				// task instead of reaching this check.
				if (uploadModel.UploadSuccessful)
				{
					// The data now carries the server DocumentID, which replaces the temporary one
					// for dependents and for the cache.
					this.Document = this.ssd.GetData();
					//Remove from pending
					Uploader.PendingDocumentIsNowUploaded(tmpDocId, this.Document.DocumentID);
					Uploader.Cache.AddDocument(this.Session.SessionID, this.Document);

					//Request a document refresh.
					StudioManager.Client.SendDocumentRefresh(this.Uploader.Session.SessionID);
					return PendingUploadResult.Success;
				}
                // Error code 16000 offers Save As, and 30000 retries silently. Any other failure
                // offers a retry.
                switch(uploadModel.ErrorCode)
                {
                    case 16000:
                        return PendingUploadResult.Failed_Offer_SaveAs;
                    case 30000:
                        return PendingUploadResult.Retry;
                    default:
					    return PendingUploadResult.Failed_Offer_Retry;
                }
			});
		}
		/// <summary>
		/// Returns the dependency this item has on a DocID or null if there is no dependency.
		/// </summary>
		public override int? GetDocumentIDDependency()
		{
			return this.Document.DocumentID;
		}
	}
	/// <summary>
	/// Defines a document that has been deleted but not uploaded.
	/// </summary>
	public class PendingDocumentDeletion : PendingItem
	{
		/// <summary>
		/// Gets the document's ID.
		/// </summary>
		[DataMember]
		public int DocumentID;
		
		/// <summary>
		/// Creates self with serialized values.
		/// </summary>
		[JsonConstructor]
		public PendingDocumentDeletion() {}
		/// <summary>
		/// Constructs a new instance of the class using the specified uploader and document.
		/// </summary>
		/// <param name="uploader">The uploader to create the artificats in.</param>
		/// <param name="docID">The named document's ID.</param>
		public PendingDocumentDeletion(SessionPendingUploader uploader, int docID, string name) : base(uploader)
		{
			this.DocumentID = docID;
			this.Name = String.Format("{0} {1}", Properties.Resources.StrDelete, name);
			this.Description = "Delete Document";
			// The deletion is recorded in the cache when the item is created, so it remains
			// recorded even if the upload never runs.
			this.Uploader.Cache.AddPendingDocumentDeletion(this.Uploader.Email, uploader.Session.SessionID, docID);

			Initialize(uploader);
		}
		/// <summary>
		/// Initializes the item to the specified uploader.
		/// </summary>
		/// <param name="uploader">The uploader to initialize the item to.</param>
		public override sealed void Initialize(SessionPendingUploader uploader)
		{
			// Type is assigned before base.Initialize here, the reverse of the other items. Only
			// Initialize sets Type.
			Type = PendingItemType.DocumentDeletion;
			base.Initialize(uploader);
		}
		/// <summary>
		/// Gets a task to upload the item.
		/// </summary>
		/// <param name="cancelToken">Cancellation token.</param>
		/// <returns>An upload task.</returns>
		public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
		{
			return new Task<PendingUploadResult>(() =>
			{
				//Delete the document
				IStudioClient client = StudioManager.Client;
				// A result of 0 means the file was deleted. Any other value is treated as an error
				// code.
				int delResult = client.StudioWebService.DeleteFileByID(this.Uploader.Session.SessionID, this.DocumentID, out _);
				if (delResult == 0)
				{
					//Remove from pending
					this.Session.SessionCacheService.PendingDocumentDeletionIsNowDeleted(this.Uploader.Email, this.Session.SessionID, this.DocumentID);
					StudioManager.Client.RefreshDocuments();
					return PendingUploadResult.Success;
				}
				if (delResult == 16000)
				{
					// Error code 16000 is reported to the user and the deletion is dropped.
					// Success stops further retries, and the refresh brings the document back into
					// view.
					Mirilix.Framework.Redline.Core.DoErrorMessage(Properties.Resources.StrCouldNotDeleteDocumentPermissionDenied);
					this.Session.SessionCacheService.PendingDocumentDeletionFailed(this.Uploader.Email, this.Session.SessionID, this.DocumentID);
					this.Session.SessionDocuments.RefreshSessionDocumentList(false);
					return PendingUploadResult.Success;
				}
				return PendingUploadResult.Failed_Offer_Retry;
			});
		}
	}
}
