/*
 * Base for one server operation. The constructor gathers everything an operation needs: a
 * performance record, a cache context from the resolved repository factory, the server, the
 * caller's endpoint, the request fields and an endpoint encoder. Execute then runs the subclass's
 * ExecuteInternal. Subclasses can use protected helpers to check a caller's token, endpoint and
 * session, to change who follows whom, and to join or leave sessions. Those helpers save through
 * Cache inside transaction scopes and notify attendees with Server.Send. Dispose releases the
 * cache context and ends the performance record, so call it once the operation has run.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using log4net;

#endregion

namespace Mirilix.Studio
{
    public abstract partial class AStudioServiceOperation : IStudioOperation, IDisposable
    {
        #region Fields (4)

        readonly ILog m_log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        /// <summary>
        /// Replaces a whole-string match of this pattern with an empty string; any other type name
        /// passes through unchanged and becomes the performance record's label.
        /// </summary>
        static readonly Regex s_Regex = new Regex( "^(Mirilix\\.Studio)\\.(StudioServiceOperation)$", RegexOptions.Compiled );
        /// <summary>
        /// One generator shared by every instance, used only by NextTokenValue.
        /// </summary>
        static readonly RandomNumberGenerator s_TokenRandom = RandomNumberGenerator.Create();
        
        readonly IRepositoryFactory m_RepositoryFactory;
        /// <summary>
        /// Created in the constructor; OnError reports to it and Dispose ends it, so it spans the
        /// operation's whole lifetime.
        /// </summary>
        PerformanceData m_performanceDataManager;
        /// <summary>
        /// Format string with one placeholder for subclasses to fill.
        /// </summary>
        protected readonly string strUnexpectedError = "Unexpected error: {0}";

        #endregion

        #region Constructors (2)

        /// <summary>
        /// Delegates to the IServer constructor, passing the StudioServer's Server.
        /// </summary>
        protected AStudioServiceOperation( StudioServer pStudioServer, EndPoint pEndPoint, Dictionary<string, string> pData ) : this( pStudioServer.Server, pEndPoint, pData )
        {
        }

        protected AStudioServiceOperation( IServer pServer, EndPoint pEndPoint, Dictionary<string, string> pData )
        {
            // The performance record starts before anything else, so the time it records includes
            // resolving the cache.
            m_performanceDataManager = new PerformanceData( "operation", s_Regex.Replace( GetType().Name, string.Empty ), true );
            m_RepositoryFactory = StudioContainer.Instance.ResolveCacheFactory();
            // Each operation gets its own cache context, and Dispose disposes it; entities read
            // from it belong to this context.
            Cache = m_RepositoryFactory.GetCacheContext();
            Server = pServer;
            EndPoint = pEndPoint;
            Data = pData;
            // Turns the endpoint strings stored on users back into EndPoint values that
            // Server.Send accepts.
            Encoder = new SignalRTransportEncoder();
        }

        #endregion

        #region Properties (7)

        public object RequestForSerialization
        {
            // Always null here.
            get { return null; }
        }

        public IStudioOperationMetadata Metadata
        {
            // Always null here.
            get { return null; }
        }
        protected SignalRTransportEncoder Encoder { get; private set; }
        protected CacheContext Cache { get; set; }
        protected IServer Server { get; private set; }
        protected EndPoint EndPoint { get; set; }
        protected Dictionary<string, string> Data { get; private set; }

        #endregion

        #region Methods

        // Public Methods (2) 

        public StudioResponse Execute()
        {
            // Exceptions from ExecuteInternal are not caught here and reach the caller. The return
            // value is null on every path.
            ExecuteInternal();
            return null;
        }

        public void OnError()
        {
            // Adds an error to the same performance record that Dispose later ends.
            m_performanceDataManager.RecordError();
        }

        // Protected Methods (8) 

        protected int GenerateToken()
        {
            // Draws random values until Cache.ServerUsers.Find returns no user for one, so the
            // token returned differs from every token held at the moment of the check.
            int token;
            do
            {
                token = NextTokenValue();
            } while ( Cache.ServerUsers.Find( token ) != null );

            return token;
        }

        static int NextTokenValue()
        {
            var bytes = new byte[4];
            s_TokenRandom.GetBytes( bytes );
            // The mask clears the sign bit, so tokens fall in 0..2147483647. For example, bytes
            // read as -5 (0xFFFFFFFB) become 0x7FFFFFFB = 2147483643. A token is therefore never
            // -1, the default the validators use when the request has no token.
            return BitConverter.ToInt32( bytes, 0 ) & int.MaxValue;
        }

        protected abstract void ExecuteInternal();
        /// <summary>
        /// Runs StudioOperationExitSession first. If that returns a nonzero code or no int
        /// response, it sets pErrorMessage from CErrorCodes.Lookup and returns before the cache is
        /// changed or anyone is told. Otherwise it removes the user from the session and broadcasts
        /// the exit. Results come back only through the out parameters; exceptions are turned into
        /// codes rather than thrown.
        /// </summary>
        protected void ProcessExitSession( ServerUser pUser, ServerSession pSession, out int pErrorCode, out string pErrorMessage, string message )
        {
            try
            {
                var arg = new StudioOperationParams<ExitSessionRequest>
                {
                    Request = new ExitSessionRequest
                    {
                        UserEmail = pUser.Email,
                        PublicSessionID = pSession.PublicID,
                        Message = message
                    },
                    UserAgent = pUser.UserAgent
                };

                // The "as" cast yields null if the operation returns anything other than
                // BasicStudioResponse<int>, and that case takes the error path below.
                var result = StudioUtilities.ExecuteOperationWithParams<StudioOperationExitSession, StudioOperationParams<ExitSessionRequest>>( arg, out pErrorCode ) as BasicStudioResponse<int>;
                if ( pErrorCode != 0 || result == null )
                {
                    pErrorMessage = CErrorCodes.Lookup( pErrorCode );
                    return;
                }
                
                var userID = result.Value;

                var exitData = new Dictionary<string, string>();
                exitData[CProtocol.UserID] = pUser.UserID.ToString();
                exitData[CProtocol.SessionID] = userID.ToString();
                // Stamped in UTC at the time the exit is processed.
                CCommands.SetDate( exitData, CProtocol.Time, DateTime.UtcNow );
                exitData[CProtocol.Action] = ((int)ExitActionFlag.ExitSession).ToString();
                exitData[CProtocol.Reason] = message;

                int[] followAttendeesAffected;
                // Must run before the broadcast: it removes pUser from pSession.Users, so the loop
                // below reaches only the remaining attendees, and it reports whose follow links
                // were dropped.
                ExitSession( pUser, pSession, out followAttendeesAffected );
                var isHost = pUser.UserID == pSession.HostID;
                // A technician who is not the host leaves without any message to the others; a
                // host or non-technician triggers the broadcast.
                if ( !pUser.Technician || isHost )
                {
                    // Snapshot of the attendee list, so the loop walks a fixed list while sending.
                    var users = pSession.Users.ToList();
                    foreach ( var user in users )
                    {
                        // For each attendee, the order is: ExitSession, then one SetFollow per
                        // affected attendee ID, then UserOut with the shared exitData.
                        var endPoint = Encoder.ParseEndPoint( user.EndPoint );
                        Server.Send( endPoint, CCommandResponses.ExitSession );
                        if ( followAttendeesAffected != null && followAttendeesAffected.Length > 0 )
                        {
                            foreach ( var affectedID in followAttendeesAffected )
                            {
                                Server.Send( endPoint, CCommandResponses.SetFollow, CProtocol.FromID, affectedID.ToString() );
                            }
                        }
                        if ( exitData != null )
                        {
                            Server.Send( endPoint, CCommandResponses.UserOut, exitData );
                        }
                    }
                }

                // Reached only after the exit and all sends succeed.
                pErrorCode = 0;
                pErrorMessage = string.Empty;
            }
            catch ( StudioException e )
            {
                pErrorCode = e.ErrorCode;
                // A StudioException keeps its own code; the message is localized into the user's
                // language.
                pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, string.Empty, pUser.Language );
            }
            catch ( Exception e )
            {
                pErrorCode = (int)ErrorCodes.ERROR_CODE_SERVER_ERROR;
                // Any other exception maps to the generic server error, and the localized text is
                // used as a format string with the exception as argument {0}.
                pErrorMessage = string.Format( StudioUtilities.GetErrorMessage( pErrorCode, string.Empty, pUser.Language ), e );
            }
        }

        /// <summary>
        /// Flattens a session into protocol fields. Booleans go out through bool.ToString as "True"
        /// or "False". IsPrivate compares Type against the integer value of SessionType.Private,
        /// and the Security field carries ContentHost.
        /// </summary>
        protected Dictionary<string, string> GenerateSessionData( SessionData pSession )
        {
            var commands = new Dictionary<string, string>();
            commands[CProtocol.SessionID] = pSession.PublicID;
            commands[CProtocol.Name] = pSession.Name;
            commands[CProtocol.Permission] = pSession.Permission.ToString();
            commands[CProtocol.IsPrivate] = (pSession.Type == (int)SessionType.Private).ToString();
            commands[CProtocol.Notifications] = ( pSession.Notification == SessionNotification.Enable ).ToString();
            commands[CProtocol.Version] = pSession.Version.ToString();
            commands[CProtocol.Security] = pSession.ContentHost;

            CCommands.SetDate( commands, CProtocol.Time, pSession.Created );

            return commands;
        }

        /// <summary>
        /// Checks only the token, not the endpoint, and sends no reply; the caller must report the
        /// failure itself. The failure message is always in English, because no user and so no
        /// language is known yet.
        /// </summary>
        protected bool ValidateUdpUser( Dictionary<string, string> pData, out ServerUser pUser, out int pErrorCode, out string pErrorMessage )
        {
            // A missing or unreadable token becomes -1, a value GenerateToken never issues.
            var userToken = CCommands.GetInt( pData, cHandlerParams.USER_TOKEN, -1 );

            pUser = null;
            pErrorCode = 0;
            pErrorMessage = null;
            var user = Cache.ServerUsers.Find( userToken );
            if ( user != null )
            {
                pUser = user;
                return true;
            }

            pErrorCode = ErrorCodes.ERROR_CODE_INVALID_PARAMETERS.AsInt();
            pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, "ValidateUdpUser.fake_user_or_outdated_client_version", CLanguageCodes.English );
            return false;
        }

        /// <summary>
        /// Stricter than ValidateUdpUser: the user found by token must also be registered at the
        /// endpoint the request came from. On success it clears DisconnectedTime and saves, marking
        /// the user as connected again. On failure it replies on pCommandResponse with code and
        /// message, unless that is null or empty.
        /// </summary>
        protected bool ValidateUser( EndPoint pEndPoint, Dictionary<string, string> pData, string pCommandResponse, out ServerUser pUser, out int pErrorCode, out string pErrorMessage )
        {
            var userToken = CCommands.GetInt( pData, cHandlerParams.USER_TOKEN, -1 );

            pUser = null;
            var found = false;
            var user = Cache.ServerUsers.Find( userToken );
            if ( user != null )
            {
                // Plain string comparison of the stored endpoint with pEndPoint.ToString(), so the
                // address and port text must match exactly.
                found = user.EndPoint == pEndPoint.ToString();
                if ( found )
                {
                    pUser = user;
                    if ( pUser.DisconnectedTime.HasValue )
                    {
                        pUser.DisconnectedTime = null;
                        // Saves only when there was a disconnect time to clear, so a normal
                        // request causes no write.
                        Cache.SaveChanges();
                    }
                }
            }

            if ( found )
            {
                pErrorCode = 0;
                pErrorMessage = null;
                return true;
            }

            pErrorCode = ErrorCodes.ERROR_CODE_INVALID_PARAMETERS.AsInt();
            pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, "ValidateUser.fake_user_or_outdated_client_version", CLanguageCodes.English );

            if ( !string.IsNullOrEmpty( pCommandResponse ) )
            {
                Server.Send( pEndPoint, pCommandResponse, CProtocol.ErrorCode, pErrorCode.ToString(), CProtocol.ErrorMessage, pErrorMessage );
            }

            return false;
        }

        /// <summary>
        /// After the token check, requires the user to be in a session whose PublicID equals the
        /// request's SessionID field. Each failure returns its own code, not-joined or mismatched;
        /// nothing is sent.
        /// </summary>
        protected bool ValidateUdpUserAndSession( Dictionary<string, string> pData, out ServerUser pUser, out ServerSession pSession, out int pErrorCode, out string pErrorMessage )
        {
            pSession = null;
            if ( !ValidateUdpUser( pData, out pUser, out pErrorCode, out pErrorMessage ) )
            {
                return false;
            }

            // Overwritten on every path below, so -1 never reaches the caller.
            pErrorCode = -1;
            pErrorMessage = null;
            var session = pUser.Session;
            if ( session == null )
            {
                pErrorCode = ErrorCodes.ERROR_CODE_SESSION_NOT_JOINED.AsInt();
                pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, "ValidateUdpUserAndSession.user_not_in_any_session", pUser.Language );
                return false;
            }

            var publicSessionID = CCommands.GetString( pData, CProtocol.SessionID );
            if ( session.PublicID != publicSessionID )
            {
                pErrorCode = ErrorCodes.ERROR_CODE_SERVICE_NOT_CURRENTLY_ACCESSIBLE.AsInt();
                pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, "ValidateUdpUserAndSession.user_session_mismatched", pUser.Language );
                return false;
            }

            pErrorCode = 0;
            pSession = session;

            return true;
        }

        /// <summary>
        /// Same checks as ValidateUdpUserAndSession, built on ValidateUser, and every failure is
        /// also sent back on pCommandResponse when one is given.
        /// </summary>
        protected bool ValidateUserAndSession( EndPoint pEndPoint, Dictionary<string, string> pData, string pCommandResponse, out ServerUser pUser, out ServerSession pSession, out int pErrorCode, out string pErrorMessage )
        {
            pSession = null;
            if ( !ValidateUser( pEndPoint, pData, pCommandResponse, out pUser, out pErrorCode, out pErrorMessage ) )
            {
                return false;
            }

            pErrorCode = -1;
            pErrorMessage = null;
            var session = pUser.Session;
            if ( session == null )
            {
                pErrorCode = ErrorCodes.ERROR_CODE_SESSION_NOT_JOINED.AsInt();
                pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, "ValidateUserAndSession.user_not_in_any_session", pUser.Language );

                if ( !string.IsNullOrEmpty( pCommandResponse ) )
                {
                    Server.Send( pEndPoint, pCommandResponse, CProtocol.ErrorCode, pErrorCode.ToString(), CProtocol.ErrorMessage, pErrorMessage );
                }

                return false;
            }

            var publicSessionID = CCommands.GetString( pData, CProtocol.SessionID );
            if ( session.PublicID != publicSessionID )
            {
                pErrorCode = ErrorCodes.ERROR_CODE_SERVICE_NOT_CURRENTLY_ACCESSIBLE.AsInt();
                pErrorMessage = StudioUtilities.GetErrorMessage( pErrorCode, "ValidateUserAndSession.user_session_mismatched", pUser.Language );

                if ( !string.IsNullOrEmpty( pCommandResponse ) )
                {
                    Server.Send( pEndPoint, pCommandResponse, CProtocol.ErrorCode, pErrorCode.ToString(), CProtocol.ErrorMessage, pErrorMessage );
                }

                return false;
            }
            
            pErrorCode = 0;
            pSession = session;

            return true;
        }

        /// <summary>
        /// Sets whom pUserID follows and keeps following at most one level deep. A negative
        /// pFolloweeID stops following. Asking to follow someone who already follows a third user
        /// makes the caller follow that third user instead. For example, if A follows C and B asks
        /// to follow A, B's subject becomes C and pActualFolloweeID reports C's ID. Returns false
        /// with nothing saved when asked to follow oneself or someone whose subject is the caller;
        /// the scope is left uncompleted.
        /// </summary>
        protected bool TrySetFollower( ServerSession pSession, int pUserID, int pFolloweeID, out int pActualFolloweeID, out int[] pCancelledFollowers )
        {
            using ( var scope = StudioUtilities.CreateTransactionScope() )
            {
                pActualFolloweeID = pFolloweeID;
                pCancelledFollowers = null;
                if ( pUserID == pActualFolloweeID )
                {
                    return false;
                }
                // First throws InvalidOperationException if pUserID is not an attendee of
                // pSession.
                var user = pSession.Users.First( u => u.UserID == pUserID );

                ServerUser subject;
                if ( pFolloweeID < 0 )
                {
                    if ( user.Subject != null )
                    {
                        user.Subject = null;
                    }
                }
                else
                {
                    // Looks up the requested followee only when that followee follows someone;
                    // otherwise the else branch takes the followee directly.
                    var newSubject = pSession.Users.FirstOrDefault( u => u.UserID == pFolloweeID && u.Subject != null );
                    if ( newSubject != null )
                    {
                        // Following someone who follows you would form a loop, so it is refused.
                        if ( newSubject.Subject.UserID == pUserID )
                        {
                            return false;
                        }
                        subject = newSubject.Subject;
                        pActualFolloweeID = newSubject.Subject.UserID;
                    }
                    else
                    {
                        subject = pSession.Users.FirstOrDefault( u => u.UserID == pFolloweeID );
                        // An unknown followee ID is not an error: the caller's follow is cleared,
                        // it returns true, and pActualFolloweeID is -1.
                        if ( subject == null )
                        {
                            pActualFolloweeID = -1;
                            user.Subject = null;
                            Cache.SaveChanges();
                            scope.Complete();
                            return true;
                        }
                    }

                    var cancelledFollowers = new List<int>();
                    // Anyone who followed the caller is detached and reported, since the caller
                    // now follows someone and a chain would form otherwise.
                    var followers = pSession.Users.Where( u => u.Subject == user );
                    foreach ( var follower in followers )
                    {
                        cancelledFollowers.Add( follower.UserID );
                        follower.Subject = null;
                    }
                    pCancelledFollowers = cancelledFollowers.ToArray();
                    user.Subject = subject;
                }

                Cache.SaveChanges();
                scope.Complete();
                return true;
            }
        }

        /// <summary>
        /// Resets the user's session-related fields and saves. Unlike ExitSession, it does not
        /// remove the user from the session's Users or notify anyone. DocumentID -1 matches the
        /// value ExitSession uses.
        /// </summary>
        protected void ClearUserSession( ServerUser pUser )
        {
            using ( var scope = StudioUtilities.CreateTransactionScope() )
            {
                if ( pUser.Session != null )
                {
                    pUser.Session = null;
                }

                if ( pUser.Subject != null )
                {
                    pUser.Subject = null;
                }
                pUser.DocumentID = -1;
                pUser.PagePosition = null;
                pUser.ThreeDPosition = null;
                pUser.CursorPosition = null;

                Cache.SaveChanges();
                scope.Complete();
            }
        }

        /// <summary>
        /// Adds the user to the session's Users and saves inside one transaction scope.
        /// </summary>
        protected void JoinSession( ServerUser pUser, ServerSession pSession )
        {
            using ( var scope = StudioUtilities.CreateTransactionScope() )
            {
                pSession.Users.Add( pUser );
                Cache.SaveChanges();

                scope.Complete();
            }
        }

        /// <summary>
        /// Removes the user from the session and resets their session fields.
        /// pFollowAttendeesAffected stays null unless some remaining attendee follows someone. In
        /// that case it lists the leaving user's ID if they were following, plus every attendee who
        /// followed them; those attendees' subjects are cleared.
        /// </summary>
        protected void ExitSession( ServerUser pUser, ServerSession pSession, out int[] pFollowAttendeesAffected )
        {
            using ( var scope = StudioUtilities.CreateTransactionScope() )
            {
                pFollowAttendeesAffected = null;
                var userID = pUser.UserID;

                pSession.Users.Remove( pUser );
                if ( pSession.Users.Any( user => user.Subject != null ) )
                {
                    var affected = new List<int>();
                    if ( pUser.Subject != null )
                    {
                        affected.Add( userID );
                    }
                    var followers = pSession.Users.Where( u => u.Subject != null && u.Subject.UserID == userID );
                    foreach ( var follower in followers )
                    {
                        follower.Subject = null;
                        affected.Add( follower.UserID );
                    }
                    pFollowAttendeesAffected = affected.ToArray();
                }

                // If the leaving user was following someone, every remaining attendee is later
                // told with a SetFollow carrying the leaving user's ID.
                var endpointsToNotify = new List<string>();
                if ( pUser.Session != null )
                {
                    pUser.Session = null;
                }

                if ( pUser.Subject != null )
                {
                    var users = pSession.Users.ToList();
                    foreach ( var user in users )
                    {
                        if ( user.UserID != pUser.UserID )
                        {
                            endpointsToNotify.Add( user.EndPoint );
                        }
                    }
                    pUser.Subject = null;
                }
                pUser.DocumentID = -1;
                pUser.PagePosition = null;
                pUser.ThreeDPosition = null;
                pUser.CursorPosition = null;

                // A DbUpdateConcurrencyException during the save is swallowed and the scope is
                // left uncompleted. The SetFollow messages below are still sent.
                try
                {
                    Cache.SaveChanges();
                    scope.Complete();
                }
                catch ( System.Data.Entity.Infrastructure.DbUpdateConcurrencyException )
                {
                }

                // Sent after the save attempt but while the scope is still open.
                foreach ( var endpoint in endpointsToNotify )
                {
                    Server.Send( Encoder.ParseEndPoint( endpoint ), CCommandResponses.SetFollow, CProtocol.FromID, pUser.UserID.ToString() );
                }
            }
        }

        protected void Log( Exception pException )
        {
            m_log.Error( "Operation Exception:", pException );
        }

        protected void Log( string pMessage )
        {
            m_log.Info( pMessage );
        }

        /// <summary>
        /// Writes one comma-separated Info line: "INFO" or "ERROR", the upper-cased command, the
        /// error message (only when the code is nonzero), then "name = value" for each parameter
        /// pair. For example, ("join", 0, null, "user", "7") gives "INFO,JOIN,,user = 7". An odd
        /// number of parameters drops all pairs.
        /// </summary>
        protected void Log( string pCommand, int pErrorCode, string pErrorMessage, params string[] pParameters )
        {
            char delimiter = ',';

            StringBuilder sb = new StringBuilder();

            sb.Append( pErrorCode == 0 ? "INFO" : "ERROR" );
            sb.Append( delimiter );
            sb.Append( pCommand.ToUpper() );
            sb.Append( delimiter );
            sb.Append( pErrorCode == 0 ? string.Empty : pErrorMessage ?? string.Empty );

            // Parameters are read as alternating name and value; a null value prints as empty.
            if ( pParameters != null && pParameters.Length % 2 == 0 )
            {
                int count = pParameters.Length / 2;
                for ( int i = 0; i < count; i++ )
                {
                    string name = pParameters[i * 2];
                    string value = pParameters[( i * 2 ) + 1];
                    sb.Append( delimiter );
                    sb.Append( name + " = " + ( value ?? string.Empty ) );
                }
            }

            string message = sb.ToString();
            // Goes through the Info overload, so lines marked ERROR are still logged at Info
            // level.
            Log( message );
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposes Cache if one is present, then ends the performance record started in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            if ( Cache != null )
            {
                Cache.Dispose();
            }
            m_performanceDataManager.End();
        }

        #endregion
    }
}
