/*
 * Updates the caller's account display name and email-visibility flag through the studio operation
 * layer. The request uses the validated user's stored email rather than one read from the message.
 * The result goes back to the sender only: a bare update command on success, or the error code
 * with its looked-up message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
  public class UpdateAccountHandler : AStudioServiceOperation
  {
    public UpdateAccountHandler(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
      : base(server, pEndPoint, pData)
    { }

    protected override void ExecuteInternal()
    {
      Int32 errCode = -1;
      String errMsg = null;

      string[] errLogDetails = null;

      try
      {
        ServerUser user;
        if (!ValidateUser(this.EndPoint, this.Data, CCommands.CN_UPDATE_ACCOUNT, out user, out errCode, out errMsg))
          return;

        // Missing fields fall back to defaults, so an absent flag is sent as false and an absent
        // name as an empty string.
        string defaultName = CCommands.GetString(this.Data, CCommands.CN_SESSION_USERNAME, String.Empty);
        bool showEmail = CCommands.GetBool(this.Data, CCommands.CN_SHOW_EMAIL, false);

        // The log details are key/value pairs, with the user's email logged under the username
        // key.
        errLogDetails = new string[] { CCommands.CN_USERNAME, user.Email, CCommands.CN_SESSION_USERNAME, defaultName, CCommands.CN_SHOW_EMAIL, showEmail.ToString() };

        var myParams = new StudioOperationParams<UpdateAccountRequest>
        {
          Request = new UpdateAccountRequest
          {
            Email = user.Email,
            DefaultName = defaultName,
            ShowEmail = showEmail
          },
          UserAgent = user.UserAgent,
        };

        StudioUtilities.ExecuteOperationWithParams<StudioOperationUpdateAccount, StudioOperationParams<UpdateAccountRequest>>(myParams, out errCode);
        // Zero is the only success code here. Any other value is looked up in CErrorCodes and
        // returned to the sender.
        if (errCode != 0)
        {
          errMsg = errMsg = CErrorCodes.Lookup(errCode);
          Server.Send(this.EndPoint, CCommands.CN_UPDATE_ACCOUNT, CCommands.CN_RESULT, errCode.ToString(), CCommands.CN_ERROR_MSG, errMsg);
          return;
        }

        Server.Send(this.EndPoint, CCommands.CN_UPDATE_ACCOUNT);
      }
      catch (Exception ex)
      {
        errMsg = String.Format("Error occurred while updating account.  Exception: {0}", ex);
        errCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_UPDATE_ACCOUNT + " " + CCommands.CN_USERNAME, errCode, errMsg, errLogDetails);
      }
    }
  }
}
