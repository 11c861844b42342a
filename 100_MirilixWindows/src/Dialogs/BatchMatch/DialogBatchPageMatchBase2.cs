/*
 * Runs the shared page-matching step of a batch operation: a list view pairs each page of the
 * current revision (columns 0–2) with a page of the new revision (columns 3–5), and the user can
 * move or delete either side before pressing OK. ContinueBatchMatchUI creates the Compare, Overlay
 * or SlipSheet subclass and shows it again each time it closes with Ignore. Edits go both to the
 * list view and to the BatchMatchManager, so the two stay in step. Button states are recomputed by
 * DoRefresh through a short timer after each change. On OK, incomplete rows are moved to the
 * manager's unmatched lists, the output folder is resolved, and the virtual hooks run the
 * operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS;
using DradeZa;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Dialogs.OverlayPages;
using Mirilix.Windows.Dialogs.SlipSheet;
using Mirilix.Windows.Properties;
using BatchOperationEnu = Mirilix.Windows.Dialogs.PagesManagement.BatchOperationEnu;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Subclasses fill in the work through CustomLoadActions, LayoutButtons, DerivedPrepareDMSDocs,
    /// DoBatchOperation, EditDefaults and DoRefresh; each default here does nothing or returns
    /// true.
    /// </summary>
    public class DialogBatchPageMatchBase2 : Dialog
    {
        #region Fields

        IContainer components;
        /// <summary>
        /// Each item is a BatchPageMatchItem taken from the manager's PageMatchList; the code casts
        /// items and selections back to that type.
        /// </summary>
        protected SplitBackgroundListView listViewMatchedPages;
        private ColumnHeader columnHeaderPageCurrent;
        private ColumnHeader columnHeaderFileNameCurrent;
        private ColumnHeader columnHeaderFileNameNew;
        private ColumnHeader columnHeaderPageNew;
        private ColumnHeader columnHeaderPageLabelNew;

        protected Button buttonUpNew;
        protected Button buttonDownNew;
        protected Button buttonDeleteCurrent;
        protected Button buttonDownCurrent;
        protected Button buttonUpCurrent;
        protected Button buttonDeleteNew;
        protected GroupBox groupBoxMatchedPages;
        /// <summary>
        /// Runs at 10 ms and is restarted on each RefreshDisplay call, so several changes in one
        /// burst lead to a single DoRefresh.
        /// </summary>
        protected Timer timerRefreshDelay;
        protected ToolTip toolTipMatch;
        protected TextBox textBoxOutputFolder;
        protected Button buttonBrowseOutputFolder;
        protected Label labelOutputFolder;
        protected Button buttonEditDefaults;
        private ColumnHeader columnHeaderPageLabelCurrent;

        /// <summary>
        /// Owner of the page pairs: every row removed from the list view is also passed to
        /// RemovePages here.
        /// </summary>
        protected BatchMatchManager m_oBatchMatchManager;
        /// <summary>
        /// Set by DoRefresh to the topmost selected row; it is not cleared when the selection
        /// becomes empty.
        /// </summary>
        protected BatchPageMatchItem m_oCurrentPageMatchItem;
        protected BatchMatchTypeEnu m_eBatchMatchType;

        /// <summary>
        /// Re-entrancy guard for timerResizeTimer_Tick, always cleared in its finally block.
        /// </summary>
        protected bool m_bResizing;
        /// <summary>
        /// Set by each column width change and consumed by the next resize timer tick.
        /// </summary>
        protected bool m_bColumnResize;
        /// <summary>
        /// Tells DoRefresh to repaint the whole list view once, after rows were removed or emptied.
        /// </summary>
        protected bool m_bListViewChanged;
        /// <summary>
        /// When true, RemoveUnmatchedPages first calls InitUnmatchedLists before it adds the
        /// leftover pages.
        /// </summary>
        protected bool m_bSetsMode;
        /// <summary>
        /// Blocks a second OK click while one is being processed; it is cleared before each showing
        /// and on every failed path.
        /// </summary>
        protected bool m_bSelectedOK;


        /// <summary>
        /// Set by the DMS folder picker, or resolved from the typed path on OK; it is handed to the
        /// manager as OutputDMSFolder.
        /// </summary>
        protected ADMSFolder m_oDMSFolder;
        protected Button buttonBack;
        /// <summary>
        /// Runs at 50 ms and is restarted on each column width change, so a drag of a column border
        /// repaints only once it pauses.
        /// </summary>
        private Timer timerResize;

        #endregion

        #region Methods - Public

        /// <summary>
        /// Shows the dialog modally over Redline.Core.ParentWindow and returns its final result. An
        /// Ignore result shows the same instance again; any other result ends the loop, and the
        /// instance is disposed before returning.
        /// </summary>
        public static DialogResult ContinueBatchMatchUI(BatchOperationEnu pBatchOperation, BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType)
        {
            DialogResult oDR = DialogResult.None;
            DialogBatchPageMatchBase2 matchProcessDialog = null;

            /// Bring up the appropriate dialog for the operation type
            switch (pBatchOperation)
            {
                case BatchOperationEnu.Compare:
                    // The third argument is passed as false for both Compare and Overlay;
                    // SlipSheet has no such argument.
                    matchProcessDialog = new DialogBatchComparePages2(pBatchMatchManager, pMatchType, false);
                    break;
                case BatchOperationEnu.Overlay:
                    matchProcessDialog = new DialogBatchOverlayPages2(pBatchMatchManager, pMatchType, false);
                    break;
                case BatchOperationEnu.SlipSheet:
                    matchProcessDialog = new DialogBatchSlipSheet2(pBatchMatchManager, pMatchType);
                    break;
            }

            /// BUG[27198] - Let user go back and forth.
            do
            {
                /// BUG[29162]
                matchProcessDialog.m_bSelectedOK = false;

                // Checked before every showing, because the parent window can go away between
                // showings; the dialog is then disposed and None is returned.
                if (Redline.Core == null || !Redline.Core.ParentWindowHasValidHandle)
                {
                    matchProcessDialog.Dispose();
                    return DialogResult.None;
                }

                oDR = matchProcessDialog.ShowDialog(Redline.Core.ParentWindow);

            } while (oDR == DialogResult.Ignore);

            matchProcessDialog.Dispose();
            return oDR;
        }

        /// <summary>
        /// Leaves the manager null, so Load adds no rows.
        /// </summary>
        public DialogBatchPageMatchBase2()
        {
            m_oBatchMatchManager = null;
            m_bListViewChanged = false;
            m_bColumnResize = false;
            m_bResizing = false;

            InitializeComponent();
        }

        public DialogBatchPageMatchBase2(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType)
        {
            m_oBatchMatchManager = pBatchMatchManager;
            m_eBatchMatchType = pMatchType;
            m_bListViewChanged = false;
            m_bColumnResize = false;
            m_bResizing = false;

            m_oDMSFolder = null;

            InitializeComponent();

            // Only the Overlay and Compare subclasses get a default output folder: the saved
            // preference, or the user's Personal folder when that preference is null, empty or
            // whitespace.
            if (this is DialogBatchOverlayPages2 || this is DialogBatchComparePages2)
            {
                if (string.IsNullOrWhiteSpace(APreferences.Keg.OverlayPagesBatchOutputPath))
                {
                    textBoxOutputFolder.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
                else
                {
                    textBoxOutputFolder.Text = APreferences.Keg.OverlayPagesBatchOutputPath;
                }
            }
        }

        #endregion

        #region Methods - Protected

        /// <summary>
        /// Load handler: fills the list from the manager, sets the column titles and owner drawing,
        /// lets the subclass adjust the layout, and asks for a first refresh.
        /// </summary>
        protected void DialogBatchPageMatchBase2_Load(object sender, EventArgs e)
        {
            this.listViewMatchedPages.Items.Clear();

            if (m_oBatchMatchManager != null)
            {
                // The rows are the manager's own BatchPageMatchItem objects, so the list view and
                // PageMatchList hold the same instances.
                foreach (BatchPageMatchItem matchedPageItem in m_oBatchMatchManager.PageMatchList)
                {
                    this.listViewMatchedPages.Items.Add(matchedPageItem);
                }
            }
            // Columns 1 and 4 are the page label columns of the current and new sides, given the
            // column order set in InitializeComponent.
            if (m_eBatchMatchType == BatchMatchTypeEnu.PageRegion)
            {
                listViewMatchedPages.Columns[1].Text = Resources.StrPageRegion;
                listViewMatchedPages.Columns[4].Text = Resources.StrPageRegion;
            }

            FormsUtil.LayoutListViewColumns(listViewMatchedPages);

            // With OwnerDraw on, a ListView draws nothing unless the DrawColumnHeader and
            // DrawSubItem handlers paint it.
            this.listViewMatchedPages.OwnerDraw = true;
            this.listViewMatchedPages.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(listViewMatchedPages_DrawColumnHeader);
            this.listViewMatchedPages.DrawSubItem += new DrawListViewSubItemEventHandler(listViewMatchedPages_DrawSubItem);
            this.listViewMatchedPages.SetAlternateColors();

            LayoutButtons();
            CustomLoadActions();
            RefreshDisplay();

            // Localized captions can be wider, so OK and Cancel are realigned to the right edge of
            // the group box, and the folder box is kept clear of the Browse button.
            if (LocalizationUtil.IsInternational)
            {
                this.buttonCancel.Left = this.groupBoxMatchedPages.Right - this.buttonCancel.Width;

                // Shrinks the text box so that its right edge plus both margins ends before the
                // Browse button.
                if (this.textBoxOutputFolder.Right > this.buttonBrowseOutputFolder.Left - this.buttonBrowseOutputFolder.Margin.Left - this.textBoxOutputFolder.Margin.Right)
                {
                    this.textBoxOutputFolder.Width = this.buttonBrowseOutputFolder.Left - this.textBoxOutputFolder.Left - this.buttonBrowseOutputFolder.Margin.Left - this.textBoxOutputFolder.Margin.Right;
                }

                // Cancel grows to its preferred width while keeping its right edge: with a width
                // of 75 and a preferred width of 90, calcedWidth is 15, the width becomes 90 and
                // Left moves 15 to the left.
                int requiredWidth = this.buttonCancel.PreferredSize.Width;
                if (requiredWidth > this.buttonCancel.Width)
                {
                    int calcedWidth = requiredWidth - this.buttonCancel.Width;
                    this.buttonCancel.Width = requiredWidth;

                    this.buttonCancel.Left = this.buttonCancel.Left - calcedWidth;
                }

                // OK is placed to the left of Cancel, with OK's right margin and Cancel's left
                // margin between them.
                this.buttonOK.Left = this.buttonCancel.Left - (buttonOK.Width + this.buttonOK.Margin.Right + this.buttonCancel.Margin.Left);
            }
        }

        /// <summary>
        /// Unhooks the draw handlers from the list view when the form closes.
        /// </summary>
        private void listViewMatchedPages_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.listViewMatchedPages.DrawColumnHeader -= new DrawListViewColumnHeaderEventHandler(listViewMatchedPages_DrawColumnHeader);
            this.listViewMatchedPages.DrawSubItem -= new DrawListViewSubItemEventHandler(listViewMatchedPages_DrawSubItem);
        }

        protected virtual void CustomLoadActions() { }

        /// <summary>
        /// Stacks the current-side buttons beside the list view; the second call passes true for
        /// the new-side buttons.
        /// </summary>
        protected virtual void LayoutButtons()
        {
            FormsUtil.LayoutVerticalButtons(this.listViewMatchedPages, new Button[] { this.buttonUpCurrent, this.buttonDownCurrent, this.buttonDeleteCurrent });
            FormsUtil.LayoutVerticalButtons(this.listViewMatchedPages, true, new Button[] { this.buttonUpNew, this.buttonDownNew, this.buttonDeleteNew });
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Empties the manager's unmatched lists before closing with Retry. Retry ends the loop
            // in ContinueBatchMatchUI, so Back returns to its caller.
            m_oBatchMatchManager.ClearUnmatchedLists();
            this.DialogResult = DialogResult.Retry;
        }

        /// <summary>
        /// OK handler. Incomplete rows are removed first, so they are gone even if a later step
        /// keeps the dialog open. DialogResult is set to None on each failure path so the dialog
        /// stays open.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (m_bSelectedOK)
            {
                return;
            }
            else
            {
                m_bSelectedOK = true;
            }

            // Moves incomplete rows to the unmatched lists before the subclass prepares documents.
            this.RemoveUnmatchedPages();

            if (!DerivedPrepareDMSDocs())
            {
                DialogResult = DialogResult.None;
                m_bSelectedOK = false;
                return;
            }

            /// BUG[35361] - Overlay and Compare both allow setting the output folder, and so needs to
            /// process the output folder change.
            if (textBoxOutputFolder.Enabled == true && textBoxOutputFolder.Visible == true)
            {
                m_oBatchMatchManager.OutputFolder = textBoxOutputFolder.Text;

                // m_oDMSFolder is set when a folder was picked in the DMS selector. When it is
                // still null or the path no longer names it, resolve it from the typed path. A
                // path that the DMS manager recognises but cannot open is reported as an error.
                // The folder picker is then reopened, and the user has to press OK again.
                if (m_oDMSFolder == null || !string.Equals(m_oDMSFolder.Path, textBoxOutputFolder.Text, StringComparison.Ordinal))
                {
                    m_oDMSFolder = Redline.Core.DMSManager.CreateDMSFolder(textBoxOutputFolder.Text, false);

                    if (m_oDMSFolder == null && Redline.Core.DMSManager.IsADMS(m_oBatchMatchManager.OutputFolder))
                    {
                        Redline.Core.DoErrorMessage(Resources.ErrStrDMSOutputFolderNotAccessible);
                        DialogResult = DialogResult.None;
                        m_bSelectedOK = false;
                        // Reopens the folder picker right away; the OK guard is cleared first so
                        // the user can confirm again.
                        buttonBrowseOutputFolder_Click(null, null);
                        return;
                    }
                }

                m_oBatchMatchManager.OutputDMSFolder = m_oDMSFolder;
            }

            // Only a successful operation sets OK and closes the dialog; on failure, only the
            // guard is cleared.
            if (DoBatchOperation())
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                m_bSelectedOK = false;
            }
        }

        protected virtual bool DerivedPrepareDMSDocs()
        {
            return true;
        }

        protected virtual bool DoBatchOperation()
        {
            return true;
        }

        private void listViewMatchedPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Shows the file name of the hovered side in a tooltip for 5 seconds. The cursor's X is
        /// compared with the column edges: columns 0–2 are the current side and 3–5 the new side.
        /// </summary>
        private void listViewMatchedPages_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            try
            {
                Point point = PointToClient(Cursor.Position);

                BatchPageMatchItem batchPageitem = e.Item as BatchPageMatchItem;
                if (batchPageitem != null)
                {
                    // With widths 120, 60, 40 and 120, the first separator is at 220 and the
                    // second at 340. An X below 120 shows the current file name, and an X of 250
                    // shows the new one.
                    int firstSeparatorLocation = listViewMatchedPages.Columns[0].Width + listViewMatchedPages.Columns[1].Width + listViewMatchedPages.Columns[2].Width;
                    int secondSeparatorLocation = firstSeparatorLocation + listViewMatchedPages.Columns[3].Width;

                    string fileNameStr = null;

                    if (point.X < listViewMatchedPages.Columns[0].Width)
                    {
                        if (batchPageitem.CurrentRevPageItem != null && batchPageitem.CurrentRevPageItem.Doc != null)
                        {
                            fileNameStr = batchPageitem.CurrentRevPageItem.Doc.FileName; //Page match left
                        }
                    }
                    else if (point.X > firstSeparatorLocation && point.X < secondSeparatorLocation)
                    {
                        if (batchPageitem.NewRevPageItem != null && batchPageitem.NewRevPageItem.Doc != null)
                        {
                            fileNameStr = batchPageitem.NewRevPageItem.Doc.FileName; //Page match right
                        }
                    }
                    else
                    {
                        // Anywhere else the tooltip is hidden and no name is shown.
                        toolTipMatch.Hide(this);
                    }

                    if (!string.IsNullOrEmpty(fileNameStr))
                    {
                        toolTipMatch.Show(fileNameStr, this, point.X, point.Y, 5000);
                    }
                }
            }
            catch { }
        }

        private void listViewMatchedPages_MouseLeave(object sender, EventArgs e)
        {
            toolTipMatch.Hide(this);
        }

        /// <summary>
        /// Restarting timerResize delays the repaint until 50 ms after the last width change.
        /// </summary>
        private void columnHeaderCurrent_WidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            m_bColumnResize = true;

            this.timerResize.Enabled = false;
            this.timerResize.Enabled = true;
        }

        private void timerResizeTimer_Tick(object sender, EventArgs e)
        {
            this.timerResize.Enabled = false;

            if (!m_bResizing)
            {
                try
                {
                    m_bResizing = true;

                    if (m_bColumnResize)
                    {
                        m_bColumnResize = false;
                        // Colors are applied again because the band boundary between the two sides
                        // shifts when columns change width.
                        listViewMatchedPages.SetAlternateColors();
                        listViewMatchedPages.Refresh();
                    }
                }
                finally
                {
                    m_bResizing = false;
                }
            }
        }

        private void buttonUpCurrent_Click(object sender, EventArgs e)
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;
            // The selection is treated as ordered by index: item 0 is the topmost selected row,
            // and the last item is the lowest.
            if (selectedIndices.Count > 0 && selectedIndices[0].Index != 0)
            {
                MovePages(true, true);
            }
        }

        private void buttonDownCurrent_Click(object sender, EventArgs e)
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;
            if (selectedIndices.Count > 0 && selectedIndices[selectedIndices.Count - 1].Index != listViewMatchedPages.Items.Count - 1)
            {
                MovePages(false, true);
            }
        }

        /// <summary>
        /// Deletes the current-side page of each selected row. A row whose new side is already
        /// empty is removed from the list and the manager. A row that still has a new page stays,
        /// with its left side blank.
        /// </summary>
        private void buttonDeleteCurrent_Click(object sender, EventArgs e)
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;

            if (selectedIndices != null && selectedIndices.Count > 0)
            {
                bool removedLines = false;
                int firstDeletedItem = selectedIndices[0].Index;

                foreach (BatchPageMatchItem matchedPageItem in selectedIndices)
                {
                    if (matchedPageItem.CurrentRevPageItem != null)
                    {
                        /// If deleting the current prev page leaves one without the other, remove it.
                        /// OR, just fall to below if statement since if prev page doesn't exist
                        /// there will be no new page and it will remove it anyway.
                        if (matchedPageItem.NewRevPageItem == null)
                        {
                            removedLines = true;
                            this.listViewMatchedPages.Items.Remove(matchedPageItem);
                            m_oBatchMatchManager.RemovePages(matchedPageItem);
                        }
                        // The second argument is false for current-side pages here and true for
                        // new-side pages in buttonDeleteNew_Click.
                        m_oBatchMatchManager.RemoveSinglePage(matchedPageItem.CurrentRevPageItem, false);
                        matchedPageItem.SetCurrentPageItem(null);
                    }
                }

                // Keeps the reselected index in range: with 6 rows and rows 4 and 5 both removed,
                // 4 rows remain and index 4 becomes 3.
                if (firstDeletedItem > listViewMatchedPages.Items.Count - 1)
                {
                    firstDeletedItem = listViewMatchedPages.Items.Count - 1;
                }

                // A row is selected again only when rows were removed and at least one row
                // remains; with an empty list the index is -1 and nothing is selected.
                if (removedLines && firstDeletedItem >= 0)
                {
                    listViewMatchedPages.Items[firstDeletedItem].Selected = true;
                    // Called directly so the buttons are updated even when setting Selected raises
                    // no change event.
                    listViewMatchedPages_SelectedIndexChanged(null, null);
                }
            }

            this.listViewMatchedPages.Focus();
            m_bListViewChanged = true;
            RefreshDisplay();
        }

        private void buttonUpNew_Click(object sender, EventArgs e)
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;
            if (selectedIndices.Count > 0 && selectedIndices[0].Index != 0)
            {
                MovePages(true, false);
            }
        }

        private void buttonDownNew_Click(object sender, EventArgs e)
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;
            if (selectedIndices.Count > 0 && selectedIndices[selectedIndices.Count - 1].Index != listViewMatchedPages.Items.Count - 1)
            {
                MovePages(false, false);
            }
        }

        /// <summary>
        /// Mirror of buttonDeleteCurrent_Click for the new side: rows whose current page is already
        /// empty are removed, other rows keep their left page.
        /// </summary>
        private void buttonDeleteNew_Click(object sender, EventArgs e)
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;

            if (selectedIndices != null && selectedIndices.Count > 0)
            {
                bool removedLines = false;
                int firstDeletedItem = selectedIndices[0].Index;

                foreach (BatchPageMatchItem matchedPageItem in selectedIndices)
                {
                    if (matchedPageItem.NewRevPageItem != null)
                    {
                        /// If deleting the current new page leaves one without the other, remove it.
                        /// OR, just fall to below if statement since if new page doesn't exist
                        /// there will be no old page and it will remove it anyway.
                        if (matchedPageItem.CurrentRevPageItem == null)
                        {
                            removedLines = true;
                            this.listViewMatchedPages.Items.Remove(matchedPageItem);
                            m_oBatchMatchManager.RemovePages(matchedPageItem);
                        }
                        m_oBatchMatchManager.RemoveSinglePage(matchedPageItem.NewRevPageItem, true);
                        matchedPageItem.SetNewPageItem(null);
                    }
                }

                if (firstDeletedItem > listViewMatchedPages.Items.Count - 1)
                {
                    firstDeletedItem = listViewMatchedPages.Items.Count - 1;
                }

                if (removedLines && firstDeletedItem >= 0)
                {
                    listViewMatchedPages.Items[firstDeletedItem].Selected = true;
                    listViewMatchedPages_SelectedIndexChanged(null, null);
                }
            }

            this.listViewMatchedPages.Focus();
            m_bListViewChanged = true;
            RefreshDisplay();
        }

        /// <summary>
        /// Moves one side of every selected row by one position. Each row swaps its page on that
        /// side with the row above or below, while the other side stays in place.
        /// </summary>
        private void MovePages(bool moveUp, bool isLeft)
        {
            List<BatchPageMatchItem> removedItems = new List<BatchPageMatchItem>();
            List<int> updatedSelectionIndices = new List<int>();

            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;

            for (int hackIndex = 0; hackIndex < selectedIndices.Count; hackIndex++)
            {
                BatchPageMatchItem matchPageItem = null;
                int swapInstanceIndex = 0;

                // Moving up walks the selection from the top down, and moving down from the bottom
                // up, so a block of selected rows moves together. Example: rows 2 and 3 move up;
                // row 2 swaps with 1, then row 3 swaps with row 2, which now holds row 1's old
                // page. Rows 1–3 end up with the old pages of rows 2, 3 and 1.
                if (moveUp)
                {
                    matchPageItem = selectedIndices[hackIndex] as BatchPageMatchItem;
                    swapInstanceIndex = matchPageItem.Index - 1;
                }
                else
                {
                    matchPageItem = selectedIndices[selectedIndices.Count - hackIndex - 1] as BatchPageMatchItem;
                    swapInstanceIndex = matchPageItem.Index + 1;
                }

                // The selection follows the moved pages to their new row indices.
                updatedSelectionIndices.Add(swapInstanceIndex);

                BatchPageMatchItem tempMatchedPage = listViewMatchedPages.Items[swapInstanceIndex] as BatchPageMatchItem;

                if (isLeft)
                {
                    BatchSinglePageItem tempPage = matchPageItem.CurrentRevPageItem;
                    matchPageItem.SetCurrentPageItem(tempMatchedPage.CurrentRevPageItem);
                    tempMatchedPage.SetCurrentPageItem(tempPage);
                }
                else
                {
                    BatchSinglePageItem tempPage = matchPageItem.NewRevPageItem;
                    matchPageItem.SetNewPageItem(tempMatchedPage.NewRevPageItem);
                    tempMatchedPage.SetNewPageItem(tempPage);
                }

                // Collects every row touched by a swap, without duplicates, so the loop below can
                // check it.
                if (!removedItems.Contains(matchPageItem))
                {
                    removedItems.Add(matchPageItem);
                }

                if (!removedItems.Contains(tempMatchedPage))
                {
                    removedItems.Add(tempMatchedPage);
                }
            }

            foreach (BatchPageMatchItem currMatchedPage in removedItems)
            {
                // A swap can leave a row with no page on either side, for example when a left page
                // moves up into a row that had only a right page. Such rows are removed from the
                // list and the manager.
                if (currMatchedPage.CurrentRevPageItem == null && currMatchedPage.NewRevPageItem == null)
                {
                    // The index is read before Remove, which renumbers every row below.
                    int movedFromIndex = currMatchedPage.Index;

                    this.listViewMatchedPages.Items.Remove(currMatchedPage);
                    m_oBatchMatchManager.RemovePages(currMatchedPage);

                    this.m_bListViewChanged = true;

                    // Walks backwards so that RemoveAt does not shift entries not yet checked. An
                    // entry for the removed row is dropped, and higher indices go down by one.
                    for (int updatedIndex = updatedSelectionIndices.Count - 1; updatedIndex >= 0; updatedIndex--)
                    {
                        int selIndex = updatedSelectionIndices[updatedIndex];
                        if (selIndex == movedFromIndex)
                        {
                            updatedSelectionIndices.RemoveAt(updatedIndex);
                        }
                        else if (selIndex > movedFromIndex)
                        {
                            updatedSelectionIndices[updatedIndex]--;
                        }
                    }
                }
            }

            listViewMatchedPages.SelectedItems.Clear();
            foreach (int updatedSelectedIndex in updatedSelectionIndices)
            {
                listViewMatchedPages.Items[updatedSelectedIndex].Selected = true;
            }

            this.listViewMatchedPages.Focus();
            RefreshDisplay();
        }

        /// <summary>
        /// Columns 3–5 use the list's alternate colors and columns 0–2 its default ones, so each
        /// side of a row gets its own background. Selected cells use highlight text while the list
        /// has focus, and a separate selection color when it does not.
        /// </summary>
        private void listViewMatchedPages_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            Color itemBackColor = listViewMatchedPages.m_oItemBackColor;
            Color itemForeColor = SystemColors.WindowText;

            if (e.ColumnIndex > 2)
            {
                if ((e.ItemState & ListViewItemStates.Selected) != 0)
                {
                    if (listViewMatchedPages.Focused)
                    {
                        itemBackColor = listViewMatchedPages.m_oAlternateBackColor;
                        itemForeColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        itemBackColor = listViewMatchedPages.m_oAlternateSelectionBackColor;
                    }
                }
                else
                {
                    // Unselected new-side cells get the alternate default color; unselected
                    // current-side cells keep m_oItemBackColor.
                    itemBackColor = listViewMatchedPages.m_oAlternateDefaultBackColor;
                }
            }
            else if ((e.ItemState & ListViewItemStates.Selected) != 0)
            {
                if (listViewMatchedPages.Focused)
                {
                    itemBackColor = listViewMatchedPages.m_oDefaultBackColor;
                    itemForeColor = SystemColors.HighlightText;
                }
                else
                {
                    itemBackColor = listViewMatchedPages.m_oSelectedBackColor;
                }
            }

            e.SubItem.BackColor = itemBackColor;
            e.SubItem.ForeColor = itemForeColor;

            e.DrawBackground();
            e.DrawText();
        }

        private void listViewMatchedPages_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Lets the system draw the headers unchanged, since with OwnerDraw on they would
            // otherwise stay blank.
            e.DrawDefault = true;
        }

        private void buttonEditDefaults_Click(object sender, EventArgs e)
        {
            EditDefaults();
        }

        protected virtual void EditDefaults()
        {

        }

        /// <summary>
        /// Asks the DMS manager for a folder first. m_oDMSFolder receives the out value whatever
        /// the result. OK uses that folder's path, and Retry falls back to a file system folder
        /// browser. Any other result changes nothing else.
        /// </summary>
        private void buttonBrowseOutputFolder_Click(object sender, EventArgs e)
        {
            string description = Resources.StrSelectFolder;
            DialogResult result = Redline.Core.DMSManager.SelectFolderDialog(null, false, description, out m_oDMSFolder);

            switch (result)
            {
                case DialogResult.OK:
                    textBoxOutputFolder.Text = m_oDMSFolder.Path;
                    // The chosen path is saved in the preference that the constructor reads as the
                    // default.
                    APreferences.Keg.OverlayPagesBatchOutputPath = m_oDMSFolder.Path;
                    break;

                case DialogResult.Retry:
                    BBFolderBrowserDialog folderBrowseDialog = new BBFolderBrowserDialog();
                    string folderName = textBoxOutputFolder.Text;
                    // The browser starts at the current path only if that directory exists on
                    // disk.
                    if (System.IO.Directory.Exists(folderName))
                    {
                        folderBrowseDialog.SelectedPath = folderName;
                    }
                    folderBrowseDialog.Description = description;
                    folderBrowseDialog.ShowNewFolderButton = true;

                    if (DialogResult.Cancel == folderBrowseDialog.ShowDialog(this))
                    {
                        return;
                    }

                    m_oBatchMatchManager.OutputFolder = folderBrowseDialog.SelectedPath;
                    // A file system folder clears the manager's DMS folder; buttonOK_Click later
                    // resolves m_oDMSFolder again, because its path no longer matches the text.
                    m_oBatchMatchManager.OutputDMSFolder = null;
                    textBoxOutputFolder.Text = folderBrowseDialog.SelectedPath;
                    APreferences.Keg.OverlayPagesBatchOutputPath = folderBrowseDialog.SelectedPath;
                    break;
            }
        }

        /// <summary>
        /// Restarting the timer, instead of calling DoRefresh directly, merges bursts of refresh
        /// requests; the actual work runs after 10 ms.
        /// </summary>
        protected virtual void RefreshDisplay()
        {
            this.timerRefreshDelay.Enabled = false;
            this.timerRefreshDelay.Enabled = true;
        }

        private void timerRefreshDelay_Tick(object sender, EventArgs e)
        {
            this.timerRefreshDelay.Enabled = false;
            DoRefresh();
        }

        /// <summary>
        /// Sets each side's buttons from the selection. A side's Delete, Up and Down buttons are
        /// disabled when no selected row has a page on that side. Otherwise, Delete is enabled, Up
        /// only if row 0 is not selected, and Down only if the last row is not selected.
        /// </summary>
        protected virtual void DoRefresh()
        {
            SplitBackgroundListView.SelectedListViewItemCollection selectedIndices = listViewMatchedPages.SelectedItems;

            if (selectedIndices.Count > 0)
            {
                m_oCurrentPageMatchItem = selectedIndices[0] as BatchPageMatchItem;

                bool removeCurrentOK = true;
                foreach (BatchPageMatchItem currSelectedPageMatchItem in selectedIndices)
                {
                    if (currSelectedPageMatchItem.CurrentRevPageItem != null)
                    {
                        removeCurrentOK = false;
                        break;
                    }
                }

                if (removeCurrentOK)
                {
                    this.buttonDeleteCurrent.Enabled = false;
                    this.buttonDownCurrent.Enabled = false;
                    this.buttonUpCurrent.Enabled = false;
                }
                else
                {
                    this.buttonDeleteCurrent.Enabled = true;
                    this.buttonDownCurrent.Enabled = (selectedIndices[selectedIndices.Count - 1].Index != listViewMatchedPages.Items.Count - 1);
                    this.buttonUpCurrent.Enabled = (selectedIndices[0].Index != 0);
                }

                bool removeNewOK = true;
                foreach (BatchPageMatchItem currSelectedPageMatchItem in selectedIndices)
                {
                    if (currSelectedPageMatchItem.NewRevPageItem != null)
                    {
                        removeNewOK = false;
                        break;
                    }
                }

                if (removeNewOK)
                {
                    this.buttonDeleteNew.Enabled = false;
                    this.buttonDownNew.Enabled = false;
                    this.buttonUpNew.Enabled = false;
                }
                else
                {
                    this.buttonDeleteNew.Enabled = true;
                    this.buttonDownNew.Enabled = (selectedIndices[selectedIndices.Count - 1].Index != listViewMatchedPages.Items.Count - 1);
                    this.buttonUpNew.Enabled = (selectedIndices[0].Index != 0);
                }
            }
            else
            {
                this.buttonUpNew.Enabled = false;
                this.buttonDownNew.Enabled = false;
                this.buttonDeleteNew.Enabled = false;
                this.buttonUpCurrent.Enabled = false;
                this.buttonDownCurrent.Enabled = false;
                this.buttonDeleteCurrent.Enabled = false;
            }

            // OK is enabled only while at least one row has pages on both sides.
            this.buttonOK.Enabled = HaveValidPageMatches();

            if (m_bListViewChanged)
            {
                this.listViewMatchedPages.Refresh();
                m_bListViewChanged = false;
            }
        }

        /// <summary>
        /// Returns false for an empty list, and true as soon as one pair is complete.
        /// </summary>
        private bool HaveValidPageMatches()
        {
            if (this.m_oBatchMatchManager.PageMatchList.Count == 0)
            {
                return false;
            }

            foreach (BatchPageMatchItem matchedPages in m_oBatchMatchManager.PageMatchList)
            {
                if (matchedPages.CurrentRevPageItem != null && matchedPages.NewRevPageItem != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every row lacking a page on either side is removed. The page it still has goes to
        /// UnmatchedNewRevisionPages or UnmatchedCurrentRevisionPages.
        /// </summary>
        private void RemoveUnmatchedPages()
        {
            if (this.m_bSetsMode)
            {
                m_oBatchMatchManager.InitUnmatchedLists();
            }

            // Rows are gathered first and removed afterwards, so PageMatchList does not change
            // while the foreach enumerates it.
            List<BatchPageMatchItem> removeList = new List<BatchPageMatchItem>();
            foreach (BatchPageMatchItem matchPageItem in m_oBatchMatchManager.PageMatchList)
            {
                if (matchPageItem.CurrentRevPageItem == null || matchPageItem.NewRevPageItem == null)
                {
                    removeList.Add(matchPageItem);

                    if (matchPageItem.CurrentRevPageItem == null)
                    {
                        m_oBatchMatchManager.UnmatchedNewRevisionPages.Add(matchPageItem.NewRevPageItem);
                    }
                    else if (matchPageItem.NewRevPageItem == null)
                    {
                        m_oBatchMatchManager.UnmatchedCurrentRevisionPages.Add(matchPageItem.CurrentRevPageItem);
                    }
                }
            }

            foreach (BatchPageMatchItem currMatchPage in removeList)
            {
                listViewMatchedPages.Items.Remove(currMatchPage);
                m_oBatchMatchManager.RemovePages(currMatchPage);
            }
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// components owns the tooltip and both timers, so disposing it stops the timers along with
        /// the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The columns run from file name, page label and page for the current
        /// side to the same three for the new side, and the handlers index them by that order. The
        /// output folder box is read-only, so its path changes only through the browse button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchPageMatchBase2));
            this.buttonBack = new System.Windows.Forms.Button();
            this.groupBoxMatchedPages = new System.Windows.Forms.GroupBox();
            this.buttonDeleteCurrent = new System.Windows.Forms.Button();
            this.buttonDownCurrent = new System.Windows.Forms.Button();
            this.buttonUpCurrent = new System.Windows.Forms.Button();
            this.buttonDeleteNew = new System.Windows.Forms.Button();
            this.buttonDownNew = new System.Windows.Forms.Button();
            this.buttonUpNew = new System.Windows.Forms.Button();
            this.listViewMatchedPages = new Mirilix.Windows.Dialogs.CompareDocuments.SplitBackgroundListView();
            this.columnHeaderFileNameCurrent = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPageLabelCurrent = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPageCurrent = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFileNameNew = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPageLabelNew = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPageNew = new System.Windows.Forms.ColumnHeader();
            this.toolTipMatch = new System.Windows.Forms.ToolTip(this.components);
            this.timerRefreshDelay = new System.Windows.Forms.Timer(this.components);
            this.textBoxOutputFolder = new System.Windows.Forms.TextBox();
            this.buttonBrowseOutputFolder = new System.Windows.Forms.Button();
            this.labelOutputFolder = new System.Windows.Forms.Label();
            this.buttonEditDefaults = new System.Windows.Forms.Button();
            this.timerResize = new System.Windows.Forms.Timer(this.components);
            this.groupBoxMatchedPages.SuspendLayout();
            this.SuspendLayout();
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
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // groupBoxMatchedPages
            // 
            resources.ApplyResources(this.groupBoxMatchedPages, "groupBoxMatchedPages");
            this.groupBoxMatchedPages.Controls.Add(this.buttonDeleteCurrent);
            this.groupBoxMatchedPages.Controls.Add(this.buttonDownCurrent);
            this.groupBoxMatchedPages.Controls.Add(this.buttonUpCurrent);
            this.groupBoxMatchedPages.Controls.Add(this.buttonDeleteNew);
            this.groupBoxMatchedPages.Controls.Add(this.buttonDownNew);
            this.groupBoxMatchedPages.Controls.Add(this.buttonUpNew);
            this.groupBoxMatchedPages.Controls.Add(this.listViewMatchedPages);
            this.groupBoxMatchedPages.Name = "groupBoxMatchedPages";
            this.groupBoxMatchedPages.TabStop = false;
            // 
            // buttonDeleteCurrent
            // 
            resources.ApplyResources(this.buttonDeleteCurrent, "buttonDeleteCurrent");
            this.buttonDeleteCurrent.Image = global::Mirilix.Windows.Properties.Resources.delete;
            this.buttonDeleteCurrent.Name = "buttonDeleteCurrent";
            this.toolTipMatch.SetToolTip(this.buttonDeleteCurrent, resources.GetString("buttonDeleteCurrent.ToolTip"));
            this.buttonDeleteCurrent.UseVisualStyleBackColor = true;
            this.buttonDeleteCurrent.Click += new System.EventHandler(this.buttonDeleteCurrent_Click);
            // 
            // buttonDownCurrent
            // 
            resources.ApplyResources(this.buttonDownCurrent, "buttonDownCurrent");
            this.buttonDownCurrent.Image = global::Mirilix.Windows.Properties.Resources.down;
            this.buttonDownCurrent.Name = "buttonDownCurrent";
            this.toolTipMatch.SetToolTip(this.buttonDownCurrent, resources.GetString("buttonDownCurrent.ToolTip"));
            this.buttonDownCurrent.UseVisualStyleBackColor = true;
            this.buttonDownCurrent.Click += new System.EventHandler(this.buttonDownCurrent_Click);
            // 
            // buttonUpCurrent
            // 
            resources.ApplyResources(this.buttonUpCurrent, "buttonUpCurrent");
            this.buttonUpCurrent.Image = global::Mirilix.Windows.Properties.Resources.up;
            this.buttonUpCurrent.Name = "buttonUpCurrent";
            this.toolTipMatch.SetToolTip(this.buttonUpCurrent, resources.GetString("buttonUpCurrent.ToolTip"));
            this.buttonUpCurrent.UseVisualStyleBackColor = true;
            this.buttonUpCurrent.Click += new System.EventHandler(this.buttonUpCurrent_Click);
            // 
            // buttonDeleteNew
            // 
            resources.ApplyResources(this.buttonDeleteNew, "buttonDeleteNew");
            this.buttonDeleteNew.Image = global::Mirilix.Windows.Properties.Resources.delete;
            this.buttonDeleteNew.Name = "buttonDeleteNew";
            this.toolTipMatch.SetToolTip(this.buttonDeleteNew, resources.GetString("buttonDeleteNew.ToolTip"));
            this.buttonDeleteNew.UseVisualStyleBackColor = true;
            this.buttonDeleteNew.Click += new System.EventHandler(this.buttonDeleteNew_Click);
            // 
            // buttonDownNew
            // 
            resources.ApplyResources(this.buttonDownNew, "buttonDownNew");
            this.buttonDownNew.Image = global::Mirilix.Windows.Properties.Resources.down;
            this.buttonDownNew.Name = "buttonDownNew";
            this.toolTipMatch.SetToolTip(this.buttonDownNew, resources.GetString("buttonDownNew.ToolTip"));
            this.buttonDownNew.UseVisualStyleBackColor = true;
            this.buttonDownNew.Click += new System.EventHandler(this.buttonDownNew_Click);
            // 
            // buttonUpNew
            // 
            resources.ApplyResources(this.buttonUpNew, "buttonUpNew");
            this.buttonUpNew.Image = global::Mirilix.Windows.Properties.Resources.up;
            this.buttonUpNew.Name = "buttonUpNew";
            this.toolTipMatch.SetToolTip(this.buttonUpNew, resources.GetString("buttonUpNew.ToolTip"));
            this.buttonUpNew.UseVisualStyleBackColor = true;
            this.buttonUpNew.Click += new System.EventHandler(this.buttonUpNew_Click);
            // 
            // listViewMatchedPages
            // 
            resources.ApplyResources(this.listViewMatchedPages, "listViewMatchedPages");
            this.listViewMatchedPages.BackColor = System.Drawing.Color.LightGray;
            this.listViewMatchedPages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileNameCurrent,
            this.columnHeaderPageLabelCurrent,
            this.columnHeaderPageCurrent,
            this.columnHeaderFileNameNew,
            this.columnHeaderPageLabelNew,
            this.columnHeaderPageNew});
            this.listViewMatchedPages.FullRowSelect = true;
            this.listViewMatchedPages.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewMatchedPages.Name = "listViewMatchedPages";
            this.listViewMatchedPages.UseCompatibleStateImageBehavior = false;
            this.listViewMatchedPages.View = System.Windows.Forms.View.Details;
            this.listViewMatchedPages.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.columnHeaderCurrent_WidthChanged);
            this.listViewMatchedPages.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewMatchedPages_DrawColumnHeader);
            this.listViewMatchedPages.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewMatchedPages_DrawSubItem);
            this.listViewMatchedPages.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.listViewMatchedPages_ItemMouseHover);
            this.listViewMatchedPages.SelectedIndexChanged += new System.EventHandler(this.listViewMatchedPages_SelectedIndexChanged);
            this.listViewMatchedPages.MouseLeave += new System.EventHandler(this.listViewMatchedPages_MouseLeave);
            // 
            // columnHeaderFileNameCurrent
            // 
            resources.ApplyResources(this.columnHeaderFileNameCurrent, "columnHeaderFileNameCurrent");
            // 
            // columnHeaderPageLabelCurrent
            // 
            resources.ApplyResources(this.columnHeaderPageLabelCurrent, "columnHeaderPageLabelCurrent");
            // 
            // columnHeaderPageCurrent
            // 
            resources.ApplyResources(this.columnHeaderPageCurrent, "columnHeaderPageCurrent");
            // 
            // columnHeaderFileNameNew
            // 
            resources.ApplyResources(this.columnHeaderFileNameNew, "columnHeaderFileNameNew");
            // 
            // columnHeaderPageLabelNew
            // 
            resources.ApplyResources(this.columnHeaderPageLabelNew, "columnHeaderPageLabelNew");
            // 
            // columnHeaderPageNew
            // 
            resources.ApplyResources(this.columnHeaderPageNew, "columnHeaderPageNew");
            // 
            // timerRefreshDelay
            // 
            this.timerRefreshDelay.Interval = 10;
            this.timerRefreshDelay.Tick += new System.EventHandler(this.timerRefreshDelay_Tick);
            // 
            // textBoxOutputFolder
            // 
            resources.ApplyResources(this.textBoxOutputFolder, "textBoxOutputFolder");
            this.textBoxOutputFolder.Name = "textBoxOutputFolder";
            this.textBoxOutputFolder.ReadOnly = true;
            // 
            // buttonBrowseOutputFolder
            // 
            resources.ApplyResources(this.buttonBrowseOutputFolder, "buttonBrowseOutputFolder");
            this.buttonBrowseOutputFolder.Name = "buttonBrowseOutputFolder";
            this.buttonBrowseOutputFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseOutputFolder.Click += new System.EventHandler(this.buttonBrowseOutputFolder_Click);
            // 
            // labelOutputFolder
            // 
            resources.ApplyResources(this.labelOutputFolder, "labelOutputFolder");
            this.labelOutputFolder.Name = "labelOutputFolder";
            // 
            // buttonEditDefaults
            // 
            resources.ApplyResources(this.buttonEditDefaults, "buttonEditDefaults");
            this.buttonEditDefaults.Name = "buttonEditDefaults";
            this.buttonEditDefaults.UseVisualStyleBackColor = true;
            this.buttonEditDefaults.Click += new System.EventHandler(this.buttonEditDefaults_Click);
            // 
            // timerResize
            // 
            this.timerResize.Interval = 50;
            this.timerResize.Tick += new System.EventHandler(this.timerResizeTimer_Tick);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxOutputFolder);
            this.Controls.Add(this.buttonBrowseOutputFolder);
            this.Controls.Add(this.labelOutputFolder);
            this.Controls.Add(this.buttonEditDefaults);
            this.Controls.Add(this.groupBoxMatchedPages);
            this.Controls.Add(this.buttonBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogBatchPageMatchBase2";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.listViewMatchedPages_FormClosing);
            this.Load += new System.EventHandler(this.DialogBatchPageMatchBase2_Load);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonBack, 0);
            this.Controls.SetChildIndex(this.groupBoxMatchedPages, 0);
            this.Controls.SetChildIndex(this.buttonEditDefaults, 0);
            this.Controls.SetChildIndex(this.labelOutputFolder, 0);
            this.Controls.SetChildIndex(this.buttonBrowseOutputFolder, 0);
            this.Controls.SetChildIndex(this.textBoxOutputFolder, 0);
            this.groupBoxMatchedPages.ResumeLayout(false);
            this.groupBoxMatchedPages.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
