/*
 * Hard-deletes soft-deleted projects and project items older than a configured number of days, and
 * trims old project item revisions beyond a configured count. Execute calls DoPurge, which reads
 * two feature flags from GlobalSettings on every access and runs the deleted-item and project
 * purge before the revision trim. Each pass handles at most PurgeTransactionSize rows of each
 * kind, inside its own TransactionScope with one SaveChanges, so a large backlog is worked off
 * over repeated runs. Blob content is only flagged with Purge = true here, not removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.JobQueue
{
    public class PurgeDeletedProjectScheduledOperation : IScheduledOperation
    {
        #region Properties

        /// <summary>
        /// The number of rows to act on in a db transaction at a time
        /// We read suggestions from the settings, and then cap it to a lower amount.  This prevents the user from setting
        /// a very large number that would keep a single transaction running for a long time.
        /// </summary>
        public int PurgeTransactionSize
        {
            // Reads the setting again on each access and caps it at 100: a setting of 500 gives
            // 100, and 40 gives 40. A setting of zero gives Take(0), so a batch selects no rows.
            get
            {
                this.transactionSize = GlobalSettings.PurgeProjectSettings.PurgeTransactionSize;

                this.transactionSize = Math.Min(100, this.transactionSize.Value);    // Do not go over 100 records in a single transaction.

                return this.transactionSize.Value;
            }
        }

        public string Name
        {
            get
            {
                // Fixed identifier for this scheduled operation.
                return "PURGE_DELETED_PROJECT_OP";
            }
        }

        /// <summary>
        /// Db link, read from the cached settings.
        /// </summary>
        public string DbConnectionString
        {
            get
            {
                // Read from the cached Settings object on every access rather than stored in this
                // instance.
                Settings studioSettings = Settings.GetFromCache();
                
                return studioSettings.ConnectionString;
            }
        }

        public bool Enabled
        {
            get
            {
                // True when either feature is on. DoPurge still checks each flag separately, so
                // only the enabled parts run.
                return this.ProjectPurgingEnabled || this.RevisionManagementEnabled;
            }
            
        }

        public bool ProjectPurgingEnabled
        {
            get
            {
                // The field is overwritten before it is returned, so a changed setting takes
                // effect on the next access.
                this.projectPurgingIsEnabled = GlobalSettings.PurgeProjectSettings.ProjectPurgingEnabled;

                return this.projectPurgingIsEnabled.Value;
            }
        }

        public bool RevisionManagementEnabled
        {
            get
            {
                // Reloaded from settings on every access, like the other flags.
                this.revisionManagementIsEnabled = GlobalSettings.PurgeProjectSettings.RevisionManagementEnabled;

                return this.revisionManagementIsEnabled.Value;
            }
        }

        public int MaximumRevisionsToKeep
        {
            get
            {
                // The number of newest blob-backed revisions per project item that ManageRevisions
                // keeps.
                this.maxRevisionsToKeep = GlobalSettings.PurgeProjectSettings.MaximumProjectItemRevisionsToKeep;

                return this.maxRevisionsToKeep.Value;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Logger named after the declaring type, shared by all the log calls below.
        /// </summary>
        private readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each getter assigns its field before reading it, so these hold the last value read and
        /// never carry a value from one call to the next.
        /// </summary>
        private int? transactionSize;
        private int? maxRevisionsToKeep;
        private bool? projectPurgingIsEnabled;
        private bool? revisionManagementIsEnabled;

        #endregion
        #region Functions

        public PurgeDeletedProjectScheduledOperation()
            : base()
        {
        }

        /// <summary>
        /// Entry point for the scheduler; all work happens synchronously in DoPurge.
        /// </summary>
        public void Execute()
        {
            this.DoPurge();
        }

        #endregion

        #region Private Methods

        private void DoPurge()
        {
            // Deleted items and projects are purged first, then revisions. An exception in the
            // first step stops the second for this run.
            if (this.ProjectPurgingEnabled)
            {
                    this.PurgeDeletedProjects();
            }

            if (this.RevisionManagementEnabled)
            {
                this.ManageRevisions();
            }
        }

        private void ManageRevisions()
        {
            this.log.InfoFormat("Beginning to delete old revisions...");

            try
            {
                // Read once into a local so that the query below captures a single value.
                int maxRevisions = this.MaximumRevisionsToKeep;

                using (TransactionScope ts = new TransactionScope())
                {
                    using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
                    {
                        // For each project item, the maxRevisions blob-backed histories with the
                        // highest revision numbers. With revisions 1 to 5 and a limit of 3,
                        // revisions 5, 4 and 3 are kept. The query is deferred and is composed
                        // into the next query rather than run on its own.
                        var revisionsToSave = context.ProjectItemHistories.Where(x => x.ProjectItemBlobID != null)
                                                     .GroupBy(x => x.ProjectItemID)
                                                     .SelectMany(x => x.OrderByDescending(z => z.RevisionNumber).Take(maxRevisions));

                        // Blob-backed histories outside the kept set, ordered by ID for a stable
                        // batch. Processed rows have their blob ID cleared and fall out of this
                        // filter, so the next run picks up the next batch.
                        var revisionsToPurgeFiles = context.ProjectItemHistories
                                                           .Where(x => x.ProjectItemBlobID != null && !revisionsToSave.Contains(x))
                                                           .OrderBy(x => x.ProjectItemHistoryID)
                                                           .Take(this.PurgeTransactionSize)
                                                           .ToList();

                        this.log.InfoFormat("Found a batch of {0} old revisions to physically delete", revisionsToPurgeFiles.Count);

                        foreach (var revision in revisionsToPurgeFiles)
                        {
                            this.log.InfoFormat("Culling project item revision. Item ID = {0}, Revision Num = {1}", revision.ProjectItemID, revision.RevisionNumber);

                            if (revision.ProjectItemBlobID != null)
                            {
                                this.log.InfoFormat("Purging revision's associated physical PDF data. Blob ID = {0}, Revision PI ID = {1}, Revision Number = {2}", revision.ProjectItemBlobID.Value, revision.ProjectItemID, revision.RevisionNumber);

                                // Purge is set through the navigation property while the row still
                                // references its content; only then is the link cleared. The
                                // history row itself stays.
                                revision.ProjectItemContent.Purge = true;
                                revision.ProjectItemBlobID = null;
                            }
                        }

                        // One SaveChanges writes the whole batch, and Complete commits it. An
                        // exception skips Complete, so disposing the scope rolls the batch back.
                        context.SaveChanges();
                    }

                    ts.Complete();
                }
            }
            catch (Exception e)
            {
                // The error is logged and rethrown so the caller sees the failure. The transaction
                // has already been disposed without Complete.
                this.log.Error(e);

                throw;
            }
        }

        private void PurgeDeletedProjects()
        {
            // Both ages are in days, and the cutoffs are computed in UTC. With 30 days, rows
            // deleted at or before now minus 30 days qualify, including rows exactly at the
            // cutoff.
            int projectDeleteAfterDays = GlobalSettings.PurgeProjectSettings.PurgeProjectAfterDays;
            int projectItemDeleteAfterDays = GlobalSettings.PurgeProjectSettings.PurgeProjectItemAfterDays;

            DateTime projectItemPurgeBeforeDate = DateTime.UtcNow.AddDays(-projectItemDeleteAfterDays);
            DateTime projectPurgeBeforeDate = DateTime.UtcNow.AddDays(-projectDeleteAfterDays);

            // A single context is used for both steps, but each step commits in its own scope. If
            // the project step fails, item deletions already committed stay deleted.
            using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
            {
                this.DeleteProjectItems(context, projectItemPurgeBeforeDate);
                this.DeleteProjects(context, projectPurgeBeforeDate);
            }
        }

        private void DeleteProjectItems(StudioDbContext context, DateTime purgeBeforeDateTime)
        {
            this.log.InfoFormat("Beginning to hard delete project items. Purging {0} items at a time", this.PurgeTransactionSize);

            List<ProjectItemHistoryDeleted> historyDeleted;

            using (TransactionScope ts = new TransactionScope())
            {
                // There is no ordering, so the database decides which qualifying rows fill the
                // batch.
                var projectItemsToDelete = context.ProjectItemDeleteds.Where(x => x.Deleted <= purgeBeforeDateTime)
                                                  .Take(this.PurgeTransactionSize).ToList();

                foreach (var item in projectItemsToDelete)
                {
                    // Handle the history items first
                    historyDeleted = item.ProjectItemHistoryDeleted.ToList();
                    // The histories are copied with ToList before Remove is called, so the
                    // collection isn't enumerated while entity fixup changes it. They are deleted
                    // in the same SaveChanges as their parent item.
                    foreach (var histItem in historyDeleted)
                    {
                        // If there is a physical blob, mark it for purging from the filesystem.
                        if (histItem.ProjectItemBlobID != null)
                        {
                            // The content is flagged even though the history row is removed below,
                            // so the blob stays marked after its reference is gone.
                            histItem.ProjectItemContent.Purge = true;

                            this.log.InfoFormat("Purging history item PDF data. Blob ID = {0}, Item Name = {1}, Revision = {2}",
                                histItem.ProjectItemBlobID,
                                item.Name,
                                histItem.RevisionNumber);
                        }

                        // Remove the history item, at this point it is no longer needed as the items themselves have completely been deleted
                        context.ProjectItemHistoryDeleteds.Remove(histItem);

                        this.log.InfoFormat("Deleted history item IDs, Item Name = {0}, Item Revision = {1}",
                            item.Name,
                            histItem.RevisionNumber);

                    }

                    this.log.InfoFormat("Hard deleting project item IDs");

                    // If there is a physical blob, mark it for purging from the filesystem.
                    if (item.ProjectItemBlobID != null)
                    {
                        // The item's own blob is flagged as well as each history blob, because the
                        // item and its histories can reference different content.
                        item.ProjectItemContent.Purge = true;

                        this.log.InfoFormat("Purging project item PDF data. Blob ID = {0}", item.ProjectItemBlobID.Value);
                    }

                    // Remove the project item
                    context.ProjectItemDeleteds.Remove(item);

                    this.log.InfoFormat("Deleted project item ID = {1}, Item Name = {0}", item.Name, item.ProjectItemDeletedID);
                }

                // Histories and items from this batch are written together and committed only by
                // Complete; on an exception the whole batch rolls back.
                context.SaveChanges();

                ts.Complete();
            }
        }

        private void DeleteProjects(StudioDbContext context, DateTime purgeBeforeDateTime)
        {
            this.log.InfoFormat("Beginning to hard delete deleted projects. Purging {0} projects at a time",
                this.PurgeTransactionSize);

            // Read once so the logged size and the query limit come from one read of the setting.
            int purgeLimit = this.PurgeTransactionSize;

            using (TransactionScope ts = new TransactionScope())
            {
                // A project must have Deleted status and a Deleted timestamp at or before the
                // cutoff. A Deleted-status project with no timestamp is never selected.
                var projectsToPurge = context.Projects.Where(
                    x => x.Status == (int)ProjectStatus.Deleted && x.Deleted.HasValue && x.Deleted.Value <= purgeBeforeDateTime
                ).Take(purgeLimit).ToList();

                // Hard delete the projects
                foreach (var prj in projectsToPurge)
                {
                    // Deleted.Value always has a value here because the query requires HasValue.
                    this.log.InfoFormat("Project : {0}, ID = {1}, Was deleted {2}. This project is now being hard deleted", prj.Name, prj.PublicID, prj.Deleted.Value);

                    // ProjectRestrictedUser
                    context.ProjectRestrictedUsers.RemoveRange(prj.ProjectRestrictedUsers.ToList());
                    this.log.InfoFormat("Deleted ProjectRestrictedUser for Project ID = {0}", prj.PublicID);

                    //ProjectMember
                    context.ProjectMembers.RemoveRange(prj.Members.ToList());
                    this.log.InfoFormat("Deleted ProjectMembers for Project ID = {0}", prj.PublicID);

                    //CachedProjectFolderPermission
                    context.CachedProjectFolderPermissions.RemoveRange(prj.CachedProjectFolderPermission.ToList());
                    this.log.InfoFormat("Deleted CachedProjectFolderPermissions for Project ID = {0}", prj.PublicID);

                    //CachedProjectPermission
                    context.CachedProjectPermissions.RemoveRange(prj.CachedProjectPermissions.ToList());
                    this.log.InfoFormat("Deleted CachedProjectPermissions for Project ID = {0}", prj.PublicID);

                    //ProjectGroupPermission
                    context.ProjectGroupPermissions.RemoveRange(prj.ProjectGroupPermission.ToList());
                    this.log.InfoFormat("Deleted CachedProjectGroupPermissions for Project ID = {0}", prj.PublicID);

                    //ProjectUserPermission
                    context.ProjectUserPermissions.RemoveRange(prj.ProjectUserPermission.ToList());
                    this.log.InfoFormat("Deleted CachedProjectUserPermissions for Project ID = {0}", prj.PublicID);

                    //ProjectPermission
                    context.ProjectPermissions.RemoveRange(prj.ProjectPermission.ToList());
                    this.log.InfoFormat("Deleted ProjectPermissions for Project ID = {0}", prj.PublicID);

                    //ProjectGroupFolderPermission
                    context.ProjectGroupFolderPermissions.RemoveRange(prj.ProjectGroupFolderPermission.ToList());
                    this.log.InfoFormat("Deleted ProjectGroupFolderPermissions for Project ID = {0}", prj.PublicID);

                    //ProjectUserFolderPermission
                    context.ProjectUserFolderPermissions.RemoveRange(prj.ProjectUserFolderPermission.ToList());
                    this.log.InfoFormat("Deleted ProjectUserFolderPermissions for Project ID = {0}", prj.PublicID);

                    //ProjectFolderPermission
                    context.ProjectFolderPermissions.RemoveRange(prj.ProjectFolderPermission.ToList());
                    this.log.InfoFormat("Deleted ProjectFolderPermissions for Project ID = {0}", prj.PublicID);

                    //SharedItems
                    context.SharedItems.RemoveRange(prj.SharedItems.ToList());
                    this.log.InfoFormat("Deleted SharedItems for Project ID = {0}", prj.PublicID);

                    // The project is removed last, after all its dependent rows are queued for
                    // deletion in the same SaveChanges.
                    context.Projects.Remove(prj);

                    this.log.InfoFormat("Deleted project");

                    // Name and PublicID are still readable because the entity stays in memory
                    // until SaveChanges.
                    this.log.InfoFormat("Project name = {0}, ID = {1}", prj.Name, prj.PublicID);
                }

                // All of the batch's project deletions and their dependents commit together, or
                // none do if an exception skips Complete.
                context.SaveChanges();

                ts.Complete();
            }
        }

        #endregion
    }
}
