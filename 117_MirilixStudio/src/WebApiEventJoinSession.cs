/*
 * Handles a user joining a collaboration session. After parsing the request and resolving the
 * session and the joining user, it calls JoinSession and then walks a snapshot of the session's
 * users. Every member gets USERJOINEDSESSION, and each other member also gets a RAISEHAND payload
 * describing the joiner. The operation's own EndPoint gets one USERFOLLOWING message per other
 * member, with that member's document and positions, and then one USERPOSITION message per user
 * whose Subject is set. Every path, including malformed input and exceptions, ends in a
 * JOINSESSION log entry.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio
{
    public class WebApiEventJoinSession : AStudioServiceOperation
    {
        #region Constructor

        public WebApiEventJoinSession(IServer server, Dictionary<String, String> pData) : base(server, null, pData) { }
        #endregion

        #region Execute

        protected override void ExecuteInternal()
        {
            // Starts at 0, so early returns and successful joins both log 0; only the catch sets
            // ERROR_UNKNOWN.
            Int32 result = 0;
            String error = null;
            string[] extra = null;

            try
            {
                string parsedRequestSessionID = Data["RequestSessionID"];
                string parsedRequestingUserID = Data["RequestUserID"];
                string parsedJoiningUsersPosition = Data["JoiningUsersPosition"];

                int sessionID;
                int joiningUserID;
                int joiningUsersPos;
                // All three values must parse as integers; otherwise the raw strings are logged
                // and nothing is sent.
                if (!Int32.TryParse(parsedRequestSessionID, out sessionID) || !Int32.TryParse(parsedRequestingUserID, out joiningUserID) || !Int32.TryParse(parsedJoiningUsersPosition, out joiningUsersPos))
                {
                    Log(String.Format("Received a malformed request. RequestSessionID:{0}, RequestUserID:{1}, JoiningUsersPosition:{2}",
                        parsedRequestSessionID, parsedRequestingUserID, parsedJoiningUsersPosition));
                    return;
                }

                var session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);
                var joiningUser = Cache.ServerUsers.FirstOrDefault(u => u.UserID == joiningUserID);
                if (session == null || joiningUser == null)
                {
                    Log(String.Format("Received a join request for an unknown session or user. RequestSessionID:{0}, RequestUserID:{1}",
                        parsedRequestSessionID, parsedRequestingUserID));
                    return;
                }

                JoinSession(joiningUser, session);

                Dictionary<string, string> requestingUserData = null;

                requestingUserData = new Dictionary<string, string>();
                requestingUserData[cHandlerParams.USER_ID] = parsedRequestingUserID;
                // The NAME field carries the joining user's position string, not a name.
                requestingUserData[cHandlerParams.NAME] = parsedJoiningUsersPosition;
                CCommands.SetDate(requestingUserData, cHandlerParams.TIMESTAMP, DateTime.UtcNow);
                requestingUserData[cHandlerParams.RESULT] = ((int)Mirilix.Studio.Collaboration.STATUS_CODE.OK).ToString();
                requestingUserData[cHandlerParams.DESCRIPTION] = "JOINED_SESSION";

                // This is read after JoinSession, so the snapshot reflects whatever that call
                // changed in session.Users. ToList keeps the loop off the live collection while
                // messages go out.
                var userList = session.Users.ToList();
                foreach (var user in userList)
                {
                    var userEndpoint = Encoder.ParseEndPoint(user.EndPoint);

                    // Let each user (youself and others) know you joined
                    Server.Send(userEndpoint, API.USERJOINEDSESSION);

                    if (user != joiningUser)
                    {
                        // This goes to the operation's EndPoint rather than to userEndpoint, so
                        // the request's sender gets one message per existing member.
                        Server.Send(EndPoint, API.USERFOLLOWING, "RequestUserID", user.UserID.ToString(),
                            "DocumentID", user.DocumentID.ToString(),
                            "PagePosition", user.PagePosition,
                            "ThreeDPosition", user.ThreeDPosition,
                            "CursorPosition", user.CursorPosition);
                        if (requestingUserData != null)
                        {
                            Server.Send(userEndpoint, API.RAISEHAND, requestingUserData);
                        }
                    }
                }
                GetUserIDsForEveryoneElse(userList, out int[] otherUserIDs, out int[] otherUserPositions);
                for (int i = 0; i < otherUserIDs.Length; i++)
                {
                    int otherUserID = otherUserIDs[i];
                    int otherUsersPosition = otherUserPositions[i];
                    Server.Send(EndPoint, API.USERPOSITION, "RequestUserID", otherUserID.ToString(), "RequestUsersPosition", otherUsersPosition.ToString());
                }

            }
            catch (Exception ex) { error = String.Format("An unhandled exception happened during the operation: {0}", ex); result = (int)STATUS_CODE.ERROR_UNKNOWN; }
            finally
            {
                Log(API.JOINSESSION, result, error, extra);
            }
        }

        /// <summary>
        /// Builds two parallel arrays from the users whose Subject is non-null, in list order:
        /// index i of userIDs holds a user's UserID, and index i of userPositions holds that same
        /// user's Subject.UserID. The joining user is included when its Subject is set. For
        /// example, users A (Subject=B) and C (Subject=null) give [A.UserID] and [B.UserID].
        /// </summary>
        void GetUserIDsForEveryoneElse(List<Studio.Data.CacheModel.ServerUser> users, out int[] userIDs, out int[] userPositions)
        {
            userIDs = users.Where(a => a.Subject != null).Select(a => a.UserID).ToArray();
            userPositions = users.Where(a => a.Subject != null).Select(a => a.Subject.UserID).ToArray();
        }

        #endregion
    }
}
