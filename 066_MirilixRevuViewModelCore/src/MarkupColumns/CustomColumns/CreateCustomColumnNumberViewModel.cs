/*
 * Edits the settings of a numeric custom column. Format, decimal places, currency and totals live
 * in a NumericPropertiesViewModel. The optional minimum, maximum and default are each held in a
 * text field view model with its own on/off flag. The field view models format with the current
 * decimal places and get a new formatter whenever NumericPropertiesViewModel raises
 * DecimalPlacesChanged. IsValidData checks the enabled values against each other, and
 * CreateCustomColumn builds a CustomColumnNumber from the current state.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using static Mirilix.Revu.Model.Core.CustomColumns.ACustomColumnNumeric;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    public class CreateCustomColumnNumberViewModel : ViewModel, ICustomColumnViewModel
    {
        /// <summary>
        /// The number picker can only tolerate numbers this big.
        /// </summary>
        public decimal NumberPickerMinValue => new decimal(-1, -1, -1, true, 0);
        /// <summary>
        /// Setting all three 32-bit parts to -1 sets every bit of the 96-bit mantissa, so with
        /// scale 0 these are decimal.MinValue and decimal.MaxValue. The validators cast them to
        /// float, which gives about ±7.9E+28.
        /// </summary>
        public decimal NumberPickerMaxValue => new decimal(-1, -1, -1, false, 0);

        public NumericPropertiesViewModel NumericViewModel { get; set; }

        private bool _hasMin;

        public bool HasMin
        {
            get => _hasMin;
            set
            {
                if (_hasMin != value)
                {
                    this._hasMin = value;
                    RaisePropertyChanged(nameof(HasMin));
                }
            }
        }

        /// <summary>
        /// IsValidData reads this value only when HasMin is true, but CreateCustomColumn passes it
        /// along with the flag either way.
        /// </summary>
        public BlockingTextFieldViewModel<float> MinFieldVM { get; }

        private bool _hasMax;

        public bool HasMax
        {
            get => _hasMax;
            set
            {
                if (_hasMax != value)
                {
                    this._hasMax = value;
                    RaisePropertyChanged(nameof(HasMax));
                }
            }
        }

        public BlockingTextFieldViewModel<float> MaxFieldVM { get; }

        private bool _hasDefault;

        public bool HasDefault
        {
            get => _hasDefault;
            set
            {
                if (_hasDefault != value)
                {
                    this._hasDefault = value;
                    RaisePropertyChanged(nameof(HasDefault));
                }
            }
        }

        public BlockingTextFieldViewModel<float> DefaultFieldVM { get; }

        private const float DEFAULT_FIELD_VALUE = 0f;

        /// <summary>
        /// NumericViewModel must exist first because GetCurrentFormatter reads its DecimalPlaces,
        /// which is 2 for a new column, so the fields start with an F2 format. Setting the flags to
        /// false matches their field defaults and raises nothing.
        /// </summary>
        public CreateCustomColumnNumberViewModel()
        {
            NumericViewModel = new NumericPropertiesViewModel(true);

            MinFieldVM = new BlockingTextFieldViewModel<float>(GetCurrentFormatter(), new NumericValidator<float>((float)this.NumberPickerMinValue, (float)this.NumberPickerMaxValue), 0f);

            MaxFieldVM = new BlockingTextFieldViewModel<float>(GetCurrentFormatter(), new NumericValidator<float>((float)this.NumberPickerMinValue, (float)this.NumberPickerMaxValue), 0f);

            DefaultFieldVM = new BlockingTextFieldViewModel<float>(GetCurrentFormatter(), new NumericValidator<float>((float)this.NumberPickerMinValue, (float)this.NumberPickerMaxValue), 0f);

            HasMin = false;
            HasMax = false;
            HasDefault = false;
            // The handler is subscribed last, so it cannot run before all three field view models
            // it touches exist.
            NumericViewModel.DecimalPlacesChanged += NumericViewModelOnDecimalPlacesChanged;
        }

        /// <summary>
        /// Loads an existing column. A bound whose flag is off keeps the 0f starting value rather
        /// than the column's stored one.
        /// </summary>
        public CreateCustomColumnNumberViewModel(CustomColumnNumber pColumn)
        {
            NumericViewModel = new NumericPropertiesViewModel(pColumn);

            MinFieldVM = new BlockingTextFieldViewModel<float>(GetCurrentFormatter(), new NumericValidator<float>((float)this.NumberPickerMinValue, (float)this.NumberPickerMaxValue), 0f);

            MaxFieldVM = new BlockingTextFieldViewModel<float>(GetCurrentFormatter(), new NumericValidator<float>((float)this.NumberPickerMinValue, (float)this.NumberPickerMaxValue), 0f);

            DefaultFieldVM = new BlockingTextFieldViewModel<float>(GetCurrentFormatter(), new NumericValidator<float>((float)this.NumberPickerMinValue, (float)this.NumberPickerMaxValue), 0f);

            if (pColumn.HasMin)
            {
                HasMin = true;
                MinFieldVM.Value = pColumn.Min;
            }

            if (pColumn.HasMax)
            {
                HasMax = true;
                MaxFieldVM.Value = pColumn.Max;
            }

            if (pColumn.HasDefault)
            {
                HasDefault = true;
                DefaultFieldVM.Value = pColumn.DefaultValue;
            }

            NumericViewModel.DecimalPlacesChanged += NumericViewModelOnDecimalPlacesChanged;
        }

        /// <summary>
        /// All three fields get the same new formatter, so switching from 2 places to 0 makes every
        /// field format with F0.
        /// </summary>
        private void NumericViewModelOnDecimalPlacesChanged(object sender, System.EventArgs eventArgs)
        {
            var formatter = GetCurrentFormatter();
            MinFieldVM.Formatter = formatter;
            MaxFieldVM.Formatter = formatter;
            DefaultFieldVM.Formatter = formatter;
        }

        private CustomColumnFloatFormatter GetCurrentFormatter()
        {
            // The format string is the .NET fixed-point specifier followed by the place count, so
            // 3 places gives F3.
            return new CustomColumnFloatFormatter(0f, NumericViewModel.DecimalPlaces, "F" + NumericViewModel.DecimalPlaces);
        }

        /// <summary>
        /// The optional parameters are forwarded unchanged. Values of disabled bounds are still
        /// passed, together with their false flags.
        /// </summary>
        public ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = default(ColumnLoadStatus), int pOriginalIndex = -1)
        {
            return new CustomColumnNumber(pName, pDisplayOrder, pLoadStatus, pOriginalIndex, this.NumericViewModel.Format, this.NumericViewModel.DecimalPlaces, this.NumericViewModel.CurrencySymbol, this.NumericViewModel.IncludeInTotals,
            this.HasDefault, this.DefaultFieldVM.Value, this.HasMin, this.MinFieldVM.Value, this.HasMax, this.MaxFieldVM.Value);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, after a single alert. The minimum
        /// must be strictly below the maximum, so 5 and 5 fail. The default may equal either bound,
        /// so a minimum of 5 and a default of 5 pass. Any check that involves a disabled value is
        /// skipped.
        /// </summary>
        public bool IsValidData()
        {
            if (this.HasMin && this.HasMax && this.MinFieldVM.Value >= this.MaxFieldVM.Value)
            {
                DialogService.ShowAlert(CoreLoc.Translated.strError, CoreLoc.Translated.ErrStrMinimumMustBeLessThanMaxmimum, AlertButtons.Ok,
                    AlertIcons.Error);
                return false;
            }

            if (this.HasMin && this.HasDefault && this.DefaultFieldVM.Value < this.MinFieldVM.Value)
            {
                DialogService.ShowAlert(CoreLoc.Translated.strError, CoreLoc.Translated.ErrStrDefaultMustBeGreaterThanMinimum, AlertButtons.Ok,
                    AlertIcons.Error);
                return false;
            }

            if (this.HasMax && this.HasDefault && this.DefaultFieldVM.Value > this.MaxFieldVM.Value)
            {
                DialogService.ShowAlert(CoreLoc.Translated.strError, CoreLoc.Translated.ErrStrDefaultMustBeLessThanMaximum, AlertButtons.Ok,
                    AlertIcons.Error);
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return CoreLoc.Translated.StrFieldNumber;
        }
    }
}
