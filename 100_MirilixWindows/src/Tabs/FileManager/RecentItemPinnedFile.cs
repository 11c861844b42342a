using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.FileManager
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// A row of the file manager's pinned files: one file pinned to a folder or a category of the recent files
    /// database, drawn with the pinned mark. A left click opens it, a right click offers to open or unpin it.
    /// </summary>
    public class RecentItemPinnedFile : RecentItem
    {
        public RecentItemPinnedFile(PinnedFileOrFolderDbItem pPinnedFile, IShowMessage pMessageManager, IWinDMSManager pDMSManager) : base(pDMSManager)
        {
            m_oDbItem = pPinnedFile;
        }

        public PinnedFileOrFolderDbItem PinnedFile
        {
            get { return m_oDbItem as PinnedFileOrFolderDbItem; }
        }

        public override string Path
        {
            get { return PinnedFile?.Path; }
        }

        public override string Name
        {
            get { return PinnedFile?.FileName; }
        }

        /// <summary>
        /// One row: the icon indented as a file, the simple name (bold while the file is open) and the pinned mark at
        /// the right.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                DrawBackgroundFill(pGraphics);

                Size lIconSize = FormsUtil.ImageScalingSize;
                int lIconX = FILE_INDENT + FormsUtil.ScaleUIHiRes(16);
                pGraphics.DrawImage(RecentItemFile.ICON_PDF, new Rectangle(new Point(lIconX, pOffset + (pRowHeight - lIconSize.Height) / 2), lIconSize));

                Image lPinned = BBTheme.Theme.Images.Pinned;
                int lPinnedX = pDrawRect.Width - ItemButton.BUTTON_H_OFFSET;
                pGraphics.DrawImage(lPinned, new Rectangle(new Point(lPinnedX, pOffset + (pRowHeight - lIconSize.Height) / 2), lIconSize));

                int lTextX = lIconX + lIconSize.Width + FormsUtil.ScaleUIHiRes(2);
                int lTextWidth = lPinnedX - lTextX - FormsUtil.ScaleUIHiRes(4);
                if (lTextWidth > 0)
                {
                    Font lFont = Redline.Core.Documents[FullPath] != null ? pFontBold : pFont;
                    const TextFormatFlags lFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                                                   | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                    TextRenderer.DrawText(pGraphics, NameSimple, lFont, new Rectangle(lTextX, m_rBounds.Y, lTextWidth, m_rBounds.Height), Theme.PrimaryTextColor, lFlags);
                }
            }
            return pRowHeight;
        }

        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            List<ToolStripItem> lMenuItems = new List<ToolStripItem>();
            lMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrOpen, "Open", MenuItemOpen));
            lMenuItems.Add(new NorraReltripSeparator());
            lMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrRemoveFromList, "Delete", MenuItemRemove));

            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(lMenuItems.ToArray());
            m_oContextMenu.Closed += ContextMenu_Closed;
            m_oContextMenu.Show(sender as Control, new Point(e.X, m_rBounds.Bottom - pScrollOffset));
        }

        private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oContextMenu = null;
            m_oContextMenuClosed = DateTime.Now;
            Redline.Core.DockTabs["File Manager"].Refresh();
        }

        private void MenuItemOpen(object sender, EventArgs e)
        {
            Revu.Application.RecentFileManager.LoadRecent(this, default(bool?));
        }

        private void MenuItemRemove(object sender, EventArgs e)
        {
            Revu.Application.RecentFileManager.RemoveItem(this);
        }
    }
}
