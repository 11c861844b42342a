/*
 * Adds or removes one user, found by email, in a group the requester owns, then clears cached
 * permissions tied to that group. Execute gates on client compatibility and calls
 * UpdateGroupMembership, which works inside a transaction scope: it loads the group with its
 * members, applies the change, deletes cached project, session and project-folder permissions for
 * each project or session the group holds permissions on, and commits with SaveChanges followed by
 * scope.Complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateGroupMembership : AStudioOperation<UpdateGroupMembershipRequest>
    {
        public StudioOperationUpdateGroupMembership(StudioOperationParams<UpdateGroupMembershipRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UpdateGroupMembership();

            // null response -> no data returned
            return null;
        }

        private void UpdateGroupMembership()
        {
            // Requester and member are resolved before the transaction scope opens, so failures
            // there happen outside it.
            var requester = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            User member = StudioUtilities.GetUserFromEmail(DbContext, Request.MemberEmail);

            using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
            {
                // Matching on owner and name means an unknown name and a group owned by someone
                // else both end as ERROR_C_PERMISSION_DENIED; Include loads Members so the checks
                // below see the current list.
                var group = DbContext.Groups
                    .Include("Members")
                    .FirstOrDefault(g => g.Owner.UserID == requester.UserID && g.Name == Request.GroupName);

                if (group == null)
                {
                    throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                }

                // Adding an existing member or removing a non-member changes nothing, yet the
                // cache clearing below still runs.
                if (Request.IsGroupMember)
                {
                    if (!group.Members.Contains(member))
                    {
                        group.Members.Add(member);
                    }
                }
                else
                {
                    if (group.Members.Contains(member))
                    {
                        group.Members.Remove(member);
                    }
                }

                // Remove the chached permission for affected projects and session
                // so they will be refreshed on next access.

                var projectCachedPermissions = DbContext.ProjectGroupPermissions
                    .Where(pg=>pg.GroupID == group.GroupID)
                    .Select(pg=>pg.Project)
                    .SelectMany(p=>p.CachedProjectPermissions);
                // The query is not filtered by user, so cached entries of every user on those
                // projects are dropped, not just the member's.
                DbContext.CachedProjectPermissions.RemoveRange(projectCachedPermissions);

                var sessionCachedPermissions = DbContext.GroupSessionPermissions
                    .Where(pg => pg.GroupID == group.GroupID)
                    .Select(pg => pg.Session)
                    .SelectMany(p => p.CachedSessionPermissions);
                DbContext.CachedSessionPermissions.RemoveRange(sessionCachedPermissions);

                var fProjectCachedPermissions = DbContext.ProjectGroupFolderPermissions
                    .Where(pg => pg.GroupID == group.GroupID)
                    .Select(pg => pg.Project)
                    .SelectMany(p => p.CachedProjectFolderPermission);
                DbContext.CachedProjectFolderPermissions.RemoveRange(fProjectCachedPermissions);

                DbContext.SaveChanges();
                // Without Complete, disposing the scope rolls back the saved changes; any
                // exception above leaves it uncompleted, so nothing commits.
                scope.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
