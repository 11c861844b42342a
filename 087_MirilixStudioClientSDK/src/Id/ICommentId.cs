/*
 * Declares a comment identity made of its user, project, issue and its own string id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface ICommentId
	{
		String StudioUserId { get; }

		String StudioProjectId { get; }

		IssueId IssueId { get; }

		String Id { get; }
	}
}
