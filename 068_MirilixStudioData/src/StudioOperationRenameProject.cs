/*
 * Renames a project for a caller with full control over it. Execute rejects clients that fail the
 * version-2 compatibility gateway, then calls RenameProject. That method resolves the user from
 * the token and the project from its public ID. It throws permission denied unless the user both
 * has access to the project and holds FullControl. The new name is validated before anything
 * changes; then project activity is noted, the name is assigned, and one SaveChanges call persists
 * the tracked changes.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class RenameProjectRequest
	{
		private string m_userToken;
		public string UserToken {
			get {
				return m_userToken;
			}
			set {
				m_userToken = value;
			}
		}

		private string m_publicProjectID;
		public string PublicProjectID {
			get {
				return m_publicProjectID;
			}
			set {
				m_publicProjectID = value;
			}
		}

		private string m_newName;
		public string NewName {
			get {
				return m_newName;
			}
			set {
				m_newName = value;
			}
		}			
	}

	public class StudioOperationRenameProject : AStudioOperation<RenameProjectRequest>
	{
		public StudioOperationRenameProject(StudioOperationParams<RenameProjectRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (ValidateClientCompatibility(UserAgent) == false) {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}

			RenameProject();

			return null;
		}

		private void RenameProject()
		{
			// Determine the user
			User fromUser = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken,
				this.Identity, this.ClientStudioVersion);

			// Determine the project
			Project project = StudioUtilities.GetProject(this.DbContext,
				this.Request.PublicProjectID);

			// Verify user is member of project
			if (!StudioUtilities.UserHasAccessToProject(this.DbContext, fromUser, project)) {
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}
			// Verify the user has project manager permissions
			if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, fromUser, project, Mirilix.Core.Utilities.Collaboration.ProjectPermissionType.FullControl)) {
				// Only FullControl is passed, so no other project permission satisfies this check.
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			// Verify the provided project name is okay
			StudioUtilities.ValidateProjectName(this.Request.NewName);

			// And lastly, Rename the project
			StudioUtilities.NoteProjectActivity(this.DbContext, project);

			// Name validation above throws before this point, so a rejected name leaves the
			// project unchanged.
			project.Name = this.Request.NewName;
			this.DbContext.SaveChanges();
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}

}
