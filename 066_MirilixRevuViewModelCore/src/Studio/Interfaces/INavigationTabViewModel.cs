namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Handles displaying a tree navigation UI along with central control point shown when only that item is displayed in the tab.
    /// </summary>
    public interface INavigationTabViewModel : IDashboardChildTabViewModel
    {
        /// <summary>
        /// Gets the navigation shown on the left side of the tab.
        /// </summary>
        INavigationViewModel Navigation { get; }
    }
}
