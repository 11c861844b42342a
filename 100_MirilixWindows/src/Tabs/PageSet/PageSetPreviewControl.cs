/*
 * A WinForms control that paints one page set item's cached preview. Its size comes from the
 * cache's image bounds, or 400x300 when the item has no cache. Painting clears to the theme canvas
 * color, draws a 2-pixel border, and hands the inner area to the cache's DrawImage.
 */
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;

namespace Mirilix.Windows.Tabs.PageSet
{
	internal class PageSetPreviewControl : Control
	{
		internal const int PREVIEW_WIDTH = 400;
		internal const int PREVIEW_HEIGHT = 300;

		PageSetItem m_oPageSetItem;

		public PageSetPreviewControl(PageSetItem pPSI)
		{
			m_oPageSetItem = pPSI;
			if (m_oPageSetItem.ImageCache != null)
			{
				this.Bounds = m_oPageSetItem.ImageCache.ImageBounds;
			}
			else
			{
				this.Bounds = new Rectangle(0, 0, PREVIEW_WIDTH, PREVIEW_HEIGHT);
			}
		}

		public PageSetItem PageSetItem
		{
			get
			{
				return m_oPageSetItem;
			}
			set
			{
				this.m_oPageSetItem = value;
				// Replacing the item resizes the control to the new item's image and repaints it.
				if (m_oPageSetItem.ImageCache != null)
				{
					this.Bounds = m_oPageSetItem.ImageCache.ImageBounds;
				}
				else
				{
					this.Bounds = new Rectangle(0, 0, PREVIEW_WIDTH, PREVIEW_HEIGHT);
				}
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
        
			e.Graphics.Clear(BBTheme.Theme.CanvasColor);

			Pen p_description = new Pen(BBTheme.Theme.MirilixBlueColor, 2.0f);
			// The 2-pixel pen is centred on a rectangle inset by 1, so the border stays inside the
			// control.
			e.Graphics.DrawRectangle(p_description, 1, 1, this.Width - 2, this.Height - 2);
			p_description.Dispose();

			// Inset by 2 on each side. For example, a 400x300 control gives a 396x296 image area.
			Rectangle image_box = new Rectangle(2, 2, this.Width - 4, this.Height - 4);

			if (m_oPageSetItem.ImageCache != null)
			{
				m_oPageSetItem.ImageCache.DrawImage(e.Graphics, image_box);
			}
		}

	}
}
