/*
 * Lets the caller follow another session user. After validation, the requested "ufid" and the
 * caller's id go to TrySetFollower. On success, the caller gets a "fllw" reply with the returned
 * id, and every session user receives "set_follow" plus one "unset_follow" for each id the call
 * reports. When TrySetFollower returns false, the caller gets an EInvalidFollowQue error on "fllw"
 * instead. The finally block logs the outcome with the requested id.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    public class SetFolloweeHandler : AStudioServiceOperation
    {
        public SetFolloweeHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            string[] requestLogParams = null;
            try
            {
                ServerUser user;
                ServerSession session;

                if (!ValidateUserAndSession(EndPoint, Data, "fllw", out user, out session, out studioErrorCode, out strError)) { return; }
                // A missing "ufid" becomes -1 and is passed to TrySetFollower unchanged.
                int iFolloweeUserID = CCommands.GetInt(Data, "ufid", -1);
                requestLogParams = new string[] { "ufid", iFolloweeUserID.ToString() };

                int iRequesterUserId = user.UserID;
                int resultID;
                int[] unsetFID;
                // resultID is what gets broadcast as the followee id, and unsetFID lists the user
                // ids to announce as no longer following.
                if ( this.TrySetFollower( session, iRequesterUserId, iFolloweeUserID, out resultID, out unsetFID ) ) {
                    int iFollowerUserId = resultID;
                    int[] iUnFolloweeUserIds = unsetFID;
                    
                    Server.Send(EndPoint, "fllw", new string[] { "ufid", iFollowerUserId.ToString() });
                    List<ServerUser> serverUserList = session.Users.ToList();
                    foreach (ServerUser serverUser in serverUserList)
                    {
                        EndPoint ep = Encoder.ParseEndPoint(serverUser.EndPoint);
                        Server.Send(ep, "set_follow", new string[] { "uid", iRequesterUserId.ToString(), "ufid", iFollowerUserId.ToString() });
                        // A null list sends no "unset_follow" messages, and so does an empty
                        // array.
                        if (iUnFolloweeUserIds != null)
                        {
                            foreach (int iUnFolloweeUserId in iUnFolloweeUserIds)
                            {
                                // This message carries only the user id, with no followee.
                                Server.Send(ep, "unset_follow", new string[] { "uid", iUnFolloweeUserId.ToString() });
                            }
                        }
                    }
                }
                else {
                    studioErrorCode = StudioErrorCode.EInvalidFollowQue;
                    // Every false result maps to this single error code. The message text is
                    // passed with the caller's language to GetErrorMessage.
                    strError = StudioUtilities.GetErrorMessage((int)studioErrorCode, "User cannot follow someone who is already following someone else (maximum FOLLOW queue length is 1).", user.Language);
                    Server.Send(EndPoint, "fllw", new string[] { "error", ((int)studioErrorCode).ToString(), "msg", strError });
                }
            }
            catch (Exception ex)
            {
                strError = string.Format(this.strUnexpectedError, ex);
                studioErrorCode = StudioErrorCode.EUnexpectedError;
            }
            finally
            {
                this.Log(THandlerName.set_doc_presenter, (int)studioErrorCode, strError, requestLogParams);
            }
        }
    }
}
