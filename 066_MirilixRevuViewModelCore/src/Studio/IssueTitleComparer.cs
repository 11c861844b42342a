/*
 * Orders studio items by issue title using AlphanumericComparer; an item that is not an issue
 * passes a null title to that comparer.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    internal class IssueTitleComparer : IComparer<IStudioItemViewModel>
    {
        /// <inheritdoc />
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            return _comparer.Compare((x as IIssueItemViewModel)?.Title, (y as IIssueItemViewModel)?.Title);
        }

        private readonly Mirilix.Core.Utilities.Text.AlphanumericComparer _comparer = new Mirilix.Core.Utilities.Text.AlphanumericComparer();
    }
}
