/*
 * Deletes a group that the requesting user owns. Execute rejects clients that fail the version-2
 * compatibility gate and then calls DeleteGroup. DeleteGroup resolves the user from the token and
 * finds the named group among the groups that user owns. Inside one transaction scope it detaches
 * members and permission links, purges cached project and session permissions reached through the
 * group, deletes project permission rows with raw SQL, and removes the group. Errors surface as
 * StudioException, and Execute returns null on success.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Web;
using System.Data;
using System.Transactions;

using log4net;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class StudioOperationDeleteGroup : AStudioOperation<DeleteGroupRequest>
	{
		public StudioOperationDeleteGroup(StudioOperationParams<DeleteGroupRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(this.UserAgent))
			{
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}
			DeleteGroup();
			return null;
		}

		private void DeleteGroup()
		{
			User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
			// Matching needs both the name and ownership, so a member who is not the owner gets
			// NOGROUP; if several owned groups share the name, FirstOrDefault takes the first.
			Group targetGroup = user.Groups.Where(g => g.Name == Request.GroupName && g.Owner.UserID == user.UserID).FirstOrDefault();

			if (targetGroup == null)
			{
				throw new StudioException(CErrorCodes.ERROR_C_NOGROUP);
			}

			using (TransactionScope transactionScope = StudioUtilities.CreateTransactionScope())
			{
				targetGroup.Members.Clear();
				targetGroup.GroupSessionPermissions.Clear();
				targetGroup.ProjectGroupPermission.Clear();
				// Clear() above only changes tracked collections until SaveChanges, so this query
				// still sees the group's ProjectGroupPermission rows in the database. It collects
				// every cached permission of each such project, not just the ones tied to this
				// group.
				var myCachedProjectPerms = from project in (from groupPerm in DbContext.ProjectGroupPermissions where groupPerm.GroupID == targetGroup.GroupID select groupPerm).Select(perm => perm.Project)
										   from cachedProjectPerm in project.CachedProjectPermissions
										   select cachedProjectPerm;

				DbContext.CachedProjectPermissions.RemoveRange(myCachedProjectPerms);

				var myCachedSessionPerms = from session in (from groupSessionPerm in DbContext.GroupSessionPermissions where groupSessionPerm.GroupID == targetGroup.GroupID select groupSessionPerm).Select(sessionPerm => sessionPerm.Session)
										   from cachedSessionPerm in session.CachedSessionPermissions
										   select cachedSessionPerm;

				DbContext.CachedSessionPermissions.RemoveRange(myCachedSessionPerms);

				// ProjectPermission rows are deleted before the ProjectGroupPermission rows they
				// point to. Both statements run at once, ahead of SaveChanges.
				string sql =
					@"DELETE PP FROM [dbo].[ProjectPermission] PP
                        LEFT JOIN [dbo].[Project] P
                            ON PP.ProjectID = P.ProjectID
                        LEFT JOIN [dbo].[ProjectGroupPermission] PGP
                            ON PP.ProjectGroupPermissionID = PGP.ProjectGroupPermissionID
                        WHERE
                            PGP.GroupID = @GroupID
                    DELETE PGP FROM [dbo].[ProjectGroupPermission] PGP
                        WHERE
                            PGP.GroupID = @GroupID";
				DbContext.Database.ExecuteSqlCommand(sql, new object[] { new SqlParameter("@GroupID", targetGroup.GroupID) });

				DbContext.Groups.Remove(targetGroup);
				DbContext.SaveChanges();
				// Reached only if every step succeeded; otherwise disposing the scope rolls back
				// both the SQL deletes and the tracked removals.
				transactionScope.Complete();
			}
		}
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
	}
}
