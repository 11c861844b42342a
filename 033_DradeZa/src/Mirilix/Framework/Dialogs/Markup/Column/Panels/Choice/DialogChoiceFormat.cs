/*
 * Picks a number format (Normal, Currency or Percentage), 0 to 8 decimal places, a currency symbol
 * and an allow-custom-text flag, all passed in and out as strings. The currency combo box is
 * enabled only while Currency is the selected format. The Currency setter reads the selected
 * format, so callers must set Format before Currency, and every getter except AllowCustomText
 * needs an item selected first.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice
{
    public class DialogChoiceFormat : Dialog
    {
        private IContainer             components     = null;
        protected ComboBox             comboBoxCurrencySymbol = null;
        protected ComboBox             comboBoxDecimalPlaces  = null;
        private Label                  labelCurrSymbol= null;
        private Label                  label3         = null;
        protected ComboBox             comboBoxFormat = null;
        private Label                  labelFormat    = null;
        private GroupBox               groupBox1      = null;
        private CheckBox               chkBoxCustText = null;

        
        /// <summary>
        /// Wires the format combo to onFormatChanged, so enabling the currency combo follows each
        /// format selection.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogChoiceFormat));
            this.comboBoxCurrencySymbol = new System.Windows.Forms.ComboBox();
            this.comboBoxDecimalPlaces  = new System.Windows.Forms.ComboBox();
            this.labelCurrSymbol= new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxFormat = new System.Windows.Forms.ComboBox();
            this.labelFormat    = new System.Windows.Forms.Label();
            this.groupBox1      = new System.Windows.Forms.GroupBox();
            this.chkBoxCustText = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // comboBoxCurrencySymbol
            // 
            this.comboBoxCurrencySymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCurrencySymbol.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCurrencySymbol, "comboBoxCurrencySymbol");
            this.comboBoxCurrencySymbol.Name = "comboBoxCurrencySymbol";
            // 
            // comboBoxDecimalPlaces
            // 
            this.comboBoxDecimalPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDecimalPlaces.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDecimalPlaces, "comboBoxDecimalPlaces");
            this.comboBoxDecimalPlaces.Name = "comboBoxDecimalPlaces";
            // 
            // labelCurrSymbol
            // 
            resources.ApplyResources(this.labelCurrSymbol, "labelCurrencySymbol");
            this.labelCurrSymbol.Name = "labelCurrencySymbol";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "labelDecimalPlaces");
            this.label3.Name = "labelDecimalPlaces";
            // 
            // comboBoxFormat
            // 
            this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFormat.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.onFormatChanged);
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            this.labelFormat.Name = "labelFormat";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBoxCurrencySymbol);
            this.groupBox1.Controls.Add(this.labelFormat);
            this.groupBox1.Controls.Add(this.comboBoxDecimalPlaces);
            this.groupBox1.Controls.Add(this.comboBoxFormat);
            this.groupBox1.Controls.Add(this.labelCurrSymbol);
            this.groupBox1.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox1, "groupBoxNumberFormat");
            this.groupBox1.Name = "groupBoxNumberFormat";
            this.groupBox1.TabStop = false;
            // 
            // chkBoxCustText
            // 
            resources.ApplyResources(this.chkBoxCustText, "checkBoxAllowCustomText");
            this.chkBoxCustText.Name = "checkBoxAllowCustomText";
            this.chkBoxCustText.UseVisualStyleBackColor = true;
            // 
            // DialogChoiceFormat
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkBoxCustText);
            this.Controls.Add(this.groupBox1);
            this.Name = "DialogChoiceFormat";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.chkBoxCustText, 0);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Fills the lists but selects nothing; reading Format, Precision or Currency before they
        /// are set or chosen dereferences a null selection.
        /// </summary>
        public DialogChoiceFormat()
        {
            InitializeComponent();

            comboBoxFormat.Items.Add(new AColumnPanelNumeric.FormatItem(PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal));
            comboBoxFormat.Items.Add(new AColumnPanelNumeric.FormatItem(PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency));
            comboBoxFormat.Items.Add(new AColumnPanelNumeric.FormatItem(PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage));

            // Adds the strings "0" through "8", which the Precision setter matches by string
            // value.
            for (int i=0; i<=8; i++)
            {
                comboBoxDecimalPlaces.Items.Add(i.ToString());
            }

            // Adds one currency item for each value of the currency enum.
            foreach (PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberCurrency currType in System.Enum.GetValues(typeof(PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberCurrency)))
            {
                this.comboBoxCurrencySymbol.Items.Add(new AColumnPanelNumeric.CurrencySymbolItem(currType));
            }
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        public bool AllowCustomText
        {
            get { return chkBoxCustText.Checked; }
            set
            {
                chkBoxCustText.Checked = value;
            }
        }

        /// <summary>
        /// The getter returns the enum name of the selected format; the setter maps null or empty
        /// to Normal and otherwise converts the text, then selects the matching item, leaving the
        /// selection unchanged if none matches.
        /// </summary>
        public string Format
        {
            get
            {
                PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;
                return format.ToString();
            }
            set
            {
                PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat format = PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal;

                if (!string.IsNullOrEmpty(value))
                {
                    format = PDF.Columns.BSIColumnItemNumeric.s_toFormat(value);
                }

                foreach (AColumnPanelNumeric.FormatItem item in comboBoxFormat.Items)
                {
                    if (item.Format == format)
                    {
                        comboBoxFormat.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the selected text, e.g. "2"; the setter falls back to "2" for null or empty
        /// input and selects the item equal to the given string.
        /// </summary>
        public string Precision
        {
            get { return comboBoxDecimalPlaces.SelectedItem.ToString(); }
            set
            {
                string precision = "2";

                if (!string.IsNullOrEmpty(value))
                {
                    precision = value;
                }

                comboBoxDecimalPlaces.SelectedItem = precision;
            }
        }

        /// <summary>
        /// The setter uses Dollar unless the selected format is Currency and the text is non-empty;
        /// with Format "Percentage", Currency "Euro" still selects Dollar, and the combo stays
        /// disabled.
        /// </summary>
        public string Currency
        {
            get
            {
                PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberCurrency currency = (comboBoxCurrencySymbol.SelectedItem as AColumnPanelNumeric.CurrencySymbolItem).Currency;
                return currency.ToString();
            }
            set
            {
                PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;
                PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberCurrency currency = PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar;

                if (format == PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency && !string.IsNullOrEmpty(value))
                {
                    currency = PDF.Columns.BSIColumnItemNumeric.s_toCurrency(value);
                }

                foreach (AColumnPanelNumeric.CurrencySymbolItem item in comboBoxCurrencySymbol.Items)
                {
                    if (item.Currency == currency)
                    {
                        comboBoxCurrencySymbol.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs for both user and setter changes, so setting Format also updates whether the
        /// currency combo is enabled.
        /// </summary>
        private void onFormatChanged(object pSender, EventArgs pArgs)
        {
            PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;
            comboBoxCurrencySymbol.Enabled = (format == PDF.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency);
        }
    }
}
