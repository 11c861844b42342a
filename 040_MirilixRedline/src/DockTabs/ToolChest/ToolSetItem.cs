/*
 * Shows one tool chest view as a list row: the title as its text, a check mark when the view is
 * not hidden, and the file path as a second column.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.ToolChest;

namespace Mirilix.Redline.DockTabs.ToolChest
{
	internal class ToolSetItem : ListViewItem
	{
		private ToolChestView toolChestView;

		public ToolSetItem(ToolChestView pToolChestView)
		{
			toolChestView = pToolChestView;

			Text = toolChestView.Title;
			Checked = !toolChestView.Hidden;
			SubItems.Add(toolChestView.FilePath);
		}

		#region Public Properties

		public ToolChestView ToolChestView
		{
			get { return toolChestView; }
		}

		#endregion
	}
}
