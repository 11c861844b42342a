/*
 * A transition for replacing a project file. The target working copy is a RogueEdit when the file
 * is one and a WorkingCopy otherwise, and its path is the file's working copy path.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using Redline = Mirilix.Framework.Redline;

    public class ReplaceFileTransition : Transition
    {
        public ReplaceFileTransition(IProjectFileNode pProjectFile)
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
            // An open WorkingCopy in Redline.Core.Documents takes precedence over an open
            // RogueEdit. The result is null when neither is found.
            var oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy, Redline.Core.Documents);

            if (oWc is null)
            {
                oWc = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile, DMSStudioProjectDocument.DocType.RogueEdit, Redline.Core.Documents);
            }

            return oWc;
        }

        /// <summary>
        /// Blocks the caller until the asynchronous path lookup finishes.
        /// </summary>
        public override string TargetWorkingCopyPath => m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();
    }
}
