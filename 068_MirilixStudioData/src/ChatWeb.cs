/*
 * Posts a chat message to a session and returns its ID, timestamp, icon type and position in the
 * session's chat order. After the version, access and ended-session checks, ChatWorker runs inside
 * a transaction scope. It skips the write when the message repeats the session's latest chat from
 * the same user. Otherwise it appends the chat history entry, reads back the stored row, computes
 * a sequence number and fires a "Chats" realtime event. A repeat returns Duplicate set with ChatID
 * and SequenceID left at -1.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public class ChatWebRequest
    {
        public string UserToken
        {
            get;
            set;
        }

        public string PublicSessionID
        {
            get;
            set;
        }

        public ChatTypeEnum ChatType
        {
            get;
            set;
        }

        public string ChatMessage
        {
            get;
            set;
        }

        public string DocumentID
        {
            get;
            set;
        }

        public string PagePosition
        {
            get;
            set;
        }

        public string ThreeDPosition
        {
            get;
            set;
        }

        public int[] MarkupIDs
        {
            get;
            set;
        }
    }

    public class StudioOperationChatWeb : AStudioOperation<ChatWebRequest>
    {
        public StudioOperationChatWeb(StudioOperationParams<ChatWebRequest> opParams) : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            
            // The ChatResponse from ExecuteInternal is wrapped so that it goes back to the client
            // as the response body.
            return new BasicStudioResponse<ChatResponse>(ExecuteInternal());
        }

        private ChatResponse ExecuteInternal()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }            

            // Chatting in an ended session needs FullControl on top of ordinary session access; in
            // a live session, access alone is enough.
            if (session.Expired == true) // Session has ended
            {
                // Are we allowed to view ended sessions?
                if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.FullControl))
                {
                    throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
                }
            }

            using (var transactionScope = StudioUtilities.CreateTransactionScope())
            {
                // If ChatWorker throws, the scope is disposed without Complete, so a partly
                // written chat entry is rolled back.
                var ret = ChatWorker(user, session, Request, DbContext);
                transactionScope.Complete();
                return ret;
            }
        }

        /// <summary>
        /// ChatWorker is public and static and takes its context as parameters, so it can be called
        /// outside an operation instance. The caller is responsible for access checks and any
        /// transaction.
        /// </summary>
        public static ChatResponse ChatWorker(User user, Session session, ChatWebRequest Request, StudioDbContext DbContext)
        {
            // -1 marks a session-level message with no document, and it is stored that way too.
            int documentID = -1;
            if (!string.IsNullOrEmpty(Request.DocumentID))
            {
                // int.Parse throws FormatException for a non-numeric DocumentID, so such a request
                // fails here before the duplicate check runs.
                documentID = int.Parse(Request.DocumentID);
            }
            int userID = user.UserID;
            int chatID = -1;
            bool isDupe = false;
            DateTime timestamp = DateTime.MinValue;
            string iconType = "";
            int sequenceID = -1;
            var chatType = Request.ChatType;
            var chatMessage = Request.ChatMessage;
            var pagePosition = Request.PagePosition;
            var threeDPosition = Request.ThreeDPosition;
            // A missing MarkupIDs array becomes an empty one, so the code below never has to check
            // it for null.
            var markupIDs = Request.MarkupIDs ?? new int[0];

            isDupe = IsSameAsLast(chatMessage, markupIDs, session, userID, Request, DbContext);
            if (!isDupe)
            {
                chatID = StudioUtilities.AppendChatHistory(DbContext, userID, session, chatMessage, documentID, pagePosition, (int)chatType, markupIDs, threeDPosition);
                // The stored row is read back because the timestamp and icon type are set during
                // the append, not in this method.
                var chat = DbContext.HistoryChats.First(x => x.HistoryID == chatID);
                timestamp = chat.TimeStamp;
                iconType = chat.IconType;
                // The sequence number is the count of this session's chats with a lower HistoryID,
                // plus one. For example, with three earlier chats in the session the new chat gets
                // 4.
                sequenceID = DbContext.HistoryChats.Count(x => x.Session.SessionID == session.SessionID && x.HistoryID < chatID) + 1;
            }

            if (!isDupe)
            {
                // The event is fired only for a new chat, so clients never see an event for a
                // suppressed repeat.
                FireRealtimeEvent(session, userID, chatID, timestamp, chatType, chatMessage, pagePosition, threeDPosition, iconType, markupIDs, Request, sequenceID);
            }
            
            var cr = new ChatResponse
            {
                ChatID = chatID,
                Duplicate = isDupe,
                TimeStamp = timestamp,
                IconType = iconType,
                SequenceID = sequenceID
            };

            return cr;
        }

        private static void FireRealtimeEvent(
            Session session, int userID, int chatID, DateTime timestamp, 
            ChatTypeEnum chatType, string chatMessage, string pagePosition, string threeDPosition, string iconType, 
            int[] markupIDs, ChatWebRequest request, int sequenceID)
        {
            // The event entries are sent as string key–value pairs, so every value, including IDs
            // and the chat type's numeric value, is turned into a string.
            var entries = new Dictionary<string, string>();
            entries["SessionID"] = session.SessionID.ToString();
            entries["UserID"] = userID.ToString();
            entries["ChatID"] = chatID.ToString();
            // The timestamp goes through CCommands.SetDate under key "TS", so it uses that
            // helper's date format rather than DateTime.ToString.
            CCommands.SetDate(entries, "TS", timestamp);
            entries["ChatType"] = ((int)chatType).ToString();
            entries["Msg"] = chatMessage;
            if (!string.IsNullOrEmpty(request.DocumentID))
            {
                entries["DocmentID"] = request.DocumentID;
            }
            if (!string.IsNullOrEmpty(pagePosition))
            {
                entries["Position"] = pagePosition;
            }
            if (!string.IsNullOrEmpty(threeDPosition))
            {
                entries["3D"] = threeDPosition;
            }
            if (!string.IsNullOrEmpty(iconType))
            {
                entries["IconType"] = iconType;
            }
            // The optional keys are added only when they have a value, so listeners have to treat
            // a missing key as no document, position, icon or markups.
            if (markupIDs.Any())
            {
                CCommands.SetArray(entries, "MarkupIDs", markupIDs);
            }
            entries["SequenceID"] = sequenceID.ToString();

            // The event goes out on the "Chats" channel through RealtimeEventForwarder, not
            // through the instance RealtimeEventPublisher, which a static method cannot reach.
            RealtimeEventForwarder.FireEvent("Chats", entries);
        }

        /// <summary>
        /// Only the session's newest chat by timestamp is compared. A message counts as a repeat
        /// only if that chat is an ordinary Chat from the same user with the same text, document ID
        /// and markup bytes.
        /// </summary>
        static bool IsSameAsLast(string chatMessage, int[] markupIDs, Session session, int userID, ChatWebRequest request, StudioDbContext DbContext)
        {
            bool dupe = false;

            int documentID = -1;
            // A session-level message (no DocumentID) is compared under -1, the id it is stored
            // with; a DocumentID that is not a number is never treated as a repeat.
            if (!string.IsNullOrEmpty(request.DocumentID) && !int.TryParse(request.DocumentID, out documentID))
            {
                return false;
            }

            // The lookup is ordered by TimeStamp, not HistoryID, so "last" means the latest stored
            // time.
            var lastChat = DbContext.HistoryChats.Where(x => x.Session.SessionID == session.SessionID).OrderByDescending(x => x.TimeStamp).FirstOrDefault();
            if (lastChat != null && 
                lastChat.Type == (int)ChatTypeEnum.Chat && 
                lastChat.UserID == userID && 
                lastChat.ChatText == chatMessage && 
                lastChat.DocumentID == documentID)
            {
                var newMarkupIDs = Serialize(markupIDs);
                // A repeat needs serialized markup bytes on both sides, with a nonzero and equal
                // length. The loop then compares them byte by byte and stops at the first
                // difference.
                if (newMarkupIDs != null && lastChat.MarkupIDs != null && newMarkupIDs.Length > 0 && newMarkupIDs.Length == lastChat.MarkupIDs.Length)
                {
                    dupe = true;
                    for (int i = 0; i < newMarkupIDs.Length; i++)
                    {
                        if (newMarkupIDs[i] != lastChat.MarkupIDs[i])
                        {
                            dupe = false;
                            break;
                        }
                    }
                }
            }
            return dupe;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// Builds a comma-separated list of the IDs and turns it into bytes with
        /// StudioUtilities.String2ByteArray, in the same form as the chat's stored MarkupIDs. For
        /// example, [4, 7, 9] becomes "4,7,9".
        /// </summary>
        private static byte[] Serialize(int[] ids)
        {
            if (ids != null)
            {
                var amt = ids.Length;
                var sbString = string.Empty;
                var sep = string.Empty;
                for (var j = 0; j < amt; j++)
                {
                    // sep is empty for the first ID and a comma after it, so the list has no
                    // leading or trailing comma.
                    sbString += sep + ids[j];
                    sep = ",";
                }
                return StudioUtilities.String2ByteArray(sbString);
            }
            else
            {
                return null;
            }
        }
    }
}
