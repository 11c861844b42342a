/*
 * Holds the switches and limits for purging deleted projects and trimming item revisions.
 */
namespace Mirilix.Studio.Administration.Models
{
    public class PurgeDeletedProjectsConfigModel
    {
        private bool _projectPurgingEnabled;
        private bool _revisionManagementEnabled;
        /// <summary>
        /// Model.LoadDatabaseSettings assigns only the other five properties, so this and the two
        /// scheduling values keep int's default of 0 on a freshly loaded Model unless a caller sets
        /// them.
        /// </summary>
        private int _purgeTransactionSize;
        private int _schedulingInterval;
        private int _schedulingDelay;
        private int _purgeProjectAfterDays;
        private int _purgeProjectItemAfterDays;
        private int _maximumProjectItemRevisionsToKeep;

        public bool ProjectPurgingEnabled
        {
            get { return _projectPurgingEnabled; }
            set { _projectPurgingEnabled = value; }
        }

        /// <summary>
        /// Pairs with MaximumProjectItemRevisionsToKeep, but the class does not tie the two
        /// together, so the count is stored even when this flag is false.
        /// </summary>
        public bool RevisionManagementEnabled
        {
            get { return _revisionManagementEnabled; }
            set { _revisionManagementEnabled = value; }
        }

        public int PurgeTransactionSize
        {
            get { return _purgeTransactionSize; }
            set { _purgeTransactionSize = value; }
        }

        public int SchedulingInterval
        {
            get { return _schedulingInterval; }
            set { _schedulingInterval = value; }
        }

        public int SchedulingDelay
        {
            get { return _schedulingDelay; }
            set { _schedulingDelay = value; }
        }

        /// <summary>
        /// The two day counts are independent; nothing requires items to be purged before or after
        /// whole projects.
        /// </summary>
        public int PurgeProjectAfterDays
        {
            get { return _purgeProjectAfterDays; }
            set { _purgeProjectAfterDays = value; }
        }

        public int PurgeProjectItemAfterDays
        {
            get { return _purgeProjectItemAfterDays; }
            set { _purgeProjectItemAfterDays = value; }
        }

        public int MaximumProjectItemRevisionsToKeep
        {
            get { return _maximumProjectItemRevisionsToKeep; }
            set { _maximumProjectItemRevisionsToKeep = value; }
        }
    }
}
