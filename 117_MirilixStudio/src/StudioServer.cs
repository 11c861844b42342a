/*
 * StudioServer connects an IServer to one handler class per command or event. The constructor
 * subscribes to the server's error and exit notifications and registers every TCP command, plus
 * one UDP command, against a method that builds a disposable handler from the server, the sender's
 * endpoint and the parameter dictionary, runs Execute and disposes it. RegisterEvents does the
 * same for server-raised events, which carry only a dictionary. Run starts a background sweeper
 * thread and then calls Server.Listen. The sweeper and ShutDown share one CancellationTokenSource,
 * and a disconnect deletes the cached user record whose stored endpoint matches the disconnected
 * one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using log4net;
using System.Linq;

namespace Mirilix.Studio
{
  public class StudioServer : IDisposable
  {
    /// <summary>
    /// The logger is keyed to the declaring type found through reflection, so entries are filed
    /// under StudioServer.
    /// </summary>
    private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Assigned only in the constructor and shared with every handler created below.
    /// </summary>
    public IServer Server { get; private set; }
    /// <summary>
    /// Read by the sweeper loop and cancelled by ShutDown; cancelling both ends the loop condition
    /// and signals the handle that the sweeper waits on.
    /// </summary>
    private CancellationTokenSource cancelToken;

    /// <summary>
    /// All registration happens here, and Listen is called only from Run, so every command and
    /// event route exists before the server starts listening.
    /// </summary>
    public StudioServer(IServer pServer)
    {
      cancelToken = new CancellationTokenSource();
      Server = pServer;
      // Server-reported errors go through ErrorOccurred, which wraps the text in the same
      // dictionary shape that the Error command delivers.
      Server.OnError += ErrorOccurred;
      // OnExit supplies only an endpoint, which EndPointDisconnected uses to find the matching
      // cached user.
      Server.OnExit += EndPointDisconnected;
      Server.RegisterCommand(CCommandList.CreateAccount, CreateAccountHandler);
      Server.RegisterCommand(CCommandList.UpdateAccount, UpdateAccountHandler);
      // The method name lacks the Handler suffix, but it is registered and behaves like the other
      // command methods.
      Server.RegisterCommand(CCommandList.ChangePassword, ChangePassword);
      Server.RegisterCommand(CCommandList.Login, LoginHandler);
      Server.RegisterCommand(CCommandList.Logout, LogoutHandler);
      Server.RegisterCommand(CCommandList.LogoutSync, LogoutSyncHandler);
      Server.RegisterCommand(CCommandList.Test, TestHandler);
      Server.RegisterCommand(CCommandList.BroadcastMessage, BroadcastMessageHandler);
      Server.RegisterCommand(CCommandList.CreateSession, CreateSessionHandler);
      Server.RegisterCommand(CCommandList.JoinSession, JoinSessionHandler);
      Server.RegisterCommand(CCommandList.ExitSession, ExitSessionHandler);
      Server.RegisterCommand(CCommandList.ExitSessionSync, ExitSessionSyncHandler);
      Server.RegisterCommand(CCommandList.UpdateSession, UpdateSessionHandler);
      Server.RegisterCommand(CCommandList.FinalizeSession, FinalizeSessionHandler);
      Server.RegisterCommand(CCommandList.GetSessionName, GetSessionNameHandler);
      Server.RegisterCommand(CCommandList.Chat, ChatHandler);
      Server.RegisterCommand(CCommandList.RefreshDocuments, RefreshDocumentsHandler);
      Server.RegisterCommand(CCommandList.RefreshPosition, RefreshPositionHandler);
      // RefreshPosition is registered twice, once for TCP and once for UDP, and each transport
      // gets its own handler class.
      Server.RegisterUdpCommand(CCommandList.RefreshPosition, RefreshPositionUdpHandler);
      Server.RegisterCommand(CCommandList.SetFollowee, SetFolloweeHandler);
      Server.RegisterCommand(CCommandList.FollowMe, FollowMeHandler);
      Server.RegisterCommand(CCommandList.Invite, InviteHandler);
      Server.RegisterCommand(CCommandList.LoseMyPassword, LostPasswordHandler);
      Server.RegisterCommand(CCommandList.UpdateAttendeeAccess, UpdateAttendeeAccessHandler);
      Server.RegisterCommand(CCommandList.SetAttendeeStatusMessage, SetAttendeeStatusMessageHandler);
      Server.RegisterCommand(CCommandList.NotifyMarkup, NotifyMarkupHandler);
      Server.RegisterCommand(CCommandList.NotifyMarkupBatch, NotifyMarkupBatchHandler);
      Server.RegisterCommand(CCommandList.NotifyMarkupOrderUpdate, NotifyMarkupOrderUpdateHandler);
      Server.RegisterCommand(CCommandList.Notify3DView, Notify3DViewHandler);
      Server.RegisterCommand(CCommandList.NotifyView3DUpdate2D, NotifyView3DUpdate2DHandler);
      Server.RegisterCommand(CCommandList.NotifyPopup, NotifyPopupHandler);
      Server.RegisterCommand(CCommandList.NotifySequences, NotifySequencesHandler);
      Server.RegisterCommand(CCommandList.Error, ErrorHandler);
      // Event routes are registered last, after all command routes.
      RegisterEvents();
    }

    /// <summary>
    /// Every command method follows this pattern: a fresh handler per message, so no state carries
    /// between requests. The using block disposes the handler even when Execute throws, and the
    /// exception then continues to the server's dispatch code.
    /// </summary>
    public void CreateAccountHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new CreateAccountHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void UpdateAccountHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new UpdateAccountHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void ChangePassword(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new ChangePasswordHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// Login has two paths, chosen by whether the request carries a user-token parameter. For
    /// example, a dictionary holding CParamList.UserToken goes to UserTokenLoginHandler, and one
    /// without that key goes to LoginHandler. Either way the whole dictionary is handed on.
    /// </summary>
    public void LoginHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      string userToken;
      if (Core.Utilities.Collaboration.CCommands.TryGet(data, CParamList.UserToken, out userToken))
      {
        using (var handler = new UserTokenLoginHandler(Server, endPoint, data))
        {
          handler.Execute();
        }
      }
      else
      {
        // Taken whenever TryGet reports that no user-token parameter is present.
        using (var handler = new LoginHandler(Server, endPoint, data))
        {
          handler.Execute();
        }
      }
    }

    public void LogoutHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new LogoutHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// A separate command from Logout with its own handler class, so changes to one logout path do
    /// not affect the other.
    /// </summary>
    public void LogoutSyncHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new LogoutSyncHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void TestHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new TestHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void BroadcastMessageHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new BroadcastMessageHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void CreateSessionHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new CreateSessionHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void JoinSessionHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new JoinSessionHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void ExitSessionHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new ExitSessionHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void ExitSessionSyncHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new ExitSessionSyncHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void UpdateSessionHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new UpdateSessionHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void FinalizeSessionHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new FinalizeSessionHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void GetSessionNameHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new GetSessionNameHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void ChatHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new ChatHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void RefreshDocumentsHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new RefreshDocumentsHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void RefreshPositionHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new RefreshPositionHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// Reached through RegisterUdpCommand, so the endpoint here is the UDP sender rather than a TCP
    /// connection.
    /// </summary>
    public void RefreshPositionUdpHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new RefreshPositionUdpHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void SetFolloweeHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new SetFolloweeHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void FollowMeHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new FollowMeHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void InviteHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new InviteHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void LostPasswordHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new LostPasswordHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void UpdateAttendeeAccessHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new UpdateAttendeeAccessHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void SetAttendeeStatusMessageHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new SetAttendeeStatusMessageHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void NotifyMarkupHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new NotifyMarkupHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void NotifyMarkupBatchHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new NotifyMarkupBatchHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void NotifyMarkupOrderUpdateHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new NotifyMarkupOrderUpdateHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void Notify3DViewHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new Notify3DViewHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void NotifyView3DUpdate2DHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new NotifyView3DUpdate2DHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void NotifyPopupHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new NotifyPopupHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    public void NotifySequencesHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new NotifySequencesHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// Besides the Error command, ErrorOccurred also constructs this handler class for errors
    /// raised by the server itself.
    /// </summary>
    public void ErrorHandler(EndPoint endPoint, Dictionary<string, string> data)
    {
      using (var handler = new ErrorHandler(Server, endPoint, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// Event handlers take only the data dictionary and no endpoint, so their handler classes are
    /// built from the server and the data alone. The last five events use inline lambdas, which
    /// behave the same as the named methods.
    /// </summary>
    private void RegisterEvents()
    {
      Server.RegisterEvent(CEventList.UserJoinedSession, UserJoinedSessionEventHandler);
      Server.RegisterEvent(CEventList.UpdateSession, UpdateSessionEventHandler);
      Server.RegisterEvent(CEventList.ExitSession, ExitSessionEventHandler);
      Server.RegisterEvent(CEventList.UpdateAttendeeAccess, UpdateAttendeeAccessEventHandler);
      Server.RegisterEvent(CEventList.MarkupOrderUpdate, MarkupOrderUpdateEventHandler);
      Server.RegisterEvent(CEventList.FinalizeSession, FinalizeSessionEventHandler);
      Server.RegisterEvent(CEventList.AttendeeStatusUpdate, AttendeeStatusUpdateEventHandler);
      Server.RegisterEvent(CEventList.ChatMessage, ChatMessageEventHandler);
      // Each lambda creates and disposes its own handler per event, just as the named event
      // methods do.
      Server.RegisterEvent(CEventList.FollowMe, (data) => { using (var handler = new WebAPIEventFollowMe(Server, data)) { handler.Execute(); } });
      Server.RegisterEvent(CEventList.Notification, (data) => { using (var handler = new WebAPIEventNotification(Server, data)) { handler.Execute(); } });
      Server.RegisterEvent(CEventList.BatchMarkup, (data) => { using (var handler = new WebAPIEventBatchMarkup(Server, data)) { handler.Execute(); } });
      Server.RegisterEvent(CEventList.Markup, (data) => { using (var handler = new WebAPIEventMarkup(Server, data)) { handler.Execute(); } });
      Server.RegisterEvent(CEventList.SessionExpired, (data) => { using (var handler = new WebAPIEventSessionExpired(Server, data)) { handler.Execute(); } });
    }

    public void UserJoinedSessionEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebApiEventJoinSession(Server, data))
      {
        handler.Execute();
      }
    }

    public void UpdateSessionEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebApiEventUpdateSession(Server, data))
      {
        handler.Execute();
      }
    }

    public void ExitSessionEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebApiEventExitSession(Server, data))
      {
        handler.Execute();
      }
    }

    public void UpdateAttendeeAccessEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebApiEventUpdateAttendeeAccess(Server, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// The MarkupOrderUpdate event is handled by WebAPIEventNotifyMarkup; no class carries the
    /// event's own name.
    /// </summary>
    public void MarkupOrderUpdateEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebAPIEventNotifyMarkup(Server, data))
      {
        handler.Execute();
      }
    }

    public void FinalizeSessionEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebAPIEventFinalizeSession(Server, data))
      {
        handler.Execute();
      }
    }

    public void AttendeeStatusUpdateEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebAPIEventAttendeeStatusUpdate(Server, data))
      {
        handler.Execute();
      }
    }

    public void ChatMessageEventHandler(Dictionary<string, string> data)
    {
      using (var handler = new WebAPIEventChat(Server, data))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// Runs when the server reports that an endpoint has exited. It opens a cache context, finds
    /// the user stored under that endpoint's string form, and drops that user's UDP connection and
    /// cache row. If no row matches, nothing happens.
    /// </summary>
    private void EndPointDisconnected(EndPoint endPoint)
    {
      try
      {
        // A new cache context is opened per disconnect and disposed at the end of the using block.
        var repFactory = StudioContainer.Instance.ResolveCacheFactory();
        using (CacheContext cacheContext = repFactory.GetCacheContext())
        {
          string endPointString = endPoint.ToString();
          // The match is an exact string comparison with endPoint.ToString(), so the stored
          // EndPoint must use that same format. Only the first match is handled if several rows
          // share an endpoint.
          ServerUser user = cacheContext.ServerUsers.FirstOrDefault(u => u.EndPoint == endPointString);
          if (user != null)
          {
            // The token is read from the row before the row is removed, because the UDP connection
            // is looked up by token.
            var token = user.Token;
            Server.RemoveUdpConnection(token);

            cacheContext.ServerUsers.Remove(user);
            // The removal takes effect in the cache only when SaveChanges runs.
            cacheContext.SaveChanges();
          }
        }
      }
      catch (Exception exception)
      {
        // The exception is logged and swallowed so that a failed cleanup does not propagate into
        // the server's exit notification.
        _log.Error("StudioServer.EndPointDisconnected(EndPoint endPoint) - disconnecting signal R connection failed.", exception);
      }
    }

    /// <summary>
    /// Builds a one-entry dictionary keyed by CParamList.Error, so ErrorHandler sees the same input
    /// as an Error command sent by a client.
    /// </summary>
    private void ErrorOccurred(EndPoint endPoint, string error)
    {
      using (var handler = new ErrorHandler(Server, endPoint, new Dictionary<string, string> { { CParamList.Error, error } }))
      {
        handler.Execute();
      }
    }

    /// <summary>
    /// The sweeper starts before Listen so that stale connections are collected while the server is
    /// serving.
    /// </summary>
    public void Run()
    {
      var terminationThread = new Thread(TerminateStaleConnections);
      // As a background thread, the sweeper does not keep the process alive on its own.
      terminationThread.IsBackground = true;
      terminationThread.Name = "Stale Connection Terminator";
      terminationThread.Start();

      Server.Listen();
    }

    /// <summary>
    /// Each pass opens a new cache context, selects users whose DisconnectedTime is more than two
    /// minutes old, and runs a terminate handler for each. It then waits up to one minute, or less
    /// if cancelled. For example, a pass at 12:00:00 UTC uses 11:58:00 as the cutoff: a user
    /// disconnected at 11:57:30 is terminated, while one at 11:58:30 waits for a later pass. A
    /// disconnected user can therefore linger about three minutes.
    /// </summary>
    private void TerminateStaleConnections(object state)
    {
      while (!cancelToken.Token.IsCancellationRequested)
      {
        try
        {
          using (CacheContext cacheContext = StudioContainer.Instance.ResolveCacheFactory().GetCacheContext())
          {
            // The cutoff is computed once into a local, so the query compares stored times against
            // a fixed value.
            DateTime twoMinutesLinqToEntities = DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(2));
            // Rows with a null DisconnectedTime are never selected. ToList materializes the result
            // before the loop, so handlers do not run while the query is still being read.
            List<ServerUser> staleHubConnections = cacheContext.ServerUsers.Where(su =>
              su.DisconnectedTime != null &&
                su.DisconnectedTime < twoMinutesLinqToEntities).ToList();

            foreach (ServerUser serverUser in staleHubConnections)
            {
              _log.Info("Terminating signalR connection for user:" + serverUser.Email + " with no cached hub session.");
              // If one terminate handler throws, the remaining users in this pass are skipped; the
              // catch below logs it and the next pass retries them.
              using (var terminateHandler = new TerminateSignalRConnectionHandler(Server, serverUser.EndPoint))
              {
                terminateHandler.Execute();
              }
            }
          }
        }
        catch (Exception exception)
        {
          // The exception is caught inside the loop so that a failed pass does not end the sweeper
          // thread.
          _log.Error("StudioServer.TerminateStaleConnections(object state) - sweeping stale connections failed.", exception);
        }

        // Waiting on the token's handle instead of sleeping lets Cancel wake the thread at once,
        // so the loop condition is checked immediately.
        cancelToken.Token.WaitHandle.WaitOne(TimeSpan.FromMinutes(1));
      }
    }

    /// <summary>
    /// Cancels first so the sweeper stops, then shuts the server down through Dispose.
    /// </summary>
    public void ShutDown()
    {
      cancelToken.Cancel();
      Dispose();
    }

    /// <summary>
    /// Dispose shuts down only the server and does not cancel the token; ShutDown is the path that
    /// also stops the sweeper.
    /// </summary>
    public void Dispose()
    {
      Server.ShutDown();
    }
  }
}
