namespace Mirilix.Windows.Tabs.ToolChest
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.UI.Support;
    using Mirilix.Windows.View.Input;

    /// <summary>
    /// Drop-down that shows the items of one tool set outside the tool chest tab. The items are
    /// laid out in a grid at their flyout locations and drawn and hit-tested through the tool set
    /// view's flyout methods.
    /// </summary>
    public class ToolSetFlyoutDropDown : ToolStripDropDown
    {
        private readonly int FLYOUT_WIDTH = FormsUtil.ScaleUIHiRes(128);

        private readonly DockTabToolChest m_oDockTabToolChest;
        private readonly InputManager _inputManager;
        private readonly FlyoutPanel m_oPanel;
        private readonly ToolStripControlHost m_oHost;
        private ToolChestView m_oToolChestView;
        private int m_iItemSize;
        private int m_iItemSpacing;
        private int m_iMaxHeight;
        private DateTime m_oClosedTime;

        public ToolSetFlyoutDropDown(DockTabToolChest pDockTabToolChest, ToolChestView pToolChestView, InputManager inputManager)
        {
            m_oDockTabToolChest = pDockTabToolChest;
            m_oToolChestView = pToolChestView;
            _inputManager = inputManager;
            m_oClosedTime = DateTime.MinValue;

            m_oPanel = new FlyoutPanel();
            m_oPanel.AutoScroll = true;
            m_oPanel.Paint += Panel_Paint;
            m_oPanel.MouseMove += Panel_MouseMove;
            m_oPanel.MouseUp += Panel_MouseUp;
            m_oPanel.MouseLeave += Panel_MouseLeave;

            m_oHost = new ToolStripControlHost(m_oPanel);
            m_oHost.Padding = Padding.Empty;
            m_oHost.Margin = Padding.Empty;
            m_oHost.AutoSize = false;

            this.DropShadowEnabled = false;
            this.Padding = Padding.Empty;
            this.Margin = Padding.Empty;
            this.Items.Add(m_oHost);
            this.BackColor = Revu.Application.Theme.UIBackgroundColor;
            m_oPanel.BackColor = Revu.Application.Theme.UIBackgroundColor;
        }

        /// <summary>
        /// Shows the items of the given tool set at the given item size; the items are placed in
        /// rows of the flyout width and the height is limited to pMaxHeight (the rest scrolls).
        /// Returns the height the flyout takes.
        /// </summary>
        public int SetToolChestView(ToolChestView pToolChestView, int pItemSize, int pItemSpacing, int pMaxHeight)
        {
            m_oToolChestView = pToolChestView;
            m_iItemSize = pItemSize;
            m_iItemSpacing = pItemSpacing;
            m_iMaxHeight = pMaxHeight;

            int lCellSize = pItemSize + (pItemSpacing * 2);
            int lColumns = Math.Max(1, FLYOUT_WIDTH / Math.Max(1, lCellSize));
            int lCount = 0;
            foreach (ToolChestRow lRow in pToolChestView.Rows)
            {
                foreach (ToolChestItem lItem in lRow.Items)
                {
                    lItem.SetFlyoutLocation(new BBPoint(((lCount % lColumns) * lCellSize) + pItemSpacing,
                                                        ((lCount / lColumns) * lCellSize) + pItemSpacing));
                    lCount++;
                }
            }

            int lRows = Math.Max(1, (lCount + lColumns - 1) / lColumns);
            int lFullHeight = lRows * lCellSize;
            int lHeight = pMaxHeight > 0 ? Math.Min(lFullHeight, pMaxHeight) : lFullHeight;
            int lWidth = lColumns * lCellSize;

            m_oPanel.AutoScrollMinSize = new Size(lWidth, lFullHeight);
            m_oPanel.Size = new Size(lFullHeight > lHeight ? lWidth + SystemInformation.VerticalScrollBarWidth : lWidth, lHeight);
            m_oHost.Size = m_oPanel.Size;
            this.Size = m_oPanel.Size;
            m_oPanel.Invalidate();
            return lHeight;
        }

        /// <summary>
        /// Whether enough time has passed since the flyout closed for it to open again, so the
        /// click that closed it does not open it at once.
        /// </summary>
        public bool ClosedDelayTime()
        {
            return (DateTime.Now - m_oClosedTime).TotalMilliseconds > SystemInformation.DoubleClickTime;
        }

        /// <summary>
        /// Lays the items out again after the tool set changed and repaints them.
        /// </summary>
        public void ResetContext()
        {
            if (m_oToolChestView != null)
            {
                SetToolChestView(m_oToolChestView, m_iItemSize, m_iItemSpacing, m_iMaxHeight);
            }
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            m_oClosedTime = DateTime.Now;
            base.OnClosed(e);
        }

        private BBPoint ToItemPoint(Point pLocation)
        {
            return new BBPoint(pLocation.X - m_oPanel.AutoScrollPosition.X, pLocation.Y - m_oPanel.AutoScrollPosition.Y);
        }

        private void Panel_Paint(object sender, PaintEventArgs e)
        {
            if (m_oToolChestView == null)
                return;

            e.Graphics.TranslateTransform(m_oPanel.AutoScrollPosition.X, m_oPanel.AutoScrollPosition.Y);
            m_oToolChestView.DrawFlyout(e.Graphics);
        }

        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_oToolChestView == null)
                return;

            m_oToolChestView.SelectItemFlyout(ToItemPoint(e.Location), true);
            m_oPanel.Invalidate();
        }

        private void Panel_MouseLeave(object sender, EventArgs e)
        {
            m_oPanel.Invalidate();
        }

        private void Panel_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_oToolChestView == null || e.Button != MouseButtons.Left)
                return;

            ToolChestItem lItem = m_oDockTabToolChest.SelectItemFlyout(m_oToolChestView, ToItemPoint(e.Location), false, true);
            m_oPanel.Invalidate();
            if (lItem != null)
            {
                this.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
        }

        private class FlyoutPanel : Panel
        {
            public FlyoutPanel()
            {
                this.DoubleBuffered = true;
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            }
        }
    }
}
