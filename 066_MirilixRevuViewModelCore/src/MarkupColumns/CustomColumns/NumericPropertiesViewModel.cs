/*
 * Holds the numeric settings of a custom column (format, decimal places, currency and whether the
 * column counts toward totals) along with the fixed option lists a view binds to. Changing Format
 * also announces IsFormatCurrency. Changing DecimalPlaces raises DecimalPlacesChanged in addition
 * to the property notification, so an owner such as CreateCustomColumnNumberViewModel can react in
 * code. An instance starts either from defaults for a new column or from an existing
 * ACustomColumnNumeric.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static Mirilix.Revu.Model.Core.CustomColumns.ACustomColumnNumeric;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    public class NumericPropertiesViewModel : ViewModel
    {
        public bool IsFormatCurrency => Format == NumberFormat.Currency;

        #region Format
        private NumberFormat _format;
        public NumberFormat Format
        {
            get { return _format; }
            set
            {
                if (_format != value)
                {
                    _format = value;
                    RaisePropertyChanged("Format");
                    RaisePropertyChanged(nameof(IsFormatCurrency));
                }
            }
        }

        /// <summary>
        /// This array is static and shared by all instances. It offers three formats in this order,
        /// while FormatOptionsEnumerable returns every value the enum defines.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<NumberFormat>> _formatOptions =
            new DropDownItem<NumberFormat>[]
            {
                new DropDownItem<NumberFormat>(NumberFormat.Currency, NumberFormat.Currency.ToUIString()),
                new DropDownItem<NumberFormat>(NumberFormat.Normal, NumberFormat.Normal.ToUIString()),
                new DropDownItem<NumberFormat>(NumberFormat.Integer, NumberFormat.Integer.ToUIString()),
            };

        public IEnumerable<DropDownItem<NumberFormat>> FormatOptions { get { return _formatOptions; } }
        /// <summary>
        /// Enum.GetValues is evaluated on each read and returns the values sorted by their
        /// underlying numbers, not in the drop-down order.
        /// </summary>
        public IEnumerable<NumberFormat> FormatOptionsEnumerable { get { return Enum.GetValues(typeof(NumberFormat)).Cast<NumberFormat>(); } }
        #endregion

        #region DecimalPlaces
        /// <summary>
        /// Raised only when the value actually changes, right after the DecimalPlaces property
        /// notification.
        /// </summary>
        public event EventHandler DecimalPlacesChanged;
        private int _decimalPlaces;
        /// <summary>
        /// Any int is accepted here; the 0 to 8 range comes only from the option list below.
        /// </summary>
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                if (_decimalPlaces != value)
                {
                    _decimalPlaces = value;
                    RaisePropertyChanged("DecimalPlaces");
                    DecimalPlacesChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        private static readonly int[] _decimalPlacesOptions = new int[]
            {
                0, 1, 2, 3, 4, 5, 6, 7, 8
            };
        public IEnumerable<int> DecimalPlacesOptionsEnumerable { get { return _decimalPlacesOptions; } }
        #endregion

        #region CurrencySymbol
        /// <summary>
        /// CurrencySymbol and IncludeInTotals are plain auto-properties and raise no change
        /// notification when set.
        /// </summary>
        public Currency CurrencySymbol { get; set; }

        private static readonly IEnumerable<DropDownItem<Currency>> _currencyOptions =
            new DropDownItem<Currency>[]
            {
                new DropDownItem<Currency>(Currency.Dollar, Currency.Dollar.ToUIString()),
                new DropDownItem<Currency>(Currency.Euro, Currency.Euro.ToUIString()),
                new DropDownItem<Currency>(Currency.Pound, Currency.Pound.ToUIString()),
                new DropDownItem<Currency>(Currency.IndianRupee, Currency.IndianRupee.ToUIString()),
                new DropDownItem<Currency>(Currency.Yen, Currency.Yen.ToUIString()),
                new DropDownItem<Currency>(Currency.SwissFrank, Currency.SwissFrank.ToUIString()),
                new DropDownItem<Currency>(Currency.AustralianDollar, Currency.AustralianDollar.ToUIString()),
                new DropDownItem<Currency>(Currency.CanadianDollar, Currency.CanadianDollar.ToUIString()),
                new DropDownItem<Currency>(Currency.Krona, Currency.Krona.ToUIString()),
                new DropDownItem<Currency>(Currency.Bitcoin, Currency.Bitcoin.ToUIString()),
                new DropDownItem<Currency>(Currency.ChineseYuan, Currency.ChineseYuan.ToUIString()),
            };

        public IEnumerable<DropDownItem<Currency>> CurrencyOptions { get { return _currencyOptions; } }

        public IEnumerable<Currency> CurrencyOptionsEnumerable
        {
            get { return Enum.GetValues(typeof(Currency)).Cast<Currency>(); }
        }
        #endregion

        /// <summary>
        /// Always true when built from a column; otherwise it is whatever the caller passes.
        /// </summary>
        public bool HasIncludeIntotalsOption { get; }
        public bool IncludeInTotals { get; set; }


        /// <summary>
        /// The 2 decimal places set here are why a new number column's fields start with an F2
        /// formatter.
        /// </summary>
        public NumericPropertiesViewModel(bool pHasIncludeInTotalsOption)
        {
            Format = NumberFormat.Normal;
            CurrencySymbol = Currency.Euro;
            DecimalPlaces = 2;
            IncludeInTotals = false;
            HasIncludeIntotalsOption = pHasIncludeInTotalsOption;
        }

        /// <summary>
        /// DecimalPlacesChanged fires during this constructor with no subscriber yet, because
        /// owners can attach only after construction returns.
        /// </summary>
        public NumericPropertiesViewModel(ACustomColumnNumeric column)
        {
            Format = column.Format;
            DecimalPlaces = column.Precision;
            CurrencySymbol = column.SelectedCurrency;
            IncludeInTotals = column.IncludeInTotals;
            HasIncludeIntotalsOption = true;
        }
    }
}
