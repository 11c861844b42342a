/*
 * Describes checking a project file out: the source is its open original-copy document, or failing
 * that its rogue-edit document, and the target is the working-copy state at the file's
 * working-copy path.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    using Redline = Mirilix.Framework.Redline;
    using Transition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.Transition;

    /// <summary>
    /// Transition representing the transisition from checking in to checked out.
    /// </summary>
    public class CheckoutTransition : Transition
    {
        public CheckoutTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState
        {
            get { return DMSStudioProjectDocument.DocType.WorkingCopy; }
        }

        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            DMSStudioProjectDocument pDocument = StudioManager.Instance.GetOpenDocumentFor(
                m_oProjectFile, DMSStudioProjectDocument.DocType.OriginalCopy, Redline.Core.Documents);

            // When no original copy is open, a rogue-edit document of the same file is tried
            // instead; if neither lookup finds one, the second lookup's result is returned.
            if (pDocument == null)
            {
                pDocument = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.RogueEdit, Redline.Core.Documents);
            }

            return pDocument;
        }

        public override string TargetWorkingCopyPath
        {
            // Waits synchronously on the asynchronous working-copy path lookup each time the
            // property is read.
            get { return m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult(); }
        }
    }
}
