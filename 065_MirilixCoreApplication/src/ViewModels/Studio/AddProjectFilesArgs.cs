using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// Local files to upload into one project folder (StudioProjectViewModel.AddFilesCommand, UploadNewDocument).
    /// </summary>
    public class AddProjectFilesArgs {
        public AddProjectFilesArgs(ProjectFolderNode pParent, List<string> pPaths) {
            Parent = pParent;
            Paths = pPaths;
        }

        public ProjectFolderNode Parent { get; }

        public List<string> Paths { get; }
    }
}
