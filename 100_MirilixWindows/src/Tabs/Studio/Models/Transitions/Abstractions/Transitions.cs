/*
 * Decides, for one project file, where each of its two open documents should point after a change
 * and which document state each should take. The base class fixes the project-copy side, with the
 * context's project-copy path, the ProjectCopy state and the open ProjectCopy document. Subclasses
 * supply the working-copy side. SyncTransition keeps the open original copy's current state, while
 * ProjectCopyTransition derives the state from conflicts, rogue edits and the file's check-out
 * state. Every property asks the context again when read, so results follow the context's state at
 * that moment.
 */
using Mirilix.Framework.DocComponents;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions
{
    /// <summary>
    /// Holds the context and the file, and answers for the project-copy document; the three
    /// abstract members describe the working-copy document.
    /// </summary>
    public abstract class Transition : ITransition
    {
        protected readonly IProjectContext m_oProjectContext;
        protected readonly IProjectFile m_oProjectFile;

        public abstract string TargetWorkingCopyPath { get; }
        public abstract AStudioProjectDocComponent.DocType TargetWorkingCopyState { get; }
        public abstract DMSStudioProjectDocument SourceWorkingCopy();

        public Transition(IProjectContext pProjectContext, IProjectFile pProjectFile)
        {
            m_oProjectContext = pProjectContext;
            m_oProjectFile = pProjectFile;
        }

        public string TargetProjectCopyPath
        {
            // Re-read on every access, so a path change in the context shows up without building a
            // new transition.
            get { return m_oProjectContext.GetProjectCopyPathFor(m_oProjectFile); }
        }

        public AStudioProjectDocComponent.DocType TargetProjectCopyState
        {
            get { return AStudioProjectDocComponent.DocType.ProjectCopy; }
        }

        public DMSStudioProjectDocument SourceProjectCopy()
        {
            // May return null when no ProjectCopy document is open for the file; callers treat
            // null as nothing to update.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.ProjectCopy);
        }
    }
}

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    using Mirilix.Framework.DocComponents;
    using Abstractions;
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

    public class SyncTransition : Transition
    {
        public SyncTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        { }

        /// <summary>
        /// Targets the state the open original-copy document already has, so a sync leaves it
        /// unchanged; OriginalCopy is used only when no such document is open.
        /// </summary>
        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            get
            {
                // Sync to itself (no-op)
                DMSStudioProjectDocument localSource = this.SourceWorkingCopy();
                if (localSource != null)
                {
                    return localSource.DocumentState;
                }

                // Sync to the default
                return AStudioProjectDocComponent.DocType.OriginalCopy;
            }
        }

        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // The working-copy source is the open OriginalCopy document, the same one the target
            // state above reads.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.OriginalCopy);
        }

        public override string TargetWorkingCopyPath
        {
            get { return m_oProjectContext.GetActiveCopyPathFor(m_oProjectFile); }
        }
    }

    public class ProjectCopyTransition : Transition
    {
        public ProjectCopyTransition(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base(pProjectContext, pProjectFile)
        { }

        /// <summary>
        /// A conflict wins over every file state; otherwise the state follows the file's check-out
        /// status.
        /// </summary>
        public override AStudioProjectDocComponent.DocType TargetWorkingCopyState
        {
            get
            {
                if (m_oProjectContext.HasConflictFor(m_oProjectFile))
                {
                    return AStudioProjectDocComponent.DocType.ConflictedEdit;
                }

                switch (m_oProjectFile.State)
                {
                    // An available file opens as a rogue edit when the context reports local edits
                    // made without a check-out, else as the original copy.
                    case ProjectFileState.Available:
                        if (m_oProjectContext.HasRogueEdit(m_oProjectFile))
                        {
                            return AStudioProjectDocComponent.DocType.RogueEdit;
                        }
                        else
                        {
                            return AStudioProjectDocComponent.DocType.OriginalCopy;
                        }
                    case ProjectFileState.CheckedOut:
                        return AStudioProjectDocComponent.DocType.OriginalCopy;
                    case ProjectFileState.InSession:
                        return AStudioProjectDocComponent.DocType.OriginalCopy;
                    // Only the current user's own check-out gives an editable working copy;
                    // CheckedOut and InSession above stay on the original copy.
                    case ProjectFileState.CheckedOutByMe:
                        return AStudioProjectDocComponent.DocType.WorkingCopy;
                    default:
                        // Any file state not listed above makes reading the target state throw
                        // NotSupportedException.
                        throw new System.NotSupportedException();
                }
            }
        }

        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // As in SyncTransition, the working-copy source is the open OriginalCopy document.
            return m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.OriginalCopy);
        }

        public override string TargetWorkingCopyPath
        {
            get { return m_oProjectContext.GetActiveCopyPathFor(m_oProjectFile); }
        }
    }
}
