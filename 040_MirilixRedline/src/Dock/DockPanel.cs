/*
 * A Windows Forms panel that hosts a list of dock tabs: only the active tab is shown, above or
 * beside a strip of clickable headers. Tabs are added, inserted, moved between panels and removed
 * through the Tab methods, and each change re-lays the header strip through UpdateHeaders. Tab
 * drags are recognised by their data format. A drop on the headers inserts the tab at a position,
 * a drop on the content area inserts it first, and a drop on the overlay gadget asks DockParent to
 * split. Drags that are not tabs are passed on to m_oRedline. Tab order and the active tab are
 * saved to and restored from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.Drawing;
using System.Windows.Forms;


namespace Mirilix.Redline.Dock
{
	public class DockPanel : DockPanelBase
	{
		#region Fields
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Content area holding the tab controls; its bounds are mirrored by the dock gadget while
		/// a tab is dragged over it.
		/// </summary>
		private Panel m_pPanelTabContainer;
		private Panel m_pPanelTabHeaders;
		private DockGadget m_oDockGadget;

		/// <summary>
		/// Tab order here is header order; SetIndex values are kept matching list positions by
		/// AddTab, InsertTab and RemoveTab.
		/// </summary>
		private List<DockTab> m_aTabs;
		private DockTab m_oTabActive;

		#endregion

		#region Disposal
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion


        #region Initialization

		/// <summary>
		/// Designer layout: the gadget starts hidden with the same bounds as the container, and
		/// OnLoad later resets the header strip to 34 pixels.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_pPanelTabContainer = new Panel();
			this.m_pPanelTabHeaders = new Panel();
			this.m_oDockGadget = new DockGadget();
			this.SuspendLayout();
			// 
			// panelTabContainer
			// 
			this.m_pPanelTabContainer.AllowDrop = true;
			this.m_pPanelTabContainer.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)| AnchorStyles.Left) | AnchorStyles.Right)));
			this.m_pPanelTabContainer.BackColor = Color.White;
			this.m_pPanelTabContainer.Location = new Point(0, 32);
			this.m_pPanelTabContainer.Name = "panelTabContainer";
			this.m_pPanelTabContainer.Size = new Size(300, 468);
			this.m_pPanelTabContainer.TabIndex = 0;
			this.m_pPanelTabContainer.DragDrop += OnPanelTabContainerDragDrop;
			this.m_pPanelTabContainer.DragEnter += OnPanelTabContainerDragEnter;
			// 
			// m_pPanelTabHeaders
			// 
			this.m_pPanelTabHeaders.AllowDrop = true;
			this.m_pPanelTabHeaders.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)| AnchorStyles.Right)));
			this.m_pPanelTabHeaders.Location = new Point(0, 0);
			this.m_pPanelTabHeaders.Name = "panelTabHeaders";
			this.m_pPanelTabHeaders.Size = new Size(300, 32);
			this.m_pPanelTabHeaders.TabIndex = 1;
			this.m_pPanelTabHeaders.MouseDown += OnPanelTabHeadersMouseDown;
			this.m_pPanelTabHeaders.DragDrop += OnPanelTabHeadersDragDrop;
			this.m_pPanelTabHeaders.DragEnter += OnPanelTabHeadersDragEnter;
			// 
			// m_oDockGadget
			// 
			this.m_oDockGadget.AllowDrop = true;
			this.m_oDockGadget.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)| AnchorStyles.Left) | AnchorStyles.Right)));
			this.m_oDockGadget.BackColor = SystemColors.Control;
			this.m_oDockGadget.Location = new Point(0, 32);
			this.m_oDockGadget.Name = "dockGadget";
			this.m_oDockGadget.Size = new Size(300, 468);
			this.m_oDockGadget.TabIndex = 0;
			this.m_oDockGadget.Visible = false;
			this.m_oDockGadget.DragDrop += OnDockGadgetDragDrop;
			this.m_oDockGadget.DragEnter += OnDockGadgetDragEnter;
			this.m_oDockGadget.DragLeave += OnDockGadgetDragLeave;
			// 
			// DockPanel
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_pPanelTabHeaders);
			this.Controls.Add(this.m_pPanelTabContainer);
			this.Controls.Add(this.m_oDockGadget);
			this.Name = "DockPanel";
			this.Size = new Size(300, 500);
			this.Load += OnLoad;
			this.Resize += OnResize;
			this.ResumeLayout(false);

		}

		public DockPanel()
		{
			this.InitializeComponent();

			m_oRedline = null;
			m_aTabs = new List<DockTab>();
			m_oTabActive = null;

			// Replaces the designer's white background with the shared color table's dark shade.
			m_pPanelTabContainer.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
			m_pPanelTabHeaders.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
		}

        /// <summary>
        /// Reapplies the strip colors and re-lays the headers, because inactive headers copy the
        /// strip's background in UpdateHeaders.
        /// </summary>
        internal override void OnColorUpdate()
        {
			m_pPanelTabContainer.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
			m_pPanelTabHeaders.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDarkDark;
            UpdateHeaders();
        }

        #endregion

		#region Properties
		internal bool IsRootCollapsed
		{
			get
			{
				return m_oRoot.IsCollapsed;
			}
		}

		internal string RootIdentity
		{
			get
			{
				return m_oRoot.Identity;
			}
		}

		public DockTab ActiveTab
		{
			get
			{
				return m_oTabActive;
			}
			// The new tab is made visible only once the handle exists; otherwise OnLoad shows it
			// later. The headers are restyled before OnSelectedInDockPanel runs.
			set
			{
				if (m_oTabActive != value)
				{
					DockTab oTabActiveOld = m_oTabActive;
					m_oTabActive = value;
					
					if (m_oTabActive != null && IsHandleCreated)
					{
						m_oTabActive.Visible = true;
					}

					if (oTabActiveOld != null)
					{
						oTabActiveOld.Visible = false;
					}
					UpdateHeaders();
					if (m_oTabActive != null)
					{
						m_oTabActive.OnSelectedInDockPanel();
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the tab belongs to this panel, is not active, is not last, and
		/// the tab after it is not active either.
		/// </summary>
		internal bool IsNextTabInactive(DockTab pDockTab)
		{
			int iIndex = m_aTabs.IndexOf(pDockTab);

			if (iIndex < 0)
			{
				return false;
			}

			if (pDockTab.IsActive())
			{
				return false;
			}

			if (iIndex == m_aTabs.Count - 1)
			{
				return false;
			}
			DockTab	oTabNext = m_aTabs[iIndex + 1];
			if (oTabNext.IsActive())
			{
				return false;
			}
			return true;
		}

		#endregion

        #region Base Method Overrides
        /// <summary>
        /// With pFirst and existing tabs, the tab goes to index 0 and becomes active. Otherwise it
        /// is appended and becomes active only if it is the sole tab.
        /// </summary>
        public override void AddTabDefault(DockTab pTab, bool pFirst)
        {
            if (pFirst && m_aTabs.Count > 0)
            {
                InsertTab(pTab, 0);
            }
            else
            {
                AddTab(pTab);
            }
        }

        public override void UpdateChild(DockPanelBase pOld, DockPanelBase pNew, bool pResize)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

		#region Tabs
		/// <summary>
		/// Null and duplicate tabs are ignored. The tab is taken from its old panel without a close
		/// check, and that check runs on the old panel's parent only after the tab is attached
		/// here.
		/// </summary>
		public void AddTab(DockTab pDockTab)
		{
			if (pDockTab != null && !m_aTabs.Contains(pDockTab))
			{
				DockPanel oDockParentOld = pDockTab.DockParent;
				if (oDockParentOld != null)
				{
					oDockParentOld.RemoveTab(pDockTab, false);
				}

				pDockTab.Dock = DockStyle.Fill;
				pDockTab.DockParent = this;
				pDockTab.Visible = false;
				pDockTab.SetIndex(m_aTabs.Count);

				m_aTabs.Add(pDockTab);

				m_pPanelTabHeaders.Controls.Add(pDockTab.Header);
				m_pPanelTabContainer.Controls.Add(pDockTab);
				pDockTab.Header.Click += OnPanelTabHeadersClick;

				// Only the first tab added is activated automatically; later ones stay hidden
				// until selected.
				if (m_aTabs.Count == 1)
				{
					ActiveTab = pDockTab;
				}

				if (!Visible)
				{
					Visible = true;
				}
				m_oRoot.UnCollapse();
				UpdateHeaders();
				
				if (oDockParentOld != null)
				{
					oDockParentOld.DockParent.CheckCloseForm();
				}
			}
		}

        #endregion

		#region Public tab methods
		/// <summary>
		/// Picks the first header whose midpoint lies right of the point. For example, headers at
		/// Left 5 and 105, each 100 wide, have midpoints 55 and 155, so X = 120 gives index 1.
		/// </summary>
		public void InsertTab(DockTab pDockTab, PointF pPoint)
		{
			if (pDockTab != null)
			{
				int iIndex = m_aTabs.Count;

				for (int i = 0; i < m_aTabs.Count; i++)
				{
					if (m_aTabs[i].Header.Left + m_aTabs[i].Header.Width / 2 > pPoint.X)
					{
						iIndex = i;
						break;
					}
				}

				// Moving a tab within this panel removes it first, which shifts later tabs left.
				// For example, dragging tab 0 to index 1 becomes an insert at index 0 after the
				// removal.
				if (pDockTab.DockParent == this && m_aTabs.IndexOf(pDockTab) < iIndex)
				{
					iIndex--;
				}

				InsertTab(pDockTab, iIndex);
			}
		}

		/// <summary>
		/// If pHostTab is not found, the tab is appended at the end.
		/// </summary>
		public void InsertTab(DockTab pDockTab, DockTab pHostTab)
		{
			if (pDockTab != null)
			{
				int iIndex = m_aTabs.Count;

				for (int i = 0; i < m_aTabs.Count; i++)
				{
					if (m_aTabs[i] == pHostTab)
					{
						iIndex = i;
						break;
					}
				}

				InsertTab(pDockTab, iIndex);
			}
		}

		/// <summary>
		/// Unlike AddTab, this always activates the inserted tab. That always changes ActiveTab, so
		/// the setter re-lays the headers.
		/// </summary>
		public void InsertTab(DockTab pDockTab, int pIndex)
		{
			if (pDockTab != null)
			{
				DockPanel oDockParentOld = pDockTab.DockParent;
				if (oDockParentOld != null)
				{
					// Re-inserting a panel's only tab would leave it where it is, so nothing is
					// done.
					if (oDockParentOld == this && m_aTabs.Count == 1)
					{
						return;
					}

					oDockParentOld.RemoveTab(pDockTab, false);
				}

				pDockTab.Dock = DockStyle.Fill;
				pDockTab.DockParent = this;
				pDockTab.Visible = false;

				// Indexes past the end are clamped; for example, 7 with 3 tabs becomes 3, an
				// append.
				if (pIndex > m_aTabs.Count)
				{
					pIndex = m_aTabs.Count;
				}
				pDockTab.SetIndex(pIndex);

				m_aTabs.Insert(pIndex, pDockTab);

				m_pPanelTabHeaders.Controls.Add(pDockTab.Header);
				m_pPanelTabContainer.Controls.Add(pDockTab);
				pDockTab.Header.Click += OnPanelTabHeadersClick;

				ActiveTab = pDockTab;

				if (!Visible)
				{
					Visible = true;
				}
				m_oRoot.UnCollapse();
				
				if (oDockParentOld != null)
				{
					oDockParentOld.DockParent.CheckCloseForm();
				}
			}
		}

		/// <summary>
		/// Detaches the tab, renumbers the tabs after it and picks a new active tab. The form-close
		/// check happens only when the panel ends up empty and pCheckFormClose is set.
		/// </summary>
		public void RemoveTab(DockTab pDockTab, bool pCheckFormClose)
		{
			if (m_aTabs.Contains(pDockTab))
			{
				pDockTab.Header.Click -= OnPanelTabHeadersClick;
				pDockTab.Header.Clear();
				
				int iIndexActive = m_aTabs.IndexOf(pDockTab);
				pDockTab.SetIndex(0);
				m_aTabs.Remove(pDockTab);
				// Only tabs after the removed one shift down, so renumbering starts at its old
				// index.
				for (int i = iIndexActive; i < m_aTabs.Count; i++)
				{
					m_aTabs[i].SetIndex(i);
				}

				bool bActiveTabChanged = false;
				if (pDockTab == m_oTabActive && m_aTabs.Count > 0)
				{
					bActiveTabChanged = true;

					// The neighbour at the same index takes over, or the new last tab does. For
					// example, with A, B, C and active B removed, C is chosen; with active C
					// removed, index 2 is clamped to 1 and B is chosen.
					if (iIndexActive > m_aTabs.Count - 1)
					{
						iIndexActive = m_aTabs.Count - 1;
					}

					ActiveTab = m_aTabs[iIndexActive];
				}
				else if (m_aTabs.Count == 0)
				{
					ActiveTab = null;
				}

				m_pPanelTabHeaders.Controls.Remove(pDockTab.Header);
                // Undocking before removal keeps the tab from keeping Fill when it is hosted
                // elsewhere.
                pDockTab.Dock = DockStyle.None;
				m_pPanelTabContainer.Controls.Remove(pDockTab);
				pDockTab.DockParent = null;

				if (m_aTabs.Count == 0)
				{
					if (pCheckFormClose)
					{
						m_oParent.CheckCloseForm();
					}
				}

				// If the active tab wasn't changed, we need to explicitly update the headers
				// so that the active tab can be set correctly
				if (!bActiveTabChanged)
				{
					UpdateHeaders();
				}
			}
		}

		/// <summary>
		/// Reorders the list with DockTabComparer and moves the headers to match.
		/// </summary>
		public void Sort()
		{
			m_aTabs.Sort(new DockTab.DockTabComparer());
			UpdateHeaders();
		}
		#endregion
		#region Public Properties
		public override int TabCount
		{
			get
			{
				return m_aTabs.Count;
			}
		}

		public List<DockTab> DockTabs
		{
			get
			{
				return m_aTabs;
			}
		}
		#endregion

		#region Update Methods
		/// <summary>
		/// Colors each header by active state, then places them end to end from offset 5. With the
		/// root docked Bottom they stack vertically, right-aligned to x = 34. Otherwise they run
		/// horizontally, bottom-aligned to y = 34.
		/// </summary>
		internal override void UpdateHeaders()
		{
			if (m_aTabs == null || m_aTabs.Count == 0)
			{
				return;
			}

			UpdateHeaderSizes();

			int iSpaceLeft = 5;
			
			foreach (DockTab oDockTab in m_aTabs)
			{
				if (oDockTab == m_oTabActive)
				{
					oDockTab.Header.BackColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Control;
					oDockTab.Header.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;
				}
				else
				{
					oDockTab.Header.BackColor = m_pPanelTabHeaders.BackColor;
					oDockTab.Header.ForeColor = Color.White;
				}

				switch(m_oRoot.Dock)
				{
					default:
						
						oDockTab.Header.Left = iSpaceLeft;
						oDockTab.Header.Top = 34 - oDockTab.Header.Height;
						iSpaceLeft += oDockTab.Header.Width;
						break;

					case DockStyle.Bottom:

						oDockTab.Header.Left = 34 - oDockTab.Header.Width;
						oDockTab.Header.Top = iSpaceLeft;
						iSpaceLeft += oDockTab.Header.Height;

						break;
				}
			}

			m_pPanelTabHeaders.Refresh();
		}
		
		/// <summary>
		/// Fits header lengths to the strip, measured along its width, or its height when the root
		/// is docked Bottom, minus 5. Integer division drops any remainder.
		/// </summary>
		private void UpdateHeaderSizes()
		{
			if (m_aTabs == null || m_aTabs.Count == 0)
			{
				return;
			}

			bool bVertical = (m_oRoot.Dock == DockStyle.Bottom);
			int iSpaceTotal = (bVertical ? Height : Width) - 5;
			
			int iHeaderSizeTotal = 0, iWithMinimumCount = 0, iWithMaximumCount = 0;
			foreach (DockTab oDockTab in m_aTabs)
			{
				iHeaderSizeTotal += (bVertical ? oDockTab.Header.Height : oDockTab.Header.Width);
				// These counters count headers that have not reached their minimum or maximum, so
				// a positive count means some can still change.
				iWithMinimumCount += (oDockTab.Header.ReachedMinimum ? 0 : 1);
				iWithMaximumCount += (oDockTab.Header.ReachedMaximum ? 0 : 1);
			}

			if (iHeaderSizeTotal > iSpaceTotal && iWithMinimumCount > 0)
			{
				// Shrinking: with 305 pixels of width, three 120-pixel headers total 360 > 300, so
				// each header not at its minimum is set to 300 / 3 = 100.
				int iHeaderSizeNew = iSpaceTotal / m_aTabs.Count;

				foreach (DockTab oDockTab in m_aTabs)
				{
					if (!oDockTab.Header.ReachedMinimum)
					{
	                    oDockTab.Header.SetLength(iHeaderSizeNew);
					}
				}
			}
			else if (iHeaderSizeTotal < iSpaceTotal && iWithMaximumCount > 0)
			{
				// Growing: three 80-pixel headers total 240 < 300, and with all three below their
				// maximum each grows by 60 / 3 = 20.
				int iHeaderSizeToAdd = (iSpaceTotal - iHeaderSizeTotal) / iWithMaximumCount;

				foreach (DockTab oDockTab in m_aTabs)
				{
					if (!oDockTab.Header.ReachedMaximum)
					{
						oDockTab.Header.SetLength((bVertical ? oDockTab.Header.Height : oDockTab.Header.Width) + iHeaderSizeToAdd);
					}
				}
			}
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// Lays out the 34-pixel header strip along the top, or down the left when the root is
		/// docked Bottom, with the container filling the rest. It then shows the active tab, whose
		/// display the setter deferred until the handle existed.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			switch (m_oRoot.Dock)
			{
				default:
					
					m_pPanelTabHeaders.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)| AnchorStyles.Right)));
					m_pPanelTabHeaders.Height = 34;

					m_pPanelTabHeaders.Top = 0;
					m_pPanelTabHeaders.Left = 0;
					m_pPanelTabHeaders.Width = Width;

					m_pPanelTabContainer.Height = Height - 34;
					m_pPanelTabContainer.Top = 34;
					m_pPanelTabContainer.Left = 0;
					m_pPanelTabContainer.Width = Width;

					break;

				case DockStyle.Bottom:

					m_pPanelTabHeaders.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)| AnchorStyles.Left)));
					m_pPanelTabHeaders.Height = Height;

					m_pPanelTabHeaders.Top = 0;
					m_pPanelTabHeaders.Left = 0;
					m_pPanelTabHeaders.Width = 34;

					m_pPanelTabContainer.Height = Height;
					m_pPanelTabContainer.Top = 0;
					m_pPanelTabContainer.Left = 34;
					m_pPanelTabContainer.Width = Width - 34;

					break;
			}

			UpdateHeaders();

			if (m_oTabActive != null && !m_oTabActive.Visible)
			{
				m_oTabActive.Visible = true;
			}
            
			Refresh();
		}
		
		private void OnResize(object sender, EventArgs e)
		{
            UpdateHeaders();
		}
		#endregion

		#region Events - Tab and Headers UI
		/// <summary>
		/// The event args are cast to MouseEventArgs, so only left or right clicks on a header that
		/// is not already active switch the active tab and focus it.
		/// </summary>
		private void OnPanelTabHeadersClick(object sender, EventArgs e)
		{
			MouseEventArgs oMouseEventArgs = (MouseEventArgs)e;
			
			switch (oMouseEventArgs.Button)
			{
				case MouseButtons.Left:
				case MouseButtons.Right:

				if (m_oTabActive == null || m_oTabActive.Header != sender)
				{
					foreach (DockTab oDockTab in m_aTabs)
					{
						if (oDockTab.Header == sender)
						{
							ActiveTab = oDockTab;
							UpdateHeaders();
							oDockTab.Focus();
						}
					}
				}

				break;
			}
		}

		private void OnPanelTabContainerDragEnter(object sender, DragEventArgs e)
		{
			OnDragEnterTabContainer(sender, e, true);
		}

		/// <summary>
		/// Only single-format data whose named type derives directly from DockTab counts as a tab
		/// drag; anything else goes to m_oRedline.
		/// </summary>
		private void OnPanelTabHeadersDragEnter(object sender, DragEventArgs e)
		{
			string[] sSource = e.Data.GetFormats();
			if (sSource != null && sSource.Length == 1)
			{
				Type oDataType = Type.GetType(sSource[0]);
				if (oDataType != null && oDataType.BaseType == typeof(DockTab))
				{
					e.Effect = DragDropEffects.Move;
					return;
				}
			}

			m_oRedline.OnDragEnter(sender, e); //Route drag enter onto MainForm
		}
		#endregion

		#region Events - Tab and Headers Drag Drop

		private void OnPanelTabHeadersDragDrop(object sender, DragEventArgs e)
		{
			string[] sSource = e.Data.GetFormats();
			if (sSource != null && sSource.Length == 1)
			{
				Type oDataType = Type.GetType(sSource[0]);
				if (oDataType != null && oDataType.BaseType == typeof(DockTab))
				{
					DockTab oDockTab = (DockTab)e.Data.GetData(oDataType);
					// Drop coordinates come in screen space and are turned into header-strip
					// coordinates for the midpoint search in InsertTab.
					Point p = m_pPanelTabHeaders.PointToClient(new Point(e.X, e.Y));
					InsertTab(oDockTab, (PointF)p);
					return;
				}
			}

			m_oRedline.OnDragDrop(sender, e); //Route drag drop onto MainForm
		}

		/// <summary>
		/// Returns true when the drag is a tab or has been forwarded; it returns false only for
		/// non-tab data when postOnMainForm is false.
		/// </summary>
		internal bool OnDragEnterTabContainer(object sender, DragEventArgs e, bool postOnMainForm)
		{
			string[] sSource = e.Data.GetFormats();
			if (sSource != null && sSource.Length == 1)
			{
				Type oDataType = Type.GetType(sSource[0]);
				if (oDataType != null && oDataType.BaseType == typeof(DockTab))
				{
					e.Effect = DragDropEffects.Move;
					ShowDockGadget((DockTab)e.Data.GetData(oDataType));
					return true;
				}
			}

			if (postOnMainForm)
			{
				m_oRedline.OnDragEnter(sender, e); //Route drag enter onto MainForm
				return true;
			}

			return false;
		}

		/// <summary>
		/// DockContainer is notified even when no overlay is shown. An empty panel, or one whose
		/// sole tab is the one being dragged, has nothing to split.
		/// </summary>
		private void ShowDockGadget(DockTab oDockTab)
		{
			m_oRedline.DockContainer.OnDragEnter(this);

			if (m_aTabs.Count == 0)
			{
				return;
			}

			if (m_aTabs.Count == 1 && m_aTabs.Contains(oDockTab))
			{
				return;
			}
			SuspendLayout();
			try
			{
				// A snapshot of the container is painted into the gadget, which is laid over the
				// container at the same bounds and brought to the front.
				Bitmap oBitmap = new Bitmap(m_pPanelTabContainer.Width, m_pPanelTabContainer.Height);
				m_pPanelTabContainer.DrawToBitmap(oBitmap, new Rectangle(0, 0, m_pPanelTabContainer.Width, m_pPanelTabContainer.Height));
				
				m_oDockGadget.SetImage(oBitmap);
				m_oDockGadget.Location = m_pPanelTabContainer.Location;
				m_oDockGadget.Size = m_pPanelTabContainer.Size;
				m_oDockGadget.Visible = true;

				m_oDockGadget.BringToFront();
			}
			finally
			{
				ResumeLayout();
			}
		}

		/// <summary>
		/// Hides this panel's overlay when another panel is the one being entered.
		/// </summary>
		internal override void BroadcastDragEnterGadget(DockPanel pActivePanel)
		{
			if (pActivePanel != this && m_oDockGadget.Visible)
			{
				HideDockGadget();
			}
		}

		internal override void RemoveAll()
		{
			// Iterating backward keeps the unvisited indices valid while RemoveTab shrinks the
			// list.
			for (int i = m_aTabs.Count - 1; i >= 0; i--)
			{
				RemoveTab(m_aTabs[i], false);
			}
		}

		internal override void BuildActiveTabList(List<DockTab> pActiveTabs)
		{
			if (m_oTabActive != null)
			{
				pActiveTabs.Add(m_oTabActive);
			}
		}

		/// <summary>
		/// The container is brought back in front before the gadget hides, and the snapshot is
		/// dropped from the gadget.
		/// </summary>
		private void HideDockGadget()
		{
			SuspendLayout();
			try
			{
				m_pPanelTabContainer.BringToFront();
				m_oDockGadget.Visible = false;
				m_oDockGadget.SetImage(null);
			}
			finally
			{
				ResumeLayout();
			}
		}

		private void OnDockGadgetDragLeave(object sender, EventArgs e)
		{
			HideDockGadget();
		}

		private void OnDockGadgetDragDrop(object sender, DragEventArgs e)
		{
			// The drop zone is read from the gadget before HideDockGadget clears its image and
			// hides it.
			Point p = m_oDockGadget.PointToClient(new Point(e.X, e.Y));
			DockGadget.GadgetDropState eGadgetDropState = m_oDockGadget.CheckDropState(p);

			HideDockGadget();

			string[] sSource = e.Data.GetFormats();
			if (sSource != null && sSource.Length == 1)
			{
				Type oDataType = Type.GetType(sSource[0]);
				if (oDataType != null && oDataType.BaseType == typeof(DockTab))
				{
					DockTab oDockTab = (DockTab)e.Data.GetData(oDataType);
					DockPanelBase oDockPanelContainer = DockParent;

					// The split decision, based on the drop zone, is left to the parent container.
					oDockPanelContainer.Split(this, oDockTab, eGadgetDropState);
				}
			}
		}

		internal bool OnDragDropTabContainer(object sender, DragEventArgs e, bool postOnMainForm)
		{
			string[] sSource = e.Data.GetFormats();
			if (sSource != null && sSource.Length == 1)
			{
				Type oDataType = Type.GetType(sSource[0]);
				if (oDataType != null && oDataType.BaseType == typeof(DockTab))
				{
					DockTab oDockTab = (DockTab)e.Data.GetData(oDataType);
					// A tab dropped on the content area goes first and becomes active.
					InsertTab(oDockTab, 0);
					return true;
				}
			}

			if (postOnMainForm)
			{
				m_oRedline.OnDragDrop(sender, e); //Route drag drop onto MainForm
				return true;
			}

			return false;
		}

		private void OnPanelTabContainerDragDrop(object sender, DragEventArgs e)
		{
			OnDragDropTabContainer(sender, e, true);
		}

		/// <summary>
		/// Only sets Move for tab data; other data keeps its default effect, since drops here only
		/// split.
		/// </summary>
		private void OnDockGadgetDragEnter(object sender, DragEventArgs e)
		{
			string[] sSource = e.Data.GetFormats();
			if (sSource != null && sSource.Length == 1)
			{
				Type oDataType = Type.GetType(sSource[0]);
				if (oDataType != null && oDataType.BaseType == typeof(DockTab))
				{
					e.Effect = DragDropEffects.Move;
				}
			}
		}
		#endregion

		#region Events - Tab and Headers Mouse UI
		/// <summary>
		/// Buttons other than right are ignored here; header selection is handled through each
		/// header's Click.
		/// </summary>
		private void OnPanelTabHeadersMouseDown(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
				default:
					return;

				case MouseButtons.Right:
					// Sets the PanelContainer that was selected
					m_oRedline.m_oContextRedline.Tag = this;
					// Shows the Context Menu
					m_oRedline.DockContainer.ShowDockContextMenu( m_pPanelTabHeaders.PointToScreen(e.Location) );
					break;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Expects the layout that SaveUserSettings writes. Tabs are looked up by their Name
		/// attribute and appended in order, and the one named in Active is selected after all are
		/// added, because AddTab activates only the first.
		/// </summary>
		public override void LoadUserSettings(XmlNode pXmlNode)
		{
			XmlNodeList oXmlDockTabNodes = pXmlNode.SelectNodes("DockTab");
			XmlNode oXmlActiveTabNode = pXmlNode.SelectSingleNode("Active");
			string sActiveTabKey = (oXmlActiveTabNode != null ? oXmlActiveTabNode.FirstChild.Value : null);

			DockTab oActiveTab = null;
			foreach (XmlNode oXmlDockTabNode in oXmlDockTabNodes)
			{
				XmlNode oXmlNodeAttribute = oXmlDockTabNode.Attributes.GetNamedItem("Name");
				string sDockTabKey = oXmlNodeAttribute.FirstChild.Value;
				DockTab oDockTab = m_oRedline.DockContainer.FindDockTab(sDockTabKey);

				AddTab(oDockTab);
				if (sDockTabKey == sActiveTabKey)
				{
					oActiveTab = oDockTab;
				}
			}
			if (oActiveTab != null)
			{
				ActiveTab = oActiveTab;
			}
		}

		/// <summary>
		/// Writes a DockPanel element with an optional Active key, followed by one DockTab element
		/// per tab in order, each carrying a Name attribute.
		/// </summary>
		public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement("DockPanel");

			if (m_oTabActive != null)
			{
				pXmlTextWriter.WriteElementString("Active", m_oTabActive.Key);
			}

			foreach (DockTab oDockTab in m_aTabs)
			{
				pXmlTextWriter.WriteStartElement("DockTab");
				pXmlTextWriter.WriteAttributeString("Name", oDockTab.Key);
				pXmlTextWriter.WriteEndElement();
			}

			pXmlTextWriter.WriteEndElement();

		}
		#endregion
	}
}
