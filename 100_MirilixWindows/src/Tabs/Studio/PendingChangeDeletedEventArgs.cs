using System;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x020001CC RID: 460
	public class PendingChangeDeletedEventArgs : EventArgs
	{
		// Token: 0x06003116 RID: 12566 RVA: 0x001D2AB2 File Offset: 0x001D0CB2
        public PendingChangeDeletedEventArgs(Projects.PendingChanges.PendingChangeItem pPendingChangeItem)
		{
			PendingChangeItem = pPendingChangeItem;
		}

		// Token: 0x17000D20 RID: 3360
		// (get) Token: 0x06003117 RID: 12567 RVA: 0x001D2AC1 File Offset: 0x001D0CC1
        public Projects.PendingChanges.PendingChangeItem PendingChangeItem { get; }

	}
}
