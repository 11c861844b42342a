using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations.Measurements;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// One row of the custom filter dialog: the rule it tests, the value it tests against (picked
    /// from the column's values or typed, with a unit, a slope or a date where the rule asks for
    /// one) and how it joins the next row (AND/OR).
    /// </summary>
    public class CustomFilterCondition : ViewModel
    {
        private readonly DialogCustomFilterViewModel _parent;
        private ICustomFilterRule _selectedFilterRule;
        private FilterViewModel _selectedFilterValue;
        private string _inputValue;
        private MeasureUnit _selectedUnit;
        private CustomFilterSlopeTypeValue _selectedSlopeType;
        private double _inputValueSlope;
        private double _inputValuePitchRun;
        private DateTime? _date1;
        private bool? _isAndChecked;
        private bool? _isOrChecked;
        private bool _isTopItem;
        private bool _isBottomItem;
        private bool _isRemoveEnabled = true;

        /// <summary>
        /// A new row tests with the first rule, against the dialog's default value, unit,
        /// precision and slope type for the column.
        /// </summary>
        public CustomFilterCondition(DialogCustomFilterViewModel pParent, List<ICustomFilterRule> pFilterRules, RangeObservableCollection<FilterViewModel> pFilterValues)
        {
            _parent = pParent;
            FilterRules = pFilterRules;
            FilterValues = pFilterValues;
            Units = pParent.Units;
            SlopeTypeValues = pParent.SlopeTypeValues;
            PrecisionTarget = pParent.DefaultPrecision;

            _selectedFilterRule = pFilterRules.FirstOrDefault();
            _inputValue = pParent.DefaultValue;
            _selectedUnit = pParent.DefaultUnit;
            _selectedSlopeType = pParent.SlopeTypeValues?.FirstOrDefault();
        }

        public List<ICustomFilterRule> FilterRules { get; }

        public RangeObservableCollection<FilterViewModel> FilterValues { get; }

        public IEnumerable<MeasureUnit> Units { get; }

        public List<CustomFilterSlopeTypeValue> SlopeTypeValues { get; }

        /// <summary>
        /// The precision typed lengths are read and shown with.
        /// </summary>
        public APrecision PrecisionTarget { get; }

        public ICustomFilterRule SelectedFilterRule
        {
            get { return _selectedFilterRule; }
            set
            {
                if (_selectedFilterRule != value)
                {
                    _selectedFilterRule = value;
                    RaisePropertyChanged(nameof(SelectedFilterRule));
                    RaisePropertyChanged(nameof(IsValueEditable));
                    _parent.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// True when the rule takes a typed value rather than one of the column's values.
        /// </summary>
        public bool IsValueEditable
        {
            get { return _selectedFilterRule != null && _selectedFilterRule.IsEditable; }
        }

        public FilterViewModel SelectedFilterValue
        {
            get { return _selectedFilterValue; }
            set
            {
                if (_selectedFilterValue != value)
                {
                    _selectedFilterValue = value;
                    RaisePropertyChanged(nameof(SelectedFilterValue));
                    _parent.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string InputValue
        {
            get { return _inputValue; }
            set
            {
                if (_inputValue != value)
                {
                    _inputValue = value;
                    RaisePropertyChanged(nameof(InputValue));
                    _parent.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public MeasureUnit SelectedUnit
        {
            get { return _selectedUnit; }
            set
            {
                if (_selectedUnit != value)
                {
                    _selectedUnit = value;
                    RaisePropertyChanged(nameof(SelectedUnit));
                }
            }
        }

        public CustomFilterSlopeTypeValue SelectedSlopeType
        {
            get { return _selectedSlopeType; }
            set
            {
                if (_selectedSlopeType != value)
                {
                    _selectedSlopeType = value;
                    RaisePropertyChanged(nameof(SelectedSlopeType));
                }
            }
        }

        public double InputValueSlope
        {
            get { return _inputValueSlope; }
            set
            {
                if (_inputValueSlope != value)
                {
                    _inputValueSlope = value;
                    RaisePropertyChanged(nameof(InputValueSlope));
                }
            }
        }

        public double InputValuePitchRun
        {
            get { return _inputValuePitchRun; }
            set
            {
                if (_inputValuePitchRun != value)
                {
                    _inputValuePitchRun = value;
                    RaisePropertyChanged(nameof(InputValuePitchRun));
                }
            }
        }

        public DateTime? Date1
        {
            get { return _date1; }
            set
            {
                if (_date1 != value)
                {
                    _date1 = value;
                    RaisePropertyChanged(nameof(Date1));
                    _parent.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Joins this row with the next by AND. Ticking it unticks OR.
        /// </summary>
        public bool? IsAndChecked
        {
            get { return _isAndChecked; }
            set
            {
                if (_isAndChecked != value)
                {
                    _isAndChecked = value;
                    if (value == true && _isOrChecked == true)
                        _isOrChecked = false;
                    RaisePropertyChanged(nameof(IsAndChecked));
                    RaisePropertyChanged(nameof(IsOrChecked));
                }
            }
        }

        /// <summary>
        /// Joins this row with the next by OR. Ticking it unticks AND.
        /// </summary>
        public bool? IsOrChecked
        {
            get { return _isOrChecked; }
            set
            {
                if (_isOrChecked != value)
                {
                    _isOrChecked = value;
                    if (value == true && _isAndChecked == true)
                        _isAndChecked = false;
                    RaisePropertyChanged(nameof(IsOrChecked));
                    RaisePropertyChanged(nameof(IsAndChecked));
                }
            }
        }

        /// <summary>
        /// True when the row opens a bracketed group.
        /// </summary>
        public bool IsTopItem
        {
            get { return _isTopItem; }
            set
            {
                if (_isTopItem != value)
                {
                    _isTopItem = value;
                    RaisePropertyChanged(nameof(IsTopItem));
                }
            }
        }

        /// <summary>
        /// True when the row closes a bracketed group.
        /// </summary>
        public bool IsBottomItem
        {
            get { return _isBottomItem; }
            set
            {
                if (_isBottomItem != value)
                {
                    _isBottomItem = value;
                    RaisePropertyChanged(nameof(IsBottomItem));
                }
            }
        }

        public bool IsRemoveEnabled
        {
            get { return _isRemoveEnabled; }
            set
            {
                if (_isRemoveEnabled != value)
                {
                    _isRemoveEnabled = value;
                    RaisePropertyChanged(nameof(IsRemoveEnabled));
                }
            }
        }

        /// <summary>
        /// Selects the date rule of a saved filter.
        /// </summary>
        public void SelectRule(FilterCondition.DateRangeEnum pDateRange)
        {
            ICustomFilterRule rule = FilterRules.OfType<CustomFilterRuleDateRange>().FirstOrDefault(r => r.Filter == pDateRange);
            if (rule != null)
                SelectedFilterRule = rule;
        }

        /// <summary>
        /// Selects the rule of a saved filter's test.
        /// </summary>
        public void SelectRule(MarkupFilterTestEnum pTest)
        {
            ICustomFilterRule rule = FilterRules.OfType<CustomFilterRule>().FirstOrDefault(r => r.Filter == pTest);
            if (rule != null)
                SelectedFilterRule = rule;
        }

        /// <summary>
        /// Sets a saved filter's value: typed (a measured value as its number) when the rule takes
        /// typed values, else the column value equal to it.
        /// </summary>
        public void SelectValue(object pValue)
        {
            if (IsValueEditable)
            {
                InputValue = pValue is DecimalValue decimalValue ? decimalValue.NumericValue.ToString() : pValue?.ToString();
            }
            else
            {
                SelectedFilterValue = FilterValues.FirstOrDefault(v => Equals(v.FilterValue, pValue));
            }
        }

        public void SelectUnit(MeasureUnit pUnit)
        {
            if (pUnit != null)
                SelectedUnit = pUnit;
        }

        /// <summary>
        /// Sets a saved slope filter's value and slope type.
        /// </summary>
        public void SelectSlope(SlopeValue pSlope)
        {
            InputValueSlope = pSlope.Slope;
            InputValuePitchRun = pSlope.PitchRun;
            SelectedSlopeType = SlopeTypeValues?.FirstOrDefault(t => t.Type == pSlope.SlopeType) ?? SelectedSlopeType;
        }
    }
}
