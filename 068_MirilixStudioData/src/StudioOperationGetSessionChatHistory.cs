using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Operation for getting a page of a session's chat history, ordered by chat ID.
    /// </summary>
    public class StudioOperationGetSessionChatHistory : AStudioOperation<GetSessionChatHistoryRequest>
    {
        public StudioOperationGetSessionChatHistory(StudioOperationParams<GetSessionChatHistoryRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetChatHistory());
        }

        /// <summary>
        /// The session's chats that are not deleted, for a user with access to the session: from
        /// fromID on (down from it when desc is set), at most count of them; a missing fromID
        /// starts at the first (or, with desc, the last) chat and a missing count takes all.
        /// </summary>
        private MirilixCollaborationResponse GetChatHistory()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.SessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            var all = DbContext.HistoryChats.Where(c => c.Session.SessionID == session.SessionID).OrderBy(c => c.HistoryID).ToList();
            bool desc = Request.desc ?? false;

            var chats = all.Where(c => c.Status != ChatHistoryItemStatus.Deleted);
            if (Request.fromID.HasValue)
            {
                int fromID = Request.fromID.Value;
                chats = desc ? chats.Where(c => c.HistoryID <= fromID) : chats.Where(c => c.HistoryID >= fromID);
            }
            if (desc)
            {
                chats = chats.Reverse();
            }
            if (Request.count.HasValue)
            {
                chats = chats.Take(Request.count.Value);
            }

            var response = new MirilixCollaborationResponse();
            foreach (var chat in chats)
            {
                response.Chats.Add(new Chat
                {
                    HistoryID = chat.HistoryID,
                    TimeStamp = chat.TimeStamp.Ticks,
                    ChatText = chat.ChatText,
                    UserName = chat.UserName,
                    UserID = chat.UserID,
                    DocumentID = chat.DocumentID,
                    PagePosition = chat.PagePosition,
                    Type = chat.Type,
                    MarkupIDs = StudioUtilities.ByteArray2String(chat.MarkupIDs),
                    SequenceID = all.IndexOf(chat) + 1,
                    ThreeDPosition = chat.ThreeDPosition,
                    IconType = chat.IconType
                });
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
