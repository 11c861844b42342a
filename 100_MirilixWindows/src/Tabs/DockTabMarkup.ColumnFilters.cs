/*
 * Drives the markup tab's tree-list selection and its per-column filter dropdowns. When the
 * selection changes, the chosen annotations are pushed into the active document: its selection,
 * group flags, zoom or jump, active counts and a view refresh. DisableEvents stops this handler
 * from running again inside its own updates. A header dropdown click builds a
 * FilterSelectorViewModel from the column's current filter and the sub-item values found in the
 * auto nodes, then shows it as a popup. The popup calls OnFilterDropDownSelection, which writes a
 * MarkupFilter into the document's MarkupTabFilterInfo, refreshes the filter manager and rebuilds
 * the list. The dropdown's state is kept across these calls in the _cachedFilterDropDown* fields,
 * _filterSelectorDropdown and _ignoreTLViewSelection.
 */
using Mirilix.Core.Application.Annotations.Measurements;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Documents;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Project;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Models;
using DradeZa.Columns;
using DradeZa.EventArgs;
using DradeZa.EventArgs.Args;
using Mirilix.Windows.Dialogs.Markup;
using Mirilix.Windows.Dialogs.Markup.Filter;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Support.Annotations.SlopeRun;
using Mirilix.Windows.Support.Dialogs.Properties;
using Mirilix.Windows.Tabs.Layers;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.Tabs.Properties;
using Mirilix.Windows.Tabs.Slopes;
using Mirilix.Windows.Tabs.TLViewFilterHelpers;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Markups;
using Mirilix.Windows.View.Splitter;
using Mirilix.Windows.ViewModels.Measurements.SlopeRun;
using Mirilix.Windows.XAML.ViewModels.Markup;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using SDF.FormDesigner.Export;
using Brushes = System.Drawing.Brushes;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabMarkup : DockTab
    {
        /// <summary>
        /// Copies a tree-list selection into the active document context: which annotations are
        /// selected, which are flagged as selected inside a group, and whether the view zooms to
        /// one annotation.
        /// </summary>
        void TLViewOnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
        {
            // The flag is set for the whole body, so selection changes raised by
            // UpdateSelectedNodes below, or by document updates, return here at once instead of
            // running this handler again.
            if (DisableEvents)
                return;

            // The finally block clears DisableEvents on every path, including the early return
            // when no document is active.
            try
            {
                DisableEvents = true;

                OnBeforeSelectedNodesChangedProcessed?.Invoke();

                var aDoc = Redline.Core.ActiveDocumentContext;
                if (aDoc == null)
                {
                    return;
                }
                var aAnnotations = new List<Annotation>();
                // Starts true and is ANDed once per annotation node, so it stays true only if
                // every annotation has a parent group and all share one AnnotationMarkup. An empty
                // selection forces it false. A non-empty selection with no annotation nodes leaves
                // it true.
                var bIsSingleGroup = true;
                AnnotationMarkup aGroupAnnotation = null;

                if (pNodes.Count == 0)
                {
                    bIsSingleGroup = false;
                }

                if (pNodes.Count == 1)
                {
                    // A single selected group header, one that has a GroupTag and is not an
                    // AutoNodes entry, is widened to its descendants. The nodes returned with
                    // false replace the contents of pNodes for the processing below. The nodes
                    // returned with true are pushed back into the view as selected.
                    if (pNodes[0].GroupTag != null && !TLView.AutoNodes.Contains(pNodes[0]))
                    {
                        var aNode = pNodes[0];
                        //  select child nodes
                        var aTmpNodes = TLView.GetChildNodesRecursive(aNode, false);
                        // This changes the caller's list in place.
                        pNodes.Clear();
                        pNodes.AddRange(aTmpNodes);

                        aTmpNodes = TLView.GetChildNodesRecursive(aNode, true);

                        //update group node
                        TLView.UpdateSelectedNodes(aTmpNodes, false);
                    }
                }

                aDoc.ActiveSubGroup.Clear();
                foreach (TLNode aNode in pNodes)
                {
                    if (aNode.Tag is Annotation aAnnotation)
                    {
                        aAnnotations.Add(aAnnotation);
                        var bIsGroupNode = false;
                        // Example: annotations A and B under group G, then C under group H. A sets
                        // aGroupAnnotation to G, B matches G, and C leaves bIsGroupNode false.
                        // bIsSingleGroup becomes false, so the document's in-group flags are
                        // cleared.
                        if (aNode.Parent?.GroupTag != null)
                        {
                            var aMarkup = aNode.Parent.GroupTag as AnnotationMarkup;
                            if (aGroupAnnotation == null)
                            {
                                aGroupAnnotation = aMarkup;
                                bIsGroupNode = true;
                            }
                            else if (aGroupAnnotation == aMarkup)
                            {
                                bIsGroupNode = true;
                            }
                        }

                        bIsSingleGroup &= bIsGroupNode;
                    }
                }

                // Zoom-fit or jump happens only when exactly one annotation is selected and
                // _ignoreTLViewSelection is not set. The Closed handler of the filter dropdown
                // resets that flag.
                if (aAnnotations.Count == 1 && !_ignoreTLViewSelection)
                {
                    if (APreferences.Keg.MarkupTabZoomFit)
                    {
                        aDoc.ZoomFitMarkup(aAnnotations[0]);
                    }
                    else
                    {
                        aDoc.JumpToMarkup(aAnnotations[0]);
                    }
                }

                // Every annotation reachable from AutoNodes, searched depth-first, loses its
                // selected-in-group flag first. This stops stale flags from surviving when the
                // selection moves away from a group.
                var aClearList = new List<Annotation>();
                TLView.AutoNodes.Apply(pNode => AddToAnotationList(pNode, aClearList));
                ClearSelectionFlag(aClearList);

                // In-group flags are rebuilt only for a single-group selection. Any other
                // selection leaves the document with none.
                if (bIsSingleGroup)
                {
                    aDoc.ClearSelectedInGroupAnnotations();
                    foreach (Annotation aAnnotation in aAnnotations)
                    {
                        aDoc.AddSelectedInGroupAnnotation(aAnnotation);
                    }
                }
                else
                {
                    aDoc.ClearSelectedInGroupAnnotations();
                }
                // During a phantom text edit the document's annotation selection is left as it is,
                // although group flags and active counts are still updated.
                if (!IsPhantomTextEdit)
                    aDoc.SelectAnnotations(aAnnotations);

                // Each count measurement in the selection is made active separately, so selecting
                // several counts activates each of them.
                foreach (Annotation aAnnotation in aAnnotations)
                {
                    if (aAnnotation is AnnotationMeasureCount)
                    {
                        aDoc.SetActiveCounts(aAnnotation);
                    }
                }

                // An open rich text popup is closed on every selection change that gets this far.
                if (Mirilix.Windows.Support.Annotations.RichText.DialogRichTextPopup.RichTextPopupVisible)
                {
                    DialogRichTextPopup.ClosePopup();
                }

                DeselectSpaces();
                // Redraws with the Fast and Overlay flags after all selection state has been
                // updated.
                Redline.Core.DoViewRefresh(aDoc.Document, GraphicsUtil.RefreshFlags.Fast | GraphicsUtil.RefreshFlags.Overlay);
            }
            finally
            {
                DisableEvents = false;
            }
        }

        /// <summary>
        /// Depth-first walk that adds the node's own annotation tag, if it has one, then recurses
        /// into every child. Nodes without an annotation are skipped, but their children are still
        /// visited.
        /// </summary>
        void AddToAnotationList(TLNode pNode, List<Annotation> pAnnotationsList)
        {
            var aAnnotation = pNode.Tag as Annotation;
            if (aAnnotation != null)
            {
                pAnnotationsList.Add(aAnnotation);
            }

            foreach (var aNode in pNode.Children)
            {
                AddToAnotationList(aNode, pAnnotationsList);
            }
        }

        /// <summary>
        /// Removes the selected-in-group flag from each given annotation. It does nothing when no
        /// document is active.
        /// </summary>
        void ClearSelectionFlag(List<Annotation> pAnnotations)
        {
            var aDoc = Redline.Core.ActiveDocumentContext;
            if (aDoc != null)
            {
                foreach (Annotation aAnnot in pAnnotations)
                {
                    aDoc.RemoveSelectedInGroupAnnotation(aAnnot);
                }
            }
        }

        /// <summary>
        /// Turns a sub-item into the value that filters compare and that dropdown entries carry.
        /// The order of the branches matters. The comments column under the rich-text preference
        /// and the slope and sequence columns are tested before the generic type checks. So
        /// sequence numbers become strings, while other number columns give numberItem.Value. A
        /// sub-item of any unmatched type yields null.
        /// </summary>
        internal object GetFilterObject(ATLSubItem pSubItem)
        {
            var aColumn = pSubItem.Column;
            object aResult = null;

            if (aColumn == ColumnComments && APreferences.Keg.MarkupTabUseRichText) // rich text
            {
                // With the rich-text preference on, the comments sub-item is expected to be a
                // TLSubItemRichTextbox.
                aResult = (pSubItem as TLSubItemRichTextbox).Text;
            }
            else if (aColumn == ColumnSlope && pSubItem is TLSubItemSlope aSlopeItem)
            {
                aResult = new SlopeValue(aSlopeItem.Slope, aSlopeItem.PitchRun, aSlopeItem.SlopeType);
            }// Sequence has its own solution to number comparison
            else if (aColumn == ColumnSequence && pSubItem is TLSubItemNumber)
            {
                // Conver number to string so it compares fine for ">" and "<"
                aResult = (pSubItem as TLSubItemNumber).ToString();
            }
            else if (pSubItem is TLSubItemTextbox)
            {
                aResult = (pSubItem as TLSubItemTextbox).Text;
            }
            else if (pSubItem is TLSubItemLayer)
            {
                // A layer item without an OCGroup yields null, which the dropdown treats as blank.
                aResult = (pSubItem as TLSubItemLayer).OCGroup?.ToString();
            }
            else if (pSubItem is TLSubItemCheckbox)
            {
                aResult = (pSubItem as TLSubItemCheckbox).Checked;
            }
            else if (pSubItem is TLStatusHistoryCombobox)
            {
                aResult = (pSubItem as TLStatusHistoryCombobox).StateLatest;
            }
            else if (pSubItem is TLSubItemDate)
            {
                aResult = (pSubItem as TLSubItemDate).DateTime;
            }
            else if (pSubItem is TLSubItemColor)
            {
                // Colours are converted with ToBBColor, so they compare in that type rather than
                // as System.Drawing colours.
                aResult = (pSubItem as TLSubItemColor).Color.ToBBColor();
            }
            else if (pSubItem is TLSubItemMeasure)
            {
                aResult = CreateDecimalValue(pSubItem as TLSubItemMeasure);
            }
            else if (pSubItem is TLSubItemNumber numberItem)
            {
                aResult = numberItem.Value;
            }
            else if (pSubItem is TLSubItemCombobox subItemCombobox)
            {
                // A combo that allows custom text reports what was typed; otherwise it reports the
                // selected item. A missing value becomes an empty string rather than null.
                var comboHasCustomValue = subItemCombobox.AllowCustomText;
                var comboItem = comboHasCustomValue ? subItemCombobox.Text : (pSubItem as TLSubItemCombobox).SelectedItem;
                aResult = comboItem == null ? string.Empty : comboItem.ToString();
            }
            else if (pSubItem is TLSubItemComboboxLazy subItemComboboxLazy)
            {
                // The lazy combo uses ItemValue for the same choice, and null again becomes an
                // empty string.
                var comboHasCustomValue = subItemComboboxLazy.AllowCustomText;
                var comboItem = (pSubItem as TLSubItemComboboxLazy);
                var itemObject = comboHasCustomValue ? subItemComboboxLazy.Text : comboItem.ItemValue;
                aResult = itemObject?.ToString() ?? string.Empty;
            }

            return aResult;
        }

        /// <summary>
        /// Opens the filter dropdown for a column header button. It offers date presets for date
        /// columns and one entry per distinct value for other columns, with entries preselected
        /// from the column's current basic filter.
        /// </summary>
        void TLViewOnDropDownButtonClick(TLColumn pColumn, int pIndex)
        {
            // Treats a click on the same column within 0.75 s of a close as the click that closed
            // the dropdown. It returns without reopening and resets the timestamp to MinValue, so
            // the next click opens it. Example: closed at t, clicked at t+0.5 s, nothing opens;
            // clicked again at t+1 s, the elapsed time from MinValue is huge, so the dropdown
            // opens.
            if (_cachedFilterDropDownColumn == pColumn)
            {
                // This means the Filter drop down is currently sown ->
                // so lets hide it instead of showing a new one behind
                if ((DateTime.Now - _cachedFilterDropDownClosedAt).TotalSeconds < 0.75)
                {
                    // ensure it fails if tried too soon
                    _cachedFilterDropDownClosedAt = DateTime.MinValue;
                    return;
                }
            }

            if (_documentContext != null)
            {
                // A HashSet, so duplicate sub-items gathered by ConstructColumnFilters from
                // several nodes are kept once, as ATLSubItem equality decides.
                ICollection<ATLSubItem> aSubItemList = new HashSet<ATLSubItem>();
                var aFilter = GetMarkupFilterInfo(_documentContext)?.GetFilter3(pColumn);
                // The second argument is true only when the column already has a non-basic
                // (custom) filter. A missing filter gives false.
                var aPopupVM = new FilterSelectorViewModel(pColumn.SerializationKey, aFilter?.IsBasic == false, OnFilterDropDownSelection);

                #region create availble predefined filters

                // A column counts as a date column by the key "Date" or "Creation Date", or as a
                // user-defined column of date type. Such a column gets preset ranges instead of
                // value entries.
                var aCreateDateFilter = pColumn.Key == "Date" || pColumn.Key == "Creation Date" ||
                                        pColumn is TLColumnUserDefined aDateCol && aDateCol.ColumnItem.Type == BSIColumnItem.BSIColumnItemType.BSIColumTypeDate;
                if (aCreateDateFilter)
                {
                    var aCustomDatetime = default(DateTime?);
                    var aDateRange = FilterCondition.DateRangeEnum.Blank;
                    // Only a basic filter is read back. The first OR condition of its first AND
                    // condition holds either a custom DateTime or a DateRangeEnum preset.
                    if (aFilter != null && aFilter.IsBasic)
                    { 
                        // get custom date or date range
                        var aDateRangeObject = aFilter.AndConditions[0].OrConditions[0].Value;
                        if (aDateRangeObject is DateTime aDateFilter)
                        {
                            aCustomDatetime = aDateFilter;
                        }

                        var aDateRangeObjects = aFilter.AndConditions[0].OrConditions[0].Value;
                        if (aDateRangeObjects is FilterCondition.DateRangeEnum aDateFilter1)
                        {
                            aDateRange = aDateFilter1;
                        }
                    }

                    var aUdCol = pColumn as TLColumnUserDefined;
                    if (aUdCol != null && aUdCol.ColumnItem.Type == BSIColumnItem.BSIColumnItemType.BSIColumTypeDate)
                    {
                        // The Blank option is offered only for user-defined date columns. It is
                        // marked selected when the stored custom date equals DateTime.MinValue.
                        aPopupVM.AvailableFilters.Add(new DateRangeFilterViewModel(FilterCondition.DateRangeEnum.Blank, aCustomDatetime == DateTime.MinValue));
                    }

                    aPopupVM.AvailableFilters.Add(new DateRangeFilterViewModel(FilterCondition.DateRangeEnum.Today, aDateRange == FilterCondition.DateRangeEnum.Today));
                    aPopupVM.AvailableFilters.Add(new DateRangeFilterViewModel(FilterCondition.DateRangeEnum.Yesterday, aDateRange == FilterCondition.DateRangeEnum.Yesterday));
                    aPopupVM.AvailableFilters.Add(new DateRangeFilterViewModel(FilterCondition.DateRangeEnum.LastWeek, aDateRange == FilterCondition.DateRangeEnum.LastWeek));
                    aPopupVM.AvailableFilters.Add(new DateRangeFilterViewModel(FilterCondition.DateRangeEnum.LastTwoWeeks, aDateRange == FilterCondition.DateRangeEnum.LastTwoWeeks));
                    aPopupVM.AvailableFilters.Add(new DateRangeFilterViewModel(FilterCondition.DateRangeEnum.LastMonth, aDateRange == FilterCondition.DateRangeEnum.LastMonth));
                    // Only one date range can be picked at a time, and the popup also offers a
                    // custom filter option.
                    aPopupVM.TreatAsRadioButton = true;
                    aPopupVM.EnableCustomOption = true;
                } // not a date column
                else
                {
                    // For a basic filter, the OR conditions of its first AND group drive
                    // preselection of slope entries and the fallback entries below. Otherwise this
                    // is null.
                    var aBasicFitlers = aFilter?.IsBasic == true ? aFilter.AndConditions[0].OrConditions.AsEnumerable() : null;

                    // Fills aSubItemList for this column and adds slope entries straight into
                    // AvailableFilters, ahead of the sorted value entries.
                    TLView.AutoNodes.Apply(n => ConstructColumnFilters(aPopupVM.AvailableFilters, n, pColumn, aBasicFitlers));

                    var aZeroSubItems = new List<FilterViewModel>();
                    var aList = new List<ATLSubItem>(aSubItemList);
                    // Sorted by ATLSubItem's own ordering and cached while the dropdown is open.
                    // The Closed handler clears the cache.
                    aList.Sort();
                    _cachedFilterDropDownSubItems = aList;

                    // start with null index, since we do not have a -1 equivalent for index
                    int? aBlankIndex = default(int?);

                    foreach (var aSubItem in aList) // NOTE ColumnUDSpace does not have subitems.
                    {
                        var aFilterObject = GetFilterObject(aSubItem);
                        var aVm = FilterSelectorHelpers.GenerateViewModelFromTLSubItem(aPopupVM, aSubItem, aFilterObject);

                        if (FilterCondition.IsFilterValueBlank(aFilterObject))
                        {
                            // take note of the blank index
                            aBlankIndex = aPopupVM.AvailableFilters.Count;
                        }
                        else if (FilterLabelFactory.IsZeroSubItem(aSubItem))
                        {
                            // Store until the end
                            aZeroSubItems.Add(aVm);
                        }

                        // selected?
                        if (aFilter != null && aFilter.IsBasic && !aFilter.Filter(aFilterObject))
                        {
                            aVm.IsSelected = true;
                        }

                        aPopupVM.AvailableFilters.Add(aVm);
                    }

                    // if blank is used, move it to first position
                    if (aBlankIndex > -1)
                    {
                        aPopupVM.AvailableFilters.Move(aBlankIndex.GetValueOrDefault(), 0);
                        aPopupVM.AvailableFilters.RemoveRange(aZeroSubItems);
                    }

                    if (aBasicFitlers != null)
                    {
                        // when there are no subitems for this column,
                        // lets construct filters from the BF
                        foreach (var item in aBasicFitlers.Where(x => aSubItemList.Count == 0 && x.Value is string))
                        {
                            var aVm = FilterSelectorHelpers.GenerateViewModelFromFilter(aPopupVM, pColumn, item);
                            aVm.IsSelected = true;
                            aPopupVM.AvailableFilters.Add(aVm);
                        }
                    }
                }

                #endregion

                // Remembers the column so the 0.75 s toggle check above can tell it is the same
                // header.
                _cachedFilterDropDownColumn = pColumn;
                var width = pColumn.Width;
                // The popup is anchored at the column's left edge, just below the filter header
                // row, and matches the column's width.
                var location = new Point(pColumn.X, TLView.FilterHeight);
                var cursor = Cursor;

                try
                {
                    // The wait cursor is shown only while the popup is being created. The finally
                    // block restores the previous cursor even if ShowPopup throws.
                    Cursor = Cursors.WaitCursor;

                    _filterSelectorDropdown = FilterSelectorFormsDropDown.ShowPopup(TLView, location, width, aPopupVM);
                    // Resets the shared dropdown state on every close. Only a close raised with
                    // TLView as sender stamps _cachedFilterDropDownClosedAt, which sets up the
                    // toggle check at the top.
                    _filterSelectorDropdown.Closed += (sender, args) =>
                    {
                        _cachedFilterDropDownColumn = null;
                        _filterSelectorDropdown = null;
                        _cachedFilterDropDownSubItems = null;
                        _ignoreTLViewSelection = false;

                        // The filter column header button ensures no DropDownClosing events when it is clicked ('sender' will be TLView in this case).
                        if (sender is TLView)
                        {
                            _cachedFilterDropDownClosedAt = DateTime.Now;
                        }
                    };
                }
                finally
                {
                    Cursor = cursor;
                }

                // Internal helpers
                void ConstructColumnFilters(RangeObservableCollection<FilterViewModel> pAvailableFilters, TLNode pNode, TLColumn pColumn, IEnumerable<FilterCondition> pBasicFilters)
                {
                    // Collects every sub-item of the node that belongs to pColumn into
                    // aSubItemList, which the enclosing method captures.
                    foreach (var pSubItem in pNode.SubItems)
                    {
                        if (pSubItem.Column == pColumn)
                        {
                            aSubItemList.Add(pSubItem as ATLSubItem);
                        }
                    }

                    var aSlopeColumn = pColumn as TLColumnSlope;

                    // For slope columns with a valid slope result, a new sub-item is created from
                    // the existing one's slope, pitch run and type. Its view model goes into the
                    // list directly, and the item is also added to aSubItemList.
                    if (aSlopeColumn != null)
                    {
                        if (pNode.Tag is MeasurementResultsSlope aSlopeResult)
                        {
                            if (aSlopeResult.IsValid)
                            {
                                var aItem = pColumn.SubItems[pNode];
                                var aGeneratedItem = pColumn.CreateSubItem(pNode, ((TLSubItemSlope)aItem).Slope, ((TLSubItemSlope)aItem).PitchRun,
                                    ((TLSubItemSlope)aItem).SlopeType);

                                var aVm = FilterSelectorHelpers.GenerateViewModelFromTLSubItem(aPopupVM, aGeneratedItem);
                                pAvailableFilters.Add(aVm);

                                if (pBasicFilters != null)
                                {
                                    foreach (var item in pBasicFilters)
                                    {
                                        // Decimal tests compare the slope's numeric value with
                                        // SlopeDecimalEquals. Any other test matches the slope
                                        // type's name as a string.
                                        if (item.TestsForDecimal())
                                        {
                                            if (SlopeDecimalEquals(item.Value, ((SlopeValue)(aVm.FilterValue)).Value))
                                            {
                                                aVm.IsSelected = true;
                                            }
                                        }
                                        else
                                        {
                                            if (TestForString(((SlopeValue)aVm.FilterValue).Type.ToString(), item))
                                            {
                                                aVm.IsSelected = true;
                                            }
                                        }
                                    }
                                }

                                aSubItemList.Add((ATLSubItem)aGeneratedItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback method from filter popup windows' callback.
        /// </summary>
        /// <param name="pSender"></param>
        /// <param name="pSelectionType"></param>
        void OnFilterDropDownSelection(FilterSelectorViewModel pSender, FilterSelection pSelectionType)
        {
            // Applies a popup result to the column's filter. Custom opens a modal dialog, ClearAll
            // removes the filter, and any other selection rebuilds the filter from the checked
            // entries. Every path except a cancelled custom dialog ends by rebuilding the markup
            // list.
            MarkupTabFilterInfo aInfo = GetMarkupFilterInfo(_documentContext);
            // The column is found by the SerializationKey that the view model was created with.
            var aColumn = TLView.TLColumns.FirstOrDefault(c => c.SerializationKey == pSender.ColumnKey);

            if (pSelectionType == FilterSelection.Custom)
            {
                var aFilter = aInfo.GetFilter3(aColumn);
                MarkupFilter aNewFilter = null;

                var aPopup = new DialogCustomFilterViewModel(aFilter, pSender.AvailableFilters, aColumn);
                // The dropdown is closed before the modal dialog opens, so both are never shown at
                // once.
                _filterSelectorDropdown?.Close();
                _filterSelectorDropdown = null;
                if (aPopup.DialogService.ShowModal(aPopup, this) == BBDialogResult.OK)
                {
                    aNewFilter = aPopup.Filter;
                }

                // A cancelled dialog, or one that returns no filter, returns before the list
                // rebuild at the end.
                if (aNewFilter != null)
                {
                    aInfo.ColumnsFiltered[aColumn] = true;

                    aInfo.SetFilter3(aColumn, aNewFilter);
                    _filterManager.Refresh();

                    if (aColumn is TLColumnUserDefined)
                    {
                        Analytics.EventTrack(AnalyticsCategory.Markup, "FilterAppliedColumn", "UserDefinedColumn");
                    }
                    else
                    {
                        Analytics.EventTrack(AnalyticsCategory.Markup, "FilterAppliedColumn", aColumn.SerializationKey);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (pSelectionType == FilterSelection.ClearAll)
            {
                // Clears only when the column is recorded as filtered. An unknown or unfiltered
                // column changes nothing, but the list is still rebuilt.
                if (aInfo.ColumnsFiltered.TryGetValue(aColumn, out var aIsColumnFiltered))
                {
                    if (aIsColumnFiltered)
                    {
                        aInfo.ColumnsFiltered[aColumn] = false;
                        aInfo.SetFilter3(aColumn, null);
                        _filterManager.Refresh();
                    }
                }
            }
            else
            {
                var aSelected = pSender.GetSelectedFilters();
                var aExistingFilter = aInfo.GetFilter3(aColumn);

                // Unchecking every entry removes an existing filter. With no existing filter and
                // nothing checked, nothing changes.
                if (aExistingFilter != null && !aSelected.Any())
                {
                    aInfo.ColumnsFiltered[aColumn] = false;
                    aInfo.SetFilter3(aColumn, null);
                    _filterManager.Refresh();
                }
                else if (aSelected.Any())
                {
                    // A new filter is created and marked as filtered. An existing filter keeps its
                    // flag, and its AND conditions are cleared so the new selection replaces the
                    // old rather than adding to it.
                    if (aExistingFilter == null)
                    {
                        aInfo.ColumnsFiltered[aColumn] = true;
                        aExistingFilter = new MarkupFilter();
                    }
                    else
                    {
                        aExistingFilter.AndConditions.Clear();
                    }

                    // All checked entries go into one FilterAndCondition as Equal conditions, so
                    // the filter ends with a single AND group built from this selection.
                    var aAndCondition = new FilterAndCondition();
                    foreach (var item in aSelected)
                    {
                        if (item is DateRangeFilterViewModel aDateFilter)
                        {
                            aAndCondition.AddCondition(aDateFilter.BuildFilterCondition());
                        }
                        else
                        {
                            // Sequence values are compared as strings, matching GetFilterObject.
                            // An empty string is kept as it is so that it still matches blank
                            // values.
                            if (aColumn.Key == "Sequence")
                            {
                                if (item.FilterValue is string && string.IsNullOrEmpty(item.FilterValue as string))
                                {
                                    aAndCondition.AddCondition(new FilterCondition(MarkupFilterTestEnum.Equal, item.FilterValue));
                                }
                                else
                                {
                                    // Without converting to string this will not work
                                    aAndCondition.AddCondition(new FilterCondition(MarkupFilterTestEnum.Equal, item.ToString()));
                                }
                            }
                            else
                            {
                                if (item is SlopeFilterViewModel aSlopeVM)
                                {
                                    aAndCondition.AddCondition(new FilterCondition(MarkupFilterTestEnum.Equal, aSlopeVM.FilterValue));
                                }
                                else if (item is NumberFilterViewModel aNumberVM)
                                {
                                    // Number entries are stored as nullable decimals, so they
                                    // compare with the decimal values that number sub-items
                                    // supply.
                                    var aValueAsDecimal = (decimal?)aNumberVM.FilterValue;
                                    aAndCondition.AddCondition(new FilterCondition(MarkupFilterTestEnum.Equal, aValueAsDecimal));
                                }
                                else
                                {
                                    aAndCondition.AddCondition(new FilterCondition(MarkupFilterTestEnum.Equal, item.FilterValue));
                                }
                            }
                        }
                    }

                    aExistingFilter.AddCondition(aAndCondition);
                    aInfo.SetFilter3(aColumn, aExistingFilter);
                    _filterManager.Refresh();

                    if (aColumn is TLColumnUserDefined)
                    {
                        Analytics.EventTrack(AnalyticsCategory.Markup, "FilterAppliedColumn", "UserDefinedColumn");
                    }
                    else
                    {
                        Analytics.EventTrack(AnalyticsCategory.Markup, "FilterAppliedColumn", _cachedFilterDropDownColumn.SerializationKey);
                    }
                }
            }

            // Rebuilds the list for the new filter state and refreshes the document view in the
            // callback.
            RebuildMarkupList(_documentContext, context =>
            {
                Redline.Core.DoViewRefresh(context.Document, GraphicsUtil.RefreshFlags.Fast | GraphicsUtil.RefreshFlags.Overlay);
            }, false);
        }

        /// <summary>
        /// Returns the header label data for the column's current filter. It returns null without a
        /// document context, and FilterLabelFactory receives a null filter when the column has
        /// none.
        /// </summary>
        public FilterLabels.IFilterLabel[] GetColumnFilterText(TLColumn pColumn)
        {
            if (_documentContext == null)
            {
                return null;
            }

            var aFilter = GetMarkupFilterInfo(_documentContext)?.GetFilter3(pColumn);
            return FilterLabelFactory.CreateLabels(pColumn, aFilter);
        }

        /// <summary>
        /// True only when a document context exists, filtering is enabled, the author column is
        /// filtered, and that filter rejects pAuthor. Under this tab's rule, a rejected value is
        /// one that was picked.
        /// </summary>
        public bool IsFilteredByAuthor(string pAuthor)
        {
            if (_documentContext == null)
            {
                return false;
            }

            MarkupTabFilterInfo aInfo = GetMarkupFilterInfo(_documentContext);
            if (!aInfo.FilteringEnabled)
            {
                return false;
            }

            if (!aInfo.IsColumnFiltered(ColumnAuthor))
            {
                return false;
            }

            return !aInfo.GetFilter3(ColumnAuthor).Filter(pAuthor);
        }

        /// <summary>
        /// Toggles a single-author filter. Both branches clear every column filter and drop the
        /// selected predefined filter first. Example: filter by author X, then toggle X again, and
        /// all filters are gone, including those on other columns. Toggling author Y instead
        /// replaces them with a filter on Y alone.
        /// </summary>
        public void FilterByAuthorToggle(string pAuthor)
        {
            if (_documentContext == null)
            {
                return;
            }

            MarkupTabFilterInfo aInfo = GetMarkupFilterInfo(_documentContext);

            if (IsFilteredByAuthor(pAuthor))
            {
                aInfo.Clear();
                _filterManager.SelectedFilter = null;
            }
            else
            {
                aInfo.Clear();
                _filterManager.SelectedFilter = null;
                // Marks the author column as filtered, sets a filter for pAuthor alone, turns
                // filtering on, and updates the header to match.
                aInfo.ColumnsFiltered[ColumnAuthor] = true;
                var aFilter = new MarkupFilter(pAuthor);
                aInfo.SetFilter3(ColumnAuthor, aFilter);
                aInfo.FilteringEnabled = true;
                UpdateFilterHeaderUI(aInfo);
            }
            // Rebuilds after either branch, and the callback tolerates a null context.
            RebuildMarkupList(_documentContext, context =>
            {
                Redline.Core.DoViewRefresh(context?.Document, GraphicsUtil.RefreshFlags.Fast | GraphicsUtil.RefreshFlags.Overlay);
            }, false);
        }
    }
}
