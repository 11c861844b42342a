using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    /// <summary>
    /// Transition concept used to determine the state information of a document
    /// having edits reverted
    /// </summary>
    public class RevertChangesTransition : Transition
    {
        #region Constructors

        public RevertChangesTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        {
        }

        #endregion // Constructors

        #region Support Methods

        /// <summary>
        /// The target state of the working copy of the file being reverted
        /// </summary>
        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            get
            {
                // Existing rogue edits are kept as ROGUE; otherwise the reverted copy becomes
                // PRIVATE.
                return m_oProjectContext.HasRogueEdit(m_oProjectFile) ?
                    AStudioProjectDocComponent.DocType.RogueEdit :
                    AStudioProjectDocComponent.DocType.WorkingCopy;
            }
        }

        /// <summary>
        /// Indicates the file that should be used as the source when creating
        /// a new working copy. The source returned will be valid and not disposed.
        /// </summary>
        /// <returns></returns>
        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // The private copy comes before the rogue one, and the result is null if neither is
            // open.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.WorkingCopy) ??
                (DMSStudioProjectDocument) m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.RogueEdit);
        }

        /// <summary>
        /// Indicates the path that the working copy file should be located on
        /// disk. 
        /// <see cref="Transition.PerformCopyOrCopyAndThrow"/>
        /// </summary>
        public override string TargetWorkingCopyPath
        {
            // The working copy path is used here, not the active or project copy path.
            get { return m_oProjectContext.GetWorkingCopyPathFor(m_oProjectFile); }
        }

        #endregion // Support Methods
    }
}
