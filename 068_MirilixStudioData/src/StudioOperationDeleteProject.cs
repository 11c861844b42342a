/*
 * Deletes a whole project. Execute first checks the client version, and then DoOperation loads the
 * user and the project and requires both project access and DeleteItems permission. Inside one
 * transaction scope it removes item locks, runs the subtree delete procedure and sets the
 * project's status and deletion time. It then drops notification subscriptions and cached
 * permissions. The deletion is logged only after the scope has closed.
 */
namespace Mirilix.Studio.Data
{
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Data.EntityModel;
    using Mirilix.Studio.Notifications;
    using System;
    using System.Linq;

    public class StudioOperationDeleteProject : AStudioOperation<DeleteProjectRequest>
    {
        public StudioOperationDeleteProject(StudioOperationParams<DeleteProjectRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            DoOperation();
            // On success the caller gets no response body, and failures reach it as
            // StudioException.
            return null;
        }

        private void DoOperation()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.DeleteItems))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            StudioUtilities.NoteProjectActivity(DbContext, project);

            using (var ts = StudioUtilities.CreateTransactionScope())
            {
                // One timestamp is shared, so the stored procedure and project.Deleted record the
                // same time.
                var utcNow = DateTime.UtcNow;

                // RemoveLocksForProject saves on its own, but it runs inside this scope, so its
                // removals roll back if Complete is never reached.
                this.RemoveLocksForProject(project);

                DbContext.uspDeleteProjectSubtree(project.ProjectID, 0, utcNow, user.UserID, true, 2);

                // uspDeleteProjectSubtree fails to remove all notification subscriptions
                project.Status = 4;
                project.Deleted = utcNow;
                DbContext.SaveChanges();

                var notificationSubscriptionController = new NotificationSubscriptionController(DbContext);
                notificationSubscriptionController.Remove("ProjectID", project.ProjectID);

                // Remove cached permissions
                DbContext.CachedProjectPermissions.RemoveRange(project.CachedProjectPermissions);

                // This commits the cached permission removals together with anything the
                // subscription controller left pending on the shared context.
                DbContext.SaveChanges();

                // If an exception skips this line, disposing the scope undoes every change made
                // above.
                ts.Complete();
            }

            Log.InfoFormat("DELETE_PROJECT project={0} owner={1} email={2}", project.PublicID, user.UserID, user.Email);
        }

        /// <summary>
        /// Joins the project's items to their locks, keeps only the lock entities and deletes all
        /// of them.
        /// </summary>
        private void RemoveLocksForProject(Project project)
        {
            // Remove locks
            var projectLocksQuery = from i in DbContext.ProjectItems
                                    join l in DbContext.ProjectItemLocks on i equals l.ProjectItem
                                    where i.ProjectID == project.ProjectID
                                    select new { item = i, itemLock = l };

            var projectLocks = from j in projectLocksQuery select j.itemLock;

            DbContext.ProjectItemLocks.RemoveRange(projectLocks);

            DbContext.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // A false result here makes Execute throw ERROR_C_INCOMPATIBLE_CLIENT before any
            // database work.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
