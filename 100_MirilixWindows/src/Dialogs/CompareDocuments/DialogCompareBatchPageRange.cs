/*
 * Builds a batch of document pairs for comparison: each list row holds an A document in columns
 * 0–2 and a B document in columns 3–5. ShowDialog fills the list from the caller's rows or from a
 * saved batch file. The user then adds files from disk, a DMS or already open documents, and can
 * reorder, sort, swap or delete halves; on OK the rows are written back into the caller's list.
 * Nearly every change ends in RefreshDisplay, which restarts a short timer so a burst of changes
 * runs RefreshDisplayEx once. Resizing is coalesced the same way through a second timer.
 */
using Mirilix.Framework;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.DMS;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;


namespace Mirilix.Windows.Dialogs.CompareDocuments
{
  /// <summary>
  /// Each row of listViewInsertFiles is a CompareDocsItem with an optional SubDocItemA and
  /// SubDocItemB. A row is dropped once both halves are null, and OK is refused unless every row
  /// has both halves with equal page counts.
  /// </summary>
  public class DialogCompareBatchPageRange : DialogCompareBase
  {
    /// <summary>
    /// Set while timerResize_Tick does its work, so a tick that arrives during that work does
    /// nothing.
    /// </summary>
    private bool m_bInResize;
    /// <summary>
    /// Set by a column width change; the next resize tick rebuilds the list background and then
    /// clears it.
    /// </summary>
    private bool m_bResizedColumns;
    /// <summary>
    /// Set by a form resize; the next resize tick lays out the two document group boxes again and
    /// then clears it.
    /// </summary>
    private bool m_bResizedHeader;
    /// <summary>
    /// When true, the next RefreshDisplayEx asks ContainsOpenDocs whether the "add open files"
    /// buttons should be enabled, then clears it. It starts true so the first refresh sets those
    /// buttons.
    /// </summary>
    private bool m_bFilesChanged;
    /// <summary>
    /// When true, RefreshDisplayEx skips base.RefreshDisplay and the page drop-down updates.
    /// RefreshDisplayEx resets it in its finally block, so it lasts for one refresh only.
    /// </summary>
    private bool m_bExternalUpdateOnly;
    /// <summary>
    /// Holds the combined width of the A columns from the last background build, so an unchanged
    /// width can skip rebuilding the bitmap.
    /// </summary>
    private int m_iLastBackgroundColumnWidth;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxInsertFiles;
    private System.Windows.Forms.Button buttonAddOpenFilesCompare;
    private System.Windows.Forms.Button buttonDelete;
    private System.Windows.Forms.Button buttonDown;
    private System.Windows.Forms.Button buttonUp;
    private System.Windows.Forms.Button buttonSort;
    private System.Windows.Forms.Button buttonAddCompareFiles;
    private SplitBackgroundListView listViewInsertFiles;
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
    private System.Windows.Forms.OpenFileDialog openFileDialog;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripSort;
    private System.Windows.Forms.ToolStripMenuItem filenameToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fullPathToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem dateToolStripMenuItem;
    private System.Windows.Forms.Timer timerRefreshDisplay;
    private System.Windows.Forms.Button buttonSaveBatch;
    private System.Windows.Forms.Button buttonLoadBatch;
    private System.Windows.Forms.CheckBox checkBoxAutoMatch;
    private System.Windows.Forms.Button buttonSwitchSets;
    private System.Windows.Forms.OpenFileDialog openFileDialogBatch;
    private System.Windows.Forms.SaveFileDialog saveFileDialogBatch;
    private System.Windows.Forms.Timer timerResize;

    /// <summary>
    /// Restores the window size and column widths from preferences, turns on owner drawing, and
    /// removes the last sort menu entry (the date item, which InitializeComponent added last),
    /// leaving filename and full path as the sort choices. The draw handlers attached here are
    /// detached in FormClosing, so they do not pile up if the form loads again.
    /// </summary>
    private void DialogCompareBatchPageRange_Load(object sender, System.EventArgs e)
    {
      FormsUtil.LayoutVerticalButtons(this.listViewInsertFiles, this.buttonUp, this.buttonDown, this.buttonDelete, this.buttonSort);
      FormsUtil.LayoutVerticalButtons(this.listViewInsertFiles, true, this.buttonUpOrigFile, this.buttonDownOrigFile, this.buttonDeleteOrigFile, this.buttonSwitchSets);

      base.Height = APreferences.Keg.CompareBatchWindowHeight;
      base.Width = APreferences.Keg.CompareBatchWindowWidth;

      this.listViewInsertFiles.Columns[0].Width = APreferences.Keg.CompareBatchColumnFileA;
      this.listViewInsertFiles.Columns[1].Width = APreferences.Keg.CompareBatchColumnPathA;
      this.listViewInsertFiles.Columns[2].Width = APreferences.Keg.CompareBatchColumnPagesA;
      this.listViewInsertFiles.Columns[3].Width = APreferences.Keg.CompareBatchColumnFileB;
      this.listViewInsertFiles.Columns[4].Width = APreferences.Keg.CompareBatchColumnPathB;
      this.listViewInsertFiles.Columns[5].Width = APreferences.Keg.CompareBatchColumnPagesB;

      this.listViewInsertFiles.OwnerDraw = true;
      this.listViewInsertFiles.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.listViewInsertFiles_DrawColumnHeader);
      this.listViewInsertFiles.DrawSubItem += new DrawListViewSubItemEventHandler(this.listViewInsertFiles_DrawSubItem);
      this.listViewInsertFiles.MakeBackground();
      this.contextMenuStripSort.Items.RemoveAt(this.contextMenuStripSort.Items.Count - 1);

      this.RefreshDisplay();
    }


    public DialogCompareBatchPageRange()
    {
      this.m_bRefreshing = false;

      this.m_bInResize = false;
      this.m_bResizedColumns = false;
      this.m_bResizedHeader = false;
      // Starts true so the first RefreshDisplayEx decides whether the open-document buttons are
      // enabled.
      this.m_bFilesChanged = true;
      this.m_bExternalUpdateOnly = false;
      this.m_iLastBackgroundColumnWidth = 0;
      this.InitializeComponent();
    }


