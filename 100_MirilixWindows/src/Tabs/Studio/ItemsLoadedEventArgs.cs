using System;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// Event arguments for the ItemsLoadedEvent event.
	/// </summary>
	// Token: 0x020001AE RID: 430
	public class ItemsLoadedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Constructor for the ItemsLoadedEventArgs class.
		/// </summary>
		/// <param name="pItems">The items that were loaded.</param>
		// Token: 0x060030C0 RID: 12480 RVA: 0x001D2158 File Offset: 0x001D0358
		public ItemsLoadedEventArgs(IEnumerable<T> pItems)
		{
			// The sequence is kept by reference and is not copied or materialised.
			LoadedItems = pItems;
		}

		/// <summary>
		/// Gets the loaded items.
		/// </summary>
		// Token: 0x17000D08 RID: 3336
		// (get) Token: 0x060030C1 RID: 12481 RVA: 0x001D2167 File Offset: 0x001D0367
		public IEnumerable<T> LoadedItems { get; }

	}
}
