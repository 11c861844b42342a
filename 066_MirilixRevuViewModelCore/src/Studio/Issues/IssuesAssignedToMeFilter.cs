/*
 * Filter that keeps only issue items whose assignee equals the user id given at construction, and
 * only while it is both selected and toggled on. In every other state it passes all items, while
 * issues with no assignee and non-issue items fail when it is active.
 */
using System;

using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesAssignedToMeFilter : AIssuesFilter
    {
        private readonly string _userId;

        public IssuesAssignedToMeFilter(string pUserId)
            : base("<Assigned To Me>", -1)
        {
            _userId = pUserId;
        }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            // Evaluated once per GetFilter call, so the predicate must be fetched again after
            // FilterUpdated.
            var inactive = !IsSelected || !FilterToggle;

            return item => {
                if (inactive)
                {
                    return true;
                }

                if ((item is IIssueItemViewModel issue) && issue.Assignee != null)
                {
                    return (issue.Assignee.Equals(_userId));
                }

                return false;
            };
        }
    }
}
