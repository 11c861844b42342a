using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    /// <summary>
    /// Transition concept used to determine the state information of a document being
    /// reverted upon undoing a checkout.
    /// </summary>
    public class UndoCheckoutTransition : Transition
    {
        #region Constructors

        public UndoCheckoutTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        {
        }

        #endregion // Constructors

        #region Support Methods

        /// <summary>
        /// The target state of the working copy of the file being created
        /// </summary>
        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            // Undoing a checkout always yields a read-only copy, whatever the previous state.
            get { return (AStudioProjectDocComponent.DocType.OriginalCopy); }
        }

        /// <summary>
        /// Indicates the file that should be used as the source when creating
        /// a new working copy. The source returned will be valid and not disposed.
        /// </summary>
        /// <returns></returns>
        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // The private copy is tried before the read-only one; the result is null if neither is
            // open.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.WorkingCopy) ??
                m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.OriginalCopy);
        }

        /// <summary>
        /// Indicates the path that the working copy file should be located on
        /// disk. 
        /// <see cref="Transition.PerformCopyOrCopyAndThrow"/>
        /// </summary>
        public override string TargetWorkingCopyPath
        {
            // The target is the project copy path rather than the working copy, matching the
            // read-only result.
            get { return m_oProjectContext.GetProjectCopyPathFor(m_oProjectFile); }
        }

        #endregion // Support Methods
    }
}
