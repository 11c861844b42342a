/*
 * Lets a validated session leader change one attendee's access level. The leader's email, the
 * session's public id and the attendee's email, user id and access value go to the
 * update-attendee-access operation. On success the sender gets a bare acknowledgement, the
 * attendee is told its new access if it has a cached user record, and every session user is told
 * the user list changed. If the operation fails or returns a response of another type, only an
 * error reply goes to the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Data.Entity;


using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System.Text;

namespace Mirilix.Studio
{
  public class UpdateAttendeeAccessHandler : AStudioServiceOperation
  {
    public UpdateAttendeeAccessHandler(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
      : base(server, pEndPoint, pData)
    { }

    protected override void ExecuteInternal()
    {
      Int32 errCode = -1;
      String errMsg = null;

      string[] errLogDetails = null;
      try
      {
        ServerUser leader;
        ServerSession session;
        if (!ValidateUserAndSession(this.EndPoint, this.Data, CCommands.CN_UPDATE_ATTENDEE_ACCESS, out leader, out session, out errCode, out errMsg))
          return;

        string attendeeEmail = CCommands.GetString(this.Data, CCommands.CN_EMAIL, String.Empty);
        // The access value arrives as an int and is cast with no range check. A missing value
        // reads as 0 and a missing user id as -1.
        RestrictedUserStatus attendeeAccess = (RestrictedUserStatus)CCommands.GetInt(this.Data, CCommands.CN_GENERIC_INT, 0);
        int attendeeUserID = CCommands.GetInt(this.Data, CCommands.CN_USER_ID, -1);

        errLogDetails = new string[] { CCommands.CN_ATTENDEE, attendeeEmail, CCommands.CN_ACCESS, attendeeAccess.ToString() };

        var myParams = new StudioOperationParams<UpdateAttendeeAccessRequest>
        {
          Request = new UpdateAttendeeAccessRequest
          {
            UserEmail = leader.Email,
            PublicSessionID = session.PublicID,
            AttendeeAccess = attendeeAccess,
            AttendeeEmail = attendeeEmail,
            AttendeeUserID = attendeeUserID
          },
          UserAgent = leader.UserAgent,
        };

        var response = StudioUtilities.ExecuteOperationWithParams<StudioOperationUpdateAttendeeAccess, StudioOperationParams<UpdateAttendeeAccessRequest>>(myParams, out errCode) as BasicStudioResponse<UpdateAttendeeAccessResponse>;

        if (errCode != 0 || response == null)
        {
          errMsg = errMsg = CErrorCodes.Lookup(errCode);
          Server.Send(this.EndPoint, CCommands.CN_UPDATE_ATTENDEE_ACCESS, CCommands.CN_RESULT, errCode.ToString(), CCommands.CN_ERROR_MSG, errMsg);
          return;
        }

        // The attendee email is taken from the response, so the lookups below use the value the
        // operation returned rather than the one in the request.
        attendeeEmail = response.Value.AttendeeEmail;

        Server.Send(this.EndPoint, CCommands.CN_UPDATE_ATTENDEE_ACCESS);

        //notify user of permission change (if "logged in")
        ServerUser user = this.Cache.ServerUsers.FirstOrDefault(u => u.Email == attendeeEmail && u.PendingSession_PublicID == session.PublicID);
        // A user marked as pending for this session is preferred. Otherwise the first cached user
        // with that email is used, even if it has no pending session.
        if (user == null)
          user = this.Cache.ServerUsers.FirstOrDefault(u => u.Email == attendeeEmail);
        if (user != null)
        {
          EndPoint ep = Encoder.ParseEndPoint(user.EndPoint);
          Server.Send(ep, CCommands.CN_ATTENDEE_RESTRICTED, CCommands.CN_PUBLIC_ID, session.PublicID, CCommands.CN_ACCESS, ((int)attendeeAccess).ToString());
          // The pending mark is cleared and saved only after the notice is sent, and only for the
          // user found.
          user.PendingSession_PublicID = null;
          this.Cache.SaveChanges();
        }

        List<ServerUser> users = session.Users.ToList();
        foreach (ServerUser u in users)
        {
          EndPoint ep = Encoder.ParseEndPoint(u.EndPoint);
          Server.Send(ep, CCommands.CN_SESSION_USERS_UPDATE);
        }

      }
      catch (Exception ex)
      {
        errMsg = String.Format("Error occurred while updating permission for attendee.  Exception: {0}", ex);
        errCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_UPDATE_ATTENDEE_ACCESS + " " + CCommands.CN_ATTENDEE + " " + CCommands.CN_ACCESS, errCode, errMsg, errLogDetails);
      }
    }
  }
}
