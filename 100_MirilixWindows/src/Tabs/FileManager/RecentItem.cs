using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using DMSManager = Mirilix.Framework.DMS.DMSManager;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls;

using System.IO;

namespace Mirilix.Windows.Tabs.FileManager
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// A RecenItem object represents a single RecentItem inside the fileManager
    /// </summary>
    public abstract class RecentItem : BaseItem
    {
        public const int FOLDER_INDENT = 0;
        /// <summary>
        /// File rows are indented by a scaled 28 units, while folder rows get no indent.
        /// </summary>
        public static readonly int FILE_INDENT = FormsUtil.ScaleUIHiRes(28);

        protected RecentDbItem m_oDbItem;

        public RecentItem(IWinDMSManager dmsManager) : base(dmsManager)
        {
            this.m_oDbItem = null;
        }

        public virtual string NameSimple
        {
            get
            {
                string name = this.Name;
                // A null name is returned as is, so callers that search on NameSimple must handle
                // null.
                if (name == null) return name;

                string path = this.Path;

                // In theory we want to use the DMS manager for GetFileName() here.
                // But NameSimple isn't only used for presentation; it's also used in searches.
                string fullPath = StudioPathString.Combine(path, name);

                // Studio project paths are checked first, so a path that validates as a Studio
                // path never reaches the DMS checks below.
                if (StudioPathString.Validate(fullPath))
                    return System.IO.Path.GetFileName(StudioPathString.FromString(fullPath).ToString());

                if (DMSManager.IsProjectWise(path))
                    return System.IO.Path.GetFileNameWithoutExtension(name);

                return name;
            }
        }

        public override string FullPathSimple
        {
            get
            {
                string path = this.Path;
                string name = this.Name;

                // When there is no name, the path alone is returned, and that path may itself be
                // null.
                if (name == null)
                    return path == null ? null : path;

                if (path == null)
                    return name;

                var fullPath = StudioPathString.Combine(path, name);

                if (StudioPathString.Validate(fullPath))
                    return StudioPathString.FromString(fullPath).ToString();

                // ProjectWise entries are shown without their extension, and the combined full
                // path drops it as well, so it matches what NameSimple returns.
                if (DMSManager.IsProjectWise(path))
                    return System.IO.Path.Combine(path, System.IO.Path.GetFileNameWithoutExtension(name));

                // don't apply IO.Path transformations to path that stand a chance of being SharePoint.
                if (DMSManager.IsSharePoint(path))
                    return path + "/" + name;

                return System.IO.Path.Combine(path, name);
            }
        }

        protected override void OnMouseSelect(object sender, MouseEventArgs e)
        {
            // Passing a null bool leaves the reopen option to LoadRecent.
            Revu.Application.RecentFileManager.LoadRecent(this, default(bool?));
        }

        /// <summary>
        /// A file row: the icon indented as a file, then the simple name up to pTextRight, bold while the file is open.
        /// </summary>
        protected void DrawFile(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, int pTextRight)
        {
            DrawBackgroundFill(pGraphics);

            Size lIconSize = FormsUtil.ImageScalingSize;
            int lIconX = FILE_INDENT + FormsUtil.ScaleUIHiRes(16);
            pGraphics.DrawImage(RecentItemFile.ICON_PDF, new Rectangle(new Point(lIconX, pOffset + (pRowHeight - lIconSize.Height) / 2), lIconSize));

            int lTextX = lIconX + lIconSize.Width + FormsUtil.ScaleUIHiRes(2);
            int lTextWidth = pTextRight - lTextX - FormsUtil.ScaleUIHiRes(4);
            if (lTextWidth > 0)
            {
                Font lFont = Redline.Core.Documents[FullPath] != null ? pFontBold : pFont;
                const TextFormatFlags lFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                                               | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                TextRenderer.DrawText(pGraphics, NameSimple, lFont, new Rectangle(lTextX, m_rBounds.Y, lTextWidth, m_rBounds.Height), Theme.PrimaryTextColor, lFlags);
            }
        }

        /// <summary>
        /// The menu of a file row: open the file again, or take it off the list.
        /// </summary>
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

        protected void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oContextMenu = null;
            m_oContextMenuClosed = DateTime.Now;
            Redline.Core.DockTabs["File Manager"].Refresh();
        }

        private void MenuItemOpen(object sender, EventArgs e)
        {
            OnMouseSelect(sender, null);
        }

        /// <summary>
        /// Takes the row off the list; a pinned file, folder or category is unpinned, a group of recent files loses its
        /// files.
        /// </summary>
        protected void MenuItemRemove(object sender, EventArgs e)
        {
            Revu.Application.RecentFileManager.RemoveItem(this);
        }

        /// <summary>
        /// The click handler of the row's open entry: opens the row's file through the DMS manager.
        /// </summary>
        public static System.EventHandler MenuItemOpenFile(RecentItem pItem, IWinDMSManager pDMSManager)
        {
            return (sender, e) =>
            {
                DradeZa.Documents.DocumentOpenResultEnu openResult;
                pDMSManager.Open(pItem.FullPath, false, true, out openResult);
            };
        }
    }
}
