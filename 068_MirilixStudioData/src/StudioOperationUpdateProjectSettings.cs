using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class that updates a Studio project's settings (the access control
    /// mode and the user's security change notification state).
    /// </summary>
    public class StudioOperationUpdateProjectSettings : AStudioOperation<UpdateProjectSettingsRequest>
    {
        public StudioOperationUpdateProjectSettings(StudioOperationParams<UpdateProjectSettingsRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes the StudioOperationUpdateProjectSettings Studio Operation against
        /// the data layer.
        /// </summary>
        /// <returns>Always null.</returns>
        public override StudioResponse Execute()
        {
            // Ensure the caller's client is compatible with this
            // operation based on its User-Agent header string.
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                // A client that fails the compatibility gate is refused before any user or project
                // lookup runs.
                throw new StudioException(99995);
            }

            this.DoInternalHandling();

            // This operation has no response payload; callers receive null on success.
            return null;
        }

        #region Operation Impl
        /// <summary>
        /// Applies the requested access control mode to the project and
        /// updates the user's security change notification state.
        /// </summary>
        private void DoInternalHandling()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
            bool userNotifications;
            int originalAccessControlMode;

            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                // User doesn't have the collaboration access to modify the Project, so throw an exception
                throw new StudioException(16000);
            }
            else if (!StudioUtilities.UserMeetsAnyProjectPermissions(
                this.DbContext, user, project, ProjectPermissionType.FullControl))
            {
                // User doesn't have the appropriate permission to modify the Project, so throw an exception
                throw new StudioException(16000);
            }

            // Account for activity on the Project
            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // The mode has to be captured before the assignment below, since the member filter
            // compares the old mode with the requested one.
            originalAccessControlMode = project.AccessControlMode;

            // Apply updates to the Project
            project.AccessControlMode = this.Request.AccessControlMode;

            // If updating the AccessControlMode to "anyone", remove any "blacklisted" Project members
            if (originalAccessControlMode == 0
                && this.Request.AccessControlMode == 1)
            {
                // Only a change from mode 0 to mode 1 filters members; every other transition,
                // including 1 to 1, leaves the list untouched. Members for whom UserCanJoinProject
                // returns false are dropped, so the check runs against the project as it stands
                // after the new mode has been assigned.
                project.Members = project
                    .Members
                    .Where(u => StudioOperationJoinProject.UserCanJoinProject(DbContext, u.User, project))
                    .ToList();
            }

            // Do we want notifications on this Project?
            userNotifications = this.Request.Notifications;

            // Update the SECURITY CHANGE notification state
            var notificationController = new NotificationSubscriptionController(DbContext);
            // The subscription is always written for the calling user, whether or not the access
            // mode changed.
            notificationController.Set(user.UserID, "ProjectID", project.ProjectID, userNotifications);

            // Nothing is persisted until this call, so a throw from the member filter or the
            // subscription update leaves the project unchanged.
            this.DbContext.SaveChanges();
        }
        #endregion Operation Impl

        #region ClientVersionCompatibilityVerifier Impl
        /// <summary>
        /// Validates client version compatibility. If the client version is
        /// not compatible with this operation, then the value returned from
        /// this method should be false.
        /// </summary>
        /// <param name="userAgent">The value of the User-Agent request header.</param>
        /// <returns>True if the client is compatible with this API request,
        /// or False if the client is not.</returns>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion ClientVersionCompatibilityVerifier Impl
        
    } // End of class StudioOperationUpdateProjectSettings

} // End of namespace
