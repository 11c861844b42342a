/*
 * Declares an issue priority identity: a user id string plus an integer id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IIssuePriorityId
	{
		String StudioUserId { get; }

		int Id { get; }
	}
}
