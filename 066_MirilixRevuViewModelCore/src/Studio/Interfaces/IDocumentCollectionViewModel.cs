using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Represents a collection container for ProjectItems that be explored similar to a file system directory.
    /// </summary>
    public interface IDocumentCollectionViewModel : IStudioItemViewModel
    {
        /// <summary>
        /// Gets the items inside of the collection.
        /// </summary>
        /// <returns>A task that returns an observable collection of ProjectItems contained in the item.</returns>
        INotifyTask<RangeObservableCollection<IDocumentItemViewModel>> ItemsCore { get; }

        /// <summary>
        /// Filtered version of "Items".  Eg, if a filter excludes items (like a folder filter), those won't be displayed or added to this
        /// </summary>
        INotifyTask<RangeObservableCollection<IDocumentItemViewModel>> Items { get; }

        /// <summary>
        /// Bound to whether the folder is expanded in the tree.
        /// </summary>
        bool IsExpanded { get; set; }
    }
}
