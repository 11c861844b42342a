using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Windows.Tabs.Studio.Models;
using System.Runtime.Serialization;
using Mirilix.Studio.Data.ResponseObjects;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	/// <summary>
	/// Defines a markup that has been made locally but not uploaded.
	/// </summary>
	public class PendingMarkup : PendingItem
	{
		/// <summary>
		/// Gets the markup object to be uploaded.
		/// </summary>
		[DataMember]
		public Markup Markup;

		/// <summary>
		/// Gets the document ID of the document that the markup was created on.
		/// </summary>
		[DataMember]
		public int DocumentID;

		/// <summary>
		/// Gets any pending view ID the markup may have.
		/// </summary>
		[DataMember]
		public int? ViewID;

		/// <summary>
		/// Holds the upload model once the server has accepted the markup.
		/// </summary>
		private MarkupUploadModel uploadedModel;


		/// <summary>
		/// Creates self with serialized values.
		/// </summary>
		[JsonConstructor]
		public PendingMarkup() {}
		/// <summary>
		/// Constructs a new instance of the class.
		/// </summary>
		/// <param name="uploader">The uploader to create the artificats in.</param>
		public PendingMarkup(SessionPendingUploader uploader, Markup markup, int documentID, int? viewID) :
			base(uploader)
		{
			Markup = markup;
			// A documentID that is still pending stays negative, and Ready resolves it later.
			DocumentID = Uploader.GetNonPendingID(documentID);
			// Initialize builds the item ID from Markup and DocumentID, so both must be assigned
			// before this call.
			Initialize(uploader);
			ViewID = viewID;
		}
		/// <summary>
		/// Initializes the item to the specified uploader.
		/// </summary>
		/// <param name="uploader">The uploader to initialize the item to.</param>
		public override sealed void Initialize(SessionPendingUploader uploader)
		{
			base.Initialize(uploader);
			Type = PendingItemType.Markup;
			
			// Construct a GUID manually to prevent unnecessary cast errors
			byte[] markupIDBytes = BitConverter.GetBytes(this.Markup.MarkupID);
			byte[] markupDocBytes = BitConverter.GetBytes(this.DocumentID);
			byte[] guidBytes;
			guidBytes = new byte[] { 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0xBA,0xAA,0xAA,0xAA,0xAA,0xAA,0xAA,0xAD };
			guidBytes[0] = markupIDBytes[0];
			guidBytes[1] = markupIDBytes[1];
			guidBytes[2] = markupIDBytes[2];
			guidBytes[3] = markupIDBytes[3];
			guidBytes[4] = markupDocBytes[0];
			guidBytes[5] = markupDocBytes[1];
			guidBytes[6] = markupDocBytes[2];
			guidBytes[7] = markupDocBytes[3];
			ID = new Guid(guidBytes);
		}
		/// <summary>
		/// Gets whether or not the item is ready to be uploaded.
		/// </summary>
		public override bool Ready
		{
			get
			{
				//Any pending DocuemntIDs must be updated before the item is ready to be uploaded
				if (DocumentID < 0)
				{
					DocumentID = Uploader.GetNonPendingID(DocumentID);
					if (DocumentID < 0)
						return false;
				}
				//Any pending ViewIDs must be updated before the item is ready to be uploaded
				if (ViewID.HasValue && ViewID < 0)
				{
					int? tmpViewID = ViewID;
					ViewID = Uploader.GetNonPendingID(ViewID.Value);
					if (ViewID < 0)
						return false;
					// The blob refers to its view as "3DVRID <id>". For example, "3DVRID -2"
					// becomes "3DVRID 57" once view -2 has been uploaded as 57.
					Markup.Blob = Markup.Blob.Replace("3DVRID " + tmpViewID, "3DVRID " + ViewID);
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
			return new Task<PendingUploadResult>(() =>
			{
				if (!Ready)
					return PendingUploadResult.Retry;

				try
				{
					// Resolving the markup's own ID lets a retry after a partial upload use the
					// server ID if one has already been recorded.
					Markup.MarkupID = Uploader.GetNonPendingID(Markup.MarkupID);

					// Create a model to upload up the markup
					MarkupUploadModel um = uploadedModel ?? new MarkupUploadModel(this, this.DocumentID, Session);
					if (um == uploadedModel || um.DoUpload())
					{
						uploadedModel = um;
						// Indicate that the markup upload has been performed
						Uploader.Cache.PendingMarkupIsNowUploaded(Uploader.Email, Uploader.Session.SessionID, DocumentID, Markup.MarkupID, um.Markup);

						// We need to change the markup id of any future pending items that have a pending dependency on this markupID
						Uploader.PendingItemIsNowUploaded(this.Markup.MarkupID, um.Markup.MarkupID); //Updates all items that are dependent on this markup
				
						return PendingUploadResult.Success;
					}
					else
					{
						switch (um.ErrorCode)
						{
							case 16000:
								return PendingUploadResult.Failed_Offer_SaveAs;
							case 30000:
								return PendingUploadResult.Retry;
							default:
								return PendingUploadResult.Failed_Offer_Retry;
						}
					}
				}
				catch (Exception)
				{
					// Any exception leads to a silent retry; a markup the server already
					// accepted is not uploaded again, only the cache and dependents are updated.
					return PendingUploadResult.Retry;
				}
				
			});
		}
		/// <summary>
		/// Returns the dependency this item has on a DocID or null if there is no dependency.
		/// </summary>
		public override int? GetDocumentIDDependency()
		{
			return this.DocumentID;
		}
		/// <summary>
		/// Returns the dependency this item has on a MarkupID.
		/// </summary>
		/// <returns>A dependency or an empty array of no dependency exists.</returns>
		public override int[] GetMarkupIDDependencies()
		{
			// Returns the markup's own ID, which may still be a pending negative value.
			return new int[] {Markup.MarkupID};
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
