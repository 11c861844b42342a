/*
 * Draws one collapsible section of a recent-files panel and handles its input: a title row with a
 * caret, the title text and an optional sort button, followed by the rows that the application's
 * recent file manager returns for pinned folders, pinned categories or recent files. The parent
 * panel calls Draw with a running vertical offset. Draw records the title bounds, the item height
 * and whether there are items, and Height, the mouse handlers and menu placement later read those
 * values, so hit testing follows the last paint. The sort order and open state are loaded from and
 * saved to XML settings, and changing the sort rebuilds the button and repaints. Folder rows keep
 * their expanded state in the pinned-folder database or in a per-section set of hash codes. A
 * single context-menu field is shared by the section menu and the sort menu, and while it is set,
 * hover and drag handling are suppressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Recents;
using DradeZa.Util;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// One section of the recent-files panel. It is not a control itself, so painting and
    /// invalidation go through the parent panel.
    /// </summary>
    internal class RecentFileSection
    {
        /// <summary>
        /// The section kind decides which list the manager returns, which menu entries appear and
        /// what a file drop does.
        /// </summary>
        public enum SectionTypeEnum { PinnedFolders, PinnedCategories, Recent }
        
        /// <summary>
        /// Element names in the section's settings XML. Both loaders and SaveUserSettings use them,
        /// so renaming one breaks reading of saved settings.
        /// </summary>
        private const string KEY_SECTION_OPEN = "Open";
        private const string KEY_SECTION_SORT = "Sort";
        private const string KEY_SECTION_CLOSED_FOLDERS = "ClosedFolders";

        /// <summary>
        /// Row metrics shared by every section. The value -1 means not computed yet, and the first
        /// Draw fills both with DPI-scaled values of 35 and 26 pixels.
        /// </summary>
        internal static int TITLE_HEIGHT = -1;
        internal static int ROW_HEIGHT = -1;

        private Font m_oHeaderFont; 
        private RecentFilePanel m_oParentPanel;
        private SectionTypeEnum m_eSectionType;
        private RecentFileSortType m_eRecentFileSort;
        /// <summary>
        /// When true, the next RecentItems read in byFolder mode reapplies the stored open state to
        /// folder items. It starts true and is set again when the sort actually changes.
        /// </summary>
        private bool m_bRefreshClosed = true;
        /// <summary>
        /// Set between MouseDown and MouseUp so the title hover uses the stronger selected opacity.
        /// </summary>
        private bool m_bMouseDown;
        private string m_sTitle;
        private bool m_bOpen;
        /// <summary>
        /// True while the pointer is over the title row, excluding the button strip. MouseMove
        /// maintains it.
        /// </summary>
        private bool m_bSelected;
        /// <summary>
        /// Computed in each Draw. It gates button drawing, button clicks, tooltips and collapsing
        /// by click.
        /// </summary>
        private bool m_bHasItems;
        /// <summary>
        /// Total height returned by the item rows in the last Draw. It is zero when the section is
        /// collapsed or empty.
        /// </summary>
        private int m_iItemsHeight;
        /// <summary>
        /// Title row in scroll-independent panel coordinates, because the mouse handlers add the
        /// scroll offset before testing. It is Empty when a pinned section has no items.
        /// </summary>
        private Rectangle m_rTitleBounds;
        private List<ItemButton> m_oButtons;
        /// <summary>
        /// Hash codes of unpinned folder items the user expanded in this section. The set is kept
        /// only in memory and is never written by SaveUserSettings.
        /// </summary>
        private HashSet<int> m_oOpenNonpinnedFolders;
        /// <summary>
        /// The menu currently shown by this section, either the section menu or the sort menu. It
        /// is null when none is open.
        /// </summary>
        private ContextMenuStrip m_oContextMenu;
        /// <summary>
        /// Time the last menu closed. ShowContextMenuSort uses it to ignore a sort-button click
        /// within 250 ms of a close.
        /// </summary>
        private DateTime m_oContextMenuClosed;

        /// <summary>
        /// Builds the sort button before the header font is created. The theme subscription keeps
        /// the font in step with theme changes.
        /// </summary>
        public RecentFileSection(RecentFilePanel pParentPanel, SectionTypeEnum pSectionType, RecentFileSortType pRecentFileSort, string pTitle, bool pOpen)
        {
            m_oParentPanel = pParentPanel;
            m_eSectionType = pSectionType;
            m_eRecentFileSort = pRecentFileSort;
            m_sTitle = pTitle;
            m_bOpen = pOpen;
            m_bHasItems = false;
            this.m_iItemsHeight = 0;
            this.m_rTitleBounds = Rectangle.Empty;
            m_oButtons = new List<ItemButton>();
            m_oOpenNonpinnedFolders = new HashSet<int>();
            m_oContextMenu = null;
            BuildSortButton();
            m_oHeaderFont = BBTheme.Theme.FontFactory.CreateMenuFont();
            BBTheme.ThemeChanged += UpdateToCurrentTheme;
        }

        /// <summary>
        /// Replaces the header font with one from the new theme. The next Draw picks it up.
        /// </summary>
        private void UpdateToCurrentTheme(object sender, EventArgs eventArgs)
        {
            m_oHeaderFont = BBTheme.Theme.FontFactory.CreateMenuFont();
        }

        /// <summary>
        /// Sort is read as an integer parsed with PDFUtil.NFI, and Open as "1" for open and any
        /// other integer for closed. A missing element keeps the current value, and a null element
        /// changes nothing. Open is read after SetRecentFileSort because that call forces the
        /// section open, which would otherwise overwrite a saved closed state.
        /// </summary>
        internal void LoadUserSettings(XElement pXel)
        {
            if (pXel != null)
            {
                XElement sortSetting = pXel.Element(KEY_SECTION_SORT);
                m_eRecentFileSort = sortSetting != null ? (RecentFileSortType)int.Parse(sortSetting.Value, PDFUtil.NFI) : m_eRecentFileSort;
                SetRecentFileSort(m_eRecentFileSort);
                
                XElement openSetting = pXel.Element(KEY_SECTION_OPEN);
                m_bOpen = openSetting != null ? int.Parse(openSetting.Value) == 1 : m_bOpen;
            }
        }
        /// <summary>
        /// Same rules as the XElement overload, reading each setting from the text of the element's
        /// first child.
        /// </summary>
        internal void LoadUserSettings(XmlNode pXmlNode)
        {
            if (pXmlNode != null)
            {
                XmlNode sortSetting = pXmlNode.SelectSingleNode(KEY_SECTION_SORT);
                m_eRecentFileSort = sortSetting != null ? (RecentFileSortType)int.Parse(sortSetting.FirstChild.Value, PDFUtil.NFI) : m_eRecentFileSort;
                SetRecentFileSort(m_eRecentFileSort);

                XmlNode openSetting = pXmlNode.SelectSingleNode(KEY_SECTION_OPEN);
                m_bOpen = openSetting != null ? int.Parse(openSetting.FirstChild.Value) == 1 : m_bOpen;
            }
        }
        /// <summary>
        /// Writes Open as "1" or "0", then Sort as an integer. The caller supplies the enclosing
        /// element.
        /// </summary>
        internal void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            // History is never persisted; it is saved as byDate. The live section keeps its
            // current sort.
            RecentFileSortType sortToSave = m_eRecentFileSort;
            if (sortToSave == RecentFileSortType.History)
            {
                sortToSave = RecentFileSortType.byDate;
            }
            
            pXmlTextWriter.WriteElementString(KEY_SECTION_OPEN, m_bOpen ? "1" : "0");
            pXmlTextWriter.WriteElementString(KEY_SECTION_SORT, ((int)sortToSave).ToString(PDFUtil.NFI));
        }

        /// <summary>
        /// Requests a folder-state refresh only when the sort really changes. It then always opens
        /// the section, rebuilds the button to match the new sort and asks the panel to repaint.
        /// </summary>
        private void SetRecentFileSort(RecentFileSortType pRecentFileSort)
        {
            if (m_eRecentFileSort != pRecentFileSort)
            {
                m_bRefreshClosed = true;
            }
            
            m_eRecentFileSort = pRecentFileSort;
            m_bOpen = true;
            BuildSortButton();
            Invalidate();
        }
        /// <summary>
        /// Pinned categories have no sort button because they are always listed by folder. For
        /// other sections the list is replaced with one button whose icon key and text follow the
        /// current sort and whose click opens the sort menu. A sort value not listed here leaves
        /// the list empty.
        /// </summary>
        private void BuildSortButton()
        {
            if (m_eSectionType == SectionTypeEnum.PinnedCategories)
            { 
                return;
            }

            m_oButtons.Clear();
            switch (m_eRecentFileSort)
            {
                case RecentFileSortType.byDate:
                    m_oButtons.Add(new ItemButton("SortDate", CoreLoc.Translated.StrByDate, ShowContextMenuSort));
                    break;
                case RecentFileSortType.byFolder:
                    m_oButtons.Add(new ItemButton("Folder", CoreLoc.Translated.StrByFolder, ShowContextMenuSort));
                    break;
                case RecentFileSortType.byCount:
                    m_oButtons.Add(new ItemButton("Frequency", CoreLoc.Translated.StrMostAccessed, ShowContextMenuSort));
                    break;
                case RecentFileSortType.History:
                    m_oButtons.Add(new ItemButton("SortHistory", CoreLoc.Translated.StrAccessHistory, ShowContextMenuSort));
                    break;
                case RecentFileSortType.byAlpha:
                    m_oButtons.Add(new ItemButton("SortAlphabetical", CoreLoc.Translated.StrByAlpha, ShowContextMenuSort));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Handlers for the sort-menu entries. Each one passes a fixed sort to SetRecentFileSort.
        /// </summary>
        private void ButtonOnSortByDate(object sender, EventArgs e)
        {
            this.SetRecentFileSort(RecentFileSortType.byDate); 
        }
        private void ButtonOnSortByFolder(object sender, EventArgs e)
        {
            SetRecentFileSort(RecentFileSortType.byFolder); 
        }
        private void ButtonOnSortByMostAccessed(object sender, EventArgs e)
        {
            SetRecentFileSort(RecentFileSortType.byCount); 
        }
        private void ButtonOnSortByHistory(object sender, EventArgs e)
        {
            SetRecentFileSort(RecentFileSortType.History);
        }
        private void ButtonOnSortByApha(object sender, EventArgs e)
        {
            SetRecentFileSort(RecentFileSortType.byAlpha);
        }
        
        /// <summary>
        /// A collapsed section takes only its title height. For example, an open section with a
        /// 35-pixel title and items that returned 26 and 52 pixels reports 35 + 78 = 113. A hidden
        /// empty pinned section reports 0.
        /// </summary>
        public int Height
        {
            get
            {
                if (!m_bOpen)
                { 
                    return m_rTitleBounds.Height; 
                }
                return m_iItemsHeight + m_rTitleBounds.Height;
            }
        }
        /// <summary>
        /// Equals the draw-rectangle width from the last Draw, or 0 when the title is hidden.
        /// </summary>
        public int Width
        {
            get { return m_rTitleBounds.Width;}
        }
        public bool HasItems
        {
            get {return m_bHasItems ;}
        }

        /// <summary>
        /// Invalidates the whole parent panel, since the section owns no window.
        /// </summary>
        public void Invalidate()
        {
            m_oParentPanel.Invalidate();
        }

        /// <summary>
        /// Fetches a fresh list from the manager on every read, so each Draw and mouse event
        /// re-queries. Categories are always fetched byFolder with the true flag, pinned folders
        /// use the section's sort with false, and any other kind uses GetRecent. The result may be
        /// null.
        /// </summary>
        private List<RecentItem> RecentItems
        {
            get
            {
                List<RecentItem> recentItems = null;
                bool closedFolderModified = false;

                switch (m_eSectionType)
                {
                    case SectionTypeEnum.PinnedCategories:
                        recentItems = Revu.Application.RecentFileManager.GetPinned(RecentFileSortType.byFolder, true, out closedFolderModified);
                        break;
                    case SectionTypeEnum.PinnedFolders:
                        recentItems = Revu.Application.RecentFileManager.GetPinned(m_eRecentFileSort, false, out closedFolderModified);
                        break;
                    case SectionTypeEnum.Recent:
                    default:
                        recentItems = Revu.Application.RecentFileManager.GetRecent(m_eRecentFileSort, out closedFolderModified);
                        break;
                }

                // Folder open flags are reapplied only in byFolder mode, and only when a refresh
                // is pending or the manager reports changed closed folders. A pending refresh
                // therefore waits until the folder view is shown.
                if (m_eRecentFileSort == RecentFileSortType.byFolder && (m_bRefreshClosed || closedFolderModified) && recentItems != null)
                {
                    foreach (RecentItemFolder folder in recentItems.Where(it => it is RecentItemFolder))
                    {
                        this.RefreshFolderOpenState(folder);    
                    }
                    m_bRefreshClosed = false;
                }

                return recentItems; 
            }
        }

        /// <summary>
        /// A pinned folder is open when the database does not mark it closed. An unpinned folder is
        /// open only if its hash code was recorded, so it starts collapsed.
        /// </summary>
        private void RefreshFolderOpenState(RecentItemFolder folder)
        {
            folder.Open = folder.PinnedFolder != null ? !folder.PinnedFolder.IsClosed : m_oOpenNonpinnedFolders.Contains(folder.GetHashCode());
        }

        /// <summary>
        /// Lays out and paints the section. pOffset is the section top in panel coordinates and
        /// pDrawRect is the area to paint. Besides painting, it sets the row metrics, m_bHasItems,
        /// the title bounds and m_iItemsHeight, which Height and the mouse handlers use. Any
        /// exception ends this section's paint with no report, leaving those fields as last set.
        /// </summary>
        public void Draw(Graphics pGraphics, int pOffset, Rectangle pDrawRect)
        {
            try
            {
                // Computed once for the process on the first paint.
                if (TITLE_HEIGHT == -1)
                {
                    TITLE_HEIGHT = FormsUtil.ScaleUIHiRes(35);
                    ROW_HEIGHT = FormsUtil.ScaleUIHiRes(26);
                }

                List<RecentItem> recentItems = RecentItems;
                m_bHasItems = recentItems != null && recentItems.Count > 0;

                // The Recent section keeps its title even when empty. An empty pinned section gets
                // Empty bounds and so takes no space.
                if (m_bHasItems || m_eSectionType == SectionTypeEnum.Recent)
                {
                    m_rTitleBounds = new Rectangle(0, pOffset, pDrawRect.Width, TITLE_HEIGHT);
                }
                else
                {
                    m_rTitleBounds = Rectangle.Empty;
                }

                // Once the manager has loaded, an empty section is forced open, so items that
                // appear later show expanded. Clicking to collapse needs items, so an empty
                // section cannot be collapsed.
                if (!m_bHasItems && Revu.Application.RecentFileManager.IsLoaded)
                {
                    m_bOpen = true;
                }

                // Rectangle.Empty never intersects, so a hidden title draws nothing.
                if (pDrawRect.IntersectsWith(m_rTitleBounds))
                {
                    if (m_bSelected)
                    {
                        // The hover fill stops short of the buttons by their count times the
                        // default size. While the mouse is down, the selected opacity is used.
                        Rectangle rtHover = new Rectangle(m_rTitleBounds.X, m_rTitleBounds.Y, m_rTitleBounds.Width - m_oButtons.Count * ItemButton.DEFAULT_BUTTON_SIZE, m_rTitleBounds.Height);
                        double opacity = m_bMouseDown ? BBTheme.Theme.SelectedHoverOpacity : BBTheme.Theme.HoverOpacity;
                        using (var brush = new SolidBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor, BBTheme.Theme.ItemFocusedColor, opacity)))
                        {
                            pGraphics.FillRectangle(brush, rtHover);
                        }
                    }

                    // Draw section caret
                    Rectangle rtDrawBounds = ExtendedGraphics.DrawCollapseButton(pGraphics, m_rTitleBounds, !m_bOpen, DrawingJustificationEnu.Left);

                    // Draw section title
                    int titleLeft = rtDrawBounds.X + rtDrawBounds.Width + ExtendedGraphics.BUTTON_SPACER;
                    // titleTop uses panel offsets directly, like the caret and buttons.
                    int titleTop = m_rTitleBounds.Y;
                    // Keeps 24 scaled pixels free at the right. The title is skipped when no width
                    // is left.
                    int titleWidth = m_rTitleBounds.Width - titleLeft - FormsUtil.ScaleUIHiRes(24);
                    int titleHeight = m_rTitleBounds.Height;

                    if (titleWidth > 0)
                    {
                        Rectangle rect = new Rectangle(titleLeft, titleTop, titleWidth, titleHeight);
                        ExtendedGraphics.DrawText(pGraphics, m_sTitle, rect, m_oHeaderFont, BBTheme.Theme.PrimaryTextColor, ContentAlignment.MiddleLeft, true, true);
                    }

                    // Draw section buttons
                    int buttonCount = 1;
                    // Buttons are placed right to left, the first at the draw width minus
                    // BUTTON_H_OFFSET and each further one another offset to the left, centred
                    // vertically in the title row.
                    if (m_bHasItems)
                    {
                        foreach (ItemButton button in m_oButtons)
                        {
                            button.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * buttonCount++, pOffset + (TITLE_HEIGHT - button.Height) / 2));
                        }
                    }
                }
                
                // Starts below the title even when the title is hidden. With no items nothing is
                // added, and the item height works out to 0.
                int itemOffset = pOffset + TITLE_HEIGHT;

                // Draw recent files for section
                if (m_bHasItems && recentItems != null)
                {
                    // Each item draws at the running offset and returns its height, which moves
                    // the offset on to the next row.
                    if (m_bOpen)
                    {
                        foreach (RecentItem item in recentItems)
                        {
                            itemOffset += item.Draw(pGraphics, m_oParentPanel.Font, m_oParentPanel.BoldFont, itemOffset, RecentFileSection.ROW_HEIGHT, pDrawRect);
                        }
                    }
                    else
                    {
                        // A collapsed section calls NoDraw so each item knows it was not drawn in
                        // this pass.
                        foreach (RecentItem item in recentItems)
                        {
                            item.NoDraw();
                        }
                    }
                }
                
                // For example, pOffset 100 and TITLE_HEIGHT 35 give itemOffset 135, and items
                // returning 26 and 52 end it at 213, so the items height is 213 - 100 - 35 = 78.
                m_iItemsHeight = itemOffset - pOffset - TITLE_HEIGHT;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens on a right-click on the title. byFolder mode adds collapse-all, expand-all and a
        /// separator, and every section kind adds one clear entry. The menu is stored so hover
        /// pauses until it closes. It is shown at x 20 just below the title, with the scroll offset
        /// subtracted to turn panel coordinates into client coordinates.
        /// </summary>
        internal virtual void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            var arryMenuItems = new List<ToolStripItem>();

            if (m_eRecentFileSort == RecentFileSortType.byFolder)
            {
                arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCollapseAll, "Collapse", this.MenuItemCollapseAll));
                arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrExpandAll, "Expand", this.MenuItemExpandAll));
                arryMenuItems.Add(new NorraReltripSeparator());
            }

            switch (m_eSectionType)
            {
                case SectionTypeEnum.PinnedFolders:
                    arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrClearAllPinnedFiles, "Delete", this.MenuItemClear)); break;
                case SectionTypeEnum.PinnedCategories:
                    arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrClearAllCategories, "Delete", this.MenuItemClear)); break;
                case SectionTypeEnum.Recent:
                    arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrClearAllRecents, "Delete", this.MenuItemClear)); break;
            }

            m_oContextMenu = new BBContextMenuStrip();
            m_oContextMenu.Items.AddRange(arryMenuItems.ToArray());

            Control control = sender as Control;
            m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(this.ContextMenu_Closed);
            m_oContextMenu.Show(control, new Point(20, m_rTitleBounds.Bottom - pScrollOffset));
        }

        /// <summary>
        /// Shared close handler for both menus. It stamps the close time for the 250 ms debounce
        /// and clears the field so hover resumes. It unhooks itself and disposes the menu through
        /// BeginInvoke, which runs the disposal after this event returns. Finally it unchecks the
        /// sort button and repaints immediately.
        /// </summary>
        private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oContextMenuClosed = DateTime.Now;
            m_oContextMenu = null;
            ToolStripDropDown closedMenu = sender as ToolStripDropDown;
            if (closedMenu != null)
            {
                closedMenu.Closed -= new ToolStripDropDownClosedEventHandler(this.ContextMenu_Closed);
                m_oParentPanel.BeginInvoke(new Action(closedMenu.Dispose));
            }
            m_oButtons.ForEach(button => button.Checked = false);
            m_oParentPanel.Refresh();
        }

        /// <summary>
        /// Acts only in byFolder mode. Going through MarkFolderAsOpenOrClosed stores the state of
        /// pinned folders in the database and of unpinned folders in the hash set.
        /// </summary>
        private void MenuItemExpandAll(object sender, EventArgs e)
        {
            if (m_eRecentFileSort == RecentFileSortType.byFolder)
            {
                foreach (RecentItem recentItem in RecentItems)
                {
                    if (recentItem is RecentItemFolder)
                    {
                        this.MarkFolderAsOpenOrClosed(recentItem, true);
                    }
                }
            }
        }

        /// <summary>
        /// The counterpart of MenuItemExpandAll, storing each folder as closed.
        /// </summary>
        private void MenuItemCollapseAll(object sender, EventArgs e)
        {
            if (m_eRecentFileSort == RecentFileSortType.byFolder)
            {
                foreach (RecentItem recentItem in RecentItems)
                {
                    if (recentItem is RecentItemFolder)
                    {
                        this.MarkFolderAsOpenOrClosed(recentItem, false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Asks a yes/no question with a message for this section kind and clears only on Yes.
        /// Pinned folders call ClearFolders(false), categories call ClearFolders(true) and recents
        /// call ClearRecents. The panel refreshes whatever the answer.
        /// </summary>
        private void MenuItemClear(object sender, EventArgs e)
        {
            DialogQuestion YesNoDialog = new DialogQuestion();

            switch (m_eSectionType)
            {
                case SectionTypeEnum.PinnedFolders:
                    YesNoDialog.SetupQuestion(CoreLoc.Translated.StrClearRecentHistory, CoreLoc.Translated.StrAreYouSureClearPinnedFiles, DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (YesNoDialog.ShowDialog(m_oParentPanel) == DialogResult.Yes)
                    {
                        Revu.Application.RecentFileManager.ClearFolders(false);
                    }
                    break;
                case SectionTypeEnum.PinnedCategories:
                    YesNoDialog.SetupQuestion(CoreLoc.Translated.StrClearRecentHistory, CoreLoc.Translated.StrAreYouSureClearPinnedCategories, DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (YesNoDialog.ShowDialog(m_oParentPanel) == DialogResult.Yes)
                    {
                        Revu.Application.RecentFileManager.ClearFolders(true);
                    }
                    break;
                case SectionTypeEnum.Recent:
                    YesNoDialog.SetupQuestion(CoreLoc.Translated.StrClearRecentHistory, CoreLoc.Translated.StrAreYouSureClearRecents, DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (YesNoDialog.ShowDialog(m_oParentPanel) == DialogResult.Yes)
                    {
                        Revu.Application.RecentFileManager.ClearRecents();
                    }
                    break;
            }

            m_oParentPanel.Refresh();
        }

        /// <summary>
        /// Reached through the sort button's callback. Pinned categories have no sort menu.
        /// </summary>
        internal virtual void ShowContextMenuSort(object sender, MouseEventArgs e, int pScrollOffset)
        {
            try
            {
                if (m_eSectionType == SectionTypeEnum.PinnedCategories)
                {
                    return;
                }
                // Makes the button a toggle. An open menu is hidden, and a click within 250 ms of
                // a close is taken as part of that close. In both cases the button is unchecked
                // and no menu opens.
                if (m_oContextMenu != null || (DateTime.Now - this.m_oContextMenuClosed).TotalMilliseconds < 250.0)
                {
                    if (m_oContextMenu != null)
                    {
                        m_oContextMenu.Hide();
                    }
                    m_oButtons.ForEach(button => button.Checked = false);
                    return;
                }

                // Entry order is date, then folder, then most-accessed and history for Recent or
                // alphabetical for pinned folders. The check indexes below depend on that order.
                // For example, pinned folders sorted byAlpha have the entries date, folder and
                // alpha, so index 2 checks alphabetical.
                var arryMenuItems = new List<ToolStripMenuItem>();

                arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrByDate, "SortDate", this.ButtonOnSortByDate));
                arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrByFolder, "Folder", this.ButtonOnSortByFolder));
                if (m_eSectionType == SectionTypeEnum.Recent)
                {
                    arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrMostAccessed, "Frequency", this.ButtonOnSortByMostAccessed));
                    arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrAccessHistory, "SortHistory", this.ButtonOnSortByHistory));
                }
                else if (m_eSectionType == SectionTypeEnum.PinnedFolders)
                {
                    arryMenuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrByAlpha, "SortAlphabetical", this.ButtonOnSortByApha));
                }

                switch (m_eRecentFileSort)
                {
                    case RecentFileSortType.byDate:
                        arryMenuItems[0].Checked = true;
                        break;
                    case RecentFileSortType.byFolder:
                        arryMenuItems[1].Checked = true;
                        break;
                    case RecentFileSortType.byCount:
                        arryMenuItems[2].Checked = true;
                        break;
                    case RecentFileSortType.History:
                        arryMenuItems[3].Checked = true;
                        break;
                    case RecentFileSortType.byAlpha:
                        arryMenuItems[2].Checked = true;
                        break;
                }

                m_oContextMenu = new BBContextMenuStrip();
                m_oContextMenu.Items.AddRange(arryMenuItems.ToArray());

                Control panel = sender as Control;
                // The sort button shows as checked while its menu is open, and ContextMenu_Closed
                // clears it.
                m_oButtons.ForEach(button => button.Checked = true);
                int scrollbarWidth = 0;
                if (panel is RecentFilePanel)
                {
                    scrollbarWidth = (panel as RecentFilePanel).GetScrollBarWidth();
                }
                m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(this.ContextMenu_Closed);
                // Anchored 20 pixels left of the panel's right edge, less any scrollbar width,
                // just under the title in client coordinates.
                m_oContextMenu.Show(panel, new Point(panel.Width - 20 - scrollbarWidth, m_rTitleBounds.Bottom - pScrollOffset));
                Invalidate();
            }
            catch (Exception ex)
            {
                // Failures are reported through PDFUtil.Report.Err rather than thrown to the
                // panel.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Only records the pressed state for shading. Hit testing happens in MouseUp.
        /// </summary>
        internal void MouseDown(MouseEventArgs e, int pScrollOffset)
        {
            m_bMouseDown = true;
            Invalidate();
        }

        /// <summary>
        /// Buttons get the click first, and a handled click stops processing. Next the title is
        /// tested: a left click toggles the section when it has items and a right click opens the
        /// section menu. Any other mouse button on the title falls through to the items.
        /// </summary>
        internal void MouseUp(MouseEventArgs e, int pScrollOffset)
        {
            m_bMouseDown = false;

            if (m_bHasItems)
            {
                for (int i = 0; i < m_oButtons.Count; i++)
                {
                    if (m_oButtons[i].CheckMouseUp(m_oParentPanel, e, pScrollOffset))
                    {
                        return;
                    }
                }
            }

            // Adds the scroll offset to turn client coordinates into the panel coordinates of the
            // title bounds.
            Point ptMouse = new Point(e.X, e.Y + pScrollOffset);
            if (m_rTitleBounds.Contains(ptMouse))
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        if (m_bHasItems)
                        {
                            m_bOpen = !m_bOpen;
                            Invalidate();
                        }
                        return;
                    case MouseButtons.Right:
                        ShowContextMenu(m_oParentPanel, e, pScrollOffset);
                        return;
                }
            }

            List<RecentItem> recentItems = RecentItems;
            // Items react only while the section is open. The first item that handles the click
            // ends the loop.
            if (recentItems != null && m_bOpen)
            {
                foreach (RecentItem recentItem in recentItems)
                {
                    if (recentItem.CheckMouseUp(m_oParentPanel, e, pScrollOffset))
                    {
                        if (recentItem is RecentItemFolder)
                        {
                            RecentItemFolder folder = (recentItem as RecentItemFolder);
                            // The item's own click handling may have flipped folder.Open, and
                            // passing that value stores the new state.
                            this.MarkFolderAsOpenOrClosed(folder, folder.Open);
                        }
                        Invalidate();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Non-folder items are ignored. Pinned folders are saved in the database with an inverted
        /// flag, since it stores closed rather than open. Unpinned folders are added to or removed
        /// from the hash set by hash code.
        /// </summary>
        private void MarkFolderAsOpenOrClosed(RecentItem ri, bool isOpen)
        {
            if (!(ri is RecentItemFolder))
            {
                return;
            }
            
            RecentItemFolder folder = ri as RecentItemFolder;
            folder.Open = isOpen;

            if (folder.PinnedFolder != null)
            {
                Revu.Application.RecentFilesDb.MarkPinnedFolderAsOpenedOrClosed(folder.PinnedFolder, !isOpen);
            }
            else
            { 
                int folderHash = folder.GetHashCode();
                if (isOpen)
                {
                    m_oOpenNonpinnedFolders.Add(folderHash);
                }
                else
                {
                    m_oOpenNonpinnedFolders.Remove(folderHash);
                }
            }
        }
        
        /// <summary>
        /// Does nothing while a menu is open, so hover state stays fixed. A change in title
        /// selection is reported to pPanel.SelectionChanged. Buttons get the scroll-adjusted point,
        /// while items get the raw location and the offset. The panel repaints only if some hover
        /// state changed.
        /// </summary>
        internal void MouseMove(IItemPreviewContainer pPanel, MouseEventArgs e, int pScrollOffset)
        {
            if (m_oContextMenu != null)
            {
                return;
            }

            bool isNeedUpdate = false;

            Point ptMouse = new Point(e.X, e.Y + pScrollOffset);

            Rectangle rect = new Rectangle(m_rTitleBounds.X, m_rTitleBounds.Y, m_rTitleBounds.Width - ItemButton.DEFAULT_BUTTON_SIZE * m_oButtons.Count, m_rTitleBounds.Height);
            bool selected = rect.Contains(ptMouse);
            if (selected != m_bSelected)
            {
                m_bSelected = selected;
                isNeedUpdate = true;
                pPanel.SelectionChanged(this, m_bSelected);
            }

            if (m_bHasItems)
            {
                foreach (ItemButton button in m_oButtons)
                {
                    if (button.CheckOverChanged(pPanel, ptMouse))
                    { 
                        isNeedUpdate = true;
                    }
                }
            }

            List<RecentItem> recentItems = RecentItems;
            if (recentItems != null && m_bOpen)
            {
                foreach (RecentItem recentItem in recentItems)
                {
                    if (recentItem.CheckMouseOverChanged(pPanel, e.Location, pScrollOffset))
                    {   
                        isNeedUpdate = true;
                    }
                }
            }

            if (isNeedUpdate)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Passes the drag to each item in turn until one handles it. It is ignored while a menu is
        /// open or the section is collapsed.
        /// </summary>
        internal void MouseDrag(RecentFilePanel pPanel, MouseEventArgs e, int pScrollOffset)
        {
            if (m_oContextMenu != null)
            {
                return;
            }

            List<RecentItem> recentItems = RecentItems;
            if (recentItems != null && m_bOpen)
            {
                foreach (RecentItem recentItem in recentItems)
                {
                    if (recentItem.MouseDrag(pPanel, e, pScrollOffset))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Button tooltips are anchored to the title's right edge in client coordinates.
        /// bShowingTooltip is combined with OR across the buttons and then passed to the items, so
        /// they know whether a button tooltip is already showing.
        /// </summary>
        internal void MouseHover(EventArgs e, RecentFilePanel pRecentFilePanel, Point pMousePosition, int pScrollOffset)
        {
            Point ptTitleBounds = new Point(m_rTitleBounds.Width, m_rTitleBounds.Top - pScrollOffset);
            bool bShowingTooltip = false;
            if (m_oButtons != null && m_bHasItems)
            {
                foreach (ItemButton button in m_oButtons)
                {
                    bShowingTooltip |= button.ShowToolTip(pRecentFilePanel, pMousePosition, ptTitleBounds);
                }
            }

            if (m_bOpen)
            {
                List<RecentItem> recentItems = RecentItems;
                if (recentItems != null)
                {
                    foreach (RecentItem recentItem in recentItems)
                    {
                        recentItem.ShowToolTip(pRecentFilePanel, pMousePosition, pScrollOffset, bShowingTooltip);
                    }
                }
            }
        }

        /// <summary>
        /// Handles files dropped on the section. Pinned folders pin them with no category, and the
        /// Recent section ignores the drop. For categories, a drop on the title asks for a new
        /// category name, and a cancel or an empty name pins nothing. A drop elsewhere pins the
        /// files into each category folder whose bounds contain pLocation.
        /// </summary>
        internal void PinFiles(string[] sFiles, Point pLocation)
        {
            if (m_eSectionType == SectionTypeEnum.PinnedFolders)
            {
                Revu.Application.RecentFileManager.PinFiles(sFiles, null);
            }
            else if (this.m_eSectionType == SectionTypeEnum.PinnedCategories)
            {
                if (m_rTitleBounds.Contains(pLocation))
                { // prompt for a new folder name
                    DialogInputBox NewFolderDlg = new DialogInputBox(CoreLoc.Translated.StrPinnedCategory, CoreLoc.Translated.StrEnterNameOfNewPinnedCategory, CoreLoc.Translated.StrCategoryColon, 248);
                    if (NewFolderDlg.ShowDialog(m_oParentPanel) == DialogResult.OK
                        && !string.IsNullOrEmpty(NewFolderDlg.Value))
                    {
                        Revu.Application.RecentFileManager.PinFiles(sFiles, NewFolderDlg.Value);
                    }
                }
                else
                {
                    // The loop casts each item to RecentItemFolder, which matches the byFolder
                    // listing that pinned categories always use.
                    foreach (RecentItemFolder recentItem in RecentItems)
                    {
                        if (recentItem.Bounds.Contains(pLocation))
                        {
                            Revu.Application.RecentFileManager.PinFiles(sFiles, recentItem.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closing the menu runs ContextMenu_Closed, which clears the field. Items are asked to
        /// close their own menus only while the section is open.
        /// </summary>
        internal void CloseContextMenus()
        {
            if (m_oContextMenu != null)
            {
                m_oContextMenu.Close();
            }

            if (m_bOpen)
            {
                List<RecentItem> recentItems = RecentItems;
                if (recentItems != null)
                {
                    foreach (RecentItem recentItem in recentItems)
                    {
                        recentItem.CloseContextMenus();
                    }
                }
            }
        }
    }
}
