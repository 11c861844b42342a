/*
 * Queues a single chat message for the session and sends it on upload, using the chat text as the
 * item's message.
 */
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingChatData : PendingItemContent
    {
        [DataMember]
        public ChatCreateDto Chat;
    }

    public class PendingChat : PendingItem
    {
        public PendingChat(PendingChatData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Rejects any content other than PendingChatData, and the constructor goes through this
        /// setter too.
        /// </summary>
        public override sealed PendingItemContent data
        {
            get { return base.data; }
            set
            {
                if (!(value is PendingChatData))
                {
                    throw new ArgumentException("PendingChat data must be PendingChatData");
                }
                base.data = value;
            }
        }

        PendingChatData chatData => data as PendingChatData;

        public override String Message => chatData.Chat.ChatMessage;

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            // The session id comes from the item's own id, not from the chat payload.
            await connection.SendChat(id.SessionId, chatData.Chat);
        }
    }
}