    /// <summary>
    /// Shows the dialog modally over the caller's rows and returns true only on OK. In that case
    /// CompareDocsList is replaced by the dialog's rows, and nCurrentDocIndex may be moved to the
    /// selection. On Cancel, or when compare mode finds nothing to start with, the caller's list is
    /// left untouched. nCurrentDocIndex must be a valid row index whenever the list ends up
    /// non-empty before the dialog is shown.
    /// </summary>
    internal bool ShowDialog(IWin32Window parent, Documents allDocs, List<CompareDocsItem> CompareDocsList, ref int nCurrentDocIndex, bool bCompareMode, string filePath)
    {
      this.m_bRefreshing = false;
      // Only the group, odd and even page-range kinds are offered in this dialog's page panels.
      this.m_eAllowedPageRanges = (PageRangeEnum.Group | PageRangeEnum.Odd | PageRangeEnum.Even);
      this.listViewInsertFiles.Items.Clear();

      foreach (CompareDocsItem itemIn in CompareDocsList)
      {
        // The list gets clones of the caller's items, and CompareDocsList itself is only rewritten
        // after OK.
        this.listViewInsertFiles.Items.Add((itemIn.Clone() as CompareDocsItem));
      }
      // A batch file path takes priority. Otherwise, in compare mode with no eligible open
      // documents, the user is asked straight away to pick A files; if that adds nothing, the
      // dialog is never shown.
      if (filePath != null)
      {
        this.LoadFiles(filePath);
      }
      else if (bCompareMode && !this.ContainsOpenDocs() && !this.AddOpenFiles(parent, true))
      {
        return false;
      }

      if (this.listViewInsertFiles.Items.Count > 0)
      {
        this.listViewInsertFiles.Items[nCurrentDocIndex].Selected = true;
        // The handler ignores its arguments; calling it directly forces the same refresh a real
        // selection change would cause.
        this.listViewInsertFiles_SelectedIndexChanged(null, null);
      }

      if (base.ShowDialog(parent) == DialogResult.OK)
      {
        CompareDocsList.Clear();
        foreach (CompareDocsItem item in this.listViewInsertFiles.Items)
        {
          CompareDocsList.Add(item);
        }
        if ((this.listViewInsertFiles.SelectedItems != null) && (this.listViewInsertFiles.SelectedItems.Count > 0))
        {
          // If the incoming index is past the end of the returned list (for example 4 when 3 rows
          // remain), the selected row's index is used instead.
          if (nCurrentDocIndex > (CompareDocsList.Count - 1))
          { nCurrentDocIndex = this.listViewInsertFiles.SelectedItems[0].Index; }
          this.listViewInsertFiles.SelectedItems[0].Selected = false;
        }
        // The list is emptied before returning.
        this.listViewInsertFiles.Clear();
        return true;
      }
      else
      {
        // The selection is cleared and the list emptied on Cancel too, so the next ShowDialog
        // starts from the caller's rows.
        if ((this.listViewInsertFiles.SelectedItems != null) && (this.listViewInsertFiles.SelectedItems.Count > 0))
        {
          this.listViewInsertFiles.SelectedItems[0].Selected = false;
        }
        this.listViewInsertFiles.Clear();
        return false;
      }
    }
    //--------------------------------------------------------------------------------
    private void filenameToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.SortFiles(PageRangeDocItem.SortByEnum.Filename);
    }
    //--------------------------------------------------------------------------------
    private void fullPathToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.SortFiles(PageRangeDocItem.SortByEnum.FullPath);
    }
    //--------------------------------------------------------------------------------
    private void dateToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.SortFiles(PageRangeDocItem.SortByEnum.Date);
    }
    //--------------------------------------------------------------------------------
    private void sizeToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.SortFiles(PageRangeDocItem.SortByEnum.FileSize);
    }
    //--------------------------------------------------------------------------------
    private void pagesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.SortFiles(PageRangeDocItem.SortByEnum.Pages);
    }
    //--------------------------------------------------------------------------------
    private void buttonSort_Click(object sender, EventArgs e)
    {
      // The sort menu opens at the top-right corner of the sort button. The point is converted to
      // the screen through the group box, because the button's Location is relative to that box.
      this.contextMenuStripSort.Show(groupBoxInsertFiles.PointToScreen(new System.Drawing.Point(this.buttonSort.Location.X + this.buttonSort.Size.Width, this.buttonSort.Location.Y)));
      this.RefreshDisplay();
    }
    //--------------------------------------------------------------------------------
    private void SortFiles(PageRangeDocItem.SortByEnum sortby)
    {
      // SortBy is a static field shared by all CompareDocsItem instances, and list.Sort depends on
      // it, so it has to be set before sorting.
      CompareDocsItem.SortBy = sortby;
      List<CompareDocsItem> list = new List<CompareDocsItem>();
      foreach (CompareDocsItem item in this.listViewInsertFiles.Items)
      {
        list.Add(item);
      }
      list.Sort();
      // The items are cleared and added back in sorted order, because rows cannot be reordered in
      // place.
      this.listViewInsertFiles.Items.Clear();
      foreach (CompareDocsItem item in list)
      {
        this.listViewInsertFiles.Items.Add(item);
      }
      this.listViewInsertFiles.Focus();
    }
    //--------------------------------------------------------------------------------
    private void buttonDelete_Click(object sender, EventArgs e)
    {
      // Removes only the A half of each selected row. A row leaves the list only when its B half
      // is empty too. Selection is moved only if a row was actually removed, so rows that merely
      // lost their A half stay selected.
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      if ((selList != null) && (selList.Count > 0))
      {
        bool bRefresh = false;

        // Remembers where the selection began, so the row that moves into that position can be
        // selected afterwards.
        int nRefreshIndex = selList[0].Index;

        foreach (CompareDocsItem cdi in selList)
        {
          if (cdi.SubDocItemA != null)
          {
            this.m_bFilesChanged = true;
            Document doc = cdi.SubDocItemA.Document;

            cdi.SetSubDocItemA(null);

            // Documents for which DocumentTagged returns true are closed through TmpDocuments once
            // they leave the batch.
            if (this.DocumentTagged(doc))
            { TmpDocuments.Close(doc.FileName, false); }
            if (cdi.SubDocItemB == null)
            {
              bRefresh = true;
              this.listViewInsertFiles.Items.Remove(cdi);
            }
          }
        }

        // Clamps to the last row. Example: deleting the only selected row at index 2 of 3 leaves 2
        // rows, so index 2 becomes 1. An empty list gives -1, and CurrentDocItem is then cleared.
        if (nRefreshIndex > this.listViewInsertFiles.Items.Count - 1)
        { nRefreshIndex = this.listViewInsertFiles.Items.Count - 1; }

        if (bRefresh)
        {
          if (nRefreshIndex >= 0)
          {
            this.listViewInsertFiles.Items[nRefreshIndex].Selected = true;
            this.listViewInsertFiles_SelectedIndexChanged(null, null);
          }
          else
          { this.CurrentDocItem = null; }
        }
      }

      this.listViewInsertFiles.Focus();
      this.RefreshDisplay();
    }
    //--------------------------------------------------------------------------------
    private void DeleteSelectedFiles()
    {
      // Reached from the Delete key. Removes whole selected rows, both halves, and closes each
      // half's document that DocumentTagged accepts. The row in the first selected position is
      // then selected.
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      if ((selList != null) && (selList.Count > 0))
      {
        int nRefreshIndex = selList[0].Index;

        foreach (CompareDocsItem cdi in selList)
        {
          this.m_bFilesChanged = true;
          this.listViewInsertFiles.Items.Remove(cdi);

          if ((cdi.SubDocItemA != null) && (this.DocumentTagged(cdi.SubDocItemA.Document)))
          { TmpDocuments.Close(cdi.SubDocItemA.FileName, false); }

          if ((cdi.SubDocItemB != null) && (this.DocumentTagged(cdi.SubDocItemB.Document)))
          { TmpDocuments.Close(cdi.SubDocItemB.FileName, false); }
        }

        // Clamps the same way as buttonDelete_Click: selecting index 2 of 3 and deleting it leaves
        // index 1 selected; an empty list clears CurrentDocItem.
        if (nRefreshIndex > this.listViewInsertFiles.Items.Count - 1)
        { nRefreshIndex = this.listViewInsertFiles.Items.Count - 1; }

        if (nRefreshIndex >= 0)
        {
          this.listViewInsertFiles.Items[nRefreshIndex].Selected = true;
          this.listViewInsertFiles_SelectedIndexChanged(null, null);
        }
        else
        { this.CurrentDocItem = null; }
      }

      this.listViewInsertFiles.Focus();
      this.RefreshDisplay();
    }
    //--------------------------------------------------------------------------------
    private void buttonDeleteOrigFile_Click(object sender, EventArgs e)
    {
      // Mirror of buttonDelete_Click for the B half: clears SubDocItemB, and a row is removed only
      // when its A half is already empty.
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      if ((selList != null) && (selList.Count > 0))
      {
        bool bRefresh = false;

        int nRefreshIndex = selList[0].Index;

        foreach (CompareDocsItem cdi in selList)
        {
          if (cdi.SubDocItemB != null)
          {
            this.m_bFilesChanged = true;
            Document doc = cdi.SubDocItemB.Document;

            cdi.SetSubDocItemB(null);

            if (this.DocumentTagged(doc))
            { TmpDocuments.Close(doc.FileName, false); }
            if (cdi.SubDocItemA == null)
            {
              bRefresh = true;
              this.listViewInsertFiles.Items.Remove(cdi);
            }
          }
        }

        if (nRefreshIndex > this.listViewInsertFiles.Items.Count - 1)
        { nRefreshIndex = this.listViewInsertFiles.Items.Count - 1; }

        if (bRefresh)
        {
          if (nRefreshIndex >= 0)
          {
            this.listViewInsertFiles.Items[nRefreshIndex].Selected = true;
            this.listViewInsertFiles_SelectedIndexChanged(null, null);
          }
          else
          { this.CurrentDocItem = null; }
        }
      }

      this.listViewInsertFiles.Focus();
      this.RefreshDisplay();
    }
    //--------------------------------------------------------------------------------
    private void buttonSwitchSets_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      if (selList.Count > 0)
      {
        foreach (CompareDocsItem item in selList)
        {
          // SwapFiles is passed the current B and A, so each selected row's halves trade places.
          item.SwapFiles(item.SubDocItemB, item.SubDocItemA);
        }
      }

      this.listViewInsertFiles.Focus();
      this.RefreshDisplay();
    }
    //--------------------------------------------------------------------------------
    private void buttonFilesUp_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      // Moving up is ignored when the first selected row is already at the top; MoveFiles depends
      // on this, because it reads the row at index - 1.
      if ((selList.Count > 0) && (selList[0].Index != 0))
      {
        this.MoveFiles(true, true);
      }
    }

    private void buttonFilesDown_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      // Moving down is ignored when the last selected row is already at the bottom, so MoveFiles
      // never reads past the end.
      if ((selList.Count > 0) && (selList[selList.Count - 1].Index != this.listViewInsertFiles.Items.Count - 1))
      {
        this.MoveFiles(false, true);
      }
    }

    private void buttonFilesUpOrig_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      if ((selList.Count > 0) && (selList[0].Index != 0))
      {
        this.MoveFiles(true, false);
      }
    }

    private void buttonFilesDownOrig_Click(object sender, EventArgs e)
    {
      ListView.SelectedListViewItemCollection selList = this.listViewInsertFiles.SelectedItems;
      if ((selList.Count > 0) && (selList[selList.Count - 1].Index != this.listViewInsertFiles.Items.Count - 1))
      {
        this.MoveFiles(false, false);
      }
    }
    //--------------------------------------------------------------------------------
    private void MoveFiles(bool bUp, bool bSetA)
    {
      List<CompareDocsItem> changedItemsList = new List<CompareDocsItem>();
      List<int> itemIndexList = new List<int>();
      ListView.SelectedListViewItemCollection selVInfo = this.listViewInsertFiles.SelectedItems;
      for (int iinx = 0; iinx < selVInfo.Count; iinx++)
      {
        CompareDocsItem cdi = null;
        int iNextIndex = 0;
        if (bUp)
        {
          cdi = selVInfo[iinx] as CompareDocsItem;
          iNextIndex = cdi.Index - 1;
        }
        else
        {
          cdi = selVInfo[(selVInfo.Count - (iinx + 1))] as CompareDocsItem;
          iNextIndex = cdi.Index + 1;
        }
        // Collects each moved half's new index, so the selection can follow the moved halves
        // rather than staying on the rows.
        itemIndexList.Add(iNextIndex);

        CompareDocsItem cdiNext = this.listViewInsertFiles.Items[iNextIndex] as CompareDocsItem;
        if (bSetA)
        {
          PageRangeDocItem pridiA = cdi.SubDocItemA;
          cdi.SetSubDocItemA(cdiNext.SubDocItemA);
          cdiNext.SetSubDocItemA(pridiA);
        }
        else
        {
          PageRangeDocItem pridiB = cdi.SubDocItemB;
          cdi.SetSubDocItemB(cdiNext.SubDocItemB);
          cdiNext.SetSubDocItemB(pridiB);
        }
        if (!changedItemsList.Contains(cdi))
        { changedItemsList.Add(cdi); }
        if (!changedItemsList.Contains(cdiNext))
        { changedItemsList.Add(cdiNext); }
      }

      foreach (CompareDocsItem cdi in changedItemsList)
      {
        // A swap can leave a row with both halves empty. Such rows are removed, and every stored
        // index after the removed row shifts down by one; an index pointing at the removed row
        // itself is dropped.
        if ((cdi.SubDocItemA == null) && (cdi.SubDocItemB == null))
        {
          int nOldIndex = cdi.Index;
          this.listViewInsertFiles.Items.Remove(cdi);
          for (int iinx = itemIndexList.Count - 1; iinx >= 0; iinx--)
          {
            if (itemIndexList[iinx] == nOldIndex)
            { itemIndexList.RemoveAt(iinx); }
            else if (itemIndexList[iinx] > nOldIndex)
            { itemIndexList[iinx]--; }
          }
        }
      }

      // The old selection is cleared before the new indexes are selected, otherwise the previously
      // selected rows would stay highlighted as well.
      this.listViewInsertFiles.SelectedItems.Clear();
      foreach (int i in itemIndexList)
      {
        this.listViewInsertFiles.Items[i].Selected = true;
      }

      this.listViewInsertFiles.Focus();
    }

    private void buttonAddCompareFiles_Click(object sender, EventArgs e)
    {
      // Browses for new files (DMS first, local disk as fallback) and places them in the A half.
      this.AddOpenFiles(this, true);
    }

    private void buttonAddOrigFiles_Click(object sender, EventArgs e)
    {
      this.AddOpenFiles(this, false);
    }

    private void buttonAddOpenFilesCompare_Click(object sender, EventArgs e)
    {
      // Adds the eligible documents that are already open to the A half; no file is opened and no
      // password prompt is hooked up.
      this.LoadCompareFiles(null, true, true);
    }

    private void buttonAddOpenFilesOrig_Click(object sender, EventArgs e)
    {
      this.LoadCompareFiles(null, false, true);
    }


    private void buttonLoadBatch_Click(object sender, EventArgs e)
    {
      // Rows from the batch file are added after any rows already in the list; nothing is cleared
      // first.
      if (this.openFileDialogBatch.ShowDialog(this) == DialogResult.OK)
      {
        this.LoadFiles(openFileDialogBatch.FileName);
        m_bFilesChanged = true;
      }
    }

    private void buttonSaveBatch_Click(object sender, EventArgs e)
    {
      if (this.saveFileDialogBatch.ShowDialog(this) == DialogResult.OK)
      {
        this.SaveFiles(saveFileDialogBatch.FileName);
      }
    }

    /// <summary>
    /// Validation runs before the dialog closes. Setting DialogResult back to None cancels the
    /// close, so the user stays in the dialog to fix the list. Every row needs both halves, and
    /// both halves need the same number of pages; for example, 5 pages against 4 is refused. Window
    /// and column sizes are saved to preferences only after the check passes.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
      foreach (CompareDocsItem cdi in this.listViewInsertFiles.Items)
      {
        if ((cdi.SubDocItemA == null) || (cdi.SubDocItemB == null))
        {
          this.ShowAbortError(Resources.ErrStrCompareDocumentCountsMismatch, false);
          this.DialogResult = DialogResult.None;
          return;
        }
        if (cdi.SubDocItemA.Pages.Count != cdi.SubDocItemB.Pages.Count)
        {
          this.ShowAbortError(Resources.ErrStrComparePageCountsMismatch, false);
          this.DialogResult = DialogResult.None;
          return;
        }
      }
      APreferences.Keg.CompareBatchWindowHeight = base.Height;
      APreferences.Keg.CompareBatchWindowWidth = base.Width;

      APreferences.Keg.CompareBatchColumnFileA = this.listViewInsertFiles.Columns[0].Width;
      APreferences.Keg.CompareBatchColumnPathA = this.listViewInsertFiles.Columns[1].Width;
      APreferences.Keg.CompareBatchColumnPagesA = this.listViewInsertFiles.Columns[2].Width;

      APreferences.Keg.CompareBatchColumnFileB = this.listViewInsertFiles.Columns[3].Width;
      APreferences.Keg.CompareBatchColumnPathB = this.listViewInsertFiles.Columns[4].Width;
      APreferences.Keg.CompareBatchColumnPagesB = this.listViewInsertFiles.Columns[5].Width;
    }

    private void listViewInsertFiles_SelectedIndexChanged(object sender, EventArgs e)
    {
      // m_bDisableUpdates, kept by the base class, suppresses these refreshes. A real selection
      // change always asks for a full refresh, including the base panels.
      if (!this.m_bDisableUpdates)
      {
        this.m_bExternalUpdateOnly = false;
        this.RefreshDisplay();
      }
    }

    private void listViewInsertFiles_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Delete:
          this.DeleteSelectedFiles();
          break;
      }
    }

    private void listViewInsertFiles_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
    {
      e.DrawDefault = true;
    }

    private void listViewInsertFiles_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
      e.DrawDefault = true;

      // Columns 0–2 show the A half and columns 3–5 the B half, each with its own background
      // colour. Selected cells use a stronger colour with highlight text only while the list has
      // focus, and a muted colour without highlight text otherwise.
      Color colorBack = this.listViewInsertFiles.colorBackA;
      Color colorFore = SystemColors.WindowText;
      if (e.ColumnIndex > 2)
      {
        if ((e.ItemState & ListViewItemStates.Selected) != 0)
        {
          if (this.listViewInsertFiles.Focused)
          {
            colorBack = this.listViewInsertFiles.colorSelB;
            colorFore = SystemColors.HighlightText;
          }
          else
          {
            colorBack = this.listViewInsertFiles.colorSelBNonFocused;
          }
        }
        else
        {
          colorBack = this.listViewInsertFiles.colorBackB;
        }
      }
      else
      {
        // Unselected A cells keep the colorBackA set at the start, because only the B branch needs
        // a different default.
        if ((e.ItemState & ListViewItemStates.Selected) != 0)
        {
          if (this.listViewInsertFiles.Focused)
          {
            colorBack = this.listViewInsertFiles.colorSelA;
            colorFore = SystemColors.HighlightText;
          }
          else
          {
            colorBack = this.listViewInsertFiles.colorSelANonFocused;
          }
        }
      }


      e.SubItem.BackColor = colorBack;
      e.SubItem.ForeColor = colorFore;


      e.DrawBackground();
      e.DrawText();
    }

    private void MakeBackground(bool bForce)
    {
      Graphics graphics = null;
      try
      {
        int iNewWidth = this.listViewInsertFiles.Columns[0].Width + this.listViewInsertFiles.Columns[1].Width + this.listViewInsertFiles.Columns[2].Width;
        int iHeight = 1750;
        if (iNewWidth == this.m_iLastBackgroundColumnWidth)
        {
          if (!bForce)
            return;
        }
        else
        {
          this.m_iLastBackgroundColumnWidth = iNewWidth;
        }
        Bitmap bitmap = new Bitmap(iNewWidth, iHeight);
        graphics = Graphics.FromImage(bitmap);
        Color color = Color.FromArgb(0xF3, 0xF3, 0xF3);
        graphics.Clear(color);
        this.listViewInsertFiles.BackgroundImage = bitmap;
      }
      catch
      {
      }
      finally
      {
        if (graphics != null)
        {
          graphics.Dispose();
        }
      }
    }

    /// <summary>
    /// Collects documents into PageRangeDocItems, either all eligible open documents or the given
    /// files opened from disk, and places them in the A half (bCompareMode) or the B half. With
    /// auto-match checked they are paired by file name against rows missing that half; otherwise
    /// each document gets a new row. Returns false when nothing was collected, without refreshing.
    /// The password handler is attached only while files are opened, and the finally block removes
    /// it even if opening throws.
    /// </summary>
    private bool LoadCompareFiles(string[] FilesToLoad, bool bCompareMode, bool bIncludeOpenDocs)
    {
      if (!bIncludeOpenDocs)
      { TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword); }
      try
      {
        List<PageRangeDocItem> pageRangeItemList = new List<PageRangeDocItem>();

        if (bIncludeOpenDocs)
        {
          foreach (Document doc in Redline.Core.Documents)
          {
            // Packages and documents that fail IsCompareDocument are skipped, so a document
            // already in the batch is not added again.
            if (!doc.IsPackage && this.IsCompareDocument(doc))
            {
              pageRangeItemList.Add(new PageRangeDocItem(doc, null, 0));
            }
          }
        }
        else
        {
          foreach (string file in FilesToLoad)
          {
            Document doc = this.OpenSingleDocument(file);
            if (doc != null)
            {
              pageRangeItemList.Add(new PageRangeDocItem(doc, null, 0));
            }
          }
        }

        if (pageRangeItemList.Count > 0)
        {

          if (this.checkBoxAutoMatch.Checked)
          { this.MatchFilesAuto(pageRangeItemList, bCompareMode); }
          else
          {
            if (bCompareMode)
            {
              foreach (var pr in pageRangeItemList)
              { this.listViewInsertFiles.Items.Add(new CompareDocsItem(pr, null)); }
            }
            else
            {
              foreach (var pr in pageRangeItemList)
              { this.listViewInsertFiles.Items.Add(new CompareDocsItem(null, pr)); }
            }
          }


          if (this.listViewInsertFiles.Items.Count > 0)
          {
            // When nothing is selected, the first row is selected, so the page panels have a
            // current item to show.
            if (this.listViewInsertFiles.SelectedItems.Count == 0)
            {
              this.listViewInsertFiles.Items[0].Selected = true;
              this.listViewInsertFiles_SelectedIndexChanged(null, null);
            }
          }

          this.m_bFilesChanged = true;
          this.RefreshDisplay();
          return true;
        }
        else
        { return false; }
      }
      finally
      {
        if (!bIncludeOpenDocs)
        {
          TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
        }
      }

    }

    /// <summary>
    /// Same flow as LoadCompareFiles, except that files come as DMS documents and are opened
    /// through the ADMSDocument overload of OpenSingleDocument.
    /// </summary>
    private bool LoadCompareFilesDMS(List<ADMSDocument> admsFilesToLoad, bool bCompareMode, bool bIncludeOpenDocs)
    {
      if (!bIncludeOpenDocs)
      { TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword); }
      try
      {
        List<PageRangeDocItem> pageRangeItemList = new List<PageRangeDocItem>();

        if (bIncludeOpenDocs)
        {
          foreach (Document doc in Redline.Core.Documents)
          {
            if (!doc.IsPackage && this.IsCompareDocument(doc))
            {
              pageRangeItemList.Add(new PageRangeDocItem(doc, null, 0));
            }
          }
        }
        else
        {
          foreach (ADMSDocument admsDoc in admsFilesToLoad)
          {
            Document doc = this.OpenSingleDocument(admsDoc);
            if (doc != null)
            {
              pageRangeItemList.Add(new PageRangeDocItem(doc, null, 0));
            }
          }
        }

        if (pageRangeItemList.Count > 0)
        {

          if (this.checkBoxAutoMatch.Checked)
          { this.MatchFilesAuto(pageRangeItemList, bCompareMode); }
          else
          {
            if (bCompareMode)
            {
              foreach (var pr in pageRangeItemList)
              { this.listViewInsertFiles.Items.Add(new CompareDocsItem(pr, null)); }
            }
            else
            {
              foreach (var pr in pageRangeItemList)
              { this.listViewInsertFiles.Items.Add(new CompareDocsItem(null, pr)); }
            }
          }


          if (this.listViewInsertFiles.Items.Count > 0)
          {
            if (this.listViewInsertFiles.SelectedItems.Count == 0)
            {
              this.listViewInsertFiles.Items[0].Selected = true;
              this.listViewInsertFiles_SelectedIndexChanged(null, null);
            }
          }

          this.m_bFilesChanged = true;
          this.RefreshDisplay();
          return true;
        }
        else
        { return false; }
      }
      finally
      {
        if (!bIncludeOpenDocs)
        {
          TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
        }
      }

    }

    /// <summary>
    /// Pairs new documents with existing rows that lack the side being filled (A in compare mode, B
    /// otherwise). First, short file names that match exactly, ignoring case, are paired. Then the
    /// leftovers are paired greedily by a name-similarity score. Anything still unpaired goes to
    /// the first open slot or a new row. New documents are removed from docToPlayMatchingRangeList
    /// as they are used, so the caller's list is consumed.
    /// </summary>
    private void MatchFilesAuto(List<PageRangeDocItem> docToPlayMatchingRangeList, bool bCompareMode)
    {

      List<PageRangeDocItem> matchedFilesList = new List<PageRangeDocItem>();
      List<PageRangeDocItem> unmatchedList = new List<PageRangeDocItem>();
      List<int> itemIndexList = new List<int>();
      List<int> unmatchedItemIndicesList = new List<int>();

      // In compare mode the empty slot is A, so the candidate rows are those with B set and A
      // missing; otherwise it is the reverse.
      if (bCompareMode)
      {
        foreach (CompareDocsItem item in this.listViewInsertFiles.Items)
        {
          if ((item.SubDocItemA == null) && (item.SubDocItemB != null))
          { unmatchedList.Add(item.SubDocItemB); unmatchedItemIndicesList.Add(item.Index); }
        }
      }
      else
      {
        foreach (CompareDocsItem item in this.listViewInsertFiles.Items)
        {
          if ((item.SubDocItemB == null) && (item.SubDocItemA != null))
          { unmatchedList.Add(item.SubDocItemA); unmatchedItemIndicesList.Add(item.Index); }
        }
      }

      // Walks backwards, so the RemoveAt calls on the parallel lists unmatchedList and
      // unmatchedItemIndicesList never shift an index still to be visited. The inner loop breaks
      // straight after removing from the list it iterates over.
      for (int iinx = unmatchedList.Count - 1; iinx >= 0; iinx--)
      {
        PageRangeDocItem ghostItem = unmatchedList[iinx];

        foreach (PageRangeDocItem item in docToPlayMatchingRangeList)
        {
          if (string.Compare(item.ShortFileName, ghostItem.ShortFileName, true) == 0)
          {
            matchedFilesList.Add(item);
            itemIndexList.Add(unmatchedItemIndicesList[iinx]);
            docToPlayMatchingRangeList.Remove(item);
            unmatchedList.Remove(ghostItem);
            unmatchedItemIndicesList.RemoveAt(iinx);
            break;
          }
        }
        if (docToPlayMatchingRangeList.Count == 0)
        { break; }
      }


      if ((docToPlayMatchingRangeList.Count > 0) && (unmatchedList.Count > 0))
      {
        List<List<float>> scoreList = new List<List<float>>();
        List<char[]> filenamesAsCharsList = new List<char[]>();
        foreach (PageRangeDocItem item in unmatchedList)
        {
          // Names are compared without extension and in lower case, so "Report.PDF" and
          // "report.pdf" give the same characters.
          filenamesAsCharsList.Add(Path.GetFileNameWithoutExtension(item.FileName).ToLower().ToCharArray());
        }
        List<char[]> addedFilenamesAsCharsList = new List<char[]>();
        foreach (PageRangeDocItem item in docToPlayMatchingRangeList)
        {
          addedFilenamesAsCharsList.Add(Path.GetFileNameWithoutExtension(item.FileName).ToLower().ToCharArray());
        }


        // calculate the similarity score for each added file as compared to each unmatched file 
        for (int unmatchedInx = unmatchedList.Count - 1; unmatchedInx >= 0; unmatchedInx--)
        {
          List<float> scoreForUnmatchedList = new List<float>();

          foreach (PageRangeDocItem addedItem in docToPlayMatchingRangeList)
          {
            // The score is the longer of the common prefix and the common suffix, divided by the
            // longer name's length. Example: "report_v1" against "report_v2" shares the prefix
            // "report_v" (8 characters) and no suffix, giving 8/9 ≈ 0.889.
            int forward = 0;
            int backward = 0;
            char[] unmatchedChars = filenamesAsCharsList[unmatchedInx];
            char[] addedChars = addedFilenamesAsCharsList[docToPlayMatchingRangeList.IndexOf(addedItem)];
            int largerSize = Math.Max(unmatchedChars.Length, addedChars.Length);
            int smallerSize = Math.Min(unmatchedChars.Length, addedChars.Length);

            for (int i = 0; i < smallerSize; i++)
            {
              if (unmatchedChars[i] != addedChars[i])
              {
                break;
              }
              forward++;
            }

            // Counts matching characters from the end of both names, up to the shorter length, so
            // a name contained in the tail of the other is fully counted.
            for (int i = 1; i <= smallerSize; i++)
            {
              if (unmatchedChars[unmatchedChars.Length - i] != addedChars[addedChars.Length - i])
              {
                break;
              }
              backward++;
            }

            scoreForUnmatchedList.Add((Math.Max(forward, backward) / (float)largerSize));
          }
          scoreList.Add(scoreForUnmatchedList);
        }

        // Scores were built from the last unmatched item to the first; reversing makes
        // scoreList[k] line up with unmatchedList[k] and unmatchedItemIndicesList[k].
        scoreList.Reverse();

        int safetyCounter = 0;

        while (docToPlayMatchingRangeList.Count > 0 && scoreList.Count > 0)
        {

          // Finds the highest score in the grid, and the first one found wins ties. If every
          // remaining score is 0, indexes stay at 0 and the first unmatched row is paired with the
          // first new document anyway.
          float minDelta = 0.0f;
          int index1 = 0;

          int index2 = 0;
          for (int sinx = 0; sinx < scoreList.Count; sinx++)
          {
            List<float> innerList = scoreList[sinx];
            for (int iinx = 0; iinx < innerList.Count; iinx++)
            {
              float fvalue = innerList[iinx];
              if (fvalue > minDelta)
              {
                minDelta = fvalue;
                index2 = iinx;
                index1 = sinx;
              }
            }
          }

          // combine the objects together and remove their references in lists
          PageRangeDocItem pr2 = docToPlayMatchingRangeList[index2];
          matchedFilesList.Add(pr2);
          itemIndexList.Add(unmatchedItemIndicesList[index1]);
          docToPlayMatchingRangeList.Remove(pr2);
          unmatchedList.RemoveAt(index1);
          unmatchedItemIndicesList.RemoveAt(index1);
          // The paired row's score list is removed, and the paired document's column is removed
          // from every other row's list, so the grid stays aligned with both shrinking lists.
          scoreList.RemoveAt(index1);

          foreach (List<float> subList in scoreList)
          {
            subList.RemoveAt(index2);
          }

          safetyCounter++;

          // Each pass removes one pair, so the loop ends by itself; the counter also stops it
          // after 10000 pairings.
          if (safetyCounter > 10000)
          { break; }
        }
      }

      // matchedFilesList and itemIndexList are parallel: entry inx gives a document and the row
      // index whose empty half it fills.
      for (int inx = 0; inx < matchedFilesList.Count; inx++)
      {
        PageRangeDocItem pr2 = matchedFilesList[inx];
        CompareDocsItem item = this.listViewInsertFiles.Items[itemIndexList[inx]] as CompareDocsItem;

        if (bCompareMode)
        { item.SetSubDocItemA(pr2); }
        else
        { item.SetSubDocItemB(pr2); }

      }
      // if there's still files in the docToDisplayMatchingRangeList we just add them to the first available slot
      foreach (PageRangeDocItem pr in docToPlayMatchingRangeList)
      {
        AddItemToFirstOpenIndex(pr, bCompareMode);
      }

    }

    /// <summary>
    /// Offers the DMS file dialog first. OK loads the chosen DMS documents; Retry falls back to the
    /// local multi-select file dialog; any other result adds nothing and returns false. The title
    /// shows "A" or "B" for the side the files will fill.
    /// </summary>
    private bool AddOpenFiles(IWin32Window parent, bool bCompareMode)
    {
      string AppendStr = " ";
      if (bCompareMode)
      {
        AppendStr = "A";
      }
      else
      {
        AppendStr = "B";
      }
      this.openFileDialog.Title = String.Format(Resources.StrAddFilesToCompareBatch, AppendStr);
      List<ADMSDocument> selectedADMSDocs;
      DialogResult resDlg = Redline.Core.DMSManager.OpenFilesDialog(null, true, true, false, false, default(DMSFileFilterType), out selectedADMSDocs, "");
      switch (resDlg)
      {
        case DialogResult.OK:
          return this.LoadCompareFilesDMS(selectedADMSDocs, bCompareMode, false);
        case DialogResult.Retry:
          if (this.openFileDialog.ShowDialog(parent) == DialogResult.OK)
          {
            return this.LoadCompareFiles(this.openFileDialog.FileNames, bCompareMode, false);
          }
          break;
      }
      return false;
    }
    /// <summary>
    /// Fills the first row whose target half (A in compare mode, B otherwise) is empty, scanning
    /// from the top. If every row already has that half, a new row is appended.
    /// </summary>
    private void AddItemToFirstOpenIndex(PageRangeDocItem pr, bool bCompareMode)
    {
      foreach (CompareDocsItem cdi in this.listViewInsertFiles.Items)
      {
        if (bCompareMode && (cdi.SubDocItemA == null))
        {
          cdi.SetSubDocItemA(pr);
          return;
        }
        else if (!bCompareMode && (cdi.SubDocItemB == null))
        {
          cdi.SetSubDocItemB(pr);
          return;
        }
      }
      if (bCompareMode)
        this.listViewInsertFiles.Items.Add(new CompareDocsItem(pr, null));
      else
        this.listViewInsertFiles.Items.Add(new CompareDocsItem(null, pr));
    }

    /// <summary>
    /// Returns true when at least one open document passes IsCompareDocument, and false when there
    /// is no core object, no document collection, or an empty one.
    /// </summary>
    private bool ContainsOpenDocs()
    {
      if ((Redline.Core == null) || (Redline.Core.Documents == null) || (Redline.Core.Documents.Count == 0))
      {
        return false;
      }

      foreach (Document d in Redline.Core.Documents)
      {
        if (this.IsCompareDocument(d))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A document qualifies only when it is not a package, allows both kinds of save that the flags
    /// check, and is not already in either half of any row. The last check compares unique
    /// identifiers without regard to case.
    /// </summary>
    private bool IsCompareDocument(Document compDoc)
    {

      // no package roots
      if ((compDoc.IsPackage) ||
        (!compDoc.DocSecurityFlags.CanSaveNoDMS) ||
        (!compDoc.DocSecurityFlags.CanSaveRemote))
      {
        return false;
      }

      // no docs already in the batch
      bool bFound = false;
      string sIdentifier = compDoc.GetComponent<ITitleBuilderDocComponent>().BuildUniqueDocumentIdentifier();
      foreach (CompareDocsItem cdItem in this.listViewInsertFiles.Items)
      {
        if ((cdItem.SubDocItemA != null) && (string.Compare(cdItem.SubDocItemA.UniqueDocumentIdentifier, sIdentifier, true) == 0))
        { bFound = true; break; }
        if ((cdItem.SubDocItemB != null) && (string.Compare(cdItem.SubDocItemB.UniqueDocumentIdentifier, sIdentifier, true) == 0))
        { bFound = true; break; }
      }
      return !bFound;
    }

    /// <summary>
    /// Reads a batch file and appends its rows. XmlWriter writes an XML declaration first, so the
    /// CompareSet element written by SaveFiles is child 1. Any load error is reported to the user,
    /// and the rows added before the error stay in the list. The password handler is removed in
    /// finally.
    /// </summary>
    private void LoadFiles(string FilePath)
    {
      try
      {
        TmpDocuments.OnPromptPassword += new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
        int nCurrentIndex = -1;

        XmlDocument xdoc = new XmlDocument();
        xdoc.XmlResolver = null;
        xdoc.Load(FilePath);
        XmlNode root = xdoc.ChildNodes[1]; //Root node: CompareSet

        // Files without a Version attribute are read as version 1. A value that does not parse
        // becomes 0, because TryParse outputs 0, so it is also read the old way.
        int nVersion = 1;
        try
        {
          foreach (XmlAttribute xa in root.Attributes)
          {
            if (xa.Name == "Version")
            {
              int vTemp;
              int.TryParse(xa.Value, out vTemp);
              nVersion = vTemp;
            }
          }
        }
        catch
        { }

        foreach (XmlNode child in root.ChildNodes)
        {
          CompareDocsItem cdi = this.LoadFileItem(child, nVersion);
          if (cdi != null)
          {
            this.listViewInsertFiles.Items.Add(cdi);
            // Only the first row loaded from the file is remembered for selection.
            if (nCurrentIndex == -1)
            { nCurrentIndex = this.listViewInsertFiles.Items.Count - 1; }
          }
        }

        if (nCurrentIndex != -1)
        {
          this.listViewInsertFiles.Items[nCurrentIndex].Selected = true;
          this.listViewInsertFiles_SelectedIndexChanged(null, null);
        }
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        Redline.Core.DoErrorMessage(ex.Message);
      }
      finally
      {
        TmpDocuments.OnPromptPassword -= new HandlerDocumentPassword(Redline.Core.DocumentsOnPromptPassword);
      }
    }
    /// <summary>
    /// Reads one DocItemPair element. DocA and DocB are optional, and other child elements are
    /// ignored; both switch exits simply go on with the loop. Returns null when neither half could
    /// be loaded, so the pair is skipped.
    /// </summary>
    private CompareDocsItem LoadFileItem(XmlNode cdNode, int version)
    {
      PageRangeDocItem priDocA = null;
      PageRangeDocItem priDocB = null;
      foreach (XmlNode node in cdNode.ChildNodes)
      {
        switch (node.Name)
        {
          case "DocA":
            priDocA = this.LoadPageRangeDocItem(node, version);
            continue;
          case "DocB":
            priDocB = this.LoadPageRangeDocItem(node, version);
            break;
          default:
            continue;
        }
      }
      if ((priDocA != null) || (priDocB != null))
      {
        return new CompareDocsItem(priDocA, priDocB);
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Reads the Filename, RangeType, SelectedPages and, for old files, StartPage/EndPage children,
    /// then opens the file. Returns null when the file does not open or any value fails to parse,
    /// so a bad entry drops only its own half.
    /// </summary>
    private PageRangeDocItem LoadPageRangeDocItem(XmlNode item, int version)
    {
      string sFilename = string.Empty;
      string sPageRange = string.Empty;
      PageRangeEnum ePageRangeType = PageRangeEnum.Group;
      List<int> ItemPageRangeList = null;
      int nStartPage = -1;
      int nEndPage = -1;

      try
      {
        foreach (XmlNode xmlNode in item.ChildNodes)
        {
          switch (xmlNode.Name)
          {
            case "Filename":
              sFilename = xmlNode.InnerText;
              continue;
            case "RangeType":
              // Version 1 files store the range kind as a small legacy number mapped by
              // GetPageRangeTypeFromInt. Version 2 and later store the enum value itself, which
              // must fit in a byte to parse.
              if (version < 2)
              {
                ePageRangeType = this.GetPageRangeTypeFromInt(int.Parse(xmlNode.InnerText));
              }
              else
              {
                ePageRangeType = (PageRangeEnum)byte.Parse(xmlNode.InnerText);
              }
              continue;
            case "SelectedPages":
              sPageRange = xmlNode.InnerText;
              continue;
            case "StartPage":
              nStartPage = int.Parse(xmlNode.InnerText);
              continue;
            case "EndPage":
              nEndPage = int.Parse(xmlNode.InnerText);
              continue;
            default:
              continue;
          }
        }
        Document docTemp = this.OpenSingleDocument(sFilename);
        if (docTemp == null)
        {
          return null;
        }
        // SelectedPages is parsed only for odd/even-style ranges, against the opened document. A
        // group range is built with a null page list.
        if (ePageRangeType != PageRangeEnum.Group)
        {
          ItemPageRangeList = PageRangeDocItem.ParsePageRangestoList(docTemp, sPageRange);
        }

        PageRangeDocItem pridi = new PageRangeDocItem(docTemp, ItemPageRangeList, -1);
        pridi.PageRangeType = ePageRangeType;
        // Start and end pages are read back only from version 1 files; SavePageRangeDocItem does
        // not write them.
        if (version < 2)
        {
          if (nStartPage != -1)
          {
            pridi.StartPageSet(nStartPage, false);
          }
          if (nEndPage != -1)
          {
            pridi.EndPageSet(nEndPage, false);
          }
        }
        return pridi;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        return null;
      }
    }

    /// <summary>
    /// Any number other than 3 or 4 maps to Group.
    /// </summary>
    private PageRangeEnum GetPageRangeTypeFromInt(int val)
    {
      //Below code depends on:  Odd = 3, Even = 4
      byte rangeType = (byte)PageRangeEnum.Group;
      if (val == 3)
      {
        rangeType = (byte)PageRangeEnum.Odd;
      }
      else if (val == 4)
      {
        rangeType = (byte)PageRangeEnum.Even;
      }

      return (PageRangeEnum)rangeType;
    }
    /// <summary>
    /// Writes the rows to a version 2 CompareSet file. FileMode.Create replaces any existing file.
    /// Returns false after reporting the error to the user if writing fails.
    /// </summary>
    private bool SaveFiles(string FilePath)
    {
      try
      {
        using (Stream stream = File.Open(FilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
        {
          XmlWriterSettings settings = new XmlWriterSettings();
          settings.Indent = true;
          settings.IndentChars = "   ";
          settings.Encoding = Encoding.UTF8;
          using (XmlWriter writer = XmlWriter.Create(stream, settings))
          {
            writer.WriteStartElement("CompareSet");
            writer.WriteAttributeString("Version", "2");
            foreach (CompareDocsItem cdi in this.listViewInsertFiles.Items)
            {
              this.SaveFileItem(cdi, writer);
            }
            writer.WriteEndElement();
            writer.Flush();
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        Redline.Core.DoErrorMessage(ex.Message);
        return false;
      }
    }
    private void SaveFileItem(CompareDocsItem cdi, XmlWriter writer)
    {
      writer.WriteStartElement("DocItemPair");

      // An empty half is not written, which LoadFileItem accepts when reading the file back.
      if (cdi.SubDocItemA != null)
      {
        this.SavePageRangeDocItem(cdi.SubDocItemA, "DocA", writer);
      }
      if (cdi.SubDocItemB != null)
      {
        this.SavePageRangeDocItem(cdi.SubDocItemB, "DocB", writer);
      }
      writer.WriteEndElement();
    }

    private void SavePageRangeDocItem(PageRangeDocItem pridi, string whichDoc, XmlWriter writer)
    {
      writer.WriteStartElement(whichDoc);
      writer.WriteElementString("Filename", pridi.Document.FileName);
      // The range kind is written as the number of its enum value; version 2 readers parse it back
      // as a byte.
      writer.WriteElementString("RangeType", ((int)pridi.PageRangeType).ToString());
      writer.WriteElementString("SelectedPages", pridi.SelectedPagesText);
      writer.WriteEndElement();
    }

    /// <summary>
    /// Restarting the 10 ms timer (off, then on) pushes the tick back, so several calls in a row
    /// result in one RefreshDisplayEx.
    /// </summary>
    protected override void RefreshDisplay()
    {
      this.timerRefreshDisplay.Enabled = false;
      this.timerRefreshDisplay.Enabled = true;
    }

    private void timerRefreshDisplay_Tick(object sender, EventArgs e)
    {
      this.timerRefreshDisplay.Enabled = false;
      this.RefreshDisplayEx();
    }

    private void RefreshDisplayEx()
    {
      // m_bRefreshing stops re-entry while the buttons and panels are being updated; it is reset
      // in finally, even after an error.
      if (!this.m_bRefreshing)
      {
        try
        {
          this.m_bRefreshing = true;
          ListView.SelectedListViewItemCollection selVInfo = this.listViewInsertFiles.SelectedItems;
          if (selVInfo.Count > 0)
          {
            // The first selected row drives the page panels even when several rows are selected.
            this.CurrentDocItem = selVInfo[0] as CompareDocsItem;
            this.buttonSwitchSets.Enabled = true;
            bool bNoA = true;

            foreach (CompareDocsItem item in selVInfo)
            {
              if (item.SubDocItemA != null)
              {
                bNoA = false;
                break;
              }
            }
            // The A-side delete/up/down buttons are enabled only when some selected row has an A
            // half. Up is disabled at the top and Down at the bottom, matching the checks in the
            // click handlers.
            if (bNoA)
            {
              this.buttonDelete.Enabled = this.buttonDown.Enabled = this.buttonUp.Enabled = false;
            }
            else
            {
              this.buttonDelete.Enabled = true;
              this.buttonDown.Enabled = selVInfo[selVInfo.Count - 1].Index != this.listViewInsertFiles.Items.Count - 1;
              this.buttonUp.Enabled = selVInfo[0].Index != 0;
            }
            {
              bool bNoB = true;

              // Same rule for the B-side buttons, based on whether any selected row has a B half.
              foreach (CompareDocsItem item in selVInfo)
              {
                if (item.SubDocItemB != null)
                {
                  bNoB = false;
                  break;
                }
              }
              if (bNoB)
              {
                this.buttonDeleteOrigFile.Enabled = this.buttonDownOrigFile.Enabled = this.buttonUpOrigFile.Enabled = false;
              }
              else
              {
                this.buttonDeleteOrigFile.Enabled = true;
                this.buttonDownOrigFile.Enabled = selVInfo[selVInfo.Count - 1].Index != this.listViewInsertFiles.Items.Count - 1;
                this.buttonUpOrigFile.Enabled = selVInfo[0].Index != 0;
              }
            }

          }
          else
          {
            this.CurrentDocItem = null;
            this.buttonSwitchSets.Enabled = false;
            this.buttonDelete.Enabled = this.buttonDeleteOrigFile.Enabled = false;
            this.buttonDown.Enabled = this.buttonDownOrigFile.Enabled = false;
            this.buttonUp.Enabled = this.buttonUpOrigFile.Enabled = false;
          }


          // Sorting needs at least two rows; OK and Save need at least one.
          if (this.listViewInsertFiles.Items.Count > 1)
          {
            this.buttonSort.Enabled = true;
          }
          else
          {
            this.buttonSort.Enabled = false;
          }

          if (this.listViewInsertFiles.Items.Count > 0)
          {
            this.buttonOK.Enabled = true;
            this.buttonSaveBatch.Enabled = true;
          }
          else
          {
            this.buttonOK.Enabled = false;
            this.buttonSaveBatch.Enabled = false;
          }

          if (this.m_bFilesChanged)
          {
            this.buttonAddOpenFilesCompare.Enabled = this.buttonAddOpenFilesOrig.Enabled = this.ContainsOpenDocs();
            this.m_bFilesChanged = false;
          }

          if (this.CurrentDocItem != null)
          {
            this.CurrentDocItem.Refresh();
          }

          this.listViewInsertFiles.Refresh();
          // An external-only update refreshes the list but skips the base panels and page
          // drop-downs.
          if (!this.m_bExternalUpdateOnly)
          {
            base.RefreshDisplay();
            this.UpdatePagesDropDown(this.comboBoxPages_A);
            this.UpdatePagesDropDown(this.comboBoxPages_B);
          }
        }
        catch (Exception ex)
        {
          PDFUtil.Report.Err(ex);
        }
        finally
        {
          this.m_bRefreshing = false;
          this.m_bExternalUpdateOnly = false;
        }
      }
    }

    /// <summary>
    /// Asks for a list-only refresh. If a refresh is already running, none is queued, and that
    /// refresh's finally block clears the flag.
    /// </summary>
    protected override void UpdateExternalPageRangeDisplays()
    {
      this.m_bExternalUpdateOnly = true;
      if (!this.m_bRefreshing)
      {
        this.RefreshDisplay();
      }
    }

    /// <summary>
    /// Resize events only set a flag and restart the 50 ms timer; the layout work happens once in
    /// timerResize_Tick.
    /// </summary>
    private void DialogCompareBatchPageRange_Resize(object sender, EventArgs e)
    {
      this.m_bResizedHeader = true;
      this.timerResize.Enabled = false;
      this.timerResize.Enabled = true;
    }
    /// <summary>
    /// Column drags are coalesced the same way, so the background is rebuilt once after the drag
    /// instead of on every width change.
    /// </summary>
    private void listViewInsertFiles_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
    {
      this.m_bResizedColumns = true;
      this.timerResize.Enabled = false;
      this.timerResize.Enabled = true;
    }

    /// <summary>
    /// We need to queue up resize events.  They will occur too rapidly, causing double resizing of 
    /// controls and glitches
    /// </summary>
    private void timerResize_Tick(object sender, EventArgs e)
    {
      //No need to repeat
      this.timerResize.Enabled = false;

      // Queue-Block a tick while we're resizing
      if (!this.m_bInResize)
      {
        try
        {
          this.m_bInResize = true;
          if (this.m_bResizedColumns)
          {
            this.m_bResizedColumns = false;
            this.listViewInsertFiles.MakeBackground();
            this.listViewInsertFiles.Refresh();
          }
          if (this.m_bResizedHeader)
          {
            this.m_bResizedHeader = false;
            // Splits the form width between the two document boxes and right-aligns box B.
            // Example: a width of 838 gives two boxes of 400 each, with B at x = 838 - 420 = 418.
            this.groupBoxDocA.Width = this.groupBoxDocB.Width = (this.Width - 38) / 2;
            this.groupBoxDocB.Location = new Point(this.Width - (this.groupBoxDocB.Width + 20), this.groupBoxDocB.Location.Y);
          }
        }
        finally
        {
          this.m_bInResize = false;
        }
      }
    }

    private void DialogCompareBatchPageRange_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Detaches the draw handlers that the Load handler attaches, so showing the form again does
      // not attach them twice.
      this.listViewInsertFiles.DrawColumnHeader -= new DrawListViewColumnHeaderEventHandler(this.listViewInsertFiles_DrawColumnHeader);
      this.listViewInsertFiles.DrawSubItem -= new DrawListViewSubItemEventHandler(this.listViewInsertFiles_DrawSubItem);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The auto-match checkbox starts checked, the sort menu starts with filename,
    /// full path and date, the refresh timer ticks after 10 ms and the resize timer after 50 ms,
    /// and the batch file dialogs default to the "bcx" extension.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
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
      this.listViewInsertFiles = new SplitBackgroundListView();
      this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderPages = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderOrigFile = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderOrigPath = new System.Windows.Forms.ColumnHeader();
      this.columnHeaderOrigPages = new System.Windows.Forms.ColumnHeader();
      this.buttonSaveBatch = new System.Windows.Forms.Button();
      this.buttonLoadBatch = new System.Windows.Forms.Button();
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.contextMenuStripSort = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.filenameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fullPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.dateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.timerRefreshDisplay = new System.Windows.Forms.Timer(this.components);
      this.openFileDialogBatch = new System.Windows.Forms.OpenFileDialog();
      this.saveFileDialogBatch = new System.Windows.Forms.SaveFileDialog();
      this.timerResize = new System.Windows.Forms.Timer(this.components);
      this.groupBoxDocA.SuspendLayout();
      this.groupBoxDocB.SuspendLayout();
      this.groupBoxInsertFiles.SuspendLayout();
      this.contextMenuStripSort.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxDocA
      // 
      resources.ApplyResources(this.groupBoxDocA, "groupBoxDocA");
      // 
      // groupBoxDocB
      // 
      resources.ApplyResources(this.groupBoxDocB, "groupBoxDocB");
      // 
      // labelPages_B
      // 
      resources.ApplyResources(this.labelPages_B, "labelPages_B");
      // 
      // comboBoxPages_B
      // 
      resources.ApplyResources(this.comboBoxPages_B, "comboBoxPages_B");
      // 
      // labelPagesOf_B
      // 
      resources.ApplyResources(this.labelPagesOf_B, "labelPagesOf_B");
      // 
      // labelPages_A
      // 
      resources.ApplyResources(this.labelPages_A, "labelPages_A");
      // 
      // comboBoxPages_A
      // 
      resources.ApplyResources(this.comboBoxPages_A, "comboBoxPages_A");
      // 
      // labelPagesOf_A
      // 
      resources.ApplyResources(this.labelPagesOf_A, "labelPagesOf_A");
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
      this.groupBoxInsertFiles.Controls.Add(this.listViewInsertFiles);
      this.groupBoxInsertFiles.Name = "groupBoxInsertFiles";
      this.groupBoxInsertFiles.TabStop = false;
      // 
      // buttonSwitchSets
      // 
      resources.ApplyResources(this.buttonSwitchSets, "buttonSwitchSets");
      this.buttonSwitchSets.Image = Resources.arrow_swapab;
      this.buttonSwitchSets.Name = "buttonSwitchSets";
      this.toolTipCompareDocuments.SetToolTip(this.buttonSwitchSets, resources.GetString("buttonSwitchSets.ToolTip"));
      this.buttonSwitchSets.UseVisualStyleBackColor = true;
      this.buttonSwitchSets.Click += new System.EventHandler(this.buttonSwitchSets_Click);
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
      this.buttonDeleteOrigFile.Image = Resources.delete;
      this.buttonDeleteOrigFile.Name = "buttonDeleteOrigFile";
      this.toolTipCompareDocuments.SetToolTip(this.buttonDeleteOrigFile, resources.GetString("buttonDeleteOrigFile.ToolTip"));
      this.buttonDeleteOrigFile.UseVisualStyleBackColor = true;
      this.buttonDeleteOrigFile.Click += new System.EventHandler(this.buttonDeleteOrigFile_Click);
      // 
      // buttonDownOrigFile
      // 
      resources.ApplyResources(this.buttonDownOrigFile, "buttonDownOrigFile");
      this.buttonDownOrigFile.Image = Resources.down;
      this.buttonDownOrigFile.Name = "buttonDownOrigFile";
      this.toolTipCompareDocuments.SetToolTip(this.buttonDownOrigFile, resources.GetString("buttonDownOrigFile.ToolTip"));
      this.buttonDownOrigFile.UseVisualStyleBackColor = true;
      this.buttonDownOrigFile.Click += new System.EventHandler(this.buttonFilesDownOrig_Click);
      // 
      // buttonUpOrigFile
      // 
      resources.ApplyResources(this.buttonUpOrigFile, "buttonUpOrigFile");
      this.buttonUpOrigFile.Image = Resources.up;
      this.buttonUpOrigFile.Name = "buttonUpOrigFile";
      this.toolTipCompareDocuments.SetToolTip(this.buttonUpOrigFile, resources.GetString("buttonUpOrigFile.ToolTip"));
      this.buttonUpOrigFile.UseVisualStyleBackColor = true;
      this.buttonUpOrigFile.Click += new System.EventHandler(this.buttonFilesUpOrig_Click);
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
      this.buttonDelete.Image = Resources.delete;
      this.buttonDelete.Name = "buttonDelete";
      this.toolTipCompareDocuments.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
      this.buttonDelete.UseVisualStyleBackColor = true;
      this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
      // 
      // buttonDown
      // 
      resources.ApplyResources(this.buttonDown, "buttonDown");
      this.buttonDown.Image = Resources.down;
      this.buttonDown.Name = "buttonDown";
      this.toolTipCompareDocuments.SetToolTip(this.buttonDown, resources.GetString("buttonDown.ToolTip"));
      this.buttonDown.UseVisualStyleBackColor = true;
      this.buttonDown.Click += new System.EventHandler(this.buttonFilesDown_Click);
      // 
      // buttonUp
      // 
      resources.ApplyResources(this.buttonUp, "buttonUp");
      this.buttonUp.Image = Resources.up;
      this.buttonUp.Name = "buttonUp";
      this.toolTipCompareDocuments.SetToolTip(this.buttonUp, resources.GetString("buttonUp.ToolTip"));
      this.buttonUp.UseVisualStyleBackColor = true;
      this.buttonUp.Click += new System.EventHandler(this.buttonFilesUp_Click);
      // 
      // buttonSort
      // 
      resources.ApplyResources(this.buttonSort, "buttonSort");
      this.buttonSort.Image = Resources.arrow_sort;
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
      this.buttonAddCompareFiles.Click += new System.EventHandler(this.buttonAddCompareFiles_Click);
      // 
      // listViewInsertFiles
      // 
      resources.ApplyResources(this.listViewInsertFiles, "listViewInsertFiles");
      this.listViewInsertFiles.BackColor = System.Drawing.Color.LightGray;
      this.listViewInsertFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFile,
            this.columnHeaderPath,
            this.columnHeaderPages,
            this.columnHeaderOrigFile,
            this.columnHeaderOrigPath,
            this.columnHeaderOrigPages});
      this.listViewInsertFiles.FullRowSelect = true;
      this.listViewInsertFiles.HideSelection = false;
      this.listViewInsertFiles.Name = "listViewInsertFiles";
      this.listViewInsertFiles.UseCompatibleStateImageBehavior = false;
      this.listViewInsertFiles.View = System.Windows.Forms.View.Details;
      this.listViewInsertFiles.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewInsertFiles_ColumnWidthChanged);
      this.listViewInsertFiles.SelectedIndexChanged += new System.EventHandler(this.listViewInsertFiles_SelectedIndexChanged);
      this.listViewInsertFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewInsertFiles_KeyDown);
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
      // openFileDialog
      // 
      this.openFileDialog.DefaultExt = "pdf";
      resources.ApplyResources(this.openFileDialog, "openFileDialog");
      this.openFileDialog.Multiselect = true;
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
      // timerRefreshDisplay
      // 
      this.timerRefreshDisplay.Interval = 10;
      this.timerRefreshDisplay.Tick += new System.EventHandler(this.timerRefreshDisplay_Tick);
      // 
      // openFileDialogBatch
      // 
      this.openFileDialogBatch.DefaultExt = "bcx";
      resources.ApplyResources(this.openFileDialogBatch, "openFileDialogBatch");
      // 
      // saveFileDialogBatch
      // 
      this.saveFileDialogBatch.DefaultExt = "bcx";
      resources.ApplyResources(this.saveFileDialogBatch, "saveFileDialogBatch");
      // 
      // timerResize
      // 
      this.timerResize.Interval = 50;
      this.timerResize.Tick += new System.EventHandler(this.timerResize_Tick);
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
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogCompareBatchPageRange_FormClosing);
      this.Load += new System.EventHandler(this.DialogCompareBatchPageRange_Load);
      this.Resize += new System.EventHandler(this.DialogCompareBatchPageRange_Resize);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.Controls.SetChildIndex(this.buttonLoadBatch, 0);
      this.Controls.SetChildIndex(this.groupBoxDocA, 0);
      this.Controls.SetChildIndex(this.buttonSaveBatch, 0);
      this.Controls.SetChildIndex(this.groupBoxDocB, 0);
      this.Controls.SetChildIndex(this.groupBoxInsertFiles, 0);
      this.groupBoxDocA.ResumeLayout(false);
      this.groupBoxDocB.ResumeLayout(false);
      this.groupBoxInsertFiles.ResumeLayout(false);
      this.groupBoxInsertFiles.PerformLayout();
      this.contextMenuStripSort.ResumeLayout(false);
      this.ResumeLayout(false);
    }


  }
}
