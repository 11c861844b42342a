/*
 * Ends a session on behalf of one user. Every other member gets a message carrying a fixed
 * counter, then has its session cleared and exit processed. The finalizing user receives a single
 * payload-less message last. resultCode and errorMessage reflect only the last ProcessExitSession
 * call. If no other users exist, they stay -1 and null.
 */
namespace Mirilix.Studio
{
    using Mirilix.Studio.Collaboration;
    using Mirilix.Studio.Data.CacheModel;
    using Collaboration;
    using Demeanor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    public class WebAPIEventFinalizeSession : AStudioServiceOperation
    {
        public WebAPIEventFinalizeSession(IServer server, Dictionary<string, string> pData) : base(server, (EndPoint)null, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            var resultCode = -1;
            string errorMessage = null;
            try
            {
                string userIDText;
                string sessionIDText;
                ServerUser finalizingUser;
                ServerSession session;
                List<ServerUser> users;
                int num2;
                int sessionID;
                int userID;
                userIDText = Data[StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ")];
                sessionIDText = Data[StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ")];
                // Both ids must parse. Because of short-circuiting, userID is parsed only when
                // sessionID succeeds. A failure is logged and nothing is sent.
                if (!int.TryParse(sessionIDText, out sessionID) || !int.TryParse(userIDText, out userID))
                {
                    Log(string.Format(StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒣᒉᓀᓎᓋᒪᒹᒲᒮᓟᓎᓗᓝᒾᓙᓍᓊᓝᓎᒪᓝᓝᓎᓗᓍᓎᓎᒪᓌᓌᓎᓜᓜᒉᓌᓘᓞᓕᓍᒉᓗᓘᓝᒉᓙᓊᓛᓜᓎᒉᓒᓝᓜᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᓜᒣᒉᒼᓎᓜᓜᓒᓘᓗᒲᒭᒣᒉᓤᒙᓦᒕᒉᒾᓜᓎᓛᒲᒭᒣᒉᓤᒚᓦ"), sessionIDText, userIDText));
                }
                else
                {
                    // The user must already belong to a session with this id. If none matches,
                    // finalizingUser is null, so every member gets the exit treatment and no final
                    // message is sent.
                    finalizingUser = Cache.ServerUsers.FirstOrDefault(p => (p.Session != null) && (p.UserID == userID) && (p.Session.SessionID == sessionID));
                    session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);
                    // If no session matches, session is null and this line throws. The catch then
                    // records 99998.
                    users = session.Users.ToList<ServerUser>();
                    // num2 is never incremented, so every member's message carries "0".
                    num2 = 0;
                    foreach (var serverUser in users)
                    {
                        if (serverUser != finalizingUser)
                        {
                            var endPoint = Encoder.ParseEndPoint(serverUser.EndPoint);
                            Server.Send(endPoint, StringEncryptor.ᐁ("ᒮᒪᒫ"), new string[] { StringEncryptor.ᐁ("ᒪᒫᒽ"), num2.ToString() });
                            // The user's session is cleared before ProcessExitSession runs. The
                            // session object is therefore passed explicitly rather than read from
                            // the user.
                            ClearUserSession(serverUser);
                            // Each call overwrites resultCode and errorMessage. With three other
                            // members, only the third one's outcome reaches the final log.
                            ProcessExitSession(serverUser, session, out resultCode, out errorMessage, StringEncryptor.ᐁ("ᒵᓎᓏᓝᒉᒼᓎᓜᓜᓒᓘᓗ"));
                        }
                    }
                    if (finalizingUser != null)
                    {
                        var finalizingUserEndPoint = Encoder.ParseEndPoint(finalizingUser.EndPoint);
                        Server.Send(finalizingUserEndPoint, StringEncryptor.ᐁ("ᒮᒪᒾ"), new string[0]);
                    }
                }
            }
            catch (Exception exception)
            {
                errorMessage = string.Format(StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), exception);
                resultCode = 99998;
            }
            finally
            {
                this.Log(StringEncryptor.ᐁ("ᒯᓒᓗᓊᓕᓒᓣᓎᒉᒼᓎᓜᓜᓒᓘᓗ"), resultCode, errorMessage, new string[0]);
            }
        }
    }
}
