using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using ProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Base for all file transitions. The project-copy side is the same for every subclass, and
    /// each subclass supplies its own working-copy source, state and path.
    /// </summary>
    public abstract class Transition : ITransition
    {
        protected readonly IProjectFileNode m_oProjectFile;

        public abstract string TargetWorkingCopyPath { get; }

        public abstract DMSStudioProjectDocument.DocType TargetWorkingCopyState { get; }

        public abstract DMSStudioProjectDocument SourceWorkingCopy();

        public Transition(IProjectFileNode pProjectFile)
        {
            m_oProjectFile = pProjectFile;
        }

        /// <summary>
        /// Blocks until the async project-copy path lookup completes.
        /// </summary>
        public string TargetProjectCopyPath => m_oProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();

        public DMSStudioProjectDocument.DocType TargetProjectCopyState => DMSStudioProjectDocument.DocType.ProjectCopy;

        /// <summary>
        /// Always searched in Redline.Core.Documents, whatever documents a subclass uses.
        /// </summary>
        public ProjectDocument SourceProjectCopy() => StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.ProjectCopy, Redline.Core.Documents);
    }
}
