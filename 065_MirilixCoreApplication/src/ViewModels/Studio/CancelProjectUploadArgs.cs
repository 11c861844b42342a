using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// An upload in progress to cancel and the project folder it goes to (StudioProjectViewModel.CancelUpload).
    /// </summary>
    public class CancelProjectUploadArgs {
        public CancelProjectUploadArgs(ProjectUploadNode pUpload, ProjectFolderNode pParent) {
            Upload = pUpload;
            Parent = pParent;
        }

        public ProjectUploadNode Upload { get; }

        public ProjectFolderNode Parent { get; }
    }
}
