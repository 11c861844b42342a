using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    /// <summary>
    /// Transition concept used to determine the state information of a document
    /// having its revision replaced in the project
    /// </summary>
    public class ReplaceFileTransition : Transition
    {
        #region Constructors

        public ReplaceFileTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        {
        }

        #endregion // Constructors

        #region Support Methods

        /// <summary>
        /// The target state of the working copy of the file being replaced
        /// </summary>
        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            get
            {
                // The same rule as revert: a rogue edit keeps ROGUE, otherwise PRIVATE.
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
            // The private copy is preferred over the rogue one; a read-only or conflict copy is
            // never the source.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.WorkingCopy) ??
                (DMSStudioProjectDocument)m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.RogueEdit);
        }

        /// <summary>
        /// Indicates the path that the working copy file should be located on
        /// disk. 
        /// <see cref="Transition.PerformCopyOrCopyAndThrow"/>
        /// </summary>
        public override string TargetWorkingCopyPath
        {
            get { return m_oProjectContext.GetWorkingCopyPathFor(m_oProjectFile); }
        }

        #endregion // Support Methods
    }
}
