using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A project file whose local changes are dropped (StudioProjectViewModel.RevertChangesCommand).
    /// </summary>
    public class RevertChangesArgs {
        public RevertChangesArgs(IProjectFileNode pFileNode) {
            FileNode = pFileNode;
        }

        public IProjectFileNode FileNode { get; }
    }
}
