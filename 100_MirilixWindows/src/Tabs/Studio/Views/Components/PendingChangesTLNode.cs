/*
 * Tree-list row for one pending change: the item is kept both in Tag and in the one sub-item that
 * draws it.
 */
using Mirilix.Studio.Client.Projects.PendingChanges;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
	public class PendingChangesTLNode : GenericTLNode
	{
		public PendingChangesTLNode(IPendingChangeItem pendingChangeItem)
		{
			base.Tag = pendingChangeItem;
			base.AddSubItem(new PendingChangesTLSubItem(pendingChangeItem));
		}

		public IPendingChangeItem PendingChangeItem
		{
			get
			{
				return base.Tag as IPendingChangeItem;
			}
			set
			{
				base.Tag = value;
				// Index 0 is the sub-item added by the constructor. Tag is assigned first, so a
				// null value is stored there before the sub-item setter throws.
				PendingChangesTLSubItem pendingChangesTLSubItem = base.GetSubItem(0) as PendingChangesTLSubItem;
				pendingChangesTLSubItem.PendingChangeItem = value;
			}
		}
	}
}
