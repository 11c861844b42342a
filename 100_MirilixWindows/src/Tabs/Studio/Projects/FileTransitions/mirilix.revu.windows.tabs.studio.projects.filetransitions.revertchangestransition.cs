/*
 * A transition for reverting changes. It uses the same target state rule and working copy path as
 * ReplaceFileTransition: RogueEdit for a rogue-edited file, otherwise WorkingCopy.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    public class RevertChangesTransition : Transition
    {
        public RevertChangesTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        {
        }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState
        {
            get
            {
                if (m_oProjectFile.IsRogueEdit)
                {
                    return DMSStudioProjectDocument.DocType.RogueEdit;
                }

                return DMSStudioProjectDocument.DocType.WorkingCopy;
            }
        }

        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // Looks for an open WorkingCopy, then a RogueEdit, and passes null rather than
            // Redline.Core.Documents as the collection argument.
            var oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy, null);

            if (oWc is null)
            {
                oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.RogueEdit, null);
            }

            return oWc;
        }

        /// <summary>
        /// Blocks the caller until the working copy path task completes.
        /// </summary>
        public override string TargetWorkingCopyPath => m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
    }
}
