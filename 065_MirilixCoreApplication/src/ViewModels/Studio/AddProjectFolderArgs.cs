using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A new folder's name and the project folder it is added to (StudioProjectViewModel.AddFolderCommand,
    /// AddProjectFolderViewModel).
    /// </summary>
    public class AddProjectFolderArgs {
        public AddProjectFolderArgs(string pName, IProjectFolderNode pParent) {
            Name = pName;
            Parent = pParent;
        }

        public string Name { get; }

        public IProjectFolderNode Parent { get; }
    }
}
