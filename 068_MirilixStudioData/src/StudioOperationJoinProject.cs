/*
 * Handles a join-project request. Execute checks the client user agent, then JoinProject checks
 * the license, loads the user and project, runs the account checks and the access rule in
 * UserCanJoinProject, and records project activity. The user's membership is added, or its
 * Forgotten flag is cleared if it already exists, and the first iPad join marks the project with
 * HasIpadUsers. After one SaveChanges, if this join set that flag and the setting allows it, one
 * change notification is published for each project item with its highest revision.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Data
{
  public class StudioOperationJoinProject : AStudioOperation<JoinProjectRequest>
  {
    public StudioOperationJoinProject(StudioOperationParams<JoinProjectRequest> opParams) : base(opParams)
    {
      
    }


    public override StudioResponse Execute()
    {
      //----- 10.0 Join project

      // 10.1 Validation
      if (!ValidateClientCompatibility(UserAgent))
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

      JoinProject();      

      // No response object is built; failures surface as StudioException instead.
      return null;
    }

    private void JoinProject()
    {
      if (!License.Validated)
        throw new StudioException(CErrorCodes.ERROR_C_TRIAL_EXPIRED);

      string projectPublicID = StudioUtilities.CleansePublicID(Request.PublicProjectID);

      //base validation
      User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
      Project project = StudioUtilities.GetProject(DbContext, projectPublicID);
      StudioUtilities.CheckAccountStatus(DbContext, user);
      StudioUtilities.CheckAccountValidation(DbContext, user);

      // join Project validation
      if (!UserCanJoinProject(DbContext, user, project))
        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

      // update last activity
      StudioUtilities.NoteProjectActivity(DbContext, project);

      // Membership is matched by Project reference, and an existing entry is reused rather than
      // duplicated, so rejoining only resets Forgotten.
      if (user.JoinedProjects.FirstOrDefault(p => p.Project == project) == null)
      {
        user.JoinedProjects.Add(new ProjectMember { Forgotten = false, Project = project, ProjectID = project.ProjectID, User = user, UserID = user.UserID });
      }
      else
      {
        var projectMember = user.JoinedProjects.FirstOrDefault(p => p.Project == project);
        projectMember.Forgotten = false;
      }

      bool isIpadUser = false;
      // Lower-casing first makes the match case-insensitive, so "iPad" and "IPAD" both count.
      if (this.UserAgent.ToLower().Contains("ipad"))
      {
        // isIpadUser becomes true only when this join changes the flag from null or false, so
        // later iPad joins skip the bulk publish below.
        if (!project.HasIpadUsers.HasValue || !project.HasIpadUsers.Value)
        {
          project.HasIpadUsers = true;
          isIpadUser = true;
        }
      }

      DbContext.SaveChanges();

      if (isIpadUser && GlobalSettings.QSettings.CreateBulkTileProjectRequestsOnIpadJoin)
      {
        // a User's first time logging in from iPad will issue a bulktile of the entire project
        foreach (ProjectItem item in project.ProjectItems)
        {
          // Takes the highest revision, or null when the item has no history, which is published
          // as 0 below; for example, revisions 1, 3 and 2 give 3.
          var max = item.ProjectItemHistories.Select(p => p.RevisionNumber).OrderByDescending(p => p).FirstOrDefault();

          NotificationPublisher.Publish(new ProjectItemChangeNotification()
          {
            DocumentName = item.Name,
            ProjectItemId = item.ProjectItemID,
            ProjectId = item.ProjectID,
            RevisionNumber = max != null ? max.Value : 0,
            ProjectPublicId = item.Project.PublicID,
            HasIpadUsers = item.Project.HasIpadUsers,
            Upload = true,
            CompareToPrevious = false,
            PostBackToStudio = true,
          });
        }
      }
    }

    /// <summary>
    /// Rules are checked in order: owner, then a restricted-user entry matched by email, then the
    /// access mode. A restricted entry whose status is neither Allow nor Deny falls through to the
    /// access mode, so such a user, like one with no entry, joins only when the project is
    /// OpenAccess.
    /// </summary>
    public static bool UserCanJoinProject(StudioDbContext dbContext, User user, Project project)
    {
      // project owner is auto-yes
      if (project.UserID == user.UserID)
        return true;

      var restrictedUser = dbContext.ProjectRestrictedUsers.FirstOrDefault(p => p.ProjectID == project.ProjectID && p.Email == user.Email);
      if (restrictedUser != null)
      {
        switch ((RestrictedUserStatus)restrictedUser.Status)
        {
          case RestrictedUserStatus.Allow:
            return true;
          case RestrictedUserStatus.Deny:
            return false;
        }
      }

      return (UserAccessControlMode)project.AccessControlMode == UserAccessControlMode.OpenAccess ? true : false;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }

  }
}
