using System;
using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

    /// <summary>
    /// Transition concept used to determine the state information of a document being
    /// opened from the project
    /// </summary>
    public class OpenFileTransition : Transition
    {
        #region Constructors

        public OpenFileTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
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
            get
            {
                // When conflicted files are opened, it becomes read-only
                if (m_oProjectContext.HasConflictFor(m_oProjectFile))
                    return AStudioProjectDocComponent.DocType.CONFLICT;

                switch (m_oProjectFile.State)
                {
                    case ProjectFileState.Available:
                        // A rogue edit changes the result only when the file is Available; the
                        // checked-out and in-session states always open read-only.
                        if (m_oProjectContext.HasRogueEdit(m_oProjectFile))
                            return AStudioProjectDocComponent.DocType.ROGUE;

                        return AStudioProjectDocComponent.DocType.READONLY;

                    case ProjectFileState.CheckedOut:
                        return AStudioProjectDocComponent.DocType.READONLY;

                    case ProjectFileState.InSession:
                        return AStudioProjectDocComponent.DocType.READONLY;

                    case ProjectFileState.CheckedOutByMe:
                        return AStudioProjectDocComponent.DocType.PRIVATE;

                    default:
                        // Any state not listed here throws, so adding a ProjectFileState value
                        // needs a case here.
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Indicates the file that should be used as the source when creating
        /// a new working copy. The source returned will be valid and not disposed.
        /// </summary>
        /// <returns></returns>
        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // The open copies are tried in the order READONLY, PRIVATE, CONFLICT, ROGUE; the first
            // one found is the source, and the result is null if none is open.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.READONLY) ??
                m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.PRIVATE) ??
                m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.CONFLICT) ??
                (DMSStudioProjectDocument) m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.ROGUE);
        }

        /// <summary>
        /// Indicates the path that the working copy file should be located on
        /// disk. 
        /// <see cref="Transition.PerformCopyOrCopyAndThrow"/>
        /// </summary>
        public override string TargetWorkingCopyPath
        {
            // Opening targets the active copy path, while revert and replace target the working
            // copy path.
            get { return m_oProjectContext.GetActiveCopyPathFor(m_oProjectFile); }
        }

        #endregion // Support Methods
    }
}
