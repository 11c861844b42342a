/*
 * Creates a collaboration session from a web request. The operation first checks the client
 * against the gateway for the requested version. It then checks the license, the user, the pairing
 * of permission and version, suspension and the user's creation right, and only then saves a new
 * Session entity. After the save assigns the session's ID, an optional notification subscription
 * is added and the entity is mapped to a SessionData result, whose Notification flag is read back
 * from the subscription store. The abstract base shares that mapping and a document builder with
 * other session operations, and database update failures become StudioException codes.
 */
using System;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Input for session creation: Version selects both the client compatibility gateway and the
    /// content host, and ExpirationDate is read as DateTime ticks.
    /// </summary>
    public class CreateSessionWebRequest
    {
        public string UserToken { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Accepted only when Version is 1; a null value is stored as permission 0.
        /// </summary>
        public int? Permission { get; set; }
        /// <summary>
        /// Only the value 1 subscribes the creator to the new session; any other value adds no
        /// subscription.
        /// </summary>
        public int Notification { get; set; }
        public int Type { get; set; }
        public int Version { get; set; }
        public long? ExpirationDate { get; set; }
    }

    public abstract class AStudioOperationSession<T> : AStudioOperation<T>
    {
        /// <summary>
        /// The watched property of a session's subscribers.
        /// </summary>
        protected const string CNST_SESSION_TYPE = UserNotificationSubscription.PROP_SESSION_ID;

        /// <summary>
        /// New session documents keep their content in the database.
        /// </summary>
        protected const string CNST_DEFAULT_FILE_LOCATION = DocumentUtils.LOCATION_DB;

        protected AStudioOperationSession(StudioOperationParams<T> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Copies the entity's fields into a SessionData, except Notification, which is 1 only when
        /// the given user holds a subscription on this session's ID; the session must already be
        /// saved so that SessionID is set.
        /// </summary>
        protected SessionData BuildSessionDataFromEntity(Session session, int userID)
        {
            NotificationSubscriptionController notificationSubscriptionController = new NotificationSubscriptionController(DbContext);
            bool zNotification = notificationSubscriptionController.IsSubscribed(userID, CNST_SESSION_TYPE, session.SessionID);

            SessionData data = new SessionData();
            data.SessionID = session.SessionID;
            data.Name = session.Name;
            data.PublicID = session.PublicID;
            data.UserID = session.UserID;
            data.Type = session.Type;
            data.Notification = zNotification ? 1 : 0;
            data.Status = (int)session.Status;
            data.Permission = session.Permission;
            data.Created = session.Created;
            data.LastConnected = session.LastConnected;
            data.NotificationArchive = session.NotificationArchive;
            data.NotificationDelete = session.NotificationDelete;
            data.Version = session.Version;
            data.ContentHost = session.ContentHost;
            data.ExpirationDate = session.ExpirationDate;
            data.SessionEndDate = session.SessionEndDate;
            data.Expired = session.Expired;

            return data;
        }

        /// <summary>
        /// Builds a Document whose content sits inline in Blob, with status 0, attached to the
        /// session and the uploader; it is not added to the DbContext here, so the caller must add
        /// and save it.
        /// </summary>
        protected Document BuildDocumentDb(Session session, int uploaderID, string fileName, int size, string crc, string source, byte[] content)
        {
            Document document = new Document();
            document.Name = fileName;
            document.Location = CNST_DEFAULT_FILE_LOCATION;
            document.Size = size;
            document.CRC = crc;
            document.Blob = content;
            document.Source = source;
            document.Status = 0;
            document.Session = session;
            document.UserID = uploaderID;

            return document;
        }
    }

    public class StudioOperationCreateSessionWeb : AStudioOperationSession<CreateSessionWebRequest>
    {
        public StudioOperationCreateSessionWeb(StudioOperationParams<CreateSessionWebRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // Runs before any database work, and a Version other than 1 or 2 also fails here with
            // 99995.
            if(!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<SessionData>(Session_Create());
        }

        private SessionData Session_Create()
        {
            if( !License.Validated )
            {
                throw new StudioException( 20000 );
            }

            User user = StudioUtilities.GetUser( DbContext, Request.UserToken, Identity, ClientStudioVersion );
            if( user == null )
            {
                throw new StudioException( 12001 );
            }

            // For example, Version 2 with Permission 3 fails with 99996, while Version 2 with no
            // Permission continues and stores permission 0.
            if( Request.Version != 1 && Request.Permission != null )
            {
                throw new StudioException( 99996 );
            }

            if( user.UserStatus == UserStatus.Suspended )
            {
                throw new StudioException( 12008 );
            }

            if( !_IsSessionCreationAllowed( user ) )
                throw new StudioException( 16000 );

            DateTime? expirationDate = null;
            // Create a nullable DateTime to ensure that the default constructure works
            if (Request.ExpirationDate != null)
            {
                try
                {
                    // The long is taken as ticks; a negative value or one beyond DateTime.MaxValue
                    // throws ArgumentOutOfRangeException, which is reported as 99996.
                    expirationDate = new DateTime((long)Request.ExpirationDate);
                }
                catch (Exception ex)
                {
                    throw new StudioException(99996, ex);
                }
            }

            StudioUtilities.CheckSessionName(Request.Name);
            // The requested expiry becomes SessionEndDate; the entity's ExpirationDate is not set
            // here.
            Session session = new Session
            {
                Owner = user,
                Name = Request.Name,
                PublicID = StudioUtilities.GenerateUniquePublicID( DbContext ),
                Permission = Request.Permission != null ? (int)Request.Permission : 0,
                Type = Request.Type,
                Created = DateTime.UtcNow,
                LastConnected = DateTime.UtcNow,
                Version = Request.Version,
                ContentHost = StudioUtilities.ContentHostForStudioVersion( Request.Version ),
                SessionEndDate = expirationDate,
                ExpirationReminderCount = 0,
            };
            try
            {
                DbContext.Sessions.Add( session );
                // Saving first gives the session its SessionID, which both the subscription and
                // the returned data need.
                DbContext.SaveChanges();

                if( Request.Notification == 1 )
                {
                    NotificationSubscriptionController notificationController = new NotificationSubscriptionController( DbContext );
                    notificationController.Add( user.UserID, CNST_SESSION_TYPE, session.SessionID );
                }

                SessionData data = BuildSessionDataFromEntity( session, user.UserID );
                return data;
            }
            catch( System.Data.Entity.Infrastructure.DbUpdateException e )
            {
                var sqlException = e.GetBaseException() as System.Data.SqlClient.SqlException;
                // SQL Server error 2601 means a duplicate key in a unique index and is reported as
                // 11000; every other update failure becomes 99999.
                if( sqlException != null && sqlException.Number == 2601 )
                {
                    throw new StudioException( 11000 );
                }

                throw new StudioException( 99999 );
            }
        }
        
        public override bool ValidateClientCompatibility(string userAgent)
        {
            switch (Request.Version)
            {
                // Version 1 requests accept clients that pass the combined version 1 and 2
                // gateway, Version 2 requests use only the Version2 gateway, and any other value
                // is refused.
                case 1:
                    return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
                case 2:
                    return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
                default:
                    return false;
            }
        }

        private bool _IsSessionCreationAllowed( User user )
        {
            return user.CreateSession;
        }
    }
}
