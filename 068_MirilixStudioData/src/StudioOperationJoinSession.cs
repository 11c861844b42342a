using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public class StudioOperationJoinSession : AStudioOperation<JoinSessionRequest>
    {
        private Session _session;

        public StudioOperationJoinSession( StudioOperationParams<JoinSessionRequest> opParams )
            : base( opParams )
        {
            _session = StudioUtilities.GetSession( DbContext, opParams.Request.PublicSessionID );
        }

        public override StudioResponse Execute()
        {
            if ( !ValidateClientCompatibility( UserAgent ) )
            {
                throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
            }

            return new BasicStudioResponse<JoinSessionResponse>( OperationLogic() );
        }

        private JoinSessionResponse OperationLogic()
        {
            //Validate lic
            if ( !License.Validated )
            {
                throw new StudioException( CErrorCodes.ERROR_C_TRIAL_EXPIRED );
            }

            //Determine if this a public ID and format it correctly
            String cleansedPubSessionId = StudioUtilities.CleansePublicID( Request.PublicSessionID );

            User user = DbContext.Users.Where( u => u.UserID == Request.UserID ).FirstOrDefault();
			_session = StudioUtilities.GetSession( DbContext, cleansedPubSessionId );

            if ( user == null )
            {
                throw new StudioException( CErrorCodes.ERROR_C_NOMATCH );
            }

            Boolean isUserTechnican = StudioUtilities.IsTechnician( user );

            // Throws an exceptions for version mismatch, etc.  
            CreateSessionGateway().ValidateSession(_session);

            // User should not be in disabled state
            if ( user.UserStatus == UserStatus.Suspended )
            {
                throw new StudioException( CErrorCodes.ERROR_C_USER_ACCOUNTCLOSED );
            }

                // User should not be in archived state
            else if (user.UserStatus == UserStatus.Archived)
            {
                throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNTCLOSED);
            }

            //Session should not be deleted or exported to pdf
            if ( _session.Status == SessionStatus.Deleted || _session.Status == SessionStatus.ExportedToPdf)
            {
                throw new StudioException( CErrorCodes.ERROR_C_NOSESSION );
            }

            // Session should not be expired
            else if ( _session.Status == SessionStatus.Expired )
            {
                throw new StudioException( CErrorCodes.ERROR_C_NOSESSION );
            }

                // If session is in hibernation, user must have permission to recover session to rejoin
            else if ( _session.Status == SessionStatus.Hibernating )
            {
                if ( !StudioUtilities.UserMeetsAnySessionPermissions( DbContext, user, _session, SessionPermissionType.Recover ) )
                {
                    throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
                }

                _session.Status = SessionStatus.Active;
                _session.NotificationDelete = (int)SessionNotificationStages.None;
                _session.NotificationArchive = (int)SessionNotificationStages.None;

                DbContext.SaveChanges();
            }

            // Checking current attendee list
            Attendee attendee = DbContext.Attendees.Where( a => ( a.User.UserID == user.UserID ) && ( a.Session.SessionID == _session.SessionID ) ).FirstOrDefault();

            //If user is not already connected to Studio session
            if ( attendee == null )
            {
                Dictionary<String, String> userConfig = StudioUtilities.GetUserStudioConfiguration( DbContext, user.UserID );

                // Check if user limit on session has been reached
                Int32 numberOfAttendees = DbContext.Attendees.Where( a => a.Session.SessionID == _session.SessionID ).Count();
                Int32 maximumAttendees = -1;
                if ( !Int32.TryParse( userConfig[GlobalSettings.ChatSettingKeyMaximumAttendees], out maximumAttendees ) ) maximumAttendees = -1;

                if ( ( maximumAttendees >= 0 ) && ( numberOfAttendees >= maximumAttendees ) )
                {
                    throw new StudioException( CErrorCodes.ERROR_C_SESSION_MAXATTENDEESLIMIT );
                }

                // Do we have someone with this name connected to this session already?
                Attendee attendeeLocal = DbContext.Attendees.Include( "Session" )
                    .Where( a => ( a.Session.SessionID == _session.SessionID ) && ( a.Name == Request.AttendeeName ) )
                    .FirstOrDefault();

                // The attendee name exists already, and the user isn't the same one. Yikeserson! Bad news.
                if ( ( attendeeLocal != null ) && ( attendeeLocal.User.UserID != user.UserID ) )
                {
                    throw new StudioException( CErrorCodes.ERROR_C_ATTENDEE_EXISTS );
                }
            }

            Boolean bIsOwner = ( _session.UserID == user.UserID );

            //For tech user, bypass creating Attendee record and permission checking
            if ( isUserTechnican && !bIsOwner )
            {
                // Build the reply message
                JoinSessionResponse replyTech = new JoinSessionResponse();
                replyTech.AttendeeName = Request.AttendeeName;
                replyTech.ChatID = -1;

                // Return the completed response
                return replyTech;
            }

            // Test permission to join this session
            CheckSessionJoinPermissions( DbContext, user, _session );

            if ( attendee == null )
            {
                attendee = new Attendee()
                {
                    User = user,
                    Session = _session,
                    Name = Request.AttendeeName,
                    Status = AttendeeStatus.In,
                    LastConnected = DateTime.UtcNow,
                    StatusMessage = String.Empty,
                    Forgotten = false,
                };
                DbContext.Attendees.Add( attendee );
            }
            else
            {
                attendee.Status = AttendeeStatus.In;
                attendee.LastConnected = DateTime.UtcNow;
                attendee.Forgotten = false;
            }

            _session.LastConnected = DateTime.UtcNow;

            // Checking if its iPad user
            Boolean bIsIPadUser = false;
            if ( UserAgent.ToLower().Contains( "ipad" ) && !_session.HasIpadUsers )
            {
                _session.HasIpadUsers = true;
                bIsIPadUser = true;
            }

            // Save back chat update
            try
            {
                DbContext.SaveChanges();
            }
            catch ( System.Data.Entity.Infrastructure.DbUpdateException )
            {
                throw new StudioException( CErrorCodes.ERROR_C_ATTENDEE_EXISTS );
            }

            if ( bIsIPadUser && GlobalSettings.QSettings.CreateBulkTileSessionRequestsOnIpadJoin )
            {
                foreach ( Document document in _session.Documents )
                {
                    NotificationPublisher.Publish( new SessionDocumentChangeNotification()
                    {
                        DocumentName = document.Name,
                        DocumentId = document.DocumentID,
                        SessionId = _session.SessionID,
                        SessionPublicId = _session.PublicID,
                        HasIpadUsers = _session.HasIpadUsers,
                        Upload = true,
                        CompareToPrevious = false,
                        PostBackToStudio = true,
                    } );
                }
            }

            // Build the reply message
            JoinSessionResponse reply = new JoinSessionResponse();
            reply.AttendeeName = attendee.Name;

            // Push a chat message to the channel
            if ( !String.IsNullOrEmpty( Request.ChatMessage ) )
            {
                Int32 chatId = StudioUtilities.AppendChatHistory( DbContext, user.UserID, _session, Request.ChatMessage, -1, "", (Int32)ChatTypeEnum.Chat, null, "" );
                reply.ChatID = chatId;
            }

            // Return the completed response
            return reply;
        }

        private static void CheckSessionJoinPermissions( StudioDbContext dc, User user, Session session )
        {
            // if user is the owner then just break out
            if ( user.UserID == session.UserID )
            {
                return;
            }

            // Joining an expired session requires permission to recover it
            if ( session.Expired )
            {
                if ( !StudioUtilities.UserMeetsAnySessionPermissions( dc, user, session, SessionPermissionType.Recover ) )
                {
                    throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
                }
            }

            SessionRestrictedUser restrictedUser = dc.SessionRestrictedUsers
              .Where( r => r.Email == user.Email && r.Session.SessionID == session.SessionID ).FirstOrDefault();

            // If the user does not contain any information linking him to the session, then
            // we will need to create the default record: He must request that session be granted.
            if ( restrictedUser == null )
            {
                // If this is a public session, then we will reroute in order to join the session anyway.
                if ( (SessionType)session.Type == SessionType.Public )
                {
                    return;
                }

                // Else, we will determine that they need to request to join the session.  They will see a 
                // warning that they must request access before the cloud server grants access
                dc.SessionRestrictedUsers.Add( new SessionRestrictedUser()
                {
                    Email = user.Email,
                    Session = session,
                    Status = (Int32)RestrictedUserStatus.Pending,
                    Message = String.Empty,
                } );

                dc.SaveChanges();

                throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
            }

            // Otherwise, determine if they are restricted.  If the user has been restricted,
            // they must wait for the user to set them free.  Otherwise, they are allowed access
            switch ( (RestrictedUserStatus)restrictedUser.Status )
            {
                case RestrictedUserStatus.Allow:
                    {
                        break;
                    }

                case RestrictedUserStatus.Deny:
                    {
                        throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
                    }

                case RestrictedUserStatus.Pending:
                    {
                        // If this session is public, then they may reconnect anyway.
                        //  Else, they will need to wait for a response.
                        if ( (SessionType)session.Type == SessionType.Public )
                        {
                            break;
                        }

                        throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
                    }

                default:
                    {
                        throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
                    }
            }
        }

        public override Boolean ValidateClientCompatibility( String userAgent )
        {
            switch ( (StudioServerVersions)_session.Version )
            {
                case StudioServerVersions.Version1_0:
                    return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent );

                case StudioServerVersions.Version2_0:
                    return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility( userAgent );

                default:
                    return false;
            }
        }

        // We want to make sure we give them the right version
        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayVersionIsLessOrEqual( ClientStudioVersion );
        }
    }
}
