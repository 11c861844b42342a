/*
 * Defines the issue ID column for the explorer. Its ascending order compares issue Number values
 * with AlphanumericComparer, and its descending order wraps that comparer in ReverseComparer.
 */
using System.Collections;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class IssueNumberColumnViewModel : ExplorerColumnViewModel
    {
        public IssueNumberColumnViewModel()
        {
            var comparer = new IssueNumberComparer();
            AscendingComparer = comparer;
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.IssueNumber;
        public override string Header => CoreLoc.Translated.StrIssueId;
        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
        /// <summary>
        /// Always false, so this column cannot be hidden.
        /// </summary>
        public override bool CanHide
        {
            get { return false; }
        }
    }

    public class IssueNumberComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            return _comparer.Compare((x as IIssueItemViewModel)?.Number, (y as IIssueItemViewModel)?.Number);
        }

        /// <summary>
        /// The comparer is used through the non-generic IComparer, so both Number values are passed
        /// as objects, and items that are not issues pass null.
        /// </summary>
        private readonly IComparer _comparer = new AlphanumericComparer();
    }
}
