using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Framework.Dock;

namespace Mirilix.Redline.Dock
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// One dock side of the container (Left, Right, Bottom) or the whole area of a floating dock
	/// dialog (Fill). It holds its tabs itself: a strip of tab headers over the active tab, on the
	/// framework's slider, which gives the side its resize strip, collapse and slider limit.
	/// </summary>
	public class DockRoot : DockSlider, IDockParent
	{
		public delegate void DockPanelHandler();

		#region Fields
		private Redline m_oRedline;
		private string m_sIdentity;
		private Panel m_pPanelContent;
		private Panel m_pPanelTabHeaders;
		private Panel m_pPanelTabContainer;
		private List<DockTab> m_aTabs;
		private Dictionary<DockTab, Control> m_aHeaders;
		private DockTab m_oTabActive;
		private DockPanelHandler m_oUncollapseEvent;
		#endregion

		public DockRoot()
		{
			m_oRedline = null;
			m_sIdentity = string.Empty;
			m_aTabs = new List<DockTab>();
			m_aHeaders = new Dictionary<DockTab, Control>();
			m_oTabActive = null;

			m_pPanelContent = new Panel();
			m_pPanelTabHeaders = new Panel();
			m_pPanelTabContainer = new Panel();
			m_pPanelTabHeaders.Dock = DockStyle.Top;
			m_pPanelTabHeaders.Height = Mirilix.Framework.Constants.TAB_HEADER_SIZE;
			m_pPanelTabContainer.Dock = DockStyle.Fill;
			m_pPanelContent.Controls.Add(m_pPanelTabContainer);
			m_pPanelContent.Controls.Add(m_pPanelTabHeaders);
			SetChild(m_pPanelContent);

			base.OnUncollapse += OnSliderUncollapse;
		}

		#region Properties
		public string Identity
		{
			get { return m_sIdentity; }
			set { m_sIdentity = value; }
		}

		public bool IsCollapsed
		{
			get { return Collapsed; }
		}

		public int TabCount
		{
			get { return m_aTabs.Count; }
		}

		public List<DockTab> DockTabs
		{
			get { return m_aTabs; }
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised when the side opens again after being collapsed, so the container can give the
		/// document area the room that is left.
		/// </summary>
		public new event DockPanelHandler OnUncollapse
		{
			add { m_oUncollapseEvent += value; }
			remove { m_oUncollapseEvent -= value; }
		}

		private void OnSliderUncollapse()
		{
			if (m_oUncollapseEvent != null)
				m_oUncollapseEvent();
		}
		#endregion

		public void SetRedline(Redline pRedline)
		{
			m_oRedline = pRedline;
		}

		#region Tabs
		public void AddTabDefault(DockTab pDockTab, bool pFirst)
		{
			InsertTab(pDockTab, pFirst ? 0 : m_aTabs.Count);
		}

		/// <summary>
		/// Inserts the tab at the host tab's place; a host that is not on this side puts it at the end.
		/// </summary>
		public void InsertTab(DockTab pDockTab, DockTab pHostTab)
		{
			int iIndex = m_aTabs.IndexOf(pHostTab);
			InsertTab(pDockTab, iIndex < 0 ? m_aTabs.Count : iIndex);
		}

		/// <summary>
		/// A tab held by another parent leaves it first; a tab already here only moves. The
		/// inserted tab becomes the active one, and a hidden side is shown again.
		/// </summary>
		public void InsertTab(DockTab pDockTab, int pIndex)
		{
			if (pDockTab == null)
				return;

			IDockParent oDockParentOld = pDockTab.DockParent;
			if (oDockParentOld == this)
				RemoveTabFromList(pDockTab);
			else if (oDockParentOld != null)
				oDockParentOld.RemoveTab(pDockTab);

			if (pIndex < 0)
				pIndex = 0;
			if (pIndex > m_aTabs.Count)
				pIndex = m_aTabs.Count;

			m_aTabs.Insert(pIndex, pDockTab);
			if (!m_aHeaders.ContainsKey(pDockTab))
			{
				Control oHeader = BuildHeader(pDockTab);
				m_aHeaders[pDockTab] = oHeader;
				m_pPanelTabHeaders.Controls.Add(oHeader);
			}

			pDockTab.Dock = DockStyle.Fill;
			pDockTab.Visible = false;
			if (!m_pPanelTabContainer.Controls.Contains(pDockTab))
				m_pPanelTabContainer.Controls.Add(pDockTab);
			pDockTab.DockParent = this;
			UpdateIndexes();

			ActiveTab = pDockTab;

			if (!Visible)
				Visible = true;
			UpdateHeaders();
		}

		public void RemoveTab(DockTab pDockTab)
		{
			if (!m_aTabs.Contains(pDockTab))
				return;

			RemoveTabFromList(pDockTab);
			m_pPanelTabContainer.Controls.Remove(pDockTab);
			pDockTab.Dock = DockStyle.None;
			pDockTab.DockParent = null;
			UpdateHeaders();
			CheckCloseForm();
		}

		/// <summary>
		/// Takes every tab out of this side; used before a saved layout is loaded again.
		/// </summary>
		public void RemoveAll()
		{
			for (int i = m_aTabs.Count - 1; i >= 0; i--)
			{
				DockTab oTab = m_aTabs[i];
				RemoveTabFromList(oTab);
				m_pPanelTabContainer.Controls.Remove(oTab);
				oTab.Dock = DockStyle.None;
				oTab.DockParent = null;
			}
			UpdateHeaders();
		}

		public List<Control> GetDockTabHeaders()
		{
			List<Control> aHeaders = new List<Control>();
			foreach (DockTab oTab in m_aTabs)
				aHeaders.Add(m_aHeaders[oTab]);
			return aHeaders;
		}

		public List<DockTab> GetActiveTabs()
		{
			List<DockTab> aActiveTabs = new List<DockTab>();
			if (m_oTabActive != null)
				aActiveTabs.Add(m_oTabActive);
			return aActiveTabs;
		}

		/// <summary>
		/// Whether the tab's header draws the separator line on its far side: only between two
		/// tabs that are both inactive, as the active tab's own shape marks it off.
		/// </summary>
		public bool DrawLineUnder(DockTab pDockTab)
		{
			int iIndex = m_aTabs.IndexOf(pDockTab);
			if (iIndex < 0 || iIndex == m_aTabs.Count - 1)
				return false;
			return pDockTab != m_oTabActive && m_aTabs[iIndex + 1] != m_oTabActive;
		}

		private void RemoveTabFromList(DockTab pDockTab)
		{
			int iIndex = m_aTabs.IndexOf(pDockTab);
			m_aTabs.Remove(pDockTab);

			Control oHeader;
			if (m_aHeaders.TryGetValue(pDockTab, out oHeader))
			{
				oHeader.Click -= OnHeaderClick;
				m_pPanelTabHeaders.Controls.Remove(oHeader);
				m_aHeaders.Remove(pDockTab);
			}

			// The tab that slides into the removed one's place becomes active.
			if (pDockTab == m_oTabActive)
			{
				m_oTabActive = null;
				pDockTab.Visible = false;
				if (m_aTabs.Count > 0)
					ActiveTab = m_aTabs[Math.Min(iIndex, m_aTabs.Count - 1)];
			}
			UpdateIndexes();
		}

		private void UpdateIndexes()
		{
			for (int i = 0; i < m_aTabs.Count; i++)
				m_aTabs[i].SetIndex(i);
		}

		/// <summary>
		/// The tab's own header when the program built one that is a control, else a plain label
		/// with the tab's text and image.
		/// </summary>
		private Control BuildHeader(DockTab pDockTab)
		{
			Control oHeader = pDockTab.Header as Control;
			if (oHeader == null)
			{
				Label oLabel = new Label();
				oLabel.AutoSize = false;
				oLabel.Text = pDockTab.Text;
				oLabel.Image = pDockTab.Header != null ? pDockTab.Header.Image : null;
				oLabel.ImageAlign = ContentAlignment.MiddleLeft;
				oLabel.TextAlign = ContentAlignment.MiddleCenter;
				oLabel.Height = Mirilix.Framework.Constants.TAB_HEADER_SIZE;
				oLabel.Width = TextRenderer.MeasureText(pDockTab.Text, oLabel.Font).Width + (oLabel.Image != null ? oLabel.Image.Width : 0) + 16;
				oHeader = oLabel;
			}
			oHeader.Tag = pDockTab;
			oHeader.Click += OnHeaderClick;
			return oHeader;
		}

		private void OnHeaderClick(object pSender, EventArgs pEventArgs)
		{
			DockTab oTab = ((Control)pSender).Tag as DockTab;
			if (oTab != null)
				ActiveTab = oTab;
		}
		#endregion

		#region Layout
		/// <summary>
		/// Headers in tab order along the strip; the active one is marked.
		/// </summary>
		public void UpdateHeaders()
		{
			int nLeft = 0;
			foreach (DockTab oTab in m_aTabs)
			{
				Control oHeader = m_aHeaders[oTab];
				oHeader.Left = nLeft;
				oHeader.Top = 0;
				oHeader.BackColor = oTab == m_oTabActive ? SystemColors.ControlLightLight : SystemColors.Control;
				nLeft += oHeader.Width;
			}
		}

		public void UpdatePanelLayout()
		{
			ResizeContainers();
			UpdateHeaders();
		}

		/// <summary>
		/// Called once the main window is up: the side lays out the tabs placed while it was
		/// still loading.
		/// </summary>
		public void DelayParenting()
		{
			if (m_oTabActive == null && m_aTabs.Count > 0)
				ActiveTab = m_aTabs[0];
			UpdatePanelLayout();
		}

		/// <summary>
		/// After a layout is loaded: a side with tabs shows its active tab, an empty one hides.
		/// </summary>
		public void CollapseOn()
		{
			if (m_aTabs.Count > 0 && m_oTabActive == null)
				ActiveTab = m_aTabs[0];
			Visible = m_aTabs.Count > 0;
			UpdateHeaders();
		}

		public void SetLastExpandSize(int pSize)
		{
			StoredSize = pSize;
		}

		/// <summary>
		/// An empty side hides; the floating dialog an empty root fills closes.
		/// </summary>
		public void CheckCloseForm()
		{
			if (m_aTabs.Count > 0)
				return;

			if (Floating)
			{
				Form oForm = FindForm();
				if (oForm != null)
					oForm.Close();
			}
			else
			{
				Visible = false;
			}
		}
		#endregion

		#region IDockParent
		public DockStyle ParentDock
		{
			get { return Dock; }
		}

		public bool DockVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		public DockTab ActiveTab
		{
			get { return m_oTabActive; }
			set
			{
				if (m_oTabActive == value)
					return;

				DockTab oTabActiveOld = m_oTabActive;
				m_oTabActive = value;
				if (m_oTabActive != null)
				{
					m_oTabActive.Visible = true;
					m_oTabActive.BringToFront();
				}
				if (oTabActiveOld != null)
					oTabActiveOld.Visible = false;
				UpdateHeaders();
				if (m_oTabActive != null)
					m_oTabActive.DoActivate();
			}
		}

		public DockSideEnu DockSide
		{
			get
			{
				switch (Dock)
				{
					case DockStyle.Left:
						return DockSideEnu.Left;
					case DockStyle.Right:
						return DockSideEnu.Right;
					case DockStyle.Bottom:
						return DockSideEnu.Bottom;
					default:
						return DockSideEnu.None;
				}
			}
		}

		/// <summary>
		/// A floating dock dialog's root fills its form.
		/// </summary>
		public bool Floating
		{
			get { return Dock == DockStyle.Fill; }
		}

		/// <summary>
		/// The tab headers stand in their own panel above the tabs, with no tab mover over a tab.
		/// </summary>
		public bool HasTabMover
		{
			get { return false; }
		}

		/// <summary>
		/// The side takes no dropped data of its own: the tab handles the drop itself.
		/// </summary>
		public bool DragEnterData(object sender, DragEventArgs e, bool pProcessFiles)
		{
			return false;
		}

		public bool DragDropData(object sender, DragEventArgs e, bool pProcessFiles)
		{
			return false;
		}

		/// <summary>
		/// A tab that asks for attention is brought to the front of its side.
		/// </summary>
		public void Alert(DockTab pDockTab)
		{
			if (m_aTabs.Contains(pDockTab))
				ActiveTab = pDockTab;
		}
		#endregion

		#region User Settings
		/// <summary>
		/// Reads what SaveUserSettings writes: size, collapsed state and the tabs by key, in order;
		/// the program's dock tab registry makes each tab on first use.
		/// </summary>
		public void LoadUserSettings(XmlNode pXmlNode)
		{
			if (pXmlNode == null)
				return;

			XmlNode oNode = pXmlNode.SelectSingleNode("Size");
			if (oNode != null)
			{
				int nSize = int.Parse(oNode.FirstChild.Value);
				if (Dock == DockStyle.Bottom)
					Height = nSize;
				else if (Dock != DockStyle.Fill)
					Width = nSize;
			}

			oNode = pXmlNode.SelectSingleNode("StoredSize");
			if (oNode != null)
				StoredSize = int.Parse(oNode.FirstChild.Value);

			string sActive = null;
			foreach (XmlNode oTabNode in pXmlNode.SelectNodes("DockTab"))
			{
				string sKey = oTabNode.Attributes.GetNamedItem("Key").Value;
				DockTab oTab = m_oRedline != null ? m_oRedline.DockTabs[sKey] : null;
				if (oTab == null)
					continue;
				InsertTab(oTab, m_aTabs.Count);
				XmlNode oActive = oTabNode.Attributes.GetNamedItem("Active");
				if (oActive != null && bool.Parse(oActive.Value))
					sActive = sKey;
			}
			foreach (DockTab oTab in m_aTabs)
			{
				if (oTab.Key == sActive)
					ActiveTab = oTab;
			}

			oNode = pXmlNode.SelectSingleNode("Collapsed");
			if (oNode != null && bool.Parse(oNode.FirstChild.Value))
				Collapse();

			CollapseOn();
		}

		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement("DockRoot");
			pXmlTextWriter.WriteAttributeString("Name", m_sIdentity);
			pXmlTextWriter.WriteElementString("Size", (Dock == DockStyle.Bottom ? Height : Width).ToString());
			pXmlTextWriter.WriteElementString("StoredSize", StoredSize.ToString());
			pXmlTextWriter.WriteElementString("Collapsed", Collapsed.ToString());
			foreach (DockTab oTab in m_aTabs)
			{
				pXmlTextWriter.WriteStartElement("DockTab");
				pXmlTextWriter.WriteAttributeString("Key", oTab.Key);
				pXmlTextWriter.WriteAttributeString("Active", (oTab == m_oTabActive).ToString());
				pXmlTextWriter.WriteEndElement();
			}
			pXmlTextWriter.WriteEndElement();
		}
		#endregion
	}
}
