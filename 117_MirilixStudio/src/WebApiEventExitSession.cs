/*
 * Removes one user from a session. It parses both ids, finds the user by id across all cached
 * users and the session by id, and runs ProcessExitSession with them. It then sends a payload-less
 * message to that user's endpoint. A parse failure is only logged. The logged result comes from
 * ProcessExitSession unless an exception replaces it with 99998.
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

    public class WebApiEventExitSession : AStudioServiceOperation
    {
        public WebApiEventExitSession(IServer server, Dictionary<string, string> pData) : base(server, (EndPoint)null, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            var resultCode = -1;
            string errorMessage = null;
            try
            {
                string sessionIDText;
                string exitingUserIDText;
                int exitingUserID;
                int sessionID;
                sessionIDText = Data[StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ")];
                exitingUserIDText = Data[StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ")];
                // The user id is parsed first here. If it fails, the session id is not parsed at
                // all.
                if (!int.TryParse(exitingUserIDText, out exitingUserID) || !int.TryParse(sessionIDText, out sessionID))
                {
                    this.Log(string.Format(StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒣᒉᓀᓎᓋᒪᒹᒲᒮᓟᓎᓗᓝᒮᓡᓒᓝᒼᓎᓜᓜᓒᓘᓗᒉᓌᓘᓞᓕᓍᒉᓗᓘᓝᒉᓙᓊᓛᓜᓎᒉᓘᓗᓎᒉᓒᓝᓜᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᓜᒣᒉᒮᓡᓒᓝᓒᓗᓐᒾᓜᓎᓛᒉᓤᒙᓦᒕᒉᒼᓎᓜᓜᓒᓘᓗᒲᒭᒉᓤᒚᓦ"), exitingUserIDText, sessionIDText));
                }
                else
                {
                    // The user is matched by id alone, not by session membership. The first cached
                    // user with that id is taken.
                    var user = Cache.ServerUsers.FirstOrDefault(u => u.UserID == exitingUserID);
                    var session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);
                    ProcessExitSession(user, session, out resultCode, out errorMessage, StringEncryptor.ᐁ("ᒵᓎᓏᓝᒉᒼᓎᓜᓜᓒᓘᓗ"));
                    // This runs after ProcessExitSession. If no user matched, reading EndPoint on
                    // null throws, and the catch overwrites the result with 99998.
                    var endPoint = Encoder.ParseEndPoint(user.EndPoint);
                    Server.Send(endPoint, StringEncryptor.ᐁ("ᒮᒶᒼᓂᒷᒬᒻ"), new string[0]);
                }
            }
            catch (Exception exception)
            {
                errorMessage = string.Format(StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), exception);
                resultCode = 99998;
            }
            finally
            {
                this.Log(StringEncryptor.ᐁ("ᒮᓡᓒᓝᒉᒼᓎᓜᓜᓒᓘᓗ"), resultCode, errorMessage, new string[0]);
            }
        }
    }
}
