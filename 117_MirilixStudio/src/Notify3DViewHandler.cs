/*
 * Relays a 3D view update from a validated user to the other users of that user's session as a
 * NOTIFY_3D_VIEW event. The id, x, y, z, q0 and q1 values are read from the request and forwarded
 * as strings without checks. One event dictionary is built once and sent to each recipient. When
 * validation fails, the handler returns early and the finally block logs the error that
 * ValidateUserAndSession set.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio
{
    public class Notify3DViewHandler : AStudioServiceOperation
    {
        public Notify3DViewHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        {
            return;
        }

        protected override void ExecuteInternal()
        {
            int errorCode = CErrorCodes.INTERNAL_ERROR;
            string errorMessage = null;
            string[] logData = null;

            try
            {
                ServerSession session;
                ServerUser user;

                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session,
                        out errorCode, out errorMessage))
                {
                    return;
                }
                string oclId = CCommands.GetString(Data, CCommands.STR_ID, string.Empty);
                // A coordinate the request does not supply becomes -1; for example, a request
                // without STR_Z gives z = "-1" in every recipient's event.
                int x = CCommands.GetInt(Data, CCommands.STR_X, -1);
                int y = CCommands.GetInt(Data, CCommands.STR_Y, -1);
                int z = CCommands.GetInt(Data, CCommands.STR_Z, -1);
                int q0 = CCommands.GetInt(Data, CCommands.STR_Q0, -1);
                int q1 = CCommands.GetInt(Data, CCommands.STR_Q1, -1);

                var users = session.Users.ToList();
                // The sender is excluded by UserID, so every session entry with that UserID is
                // skipped, not only the sender's own object.
                users.RemoveAll(p => p.UserID == user.UserID);
                Dictionary<string, string> eventData = new Dictionary<string, string>
                {
                    {CCommands.STR_USER_ID, user.UserID.ToString()},
                    {CCommands.STR_ID, oclId},
                    {CCommands.STR_X, x.ToString()},
                    {CCommands.STR_Y, y.ToString()},
                    {CCommands.STR_Z, z.ToString()},
                    {CCommands.STR_Q0, q0.ToString()},
                    {CCommands.STR_Q1, q1.ToString()}
                };
                users.ForEach(delegate(ServerUser p)
                {
                    System.Net.EndPoint recipientEndpoint = Encoder.ParseEndPoint(p.EndPoint);
                    Server.Send(recipientEndpoint, CEvents.NOTIFY_3D_VIEW, eventData);
                });
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_NOTIFY_3D_VIEW, errorCode, errorMessage, logData);
            }
        }
    }
}
