/*
 * Represents one file row in the file manager's explorer panel: it draws the row, builds its menus
 * and orders itself against other file rows. Draw lays out icon, name, an optional size or date
 * column and the row buttons, using the static SORT_BY both to pick the extra column and, in
 * CompareTo, to pick the sort key. The PDF-only pin and hyperlink buttons open their own actions;
 * the pin menu and the right-click menu share one m_oContextMenu field and one Closed handler,
 * which clears it. The wrapped FileInfo supplies name, path, size and date, and is replaced in
 * place after a rename.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Text;
using Mirilix.Core.Utilities.UI.Support;
using System.Diagnostics;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.DMS;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// A file entry in the explorer list; sortable through IComparable and usable as a hyperlink
    /// source through IHyperlinkItem.
    /// </summary>
    public class ExplorerItemFile : ExplorerItem, IComparable, IHyperlinkItem
    {
        /// <summary>
        /// Source of Name, Path, FullPath, size and date; replaced by UpDateFileInfo and Renamed
        /// rather than mutated.
        /// </summary>
        private FileInfo m_oFileInfo;
        private AlphanumericComparer m_oAlphaNumComparer = new AlphanumericComparer();
        private ExplorerPanel m_oExplorerPanel;
        private bool m_bLink;
        /// <summary>
        /// Created only for ".pdf" files; stays null otherwise, and Draw checks it before showing
        /// the hyperlink button.
        /// </summary>
        private ItemButton m_oButtonHyperlink;
        /// <summary>
        /// Set to null up front and assigned only in the PDF branch, so a null value means the file
        /// has no pin support.
        /// </summary>
        private ItemButton m_oButtonPin;
        /// <summary>
        /// Read by Draw, which keeps the hyperlink button visible while this is true even when the
        /// mouse is not over the row.
        /// </summary>
        private bool m_bGettingHyperlink;
        private readonly IShowMessage _messageManager;


        /// <summary>
        /// Static, so one sort key is shared by every file row; Draw and CompareTo both read it, so
        /// a change takes effect on the next sort and repaint.
        /// </summary>
        public static ExplorerPanel.FileSortType SORT_BY = ExplorerPanel.FileSortType.Name;
        /// <summary>
        /// Multiplies every CompareTo result: 1 keeps the order ascending, -1 reverses it.
        /// </summary>
        public static int SORT_DIRECTION = 1;


        public ExplorerItemFile(ExplorerPanel pExplorerPanel, FileInfo pFileInfo, IShowMessage messageManager, IWinDMSManager dmsManager) : base(dmsManager)
        {
            m_oExplorerPanel = pExplorerPanel;
            m_oFileInfo = pFileInfo;
            m_oButtonPin = null;
            _messageManager = messageManager;
            
            // The extension test is an exact, case-sensitive match, so only a lowercase ".pdf"
            // gets the buttons, the fixed PDF icon and the theme subscription; every other file
            // asks for an icon by its full path.
            if (m_oFileInfo.Extension == ".pdf")
            {
                m_oButtonHyperlink = new ItemButton("Hyperlink", string.Format(CoreLoc.Translated.StrAddHyperlinkTo, this.FullPathSimple), ButtonOnHyperlink);
                m_oButtonPin = new ItemButton("Pin", CoreLoc.Translated.StrPin + " " + this.FullPath, ButtonOnPin);
                // Adding order sets screen order: Draw places button i at Width - (i+1) *
                // BUTTON_H_OFFSET, so the hyperlink button (index 0) sits rightmost and the pin
                // button next to its left.
                AddButton(m_oButtonHyperlink);
                AddButton(m_oButtonPin);
                m_oIcon = PDF.Dependencies.WinPDFFactoryBase.ICONINATOR.GetIcon(".pdf", false);
                BBTheme.ThemeChanged += UpdateToCurrentTheme;
            }
            else
            {
                m_oIcon = PDF.Dependencies.WinPDFFactoryBase.ICONINATOR.GetIcon(m_oFileInfo.FullName, true);
            }
            // Unlike the PDF test, this lowercases first, so ".LNK" also counts as a shortcut.
            m_bLink = (m_oFileInfo.Extension.ToLower() == ".lnk");
            m_bGettingHyperlink = false;
        }

        /// <summary>
        /// Subscribed only for PDF rows, so replacing the icon with the theme's PDF image never
        /// touches other file types.
        /// </summary>
        private void UpdateToCurrentTheme(object sender, EventArgs eventArgs)
        {
            m_oIcon = BBTheme.Theme.Images.PDF;
        }

        /// <summary>
        /// Swaps the underlying FileInfo so the name, path, size and date shown come from the new
        /// object on the next Draw.
        /// </summary>
        internal void UpDateFileInfo(FileInfo pFileInfo) 
        {
            m_oFileInfo = pFileInfo;
        }

        public bool GettingHyperlink
        {
            get { return m_bGettingHyperlink; }
            set { m_bGettingHyperlink = value; }
        }

        public override string Name
        {
            get { return m_oFileInfo.Name; }
        }

        public override string Path
        {
            get { return m_oFileInfo.DirectoryName; }
        }

        public override string FullPath
        {
            get { return m_oFileInfo.FullName; }
        }

        public bool IsLink
        {
            get { return m_bLink; }
        }

        /// <summary>
        /// Always returns pRowHeight, whether or not the row was painted, so the caller can advance
        /// its offset row by row; m_rBounds is also updated for rows outside the visible area and
        /// later anchors the context menus.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                // A non-null document means this file is already open; that switches the name to
                // the bold font and is compared with the active document for the hyperlink button.
                DradeZa.Document lDoc = Redline.Core.Documents[this.FullPath];

                DrawBackgroundFill(pGraphics);

                Font lFont = (lDoc != null) ? pFontBold : pFont;

                int lWidthOffset = 0;
                int lIncreaseOffset = 0;

                // Reserves space on the right for the size or date column. Example: Date sort at
                // width 250 gives lWidthOffset 80; at width 400 it gives 160; under 200 the column
                // gets no room at all.
                switch (SORT_BY)
                {
                    case ExplorerPanel.FileSortType.Name :
                
                        break;

                    case ExplorerPanel.FileSortType.Type :

                        break;

                    case ExplorerPanel.FileSortType.Size :
                        if (pDrawRect.Width < 200)
                        {
                            lWidthOffset = 0;
                        }
                        else
                        {
                            lWidthOffset = 70;
                        }
                        break;

                    case ExplorerPanel.FileSortType.Date :
                        lIncreaseOffset = 5;

                        if (pDrawRect.Width < 200)
                        {
                            lWidthOffset = 0;
                        }
                        else if (pDrawRect.Width < 300)
                        {
                            lWidthOffset = 80;
                        }
                        else
                        {
                            lWidthOffset = 160;
                        }
                        break;
                }

                bool lIsPinned = Revu.Application.RecentFileManager.IsFilePinnedAny(this);

                PDF.Document lCurrent = Redline.Core.ActiveDocument;
                // The pin button shows while hovering, or while a menu from this row is open so it
                // stays visible under the menu.
                bool lShowPinnedBtn = m_oButtonPin != null && (m_bMouseOver || m_oContextMenu != null);
                // The hyperlink button needs edit mode, a PDF row, an active document, and either
                // hover or GettingHyperlink; because it requires lCurrent != null, the later
                // lCurrent property reads are reached only with a document present.
                bool lShowMarkUpBtn = (!Revu.Application.IsInViewMode  && m_oButtonHyperlink != null && ((m_bGettingHyperlink || lShowPinnedBtn) && lCurrent != null));

                int lMUWidth = (lShowMarkUpBtn == true) ? m_oButtonHyperlink.Width : 0;
                int lPinWidth = 0;

                if(m_oButtonPin != null)
                {
                    m_oButtonPin.ImageName = lIsPinned == true ? "Pinned" : "Pin";
                }
                // Default right margin; when the pin button or a pinned mark is shown it shrinks
                // to 4 scaled pixels, since the button width is subtracted instead.
                int lWidthReduction = FormsUtil.ScaleUIHiRes(15);

                if (lShowPinnedBtn || lIsPinned) 
                {
                    if (m_oButtonPin != null)
                        lPinWidth = m_oButtonPin.Width;

                    lWidthReduction = FormsUtil.ScaleUIHiRes(4);
                }
                
                TextFormatFlags lFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

                Size lImageSize = FormsUtil.ImageScalingSize;
                
                pGraphics.DrawImage(m_oIcon, new Rectangle(new Point(FormsUtil.ScaleUIHiRes(16), pOffset + ((pRowHeight - lImageSize.Height) / 2)), lImageSize));
                
                int x = lImageSize.Width + FormsUtil.ScaleUIHiRes(18);
                // Name width is what is left after the icon, the sort column and any buttons.
                // Example: width 400, x 34, Date column 160, no buttons, margin 15 gives 191
                // pixels, with longer names cut by EndEllipsis.
                int lFileNameWidth = pDrawRect.Width - x - lWidthOffset - lMUWidth - lPinWidth - lWidthReduction;

                Rectangle lDrawRect = new Rectangle(x, pOffset, lFileNameWidth, pRowHeight);
                Color lColor = Theme.PrimaryTextColor;

                // Shortcuts show their name without the ".lnk" extension.
                if (m_bLink) 
                {
                    TextRenderer.DrawText(pGraphics, System.IO.Path.GetFileNameWithoutExtension(this.Name), lFont, lDrawRect, lColor, lFlags);
                } 
                else 
                {
                    TextRenderer.DrawText(pGraphics, this.Name, lFont, lDrawRect, lColor, lFlags);
                }



                switch (SORT_BY)
                {
                    case ExplorerPanel.FileSortType.Name:

                        break;

                    case ExplorerPanel.FileSortType.Type:

                        break;

                    case ExplorerPanel.FileSortType.Size:
                        {
                            // Right-aligned size column placed just left of the buttons, using the
                            // same subtractions as the name width so the two never overlap.
                            lDrawRect = new Rectangle(pDrawRect.Width - lWidthOffset - lMUWidth - lPinWidth - lWidthReduction, pOffset, lWidthOffset, pRowHeight);
                            lFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

                            TextRenderer.DrawText(pGraphics, FormatSizeOfBytes(m_oFileInfo.Length), pFont, lDrawRect, lColor, lFlags);
                        }
                        break;

                    case ExplorerPanel.FileSortType.Date:
                        {
                            lDrawRect = new Rectangle(pDrawRect.Width - lWidthOffset + lIncreaseOffset - lMUWidth - lPinWidth, pOffset, lWidthOffset, pRowHeight);

                            // Only the widest layout (offset 160) has room for the general date
                            // and time; narrower layouts show the short date.
                            string lDate = lWidthOffset == 160 ? m_oFileInfo.LastWriteTime.ToString("G") : m_oFileInfo.LastWriteTime.ToString("d");

                            TextRenderer.DrawText(pGraphics, lDate, pFont, lDrawRect, lColor, lFlags);
                        }
                        break;
                }


                if (m_oButtons != null) 
                {
                    // Buttons are drawn only while something makes them relevant; otherwise the
                    // else branch clears every Checked flag so no pressed state lingers.
                    if (lShowPinnedBtn || lIsPinned || m_bGettingHyperlink)
                    {
                        for (int i = 0; i < m_oButtons.Count; i++) 
                        {
                            ItemButton lButton = m_oButtons[i] as ItemButton;
                            if (lButton == m_oButtonHyperlink)
                            {
                                // Skipping the hyperlink button with continue still consumes index
                                // 0, so the pin button keeps its slot instead of moving to the
                                // right edge.
                                if (!lShowMarkUpBtn)
                                {
                                    lButton.Checked = false;
                                    continue;
                                }
                                else if (lDoc == lCurrent || !lCurrent.DocSecurityFlags.CanComment || lCurrent.IsRemote)
                                {
                                    // The button is still drawn but unchecked when the file is the
                                    // active document itself, or the active document does not
                                    // allow comments or is remote.
                                    lButton.Checked = false;
                                }
                            }
                            m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET, pOffset + ((pRowHeight - m_oButtons[i].Height) / 2)));
                        }
                    }
                    else
                    {
                        if (m_oButtons.Count > 0)
                        {
                            for (int i = 0; i < m_oButtons.Count; i++)
                            {
                                m_oButtons[i].Checked = false;
                            }
                        }
                    }
                }

                // Drawn last, on top of the row contents, with the open document (or null) passed
                // in.
                DrawDMSButton(pGraphics, lDoc);

            }
            return pRowHeight;
        }

        /// <summary>
        /// Returns an empty string for negative sizes. Example: 5,242,880 bytes is above 1,048,576
        /// and shows "5.00 MB"; 512 bytes falls through to "0.50 KB". The "N" format gives two
        /// decimals with culture group separators.
        /// </summary>
        private string FormatSizeOfBytes(long pSize)
        {
            if (pSize > -1)
            {
                if (pSize > 1073741824) //Gigs
                {
                    return String.Format("{0:N} GB", pSize / 1073741824.0);
                }
                if (pSize > 1048576) //Megs
                {
                    return String.Format("{0:N} MB", pSize / 1048576.0);
                }
                return String.Format("{0:N} KB", pSize / 1024.0);
            }
            return string.Empty;
        }

        protected void ButtonOnPin(object sender, MouseEventArgs e, int pScrollOffset)
        {
            try
            {
                // Acts as a toggle: if the menu is open, or closed less than 250 ms ago because
                // this click dismissed it, the click only closes it and unchecks the button
                // instead of reopening it.
                if (m_oContextMenu != null || (DateTime.Now - m_oContextMenuClosed).TotalMilliseconds < 250)
                {
                    if (m_oContextMenu != null)
                    {
                        m_oContextMenu.Hide();
                    }

                    m_oButtonPin.Checked = false;
                    return;
                }

                List<ToolStripItem> lItems = new List<ToolStripItem>();

                // The first entry pins or unpins the file outside any category, depending on
                // whether it is already pinned that way.
                if (Revu.Application.RecentFileManager.IsFilePinnedFolder(this) != null)
                {
                    lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUnpinFile, "Pinned", ButtonOnUnpinFolder));
                }
                else
                {
                    lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrPinFile, "Pin", ButtonOnPinFolder));
                }

                lItems.Add(new NorraReltripSeparator());
                
                List<PinnedFileOrFolderDbItem> lPinnedCategories = Revu.Application.RecentFileManager.GetPinnedCategories();

                if (lPinnedCategories != null)
                {
                    foreach (PinnedFileOrFolderDbItem lCategory in lPinnedCategories)
                    {
                        ToolStripMenuItem lItem = null;
                        // Each existing category gets an entry; the category object rides in Tag,
                        // which ButtonOnUnpinCategory reads back to find the pinned record.
                        if (Revu.Application.RecentFileManager.IsFilePinnedCategory(lCategory.Path, this) != null)
                        {
                            lItem = new NorraReltripMenuItem(CoreLoc.Translated.StrUnpin + " - " + lCategory.Path, "Pinned", ButtonOnUnpinCategory);
                        }
                        else
                        {
                            lItem = new NorraReltripMenuItem(lCategory.Path, null, ButtonOnPinCategory);
                        }

                        lItem.Tag = lCategory;
                        lItems.Add(lItem);
                    }
                }
                lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrNewCategory, null, ButtonOnPinNewCategory));


                m_oContextMenu = new BBContextMenuStrip();
                m_oContextMenu.Items.AddRange(lItems.ToArray());

                Control lC = sender as Control;
                m_oButtonPin.Checked = true;

                int lScollbarWidth = 0;

                // The scrollbar width is subtracted so the menu opens left of the scrollbar when
                // the sender is the explorer panel.
                if (lC is ExplorerPanel)
                {
                    lScollbarWidth = (lC as ExplorerPanel).GetScrollBarWidth();
                }

                m_oContextMenu.Closed += SubfolderContextMenu_Closed;
                // The menu is anchored under this row using m_rBounds from the last Draw, shifted
                // by the scroll offset into control coordinates.
                m_oContextMenu.Show(lC, new Point(lC.Width - 20 - lScollbarWidth, m_rBounds.Bottom - pScrollOffset));
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// All hyperlink work is delegated, passing this row, its button and the message and DMS
        /// managers.
        /// </summary>
        protected void ButtonOnHyperlink(object sender, MouseEventArgs e, int pScrollOffset)
        {
            HyperlinkItem.ProcessAddHyperlink(this, m_oButtonHyperlink, sender, e, pScrollOffset, _messageManager, _dmsManager);
        }
        

        /// <summary>
        /// Shared by the pin menu and the right-click menu; the timestamp feeds the 250 ms toggle
        /// check in ButtonOnPin, and nulling the field lets Draw stop treating a menu as open.
        /// </summary>
        void SubfolderContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oContextMenuClosed = DateTime.Now;
            m_oContextMenu = null;


            if( null != m_oButtons && m_oButtons.Count > 0)
            {
                m_oButtonPin.CheckOverChanged(null, Point.Empty);
                m_oButtonPin.Checked = false;
            }
            // Repaints the whole file manager tab so pin state and button visibility reflect the
            // menu's outcome.
            Redline.Core.DockTabs["File Manager"].Refresh();
        }

        void ButtonOnPinFolder(object sender, EventArgs e)
        {
            Revu.Application.RecentFileManager.Pin(this.Path, this.Name, null, null);
        }

        void ButtonOnUnpinFolder(object sender, EventArgs e)
        {
            Revu.Application.RecentFileManager.RemoveItem(Revu.Application.RecentFileManager.IsFilePinnedFolder(this) as RecentItem);
        }

        void ButtonOnPinCategory(object sender, EventArgs e)
        {
            // The clicked item's text is the category path, since ButtonOnPinCategory is only
            // attached to items labelled with the bare path.
            Revu.Application.RecentFileManager.Pin(this.Path, this.Name, null, ((sender as ToolStripMenuItem).Text));
        }

        void ButtonOnUnpinCategory(object sender, EventArgs e)
        {
            // Looks up the pinned record through the category stored in Tag rather than the item
            // text, which carries an "Unpin - " prefix.
            RecentItem lPinnedItem = Revu.Application.RecentFileManager.IsFilePinnedCategory((((sender as ToolStripMenuItem).Tag) as PinnedFileOrFolderDbItem).Path, this) as RecentItem;

            Revu.Application.RecentFileManager.RemoveItem(lPinnedItem);
        }

        void ButtonOnPinNewCategory(object sender, EventArgs e)
        {
            DialogInputBox lDlg = new DialogInputBox(CoreLoc.Translated.StrPinnedCategory, CoreLoc.Translated.StrEnterNameOfNewPinnedCategory, CoreLoc.Translated.StrCategoryColon, 248);

            // Pins only when the dialog is confirmed with a non-empty name; cancelling or leaving
            // it blank does nothing.
            if (lDlg.ShowDialog(sender as Control) == DialogResult.OK && !String.IsNullOrEmpty(lDlg.Value))
            {
                Revu.Application.RecentFileManager.Pin(this.Path, this.Name, null, lDlg.Value);
            }
        }




        /// <summary>
        /// Builds the right-click menu each time; "Open with" is left out for ".pdf" files, which
        /// open through the application itself.
        /// </summary>
        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            List<ToolStripItem> lItems = new List<ToolStripItem>();

            lItems.Add(new NorraReltripMenuItemDynamicImage(CoreLoc.Translated.StrOpenFile, m_oIcon, MenuItemOpenFile));
            lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrOpenFolder, "Folder", MenuItemOpenFolder));
            lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.strRename, null, MenuItemRename));

            if (m_oFileInfo.Extension != ".pdf")
            {
                lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrOpenWith, null, MenuItemOpenWith));
            }

            lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCopyPath, null, MenuItemCopyPath(this.FullPath)));
            lItems.Add(new NorraReltripSeparator());

            lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrDelete, "Delete", MenuItemRemove));

            lItems.Add(new NorraReltripSeparator());
            lItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrEditFieldProperties, null, MenuItemProperties));

            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(lItems.ToArray());

            Control lTarget = sender as Control;
            m_oContextMenu.Closed += SubfolderContextMenu_Closed;
            // Anchored at a fixed 16-pixel left offset under the row, scroll-adjusted like the pin
            // menu.
            m_oContextMenu.Show(lTarget, new Point(16, m_rBounds.Bottom - pScrollOffset));
        }

        private void MenuItemOpenFile(object sender, EventArgs e)
        {
            Execute();
        }

        /// <summary>
        /// For shortcuts the target is resolved first: a folder target navigates this panel there,
        /// any other target is opened; plain files open by their own path.
        /// </summary>
        public void Execute()
        {
            if (m_bLink)
            {
                string lLinkPath = Win32Util.ReadShortcut(this.FullPath);

                if (Directory.Exists(lLinkPath))
                {
                    m_oExplorerPanel.SetPath(lLinkPath, true);
                    return;
                }

                Revu.Application.Open(lLinkPath);
                return;
            }

            Revu.Application.Open(this.FullPath);
        }

        private void MenuItemOpenFolder(object sender, EventArgs e)
        {
            Revu.Application.Open(this.Path);
        }

        private void MenuItemOpenWith(object sender, EventArgs e)
        {
            try
            {
                // Starting the file path hands it to the shell; failures are reported instead of
                // thrown into the menu handler.
                Process.Start(this.FullPath);
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        private void MenuItemRename(object sender, EventArgs e)
        {
            m_oExplorerPanel.Rename(this);
        }

        private void MenuItemRemove(object sender, EventArgs e)
        {

            try
            {
                // The panel decides what to delete and whether it succeeded; the list is refreshed
                // only on success, and any exception becomes an error message.
                if (m_oExplorerPanel.Delete())
                {
                    m_oExplorerPanel.RefreshDisplay();
                }
            }
            catch(Exception ex)
            {
                _messageManager.DoErrorMessage(ex.Message);
            }
        }

        private void MenuItemProperties(object sender, EventArgs e)
        {
            try
            {
                // The command is built with the application's startup folder before the properties
                // action runs on this file.
                ShellExecuteCmd lCmd = new ShellExecuteCmd(System.Windows.Forms.Application.StartupPath);
                lCmd.Properties(this.FullPath);
            }
            catch (Exception ex)
            {
                PDF.Util.PDFUtil.Report.Err(ex);
            }
        }

        #region IComparable Members

        /// <summary>
        /// Non-file objects compare as equal (0). Size, Type and Date break ties by name; Name sort
        /// uses the alphanumeric comparer. Example: sizes 100 and 200 give -1, and with
        /// SORT_DIRECTION -1 the result becomes 1, so the larger file comes first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ExplorerItemFile)
            {
                ExplorerItemFile lItem = obj as ExplorerItemFile;

                int lReturnValue = 0;

                switch(SORT_BY)
                {
                    case ExplorerPanel.FileSortType.Name :
                        lReturnValue = m_oAlphaNumComparer.Compare(m_oFileInfo.Name, lItem.m_oFileInfo.Name);
                        break;
                    
                    case ExplorerPanel.FileSortType.Type :
                        lReturnValue = m_oFileInfo.Extension.CompareTo(lItem.m_oFileInfo.Extension);
                        if (lReturnValue == 0)
                        {
                            lReturnValue = m_oFileInfo.Name.CompareTo(lItem.m_oFileInfo.Name);
                        }
                        break;
                    
                    case ExplorerPanel.FileSortType.Size :
                        lReturnValue = m_oFileInfo.Length.CompareTo(lItem.m_oFileInfo.Length);
                        if (lReturnValue == 0)
                        {
                            lReturnValue = m_oFileInfo.Name.CompareTo(lItem.m_oFileInfo.Name);
                        }
                        break;

                    case ExplorerPanel.FileSortType.Date :
                        lReturnValue = m_oFileInfo.LastWriteTime.CompareTo(lItem.m_oFileInfo.LastWriteTime);

                        if (lReturnValue == 0)
                        {
                            lReturnValue = m_oFileInfo.Name.CompareTo(lItem.m_oFileInfo.Name);
                        }
                        break;
                }

                return lReturnValue * SORT_DIRECTION;
            }
            return 0;
        }

        /// <summary>
        /// Points the row at the renamed path with a fresh FileInfo, so the new name and location
        /// are read from it on the next draw.
        /// </summary>
        internal void Renamed(string pDest)
        {
            m_oFileInfo = new FileInfo(pDest);
        }

        #endregion
    }
}
