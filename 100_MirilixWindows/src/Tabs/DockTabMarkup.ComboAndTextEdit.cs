/*
 * In-place editing of cells in the markup tree list works by laying phantom controls over the
 * cell: an editable combo box, a drop-down list and a text box, plus a rich-text popup and a
 * status context menu. The combo, text and rich-text edit methods first check that the document
 * allows comments and that the annotation is not locked or read-only. They then end any other open
 * editor, record the cell in _editNode and _editColumn, place the control over the cell and show
 * it. The matching End method writes the value back unless forced, skips values that have not
 * changed, and always clears _editNode and _editColumn and hides its control. Text changes are
 * wrapped in BatchAnnotationManager batches while redraw of the tree view is suspended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Core.Framework;
using Mirilix.Core.Licensing.Tokens;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Helpers;
using DradeZa.Annotations.QMS;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.AnnotationLayout;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Support.Annotations.Text;
using Mirilix.Windows.Support.AutoComplete;
using Mirilix.Windows.Support.Measurement;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Edit;
using HandCrafted;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : Mirilix.Windows.Dock.DockTab
    {
        #region Combobox

        /// <summary>
        /// Opens the editable combo box when the subitem allows custom text, and the drop-down list
        /// otherwise. Returns true only when an editor was shown; a read-only cell, a document
        /// without comment rights, a non-Annotation tag, or a locked or read-only annotation return
        /// false and leave any open editor untouched.
        /// </summary>
        private bool EditComboBox(TLSubItemComboboxLazy pSubItemComboBox)
        {
            var documentContext = this.DocumentContext;

            if (documentContext == null)
                return false;

            var flags = documentContext.Document.DocSecurityFlags;
            var node = pSubItemComboBox.Parent;
            if (!pSubItemComboBox.ReadOnly &&
                flags.CanComment &&
                node.Tag is Annotation &&
                !((Annotation) node.Tag).Locked &&
                !((Annotation) node.Tag).ReadOnly)
            {
                // The editable combo box may still hold uncommitted input. It is ended first,
                // while _editNode still names its cell, because every End call clears _editNode.
                if (_phantomComboBox.Visible)
                    EndComboEdit(false);

                EndTextEdit(false);
                EndNumericUpDownEdit(false);
                EndDateTimeEdit(false);
                EndComboEdit(false);
                EndDropDownEdit(false);

                try
                {
                    // The phantom event handlers check DisableEvents, so filling Items and setting
                    // SelectedItem and Text here cannot end the edit early; the finally block
                    // turns events back on even if population throws.
                    this.DisableEvents = true;

                    // _editNode and _editColumn must be set before ResizeComboBox or
                    // ResizeDropDown, which look up the cell through them.
                    _editNode = node;
                    _editColumn = pSubItemComboBox.Index;

                    // RetrieveItems may return null, and then values is an empty array. The
                    // FirstOrDefault below needs a non-null sequence whenever ItemValue is set.
                    object[] values = pSubItemComboBox.RetrieveItems()?.ToArray() ?? new object[0];
                    object currentObject = null;

                    // The current value is matched to an item by Equals; with no match
                    // currentObject stays null, nothing is selected, and only the Text assignment
                    // below shows the cell's value.
                    if (pSubItemComboBox.ItemValue != null)
                        currentObject = values.FirstOrDefault(i => i.Equals(pSubItemComboBox.ItemValue));

                    if (pSubItemComboBox.AllowCustomText)
                    {
                        // Placed and sized before it becomes visible, so it never flashes at its
                        // previous position.
                        ResizeComboBox();

                        _phantomComboBox.Items.Clear();
                        _phantomComboBox.Items.AddRange(values);
                        _phantomComboBox.SelectedItem = currentObject;
                        _phantomComboBox.Text = pSubItemComboBox.Text;

                        _phantomComboBox.Visible = true;
                        _phantomComboBox.Focus();
                    }
                    else
                    {
                        // The drop-down list is opened straight away; the text-entry combo instead
                        // takes focus so typing goes into it.
                        ResizeDropDown();

                        _phantomDropDown.Items.Clear();
                        _phantomDropDown.Items.AddRange(values);
                        _phantomDropDown.SelectedItem = currentObject;
                        _phantomDropDown.Text = pSubItemComboBox.Text;

                        _phantomDropDown.Visible = true;
                        _phantomDropDown.DroppedDown = true;
                    }
                    return true;
                }
                finally
                {
                    this.DisableEvents = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Places the drop-down list over the cell being edited, which may be an eager or a lazy
        /// combo subitem. If the cell is neither kind, or no edit is active, the control keeps its
        /// current size and place.
        /// </summary>
        private void ResizeDropDown()
        {
            if (_editNode != null)
            {
                var subitem = _editNode.GetSubItem(_editColumn) as TLSubItemCombobox;
                if (subitem != null)
                {
                    _phantomDropDown.Width = subitem.Width;
                    _phantomDropDown.Height = subitem.Height;

                    var location = subitem.Location;
                    // Height is set just above, but a combo box can keep a different height.
                    // Math.Max then bottom-aligns a shorter control and top-aligns a taller one.
                    // For example, with Y 40, ToolStrip 25 and cell height 30, a 21-pixel control
                    // gets max(65, 74) = 74, while a 35-pixel control gets max(65, 60) = 65.
                    int y = Math.Max(location.Y + ToolStrip.Height,
                        location.Y + ToolStrip.Height + subitem.Height - _phantomDropDown.Height);
                    _phantomDropDown.Location = new Point(subitem.Location.X, y);
                }
                else
                {
                    var lazy = _editNode.GetSubItem(_editColumn) as TLSubItemComboboxLazy;
                    if (lazy != null)
                    {
                        _phantomDropDown.Width = lazy.Width;
                        _phantomDropDown.Height = lazy.Height;

                        var location = lazy.Location;
                        int y = Math.Max(location.Y + ToolStrip.Height,
                            location.Y + ToolStrip.Height + lazy.Height - _phantomDropDown.Height);
                        _phantomDropDown.Location = new Point(lazy.Location.X, y);
                    }
                }
            }
        }

        /// <summary>
        /// Places the editable combo box over the cell the same way ResizeDropDown places the list,
        /// with the same Math.Max rule for a control whose height differs from the cell.
        /// </summary>
        private void ResizeComboBox()
        {
            if (_editNode != null)
            {
                var comboSubItem = _editNode.GetSubItem(_editColumn) as TLSubItemCombobox;
                if (comboSubItem != null)
                {
                    _phantomComboBox.Width = comboSubItem.Width;
                    _phantomComboBox.Height = comboSubItem.Height;

                    var location = comboSubItem.Location;
                    int y = Math.Max(location.Y + ToolStrip.Height,
                        location.Y + ToolStrip.Height + comboSubItem.Height - _phantomComboBox.Height);
                    _phantomComboBox.Location = new Point(comboSubItem.Location.X, y);
                }
                else
                {
                    var lazy = _editNode.GetSubItem(_editColumn) as TLSubItemComboboxLazy;
                    if (lazy != null)
                    {
                        _phantomComboBox.Width = lazy.Width;
                        _phantomComboBox.Height = lazy.Height;

                        var location = lazy.Location;
                        int y = Math.Max(location.Y + ToolStrip.Height,
                            location.Y + ToolStrip.Height + lazy.Height - _phantomComboBox.Height);
                        _phantomComboBox.Location = new Point(lazy.Location.X, y);
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drop-down edit. Unless pForced, it writes the selected item's text into the
        /// markup's user-defined column data; pForced discards the choice. The edit state is
        /// cleared and the list hidden either way.
        /// </summary>
        private void EndDropDownEdit(bool pForced)
        {
            if (_editNode != null && !pForced)
            {
                var combobox = _editNode.GetSubItem(_editColumn) as TLSubItemCombobox;
                if (combobox != null)
                {
                    // Only AnnotationMarkup rows in user-defined columns are written; other rows
                    // or columns end the edit without a change.
                    var markup = combobox.Parent.Tag as AnnotationMarkup;

                    if (markup != null)
                    {
                        if (combobox.Column is TLColumnUserDefined userColumn)
                        {
                            var displayOrder = userColumn.DisplayOrder;
                            // With no selected item the value written is an empty string, which
                            // clears the column.
                            var currentString = string.Empty;
                            if (_phantomDropDown.SelectedItem != null)
                                currentString = _phantomDropDown.SelectedItem.ToString();
                            
                            var columnData = false;
                            var bsiColumnData = markup.BSIColumnData;
                            // A displayOrder past the end of BSIColumnData, or missing data,
                            // counts as a change. For example, Count 3 and displayOrder 5 leave
                            // columnData false, so the value is written.
                            if (bsiColumnData != null && displayOrder < bsiColumnData.Count)
                                columnData = bsiColumnData[displayOrder] == currentString;

                            if (!columnData)
                                SetColumnMarkupData(markup, CoreLoc.Translated.StrEditCustomColumn, displayOrder, currentString, true, false);
                        }
                    }
                }
                else
                {
                    // Same write-back as above for a lazily loaded combo subitem.
                    var lazy = _editNode.GetSubItem(_editColumn) as TLSubItemComboboxLazy;
                    if (lazy != null)
                    {
                        var markup = lazy.Parent.Tag as AnnotationMarkup;
                        if (markup != null)
                        {
                            if (lazy.Column is TLColumnUserDefined userColumn)
                            {
                                var displayOrder = userColumn.DisplayOrder;
                                var currentString = string.Empty;
                                if (_phantomDropDown.SelectedItem != null)
                                    currentString = _phantomDropDown.SelectedItem.ToString();

                                var columnData = false;
                                var bsiColumnData = markup.BSIColumnData;
                                if (bsiColumnData != null && displayOrder < bsiColumnData.Count)
                                    columnData = bsiColumnData[displayOrder] == currentString;

                                if (!columnData)
                                    SetColumnMarkupData(markup, CoreLoc.Translated.StrEditCustomColumn, displayOrder, currentString, true, false);
                            }
                        }
                    }
                }
            }

            // Cleared on every path, including a forced end, so a later End call of any editor
            // finds no active cell.
            _editNode = null;
            _editColumn = -1;

            _phantomDropDown.Visible = false;
            _phantomDropDown.Items.Clear();
        }

        /// <summary>
        /// Ends an editable combo edit. Unless pForced, it writes the value back to the
        /// user-defined column data of the row's markup, skipping it when equal to the stored
        /// string. Afterwards it always clears the edit state, empties the items and hides the
        /// control.
        /// </summary>
        private void EndComboEdit(bool pForced)
        {
            if (_editNode != null && !pForced)
            {
                var combobox = _editNode.GetSubItem(_editColumn) as TLSubItemCombobox;
                if (combobox != null)
                {
                    var markup = combobox.Parent.Tag as AnnotationMarkup;

                    if (markup != null)
                    {
                        if (combobox.Column is TLColumnUserDefined userColumn)
                        {
                            var displayOrder = userColumn.DisplayOrder;
                            string currentString;

                            // A selected item wins over typed text; Text is used only when the
                            // user typed a value that matches no item.
                            if (_phantomComboBox.SelectedItem != null)
                                currentString = _phantomComboBox.SelectedItem.ToString();
                            else
                                currentString = _phantomComboBox.Text;

                            var columnData = false;
                            var bsiColumnData = markup.BSIColumnData;
                            if (bsiColumnData != null && displayOrder < bsiColumnData.Count)
                                columnData = bsiColumnData[displayOrder] == currentString;

                            if (!columnData)
                                SetColumnMarkupData(markup, CoreLoc.Translated.StrEditCustomColumn, displayOrder, currentString, true, false);
                        }
                    }
                }
                else
                {
                    // Same write-back for a lazily loaded combo subitem.
                    var lazy = _editNode.GetSubItem(_editColumn) as TLSubItemComboboxLazy;
                    if (lazy != null)
                    {
                        var markup = lazy.Parent.Tag as AnnotationMarkup;

                        if (markup != null)
                        {
                            if (lazy.Column is TLColumnUserDefined userColumn)
                            {
                                var displayOrder = userColumn.DisplayOrder;
                                string currentString;

                                if (_phantomComboBox.SelectedItem != null)
                                    currentString = _phantomComboBox.SelectedItem.ToString();
                                else
                                    currentString = _phantomComboBox.Text;

                                var columnData = false;
                                var bsiColumnData = markup.BSIColumnData;
                                if (bsiColumnData != null && displayOrder < bsiColumnData.Count)
                                    columnData = bsiColumnData[displayOrder] == currentString;

                                if (!columnData)
                                    SetColumnMarkupData(markup, CoreLoc.Translated.StrEditCustomColumn, displayOrder, currentString, true, false);
                            }
                        }
                    }
                }

            }

            _editNode = null;
            _editColumn = -1;

            _phantomComboBox.Items.Clear();
            _phantomComboBox.Visible = false;
        }

        /// <summary>
        /// Closing the list drops the edit without writing anything. If a selection was committed
        /// first, EndDropDownEdit has already cleared _editNode and this handler does nothing.
        /// </summary>
        private void PhantomDropDownDropDownClosed(object sender, EventArgs e)
        {
            if (!this.DisableEvents)
            {
                if (_editNode != null)
                {
                    _editNode = null;
                    _editColumn = -1;
                    _phantomDropDown.Visible = false;
                    _phantomDropDown.Items.Clear();
                }
            }
        }

        /// <summary>
        /// A user pick from the list commits at once. The DisableEvents check keeps changes made
        /// while EditComboBox fills the control from committing.
        /// </summary>
        private void PhantomComboBoxSelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!this.DisableEvents)
                EndComboEdit(false);
        }

        /// <summary>
        /// Picking an item in the drop-down list commits it through EndDropDownEdit.
        /// </summary>
        private void PhantomDropDownSelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!this.DisableEvents)
                EndDropDownEdit(false);
        }

        /// <summary>
        /// Enter commits typed or selected text. Unlike the selection handlers, this one does not
        /// check DisableEvents.
        /// </summary>
        private void PhantomComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // The Enter key is consumed here so the control does not also handle it after the
                // edit has ended.
                e.SuppressKeyPress = true;
                EndComboEdit(false);
            }
        }

        #endregion

        #region Status History

        /// <summary>
        /// Opens the status context menu just under the cell, with Y shifted by ToolStrip.Height
        /// like the phantom editors. Only the cell's ReadOnly flag is checked; no document or
        /// annotation permissions are tested here.
        /// </summary>
        private void EditStatusHistory(TLStatusHistoryCombobox pStatusHistoryComboBox)
        {
            if (!pStatusHistoryComboBox.ReadOnly)
                _phantomStatusContextMenu.Show(this, new Point(pStatusHistoryComboBox.Location.X,
                    ToolStrip.Height + pStatusHistoryComboBox.Location.Y + pStatusHistoryComboBox.Height));
        }

        #endregion

        #region Text box

        /// <summary>
        /// Moves the caret to the character under a point given in TLView client coordinates, by
        /// way of screen coordinates into the text box's own coordinates. It then focuses the box
        /// so a click on the cell lands where the user pointed.
        /// </summary>
        private void FocusTextBox(Point pLocation)
        {
            var sLoc = TLView.PointToScreen(pLocation);
            var tLoc = _phantomTextBox.PointToClient(sLoc);
            var ind = _phantomTextBox.GetCharIndexFromPosition(tLoc);

            // FIX: retrieving the char index from a location that is 1+ to the end of text will return the index
            // at the beginning of the last char
            if (ind == _phantomTextBox.Text.Length - 1)
                ind = _phantomTextBox.Text.Length;

            _phantomTextBox.SelectionStart = ind;
            _phantomTextBox.Focus();
        }

        /// <summary>
        /// True while the text box overlay is showing, meaning a text edit is in progress.
        /// </summary>
        public bool IsPhantomTextEdit => _phantomTextBox.Visible;

        /// <summary>
        /// Opens the phantom text box over a text cell and returns true when shown. A read-only
        /// cell returns false at once; a document without comment rights or a locked or read-only
        /// annotation also returns false.
        /// </summary>
        private bool EditTextBox(TLSubItemTextbox pTextBox)
        {

            var documentContext = this.DocumentContext;

            if (documentContext == null)
                return false;

            var flags = documentContext.Document.DocSecurityFlags;
            var annotation = pTextBox.Parent.Tag as Annotation;
            if (!pTextBox.ReadOnly)
            {
                if (!flags.CanComment ||
                    annotation.Locked ||
                    annotation.ReadOnly)
                    return false;

                // The other four editors are ended and may commit their values. An already open
                // text edit is not ended here; its state is simply replaced.
                EndComboEdit(false);
                EndDropDownEdit(false);
                EndNumericUpDownEdit(false);
                EndDateTimeEdit(false);

                _editNode = pTextBox.Parent;
                _editColumn = pTextBox.Index;

                // Subject and Label cells keep the caret where the user clicked; every other
                // column selects all text when the box gets focus.
                if (pTextBox.Column != ColumnSubject && pTextBox.Column!= ColumnLabel)
                    _phantomTextBox.SelectAllOnFocus = true;
                else
                    _phantomTextBox.SelectAllOnFocus = false;

                _phantomTextBox.MultiLine = pTextBox.Multiline;
                // The text is converted with ProcessTextIn on the way in, and EndTextEdit converts
                // it back with ProcessTextOut, so the box holds the edit form of the text.
                _phantomTextBox.Text = annotation.ProcessTextIn(pTextBox.Text);

                ResizeTextBox();
                _phantomTextBox.Visible = true;

                // Single-line boxes get autocomplete keyed by the column being edited; a
                // multi-line box is unregistered so autocomplete stays off for it.
                if (!_phantomTextBox.MultiLine)
                {
                    var key = AutoCompleteManager.GetColumnKey(TLView.TLColumns[_editColumn]); 
                    Redline.Core.AutoCompleteManager.RegisterTextBox(_phantomTextBox.TextBox, key);
                }
                else
                    Redline.Core.AutoCompleteManager.UnregisterTextBox(_phantomTextBox.TextBox);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Edits a cell's rich text in a popup rather than an overlay control. Only
        /// AnnotationMarkup rows whose contents can be edited qualify. The method returns true
        /// whenever the popup was opened, whether or not it reported a change.
        /// </summary>
        private bool EditRichTextBox(ATLSubItem pSubItem)
        {
            var documentContext = this.DocumentContext;

            if (documentContext == null)
                return false;

            var flags = documentContext.Document.DocSecurityFlags;
            var markup = pSubItem.Parent.Tag as AnnotationMarkup;
            if (markup != null && !pSubItem.ReadOnly)
            {
                if (!flags.CanComment ||
                    markup.Locked ||
                    markup.ReadOnly ||
                    !markup.CanEditContents)
                    return false;

                // Reset rich text box if it was opened for a new annotation
                if (_inputManager.CurrentInteraction is EditFreeTextRichTextContent &&
                    (_inputManager.CurrentInteraction as EditFreeTextRichTextContent).DeleteMarkupOnReset)
                {
                    _inputManager.SetDefaultInteraction();
                    return false;
                }

                // All five overlay editors are ended first so pending values are written before
                // the popup takes over.
                EndComboEdit(false);
                EndDropDownEdit(false);
                EndTextEdit(false);
                EndNumericUpDownEdit(false);
                EndDateTimeEdit(false);

                _editNode = pSubItem.Parent;
                _editColumn = pSubItem.Index;

                var subItemLocation = pSubItem.Location;
                // The popup is anchored at the centre of the cell, converted to screen
                // coordinates. For example, a cell at (100, 40) sized 80×20 gives (140, 50) before
                // conversion.
                var location = new Point(subItemLocation.X + pSubItem.Width / 2, subItemLocation.Y + pSubItem.Height / 2);
                location = TLView.PointToScreen(location);
                // The view is refreshed only when the popup reports a change.
                if (DialogRichTextPopup.ShowRichTextPopup(Redline.Core.ParentWindow, TLView, location, markup))
                    ((IRefreshView)Redline.Core).DoViewRefresh(documentContext.Document, GraphicsUtil.RefreshFlags.Annotations);

                // _editNode names the cell only while the popup is open; it is cleared afterwards
                // because no overlay control stays open.
                _editNode = null;
                _editColumn = -1;

                return true;
            }
            return false;
        }


        /// <summary>
        /// Places the text box over the current cell when that cell is a text or measure subitem. Y
        /// is shifted by ToolStrip.Height, and width and height copy the cell.
        /// </summary>
        private void ResizeTextBox()
        {
            if (_editNode != null)
            {
                var subitem = _editNode.GetSubItem(_editColumn);
                if (subitem is TLSubItemTextbox || subitem is TLSubItemMeasure)
                {
                    var location = subitem.Location;
                    _phantomTextBox.Location = new Point(location.X, location.Y + ToolStrip.Height);
                    _phantomTextBox.Width = subitem.Width;
                    _phantomTextBox.Height = subitem.Height;
                }
            }
        }

        /// <summary>
        /// Ends a text edit. Unless pForced, it converts the box text with ProcessTextOut and
        /// applies it to the field the column stands for. A changed measure value is then parsed
        /// and applied as well. The text box is hidden and the edit state cleared on every path.
        /// </summary>
        private void EndTextEdit(bool pForced)
        {
            if (_editNode != null && !pForced)
            {
                var pSubItem = _editNode.GetSubItem(_editColumn);
                if (pSubItem is TLSubItemTextbox || pSubItem is TLSubItemMeasure)
                {
                    var annotation = pSubItem.Parent.Tag as Annotation;
                    var markup = annotation as AnnotationMarkup;

                    if (annotation != null)
                    {
                        // The scroll offset is read before the edit so it can be put back after
                        // the annotations are rebuilt.
                        int topRow = TLView.VScrollOffset;
                        const uint wmSetredraw = (uint) Win32Api.WindowMessages.WM_SETREDRAW;

                        try
                        {
                            // Redraw of the tree view is turned off while changes are applied. The
                            // finally block turns it back on and invalidates the view, even if an
                            // edit throws.
                            User32.SendMessage(TLView.Handle, wmSetredraw, false, IntPtr.Zero);

                            var text = annotation.ProcessTextOut(_phantomTextBox.Text);
                            var column = pSubItem.Column;
                            // Each column maps to one field. Author maps to markup.Title, Comments
                            // to Contents, and Subject and Label to their properties; any other
                            // column is user-defined data. Each is written only when CompareText
                            // finds it changed, inside a Begin/End batch whose End runs in a
                            // finally.
                            if (column == ColumnAuthor)
                            {
                                if (markup != null)
                                {
                                    if (!CompareText(markup.Title, text))
                                    {
                                        try
                                        {
                                            Redline.Core.BatchAnnotationManager.Begin(markup.Document,
                                                CoreLoc.Translated.StrEditAuthor);
                                            markup.Edit();
                                            markup.Title = text;
                                            // Labels that show the author are reformatted so the
                                            // label text follows the new title.
                                            if (markup.LabelReferencesColumn("Author"))
                                                markup.ReformatMeasure(false);
                                            markup.Rebuild();
                                        }
                                        finally
                                        {
                                            Redline.Core.BatchAnnotationManager.End(markup.Document);
                                        }
                                    }
                                }
                            }
                            else if (column == ColumnComments)
                            {
                                // Comments can be edited on any annotation, so the batch is keyed
                                // by annotation.Document.
                                if (!CompareText(annotation.Contents, text))
                                {
                                    try
                                    {
                                        Redline.Core.BatchAnnotationManager.Begin(annotation.Document,
                                            CoreLoc.Translated.StrEditComments);
                                        annotation.Edit();
                                        annotation.Contents = text;
                                        annotation.Rebuild();
                                    }
                                    finally
                                    {
                                        Redline.Core.BatchAnnotationManager.End(annotation.Document);
                                    }
                                }
                            }
                            else if (column == ColumnSubject)
                            {
                                // A row inside a group nesting node has its subject compared
                                // against the node's NodeSubject rather than the markup's own
                                // Subject.
                                var node = pSubItem.Parent.NestingNode as GroupNestingNode;
                                if (node != null && markup != null)
                                {
                                    if (!CompareText(node.NodeSubject, text))
                                    {
                                        AnnotationMarkup parent = null;
                                        // A grouped child takes the new subject itself and then
                                        // rebuilds its group parent. parent stays null, so the
                                        // block below is skipped for it.
                                        if (markup.IsGroupedChild)
                                        {
                                            parent = null;

                                            try
                                            {
                                                Redline.Core.BatchAnnotationManager.Begin(markup.Document,
                                                    CoreLoc.Translated.StrEditSubject);
                                                annotation.Edit();
                                                markup.Subject = text;
                                                if (markup.LabelReferencesColumn("Subject"))
                                                    markup.ReformatMeasure(false);
                                                annotation.Rebuild();
                                                markup.GroupParent.Edit();
                                                markup.GroupParent.Rebuild();
                                            }
                                            finally
                                            {
                                                Redline.Core.BatchAnnotationManager.End(markup.Document);
                                            }
                                        }
                                        else if (markup.IsGroupedParent)
                                        {
                                            // For a grouped parent the write happens in the block
                                            // below. A markup that is neither child nor parent
                                            // gets no change in this branch.
                                            parent = markup;
                                        }
                                        if (parent != null)
                                        {
                                            try
                                            {
                                                Redline.Core.BatchAnnotationManager.Begin(parent.Document,
                                                    CoreLoc.Translated.StrEditSubject);
                                                parent.Edit();
                                                // When the nesting node has a markup, the parent's
                                                // Subject is set; otherwise only the node's
                                                // NodeSubject changes.
                                                if (node.Markup != null)
                                                    parent.Subject = text;
                                                else
                                                    node.NodeSubject = text;
                                                parent.Rebuild();
                                            }
                                            finally
                                            {
                                                Redline.Core.BatchAnnotationManager.End(parent.Document);
                                            }
                                        }
                                    }
                                }
                                else if (markup != null)
                                {
                                    if (!CompareText(markup.Subject, text))
                                    {
                                        try
                                        {
                                            Redline.Core.BatchAnnotationManager.Begin(markup.Document,
                                                CoreLoc.Translated.StrEditSubject);
                                            // For a measure-count annotation, every child of its
                                            // count parent gets the same subject first, inside the
                                            // same batch. The annotation itself is then set below.
                                            var annotationMeasureCount = annotation as AnnotationMeasureCount;
                                            if (annotationMeasureCount != null)
                                            {
                                                var countParent = annotationMeasureCount.GetParent();
                                                if (countParent != null)
                                                {
                                                    foreach (
                                                        var child in countParent.GetGroupChildren()
                                                            .Cast<AnnotationMarkup>())
                                                    {
                                                        child.Edit();
                                                        child.Subject = text;
                                                        child.Rebuild();
                                                    }
                                                }
                                            }

                                            annotation.Edit();
                                            markup.Subject = text;
                                            if (markup.LabelReferencesColumn("Subject"))
                                                markup.ReformatMeasure(false);
                                            annotation.Rebuild();
                                        }
                                        finally
                                        {
                                            Redline.Core.BatchAnnotationManager.End(markup.Document);
                                        }
                                    }
                                }
                            }
                            else if (column == ColumnLabel)
                            {
                                if (markup != null)
                                {
                                    if (!CompareText(markup.Label, text))
                                    {
                                        try
                                        {
                                            Redline.Core.BatchAnnotationManager.Begin(markup.Document,
                                                CoreLoc.Translated.StrEditLabel);
                                            annotation.Edit();
                                            markup.Label = text;
                                            // Unlike Author and Subject, a label change always
                                            // reformats the measure, because the label text is
                                            // built from the label.
                                            markup.ReformatMeasure(false);
                                            annotation.Rebuild();
                                            // A measure count passes the new label to each of its
                                            // group children, and each child is reformatted and
                                            // rebuilt.
                                            if (markup is AnnotationMeasureCount)
                                            {
                                                foreach (var child in markup.GetGroupChildren().Cast<AnnotationMarkup>()
                                                )
                                                {
                                                    child.Edit();
                                                    child.Label = text;
                                                    child.ReformatMeasure(false);
                                                    child.Rebuild();
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            Redline.Core.BatchAnnotationManager.End(markup.Document);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Any other column is written only when it is user-defined. The
                                // same index rule as the combo edits applies: missing data or a
                                // displayOrder past the end counts as a change.
                                if (pSubItem.Column is TLColumnUserDefined userColumn)
                                {
                                    var displayOrder = userColumn.DisplayOrder;
                                    var columnData = false;
                                    var bsiColumnData = markup.BSIColumnData;
                                    if (bsiColumnData != null && displayOrder < bsiColumnData.Count)
                                        columnData = bsiColumnData[displayOrder] == text;

                                    if (!columnData)
                                        SetColumnMarkupData(markup, CoreLoc.Translated.StrEditCustomColumn, displayOrder, text, false, false);
                                }
                            }
                            
                            // Measure cells also go through the parsed value. ParseText returns
                            // null for text it cannot read, and then only the text change above
                            // applies.
                            if (pSubItem is TLSubItemMeasure && markup != null && markup.IsMeasure)
                            {
                                var val = (pSubItem as TLSubItemMeasure).ParseText(text);
                                if (val != null)
                                    UpdateAnnotationMarkup(annotation, markup, column, val.Value);
                            }
                            // The scroll bar and the offset are both set back from the saved
                            // offset, with the scroll bar value stored as its negation.
                            TLView.VScrollBar.Value = -topRow;
                            TLView.VScrollOffset = topRow;
                        }
                        finally
                        {
                            User32.SendMessage(TLView.Handle, wmSetredraw, true, IntPtr.Zero);
                            TLView.Invalidate();
                        }
                        ((IRefreshView)Redline.Core).DoViewRefresh(annotation.Document, GraphicsUtil.RefreshFlags.Annotations);
                    }
                }
            }

            // Cleared on every path, forced or not, together with the visibility and edit state
            // below.
            _allowedChars = null;
            _phantomTextBox.Visible = false;
            _editNode = null;
            _editColumn = -1;
        }
        #endregion
    }
}
