using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data {
  // v1 Related Interfaces
  public class CreateProjectFolderRequest {
    /// <summary>
    /// Token that represents user
    /// </summary>
    public string UserToken { get; set; }

    /// <summary>
    /// The unique pID of this project
    /// </summary>
    public string PublicProjectID { get; set; }

    /// <summary>
    /// The Id of the folder that the new folder belongs to; omit to have the new folder belong to the project root
    /// </summary>
    public int ParentFolderID { get; set; }

    /// <summary>
    /// The name to give the new folder
    /// </summary>
    public string FolderName { get; set; }

    /// <summary>
    /// A comment on the new folder
    /// </summary>
    public string Comment { get; set; }
  }


  /// <summary>
  /// This operation creates a new project folder on the Driver.
  /// </summary>
  public class StudioOperationCreateProjectFolder : AStudioOperation<CreateProjectFolderRequest> {
    public StudioOperationCreateProjectFolder(StudioOperationParams<CreateProjectFolderRequest> opParams)
        : base(opParams) { }

    public override StudioResponse Execute() {
      if (!ValidateClientCompatibility(UserAgent)) {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<int>(CreateProjectFolder());
    }

    /// <summary>
    /// creates a new project folder on the Driver.
    /// </summary>
    /// <returns>The ID of the new folder</returns>
    private int CreateProjectFolder() {
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
      Mirilix.Studio.Data.EntityModel.Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

      if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
      }

      // Check project and folder permissions
      if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.FullControl, ProjectPermissionType.AddItems)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
      }

      if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.ParentFolderID, ProjectFolderPermissionLevel.ReadWrite)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
      }

      var deferredDeleteController = new DeferredProjectDelete();
      return deferredDeleteController.CreateProjectFolder(DbContext, ClientStudioVersion, user, Request.PublicProjectID,
          Request.ParentFolderID, Request.FolderName, Request.Comment, true);
    }

    public override bool ValidateClientCompatibility(string userAgent) {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
