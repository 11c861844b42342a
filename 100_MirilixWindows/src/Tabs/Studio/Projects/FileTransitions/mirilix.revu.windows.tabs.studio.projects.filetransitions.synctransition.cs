/*
 * A transition for syncing a file. Its source is an open OriginalCopy document, and its target
 * state follows that document.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    public class SyncTransition : Transition
    {
        public SyncTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState
        {
            get
            {
                // Each read repeats the lookup. If no open OriginalCopy is found, the state
                // defaults to OriginalCopy; otherwise the found document's own DocumentState is
                // used.
                var oWc = SourceWorkingCopy();

                if (oWc != null)
                {
                    return oWc.DocumentState;
                }

                return DMSStudioProjectDocument.DocType.OriginalCopy;
            }
        }

        public override DMSStudioProjectDocument SourceWorkingCopy() => StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.OriginalCopy, null);

        public override string TargetWorkingCopyPath => m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
    }
}
