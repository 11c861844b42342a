/*
 * Applies a validated user's changes to its current session and broadcasts the saved result. Only
 * the fields present in the message are set on the request: the restrict-attendees flag, name,
 * permissions and email-notification flag. Each one is also added to the log details as a
 * name/value pair. After the update-session operation succeeds, the sender gets a bare
 * acknowledgement and each session user gets a session-update message built from the returned
 * session data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Data.Entity;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System.Text;

namespace Mirilix.Studio
{
  public class UpdateSessionHandler : AStudioServiceOperation
  {
    public UpdateSessionHandler(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
      : base(server, pEndPoint, pData)
    { }

    protected override void ExecuteInternal()
    {
      Int32 errCode = -1;
      String errMsg = null;

      // A list is used so the log details grow only with the fields actually sent; it is turned
      // into an array when logged.
      List<string> errLogDetails = new List<string>();

      try
      {
        ServerUser user;
        ServerSession session;
        if (!ValidateUserAndSession(this.EndPoint, this.Data, CCommands.CN_UPDATE_SESSION, out user, out session, out errCode, out errMsg))
          return;

        StudioOperationParams<UpdateSessionRequest> myParams = new StudioOperationParams<UpdateSessionRequest>()
        {
          Request = new UpdateSessionRequest() 
          { 
            UserEmail = user.Email,
            PublicSessionID = session.PublicID,
          },
          UserAgent = user.UserAgent,
        };

        bool bValue;
        // When TryGet returns false the request field keeps its initial value, so absent keys are
        // not written; the same holds for the three checks below.
        if (CCommands.TryGet(this.Data, CCommands.CN_RESTRICT_ATTENDEES, out bValue))
        {
          myParams.Request.RestrictAttendees = bValue;
          errLogDetails.Add(CCommands.CN_SESSION_RESTRICT_ATTENDEES);
          errLogDetails.Add(bValue.ToString());
        }

        string sValue;
        if (CCommands.TryGet(this.Data, CCommands.CN_SESSION_NAME, out sValue))
        {
          myParams.Request.SessionName = sValue;
          errLogDetails.Add(CCommands.CN_SESSION_NAME);
          errLogDetails.Add(sValue);
        }

        int iValue;
        if (CCommands.TryGet(this.Data, CCommands.CN_SESSION_PERMISSIONS, out iValue))
        {
          myParams.Request.SessionPermissions = iValue;
          errLogDetails.Add(CCommands.CN_SESSION_PERMISSIONS);
          errLogDetails.Add(iValue.ToString());
        }

        bool bEmailValue;
        if (CCommands.TryGet(this.Data, CCommands.CN_EMAIL_NOTIFICATIONS, out bEmailValue))
        {
          myParams.Request.EmailNotifications = bEmailValue;
          errLogDetails.Add(CCommands.CN_SESSION_EMAIL_NOTIFICATIONS);
          errLogDetails.Add(bEmailValue.ToString());
        }

        var result = StudioUtilities.ExecuteOperationWithParams<StudioOperationUpdateSession, StudioOperationParams<UpdateSessionRequest>>(myParams, out errCode) as BasicStudioResponse<SessionData>;
        // A non-zero code or a response that is not a BasicStudioResponse<SessionData> ends the
        // request with an error reply to the sender only, and no broadcast is sent.
        if (errCode != 0 || result == null)
        {
          errMsg = CErrorCodes.Lookup(errCode);
          Server.Send(this.EndPoint, CCommands.CN_UPDATE_SESSION, CCommands.CN_RESULT, errCode.ToString(), CCommands.CN_ERROR_MSG, errMsg);
          return;
        }

        // The sender is acknowledged before the broadcast, so a 2.x sender, which is skipped
        // below, still gets this reply.
        Server.Send(this.EndPoint, CCommands.CN_UPDATE_SESSION);

        //notify session users of any possible changes
        List<ServerUser> users = session.Users.ToList();
        // One dictionary is built from the saved session data and copied for every recipient.
        Dictionary<String, String> myData = GenerateSessionData( result.Value);

        bool bBB2 = result.Value.Version == 1; //Version 1 == 2.x client
        foreach (ServerUser u in users)
        {
          if (bBB2 && u == user) //2.x client expects the sender not to receive this response
            continue;

          // Each recipient gets its own copy so the technician override below changes only that
          // user's message and not the shared dictionary.
          Dictionary<String, String> userData = new Dictionary<String, String>(myData);
          if (u.Technician)
          {
            userData[CCommands.CN_SESSION_LEADER_FLAG] = CCommands.CS_SESSION_LEADER_FLAG_TECH;
          }

          // Endpoints are stored as text and parsed for each recipient before sending.
          EndPoint ep = Encoder.ParseEndPoint(u.EndPoint);
          Server.Send(ep, CCommands.CN_SESSION_UPDATE, userData);
        }

      }
      catch (Exception ex)
      {
        errMsg = String.Format("Error occurred while updating session information.  Exception: {0}", ex);
        errCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_UPDATE_SESSION + " " + CCommands.CN_SESSION_NAME, errCode, errMsg, errLogDetails.ToArray());
      }
    }
  }
}
