using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public class UpdateProjectUserAccessRequest
    {
        public string UserToken
        {
            get;
            set;
        }
        public string UserEmail
        {
            get;
            set;
        }
        public string PublicProjectID
        {
            get;
            set;
        }
        /// <summary>
        /// Cast directly to RestrictedUserStatus with no range check, so any integer is passed on
        /// as a status.
        /// </summary>
        public int Status
        {
            get;
            set;
        }

    } // End of class UpdateProjectUserAccessRequest

    public class StudioOperationUpdateProjectUserAccess : AStudioOperation<UpdateProjectUserAccessRequest>
    {
        public StudioOperationUpdateProjectUserAccess(StudioOperationParams<UpdateProjectUserAccessRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Executes the StudioOperationUpdateProjectUserAccess Studio Operation against
        /// the data layer.
        /// </summary>
        public override StudioResponse Execute()
        {
            // Ensure the caller's client is compatible with this
            // operation based on its User-Agent header string.
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                // An incompatible client is rejected before the request token is resolved to a
                // user.
                throw new StudioException(99995);
            }

            this.DoInternalHandling();

            return null;
        }

        #region Operation Impl
        /// <summary>
        /// Updates the access status of a user on the requested project.
        /// </summary>
        private void DoInternalHandling()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
            RestrictedUserStatus status;

            // Both checks throw the same code 16000, so the caller cannot tell missing
            // collaboration access apart from missing permission.
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                // User doesn't have the collaboration access to modify Project Members, so throw an exception
                throw new StudioException(16000);
            }
            else if (!StudioUtilities.UserMeetsAnyProjectPermissions(
                this.DbContext, user, project, ProjectPermissionType.ManageParticipants, ProjectPermissionType.FullControl))
            {
                // User doesn't have the appropriate permission to modify Project Members, so throw an exception
                throw new StudioException(16000);
            }

            // Account for activity on the Project
            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // Update the project user's access status
            status = (RestrictedUserStatus)this.Request.Status;
            // Unlike the settings operation, no SaveChanges call is made here, so the
            // NoteProjectActivity change and the access update persist only if the helper or the
            // caller saves them.
            StudioUtilities.UpdateProjectUserAccess(this.DbContext, project, this.Request.UserEmail, status);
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

    } // End of class StudioOperationUpdateProjectUserAccess

} // End of namespace
