/*
 * Provides the tab's context-menu handlers for the 3D scene and its in-place cell editing for the
 * model tree list. Clicking a cell picks one of several hidden editor controls: a text box, an
 * editable combo box, a fixed drop-down list, a numeric spinner, a date picker or a rich-text
 * popup. The chosen editor is sized and positioned over that cell. The shared `_editNode` and
 * `_editColumn` fields record which cell is being edited, and every End method clears them. Each
 * Edit method ends the other editors first, so only one editor is open at a time. Core events
 * close open editors or block document closing while an edit is active. The table can also be
 * exported as a UTF-8 CSV file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Support.AutoComplete;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Base;
using Mirilix.Windows.View.Ext;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;

#nullable disable
namespace Mirilix.Windows.Tabs
{
  public partial class DockTabModelTable : DockTab
  {
    private void OnShowModelTreeView(object sender, EventArgs e) => this.ShowTab();

    public void CloseBB3DControlContextMenu()
    {
      ((ToolStripDropDown) this.m_oContextMenu)?.Close();
    }

    private void OnHideShowToolbar(object sender, EventArgs e)
    {
      // Passes the negation of the stored toolbar preference to the hover bar of the scene cached
      // by this tab.
      this._activeScene3D.SetHoverBarEnabled(!APreferences.Keg.Annotation3DShowToolbar);
    }

    private void OnCopyAsImage(object sender, EventArgs e)
    {
      this.GetActiveBB3DControl()?.CopyAsImage();
    }

    private void OnViewSelected(object sender, EventArgs e)
    {
      // Returns quietly when no core, document context or active scene exists, or when the sender
      // is not a menu item; the chosen view travels in the menu item's Tag.
      if (Redline.Core == null)
        return;
      DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
      if ((activeDocumentContext != null ? activeDocumentContext.ActiveScene3D : (GlobalSceneContext) null) == null || !(sender is ToolStripMenuItem toolStripMenuItem))
        return;
      View3D tag = toolStripMenuItem.Tag as View3D;
      activeDocumentContext.ActiveScene3D?.SetAsCurrentView(tag, true);
    }

    private void OnSelectBackgroundColor(object sender, EventArgs e)
    {
      GlobalSceneContext activeScene3D = Redline.Core.ActiveDocumentContext?.ActiveScene3D;
      if (activeScene3D == null)
        return;
      // The dialog starts at the scene's current background colour, and the colour is applied only
      // when the user confirms with OK.
      using (ColorDialog colorDialog = new ColorDialog())
      {
        colorDialog.Color = activeScene3D.RenderState.BackgroundColor.ToGDIColor();
        colorDialog.AllowFullOpen = true;
        colorDialog.AnyColor = true;
        colorDialog.FullOpen = true;
        colorDialog.SolidColorOnly = false;
        if (colorDialog.ShowDialog((IWin32Window) this) != DialogResult.OK)
          return;
        activeScene3D.RenderState.BackgroundColor = colorDialog.Color.ToBBColor();
      }
    }

    private void OnExportToCSV(object sender, EventArgs eventArgs)
    {
      // The suggested name is the document's file name with its extension swapped, e.g. "part.pdf"
      // becomes "part.csv".
      string str1 = Path.ChangeExtension(Path.GetFileName(((DocObject) this._activeScene3D.Annotation3D).Document.FileName), ".csv");
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.FileName = str1;
      saveFileDialog.RestoreDirectory = true;
      saveFileDialog.SupportMultiDottedExtensions = true;
      string path = str1;
      ADMSDocument admsDocument;
      // Outcomes: OK with a DMS document saves next to that document's local copy as .csv; OK
      // without a document keeps the suggested name; Retry falls back to the plain save dialog;
      // Cancel aborts; any other result proceeds with the suggested name.
      switch (this._dmsManager.SaveAsDialog((IDMSSaveable) null, str1, true, false, false, DMSFileFilterType.Custom, out admsDocument, ""))
      {
        case DialogResult.OK:
          if (admsDocument != null)
          {
            path = Path.ChangeExtension(admsDocument.LocalFileName, ".csv");
            break;
          }
          break;
        case DialogResult.Retry:
          if (saveFileDialog.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK)
            return;
          path = saveFileDialog.FileName;
          break;
        case DialogResult.Cancel:
          return;
      }
      // The header row is the visible text of every column, in column order, and the field
      // separator follows the current culture, e.g. "," for en-US or ";" for de-DE.
      List<string> list = ((IEnumerable<TLColumn>) this.TLView.TLColumns).Select<TLColumn, string>((Func<TLColumn, string>) (c => c.Text)).ToList<string>();
      CsvSerializer csv = new CsvSerializer(Application.CurrentCulture.TextInfo.ListSeparator, (IList<string>) list);
      this.TLView.AutoNodes.Apply((Action<TLNode>) (node => this.SummaryProcessNode(csv, node)));
      try
      {
        using FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
        // The UTF-8 byte order mark is written first so spreadsheet programs can detect the
        // encoding of non-ASCII text.
        byte[] preamble = Encoding.UTF8.GetPreamble();
        byte[] bytes = Encoding.UTF8.GetBytes(csv.Content.ToString());
        fileStream.Write(preamble, 0, preamble.Length);
        fileStream.Write(bytes, 0, bytes.Length);
        fileStream.Close();
      }
      catch (Exception ex)
      {
        // Any failure to open or write the file is logged and reported to the user as a
        // file-in-use message that names the target file.
        PDFUtil.Report.Err(ex);
        this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrFileInUse, (object) Path.GetFileName(path)));
      }
    }

    /// <summary>
    /// Writes one CSV row per node in depth-first order, parent before children, with one field per
    /// sub-item.
    /// </summary>
    private void SummaryProcessNode(CsvSerializer csv, TLNode node)
    {
      // A hidden node contributes no row, but its children are still visited below and may still
      // be written.
      if (!node.Hidden)
      {
        List<string> stringList = new List<string>();
        foreach (ATLSubItem subItem in node.SubItems)
        {
          // Text-box cells can hold line breaks; replacing them with a space keeps the whole
          // record on one CSV line.
          string str = subItem is TLSubItemTextbox ? DockTabModelTable._newlineRegex.Replace(subItem.GetSummaryString(true), " ") : subItem.GetSummaryString(true);
          stringList.Add(str);
        }
        csv.SerializeToCsv<string>((IEnumerable<string>) stringList);
      }
      foreach (TLNode child in node.Children)
        this.SummaryProcessNode(csv, child);
    }

    /// <summary>
    /// When the annotation selection switches, any open editor is closed so it does not stay over a
    /// row that no longer matches. Nothing happens while events are disabled or while a batch of
    /// annotations is queued.
    /// </summary>
    private void CoreOnAnnotationsSwitch(List<DradeZa.Annotations.Annotation> pAnnotation)
    {
      if (this.DisableEvents || Redline.Core.BatchAnnotationManager.AnyQueing)
        return;
      if (this._editNode != null)
      {
        if (this._phantomTextBox.Visible)
          this.EndTextEdit(false);
        if (this._phantomComboBox.Visible)
          this.EndComboEdit();
        // Passing true forces the close, so a pending render-mode choice is dropped instead of
        // applied.
        if (this._phantomDropDown.Visible)
          this.EndDropDownEdit(true);
        if (this._phantomNumericUpDown.Visible)
          this.EndNumericUpDownEdit();
        if (this._phantomDateTimePicker.Visible)
          this.EndDateTimeEdit();
        if (DialogRichTextPopup.RichTextPopupVisible)
          DialogRichTextPopup.ClosePopup();
      }
    }

    /// <summary>
    /// Only the rich-text popup is closed on a document switch; the other editors are left to their
    /// own Leave handlers.
    /// </summary>
    private void CoreOnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
    {
      if (this._editNode == null || !DialogRichTextPopup.RichTextPopupVisible)
        return;
      DialogRichTextPopup.ClosePopup();
    }

    /// <summary>
    /// While any cell is being edited, closing documents is vetoed. The popup is closed, but the
    /// cancel flag stays set for this check.
    /// </summary>
    private void CoreOnBeforeCheckClosingDocuments(EventArgsCheckClosing e)
    {
      if (this._editNode == null)
        return;
      e.Cancel = true;
      if (!DialogRichTextPopup.RichTextPopupVisible)
        return;
      DialogRichTextPopup.ClosePopup();
    }

    /// <summary>
    /// Column resizing and scrolling move cells, so the visible text, combo and drop-down editors
    /// are moved again to stay over their cell.
    /// </summary>
    private void TLViewOnColumnResize()
    {
      if (this._phantomTextBox.Visible)
        this.ResizeTextBox();
      if (this._phantomComboBox.Visible)
        this.ResizeComboBox();
      if (!this._phantomDropDown.Visible)
        return;
      this.ResizeDropDown();
    }

    private void TLViewOnVorHScroll()
    {
      if (this._phantomTextBox.Visible)
        this.ResizeTextBox();
      if (this._phantomComboBox.Visible)
        this.ResizeComboBox();
      if (!this._phantomDropDown.Visible)
        return;
      this.ResizeDropDown();
    }

    /// <summary>
    /// Applies a colour picked for the node stored in `_colorNode`, but only when that node is
    /// tagged with a scene node. The change is logged as an analytics event, and the annotation
    /// layer is then redrawn.
    /// </summary>
    private void OnColorSelection(Color pColor)
    {
      if (this._colorNode == null || !(this._colorNode.Tag is SceneNode tag))
        return;
      ((IAnalytics) this.Analytics).EventTrack(AnalyticsCategory.Markup, "SetPartColor");
      tag.EditColor(pColor.ToBBColor());
      ((IRefreshView) Redline.Core).DoViewRefresh(this._documentContext?.Document, GraphicsUtil.RefreshFlags.AnnotationAndErase);
    }

    /// <summary>
    /// Opens the numeric spinner on a number cell. It is skipped when there is no document context,
    /// the cell is read-only, the document forbids commenting, or the row is not an unlocked,
    /// writable annotation.
    /// </summary>
    private void EditNumericUpDown(TLSubItemNumber pSubItemNumber)
    {
      DocumentContext docContext = this.DocumentContext;
      if (docContext == null)
        return;
      DocSecurityFlags docSecurityFlags = docContext.Document.DocSecurityFlags;
      TLNode parent = pSubItemNumber.Parent;
      if (pSubItemNumber.ReadOnly || !docSecurityFlags.CanComment)
        return;
      DradeZa.Annotations.Annotation tag = parent.Tag as DradeZa.Annotations.Annotation;
      if (tag == null || tag.Locked || tag.ReadOnly)
        return;
      this.EndTextEdit(false);
      this.EndComboEdit();
      this.EndDropDownEdit(false);
      this.EndDateTimeEdit();
      try
      {
        // DisableEvents suppresses this tab's event handlers while the editor is set up in code,
        // and the finally block clears it again even if setup throws.
        this.DisableEvents = true;
        this._editNode = parent;
        this._editColumn = pSubItemNumber.Index;
        this.ResizeNumericUpDown();
        // A missing bound becomes the full decimal range: all 96 mantissa bits set with scale 0
        // gives Decimal.MinValue here and Decimal.MaxValue on the next line.
        this._phantomNumericUpDown.Minimum = pSubItemNumber.HasMin ? pSubItemNumber.Min : new Decimal(-1, -1, -1, true, (byte) 0);
        this._phantomNumericUpDown.Maximum = pSubItemNumber.HasMax ? pSubItemNumber.Max : new Decimal(-1, -1, -1, false, (byte) 0);
        Decimal? nullable1 = pSubItemNumber.Value;
        // An empty value becomes 0 and is then clamped into range, e.g. with Min 1 and Max 10 a
        // null value shows as 1 and 12 shows as 10.
        Decimal num = nullable1.GetValueOrDefault();
        if (num < this._phantomNumericUpDown.Minimum)
          num = this._phantomNumericUpDown.Minimum;
        if (num > this._phantomNumericUpDown.Maximum)
          num = this._phantomNumericUpDown.Maximum;
        // Precision is applied before Value so the shown text uses the cell's number of decimal
        // places.
        this._phantomNumericUpDown.DecimalPlaces = pSubItemNumber.Precision;
        this._phantomNumericUpDown.Value = num;
        this._phantomNumericUpDown.Visible = true;
        this._phantomNumericUpDown.Focus();
        // Selecting the whole text lets typing replace the old number at once.
        this._phantomNumericUpDown.Select(0, this._phantomNumericUpDown.Text.Length);
      }
      finally
      {
        this.DisableEvents = false;
      }
    }

    /// <summary>
    /// Places the spinner over the edited number cell, using the same layout rule as the other
    /// Resize methods.
    /// </summary>
    private void ResizeNumericUpDown()
    {
      if (this._editNode == null)
        return;
      if (this._editNode.GetSubItem(this._editColumn) is TLSubItemNumber subItem)
      {
        this._phantomNumericUpDown.Width = subItem.Width;
        this._phantomNumericUpDown.Height = subItem.Height;
        Point location = subItem.Location;
        // Cell coordinates are relative to the tree list, so the tool strip height is added. The
        // Max keeps the editor bottom-aligned when it is shorter than the cell. It is top-aligned
        // when the control imposes a larger height: for a 20 px cell and a 23 px editor, the
        // second term is 3 px higher, so the first term wins.
        int y = Math.Max(location.Y + this.ToolStrip.Height, location.Y + this.ToolStrip.Height + subItem.Height - this._phantomNumericUpDown.Height);
        this._phantomNumericUpDown.Location = new Point(subItem.Location.X, y);
      }
    }

    /// <summary>
    /// Resets the shared edit state to no cell (-1 column) and hides the spinner.
    /// </summary>
    private void EndNumericUpDownEdit()
    {
      this._editNode = (TLNode) null;
      this._editColumn = -1;
      this._phantomNumericUpDown.Visible = false;
    }

    private void PhantomNumericUpDownLeave(object sender, EventArgs e)
    {
      this.EndNumericUpDownEdit();
    }

    private void PhantomNumericUpDownKeyDown(object sender, KeyEventArgs e)
    {
      // Enter ends the edit, and SuppressKeyPress stops the key from reaching the control.
      if (e.KeyCode != Keys.Return)
        return;
      e.SuppressKeyPress = true;
      this.EndNumericUpDownEdit();
    }

    /// <summary>
    /// Opens the date picker on a date cell, with the same guards as the numeric editor.
    /// </summary>
    private void EditDateTime(TLSubItemDate pSubItemDate)
    {
      DocumentContext docContext = this.DocumentContext;
      if (docContext == null)
        return;
      DocSecurityFlags docSecurityFlags = docContext.Document.DocSecurityFlags;
      TLNode parent = pSubItemDate.Parent;
      if (pSubItemDate.ReadOnly || !docSecurityFlags.CanComment)
        return;
      DradeZa.Annotations.Annotation tag = parent.Tag as DradeZa.Annotations.Annotation;
      if (tag == null || tag.Locked || tag.ReadOnly)
        return;
      this.EndTextEdit(false);
      this.EndComboEdit();
      this.EndDropDownEdit(false);
      this.EndNumericUpDownEdit();
      try
      {
        this.DisableEvents = true;
        this._editNode = parent;
        this._editColumn = pSubItemDate.Index;
        this.ResizeDateTime();
        string format = pSubItemDate.Format;
        if (!string.IsNullOrEmpty(format))
        {
          // In .NET custom formats "mm" means minutes, so a format with a time part shows spin
          // buttons instead of the calendar drop-down.
          bool flag = format.Contains("mm");
          this._phantomDateTimePicker.CustomFormat = format;
          this._phantomDateTimePicker.ShowUpDown = flag;
        }
        // DateTime.MinValue marks an empty date. It is never assigned, because the picker's range
        // starts far later, so an empty cell keeps the picker's previous value.
        if (pSubItemDate.DateTime != DateTime.MinValue)
          this._phantomDateTimePicker.Value = pSubItemDate.DateTime;
        this._phantomDateTimePicker.Visible = true;
        this._phantomDateTimePicker.Focus();
      }
      finally
      {
        this.DisableEvents = false;
      }
    }

    private void ResizeDateTime()
    {
      if (this._editNode == null)
        return;
      if (this._editNode.GetSubItem(this._editColumn) is TLSubItemDate subItem)
      {
        this._phantomDateTimePicker.Width = subItem.Width;
        this._phantomDateTimePicker.Height = subItem.Height;
        Point location = subItem.Location;
        // The offset uses the date picker height.
        int y = Math.Max(location.Y + this.ToolStrip.Height, location.Y + this.ToolStrip.Height + subItem.Height - this._phantomDateTimePicker.Height);
        this._phantomDateTimePicker.Location = new Point(subItem.Location.X, y);
      }
    }

    private void EndDateTimeEdit()
    {
      this._editNode = (TLNode) null;
      this._editColumn = -1;
      this._phantomDateTimePicker.Visible = false;
    }

    /// <summary>
    /// The picker closes its edit when focus leaves it and also when its calendar closes.
    /// </summary>
    private void PhantomDateTimePickerLeave(object sender, EventArgs e)
    {
      this.EndDateTimeEdit();
    }

    private void PhantomDateTimePickerCloseUp(object sender, EventArgs e)
    {
      this.EndDateTimeEdit();
    }

    /// <summary>
    /// Opens a combo cell either as a free-text combo box or as a fixed drop-down list. The row
    /// must be tagged with a scene node.
    /// </summary>
    private void EditComboBox(TLSubItemCombobox pSubItemComboBox)
    {
      DocumentContext docContext = this.DocumentContext;
      if (docContext == null)
        return;
      DocSecurityFlags docSecurityFlags = docContext.Document.DocSecurityFlags;
      TLNode parent = pSubItemComboBox.Parent;
      if (!(parent.Tag is SceneNode tag))
        return;
      Annotation3D annotation3D = tag.Annotation;
      bool flag = docSecurityFlags.CanComment && annotation3D != null && !((DradeZa.Annotations.Annotation) annotation3D).Locked && !((DradeZa.Annotations.Annotation) annotation3D).ReadOnly;
      // The render-mode column can be edited even when commenting is not allowed or the annotation
      // is missing, locked or read-only.
      if (pSubItemComboBox.Column == this.ColumnRenderMode)
        flag = true;
      if (pSubItemComboBox.ReadOnly || !flag)
        return;
      this.EndTextEdit(false);
      this.EndNumericUpDownEdit();
      this.EndDateTimeEdit();
      try
      {
        this.DisableEvents = true;
        this._editNode = parent;
        this._editColumn = pSubItemComboBox.Index;
        // Cells that accept custom text use the editable combo, which takes focus; the others use
        // the list-only drop-down, which is opened at once.
        if (pSubItemComboBox.AllowCustomText)
        {
          this.ResizeComboBox();
          this._phantomComboBox.Items.Clear();
          this._phantomComboBox.Items.AddRange((object[]) pSubItemComboBox.Items);
          this._phantomComboBox.SelectedItem = pSubItemComboBox.SelectedItem;
          this._phantomComboBox.Text = pSubItemComboBox.Text;
          this._phantomComboBox.Visible = true;
          this._phantomComboBox.Focus();
        }
        else
        {
          this.ResizeDropDown();
          this._phantomDropDown.Items.Clear();
          this._phantomDropDown.Items.AddRange((object[]) pSubItemComboBox.Items);
          this._phantomDropDown.SelectedItem = pSubItemComboBox.SelectedItem;
          this._phantomDropDown.Text = pSubItemComboBox.Text;
          this._phantomDropDown.Visible = true;
          this._phantomDropDown.DroppedDown = true;
        }
      }
      finally
      {
        this.DisableEvents = false;
      }
    }

    /// <summary>
    /// Positions the drop-down over the edited combo cell with the tool strip offset and the same
    /// top/bottom alignment rule.
    /// </summary>
    private void ResizeDropDown()
    {
      if (this._editNode == null)
        return;
      if (this._editNode.GetSubItem(this._editColumn) is TLSubItemCombobox subItem)
      {
        this._phantomDropDown.Width = subItem.Width;
        this._phantomDropDown.Height = subItem.Height;
        Point location = subItem.Location;
        int y = Math.Max(location.Y + this.ToolStrip.Height, location.Y + this.ToolStrip.Height + subItem.Height - this._phantomDropDown.Height);
        this._phantomDropDown.Location = new Point(subItem.Location.X, y);
      }
    }

    private void ResizeComboBox()
    {
      if (this._editNode == null)
        return;
      if (this._editNode.GetSubItem(this._editColumn) is TLSubItemCombobox subItem)
      {
        this._phantomComboBox.Width = subItem.Width;
        this._phantomComboBox.Height = subItem.Height;
        Point location = subItem.Location;
        int y = Math.Max(location.Y + this.ToolStrip.Height, location.Y + this.ToolStrip.Height + subItem.Height - this._phantomComboBox.Height);
        this._phantomComboBox.Location = new Point(subItem.Location.X, y);
      }
    }

    /// <summary>
    /// Applies a render-mode choice before closing. This happens only when the close is not forced,
    /// the cell is in the render-mode column of a scene node, and the selected item is a render
    /// mode that differs from the node's current override.
    /// </summary>
    private void EndDropDownEdit(bool pForced)
    {
      if (this._editNode != null && !pForced && this._editNode.GetSubItem(this._editColumn) is TLSubItemCombobox subItem && subItem.Parent.Tag is SceneNode tag && subItem.Column == this.ColumnRenderMode && this._phantomDropDown.SelectedItem is RenderModeMenuItem selectedItem && tag.OverrideRenderMode != selectedItem.RenderMode)
      {
        tag.OverrideRenderMode = selectedItem.RenderMode;
        // The override is pushed to the node and its children, then the scene is invalidated and
        // the display refreshed so the new mode is drawn.
        this.UpdateNodeAndChildren((SceneNode) tag);
        this._activeScene3D?.InvalidateAll();
        this.RefreshDisplay();
      }
      // The edit state is always cleared and the list emptied, whether or not a mode was applied.
      this._editNode = (TLNode) null;
      this._editColumn = -1;
      this._phantomDropDown.Visible = false;
      this._phantomDropDown.Items.Clear();
    }

    private void EndComboEdit()
    {
      this._editNode = (TLNode) null;
      this._editColumn = -1;
      this._phantomComboBox.Items.Clear();
      this._phantomComboBox.Visible = false;
    }

    /// <summary>
    /// Closing the list without committing a choice just hides the editor. The `_editNode` check
    /// turns this into a no-op once a committed selection has already ended the edit, and the
    /// DisableEvents check ignores closes during setup.
    /// </summary>
    private void PhantomDropDownDropDownClosed(object sender, EventArgs e)
    {
      if (this.DisableEvents || this._editNode == null)
        return;
      this._editNode = (TLNode) null;
      this._editColumn = -1;
      this._phantomDropDown.Visible = false;
      this._phantomDropDown.Items.Clear();
    }

    private void PhantomComboBoxSelectionChangeCommitted(object sender, EventArgs e)
    {
      if (this.DisableEvents)
        return;
      this.EndComboEdit();
    }

    private void PhantomDropDownSelectionChangeCommitted(object sender, EventArgs e)
    {
      if (this.DisableEvents)
        return;
      this.EndDropDownEdit(false);
    }

    private void PhantomComboBoxKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Return)
        return;
      e.SuppressKeyPress = true;
      this.EndComboEdit();
    }

    /// <summary>
    /// Shows the status context menu right below the status cell instead of a phantom editor;
    /// read-only cells are ignored.
    /// </summary>
    private void EditStatusHistory(TLStatusHistoryCombobox pStatusHistoryComboBox)
    {
      if (pStatusHistoryComboBox.ReadOnly)
        return;
      ((ToolStripDropDown) this._phantomStatusContextMenu).Show((Control) this, new Point(pStatusHistoryComboBox.Location.X, this.ToolStrip.Height + pStatusHistoryComboBox.Location.Y + pStatusHistoryComboBox.Height));
    }

    /// <summary>
    /// Places the caret in the text editor at the point clicked in the tree list. The point is
    /// translated through screen coordinates into the text box's own client area.
    /// </summary>
    private void FocusTextBox(Point pLocation)
    {
      Point pos = this.TLView.PointToScreen(pLocation);
      Point point = this._phantomTextBox.PointToClient(pos);
      int charIndexFromPosition = this._phantomTextBox.GetCharIndexFromPosition(point);
      // A click past the end reports the last character's index, so it is moved one step further
      // to put the caret after the text, e.g. "abc" gives 2, which becomes 3.
      if (charIndexFromPosition == this._phantomTextBox.Text.Length - 1)
        charIndexFromPosition = this._phantomTextBox.Text.Length;
      this._phantomTextBox.SelectionStart = charIndexFromPosition;
      this._phantomTextBox.Focus();
    }

    /// <summary>
    /// Returns true only when the text editor was actually opened. The document must allow
    /// commenting, the cell must be writable, and the row must be a scene node whose annotation is
    /// unlocked and writable.
    /// </summary>
    private bool EditTextBox(TLSubItemTextbox pTextBox)
    {
      DocumentContext docContext = this.DocumentContext;
      if (docContext == null)
        return false;
      DocSecurityFlags docSecurityFlags = docContext.Document.DocSecurityFlags;
      // Only text cells under a scene node with an annotation can be edited here.
      if (!(((ATLSubItem) pTextBox).Parent.Tag is SceneNode sceneNode) || sceneNode.Annotation == null)
        return false;
      Annotation3D annotation = (Annotation3D) sceneNode.Annotation;
      if (pTextBox.ReadOnly)
        return false;
      if (!docSecurityFlags.CanComment || ((DradeZa.Annotations.Annotation) annotation).Locked || ((DradeZa.Annotations.Annotation) annotation).ReadOnly)
        return false;
      this.EndComboEdit();
      this.EndDropDownEdit(false);
      this.EndNumericUpDownEdit();
      this.EndDateTimeEdit();
      this._editNode = ((ATLSubItem) pTextBox).Parent;
      this._editColumn = ((ATLSubItem) pTextBox).Index;
      this.ResizeTextBox();
      this._phantomTextBox.MultiLine = pTextBox.Multiline;
      // The cell text is passed through the annotation's ProcessTextIn before it is shown for
      // editing.
      this._phantomTextBox.Text = ((DradeZa.Annotations.Annotation) annotation).ProcessTextIn(pTextBox.Text);
      this._phantomTextBox.Visible = true;
      // Single-line editors get autocomplete suggestions keyed by the edited column. Multi-line
      // editors are unregistered so they do not keep suggestions from an earlier column.
      if (!this._phantomTextBox.MultiLine)
      {
        string columnKey = AutoCompleteManager.GetColumnKey(this.TLView.TLColumns[this._editColumn]);
        Redline.Core.AutoCompleteManager.RegisterTextBox(this._phantomTextBox.TextBox, columnKey);
      }
      else
        Redline.Core.AutoCompleteManager.UnregisterTextBox(this._phantomTextBox.TextBox);
      return true;
    }

    /// <summary>
    /// Edits a markup cell's rich contents in a popup centred on the cell. The row's markup must
    /// allow commenting and be unlocked, writable and editable.
    /// </summary>
    private void EditRichTextBox(ATLSubItem pSubItem)
    {
      DocumentContext docContext = this.DocumentContext;
      if (docContext == null)
        return;
      DocSecurityFlags docSecurityFlags = docContext.Document.DocSecurityFlags;
      if (!(pSubItem.Parent.Tag is AnnotationMarkup tag) || pSubItem.ReadOnly)
        return;
      if (docSecurityFlags.CanComment && !tag.Locked && !tag.ReadOnly && tag.CanEditContents)
      {
          // If the current interaction is a rich-text edit set to delete its markup on reset, that
          // interaction is reset to the default and no popup is opened.
          if (this._inputManager.CurrentInteraction is EditFreeTextRichTextContent && (this._inputManager.CurrentInteraction as EditFreeTextRichTextContent).DeleteMarkupOnReset)
          {
              this._inputManager.SetDefaultInteraction();
              return;
          }
          this.EndComboEdit();
          this.EndDropDownEdit(false);
          this.EndTextEdit(false);
          this.EndNumericUpDownEdit();
          this.EndDateTimeEdit();
          this._editNode = pSubItem.Parent;
          this._editColumn = pSubItem.Index;
          Point location = pSubItem.Location;
          Point pos = new Point(location.X + pSubItem.Width / 2, location.Y + pSubItem.Height / 2);
          Point screen = this.TLView.PointToScreen(pos);
          // The popup is anchored at the cell centre in screen coordinates, and the view is
          // redrawn only when the call returns true.
          if (DialogRichTextPopup.ShowRichTextPopup(Redline.Core.ParentWindow, this.TLView, screen, (AnnotationMarkup)tag))
              ((IRefreshView)Redline.Core).DoViewRefresh(docContext.Document, GraphicsUtil.RefreshFlags.AnnotationAndErase);
          // The cell is marked as being edited only for the length of the popup call, and the mark
          // is cleared once it returns.
          this._editNode = (TLNode)null;
          this._editColumn = -1;
      }
    }
  }
}
