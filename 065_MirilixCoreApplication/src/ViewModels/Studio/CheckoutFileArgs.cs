using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// One file of a check-out batch (StudioProjectViewModel.CheckoutFileCommand, CheckoutFilesPerformer): the file,
    /// what runs after it is checked out, whether it is checked out without downloading it, the temporary file the
    /// check-out downloads to when a file transition handler is set, and whether it was checked out over a rogue edit.
    /// </summary>
    public class CheckoutFileArgs {
        /// <param name="pPostAction">Runs once the file is checked out.</param>
        /// <param name="pCheckoutWithoutDownloading">The file is checked out without downloading the project copy first.</param>
        public CheckoutFileArgs(IProjectFileNode pFileNode, Action pPostAction, bool pCheckoutWithoutDownloading) {
            FileNode = pFileNode;
            PostAction = pPostAction;
            CheckoutWithoutDownloading = pCheckoutWithoutDownloading;
        }

        public IProjectFileNode FileNode { get; set; }

        public Action PostAction { get; }

        public bool CheckoutWithoutDownloading { get; }

        public string TempFilePath { get; set; }

        /// <summary>
        /// Set by the check-out when the file was checked out over a rogue edit (a local edit made without checking it out).
        /// </summary>
        public bool WasRogueEdit { get; set; }
    }
}
