using System;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
	/// <summary>
	/// Interface to provide modify time to generic GetAll.
	/// </summary>
	public interface IPendingItemWithModifyTime
	{
		/// <summary>
		/// The generic GetAll relies on this time, for example to order pending items.
		/// </summary>
		DateTime ModifyTime { get; }
	}
}
