/*
 * Filters for one issue status. It works like the priority filter but matches Status.Id against
 * StatusId. The display name comes from the StatusName value through the localized strings. Name
 * and Rank are set in the constructor body, not passed to a base constructor.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Services.Issues.IssuesCache;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesStatusFilter : AIssuesFilter, IIssuesStatusFilter
    {
        public IssuesStatusFilter(int pStatusId, StatusName pName, int pRank)
        {
            StatusId = pStatusId;
            Name = GetStatusString(pName);
            Rank = pRank;
        }

        public int StatusId { get; }

        public override Func<IStudioItemViewModel, bool> GetFilter()
        {
            var inactive = !IsSelected || !FilterToggle;

            return item =>
            {
                if (inactive) { return true; }

                return (item as IIssueItemViewModel).Status.Id.Equals(StatusId);
            };
        }

        private string GetStatusString(StatusName pName)
        {
            switch (pName)
            {
                case StatusName.Open:
                    return CoreLoc.Translated.StrOpen;
                case StatusName.Pending:
                    return CoreLoc.Translated.StrPending;
                case StatusName.Disputed:
                    return "Disputed";
                case StatusName.Closed:
                    return CoreLoc.Translated.StrClosed;
                // Any StatusName value not listed above also takes this branch and shows the
                // unknown text.
                case StatusName.Unknown:
                default:
                    return CoreLoc.Translated.StrUnknown;
            }
        }
    }
}
