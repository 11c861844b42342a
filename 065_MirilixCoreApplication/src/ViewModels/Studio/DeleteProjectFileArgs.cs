using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A project file to delete and the folder it is removed from (StudioProjectViewModel.DeleteFileCommand, DeleteFile).
    /// </summary>
    public class DeleteProjectFileArgs {
        public DeleteProjectFileArgs(ProjectFileNode pFile, ProjectFolderNode pParent) {
            File = pFile;
            Parent = pParent;
        }

        public ProjectFileNode File { get; }

        public ProjectFolderNode Parent { get; }
    }
}
