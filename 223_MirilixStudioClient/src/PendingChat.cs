/*
 * Holds one chat message waiting in the session's upload queue, together with the document,
 * PagePosition, ThreeDPosition and markups it is attached to, and sends it through
 * StudioManager.Client.Chat. Before each send, Check swaps negative document and markup IDs for
 * their server IDs through the uploader and holds the chat back until all of them resolve. Only
 * public chats appear in the pending list, and setting Message rebuilds Name so the queue shows
 * the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration;
using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
    [DataContract]
    public class PendingChat : PendingItem
    {
        [DataMember]
        public CCommands.ChatTypeEnum ChatType;
        [DataMember]
        public string DocumentID;
        /// <summary>
        /// Serialized through the Message property instead, so deserialization runs the setter and
        /// rebuilds Name.
        /// </summary>
        [IgnoreDataMember]
        string message;
        [DataMember]
        public string PagePosition;
        [DataMember]
        public string ThreeDPosition;
        [DataMember]
        public int[] MarkupIDs;


        [JsonConstructor]
        public PendingChat()
        {

        }
        public PendingChat(SessionPendingUploader pUploader)
            : base(pUploader)
        {
            Name = StudioContainer.Instance.Strings.StrChat;
            Description = "Chat upload";
            Initialize(pUploader);
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            base.Initialize(uploader);
            Type = PendingItemType.Chat;
        }

        [DataMember]
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                Name = string.Format("{0} - \"{1}\"", StudioContainer.Instance.Strings.StrChat, value);
            }
        }

        [IgnoreDataMember]
        public string SessionID { get { return Uploader.Session.SessionID; } }

        [IgnoreDataMember]
        public override bool Ready
        {
            get { return Check(); }
        }

        [IgnoreDataMember]
        public override bool ShowInPending { get { return ChatType == CCommands.ChatTypeEnum.Public; } }
		
        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
	        return new Task<PendingUploadResult>(()=>
	        {
		        if (!Ready)
		        {
			        return PendingUploadResult.Retry;
		        }

		        // A false return from Chat is reported as Failed_Offer_Retry rather than as a
		        // silent Retry.
		        if (!StudioManager.Client.Chat(this))
		        {
			        return PendingUploadResult.Failed_Offer_Retry;
		        }
		        return PendingUploadResult.Success;
	        }, cancelToken);
        }

        private bool Check()
        {
            int? pendingDocID = null; int docID;
            // A DocumentID that is null or not an integer counts as no dependency; only a parsed
            // negative value needs resolving.
            if (DocumentID != null && int.TryParse(DocumentID, out docID))
            {
                pendingDocID = docID;
            }
            if (pendingDocID != null && pendingDocID < 0)
            {
                int nonPendingID = Uploader.GetNonPendingID((int)pendingDocID);
                if (nonPendingID < 0)
                {
                    return false;
                }
                // The resolved ID is written back, so later checks and GetDocumentIDDependency see
                // the server's ID.
                DocumentID = nonPendingID.ToString();
            }

            if (MarkupIDs != null)
            {
                for (int i = 0; i < MarkupIDs.Count(); i++)
                {
                    int markupID = MarkupIDs[i];
                    if (markupID < 0)
                    {
                        // If we attach to a markup and this is a markup in offline mode we need to make sure it has been uploaded or is synced with this chat.
                        int nonPendingID = Uploader.GetNonPendingID(markupID);
                        if (nonPendingID < 0)
                        {
                            return false;
                        }
                        // Replaced in place, so if a later markup is still pending, the method
                        // returns false but keeps the IDs it already resolved; for example, [-2,
                        // -7] may become [41, -7].
                        MarkupIDs[i] = nonPendingID;
                    }
                }
            }

            return true;
        }

        public override int? GetDocumentIDDependency()
        {
            if (DocumentID == null)
            {
                return null;
            }
            // Unlike the TryParse in Check, int.Parse throws FormatException on a non-numeric
            // DocumentID.
            return int.Parse(DocumentID);
        }

        public override int[] GetMarkupIDDependencies()
        {
            return MarkupIDs;
        }

        public override int RemoveMarkupIDDependency(int markupID)
        {
            // Removes only the first occurrence of markupID and returns how many IDs remain; for
            // example, [5, 9, 5] minus 5 gives [9, 5] and returns 2.
            List<int> IDs = MarkupIDs.ToList();
            IDs.Remove(markupID);
            MarkupIDs = IDs.ToArray();
            return MarkupIDs.Count();
        }

    }
}
