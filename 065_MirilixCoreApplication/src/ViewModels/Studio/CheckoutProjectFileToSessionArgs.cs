using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// One project file checked out into a new session (StudioProjectViewModel.CheckoutProjectFileToSession).
    /// </summary>
    public class CheckoutProjectFileToSessionArgs {
        public CheckoutProjectFileToSessionArgs(IProjectFileNode pFileNode) {
            FileNode = pFileNode;
        }

        public IProjectFileNode FileNode { get; }
    }
}
