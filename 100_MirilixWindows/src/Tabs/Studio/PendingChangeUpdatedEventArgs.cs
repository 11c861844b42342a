using System;
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x020001CD RID: 461
	public class PendingChangeUpdatedEventArgs : EventArgs
	{
		// Token: 0x06003118 RID: 12568 RVA: 0x001D2AC9 File Offset: 0x001D0CC9
        public PendingChangeUpdatedEventArgs(Projects.PendingChanges.PendingChangeItem pPendingChangeItem)
		{
			PendingChangeItem = pPendingChangeItem;
		}

		// Token: 0x17000D21 RID: 3361
		// (get) Token: 0x06003119 RID: 12569 RVA: 0x001D2AD8 File Offset: 0x001D0CD8
        public Projects.PendingChanges.PendingChangeItem PendingChangeItem { get; }

	}
}
