using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using System;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.ToolChest
{
	/// <summary>
	///  Row class that groups ToolChestItems
	/// </summary>
	public class ToolChestRow
	{
		private ToolChestView m_oParent;
		private string m_sTitle;
		private List<ToolChestItem> m_oItems;
		private BBRectangle m_oBoundingBox;
		private int m_iItemsWidth;
		private bool m_bReorderOnUpdate;

		public int Width { get { return m_oBoundingBox.Width; } }

		/// <summary>
		///		lock object for items
		/// </summary>
		private object m_oItemsSyncRoot = new object();

		public ToolChestRow(ToolChestView pParent, string title, bool pReorderOnUpdate)
		{
			m_oParent = pParent;
			m_bReorderOnUpdate = pReorderOnUpdate;
			m_oBoundingBox = BBRectangle.Empty;
			m_sTitle = title;
			m_iItemsWidth = 0;
			m_oItems = new List<ToolChestItem>();
		}

		internal ToolChestView ToolChestView
		{
			get { return m_oParent; }
		}

		/// <summary>
		///		Draws the row area and each items icon
		/// </summary>
		/// <param name="g"></param>
		public void Draw(Graphics g, BBRectangle pDrawBounds)
		{
			// Skips drawing until SetSize has given the row bounds, and when the row is outside
			// the area to draw.
			if (!m_oBoundingBox.IsEmpty && m_oBoundingBox.IntersectsWith(pDrawBounds))
			{
				lock (m_oItemsSyncRoot)
				{
					foreach (ToolChestItem i in m_oItems)
					{
						i.Draw(g,false);
					}

				}
				if (!string.IsNullOrEmpty(m_sTitle))
				{
					// The title box is anchored to the right edge of the row, with text
					// right-justified to the same corner.
					g.FillRectangle(DockTabToolChest.TITLE_BOX_BRUSH,
						(m_oBoundingBox.Right - DockTabToolChest.ROW_TITLE_WIDTH),
						m_oBoundingBox.Top,
						DockTabToolChest.ROW_TITLE_WIDTH,
						DockTabToolChest.ROW_TITLE_HEIGHT);

					DrawingUtil.DrawTextRightJustified(g,
						DockTabToolChest.TITLE_FONT,
						m_sTitle,
						new Point(m_oBoundingBox.Right, m_oBoundingBox.Top),
						BBTheme.Theme.PrimaryTextColor);
				}

			}
		}

		internal void ClearItems()
		{
			lock (m_oItemsSyncRoot)
			{
				// Disposes over a copy so the list is not changed under the loop if disposing
				// touches the row.
				foreach (ToolChestItem item in m_oItems.ToList())
				{
					item.DisposeItem();
				}
				m_oItems.Clear();
			}
		}

		/// <summary>
		///		Appends item to Items collection
		/// </summary>
		/// <remarks>
		///		If pCheckIfExists is true does comparison of name + data.
		///		If item already exists then disposes pItem and returns false
		///		If item not exists then adds pItem and returns true
		/// </remarks>
		/// <param name="pItem"></param>
		/// <returns></returns>
		internal bool AddItem(ToolChestItem pItem, bool pCheckIfExists)
		{
			lock (m_oItemsSyncRoot)
			{
				if (pCheckIfExists)
				{
					// A duplicate by name and data is disposed here, so the caller must not use
					// pItem after a false return.
					foreach (ToolChestItem item in m_oItems.ToList())
					{
						if (item.CompareData(pItem))
						{
							pItem.DisposeItem();
							return false;
						}
					}
				}
				pItem.SetParent(this);
				m_oItems.Add(pItem);
			}
			return true;
		}

		/// <summary>
		///		Inserts a new item at the specified index
		/// </summary>
		/// <remarks>
		///		if the item already exists in the collection (name and data comparison)
		///		then method will return false
		/// </remarks>
		internal bool InsertItem(int index, ToolChestItem pItem, bool pCheckIfExists)
		{
			return InsertItem(index, pItem, pCheckIfExists, -1);
		}

		internal bool InsertItem(int index, ToolChestItem pItem, bool pCheckIfExists, int pMaxIcons)
		{
			bool bExistingItem = false;
			lock (m_oItemsSyncRoot)
			{
				if (pCheckIfExists)
				{
					// When a duplicate exists the new item is disposed and the existing one is
					// moved to index instead, so repeated use brings a tool to the front.
					foreach (ToolChestItem item in m_oItems.ToList())
					{
						if (item.CompareData(pItem))
						{
							pItem.DisposeItem();
							pItem = item;
							bExistingItem = true;
							break;
						}
					}
					if (bExistingItem)
					{
						m_oItems.Remove(pItem);
					}
				}
				pItem.SetParent(this);

				// An index past the end appends; a negative index is not guarded.
				if (index > m_oItems.Count)
					index = m_oItems.Count;

				m_oItems.Insert(index, pItem);

				// Trims from the end after inserting, so the oldest items drop off when pMaxIcons
				// is exceeded.
				CheckMax(pMaxIcons);
			}
			return !bExistingItem;
		}

		internal void CheckMax(int pMaxIcons)
		{
			lock(m_oItemsSyncRoot)
			{
				// -1 means no limit; trimmed items are removed and disposed.
				while (pMaxIcons != -1 && pMaxIcons < m_oItems.Count)
				{
					ToolChestItem trimmed = m_oItems[m_oItems.Count-1];
					m_oItems.RemoveAt(m_oItems.Count-1);
					trimmed.DisposeItem();
				}
			}
		}

		/// <summary>
		/// Sets the size of the row and of the items in this row
		/// </summary>
		/// <param name="pBox"></param>
		internal void SetSize(BBRectangle pBox, int pItemSize, int pItemSpacing, bool pViewSymbol)
		{
			m_oBoundingBox = pBox;
			// Each item is padded by twice the spacing, e.g. left 0, size 32, spacing 2 places
			// items at 4, 40, 76.
			int x = pBox.Left + (pItemSpacing*2);

			lock (m_oItemsSyncRoot)
			{
				foreach (ToolChestItem i in m_oItems)
				{
					// Filtered items get no new bounds and take no space, so later items close the
					// gap.
					if (i.IsFiltered)
						continue;

					var itemSize = new BBRectangle(
						x,
						m_oBoundingBox.Top + pItemSpacing,
						pItemSize,
						pItemSize);

					if (pViewSymbol)
					{
						i.SetSymbolSize(itemSize);
					}
					else
					{
						i.SetDetailSize(itemSize, m_oBoundingBox.Width);
					}

					x += pItemSize + (pItemSpacing*2);
				}
			}
			// Width used by visible items including trailing padding; with three items above it is
			// 108.
			m_iItemsWidth = x - pBox.Left;
		}

		/// <summary>
		/// Gets the item which is under point p
		/// </summary>
		/// <param name="p"></param>
		/// <returns>ToolChestItem if item found; otherwise null</returns>
		internal ToolChestItem GetItem(BBPoint p)
		{
			lock (m_oItemsSyncRoot)
			{
				foreach (ToolChestItem i in m_oItems)
				{
					if (!i.IsFiltered && i.GetItem(p))
						return i;
				}
			}
			return null;
		}

		/// <summary>
		/// This method is used when an item in the row is selected.
		/// When an item is selected it unselects all other items and 
		/// initiates the correct animations for the icons.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal ToolChestItem UpdateSelection(ToolChestItem item)
		{
			ToolChestItem returnItem = null;
			lock (m_oItemsSyncRoot)
			{
				foreach (ToolChestItem i in m_oItems)
				{
					// Every item is told its state, so selecting one clears the rest; returns null
					// if item is not in this row.
					if (i.Equals(item))
					{
						i.UpdateSelection(true);
						returnItem = i;
					}
					else
					{
						i.UpdateSelection(false);
					}
				}
			}
			return returnItem;
		}

		internal ToolChestItem UpdateSelection(int pNum)
		{
			ToolChestItem returnItem = null;
			lock (m_oItemsSyncRoot)
			{
				foreach (ToolChestItem i in m_oItems)
				{
					// The last item that reports a match is returned.
					if (i.UpdateSelection(pNum))
					{
						returnItem = i;
					}
				}
			}
			return returnItem;
		}

		internal bool TryGetNextNonFilteredItem(int pNum, out int pNewNum)
		{
			pNewNum = -1;
			lock (m_oItemsSyncRoot)
			{
				foreach (ToolChestItem i in m_oItems)
				{
					// Relies on item numbers rising in list order so the first match is the
					// nearest following one.
					if (i.ItemNumber > pNum && !i.IsFiltered)
					{
						pNewNum = i.ItemNumber;
						return true;
					}
				}
			}
			return false;
		}

		internal bool TryGetPrevNonFilteredItem(int pNum, out int pNewNum)
		{
			pNewNum = -1;
			lock (m_oItemsSyncRoot)
			{
				// Walks backwards so the first match is the nearest earlier item number.
				for (int i=m_oItems.Count-1; i >= 0; i-- )
				{
					ToolChestItem item = m_oItems[i];
					if (item.ItemNumber < pNum && !item.IsFiltered)
					{
						pNewNum = item.ItemNumber;
						return true;
					}
				}
			}
			return false;
		}

		internal ToolChestItem UpdateSelection(BBPoint p, bool pTemporarySelect)
		{
			ToolChestItem returnItem = null;
			
			lock (m_oItemsSyncRoot)
			{
				// Filtered items keep their old selection state since they are skipped.
				foreach (ToolChestItem i in m_oItems)
				{
					if (i.IsFiltered)
						continue;

					if (i.UpdateSelection(p, pTemporarySelect))
					{
						returnItem = i;
					}
				}
			}
			return returnItem;
		}

		/// <summary>
		/// Highlights an item if mouse p is over the item, show item
		/// text (this is the flyout of tool chest icons), and shows original 
		/// animation for highlited icon
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		internal ToolChestItem SelectItemFlyout(BBPoint p, bool pTemporarySelect)
		{
			ToolChestItem returnItem = null;
			lock (m_oItemsSyncRoot)
			{
				foreach (ToolChestItem i in m_oItems)
				{
					if (i.IsFiltered)
						continue;

					if (i.SelectItemFlyout(p, pTemporarySelect))
					{
						returnItem = i;
					}
				}
			}
			return returnItem;
		}

		internal void Remove(ToolChestItem pToolChestItem)
		{
			lock (m_oItemsSyncRoot)
			{
				m_oItems.Remove(pToolChestItem);
			}
		}
		internal void Refreshed(ToolChestItem toolChestItem)
		{
			if (m_bReorderOnUpdate)
			{
				lock (m_oItemsSyncRoot)
				{
					// Moves the refreshed item to the front, then recomputes layout under the
					// lock.
					m_oItems.Remove(toolChestItem);
					m_oItems.Insert(0, toolChestItem);
					m_oParent.UpdateToolChestSizes();
				}
			}
		}

		internal int Count
		{
			get
			{
				lock (m_oItemsSyncRoot)
				{
					return m_oItems.Count;
				}
			}
		}

		internal int ItemsWidth
		{
			get
			{
				return m_iItemsWidth;
			}
		}

		internal List<ToolChestItem> Items
		{
			get
			{
				lock (m_oItemsSyncRoot)
				{
					// Returns a copy so callers can iterate without holding the lock.
					return new List<ToolChestItem>(m_oItems);
				}
			}
		}

		internal ToolChestItem RemoveAt(int pIndex)
		{
			lock (m_oItemsSyncRoot)
			{
				// An out-of-range index returns null instead of throwing, but a negative index
				// still throws.
				if (pIndex < m_oItems.Count)
				{
					ToolChestItem ret = m_oItems[pIndex];
					m_oItems.RemoveAt(pIndex);
					return ret;
				}
			}
			return null;
		}
	}
}
