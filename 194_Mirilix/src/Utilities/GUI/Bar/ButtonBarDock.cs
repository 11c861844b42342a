/*
 * Shows a ButtonBar as a drop-down popup tied to a ButtonTabs control, wrapping the bar in a
 * zero-margin ToolStripControlHost. Closing is vetoed when an outside click lands on a tab group,
 * or when focus moves while the cursor is over a drop-down button, the selected drop-down's
 * UpdateLayout returns true, or a tab context menu is open. Once closed, it clears the bar's
 * active group and repaints the tabs.
 */
namespace Mirilix.Utilities.GUI.Bar
{
	using Mirilix.Utilities.GUI.Support;

    using System.Drawing;
    using System.Windows.Forms;

	public class ButtonBarDock : ToolStripDropDown
	{
		private ButtonTabs		m_ButtonTabs;
		private ButtonBar		m_ButtonBar;
		private ToolStripControlHost m_ToolStripControlHost;

		public ButtonBarDock(ButtonTabs pButtonTabs, ButtonBar pButtonBar)
		{
			this.Renderer = ColorUtil.BB_RENDERER;
			this.Padding = new Padding(0);
			this.Margin = new Padding(0);
			m_ButtonTabs = pButtonTabs;
			m_ButtonBar = pButtonBar;

			m_ToolStripControlHost = new ToolStripControlHost(m_ButtonBar);
			m_ToolStripControlHost.Margin = new Padding(0);
			
			this.Items.Add(m_ToolStripControlHost);
		}

		protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
		{
			base.OnClosing (e);

			if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
			{
				Point pt = m_ButtonTabs.PointToClient(Cursor.Position);
				bool bIsLeft;
				ButtonGroup bg = m_ButtonTabs.GetButtonGroupFromPoint(pt, out bIsLeft);
				if (bg != null)
				{
					e.Cancel = true;
				}
			}
			else if (e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange)
			{
				if (m_ButtonBar.Active != null)
				{
					Point pt = m_ButtonBar.PointToClient(Cursor.Position);
					
					ButtonDropDown bdm = m_ButtonBar.GetButtonFromPoint(pt) as ButtonDropDown;
					if (bdm != null)
					{
						e.Cancel = true;
					}

					ButtonDropDown ddown = m_ButtonBar.GetSelectedItem() as ButtonDropDown;
					// UpdateLayout runs whenever the selected item is a drop-down, even if closing
					// is already cancelled.
					if (ddown != null && ddown.UpdateLayout())
					{
						e.Cancel = true;
					}
				}
				if (m_ButtonTabs.IsContextMenuOpen())
				{
					e.Cancel = true;
				}
			}
		}

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			base.OnClosed (e);

			// Setting Active to null raises OnBeforeGroupActivate with null.
			m_ButtonBar.Active = null;
			m_ButtonTabs.Invalidate();
		}

		public ButtonBar ButtonBar
		{
			get { return m_ButtonBar; }
		}

		public ButtonTabs ButtonTabs
		{
			get { return m_ButtonTabs; }
			
		}
	}
}
