/*
 * Provides a settings panel for a numeric column: a format (normal, currency or percentage),
 * decimal places from 0 to 6, a currency symbol and an include-in-totals flag, all exchanged with
 * the caller as a string dictionary. The constructor fills the three combo boxes. LoadData reads
 * the keys Format, Currency, Precision and Totals, using defaults for missing ones, and selects
 * the matching items; SaveData writes the current selections back under the same keys.
 * RefreshDisplay keeps the currency controls in step with the chosen format, and m_bLoading lets a
 * derived class stop format-change events from running it while data is loading.
 */
using DradeZa.Columns;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
	/// <summary>
	/// Summary description for AColumnPanelNumeric.
	/// </summary>
	public class AColumnPanelNumeric : AColumnPanel
	{
		public AColumnPanelNumeric()
		{
			// Creates the combo boxes, so it must run before the item lists below are filled.
			InitializeComponent();

			// 
			// comboBoxFormat
			// 
            m_bLoading = false;
			// Items carry the enum value and show localized text through FormatItem.ToString; the
			// order of these calls is the drop-down order.
			this.comboBoxFormat.Items.Add(new FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal));
			this.comboBoxFormat.Items.Add(new FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency));
			this.comboBoxFormat.Items.Add(new FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage));

			// 
			// comboBoxDecimalPlaces
			// 
			for (int ii = 0; ii <= 6; ii++)
			{
				// Items are the strings "0" to "6"; LoadData selects by a matching string and
				// SaveData writes the selected string back, so precision travels as text.
				this.comboBoxDecimalPlaces.Items.Add(ii.ToString());
			}

			// Adds one item per currency enum value, in the order Enum.GetValues returns them,
			// sorted by underlying value.
			BSIColumnItemNumeric.BSIColumnItemNumberCurrency[] vList = (BSIColumnItemNumeric.BSIColumnItemNumberCurrency[])Enum.GetValues(typeof(BSIColumnItemNumeric.BSIColumnItemNumberCurrency));
            foreach (BSIColumnItemNumeric.BSIColumnItemNumberCurrency vCurrency in vList)
			{
				this.comboBoxCurrencySymbol.Items.Add(new CurrencySymbolItem(vCurrency));
			}
		}

		#region async panel sync
		/// <summary>
		/// LoadData
		/// </summary>
		public override void LoadData(Dictionary<string, string> pData)
		{
			// A missing Format key means Normal.
			BSIColumnItemNumeric.BSIColumnItemNumberFormat vFormat = BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal;
			string vValue;
			if (pData.TryGetValue("Format", out vValue))
			{
				vFormat = BSIColumnItemNumeric.ParseStringToFormat(vValue);
			}
			SetFormat(vFormat);

			// Currency stays null for non-currency formats, which clears the currency selection;
			// for the currency format a missing Currency key falls back to Dollar.
			BSIColumnItemNumeric.BSIColumnItemNumberCurrency? vCurrency = null;
			if (vFormat == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency)
			{
				if (pData.TryGetValue("Currency", out vValue))
				{
					vCurrency = BSIColumnItemNumeric.ParseStringToCurrency(vValue);
				}
				else
				{
					vCurrency = BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar;
				}
			}

			SetCurrencySymbol(vCurrency);

			if (!pData.TryGetValue("Precision", out vValue))
			{
				// Default precision is two places; a stored value is selected only if it equals
				// one of the "0" to "6" item strings.
				vValue = "2";
			}
			this.comboBoxDecimalPlaces.SelectedItem = vValue;


			bool vTotalFlag = true;
			if (pData.TryGetValue("Totals", out vValue))
			{
				// Boolean.Parse accepts only "True" or "False", ignoring case and surrounding
				// whitespace, and throws on anything else, so a malformed Totals value ends the
				// load here.
				vTotalFlag = Boolean.Parse(vValue);
			}
			this.checkBoxIncludeInTotals.Checked = vTotalFlag;

			// Runs even when format-change events were ignored during loading, so the currency
			// controls end up matching the loaded format.
			RefreshDisplay();
		}

		/// <summary>
		/// SaveData
		/// </summary>
		public override bool SaveData(Dictionary<string, string> pData)
		{
			// Requires a selected format item; the enum name becomes the stored text.
			BSIColumnItemNumeric.BSIColumnItemNumberFormat vFormat = (this.comboBoxFormat.SelectedItem as FormatItem).Format;
			pData["Format"] = vFormat.ToString();

			if (vFormat == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency)
			{
				// Currency is written only for the currency format; for other formats any existing
				// Currency entry in pData is left as it was.
				pData["Currency"] = (this.comboBoxCurrencySymbol.SelectedItem as CurrencySymbolItem).Currency.ToString();
			}

			pData["Precision"] = this.comboBoxDecimalPlaces.SelectedItem.ToString();

			pData["Totals"] = this.checkBoxIncludeInTotals.Checked.ToString();

			// The numeric settings have no validation step, so this always reports success.
			return true;
		}
		#endregion

		#region Aux methods
		/// <summary>
		/// SetFormat
		/// </summary>
		private void SetFormat(BSIColumnItemNumeric.BSIColumnItemNumberFormat pFormat)
		{
			// A format with no matching item leaves the current selection unchanged.
			foreach (FormatItem vItem in this.comboBoxFormat.Items)
			{
				if (vItem.Format == pFormat)
				{
					this.comboBoxFormat.SelectedItem = vItem;
					return;
				}
			}
		}

		/// <summary>
		/// SetCurrencySymbol
		/// </summary>
		private void SetCurrencySymbol(BSIColumnItemNumeric.BSIColumnItemNumberCurrency? pCurrency)
		{
			// Null clears the selection, which is how non-currency formats show no symbol.
			if (pCurrency == null)
			{
				this.comboBoxCurrencySymbol.SelectedItem = null;
				return;
			}

			foreach (CurrencySymbolItem vItem in this.comboBoxCurrencySymbol.Items)
			{
				if (vItem.Currency == pCurrency)
				{
					this.comboBoxCurrencySymbol.SelectedItem = vItem;
					return;
				}
			}
		}

		/// <summary>
		/// RefreshDisplay
		/// </summary>
		protected virtual void RefreshDisplay()
		{
			// Needs a selected format item; the currency label and box are enabled only for the
			// currency format.
			BSIColumnItemNumeric.BSIColumnItemNumberFormat vFormat = (this.comboBoxFormat.SelectedItem as FormatItem).Format;
			bool vEnabled = (vFormat == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency);
			this.labelCurrencySymbol.Enabled = this.comboBoxCurrencySymbol.Enabled = vEnabled;
            
            if (vEnabled)
            {
				// Switching to currency with nothing selected picks Dollar, so SaveData finds a
				// currency item to write; leaving currency clears the selection.
				if (this.comboBoxCurrencySymbol.SelectedItem == null)
                {
                    SetCurrencySymbol(BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar);
                }
            }
            else if(this.comboBoxCurrencySymbol.SelectedItem != null)
            {
                SetCurrencySymbol(null);
            }
		}
		#endregion

		/// <summary>
		/// True while a derived class loads data; OnFormatChanged then skips RefreshDisplay, and
		/// LoadData calls it once at the end instead.
		/// </summary>
		protected bool m_bLoading;		

		#region Event Handlers
		/// <summary>
		/// OnFormatChanged
		/// </summary>
		private void OnFormatChanged(object sender, EventArgs e)
		{
			// Selection changes made by SetFormat during a load are ignored here.
			if (m_bLoading) return;
			RefreshDisplay();
		}

		/// <summary>
		/// OnDecimalPlacesChanged
		/// </summary>
		protected virtual void OnDecimalPlacesChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// OnCurrencySymbolChanged
		/// </summary>
		protected virtual void OnCurrencySymbolChanged(object sender, EventArgs e)
		{
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Releases the designer components once and nulls the field, so a second call skips them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AColumnPanelNumeric));
            this.labelFormat = new System.Windows.Forms.Label();
            this.comboBoxFormat = new System.Windows.Forms.ComboBox();
            this.labelDecimalPlaces = new System.Windows.Forms.Label();
            this.labelCurrencySymbol = new System.Windows.Forms.Label();
            this.comboBoxDecimalPlaces = new System.Windows.Forms.ComboBox();
            this.comboBoxCurrencySymbol = new System.Windows.Forms.ComboBox();
            this.checkBoxIncludeInTotals = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            this.labelFormat.Name = "labelFormat";
            // 
            // comboBoxFormat
            // 
            resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
            this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat.FormattingEnabled = true;
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.OnFormatChanged);
            // 
            // labelDecimalPlaces
            // 
            resources.ApplyResources(this.labelDecimalPlaces, "labelDecimalPlaces");
            this.labelDecimalPlaces.Name = "labelDecimalPlaces";
            // 
            // labelCurrencySymbol
            // 
            resources.ApplyResources(this.labelCurrencySymbol, "labelCurrencySymbol");
            this.labelCurrencySymbol.Name = "labelCurrencySymbol";
            // 
            // comboBoxDecimalPlaces
            // 
            resources.ApplyResources(this.comboBoxDecimalPlaces, "comboBoxDecimalPlaces");
            this.comboBoxDecimalPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDecimalPlaces.FormattingEnabled = true;
            this.comboBoxDecimalPlaces.Name = "comboBoxDecimalPlaces";
            this.comboBoxDecimalPlaces.SelectedIndexChanged += new System.EventHandler(this.OnDecimalPlacesChanged);
            // 
            // comboBoxCurrencySymbol
            // 
            resources.ApplyResources(this.comboBoxCurrencySymbol, "comboBoxCurrencySymbol");
            this.comboBoxCurrencySymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCurrencySymbol.FormattingEnabled = true;
            this.comboBoxCurrencySymbol.Name = "comboBoxCurrencySymbol";
            this.comboBoxCurrencySymbol.SelectedIndexChanged += new System.EventHandler(this.OnCurrencySymbolChanged);
            // 
            // checkBoxIncludeInTotals
            // 
            resources.ApplyResources(this.checkBoxIncludeInTotals, "checkBoxIncludeInTotals");
            this.checkBoxIncludeInTotals.Name = "checkBoxIncludeInTotals";
            this.checkBoxIncludeInTotals.UseVisualStyleBackColor = true;
            // 
            // AColumnPanelNumeric
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxIncludeInTotals);
            this.Controls.Add(this.comboBoxCurrencySymbol);
            this.Controls.Add(this.comboBoxDecimalPlaces);
            this.Controls.Add(this.labelCurrencySymbol);
            this.Controls.Add(this.labelDecimalPlaces);
            this.Controls.Add(this.comboBoxFormat);
            this.Controls.Add(this.labelFormat);
            this.Name = "AColumnPanelNumeric";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.ComboBox comboBoxFormat;
		protected System.Windows.Forms.ComboBox comboBoxDecimalPlaces;
		protected System.Windows.Forms.ComboBox comboBoxCurrencySymbol;
		protected System.Windows.Forms.Label labelFormat;
		protected System.Windows.Forms.Label labelDecimalPlaces;
		protected System.Windows.Forms.Label labelCurrencySymbol;
		protected System.Windows.Forms.CheckBox checkBoxIncludeInTotals;

		#region Items
		/// <summary>
		/// Combo box entry pairing a format value with its localized display text; the combo box
		/// shows the result of ToString.
		/// </summary>
		internal class FormatItem
		{
			private BSIColumnItemNumeric.BSIColumnItemNumberFormat m_Format;
			public FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat pFormat)
			{
				m_Format = pFormat;
			}
			public BSIColumnItemNumeric.BSIColumnItemNumberFormat Format
			{
				get { return m_Format; }
			}
			override public string ToString()
			{
				switch (m_Format)
				{
					case BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency:
						return Mirilix.Properties.Resources.StrNumericCurrency;
					case BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage:
						return Mirilix.Properties.Resources.StrNumericPercentage;
					// Any unlisted format value displays with the normal text.
					case BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal:
					default:
						return Mirilix.Properties.Resources.StrNumericNormal;
				}
			}
		}

		/// <summary>
		/// Combo box entry for one currency value, displayed as its looked-up name followed by its
		/// symbol in parentheses.
		/// </summary>
		internal class CurrencySymbolItem
		{
			private BSIColumnItemNumeric.BSIColumnItemNumberCurrency m_Currency;
			public CurrencySymbolItem(BSIColumnItemNumeric.BSIColumnItemNumberCurrency pCurrency)
			{
				m_Currency = pCurrency;
			}
			public BSIColumnItemNumeric.BSIColumnItemNumberCurrency Currency
			{
				get { return m_Currency; }
			}
			override public string ToString()
			{
                string vName = BSIColumnItemNumeric.LookupName(m_Currency);
                string vSymbol = BSIColumnItemNumeric.LookupSymbol(m_Currency);
                return string.Format("{0} ({1})", vName, vSymbol);
			}
		}
		#endregion
	}
}
