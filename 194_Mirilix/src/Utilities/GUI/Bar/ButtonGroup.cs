/*
 * Keeps the ordered list of button items for one tab of a ButtonBar, along with the tab's key,
 * title and visibility flag. Every add and insert path stores the items first and then calls
 * AttachParent on each one, so each item learns its group. RemoveAt only drops the entry from the
 * list. Indexing, counting, key lookup and enumeration all read that same list, and the tab size
 * is measured from the title once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;


namespace Mirilix.Utilities.GUI.Bar
{
	public class ButtonGroup : System.Collections.Generic.IEnumerable < AButtonItem >, System.Collections.IEnumerable
	{
		public delegate void ButtonGroupHandler(ButtonGroup pGroup);

		#region Private

		private ButtonBar m_oButtonBar;
		private string m_sKey;
		private string m_sTitle;
		private List<AButtonItem> m_oButtonItems;
		/// <summary>
		/// The tab width is the title width in the menu font plus HeaderPadding on each side, and
		/// the height is the bar's PreferredTabRowHeight. It is computed only in the constructor,
		/// so setting ButtonBar later does not change it.
		/// </summary>
		private Size m_oTabSize;
		private bool m_bVisiible;

		#endregion

		internal ButtonGroup(string pKey, ButtonBar pButtonBar, string pTitle)
		{
			m_sKey = pKey;
			m_oButtonBar = pButtonBar;
			m_sTitle = pTitle;
			m_oButtonItems = new List<AButtonItem>();
			m_bVisiible = true;

			// row size
			m_oTabSize = new Size(TextRenderer.MeasureText(m_sTitle, SystemInformation.MenuFont).Width + 2 * Mirilix.Utilities.GUI.Bar.ButtonBar.HeaderPadding,
				m_oButtonBar.PreferredTabRowHeight);
		}

		public string Key
		{
			get { return m_sKey; }
		}

		public ButtonBar ButtonBar
		{
			get { return m_oButtonBar; }
			internal set { m_oButtonBar = value; }
		}

		public Size TabSize
		{
			get { return m_oTabSize; }
		}

		public string Title
		{
			get { return m_sTitle; }
		}

		public bool Visible
		{
			get { return m_bVisiible; }
			set { m_bVisiible = value; }
		}

		#region Item Management


		public AButtonItem Add(AButtonItem pButtonItem)
		{
			m_oButtonItems.Add(pButtonItem);
			// For a ButtonNormal, attaching runs UpdateLayout right away, which reads the bar's
			// fonts and image height.
			pButtonItem.AttachParent(this);
			return pButtonItem;
		}

		public void AddRange(params AButtonItem[] pButtonItems)
		{
			// The whole array goes into the list before any item is attached, so the list order
			// matches the argument order.
			m_oButtonItems.AddRange(pButtonItems);
			foreach (AButtonItem oItem in pButtonItems)
				oItem.AttachParent(this);
		}

		public void Insert(int pIndex, AButtonItem pButtonItem)
		{
			m_oButtonItems.Insert(pIndex, pButtonItem);
			pButtonItem.AttachParent(this);
		}

		public void InsertRange(int pIndex, params AButtonItem[] pButtonItems)
		{
			m_oButtonItems.InsertRange(pIndex, pButtonItems);
			foreach (AButtonItem oItem in pButtonItems)
				oItem.AttachParent(this);
		}

		public void RemoveAt(int pIndex)
		{
			// The removed item's parent link is not cleared here.
			m_oButtonItems.RemoveAt(pIndex);
		}

		#endregion

		public int Count
		{
			get { return m_oButtonItems.Count; }
		}

		public int CountVisible
		{
			get
			{
				// Only the Hidden flag is checked, so disabled items still count.
				int iCount = 0;
				foreach (AButtonItem oItem in m_oButtonItems)
					if (!oItem.Hidden)
						iCount++;
				return iCount;
			}
		}


		/// <summary>
		/// Return button by index. This count includes hidden and disabled items.
		/// </summary>
		/// <param name="pIndex">Index of button</param>
		/// <returns></returns>
		public AButtonItem this[int pIndex]
		{
			get { return m_oButtonItems[pIndex]; }
		}

		/// <summary>
		/// Returns a button by key.
		/// NB: This method is very slow, iterating over the entire collection, and should not
		/// be used for large collections.
		/// </summary>
		/// <param name="pKey">Button Key</param>
		/// <returns>AButtonItem or null</returns>
		public AButtonItem this[string pKey]
		{
			get
			{
				// This is a linear scan in which the first match wins. Separators built without a
				// key all share string.Empty, so looking up the empty key returns the first of
				// them.
				foreach (AButtonItem oButtonItem in m_oButtonItems)
					if (oButtonItem.Key == pKey)
						return oButtonItem;
				return null;
			}
		}

		public int IndexOf(AButtonItem pButtonItem)
		{
			return m_oButtonItems.IndexOf(pButtonItem);
		}

		#region IEnumerable<AButtonItem> Members

		public IEnumerator<AButtonItem> GetEnumerator()
		{
			// This yields straight from the list, so changing the group while enumerating makes
			// the List enumerator throw.
			foreach (AButtonItem oItem in m_oButtonItems)
				yield return oItem;
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (AButtonItem oItem in m_oButtonItems)
				yield return oItem;
		}

		#endregion
	}
}
