/*
 * Shows one page set item's cached image in a control sized to the cache's image bounds, or 400 by
 * 300 when the item has no cache, and repaints whenever the item is replaced.
 */
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.PageSet
{
	internal class PageSetPreviewControl : Control
	{
		private PageSetItem m_PageSetItem;

		//************************************************************************
		public PageSetPreviewControl(PageSetItem pPSI)
		{
			m_PageSetItem = pPSI;
			if(m_PageSetItem.ImageCache != null)
			{
				Bounds = m_PageSetItem.ImageCache.ImageBounds;
			}
			else
			{
				Bounds = new Rectangle(0, 0, 400, 300);
			}
		}

		//************************************************************************
		public PageSetItem PageSetItem
		{
			get
			{
				return m_PageSetItem;
			}
			set
			{
				m_PageSetItem = value;
				if(m_PageSetItem.ImageCache != null)
				{
					Bounds = m_PageSetItem.ImageCache.ImageBounds;
				}
				else
				{
					Bounds = new Rectangle(0, 0, 400, 300);
				}
				Invalidate();
			}
		}
		
		//************************************************************************
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			e.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.ControlDark); //Gray

			Pen BluePen = new Pen(ColorUtil.BB_BLUE10, 2);
			e.Graphics.DrawRectangle(BluePen, 1, 1, Width - 2, Height - 2);
			BluePen.Dispose();

			// The image sits 2 pixels inside the edges so the blue border stays visible; a 400 by
			// 300 control draws it at (2, 2) with size 396 by 296.
			Rectangle r = new Rectangle(2, 2, Width - 4, Height - 4);
			if(m_PageSetItem.ImageCache != null)
			{
				m_PageSetItem.ImageCache.Draw(e.Graphics, r);
			}
		}
	}
}
