/*
 * Extends the explorer filter contract with a read-only integer priority id.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public interface IIssuesPriorityFilter : IExplorerFilterViewModel
    {
        int PriorityId { get; }
    }
}
