using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// View model of the summary's sort levels. The levels are kept in the configuration's sorts as
    /// column keys with their direction; there is always a first level while a column can be sorted.
    /// </summary>
    public class BatchSummarySortViewModel : ViewModel
    {
        private readonly BatchSummaryManager _batchSummaryManager;
        private readonly BatchSummaryViewModel _batchSummaryViewModel;

        public BatchSummarySortViewModel(BatchSummaryManager pBatchSummaryManager, BatchSummaryViewModel pBatchSummaryViewModel, int pFileCount,
                                         RangeObservableCollection<BatchSummaryFilterItem> pFilterItems)
        {
            _batchSummaryManager = pBatchSummaryManager;
            _batchSummaryViewModel = pBatchSummaryViewModel;
            SortItems = new ObservableCollection<BatchSummarySortItem>();
            AddSortCommand = new RelayCommand<object>(e => AddSortItem(), e => CanAddSort);

            // With no documents there are no columns to sort by.
            if (pFileCount > 0)
            {
                UpdateSortItemsFromConfig();
                UpdateSort(pFilterItems);
            }
        }

        public ObservableCollection<BatchSummarySortItem> SortItems { get; }

        public IBBCommand AddSortCommand { get; }

        /// <summary>
        /// The checked columns that hold data
        /// </summary>
        public List<string> SortChoices => _batchSummaryViewModel.SortChoices;

        /// <summary>
        /// A further level can be added while a sortable column is not sorted by yet
        /// </summary>
        public bool CanAddSort => SortChoices.Any(c => SortItems.All(s => s.SelectedSortChoice != c));

        public bool CanClearSorts => SortItems.Count > 0;

        /// <summary>
        /// Rebuilds the levels from the configuration's sorts; a sort whose column is not in the list
        /// is dropped.
        /// </summary>
        public void UpdateSortItemsFromConfig()
        {
            SortItems.Clear();
            foreach (Tuple<string, bool> sort in _batchSummaryManager.Configuration.Sorts)
            {
                var columnItem = _batchSummaryViewModel.BatchSummaryColumnsVM.ColumnItems.FirstOrDefault(ci => ci.ColumnDescription.Key == sort.Item1);
                if (columnItem != null && _batchSummaryViewModel.IsValidSort(columnItem.Name))
                {
                    SortItems.Add(new BatchSummarySortItem(this, columnItem.Name, sort.Item2, SortItems.Count > 0));
                }
            }
        }

        /// <summary>
        /// Drops the levels whose column can no longer be sorted by, gives the sort a first level
        /// when it has none and a column can be sorted, and stores the levels in the configuration.
        /// </summary>
        public void UpdateSort(RangeObservableCollection<BatchSummaryFilterItem> pFilterItems)
        {
            var invalidItems = SortItems.Where(s => !_batchSummaryViewModel.IsValidSort(s.SelectedSortChoice)).ToList();
            foreach (var item in invalidItems)
            {
                SortItems.Remove(item);
            }

            if (SortItems.Count == 0)
            {
                var choice = SortChoices.FirstOrDefault();
                if (choice != null)
                {
                    SortItems.Add(new BatchSummarySortItem(this, choice, true, false));
                }
            }

            UpdateCanRemove();
            UpdateConfig();

            if (invalidItems.Count > 0)
            {
                _batchSummaryViewModel.SortItemRemoved();
            }
        }

        public void MoveSortItemToTop(BatchSummarySortItem pSortItem)
        {
            var index = SortItems.IndexOf(pSortItem);
            if (index > 0)
            {
                SortItems.Move(index, 0);
                UpdateCanRemove();
                SortItemChanged();
            }
        }

        public void RemoveSortItem(BatchSummarySortItem pSortItem)
        {
            if (!pSortItem.CanRemove || !SortItems.Remove(pSortItem))
            {
                return;
            }

            UpdateCanRemove();
            UpdateConfig();
            AddSortCommand.RaiseCanExecuteChanged();
            _batchSummaryViewModel.SortItemRemoved();
        }

        public void SortItemChanged()
        {
            UpdateConfig();
            AddSortCommand.RaiseCanExecuteChanged();
            _batchSummaryViewModel.SortItemChanged();
        }

        private void AddSortItem()
        {
            var choice = SortChoices.FirstOrDefault(c => SortItems.All(s => s.SelectedSortChoice != c));
            if (choice == null)
            {
                return;
            }

            SortItems.Add(new BatchSummarySortItem(this, choice, true, SortItems.Count > 0));
            SortItemChanged();
        }

        private void UpdateCanRemove()
        {
            for (int i = 0; i < SortItems.Count; i++)
            {
                SortItems[i].CanRemove = i > 0;
            }
        }

        private void UpdateConfig()
        {
            _batchSummaryManager.Configuration.Sorts = SortItems.Where(s => !string.IsNullOrEmpty(s.SelectedSortChoice))
                                                                .Select(s => new Tuple<string, bool>(_batchSummaryViewModel.GetColumnKeyForSort(s.SelectedSortChoice), s.IsAscending))
                                                                .Where(t => !string.IsNullOrEmpty(t.Item1))
                                                                .ToList();
        }
    }
}
