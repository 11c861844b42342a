/*
 * Builds URL strings for an issue's detail page and for creating an issue in a project.
 */
using Mirilix.Studio.Services.Issues.IssuesCache;

namespace Mirilix.Studio.Services.Interfaces
{
    public interface IUwaFactory
    {
        string GetIssueDetailUrl(string projcectId, string issueId);

        string GetCreateIssueUrl(string projectId);

    }
}
