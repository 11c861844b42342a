using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// The file manager's explorer list: the rows of one folder (its subfolders, then its files in
    /// the order ExplorerItemFile.SORT_BY and SORT_DIRECTION give) or of one server (its shared
    /// folders). A click on a folder or share row goes into it; rows pass their buttons and menus
    /// the mouse with the scroll offset, as the recent file panel does.
    /// </summary>
    public class ExplorerPanel : UserControl, IItemPreviewContainer
    {
        /// <summary>
        /// What the file rows are ordered by (and which column they show beside the name).
        /// </summary>
        public enum FileSortType
        {
            Name,
            Type,
            Size,
            Date
        }

        private static readonly int ROW_HEIGHT = Mirilix.Core.Utilities.UI.Support.FormsUtil.ScaleUIHiRes(26);

        private readonly IShowMessage m_oMessageManager;
        private readonly IWinDMSManager m_oDMSManager;
        private readonly VScrollBar m_oScrollBar;
        private readonly ToolTip m_oToolTip;
        private readonly List<ExplorerItem> m_oItems = new List<ExplorerItem>();
        private string m_sPath;
        private Font m_oBoldFont;

        public ExplorerPanel(IShowMessage pMessageManager, IWinDMSManager pDMSManager)
        {
            m_oMessageManager = pMessageManager;
            m_oDMSManager = pDMSManager;

            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);

            m_oScrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
            m_oScrollBar.ValueChanged += (sender, e) => Invalidate();
            this.Controls.Add(m_oScrollBar);

            m_oToolTip = new ToolTip();
        }

        /// <summary>
        /// The folder or server the list shows.
        /// </summary>
        public string Path => m_sPath;

        /// <summary>
        /// The rows shown, in their order.
        /// </summary>
        public IList<ExplorerItem> Items => m_oItems.AsReadOnly();

        /// <summary>
        /// Shows the rows of a folder, or the shared folders of a server (a path \\server); with
        /// pRefresh the list is drawn again at once.
        /// </summary>
        public void SetPath(string pPath, bool pRefresh)
        {
            m_sPath = pPath;
            LoadItems();
            if (m_oScrollBar.Visible)
                m_oScrollBar.Value = 0;
            if (pRefresh)
                Invalidate();
        }

        /// <summary>
        /// Reads the folder again, keeping the selected rows selected, and draws the list again.
        /// </summary>
        public void RefreshDisplay()
        {
            HashSet<string> selected = new HashSet<string>(m_oItems.Where(item => item.Selected).Select(item => item.FullPath), StringComparer.OrdinalIgnoreCase);
            LoadItems();
            foreach (ExplorerItem item in m_oItems)
                item.Selected = selected.Contains(item.FullPath);
            Invalidate();
        }

        private void LoadItems()
        {
            m_oItems.Clear();
            if (string.IsNullOrEmpty(m_sPath))
                return;

            string server = ServerOf(m_sPath);
            if (server != null)
            {
                foreach (string share in GetShares(server))
                    m_oItems.Add(new ExplorerItemShare(this, server, share, m_oDMSManager));
                return;
            }

            DirectoryInfo directory = new DirectoryInfo(m_sPath);
            if (!directory.Exists)
                return;

            List<ExplorerItemFolder> folders = directory.GetDirectories()
                .Where(info => (info.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                .Select(info => new ExplorerItemFolder(this, info, m_oMessageManager, m_oDMSManager)).ToList();
            folders.Sort();
            List<ExplorerItemFile> files = directory.GetFiles()
                .Where(info => (info.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                .Select(info => new ExplorerItemFile(this, info, m_oMessageManager, m_oDMSManager)).ToList();
            files.Sort();

            m_oItems.AddRange(folders);
            m_oItems.AddRange(files);
        }

        /// <summary>
        /// The server of a path that names a server alone (\\server), else null.
        /// </summary>
        private static string ServerOf(string pPath)
        {
            if (!pPath.StartsWith(@"\\"))
                return null;
            string rest = pPath.Substring(2).TrimEnd('\\');
            return rest.Length > 0 && rest.IndexOf('\\') < 0 ? rest : null;
        }

        /// <summary>
        /// The disk shares of a server that are not hidden (administrative shares end in $);
        /// none when the server cannot be asked.
        /// </summary>
        private static List<string> GetShares(string pServer)
        {
            List<string> shares = new List<string>();
            IntPtr buffer = IntPtr.Zero;
            try
            {
                int resume = 0;
                int entriesRead, totalEntries;
                if (Netapi32.NetShareEnum(pServer, 1, out buffer, -1, out entriesRead, out totalEntries, ref resume) != Netapi32.NO_ERROR)
                    return shares;

                int size = Marshal.SizeOf(typeof(Netapi32.SHARE_INFO_1));
                for (int i = 0; i < entriesRead; i++)
                {
                    Netapi32.SHARE_INFO_1 info = (Netapi32.SHARE_INFO_1)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(Netapi32.SHARE_INFO_1));
                    if ((info.ShareType & ~Netapi32.ShareType.Special) == Netapi32.ShareType.Disk && !info.NetName.EndsWith("$"))
                        shares.Add(info.NetName);
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                    Netapi32.NetApiBufferFree(buffer);
            }
            return shares;
        }

        /// <summary>
        /// Selects the row a click went to. A left click on a folder or share goes into it and a
        /// left click on a file opens it; a right click selects the row alone, unless it is one of
        /// several selected rows. Returns false: the row shows its own menu.
        /// </summary>
        public bool SelectItem(ExplorerItem pItem, MouseEventArgs e)
        {
            if (!(e.Button == MouseButtons.Right && pItem.Selected))
            {
                foreach (ExplorerItem item in m_oItems)
                    item.Selected = item == pItem;
            }
            Invalidate();

            if (e.Button == MouseButtons.Left)
            {
                if (pItem is ExplorerItemFolder || pItem is ExplorerItemShare)
                    SetPath(pItem.FullPath, true);
                else if (pItem is ExplorerItemFile file)
                    file.Execute();
            }
            return false;
        }

        /// <summary>
        /// Asks for a new name of a file or folder row and renames it on disk; the list is ordered
        /// again.
        /// </summary>
        public void Rename(ExplorerItem pItem)
        {
            using (DialogInputBox dialog = new DialogInputBox(CoreLoc.Translated.strRename, pItem.Name, string.Empty))
            {
                dialog.Value = pItem.Name;
                if (dialog.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(dialog.Value) || dialog.Value == pItem.Name)
                    return;

                string destination = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(pItem.FullPath), dialog.Value);
                try
                {
                    if (pItem is ExplorerItemFolder folder)
                    {
                        Directory.Move(pItem.FullPath, destination);
                        folder.Renamed(destination);
                    }
                    else if (pItem is ExplorerItemFile file)
                    {
                        File.Move(pItem.FullPath, destination);
                        file.Renamed(destination);
                    }
                }
                catch (Exception ex)
                {
                    m_oMessageManager.DoErrorMessage(ex.Message);
                    return;
                }
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Deletes the selected files and folders (a folder with what it holds) once the user
        /// agrees; returns whether anything was deleted.
        /// </summary>
        public bool Delete()
        {
            List<ExplorerItem> selected = m_oItems.Where(item => item.Selected && (item is ExplorerItemFile || item is ExplorerItemFolder)).ToList();
            if (selected.Count == 0)
                return false;

            string names = string.Join(", ", selected.Select(item => item.Name));
            if (MessageBox.Show(this, string.Format(CoreLoc.Translated.StrDeleteX, names), CoreLoc.Translated.StrDeleteItems, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return false;

            foreach (ExplorerItem item in selected)
            {
                if (item is ExplorerItemFolder)
                    Directory.Delete(item.FullPath, true);
                else
                    File.Delete(item.FullPath);
            }
            return true;
        }

        /// <summary>
        /// The width the visible scroll bar takes from the panel; 0 while every row fits.
        /// </summary>
        public int GetScrollBarWidth()
        {
            return m_oScrollBar.Visible ? m_oScrollBar.Width : 0;
        }

        private int ScrollOffset => m_oScrollBar.Visible ? m_oScrollBar.Value : 0;

        private Font BoldFont => m_oBoldFont ?? (m_oBoldFont = new Font(this.Font, FontStyle.Bold));

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            m_oBoldFont?.Dispose();
            m_oBoldFont = null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int scrollOffset = ScrollOffset;
            Rectangle drawRect = new Rectangle(0, scrollOffset, this.ClientSize.Width - GetScrollBarWidth(), this.ClientSize.Height);

            e.Graphics.TranslateTransform(0, -scrollOffset);
            int offset = 0;
            foreach (ExplorerItem item in m_oItems)
                offset += item.Draw(e.Graphics, this.Font, BoldFont, offset, ROW_HEIGHT, drawRect);
            e.Graphics.ResetTransform();

            bool needed = offset > this.ClientSize.Height;
            if (needed)
            {
                m_oScrollBar.Maximum = offset;
                m_oScrollBar.LargeChange = Math.Max(1, this.ClientSize.Height);
                m_oScrollBar.SmallChange = ROW_HEIGHT;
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
            foreach (ExplorerItem item in m_oItems.ToList())
            {
                if (item.CheckMouseDown(this, e, ScrollOffset))
                    break;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A click may go into another folder, which replaces the rows.
            foreach (ExplorerItem item in m_oItems.ToList())
            {
                if (item.CheckMouseUp(this, e, ScrollOffset))
                    break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool changed = false;
            foreach (ExplorerItem item in m_oItems)
                changed |= item.CheckMouseOverChanged(this, e.Location, ScrollOffset);
            if (changed)
                Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            bool changed = false;
            foreach (ExplorerItem item in m_oItems)
                changed |= item.CheckMouseOverChanged(this, new Point(-1, -1), ScrollOffset);
            if (changed)
                Invalidate();
        }

        #region IItemPreviewContainer

        public bool EnableArrowKeyEvents => false;

        public void SelectionChanged(object sender, bool pSelected)
        {
            Invalidate();
        }

        public void ShowToolTip(IBaseItem pBaseItem)
        {
            m_oToolTip.Show(pBaseItem.FullPathSimple, this, pBaseItem.GetToolTipShowPoint(ScrollOffset));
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
