/*
 * Holds an alert and its follow-up chats until the markup they refer to has a server id, then
 * sends them. The content lives in a serializable PendingAlertData, and the data setter accepts no
 * other content type. Ready stays false while SessionMarkupId is pending. Once it is true, it
 * writes that id's number into the alert's first subject, so Ready must report true before Upload
 * sends the alert.
 */
using Mirilix.Core.Localization;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
    [DataContract]
    public class PendingAlertData : PendingItemContent
    {
        [DataMember]
        public AlertCreateDto Alert;
        [DataMember]
        public List<ChatCreateDto> Chats;
        [DataMember]
        public SessionMarkupId SessionMarkupId;
    }
    public class PendingAlert : PendingItem
    {
        public PendingAlert(PendingAlertData data)
        {
            this.data = data;
        }

        /// <summary>
        /// The constructor assigns through this setter, so passing any other content type makes
        /// construction throw.
        /// </summary>
        public override sealed PendingItemContent data
        {
            get { return base.data; }
            set
            {
                if (!(value is PendingAlertData))
                {
                    throw new ArgumentException("PendingAlert data must be PendingAlertData");
                }
                base.data = value;
            }
        }

        public PendingAlertData AlertData => data as PendingAlertData;

        /// <summary>
        /// Prefers the first chat's text; with no chats it falls back to the localized alert
        /// message filled with the alert's display value.
        /// </summary>
        public override string Message
        {
            get
            {
                ChatCreateDto firstChat = AlertData.Chats.FirstOrDefault();
                if (firstChat != null)
                {
                    return firstChat.ChatMessage;
                }
                else
                {
                    return String.Format(CoreLoc.Translated.PendingAlertMessage, AlertData.Alert.DisplayValue);
                }
            }
        }

        public override Boolean Ready
        {
            get
            {
                // A pending markup id has no server number yet, so sending now would point the
                // alert at nothing.
                if (AlertData.SessionMarkupId.IsPending)
                {
                    return false;
                }

                // Every true read rewrites the first subject's value, and First() throws if
                // Subjects is empty.
                AlertData.Alert.Subjects.First().Value = (int)AlertData.SessionMarkupId.value;
                return true;
            }
        }

        protected override async Task Upload(IAuthenticatedStudioConnection connection, ISessionRealtimeConnection realtimeConnection, CancellationToken uploadCancellationToken)
        {
            // The alert is awaited before any chat, and the chats go one at a time in list order;
            // an exception stops the remaining chats.
            await connection.SendAlert(AlertData.Alert);
            foreach (ChatCreateDto chat in AlertData.Chats)
            {
                await connection.SendChat(data.id.SessionId, chat);
            }
        }
    }
}
