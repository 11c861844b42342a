using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.FileManager
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// A collapsible group of the file manager's rows: the recent files of one folder, or the files pinned to a folder
    /// or to a category of the recent files database. A category is known by its name, a folder by its path. A pinned
    /// group keeps its open state in the database item.
    /// </summary>
    public class RecentItemFolder : RecentItem
    {
        private readonly string m_sPath;
        private readonly bool m_bCategory;
        private bool m_bOpen;
        private List<RecentItem> m_oSubItems;

        public RecentItemFolder(string pPath, bool pCategory, IShowMessage pMessageManager, IWinDMSManager pDMSManager) : base(pDMSManager)
        {
            m_sPath = pPath;
            m_bCategory = pCategory;
            m_bOpen = true;
            m_oSubItems = new List<RecentItem>();
        }

        public RecentItemFolder(PinnedFileOrFolderDbItem pPinnedFolder, bool pCategory, IShowMessage pMessageManager, IWinDMSManager pDMSManager)
            : this(pPinnedFolder?.Path, pCategory, pMessageManager, pDMSManager)
        {
            m_oDbItem = pPinnedFolder;
        }

        /// <summary>
        /// The pinned folder or category the group shows; null for a group of recent files.
        /// </summary>
        public PinnedFileOrFolderDbItem PinnedFolder
        {
            get { return m_oDbItem as PinnedFileOrFolderDbItem; }
        }

        /// <summary>
        /// A pinned group's open state is its database item's; a group of recent files keeps its own.
        /// </summary>
        public bool Open
        {
            get { return PinnedFolder != null ? !PinnedFolder.IsClosed : m_bOpen; }
            set { SetOpen(value); }
        }

        /// <summary>
        /// The category's name; a folder has none.
        /// </summary>
        public override string Name
        {
            get { return m_bCategory ? m_sPath : string.Empty; }
        }

        /// <summary>
        /// The folder's path; a category has none.
        /// </summary>
        public override string Path
        {
            get { return m_bCategory ? string.Empty : m_sPath; }
        }

        /// <summary>
        /// Returns a new array on each call, so callers cannot change the group through it.
        /// </summary>
        public RecentItem[] SubItems
        {
            get { return m_oSubItems.ToArray(); }
        }

        public void Add(RecentItem pRecentItem)
        {
            m_oSubItems.Add(pRecentItem);
        }

        /// <summary>
        /// Orders the rows by name.
        /// </summary>
        public void Sort()
        {
            m_oSubItems = m_oSubItems.OrderBy(ri => ri.Name).ToList();
        }

        /// <summary>
        /// The header row (collapse arrow, folder icon, the category's name or the folder's path), then the rows when
        /// the group is open. Returns the height drawn.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                DrawBackgroundFill(pGraphics);

                Rectangle lCollapseRect = ExtendedGraphics.DrawCollapseButton(pGraphics, m_rBounds, !Open, DrawingJustificationEnu.Left);

                Size lIconSize = FormsUtil.ImageScalingSize;
                int lIconX = lCollapseRect.Right + FormsUtil.ScaleUIHiRes(5);
                pGraphics.DrawImage(BBTheme.Theme.Images.Folder, new Rectangle(new Point(lIconX, pOffset + (pRowHeight - lIconSize.Height) / 2), lIconSize));

                int lTextX = lIconX + lIconSize.Width + FormsUtil.ScaleUIHiRes(2);
                int lTextWidth = m_rBounds.Width - lTextX - FormsUtil.ScaleUIHiRes(4);
                if (lTextWidth > 0)
                {
                    const TextFormatFlags lFlags = TextFormatFlags.PathEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                                                   | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                    TextRenderer.DrawText(pGraphics, m_sPath, pFontBold, new Rectangle(lTextX, m_rBounds.Y, lTextWidth, m_rBounds.Height), Theme.PrimaryTextColor, lFlags);
                }
            }

            int lHeight = pRowHeight;
            if (Open)
            {
                foreach (RecentItem lItem in m_oSubItems)
                {
                    lHeight += lItem.Draw(pGraphics, pFont, pFontBold, pOffset + lHeight, pRowHeight, pDrawRect);
                }
            }
            return lHeight;
        }

        public override bool CheckMouseOverChanged(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset)
        {
            bool lUpdate = false;
            if (Open)
            {
                foreach (RecentItem lItem in m_oSubItems)
                {
                    lUpdate |= lItem.CheckMouseOverChanged(pPanel, pMousePosition, pScrollOffset);
                }
            }
            return base.CheckMouseOverChanged(pPanel, pMousePosition, pScrollOffset) || lUpdate;
        }

        public override bool MouseDrag(Control pControl, MouseEventArgs e, int pScrollOffset)
        {
            bool lStartDrag = false;
            if (Open)
            {
                foreach (RecentItem lItem in m_oSubItems)
                {
                    lStartDrag |= lItem.MouseDrag(pControl, e, pScrollOffset);
                }
            }
            return lStartDrag;
        }

        public override void ShowToolTip(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset, bool pClearActivate)
        {
            if (Open)
            {
                foreach (RecentItem lItem in m_oSubItems)
                {
                    lItem.ShowToolTip(pPanel, pMousePosition, pScrollOffset, pClearActivate);
                }
            }
        }

        /// <summary>
        /// A left click on the header opens or closes the group, a right click shows its menu; other clicks go to the
        /// rows while the group is open.
        /// </summary>
        public override bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset)
        {
            Point lMousePt = new Point(e.X, e.Y + pScrollOffset);
            if (m_rBounds.Contains(lMousePt))
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        SetOpen(!Open);
                        return true;
                    case MouseButtons.Right:
                        ShowContextMenu(sender, e, pScrollOffset);
                        return true;
                }
                return false;
            }
            if (Open)
            {
                foreach (RecentItem lItem in m_oSubItems)
                {
                    if (lItem.CheckMouseUp(sender, e, pScrollOffset))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            List<ToolStripItem> lMenuItems = new List<ToolStripItem>();
            if (Open)
            {
                lMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCollapse, "Collapse", MenuItemCollapse));
            }
            else
            {
                lMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrExpand, "Expand", MenuItemExpand));
            }
            lMenuItems.Add(new NorraReltripSeparator());
            lMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrRemoveFromList, "Delete", MenuItemRemove));

            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(lMenuItems.ToArray());
            m_oContextMenu.Closed += ContextMenu_Closed;
            m_oContextMenu.Show(sender as Control, new Point(FormsUtil.ScaleUIHiRes(32), m_rBounds.Bottom - pScrollOffset));
        }

        public override void CloseContextMenus()
        {
            base.CloseContextMenus();
            if (Open)
            {
                foreach (RecentItem lItem in m_oSubItems)
                {
                    lItem.CloseContextMenus();
                }
            }
        }

        private void SetOpen(bool pOpen)
        {
            if (PinnedFolder != null)
            {
                PinnedFolder.IsClosed = !pOpen;
            }
            else
            {
                m_bOpen = pOpen;
            }
        }

        private void MenuItemCollapse(object sender, EventArgs e)
        {
            SetOpen(false);
            Redline.Core.DockTabs["File Manager"].Refresh();
        }

        private void MenuItemExpand(object sender, EventArgs e)
        {
            SetOpen(true);
            Redline.Core.DockTabs["File Manager"].Refresh();
        }
    }
}
