/*
 * Deletes several markups of one document in a single upload, with an optional chat. Enqueued must
 * run first, because it takes the markup state from the first id's document. Both Ready and Upload
 * use that state: Upload runs inside it and marks each uploaded id as deleted there.
 * GetDeletedMarkupIds exposes every id, including pending ones.
 */
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using System.Collections.Generic;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Linq;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState.DynamicContent;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingMarkupBatchDeletionData : PendingItemContent
    {
        [DataMember]
        public ChatCreateDto          Chat;
        [DataMember]
        public List<SessionMarkupId> sessionMarkupIds;
    }

    public class PendingMarkupBatchDeletion : PendingItem, IPendingItemWithDeletedMarkupIds
    {
        /// <summary>
        /// This is null until Enqueued runs, so reading Ready or calling Upload before that throws.
        /// </summary>
        MarkupState markupState;

        public PendingMarkupBatchDeletion(PendingMarkupBatchDeletionData data)
        {
            this.data = data;
        }

        public override PendingItemContent data
        {
            get { return base.data; }
            set
            {
                if (!(value is PendingMarkupBatchDeletionData))
                {
                    throw new ArgumentException("PendingMarkupBatchDeletion data must be PendingMarkupBatchDeletionData");
                }

                base.data = value;
            }
        }

        public PendingMarkupBatchDeletionData deletionData => data as PendingMarkupBatchDeletionData;

        public override string Message
        {
            get
            {
                if (!String.IsNullOrEmpty(deletionData.Chat.ChatMessage))
                {
                    return deletionData.Chat.ChatMessage;
                }
                else
                {
                    return String.Format(CoreLoc.Translated.StrDeleteMarkups);
                }
            }
        }

        /// <summary>
        /// Every id is assumed to belong to the first id's document, and an empty id list makes
        /// First() throw.
        /// </summary>
        internal override Task Enqueued(SessionServerState serverState)
        {
            var firstId = deletionData.sessionMarkupIds.First();
            markupState = serverState.Documents.GetDynamicContentState(firstId.document).Markups;

            return Task.FromResult<bool>(true);            
        }

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            // The upload runs through the markup state's Execute, so it goes through the same
            // state that is then told which deletions were uploaded.
            await markupState.Execute(async () =>
            {
                // Only server-known ids are sent; pending ids are left out. If every id
                // is local-only, only the chat is sent, since none of those markups ever reached
                // the server.
                if (deletionData.sessionMarkupIds.Any(id => id.IsPending == false))
                {
                    await connection.DeleteMarkups(deletionData.sessionMarkupIds.Where(id => id.IsPending == false).ToList(), deletionData.Chat);
                }
                else
                {
                    await connection.SendChat(deletionData.sessionMarkupIds.First().document.sessionId, deletionData.Chat);    
                }
                
                // Pending ids are never reported, because nothing about them reached the server.
                foreach (var id in deletionData.sessionMarkupIds.Where(id => id.IsPending == false))
                {
                    await markupState.MarkupDeletionHasBeenUploaded(id);
                }
            });
        }

        public IEnumerable<SessionMarkupId> GetDeletedMarkupIds()
        {
            return deletionData.sessionMarkupIds;
        }

        public override Boolean Ready
        {
            // The item waits until the document has a server id and the markup state has finished
            // its first refresh.
            get { return deletionData.sessionMarkupIds.First().document.IsPending == false && markupState.InitialRefresh.IsCompleted; }
        }
    }
}
