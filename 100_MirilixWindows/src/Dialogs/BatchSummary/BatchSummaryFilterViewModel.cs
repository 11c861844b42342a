/*
 * Keeps one filter item per batch summary column and turns the user's choices in those items into
 * the model's filter info. When there are documents, the constructor fills the list through
 * UpdateFilter and InitFilters. Each selection change goes through UpdateSelectedFilters:
 * UpdateMarkupFilters builds a fresh MarkupFilterInfo, the model filter is reapplied, and the tab
 * is marked invalid if every raw item ends up filtered out. UpdateConfig writes the toggle and
 * each column's filter back to the manager's configuration, and it is held off while UpdateFilter
 * copies the configuration into the toggle. A cache of chosen values, keyed by column name and
 * type, restores selections when the list is rebuilt, but only after a selection has been made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Mirilix.Core.Application.BatchSummary;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    public class BatchSummaryFilterViewModel : WindowViewModel
    {
        public RangeObservableCollection<BatchSummaryFilterItem> FilterItems { get; set; }

        /// <summary>
        /// Supplies the Model, the Configuration and the shared DockTabSearchFilteredMarkups list
        /// that every filter item is given.
        /// </summary>
        private readonly BatchSummaryManager _batchSummaryManager;

        /// <summary>
        /// False only while UpdateFilter copies the configuration's ShowUnselectedColumns into the
        /// property, so the PropertyChanged handler does not write that same value straight back.
        /// </summary>
        private bool _canUpdateConfig = true;
        private bool _canApplyMarkupFilterCache = false;	// We only want to re-apply the cache after a filter was chosen while the tab is open.

        /// <summary>
        /// Maps a column's name and type to a snapshot of its selected choices;
        /// UpdateMarkupFilterCache fills it and ApplyMarkupFilterCache reads it.
        /// </summary>
        private readonly Dictionary<Tuple<string, MarkupListColumnType>, List<object>> _markupFilterCache;

        #region Constructors

        public BatchSummaryFilterViewModel(BatchSummaryManager pBatchSummaryManager, int docCount)
        {
            _batchSummaryManager = pBatchSummaryManager;

            FilterItems = new RangeObservableCollection<BatchSummaryFilterItem>();
            // The handler reacts only to Add, Remove and Reset changes made through this
            // collection.
            FilterItems.CollectionChanged += Filteritems_CollectionChanged;

            _markupFilterCache = new Dictionary<Tuple<string, MarkupListColumnType>, List<object>>();

            PropertyChanged += BatchSummaryFilterViewModel_PropertyChanged;

            // Set on the field so no change event is raised; -1 makes UpdateSelectedFilters do
            // nothing until the view picks a column.
            _selectedFilterIndex = -1;

            // With no documents the list stays empty and the model is not touched.
            if (docCount > 0)
            {
                UpdateFilter();
            }
        }

        private void Filteritems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The cache is applied first so that restored choices are part of the filter info
                // that UpdateFilters then builds.
                ApplyMarkupFilterCache();
                UpdateFilters();
            }
        }

        #endregion

        #region Properties
        private bool _allowFilteringByUnselectedColumns;
        public bool AllowFilteringByUnselectedColumns
        {
            get { return _allowFilteringByUnselectedColumns; }
            set
            {
                if (_allowFilteringByUnselectedColumns != value)
                {
                    _allowFilteringByUnselectedColumns = value;
                    RaisePropertyChanged("AllowFilteringByUnselectedColumns");
                    // Rebuilding adds or drops hidden columns; turning the option off also clears
                    // the saved filters of hidden columns inside InitFilters.
                    InitFilters();
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool _isFilterAndSortTabValid;
        public bool IsFilterAndSortTabValid
        {
            get { return _isFilterAndSortTabValid; }
            set
            {
                if (_isFilterAndSortTabValid != value)
                {
                    _isFilterAndSortTabValid = value;
                    RaisePropertyChanged("IsFilterAndSortTabValid");
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private int _selectedFilterIndex;
        public int SelectedFilterIndex
        {
            get { return _selectedFilterIndex; }
            set
            {
                if (_selectedFilterIndex != value)
                {
                    _selectedFilterIndex = value;
                    RaisePropertyChanged("SelectedFilterIndex");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// One value is shared by all filter items and passed by ref, so whatever one item's call
        /// stores is seen by later calls on any item.
        /// </summary>
        private bool? _cachedTempDialogValue = null;
        public void UpdateSelectedFilters(IList pAddedItems, IList pRemovedItems, object pBBMultiSelectComboBox)
        {
            if (SelectedFilterIndex < 0)
            {
                return;
            }

            FilterItems[SelectedFilterIndex].UpdateSelectedFilters(pAddedItems, pRemovedItems, pBBMultiSelectComboBox, ref _cachedTempDialogValue);

            UpdateFilters();

            // From here on, any rebuild of the list reapplies the cached choices.
            _canApplyMarkupFilterCache = true;
        }

        internal void UpdateFilter()
        {
            InitFilters();

            // The previous value is saved and restored, not simply set back to true, so an outer
            // caller that had disabled updates stays disabled.
            bool oldCanUpdateConfig = _canUpdateConfig;
            try
            {
                _canUpdateConfig = false;

                // The setter rebuilds the list only if the value changes; its PropertyChanged
                // handler reaches UpdateConfig, which returns early here.
                AllowFilteringByUnselectedColumns = _batchSummaryManager.Configuration.ShowUnselectedColumns;
            }
            finally
            {
                _canUpdateConfig = oldCanUpdateConfig;

                // Sits in finally, so the shared list is cleared even if setting the property
                // throws.
                _batchSummaryManager.DockTabSearchFilteredMarkups.Clear();
            }
        }

        private void InitFilters()
        {
            if (FilterItems == null || _batchSummaryManager.Model == null)
            {
                return;
            }

            MarkupFilterInfo currentFilterInfo = _batchSummaryManager.Model.FilterInfo;

            // The collection will be repopulated serially, so we should suspend change notifications until the re-population is done.
            FilterItems.SuspendNotification();

            // Every call starts from an empty list, so items and their selections are rebuilt from
            // the model's current filter info.
            FilterItems.Clear();

            if (currentFilterInfo != null)
            {
                string currentColumn = string.Empty;
                foreach (MultiDocColumn multiDocColumn in _batchSummaryManager.Model.MultiDocumentColumns)
                {
                    currentColumn = multiDocColumn.ColumnDescription.Key;
                    // A column is listed when the toggle is on or its definition is visible; a
                    // missing definition counts as hidden.
                    MarkupListColumnDefinition colDefInfo = _batchSummaryManager.Model.Columns[currentColumn];
                    if (AllowFilteringByUnselectedColumns ||
                          (colDefInfo != null && colDefInfo.Visible))
                    {
                        // Each item starts from the column's current filter in the model and
                        // shares the manager's DockTabSearchFilteredMarkups list.
                        FilterItems.Add(new BatchSummaryFilterItem(multiDocColumn,
                                                currentFilterInfo.GetFilter3(multiDocColumn.ColumnDescription),
                                                _batchSummaryManager.DockTabSearchFilteredMarkups));
                    }
                    else
                    {
                        // This only happens after the "Allow filtering by unselected columns" option has been toggled off.
                        if (currentFilterInfo.ColumnsFiltered.ContainsKey(multiDocColumn.ColumnDescription))
                        {
                            currentFilterInfo.SetFilter3(multiDocColumn.ColumnDescription, null);
                        }
                    }
                }
            }

            FilterItems.ResumeNotification();
        }

        internal void UpdateFilters()
        {
            // The filter info must be rebuilt before ApplyFilter reads it from the model.
            UpdateMarkupFilters();

            // We should always force refresh, otherwise we may not have correctly computed filtered markups.
            _batchSummaryManager.Model.ApplyFilter(filterEnabled: true);

            // TrueForAll returns true for an empty list, so a model with no raw items also marks
            // the tab invalid.
            if (_batchSummaryManager.Model.RawItems.TrueForAll((i) => i.Filtered))
            {
                IsFilterAndSortTabValid = false;
                return;
            }

            IsFilterAndSortTabValid = true;
        }

        public void UpdateConfig()
        {
            if (!_canUpdateConfig)
            {
                return;
            }

            _batchSummaryManager.Configuration.ShowUnselectedColumns = AllowFilteringByUnselectedColumns;

            foreach (BatchSummaryFilterItem filterItem in FilterItems)
            {
                // Configuration entries are matched to items by column key using case-sensitive
                // string Equals.
                BatchSummaryColumnConfiguration config = _batchSummaryManager.Configuration.Columns.Find(c => c.Key.Equals(filterItem.Column.ColumnDescription.Key));

                // Only a column with a real filter gets a new entry, marked FilterOnly; an
                // unconfigured column whose filter is null is left out.
                if (config == null && filterItem.MarkupFilter != null)
                {
                    //  We have a new custom column, so automatically add it to the config.
                    MarkupListColumnDefinition colDef = filterItem.Column.ColumnDescription;
                    config = new BatchSummaryColumnConfiguration(colDef.Key, colDef.Text, colDef.ColumnType)
                    {
                        FilterOnly = true
                    };
                    _batchSummaryManager.Configuration.Columns.Add(config);
                }

                // A column with a null filter, meaning "All", clears any earlier saved filter.
                if (config != null)
                {
                    config.Filter = filterItem.MarkupFilter;
                }
            }
        }

        private void UpdateMarkupFilters()
        {
            // A new info object is built on every call and replaces the model's, so columns that
            // have no item lose any filter they had.
            MarkupFilterInfo newFilterInfo = new MarkupFilterInfo(FilterItems.Count);

            for (int j = 0; j < FilterItems.Count; ++j)
            {
                BatchSummaryFilterItem filterItem = FilterItems[j];
                List<BatchSummaryFilterItem.Filter> comboBoxItems = filterItem.Filters;

                // "All" was chosen, so reset everything.
                if (filterItem.SelectedFilterChoices.Contains(CoreLoc.Translated.AllColumnName))
                {
                    filterItem.MarkupFilter = null;
                    continue;
                }

                MarkupFilter markupFilter;

                // "Current" was chosen, no need to build anything here.
                if (filterItem.SelectedFilterChoices.Contains(CoreLoc.Translated.CustomColumnName))
                {
                    markupFilter = filterItem.MarkupFilter;

                    newFilterInfo.SetFilter3(filterItem.Column.ColumnDescription, filterItem.MarkupFilter);
                    newFilterInfo.ColumnsFiltered[filterItem.Column.ColumnDescription] = true;
                    continue;
                }

                FilterCondition condition;
                // A column is treated as a date column if any of its filter data items is a
                // MarkupDateDataItem.
                if (filterItem.Column.FilterData.Any(d => d is MarkupDateDataItem))	// Dates use ranges, not discrete values.
                {
                    if (filterItem.SelectedFilterChoices.Any())
                    {
                        // Only the first selected choice is used; the entry is found by its
                        // TextField, and its Data is cast to a DateRangeEnum.
                        string sel = filterItem.SelectedFilterChoices[0].ToString();
                        var matchingFilter = comboBoxItems.FirstOrDefault(f => f.TextField == sel);
                        var relativeRange = (FilterCondition.DateRangeEnum)matchingFilter.Data;
                        markupFilter = new MarkupFilter();
                        FilterAndCondition dateCondition = new FilterAndCondition();
                        // AllDates is tested with Equals and every other relative range with
                        // DateInRange.
                        var filterTestEnum = relativeRange == FilterCondition.DateRangeEnum.AllDates ? MarkupFilterTestEnum.Equals : MarkupFilterTestEnum.DateInRange;
                        dateCondition.AddCondition(new FilterCondition(filterTestEnum, relativeRange));
                        markupFilter.AddCondition(dateCondition);

                        newFilterInfo.SetFilter3(filterItem.Column.ColumnDescription, markupFilter);
                        newFilterInfo.ColumnsFiltered[filterItem.Column.ColumnDescription] = true;
                    }
                    else	// If nothing was selected, use an empty FilterAndCondition, which will be treated the same as if AllDates was selected.
                    {
                        markupFilter = new MarkupFilter();
                        FilterAndCondition dateCondition = new FilterAndCondition();
                        markupFilter.AddCondition(dateCondition);

                        newFilterInfo.SetFilter3(filterItem.Column.ColumnDescription, markupFilter);
                        newFilterInfo.ColumnsFiltered[filterItem.Column.ColumnDescription] = true;
                    }
                }
                else
                {
                    FilterAndCondition andCondition = new FilterAndCondition();
                    // Each selected entry, matched by its Data or by its FilterChoice, adds one
                    // Equals condition to the same FilterAndCondition; for example, choosing two
                    // values gives two conditions, while the "All" and "Custom" entries are
                    // skipped.
                    for (int i = 0; i < comboBoxItems.Count; ++i)
                    {
                        if (comboBoxItems[i].FilterChoice.Equals(CoreLoc.Translated.AllColumnName) || comboBoxItems[i].FilterChoice.Equals(CoreLoc.Translated.CustomColumnName))
                        {
                            continue;
                        }

                        if (filterItem.SelectedFilterChoices.Contains(comboBoxItems[i].Data) || filterItem.SelectedFilterChoices.Contains(comboBoxItems[i].FilterChoice))
                        {
                            // This effectively searches the markup list's filter data to find out what the distinct values are, then creates a
                            // FilterCondition using the value as the criteria. We don't strictly need to select from markup list filter data,
                            // all we need is the mapping of what filter choice (i.e. user-friendly display name) corresponds to what value, and
                            // use the value directly as the criteria for the condition.
                            AMarkupDataItem currItem = filterItem.Column.FilterData.Find(x => x.GetFilterObject().Equals(comboBoxItems[i].Data));
                            condition = new FilterCondition(MarkupFilterTestEnum.Equals, currItem.GetFilterObject());
                            andCondition.AddCondition(condition);
                        }
                    }

                    // If no entry was selected, the filter still holds the empty
                    // FilterAndCondition.
                    markupFilter = new MarkupFilter();
                    markupFilter.AddCondition(andCondition);

                    newFilterInfo.SetFilter3(filterItem.Column.ColumnDescription, markupFilter);
                    newFilterInfo.ColumnsFiltered[filterItem.Column.ColumnDescription] = true;
                }

                // The item keeps the filter it was given so that UpdateConfig can save it to the
                // configuration.
                filterItem.MarkupFilter = markupFilter;
            }

            _batchSummaryManager.Model.FilterInfo = newFilterInfo;
        }

        private void BatchSummaryFilterViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only toggling the unselected-columns option saves the configuration from here.
            if (e.PropertyName == "AllowFilteringByUnselectedColumns")
            {
                UpdateConfig();
            }
        }

        public void UpdateMarkupFilterCache(bool pClearCache)
        {
            // The cache is emptied on every call, so it only ever holds the items present at this
            // moment.
            _markupFilterCache.Clear();

            if (pClearCache)
            {
                // Clearing also turns off reapplying, until the next selection through
                // UpdateSelectedFilters.
                _canApplyMarkupFilterCache = false;
                return;
            }

            // If the filter tab isn't initialized, then there is nothing to do here.
            if (!FilterItems.Any())
            {
                return;
            }

            foreach (BatchSummaryFilterItem item in FilterItems)
            {
                // Items that share a name and column type share a key, so the later item's choices
                // overwrite the earlier one's.
                Tuple<string, MarkupListColumnType> key = new Tuple<string, MarkupListColumnType>(item.Name, item.ColumnType);
                // ToList takes a snapshot, so later changes to the item's selection do not alter
                // the cache.
                _markupFilterCache[key] = item.SelectedFilterChoices.ToList();
            }
        }

        public void ApplyMarkupFilterCache()
        {
            if (!_canApplyMarkupFilterCache)
            {
                return;
            }

            foreach (Tuple<string, MarkupListColumnType> key in _markupFilterCache.Keys)
            {
                // Cached keys with no matching item are skipped; if several items match, only the
                // first is updated.
                var choice = FilterItems.FirstOrDefault(i => i.Name.Equals(key.Item1) && i.ColumnType == key.Item2);
                choice?.DoUpdateSelectedFilters(_markupFilterCache[key]);
            }
        }
        #endregion
    }
}
