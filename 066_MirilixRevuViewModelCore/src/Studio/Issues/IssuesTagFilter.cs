/*
 * Filters for one tag. When it is selected and toggled on, an item passes only if its Tags contain
 * Name, and an item with null Tags fails. Otherwise every item passes.
 */
using System;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesTagFilter : AIssuesFilter, IIssuesTagFilter
    {
        public IssuesTagFilter(string pName) : base(pName, -1)
        {
        }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            var inactive = !IsSelected || !FilterToggle;

            return item => { return inactive || (item as IIssueItemViewModel).Tags?.Contains(Name) == true; };
        }
    }
}
