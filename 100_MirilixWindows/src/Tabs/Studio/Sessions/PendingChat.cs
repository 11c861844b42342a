using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Mirilix.Core.Utilities.Collaboration;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	/// <summary>
	/// Defines a single chat as to be performed later.
	/// </summary>
	[DataContract]
	public class PendingChat : PendingItem
	{
		/// <summary>
		/// Gets whether the chat message is private or public.
		/// </summary>
		[DataMember]
		public CCommands.ChatTypeEnum ChatType;
		/// <summary>
		/// Gets the contents of the chat message.
		/// </summary>
		[DataMember]
		public string Message
		{
			// Setting Message also rebuilds Name, so a deserialized chat gets its display name
			// back without extra work.
			get
			{
				return _Message;
			}
			set
			{
				_Message = value;
				// The message text is concatenated into the format string, so braces in the
				// message make String.Format throw.
				Name = String.Format("{0} - \"" + value + "\"", Properties.Resources.StrChat);
			}
		}
		/// <summary>
		/// The backing field is excluded so the message is serialized once, through the property.
		/// </summary>
		[IgnoreDataMember]
		private string _Message;
		/// <summary>
		/// Gets the document ID the message was in.
		/// </summary>
		[DataMember]
		public string DocumentID;
		/// <summary>
		/// Gets the location information in a serialized format.
		/// </summary>
		[DataMember]
		public string PagePosition;
		/// <summary>
		/// Gets the 3D View of the model
		/// </summary>
		[DataMember]
		public string ThreeDPosition;
		/// <summary>
		/// Gets an array of markup IDs that the chat messages are attached to.
		/// </summary>
		[DataMember]
		public int[] MarkupIDs;
		/// <summary>
		/// Gets the session ID that the chat was added to.
		/// </summary>
		[IgnoreDataMember]
		public string SessionID
		{
			get
			{
				// Throws if the uploader has not been set yet, for example before Initialize on a
				// deserialized item.
				return this.Uploader.Session.SessionID;
			}
		}
		/// <summary>
		/// Gets whether or not the item is ready to be uploaded.
		/// </summary>
		[IgnoreDataMember]
		public override bool Ready
		{
			get
			{
				return OnReady();
			}
		}
		/// <summary>
		/// Gets whether or not the item will be displayed in the pending view.
		/// </summary>
		[IgnoreDataMember]
		public override bool ShowInPending
		{
			get
			{
				// Only public chats appear in the pending list. Private chats are still uploaded.
				return ChatType == CCommands.ChatTypeEnum.Public;
			}
		}
		/// <summary>
		/// Creates self with serialized values.
		/// </summary>
		[JsonConstructor]
		public PendingChat() {}
		/// <summary>
		/// Constructs a new instance of the class.
		/// </summary>
		/// <param name="pUploader">The uploader to create the artificats in.</param>
		public PendingChat(SessionPendingUploader pUploader) : base(pUploader)
		{
			this.Name = Properties.Resources.StrChat;
			this.Description = "Chat upload";
			Initialize(pUploader);
		}
		/// <summary>
		/// Initializes the item to the specified uploader.
		/// </summary>
		/// <param name="uploader">The uploader to initialize the item to.</param>
		public override sealed void Initialize(SessionPendingUploader uploader)
		{
			// The base class sets the uploader before Type is assigned.
			base.Initialize(uploader);
			Type = PendingItemType.Chat;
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
				if (!this.Ready)
					return PendingUploadResult.Retry;

				// Chat reports failure as false instead of throwing, and that maps to an offered
				// retry.
				if (!StudioManager.Client.Chat(this))
					return PendingUploadResult.Failed_Offer_Retry;

				return PendingUploadResult.Success;
			}, cancelToken);
		}
		/// <summary>
		/// Checks if the item is ready to upload.
		/// </summary>
		private bool OnReady()
		{
			int? docID = null;
			int dummyInt;
			// DocumentID is a string. If it is null or not numeric, the item has no document
			// dependency.
			if (DocumentID != null && int.TryParse(DocumentID, out dummyInt))
				docID = dummyInt;

			//Any pending DocumentIDs must be updated before the item is ready to be uploaded
			int newDocID;
			if (docID.HasValue && docID < 0)
			{
				newDocID = this.Uploader.GetNonPendingID(docID.Value);
				if (newDocID < 0)
					return false;
				// The resolved server ID replaces the temporary one as text.
				this.DocumentID = newDocID.ToString();
			}
			//Any pending MarkupIDs the Uploader arent ready
			if (this.MarkupIDs != null)
			{
				for (int i = 0; i < MarkupIDs.Count(); ++i)
				{
					var markupID = this.MarkupIDs[i];
					// Non-negative entries are already server IDs and are left as they are.
					if (markupID < 0)
					{
						int newID = this.Uploader.GetNonPendingID(markupID);
						if (newID < 0)
							return false;
						// Entries are replaced in place, so IDs resolved in an earlier check stay
						// resolved even if a later entry is still pending.
						this.MarkupIDs[i] = newID;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Returns the dependency this item has on a DocID or null if there is no dependency.
		/// </summary>
		public override int? GetDocumentIDDependency()
		{
			// Unlike OnReady, this uses int.Parse, so a non-numeric DocumentID throws here.
			return (DocumentID != null) ? int.Parse(DocumentID) : (int?)null;
		}
		/// <summary>
		/// Returns the dependency this item has on a MarkupID.
		/// </summary>
		/// <returns>A dependency or an empty array of no dependency exists.</returns>
		public override int[] GetMarkupIDDependencies()
		{
			// Returns the live array and may be null when no markups are attached.
			return this.MarkupIDs;
		}
		/// <summary>
		/// Removes a MarkupID Dependency.
		/// </summary>
		/// <param name="markupID">The markupID to remove the dependency of.</param>
		/// <returns>The number of dependencies remaining for this pending item.</returns>
		public override int RemoveMarkupIDDependency(int markupID)
		{
			// Only the first occurrence of markupID is removed. Throws if MarkupIDs is null.
			List<int> newList = this.MarkupIDs.ToList();
			newList.Remove(markupID);
			this.MarkupIDs = newList.ToArray();
			return this.MarkupIDs.Count();
		}
	}
}
