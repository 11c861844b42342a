using System.Drawing;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.FileManager
{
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
                DrawFile(pGraphics, pFont, pFontBold, pOffset, pRowHeight, m_rBounds.Width - m_oButtons.Count * ItemButton.BUTTON_H_OFFSET);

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
    }
}
