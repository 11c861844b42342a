/*
 * One horizontal row of tool chest items. It owns the ordered item list, lays the items out left
 * to right inside the rectangle SetPosition gives, draws them with top and bottom border lines and
 * an optional title at the right edge, and hit-tests points against them. Items that are added or
 * inserted get this row as their parent, and duplicates can be refused. Draw paints nothing until
 * SetPosition has stored a non-empty rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Utilities;
using Mirilix.Utilities.Components.GIF;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Redline.DockTabs.ToolChest
{
	public class ToolChestRow : IRedlineControl
	{
		#region Class Level Variables

		private Redline m_oRedline;
		private ToolChestView m_oParent;

		private string m_sTitle;

		/// <summary>
		/// When true, SelectLast moves the chosen item to the front of the row.
		/// </summary>
		private bool m_bReorderOnUpdate;

		private List<ToolChestItem> m_lItems;

		private Rectangle m_cRect;

		#endregion

		#region Constructors

		public ToolChestRow(ToolChestView pParent, string title, bool pReorderOnUpdate)
		{
			m_oParent = pParent;
			m_bReorderOnUpdate = pReorderOnUpdate;

			m_cRect = Rectangle.Empty;

			m_sTitle = title;
			m_lItems = new List<ToolChestItem>();
		}

		#endregion

		#region Public Methods

		public void SetRedline(Redline pRedline)
		{
			m_oRedline = pRedline;
		}

		public void LoadUserSettings(XmlNode pXmlNode)
		{
		}

		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{ 
		}

		#endregion

		#region Accessors

		internal ToolChestView Parent
		{
			get { return m_oParent; }
		}

		#endregion

		#region Drawing

		public void Draw(Graphics g)
		{
			if (!m_cRect.IsEmpty)
			{
				//Draw each item
				foreach (ToolChestItem item in m_lItems)
				{
					item.Draw(g);
				}

				//Draw any border lines
				g.DrawLine(SystemPens.ActiveBorder, m_cRect.Left, m_cRect.Top, m_cRect.Right, m_cRect.Top);
				g.DrawLine(SystemPens.ButtonShadow, m_cRect.Left, m_cRect.Bottom, m_cRect.Right, m_cRect.Bottom);

				//Draw row title
				if (m_sTitle != null && m_sTitle.Length > 0)
				{
					g.FillRectangle(DockTabToolChest.ROW_TITLE_BACKGROUND_BRUSH, m_cRect.Right - DockTabToolChest.ROW_TITLE_WIDTH, m_cRect.Top, DockTabToolChest.ROW_TITLE_WIDTH, DockTabToolChest.ROW_TITLE_HEIGHT);
					DrawingUtil.DrawTextRightJustified(g, DockTabToolChest.ROW_TITLE_FONT, m_sTitle, new Point(m_cRect.Right, m_cRect.Top), Color.Black); 
				}
			}
		}

		#endregion

		#region Internal Functions

		internal void Clear()
		{
			// Loops over a copy so the loop is unaffected if an item's Remove changes m_lItems.
			ToolChestItem[] tcia = m_lItems.ToArray();
			foreach (ToolChestItem tci in tcia)
			{
				tci.Remove();
			}

			m_lItems.Clear();
		}

		/// <summary>
		/// A duplicate is refused: the incoming item's Remove is called and false is returned,
		/// leaving the row unchanged.
		/// </summary>
		internal bool Add(ToolChestItem pItem, bool preventDuplicates)
		{
			if (preventDuplicates)
			{
				foreach (ToolChestItem tci in m_lItems)
				{
					if (tci.IsDuplicate(pItem))
					{
						pItem.Remove();
						return false;
					}
				}
			}

			pItem.SetParent(this);
			m_lItems.Add(pItem);
			return true;
		}

		internal bool Insert(int index, ToolChestItem pItem, bool preventDuplicates)
		{
			return Insert(index, pItem, preventDuplicates, -1);
		}

		/// <summary>
		/// An index past the end is clamped to append. trimTo of -1 keeps every item; otherwise
		/// items are dropped from the end, without calling their Remove, until at most trimTo
		/// remain. With 5 items, inserting at 0 with trimTo 5 gives 6, then the last is dropped to
		/// leave 5.
		/// </summary>
		internal bool Insert(int index, ToolChestItem pItem, bool preventDuplicates, int trimTo)
		{
			if (preventDuplicates)
			{
				foreach (ToolChestItem tci in m_lItems)
				{
					if (tci.IsDuplicate(pItem))
					{
						pItem.Remove();
						return false;
					}
				}
			}

			pItem.SetParent(this);

			if (index > m_lItems.Count)
			{
				index = m_lItems.Count;
			}

			m_lItems.Insert(index, pItem);

			while (trimTo != -1 && trimTo < m_lItems.Count)
			{
				m_lItems.RemoveAt(m_lItems.Count - 1);
			}

			return true;
		}

		/// <summary>
		/// Each item is a pItemDimension square inset item_ofs from the row's top; x starts
		/// item_ofs in from the left and steps by the size plus twice the offset. With left 0, size
		/// 24 and offset 2, items sit at x 2, 28 and 54.
		/// </summary>
		internal void SetPosition(Rectangle rect, int pItemDimension, int item_ofs)
		{
			m_cRect = rect;

			int x = rect.Left + item_ofs;

			foreach (ToolChestItem tci in m_lItems)
			{
				Rectangle itemRect = new Rectangle(x, (m_cRect.Top + item_ofs), pItemDimension, pItemDimension);
				tci.SetRect(itemRect);

				x += (int)(pItemDimension) + item_ofs * 2;
			}
		}

		/// <summary>
		/// Returns the first item whose box contains the point; FindUID and GetTooltip instead keep
		/// looping and return the last match.
		/// </summary>
		internal ToolChestItem Select(Point location)
		{
			foreach (ToolChestItem tci in m_lItems)
			{
				if (tci.InBoxArea(location))
				{
					return tci;
				}
			}

			return null;
		}

		internal ToolChestItem FindUID(int uid)
		{
			ToolChestItem ret = null;
			foreach (ToolChestItem tci in m_lItems)
			{
				if (tci.MatchUID(uid))
				{
					ret = tci;
				}
			}

			return ret;
		}

		internal ToolChestItem GetTooltip(Point location)
		{
			ToolChestItem ret = null;
			foreach (ToolChestItem tci in m_lItems)
			{
				if (tci.InTooltipArea(location))
				{
					ret = tci;
				}
			}

			return ret;
		}

		internal void Remove(ToolChestItem pItem)
		{
			m_lItems.Remove(pItem);
		}

		internal void SelectLast(ToolChestItem pItem)
		{
			if (m_bReorderOnUpdate)
			{
				m_lItems.Remove(pItem);
				m_lItems.Insert(0, pItem);
			}
		}

		#endregion

		#region Accessors

		internal int ItemCount
		{
			get { return m_lItems.Count; }
		}

		internal List<ToolChestItem> ToolChestItems
		{
			get { return m_lItems; }
		}
		
		/// <summary>
		/// Removes and returns the item at index, or returns null when index is not less than the
		/// item count.
		/// </summary>
		internal ToolChestItem PopItem(int index)
		{
			if (index < m_lItems.Count)
			{
				ToolChestItem ret = m_lItems[index];
				m_lItems.RemoveAt(index);
				return ret;
			}

			return null;
		}

		#endregion
	}
}
