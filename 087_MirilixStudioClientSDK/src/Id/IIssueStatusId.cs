/*
 * Declares an issue status identity: a user id string plus an integer id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IIssueStatusId
	{
		String StudioUserId { get; }

		int Id { get; }
	}
}
