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
    /// A row of the file manager's recent files: one file of the recent files database. Its name is drawn bold while
    /// the file is open; a left click opens it again, a right click offers to open it or take it off the list.
    /// </summary>
    public class RecentItemFile : RecentItem
    {
        /// <summary>
        /// Read from the current theme on each access, so it follows theme changes.
        /// </summary>
        public static Image ICON_PDF
        {
            get { return BBTheme.Theme.Images.PDF; }
        }

        public RecentItemFile(RecentFileDbItem pRecentFile, IShowMessage pMessageManager, IWinDMSManager pDMSManager) : base(pDMSManager)
        {
            m_oDbItem = pRecentFile;
        }

        public RecentFileDbItem RecentFile
        {
            get { return m_oDbItem as RecentFileDbItem; }
        }

        public override string Path
        {
            get { return RecentFile?.Path; }
        }

        public override string Name
        {
            get { return RecentFile?.FileName; }
        }

        /// <summary>
        /// One row: the icon indented as a file, then the simple name, bold while the file is open.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                DrawBackgroundFill(pGraphics);

                Image lIcon = ICON_PDF;
                Size lIconSize = FormsUtil.ImageScalingSize;
                int lIconX = FILE_INDENT + FormsUtil.ScaleUIHiRes(16);
                pGraphics.DrawImage(lIcon, new Rectangle(new Point(lIconX, pOffset + (pRowHeight - lIconSize.Height) / 2), lIconSize));

                int lTextX = lIconX + lIconSize.Width + FormsUtil.ScaleUIHiRes(2);
                int lTextWidth = m_rBounds.Width - lTextX - FormsUtil.ScaleUIHiRes(4) - m_oButtons.Count * ItemButton.BUTTON_H_OFFSET;
                if (lTextWidth > 0)
                {
                    Font lFont = Redline.Core.Documents[FullPath] != null ? pFontBold : pFont;
                    const TextFormatFlags lFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                                                   | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                    TextRenderer.DrawText(pGraphics, NameSimple, lFont, new Rectangle(lTextX, m_rBounds.Y, lTextWidth, m_rBounds.Height), Theme.PrimaryTextColor, lFlags);
                }

                if (m_bMouseOver || m_oContextMenu != null)
                {
                    for (int i = 0; i < m_oButtons.Count; ++i)
                    {
                        m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET, pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
                    }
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
