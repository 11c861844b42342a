/*
 * Checks the connection path by replying to a validated user with the test-SignalR command and an
 * empty data dictionary. Unlike the other handlers, it passes null as the command name to
 * ValidateUser. Exceptions become error code 99998, and every outcome is logged in the finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

using System.Data.Entity;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio
{
  public class TestSignalR : AStudioServiceOperation
  {
    public TestSignalR(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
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
        if (!ValidateUser(this.EndPoint, this.Data, null, out user, out errCode, out errMsg))
          return;

        // An empty dictionary is passed so the reply carries the command alone.
        Server.Send(this.EndPoint, CCommands.CN_TEST_SIGNALR, new Dictionary<String, String>());
      }
      catch (Exception ex)
      {
        errMsg = String.Format("Error occurred while testing SignalR connection.  Exception: {0}", ex);
        errCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_SERVER + " " + CCommands.CN_TEST_SIGNALR, errCode, errMsg, errLogDetails);
      }
    }
  }
}
