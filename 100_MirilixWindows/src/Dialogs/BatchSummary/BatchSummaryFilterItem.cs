using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DradeZa.Annotations;
using Mirilix.Core.Application.BatchSummary;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary;

/// <summary>
///   One column of the summary's filter tab: the values it can be filtered by and the ones chosen.
///   "All" takes no filter; "Current" keeps the filter the column already has (from the markups
///   list or a loaded configuration).
/// </summary>
public class BatchSummaryFilterItem : ViewModel
{
    /// <summary>
    ///   One choice of the column's drop-down: the text shown and the value it filters by
    /// </summary>
    public class Filter
    {
        public Filter(string pFilterChoice, object pData)
        {
            FilterChoice = pFilterChoice;
            Data = pData;
        }

        public string FilterChoice { get; }

        public string TextField => FilterChoice;

        public object Data { get; }
    }

    public BatchSummaryFilterItem(MultiDocColumn pColumn, MarkupFilter pMarkupFilter, List<AnnotationMarkup> pSearchFilteredMarkups)
    {
        Column = pColumn;
        MarkupFilter = pMarkupFilter;
        IsDateColumn = pColumn.FilterData.Any(d => d is MarkupDateDataItem);
        Filters = new List<Filter>();
        SelectedFilterChoices = new ObservableCollection<object>();

        Filters.Add(new Filter(CoreLoc.Translated.AllColumnName, CoreLoc.Translated.AllColumnName));

        // The column's own filter, or the markups the list's search hides, can be kept as they are.
        bool hasCurrent = pMarkupFilter != null || (pSearchFilteredMarkups != null && pSearchFilteredMarkups.Count > 0);
        if (hasCurrent)
        {
            Filters.Add(new Filter(CoreLoc.Translated.CustomColumnName, CoreLoc.Translated.CustomColumnName));
        }

        if (IsDateColumn)
        {
            Filters.Add(new Filter(CoreLoc.Translated.StrToday, FilterCondition.DateRangeEnum.Today));
            foreach (var range in new[] { FilterCondition.DateRangeEnum.Past2Days, FilterCondition.DateRangeEnum.Past7Days, FilterCondition.DateRangeEnum.Past14Days, FilterCondition.DateRangeEnum.Past30Days })
            {
                Filters.Add(new Filter(string.Format(CoreLoc.Translated.StrPastXDays, (int)range), range));
            }
        }
        else
        {
            foreach (var data in pColumn.FilterData)
            {
                string text = data.GetDisplayString() ?? string.Empty;
                if (Filters.Any(f => f.FilterChoice == text))
                    continue;

                Filters.Add(new Filter(text, data.GetFilterObject()));
            }
        }

        SelectedFilterChoices.Add(hasCurrent && pMarkupFilter != null ? CoreLoc.Translated.CustomColumnName : CoreLoc.Translated.AllColumnName);
    }

    public MultiDocColumn Column { get; }

    public string Name => Column.ColumnDescription.Text;

    public MarkupListColumnType ColumnType => Column.ColumnDescription.ColumnType;

    /// <summary>
    ///   Date columns take one relative range; other columns any number of values
    /// </summary>
    public bool IsDateColumn { get; }

    public List<Filter> Filters { get; }

    public ObservableCollection<object> SelectedFilterChoices { get; }

    /// <summary>
    ///   The filter built from the choices, null for "All"
    /// </summary>
    public MarkupFilter MarkupFilter { get; set; }

    /// <summary>
    ///   Applies a change of the drop-down's selection: "All" and "Current" stand alone, a value
    ///   replaces them, and a date column keeps only its last range; an empty selection is "All".
    /// </summary>
    public void UpdateSelectedFilters(IList pAddedItems, IList pRemovedItems, object pBBMultiSelectComboBox, ref bool? pCachedTempDialogValue)
    {
        var selection = SelectedFilterChoices.ToList();

        if (pRemovedItems != null)
        {
            foreach (var item in pRemovedItems)
                selection.Remove(ChoiceOf(item));
        }

        if (pAddedItems != null)
        {
            foreach (var item in pAddedItems)
            {
                object choice = ChoiceOf(item);
                if (Equals(choice, CoreLoc.Translated.AllColumnName) || Equals(choice, CoreLoc.Translated.CustomColumnName) || IsDateColumn)
                {
                    selection.Clear();
                }
                else
                {
                    selection.Remove(CoreLoc.Translated.AllColumnName);
                    selection.Remove(CoreLoc.Translated.CustomColumnName);
                }

                if (!selection.Contains(choice))
                    selection.Add(choice);
            }
        }

        DoUpdateSelectedFilters(selection);
    }

    /// <summary>
    ///   Chooses the given choices that the column still offers; "All" when none is left.
    /// </summary>
    public void DoUpdateSelectedFilters(List<object> pChoices)
    {
        var choices = pChoices.Where(c => Filters.Any(f => Equals(f.FilterChoice, c) || Equals(f.Data, c))).ToList();
        if (choices.Count == 0)
            choices.Add(CoreLoc.Translated.AllColumnName);

        SelectedFilterChoices.Clear();
        foreach (var choice in choices)
            SelectedFilterChoices.Add(choice);

        RaisePropertyChanged(nameof(SelectedFilterChoices));
    }

    private static object ChoiceOf(object pItem)
    {
        return pItem is Filter filter ? filter.FilterChoice : pItem;
    }
}
