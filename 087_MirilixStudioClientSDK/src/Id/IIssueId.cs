/*
 * Declares an issue identity with a settable issue project id and an integer project id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IIssueId
	{
		String StudioUserId { get; }

		String IssueProjectId { get; set; }

		int StudioProjectId { get; }


		String Id { get; }
	}
}
