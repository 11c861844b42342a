/*
 * Reports whether a project file is in conflict by looking up its pending change by ID through
 * PendingChangesService. Both public overloads reduce their argument to an integer ID and share
 * the one private check.
 */
using Mirilix.Studio.Client.Cache.Metadata;

using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class OfflineConflictDetector : IConflictDetector
    {
        #region Fields (1)

        private readonly PendingChangesService _MPendingChangesService;

        #endregion Fields

        #region Constructors (1)

        public OfflineConflictDetector(PendingChangesService pPendingChangesService)
        {
            _MPendingChangesService = pPendingChangesService;
        }

        #endregion Constructors

        #region Methods (3)

        private bool PrivateDetectConflictFor(int id)
        {
            PendingChangeItemMetadata pendingChange = _MPendingChangesService.GetPendingChange(id);

            // A file with no pending change counts as not conflicting, and so does a pending
            // change in any state other than Conflict.
            return pendingChange != null && pendingChange.State == PendingChangeState.Conflict; 
        }

        #region IConflictDetector Members

        public bool DetectConflictFor(IProjectFile pProjectFile)
        {
            return PrivateDetectConflictFor(pProjectFile.ID);
        }

        public bool DetectConflictFor(Mirilix.Studio.Data.ResponseObjects.ProjectFile pFileResponseObject)
        {
            return PrivateDetectConflictFor(pFileResponseObject.ID);
        }

        #endregion

        #endregion Methods
    }
}
