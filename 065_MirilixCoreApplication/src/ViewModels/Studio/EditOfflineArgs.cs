using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A project file to take offline for editing (StudioProjectViewModel.EditOfflineCommand).
    /// </summary>
    public class EditOfflineArgs {
        public EditOfflineArgs(IProjectFileNode pFileNode) {
            FileNode = pFileNode;
        }

        public IProjectFileNode FileNode { get; }
    }
}
