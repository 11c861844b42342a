/*
 * Queues the deletion of one markup and, when it is run, deletes it on the server and then
 * notifies the session of the deletion. A failed server call asks the queue to retry, and no
 * notification is sent.
 */
using System.Runtime.Serialization;
using System.Threading.Tasks;
using static Mirilix.Core.Utilities.Collaboration.CCommands;
using Mirilix.Studio.Client.Cache;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
	public class PendingMarkupDeletion : PendingItem
	{
		/// <summary>
		/// Markup to be deleted.
		/// </summary>
		[DataMemberAttribute]
		public Mirilix.Studio.Data.ResponseObjects.Markup markup;
		
		/// <summary>
		/// ID of the document the markup is in.
		/// </summary>
		[DataMemberAttribute]
		public int documentID;

        [JsonConstructor]
        public PendingMarkupDeletion()
        {

        }

		public PendingMarkupDeletion(SessionPendingUploader uploader, Mirilix.Studio.Data.ResponseObjects.Markup Markup, int DocumentID) : base(uploader)
		{
			markup = Markup;
			documentID = DocumentID;
			// The display name is built from two localized strings joined by a space.
			Name = StudioContainer.Instance.Strings.StrDelete + " " + StudioContainer.Instance.Strings.StrMarkup;

		    Initialize(uploader);
		}

		public sealed override void Initialize(SessionPendingUploader uploader)
		{
		    // Type is set before base.Initialize runs.
		    Type = PendingItemType.MarkupDeletion;
			base.Initialize(uploader);
		}


		/// <summary>
		/// The work function for deleting a markup.
		/// </summary>
		/// <returns>Result status.</returns>
		public override Task<PendingUploadResult> GetUploadTask(System.Threading.CancellationToken cancelToken)
		{
			return new Task<PendingUploadResult>(() =>
			{
                IStudioClient client = StudioManager.Client;
			    IStudioWebService wsp = client.StudioWebService;

				try
				{
					// Only the markup ID is passed through GetNonPendingID; documentID is sent as
					// stored.
					wsp.DeleteMarkup(documentID, Uploader.GetNonPendingID(markup.MarkupID));
				}
                catch (Core.Utilities.Collaboration.StudioException)
                {
                    // Only StudioException is turned into Retry; any other exception faults the
                    // task.
                    return PendingUploadResult.Retry;
                }

                // Sent only after the server delete returned, and it carries the markup's stored
                // metadata.
                client.NotifyMarkup(MarkupNotifyTypeEnum.Delete, markup.MarkupID, documentID, markup.PageNumber,
					markup.Size, markup.CRC, markup.Type, markup.ResourceCount, markup.SortKey, Session.SessionID);

				return PendingUploadResult.Success;
			});
		}
	}
}
