/*
 * Declares an issue tracking project identity with a user string, an integer project id and a
 * string id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IIssueTrackingProjectId
	{
		String StudioUserId { get; }

		int StudioProjectId { get; }

		String Id { get; }
	}
}
