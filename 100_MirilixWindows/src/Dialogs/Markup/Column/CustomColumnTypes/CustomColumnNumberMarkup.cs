using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GUI;
using static DradeZa.Columns.BSIColumnItemNumeric;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
	/// <summary>
	/// View model for a number column: its format, decimal places, currency and totals, and the
	/// optional minimum, maximum and default value. Each bound is kept in the column data only while
	/// it is switched on; a present key loads as switched on.
	/// </summary>
	public class CustomColumnNumberMarkup : WeakPropertyChangedNotifier
	{
		private readonly Func<List<string>> _columnValueRetriever;

		private readonly List<DropDownItem<BSIColumnItemNumberFormat>> _formatOptions = new List<DropDownItem<BSIColumnItemNumberFormat>>()
		{
			new DropDownItem<BSIColumnItemNumberFormat>(BSIColumnItemNumberFormat.Normal),
			new DropDownItem<BSIColumnItemNumberFormat>(BSIColumnItemNumberFormat.Currency),
			new DropDownItem<BSIColumnItemNumberFormat>(BSIColumnItemNumberFormat.Percentage)
		};

		private readonly List<DropDownItem<int>> _decimalPlaceOptions = Enumerable.Range(0, 7).Select(x => new DropDownItem<int>(x)).ToList();

		private readonly List<DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>> _currencyOptions;

		private DropDownItem<BSIColumnItemNumberFormat> _selectedFormatOption;
		private DropDownItem<int> _selectedDecimalPlace;
		private DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem> _selectedCurrencyOption;
		private bool _includeInTotals;
		private bool _useMinimum;
		private bool _useMaximum;
		private bool _useDefault;
		private decimal _minimum;
		private decimal _maximum;
		private decimal _defaultValue;

		public CustomColumnNumberMarkup(Dictionary<string, string> pData, Func<List<string>> pColValueRetriever)
		{
			_columnValueRetriever = pColValueRetriever;
			_currencyOptions = Enum.GetValues(typeof(BSIColumnItemNumberCurrency)).Cast<BSIColumnItemNumberCurrency>()
				.Select(x => new DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>(new DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem(x)))
				.ToList();
			LoadData(pData);
		}

		public List<DropDownItem<BSIColumnItemNumberFormat>> FormatOptions => _formatOptions;

		public List<DropDownItem<int>> DecimalPlaceOptions => _decimalPlaceOptions;

		public List<DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem>> CurrencyOptions => _currencyOptions;

		/// <summary>
		/// True when saving the column is to bring the markups' values within its minimum and
		/// maximum; set by SaveNumberData once the user agrees to it.
		/// </summary>
		public bool WillAdjustForMinMaxRange { get; private set; }

		public DropDownItem<BSIColumnItemNumberFormat> SelectedFormatOption
		{
			get { return _selectedFormatOption; }
			set
			{
				if (_selectedFormatOption == value)
					return;
				_selectedFormatOption = value;
				RaisePropertyChanged(nameof(SelectedFormatOption));
				RaisePropertyChanged(nameof(CurrencyEnabled));
			}
		}

		/// <summary>
		/// The currency is chosen only for the Currency format.
		/// </summary>
		public bool CurrencyEnabled => _selectedFormatOption != null && _selectedFormatOption.Value == BSIColumnItemNumberFormat.Currency;

		public DropDownItem<int> SelectedDecimalPlace
		{
			get { return _selectedDecimalPlace; }
			set
			{
				if (_selectedDecimalPlace == value)
					return;
				_selectedDecimalPlace = value;
				RaisePropertyChanged(nameof(SelectedDecimalPlace));
			}
		}

		public DropDownItem<DialogCustomColumnAddOrEditViewModel.CurrencySymbolItem> SelectedCurrencyOption
		{
			get { return _selectedCurrencyOption; }
			set
			{
				if (_selectedCurrencyOption == value)
					return;
				_selectedCurrencyOption = value;
				RaisePropertyChanged(nameof(SelectedCurrencyOption));
			}
		}

		public bool IncludeInTotals
		{
			get { return _includeInTotals; }
			set
			{
				if (_includeInTotals == value)
					return;
				_includeInTotals = value;
				RaisePropertyChanged(nameof(IncludeInTotals));
			}
		}

		public bool UseMinimum
		{
			get { return _useMinimum; }
			set
			{
				if (_useMinimum == value)
					return;
				_useMinimum = value;
				RaisePropertyChanged(nameof(UseMinimum));
			}
		}

		public bool UseMaximum
		{
			get { return _useMaximum; }
			set
			{
				if (_useMaximum == value)
					return;
				_useMaximum = value;
				RaisePropertyChanged(nameof(UseMaximum));
			}
		}

		public bool UseDefault
		{
			get { return _useDefault; }
			set
			{
				if (_useDefault == value)
					return;
				_useDefault = value;
				RaisePropertyChanged(nameof(UseDefault));
			}
		}

		public decimal Minimum
		{
			get { return _minimum; }
			set
			{
				if (_minimum == value)
					return;
				_minimum = value;
				RaisePropertyChanged(nameof(Minimum));
			}
		}

		public decimal Maximum
		{
			get { return _maximum; }
			set
			{
				if (_maximum == value)
					return;
				_maximum = value;
				RaisePropertyChanged(nameof(Maximum));
			}
		}

		public decimal DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				if (_defaultValue == value)
					return;
				_defaultValue = value;
				RaisePropertyChanged(nameof(DefaultValue));
			}
		}

		/// <summary>
		/// Absent keys leave the defaults: Normal format, 2 decimal places, dollars, included in
		/// totals, no bounds and no default value.
		/// </summary>
		public void LoadData(Dictionary<string, string> pData)
		{
			var format = BSIColumnItemNumberFormat.Normal;
			if (pData.TryGetValue("Format", out var formatStr) && !string.IsNullOrEmpty(formatStr))
			{
				format = ParseFormat(formatStr);
			}
			_selectedFormatOption = _formatOptions.FirstOrDefault(x => x.Value == format) ?? _formatOptions.First();

			var currency = BSIColumnItemNumberCurrency.Dollar;
			if (format == BSIColumnItemNumberFormat.Currency && pData.TryGetValue("Currency", out var currencyStr) && !string.IsNullOrEmpty(currencyStr))
			{
				currency = ParseCurrency(currencyStr);
			}
			_selectedCurrencyOption = _currencyOptions.FirstOrDefault(x => x.Value.Currency == currency);

			var decimalPlaces = 2;
			if (pData.TryGetValue("Precision", out var precisionStr) && int.TryParse(precisionStr, out var parsedPrecision))
			{
				decimalPlaces = parsedPrecision;
			}
			_selectedDecimalPlace = _decimalPlaceOptions.FirstOrDefault(x => x.Value == decimalPlaces) ?? _decimalPlaceOptions.First(x => x.Value == 2);

			_includeInTotals = true;
			if (pData.TryGetValue("Totals", out var totalsStr) && bool.TryParse(totalsStr, out var parsedTotals))
			{
				_includeInTotals = parsedTotals;
			}

			decimal bound;
			_useMinimum = pData.TryGetValue("Min", out var minStr);
			if (_useMinimum && TryParse(minStr, out bound))
				_minimum = bound;

			_useMaximum = pData.TryGetValue("Max", out var maxStr);
			if (_useMaximum && TryParse(maxStr, out bound))
				_maximum = bound;

			_useDefault = pData.TryGetValue("DefaultValue", out var defaultStr) && !string.IsNullOrEmpty(defaultStr);
			if (_useDefault && TryParse(defaultStr, out bound))
				_defaultValue = bound;
		}

		/// <summary>
		/// Checks the bounds and the default against each other, asks before markups whose value
		/// lies outside the new range are adjusted, then writes the column data. Returns false,
		/// leaving the data as it was, when a check fails or the user declines.
		/// </summary>
		public bool SaveNumberData(Dictionary<string, string> pData)
		{
			// The values are compared and saved as float, as the column stores them.
			float fMin = decimal.ToSingle(_minimum);
			float fMax = decimal.ToSingle(_maximum);
			float fDefault = decimal.ToSingle(_defaultValue);

			if (_useMinimum && _useMaximum && fMin >= fMax)
				return ShowError(CoreLoc.Translated.ErrStrMinimumMustBeLessThanMaxmimum);
			if (_useMinimum && _useDefault && fDefault < fMin)
				return ShowError(CoreLoc.Translated.ErrStrDefaultMustBeGreaterThanMinimum);
			if (_useMaximum && _useDefault && fDefault > fMax)
				return ShowError(CoreLoc.Translated.ErrStrDefaultMustBeLessThanMaximum);

			WillAdjustForMinMaxRange = false;
			if ((_useMinimum || _useMaximum) && _columnValueRetriever != null)
			{
				var outside = _columnValueRetriever().Any(x => TryParse(x, out var value)
					&& ((_useMinimum && decimal.ToSingle(value) < fMin) || (_useMaximum && decimal.ToSingle(value) > fMax)));
				if (outside)
				{
					var question = new MessageBoxViewModel(CoreLoc.Translated.StrColDataOutsideMinMaxRange,
						CoreLoc.Translated.StrColExistingDataOutsideRange, AlertButtons.YesNo, AlertIcons.Question, false, default, BBDialogResult.No);
					if (question.DialogService.ShowModal(question) != BBDialogResult.Yes)
						return false;
					WillAdjustForMinMaxRange = true;
				}
			}

			var format = _selectedFormatOption.Value;
			pData["Format"] = format.ToString();
			if (format == BSIColumnItemNumberFormat.Currency && _selectedCurrencyOption != null)
				pData["Currency"] = _selectedCurrencyOption.Value.Currency.ToString();
			else
				pData.Remove("Currency");
			pData["Precision"] = _selectedDecimalPlace.Value.ToString();
			pData["Totals"] = _includeInTotals.ToString();

			if (_useMinimum)
				pData["Min"] = fMin.ToString(PDFUtil.NFI);
			else
				pData.Remove("Min");

			if (_useMaximum)
				pData["Max"] = fMax.ToString(PDFUtil.NFI);
			else
				pData.Remove("Max");

			if (_useDefault)
				pData["DefaultValue"] = fDefault.ToString(PDFUtil.NFI);
			else
				pData.Remove("DefaultValue");

			return true;
		}

		private static bool ShowError(string pMessage)
		{
			var message = new MessageBoxViewModel(CoreLoc.Translated.strError, pMessage, AlertButtons.Ok, AlertIcons.Error);
			message.DialogService.ShowModal(message);
			return false;
		}
	}
}
