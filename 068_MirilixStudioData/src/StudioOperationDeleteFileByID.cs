using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data {
  // v1 Related Interfaces
  public class DeleteFileByIDRequest {
    /// <summary>
    /// Token that represents user
    /// </summary>
    public string UserToken { get; set; }

    /// <summary>
    /// Public id of the session
    /// </summary>
    public string PublicSessionID { get; set; }

    /// <summary>
    /// The file ID to delete
    /// </summary>
    public int DocumentID { get; set; }
  }

  /// <summary>
  /// This operation deletes a session document on a sub-instance let by a Driver.  
  /// The session document to delete will be located on the same Driver as the session.
  /// </summary>
  public class StudioOperationDeleteFileByID : AStudioOperation<DeleteFileByIDRequest> {
    public StudioOperationDeleteFileByID(StudioOperationParams<DeleteFileByIDRequest> opParams) : base(opParams) { }

    public override StudioResponse Execute() {
      if (!ValidateClientCompatibility(UserAgent)) {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      DeleteFile();

      return null;
    }

    /// <summary>
    /// deletes a session document on a Mirilix Studio Driver.
    /// </summary>
    private void DeleteFile() {
      // check if asking user has permission for this session
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
      var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

      // this is the version 1 way of doing things - require you to give IDs
      var doc = StudioUtilities.GetSessionDocument(DbContext, session, Request.DocumentID);

      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
      }
      if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.AddDocuments)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
      }

      StudioUtilities.DeleteSessionDocument(DbContext, doc, user);
    }

    public override bool ValidateClientCompatibility(string userAgent) {
      return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
