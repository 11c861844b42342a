using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A local folder to upload, with its files, into one project folder (StudioProjectViewModel.UploadFolderCommand).
    /// </summary>
    public class UploadProjectFolderArgs {
        public UploadProjectFolderArgs(ProjectFolderNode pParent, string pPath) {
            Parent = pParent;
            Path = pPath;
        }

        public ProjectFolderNode Parent { get; }

        public string Path { get; }
    }
}
