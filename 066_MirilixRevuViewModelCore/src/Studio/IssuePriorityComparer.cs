/*
 * Orders studio items by issue priority rank; items that are not issues, or have no priority, give
 * a null rank, which Comparer<int?>.Default sorts before any number.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class IssuePriorityComparer : IComparer<IStudioItemViewModel>
    {
        /// <inheritdoc />
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            return _comparer.Compare((x as IIssueItemViewModel)?.Priority?.Rank, (y as IIssueItemViewModel)?.Priority?.Rank);
        }

        private readonly IComparer<int?> _comparer = Comparer<int?>.Default;
    }
}
