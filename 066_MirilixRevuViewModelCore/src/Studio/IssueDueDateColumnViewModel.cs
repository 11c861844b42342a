/*
 * Defines the issue due date column for the explorer. Ascending order compares nullable DueDate
 * values, and the descending order wraps that comparer in ReverseComparer.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    internal class IssueDueDateColumnViewModel : ExplorerColumnViewModel
    {
        public IssueDueDateColumnViewModel()
        {
            var comparer = new IssueDueDateComparer();
            AscendingComparer = comparer;
            DescendingComparer = new ReverseComparer<IStudioItemViewModel>(comparer);
        }

        public override ColumnKeys Key => ColumnKeys.IssueDueDate;
        public override string Header => CoreLoc.Translated.StrDueDate;
        protected override IComparer<IStudioItemViewModel> AscendingComparer { get; }
        protected override IComparer<IStudioItemViewModel> DescendingComparer { get; }
    }

    public class IssueDueDateComparer : IComparer<IStudioItemViewModel>
    {
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            // Items that are not issues and issues without a due date both give null. The default
            // nullable comparer puts null before any date, and DateTimeOffset values compare by
            // their UTC instant, so the offset does not change the order.
            return _comparer.Compare((x as IIssueItemViewModel)?.DueDate, (y as IIssueItemViewModel)?.DueDate);
        }

        private readonly IComparer<DateTimeOffset?> _comparer = Comparer<DateTimeOffset?>.Default;
    }
}
