using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// Comparer for issue ID fields that compares the item names with the
    /// default string comparer.
    /// </summary>
    public class IssueIdComparer : IComparer<IStudioItemViewModel>
    {
        private readonly IComparer<string> _idComparer = Comparer<string>.Default;

        /// <summary>
        /// Null items compare by a null name, and the default string comparer sorts null before any
        /// string, so such rows come first in ascending order.
        /// </summary>
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y) =>
            _idComparer.Compare(x?.Name, y?.Name);
    }
}
