/*
 * Answers a bool for each pending-changes menu command, given the targeted pending change items;
 * the command names mirror those of the pending-changes menu builder.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using System.Collections.Generic;
using PendingChangeItem = Mirilix.Studio.Client.PendingChangeItem;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IPendingChangesContextMenuPolicy
	{
		bool CheckIn(IEnumerable<PendingChangeItem> targetChanges);

		bool CheckOut(IEnumerable<PendingChangeItem> targetChanges);

		bool RevertChanges(IEnumerable<PendingChangeItem> targetChanges);

		bool DiscardChanges(IEnumerable<PendingChangeItem> targetChanges);

		bool Open(IEnumerable<PendingChangeItem> targetChanges);

		bool OpenProjectCopy(IEnumerable<PendingChangeItem> targetChanges);

		/// <summary>
		/// SaveAs and ShowProperties take a single change, while every other command here takes a
		/// sequence.
		/// </summary>
		bool SaveAs(PendingChangeItem targetChange);

		bool ShowProperties(PendingChangeItem targetChange);

		bool UndoCheckOut(IEnumerable<PendingChangeItem> targetChanges);
	}
}
