using Mirilix.Revu.ViewModel.Core.Studio.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Handles displaying a tree navigation UI, file browser UI, and context control buttons.
    /// </summary>
    public interface IDocumentTabViewModel : INavigationTabViewModel
    {
        /// <summary>
        /// The current project being viewed, if any.
        /// </summary>
        IStudioProjectViewModel Project { get; }

        /// <summary>
        /// The view model for the document explorer portion of the tab.
        /// </summary>
        DocumentExplorerViewModel Explorer { get; }

        /// <summary>
        /// The topmost (root) collection for the current project displayed in the explorer. May be null.
        /// </summary>
        IDocumentCollectionViewModel Root { get; }

        /// <summary>
        /// The currently selected collection in the explorer.
        /// </summary>
        IDocumentCollectionViewModel CurrentCollection { get; set; }

        /// <summary>
        /// Raised when CurrentCollection changes, so listeners can reload what they show for the
        /// folder.
        /// </summary>
        event System.EventHandler CurrentCollectionChanged;
    }
}
