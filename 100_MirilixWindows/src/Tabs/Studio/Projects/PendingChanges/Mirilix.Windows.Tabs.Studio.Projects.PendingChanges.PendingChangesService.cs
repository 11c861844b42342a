using Mirilix.Windows.Tabs.Studio.Models;
namespace Mirilix.Windows.Tabs.Studio.Projects.PendingChanges
{
    using Mirilix.Studio.Client;
    using Mirilix.Studio.Client.Cache;
    using Mirilix.Studio.Client.Projects.PendingChanges;
    using Studio.Projects.DMS;

    /// <summary>
    /// Service for pending changes to studio projects.
    /// </summary>
    public class PendingChangesService : APendingChangesService
    {
        #region Constructors

        /// <summary>
        /// Constructs a <see cref="PendingChangesService"/>.
        /// </summary>
        /// <param name="pPendingChangesCache">
        /// The cache of <see cref="IStudioProjectFile"/>'s with changes
        /// to apply remotely.
        /// </param>
        /// <param name="pProjectContext">
        /// The <see cref="IProjectContext"/> the service should
        /// use to retrieve projects.
        /// </param>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/> the service should
        /// use for remote call and information retrieval.
        /// </param>
        public PendingChangesService(IPendingChangesCacheService pPendingChangesCache, IProjectContext pProjectContext, IStudioWebService pStudioWebService)
            : base(pPendingChangesCache, pProjectContext, pStudioWebService)
        {
        }
        #endregion Constructors
        #region Methods

        /// <summary>
        /// See. <see cref="APendingChangesService.UpdateDocumentDMSStatus(IStudioProjectFile)"/>
        /// </summary>
        /// <param name="projectFile">The project file to update the status of.</param>
        protected override void UpdateDocumentDMSStatus(IStudioProjectFile projectFile)
        {
            // Requires the concrete ProjectContext; any other IProjectContext yields null here and
            // the next line throws.
            ProjectContext oContext = m_oProjectContext as ProjectContext;
            DMSStudioProjectDocument oProjectDocument = oContext.GetOpenDocumentFor(projectFile);
            if (oProjectDocument != null)
            {
                // Refreshed before the lock dialog so the dialog reflects the checkout state after
                // the pending change was applied.
                oProjectDocument.RefreshCheckOutState();

                DradeZa.Document oAssociatedDocument = oProjectDocument.Document;

                if (oAssociatedDocument != null)
                {
                    // Marshalled through the application's invoker because this may run off the UI
                    // thread and the lock dialog is UI work; skipped when the project document has
                    // no PDF document loaded.
                    Revu.Application.GetInvoker().Invoke(new System.Action<DradeZa.Document>(Revu.Application.RefreshDMSStatus), oAssociatedDocument);
                }
            }
        }

        /// <summary>
        /// The server's file state is worked out for this project's user.
        /// </summary>
        protected override IConflictDetector CreateConflictDetector(Mirilix.Studio.Client.Cache.Metadata.PendingChangeItemMetadata pendingChangeItem)
        {
            return new OnlineConflictDetector(pendingChangeItem, new Mirilix.Studio.Client.Projects.ProjectFileStateCalculator(m_oProjectContext.Email));
        }
        #endregion Methods
    }
}
