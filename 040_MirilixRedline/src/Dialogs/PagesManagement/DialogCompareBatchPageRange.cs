/*
 * Runs a resizable dialog that builds a batch list of document pairs to compare, where each row
 * holds an A side shown in the first three columns and a B side in the last three. DoDialog copies
 * the caller's items into the list view, optionally seeds it from a batch file or a file-open
 * prompt, shows the dialog and writes the edited list back only on OK. The add, delete, move,
 * swap, sort and load handlers edit the rows and then call RefreshDisplay. RefreshDisplay only
 * restarts a short timer, and that timer's tick runs RealRefresh once to set the buttons, so a
 * burst of edits costs one refresh. Window resizes and column width changes are debounced the same
 * way through a second timer. Batches are saved and loaded as XML with a CompareSet root that
 * holds one DocItemPair element per row.
 */
namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using DradeZa;
    using DradeZa.Geometry;
    using DradeZa.Util;
    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Redline.Tools;

    public class DialogCompareBatchPageRange : DialogCompareBase
    {
        #region Ctor

        /// <summary>
        /// m_bBatchListChanged starts true so that the first RealRefresh works out whether the two
        /// add-open-files buttons should be enabled; the other flags would be false by default
        /// anyway.
        /// </summary>
        public DialogCompareBatchPageRange()
        {
            m_bIsUpdating = false;
            m_bIsResizing = false;
            m_bWindowResized = false;
            m_bBatchListChanged = true;

            m_bUpdateThumbs = false;
            m_nLastWidth = 0;

            InitializeComponent();

        }

        #endregion // Ctor

        #region EventHandlers

        /// <summary>
        /// Lays out two vertical button stacks beside the list, the second call passing true.
        /// Restores the window size and the six column widths that buttonOK_Click saved. Then
        /// switches the list view to owner drawing so that each side's cells can get their own
        /// colours.
        /// </summary>
        private void DialogComparePageRange_Load(object sender, EventArgs e)
        {
            FormsUtil.LayoutVerticalButtons(m_lvBatchList, new[]
                                             {
                                                 buttonSort, 
                                                 buttonUp, 
                                                 buttonDown,
                                                 buttonDelete
                                             });

            FormsUtil.LayoutVerticalButtons(m_lvBatchList, true, new[]
                                             {
                                                 buttonSwitchSets,
                                                 buttonUpOrigFile,
                                                 buttonDownOrigFile,
                                                 buttonDeleteOrigFile
                                             });


            this.Height = PreferenceKeg.CompareBatchWindowHeight;
            this.Width = PreferenceKeg.CompareBatchWindowWidth;
            // Columns 0 to 2 are the A side and 3 to 5 the B side, in the order the designer adds
            // them; the draw handler and the OK handler rely on the same order.
            m_lvBatchList.Columns[0].Width = PreferenceKeg.CompareBatchColumnFileA;
            m_lvBatchList.Columns[1].Width = PreferenceKeg.CompareBatchColumnPathA;
            m_lvBatchList.Columns[2].Width = PreferenceKeg.CompareBatchColumnPagesA;
            m_lvBatchList.Columns[3].Width = PreferenceKeg.CompareBatchColumnFileB;
            m_lvBatchList.Columns[4].Width = PreferenceKeg.CompareBatchColumnPathB;
            m_lvBatchList.Columns[5].Width = PreferenceKeg.CompareBatchColumnPagesB;

            //Owner drawn columns
            m_lvBatchList.OwnerDraw = true;
            // These two handlers are attached here rather than in the designer, and the
            // FormClosing handler detaches them again.
            m_lvBatchList.DrawColumnHeader += listViewBatch_DrawColumnHeader;
            m_lvBatchList.DrawSubItem += listViewBatch_DrawSubItem;
            m_lvBatchList.SetListViewColumnSizes();

            //Remove the date sort option
            contextMenuStripSort.Items.RemoveAt(contextMenuStripSort.Items.Count - 1);

            // Only schedules the first button-state refresh on the update timer; the buttons
            // change when the timer ticks.
            RefreshDisplay();
        }

        /// <summary>
        /// Shows the dialog modally on items made by Clone from baseItems, so the caller's list is
        /// only changed on OK, when baseItems is refilled and true is returned. When fileToOpen is
        /// given, its batch is appended. Otherwise, with bAddTabOpenFiles set and no open document
        /// eligible, the user must pick A-side files first, and a cancelled or empty pick returns
        /// false without showing the dialog. selectedIndex must be below the row count whenever
        /// rows exist, because it is used without a range check.
        /// </summary>
        internal bool DoDialog(IWin32Window owner, Redline rdline, Documents docs, List<CompareDocsItem> baseItems, ref int selectedIndex, bool bAddTabOpenFiles, string fileToOpen)
        {
            this.Text = Properties.Resources.ProductName + " Compare Documents";
            m_oRedline = rdline;
            this.TmpDocuments = docs;
            m_bIsUpdating = false;

            m_lvBatchList.Items.Clear();
            foreach (CompareDocsItem item in baseItems)
            {
                m_lvBatchList.Items.Add((CompareDocsItem)item.Clone());
            }
            if (fileToOpen != null)
            {
                ProcessLoadBatchFiles(fileToOpen);
            }
            else if (bAddTabOpenFiles)
            {
                if (!AreOpenFilesAvailable())
                {
                    if (!OpenBatchFiles(owner, true))
                        return false;
                }
            }
            // Calling the selection handler directly, with null arguments it ignores, schedules a
            // refresh even when setting Selected raised no event.
            if (m_lvBatchList.Items.Count > 0)
            {
                m_lvBatchList.Items[selectedIndex].Selected = true;
                listViewBatch_SelectedIndexChanged(null, null); //Needed to refresh styling. 
            }

            if (ShowDialog(owner) == DialogResult.OK)
            {
                // The list view's own item objects are put into baseItems, so the caller receives
                // the objects that were edited in the dialog.
                baseItems.Clear();
                foreach (CompareDocsItem item in m_lvBatchList.Items)
                {
                    baseItems.Add(item);
                }
                if (m_lvBatchList.SelectedItems != null && m_lvBatchList.SelectedItems.Count > 0)
                {
                    // selectedIndex is replaced only when the old value falls past the end of the
                    // new list. For example, 5 with only 3 rows left becomes the first selected
                    // row's index; otherwise the caller's index is kept even if another row was
                    // selected.
                    if (selectedIndex > baseItems.Count - 1)
                        selectedIndex = m_lvBatchList.SelectedItems[0].Index;
                    m_lvBatchList.SelectedItems[0].Selected = false;
                }
                m_lvBatchList.Clear();
                return true;
            }

            // On cancel or close, baseItems and selectedIndex are left exactly as they were passed
            // in.
            if (m_lvBatchList.SelectedItems != null && m_lvBatchList.SelectedItems.Count > 0)
                m_lvBatchList.SelectedItems[0].Selected = false;
            m_lvBatchList.Clear();
            return false;
        }

        //Listing Page New File and Original File
        private void listViewBatch_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Headers keep the system drawing; only the sub-items get the custom colours.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Colours each cell by side and state. Columns 0 to 2 use the new-file colours and columns
        /// 3 to 5 the original-file colours. A selected row takes the focused or not-focused colour
        /// depending on whether the list has focus, and only the focused case switches the text to
        /// HighlightText. An unselected A-side cell keeps ColorNewFile from the initial value.
        /// </summary>
        private void listViewBatch_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            Color backColor = m_lvBatchList.ColorNewFile;
            Color forewColor = SystemColors.WindowText;
            if (e.ColumnIndex > 2)
            {
                if ((e.ItemState & ListViewItemStates.Selected) != 0)
                {
                    if (m_lvBatchList.Focused)
                    {
                        backColor = m_lvBatchList.ColorOrigFileFocused;
                        forewColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        backColor = m_lvBatchList.ColorOrigFileNotFocused;
                    }
                }
                else
                {
                    backColor = m_lvBatchList.ColorOrigFile;
                }
            }
            else
            {
                if ((e.ItemState & ListViewItemStates.Selected) != 0)
                {
                    if (m_lvBatchList.Focused)
                    {
                        backColor = m_lvBatchList.ColorNewFileFocused;
                        forewColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        backColor = m_lvBatchList.ColorNewFileNotFocused;
                    }
                }
            }

            // The chosen colours are stored on the sub-item before the background and text are
            // painted, so both paint calls use them.
            e.SubItem.BackColor = backColor;
            e.SubItem.ForeColor = forewColor;
            e.DrawBackground();
            e.DrawText();

        }

        private void buttonAddCompareFile_Click(object sender, EventArgs e)
        {
            // Both add-file buttons go through OpenBatchFiles, where true targets the A side and
            // false the B side.
            OpenBatchFiles(this, true);
        }

        private void buttonAddOrigFiles_Click(object sender, EventArgs e)
        {
            OpenBatchFiles(this, false);
        }

        private void buttonAddOpenFilesCompare_Click(object sender, EventArgs e)
        {
            // Passing null file names with setDefaultName true makes AddOpenFiles take every
            // eligible document already open in the application instead of prompting for files.
            AddOpenFiles(null, true, true);
        }

        private void buttonAddOpenFilesOrig_Click(object sender, EventArgs e)
        {
            AddOpenFiles(null, false, true);
        }

        private void buttonLoadBatch_Click(object sender, EventArgs e)
        {
            // A loaded batch is appended to the current rows rather than replacing them, and the
            // change flag makes the next refresh re-check the add-open-files buttons.
            if (m_oOpenFileDialogBatch.ShowDialog(this) == DialogResult.OK)
            {
                ProcessLoadBatchFiles(m_oOpenFileDialogBatch.FileName);
                m_bBatchListChanged = true;
            }
        }

        private void buttonSaveBatch_Click(object sender, EventArgs e)
        {
            // Saves the rows in their current order, including half-filled pairs, which are
            // written with only the side they have.
            if (m_oSaveFileDialogBatch.ShowDialog(this) == DialogResult.OK)
            {
                WriteBatchItemsList(m_oSaveFileDialogBatch.FileName);
            }
        }

        /// <summary>
        /// A row with either side missing, or with different page counts on its two sides, shows an
        /// error and sets DialogResult to None, which keeps the form open. The window size and
        /// column widths are stored for the next Load only when every row passes.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            foreach (CompareDocsItem item in m_lvBatchList.Items)
            {
                if (item.SubDocItemA == null || item.SubDocItemB == null)
                {
                    ShowAbortError(Properties.Resources.compareAllErrorMissingfiles_2211, false);
                    DialogResult = DialogResult.None;
                    return;
                }
                if (item.SubDocItemA.Pages.Count != item.SubDocItemB.Pages.Count)
                {
                    ShowAbortError(Properties.Resources.compareAllErrorDifferentPageCount_2214, false);
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            //Capture all the preferences
            PreferenceKeg.CompareBatchWindowHeight = this.Height;
            PreferenceKeg.CompareBatchWindowWidth = this.Width;
            PreferenceKeg.CompareBatchColumnFileA = m_lvBatchList.Columns[0].Width;
            PreferenceKeg.CompareBatchColumnPathA = m_lvBatchList.Columns[1].Width;
            PreferenceKeg.CompareBatchColumnPagesA = m_lvBatchList.Columns[2].Width;
            PreferenceKeg.CompareBatchColumnFileB = m_lvBatchList.Columns[3].Width;
            PreferenceKeg.CompareBatchColumnPathB = m_lvBatchList.Columns[4].Width;
            PreferenceKeg.CompareBatchColumnPagesB = m_lvBatchList.Columns[5].Width;

        }

        //==================================================================

        private void listViewBatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // m_bDisableUpdates is inherited; while it is set, selection changes schedule no
            // refresh.
            if (!m_bDisableUpdates)
                RefreshDisplay();
        }

        private void listViewBatch_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key removes whole rows with both of their sides, unlike
            // buttonDelete_Click, which only clears the A side.
            if (e.KeyCode == Keys.Delete) //Delete Comparison
                DeleteItem();
        }

        private void buttonSort_Click(object sender, EventArgs e)
        {
            // Opens the sort menu at the button's right edge. Show returns at once, so this
            // refresh runs before any choice is made, and the menu handlers do the sorting.
            contextMenuStripSort.Show(groupBoxInsertFiles.PointToScreen(new Point(buttonSort.Location.X + buttonSort.Size.Width, buttonSort.Location.Y)));
            RefreshDisplay();
        }

        private void filenameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SortCompareDocs(PageRangeDocItem.SortByEnum.Name);
        }

        private void fullPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SortCompareDocs(PageRangeDocItem.SortByEnum.Path);
        }

        private void dateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SortCompareDocs(PageRangeDocItem.SortByEnum.Date);
        }

        private void columnHeaderPages_Click(object sender, EventArgs e)
        {
            // The two page-column handlers order the rows by StartPage and EndPage respectively.
            SortCompareDocs(PageRangeDocItem.SortByEnum.StartPage);
        }

        private void columnHeaderOrigPages_Click(object sender, EventArgs e)
        {
            SortCompareDocs(PageRangeDocItem.SortByEnum.EndPage);
        }

        private void SortCompareDocs(PageRangeDocItem.SortByEnum sortType)
        {
            // The sort key is a static shared by all CompareDocsItem objects, so it has to be set
            // before List.Sort compares the items by their default comparison. List.Sort is not
            // stable, so rows that compare equal may swap places. The list is then rebuilt by
            // clearing it and re-adding the items in sorted order.
            CompareDocsItem.gstrSortBy = sortType;
            List<CompareDocsItem> sortedItems = new List<CompareDocsItem>();
            foreach (CompareDocsItem item in m_lvBatchList.Items)
            {
                sortedItems.Add(item);
            }
            sortedItems.Sort();
            m_lvBatchList.Items.Clear();
            foreach (CompareDocsItem item in sortedItems)
            {
                m_lvBatchList.Items.Add(item);
            }
            m_lvBatchList.Focus();
        }

        //**********************************
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Clears only the A side of each selected row and skips rows whose A side is already
            // empty. The document is closed in TmpDocuments only if CanAddOpenDoc, asked after the
            // side is cleared, finds no other row using it. A row is removed only when its B side
            // is empty too. The start index is clamped to the new last row: deleting rows 3 and 4
            // of five leaves index 3, which is clamped to 2. That row is reselected only if a row
            // was actually removed.
            if (m_lvBatchList.SelectedItems != null && m_lvBatchList.SelectedItems.Count > 0)
            {
                bool removed = false;
                int index = m_lvBatchList.SelectedItems[0].Index;
                foreach (CompareDocsItem item in m_lvBatchList.SelectedItems)
                {
                    if (item.SubDocItemA != null)
                    {
                        m_bBatchListChanged = true;
                        Document doc = item.SubDocItemA.Document;
                        item.SwitchFileNewFile(null);
                        if (CanAddOpenDoc(doc))
                            TmpDocuments.Close(doc.FileName, false);
                        if (item.SubDocItemB == null)
                        {
                            removed = true;
                            m_lvBatchList.Items.Remove(item);
                        }
                    }
                }
                if (index > m_lvBatchList.Items.Count - 1)
                    index = m_lvBatchList.Items.Count - 1;
                // When only sides were cleared and no row left the list, the existing selection
                // stays as it was.
                if (removed)
                {
                    if (index >= 0)
                    {
                        m_lvBatchList.Items[index].Selected = true;
                        listViewBatch_SelectedIndexChanged(null, null);
                    }
                    else
                        m_oCurrentDocItem = null;
                }
            }
            m_lvBatchList.Focus();
            RefreshDisplay();
        }

        /// <summary>
        /// Removes every selected row outright. Each row leaves the list before CanAddOpenDoc is
        /// asked, so that check no longer sees the row's own files, and a document is closed only
        /// when no other row uses it.
        /// </summary>
        private void DeleteItem()
        {
            if (m_lvBatchList.SelectedItems != null && m_lvBatchList.SelectedItems.Count > 0)
            {
                int index = m_lvBatchList.SelectedItems[0].Index;
                foreach (CompareDocsItem item in m_lvBatchList.SelectedItems)
                {
                    m_bBatchListChanged = true;
                    m_lvBatchList.Items.Remove(item);
                    if (item.SubDocItemA != null)
                        if (CanAddOpenDoc(item.SubDocItemA.Document))
                            TmpDocuments.Close(item.SubDocItemA.FileName, false);
                    if (item.SubDocItemB != null)
                        if (CanAddOpenDoc(item.SubDocItemB.Document))
                            TmpDocuments.Close(item.SubDocItemB.FileName, false);
                }
                // Every selected row was removed here, so a neighbour is reselected whenever any
                // rows remain, and an empty list clears m_oCurrentDocItem.
                if (index > m_lvBatchList.Items.Count - 1)
                    index = m_lvBatchList.Items.Count - 1;

                if (index >= 0)
                {
                    m_lvBatchList.Items[index].Selected = true;
                    listViewBatch_SelectedIndexChanged(null, null);
                }
                else
                    m_oCurrentDocItem = null;
            }
            m_lvBatchList.Focus();
            RefreshDisplay();
        }

        private void buttonDeleteOrigFile_Click(object sender, EventArgs e)
        {
            // Works like buttonDelete_Click for the B side: it clears with SwitchFileOrigItem,
            // closes the document once no row uses it, and removes a row only when its A side is
            // already empty.
            if (m_lvBatchList.SelectedItems != null && m_lvBatchList.SelectedItems.Count > 0)
            {
                bool removed = false;
                int index = m_lvBatchList.SelectedItems[0].Index;
                foreach (CompareDocsItem item in m_lvBatchList.SelectedItems)
                {
                    if (item.SubDocItemB != null)
                    {
                        m_bBatchListChanged = true;
                        Document doc = item.SubDocItemB.Document;
                        item.SwitchFileOrigItem(null);
                        if (CanAddOpenDoc(doc))
                            TmpDocuments.Close(doc.FileName, false);
                        if (item.SubDocItemA == null)
                        {
                            removed = true;
                            m_lvBatchList.Items.Remove(item);
                        }
                    }
                }
                if (index > m_lvBatchList.Items.Count - 1)
                    index = m_lvBatchList.Items.Count - 1;
                if (removed)
                {
                    if (index >= 0)
                    {
                        m_lvBatchList.Items[index].Selected = true;
                        listViewBatch_SelectedIndexChanged(null, null);
                    }
                    else
                        m_oCurrentDocItem = null;
                }
            }
            m_lvBatchList.Focus();
            RefreshDisplay();
        }

        private void buttonSwitchFile_Click(object sender, EventArgs e)
        {
            // Swaps the sides within each selected row by passing that row's B and A items to
            // SwitchDocsAround in that order; the rows keep their positions.
            ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
            if (items.Count > 0)
            {
                foreach (CompareDocsItem item in items)
                {
                    item.SwitchDocsAround(item.SubDocItemB, item.SubDocItemA);
                }
            }
            m_lvBatchList.Focus();
            RefreshDisplay();
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
            // Ignored when the first selected row is already at the top, so MoveFiles never
            // targets index -1.
            if (items.Count > 0 && items[0].Index != 0)
            {
                MoveFiles(true, true);
            }
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
            // Down is checked against the last selected row, so MoveFiles never targets the index
            // past the end.
            if (items.Count > 0 && items[items.Count - 1].Index != m_lvBatchList.Items.Count - 1)
            {
                MoveFiles(false, true);
            }
        }

        private void buttonUpOrigFile_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
            // The B-side buttons use the same bounds checks but pass false, so MoveFiles swaps B
            // items.
            if (items.Count > 0 && items[0].Index != 0)
            {
                MoveFiles(true, false);
            }
        }

        private void buttonDownOrigFile_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
            if (items.Count > 0 && items[items.Count - 1].Index != m_lvBatchList.Items.Count - 1)
            {
                MoveFiles(false, false);
            }
        }

        /// <summary>
        /// Moves one side of each selected row by swapping that side's item with the neighbouring
        /// row's, leaving the other side in place. Moving up walks the selection from top to
        /// bottom. For example, with rows 2 and 3 selected, row 2 swaps with 1, then row 3 swaps
        /// with 2, and rows 1 and 2 end up selected. The pending selection indexes are collected in
        /// gotoIndexes as the swaps happen.
        /// </summary>
        private void MoveFiles(bool bMoveUp, bool bRightSide)
        {
            List<CompareDocsItem> moveItems = new List<CompareDocsItem>();
            List<int> gotoIndexes = new List<int>();
            ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
            for (int i = 0; i < items.Count; i++)
            {
                CompareDocsItem item = null;
                int newIndex = 0;
                if (bMoveUp)
                {
                    item = items[i] as CompareDocsItem;
                    newIndex = item.Index - 1;
                }
                else
                {
                    // Moving down takes the selected rows from the bottom up, so each item swaps
                    // into a neighbour that has already moved on rather than one still waiting to
                    // move.
                    item = items[items.Count - (i + 1)] as CompareDocsItem;
                    newIndex = item.Index + 1;
                }
                gotoIndexes.Add(newIndex);
                // item2 is the neighbouring row at newIndex; the callers' bounds checks keep it in
                // range.
                CompareDocsItem item2 = m_lvBatchList.Items[newIndex] as CompareDocsItem;

                // True swaps the SubDocItemA items and false the SubDocItemB items.
                if (bRightSide)
                {
                    PageRangeDocItem origItem = item.SubDocItemA;
                    item.SwitchFileNewFile(item2.SubDocItemA);
                    item2.SwitchFileNewFile(origItem);
                }
                else
                {
                    PageRangeDocItem origItem = item.SubDocItemB;
                    item.SwitchFileOrigItem(item2.SubDocItemB);
                    item2.SwitchFileOrigItem(origItem);
                }

                // Each touched row is recorded once, so that the pass below can drop rows left
                // with no document on either side.
                if (!moveItems.Contains(item))
                    moveItems.Add(item);
                if (!moveItems.Contains(item2))
                    moveItems.Add(item2);
            }
            foreach (CompareDocsItem item in moveItems)
            {
                // Removing a row shifts later rows up by one, so each pending index above it is
                // decremented and one equal to it is dropped. For example, removing row 1 turns
                // pending [1, 2] into [1].
                if (item.SubDocItemA == null && item.SubDocItemB == null)
                {
                    int gotoIndex = item.Index;
                    m_lvBatchList.Items.Remove(item);
                    //Adjust for the Items that may have been affected by the remove
                    for (int i = gotoIndexes.Count - 1; i >= 0; i--)
                    {
                        if (gotoIndexes[i] == gotoIndex)
                            gotoIndexes.RemoveAt(i);
                        else if (gotoIndexes[i] > gotoIndex)
                            gotoIndexes[i] -= 1;
                    }
                }
            }
            // Selecting rows at their new positions raises SelectedIndexChanged, which normally
            // schedules the refresh that updates the move buttons.
            m_lvBatchList.SelectedItems.Clear();
            foreach (int gotoIndex in gotoIndexes)
            {
                m_lvBatchList.Items[gotoIndex].Selected = true;
            }
            m_lvBatchList.Focus();
        }

        //==========================================================================================================================================

        private void DialogCompareBatch_SizeChanged(object sender, EventArgs e)
        {
            // Wired to Resize. Turning Enabled off and on restarts the 50 ms resize timer, so the
            // group boxes are laid out only once the window has stopped changing size for that
            // long.
            m_bWindowResized = true;
            m_oResizeTimer.Enabled = false;
            m_oResizeTimer.Enabled = true;
        }

        //==========================================================================================================================================

        private void SetListViewHeaderBackground(bool force)
        {
            // Fills a bitmap as wide as the three A columns and 1750 pixels high with light grey,
            // and sets it as the list view background. It returns early when that width matches
            // the last call, unless force is set, and otherwise records the new width in
            // m_nLastWidth.
            Graphics g = null;
            try
            {
                int nWidth = m_lvBatchList.Columns[0].Width + m_lvBatchList.Columns[1].Width + m_lvBatchList.Columns[2].Width;
                int nHeight = 1750;

                //Create a temp base for the images. 
                if (nWidth == m_nLastWidth)
                {
                    if (!force)
                        return;
                }
                else
                {
                    m_nLastWidth = nWidth;
                }

                Bitmap bmp = new Bitmap(nWidth, nHeight);
                g = Graphics.FromImage(bmp);
                Color p_backColor = Color.FromArgb(243, 243, 243);
                g.Clear(p_backColor);

                m_lvBatchList.BackgroundImage = bmp;
            }
            catch
            {

            }
            finally
            {
                // Only the Graphics is disposed; the bitmap remains the list view's background
                // image.
                if (g != null)
                    g.Dispose();
            }
        }

        /// <summary>
        /// Builds PageRangeDocItem objects either from the application's open documents
        /// (setDefaultName true) or from the given file names opened through OpenSingleDocument,
        /// then places them on the A or B side. With auto-match checked they are paired with rows
        /// that lack that side; otherwise each one becomes a new half-filled row. Returns false and
        /// leaves the list unchanged when nothing could be added.
        /// </summary>
        private bool AddOpenFiles(string[] filenames, bool addToCompareSide, bool setDefaultName)
        {
            // The password prompt handler is attached only when files are opened from disk, and
            // the finally block detaches it on every exit path. Removing it with a new delegate
            // instance still works, because delegates compare by target and method.
            if (!setDefaultName)
                TmpDocuments.OnPromptPassword += new PDF.Documents.PromptPasswordHandler(m_oRedline.DocumentsOnOnPromptPassword);
            try
            {
                List<PageRangeDocItem> gorgManagers = new List<PageRangeDocItem>();

                if (setDefaultName)
                {
                    foreach (Document doc in m_oRedline.Documents)
                    {
                        // Packages and documents that fail CanAddOpenDoc, such as ones already
                        // used in a row, are skipped.
                        if (!doc.IsPackage && CanAddOpenDoc(doc))
                        {
                            gorgManagers.Add(new PageRangeDocItem(doc, null, 0));
                        }

                    }
                }
                else
                {
                    foreach (string filename in filenames)
                    {
                        // Files that OpenSingleDocument cannot open come back null and are left
                        // out without stopping the rest.
                        Document doc = OpenSingleDocument(filename);
                        if (doc != null)
                        {
                            gorgManagers.Add(new PageRangeDocItem(doc, null, 0));
                        }
                    }
                }


                if (gorgManagers.Count > 0)
                {
                    if (checkBoxAutoMatch.Checked)
                    {
                        AddDocsAutoMatch(gorgManagers, addToCompareSide);
                    }
                    else
                    {
                        if (addToCompareSide)
                        {
                            foreach (PageRangeDocItem rangeman in gorgManagers)
                            {
                                m_lvBatchList.Items.Add(new CompareDocsItem(rangeman, null));
                            }
                        }
                        else
                        {
                            foreach (PageRangeDocItem rangeman in gorgManagers)
                            {
                                m_lvBatchList.Items.Add(new CompareDocsItem(null, rangeman));
                            }
                        }
                    }
                    // The first row is selected only when nothing is selected yet, so an existing
                    // selection is kept.
                    if (m_lvBatchList.Items.Count > 0 && m_lvBatchList.SelectedItems.Count == 0)
                    {
                        m_lvBatchList.Items[0].Selected = true;
                        listViewBatch_SelectedIndexChanged(null, null);
                    }
                    m_bBatchListChanged = true;
                    RefreshDisplay();
                    return true;
                }
                return false;
            }
            finally
            {
                if (!setDefaultName)
                    TmpDocuments.OnPromptPassword -= new PDF.Documents.PromptPasswordHandler(m_oRedline.DocumentsOnOnPromptPassword);
            }
        }

        /// <summary>
        /// Pairs new items with rows whose chosen side is empty and whose other side is filled, in
        /// three passes. First an exact short file name match ignoring case, then a greedy best
        /// score on shared leading or trailing characters, then AddToNewSource for anything left
        /// over. Matches are collected as row indexes and applied only at the end, so the rows stay
        /// fixed while matching runs.
        /// </summary>
        private void AddDocsAutoMatch(List<PageRangeDocItem> gorgManagers, bool addToCompareSide)
        {
            List<PageRangeDocItem> managersAdded = new List<PageRangeDocItem>();
            List<PageRangeDocItem> goneManagers = new List<PageRangeDocItem>();
            List<int> indexZero = new List<int>();
            List<int> mgrsRemovedIndexZero = new List<int>();

            // goneManagers holds the filled item of each candidate row, and indexZero, kept
            // parallel to it, holds that row's list index.
            if (addToCompareSide)
            {
                foreach (CompareDocsItem item in m_lvBatchList.Items)
                {
                    if (item.SubDocItemA == null && item.SubDocItemB != null)
                    {
                        goneManagers.Add(item.SubDocItemB);//get the manager from the Original side	
                        indexZero.Add(item.Index);
                    }
                }
            }
            else
            {
                foreach (CompareDocsItem item in m_lvBatchList.Items)
                {
                    if (item.SubDocItemB == null && item.SubDocItemA != null)
                    {
                        goneManagers.Add(item.SubDocItemA);//get the manager from the Compare side
                        indexZero.Add(item.Index);
                    }
                }
            }

            //Matching the pairs by filename.
            for (int j = goneManagers.Count - 1; j >= 0; j--)
            {
                PageRangeDocItem missingMgr = goneManagers[j];
                foreach (PageRangeDocItem mgr in gorgManagers)
                {
                    if (string.Compare(mgr.ShortFileName, missingMgr.ShortFileName, true) == 0)
                    {
                        managersAdded.Add(mgr);
                        mgrsRemovedIndexZero.Add(indexZero[j]);
                        gorgManagers.Remove(mgr);
                        goneManagers.Remove(missingMgr);
                        indexZero.RemoveAt(j);
                        break;
                    }
                }
                // Once every new item has a match there is nothing left to pair.
                if (gorgManagers.Count == 0)
                {
                    break;
                }
            }

            //Now, match by the longest common starting or ending characters 
            if (gorgManagers.Count > 0 && goneManagers.Count > 0)
            {
                // shortestRatios gets one list of scores per remaining candidate row, with one
                // score for each remaining new item.
                List<List<float>> shortestRatios = new List<List<float>>();
                List<char[]> goneManagerChars = new List<char[]>();
                foreach (PageRangeDocItem itemMgr in goneManagers)
                {
                    // Names are compared lower-cased and without their extension, so Plan_v2.PDF
                    // is compared as plan_v2.
                    goneManagerChars.Add(System.IO.Path.GetFileNameWithoutExtension(itemMgr.FileName).ToLower().ToCharArray());
                }
                List<char[]> gorgManagerChars = new List<char[]>();
                foreach (PageRangeDocItem itemM in gorgManagers)
                {
                    gorgManagerChars.Add(System.IO.Path.GetFileNameWithoutExtension(itemM.FileName).ToLower().ToCharArray());
                }

                // The rows are scored from the last candidate to the first, and the Reverse below
                // puts shortestRatios back into goneManagers order.
                for (int goneIndex = goneManagers.Count - 1; goneIndex >= 0; goneIndex--)
                {
                    List<float> ratios = new List<float>();
                    foreach (PageRangeDocItem orgmgr in gorgManagers)
                    {
                        int startCounter = 0;
                        int endCounter = 0;
                        char[] orgChars = goneManagerChars[goneIndex];
                        char[] smallestChars = gorgManagerChars[gorgManagers.IndexOf(orgmgr)];
                        int largestLength = Math.Max(orgChars.Length, smallestChars.Length);
                        int smallestLength = Math.Min(orgChars.Length, smallestChars.Length);

                        // Counts matching leading characters up to the shorter name's length,
                        // stopping at the first difference.
                        for (int orgIndex = 0; orgIndex < smallestLength; orgIndex++)
                        {
                            if (orgChars[orgIndex] != smallestChars[orgIndex])
                                break;
                            else
                                startCounter++;
                        }

                        //Now, a descending letter counter
                        for (int orgIndex = 1; orgIndex <= smallestLength; orgIndex++)
                        {
                            // Counts matching trailing characters the same way, indexing back from
                            // the end of each array.
                            if (orgChars[orgChars.Length - orgIndex] != smallestChars[smallestChars.Length - orgIndex])
                                break;
                            else
                                endCounter++;
                        }

                        // The score is the longer of the two runs over the longer name's length,
                        // so it lies between 0 and 1. For example, plan_v1 against plan_v2 shares
                        // 6 leading and 0 trailing characters, giving 6 / 7, about 0.86.
                        ratios.Add((float)Math.Max(startCounter, endCounter) / largestLength); //Divide by the largest length

                    }
                    shortestRatios.Add(ratios);
                }
                shortestRatios.Reverse();

                int count = 0;
                // Each round takes the single highest score over all row and item pairs and
                // assigns that item to that row. It then deletes the row's score list and the
                // item's column from every other list, so neither can be matched twice. On ties
                // the first pair found wins, because only a strictly larger score replaces the
                // top.
                while (gorgManagers.Count > 0 && shortestRatios.Count > 0)
                {
                    float topRatio = 0;
                    int topListIndex = 0;
                    int topRatioIndex = 0;
                    for (int i = 0; i < shortestRatios.Count; i++)
                    {
                        List<float> ratios = shortestRatios[i];
                        for (int j = 0; j < ratios.Count; j++)
                        {
                            float ratio = ratios[j];
                            // If every remaining score is 0, topRatio stays 0 and indexes 0 and 0
                            // are used, so the first remaining item still goes to the first
                            // remaining row.
                            if (ratio > topRatio)
                            {
                                topRatio = ratio;
                                topRatioIndex = j;
                                topListIndex = i;
                            }
                        }
                    }
                    PageRangeDocItem ratioMatch = (PageRangeDocItem)gorgManagers[topRatioIndex];
                    managersAdded.Add(ratioMatch);
                    mgrsRemovedIndexZero.Add(indexZero[topListIndex]);

                    gorgManagers.Remove(ratioMatch);
                    goneManagers.RemoveAt(topListIndex);
                    indexZero.RemoveAt(topListIndex);
                    shortestRatios.RemoveAt(topListIndex);
                    foreach (List<float> ratio in shortestRatios)
                    {
                        ratio.RemoveAt(topRatioIndex);
                    }
                    // Caps the loop at 10000 rounds. Each round removes one row and one item, so
                    // the loop normally ends when either list runs out.
                    if (++count > 10000)
                    {
                        break;
                    }
                }
            }

            //Now, assign the matches we have found.
            for (int i = 0; i < managersAdded.Count; i++)
            {
                // managersAdded and mgrsRemovedIndexZero are parallel: entry i gives an item and
                // the list index of the row it fills. No rows are added or removed during
                // matching, so these indexes are still valid here.
                PageRangeDocItem mgr = managersAdded[i];
                CompareDocsItem item = m_lvBatchList.Items[mgrsRemovedIndexZero[i]] as CompareDocsItem;
                if (addToCompareSide)
                {
                    item.SwitchFileNewFile(mgr);
                }
                else
                {
                    item.SwitchFileOrigItem(mgr);
                }
            }

            //Add the rest
            foreach (PageRangeDocItem mgr in gorgManagers)
            {
                // Each unmatched item fills the first row with an empty slot on that side, or else
                // starts a new row.
                AddToNewSource(mgr, addToCompareSide);
            }
        }

        /// <summary>
        /// Scans from the top for the first row whose requested side is empty and puts mgr there; a
        /// new half-filled row is appended only when no row has room.
        /// </summary>
        private void AddToNewSource(PageRangeDocItem mgr, bool addToCompareSide)
        {
            foreach (CompareDocsItem item in m_lvBatchList.Items)
            {
                if (addToCompareSide)
                {
                    if (item.SubDocItemA == null)
                    {
                        item.SwitchFileNewFile(mgr);
                        return;
                    }
                }
                else
                {
                    if (item.SubDocItemB == null)
                    {
                        item.SwitchFileOrigItem(mgr);
                        return;
                    }
                }
            }
            if (addToCompareSide)
                m_lvBatchList.Items.Add(new CompareDocsItem(mgr, null));
            else
                m_lvBatchList.Items.Add(new CompareDocsItem(null, mgr));
        }

        /// <summary>
        /// Sets the multi-select file dialog's title from a resource format string with A or B.
        /// Returns true only when the user confirms and AddOpenFiles adds at least one file.
        /// </summary>
        private bool OpenBatchFiles(IWin32Window owner, bool bSelectCompareFiles)
        {
            string title = " ";
            if (bSelectCompareFiles)
                title = "A";
            else
                title = "B";
            m_oOpenFileDialog.Title = string.Format(Properties.Resources._022_DialogCompareBatch_File_Type_2100, title);
            if (m_oOpenFileDialog.ShowDialog(owner) == DialogResult.OK && AddOpenFiles(m_oOpenFileDialog.FileNames, bSelectCompareFiles, false))
                return true;
            return false;
        }

        //==========================================================================================
        private bool AreOpenFilesAvailable()
        {
            // With no Redline object or no open documents the answer is false. Otherwise it
            // returns true at the first document that passes CanAddOpenDoc.
            if (m_oRedline == null || m_oRedline.Documents == null || m_oRedline.Documents.Count == 0)
                return false;
            foreach (Document doc in m_oRedline.Documents)
            {
                if (CanAddOpenDoc(doc))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// A document is eligible only when it is not a package, both CanSave and CanSaveRemote
        /// allow it, and no row holds the same file name on either side, compared ignoring case.
        /// The delete handlers call this after clearing a side, so a document is closed only when
        /// no other row still refers to it.
        /// </summary>
        private bool CanAddOpenDoc(Document doc)
        {
            if (doc.IsPackage || !doc.DocSecurityFlags.CanSave || !doc.DocSecurityFlags.CanSaveRemote)
                return false;

            bool found = false;
            foreach (CompareDocsItem item in m_lvBatchList.Items)
            {
                if (item.SubDocItemA != null && string.Compare(item.SubDocItemA.FileName, doc.FileName, true) == 0)
                {
                    found = true;
                    break;
                }
                if (item.SubDocItemB != null && string.Compare(item.SubDocItemB.FileName, doc.FileName, true) == 0)
                {
                    found = true;
                    break;
                }
            }
            return !found;
        }

        //==========================================================================================

        private void ProcessLoadBatchFiles(string xmlBatchFile)
        {
            // Reads a saved batch into the list and selects the first row it adds. A null
            // XmlResolver keeps external entities and DTDs from being fetched. The node at
            // ChildNodes[1] is taken as the root, so the file needs exactly one node, such as an
            // XML declaration, before its root element. Pairs whose documents cannot be opened are
            // skipped.
            try
            {
                TmpDocuments.OnPromptPassword += new PDF.Documents.PromptPasswordHandler(m_oRedline.DocumentsOnOnPromptPassword);

                int index = -1;

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(xmlBatchFile);
                XmlNode node = doc.ChildNodes[1];
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    CompareDocsItem docItem = LoadDocItem(childNode);
                    if (docItem != null)
                    {
                        m_lvBatchList.Items.Add(docItem);
                        // index records the first newly added row, so the selection lands on the
                        // loaded batch rather than on rows already present.
                        if (index == -1)
                            index = m_lvBatchList.Items.Count - 1;
                    }
                }
                if (index != -1)
                {
                    m_lvBatchList.Items[index].Selected = true;
                    listViewBatch_SelectedIndexChanged(null, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed file, is reported and shown as a message;
                // rows added before the failure stay in the list.
                PDFUtil.Report.Err(ex);
                m_oRedline.DoErrorMessage(ex.Message);
            }
            finally
            {
                TmpDocuments.OnPromptPassword -= new PDF.Documents.PromptPasswordHandler(m_oRedline.DocumentsOnOnPromptPassword);
            }
        }

        /// <summary>
        /// DocA becomes the first and DocB the second item of the CompareDocsItem, the same order
        /// WriteSingleItem writes them. Unknown element names are ignored, and a pair with neither
        /// side loaded yields null so the caller skips it.
        /// </summary>
        private CompareDocsItem LoadDocItem(XmlNode item)
        {
            PageRangeDocItem docItemOrig = null;
            PageRangeDocItem docItemNew = null;

            foreach (XmlNode childNode2 in item.ChildNodes)
            {
                switch (childNode2.Name)
                {
                    case "DocA":
                        docItemOrig = LoadDocItemDoc(childNode2);
                        break;
                    case "DocB":
                        docItemNew = LoadDocItemDoc(childNode2);
                        break;
                } //case
            }
            if (docItemOrig != null || docItemNew != null)
                return new CompareDocsItem(docItemOrig, docItemNew);
            return null;
        }

        /// <summary>
        /// Collects the child elements in any order, then opens the file through OpenSingleDocument
        /// and applies the range type and the start and end pages. A value of -1 means the page
        /// element was absent, so its setter is not called. A file that cannot be opened returns
        /// null, as does a non-numeric value, which is reported first.
        /// </summary>
        private PageRangeDocItem LoadDocItemDoc(XmlNode childNode2)
        {
            string filename = "";
            PageRangeDocItem.PageRangeEnum type = PageRangeDocItem.PageRangeEnum.AllPages;
            List<int> selectedPages = null;
            int startPage = -1;
            int endPage = -1;
            try
            {
                foreach (XmlNode childNode3 in childNode2.ChildNodes)
                {
                    switch (childNode3.Name)
                    {
                        case "Filename":
                            filename = childNode3.InnerText;
                            break;
                        case "RangeType":
                            // RangeType holds the enum's integer value, which is how
                            // WriteSingleItemDoc writes it.
                            type = (PageRangeDocItem.PageRangeEnum)Int32.Parse(childNode3.InnerText);
                            break;
                        case "SelectedPages":
                            selectedPages = ParsePagesSelected(childNode3.InnerText);
                            break;
                        case "StartPage":
                            startPage = Int32.Parse(childNode3.InnerText);
                            break;
                        case "EndPage":
                            endPage = Int32.Parse(childNode3.InnerText);
                            break;
                    } //case
                }
                Document doc = OpenSingleDocument(filename);
                if (doc == null)
                    return null;
                PageRangeDocItem docItem = new PageRangeDocItem(doc, selectedPages, -1);
                docItem.PageRangeType = type;
                if (startPage != -1)
                    docItem.StartPageSet(startPage, false);
                if (endPage != -1)
                    docItem.EndPageSet(endPage, false);
                return docItem;
            }
            catch (Exception ex3)
            {
                PDFUtil.Report.Err(ex3);
                return null;
            }
        }


        /// <summary>
        /// Parses comma-separated single pages and inclusive ranges, so 1,3-5,9 gives 1, 3, 4, 5,
        /// 9. Empty entries between commas are skipped, and a reversed range such as 5-3 adds
        /// nothing. Any non-numeric part, such as 3- with no end, makes the whole result null after
        /// an error is reported.
        /// </summary>
        private List<int> ParsePagesSelected(string innerText)
        {
            try
            {
                string[] items = innerText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<int> selectedPages = new List<int>();
                foreach (string item in items)
                {
                    if (item.Contains("-"))
                    {
                        string[] selectedOptions = item.Split(new char[] { '-' });
                        int first = Int32.Parse(selectedOptions[0]);
                        int second = Int32.Parse(selectedOptions[1]);
                        for (int i = first; i <= second; i++)
                        {
                            selectedPages.Add(i);
                        }
                    }
                    else
                    {
                        selectedPages.Add(Int32.Parse(item));
                    }
                }
                return selectedPages;
            }
            catch
            {
                PDFUtil.Report.Err("Problem parsing list of selected pages while loading a batch comparison configuration.");
                return null;
            }
        }

        /// <summary>
        /// Creates or overwrites the file while letting others read it, and writes a CompareSet
        /// element with one DocItemPair per row in list order, UTF-8 encoded and indented by three
        /// spaces. Returns false after reporting and showing the error when the file cannot be
        /// written.
        /// </summary>
        private bool WriteBatchItemsList(string xmlBatchFile)
        {
            try
            {
                using (Stream writeStream = File.Open(xmlBatchFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.IndentChars = ("   ");
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter writer = XmlWriter.Create(writeStream, settings))
                    {
                        writer.WriteStartElement("CompareSet");
                        foreach (CompareDocsItem item in m_lvBatchList.Items)
                        {
                            WriteSingleItem(item, writer);
                        }
                        writer.WriteEndElement();
                        writer.Flush();
                    }
                }
                return true;
            }
            catch (Exception ee)
            {
                PDFUtil.Report.Err(ee);
                m_oRedline.DoErrorMessage(ee.Message);
                return false;
            }
        }


        private void WriteSingleItem(CompareDocsItem item, XmlWriter writer)
        {
            writer.WriteStartElement("DocItemPair");
            // A null side is left out, so LoadDocItem rebuilds the pair with that side empty.
            if (item.SubDocItemA != null)
            {
                WriteSingleItemDoc(item.SubDocItemA, "DocA", writer);
            }
            if (item.SubDocItemB != null)
            {
                WriteSingleItemDoc(item.SubDocItemB, "DocB", writer);
            }
            writer.WriteEndElement();
        }

        private void WriteSingleItemDoc(PageRangeDocItem subItem, string subItemName, XmlWriter writer)
        {
            //Start Doc
            writer.WriteStartElement(subItemName);
            // StartPage and EndPage are always written, so loading calls both setters unless a
            // value is -1. SelectedPages is written only when present, as text from
            // FormsUtil.ParsePageListToRanges, and ParsePagesSelected reads it back as
            // comma-separated pages and dash ranges.
            writer.WriteElementString("Filename", subItem.FileName);
            writer.WriteElementString("RangeType", ((int)subItem.PageRangeType).ToString());
            writer.WriteElementString("StartPage", subItem.StartPage.ToString());
            writer.WriteElementString("EndPage", subItem.EndPage.ToString());
            if (subItem.SelectedPages != null)
            {
                writer.WriteElementString("SelectedPages", FormsUtil.ParsePageListToRanges(subItem.SelectedPages, null, null));
            }
            //End Doc
            writer.WriteEndElement();
        }

        //========================================================================================================

        protected override void RefreshDisplay()
        {
            // Overrides the base refresh to defer it: restarting the 10 ms update timer merges
            // several calls in a row into one RealRefresh.
            m_oUpdateTimer.Enabled = false;
            m_oUpdateTimer.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before the work starts, so each scheduled refresh runs only
            // once.
            m_oUpdateTimer.Enabled = false;
            RealRefresh();
        }

        /// <summary>
        /// m_bIsUpdating makes a re-entrant call return at once, and the finally block clears it
        /// even after an exception has been reported.
        /// </summary>
        private void RealRefresh()
        {
            if (m_bIsUpdating)
                return;
            try
            {
                m_bIsUpdating = true;

                ListView.SelectedListViewItemCollection items = m_lvBatchList.SelectedItems;
                if (items.Count > 0)
                {
                    // The first selected row becomes m_oCurrentDocItem, the row whose own display
                    // is refreshed further down.
                    m_oCurrentDocItem = items[0] as CompareDocsItem;
                    buttonSwitchSets.Enabled = true;

                    // The A-side delete and move buttons are enabled only when at least one
                    // selected row has an A item. Up and down are then also disabled at the top or
                    // bottom of the list, judged by the first and last selected rows.
                    bool bNonLeft = true;
                    foreach (CompareDocsItem item in items)
                    {
                        if (item.SubDocItemA != null)
                        {
                            bNonLeft = false; //if one of the files aren't empty, then we are good to manipulate it
                            break;
                        }
                    }
                    if (bNonLeft)
                    {
                        buttonDelete.Enabled = false;
                        buttonDown.Enabled = false;
                        buttonUp.Enabled = false;
                    }
                    else
                    {
                        buttonDelete.Enabled = true;
                        buttonDown.Enabled = !(((CompareDocsItem)items[items.Count - 1]).Index == m_lvBatchList.Items.Count - 1);
                        buttonUp.Enabled = !(((CompareDocsItem)items[0]).Index == 0);
                    }
                    // The B-side buttons follow the same rule using SubDocItemB.
                    bool bNonRight = true;
                    foreach (CompareDocsItem item in items)
                    {
                        if (item.SubDocItemB != null)
                        {
                            bNonRight = false;
                            break;
                        }
                    }
                    if (bNonRight)
                    {
                        buttonDeleteOrigFile.Enabled = false;
                        buttonDownOrigFile.Enabled = false;
                        buttonUpOrigFile.Enabled = false;
                    }
                    else
                    {
                        buttonDeleteOrigFile.Enabled = true;
                        buttonDownOrigFile.Enabled = !(((CompareDocsItem)items[items.Count - 1]).Index == m_lvBatchList.Items.Count - 1);
                        buttonUpOrigFile.Enabled = !(((CompareDocsItem)items[0]).Index == 0);
                    }

                }
                else
                {
                    m_oCurrentDocItem = null;
                    buttonSwitchSets.Enabled = false;
                    buttonDelete.Enabled = buttonDeleteOrigFile.Enabled = false;
                    buttonDown.Enabled = buttonDownOrigFile.Enabled = false;
                    buttonUp.Enabled = buttonUpOrigFile.Enabled = false;
                }

                // Sorting needs at least two rows, while OK and saving need at least one.
                if (m_lvBatchList.Items.Count > 1)
                {
                    buttonSort.Enabled = true;
                }
                else
                {
                    buttonSort.Enabled = false;
                }

                if (m_lvBatchList.Items.Count > 0)
                {
                    buttonOK.Enabled = true;
                    buttonSaveBatch.Enabled = true;
                }
                else
                {
                    buttonOK.Enabled = false;
                    buttonSaveBatch.Enabled = false;
                }

                // AreOpenFilesAvailable scans every open document against every row, so it is
                // rerun only after the rows have changed.
                if (m_bBatchListChanged)
                {
                    //True if we Have at least one valid Document to add in the compare open files box.
                    buttonAddOpenFilesCompare.Enabled = buttonAddOpenFilesOrig.Enabled = AreOpenFilesAvailable();
                    m_bBatchListChanged = false;
                }

                if (m_oCurrentDocItem != null)
                {
                    m_oCurrentDocItem.RefreshDisplay();
                }
                m_lvBatchList.Refresh();

                // The base refresh runs last, after m_oCurrentDocItem has been set for the current
                // selection.
                base.RefreshDisplay();
            }
            catch (Exception ee)
            {
                PDFUtil.Report.Err(ee);
            }
            finally
            {
                m_bIsUpdating = false;
            }
        }

        private void listViewBatch_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Column changes set their own flag but share the resize timer, so one tick can handle
            // both a column change and a window resize.
            m_bUpdateThumbs = true;
            m_oResizeTimer.Enabled = false;
            m_oResizeTimer.Enabled = true;
        }

        private void m_oResizeTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the work runs once per burst. m_bIsResizing skips a tick that
            // arrives while layout is still running.
            m_oResizeTimer.Enabled = false;
            if (!m_bIsResizing)
            {
                try
                {
                    m_bIsResizing = true;

                    if (m_bUpdateThumbs)
                    {
                        m_bUpdateThumbs = false;
                        m_lvBatchList.SetListViewColumnSizes();
                        m_lvBatchList.Refresh();
                    }
                    if (m_bWindowResized)
                    {
                        m_bWindowResized = false;
                        // The two group boxes split the width minus 38 pixels evenly. For example,
                        // a 1000-pixel window gives each box 481 pixels, and the B box is placed
                        // at x = 1000 - (481 + 20) = 499, with the auto-match check box aligned to
                        // it.
                        groupBoxCompareDoc.Width = groupBoxOriginalDoc.Width = (this.Width - 38) / 2;
                        groupBoxOriginalDoc.Location = new Point(
                            this.Width - (groupBoxOriginalDoc.Width + 20),
                            groupBoxOriginalDoc.Location.Y);

                        checkBoxAutoMatch.Location = new System.Drawing.Point(groupBoxOriginalDoc.Location.X, checkBoxAutoMatch.Location.Y);
                    }
                }
                finally
                {
                    m_bIsResizing = false;
                }
            }
        }

        private void DialogCompareBatchPageRange_FormClosing(object sender, FormClosingEventArgs e)
        {
            //To Avoid Lingering eventHandler
            m_lvBatchList.DrawColumnHeader -= listViewBatch_DrawColumnHeader;
            m_lvBatchList.DrawSubItem -= listViewBatch_DrawSubItem;
        }

        #endregion // EventHandlers

        /// <summary>
        /// Guards RealRefresh against re-entry; set for the duration of a refresh.
        /// </summary>
        private bool m_bIsUpdating;
        /// <summary>
        /// Guards the resize timer tick against re-entry while layout runs.
        /// </summary>
        private bool m_bIsResizing;
        /// <summary>
        /// Set by the Resize handler and cleared by the resize tick once the group boxes are laid
        /// out again.
        /// </summary>
        private bool m_bWindowResized;
        /// <summary>
        /// Set after the rows change; RealRefresh then rechecks the add-open-files buttons and
        /// clears it.
        /// </summary>
        private bool m_bBatchListChanged;

        /// <summary>
        /// Set on a column width change; the resize tick then calls SetListViewColumnSizes and
        /// clears it.
        /// </summary>
        private bool m_bUpdateThumbs;
        /// <summary>
        /// Width of the three A columns used for the last background bitmap; 0 until one is made.
        /// </summary>
        private int m_nLastWidth;

        private System.ComponentModel.IContainer m_oComponents;
        private System.Windows.Forms.GroupBox groupBoxInsertFiles;
        private System.Windows.Forms.Button buttonAddOpenFilesCompare;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonSort;
        private System.Windows.Forms.Button buttonAddCompareFiles;
        /// <summary>
        /// Rows are CompareDocsItem objects added directly as list items, and the handlers cast
        /// them back.
        /// </summary>
        private SplitBackgroundListView m_lvBatchList;
        private System.Windows.Forms.ColumnHeader columnHeaderFile;
        private System.Windows.Forms.ColumnHeader columnHeaderPath;
        private System.Windows.Forms.ColumnHeader columnHeaderPages;
        private System.Windows.Forms.Button buttonDeleteOrigFile;
        private System.Windows.Forms.Button buttonDownOrigFile;
        private System.Windows.Forms.Button buttonUpOrigFile;
        private System.Windows.Forms.ColumnHeader columnHeaderOrigFile;
        private System.Windows.Forms.ColumnHeader columnHeaderOrigPath;
        private System.Windows.Forms.ColumnHeader columnHeaderOrigPages;
        private System.Windows.Forms.Button buttonAddOrigFiles;
        private System.Windows.Forms.Button buttonAddOpenFilesOrig;
        private System.Windows.Forms.OpenFileDialog m_oOpenFileDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSort;
        private System.Windows.Forms.ToolStripMenuItem filenameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullPathToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dateToolStripMenuItem;
        /// <summary>
        /// Debounces RefreshDisplay with a 10 ms interval.
        /// </summary>
        private System.Windows.Forms.Timer m_oUpdateTimer;
        private System.Windows.Forms.Button buttonSaveBatch;
        private System.Windows.Forms.Button buttonLoadBatch;
        private System.Windows.Forms.CheckBox checkBoxAutoMatch;
        private System.Windows.Forms.Button buttonSwitchSets;
        private System.Windows.Forms.OpenFileDialog m_oOpenFileDialogBatch;
        private System.Windows.Forms.SaveFileDialog m_oSaveFileDialogBatch;
        /// <summary>
        /// Debounces resize and column width work with a 50 ms interval.
        /// </summary>
        private System.Windows.Forms.Timer m_oResizeTimer;

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the sort menu and both timers, so disposing it
            // releases them.
            if (disposing && (m_oComponents != null))
            {
                m_oComponents.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls and applies their localized layout from resources.
        /// groupBoxCompareDoc, groupBoxOriginalDoc, buttonOK, buttonCancel and the tooltip are
        /// inherited and are only styled and wired here. The six columns are added as A file, path
        /// and pages, then the same three for B, which is the order the rest of the class relies
        /// on, and auto-match starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_oComponents = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCompareBatchPageRange));
            this.groupBoxInsertFiles = new System.Windows.Forms.GroupBox();
            this.buttonSwitchSets = new System.Windows.Forms.Button();
            this.checkBoxAutoMatch = new System.Windows.Forms.CheckBox();
            this.buttonAddOpenFilesOrig = new System.Windows.Forms.Button();
            this.buttonAddOrigFiles = new System.Windows.Forms.Button();
            this.buttonDeleteOrigFile = new System.Windows.Forms.Button();
            this.buttonDownOrigFile = new System.Windows.Forms.Button();
            this.buttonUpOrigFile = new System.Windows.Forms.Button();
            this.buttonAddOpenFilesCompare = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonSort = new System.Windows.Forms.Button();
            this.buttonAddCompareFiles = new System.Windows.Forms.Button();
            this.m_lvBatchList = new SplitBackgroundListView();
            this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPages = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderOrigFile = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderOrigPath = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderOrigPages = new System.Windows.Forms.ColumnHeader();
            this.buttonSaveBatch = new System.Windows.Forms.Button();
            this.buttonLoadBatch = new System.Windows.Forms.Button();
            this.m_oOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuStripSort = new System.Windows.Forms.ContextMenuStrip(this.m_oComponents);
            this.filenameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_oUpdateTimer = new System.Windows.Forms.Timer(this.m_oComponents);
            this.m_oOpenFileDialogBatch = new System.Windows.Forms.OpenFileDialog();
            this.m_oSaveFileDialogBatch = new System.Windows.Forms.SaveFileDialog();
            this.m_oResizeTimer = new System.Windows.Forms.Timer(this.m_oComponents);
            this.groupBoxCompareDoc.SuspendLayout();
            this.groupBoxOriginalDoc.SuspendLayout();
            this.groupBoxInsertFiles.SuspendLayout();
            this.contextMenuStripSort.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxCompareDoc
            // 
            resources.ApplyResources(this.groupBoxCompareDoc, "groupBoxCompareDoc");
            // 
            // groupBoxOriginalDoc
            // 
            resources.ApplyResources(this.groupBoxOriginalDoc, "groupBoxOriginalDoc");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxInsertFiles
            // 
            resources.ApplyResources(this.groupBoxInsertFiles, "groupBoxInsertFiles");
            this.groupBoxInsertFiles.Controls.Add(this.buttonSwitchSets);
            this.groupBoxInsertFiles.Controls.Add(this.checkBoxAutoMatch);
            this.groupBoxInsertFiles.Controls.Add(this.buttonAddOpenFilesOrig);
            this.groupBoxInsertFiles.Controls.Add(this.buttonAddOrigFiles);
            this.groupBoxInsertFiles.Controls.Add(this.buttonDeleteOrigFile);
            this.groupBoxInsertFiles.Controls.Add(this.buttonDownOrigFile);
            this.groupBoxInsertFiles.Controls.Add(this.buttonUpOrigFile);
            this.groupBoxInsertFiles.Controls.Add(this.buttonAddOpenFilesCompare);
            this.groupBoxInsertFiles.Controls.Add(this.buttonDelete);
            this.groupBoxInsertFiles.Controls.Add(this.buttonDown);
            this.groupBoxInsertFiles.Controls.Add(this.buttonUp);
            this.groupBoxInsertFiles.Controls.Add(this.buttonSort);
            this.groupBoxInsertFiles.Controls.Add(this.buttonAddCompareFiles);
            this.groupBoxInsertFiles.Controls.Add(this.m_lvBatchList);
            this.groupBoxInsertFiles.Name = "groupBoxInsertFiles";
            this.groupBoxInsertFiles.TabStop = false;
            // 
            // buttonSwitchSets
            // 
            resources.ApplyResources(this.buttonSwitchSets, "buttonSwitchSets");
            this.buttonSwitchSets.Image = Properties.Resources.CompareSwitchSets;
            this.buttonSwitchSets.Name = "buttonSwitchSets";
            this.toolTipCompareDocuments.SetToolTip(this.buttonSwitchSets, resources.GetString("buttonSwitchSets.ToolTip"));
            this.buttonSwitchSets.UseVisualStyleBackColor = true;
            this.buttonSwitchSets.Click += new System.EventHandler(this.buttonSwitchFile_Click);
            // 
            // checkBoxAutoMatch
            // 
            resources.ApplyResources(this.checkBoxAutoMatch, "checkBoxAutoMatch");
            this.checkBoxAutoMatch.Checked = true;
            this.checkBoxAutoMatch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoMatch.Name = "checkBoxAutoMatch";
            this.checkBoxAutoMatch.UseVisualStyleBackColor = true;
            // 
            // buttonAddOpenFilesOrig
            // 
            resources.ApplyResources(this.buttonAddOpenFilesOrig, "buttonAddOpenFilesOrig");
            this.buttonAddOpenFilesOrig.Name = "buttonAddOpenFilesOrig";
            this.buttonAddOpenFilesOrig.UseVisualStyleBackColor = true;
            this.buttonAddOpenFilesOrig.Click += new System.EventHandler(this.buttonAddOpenFilesOrig_Click);
            // 
            // buttonAddOrigFiles
            // 
            resources.ApplyResources(this.buttonAddOrigFiles, "buttonAddOrigFiles");
            this.buttonAddOrigFiles.Name = "buttonAddOrigFiles";
            this.buttonAddOrigFiles.UseVisualStyleBackColor = true;
            this.buttonAddOrigFiles.Click += new System.EventHandler(this.buttonAddOrigFiles_Click);
            // 
            // buttonDeleteOrigFile
            // 
            resources.ApplyResources(this.buttonDeleteOrigFile, "buttonDeleteOrigFile");
            this.buttonDeleteOrigFile.Image = Properties.Resources.DeleteItem;
            this.buttonDeleteOrigFile.Name = "buttonDeleteOrigFile";
            this.toolTipCompareDocuments.SetToolTip(this.buttonDeleteOrigFile, resources.GetString("buttonDeleteOrigFile.ToolTip"));
            this.buttonDeleteOrigFile.UseVisualStyleBackColor = true;
            this.buttonDeleteOrigFile.Click += new System.EventHandler(this.buttonDeleteOrigFile_Click);
            // 
            // buttonDownOrigFile
            // 
            resources.ApplyResources(this.buttonDownOrigFile, "buttonDownOrigFile");
            this.buttonDownOrigFile.Image = Properties.Resources.MoveDown;
            this.buttonDownOrigFile.Name = "buttonDownOrigFile";
            this.toolTipCompareDocuments.SetToolTip(this.buttonDownOrigFile, resources.GetString("buttonDownOrigFile.ToolTip"));
            this.buttonDownOrigFile.UseVisualStyleBackColor = true;
            this.buttonDownOrigFile.Click += new System.EventHandler(this.buttonDownOrigFile_Click);
            // 
            // buttonUpOrigFile
            // 
            resources.ApplyResources(this.buttonUpOrigFile, "buttonUpOrigFile");
            this.buttonUpOrigFile.Image = Properties.Resources.MoveUp;
            this.buttonUpOrigFile.Name = "buttonUpOrigFile";
            this.toolTipCompareDocuments.SetToolTip(this.buttonUpOrigFile, resources.GetString("buttonUpOrigFile.ToolTip"));
            this.buttonUpOrigFile.UseVisualStyleBackColor = true;
            this.buttonUpOrigFile.Click += new System.EventHandler(this.buttonUpOrigFile_Click);
            // 
            // buttonAddOpenFilesCompare
            // 
            resources.ApplyResources(this.buttonAddOpenFilesCompare, "buttonAddOpenFilesCompare");
            this.buttonAddOpenFilesCompare.Name = "buttonAddOpenFilesCompare";
            this.buttonAddOpenFilesCompare.UseVisualStyleBackColor = true;
            this.buttonAddOpenFilesCompare.Click += new System.EventHandler(this.buttonAddOpenFilesCompare_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = Properties.Resources.DeleteItem;
            this.buttonDelete.Name = "buttonDelete";
            this.toolTipCompareDocuments.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Image = Properties.Resources.MoveDown;
            this.buttonDown.Name = "buttonDown";
            this.toolTipCompareDocuments.SetToolTip(this.buttonDown, resources.GetString("buttonDown.ToolTip"));
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Image = Properties.Resources.MoveUp;
            this.buttonUp.Name = "buttonUp";
            this.toolTipCompareDocuments.SetToolTip(this.buttonUp, resources.GetString("buttonUp.ToolTip"));
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonSort
            // 
            resources.ApplyResources(this.buttonSort, "buttonSort");
            this.buttonSort.Image = Properties.Resources.SortItems;
            this.buttonSort.Name = "buttonSort";
            this.toolTipCompareDocuments.SetToolTip(this.buttonSort, resources.GetString("buttonSort.ToolTip"));
            this.buttonSort.UseVisualStyleBackColor = true;
            this.buttonSort.Click += new System.EventHandler(this.buttonSort_Click);
            // 
            // buttonAddCompareFiles
            // 
            resources.ApplyResources(this.buttonAddCompareFiles, "buttonAddCompareFiles");
            this.buttonAddCompareFiles.Name = "buttonAddCompareFiles";
            this.buttonAddCompareFiles.UseVisualStyleBackColor = true;
            this.buttonAddCompareFiles.Click += new System.EventHandler(this.buttonAddCompareFile_Click);
            // 
            // m_lvBatchList
            // 
            resources.ApplyResources(this.m_lvBatchList, "listViewInsertFiles");
            this.m_lvBatchList.BackColor = System.Drawing.Color.LightGray;
            this.m_lvBatchList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFile,
            this.columnHeaderPath,
            this.columnHeaderPages,
            this.columnHeaderOrigFile,
            this.columnHeaderOrigPath,
            this.columnHeaderOrigPages});
            this.m_lvBatchList.FullRowSelect = true;
            this.m_lvBatchList.HideSelection = false;
            this.m_lvBatchList.Name = "listViewInsertFiles";
            this.m_lvBatchList.UseCompatibleStateImageBehavior = false;
            this.m_lvBatchList.View = System.Windows.Forms.View.Details;
            this.m_lvBatchList.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewBatch_ColumnWidthChanged);
            this.m_lvBatchList.SelectedIndexChanged += new System.EventHandler(this.listViewBatch_SelectedIndexChanged);
            this.m_lvBatchList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewBatch_KeyDown);
            // 
            // columnHeaderFile
            // 
            resources.ApplyResources(this.columnHeaderFile, "columnHeaderFile");
            // 
            // columnHeaderPath
            // 
            resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
            // 
            // columnHeaderPages
            // 
            resources.ApplyResources(this.columnHeaderPages, "columnHeaderPages");
            // 
            // columnHeaderOrigFile
            // 
            resources.ApplyResources(this.columnHeaderOrigFile, "columnHeaderOrigFile");
            // 
            // columnHeaderOrigPath
            // 
            resources.ApplyResources(this.columnHeaderOrigPath, "columnHeaderOrigPath");
            // 
            // columnHeaderOrigPages
            // 
            resources.ApplyResources(this.columnHeaderOrigPages, "columnHeaderOrigPages");
            // 
            // buttonSaveBatch
            // 
            resources.ApplyResources(this.buttonSaveBatch, "buttonSaveBatch");
            this.buttonSaveBatch.Name = "buttonSaveBatch";
            this.buttonSaveBatch.UseVisualStyleBackColor = true;
            this.buttonSaveBatch.Click += new System.EventHandler(this.buttonSaveBatch_Click);
            // 
            // buttonLoadBatch
            // 
            resources.ApplyResources(this.buttonLoadBatch, "buttonLoadBatch");
            this.buttonLoadBatch.Name = "buttonLoadBatch";
            this.buttonLoadBatch.UseVisualStyleBackColor = true;
            this.buttonLoadBatch.Click += new System.EventHandler(this.buttonLoadBatch_Click);
            // 
            // m_oOpenFileDialog
            // 
            this.m_oOpenFileDialog.DefaultExt = "pdf";
            resources.ApplyResources(this.m_oOpenFileDialog, "openFileDialog");
            this.m_oOpenFileDialog.Multiselect = true;
            // 
            // contextMenuStripSort
            // 
            this.contextMenuStripSort.ImageScalingSize = new System.Drawing.Size(0, 0);
            this.contextMenuStripSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filenameToolStripMenuItem,
            this.fullPathToolStripMenuItem,
            this.dateToolStripMenuItem});
            this.contextMenuStripSort.Name = "contextMenuStripSort";
            this.contextMenuStripSort.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStripSort.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStripSort, "contextMenuStripSort");
            // 
            // filenameToolStripMenuItem
            // 
            this.filenameToolStripMenuItem.Name = "filenameToolStripMenuItem";
            resources.ApplyResources(this.filenameToolStripMenuItem, "filenameToolStripMenuItem");
            this.filenameToolStripMenuItem.Click += new System.EventHandler(this.filenameToolStripMenuItem_Click);
            // 
            // fullPathToolStripMenuItem
            // 
            this.fullPathToolStripMenuItem.Name = "fullPathToolStripMenuItem";
            resources.ApplyResources(this.fullPathToolStripMenuItem, "fullPathToolStripMenuItem");
            this.fullPathToolStripMenuItem.Click += new System.EventHandler(this.fullPathToolStripMenuItem_Click);
            // 
            // dateToolStripMenuItem
            // 
            this.dateToolStripMenuItem.Name = "dateToolStripMenuItem";
            resources.ApplyResources(this.dateToolStripMenuItem, "dateToolStripMenuItem");
            this.dateToolStripMenuItem.Click += new System.EventHandler(this.dateToolStripMenuItem_Click);
            // 
            // m_oUpdateTimer
            // 
            this.m_oUpdateTimer.Interval = 10;
            this.m_oUpdateTimer.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // m_oOpenFileDialogBatch
            // 
            this.m_oOpenFileDialogBatch.DefaultExt = "bcx";
            resources.ApplyResources(this.m_oOpenFileDialogBatch, "openFileDialogBatch");
            // 
            // m_oSaveFileDialogBatch
            // 
            this.m_oSaveFileDialogBatch.DefaultExt = "bcx";
            resources.ApplyResources(this.m_oSaveFileDialogBatch, "saveFileDialogBatch");
            // 
            // m_oResizeTimer
            // 
            this.m_oResizeTimer.Interval = 50;
            this.m_oResizeTimer.Tick += new System.EventHandler(this.m_oResizeTimer_Tick);
            // 
            // DialogCompareBatchPageRange
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxInsertFiles);
            this.Controls.Add(this.buttonSaveBatch);
            this.Controls.Add(this.buttonLoadBatch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "DialogCompareBatchPageRange";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.DialogComparePageRange_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogCompareBatchPageRange_FormClosing);
            this.Resize += new System.EventHandler(this.DialogCompareBatch_SizeChanged);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonLoadBatch, 0);
            this.Controls.SetChildIndex(this.groupBoxCompareDoc, 0);
            this.Controls.SetChildIndex(this.buttonSaveBatch, 0);
            this.Controls.SetChildIndex(this.groupBoxOriginalDoc, 0);
            this.Controls.SetChildIndex(this.groupBoxInsertFiles, 0);
            this.groupBoxCompareDoc.ResumeLayout(false);
            this.groupBoxCompareDoc.PerformLayout();
            this.groupBoxOriginalDoc.ResumeLayout(false);
            this.groupBoxOriginalDoc.PerformLayout();
            this.groupBoxInsertFiles.ResumeLayout(false);
            this.groupBoxInsertFiles.PerformLayout();
            this.contextMenuStripSort.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
