using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// One level of the summary's sort: the column it sorts by and its direction. The first level
    /// cannot be removed.
    /// </summary>
    public class BatchSummarySortItem : ViewModel
    {
        private readonly BatchSummarySortViewModel _sortVm;
        private string _selectedSortChoice;
        private bool _isAscending;
        private bool _canRemove;

        public BatchSummarySortItem(BatchSummarySortViewModel pSortVm, string pSortChoice, bool pIsAscending, bool pCanRemove)
        {
            _sortVm = pSortVm;
            _selectedSortChoice = pSortChoice;
            _isAscending = pIsAscending;
            _canRemove = pCanRemove;
            RemoveCommand = new RelayCommand<object>(e => _sortVm.RemoveSortItem(this), e => CanRemove);
        }

        /// <summary>
        /// The column names this level can sort by
        /// </summary>
        public List<string> SortChoices => _sortVm.SortChoices;

        public string SelectedSortChoice
        {
            get => _selectedSortChoice;
            set
            {
                if (_selectedSortChoice != value)
                {
                    _selectedSortChoice = value;
                    RaisePropertyChanged(nameof(SelectedSortChoice));
                    _sortVm.SortItemChanged();
                }
            }
        }

        public bool IsAscending
        {
            get => _isAscending;
            set
            {
                if (_isAscending != value)
                {
                    _isAscending = value;
                    RaisePropertyChanged(nameof(IsAscending));
                    _sortVm.SortItemChanged();
                }
            }
        }

        public bool CanRemove
        {
            get => _canRemove;
            set
            {
                if (_canRemove != value)
                {
                    _canRemove = value;
                    RaisePropertyChanged(nameof(CanRemove));
                    RemoveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IBBCommand RemoveCommand { get; }
    }
}
