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
                    return AStudioProjectDocComponent.DocType.ConflictedEdit;

                switch (m_oProjectFile.State)
                {
                    case ProjectFileState.Available:
                        // A rogue edit changes the result only when the file is Available; the
                        // checked-out and in-session states always open read-only.
                        if (m_oProjectContext.HasRogueEdit(m_oProjectFile))
                            return AStudioProjectDocComponent.DocType.RogueEdit;

                        return AStudioProjectDocComponent.DocType.OriginalCopy;

                    case ProjectFileState.CheckedOut:
                        return AStudioProjectDocComponent.DocType.OriginalCopy;

                    case ProjectFileState.InSession:
                        return AStudioProjectDocComponent.DocType.OriginalCopy;

                    case ProjectFileState.CheckedOutByMe:
                        return AStudioProjectDocComponent.DocType.WorkingCopy;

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
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.OriginalCopy) ??
                m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.WorkingCopy) ??
                m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.ConflictedEdit) ??
                (DMSStudioProjectDocument) m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.RogueEdit);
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
