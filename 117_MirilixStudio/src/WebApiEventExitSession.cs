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
            var num = -1;
            string errorMessage = null;
            try
            {
                string str;
                string str2;
                int exitingUserID;
                int sessionID;
                str = Data[StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ")];
                str2 = Data[StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ")];
                if (!int.TryParse(str2, out exitingUserID) || !int.TryParse(str, out sessionID))
                {
                    this.Log(string.Format(StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒣᒉᓀᓎᓋᒪᒹᒲᒮᓟᓎᓗᓝᒮᓡᓒᓝᒼᓎᓜᓜᓒᓘᓗᒉᓌᓘᓞᓕᓍᒉᓗᓘᓝᒉᓙᓊᓛᓜᓎᒉᓘᓗᓎᒉᓒᓝᓜᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᓜᒣᒉᒮᓡᓒᓝᓒᓗᓐᒾᓜᓎᓛᒉᓤᒙᓦᒕᒉᒼᓎᓜᓜᓒᓘᓗᒲᒭᒉᓤᒚᓦ"), str2, str));
                }
                else
                {
                    var user = Cache.ServerUsers.FirstOrDefault(u => u.UserID == exitingUserID);
                    var session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);
                    ProcessExitSession(user, session, out num, out errorMessage, StringEncryptor.ᐁ("ᒵᓎᓏᓝᒉᒼᓎᓜᓜᓒᓘᓗ"));
                    var endPoint = Encoder.ParseEndPoint(user.EndPoint);
                    Server.Send(endPoint, StringEncryptor.ᐁ("ᒮᒶᒼᓂᒷᒬᒻ"), new string[0]);
                }
            }
            catch (Exception exception)
            {
                errorMessage = string.Format(StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), exception);
                num = 99998;
            }
            finally
            {
                this.Log(StringEncryptor.ᐁ("ᒮᓡᓒᓝᒉᒼᓎᓜᓜᓒᓘᓗ"), num, errorMessage, new string[0]);
            }
        }
    }
}
