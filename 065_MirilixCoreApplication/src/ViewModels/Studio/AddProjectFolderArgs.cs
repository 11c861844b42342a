using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A new folder's name and the project folder it is added to (StudioProjectViewModel.AddFolderCommand,
    /// AddProjectFolderViewModel).
    /// </summary>
    public class AddProjectFolderArgs {
        public AddProjectFolderArgs(string pName, ProjectFolderNode pParent) {
            Name = pName;
            Parent = pParent;
        }

        public string Name { get; }

        public ProjectFolderNode Parent { get; }
    }
}
