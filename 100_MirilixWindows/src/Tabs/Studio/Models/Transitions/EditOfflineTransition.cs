using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions
{
    using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;

    /// <summary>
    /// Moves a file to offline editing: the working copy goes to the working-copy path with state
    /// eRogueEdit.
    /// </summary>
    public class EditOfflineTransition : Projects.FileTransitions.Transition
    {
        public EditOfflineTransition(IProjectFileNode pProjectFile)
            : base(pProjectFile)
        { }

        public override DMSStudioProjectDocument.DocType TargetWorkingCopyState
        {
            get { return DMSStudioProjectDocument.DocType.RogueEdit; }
        }

        public override DMSStudioProjectDocument SourceWorkingCopy()
        {
            // Prefers a document open in the default state. An already open offline edit is used
            // only when no default document is open, so a repeated request still finds its source.
            DMSStudioProjectDocument defaultSource = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile,
                DMSStudioProjectDocument.DocType.OriginalCopy, Mirilix.Framework.Redline.Core.Documents);

            // We may have a rogue edit open when another edit offline was requested
            if (defaultSource == null)
            {
                defaultSource = StudioManager.Instance.GetOpenDocumentFor(m_oProjectFile,
                    DMSStudioProjectDocument.DocType.RogueEdit, Mirilix.Framework.Redline.Core.Documents);
            }

            return defaultSource;
        }

        public override string TargetWorkingCopyPath
        {
            get { return m_oProjectFile.ProjectFile.GetWorkingCopyPath().ConfigureAwait(false).GetAwaiter().GetResult(); }
        }
    }
}
