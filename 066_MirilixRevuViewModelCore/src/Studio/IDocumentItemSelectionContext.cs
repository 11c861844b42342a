using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// A presentation context specifically for document items in the Studio UI.
    /// </summary>
    public interface IDocumentItemSelectionContext : IStudioItemSelectionContext
    {
        /// <summary>
        /// The current location, used to determine if new items are In or Out of the context.
        /// </summary>
        IDocumentCollectionViewModel CurrentFolder { get; }
    }
}
