using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// Local files to upload into one project folder (StudioProjectViewModel.AddFilesCommand, UploadNewDocument).
    /// </summary>
    public class AddProjectFilesArgs {
        public AddProjectFilesArgs(IProjectFolderNode pParent, List<string> pPaths) {
            Parent = pParent;
            Paths = pPaths;
        }

        public IProjectFolderNode Parent { get; }

        public List<string> Paths { get; }
    }
}
