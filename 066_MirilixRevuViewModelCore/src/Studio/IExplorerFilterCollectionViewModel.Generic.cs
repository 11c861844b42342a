using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// A generic collection filter that updates its options based on data type.  Excludes items that are not present in the source.
    /// </summary>
    public interface IExplorerFilterCollectionViewModel<T> : IExplorerFilterCollectionViewModel
    {
        /// <summary>
        /// Update the filter options from the given source items
        /// </summary>
        /// <param name="pSource"></param>
        void UpdateFilters(IEnumerable<T> pSource);
    }
}
