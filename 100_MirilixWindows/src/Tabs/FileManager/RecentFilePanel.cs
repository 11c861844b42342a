using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Windows.Recents;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// The scrolling panel of the file manager tab: draws its recent file sections one under the
    /// other (pinned folders, pinned categories, recent files) and passes the mouse to them with
    /// the scroll offset, so each section works in content coordinates.
    /// </summary>
    internal class RecentFilePanel : UserControl, IItemPreviewContainer
    {
        private const string KEY_PINNED_FOLDERS = "PinnedFolders";
        private const string KEY_PINNED_CATEGORIES = "PinnedCategories";
        private const string KEY_RECENT = "Recent";

        private readonly VScrollBar m_oScrollBar;
        private readonly ToolTip m_oToolTip;
        private readonly List<RecentFileSection> m_oSections;
        private readonly RecentFileSection m_oPinnedFolders;
        private readonly RecentFileSection m_oPinnedCategories;
        private readonly RecentFileSection m_oRecent;
        private Font m_oBoldFont;

        public RecentFilePanel()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            this.AllowDrop = true;

            m_oScrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
            m_oScrollBar.ValueChanged += (sender, e) => Invalidate();
            this.Controls.Add(m_oScrollBar);

            m_oToolTip = new ToolTip();

            m_oPinnedFolders = new RecentFileSection(this, RecentFileSection.SectionTypeEnum.PinnedFolders, RecentFileSortType.byFolder, CoreLoc.Translated.StrPinned, true);
            m_oPinnedCategories = new RecentFileSection(this, RecentFileSection.SectionTypeEnum.PinnedCategories, RecentFileSortType.byFolder, CoreLoc.Translated.StrPinnedCategory, true);
            m_oRecent = new RecentFileSection(this, RecentFileSection.SectionTypeEnum.Recent, RecentFileSortType.byDate, CoreLoc.Translated.StrRecents, true);
            m_oSections = new List<RecentFileSection> { m_oPinnedFolders, m_oPinnedCategories, m_oRecent };
        }

        /// <summary>
        /// The width the visible scroll bar takes from the panel; 0 while everything fits.
        /// </summary>
        public int GetScrollBarWidth()
        {
            return m_oScrollBar.Visible ? m_oScrollBar.Width : 0;
        }

        /// <summary>
        /// The panel's font in bold, for the rows' bold parts.
        /// </summary>
        public Font BoldFont
        {
            get
            {
                if (m_oBoldFont == null)
                {
                    m_oBoldFont = new Font(this.Font, FontStyle.Bold);
                }
                return m_oBoldFont;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            m_oBoldFont?.Dispose();
            m_oBoldFont = null;
        }

        private int ScrollOffset
        {
            get { return m_oScrollBar.Visible ? m_oScrollBar.Value : 0; }
        }

        internal void LoadUserSettings(XElement pXel)
        {
            m_oPinnedFolders.LoadUserSettings(pXel.Element(KEY_PINNED_FOLDERS));
            m_oPinnedCategories.LoadUserSettings(pXel.Element(KEY_PINNED_CATEGORIES));
            m_oRecent.LoadUserSettings(pXel.Element(KEY_RECENT));
        }

        internal void SaveUserSettings(XmlWriter pXmlWriter)
        {
            SaveSection(pXmlWriter, KEY_PINNED_FOLDERS, m_oPinnedFolders);
            SaveSection(pXmlWriter, KEY_PINNED_CATEGORIES, m_oPinnedCategories);
            SaveSection(pXmlWriter, KEY_RECENT, m_oRecent);
        }

        private static void SaveSection(XmlWriter pXmlWriter, string pKey, RecentFileSection pSection)
        {
            pXmlWriter.WriteStartElement(pKey);
            pSection.SaveUserSettings(pXmlWriter);
            pXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Closes the menus of the sections and their rows and hides the tool tip.
        /// </summary>
        internal void CloseContextMenus()
        {
            m_oToolTip.Hide(this);
            m_oSections.ForEach(section => section.CloseContextMenus());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int scrollOffset = ScrollOffset;
            Rectangle drawRect = new Rectangle(0, scrollOffset, this.ClientSize.Width - GetScrollBarWidth(), this.ClientSize.Height);

            // Each section is drawn at its offset in content coordinates; its height is known
            // after its draw.
            int offset = 0;
            foreach (RecentFileSection section in m_oSections)
            {
                section.Draw(e.Graphics, offset, drawRect);
                offset += section.Height;
            }

            UpdateScrollBar(offset);
        }

        private void UpdateScrollBar(int pContentHeight)
        {
            bool needed = pContentHeight > this.ClientSize.Height;
            if (needed)
            {
                m_oScrollBar.Maximum = pContentHeight;
                m_oScrollBar.LargeChange = Math.Max(1, this.ClientSize.Height);
                m_oScrollBar.SmallChange = Math.Max(1, RecentFileSection.ROW_HEIGHT);
                if (m_oScrollBar.Value > pContentHeight - m_oScrollBar.LargeChange + 1)
                {
                    m_oScrollBar.Value = Math.Max(0, pContentHeight - m_oScrollBar.LargeChange + 1);
                }
            }
            if (m_oScrollBar.Visible != needed)
            {
                m_oScrollBar.Visible = needed;
                Invalidate();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_oScrollBar.Visible)
            {
                int value = m_oScrollBar.Value - Math.Sign(e.Delta) * m_oScrollBar.SmallChange * SystemInformation.MouseWheelScrollLines;
                m_oScrollBar.Value = Math.Max(m_oScrollBar.Minimum, Math.Min(value, m_oScrollBar.Maximum - m_oScrollBar.LargeChange + 1));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_oSections.ForEach(section => section.MouseDown(e, ScrollOffset));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            foreach (RecentFileSection section in m_oSections)
            {
                section.MouseUp(e, ScrollOffset);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                m_oSections.ForEach(section => section.MouseDrag(this, e, ScrollOffset));
            }
            else
            {
                m_oSections.ForEach(section => section.MouseMove(this, e, ScrollOffset));
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            Point mousePosition = this.PointToClient(Control.MousePosition);
            m_oSections.ForEach(section => section.MouseHover(e, this, mousePosition, ScrollOffset));
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null)
            {
                return;
            }

            // The files are pinned to the section (or category) under the drop point.
            Point client = this.PointToClient(new Point(e.X, e.Y));
            Point location = new Point(client.X, client.Y + ScrollOffset);
            int offset = 0;
            foreach (RecentFileSection section in m_oSections)
            {
                if (location.Y >= offset && location.Y < offset + section.Height)
                {
                    section.PinFiles(files, location);
                    break;
                }
                offset += section.Height;
            }
            Invalidate();
        }

        #region IItemPreviewContainer

        public bool EnableArrowKeyEvents
        {
            get { return false; }
        }

        public void SelectionChanged(object sender, bool pSelected)
        {
            Invalidate();
        }

        public void ShowToolTip(IBaseItem pBaseItem)
        {
            Point showPoint = pBaseItem.GetToolTipShowPoint(ScrollOffset);
            m_oToolTip.Show(pBaseItem.FullPathSimple, this, showPoint);
        }

        public void ShowToolTip(string pText, Point pShowPosition)
        {
            m_oToolTip.Show(pText, this, pShowPosition);
        }

        public void DoMouseMove()
        {
            m_oToolTip.Hide(this);
        }

        public void DoKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        public void DoKeyUp(KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        public void PreviewMouseEnter()
        {
            m_oToolTip.Hide(this);
        }

        public void PreviewMouseLeave()
        {
            Invalidate();
        }

        #endregion
    }
}
