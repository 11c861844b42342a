/*
 * Answers a test request from a validated user by sending the test command back to the sender with
 * no payload. Any exception becomes error code 99998, and the outcome is logged in the finally
 * block under the echo command name with no extra details.
 */
using System;
using System.Collections.Generic;
using System.Net;


using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
  public class TestHandler : AStudioServiceOperation
  {
    public TestHandler(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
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
        // When validation fails nothing is sent here, and the finally block still logs.
        if (!ValidateUser(this.EndPoint, this.Data, CCommands.CN_TEST, out user, out errCode, out errMsg))
          return;

        bool success = true;
        if (success)
        {
          Server.Send(this.EndPoint, CCommands.CN_TEST);
        }
      }
      catch (Exception ex)
      {
        errMsg = String.Format("Error occurred while sending a test command.  Exception: {0}", ex);
        errCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_ECHO, errCode, errMsg, errLogDetails);
      }
    }
  }
}
