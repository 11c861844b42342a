using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	/// <summary>
	/// Defines an item that has been made in the 3D viewer but not uploaded.
	/// </summary>
	[DataContract]
	public class Pending3DView : PendingItem
	{
		/// <summary>
		/// Gets/Sets arguments that are sent to the database when creating a session view.
		/// </summary>
		[DataMember]
		public SessionEventHandlers.SessionViewArgs viewArgs;
		/// <summary>
		/// Gets/Sets the temporary ID of the session view.
		/// </summary>
		[DataMember]
		public int viewID;
		/// <summary>
		/// Creates self with serialized values.
		/// </summary>
		[JsonConstructor]
		public Pending3DView()
		{
		}
		/// <summary>
		/// Creates a new instance of the class using the specified session view arguments.
		/// </summary>
		/// <param name="uploader">The uploader that is to handle the uploading.</param>
		/// <param name="args">The session view arguments.</param>
		public Pending3DView(SessionPendingUploader uploader, SessionEventHandlers.SessionViewArgs args) : base(uploader)
		{
			// Negative IDs mark items still pending, so the view takes a temporary ID from the
			// uploader until the server assigns the real one.
			viewArgs = args;
			viewID = uploader.GetNewPendingID();
			Name = Properties.Resources.StrUploadPendingView;

			// Initialize is called both here and after deserialization, so it holds the setup that
			// fields restored from JSON cannot carry, such as the uploader and the web service.
			Initialize(uploader);
		}
		/// <summary>
		/// Initializes the item to the specified uploader.
		/// </summary>
		/// <param name="uploader">The uploader to initialize the item to.</param>
		public override sealed void Initialize(SessionPendingUploader uploader)
		{
			Uploader = uploader;
			Type = PendingItemType.View3D;

			// The service reference is not serialized, so it is reattached each time the item is
			// initialized.
			viewArgs.PService = Session.StudioWebService;
		}
		/// <summary>
		/// Gets whether or not the item is ready to be uploaded.
		/// </summary>
		public override bool Ready
		{
			get
			{
				//Any pending AnnotationIDs must be updated before the item is ready to be uploaded
				if (viewArgs.PAnnotationId < 0)
				{
					// GetNonPendingID returns a negative value while the annotation is still
					// pending. The resolved ID is written back so later checks skip the lookup.
					viewArgs.PAnnotationId = Uploader.GetNonPendingID(viewArgs.PAnnotationId);
					if (viewArgs.PAnnotationId < 0)
						return false;
				}
				//Any pending DocumentIDs must be updated before the item is ready to be uploaded
				if (viewArgs.PDocumentId < 0)
				{
					// The document ID is resolved the same way. A still-negative result keeps the
					// item waiting.
					viewArgs.PDocumentId = Uploader.GetNonPendingID(viewArgs.PDocumentId);
					if (viewArgs.PDocumentId < 0)
						return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Gets a task to upload the item.
		/// </summary>
		/// <param name="cancelToken">Cancellation token.</param>
		/// <returns>An upload task.</returns>
		public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
		{
			return new Task<PendingUploadResult>(()=>
			{
				// If a dependency has not been uploaded yet, Retry puts the item back in the queue
				// rather than treating it as a failure.
				if (!Ready)
					return PendingUploadResult.Retry;

				//Upload the view
				bool uploaded = false;
				try
				{
					//Gets the temporary viewID so GetNewPendingID doesnt need to be called again
					int tmpViewID = viewID;

					// The temporary ID is kept in tmpViewID because viewID is overwritten with the
					// server ID here. Dependents and the cache are keyed by the temporary one.
					viewID = SessionViews.UploadView(viewArgs, null);
					uploaded = true;
					// This must run before other items are checked for readiness, or markups that
					// refer to this view stay blocked on the temporary ID.
					Uploader.PendingItemIsNowUploaded(tmpViewID, viewID);	//Updates all items that are dependent on this view

					//Notify other users of the new view
					try
					{
						StudioManager.Client.Notify3DView(viewArgs, viewID);
					}
					catch
					{
					}

					//Remove from pending
					Uploader.Cache.PendingDocument3DViewIsNowUploaded(Uploader.Email, Session.SessionID, viewArgs.PDocumentId, tmpViewID);
					return PendingUploadResult.Success;
				}
				catch
				{
					// Once the view is on the server it is not uploaded again. Any earlier
					// exception reports a failure and offers a retry.
					if (uploaded)
						return PendingUploadResult.Success;
					return PendingUploadResult.Failed_Offer_Retry;
				}
			});
		}
		/// <summary>
		/// Returns the dependency this item has on a DocID or null if there is no dependency.
		/// </summary>
		public override int? GetDocumentIDDependency()
		{
			// The ID may be negative, meaning it still refers to a pending document.
			return this.viewArgs.PDocumentId;
		}
		/// <summary>
		/// Returns the dependency this item has on a MarkupID.
		/// </summary>
		/// <returns>A dependency or an empty array of no dependency exists.</returns>
		public override int[] GetMarkupIDDependencies()
		{
			// The array always has one entry, even when no annotation is attached.
			return new int[] {this.viewArgs.PAnnotationId};
		}
		/// <summary>
		/// Removes a MarkupID Dependency.
		/// </summary>
		/// <param name="markupID">The markupID to remove the dependency of.</param>
		/// <returns>The number of dependencies remaining for this pending item.</returns>
		public override int RemoveMarkupIDDependency(int markupID)
		{
			return 0;
		}
	}
}
