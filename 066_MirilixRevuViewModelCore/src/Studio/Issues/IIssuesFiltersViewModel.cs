/*
 * Declares a single call to refresh an issues filter view model.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public interface IIssuesFiltersViewModel
    {
        void UpdateFilters();
    }
}
