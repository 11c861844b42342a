namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using DradeZa;
	using DradeZa.Columns;
	using DradeZa.Util;
	using Mirilix.Properties;

	/// <summary>
	/// The panel that appears in the Properties portion of the Column dialog when the user selects
	/// to add a column that allows for numeric values.
	/// </summary>
	public partial class AColumnPanelNumeric : AColumnPanel
	{
		/// <summary>
		/// True while the panel is loading its data.
		/// </summary>
		protected bool m_bLoading;

		/// <summary>
		/// Initializes a new instance of the <see cref="AColumnPanelNumeric"/> class.
		/// </summary>
		public AColumnPanelNumeric()
		{
			InitializeComponent();

			m_bLoading = false;

			// Items are added in this order, and only these three formats can be selected. A
			// stored format that is not among them leaves the selection unchanged when loading.
			comboBoxFormat.Items.Add(new FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal));
			comboBoxFormat.Items.Add(new FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency));
			comboBoxFormat.Items.Add(new FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage));

			// allow for a range from 0-6 decimal places
			for (int i = 0; i <= 6; i++)
			{
				// The items are stored as strings, so a loaded "Precision" value only selects an
				// item when it matches one of "0" to "6" exactly. Any other value leaves nothing
				// selected, and then SaveData would fail on SelectedItem.ToString().
				comboBoxDecimalPlaces.Items.Add(i.ToString());
			}

			// adds all of the currency symbols to the combo box
			foreach (var currency in Enum.GetValues(typeof(BSIColumnItemNumeric.BSIColumnItemNumberCurrency)))
			{
				// One item is added for every enum value, in the enum's declared order, so
				// SelectCurrencySymbol can find any value that ParseCurrency returns.
				comboBoxCurrencySymbol.Items.Add(new CurrencySymbolItem((BSIColumnItemNumeric.BSIColumnItemNumberCurrency)currency));
			}
		}

		/// <summary>
		/// Loads the data into the column panel for editing from the values in the dictionary for all of the possible keys. 
		/// </summary>
		/// <param name="pData">The dictionary containing the current column data.</param>
		public override void LoadData(Dictionary<string, string> pData)
		{
			// get the format
			BSIColumnItemNumeric.BSIColumnItemNumberFormat format = BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal;
			string formatStr;
			// When the "Format" key is absent, the format stays Normal, which matches the first
			// item added in the constructor.
			if (pData.TryGetValue("Format", out formatStr))
			{
				format = BSIColumnItemNumeric.ParseFormat(formatStr);
			}
			// The format is selected before the currency so that RefreshDisplay, run at the end,
			// sees the final format. Setting SelectedItem raises FormatChanged, which is skipped
			// only when m_bLoading is set.
			SelectFormatComboBoxItem(format);

			// get the currency symbol if present
			BSIColumnItemNumeric.BSIColumnItemNumberCurrency? currency = null;
			string currencyStr;
			// A currency is read only in Currency format. For other formats it stays null, and
			// SelectCurrencySymbol then clears any earlier selection.
			if (format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency)
			{
				if (pData.TryGetValue("Currency", out currencyStr))
				{
					currency = BSIColumnItemNumeric.ParseCurrency(currencyStr);
				}
				else
				{
					// if we don't already have the currency symbol, default to US dollars
					currency = BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar;
				}
			}
			SelectCurrencySymbol(currency);

			// get the precision
			string precision;
			// An absent precision defaults to "2", so a new column shows two decimal places.
			if (!pData.TryGetValue("Precision", out precision))
			{
				precision = "2";
			}
			comboBoxDecimalPlaces.SelectedItem = precision;

			// get the totals value
			bool totals = true;
			string totalsStr;
			if (pData.TryGetValue("Totals", out totalsStr))
			{
				// bool.Parse accepts only "True" or "False" regardless of case and throws on
				// anything else. SaveData writes the value with bool.ToString, so a saved value
				// loads back.
				totals = bool.Parse(totalsStr);
			}
			checkBoxIncludeInTotals.Checked = totals;

			// This runs last so that the enabled state of the currency controls follows the format
			// that was just loaded.
			RefreshDisplay();
		}

		/// <summary>
		/// Saves the data from the column panel back into the given dictionary of key/value pairs.
		/// </summary>
		/// <param name="pData">The dictionary to hold the key/value pairs associated with this tabstop.</param>
		/// <returns>True if the data was valid and saved; otherwise false.</returns>
		public override bool SaveData(Dictionary<string, string> pData)
		{
			// save the format
			BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as FormatItem).Format;
			// The enum name is written, and it is read back through ParseFormat in LoadData.
			pData["Format"] = format.ToString();

			// save the currency symbol if we're in currency mode
			if (format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency)
			{
				// The "Currency" key is written only in Currency format and is never removed, so a
				// value from an earlier save can remain when the format is changed. LoadData
				// ignores it unless the format is Currency.
				pData["Currency"] = (comboBoxCurrencySymbol.SelectedItem as CurrencySymbolItem).Currency.ToString();
			}

			// save the precision
			pData["Precision"] = comboBoxDecimalPlaces.SelectedItem.ToString();

			// save the totals value
			pData["Totals"] = checkBoxIncludeInTotals.Checked.ToString();

			// The base panel performs no validation and always reports success. Derived panels add
			// their own checks after calling this method.
			return true;
		}

		#region Helper Methods

		/// <summary>
		/// Selects the corresponding combo box item for the given format.
		/// </summary>
		/// <param name="pFormat">The format type.</param>
		private void SelectFormatComboBoxItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat pFormat)
		{
			// try to find the FormatItem using the given format
			foreach (FormatItem item in comboBoxFormat.Items)
			{
				if (item.Format == pFormat)
				{
					comboBoxFormat.SelectedItem = item;
					return;
				}
			}
		}

		/// <summary>
		/// Selects the corresponding combo box item for the given currency.
		/// </summary>
		/// <param name="pCurrency">The currency type.</param>
		private void SelectCurrencySymbol(BSIColumnItemNumeric.BSIColumnItemNumberCurrency? pCurrency)
		{
			// if the currency in null, then don't bother looking
			if (!pCurrency.HasValue)
			{
				// A null currency clears the selection. RefreshDisplay and SaveData use this to
				// tell "no currency" apart from a selected one.
				comboBoxCurrencySymbol.SelectedItem = null;
				return;
			}

			// try to find the CurrencySymbolItem using the given currency
			foreach (CurrencySymbolItem item in comboBoxCurrencySymbol.Items)
			{
				if (item.Currency == pCurrency.Value)
				{
					comboBoxCurrencySymbol.SelectedItem = item;
					return;
				}
			}
		}

		/// <summary>
		/// Refreshes the user interface.
		/// </summary>
        protected virtual void RefreshDisplay()
		{
			// This assumes a format item is selected. LoadData always selects one first, so the
			// cast does not return null here.
			BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as FormatItem).Format;

			bool inCurrencyFormat = (format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency);
			labelCurrencySymbol.Enabled = comboBoxCurrencySymbol.Enabled = inCurrencyFormat;
			
			if (inCurrencyFormat)
			{
				// by default, we have US dollars selected for new Currency columns
				if (comboBoxCurrencySymbol.SelectedItem == null)
				{
					// This covers switching into Currency when nothing was selected before, as
					// happens with a new column.
					SelectCurrencySymbol(BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar);
				}
			}
			else
			{
				if (comboBoxCurrencySymbol.SelectedItem != null)
				{
					// Leaving Currency clears the symbol, so returning to Currency later falls
					// back to US dollars again.
					SelectCurrencySymbol(null);
				}
			}
		}

		/// <summary>
		/// Handles the event when the format changes.
		/// </summary>
		/// <param name="sender">The parent object.</param>
		/// <param name="e">The arguments for the event.</param>
		private void FormatChanged(object sender, EventArgs e)
		{
			// While ColumnPanelFormula is loading, the handler is skipped. LoadData calls
			// RefreshDisplay itself once all of the values are in place.
			if (m_bLoading)
			{
				return;
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Handles the event when the decimal places change.
		/// </summary>
		/// <param name="sender">The parent object.</param>
		/// <param name="e">The arguments for the event.</param>
        protected virtual void OnDecimalPlacesChanged(object sender, EventArgs e)
        {
		}

		/// <summary>
		/// Handles the event when the currency symbol changes.
		/// </summary>
		/// <param name="sender">The parent object.</param>
		/// <param name="e">The arguments for the event.</param>
        protected virtual void OnCurrencySymbolChanged(object sender, EventArgs e)
        {
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used. 
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();

			}
			base.Dispose(disposing);
		}

		#region Combo Box Items

		/// <summary>
		/// The FormatItem class.  Used to display in a combo box for the format options.
		/// </summary>
		internal class FormatItem
		{
			/// <summary>
			/// The BSIColumnItemNumberFormat associated with this object.
			/// </summary>
			private BSIColumnItemNumeric.BSIColumnItemNumberFormat m_format;

			/// <summary>
			/// Initializes a new instance of the <see cref="FormatItem"/> class.
			/// </summary>
			/// <param name="pFormat">The format.</param>
			public FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat pFormat)
			{
				m_format = pFormat;
			}


			/// <summary>
			/// Gets the format.
			/// </summary>
			public BSIColumnItemNumeric.BSIColumnItemNumberFormat Format
			{
				get
				{
					return m_format;
				}
			}

			/// <summary>
			/// Returns a <see cref="System.String"/> that represents this instance.  This gives our combo box a nice name to display with.
			/// </summary>
			/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
			public override string ToString()
			{
				// this just returns the text that needs to go in the combo box based on the values
				switch (m_format)
				{
					case BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal:
						return Resources.StrNumericNormal;
					case BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency:
						return Resources.StrNumericCurrency;
					case BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage:
						return Resources.StrNumericPercentage;
				}
				// Any format without its own case is shown with the Normal text.
				return Resources.StrNumericNormal;
			}
		}

		/// <summary>
		/// The CurrencySymbolItem class.  Used to display in a combo box for the currency symbol options.
		/// </summary>
		internal class CurrencySymbolItem
		{
			/// <summary>
			/// The BSIColumnItemNumberCurrency symbol associated with this object.
			/// </summary>
			private BSIColumnItemNumeric.BSIColumnItemNumberCurrency m_currency;

			/// <summary>
			/// Initializes a new instance of the <see cref="CurrencySymbolItem"/> class.
			/// </summary>
			/// <param name="pCurrency">The currency.</param>
			public CurrencySymbolItem(BSIColumnItemNumeric.BSIColumnItemNumberCurrency pCurrency)
			{
				m_currency = pCurrency;
			}

			/// <summary>
			/// Gets the currency symbol.
			/// </summary>
			public BSIColumnItemNumeric.BSIColumnItemNumberCurrency Currency
			{
				get
				{
					return m_currency;
				}
			}

			/// <summary>
			/// Returns a <see cref="System.String"/> that represents this instance.  This gives our combo box a nice name to display with.
			/// </summary>
			/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
			public override string ToString()
			{
				string name = BSIColumnItemNumeric.LookupName(m_currency);
				string symbol = BSIColumnItemNumeric.LookupSymbol(m_currency);
				// The text shown is the name followed by the symbol in parentheses.
				return string.Format("{0} ({1})", name, symbol);
			}
		}

		#endregion
	}
}
