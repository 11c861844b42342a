/*
 * Runs a scheduled purge of project item content through two stored procedures. It is enabled when
 * either the project purging or the revision management setting is on. Every property getter reads
 * GlobalSettings.PurgeProjectSettings again on each access, so the nullable fields hold only the
 * most recent read. Execute opens one database context and calls the item-content purge first,
 * then the orphaned-content purge, passing both the same batch size.
 */
namespace Mirilix.Studio.JobQueue
{
    using Mirilix.Studio.Data;
    using Mirilix.Studio.Data.EntityModel;
    using System;
    using System.Reflection;

    public class PurgeProjectItemContentScheduledOperation : IScheduledOperation
    {
        private int? _purgeTransactionSize;
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private bool? _projectPurgingEnabled;
        private bool? _revisionManagementEnabled;

        public string Name => Demeanor.StringEncryptor.ᐁ(
            "ᒹᓛᓘᓓᓎᓌᓝᒉᒲᓝᓎᓖᒉᒬᓘᓗᓝᓎᓗᓝᒉᒹᓞᓛᓐᓎᒉᒼᓎᓛᓟᓒᓌᓎ");
        /// <summary>
        /// Reads ProjectPurgingEnabled first and, through short-circuiting, reads
        /// RevisionManagementEnabled only when project purging is off.
        /// </summary>
        public bool Enabled => ProjectPurgingEnabled || RevisionManagementEnabled;

        public bool ProjectPurgingEnabled
        {
            get
            {
                _projectPurgingEnabled = GlobalSettings.PurgeProjectSettings.ProjectPurgingEnabled;
                return _projectPurgingEnabled.Value;
            }
        }

        public bool RevisionManagementEnabled
        {
            get
            {
                _revisionManagementEnabled = GlobalSettings.PurgeProjectSettings.RevisionManagementEnabled;
                return _revisionManagementEnabled.Value;
            }
        }

        public int PurgeTransactionSize
        {
            get
            {
                _purgeTransactionSize = GlobalSettings.PurgeProjectSettings.PurgeTransactionSize;
                // Caps the configured size at 200, so 500 becomes 200 while 50 stays 50. There is
                // no lower bound, so zero or a negative value passes through unchanged.
                _purgeTransactionSize = Math.Min(200, _purgeTransactionSize.Value);
                return _purgeTransactionSize.Value;
            }
        }

        public void Execute()
        {
            PurgeProjectItemContent();
        }

        private void PurgeProjectItemContent()
        {
            _log.Info(Demeanor.StringEncryptor.ᐁ("ᒼᓝᓊᓛᓝᓒᓗᓐᒉᒹᓛᓘᓓᓎᓌᓝᒉᒲᓝᓎᓖᒉᒬᓘᓗᓝᓎᓗᓝᒉᒹᓞᓛᓐᓎᒗ"));
            _log.InfoFormat(Demeanor.StringEncryptor.ᐁ("ᒹᓞᓛᓐᓒᓗᓐᒉᓝᓑᓎᒉᓗᓎᓡᓝᒉᓤᒙᓦᒉᓒᓝᓎᓖᓜᒗ"), PurgeTransactionSize);
            // Reads the setting again after the log call, so the logged size and the size passed
            // on come from separate reads.
            var transactionSize = PurgeTransactionSize;

            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                // Both procedures run on the same context with the same size, item contents first
                // and orphaned contents second.
                context.uspPurgeProjectItemContents(transactionSize);

                context.uspPurgeOrphanedProjectItemContents(transactionSize);
            }
        }
    }
}
