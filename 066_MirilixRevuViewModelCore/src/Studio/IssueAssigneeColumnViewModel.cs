/*
 * Defines the issue assignee column for the explorer. Items sort by the assignee's email using the
 * default string comparer, and the descending order wraps that same comparer in ReverseComparer.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class IssueAssigneeColumnViewModel : ExplorerColumnViewModel
    {
        public IssueAssigneeColumnViewModel()
        {
            var comparer = new IssueAssigneeComparer();
            AscendingComparer = comparer;
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.IssueAssignee;
        public override string Header => CoreLoc.Translated.StrAssignee;
        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }

    public class IssueAssigneeComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            // Items that are not issues, or that have no assignee, yield a null email.
            // Comparer<string>.Default orders null before any string, so those items come first in
            // ascending order.
            return _comparer.Compare((x as IIssueItemViewModel)?.Assignee?.Email, (y as IIssueItemViewModel)?.Assignee?.Email);
        }

        private readonly IComparer<string> _comparer = Comparer<string>.Default;
    }
}
