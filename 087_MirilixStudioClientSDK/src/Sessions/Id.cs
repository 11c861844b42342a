/*
 * Pairs an int value with a pending-upload Guid.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Sessions
{
	public interface Id
	{
		Guid PendingUploadGuid { get; }
		int value { get; }
	}
}
