/*
 * Accepts a chat message from a user in a session, stores it through the chat operation, and
 * pushes the stored message to every user of that session. Request fields go into a ChatRequest.
 * On success, a "chat" packet is built from those fields plus the chat id, timestamp, icon type
 * and sequence id the operation returns. A list of log fields grows alongside and is written in
 * the finally block on every path, including the early return and exceptions. This handler itself
 * sends no error reply when validation, the message check or the operation fails.
 */
namespace Mirilix.Studio
{
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Collaboration;
    using Mirilix.Studio.Data;
    using Mirilix.Studio.Data.CacheModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    public class ChatHandler : AStudioServiceOperation
    {
        public ChatHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string reason = null;
            List<string> list = new List<string>();
            try
            {
                ServerUser user;
                ServerSession session;
                // Both the user and the session must be valid; otherwise control falls straight to
                // the finally block with the validation's error code and reason.
                if (base.ValidateUserAndSession(base.EndPoint, base.Data, null, out user, out session, out errorCode, out reason))
                {
                    string name = CCommands.GetString(base.Data, "chat-message", string.Empty);
                    // An empty or missing message is ignored without calling the operation.
                    if (!string.IsNullOrEmpty(name))
                    {
                        // The chat type arrives as an integer and is cast to the enum, defaulting
                        // to 0 when absent; the same integer is sent back out under "chat-type".
                        CCommands.ChatTypeEnum eByOrdinal = (CCommands.ChatTypeEnum) CCommands.GetInt(base.Data, "chat-type", 0);
                        string documentId = CCommands.GetString(base.Data, "chat-docid", string.Empty);
                        string pagePosition = CCommands.GetString(base.Data, "chat-page", string.Empty);
                        string threeDPosition = CCommands.GetString(base.Data, "chat-3d-position", string.Empty);
                        int[] array = CCommands.GetArrayInt(base.Data, "chat-markups");
                        // The log list is built as alternating keys and values, so each key Add
                        // must be followed by its value; "search" is paired with an empty string.
                        list.Add("command");
                        list.Add(eByOrdinal.ToString());
                        list.Add("search");
                        list.Add("");
                        list.Add("chat-docid");
                        list.Add(documentId);
                        list.Add("chat-page");
                        list.Add(pagePosition);
                        int userID = user.UserID;
                        StudioOperationParams<ChatRequest> p = new StudioOperationParams<ChatRequest>
                        {
                            Request = new ChatRequest
                            {
                                UserEmail = user.Email,
                                PublicSessionID = session.PublicID,
                                ChatType = eByOrdinal,
                                ChatMessage = name,
                                DocumentID = documentId,
                                PagePosition = pagePosition,
                                ThreeDPosition = threeDPosition,
                                MarkupIDs = array
                            },
                            UserAgent = user.UserAgent
                        };
                        BasicStudioResponse<ChatResponse> ret = StudioUtilities.ExecuteOperationWithParams<StudioOperationChat, StudioOperationParams<ChatRequest>>(p, out errorCode, new object[0]) as BasicStudioResponse<ChatResponse>;
                        // A null response or a nonzero error code leaves the log list as built so
                        // far, and nothing is broadcast.
                        if ((errorCode == 0) && (ret != null))
                        {
                            bool duplicate = ret.Value.Duplicate;
                            DateTime timeStamp = ret.Value.TimeStamp;
                            int chatID = ret.Value.ChatID;
                            string iconType = ret.Value.IconType;
                            if (array != null)
                            {
                                list.Add("chat-markups");
                                // Markup ids are logged comma-joined, e.g. [3, 7] becomes "3,7".
                                list.Add(string.Join<int>(",", array));
                            }
                            // A duplicate request is logged with a reason and is not broadcast
                            // again.
                            if (duplicate)
                            {
                                list.Add("reason");
                                list.Add("request is duplicated");
                            }
                            else
                            {
                                Dictionary<string, string> pData = new Dictionary<string, string>();
                                pData["user-id"] = userID.ToString();
                                pData["chat-id"] = chatID.ToString();
                                CCommands.SetDate(pData, "chat-timestamp", timeStamp);
                                pData["chat-type"] = ((int) eByOrdinal).ToString();
                                pData["chat-message"] = name;
                                // Optional fields are added only when non-empty, so receivers see
                                // no key at all rather than an empty value.
                                if (!string.IsNullOrEmpty(documentId))
                                {
                                    pData["chat-docid"] = documentId;
                                }
                                if (!string.IsNullOrEmpty(pagePosition))
                                {
                                    pData["chat-page"] = pagePosition;
                                }
                                if (!string.IsNullOrEmpty(threeDPosition))
                                {
                                    pData["chat-3d-position"] = threeDPosition;
                                }
                                if (!string.IsNullOrEmpty(iconType))
                                {
                                    pData["chat-icon-type"] = iconType;
                                }
                                if (array != null)
                                {
                                    CCommands.SetArray(pData, "chat-markups", array);
                                }
                                // "tlid" carries the sequence id returned by the operation.
                                pData["tlid"] = ret.Value.SequenceID.ToString();
                                // The session's users are copied to a list first; each stored
                                // endpoint string is then parsed and the same pData is sent to it.
                                List<ServerUser> list2 = session.Users.ToList<ServerUser>();
                                foreach (ServerUser user2 in list2)
                                {
                                    EndPoint endPoint = base.Encoder.ParseEndPoint(user2.EndPoint);
                                    base.Server.Send(endPoint, "chat", pData);
                                }
                            }
                        }
                        // Returning here still runs the finally block, which logs the message
                        // fields.
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                reason = string.Format("Exception occurred on remote server: {0}", exception);
                errorCode = 0x1869e;
            }
            finally
            {
                base.Log("chat", errorCode, reason, list.ToArray());
            }
        }
    }
}
