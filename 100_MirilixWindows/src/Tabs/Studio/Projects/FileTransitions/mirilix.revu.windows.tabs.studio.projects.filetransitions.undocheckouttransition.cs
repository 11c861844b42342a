/*
 * A transition for undoing a checkout. The target working copy goes back to the OriginalCopy state
 * and points at the project copy path instead of the working copy path.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using Redline = Mirilix.Framework.Redline;

    public class UndoCheckoutTransition : Transition
    {
        public UndoCheckoutTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState => DMSStudioProjectDocument.DocType.OriginalCopy;

        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // An open WorkingCopy is preferred, then the open OriginalCopy, or null if neither is
            // found. Both are searched in Redline.Core.Documents.
            var oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy, Redline.Core.Documents);

            if (oWc != null)
            {
                return oWc;
            }

            oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.OriginalCopy, Redline.Core.Documents);

            return oWc;
        }

        /// <summary>
        /// Blocks the caller until the project copy path task completes.
        /// </summary>
        public override string TargetWorkingCopyPath => m_oProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
    }
}
