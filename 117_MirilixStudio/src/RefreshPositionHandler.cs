using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{    
    /// <summary>
    /// Stores the caller's document and position, then broadcasts them to all session users
    /// including the caller.
    /// </summary>
    public class RefreshPositionHandler : AStudioServiceOperation
    {
        public RefreshPositionHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData) { }

        protected override void ExecuteInternal()
        {
            try
            {
                StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
                string strError = null;
                ServerUser user;
                ServerSession session;

                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session, out studioErrorCode, out strError)) { return; }

                string strDocumentId = CCommands.GetString(Data, "did", string.Empty);
                string strPPos = CCommands.GetString(Data, "ppo", string.Empty);
                string str3Pos = CCommands.GetString(Data, "3po", string.Empty);
                string strCursorPos = CCommands.GetString(Data, "cpo", string.Empty);

                int documentId = -1;
                // A non-numeric "did" throws here and is only logged; nothing is broadcast then.
                if (!String.IsNullOrEmpty(strDocumentId)) { documentId = Int32.Parse(strDocumentId); }

                //  Refresh document and position info for the current user
                if (user.DocumentID != documentId || ShouldSave(user.PagePosition, strPPos))
                {
                    // The cache is written only when the document changes or the page position's
                    // page index (before the first '|') changes, so small moves skip the database
                    // but are still broadcast.
                    user.DocumentID = documentId;
                    user.PagePosition = strPPos;
                    user.ThreeDPosition = str3Pos;
                    user.CursorPosition = strCursorPos;
                    Cache.SaveChanges();
                }

                //  Emit new position to all users
                List<ServerUser> serverUserList = session.Users.ToList();
                foreach (ServerUser serverUser in serverUserList)
                {
                    EndPoint ep = Encoder.ParseEndPoint(serverUser.EndPoint);
                    Server.Send(ep, "position", new string[] { "uid", user.UserID.ToString(), "did", strDocumentId, "ppo", strPPos, "3po", str3Pos, "cpo", strCursorPos });
                }
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }

        /// <summary>
        /// True when either value is null or empty, or when their page indexes (before the first
        /// '|') differ; e.g. "3|10" against "3|42" gives false, "1|10" against "12|10" gives true.
        /// </summary>
        private bool ShouldSave(string pStrA, string pStrB)
        {
            if (string.IsNullOrEmpty(pStrA) || string.IsNullOrEmpty(pStrB)) { return true; }
            string strA = pStrA.Split('|')[0];
            string strB = pStrB.Split('|')[0];
            return strA != strB;
        }
    }
}
