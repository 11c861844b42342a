namespace Mirilix.Windows.Tabs.Studio.Models
{
    using Properties;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Mirilix.Core.Localization;
    using static Mirilix.Studio.Data.StudioUtilities;
    using static System.Math;

    /// <summary>
    /// Migrates existing, locally cached tiles and pdf's from the
    /// 14.x small cache style into the 15.x style cache.
    /// </summary>
    public class MigrationModel : AbstractLoggableTask
    {
        #region Fields
        // Backing fields
        private readonly Mirilix.Studio.Client.Cache.Migration.IMigrator m_oMigrator;
        /// <summary>
        /// Enumerated more than once in Task (once to count, once to iterate), so a lazy sequence
        /// would be evaluated twice.
        /// </summary>
        private readonly IEnumerable<Mirilix.Studio.Data.ResponseObjects.Project> m_iThereAreOtherProjects;
        #endregion Fields

        #region Constructor and initialization

        /// <summary>
        /// Constructs a new MigrationModel.
        /// </summary>
        /// <param name="pMigrator">The <see cref="Mirilix.Studio.Client.Cache.Migration.IMigrator"/> to use.</param>
        /// <param name="pScheduledProjects">The list of <see cref="Mirilix.Studio.Data.ResponseObjects.Project"/> to migrate.</param>
        public MigrationModel(Mirilix.Studio.Client.Cache.Migration.IMigrator pMigrator, IEnumerable<Mirilix.Studio.Data.ResponseObjects.Project> pScheduledProjects)
            : base()
        {
            this.m_oMigrator = pMigrator;
            this.m_iThereAreOtherProjects = pScheduledProjects;
            // Subscribed for the lifetime of this model; migrator log messages are forwarded to
            // the bottom message line.
            this.m_oMigrator.LogEvent += this.HandleLogEvent;
        }
        #endregion Constructor and initialization

        #region Properties

        /// <inheritdoc/>
        public override string CancelTitle => Resources.StrCancelMigration;

        /// <inheritdoc/>
        public override string CancelQuestion => CoreLoc.Translated.WarnStrByChoosingNotToMigratePendingChangesMayBeLost;
        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        protected override void Task(CancellationToken cancelToken)
        {
            try
            {
                int iSuccessCount = 0;
                int iFailureCount = 0;

                RaiseTopMessageUpdatedEvent(Resources.StrCreatingMigrationLog);
                // The log is reset before any file is touched so a run starts from an empty log;
                // the outer catch resets it again if the run fails or is cancelled.
                m_oMigrator.ResetMigrationLog();

                // Fraction of the whole run completed, from 0.0 to 1.0.
                double iProgress = 0.0d;
                //number of projects for which it will be 100/count to one project, the projects progres is covered in the inner for
                double iProjectProgress = 1.0d / (double)m_iThereAreOtherProjects.Count();

                // Checked before the first project so a cancel issued during log setup stops the
                // run before any file is migrated.
                cancelToken.ThrowIfCancellationRequested();

                foreach (Mirilix.Studio.Data.ResponseObjects.Project iProject in m_iThereAreOtherProjects)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    IEnumerable<Mirilix.Studio.Client.SDK.Data.ProjectFile> iProjectFiles = m_oMigrator.GetProjectFilesFor(ToMigratorProject(iProject));
                    // Each file's share of the whole run, e.g. with 4 projects and 5 files in one
                    // project each file adds 0.25 / 5 = 0.05. A project with no files divides by
                    // zero into infinity, but the inner loop then never adds it.
                    double iProjectFileProgress = iProjectProgress / (double)iProjectFiles.Count();
                    int iProjectParsedFileCount = iProjectFiles.Count();
                    int iParsedFiles = 0;
                    foreach (Mirilix.Studio.Client.SDK.Data.ProjectFile iFile in iProjectFiles)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        // The counter is pre-incremented so the message reads 1 of N for the first
                        // file, not 0 of N.
                        RaiseTopMessageUpdatedEvent(Resources.StrMigratingXofYFilesInProjectZ, ++iParsedFiles, iProjectParsedFileCount, iProject.Name);
                        try
                        {
                            // A missing source file counts as neither success nor failure, so the
                            // totals can add up to fewer than the number of files.
                            m_oMigrator.MigrateFile(ToMigratorProject(iProject), iFile);
                            iSuccessCount++;
                        }
                        catch (Mirilix.Studio.Client.Cache.Exceptions.SourceFileNotFoundException)
                        {
                            // We don't care if the source is missing.
                            // The consequence of missing files is re-downloading.
                        }
                        catch
                        {
                            iFailureCount++;
                        }
                        // The footnote switches to the wording with a skipped count only once a
                        // failure has occurred, and is refreshed after every file with running
                        // totals.
                        if (iFailureCount > 0)
                        {
                            RaiseFootNoteMessageUpdatedEvent(Resources.StrXCachedFilesMigratedYSkipped, iSuccessCount, iFailureCount);
                        }
                        else
                        {
                            RaiseFootNoteMessageUpdatedEvent(Resources.StrXCacheFilesMigrated, iSuccessCount);
                        }

                        iProgress += iProjectFileProgress;
                        // Clamped because summing floating-point fractions can end slightly above
                        // 1.0.
                        RaiseTopProgressUpdatedEvent(Min(iProgress, 1.0d));
                    }
                }

                RaiseBottomMessageUpdatedEvent(Resources.StrMigrationComplete);
                RaiseTopMessageUpdatedEvent(Resources.StrMigrationComplete);
                // Written only when every project finished; any exception, including cancellation,
                // skips this and clears the log instead.
                m_oMigrator.AppendToMigrationLog(Resources.StrMigrationComplete);
            }
            catch
            {
                // A partial log is discarded so no incomplete run is left recorded, then the
                // exception is rethrown to the caller.
                m_oMigrator.ResetMigrationLog();
                throw;
            }
        }

        /// <summary>
        /// Event handler for log events from the migrator.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments, containing the message to be handled.</param>
        private void HandleLogEvent(object sender, Mirilix.Studio.Client.Cache.Migration.LogEventArgs e) => RaiseBottomMessageUpdatedEvent(e.Message);

        /// <summary>
        /// The migrator names projects by the SDK's form; the scheduled projects are the server's
        /// response objects, carrying the same fields.
        /// </summary>
        private static Mirilix.Studio.Client.SDK.Data.Project ToMigratorProject(Mirilix.Studio.Data.ResponseObjects.Project pProject)
        {
            return new Mirilix.Studio.Client.SDK.Data.Project
            {
                Name = pProject.Name,
                PublicID = pProject.PublicID,
                OwnerEmail = pProject.OwnerEmail,
                Created = pProject.Created,
                Guid = pProject.Guid,
                Notifications = pProject.Notifications,
                Version = pProject.Version,
                ContentHost = pProject.ContentHost
            };
        }
        #endregion Methods
    }
}
