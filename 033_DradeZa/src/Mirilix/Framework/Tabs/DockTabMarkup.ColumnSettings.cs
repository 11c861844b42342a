/*
 * Handles the columns and filters of the markup tab's tree list. It saves column width,
 * visibility, order and custom columns to XML and loads them back, maps tree clicks and selections
 * onto annotation selection, and builds a filter for each column. LoadUserSettings and
 * SaveUserSettings use the same Columns, DisplayOrder and CustomColumns elements. Widths and
 * visibility are also kept in key-based caches for columns that do not exist yet. A value picked
 * from a column's filter popup goes through GetColumnValue and is stored as that column's filter.
 * Selection handling is guarded by m_bSelecting, and most changes end with RebuildMarkupList and a
 * view refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using WeifenLuo.WinFormsUI.Docking;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.PopupListBox;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Columns;
using DradeZa.External;

using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.View;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup.Filter;
using Mirilix.Framework.Dialogs.Markup.Filter;

using Mirilix.Framework.Lib;

using MiriLix.Core;

using BB4 = Mirilix.Framework.Lib.BB4Preferences;
using System.Drawing.Drawing2D;
using Mirilix.Utilities.GUI.Menu;
using Mirilix.Framework.Support;

namespace Mirilix.Framework.Tabs
{
    ///<summary> The Markup Tab.  Groups the all forms of Markup annotations in a flat list. </summary>
    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// This function initializes the custom columns for a given importer.
        /// </summary>
        public void ApplyDefaultColumns(DradeZa.Document pDoc)
        {
            if (pDoc.IsRemote) //Only apply, if there were no colums already defined for CDN markup.
                return;
            // Custom column definitions that LoadUserSettings reads are stored on the temporary
            // document's catalog. They act as the template copied into a document that has none of
            // its own. With no template, nothing happens.
            BSIColumns importerBSIColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
            if (importerBSIColumns != null)
            {
                BSIColumns pdfBSIColumns = pDoc.DocCatalog.BSIColumns;
                // A document that already has its own columns is left alone, so calling this again
                // never overwrites them.
                if (pdfBSIColumns == null)
                {
                    // Columns are created and filled inside a document transaction so the change
                    // is recorded as one step. TransactionEnd runs only if every step before it
                    // succeeded.
                    pDoc.TransactionStart(Mirilix.Properties.Resources.StrInitializeCustomColumns, DocTransRebuildEnum.doc, null);
                    try
                    {
                        pdfBSIColumns = pDoc.DocCatalog.CreateBSIColumns();
                        pdfBSIColumns.LoadFromExisting(importerBSIColumns);

                        RebuildMarkupList(m_oBSIColumns);
                        pDoc.TransactionEnd();
                    }
                    catch (Exception exp)
                    {
                        // On any exception the transaction is cancelled against the parent control
                        // and the error is reported rather than rethrown.
                        pDoc.TransactionCancelInvoke(Redline.Core.ParentControl, true);
                        PDFUtil.Report.Err(exp);
                    }
                }
            }
        }

        #region Event Handlers

        void markupTree_AfterPositionChange(TLNode node)
        {
            // Moving to another node can change whether a previous or next node exists, so
            // RefreshDisplay re-evaluates the navigation tools.
            RefreshDisplay();
        }

        private void markupTree_SubItemCheckboxClicked(TLSubItemCheckbox checkbox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            // Only rows tagged with an AnnotationMarkup accept checkbox clicks. For any other row
            // the click is cancelled.
            AnnotationMarkup m = checkbox.Parent.Tag as AnnotationMarkup;
            if (m == null)
            {
                e.Cancel = true;
                return;
            }

            // The custom layer column is handled here: it toggles the layer and redraws. A
            // temporary remote document is redrawn through its real remote document instead of
            // itself.
            if (checkbox.Column == m_sCustomLayerColumn)
            {
                (checkbox as TLSubItemLayer).ToggleVisibilty();

                if (m.Document.IsTempRemote)
                {
                    Redline.Core.DoViewRefresh(m.Document.RealRemoteDocument.Document);
                }
                else
                    Redline.Core.DoViewRefresh(m.Document);
            }
            else if (SubItemCheckboxClicked != null)
            {
                // Other checkbox columns are left to subscribers of SubItemCheckboxClicked. With
                // no subscriber the click is cancelled.
                SubItemCheckboxClicked(checkbox, e);
            }
            else
                e.Cancel = true;
        }
              
        void markupTree_MouseDown(ATLSubItem tl_sub_item, MouseEventArgs e)
        {
            // Only right clicks act, and only once a column set is bound. Otherwise no menu opens.
            if (e.Button == MouseButtons.Right)
            {
                if (m_oBSIColumns != null)
                {
                    // The copy string is fetched once and used by whichever of the two menus is
                    // shown.
                    string sClipboard = tl_sub_item.GetCopyString();
                    // A sub item whose parent is the tree itself gets the copy menu with
                    // expand/collapse-all. A sub item on a row gets the full context menu.
                    if (tl_sub_item.Parent is TLTree)
                    {
                        // The menu keeps the clicked sub item so its handlers can act on it.
                        m_CmuCopy.Tag = tl_sub_item;

                        if (string.IsNullOrEmpty(sClipboard))
                        {
                            m_cmnuCopyToClipboard.Enabled = false;
                            m_cmnuCopyToClipboard.Tag = null;
                            m_cmnuCopyToClipboard.Text = Mirilix.Properties.Resources.StrCopy;
                        }
                        else
                        {
                            m_cmnuCopyToClipboard.Enabled = true;
                            // Tag carries the string to copy, and the menu text shows that string
                            // quoted after the copy label.
                            m_cmnuCopyToClipboard.Tag = sClipboard;
                            m_cmnuCopyToClipboard.Text = String.Format(Mirilix.Properties.Resources.StrCopy + " '{0}'", sClipboard);
                        }

                        m_cmnuExpandCollapseAll.Text = tl_sub_item.Parent.Collapsed ? Mirilix.Properties.Resources.StrExpand : Mirilix.Properties.Resources.StrCollapse;

                        // The vertical position adds the toolstrip height, so the menu opens
                        // relative to this tab below its toolbar.
                        m_CmuCopy.Show(this, e.X, e.Y + m_oToolStrip.Height);

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(sClipboard))
                        {
                            m_cmnuCopyMarkupTextToClipboard.Enabled = true;
                            // Tag gets the full text before it is shortened below, so copying
                            // still uses the complete value.
                            m_cmnuCopyMarkupTextToClipboard.Tag = sClipboard;

                            // Only the menu label is tidied. Carriage returns become spaces, and
                            // text longer than 128 characters keeps its first 64 plus an ellipsis.
                            // A 200-character text shows as 67 characters, while a 100-character
                            // text shows whole.
                            sClipboard = sClipboard.Replace('\r', ' ');
                            if (sClipboard.Length > 128)
                            {
                                sClipboard = sClipboard.Substring(0, 64);
                                sClipboard += "...";
                            }

                            m_cmnuCopyMarkupTextToClipboard.Text = String.Format(Mirilix.Properties.Resources.StrCopy + " '{0}'", sClipboard);
                        }
                        else
                        {
                            m_cmnuCopyMarkupTextToClipboard.Enabled = false;
                            m_cmnuCopyMarkupTextToClipboard.Tag = null;
                            m_cmnuCopyMarkupTextToClipboard.Text = Mirilix.Properties.Resources.StrCopy;
                        }

                        m_cmnuExpandCollapseSelected.Text = tl_sub_item.Parent.Collapsed ? Mirilix.Properties.Resources.StrExpand : Mirilix.Properties.Resources.StrCollapse;
                        // Expanding or collapsing the selection is offered only when the clicked
                        // row has children.
                        m_cmnuExpandCollapseSelected.Enabled = tl_sub_item.Parent.Children.Count > 0;

                        // Subscribers get the click before the menu opens, so they can still
                        // adjust its items.
                        if (MarkupTree_MouseDown != null)
                        {
                            MarkupTree_MouseDown(tl_sub_item, e);
                        }

                        m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
                    }
                }
            }
        }

        void markupTree_SelectionChanged(List<TLNode> selectednodes, TLView.ChangeMethodEnum selectionType)
        {
            //make sure we aren't going into a recursive selection making state
            if (!m_bSelecting)
            {
                // The flag is set inside try and cleared in finally, so it is reset even when the
                // method returns early because no document is active.
                try
                {
                    m_bSelecting = true;
                     
                    // SelectionChanged fires before the active-document check, so listeners are
                    // notified even with no document open.
                    if (SelectionChanged != null)
                    {
                        SelectionChanged();
                    }

                    Mirilix.Framework.View.DocumentContext docContext = Redline.Core.ActiveDocumentContext;
                    if (docContext == null)
                    {
                        return;
                    }

                    List<Annotation> selectedAnnotations = new List<Annotation>();
                    bool singleGroup = true;
                    Annotation parentAnnot = null;

                    // An empty selection can never count as one group, so the in-group outline is
                    // cleared further down.
                    if (selectednodes.Count == 0)//some how group nodes got through
                    {
                        singleGroup = false;
                    }

                    // When a single group node that is not an auto node is selected, the list
                    // passed in is changed in place and replaced by the group's descendants.
                    if (selectednodes.Count == 1 && selectednodes[0].GroupTag != null && !m_oTLView.AutoNodes.Contains(selectednodes[0]))
                    {
                        // Hack: if only one group node is selected, we want to get everything under it.
                        // TLView.AutoNodes is also used to track groups, so exclude anything in AutoNodes.
                        TLNode group = selectednodes[0];
                        // The result with the false flag becomes the working list for collecting
                        // annotations. The result with the true flag is handed back to the view as
                        // its selection.
                        List<TLNode> childNodesRecursive = m_oTLView.GetChildNodesRecursive(group, false);
                        selectednodes.Clear();
                        selectednodes.AddRange(childNodesRecursive);

                        childNodesRecursive = m_oTLView.GetChildNodesRecursive(group, true);
                        m_oTLView.UpdateSelectedNodes(childNodesRecursive, false);
                    }

                    // Example: two annotations under group G leave singleGroup true. One under G
                    // and one under H set it false on the second node. One annotation with no
                    // group parent also sets it false. Nodes without an Annotation tag do not
                    // affect the result.
                    foreach (TLNode node in selectednodes)
                    {
                        Annotation markupAnnot = node.Tag as Annotation;
                        if (markupAnnot != null)
                        {
                            //add annotations to selected list
                            selectedAnnotations.Add(markupAnnot);

                            //is singleGroup since there is only one parent
                            //to the selected nodes
                            bool isSingleGroup = false;
                            // A node counts toward a single group only when its parent is a group
                            // node whose tag matches the first group found in the loop.
                            if (node.Parent != null && node.Parent.GroupTag != null)
                            {
                                AnnotationMarkup groupNode = node.Parent.GroupTag as AnnotationMarkup;

                                if (parentAnnot == null)
                                {
                                    parentAnnot = groupNode;
                                    isSingleGroup = true;
                                }
                                else if (parentAnnot == groupNode)
                                {
                                    isSingleGroup = true;
                                }
                            }

                            //all nodes need to be in single group
                            singleGroup &= isSingleGroup;
                        }
                    }

                    // Zoom happens only when exactly one annotation is selected. The preference
                    // chooses between a fit zoom and a plain jump, and TempSuppressZoomToMarkup
                    // lets callers select without moving the view.
                    if (selectedAnnotations.Count == 1 && !TempSuppressZoomToMarkup)
                    {
                        if (PreferenceKeg.MarkupTabZoomFit)
                        {
                            Redline.Core.ActiveDocumentCanvas.ZoomFitMarkup(selectedAnnotations[0], false);
                        }
                        else
                        {
                            Redline.Core.ActiveDocumentCanvas.JumpToMarkup(selectedAnnotations[0]);
                        }
                    }

                    //remove selection from all auto-nodes
                    //since they'll all get cleared anyway and the
                    //selected nodes will be re-added below.
                    foreach (TLNode node in TLView.AutoNodes)
                    {
                        // Every annotation under every auto node is first removed from the
                        // in-group selection, so only the current selection is outlined
                        // afterwards.
                        RecursivelyClearSelectedNodes(node);
                    }


                    //enable outline
                    if (singleGroup)
                    {
                        // For a single group the outline list is cleared and then refilled with
                        // each selected annotation, so earlier outlines do not remain.
                        Redline.Core.ActiveDocumentContext.ClearSelectedInGroupAnnotations();
                        foreach (Annotation annot in selectedAnnotations)
                        {
                            Redline.Core.ActiveDocumentContext.AddSelectedInGroupAnnotation(annot);
                        }
                    }
                    else
                    {
                        //clear outlines if we are only dealing with
                        //one group
                        Redline.Core.ActiveDocumentContext.ClearSelectedInGroupAnnotations();
                    }

                    //make selection
                    if (this.Extender == null || !Extender.IsPhantomTextEdit) // don't want to deselect if you are moving phantom, switching layers, or resizing a note
                        docContext.SelectAnnotations(selectedAnnotations);

                    // An open rich text popup belongs to the previous selection, so it is closed.
                    if (DialogRichTextPopup.RichTextPopupVisible)
                    {
                        DialogRichTextPopup.ClosePopup();
                    }

                    // The active view is redrawn last, after all selection and outline changes are
                    // applied.
                    Redline.Core.DoViewRefresh(Redline.Core.ActiveDocumentView);
                }
                finally
                {
                    m_bSelecting = false;
                }
            }
        }

        // removes all the selection from all the child node recursively
        void RecursivelyClearSelectedNodes(TLNode node)
        {
            // Depth-first: the node itself, then every descendant. Nodes whose tag is not an
            // Annotation are skipped, but their children are still visited.
            Annotation markupAnnot = node.Tag as Annotation;
            if (markupAnnot != null)
            {
                Redline.Core.ActiveDocumentContext.RemoveSelectedInGroupAnnotation(markupAnnot);
            }

            foreach (TLNode childNode in node.Children)
            {
                RecursivelyClearSelectedNodes(childNode);
            }
        }


        #endregion

        /// <summary>
        /// Gets the text of a markup dependent on the column the markup sub item is in
        /// </summary>
        /// <param name="TreeItem"></param>
        /// <returns></returns>
        internal object GetColumnValue(ATLSubItem TreeItem)
        {
            // Known columns are compared by reference to the tab's column fields first, and only
            // when none matches does the sub item's runtime type decide. Each branch casts with
            // as, so it expects the column to hold the sub item type named there.
            TLColumn column = TreeItem.Column;

            object columnValue = null;

            //find the where the sub-item is and copy accordingly

            if (column == m_sSubjectColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oLabelColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oPageColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oLockedColumn)
            {
                // The type of the result depends on the column: bool for checkboxes, DateTime for
                // dates, Color for the color column, text for most others.
                // m_oBBListBox_SelectedItemHandler builds its filter from this value.
                columnValue = (TreeItem as TLSubItemCheckbox).Checked;
            }
            else if (column == m_oStateColumn)
            {
                columnValue = (TreeItem as TLStatusHistoryCombobox).StateLatest;
            }
            else if (column == m_oStatusLockedColumn)
            {
                columnValue = (TreeItem as TLSubItemCheckbox).Checked;
            }
            else if (column == m_oAuthorColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_dCreationDateColumn)
            {
                columnValue = (TreeItem as TLSubItemDate).DateTime;
            }
            else if (column == m_dModifyDateColumn)
            {
                columnValue = (TreeItem as TLSubItemDate).DateTime;
            }
            else if (column == m_sColorColumn)
            {
                columnValue = (TreeItem as TLSubItemColor).Color;
            }
            else if (column == m_sLayerColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_sTextColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oSoundColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oCommentsColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oRichText)
            {
                // The rich text column holds a different sub item type depending on this
                // preference, so the cast follows the same setting.
                if (PreferenceKeg.MarkupTabUseRichText)
                {
                    columnValue = (TreeItem as TLSubItemRichTextbox).Text;
                }
                else
                {
                    columnValue = (TreeItem as TLSubItemTextbox).Text;
                }
            }
            else if (column == m_oAngleColumn)
            {

                // Measurement columns return their formatted text rather than a raw number.
                columnValue = (TreeItem as TLSubItemMeasure).FormattedValue;

            }
            else if (column == m_oDistanceColumn)
            {

                columnValue = (TreeItem as TLSubItemMeasure).FormattedValue;

            }
            else if (column == m_oPerimeterColumn)
            {

                columnValue = (TreeItem as TLSubItemMeasure).FormattedValue;
            }
            else if (column == m_oAreaColumn)
            {

                columnValue = (TreeItem as TLSubItemMeasure).FormattedValue;
            }
            else if (column == m_oVolumeColumn)
            {

                columnValue = (TreeItem as TLSubItemMeasure).FormattedValue;
            }
            else if (column == m_oWallAreaColumn)
            {
                columnValue = (TreeItem as TLSubItemMeasure).FormattedValue;
            }
            else if (column == m_sIconSubject)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_oIconHidden)
            {
                columnValue = (TreeItem as TLSubItemNumber).ToString();
            }
            else if (column == m_oIconLogo)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (column == m_sCustomLayerColumn)
            {
                columnValue = (TreeItem as TLSubItemLayer).OCGroup;
            }
            else if (column == m_CustomDateColumn)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (TreeItem is TLSubItemTextbox)
            {
                columnValue = (TreeItem as TLSubItemTextbox).Text;
            }
            else if (TreeItem is TLSubItemCheckbox)
            {
                columnValue = (TreeItem as TLSubItemCheckbox).Checked;
            }
            else if (TreeItem is TLSubItemCombobox)
            {
                object nSelected = (TreeItem as TLSubItemCombobox).SelectedItem;
                // A combobox with nothing selected gives an empty string rather than null.
                columnValue = nSelected != null ? nSelected.ToString() : string.Empty;
            }
            else if (TreeItem is TLSubItemNumber)
            {
                var tlSubItemNumber = TreeItem as TLSubItemNumber;
                // A number with no value gives null. The value is boxed to object so the
                // conditional can also yield null.
                columnValue = tlSubItemNumber.HasValue ? (object)tlSubItemNumber.Value : null;
            }
            else if (TreeItem is TLSubItemDate)
            {
                columnValue = (TreeItem as TLSubItemDate).DateTime;
            }

            // A column that matches no branch, with a sub item of no listed type, returns null.
            return columnValue;
        }

        private bool m_bIgnoreFilterListClick = false;
        /// <summary>
        /// Set each time the filter popup opens, so the selection handler knows which column the
        /// choice applies to.
        /// </summary>
        private TLColumn m_oFilterListColumn = null;
        void tlTree_SubItemContextMenuClicked(Rectangle location, TLColumn column, int columnIndex)
        {
            // Without a bound column set there is no popup, since the handler reads the filter
            // settings through it.
            if (m_oBSIColumns == null)
                return;

            // Candidate values come from the view's auto nodes. For a plain row the history check
            // gets the row's markup, and for a group row it gets the node itself.
            List<TLNode> nodes = m_oTLView.AutoNodes;

            m_oFilterList = new List<ATLSubItem>();

            foreach (TLNode node in nodes)
            {
                ATLSubItem subItem;
                if (node.GroupTag == null)
                {
                    AnnotationMarkup markup = node.Tag as AnnotationMarkup;
                    subItem = node.GetSubItem(columnIndex) as ATLSubItem;
                    // A sub item already in the list, or one in a history column for that row, is
                    // skipped.
                    if (!m_oFilterList.Contains(subItem) && !IsColumnForHistoryColumn(m_oBSIColumns, markup, column))
                    {
                        m_oFilterList.Add(subItem);
                    }
                }
                else
                {
                    subItem = node.GetSubItem(columnIndex) as ATLSubItem;
                    if (!m_oFilterList.Contains(subItem) && !IsColumnForHistoryColumn(m_oBSIColumns, node, column))
                    {
                        m_oFilterList.Add(subItem);
                    }
                }
            }

            // The candidates are sorted with the sub items' default ordering before display.
            m_oFilterList.Sort();

            m_oFilterListColumn = column;

            int width = column.Width;
            // The popup opens at the column's left edge, one text line height down, and is as wide
            // as the column.
            Point loc = new Point(column.X, this.m_oTLView.StandardTextHeight);
            // The user's choice comes back through m_oBBListBox_SelectedItemHandler.
            BBListBoxDropDown.ShowPopup(this.m_oTLView, m_oFilterList, loc, width, m_oBBListBox_SelectedItemHandler);
        }

        void m_oBBListBox_SelectedItemHandler(BBListBox sender, ATLSubItem item)
        {
            // A null item means the popup closed without a choice, so the filter and the list stay
            // as they are.
            if (item != null) //there was an item selected
            {
                MarkupFilterInfo filterInfo = GetMarkupFilterSettings(m_oBSIColumns);

                if (item == sender.CustomItem)
                {
                    // The custom entry opens a dialog seeded with the column's current filter and
                    // the same candidate list.
                    MarkupFilter filter = filterInfo.GetFilter3(m_oFilterListColumn);
                    DialogCustomFilter dialog = new DialogCustomFilter(this, filter, m_oFilterList, m_oFilterListColumn);

                    // Only OK stores the dialog's filter. Cancel returns before the rebuild,
                    // leaving the old filter. The dialog is disposed on both paths.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        filterInfo.ColumnsFiltered[m_oFilterListColumn] = true;
                        filterInfo.SetFilter3(m_oFilterListColumn, dialog.GetFilter());
                        dialog.Dispose();
                    }
                    else  //dialog was canceled, so we don't want to apply filter or reset the list box, etc. 
                    {
                        dialog.Dispose();
                        return;
                    }
                }
                else if (item == sender.AllItem)
                {
                    // The all entry removes the column's filter entirely.
                    filterInfo.ColumnsFiltered[m_oFilterListColumn] = false;
                    filterInfo.SetFilter3(m_oFilterListColumn, null);
                }
                else
                {
                    // Any other entry filters the column to that one value, taken from
                    // GetColumnValue so it has the same type the column produces.
                    filterInfo.ColumnsFiltered[m_oFilterListColumn] = true;

                    object value = GetColumnValue(item);

                    MarkupFilter filter = new MarkupFilter(value);
                    filterInfo.SetFilter3(m_oFilterListColumn, filter);
                }

                // Every accepted choice rebuilds the list and redraws the view.
                RebuildMarkupList(m_oBSIColumns);
                Redline.Core.DoViewRefresh();
            }
        }

        public bool IsFilteredByAuthor(string pAuthor)
        {
            // Returns true only when filtering is on, the author column is filtered, and that
            // filter rejects the given author. Without a column set the answer is false.
            if (m_oBSIColumns == null)
                return false;

            MarkupFilterInfo filterInfo = GetMarkupFilterSettings(m_oBSIColumns);

            if (!filterInfo.FilteringEnabled)
                return false;

            if (!filterInfo.IsColumnFiltered(m_oAuthorColumn))
                return false;

            MarkupFilter filter = filterInfo.GetFilter3(m_oAuthorColumn);
            return (!filter.Filter(pAuthor));
        }

        public void FilterByAuthorToggle(string pAuthor)
        {
            if (m_oBSIColumns == null)
                return;

            MarkupFilterInfo filterInfo = GetMarkupFilterSettings(m_oBSIColumns);

            // Example: with no filter, toggling Ann shows only Ann. Toggling Bob next finds Bob
            // filtered out, so all filters are cleared instead of switching to Bob. Both branches
            // clear every column's filter, not only the author's.
            if (IsFilteredByAuthor(pAuthor))
            {
                filterInfo.Clear();
                filterInfo.FilteringEnabled = false;
            }
            else
            {
                filterInfo.Clear();
                filterInfo.FilteringEnabled = true;
                filterInfo.ColumnsFiltered[m_oAuthorColumn] = true;
                MarkupFilter filter = new MarkupFilter(pAuthor);
                filterInfo.SetFilter3(m_oAuthorColumn, filter);
            }

            RebuildMarkupList(m_oBSIColumns);
            Redline.Core.DoViewRefresh();
        }

        /// <summary>
        /// Takes in a Tag, and resets the image to the correct one
        /// based on the annotation.  This is used when the ToolsOOD
        /// change massively and we need to adjust the TLNode's images.
        /// </summary>
        private void GetImagesFromTag(TLNode pNode)
        {
            // Both the normal and the selected image are rebuilt from the node's annotation. Every
            // child is then processed the same way, whether or not this node has a tag.
            if (pNode.Tag != null)
            {
                Annotation annotation = pNode.Tag as Annotation;
                pNode.Image = Annotation.GetImage(annotation) as Image;
                pNode.ImageSelected = Annotation.GetImage(annotation, true, false) as Image;
            }

            foreach (TLNode n in pNode.Children)
                GetImagesFromTag(n);
        }

        /// <summary>
        /// Read into column settings
        /// </summary>
        /// <param name="pXmlNode"></param>
        private void ReadColumnSettings(XmlNode pXmlNode)
        {
            // The legacy format identifies columns by position. Each entry needs an Index
            // attribute and a Width element, and a missing one or a non-number throws. Visible
            // defaults to true.
            XmlNodeList xmlNodes = pXmlNode.SelectNodes("Column");

            foreach (XmlNode node in xmlNodes)
            {
                XmlNode key = node.Attributes.GetNamedItem("Index");
                int index = Int32.Parse(key.FirstChild.Value);

                key = node.SelectSingleNode("Width");
                int width = Int32.Parse(key.FirstChild.Value);

                key = node.SelectSingleNode("Visible");
                bool bVisible = key != null ? Boolean.Parse(key.FirstChild.Value) : true;

                // The view receives every entry, but only indexes inside the column range are
                // cached by serialization key. Widths are used as stored, with no hi-res scaling.
                m_oTLView.SetColumnProperties(index, width, bVisible);

                //cache them
                if (index >= 0 && index < m_oTLView.TLColumns.Count)
                {
                    TLColumn c = m_oTLView.TLColumns[index];
                    SetColumnWidthCache(c.SerializationKey, width);
                }
            }
        }

        /// <summary>
        /// Load the user's settings after a dock/undock or closed/opened
        /// </summary>
        /// <param name="pXmlNode"></param>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode xmlNode = pXmlNode.SelectSingleNode("ActiveColumn");
            // Without an ActiveColumn element the column at index 1 becomes active.
            m_oTLView.ActiveColumnIndex = (xmlNode != null) ? Int32.Parse(xmlNode.FirstChild.Value) : 1;

            // load in the column widths/visiblity
            xmlNode = pXmlNode.SelectSingleNode("ColumnWidths");
            // The legacy ColumnWidths element takes priority. When it is present, the Columns and
            // DisplayOrder elements are not read.
            if (xmlNode != null)
            {
                // DEPRECATED as of 10.5.  Will still read column widths, but in a different format.
                ReadColumnSettings(xmlNode);
            }
            else
            {
                xmlNode = pXmlNode.SelectSingleNode("Columns");
                if (xmlNode != null)
                {
                    // Columns are matched by serialization key, not position. If two columns share
                    // a key, the later one is found.
                    Dictionary<string, TLColumn> dColumns = new Dictionary<string, TLColumn>();
                    foreach (TLColumn col in m_oTLView.TLColumns)
                    {
                        dColumns[col.SerializationKey] = col;
                    }

                    XmlNodeList xmlNodes = xmlNode.SelectNodes("Column");
                    foreach (XmlNode node in xmlNodes)
                    {
                        XmlNode columnKeyNode = node.Attributes.GetNamedItem("Key");
                        string columnKey = columnKeyNode.FirstChild.Value;

                        XmlNode widthNode = node.SelectSingleNode("Width");
                        // Stored widths pass through ScaleUIHiRes on load, pairing with the
                        // division by the hi-res scale factor in SaveUserSettings.
                        int width = FormsUtil.ScaleUIHiRes(Int32.Parse(widthNode.FirstChild.Value));

                        XmlNode visibleNode = node.SelectSingleNode("Visible");
                        bool bVisible = visibleNode != null ? Boolean.Parse(visibleNode.FirstChild.Value) : true;

                        TLColumn colCol;
                        if (dColumns.TryGetValue(columnKey, out colCol))
                        {
                            colCol.Width = width;
                            colCol.Visible = bVisible;
                        }

                        // ALSO: Make sure the cache is ok:
                        SetColumnWidthCache(columnKey, width);
                        // The caches are written even for keys with no current column, so settings
                        // for such a column are kept for later.
                        SetColumnVisibleCache(columnKey, bVisible);
                    }
                }

                xmlNode = pXmlNode.SelectSingleNode("DisplayOrder");
                if (xmlNode != null)
                {
                    // The saved display order replaces the current one entirely, but only when the
                    // element exists.
                    m_listColumnOrder.Clear();
                    XmlNodeList xmlNodes = xmlNode.SelectNodes("Column");
                    foreach (XmlNode node in xmlNodes)
                    {
                        XmlNode columnKeyNode = node.Attributes.GetNamedItem("Key");
                        string columnKey = columnKeyNode.FirstChild.Value;

                        m_listColumnOrder.Add(columnKey);
                    }
                }
            }

            //load custom columns
            //
            xmlNode = pXmlNode.SelectSingleNode("CustomColumns");
            if (xmlNode != null)
            {
                //custom columns get put on the catalog because that's should never preallocate them.
                BSIColumns bsiColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
                // Custom columns in the settings are loaded onto the temporary document's catalog,
                // which is created first if needed. Settings without them clear any that are
                // there. ApplyDefaultColumns later copies from this catalog.
                if (bsiColumns == null)
                {
                    bsiColumns = Redline.Core.TempDocument.DocCatalog.CreateBSIColumns();
                }

                bsiColumns.LoadFromXml(xmlNode);
            }
            else
            {
                Redline.Core.TempDocument.DocCatalog.ClearBSIColumns();
            }

            // Base settings are read after the columns, and the list is rebuilt last so it uses
            // the restored widths, visibility and order.
            base.LoadUserSettings(pXmlNode);

            if (m_oBSIColumns != null)
            {
                RebuildMarkupList(m_oBSIColumns);
            }
            else
            {
                // With no column set, the list is rebuilt with null and the column locations are
                // recomputed so the restored widths take effect.
                RebuildMarkupList(null);
                m_oTLView.RebuildLocations(true);
            }
        }

        /// <summary>
        ///  Save the user's settings after a dock/undock or closed/opened
        /// </summary>
        /// <param name="pXmlTextWriter"></param>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            // save the active column
            pXmlTextWriter.WriteElementString("ActiveColumn", m_oTLView.ActiveColumnIndex.ToString());

            // save the column widths
            //
            Dictionary<string, TLColumn> dColumns = new Dictionary<string, TLColumn>();
            foreach (TLColumn col in m_oTLView.TLColumns)
            {
                dColumns[col.SerializationKey] = col;
            }

            pXmlTextWriter.WriteStartElement("Columns");

            // Every column is written, visible or not, under its serialization key so
            // LoadUserSettings can match it by key.
            foreach (TLColumn c in m_oTLView.TLColumns)
            {
                string columnKey = c.SerializationKey;

                int width = 100;
                // Hi-res widths are divided by the scale factor before saving. For example, 150
                // pixels at factor 1.5 stores 100, which LoadUserSettings scales back.
                if (FormsUtil.IsHiRes)
                {
                    width = FormsUtil.ScaleUIHiRes(width);
                    width = (int)((c != null ? c.Width : width) / FormsUtil.ScaleFactorHiRes);
                }
                else
                {
                    width = c != null ? c.Width : width;
                }
                bool bVisible = c != null ? c.Visible : true;

                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", columnKey);
                pXmlTextWriter.WriteElementString("Width", width.ToString());
                pXmlTextWriter.WriteElementString("Visible", bVisible.ToString());
                pXmlTextWriter.WriteEndElement();
            }

            pXmlTextWriter.WriteEndElement();

            // Save off the column order
            pXmlTextWriter.WriteStartElement("DisplayOrder");

            // Keys are written in display order so LoadUserSettings can rebuild m_listColumnOrder
            // from them.
            foreach (string s in m_listColumnOrder)
            {
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", s);
                pXmlTextWriter.WriteEndElement();
            }

            pXmlTextWriter.WriteEndElement();

            //write custom columns out
            //
            BSIColumns bsiColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
            // Custom columns are written only when the temporary catalog has them. Without the
            // element, LoadUserSettings clears them.
            if (bsiColumns != null)
            {
                pXmlTextWriter.WriteStartElement("CustomColumns");
                bsiColumns.SaveToXml(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }

            base.SaveUserSettings(pXmlTextWriter);

        }

        #region Column Width Cache

        public void RefreshDisplayAll()
        {
            RefreshDisplay();
            Redline.Core.RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            // With no column set or no open documents, the column set is dropped, the Markup.Hide
            // feature and the whole tab are disabled, and nothing else is refreshed.
            if (m_oBSIColumns == null || Redline.Core.Documents.Count == 0)
            {
                m_oBSIColumns = null;
                Redline.Core.FeatureManager["Markup.Hide"].Enabled = false;
                this.Enabled = false;
                return;
            }

            // The tab becomes usable only after the bound document's annotations have finished
            // loading.
            bool enabled = Redline.Core.AnnotationManager.GetLoadStatus(m_oBSIColumns.Document) == AnnotationManager.LoadStatus.Complete;
            Redline.Core.FeatureManager["Markup.Hide"].Enabled = enabled;
            this.Enabled = enabled;

            // The previous and next tools follow whether the view has a node in that direction.
            m_oPrevTool.Enabled = m_oTLView.PrevNode != null;
            m_oNextTool.Enabled = m_oTLView.NextNode != null;

            m_oWrapTool.Checked = m_oWrapMenu.Checked;

            // Column menu checkmarks are resynced with column visibility. Separators and items
            // without a column tag are skipped.
            foreach (ToolStripItem tsItem in m_mnuMenu.DropDownItems)
            {
                ToolStripMenuItem mItem = tsItem as ToolStripMenuItem;
                if (mItem == null)
                    continue;

                TLColumn col = mItem.Tag as TLColumn;
                if (col == null)
                    continue;

                mItem.Checked = col.Visible;
            }

            if (m_oExtender != null)
            {
                m_oExtender.RefreshDisplay();
            }

            this.Refresh();
        }


        public void SetColumnData(List<IColumnItem> pData)
        {
            // Called when the dialog is closed:

            Dictionary<string, TLColumn> dColumns = new Dictionary<string, TLColumn>();
            foreach (TLColumn col in m_oTLView.TLColumns)
            {
                dColumns[col.SerializationKey] = col;
            }
			
            // The order of pData becomes the display order. Visibility is applied directly to
            // columns present in the view, while keys with no column only reach the visibility
            // cache.
            m_listColumnOrder.Clear();
            for (int i = 0; i < pData.Count; i++)
            {
                IColumnItem item = pData[i];

                string key = item.Key;
                m_listColumnOrder.Add(key);

                bool bVisible = item.Visible;

                TLColumn colToChange;
                if (dColumns.TryGetValue(key, out colToChange))
                {
                    colToChange.Visible = bVisible;
                }
                else
                {
                    // It doesn't even exist in m_oTLView
                    SetColumnVisibleCache(key, bVisible);
                }
            }

            // The list is rebuilt so the new order and visibility take effect.
            RebuildMarkupList(m_oBSIColumns);
            Redline.Core.RefreshDisplay();
        }

        // Setting column properties (in the tree view)
        private void SetColumnWidthCache(string pKey, int pWidth)
        {
            // Keyed by serialization key, so a width survives while the column itself is absent.
            m_oColumnWidthCache[pKey] = pWidth;
        }

        // Get the column's width, for when the tree hasn't been loaded yet:
        private int GetColumnWidthCache(string pKey)
        {
            int width;
            if (m_oColumnWidthCache.TryGetValue(pKey, out width))
            {
                return width;
            }
            // An unknown key gives 100, the same default width SaveUserSettings starts from.
            return 100;
        }

        private void SetColumnVisibleCache(string pKey, bool pVisible)
        {
            m_oColumnVisibleCache[pKey] = pVisible;
        }

        // Get the column's visibility, when the tree hasn't been loaded:
        public bool GetColumnVisibleCache(string pKey)
        {
            bool bVisible;
            if (m_oColumnVisibleCache.TryGetValue(pKey, out bVisible))
            {
                return bVisible;
            }
            // An unknown key counts as visible.
            return true;
        }

        public void RebuildColumnDropDown()
        {
            // Clearing first leaves exactly one entry per column after each rebuild. Each entry is
            // tagged with its column for tsi_oItem_Click and RefreshDisplay.
            m_mnuMenu.DropDownItems.Clear();

            foreach (TLColumn c in m_oTLView.TLColumns)
            {
                ToolStripMenuItem tItem = new ToolStripMenuItem(
                    c.Text,
                    null,
                    tsi_oItem_Click);
                tItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                tItem.Tag = c;
                tItem.Checked = c.Visible;

                m_mnuMenu.DropDownItems.Add(tItem);
            }
        }

        private void tsi_oItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            TLColumn column = item.Tag as TLColumn;

            // Hiding the active column first moves the active column to the first other visible
            // column.
            if (m_oTLView.ActiveColumn == column) // An unchecking of an item is attempted
            {
                // Are any other visible items? switch to the first one.
                foreach (TLColumn col in m_oTLView.TLColumns)
                {
                    if (col != column && col.Visible)
                    {
                        m_oTLView.ActiveColumn = col;
                        break;
                    }
                }
            }

            // If the active column could not be moved, this was an attempt to hide the last
            // visible column: nothing changes and an error is shown. Example: with only one column
            // visible and active, the loop finds no other column and the error appears.
            if (m_oTLView.ActiveColumn != column) // Sanity check.
            {
                // Otherwise visibility flips, locations are recomputed, and RefreshDisplayAll
                // resyncs the menu checkmarks.
                column.Visible = !column.Visible;
                m_oTLView.RebuildLocations(true);
                RefreshDisplayAll();
                return;
            }
            Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrAtLeastOneColumnMustBeVisible);
        }
        #endregion Column Width Cache
    }
}
