/*
 * Deletes one markup, and its optional chat, once its document exists on the server. Enqueued must
 * run first, because it looks up the markup state that both Ready and Upload rely on. A markup
 * that was never uploaded is skipped, and nothing is sent for it.
 */
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Runtime.Serialization;
using static Mirilix.Studio.Client.SDK.Sessions.ServerState.DocumentState.DynamicContent;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingMarkupDeletionData : PendingItemContent
    {
        [DataMember]
        public ChatCreateDto    Chat;
        [DataMember]
        public SessionMarkupId  sessionMarkupId;
    }

    public class PendingMarkupDeletion : PendingItem, IPendingItemWithDeletedMarkupIds
    {
        /// <summary>
        /// This is null until Enqueued runs.
        /// </summary>
        MarkupState markupState;

        public PendingMarkupDeletion(PendingMarkupDeletionData data)
        {
            this.data = data;
        }

        public override PendingItemContent data
        {
            get { return base.data; }
            set
            {
                if (!(value is PendingMarkupDeletionData))
                {
                    throw new ArgumentException("PendingMarkupDeletion data must be PendingMarkupDeletionData");
                }

                base.data = value;
            }
        }

        public PendingMarkupDeletionData deletionData => data as PendingMarkupDeletionData;

        public override string Message
        {
            get {
                // An empty or null chat text falls back to the generic localized deletion message.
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

        internal override Task Enqueued(SessionServerState serverState)
        {
            markupState = serverState.Documents.GetDynamicContentState(deletionData.sessionMarkupId.document).Markups;
            return Task.FromResult<bool>(true);
        }

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            await markupState.Execute(async () =>
            {
                if (deletionData.sessionMarkupId.IsPending == false)
                {
                    // The chat is sent only after the delete succeeds and only if it has text, and
                    // the state is updated last.
                    await connection.DeleteMarkup(deletionData.sessionMarkupId);
                    if(!string.IsNullOrEmpty(deletionData.Chat.ChatMessage))
                    {
                        await connection.SendChat(deletionData.sessionMarkupId.document.sessionId, deletionData.Chat);
                    }
                    await markupState.MarkupDeletionHasBeenUploaded(deletionData.sessionMarkupId);
                }
                else
                {
                    // Unlike the batch deletion, a pending markup sends nothing, not even its
                    // chat.
                    connection.Logger.Debug("Pending Markup Deletion Skipped deleting a markup because it appears to have never been uploaded.");
                }

            });
        }

        public IEnumerable<SessionMarkupId> GetDeletedMarkupIds()
        {
            // A single-element sequence keeps this item compatible with the batch version.
            yield return deletionData.sessionMarkupId;
        }

        public override Boolean Ready
        {
            // This is the same readiness rule as the batch deletion: the document needs a server
            // id and the markup state must have finished its first refresh.
            get { return deletionData.sessionMarkupId.document.IsPending == false && markupState.InitialRefresh.IsCompleted; }
        }
    }
}
