/*
 * Read-only view of an issue assignee: its string id and email.
 */
namespace Mirilix.Studio.Services.Issues.IssuesCache
{
    public interface IAssignee
    {
        string Id { get; }

        string Email { get; }
    }

}
