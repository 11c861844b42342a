using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// An explorer filter that wraps three other filters named All, Yes, and No.  Implements only handling for the All filter.  May be overriden.
    /// </summary>
    public interface IExplorerFilterCollectionViewModel : IExplorerFilterViewModel
    {
        /// <summary>
        /// Gets the value of this collection filter's sub filters
        /// </summary>
        IEnumerable<IExplorerFilterViewModel> Filters { get; }
    }
}
