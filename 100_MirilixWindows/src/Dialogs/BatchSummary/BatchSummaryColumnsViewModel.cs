using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary;

/// <summary>
///   View model for CustomColumnsList column items in SummaryView
/// </summary>
public class BatchSummaryColumnsViewModel : ViewModel
{
    private bool _canUpdateColumnItemsChecked;
    private bool _allColumnsChecked;
    private bool _isColumnsEnabled;
    private bool _isShowEmptyColumnsEnabled;
    private bool _showEmptyColumns;

    public BatchSummaryColumnsViewModel()
    {
        ColumnItems = new RangeObservableCollection<BatchSummaryColumnItem>();
        // Bulk updates from the all-columns box and item changes are allowed by default.
        // AllColumnsChecked starts true even though the list is empty.
        CanUpdateAllColumnsChecked = true;
        _canUpdateColumnItemsChecked = true;
        _allColumnsChecked = true;
        _isColumnsEnabled = false;
    }

    /// <summary>
    ///   The column items shown in the list
    /// </summary>
    public RangeObservableCollection<BatchSummaryColumnItem> ColumnItems { get; set; }

    #region VM methods

    /// <summary>
    ///   Removes all columns
    /// </summary>
    public void Clear()
    {
        ColumnItems.Clear();
    }

    /// <summary>
    ///   Updates AllColumnsChecked property based on current column summary items
    /// </summary>
    /// <param name="pCanUpdateColumnItemsChecked">If TRUE, also updates the individual column items</param>
    public void UpdateAllColumnsChecked(bool pCanUpdateColumnItemsChecked = true)
    {
        // An empty list counts as not all checked. IsAllColumnsChecked, by contrast, reports true
        // when the list is empty.
        var tempCheck = ColumnItems.Count > 0;

        foreach (var ci in ColumnItems)
        {
            if (!ci.IsChecked)
            {
                tempCheck = false;
                break;
            }
        }

        // The flag only controls whether a write to AllColumnsChecked during this notification
        // reaches the items. The previous value is restored even if a handler throws.
        var tempCanUpdateColumnItemsChecked = _canUpdateColumnItemsChecked;
        try
        {
            _canUpdateColumnItemsChecked = pCanUpdateColumnItemsChecked;
            // The backing field is written directly, so the items' own check states are never
            // changed here.
            _allColumnsChecked = tempCheck;
            this.RaisePropertyChanged(nameof(AllColumnsChecked));
        }
        finally
        {
            _canUpdateColumnItemsChecked = tempCanUpdateColumnItemsChecked;
        }
    }

    /// <summary>
    ///   Re-orders columns based on the provided ordered config names list
    /// </summary>
    /// <param name="pConfigNames">Ordered list of configured names of the column items</param>
    public void OrderColumns(List<string> pConfigNames)
    {
        if (!pConfigNames.Any())
        {
            return;
        }

        // Moving items must not feed check changes back into AllColumnsChecked. The previous value
        // is restored in finally even if a move throws.
        var tempCanUpdateAllColumnsChecked = CanUpdateAllColumnsChecked;
        CanUpdateAllColumnsChecked = false;
        ColumnItems.SuspendNotification();

        try
        {
            // Named items are packed to the front in the given order. Unknown names are skipped,
            // and unnamed items keep their relative order after them. For example, A,B,C ordered
            // by C,X,A becomes C,A,B.
            var currentIndex = 0;
            foreach (var configName in pConfigNames)
            {
                // Only the first item with a given name is matched. A name listed twice moves that
                // same item again.
                var columnItem = ColumnItems.FirstOrDefault(ci => ci.Name == configName);
                if (columnItem != null)
                {
                    var oldIndex = ColumnItems.IndexOf(columnItem);
                    ColumnItems.Move(oldIndex, currentIndex++);
                }
            }
        }
        finally
        {
            CanUpdateAllColumnsChecked = tempCanUpdateAllColumnsChecked;
            ColumnItems.ResumeNotification();
        }
    }

    /// <summary>
    ///   Removes the columns at the provided indices
    /// </summary>
    /// <param name="pColumnIndices">The indices of the columns to remove</param>
    public void RemoveColumns(List<int> pColumnIndices)
    {
        if (!pColumnIndices.Any())
        {
            return;
        }

        var tempCanUpdateAllColumnsChecked = CanUpdateAllColumnsChecked;
        CanUpdateAllColumnsChecked = false;

        ColumnItems.SuspendNotification();
        try
        {
            foreach (var removeColIndex in pColumnIndices)
            {
                // The item's description is hidden before it leaves the list.
                ColumnItems[removeColIndex].ColumnDescription.Visible = false;
                ColumnItems.RemoveAt(removeColIndex);
            }
        }
        finally
        {
            CanUpdateAllColumnsChecked = tempCanUpdateAllColumnsChecked;
            ColumnItems.ResumeNotification();
        }
    }

    /// <summary>
    ///   Sets the columns to the provided BatchSummaryColumnItems
    /// </summary>
    /// <param name="pColumnItems">The BatchSummaryColumnItems to use to repopulate the columns</param>
    public void SetColumns(List<BatchSummaryColumnItem> pColumnItems)
    {
        // An empty list leaves the current columns untouched rather than clearing them; use Clear
        // for that.
        if (!pColumnItems.Any())
        {
            return;
        }

        var tempCanUpdateAllColumnsChecked = CanUpdateAllColumnsChecked;
        CanUpdateAllColumnsChecked = false;
        ColumnItems.SuspendNotification();

        try
        {
            ColumnItems.Clear();
            ColumnItems.AddRange(pColumnItems);
        }
        finally
        {
            CanUpdateAllColumnsChecked = tempCanUpdateAllColumnsChecked;
            ColumnItems.ResumeNotification();
        }
    }

