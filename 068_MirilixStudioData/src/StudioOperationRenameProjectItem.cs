using System.Linq;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class RenameProjectItemRequest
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

		private int m_projectItemID;
		public int ProjectItemID {
			get {
				return m_projectItemID;
			}
			set {
				m_projectItemID = value;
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

	/// <summary>
	/// Renames an item in place by moving it into its current parent folder under the new name.
	/// </summary>
	public class StudioOperationRenameProjectItem : AStudioOperation<RenameProjectItemRequest>
	{
		public StudioOperationRenameProjectItem(StudioOperationParams<RenameProjectItemRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (ValidateClientCompatibility(UserAgent) == false) {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}

			RenameProjectItem();

			return null;
		}

		private void RenameProjectItem()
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
			// Verify the user has project manager or create item permissions
			if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, fromUser, project, ProjectPermissionType.AddItems, ProjectPermissionType.FullControl)) {
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, this.Request.ProjectItemID);

			// Verify the User has write permissions on the folder containing the item they are trying to rename
			if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, fromUser, project, 
				projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite)) {
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			// Record the activity
			StudioUtilities.NoteProjectActivity(this.DbContext, project);
			
			// Any lock row on the item blocks the rename. Unlike the move operation, locks on
			// dependants are not checked.
			var lockInDb = DbContext.ProjectItemLocks.Where(pil => pil.ProjectItemID == projectItem.ProjectItemID).FirstOrDefault();

			if (lockInDb != null) {
				throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_LOCKED);
			}

			// Get the folder that the item is in, since we have to be able to edit that folder in order to rename things
			ProjectItem parentFolder = DbContext.uspGetProjectItemParentFolder(
				projectItem.ProjectItemID).FirstOrDefault();

			// The rename needs a parent folder to check name uniqueness against. An item the
			// procedure finds no parent for fails with GeneralFailure.
			if (parentFolder == null) {
				throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);
			}

			// Verify the new item name does not exist and is okay, with the provided name
			StudioUtilities.ValidateProjectItemName(DbContext, parentFolder.ProjectItemID, this.Request.NewName);
			
			// And lastly, Move the item, which we use primarily because the name has to be unique within the folder
			int userID = this.DbContext.uspMoveProjectSubtree(
					project.ProjectID,
					projectItem.ProjectItemID,
					parentFolder.ProjectItemID,
					this.Request.NewName,
					fromUser.UserID);

			if (userID <= 0) {
				throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);
			}

			// This saves the activity noted above; the rename itself is done by the stored
			// procedure.
			this.DbContext.SaveChanges();
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
