/*
 * Filters for one priority. When it is selected and toggled on, an item passes only if its
 * Priority.Id equals PriorityId; otherwise every item passes. The active state is read when
 * GetFilter is called, so a later change of selection needs a new predicate.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesPriorityFilter : AIssuesFilter, IIssuesPriorityFilter
    {
        public IssuesPriorityFilter(int pPriorityId, string pName, int pRank) : base(pName, pRank)
        {
            PriorityId = pPriorityId;
        }

        public int PriorityId { get; }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            var inactive = !IsSelected || !FilterToggle;

            return item =>
            {
                if (inactive) { return true; }

                return (item as IIssueItemViewModel).Priority.Id.Equals(PriorityId);
            };
        }
    }
}
