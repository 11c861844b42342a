using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// A project file to open (StudioProjectViewModel.OpenProjectFileCommand): the document set it opens in and whether it
    /// becomes the active document.
    /// </summary>
    public class OpenProjectFileArgs {
        public OpenProjectFileArgs(IProjectFileNode pFileNode, Documents pDocuments, bool pActivateDocument) {
            FileNode = pFileNode;
            Documents = pDocuments;
            ActivateDocument = pActivateDocument;
        }

        public IProjectFileNode FileNode { get; }

        public Documents Documents { get; }

        public bool ActivateDocument { get; }
    }
}
