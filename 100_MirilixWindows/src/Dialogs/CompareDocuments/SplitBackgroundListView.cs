/*
 * Paints a ListView itself: each paint fills a left band, splitWidth wide, with a light grey
 * brush, then raises DrawSubItem for every sub-item of each non-null item so a handler draws all
 * cells. The band stays zero wide until UpdateSplitWidth sums the first three column widths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
	public class SplitBackgroundListView : ListView
	{
		private SolidBrush splitBrush;

		private int splitWidth;

		internal Color splitBackColor;

		internal Color selectedColor;

		internal Color selectedInactiveColor;

		internal Color gridLineColor;

		internal Color alternateSelectedColor;

		internal Color alternateSelectedInactiveColor;

		public SplitBackgroundListView()
		{
			splitBackColor = Color.FromArgb(243, 243, 243);
			selectedColor = SystemColors.Highlight;
			selectedInactiveColor = SystemColors.GradientInactiveCaption;
			gridLineColor = Color.LightGray;
			alternateSelectedColor = SystemColors.Highlight;
			alternateSelectedInactiveColor = SystemColors.GradientInactiveCaption;
			splitBrush = new SolidBrush(splitBackColor);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Drawn before the cells so sub-item drawing lands on top of the band.
			e.Graphics.FillRectangle(splitBrush, 0, 0, splitWidth, base.Height);
			foreach (ListViewItem item in this.Items)
			{
				if (item != null)
				{
					foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
					{
						int columnIndex = item.SubItems.IndexOf(subItem);
						// Only Selected is passed on; every other item state reaches the handler
						// as Default.
						ListViewItemStates listViewItemStates = ListViewItemStates.Default;
						if (item.Selected)
						{
							listViewItemStates = ListViewItemStates.Selected;
						}
						DrawListViewSubItemEventArgs subItemArgs = new DrawListViewSubItemEventArgs(e.Graphics, subItem.Bounds, item, subItem, item.Index, columnIndex, base.Columns[columnIndex], listViewItemStates);
						this.OnDrawSubItem(subItemArgs);
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && splitBrush != null)
			{
				splitBrush.Dispose();
				// Nulling the brush keeps a second Dispose call from disposing it again.
				splitBrush = null;
			}
			base.Dispose(disposing);
		}

		internal void UpdateSplitWidth()
		{
			try
			{
				// With fewer than three columns the indexer throws and the empty catch keeps the
				// previous width, zero before any successful call.
				splitWidth = base.Columns[0].Width + base.Columns[1].Width + base.Columns[2].Width;
			}
			catch
			{
			}
		}
	}
}
