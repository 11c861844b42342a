/*
 * Relays a chat message from a validated user to every cached user that currently has a session,
 * then logs the outcome under "broadcast user". The message text is read from the request and
 * wrapped in a "search user" command. It is then sent to each user's stored endpoint string after
 * parsing that string back into an EndPoint. Errors are only logged, never reported back to the
 * sender.
 */
namespace Mirilix.Studio
{
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Collaboration;
    using Mirilix.Studio.Data.CacheModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    public class BroadcastMessageHandler : AStudioServiceOperation
    {
        public BroadcastMessageHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string reason = null;
            string[] args = null;
            try
            {
                ServerUser user;
                // A failed check returns early; the finally block still logs, using the error code
                // and reason that the validation set.
                if (!base.ValidateUser(base.EndPoint, base.Data, null, out user, out errorCode, out reason))
                {
                    return;
                }
                string str = CCommands.GetString(base.Data, "chat-message", string.Empty);
                args = new string[] { "search", str };
                if (!string.IsNullOrEmpty(str))
                {
                    // Only users with a non-null Session are targeted, and both the filtered users
                    // and their parsed endpoints are turned into lists before any send starts.
                    foreach (EndPoint endPoint in (from a in base.Cache.ServerUsers.Where<ServerUser>(u => u.Session != null).ToList<ServerUser>() select base.Encoder.ParseEndPoint(a.EndPoint)).ToList<EndPoint>())
                    {
                        base.Server.Send(endPoint, "search user", new string[] { "chat-message", str });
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
                base.Log("broadcast user", errorCode, reason, args);
            }
        }
    }
}
