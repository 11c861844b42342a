/*
 * A tool strip drop-down that shows a page set item's preview control and routes user input back
 * to the owning view. While the preview is open, the shown item is marked IsPreviewed, and a timer
 * calls the view's DoMouseMove every 60 ms. Clicks on the preview, key presses and command keys
 * are all forwarded to the view. IsMouseOver lets the view treat the gap between the item and the
 * drop-down as part of the preview.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.Tabs.PageSet
{
	internal class PageSetPreviewDropDown : ToolStripDropDown
	{
		PageSetView m_oPageSetView;
		PageSetPreviewControl m_oControl;

		Timer m_oMouseTimer;

		public PageSetPreviewDropDown(PageSetItem pPSI, PageSetView pView)
		{
			this.Renderer = new NorraReltripRenderer(Mirilix.Windows.UI.Themes.BBTheme.Theme);

			this.Padding = new Padding(0);
			this.Margin = new Padding(0);

			m_oPageSetView = pView;
			m_oControl = new PageSetPreviewControl(pPSI);
			// The flag is cleared again only when the PageSetItem setter swaps items.
			pPSI.IsPreviewed = true;
			m_oControl.Click += new EventHandler(m_oControl_Click);
			ToolStripControlHost tsch = new ToolStripControlHost(m_oControl);
			tsch.Margin = new Padding(0);
			this.Items.Add(tsch);
			m_oMouseTimer = new Timer();
			m_oMouseTimer.Interval = 60;
			m_oMouseTimer.Tick += new EventHandler(m_oMouseTimer_Tick);
		}

		[
			BrowsableAttribute(false)
		]
		public PageSetItem PageSetItem
		{
			get
			{
				return m_oControl.PageSetItem;
			}
			// The old item loses its preview mark before the new one gets it, and the drop-down is
			// resized to the control's new bounds.
			set
			{
				if (m_oControl.PageSetItem != null)
				{
					m_oControl.PageSetItem.IsPreviewed = false;
				}
				m_oControl.PageSetItem = value;
				this.Bounds = new Rectangle(this.Bounds.Location, m_oControl.Bounds.Size);
				m_oControl.PageSetItem.IsPreviewed = true;
			}
		}

		protected override void OnOpened(EventArgs e)
		{
			base.OnOpened(e);
			// Matching the hosted control's size keeps the drop-down tight around the preview
			// image.
			this.Bounds = new Rectangle(this.Bounds.Location, m_oControl.Bounds.Size);
			m_oMouseTimer.Enabled = true;
		}

		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			base.OnClosed(e);
			m_oMouseTimer.Enabled = false;
		}

		void m_oMouseTimer_Tick(object sender, EventArgs e)
		{
			m_oPageSetView.DoMouseMove();
		}

		public bool IsMouseOver
		{
			get
			{
				Point mpt = Control.MousePosition;
				
				// The hit area extends left by the distance from the item's selection box to the
				// view's right edge. For example, a view Right of 900 and a box Right of 700 move
				// bounds X 950, width 400 to X 750, width 600.
				int leftMargin = m_oPageSetView.Right - this.PageSetItem.SelectionBox.Right;
				Rectangle bnd_rc = this.Bounds;
				bnd_rc.X -= leftMargin;
				bnd_rc.Width += leftMargin;

				if (bnd_rc.Contains(mpt))
				{
					return true;
				}
				return false;
			}
		}

		void m_oControl_Click(object sender, EventArgs e)
		{
			m_oPageSetView.PreviewClicked();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			m_oPageSetView.DoKeyDown(e);
			return;
		}

		/// <summary>
		/// Returning true marks every command key as handled here, after it is passed to the view.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			m_oPageSetView.DoKeyDown(new KeyEventArgs(keyData));
			return true;
		}
	}
}