    /// <summary>
    ///   Updates IsColumnsEnabled based on HasColumns
    /// </summary>
    public void UpdateColumnsEnabled()
    {
        IsColumnsEnabled = HasColumns;
    }

    /// <summary>
    ///   If the column options are enabled
    /// </summary>
    public bool IsColumnsEnabled
    {
        get => _isColumnsEnabled;
        set
        {
            if (_isColumnsEnabled != value)
            {
                _isColumnsEnabled = value;
                this.RaisePropertyChanged(nameof(IsColumnsEnabled));
            }
        }
    }
     
    /// <summary>
    ///   Is ShowEmptyColumns possible
    /// </summary>
    public bool IsShowEmptyColumnsEnabled
    {
        get => _isShowEmptyColumnsEnabled;
        set
        {
            if (_isShowEmptyColumnsEnabled != value)
            {
                _isShowEmptyColumnsEnabled = value;

                // Disabling the option forces ShowEmptyColumns off, and that change is raised
                // before this property's own notification.
                if (!value)
                {
                    ShowEmptyColumns = false;
                }

                this.RaisePropertyChanged(nameof(IsShowEmptyColumnsEnabled));
            }
        }
    }

    /// <summary>
    ///   Whether empty columns are shown
    /// </summary>
    public bool ShowEmptyColumns
    {
        get => _showEmptyColumns;
        set
        {
            if (_showEmptyColumns != value)
            {
                _showEmptyColumns = value;
                this.RaisePropertyChanged(nameof(ShowEmptyColumns));
            }
        }
    }

    /// <summary>
    /// Gets the checked state of each column, keyed by its name and type.
    /// Returns null if there are no columns.
    /// </summary>
    public Dictionary<Tuple<string, string>, bool> GetColumnStates()
    {
        if (!ColumnItems.Any())
        {
            return null;
        }

        var columnStates = new Dictionary<Tuple<string, string>, bool>();
        foreach (var item in ColumnItems)
        {
            // Keys compare by value. Two items with the same name and type share one entry, and
            // the last item wins.
            var key = new Tuple<string, string>(item.Name, item.Type);
            columnStates[key] = item.IsChecked;
        }

        return columnStates;
    }

    #endregion
    
    #region Helper properties

    /// <summary>
    ///   If only EMPTY column options are checked
    /// </summary>
    public bool IsOnlyEmptyColumnsSelected => !ColumnItems.Any(ci => ci.IsChecked && ci.Sample != CoreLoc.Translated.StrEmpty);

    /// <summary>
    ///   Whether all columns are checked
    /// </summary>
    public bool IsAllColumnsChecked
    {
        // This is true for an empty list.
        get { return ColumnItems.All(batchSummaryColumnItem => batchSummaryColumnItem.IsChecked); }
    }

    /// <summary>
    ///   If has any columns in column list
    /// </summary>
    public bool HasColumns
    {
        get { return ColumnItems.Any(); }
    }

    /// <summary>
    ///   Whether changes of the column items' IsChecked property may update AllColumnsChecked
    /// </summary>
    public bool CanUpdateAllColumnsChecked { get; set; }
    
    public bool AllColumnsChecked
    {
        get => _allColumnsChecked;
        set
        {
            if (_allColumnsChecked != value)
            {
                _allColumnsChecked = value;
                if (_canUpdateColumnItemsChecked)
                {
                    ColumnItems.SuspendNotification();

                    // This stops each item's change from coming back through
                    // ColumnItemIsCheckedUpdated while all items are being set.
                    CanUpdateAllColumnsChecked = false;
                    foreach (var item in ColumnItems)
                    {
                        item.IsChecked = value;
                    }
                    CanUpdateAllColumnsChecked = true;

                    ColumnItems.ResumeNotification();
                }

                this.RaisePropertyChanged(nameof(AllColumnsChecked));
            }
        }
    }

    #endregion

    #region Model helper functions

    /// <summary>
    /// Handler meant for each item's PropertyChanged. It only reacts to IsChecked and ignores
    /// senders of any other type.
    /// </summary>
    public void ColumnItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BatchSummaryColumnItem.IsChecked))
        {
            var colItem = sender as BatchSummaryColumnItem;
            if (colItem != null)
            {
                ColumnItemIsCheckedUpdated = colItem.IsChecked;
            }
        }
    }

    /// <summary>
    ///   Update AllColumnsChecked based on the current column check
    /// </summary>
    public bool ColumnItemIsCheckedUpdated
    {
        set
        {
            // While this is false, bulk operations are running and item changes do not affect
            // AllColumnsChecked.
            if (CanUpdateAllColumnsChecked)
            {
                if (AllColumnsChecked && !value)
                {
                    _allColumnsChecked = false;
                    this.RaisePropertyChanged(nameof(AllColumnsChecked));
                }
                else
                {
                    // A checked item sets the flag only when every item is now checked. Going
                    // through the setter is harmless here because all items already match.
                    AllColumnsChecked = value && IsAllColumnsChecked;
                }

                this.RaisePropertyChanged(nameof(ColumnItemIsCheckedUpdated));
            }
        }
    }

    #endregion
}
