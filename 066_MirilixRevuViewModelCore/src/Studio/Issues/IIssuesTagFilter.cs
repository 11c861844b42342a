using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    /// <summary>
    /// A tag filter; the tag it matches is its Name.
    /// </summary>
    public interface IIssuesTagFilter : IExplorerFilterViewModel
    {
    }
}
