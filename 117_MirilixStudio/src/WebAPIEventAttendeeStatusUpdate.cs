/*
 * Reads a session id, a user id, a status and an optional caller string from Data, then finds the
 * cached session and that user within it. If the user is found, it builds one message dictionary
 * and sends it to every user of the session. Each user first gets a payload-less message, then the
 * dictionary. If no match is found, it only logs. The finally block always logs the result code;
 * nothing here sets it on the success path.
 */
namespace Mirilix.Studio
{
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Collaboration;
    using Mirilix.Studio.Data.CacheModel;
    using Collaboration;
    using Demeanor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    public class WebAPIEventAttendeeStatusUpdate : AStudioServiceOperation
    {
        public WebAPIEventAttendeeStatusUpdate(IServer server, Dictionary<string, string> pData) : base(server, (EndPoint)null, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            var resultCode = -1;
            string errorMessage = null;
            string[] logParameters = null;
            try
            {
                // The string read here is used only to build the sender text below. An empty value
                // falls back to a fixed literal there.
                var userid = CCommands.GetString(Data, StringEncryptor.ᐁ("ᒶᓎᓜᓜᓊᓐᓎ"), string.Empty);
                // Each integer read passes -1 as its fallback. A missing value therefore matches
                // only an entity whose id is actually -1.
                var sessionid = CCommands.GetInt(Data, StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᒭ"), -1);
                var userID = CCommands.GetInt(Data, StringEncryptor.ᐁ("ᒾᓜᓎᓛᒲᒭ"), -1);
                var status = CCommands.GetInt(Data, StringEncryptor.ᐁ("ᒬᓑᓊᓝᒲᒭ"), -1);
                var serverSession = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionid);
                var serverUser = serverSession != null ? serverSession.Users.FirstOrDefault(u => u.UserID == userID) : null;
                // A user found in the session's list is still rejected if its own Session
                // reference is a different object than the looked-up session.
                if ((serverUser == null) || (serverUser.Session != serverSession))
                {
                    this.Log(string.Format(StringEncryptor.ᐁ("ᒮᓛᓛᓘᓛᒣᒉᓀᓎᓋᒪᒹᒲᒮᓟᓎᓗᓝᒪᓝᓝᓎᓗᓍᓎᓎᒼᓝᓊᓝᓞᓜᒾᓙᓍᓊᓝᓎᒉᒖᒉᓌᓘᓞᓕᓍᓗᒐᓝᒉᓏᓒᓗᓍᒉᓊᒉᓞᓜᓎᓛᒉᓘᓛᒉᓜᓎᓜᓜᓒᓘᓗᒕᒉᓘᓛᒉᓞᓜᓎᓛᒉᓒᓜᒉᓗᓘᓝᒉᓒᓗᒉᓎᓡᓙᓎᓌᓝᓎᓍᒉᓜᓎᓜᓜᓒᓘᓗᒗ"), new object[0]));
                }
                else
                {
                    Dictionary<string, string> data = null;
                    data = new Dictionary<string, string>
                    {
                        { StringEncryptor.ᐁ("ᒾᒲ"), serverUser.UserID.ToString() },
                        { StringEncryptor.ᐁ("ᒬᒲᒭ"), status.ToString() }
                    };
                    // The UTC time, rather than local time, is stored under this key.
                    CCommands.SetDate(data, StringEncryptor.ᐁ("ᒽᒼ"), DateTime.UtcNow);
                    data[StringEncryptor.ᐁ("ᒬᒽ")] = 3.ToString();
                    // When userid is null or empty, the second encoded literal is appended
                    // instead. The prefix is always present.
                    var sender = StringEncryptor.ᐁ("ᒼᓎᓝᒉᓜᓝᓊᓝᓞᓜᒉᓝᓘᒉ") + (string.IsNullOrEmpty(userid) ? StringEncryptor.ᐁ("ᓋᓕᓊᓗᓔ") : userid);
                    data[StringEncryptor.ᐁ("ᒬᒶ")] = sender;
                    // ToList iterates a snapshot, so changes to session.Users during sending do
                    // not affect this loop.
                    foreach (var user in serverSession.Users.ToList<ServerUser>())
                    {
                        var endPoint = Encoder.ParseEndPoint(user.EndPoint);
                        this.Server.Send(endPoint, StringEncryptor.ᐁ("ᒮᒪᒾ"), new string[0]);
                        this.Server.Send(endPoint, StringEncryptor.ᐁ("ᒮᒬ"), data);
                    }
                }
            }
            catch (Exception exception)
            {
                errorMessage = string.Format(StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), exception);
                // 99998 marks an unexpected exception rather than a handled lookup miss.
                resultCode = 99998;
            }
            finally
            {
                this.Log(StringEncryptor.ᐁ("ᒼᓎᓝᒉᒪᓝᓝᓎᓗᓍᓎᓎᒉᒼᓝᓊᓝᓞᓜ"), resultCode, errorMessage, logParameters);
            }
        }
    }
}
