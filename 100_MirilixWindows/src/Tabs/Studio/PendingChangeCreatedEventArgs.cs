using System;
using Mirilix.Studio.Client.StudioServiceReference; 

namespace Mirilix.Windows.Tabs.Studio
{
	// Token: 0x020001CB RID: 459
	public class PendingChangeCreatedEventArgs : EventArgs
	{
		// Token: 0x06003114 RID: 12564 RVA: 0x001D2A9B File Offset: 0x001D0C9B
        public PendingChangeCreatedEventArgs(Projects.PendingChanges.PendingChangeItem pPendingChangeItem)
		{
			PendingChangeItem = pPendingChangeItem;
		}

		// Token: 0x17000D1F RID: 3359
		// (get) Token: 0x06003115 RID: 12565 RVA: 0x001D2AAA File Offset: 0x001D0CAA
        public Projects.PendingChanges.PendingChangeItem PendingChangeItem { get; }
	}
}
