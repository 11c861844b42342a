/*
 * Pairs a long value with a pending-upload Guid, the long counterpart of Id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Sessions
{
	public interface LongId
	{
		Guid PendingUploadGuid { get; }
		long value { get; }
	}
}
