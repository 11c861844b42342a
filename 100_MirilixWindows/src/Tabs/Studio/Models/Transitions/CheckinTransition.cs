using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    /// <summary>
    /// Transition representing the transisition from checking out to checked in.
    /// </summary>
    public class CheckinTransition : Transition
    {
        public CheckinTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        {
        }

        public override Projects.DMS.DMSStudioProjectDocument SourceWorkingCopy()
        {
            // Only a document open in checkout state can be checked in. If none is open, null is
            // returned.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.WorkingCopy);
        }

        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            get { return AStudioProjectDocComponent.DocType.OriginalCopy; }
        }

        public override string TargetWorkingCopyPath
        {
            get
            {
                // After check-in, the working copy lives at the project copy path instead of the
                // checkout working-copy path.
                return m_oProjectContext.GetProjectCopyPathFor(m_oProjectFile);
            }
        }
    }
}
