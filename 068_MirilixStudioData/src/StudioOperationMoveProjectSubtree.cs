using System.Linq;
using System.Transactions;
using System.Data.SqlClient;
using System.Data.Entity.Core;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// Moves a project item, with everything under it, to another folder and can rename it on the
	/// way. The caller needs delete rights on the item and add rights on the destination.
	/// </summary>
	public class StudioOperationMoveProjectSubtree : AStudioOperation<MoveProjectSubtreeRequest>
	{
		public StudioOperationMoveProjectSubtree(StudioOperationParams<MoveProjectSubtreeRequest> opParams)
			: base(opParams)
		{
			
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(UserAgent)) {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}

			MoveProjectSubtree();

			return null;
		}

		private void MoveProjectSubtree()
		{
			// Determine the user
			User fromUser = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, 
				this.Identity, this.ClientStudioVersion);
			
			// Determine the project
			Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

			// Verify user is member of project
			if (!StudioUtilities.UserHasAccessToProject(this.DbContext, fromUser, project)) {
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}
			// Verify the user has create items or project manager permissions
			if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, fromUser, project, 
				ProjectPermissionType.AddItems, ProjectPermissionType.FullControl)) {
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			ProjectItem projectItemToMove = StudioUtilities.GetProjectItem(DbContext, project, this.Request.ProjectItemID);

			// Verify the user has permission to delete the item being moved
			if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, fromUser, project, 
				projectItemToMove.ProjectItemID, ProjectFolderPermissionLevel.ReadWriteDelete)) {				
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}
			// Verify the user has permission to create things in the destination folder
			if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, fromUser, project, 
				this.Request.DestinationFolderID, ProjectFolderPermissionLevel.ReadWrite)) {				
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			// Record the activity
			StudioUtilities.NoteProjectActivity(DbContext, project);

			// Verify the destination for a move meets the requirements and is not a descendant of the folder we are moving
			DestinationForMoveItemMustBeValid(DbContext, project, this.Request.DestinationFolderID);

			// Verify the new folder name does not exist and is okay, with the provided name
			StudioUtilities.ValidateProjectItemName(DbContext, this.Request.DestinationFolderID, this.Request.NewItemName);
			
			// Verify the item being moved does not have locked dependents
			bool? hasLockedDependants = this.DbContext.uspProjectItemHasLockedDependants(this.Request.ProjectItemID).First();
			// A null result from the lock check counts as locked, so a move only goes ahead when
			// the procedure returns false.
			if (hasLockedDependants ?? true) {
				throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_LOCKED);
			}
						
			// And lastly, Move the item
			try {
				// The move and the permission cache invalidation happen in one scope, so if either
				// fails the move is rolled back.
				using(TransactionScope scope = StudioUtilities.CreateTransactionScope()) {
				
					int userID;
					

					// we're going to end up using this as a little error checking.
					userID = this.DbContext.uspMoveProjectSubtree(
								project.ProjectID, 
								projectItemToMove.ProjectItemID,
								this.Request.DestinationFolderID,
								this.Request.NewItemName,
								fromUser.UserID);


					// It was returning cases where the userID is not valid, which means the insert
					// failed, so we need to stop if that happens 
					if (userID <= 0) {
						// A non-positive value from the procedure means the move did not happen.
						// Throwing here also leaves the scope uncompleted, which rolls it back.
						throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);
					}

					// invalidate the permission cache, since things have moved.
					StudioUtilities.InvalidateProjectFolderPermissionCache(this.DbContext, project.ProjectID);

					// Nothing is committed until this runs. An exception earlier in the block
					// means Complete is never reached.
					scope.Complete();
				}
			}
			// Check if the DB operation failed b/c of a UQ constraint, if so
			// throw the right error
			catch (EntityCommandExecutionException ecee) {
				// 2627 is the SQL Server number for a unique constraint violation. Any other
				// EntityCommandExecutionException is caught and not rethrown, so the operation
				// returns as if it succeeded.
				SqlException p = ecee.InnerException as SqlException;
				if (p != null && p.Number == 2627) {
					throw new StudioException(CErrorCodes.ERROR_C_PROJECT_ITEM_DUPLICATE_NAME);
				}
			}
		}

		/// <summary>
		/// A destination of 0 means the project root and is accepted without a lookup. Any other ID
		/// must be a project item in this same project, or NoSuchFolderFound is thrown.
		/// </summary>
		private void DestinationForMoveItemMustBeValid(StudioDbContext context, 
													   Project project, int destinationFolderID)
		{
			// Validate suggested destination folder, as long as it isn't the root of the project
			if (destinationFolderID != 0) {

				// Get the destination folder
				var destinationFolder = context.ProjectItems
					.Where(pi => (pi.ProjectItemID == destinationFolderID && pi.Project.ProjectID == project.ProjectID))
					.FirstOrDefault();

				// The Database is supposed to raise an exception if the "destination parent project item Id" does not exist
				// but that is only if you specifically set the key to a bogus value. If you pass in a key of zero explicitly, as 
				// we do when adding a root level item, nothing "bad" happens, and it just works(!). But that cuases problems when the user
				// selects a folder that actually has keys that are 0. They show up as root items, and no parent folder gets associated, 
				// just like anything created at the root level, but the key that specifies the root level folder itself - oddly - is
				// set to zero. This is likely a problem with the application scheme and how we did the tables, but since the
				// tables cannot be changed at this stage, we just have to test if the parent exists for things, and if it does not, we throw 
				// an exception. 
				if (destinationFolder == null) {
					throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER);
				}
					
			}
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
