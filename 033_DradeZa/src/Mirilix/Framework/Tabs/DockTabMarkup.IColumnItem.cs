/*
 * Gives focus to the jxw control when it lacks it, and declares an interface exposing a key and
 * visibility.
 */
using System;
using Mirilix.Framework.Dock;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
		private void OnMarkupListFocusRequested(object sender, EventArgs e)
		{
			if (!this.jxw.Focused)
			{
				this.jxw.Focus();
			}
		}

		public interface IColumnItem
		{
			string Key { get; }

			bool Visible { get; }
		}
	}
}
