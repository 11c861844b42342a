using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Transactions;
using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;

namespace Mirilix.Studio.Data
{
    public class StudioOperationChat : AStudioOperation<ChatRequest>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public StudioOperationChat(StudioOperationParams<ChatRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Builds a StudioOperationChat -> Studio response
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<ChatResponse>(AssembleResponse());
        }

        /// <summary>
        /// Builds a chat response structure based on the request
        /// </summary>
        private ChatResponse AssembleResponse()
        {
            // Grab the user who is making this request
            Mirilix.Studio.Data.EntityModel.User user = StudioUtilities.GetUserFromEmail(this.DbContext, this.Request.UserEmail);

            // Get the current session
            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (session.Expired && !StudioUtilities.UserMeetsAnySessionPermissions(this.DbContext, user, session, SessionPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            //If the chat command is not attached to a document then set it to the null document id (-1)
            int documentID = -1;
            if (!string.IsNullOrEmpty(this.Request.DocumentID))
            {
                documentID = int.Parse(this.Request.DocumentID);
            }

            // Now grab other database parameter values
            int userID = user.UserID;
            bool duplicate = false;
            CCommands.ChatTypeEnum chatType = this.Request.ChatType;
            string chatMessage = this.Request.ChatMessage;
            string pagePosition = this.Request.PagePosition;
            string threeDPosition = this.Request.ThreeDPosition;
            int[] markupIDs = (this.Request.MarkupIDs == null) ? new int[0] : this.Request.MarkupIDs;

            //Initialize output
            int chatID = -1;
            DateTime timestamp = DateTime.MinValue;
            string iconType = string.Empty;
            int sequenceId = -1;

            //Use Transaction scope to ensure that the chat history entry and its output values are read atomically.
            using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
            {
                // Look for duplicate chat message
                duplicate = IsDuplicateChat(chatMessage, markupIDs, session, userID);
                if (!duplicate)
                {
                    // Add request to history table.
                    chatID = StudioUtilities.AppendChatHistory(DbContext, userID, session, chatMessage, documentID, pagePosition, (int)chatType, markupIDs, threeDPosition);

                    //Get the timestamp and iconType for the output values
                    var history = DbContext.HistoryChats.First(x => x.HistoryID == chatID);
                    timestamp = history.TimeStamp;
                    iconType = history.IconType;

                    //Get the sequence id for the new chat message
                    sequenceId = DbContext.HistoryChats.Count(x => x.Session.SessionID == session.SessionID && x.HistoryID < chatID) + 1;
                }

                scope.Complete();
            }

            // Now build and return the response
            //--------------------------------------
            ChatResponse response = new ChatResponse();
            response.ChatID = chatID;
            response.Duplicate = duplicate;
            response.TimeStamp = timestamp;
            response.IconType = iconType;
            response.SequenceID = sequenceId;

            return response;
        }

        private bool IsDuplicateChat(string newChatText, int[] newMarkupIDs, Session session, int userID)
        {
            bool result = false;
            int i;

            // Get last chat
            int documentID = -1;
            if (!string.IsNullOrEmpty(this.Request.DocumentID) && !Int32.TryParse(this.Request.DocumentID, out documentID))
            {
                return result;
            }

            HistoryChat lastMessage = DbContext.HistoryChats
                .Where(x => x.Session.SessionID == session.SessionID)
                .OrderByDescending(x => x.TimeStamp).FirstOrDefault();

            if (lastMessage != null
                && lastMessage.Type == (int)ChatTypeEnum.Chat
                && lastMessage.UserID == userID
                && lastMessage.ChatText == newChatText
                && lastMessage.DocumentID== documentID)
            {
                byte[] oldMarkupIDChecksum = GetCheckSumFromIntArray(newMarkupIDs);
                if (oldMarkupIDChecksum != null && lastMessage.MarkupIDs != null && oldMarkupIDChecksum.Length > 0 &&
                    oldMarkupIDChecksum.Length == lastMessage.MarkupIDs.Length)
                {
                    result = true;
                    for (i = 0; i < oldMarkupIDChecksum.Length; i++)
                    {
                        if (oldMarkupIDChecksum[i] != lastMessage.MarkupIDs[i])
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Until our clients report whether they are 64-bit or 32-bit, version 1/2 is the only valid version field
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }

        private byte[] GetCheckSumFromIntArray(int[] IDs)
        {
            if (IDs != null)
            {
                int length = IDs.Length;
                string ticketString = string.Empty;
                string separator = string.Empty;
                for (int i = 0; i < length; i++)
                {
                    ticketString = ticketString + separator + IDs[i];
                    separator = ",";
                }
                byte[] ticketID = StudioUtilities.String2ByteArray(ticketString);
                return ticketID;
            }
            return null;
        }
    }
}
