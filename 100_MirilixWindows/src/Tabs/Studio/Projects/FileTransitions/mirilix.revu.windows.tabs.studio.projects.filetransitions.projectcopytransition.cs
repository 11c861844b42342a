/*
 * A transition whose only working-copy information is the state computed by DocTypeCalculator. It
 * has no source working copy and no target path, so callers get null for both.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    public class ProjectCopyTransition : Transition
    {
        public ProjectCopyTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState => new DocTypeCalculator().GetDocTypeFor(m_oProjectFile);

        public override DMSStudioProjectDocument SourceWorkingCopy() => null;

        public override string TargetWorkingCopyPath => null;
    }
}
