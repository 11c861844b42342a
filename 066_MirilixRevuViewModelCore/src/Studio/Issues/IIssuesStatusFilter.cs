/*
 * Extends the explorer filter contract with a read-only integer status id.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public interface IIssuesStatusFilter : IExplorerFilterViewModel
    {
        int StatusId { get; }
    }
}
