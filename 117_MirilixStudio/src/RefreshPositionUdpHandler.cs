/*
 * Copies a user's latest document and position values onto its cached entity and relays them to
 * the session members whose Subject_Token equals that user's Token. ExecuteInternal validates the
 * UDP request and hands off to UpdateUser. UpdateUser builds the recipient list and calls
 * UpdateUserUdp once per recipient. A registered UDP endpoint is used when one exists; otherwise
 * the recipient's stored endpoint is used, but only if it parses as a SignalREndPoint. UpdateUser
 * calls no SaveChanges.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    public class RefreshPositionUdpHandler : AStudioServiceOperation
    {
        public RefreshPositionUdpHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData) { }

        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            ServerUser user;
            ServerSession session;

            // This call sits outside any try block and logs nothing itself; on failure the method
            // simply returns.
            if (!ValidateUdpUserAndSession(Data, out user, out session, out studioErrorCode, out strError)) { return; }
            UpdateUser(user, session, Data);
        }

        private void UpdateUser(ServerUser pUser, ServerSession pSession, Dictionary<string, string> pData)
        {
            try
            {
                string strDocumentId = CCommands.GetString(pData, "did", string.Empty);
                string strPPos = CCommands.GetString(pData, "ppo", string.Empty);
                string str3Pos = CCommands.GetString(pData, "3po", string.Empty );
                string strCursorPos = CCommands.GetString (pData, "cpo", string.Empty);

                int documentId = -1;
                // An empty "did" gives -1. A non-numeric value throws, and the catch below logs it
                // before any field is changed or anything is sent.
                if (!String.IsNullOrEmpty(strDocumentId)) { documentId = Int32.Parse(strDocumentId); }

                //  Refresh document and position info for the current user
                pUser.DocumentID = documentId;
                // The values are assigned to the entity only, and nothing in this method persists
                // them.
                pUser.PagePosition = strPPos;
                pUser.ThreeDPosition = str3Pos;
                pUser.CursorPosition = strCursorPos;

                //  Emit new position to all users
                IEnumerable<ServerUser> serverUsers = pSession.Users.Where<ServerUser>(
                        delegate (ServerUser u)
                        {
                            // Comparing an int? with an int yields false when Subject_Token is
                            // null, so users without one are never recipients. For example,
                            // Subject_Token 7 and Token 7 match.
                            int? a = u.Subject_Token;
                            int b = pUser.Token;
                            return a == b;
                        }
                    );
                List<ServerUser> serverUserList = serverUsers.ToList<ServerUser>();
                foreach (ServerUser serverUser in serverUserList)
                {
                    int nMessageToken = serverUser.Token;
                    // The lookup uses the recipient's own token, not the sender's.
                    EndPoint messageEp = Server.FindUdpEndPoint(nMessageToken);
                    if (messageEp != null)
                    {
                        UpdateUserUdp(pUser, messageEp, strDocumentId, strPPos, str3Pos, strCursorPos);
                    }
                    else
                    {
                        string strMessageEp = serverUser.EndPoint;
                        if (!string.IsNullOrEmpty(strMessageEp))
                        {
                            // The "as" cast yields null for any other endpoint type, so that
                            // recipient is silently skipped.
                            SignalREndPoint srMessageEp = Encoder.ParseEndPoint(strMessageEp) as SignalREndPoint;
                            if (srMessageEp != null)
                            {
                                UpdateUserUdp(pUser, srMessageEp, strDocumentId, strPPos, str3Pos, strCursorPos);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }

        private void UpdateUserUdp(ServerUser pUser, EndPoint pEndPoint, string pDocumentId, string pPPos, string p3Pos, string pCursorPos)
        {
            // The document id is forwarded as the original string, not the parsed int, so an empty
            // "did" arrives empty rather than as -1.
            Server.SendUdp(pEndPoint, "position", new string[] { "uid", pUser.UserID.ToString(), "did", pDocumentId, "ppo", pPPos, "3po", p3Pos, "cpo", pCursorPos });
        }
    }
}
