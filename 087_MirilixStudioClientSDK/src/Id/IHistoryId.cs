/*
 * Declares a history entry identity tied to a user, a project and an issue.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IHistoryId
	{
		String StudioUserId { get; }

		String StudioProjectId { get; }

		IssueId IssueId { get; }

		String Id { get; }
	}
}
