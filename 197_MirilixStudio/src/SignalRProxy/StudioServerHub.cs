/*
 * Exposes the server-side SignalR methods that studio clients call. Nearly every method wraps the
 * caller's connection ID in a SignalREndPoint and builds a handler object with the shared static
 * Server and the client's data. It runs the handler inside a using block, so the handler is
 * disposed afterwards. Methods marked with HubMethodName are called by short wire names and return
 * nothing. The unmarked LoginToSession, Logout, ExitSession, Follow and FollowMe build handlers
 * whose result goes back to the caller as a typed response. The disconnect and reconnect overrides
 * run handler objects built the same way before deferring to the base Hub.
 */
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.SignalR;
using log4net;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Mirilix.Studio.SignalRProxy
{
    /// <summary>
    /// SignalR creates a new hub instance for each call, so nothing is kept in instance fields;
    /// per-call state comes only from Context and Clients.
    /// </summary>
    public class StudioServerHub : Hub
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// SignalR builds the hub instances, not this code, so handlers reach the server only
        /// through this static field. Every handler in this class receives whatever value it holds
        /// at call time, including null if it was never assigned.
        /// </summary>
        public static SignalRServer Server;

        #region SignalR connection handlers
        /// <summary>
        /// Overrides the SignalR OnDisconnected to perform special action when a client is disconnected.
        /// </summary>
        /// <param name="stopCalled">Check if a client has signaled it is permanently leaving. If true, we use the "LogoutSignalR" for special deactivation processing.</param>
        public override Task OnDisconnected(bool stopCalled)
        {
            // Under SignalR's contract a false stopCalled means the connection timed out rather
            // than being stopped, and that case goes to the disconnected-client handler instead.
            if (stopCalled)
            {
                using (var signalRServer = new LogoutSignalR(Server, new SignalREndPoint(Context.ConnectionId)))
                {
                    signalRServer.Execute();
                }
            }
            else
            {
                using (var signalRServer = new DisconnectedSignalRClientHandler(Server, new SignalREndPoint(Context.ConnectionId)))
                {
                    signalRServer.Execute();
                }
            }

            // The handler runs to completion synchronously, so disconnect processing is finished
            // before this override returns the base task.
            return base.OnDisconnected(stopCalled);
        }

        /// <summary>
        /// Overrides the SignalR OnReconnected to perform special action when a client is reconnected.
        /// </summary>
        public override Task OnReconnected()
        {
            // A reconnect keeps the same connection ID, so the handler gets the endpoint the
            // client had before the drop.
            using (var signalRServer = new ReconnectedSignalRClientHandler(Server, new SignalREndPoint(Context.ConnectionId)))
            {
                signalRServer.Execute();
            }

            return base.OnReconnected();
        }
        #endregion //SignalR connection handlers

        #region SignalR Server Methods
        /// <summary>
        /// This command is sent by the Client framework after a connection is established with the server.
        /// </summary>
        [HubMethodName("L")]
        public void Login(Dictionary<string, string> pData)
        {
            // The using block disposes the handler even when Execute throws; the exception still
            // propagates to SignalR, which reports a failure to the calling client.
            using (var signalRServer = new LoginHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// The attribute sets the name clients use on the wire. Renaming the C# method leaves
        /// clients unaffected, while changing the string breaks them.
        /// </summary>
        [HubMethodName("JM")]
        public void JoinSessionHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new JoinSessionHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// "CM" and "JM" differ only in the handler class they build; the incoming dictionary
        /// reaches each one unchanged.
        /// </summary>
        [HubMethodName("CM")]
        public void CreateSessionHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new CreateSessionHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("CA")]
        public void CreateAccountHandler(Dictionary<string, string> pData)
        {
            // Account creation and update each have their own wire name and handler class; the hub
            // itself does no checking of pData.
            using (var signalRServer = new CreateAccountHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("UA")]
        public void UpdateAccountHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new UpdateAccountHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("CP")]
        public void ChangePassword(Dictionary<string, string> pData)
        {
            using (var signalRServer = new ChangePasswordHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// Unlike the dictionary-based methods, this one takes named arguments and returns a value
        /// to the client. With no HubMethodName, clients call it by its C# name.
        /// </summary>
        public LoginToSessionResponse LoginToSession(string userToken, string userAgent, string sessionPublicID, string attendeeName)
        {
            using (var loginSignalR = new LoginSignalR(Server, new SignalREndPoint(Context.ConnectionId)))
            {
                // The identity is forwarded only for an authenticated user, so for an anonymous
                // caller BuildResponse receives null in that argument.
                return loginSignalR.BuildResponse(userToken, userAgent, sessionPublicID, attendeeName, Context.User.Identity.IsAuthenticated ? Context.User.Identity : null);
            }
        }

        [HubMethodName("LO")]
        public void LogoutHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new LogoutHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// "LO" and "LOSYNC" are separate wire names that route to separate handler classes with
        /// identical arguments.
        /// </summary>
        [HubMethodName("LOSYNC")]
        public void LogoutSyncHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new LogoutSyncHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// Builds LogoutSignalR, the same class OnDisconnected uses when a client stops, but calls
        /// BuildResponse with the token instead of Execute.
        /// </summary>
        public LogoutResponse Logout(int userToken)
        {
            using (var logoutSignalR = new LogoutSignalR(Server, new SignalREndPoint(Context.ConnectionId)))
            {
                return logoutSignalR.BuildResponse(userToken);
            }
        }

        /// <summary>
        /// This overloads the parameterless Test below. The attribute gives this one the wire name
        /// "T", so a client calling "Test" reaches the other overload.
        /// </summary>
        [HubMethodName("T")]
        public void Test(Dictionary<string, string> pData)
        {
            using (var signalRServer = new TestHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("BM")]
        public void BroadcastMessageHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new BroadcastMessageHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// Returns the ExitSessionSignalR response to the client directly, while the "EM" and
        /// "EMSYNC" methods below only run handlers.
        /// </summary>
        public ExitSessionResponse ExitSession(int userToken, string publicSessionID)
        {
            using (var exitSessionSignalR = new ExitSessionSignalR(Server, new SignalREndPoint(Context.ConnectionId)))
            {
                return exitSessionSignalR.BuildResponse(userToken, publicSessionID);
            }
        }

        [HubMethodName("EM")]
        public void ExitSessionHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new ExitSessionHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("EMSYNC")]
        public void ExitSessionSyncHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new ExitSessionSyncHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("UM")]
        public void UpdateSessionHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new UpdateSessionHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("FM")]
        public void FinalizeSessionHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new FinalizeSessionHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// These dictionary methods return void, so any reply to the client is left to the handler,
        /// which holds the server and the caller's endpoint.
        /// </summary>
        [HubMethodName("GMN")]
        public void GetSessionNameHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new GetSessionNameHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("C")]
        public void ChatHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new ChatHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("RD")]
        public void RefreshDocumentsHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new RefreshDocumentsHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("RP")]
        public void RefreshPositionHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new RefreshPositionHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        public FollowResponse Follow(int userToken, string publicSessionID, int followeeID)
        {
            // The typed arguments are packed under the keys UT, MID and FID in the string
            // key-value form the handler classes take; for example, userToken 7 is stored as "7".
            var data = new Dictionary<string, string>
            {
                {"UT", userToken.ToString()},
                {"MID", publicSessionID},
                {"FID", followeeID.ToString()}
            };
            using (var followerSignalR = new SetFolloweeSignalR(Server, new SignalREndPoint(Context.ConnectionId), data))
            {
                int errorCode;
                string errorDescription;
                // BuildResponse's return value replaces the followeeID argument, so the ID sent
                // back is the one the handler reports, not necessarily the one asked for.
                followeeID = followerSignalR.BuildResponse(out errorCode, out errorDescription);
                // A nonzero error code returns only the code and description and leaves FolloweeID
                // at its default; with code 0 the response also carries the ID from BuildResponse.
                if (errorCode != 0)
                {
                    return new FollowResponse
                    {
                        errorCode = errorCode,
                        errorMessage = errorDescription
                    };
                }
                return new FollowResponse
                {
                    errorCode = errorCode,
                    errorMessage = errorDescription,
                    FolloweeID = followeeID
                };
            }
        }

        [HubMethodName("SF")]
        public void SetFolloweeHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new SetFolloweeHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        public FollowMeResponse FollowMe(int userToken, string publicSessionID)
        {
            // Same packing as Follow, without FID.
            var data = new Dictionary<string, string>
            {
                {"UT", userToken.ToString()},
                {"MID", publicSessionID},
            };
            using (var followerSignalR = new FollowMeSignalR(Server, new SignalREndPoint(Context.ConnectionId), data))
            {
                int errorCode;
                string errorDescription;
                // Only the out error values reach the client.
                followerSignalR.BuildResponse(out errorCode, out errorDescription);
                return new FollowMeResponse
                {
                    errorCode = errorCode,
                    errorMessage = errorDescription
                };
            }
        }

        [HubMethodName("SFM")]
        public void FollowMeHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new FollowMeHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("I")]
        public void InviteHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new InviteHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("LP")]
        public void LostPasswordHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new LostPasswordHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("UAA")]
        public void UpdateAttendeeAccessHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new UpdateAttendeeAccessHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// Markup notifications arrive under three wire names, "NM", "NMB" and "NMOU", and each
        /// maps to its own handler class.
        /// </summary>
        [HubMethodName("NM")]
        public void NotifyMarkupHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new NotifyMarkupHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("NMB")]
        public void NotifyMarkupBatchHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new NotifyMarkupBatchHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("NMOU")]
        public void NotifyMarkupOrderUpdateHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new NotifyMarkupOrderUpdateHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// Wire names here include digits, as in "N3DV" and "NV3DU2D"; clients have to send these
        /// exact strings.
        /// </summary>
        [HubMethodName("N3DV")]
        public void Notify3DViewHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new Notify3DViewHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("NV3DU2D")]
        public void NotifyView3DUpdate2DHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new NotifyView3DUpdate2DHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("NP")]
        public void NotifyPopupHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new NotifyPopupHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        [HubMethodName("NS")]
        public void NotifySequencesHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new NotifySequencesHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// "E" builds ErrorHandler from client data. It is a hub method like the others and is
        /// separate from the DoError logging in SignalRServer.
        /// </summary>
        [HubMethodName("E")]
        public void ErrorHandler(Dictionary<string, string> pData)
        {
            using (var signalRServer = new ErrorHandler(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// With no HubMethodName, clients call this as "TestConnection"; it builds TestSignalR
        /// rather than the TestHandler used by "T".
        /// </summary>
        public void TestConnection(Dictionary<string, string> pData)
        {
            using (var signalRServer = new TestSignalR(Server, new SignalREndPoint(Context.ConnectionId), pData))
            {
                signalRServer.Execute();
            }
        }

        /// <summary>
        /// Logs the call and the caller's endpoint at error level, then asks the calling client to
        /// run its own Test method through dynamic dispatch.
        /// </summary>
        public void Test()
        {
            log.Error("Test signal r function was called");
            log.ErrorFormat("Test signal r function called from: {0}", Context.ConnectionId);
            log.ErrorFormat("ConnectionID as signalREndpoint: {0}",
                new SignalREndPoint(Context.ConnectionId).ToString());
            ((dynamic) Clients.Caller).Test();
        }

        /// <summary>
        /// Does the same logging and client call as Test, then returns 0 in every case, which gives
        /// clients a return value to check.
        /// </summary>
        public int TestWithErrorCode()
        {
            log.Error(@"Test signal r function with return value was called");
            log.ErrorFormat(@"Test signal r function called from: {0}", Context.ConnectionId);
            log.ErrorFormat("ConnectionID as signalREndpoint: {0}", new SignalREndPoint(Context.ConnectionId).ToString());

            ((dynamic)Clients.Caller).Test();

            return 0;
        }

        #endregion //SignalR Server Methods
    }
}
