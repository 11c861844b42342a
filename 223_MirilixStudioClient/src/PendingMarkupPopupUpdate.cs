/*
 * Queues an update to a markup's popup (open state, position and size) and sends it to the server
 * once the markup and its document have server IDs. Its pending ID is derived from the markup ID,
 * so updates for the same markup share one ID. Ready maps temporary IDs in place before the upload
 * task calls the web service and then notifies the session.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
	public class PendingMarkupPopupUpdate : PendingItem
	{
		[DataMemberAttribute]
		public Mirilix.Studio.Data.ResponseObjects.Markup Markup;
		[DataMemberAttribute]
		public bool Open;
		[DataMemberAttribute]
		public float X;
		[DataMemberAttribute]
		public float Y;
		[DataMemberAttribute]
		public float Width;
		[DataMemberAttribute]
		public float Height;
		[DataMemberAttribute]
		public int DocumentID;

        [JsonConstructor]
        public PendingMarkupPopupUpdate()
        {
        }

        public PendingMarkupPopupUpdate(SessionPendingUploader uploader, Mirilix.Studio.Data.ResponseObjects.Markup getData, int documentID, bool open, float X, float Y, float Width, float Height)
			: base(uploader)
		{
			this.Markup = getData;
			this.Open = open;
			this.X = X;
			this.Y = Y;
			this.Width = Width;
			this.Height = Height;
			this.DocumentID = documentID;
			Initialize(uploader);
		}

		public sealed override void Initialize(SessionPendingUploader uploader)
		{    
            // Here base.Initialize runs before Type is set.
            base.Initialize(uploader);
			Type = PendingItemType.MarkupPopupUpdate;
		
			// multiple updates can come in from a markup before we generate server id. use this so pendingup queue can coalesce
			byte[] idbytes = BitConverter.GetBytes(this.Markup.MarkupID);
			// Only the first four bytes vary, taken from BitConverter.GetBytes of the markup ID;
			// the other twelve are fixed. Every update for the same markup ID therefore gets the
			// same Guid.
			byte[] bytes = {0, 0, 0, 0, 0xBB, 0xAB, 0xBB, 0xBB, 0xBB, 0xBB, 0xBB, 0xBB, 0xBB, 0xBB, 0xBB, 0xBB};
			bytes[0] = idbytes[0];
			bytes[1] = idbytes[1];
			bytes[2] = idbytes[2];
			bytes[3] = idbytes[3];
			ID = new Guid(bytes);
		}

		// allow tokens for records that havent uploaded yet
		public override bool Ready
		{
			// Negative IDs are temporary. When a server ID is known, this getter writes it back
			// into DocumentID or Markup.MarkupID, so reading Ready changes the stored IDs. For
			// example, DocumentID -5 mapped to 120 is stored as 120. If either ID is still
			// negative after mapping, it returns false.
			get
			{
				if (DocumentID< 0)
				{
					DocumentID = Uploader.GetNonPendingID(DocumentID);
					if (DocumentID< 0)
					{
						return false;
					}
				}

				if (this.Markup.MarkupID< 0)
				{
					this.Markup.MarkupID = Uploader.GetNonPendingID(this.Markup.MarkupID );
					if (this.Markup.MarkupID< 0)
					{
						return false;
					}
				}

				return true;
			}
		}
        
        public bool DoPopupUpload()
        {
            return false;
        }

		/// <summary>
		/// The work function for updating the popup associated to a markup.
		/// </summary>
		/// <returns>Result status.</returns>
		public override Task<PendingUploadResult> GetUploadTask(System.Threading.CancellationToken cancelToken)
		{
			return new Task<PendingUploadResult>(() =>
			{
				// Re-checks Ready so the IDs are mapped just before use; if they are still
				// temporary, the task asks for a retry.
				if ( Ready == false )
					return PendingUploadResult.Retry;

				try
				{
					StudioManager.Client.StudioWebService.UpdateMarkupPopup(DocumentID, this.Markup.MarkupID, GetWebSafePopupData(Open, X, Y, Width, Height));
					// Runs only if the server update did not throw, and it sends the same encoded
					// popup string.
					StudioManager.Client.NotifyPopupUpdate(DocumentID, this.Markup.MarkupID, this.Markup.PageNumber, GetWebSafePopupData(Open, X, Y, Width, Height), Session.SessionID);
					return PendingUploadResult.Success;
				}
				catch (Exception)
				{
					// Any exception, from either call, is treated as retryable.
					return PendingUploadResult.Retry;
				}
			});
		}

		public override int[] GetMarkupIDDependencies()
		{
			// Returns the markup's current ID, which Ready may already have mapped to the server
			// ID.
			return new []{ this.Markup.MarkupID };
		}

        public override int RemoveMarkupIDDependency(int markupID)
        {
            return 0;
        }

        public override int? GetDocumentIDDependency()
		{
			return this.DocumentID;
		}

		private string GetWebSafePopupData(bool open, float X, float Y, float W, float H)
		{
			// Values are joined with '|' in the order open, X, Y, width, height. For example,
			// true, 10, 20, 300, 150 gives "True|10|20|300|150", with the numbers formatted
			// through PDFUtil.NFI.
			StringBuilder data = new StringBuilder();
			data.Append(open.ToString());
			data.Append('|');
			data.Append(X.ToString(PDFUtil.NFI));
			data.Append('|');
			data.Append(Y.ToString(PDFUtil.NFI));
			data.Append('|');
			data.Append(W.ToString(PDFUtil.NFI));
			data.Append('|');
			data.Append(H.ToString(PDFUtil.NFI));
			return data.ToString();
		}
	}
}
