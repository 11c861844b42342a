/*
 * Backs a dialog that edits one column's markup-list filter as an ordered list of condition rows,
 * each joined to the next by an Or or an And link. A constructor turns the column into a key, and
 * the first read of FilterRules picks the rules, units and defaults for that key. LoadFilter then
 * turns the existing MarkupFilter into rows, setting the link flags so that rows in one
 * FilterAndCondition are chained by Or and the groups are chained by And. UpdateFilterGrouping
 * keeps the IsTopItem and IsBottomItem flags consistent with those links as rows are added or
 * removed. OnOkCanExecute checks that the rows can be parsed, and OnOkExecute walks the rows in
 * order and replaces Filter with a rebuilt MarkupFilter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations.Measurements;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using DradeZa.Columns;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Core.SharedUtilities;
using Mirilix.Framework.Tabs.Markup;
using TLColumn = Mirilix.Utilities.GUI.TreeListView.TLColumn;
namespace Mirilix.Windows.Dialogs.Markup.Filter;
public class DialogCustomFilterViewModel : WindowViewModel
{
    /// <summary>
    /// These keys stand in for user-defined columns, so CreateFilterRules chooses rules by the
    /// column's data kind rather than by its own key. The constructors write the same literal
    /// values.
    /// </summary>
    private const string KEY_USER_TEXT = "UserText";
    private const string KEY_USER_CHOICE = "UserChoice";
    private const string KEY_USER_DATE = "UserDate";
    private const string KEY_USER_NUMBER = "UserNumber";
    /// <summary>
    /// A collection built from the constructor's items and handed to every CustomFilterCondition
    /// row as the pool of values that can be picked.
    /// </summary>
    private readonly RangeObservableCollection<FilterViewModel> _filterValues;
    /// <summary>
    /// This is null when a user-defined column has a type outside the mapped ones. The null key
    /// reaches the default branch of CreateFilterRules, which offers only the fixed-value Equals
    /// and NotEquals rules.
    /// </summary>
    private readonly string _columnKey;
    /// <summary>
    /// When true, CreateFilterRules returns the editable text rules whatever the key is. Only the
    /// first constructor can set it, and it must be set before FilterRules is first read.
    /// </summary>
    private bool _forceStringRulesOnly;
    private List<ICustomFilterRule> _filterRules;
    private ObservableCollection<CustomFilterCondition> _items;
    private IBBCommand? _clearCommand;
    public override string Title { get; }
    public string TitleRule { get; private set; }
    public string TitleValue { get; private set; }
    public IBBCommand ClearCommand => _clearCommand ?? (_clearCommand = new RelayCommand<object>(OnClearExecute, null));
    /// <summary>
    /// The first read runs CreateFilterRules. As side effects, that also sets TitleRule,
    /// TitleValue, Units, DefaultUnit, SlopeTypeValues, DefaultPrecision and DefaultValue.
    /// LoadFilter builds at least one row through this property on every path, so both constructors
    /// fill those values in.
    /// </summary>
    public List<ICustomFilterRule> FilterRules => _filterRules ?? (_filterRules = CreateFilterRules());
    /// <summary>
    /// Created on first use with Items_CollectionChanged attached, so every later add, remove or
    /// clear updates the first row's remove flag.
    /// </summary>
    public ObservableCollection<CustomFilterCondition> Items => _items ?? (_items = CreateItems());
    public IEnumerable<MeasureUnit>? Units { get; private set; }
    public MeasureUnit? DefaultUnit { get; private set; }
    public List<CustomFilterSlopeTypeValue>? SlopeTypeValues { get; private set; }
    public APrecision? DefaultPrecision { get; private set; }
    public string? DefaultValue { get; private set; }
    /// <summary>
    /// True only while LoadFilter is building rows from an existing filter.
    /// </summary>
    public bool Loading { get; private set; }
    /// <summary>
    /// Holds the filter passed in until OK is executed. OnOkExecute then replaces it with a new
    /// MarkupFilter built from the rows, so callers read the result from here.
    /// </summary>
    internal MarkupFilter Filter { get; private set; }
    /// <summary>
    /// A user-defined column is mapped by the runtime type of its ColumnItem, and any other column
    /// keeps its own key. Filter must be assigned before LoadFilter runs, because LoadFilter reads
    /// it to build the initial rows.
    /// </summary>
    public DialogCustomFilterViewModel(MarkupFilter pFilter, RangeObservableCollection<FilterViewModel> pItems, TLColumn pColumn, bool pForceStringRulesOnly = false)
    {
        _forceStringRulesOnly = pForceStringRulesOnly;
        _filterValues = new RangeObservableCollection<FilterViewModel>(pItems);
        if (pColumn is TLColumnUserDefined tlColumnUserDefined)
        {
            _columnKey = tlColumnUserDefined.ColumnItem switch
            {
                BSIColumnItemText => "UserText",
                BSIColumnItemChoice => "UserChoice",
                BSIColumnItemDate => "UserDate",
                BSIColumnItemFormula or BSIColumnItemNumber => "UserNumber",
                _ => null,
            };
        }
        else
        {
            _columnKey = pColumn.Key;
        }
        Filter = pFilter;
        Title = CoreLoc.Translated.StrCustomFilter + " | " + pColumn.Text;
        LoadFilter();
    }
    /// <summary>
    /// This gives the same key mapping as the first constructor, but it is driven by the
    /// BSIColumnType enum of a column definition. _forceStringRulesOnly keeps its default of false,
    /// so the rule list always follows the key.
    /// </summary>
    public DialogCustomFilterViewModel(MarkupFilter pFilter, RangeObservableCollection<FilterViewModel> pItems, MarkupListColumnDefinition pColumn)
    {
        _filterValues = new RangeObservableCollection<FilterViewModel>(pItems);
        if (pColumn is MarkupListUserDefinedColumnDefinition markupListUserDefinedColumnDefinition)
        {
            _columnKey = ((markupListUserDefinedColumnDefinition.BSIColumnType == BSIColumnItem.BSIColumnItemType.Text) ? "UserText" : 
                ((markupListUserDefinedColumnDefinition.BSIColumnType == BSIColumnItem.BSIColumnItemType.Choice) ? "UserChoice" :
                    ((markupListUserDefinedColumnDefinition.BSIColumnType == BSIColumnItem.BSIColumnItemType.Date) ? "UserDate" :
                        ((markupListUserDefinedColumnDefinition.BSIColumnType == BSIColumnItem.BSIColumnItemType.Formula || markupListUserDefinedColumnDefinition.BSIColumnType == BSIColumnItem.BSIColumnItemType.Number) ? "UserNumber" : null))));
        }
        else
        {
            _columnKey = pColumn.Key;
        }
        Filter = pFilter;
        Title = CoreLoc.Translated.StrCustomFilter + " | " + pColumn.Text;
        LoadFilter();
    }
    /// <summary>
    /// Picks a FilterViewModel subtype from the runtime type of the data item, testing the types in
    /// the order written. Date and status-history items become text view models, and status history
    /// also passes StateLatest. Any other type falls back to a plain text view model. The measure
    /// and slope branches cast with 'as', so a filter object of another type arrives as null.
    /// </summary>
    public static FilterViewModel GenerateViewModelFromMarkupDataItem(AMarkupDataItem pDataItem)
    {
        if (pDataItem is MarkupNumberDataItem markupNumberDataItem)
        {
            return new NumberFilterViewModel(markupNumberDataItem.GetFilterObject(), markupNumberDataItem.GetCopyString(true, true), null, null, null, forceReadOnly: false);
        }
        if (pDataItem is MarkupMeasureDataItem markupMeasureDataItem)
        {
            DecimalValue pValue = markupMeasureDataItem.GetFilterObject() as DecimalValue;
            string pFilterDisplay = markupMeasureDataItem.GetFilterString();
            return new MeasurementFilterViewModel(pValue, pFilterDisplay, forceReadOnly: false);
        }
        if (pDataItem is MarkupSlopeDataItem markupSlopeDataItem)
        {
            return new SlopeFilterViewModel(markupSlopeDataItem.GetFilterObject() as SlopeValue, markupSlopeDataItem.GetCopyString(true, true), forceReadOnly: false);
        }
        if (pDataItem is MarkupTextDataItem markupTextDataItem)
        {
            return new TextFilterViewModel(markupTextDataItem.GetFilterObject(), null, markupTextDataItem.Multiline, forceReadOnly: false);
        }
        if (pDataItem is MarkupDateDataItem markupDateDataItem)
        {
            return new TextFilterViewModel(markupDateDataItem.GetFilterObject(), null, false, forceReadOnly: false);
        }
        if (pDataItem is MarkupColorDataItem markupColorDataItem)
        {
            return new ColorFilterViewModel(markupColorDataItem.GetFilterObject(), forceReadOnly: false);
        }
        if (pDataItem is MarkupCaptureDataItem markupCaptureDataItem)
        {
            return new ToggleFilterViewModel(markupCaptureDataItem.GetFilterObject(), ToggleFilterViewModel.ToggleType.Capture, false);
        }
        if (pDataItem is MarkupStatusHistoryDataItem markupStatusHistoryDataItem)
        {
            return new TextFilterViewModel(markupStatusHistoryDataItem.GetFilterObject(), markupStatusHistoryDataItem.StateLatest, false, forceReadOnly: false);
        }
        return new TextFilterViewModel(pDataItem.GetFilterObject(), null, false, false);
    }
    public void CreateCustomFilterConditionItem(CustomFilterCondition? pNewItem = null)
    {
        // LoadFilter passes in prefilled rows, while the Clear command and empty filters pass
        // nothing and get a fresh row bound to the current rules and value pool.
        CustomFilterCondition customFilterCondition = pNewItem ?? new CustomFilterCondition(this, FilterRules, _filterValues);
        Items.Add(customFilterCondition);
        // Any row added after the first is marked as a bottom item. Fuller grouping is left to
        // UpdateFilterGrouping.
        if (Items.Count > 1)
        {
            customFilterCondition.IsBottomItem = true;
        }
        // Whether OK is allowed depends on the set of rows, so the command is told to requery.
        OkCommand.RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Repairs links and grouping after a removal in one of three cases. If one row remains, it
    /// becomes a lone row with no links and no remove option. If the removed row was last, the new
    /// last row loses its links so OnOkExecute stops there. For example, removing C from A, B, C
    /// gives removedIndex 2, which equals the new count of 2, so B's flags are cleared. Otherwise
    /// the row that moved into the removed slot is regrouped against its new neighbours.
    /// </summary>
    public void RemoveCustomFilterConditionItem(CustomFilterCondition pItem)
    {
        int removedIndex = Items.IndexOf(pItem);
        Items.Remove(pItem);
        if (Items.Count == 1)
        {
            Items[0].IsRemoveEnabled = false;
            Items[0].IsAndChecked = null;
            Items[0].IsOrChecked = null;
            UpdateFilterGrouping(Items[0]);
        }
        else if (removedIndex == Items.Count)
        {
            CustomFilterCondition customFilterCondition = Items.Last();
            customFilterCondition.IsAndChecked = null;
            customFilterCondition.IsOrChecked = null;
        }
        else
        {
            UpdateFilterGrouping(Items[removedIndex]);
        }
        OkCommand.RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Marks runs of Or-linked rows so that only the first row is top and only the last is bottom.
    /// A row is top when it is first or the row before links with And, and it is not top when the
    /// row before links with Or. For example, for A(Or), B(And), C: A is top but not bottom, B is
    /// bottom but not top, and C is both. If the row before has neither link set, IsTopItem is left
    /// as it was.
    /// </summary>
    public void UpdateFilterGrouping(CustomFilterCondition pItem)
    {
        int itemIndex = Items.IndexOf(pItem);
        CustomFilterCondition previousCondition = Items.ElementAtOrDefault(itemIndex - 1);
        CustomFilterCondition nextCondition = Items.ElementAtOrDefault(itemIndex + 1);
        // A row with no neighbours is shown ungrouped, so both flags are cleared.
        if (previousCondition == null && nextCondition == null)
        {
            pItem.IsTopItem = false;
            pItem.IsBottomItem = false;
            return;
        }
        if (itemIndex == 0 || (previousCondition != null && previousCondition.IsAndChecked == true))
        {
            pItem.IsTopItem = true;
        }
        else if (previousCondition != null && previousCondition.IsOrChecked == true)
        {
            pItem.IsTopItem = false;
        }
        // The row's own link also sets the next row's top flag, so regrouping one row can change
        // its successor.
        if (pItem.IsOrChecked == true)
        {
            pItem.IsBottomItem = false;
            if (nextCondition != null)
            {
                nextCondition.IsTopItem = false;
            }
        }
        else
        {
            pItem.IsBottomItem = true;
            if (nextCondition != null)
            {
                nextCondition.IsTopItem = true;
            }
        }
    }
    /// <summary>
    /// Returns false at the first row that cannot be turned into a condition, and true otherwise.
    /// </summary>
    protected override bool OnOkCanExecute(object? arg)
    {
        foreach (CustomFilterCondition item in Items)
        {
            if (item.SelectedFilterRule is CustomFilterRuleDateRange customFilterRuleDateRange)
            {
                switch (customFilterRuleDateRange.Filter)
                {
                    // Only these four date rules need a concrete date. Relative ranges, Blank and
                    // HasDate have no case here, so the loop moves on to the next row.
                    case FilterCondition.DateRangeEnum.DateIs:
                    case FilterCondition.DateRangeEnum.DateIsNot:
                    case FilterCondition.DateRangeEnum.BeforeDate:
                    case FilterCondition.DateRangeEnum.AfterDate:
                        if (item.Date1 != null)
                        {
                            continue;
                        }
                        return false;
                }
            }
            else if (item.SelectedFilterRule is CustomFilterRule customFilterRule)
            {
                // Non-editable text rules select from the existing values rather than typed text,
                // so Equals and NotEquals need a selected value.
                if (customFilterRule.Type == CustomFilterControl.Text && !customFilterRule.IsEditable)
                {
                    if ((customFilterRule.Filter != MarkupFilterTestEnum.Equals && customFilterRule.Filter != MarkupFilterTestEnum.NotEquals) || item.SelectedFilterValue != null)
                    {
                        continue;
                    }
                    return false;
                }
                // For the numeric control types, only the four comparison rules read typed text.
                // Their input must be non-empty and parse with float.TryParse in the current
                // culture, because CreateFilterCondition parses it with float.Parse. Slope rules
                // and editable text rules are not checked here.
                if (customFilterRule.Type == CustomFilterControl.Measurement || customFilterRule.Type == CustomFilterControl.Number || customFilterRule.Type == CustomFilterControl.Target)
                {
                    switch (customFilterRule.Filter)
                    {
                        case MarkupFilterTestEnum.GreaterThan:
                        case MarkupFilterTestEnum.GreaterThanOrEqual:
                        case MarkupFilterTestEnum.LessThan:
                        case MarkupFilterTestEnum.LessThanOrEqual:
                            if (!(string.IsNullOrEmpty(item.InputValue) || !float.TryParse(item.InputValue, out var _)))
                            {
                                continue;
                            }
                            return false;
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Walks the rows from index 0. Each row starts a FilterAndCondition, and following rows are
    /// pulled into it for as long as the current row's IsOrChecked is true. The walk ends after a
    /// group whose last row has neither link set. For example, A(Or), B(And), C gives groups [A, B]
    /// and [C]. The walk relies on only the final row having both links empty, which LoadFilter and
    /// RemoveCustomFilterConditionItem keep.
    /// </summary>
    protected override void OnOkExecute(object? arg)
    {
        Filter = new MarkupFilter();
        int nextIndex = 0;
        while (true)
        {
            CustomFilterCondition customFilterCondition = Items[nextIndex++];
            FilterAndCondition pAndFilter = new FilterAndCondition();
            pAndFilter.AddCondition(CreateFilterCondition(customFilterCondition));
            while (customFilterCondition.IsOrChecked == true)
            {
                customFilterCondition = Items[nextIndex++];
                pAndFilter.AddCondition(CreateFilterCondition(customFilterCondition));
            }
            Filter.AddCondition(pAndFilter);
            if (!customFilterCondition.IsAndChecked.HasValue && !customFilterCondition.IsOrChecked.HasValue)
            {
                break;
            }
        }
        base.OnOkExecute(arg);
    }
    /// <summary>
    /// Turns one row into a FilterCondition. It returns null when the row's rule is neither a
    /// CustomFilterRule nor a CustomFilterRuleDateRange.
    /// </summary>
    private FilterCondition? CreateFilterCondition(CustomFilterCondition pCondition)
    {
        if (pCondition.SelectedFilterRule is CustomFilterRule customFilterRule)
        {
            // True for the comparison rules. Equals and NotEquals skip the typed-number branches
            // below and use the selected or typed value instead.
            bool flag = customFilterRule.Filter != MarkupFilterTestEnum.Equals && customFilterRule.Filter != MarkupFilterTestEnum.NotEquals;
            if (flag && customFilterRule.Type == CustomFilterControl.Number)
            {
                float numberValue = float.Parse(pCondition.InputValue);
                // Plain numbers use a precision of 0.
                return new FilterCondition(customFilterRule.Filter, new DecimalValue(numberValue, 0));
            }
            if (flag && customFilterRule.Type == CustomFilterControl.Target)
            {
                // Target values use DefaultPrecision, which CreateFilterRulesNumber sets to four
                // decimals before any Target rule exists.
                return new FilterCondition(customFilterRule.Filter, new DecimalValue(float.Parse(pCondition.InputValue), pCondition.SelectedUnit, DefaultPrecision!.Precision));
            }
            if (flag && customFilterRule.Type == CustomFilterControl.Measurement)
            {
                string inputValue = pCondition.InputValue;
                float measuredValue = float.Parse(inputValue);
                // Precision is taken from the digits typed after the separator. With '.' as the
                // separator, "12.345" splits into "12" and "345", giving a precision of 3, while
                // "12" gives 0.
                string[] array = inputValue.Split(NumberUtil.DecimalSeparator);
                int precision = ((array.Length > 1) ? array[1].Length : 0);
                return new FilterCondition(customFilterRule.Filter, new DecimalValue(measuredValue, pCondition.SelectedUnit, precision));
            }
            if (flag && customFilterRule.Type == CustomFilterControl.Slope)
            {
                return new FilterCondition(customFilterRule.Filter, new SlopeValue((float)pCondition.InputValueSlope, (float)pCondition.InputValuePitchRun, pCondition.SelectedSlopeType.Type));
            }
            object filterValue;
            // Editable rules prefer a value picked from the list and fall back to the typed text.
            if (pCondition.IsValueEditable)
            {
                object obj = pCondition.SelectedFilterValue?.FilterValue ?? ((object)pCondition.InputValue);
                string? text = obj?.ToString();
                // A value equal to the localized Blank label, after trimming, becomes an empty
                // string, so the condition matches items with no value.
                if (string.Equals(text != null ? text.Trim() : null, CoreLoc.Translated.FilterBlank))
                {
                    obj = string.Empty;
                }
                filterValue = obj;
            }
            else
            {
                // Non-editable rules have no typed input. OnOkCanExecute requires a selected value
                // for Equals and NotEquals.
                filterValue = pCondition.SelectedFilterValue.FilterValue;
            }
            return new FilterCondition(customFilterRule.Filter, filterValue);
        }
        if (!(pCondition.SelectedFilterRule is CustomFilterRuleDateRange customFilterRuleDateRange))
        {
            return null;
        }
        // Date rules become plain comparisons, with DateTime.MinValue standing for no date and
        // relative ranges stored as the enum value itself. LoadFilter maps each of these shapes
        // back to the same rule.
        return customFilterRuleDateRange.Filter switch
        {
            FilterCondition.DateRangeEnum.DateIs => new FilterCondition(MarkupFilterTestEnum.Equals, pCondition.Date1!.Value),
            FilterCondition.DateRangeEnum.DateIsNot => new FilterCondition(MarkupFilterTestEnum.NotEquals, pCondition.Date1!.Value),
            FilterCondition.DateRangeEnum.BeforeDate => new FilterCondition(MarkupFilterTestEnum.LessThanOrEqual, pCondition.Date1!.Value),
            FilterCondition.DateRangeEnum.AfterDate => new FilterCondition(MarkupFilterTestEnum.GreaterThanOrEqual, pCondition.Date1!.Value),
            FilterCondition.DateRangeEnum.Blank => new FilterCondition(MarkupFilterTestEnum.Equals, DateTime.MinValue),
            FilterCondition.DateRangeEnum.HasDate => new FilterCondition(MarkupFilterTestEnum.GreaterThan, DateTime.MinValue),
            _ => new FilterCondition(MarkupFilterTestEnum.GreaterThanOrEqual, customFilterRuleDateRange.Filter),
        };
    }
    /// <summary>
    /// Chooses the rule list from the column key, and on the way sets the units, default unit or
    /// slope types the value controls need. Text-like keys get editable text rules. Counts and user
    /// numbers get plain numbers, area and volume columns get Measurement, and length-like columns
    /// get Target. Date keys get date ranges, and any other key, including null, gets fixed-value
    /// text rules.
    /// </summary>
    private List<ICustomFilterRule> CreateFilterRules()
    {
        if (_forceStringRulesOnly)
        {
            return CreateFilterRulesText(true);
        }
        switch (_columnKey)
        {
            case "Label":
            case "Space":
            case "Units":
            case "Width":
            case "Author":
            case "Height":
            case "Legend":
            case "View3D":
            case "Comments":
            case "X_Center":
            case "Y_Center":
            case KEY_USER_TEXT:
            case "Page":
            case "Subject":
            case "X":
            case "Y":
                return CreateFilterRulesText(true);
            case "Count":
            case "Page Index":
            case KEY_USER_NUMBER:
                // Plain numbers offer no unit list, only a default unit taken from the first base
                // measure unit.
                DefaultUnit = MeasureUnitHelper.BaseMeasureUnits[0];
                return CreateFilterRulesNumber(CustomFilterControl.Number);
            case "Area":
            case "Wall Area":
                Units = MeasureUnitHelper.AreaMeasureUnits;
                DefaultUnit = MeasureUnitHelper.DefaultAreaUnit;
                return CreateFilterRulesNumber(CustomFilterControl.Measurement);
            case "Measurement":
                // Measurement columns can hold area, length or volume values, so the unit list is
                // all three joined in that order, with the area unit as the default.
                Units = Enumerable.Concat(Enumerable.Concat(MeasureUnitHelper.AreaMeasureUnits, MeasureUnitHelper.TargetMeasureUnits), MeasureUnitHelper.VolumeMeasureUnits);
                DefaultUnit = MeasureUnitHelper.DefaultAreaUnit;
                return CreateFilterRulesNumber(CustomFilterControl.Measurement);
            case "Length":
            case "Depth":
            case "RiseDrop":
            case "Measurement Height":
            case "Measurement Width":
                Units = MeasureUnitHelper.TargetMeasureUnits;
                DefaultUnit = MeasureUnitHelper.DefaultTargetUnit;
                return CreateFilterRulesNumber(CustomFilterControl.Target);
            case "Slope":
                {
                    // Slope comparisons need a slope type, so the choices are Pitch, Degree and
                    // Grade with their localized labels.
                    SlopeTypeValues = new List<CustomFilterSlopeTypeValue>
                    {
                        new CustomFilterSlopeTypeValue(Mirilix.Types.Core.Enums.SlopeTypeEnum.Pitch, CoreLoc.Translated.StrPitch),
                        new CustomFilterSlopeTypeValue(Mirilix.Types.Core.Enums.SlopeTypeEnum.Degree, CoreLoc.Translated.StrDegree),
                        new CustomFilterSlopeTypeValue(Mirilix.Types.Core.Enums.SlopeTypeEnum.Grade, CoreLoc.Translated.StrGrade)
                    };
                    return CreateFilterRulesNumber(CustomFilterControl.Slope);
                }
            case "Volume":
                Units = MeasureUnitHelper.VolumeMeasureUnits;
                DefaultUnit = MeasureUnitHelper.DefaultVolumeUnit;
                return CreateFilterRulesNumber(CustomFilterControl.Measurement);
            case KEY_USER_DATE:
            case "Date":
            case "Creation Date":
                return CreateFilterRulesDateRange();
            case "Color":
            case "Layer":
            case "Status":
            case "Sequence":
            case KEY_USER_CHOICE:
            default:
                return CreateFilterRulesText(false);
        }
    }
    /// <summary>
    /// Equals and NotEquals are always present. Only editable lists add the contains, begins-with
    /// and ends-with rules and their negations, because those need typed text. A non-editable list
    /// leaves DefaultValue as it was.
    /// </summary>
    private List<ICustomFilterRule> CreateFilterRulesText(bool pIsEditable)
    {
        TitleRule = CoreLoc.Translated.StrChooseAFilteringRule;
        TitleValue = CoreLoc.Translated.StrChooseAFilteringValue;
        List<ICustomFilterRule> list = new List<ICustomFilterRule>();
        list.Add(new CustomFilterRule(MarkupFilterTestEnum.Equals, pIsEditable, CoreLoc.Translated.StrFilterEquals, CustomFilterControl.Text));
        list.Add(new CustomFilterRule(MarkupFilterTestEnum.NotEquals, pIsEditable, CoreLoc.Translated.StrFilterNotEquals, CustomFilterControl.Text));
        if (pIsEditable)
        {
            DefaultValue = string.Empty;
            list.Add(new CustomFilterRule(MarkupFilterTestEnum.Contains, isEditable: true, CoreLoc.Translated.StrFilterContains, CustomFilterControl.Text));
            list.Add(new CustomFilterRule(MarkupFilterTestEnum.NotContains, isEditable: true, CoreLoc.Translated.StrFilterNotContains, CustomFilterControl.Text));
            list.Add(new CustomFilterRule(MarkupFilterTestEnum.BeginsWith, isEditable: true, CoreLoc.Translated.StrFilterBeginsWith, CustomFilterControl.Text));
            list.Add(new CustomFilterRule(MarkupFilterTestEnum.NotBeginsWith, isEditable: true, CoreLoc.Translated.StrFilterNotBeginsWith, CustomFilterControl.Text));
            list.Add(new CustomFilterRule(MarkupFilterTestEnum.EndsWith, isEditable: true, CoreLoc.Translated.StrFilterEndsWith, CustomFilterControl.Text));
            list.Add(new CustomFilterRule(MarkupFilterTestEnum.NotEndsWith, isEditable: true, CoreLoc.Translated.StrFilterNotEndsWith, CustomFilterControl.Text));
        }
        return list;
    }
    /// <summary>
    /// Equals and NotEquals are non-editable Text rules, so equality is chosen from existing values
    /// rather than typed. Only the four comparisons are editable and use the given control type.
    /// DefaultValue becomes "0", and DefaultPrecision is set to four decimals for Target
    /// conditions.
    /// </summary>
    private List<ICustomFilterRule> CreateFilterRulesNumber(CustomFilterControl pType)
    {
        TitleRule = CoreLoc.Translated.StrChooseAFilteringRule;
        TitleValue = CoreLoc.Translated.StrChooseAFilteringValue;
        DefaultValue = 0.ToString();
        DefaultPrecision = new PrecisionDecimal(4);
        List<ICustomFilterRule> result = new List<ICustomFilterRule>
        {
            new CustomFilterRule(MarkupFilterTestEnum.Equals, isEditable: false, CoreLoc.Translated.StrFilterEquals, CustomFilterControl.Text),
            new CustomFilterRule(MarkupFilterTestEnum.NotEquals, isEditable: false, CoreLoc.Translated.StrFilterNotEquals, CustomFilterControl.Text),
            new CustomFilterRule(MarkupFilterTestEnum.GreaterThan, isEditable: true, CoreLoc.Translated.StrFilterGreaterThan, pType),
            new CustomFilterRule(MarkupFilterTestEnum.GreaterThanOrEqual, isEditable: true, CoreLoc.Translated.StrFilterGreaterThanOrEqual, pType),
            new CustomFilterRule(MarkupFilterTestEnum.LessThan, isEditable: true, CoreLoc.Translated.StrFilterLessThan, pType),
            new CustomFilterRule(MarkupFilterTestEnum.LessThanOrEqual, isEditable: true, CoreLoc.Translated.StrFilterLessThanOrEqual, pType)
        };
        return result;
    }
    private List<ICustomFilterRule> CreateFilterRulesDateRange()
    {
        TitleRule = CoreLoc.Translated.StrChooseADateRange;
        TitleValue = string.Empty;
        List<ICustomFilterRule> list = new List<ICustomFilterRule>();
        // Blank and HasDate are offered only for user-defined date columns.
        if (_columnKey == "UserDate")
        {
            list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.Blank, CoreLoc.Translated.FilterBlank, CustomFilterControl.Empty));
            list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.HasDate, CoreLoc.Translated.FilterHasDate, CustomFilterControl.Empty));
        }
        // Relative ranges use the Empty control and need no input. The four absolute rules use the
        // DateTime control and need Date1, as OnOkCanExecute enforces.
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.Today, CoreLoc.Translated.StrToday, CustomFilterControl.Empty));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.Past2Days, string.Format(CoreLoc.Translated.StrPastXDays, 2), CustomFilterControl.Empty));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.Past7Days, string.Format(CoreLoc.Translated.StrPastXDays, 7), CustomFilterControl.Empty));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.Past14Days, string.Format(CoreLoc.Translated.StrPastXDays, 14), CustomFilterControl.Empty));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.Past30Days, string.Format(CoreLoc.Translated.StrPastXDays, 30), CustomFilterControl.Empty));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.DateIs, CoreLoc.Translated.StrFilterDateIs, CustomFilterControl.DateTime));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.DateIsNot, CoreLoc.Translated.StrFilterDateIsNot, CustomFilterControl.DateTime));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.BeforeDate, CoreLoc.Translated.StrFilterDateBefore, CustomFilterControl.DateTime));
        list.Add(new CustomFilterRuleDateRange(FilterCondition.DateRangeEnum.AfterDate, CoreLoc.Translated.StrFilterDateAfter, CustomFilterControl.DateTime));
        return list;
    }
    private ObservableCollection<CustomFilterCondition> CreateItems()
    {
        ObservableCollection<CustomFilterCondition> obj = new ObservableCollection<CustomFilterCondition>();
        obj.CollectionChanged += Items_CollectionChanged;
        return obj;
    }
    /// <summary>
    /// The first row's remove option is enabled only when there is more than one row. With zero
    /// rows, as after Items.Clear, nothing is changed.
    /// </summary>
    private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (Items.Count == 1)
        {
            Items[0].IsRemoveEnabled = false;
        }
        else if (Items.Count > 1)
        {
            Items[0].IsRemoveEnabled = true;
        }
    }
    /// <summary>
    /// Builds rows from Filter. Each FilterCondition becomes one row whose rule is chosen by the
    /// kind of its Value. The last row of each group gets IsAndChecked true, or null for the final
    /// group, and every other row gets IsOrChecked true. This reverses the walk in OnOkExecute. A
    /// null or empty filter yields one fresh row, so the dialog never opens empty.
    /// </summary>
    private void LoadFilter()
    {
        if (Filter != null)
        {
            Loading = true;
            int andConditionCount = Filter.AndConditions.Count;
            for (int i = 0; i < andConditionCount; i++)
            {
                FilterAndCondition filterAndCondition = Filter.AndConditions[i];
                int orConditionCount = filterAndCondition.OrConditions.Count;
                for (int j = 0; j < orConditionCount; j++)
                {
                    FilterCondition filterCondition = filterAndCondition.OrConditions[j];
                    // The row is built before its rule is known, so it is bound to FilterRules and
                    // the value pool first and then configured through the Select calls.
                    CustomFilterCondition customFilterCondition = new CustomFilterCondition(this, FilterRules, _filterValues);
                    switch (filterCondition.Value)
                    {
                        case FilterCondition.DateRangeEnum dateRangeEnum:
                            customFilterCondition.SelectRule(dateRangeEnum);
                            break;
                        case decimal pValue:
                            customFilterCondition.SelectRule(filterCondition.Test);
                            customFilterCondition.SelectValue(pValue);
                            break;
                        default:
                            // DecimalValue also carries the unit, so the unit is selected before
                            // the value.
                            if (filterCondition.Value is DecimalValue decimalValue)
                            {
                                customFilterCondition.SelectRule(filterCondition.Test);
                                customFilterCondition.SelectUnit(decimalValue.Unit);
                                customFilterCondition.SelectValue(decimalValue);
                                break;
                            }
                            if (filterCondition.Value is SlopeValue filterSlopeValue)
                            {
                                customFilterCondition.SelectRule(filterCondition.Test);
                                customFilterCondition.SelectSlope(filterSlopeValue);
                                break;
                            }
                            // This must be tested before the general DateTime case, because
                            // DateTime.MinValue encodes Blank and HasDate rather than a real date.
                            // GreaterThan maps back to HasDate and any other test maps back to
                            // Blank.
                            if (filterCondition.Value is DateTime dateTime && dateTime == DateTime.MinValue)
                            {
                                customFilterCondition.SelectRule((filterCondition.Test == MarkupFilterTestEnum.GreaterThan) ? FilterCondition.DateRangeEnum.HasDate : FilterCondition.DateRangeEnum.Blank);
                                break;
                            }
                            if (filterCondition.Value is DateTime date)
                            {
                                switch (filterCondition.Test)
                                {
                                    case MarkupFilterTestEnum.Equals:
                                        customFilterCondition.SelectRule(FilterCondition.DateRangeEnum.DateIs);
                                        customFilterCondition.Date1 = date;
                                        break;
                                    case MarkupFilterTestEnum.NotEquals:
                                        customFilterCondition.SelectRule(FilterCondition.DateRangeEnum.DateIsNot);
                                        customFilterCondition.Date1 = date;
                                        break;
                                    case MarkupFilterTestEnum.GreaterThanOrEqual:
                                        customFilterCondition.SelectRule(FilterCondition.DateRangeEnum.AfterDate);
                                        customFilterCondition.Date1 = date;
                                        break;
                                    case MarkupFilterTestEnum.LessThanOrEqual:
                                        customFilterCondition.SelectRule(FilterCondition.DateRangeEnum.BeforeDate);
                                        customFilterCondition.Date1 = date;
                                        break;
                                    default:
                                        // This continue applies to the inner for loop, so a date
                                        // with any other test produces no row and no link flags.
                                        continue;
                                }
                                break;
                            }
                            // Any other value keeps the stored test and value as they are.
                            customFilterCondition.SelectRule(filterCondition.Test);
                            customFilterCondition.SelectValue(filterCondition.Value);
                            break;
                    }
                    if (j == orConditionCount - 1)
                    {
                        if (i == andConditionCount - 1)
                        {
                            customFilterCondition.IsAndChecked = null;
                        }
                        else
                        {
                            customFilterCondition.IsAndChecked = true;
                        }
                    }
                    else
                    {
                        customFilterCondition.IsOrChecked = true;
                    }
                    CreateCustomFilterConditionItem(customFilterCondition);
                }
            }
            if (Items.Count == 0)
            {
                CreateCustomFilterConditionItem();
            }
            else
            {
                // CreateCustomFilterConditionItem sets only IsBottomItem, so every row is
                // regrouped once all links are in place.
                foreach (CustomFilterCondition item in Items)
                {
                    UpdateFilterGrouping(item);
                }
            }
            Loading = false;
        }
        else
        {
            CreateCustomFilterConditionItem();
        }
    }
    /// <summary>
    /// Clears every row and adds one fresh row, leaving a single unlinked condition bound to the
    /// same rules.
    /// </summary>
    private void OnClearExecute(object? arg)
    {
        Items.Clear();
        CreateCustomFilterConditionItem();
    }
}
