/*
 * Represents one directory as a row in the explorer panel's list. Draw paints the folder image,
 * the name and the row's single navigation button. It records the row's bounds in m_rBounds, which
 * CheckMouseUp and Contians then hit-test, so a row must be drawn before clicks can reach it. A
 * click goes first to the buttons, then to selection or the row's context menu. The button opens a
 * menu of ancestor folders, the drive root and the desktop, and picking one calls SetPath on the
 * panel. Both menus share m_oContextMenu and m_oContextMenuClosed with ContextMenu_Closed, which
 * together control when the button looks pressed and when the menu may reopen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Dependencies;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// Instances sort by directory name through IComparable.
    /// </summary>
    public class ExplorerItemFolder : ExplorerItem, IComparable
    {
        /// <summary>
        /// The panel that owns this row; navigation, rename and delete requests are all sent to it.
        /// </summary>
        private ExplorerPanel m_oExplorerPanel;
        /// <summary>
        /// Renamed replaces this, so Name, Path and FullPath follow the folder after a rename.
        /// </summary>
        private DirectoryInfo m_oDirectoryInfo;
        private readonly IShowMessage _messageManager;

        //=====================================================================

        public ExplorerItemFolder(ExplorerPanel pExplorerPanel, DirectoryInfo pDirectoryInfo, IShowMessage messageManager, DMS.IWinDMSManager dmsManager) : base(dmsManager)
        {
            m_oExplorerPanel = pExplorerPanel;
            // This is the row's only button. Draw and ButtonOnBack address it as m_oButtons[0].
            AddButton(new ItemButton("NavPrevious", null, ButtonOnBack));
            m_oDirectoryInfo = pDirectoryInfo;
            m_oIcon = RecentItemFolder.ICON_FOLDER;
            _messageManager = messageManager;
        }

        public override string Name
        {
            get { return m_oDirectoryInfo.Name; }
        }

        /// <summary>
        /// Path and FullPath both return the full directory path.
        /// </summary>
        public override string Path
        {
            get { return m_oDirectoryInfo.FullName; }
        }

        public override string FullPath
        {
            get { return m_oDirectoryInfo.FullName; }
        }

        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            // Bounds are recorded on every pass, even for rows outside the clip, so hit tests use
            // the row's current position in scrolled content coordinates.
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);

            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                DrawBackgroundFill(pGraphics);

                Size imgSize = FormsUtil.ImageScalingSize;
                // The image is centred vertically; for example, a 40 px row with 32 px images puts
                // the image top at pOffset + 4.
                pGraphics.DrawImage(BBTheme.Theme.Images.Folder, new Rectangle(new Point(FormsUtil.ScaleUIHiRes(16), pOffset + (pRowHeight - imgSize.Height) / 2), imgSize));

                // Text starts after a 16 px margin, the image and a 2 px gap, all DPI-scaled. At
                // scale 1 with 16 px images X is 34, and W also reserves 20 px on the right.
                int X = FormsUtil.ScaleUIHiRes(16) + imgSize.Width + FormsUtil.ScaleUIHiRes(2);
                int Y = m_rBounds.Y;
                int W = m_rBounds.Width - X - FormsUtil.ScaleUIHiRes(20);
                int H = m_rBounds.Height;

                // A narrow panel can make W zero or negative; the name is then skipped rather than
                // drawn into an empty rectangle.
                if (W > 0)
                {
                    // NoPrefix keeps an '&' in a folder name literal instead of turning it into a
                    // mnemonic underline; EndEllipsis trims long names with "...".
                    const TextFormatFlags flags = TextFormatFlags.EndEllipsis
                                                  | TextFormatFlags.NoPrefix
                                                  | TextFormatFlags.VerticalCenter
                                                  | TextFormatFlags.PreserveGraphicsClipping
                                                  | TextFormatFlags.PreserveGraphicsTranslateTransform
                                                  | TextFormatFlags.NoPadding;
                    var renderBounds = new Rectangle(X, Y, W, H);
                    TextRenderer.DrawText(pGraphics, Name, pFont, renderBounds, Theme.PrimaryTextColor, flags);
                }

                if (m_oButtons != null)
                {
                    // This item always has a button- show it when either we have focus or rightclick
                    if (m_bMouseOver || m_oContextMenu != null)
                    {
                        for (int i = 0; i < m_oButtons.Count; ++i)
                        {
                            // Buttons are laid out right to left: button i sits (i + 1) *
                            // BUTTON_H_OFFSET from the right edge.
                            m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - ((i + 1) * ItemButton.BUTTON_H_OFFSET), pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
                        }
                    }
                    else
                    {
                        // Once the row is no longer hovered and no menu is open, the navigation
                        // button is unchecked, so it stops looking pressed after its menu closes.
                        m_oButtons[0].Checked = false;
                    }
                }
            }

            return pRowHeight;
        }

        public override bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset)
        {
            // Adding the scroll offset turns control coordinates into the same content coordinates
            // that Draw stored in m_rBounds.
            Point clickPt = new Point(e.X, e.Y + pScrollOffset);

            // Check to see if the click even happened on us.
            if (m_rBounds.Contains(clickPt))
            {
                // Check to see if a button was clicked and work actions, returns true if click was consumed
                bool bProccesed = false;
                if (m_oButtons != null)
                {
                    foreach (var button in m_oButtons)
                    {
                        // Using |= instead of || makes every button see the click, even after one
                        // has consumed it.
                        bProccesed |= button.CheckMouseUp(sender, e, pScrollOffset);
                    }
                }

                // Should we check for normal expander links now?
                if (!bProccesed)
                {
                    switch (e.Button)
                    {
                        // The rightmost 24 px are kept for the button area, so clicks there never
                        // select the row.
                        case MouseButtons.Left:
                            {
                                // We handle the selecting...
                                if ((e.Location.X < (m_rBounds.Width - 24)) && (sender is ExplorerPanel))
                                {
                                    (sender as ExplorerPanel).SelectItem(this, e);
                                }

                                break;
                            }

                        case MouseButtons.Right:
                            bool bContext = true;
                            if ((e.Location.X < (m_rBounds.Width - 24)) && (sender is ExplorerPanel))
                            {
                                // The context menu is shown only when SelectItem returns false, or
                                // when the click was not on the name area or came from another
                                // sender.
                                bContext = !(sender as ExplorerPanel).SelectItem(this, e);
                            }

                            if (bContext)
                            {
                                ShowContextMenu(sender, e, pScrollOffset);
                            }
                            break;
                    }
                }

                // Any click inside the row counts as handled, even when no action ran.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds and shows the breadcrumb menu, or closes it when it is already open.
        /// </summary>
        private void ButtonOnBack(object sender, MouseEventArgs e, int pScrollOffset)
        {
            try
            {
                string[] fullPathParts = FullPath.Split(System.IO.Path.DirectorySeparatorChar);

                if (fullPathParts != null && fullPathParts.Length > 0)
                {
                    // If the menu is open, this click hides it. A click within 250 ms after the
                    // menu closed is taken as the click that closed it, so the menu is not
                    // reopened.
                    if ((m_oContextMenu != null) || ((DateTime.Now - m_oContextMenuClosed).TotalMilliseconds < 250))
                    {
                        if (m_oContextMenu != null)
                        {
                            m_oContextMenu.Hide();
                        }
                        m_oButtons[0].Checked = false;

                        return;
                    }

                    NorraReltripMenuItem[] childNodesItems = null;

                    //check first child nodes
                    string[] childNodes = Directory.GetDirectories(FullPath);
                    if ((childNodes != null) && (childNodes.Length > 0))
                    {
                        int nIndex = 0;
                        childNodesItems = new NorraReltripMenuItem[childNodes.Length];
                        foreach (string childNode in childNodes)
                        {
                            // Each child entry keeps its full path in Tag, which ButtonOnSubfolder
                            // reads to navigate.
                            childNodesItems[nIndex++] = new NorraReltripMenuItem(System.IO.Path.GetFileName(childNode), "Folder", ButtonOnSubfolder) { Tag = childNode };
                        }
                    }

                    // Parents
                    string parentPath = System.IO.Path.GetFullPath(FullPath);
                    string segment;
                    var parentItmes = new List<ToolStripItem>();
                    // Walks up the path one segment at a time. For C:\Docs\Work it adds "Work",
                    // then "Docs", and stops when GetFileName of "C:\" returns empty. Entries
                    // therefore run from the current folder to the outermost one.
                    while (!string.IsNullOrEmpty(segment = System.IO.Path.GetFileName(parentPath)))
                    {
                        ToolStripMenuItem tmpItem;
                        if (childNodesItems != null)
                        {
                            // Only the first entry, the current folder, becomes a submenu of its
                            // children, because childNodesItems is cleared afterwards. A folder
                            // without subfolders gets a plain clickable entry instead.
                            tmpItem = new NorraReltripMenuItem(segment, "Folder");
                            tmpItem.DropDownItems.AddRange(childNodesItems);
                            childNodesItems = null;
                        }
                        else
                        {
                            tmpItem = new NorraReltripMenuItem(segment, "Folder", ButtonOnSubfolder);
                        }
                        tmpItem.Tag = parentPath;
                        parentItmes.Add(tmpItem);

                        parentPath = System.IO.Path.GetDirectoryName(parentPath);
                    }

                    // The path root is added after the named segments as a drive entry, so it ends
                    // the ancestor list.
                    parentPath = System.IO.Path.GetPathRoot(FullPath);
                    if (parentPath != null)
                    {
                        ToolStripMenuItem driveItem = new NorraReltripMenuItemDynamicImage(BBFileAccessChecker.GetDriveName(parentPath), WinPDFFactoryBase.ICONINATOR.GetIcon(parentPath, true), ButtonOnSubfolder);

                        driveItem.Tag = parentPath;
                        parentItmes.Add(driveItem);
                    }

                    // Add sep and desktop
                    parentItmes.Add(new NorraReltripSeparator());
                    // The desktop entry follows the separator on every menu that gets this far.
                    var item = new NorraReltripMenuItemDynamicImage(CoreLoc.Translated.STR_DeskTop, WinPDFFactoryBase.ICONINATOR.GetSpectialIcon(34, true), ButtonOnSubfolder);
                    item.Tag = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    parentItmes.Add(item);

                    // Create context menu
                    m_oContextMenu = new BBContextMenuStrip();
                    m_oContextMenu.Items.AddRange(parentItmes.ToArray());

                    // Show the context menu
                    Control senderControl = sender as Control;
                    // The button stays checked while the menu is open. Draw unchecks it once the
                    // menu closes and the row is redrawn without hover.
                    m_oButtons[0].Checked = true;

                    int nScrollbarWidth = 0;
                    if (senderControl is ExplorerPanel)
                    {
                        nScrollbarWidth = (senderControl as ExplorerPanel).GetScrollBarWidth();
                    }

                    m_oContextMenu.Closed += ContextMenu_Closed;
                    // The menu is anchored near the panel's right edge, left of any scrollbar, and
                    // just below this row. Subtracting pScrollOffset converts the row bottom back
                    // to control coordinates.
                    m_oContextMenu.Show(senderControl, new Point(senderControl.Width - 20 - nScrollbarWidth, m_rBounds.Bottom - pScrollOffset));
                }
            }
            catch (Exception ex)
            {
                // Errors are reported rather than passed on into the mouse handler.
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        private void ButtonOnFolder(object sender, MouseEventArgs e, int pScrollOffset)
        {
            m_oExplorerPanel.SetPath(FullPath, true);
        }

        private void ButtonOnSubfolder(object sender, EventArgs e)
        {
            // Tag holds the path stored when the menu entry was built.
            m_oExplorerPanel.SetPath((sender as ToolStripMenuItem).Tag as string, true);
        }

        /// <summary>
        /// Handles closing for both the breadcrumb menu and the row context menu.
        /// </summary>
        private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Cnotext menu closed, fire it off now
            m_oContextMenuClosed = DateTime.Now;
            m_oContextMenu = null;
            // Forces a repaint so Draw runs with m_oContextMenu null and can clear the button's
            // checked state.
            Redline.Core.DockTabs["File Manager"].Refresh();
        }

        /// <summary>
        /// Opens the row menu at x = 16 below the row. Setting m_oContextMenu keeps the row's
        /// buttons drawn while it is open.
        /// </summary>
        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            var item = new List<ToolStripItem>();
            item.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrOpenFolder, "Folder", MenuItemOpenFolder));
            item.Add(new NorraReltripMenuItem(CoreLoc.Translated.strRename, null, MenuItemRename));
            // MenuItemCopyPath is called while the menu is built, using FullPath at that moment.
            item.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCopyPath, null, MenuItemCopyPath(FullPath)));
            item.Add(new NorraReltripSeparator());
            item.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrDelete, "Delete", MenuItemRemove));
            item.Add(new NorraReltripSeparator());
            item.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrEditFieldProperties, null, MenuItemProperties));

            // Create context menu
            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(item.ToArray());

            // Show the context menu
            Control senderControl = sender as Control;
            m_oContextMenu.Closed += ContextMenu_Closed;
            m_oContextMenu.Show(senderControl, new Point(16, m_rBounds.Bottom - pScrollOffset));
        }

        private void MenuItemOpenFolder(object sender, EventArgs e)
        {
            Revu.Application.Open(Path);
        }

        private void MenuItemRename(object sender, EventArgs e)
        {
            m_oExplorerPanel.Rename(this);
        }

        private void MenuItemRemove(object sender, EventArgs e)
        {
            try
            {
                // Failures in delete or refresh are shown to the user as a message, unlike
                // Properties, which only reports them.
                m_oExplorerPanel.Delete();
                m_oExplorerPanel.RefreshDisplay();
            }
            catch (Exception ex)
            {
                _messageManager.DoErrorMessage(ex.Message);
            }
        }

        private void MenuItemProperties(object sender, EventArgs e)
        {
            try
            {
                new Core.Utilities.ShellExecuteCmd(System.Windows.Forms.Application.StartupPath).Properties(FullPath);
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Tests only the row's vertical band; the top edge is included and the bottom edge
        /// excluded.
        /// </summary>
        internal bool Contians(Point pLocation)
        {
            return pLocation.Y >= m_rBounds.Y && pLocation.Y < m_rBounds.Bottom;
        }

        internal void Renamed(string pDest)
        {
            // Rebinds to the destination path so the name shown and sorted on matches the renamed
            // folder.
            m_oDirectoryInfo = new DirectoryInfo(pDest);
        }


        /// <summary>
        /// Any object that is not a folder compares as equal, giving 0. The result is multiplied by
        /// SORT_DIRECTION, so a negative value reverses the name order.
        /// </summary>
        public int CompareTo(object obj)
        {
            int tempResult = 0;
            if (obj is ExplorerItemFolder)
            {
                tempResult = m_oDirectoryInfo.Name.CompareTo(((ExplorerItemFolder)obj).m_oDirectoryInfo.Name);
            }

            return tempResult * ExplorerItemFile.SORT_DIRECTION;
        }
    }
}
