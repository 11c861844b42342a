/*
 * Declares an issue user identity that exposes only a string id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IIssueUserId
	{
		String Id { get; }
	}
}
