using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data {
  // v2 Related Interfaces
  public class DeleteFileByNameRequest {
    /// <summary>
    /// Token that represents user
    /// </summary>
    public string UserToken { get; set; }

    /// <summary>
    /// Public id of the session
    /// </summary>
    public string PublicSessionID { get; set; }

    /// <summary>
    /// The file name to delete
    /// </summary>
    public string FileName { get; set; }
  }

  /// <summary>
  /// This operation deletes a session document on a sub-instance let by a Driver.  
  /// The session document to delete will be located on the same Driver as the session.
  /// </summary>
  public class StudioOperationDeleteFileByName : AStudioOperation<DeleteFileByNameRequest> {
    public StudioOperationDeleteFileByName(StudioOperationParams<DeleteFileByNameRequest> opParams) : base(opParams) { }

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

      var doc = StudioUtilities.GetSessionDocumentByName(DbContext, session, Request.FileName);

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
