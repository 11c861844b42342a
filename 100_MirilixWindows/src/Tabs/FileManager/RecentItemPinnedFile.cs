using System.Drawing;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.FileManager
{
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
                int lPinnedX = pDrawRect.Width - ItemButton.BUTTON_H_OFFSET;
                DrawFile(pGraphics, pFont, pFontBold, pOffset, pRowHeight, lPinnedX);

                Size lIconSize = FormsUtil.ImageScalingSize;
                Image lPinned = BBTheme.Theme.Images.Pinned;
                pGraphics.DrawImage(lPinned, new Rectangle(new Point(lPinnedX, pOffset + (pRowHeight - lIconSize.Height) / 2), lIconSize));
            }
            return pRowHeight;
        }
    }
}
