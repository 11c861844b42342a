/*
 * Handles a set-followee request: once the caller and its session are validated, the id read from
 * the request and the caller's own user id go to TrySetFollower, and every user in the session is
 * then told of the new followee. BuildResponse does the work and returns the internal id from
 * TrySetFollower, or -1 on any failure. ExecuteInternal calls it and ignores the out values. Each
 * outcome, including a failed validation or an exception, is logged once in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

using System.Data.Entity;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio
{
  public class SetFolloweeSignalR : AStudioServiceOperation
  {
    public SetFolloweeSignalR(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
      : base(server, pEndPoint, pData)
    { }

    protected override void ExecuteInternal()
    {
      Int32 errCode;
      String errMsg;

      BuildResponse(out errCode, out errMsg);
    }

    public Int32 BuildResponse(out Int32 errorCode, out string errorMessage)
    {
      errorCode = -1;
      errorMessage = null;

      string[] errLogDetails = null;

      try
      {
        ServerUser user;
        ServerSession session;
        if (!ValidateUserAndSession(this.EndPoint, this.Data, CCommands.CN_SET_FOLLOWEE, out user, out session, out errorCode, out errorMessage))
          return -1;

        // A missing id reads as -1 and is still passed on; whether TrySetFollower accepts it is up
        // to that method.
        int userId = CCommands.GetInt(this.Data, CCommands.CN_ID, -1);

        errLogDetails = new string[] { CCommands.CN_SESSION_USER_ID, userId.ToString() };

        int leaderId = user.UserID;

        int idInternal;
        int[] previous;
        if (!TrySetFollower(session, leaderId, userId, out idInternal, out previous))
        {
          errorCode = 12010;
          errorMessage = StudioUtilities.GetErrorMessage(errorCode, "Failed to set followee for myself", user.Language);
          Server.Send(this.EndPoint, CCommands.CN_SET_FOLLOWEE, CCommands.CN_RESULT, errorCode.ToString(), CCommands.CN_ERROR_MSG, errorMessage);
          return -1;
        }
        // The session's user collection is copied first so the sends run over a fixed snapshot.
        // Each recipient gets the caller's user id with the new internal id, then one message for
        // each id in previous that carries only a user id.
        foreach (ServerUser u in session.Users.ToList())
        {
          EndPoint ep = Encoder.ParseEndPoint(u.EndPoint);
          Server.Send(ep, CCommands.CN_FOLLOWEE, CCommands.CN_USER_ID, leaderId.ToString(), CCommands.CN_ID, idInternal.ToString());
          if (previous != null)
          {
            foreach (int prev in previous)
              Server.Send(ep, CCommands.CN_FOLLOWEE, CCommands.CN_USER_ID, prev.ToString());
          }
        }

        return idInternal;
      }
      catch (Exception ex)
      {
        errorMessage = String.Format("Error occurred while setting followee for SignalR connection.  Exception: {0}", ex);
        errorCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_SET_FOLLOWEE + " " + CCommands.CN_SESSION_USER_ID, errorCode, errorMessage, errLogDetails);
      }

      return -1;
    }
  }
}
