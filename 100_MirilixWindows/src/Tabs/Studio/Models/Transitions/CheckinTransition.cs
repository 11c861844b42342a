/*
 * Describes checking a project file back in: the source is its open working-copy document, and the
 * target is the original-copy state at the file's project copy path.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    using Redline = Mirilix.Framework.Redline;
    using Transition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.Transition;

    /// <summary>
    /// Transition representing the transisition from checking out to checked in.
    /// </summary>
    public class CheckinTransition : Transition
    {
        public CheckinTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        /// <summary>
        /// Only a document opened as a WorkingCopy counts as the source here, unlike checkout,
        /// which also accepts a rogue edit.
        /// </summary>
        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            return StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy, Redline.Core.Documents);
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState
        {
            get { return DMSStudioProjectDocument.DocType.OriginalCopy; }
        }

        public override string TargetWorkingCopyPath
        {
            get
            {
                // Blocks the caller until the asynchronous path lookup finishes, on every read;
                // GetResult rethrows any failure directly rather than wrapped.
                return m_oProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
    }
}
