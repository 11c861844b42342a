/*
 * Column identifiers for explorer views, implicitly numbered from None = 0 to IssueId = 20, so
 * inserting a member renumbers every later one.
 */
namespace Mirilix.Studio.Client.SDK.Projects
{
	public enum ColumnKeys
	{
		None,
		DateCreated,
		Name,
		DateModified,
		CheckedOutBy,
		CheckedInBy,
		Size,
		Type,
		DrawingNumber,
		Discipline,
		Revision,
		DateIssued,
		Version,
		Title,
		IssueNumber,
		IssueTitle,
		IssueAssignee,
		IssueStatus,
		IssuePriority,
		IssueDueDate,
		IssueId
	}
}
