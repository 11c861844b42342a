/*
 * Filters on due date. While the filter is not both selected and toggled on, an issue item passes
 * only if it has no due date or a due date not earlier than DateTimeOffset.Now at the moment of
 * the check, and any other item fails. When it is selected with the toggle on, every item passes.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesOverdueReverseFilter : AIssuesFilter
    {
        public IssuesOverdueReverseFilter() : base(CoreLoc.Translated.StrOverdue, -1)
        { }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            var inactive = IsSelected && FilterToggle;

            return item =>
            {
                if (inactive) { return true; }
                else if (item is IIssueItemViewModel)
                {
                    if (((IIssueItemViewModel)item).DueDate != null)
                        return ((IIssueItemViewModel)item).DueDate >= DateTimeOffset.Now;
                    else
                        return true;
                }

                return false;
            };
        }
    }
}
