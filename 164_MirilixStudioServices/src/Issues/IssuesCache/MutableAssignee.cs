/*
 * Settable IAssignee that AssigneeDtoConverter fills from the assignee's cached row.
 */
namespace Mirilix.Studio.Services.Issues.IssuesCache
{
	public class MutableAssignee : IAssignee
	{
		public string Id { get; set; }
		public string Email { get; set; }
	}
}
