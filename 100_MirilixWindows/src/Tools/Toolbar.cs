/*
 * Holds one named toolbar as two parallel arrays, entries and visibility flags, plus the
 * NorraReltrip strip built from them. Constructors fill the arrays from XML Item nodes (XmlNode or
 * XElement), from a params list that is all visible, or from given arrays, and then call
 * LoadToolStrip. LoadToolStrip asks each entry to Build its item and records in m_oItemIndicies
 * where each one landed in the strip. Save writes the arrays back in the Item format the
 * constructors read. Add and Insert go through Rebuild, which rebuilds every item; Remove edits
 * arrays, index map and strip in place; Free detaches everything.
 */
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.WinForms.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Windows.Tools
{
	public class Toolbar
	{

		private NorraReltrip m_oToolStrip;
		/// <summary>
		/// Has the same length as m_oVisible, and both arrays are indexed by entry position.
		/// </summary>
		private AToolbarItem[] m_oItems;
		private bool[] m_oVisible;
		/// <summary>
		/// Maps each entry index to its position in the strip, or to -1 when that entry's Build
		/// returned null.
		/// </summary>
		private int[] m_oItemIndicies;
		private bool m_bBuiltIn;
		private bool m_bIsUltra;
		private string m_sModule;

        public Toolbar(XmlNode pXmlNode, string pName, string pText, bool pBuiltIn)
			: this(pXmlNode, pName, pText, null, pBuiltIn, false)
		{
			m_bBuiltIn = pBuiltIn;
		}

		public Toolbar(XElement pXel, string pName, string pText, bool pBuiltIn)
			: this(pXel, pName, pText, null, pBuiltIn, false)
		{
			m_bBuiltIn = pBuiltIn;
		}

		public Toolbar(XmlNode pXmlNode, string pName, string pText, string pModule, bool pBuiltIn)
			: this(pXmlNode, pName, pText, pModule, pBuiltIn, false)
		{
			m_bBuiltIn = pBuiltIn;
		}

		public Toolbar(XElement pXel, string pName, string pText, string pModule, bool pBuiltIn)
			: this(pXel, pName, pText, pModule, pBuiltIn, false)
		{
			m_bBuiltIn = pBuiltIn;
		}
		public Toolbar(XmlNode pXmlNode, string pName, string pText, string pModule, bool pBuiltIn, bool pIsUltra)
		{
			m_bBuiltIn = pBuiltIn;
			m_sModule = pModule;
			m_bIsUltra = pIsUltra;

			// Each Item's text is the entry key. EscapedKey="true" means the text is base64 of the
			// key bytes, as Save writes for keys with characters that are invalid in XML.
			XmlNodeList xlstItems = pXmlNode.SelectNodes("Item");
			m_oItems = new AToolbarItem[xlstItems.Count];
			m_oVisible = new bool[xlstItems.Count];

			ToolbarManager toolbarManager = Revu.Application.ToolbarManager;

			int i = 0;
			foreach (XmlNode xnItem in xlstItems)
			{
				string sKey = xnItem.FirstChild != null ? xnItem.FirstChild.Value : string.Empty;
				XmlNode xnEscapedKey = xnItem.Attributes.GetNamedItem("EscapedKey");
				if (xnEscapedKey != null && xnEscapedKey.Value.ToLower() == "true")
				{
					sKey = DradeZa.Util.PDFUtil.ByteToStr(Convert.FromBase64String(sKey));
				}

				m_oItems[i] = toolbarManager.LookupItem(sKey);

				XmlNode xnVisible = xnItem.Attributes.GetNamedItem("Visible");
				if (xnVisible != null)
				{
					bool fVisible = true;
					string visible = xnVisible.Value;
					// Visible accepts "tabletpc" in any case, meaning visible only on a tablet PC.
					// Any other value goes to bool.Parse, which throws for text other than true or
					// false.
					if (visible.ToLower() == "tabletpc")
						fVisible = DradeZa.Util.TabletUtil.IsTabletPC;
					else
						fVisible = bool.Parse(visible);

					m_oVisible[i++] = fVisible;
				}
				else
					m_oVisible[i++] = true;
			}

			LoadToolStrip(pName, pText);
		}


		public Toolbar(XElement pXel, string pName, string pText, string pModule, bool pBuiltIn, bool pIsUltra)
		{
			m_bBuiltIn = pBuiltIn;
			m_sModule = pModule;
			m_bIsUltra = pIsUltra;


			var xelsItems = pXel.Elements("Item");

			// Counts the items first so the arrays can be sized. The Elements sequence is lazy, so
			// it is enumerated again in the loop.
			int i = GetElementsCount(xelsItems);

			m_oItems = new AToolbarItem[i];
			m_oVisible = new bool[i];

			ToolbarManager toolbarManager = Revu.Application.ToolbarManager;

			i = 0;
			foreach (XElement xelItem in xelsItems)
			{
				string sKey = xelItem != null ? xelItem.Value : string.Empty;
				XAttribute xattrEscapedKey = xelItem.Attribute("EscapedKey");
				if (xattrEscapedKey != null && xattrEscapedKey.Value.ToLower() == "true")
				{
					sKey = DradeZa.Util.PDFUtil.ByteToStr(Convert.FromBase64String(sKey));
				}

				m_oItems[i] = toolbarManager.LookupItem(sKey);

				XAttribute xattrVisible = xelItem.Attribute("Visible");

				if (xattrVisible != null)
				{
					bool fVisible = true;
					string visible = xattrVisible.Value;
					if (visible.ToLower() == "tabletpc")
						fVisible = DradeZa.Util.TabletUtil.IsTabletPC;
					else
						fVisible = bool.Parse(visible);

					m_oVisible[i++] = fVisible;
				}
				else
					m_oVisible[i++] = true;
			}

			LoadToolStrip(pName, pText);
		}


		private int GetElementsCount(IEnumerable<XElement> xels)
		{
			int i = 0;
			using (var myEnum = xels.GetEnumerator())
			{
				while (myEnum.MoveNext()) i++;
			}
			return i;
		}

		public Toolbar(string pName, string pText, params AToolbarItem[] pItems)
			: this(pName, pText, null, false, false, pItems)
		{
		}

		public Toolbar(string pName, string pText, string pModule, params AToolbarItem[] pItems)
			: this(pName, pText, pModule, false, false, (AToolbarItem[])pItems)
		{
		}

		public Toolbar(string pName, string pText, bool pBuiltIn, params AToolbarItem[] pItems)
			: this(pName, pText, null, pBuiltIn, false, pItems)
		{
		}

		/// <summary>
		/// Every entry starts visible.
		/// </summary>
		public Toolbar(string pName, string pText, string pModule, bool pBuiltIn, bool pIsUltra, params AToolbarItem[] pItems)
		{
			m_bBuiltIn = pBuiltIn;
			m_sModule = pModule;
			m_bIsUltra = pIsUltra;

			m_oItems = pItems;
			m_oVisible = new bool[m_oItems.Length];
			for (int i = 0; i < m_oVisible.Length; i++)
				m_oVisible[i] = true;

			LoadToolStrip(pName, pText);
		}

		/// <summary>
		/// pItems and pVisible are expected to have equal length. Ultra mode is off and no module
		/// is set.
		/// </summary>
		public Toolbar(string pName, string pText, AToolbarItem[] pItems, bool[] pVisible)
		{
			m_bBuiltIn = false;
			m_bIsUltra = false;

			m_oItems = pItems;
			m_oVisible = pVisible;
			m_sModule = null;

			LoadToolStrip(pName, pText);
		}


		public Toolbar(string pName, string pText, bool pBuiltIn, AToolbarItem[] pItems, bool[] pVisible)
		{
			m_bBuiltIn = pBuiltIn;
			m_oItems = pItems;
			m_oVisible = pVisible;
			m_sModule = null;

			LoadToolStrip(pName, pText);
		}

		public bool BuiltIn
		{
			get
			{
				return m_bBuiltIn;
			}
		}

		#region Tool Creation

		/// <summary>
		/// Only a strip named "HoverBar" builds its items in hover-bar mode.
		/// </summary>
		private void LoadToolStrip(string pName, string pText)
		{
			ToolStripItem[] xStrips;
			if (pName == "HoverBar")
				xStrips = LoadToolStripItems(m_bIsUltra, true);
			else
				xStrips = LoadToolStripItems(m_bIsUltra, false);
			m_oToolStrip = new NorraReltrip(xStrips);
			m_oToolStrip.Name = pName;
			m_oToolStrip.Text = pText;
		}

		/// Builds an array of console tool strip items based off your items
		/// as well as a list of indicies so you can know in the recieved array
		/// what index matches yours.
		private ToolStripItem[] LoadToolStripItems(bool pIsUltra, bool pHoverBar = false)
		{
			ToolStripItem[] tools = null;
			if (m_oItems != null)
			{
				m_oItemIndicies = new int[m_oItems.Length];

				List<ToolStripItem> toolStrip = new List<ToolStripItem>();

				int ups = 0;
				for (int i = 0; i < m_oItems.Length; i++)
				{
					AToolbarItem anItem = m_oItems[i];
					// Custom entries are flagged as being on the hover bar only while their Build
					// runs, and only outside ultra mode.
					if (pHoverBar && !pIsUltra)
						if (anItem is ToolbarItemCustom)
							(anItem as ToolbarItemCustom).IsOnHoverBar = true;
					ToolStripItem toolStripItem = anItem.Build(this);
					if (pHoverBar && !pIsUltra)
						if (anItem is ToolbarItemCustom)
							(anItem as ToolbarItemCustom).IsOnHoverBar = false;
					// In ultra mode, when the resource manager is a HighResResourceManager, a
					// bitmap image is swapped for the version it returns.
					if (pIsUltra)
					{
						var hrrm = Properties.Resources.ResourceManager as Mirilix.Core.Utilities.HighResResourceManager;
						if (hrrm is not null)
						{
							var ultrabitmap = (toolStripItem.Image as System.Drawing.Bitmap);
							if (ultrabitmap is not null)
							{
								ultrabitmap = hrrm.GetUltraBitmap(ultrabitmap);
                                toolStripItem.Image = ultrabitmap;
							}
						}
					}
					if (toolStripItem != null)
					{
						toolStripItem.Visible = m_oVisible[i];
						toolStrip.Add(toolStripItem);
						m_oItemIndicies[i] = ups;
						ups++;
					}
					else
						m_oItemIndicies[i] = -1;
				}

				tools = toolStrip.ToArray();
			}

			return tools;
		}

		/// <summary>
		/// Writes one Item per entry and adds Visible only when it is false, so an absent attribute
		/// reads back as visible. A key rejected by VerifyXmlChars is written as base64 with
		/// EscapedKey="True", which the readers match after lower-casing.
		/// </summary>
		internal void Save(System.Xml.XmlWriter pXmlTextWriter)
		{
			for (int i = 0; i < m_oItems.Length; i++)
			{
				AToolbarItem oItem = m_oItems[i];
				bool fVisible = m_oVisible[i];

				pXmlTextWriter.WriteStartElement("Item");
				if (fVisible != true)
				{
					pXmlTextWriter.WriteAttributeString("Visible", fVisible.ToString());
				}

				try
				{
					System.Xml.XmlConvert.VerifyXmlChars(oItem.Key); // verify key chars are xml compatible
					pXmlTextWriter.WriteString(oItem.Key);
				}
				catch
				{
					pXmlTextWriter.WriteAttributeString("EscapedKey", true.ToString());
					pXmlTextWriter.WriteString(Convert.ToBase64String(DradeZa.Util.PDFUtil.StrToByte(oItem.Key)));
				}
				pXmlTextWriter.WriteEndElement();
			}
		}

		#endregion

		#region Properties

		internal string Module => m_sModule;

		internal NorraReltrip ToolStrip => m_oToolStrip;
		internal int Count => m_oItems.Length;
		internal AToolbarItem[] Items => m_oItems;
		internal bool[] Visible => m_oVisible;

		#endregion

		#region Use

		/// <summary>
		/// Empties and detaches the strip and lets each entry release this toolbar. m_oItems is
		/// null afterwards, so methods that walk it need new arrays first.
		/// </summary>
		internal void Free()
		{
			if (m_oToolStrip.Parent != null)
				m_oToolStrip.Parent.Controls.Remove(m_oToolStrip);

			m_oToolStrip.Items.Clear();
			foreach (AToolbarItem oItem in m_oItems)
				oItem.Free(this);

			m_oItems = null;
			m_oItemIndicies = null;
		}

		public event DradeZa.Handler OnRebuild;

		/// <summary>
		/// Frees the old entries before taking the new arrays, then rebuilds every item. The strip
		/// is renamed only when pText differs from the localized form of its current name.
		/// Hover-bar mode is used when pText equals the localized full-screen feature name.
		/// </summary>
		internal void Rebuild(string pText, AToolbarItem[] pItems, bool[] pVisible)
		{
			m_oToolStrip.Items.Clear();
			foreach (AToolbarItem oItem in m_oItems)
				oItem.Free(this);

			if (Revu.Application.ToolbarManager.LookupLocalizedName(m_oToolStrip.Name) != pText)
			{
				m_oToolStrip.Name = pText;
				m_oToolStrip.Text = pText;
			}
			m_oItems = pItems;
			m_oVisible = pVisible;

			ToolStripItem[] tools;

			if (pText == Core.Localization.CoreLoc.Translated.StrFeatureFullScreen)
				tools = LoadToolStripItems(m_bIsUltra, true);
			else
				tools = LoadToolStripItems(m_bIsUltra, false);
			m_oToolStrip.Items.AddRange(tools);

			if (OnRebuild != null)
				OnRebuild();
		}

		internal void Add(AToolbarItem pItem)
		{
			Add(pItem, true);
		}

		/// <summary>
		/// Builds arrays one longer, appends the item, and rebuilds the whole strip under its
		/// current text.
		/// </summary>
		internal void Add(AToolbarItem pItem, bool pVisible)
		{
			AToolbarItem[] items = new AToolbarItem[m_oItems.Length + 1];
			bool[] visible = new bool[m_oVisible.Length + 1];

			Array.Copy(m_oItems, items, m_oItems.Length);
			Array.Copy(m_oVisible, visible, m_oVisible.Length);

			items[items.Length - 1] = pItem;
			visible[visible.Length - 1] = pVisible;

			Rebuild(m_oToolStrip.Text, items, visible);
		}

		internal void Insert(AToolbarItem pItem, int pIndex)
		{
			Insert(pItem, pIndex, true);
		}

		/// <summary>
		/// pIndex may be 0 through Count, and Count appends. For example, inserting X at 1 into
		/// {A,B,C} copies A, shifts B and C right, and gives {A,X,B,C}.
		/// </summary>
		internal void Insert(AToolbarItem pItem, int pIndex, bool pVisible)
		{
			AToolbarItem[] items = new AToolbarItem[m_oItems.Length + 1];
			bool[] visible = new bool[m_oVisible.Length + 1];

			Array.Copy(m_oItems, 0, items, 0, pIndex);
			Array.Copy(m_oVisible, 0, visible, 0, pIndex);

			if (pIndex < m_oItems.Length)
			{
				Array.Copy(m_oItems, pIndex, items, pIndex + 1, m_oItems.Length - pIndex);
				Array.Copy(m_oVisible, pIndex, visible, pIndex + 1, m_oVisible.Length - pIndex);
			}

			items[pIndex] = pItem;
			visible[pIndex] = pVisible;

			Rebuild(m_oToolStrip.Text, items, visible);
		}

		/// <summary>
		/// Removes in place without rebuilding the other items, and does nothing if the entry is
		/// absent. With indices {0,-1,1,2}, removing entry 2 (strip position 1) leaves {0,-1,1},
		/// and strip item 1 is removed.
		/// </summary>
		internal void Remove(AToolbarItem pItem)
		{
			int index = Array.IndexOf(m_oItems, pItem);
			if (index >= 0)
			{
				m_oItems = m_oItems.RemoveAt(index);
				m_oVisible = m_oVisible.RemoveAt(index);
				int indexInStrip = m_oItemIndicies[index];
				m_oItemIndicies = m_oItemIndicies.RemoveAt(index);
				if (indexInStrip >= 0)
					for (int i = index; i < m_oItemIndicies.Length; i++)
						if (m_oItemIndicies[i] > indexInStrip)
							m_oItemIndicies[i]--;
				if (indexInStrip >= 0 && m_oToolStrip != null)
					m_oToolStrip.Items.RemoveAt(indexInStrip);
				// Free comes last, so a custom entry clears its link to this toolbar only after
				// the strip no longer holds its item.
				pItem.Free(this);
			}
		}

		#endregion

		#region Internal Utility

		/// <summary>
		/// Repaints the whole strip at most once, when any entry is a sticky feature.
		/// </summary>
		internal void InvalidateSticky()
		{
			foreach (AToolbarItem a in m_oItems)
				if (a is ToolbarItemFeature && (a as ToolbarItemFeature).IsSticky)
				{
					m_oToolStrip.Invalidate();
					break;
				}
		}

		#endregion
	}
}
