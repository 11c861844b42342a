using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    /// <summary>
    /// Transition representing the transisition from checking in to checked out.
    /// </summary>
    public class CheckoutTransition : Transition
    {
        public CheckoutTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        {
        }

        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            get { return AStudioProjectDocComponent.DocType.WorkingCopy; }
        }

        public override Projects.DMS.DMSStudioProjectDocument SourceWorkingCopy()
        {
            // The Studio copy is preferred, and the local copy is only used when no Studio copy is
            // open. The result is null when neither is open.
            Projects.DMS.DMSStudioProjectDocument pDocument = m_oProjectContext.GetOpenDocumentFor(
                m_oProjectFile, AStudioProjectDocComponent.DocType.OriginalCopy);

            if (pDocument == null)
            {
                pDocument = m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.RogueEdit);
            }

            return pDocument;
        }

        public override string TargetWorkingCopyPath
        {
            // A checked-out file goes to the working-copy path, which is separate from the project
            // copy path used on check-in.
            get { return m_oProjectContext.GetWorkingCopyPathFor(m_oProjectFile); }
        }
    }
}
