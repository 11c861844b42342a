#region

using System;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

#endregion

namespace Mirilix.Studio.Data {
#if REPEATED_DECLARATION // repeats CreateProjectRequest of CreateProjectRequest.cs, the int-typed form its callers (120's and 154's services, 220's DtoConverter) fill
  // v1 Related Interfaces
  public class CreateProjectRequest :IStudioRequest {
    /// <summary>
    /// Token that represents user
    /// </summary>
    public string UserToken { get; set; }

    /// <summary>
    /// Name of the project
    /// </summary>
    public string ProjectName { get; set; }

    /// <summary>
    /// What types of notifications to send the project
    /// </summary>
    public bool Notifications { get; set; }

    /// <summary>
    /// Access control mode of the project
    /// </summary>
    public StudioProjectAccessControlMode AccessControlMode { get; set; }

    /// <summary>
    /// Version of the project to create (1: old perms, 2: new perms, 3: external sharing, 4: versioning)
    /// </summary>
    public StudioProjectVersion Version { get; set; }

    /// <summary>
    /// Version of the folder perms to use
    /// </summary>
    public StudioPermissionVersion? PermissionVersion { get; set; }
  }
#endif

  /// <summary>
  /// This operation creates a new project on the Driver.
  /// </summary>
  public class StudioOperationCreateProject : AStudioOperation<CreateProjectRequest> {
    public StudioOperationCreateProject(StudioOperationParams<CreateProjectRequest> opParams) : base(opParams) { }

    public override StudioResponse Execute() {
      if (!ValidateClientCompatibility(UserAgent)) {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<string>(CreateProject());
    }

    /// <summary>
    /// creates a new project on the Driver.
    /// <returns>The public ID of the new project</returns>
    /// </summary>
    private string CreateProject() {
      if (!License.Validated) {
        throw new StudioException(CErrorCodes.ERROR_C_TRIAL_EXPIRED);
      }

      // Is user allowed to create projects
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      // Check that account status is okay with this operation
      StudioUtilities.CheckAccountStatus(DbContext, user);

      // Check if user needs to validate their email in order to create a project
      StudioUtilities.CheckAccountValidation(DbContext, user);

      if (!UserHasCreateSessionPermission(user)) {
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED,
            "This user is not permitted to create a project");
      }

      StudioUtilities.CheckProjectName(Request.ProjectName);

      Project project;
      Mirilix.Studio.Data.EntityModel.ProjectItem rootFolder;

      using (var scope = StudioUtilities.CreateTransactionScope()) {
        // create project
        project = new Project() {
            Name = Request.ProjectName,
            Owner = user,
            PublicID = StudioUtilities.GenerateUniquePublicID(DbContext),
            AccessControlMode = Request.AccessControlMode,
            Version = Request.Version,
            ContentHost = StudioUtilities.ContentHostForStudioVersion(Request.Version),
            LastActivity = DateTime.UtcNow,
            Status = (int)ProjectStatus.Pending,
            PermissionVersion = (Request.PermissionVersion == 2) ? 2 : (int?)null
        };
        DbContext.Projects.Add(project);
        DbContext.SaveChanges();

        // create root folder
        rootFolder = new Mirilix.Studio.Data.EntityModel.ProjectItem() {
            Project = project,
            Name = string.Empty,
            IsFolder = true,
            Status = (int)ProjectStatus.Pending
        };
        // add everyone read and write to allow sub-folders by default
        if (Request.PermissionVersion == 2) {
          Mirilix.Studio.Data.EntityModel.ProjectFolderPermission permission = new ProjectFolderPermission {
            Project = project,
            ProjectItem = rootFolder,
            Permission = (int)ProjectFolderPermissionLevel.ReadWrite
          };
          DbContext.ProjectFolderPermissions.Add(permission);
          StudioUtilities.AddOldProjectPermissionAllow(DbContext, project);
        }
        DbContext.ProjectItems.Add(rootFolder);
        DbContext.SaveChanges();

        // add user to notifications if requested
        if (Request.Notifications) {
          var subController = new NotificationSubscriptionController(DbContext);
          subController.Add(user.UserID, NotificationChannel.ProjectActivity, project.ProjectID);
        }

        scope.Complete();

        return project.PublicID;
      }
    }

    public override bool ValidateClientCompatibility(string userAgent) {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }

    private bool UserHasCreateSessionPermission(Mirilix.Studio.Data.EntityModel.User user) {
      return user.CreateProject;
    }
  }
}
