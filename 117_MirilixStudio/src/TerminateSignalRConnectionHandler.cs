/*
 * Tears down every cached user record bound to one network endpoint, given either as a string that
 * is parsed or as an EndPoint. Users are matched by comparing their stored endpoint text with
 * EndPoint.ToString(), so both must use the same format. Each matched user that has a session goes
 * through ProcessExitSession with the disconnect command before it is removed, and all removals
 * are then saved together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data;


namespace Mirilix.Studio
{
  public class TerminateSignalRConnectionHandler : AStudioServiceOperation
  {
    public TerminateSignalRConnectionHandler(Mirilix.Studio.Collaboration.IServer server, String pStrEndPoint)
      : base(server, (EndPoint)null, (Dictionary<String, String>)null)
    { 
      this.EndPoint = Encoder.ParseEndPoint(pStrEndPoint);
    }

    public TerminateSignalRConnectionHandler(Mirilix.Studio.Collaboration.IServer server, EndPoint pEndPoint)
      : base(server, pEndPoint, (Dictionary<String, String>)null)
    { }
    
    protected override void ExecuteInternal()
    {
      Int32 errCode = -1;
      String errMsg = null;

      try
      {
        string strEndPoint = this.EndPoint.ToString();
        // The query is materialised before the loop because the loop removes entries from the same
        // set.
        List<ServerUser> usersFromEndpoint = this.Cache.ServerUsers.Where(o => o.EndPoint == strEndPoint).ToList();

        foreach (ServerUser u in usersFromEndpoint)
        {
          // A concurrency error for one user is swallowed so the remaining users are still
          // processed.
          try
          {
            ServerSession s = u.Session;
            if (s != null)
              ProcessExitSession(u, s, out errCode, out errMsg, CCommands.CN_DISCONNECT);

            this.Cache.ServerUsers.Remove(u);
          }
          catch (DbUpdateConcurrencyException)
          { }
        }

        try
        {
          // All removals are saved in one call. A concurrency conflict here means some rows may
          // already have been removed elsewhere; those are detached and the rest saved again.
          this.Cache.SaveChanges();
        }
        catch (DbUpdateConcurrencyException ex)
        {
          // If the second save after detaching also fails, the outer handler records error code
          // 99998.
          foreach (DbEntityEntry entry in ex.Entries)
            entry.State = EntityState.Detached;
          this.Cache.SaveChanges();
        }
      }
      catch (Exception ex)
      {
        errMsg = String.Format("Error occurred while terminating SignalR connection.  Exception: {0}", ex);
        errCode = 99998;
      }
      finally
      {
        this.Log(CCommands.CN_TERMINATE_SIGNALR_CONNECTION + " " + CCommands.CN_DISCONNECT, errCode, errMsg);
      }
    }
  }
}
