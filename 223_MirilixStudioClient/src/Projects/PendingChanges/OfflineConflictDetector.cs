/*
 * Decides offline whether a project file is in conflict by looking up its locally recorded pending
 * change by file ID. Both public overloads reduce their argument to that ID and share one lookup,
 * so no server state is consulted.
 */
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client.Projects.PendingChanges
{
    public class OfflineConflictDetector : IConflictDetector
    {
        private readonly IPendingChangesService m_oPendingChangesService;

        public OfflineConflictDetector(IPendingChangesService pPendingChangesService)
        {
            m_oPendingChangesService = pPendingChangesService;
        }

        /// <summary>
        /// A file with no recorded pending change is never a conflict. Otherwise only the Conflict
        /// state counts, so edit states such as RogueEdit return false.
        /// </summary>
        private bool DetectConflict(int targetFileID)
        {
            var changeItem = m_oPendingChangesService.GetPendingChange(targetFileID);

            if (changeItem == null)
            {
                return false;
            }

            return changeItem.State == PendingChangeState.Conflict;
        }

        public bool DetectConflictFor(IStudioProjectFile pProjectFile)
        {
            return DetectConflict(pProjectFile.ID);
        }

        public bool DetectConflictFor(ProjectFile pFileResponseObject)
        {
            return DetectConflict(pFileResponseObject.ID);
        }
    }
}
