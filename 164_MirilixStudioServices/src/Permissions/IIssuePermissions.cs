/*
 * Read-only flags for issue actions. Deleting comments and deleting photos each have two flags,
 * one for any item and one for the user's own, so each can be granted separately. Links, tags,
 * individual fields, closing, creating and viewing each have their own flag.
 */
namespace Mirilix.Studio.Services.Permissions
{
    public interface IIssuePermissions
    {
        bool DeleteIssueComment { get; }
        bool DeleteOwnIssueComment { get; }
        bool AddIssueComment { get; }
        bool DeleteIssuePhoto { get; }
        bool DeleteOwnIssuePhoto { get; }
        bool UploadIssuePhoto { get; }
        bool RemoveDrawingIssueLink { get; }
        bool AddDrawingIssueLink { get; }
        bool RemoveIssueLink { get; }
        bool AddIssueLink { get; }
        bool RemoveIssueTag { get; }
        bool AddIssueTag { get; }
        bool EditIssueDescription { get; }
        bool EditIssueAssigneee { get; }
        bool EditIssueDueDate { get; }
        bool EditIssuePriority { get; }
        bool CloseIssue { get; }
        bool EditIssueStatus { get; }
        bool EditIssueTitle { get; }
        bool CreateIssue { get; }
        bool ViewIssues { get; }
    }
}
