using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A project folder to delete and the folder it is removed from (StudioProjectViewModel.DeleteFolderCommand,
    /// DeleteFolder).
    /// </summary>
    public class DeleteProjectFolderArgs {
        public DeleteProjectFolderArgs(ProjectFolderNode pFolder, ProjectFolderNode pParent) {
            Folder = pFolder;
            Parent = pParent;
        }

        public ProjectFolderNode Folder { get; }

        public ProjectFolderNode Parent { get; }
    }
}
