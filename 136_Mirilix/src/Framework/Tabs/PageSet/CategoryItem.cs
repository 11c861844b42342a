/*
 * Represents a category header in a page-set list. It draws the category name with an underline
 * and a triangle showing collapsed or expanded state, and positions itself from the page item
 * before it. Update stacks the header 2 pixels below the last visible item, or below the previous
 * category when that item is hidden. Setting Selected to true toggles collapse and rebuilds the
 * page list through the owning PageSetBEXFile. That file's rebuild flag is cleared during the
 * call, so this setter doesn't start the rebuild again from within it.
 */
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Framework.Tabs.PageSet
{
	internal class CategoryItem : PageSetItem
	{
		public bool m_bCollapsed;

		public CategoryItem(PageSetBEXFile pPageSetBEXFile, string pCategory, int pCategoryIndex)
		{
			m_oPageSetBEXFile = pPageSetBEXFile;
			m_sCategory = pCategory;
			m_iCategoryIndex = pCategoryIndex;

			m_bCategoryItem = true;
			// Starts at the same top offset of 12 that Update uses when Y isn't recomputed.
			m_oSelectionBox.Y = 12;

			m_bCollapsed = false;

		}

		public override Rectangle UpdatePosition(bool pShowDocumentLabel, Rectangle pThumbnailBox, bool pShowPageImage = true)
		{
			// Stub method.
			return new Rectangle();
		}

		internal override bool Draw(PaintEventArgs e, Font pFont, int pOffset, bool pDrawCursor, bool pDrawPageImage)
		{
			Rectangle lSelectionBox = this.SelectionBox;
			// Shifts the box by the scroll offset. A zero-width box has not been positioned, so
			// nothing is drawn but true is returned.
			lSelectionBox.Offset(0, -pOffset);

			if (lSelectionBox.Width == 0)
			{
				return true;
			}

			// Draw underline
			e.Graphics.DrawLine(Pens.White, new Point(lSelectionBox.Left, lSelectionBox.Bottom), new Point(lSelectionBox.Right - 1, lSelectionBox.Bottom));

			if (m_bMouseOver)
			{
				this.DrawMouseOverRectangle(e, lSelectionBox);
			}

			// Draw category.
			Font boldFont = new Font("Tahoma", 8.4f);

			// The height of a sample digit string sets the text line height. yOffset centers the
			// label box vertically.
			Size lPageNumberSize = TextRenderer.MeasureText(e.Graphics, "8888", boldFont, Size.Empty, PAGE_FORMAT);
			int yOffset = lSelectionBox.Height - PageSetItem.LABEL_SIZE.Height;

			Rectangle rectText = new Rectangle(this.DocumentLabelBox.X, lSelectionBox.Top + yOffset / 2, lSelectionBox.Right - this.DocumentLabelBox.X, lPageNumberSize.Height);

			if (m_oPageSetBEXFile.ShowPageThumbnails)
			{
				// With thumbnails shown, the text starts 15 pixels in from the box instead of at
				// the document label column.
				rectText.X = lSelectionBox.Left + 15;
			}

			Color textColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;

			// An empty or null category shows the uncategorized label.
			string category = string.IsNullOrEmpty(m_sCategory) ? Properties.Resources.StrUncategorized : m_sCategory;
			TextRenderer.DrawText(e.Graphics, category, boldFont, rectText, textColor, PageSetItem.LISTVIEW_DOCUMENT_FORMAT);

			this.DrawTriangle(e, lSelectionBox);

			boldFont.Dispose();
			return true;

		}

		private void DrawTriangle(PaintEventArgs e, Rectangle pRect)
		{
			// Collapsed draws a right-pointing triangle centered vertically, 10 pixels in.
			// Expanded draws a down-pointing one 7 pixels in and 14 below the top.
			if (m_bCollapsed)
			{
				int x = pRect.X + 10;
				int y = pRect.Top - 1 + pRect.Height / 2;
				Point loc = new Point(x, y);
				DrawingUtil.DrawTriangle(e.Graphics, Color.White, TriangleDirectionEnu.Right, loc, 5);
			}
			else
			{
				int x = pRect.X + 7;
				int y = pRect.Top - 1 + 15;
				Point loc = new Point(x, y);
				DrawingUtil.DrawTriangle(e.Graphics, Color.White, TriangleDirectionEnu.Down, loc, 5);
			}
		}

		public override void Update(PageSetItem pPageSetItem, PageSetItem pCategoryItemPrev, bool pUpdateY)
		{
			if (pPageSetItem == null)
			{
				return;
			}

			if (pUpdateY)
			{
				if (pPageSetItem.m_bIsVisible)
				{
					m_oSelectionBox.Y = pPageSetItem.SelectionBox.Bottom + 2;
				}
				else if (pCategoryItemPrev != null)
				{
					m_oSelectionBox.Y = pCategoryItemPrev.SelectionBox.Bottom + 2;
				}

				// Without thumbnails, 4 more pixels separate the header from a visible item above.
				if (!m_oPageSetBEXFile.ShowPageThumbnails && pPageSetItem.m_bIsVisible)
				{
					m_oSelectionBox.Y += 4;
				}
			}
			else
			{
				m_oSelectionBox.Y = 12;
			}

			m_oSelectionBox.X = pPageSetItem.SelectionBox.Left;
			m_oSelectionBox.Width = pPageSetItem.SelectionBox.Width;
			m_oSelectionBox.Height = pPageSetItem.GetCategoryHeight();
			this.DocumentLabelBox = pPageSetItem.DocumentLabelBox;
		}

		public override bool Selected
		{
			get { return m_bSelected; }
			set
			{
				m_bSelected = value;
				// Only setting true toggles collapse; setting false just clears the selection.
				if (value == true)
				{
					this.m_bCollapsed = !this.m_bCollapsed;
					if (m_oPageSetBEXFile.m_bRebuildPageSetList)
					{
						m_oPageSetBEXFile.m_bRebuildPageSetList = false;
						m_oPageSetBEXFile.RebuildPageSetList(false);
						m_oPageSetBEXFile.m_bRebuildPageSetList = true;
					}
				}
			}
		}

		public override bool IsPreviewed
		{
			get { return false; }
			set { }
		}
	}
}
