/*
 * Lets a pending item report the markup ids it carries as deleted, as an enumerable of
 * SessionMarkupId.
 */
using System.Collections.Generic;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
	public interface IPendingItemWithDeletedMarkupIds
	{
		IEnumerable<SessionMarkupId> GetDeletedMarkupIds();
	}
}
