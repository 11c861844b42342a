/*
 * Reverse filter that passes every item while it is selected and toggled on; otherwise it hides
 * issues whose status name is Closed, so closed issues show only when it is switched on.
 */
using System;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesClosedReverseFilter : AIssuesFilter
    {
        public IssuesClosedReverseFilter()
            : base("<Show Closed Issues>", -1)
        {
        }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            var inactive = (IsSelected && FilterToggle);

            return item => {
                return  inactive ? true : (item as IIssueItemViewModel).Status.Name != Mirilix.Studio.Services.Issues.IssuesCache.StatusName.Closed;
            };
        }
    }
}
