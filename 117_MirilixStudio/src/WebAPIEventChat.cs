/*
 * Forwards the incoming Data to every user of the cached session whose id it carries. It first
 * removes the session id entry, so recipients do not get it. A missing or non-numeric id makes
 * int.Parse throw. An unknown id leaves session null, so its Users access throws. Both cases end
 * as result 99998. The logged parameter list is always empty.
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

    public class WebAPIEventChat : AStudioServiceOperation
    {
        public WebAPIEventChat(IServer server, Dictionary<string, string> pData) : base(server, (EndPoint)null, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            var resultCode = -1;
            string errorMessage = null;
            var list = new List<string>();
            try
            {
                ServerSession session;
                var sessionID = int.Parse(Data[StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ")]);
                session = Cache.ServerSessions.FirstOrDefault(p => p.SessionID == sessionID);
                // Data itself is modified, so the removal happens before the loop. Every send then
                // uses the reduced dictionary.
                Data.Remove(StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ"));
                foreach (var user in session.Users.ToList<ServerUser>())
                {
                    var endPoint = Encoder.ParseEndPoint(user.EndPoint);
                    Server.Send(endPoint, StringEncryptor.ᐁ("ᒮᒬ"), Data);
                }
                // Reached only after all sends return without throwing.
                resultCode = 0;
            }
            catch (Exception exception)
            {
                errorMessage = string.Format(StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), exception);
                resultCode = 99998;
            }
            finally
            {
                this.Log(StringEncryptor.ᐁ("ᓀᓎᓋᒬᓑᓊᓝᒮᓟᓎᓗᓝ"), resultCode, errorMessage, list.ToArray());
            }
        }
    }
}
