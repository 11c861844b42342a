using System;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Interface to provide abstract and generic filter information.
    /// </summary>
    public interface IExplorerFilter
    {
        /// <summary>
        /// State of the filter's toggle.
        /// </summary>
        bool FilterToggle { get; }

        /// <summary>
        /// Gets the function to filter items by the current filter
        /// </summary>
        /// <returns>Function that returns true if item passes filter</returns>
        Func<IStudioItemViewModel, bool> GetFilter();

        /// <summary>
        /// Raised when the filter changes, so callers should call GetFilter again and reapply it.
        /// </summary>
        event Action FilterUpdated;
    }
}
