/*
 * Shows a strip of clickable tab headers above a content area and displays one docked tab at a
 * time, acting as an IDockParent whose docking answers are fixed. AddTab and RemoveTab keep
 * m_oDockTabs, each tab's index, the header controls and the content controls in step, and pick a
 * new active tab when needed. Setting ActiveTab swaps which tab is visible, recolors the headers
 * and activates the new tab. UpdateHeaders calls ResizeHeaders first, and it does nothing until
 * OnLoad sets m_bLoaded, so any header layout asked for before load waits until then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Viewer
{
    public class DockPanelLt : UserControl, IDockParent
    {
        /// <summary>
        /// Left margin before the first header in the strip, passed through FormsUtil.ScaleUIHiRes.
        /// UpdateHeaders starts its running position here.
        /// </summary>
        private static readonly int TAB_X_OFFSET = FormsUtil.ScaleUIHiRes(5);
        /// <summary>
        /// Tabs in header order. A tab's position here is the index passed to SetIndex, and
        /// RemoveTab renumbers the tabs after a removed one.
        /// </summary>
        private List<DockTab> m_oDockTabs;
        /// <summary>
        /// The single tab shown in panelTabContainer, while every other tab is kept hidden. It is
        /// null when no tab is active.
        /// </summary>
        private DockTab m_oActiveTab;
        /// <summary>
        /// Set in OnLoad. Until then UpdateHeaders returns at once.
        /// </summary>
        private bool m_bLoaded;
        private System.ComponentModel.IContainer components;
        private Panel panelTabHeaders;
        private Panel panelTabContainer;

        public DockPanelLt()
        {
            m_oDockTabs = new List<DockTab>();
            m_oActiveTab = null;
            m_bLoaded = false;
            InitializeComponent();

            panelTabContainer.BackColor = BBTheme.Theme.UIBackgroundColor;
            panelTabHeaders.BackColor = BBTheme.Theme.CanvasColor;
        }

        /// <summary>
        /// Reapplies the theme colors and then recolors the headers, because inactive headers copy
        /// panelTabHeaders.BackColor and must pick up its new value.
        /// </summary>
        public void OnColorUpdate()
        {
            panelTabContainer.BackColor = BBTheme.Theme.UIBackgroundColor;
            panelTabHeaders.BackColor = BBTheme.Theme.CanvasColor;
            UpdateHeaders();
        }

        public int TabCount
        {
            get
            {
                return m_oDockTabs.Count;
            }
        }

        /// <summary>
        /// Returns the live list itself, so changes made through it skip the header and index
        /// bookkeeping that AddTab and RemoveTab do.
        /// </summary>
        public List<Mirilix.Framework.Dock.DockTab> DockTabs
        {
            get
            {
                return m_oDockTabs;
            }
        }

        public bool Floating
        {
            get
            {
                return false;
            }
        }

        public DockStyle ParentDock
        {
            get
            {
                return DockStyle.Left;
            }
        }

        public bool DockVisible
        {
            get
            {
                return true;
            }

            set
            {
                // Do nothing, there is one of each
            }
        }

        public DockTab ActiveTab
        {
            get
            {
                return m_oActiveTab;
            }
            // Shows the new tab before hiding the old one, then recolors the headers, then calls
            // DoActivate. Visibility is set only once the window handle exists, and DockPanel_Load
            // shows an active tab left hidden by an earlier assignment. Assigning the tab that is
            // already active does nothing.
            set
            {
                if (m_oActiveTab != value)
                {
                    DockTab oCurrent = m_oActiveTab;
                    
                    m_oActiveTab = value;

                    if (m_oActiveTab != null && IsHandleCreated)
                    {
                        m_oActiveTab.Visible = true;
                    }

                    if (oCurrent != null)
                    {
                        oCurrent.Visible = false;
                    }

                    UpdateHeaders();

                    if (m_oActiveTab != null)
                    {
                        m_oActiveTab.DoActivate();
                    }
                }
            }
        }

        public DockSideEnu DockSide
        {
            get
            {
                return 0;
            }
        }

        public bool Collapsed
        {
            get
            {
                return false;
            }
        }

        public bool HasTabMover
        {
            get
            {
                return false;
            }
        }

        public void Collapse()
        {
        }

        public void UnCollapse()
        {
        }

        public void RemoveTab(DockTab pDockTab)
        {
            RemoveTab(pDockTab, false);
        }

        public bool DragEnterData(object sender, DragEventArgs e, bool pProcessFiles)
        {
            return false;
        }

        public bool DragDropData(object sender, DragEventArgs e, bool pProcessFiles)
        {
            return false;
        }

        public void Alert(DockTab pDockTab)
        {
        }

        /// <summary>
        /// Null tabs and tabs already in the list are ignored. A tab owned by another DockPanelLt
        /// is removed from it first, then docked to fill the container, hidden, given the next
        /// index and added along with its header. The first tab added becomes active and focused,
        /// and later tabs stay hidden until a header click or an ActiveTab assignment.
        /// </summary>
        public void AddTab(DockTab pDockTab)
        {
            if (pDockTab != null && !m_oDockTabs.Contains(pDockTab))
            {
                DockPanelLt oPanel = pDockTab.DockParent as DockPanelLt;
              
                if (oPanel != null)
                {
                    oPanel.RemoveTab(pDockTab);
                }

                pDockTab.Dock = DockStyle.Fill;
                pDockTab.DockParent = this;
                pDockTab.Visible = false;
                // The index is set before Add, so it equals the tab's position. For example, the
                // third tab gets 2.
                pDockTab.SetIndex(m_oDockTabs.Count);
                m_oDockTabs.Add(pDockTab);

                DockTabHeaderLt oHeader = pDockTab.Header as DockTabHeaderLt;

                // Only a DockTabHeaderLt header is put in the strip and wired to the click
                // handler.
                if (oHeader != null)
                {
                    panelTabHeaders.Controls.Add(oHeader);
                    oHeader.Click += HeaderPanel_Click;
                }

                panelTabContainer.Controls.Add(pDockTab);

                if (m_oDockTabs.Count == 1)
                {
                    ActiveTab = pDockTab;
                    pDockTab.Focus();
                }

                if (!Visible)
                {
                    Visible = true;
                }

                UpdateHeaders();
            }
		}

        /// <summary>
        /// Unwires the tab's header, renumbers the tabs after it and, when the removed tab was
        /// active, picks a neighbor. Example: with tabs A, B, C and C active, removing C leaves two
        /// tabs, nIndex 2 is clamped to 1, and B becomes active. Removing an active B instead
        /// shifts C down to index 1, and C becomes active.
        /// </summary>
        internal void RemoveTab(DockTab pDockTab, bool pCheckFormClose)
        {
            if (m_oDockTabs.Contains(pDockTab))
            {
                DockTabHeaderLt oHeader = pDockTab.Header as DockTabHeaderLt;
                if (oHeader != null)
                {
                    oHeader.Click -= HeaderPanel_Click;
                    oHeader.ClearToolTip();
                }
                int nIndex = m_oDockTabs.IndexOf(pDockTab);
                pDockTab.SetIndex(0);
                m_oDockTabs.Remove(pDockTab);

                for (int i = nIndex; i < m_oDockTabs.Count; i++)
                {
                    m_oDockTabs[i].SetIndex(i);
                }
                // Records whether the ActiveTab setter has already run UpdateHeaders, so the final
                // call is skipped.
                bool bUpdatedHeaders = false;

                if (pDockTab == m_oActiveTab && m_oDockTabs.Count > 0)
                {
                    bUpdatedHeaders = true;
                    if (nIndex > m_oDockTabs.Count - 1)
                    {
                        nIndex = m_oDockTabs.Count - 1;
                    }

                    // This will update the de-activated one properly
                    ActiveTab = m_oDockTabs[nIndex];
                }
                else if (m_oDockTabs.Count == 0)
                {
                    ActiveTab = null;

                }

                panelTabHeaders.Controls.Remove(oHeader);
                // Undocks the tab and clears its parent so it can be added elsewhere.
                pDockTab.Dock = DockStyle.None;
                panelTabContainer.Controls.Remove(pDockTab);
                pDockTab.DockParent = null;

                if (!bUpdatedHeaders)
                {
                    UpdateHeaders();
                }
            }
        }

        /// <summary>
        /// Handles a left or right click on a header that is not the active one by making the
        /// matching tab active and focusing it. The cast relies on headers raising Click with
        /// MouseEventArgs.
        /// </summary>
        private void HeaderPanel_Click(object sender, EventArgs e)
        {
            MouseEventArgs oEventArgs = (MouseEventArgs)e;

            if ((oEventArgs.Button == MouseButtons.Left) || (oEventArgs.Button == MouseButtons.Right))
            {
                if (m_oActiveTab == null || m_oActiveTab.Header != sender)
                {
                    foreach (DockTab oTab in m_oDockTabs)
                    {
                        if (oTab.Header == sender)
                        {
                            ActiveTab = oTab;
                            UpdateHeaders();
                            oTab.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the tab is in the list, is not active, is not last, and the next
        /// tab is not active. Example: with A, B, C and B active, A, B and C all give false. With A
        /// active, B gives true and C gives false.
        /// </summary>
        internal bool ShowSeparator(DockTab pDockTab)
        {
            int nIndex = m_oDockTabs.IndexOf(pDockTab);

            if (nIndex < 0) 
            {
                return false;
            }

            if (pDockTab.IsActive())
            {
                return false;
            }

            if (nIndex == m_oDockTabs.Count - 1)
            {
                return false;
            }

            DockTab oNextTab = m_oDockTabs[nIndex + 1];
 
            if (oNextTab.IsActive())
            {
                return false;
            }

            return true;
        }
        
        // This function depends on ParentDock, so that must be updated before calling this function
        internal void UpdateHeaders()
        {
            // Resizes the headers, then colors and places them in list order. The active header
            // takes the container's background and primary text color, and the others take the
            // strip's color with white text. Headers run left to right from TAB_X_OFFSET and are
            // bottom-aligned in a strip TAB_HEADER_SIZE tall. For example, with offset x and
            // widths of 73, the left edges are x, x+73 and x+146. For a Bottom parent dock they
            // stack downward and are right-aligned instead.
            if (!m_bLoaded || m_oDockTabs == null || m_oDockTabs.Count == 0)
            {
                return;
            }

            ResizeHeaders();

            int nCurrentHeader = TAB_X_OFFSET;

            foreach (DockTab oTab in m_oDockTabs)
            {
                DockTabHeaderLt oHeader = oTab.Header as DockTabHeaderLt;

                if (oHeader != null)
                {
                    if (oTab == m_oActiveTab)
                    {
                        oHeader.BackColor = BBTheme.Theme.UIBackgroundColor;
                        oHeader.ForeColor = BBTheme.Theme.PrimaryTextColor;
                    }
                    else
                    {
                        oHeader.BackColor = panelTabHeaders.BackColor;
                        oHeader.ForeColor = Color.White;
                    }

                    DockStyle eDockStyle = ParentDock;

                    if (eDockStyle != DockStyle.Bottom)
                    {
                            oHeader.Left = nCurrentHeader;
                            oHeader.Top = Mirilix.Framework.Constants.TAB_HEADER_SIZE - oHeader.Height;
                            nCurrentHeader += oHeader.Width;
                    }
                    else
                    {
                        oHeader.Left = Mirilix.Framework.Constants.TAB_HEADER_SIZE - oHeader.Width;
                        oHeader.Top = nCurrentHeader;
                        nCurrentHeader += oHeader.Height;
                    }
                }
            }

            panelTabHeaders.Refresh();
        }

        /// <summary>
        /// Fits header lengths to the strip, which is 5 less than the panel's width or height. On
        /// overflow, each header that can still shrink is set to the area divided by the total tab
        /// count: a width of 225 gives 220, so three 100-wide headers are each set to 73. On
        /// underfill, the spare room is split among the headers that can still grow: two 60-wide
        /// headers leave 100, so each is set to 110.
        /// </summary>
        private void ResizeHeaders()
        {
            if (m_oDockTabs == null || m_oDockTabs.Count == 0)
            {
                return;
            }

            bool bVertical = ParentDock == DockStyle.Bottom;
            int nHeaderAreaSize = ((bVertical) ? Height : Width) - 5;
            int nCurrentSize = 0;
            int nMinimumPendingCount = 0;
            int nMaximumPendingCount = 0;

            foreach (DockTab oTab in m_oDockTabs)
            {
                DockTabHeaderLt oHeader = oTab.Header as DockTabHeaderLt;

                if (oHeader != null)
                {
                    nCurrentSize += ((bVertical) ? oHeader.Height : oHeader.Width);

                    nMinimumPendingCount += ((oHeader.ReachedMinimum) ? 0 : 1);
                    nMaximumPendingCount += ((oHeader.ReachedMaximum) ? 0 : 1);
                }
            }

            if (nCurrentSize > nHeaderAreaSize && nMinimumPendingCount > 0)
            {
                int nNewHeaderLength = nHeaderAreaSize / m_oDockTabs.Count;

                foreach (DockTab oTab in m_oDockTabs)
                {
                    DockTabHeaderLt oHeader = oTab.Header as DockTabHeaderLt;

                    if (oHeader != null)
                    {
                        if (!oHeader.ReachedMinimum)
                        {
                            oHeader.SetLength(nNewHeaderLength);
                        }
                    }
                }
            }
            else if (nCurrentSize < nHeaderAreaSize && nMaximumPendingCount > 0)
            {
                int nNewHeaderLength = (nHeaderAreaSize - nCurrentSize) / nMaximumPendingCount;

                foreach (DockTab oTab in m_oDockTabs)
                {
                    DockTabHeaderLt oHeader = oTab.Header as DockTabHeaderLt;

                    if (oHeader != null)
                    {
                        if (!oHeader.ReachedMaximum)
                        {
                            oHeader.SetLength(((bVertical) ? oHeader.Height : oHeader.Width) + nNewHeaderLength);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// base.OnLoad raises Load, so DockPanel_Load runs while m_bLoaded is still false and its
        /// UpdateHeaders call returns early. The headers are first laid out by the call after the
        /// flag is set.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_bLoaded = true;
            UpdateHeaders();
        }

        /// <summary>
        /// Sizes both panels from the parent dock. For any dock but Bottom, a full-width strip
        /// TAB_HEADER_SIZE tall sits at the top with the container filling the rest below it. For
        /// Bottom, a full-height strip of that width sits on the left with the container to its
        /// right.
        /// </summary>
        private void DockPanel_Load(object sender, EventArgs e)
        {
            DockStyle eDockStyle = ParentDock;

            if (eDockStyle != DockStyle.Bottom)
            {
                panelTabHeaders.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                panelTabHeaders.Height = Mirilix.Framework.Constants.TAB_HEADER_SIZE;
                panelTabHeaders.Top = 0;
                panelTabHeaders.Left = 0;
                panelTabHeaders.Width = Width;
                panelTabContainer.Height = Height - Mirilix.Framework.Constants.TAB_HEADER_SIZE;
                panelTabContainer.Top = Mirilix.Framework.Constants.TAB_HEADER_SIZE;
                panelTabContainer.Left = 0;
                panelTabContainer.Width = Width;
            }
            else
            {
                panelTabHeaders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                panelTabHeaders.Height = Height;
                panelTabHeaders.Top = 0;
                panelTabHeaders.Left = 0;
                panelTabHeaders.Width = Mirilix.Framework.Constants.TAB_HEADER_SIZE;
                panelTabContainer.Height = Height;
                panelTabContainer.Top = 0;
                panelTabContainer.Left = Mirilix.Framework.Constants.TAB_HEADER_SIZE;
                panelTabContainer.Width = Width - Mirilix.Framework.Constants.TAB_HEADER_SIZE;
            }

            UpdateHeaders();

            // If active tab gets set before the panel finished loading, then he control might not be visible
            if (m_oActiveTab != null && !m_oActiveTab.Visible)
            {
                m_oActiveTab.Visible = true;
            }

            // Without this a worn out tab will just get stuck on the screen
            Refresh();
        }

        private void DockPanel_Resize(object sender, EventArgs e)
        {
            UpdateHeaders();
        }

        /// <summary>
        /// Draws a 2-pixel accent line on the strip edge that faces the content: along the bottom,
        /// or down the right side for a Bottom parent dock.
        /// </summary>
        private void panelTabHeaders_Paint(object sender, PaintEventArgs e)
        {
            int nWidth = panelTabHeaders.Width;
            int nHeight = panelTabHeaders.Height;
            Pen oPen = new Pen(BBTheme.Theme.MirilixBlueColor, 2);

            if (ParentDock == DockStyle.Bottom)
            {
                e.Graphics.DrawLine(oPen, nWidth - 1, 0, nWidth - 1, nHeight);
            }
            else
            {
                e.Graphics.DrawLine(oPen, 0, nHeight - 1, nWidth, nHeight - 1);
            }

            oPen.Dispose();
        }

        public void DoBottomButtonsClicked(bool v)
        {
            // Do nothing, this only applies to Search.
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 225 by 500 panel with a 32-pixel header strip above the container.
        /// DockPanel_Load recomputes these positions from TAB_HEADER_SIZE.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTabHeaders = new System.Windows.Forms.Panel();
            this.panelTabContainer = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelTabHeaders
            // 
            this.panelTabHeaders.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelTabHeaders.Location = new System.Drawing.Point(0, 0);
            this.panelTabHeaders.Name = "panelTabHeaders";
            this.panelTabHeaders.Size = new System.Drawing.Size(225, 32);
            this.panelTabHeaders.TabIndex = 0;
            this.panelTabHeaders.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTabHeaders_Paint);
            // 
            // panelTabContainer
            // 
            this.panelTabContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelTabContainer.BackColor = System.Drawing.Color.White;
            this.panelTabContainer.Location = new System.Drawing.Point(0, 32);
            this.panelTabContainer.Name = "panelTabContainer";
            this.panelTabContainer.Size = new System.Drawing.Size(225, 468);
            this.panelTabContainer.TabIndex = 1;
            // 
            // DockPanelLt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelTabContainer);
            this.Controls.Add(this.panelTabHeaders);
            this.Name = "DockPanelLt";
            this.Size = new System.Drawing.Size(225, 500);
            this.Load += new System.EventHandler(this.DockPanel_Load);
            this.Resize += new System.EventHandler(this.DockPanel_Resize);
            this.ResumeLayout(false);
        }
    }
}
