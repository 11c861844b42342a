#region

using System;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

#endregion

namespace Mirilix.Studio.Data {
  // v1 Related Interfaces
  public class CreateSessionRequest {
    /// <summary>
    /// User Identifier
    /// </summary>
    public int UserID { get; set; }

    /// <summary>
    /// The name to give the session
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The initial session permission.  v2 and higher.
    /// </summary>
    public int? Permission { get; set; }

    /// <summary>
    /// What types of notifications to send the session
    /// </summary>
    public int Notification { get; set; }

    /// <summary>
    /// The type of session
    /// </summary>
    public int Type { get; set; }

    /// <summary>
    /// The requested usage environment of the driver.
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// The UTC time that the session will expire and will be deleted.  Null will never expire
    /// Example is from Jan 1st 2012 represented as ticks is 634598496000000000
    /// </summary>
    public long? ExpirationDate { get; set; }
  }


  /// <summary>
  /// This operation creates a new session on a Driver.  It does not create a corresponding session on the sub-instance 
  /// where the session will live.
  /// </summary>
  public class StudioOperationCreateSession : AStudioOperationSession<CreateSessionRequest> {
    public StudioOperationCreateSession(StudioOperationParams<CreateSessionRequest> opParams) : base(opParams) { }

    public override StudioResponse Execute() {
      if (!ValidateClientCompatibility(UserAgent)) {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<SessionData>(CreateSession(Request));
    }

    /// <summary>
    /// creates a new session on a Driver.
    /// </summary>
    /// <param name="request"></param>
    /// <returns><see cref="SessionData"/></returns>
    private SessionData CreateSession(CreateSessionRequest request) {
      if (!License.Validated) {
        throw new StudioException(CErrorCodes.ERROR_C_TRIAL_EXPIRED);
      }

      var user = DbContext.Users.FirstOrDefault(x => x.UserID == request.UserID);
      if (user == null) {
        throw new StudioException(CErrorCodes.ERROR_C_NOUSER);
      }

      if (request.Version != 1 && request.Permission.HasValue) {
        throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);
      }

      if (user.UserStatus == UserStatus.Suspended) {
        throw new StudioException(CErrorCodes.ERROR_C_USER_ACCOUNTCLOSED);
      }

      if (!UserHasCreateSessionPermission(user)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
      }

      DateTime? expirationDate = null;
      if (Request.ExpirationDate.HasValue) {
        try {
          var value = Request.ExpirationDate.Value;
          expirationDate = new DateTime(value);
        } catch (Exception ex) {
          throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT, ex);
        }
      }

      StudioUtilities.CheckSessionName(request.Name);

      var session = new Session {
          Owner = user,
          Name = request.Name,
          PublicID = StudioUtilities.GenerateUniquePublicID(DbContext),
          Permission = request.Permission ?? 0,
          Type = request.Type,
          Created = DateTime.UtcNow,
          LastConnected = DateTime.UtcNow,
          Version = request.Version,
          ContentHost = StudioUtilities.ContentHostForStudioVersion(request.Version),
          ExpirationDate = expirationDate,
          ExpirationReminderCount = 0
      };

      try {
        DbContext.Sessions.Add(session);
        DbContext.SaveChanges();

        if (Request.Notification == 1) {
          var subController = new NotificationSubscriptionController(DbContext);
          subController.Add(user.UserID, UserNotificationSubscription.PROP_SESSION_ID, session.SessionID);
        }

        var response = BuildSessionDataFromEntity(session, user.UserID);
        return response;
      } catch (DbUpdateException ex) {
        // Check whether or not the sql error code is due to a duplicate row entry.
        var sqlEx = ex.GetBaseException() as SqlException;
        if (sqlEx != null && sqlEx.Number == 2601) {
          throw new StudioException(CErrorCodes.ERROR_C_SESSION_EXISTS);
        }
        throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);
      }
    }

    public override bool ValidateClientCompatibility(string userAgent) {
      switch (Request.Version) {
        case 1:
          return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);

        case 2:
          return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);

        default:
          return false;
      }
    }

    private bool UserHasCreateSessionPermission(Mirilix.Studio.Data.EntityModel.User user) {
      return user.CreateSession;
    }
  }
}
