using DradeZa;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// One file action a project view asks the host to carry out (StudioDescriptor.FileTransition):
    /// the file, the action, and what the action needs to know.
    /// </summary>
    public class FileTransitionArgs {
        /// <param name="pAlternateTempFilePath">A local copy to open in place of the working copy.</param>
        /// <param name="pSourcePath">The file that replaces the project file.</param>
        /// <param name="pWasRogueEdit">The local copy was edited without a checkout.</param>
        /// <param name="pDocuments">The set the document opens in; null for the program's own.</param>
        /// <param name="pIsActive">The opened document becomes the active one.</param>
        public FileTransitionArgs(IProjectFileNode pFileNode, ProjectFileAction pFileAction, string pAlternateTempFilePath = null,
            string pSourcePath = null, bool pWasRogueEdit = false, Documents pDocuments = null, IProgressViewModel pProgressViewModel = null,
            bool pIsActive = true) {
            FileNode = pFileNode;
            FileAction = pFileAction;
            AlternateTempFilePath = pAlternateTempFilePath;
            SourcePath = pSourcePath;
            WasRogueEdit = pWasRogueEdit;
            Documents = pDocuments;
            ProgressViewMdoel = pProgressViewModel;
            ActivateDocument = pIsActive;
        }

        public IProjectFileNode FileNode { get; }

        public ProjectFileAction FileAction { get; }

        public string AlternateTempFilePath { get; }

        public string SourcePath { get; }

        public bool WasRogueEdit { get; }

        public Documents Documents { get; }

        public IProgressViewModel ProgressViewMdoel { get; }

        public bool ActivateDocument { get; }
    }
}
