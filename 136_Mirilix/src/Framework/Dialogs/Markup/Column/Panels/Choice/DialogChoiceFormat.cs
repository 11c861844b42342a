/*
 * Edits the number format of a choice column: the format kind, decimal places, currency symbol and
 * whether custom text is allowed. Properties exchange these as strings. Getters read the selected
 * combo items; setters parse the strings and select the matching item, falling back to Normal, "2"
 * and Dollar on empty input. The Currency setter reads the format that is currently selected, so
 * Format must be assigned before Currency. Selecting a format enables the currency symbol box only
 * for Currency.
 */
using System;
using System.Windows.Forms;
using DradeZa.Columns;


namespace Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice
{
   /// <summary>
   /// Dialog to Set the Number Format for a Choice Column
   /// </summary>
   public class DialogChoiceFormat : Dialog
   {
      /// <summary>
      /// Dialog to set the Number Format for a Choice Column
      /// </summary>
      public DialogChoiceFormat()
      {
         InitializeComponent();

         // Items wrap enum values; the setters below find the item to select by comparing each
         // item's Format rather than by reference.
         comboBoxFormat.Items.Add(new AColumnPanelNumeric.FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal));
         comboBoxFormat.Items.Add(new AColumnPanelNumeric.FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency));
         comboBoxFormat.Items.Add(new AColumnPanelNumeric.FormatItem(BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage));

         // Adds the strings "0" to "8"; a precision value must equal one of these strings for the
         // setter to match an item.
         for (int i=0; i<=8; ++i)
            comboBoxDecimalPlaces.Items.Add(i.ToString());

         // One item per currency enum value, in enum order; the Currency setter matches items by
         // their Currency field.
         foreach (BSIColumnItemNumeric.BSIColumnItemNumberCurrency curr in Enum.GetValues(typeof(BSIColumnItemNumeric.BSIColumnItemNumberCurrency)))
            comboBoxCurrencySymbol.Items.Add(new AColumnPanelNumeric.CurrencySymbolItem(curr));
      }

      public bool AllowCustomText
      {
         get { return checkBoxAllowCustomText.Checked; }
         set { checkBoxAllowCustomText.Checked = value; }
      }

      public string Format
      {
         get
         {
            BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;
            // Stored as the enum member's name, which ParseFormat in the setter turns back into
            // the enum.
            return format.ToString();
         }
         set
         {
            // Null or empty input selects Normal; anything else goes through ParseFormat.
            BSIColumnItemNumeric.BSIColumnItemNumberFormat format = BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal;

            if (!string.IsNullOrEmpty(value))
            {
               format = BSIColumnItemNumeric.ParseFormat(value);
            }

            // Selects the first item with the parsed format; if no item matches, this loop leaves
            // the current selection as it was.
            foreach (AColumnPanelNumeric.FormatItem curr in comboBoxFormat.Items)
            {
               if (curr.Format == format)
               {
                  comboBoxFormat.SelectedItem = curr;
                  break;
               }
            }
         }
      }

      public string Precision
      {
         get
         {
            // Returns the selected decimal-place string, for example "2".
            return comboBoxDecimalPlaces.SelectedItem.ToString();
         }
         set
         {
            // Null or empty input selects two decimal places.
            string precision = "2";

            if (!string.IsNullOrEmpty(value))
            {
               precision = value;
            }

            comboBoxDecimalPlaces.SelectedItem = precision;
         }
      }

      public string Currency
      {
         get
         {
            BSIColumnItemNumeric.BSIColumnItemNumberCurrency currency = (comboBoxCurrencySymbol.SelectedItem as AColumnPanelNumeric.CurrencySymbolItem).Currency;
            return currency.ToString();
         }
         set
         {
            // Depends on the format selected at this moment. A stored currency is applied only
            // when that format is Currency; with Percentage selected, for example, Dollar is
            // chosen whatever the value says.
            BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;
            BSIColumnItemNumeric.BSIColumnItemNumberCurrency currency = BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar;

            if (format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency && !string.IsNullOrEmpty(value))
            {
               currency = BSIColumnItemNumeric.ParseCurrency(value);
            }

            foreach (AColumnPanelNumeric.CurrencySymbolItem curr in comboBoxCurrencySymbol.Items)
            {
               if (curr.Currency == currency)
               {
                  comboBoxCurrencySymbol.SelectedItem = curr;
                  break;
               }
            }
         }
      }

      private void comboBoxFormat_SelectedIndexChanged(object sender, EventArgs e)
      {
         BSIColumnItemNumeric.BSIColumnItemNumberFormat format = (comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;
         // The format setter also raises this handler when it changes the selection, so loading
         // values updates the enabled state as well.
         comboBoxCurrencySymbol.Enabled = format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Currency;
      }

      #region Windows Form Designer generated code

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogChoiceFormat));
         this.comboBoxCurrencySymbol = new System.Windows.Forms.ComboBox();
         this.comboBoxDecimalPlaces = new System.Windows.Forms.ComboBox();
         this.labelCurrencySymbol = new System.Windows.Forms.Label();
         this.labelDecimalPlaces = new System.Windows.Forms.Label();
         this.comboBoxFormat = new System.Windows.Forms.ComboBox();
         this.labelFormat = new System.Windows.Forms.Label();
         this.groupBoxNumberFormat = new System.Windows.Forms.GroupBox();
         this.checkBoxAllowCustomText = new System.Windows.Forms.CheckBox();
         this.groupBoxNumberFormat.SuspendLayout();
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
         // labelCurrencySymbol
         // 
         resources.ApplyResources(this.labelCurrencySymbol, "labelCurrencySymbol");
         this.labelCurrencySymbol.Name = "labelCurrencySymbol";
         // 
         // labelDecimalPlaces
         // 
         resources.ApplyResources(this.labelDecimalPlaces, "labelDecimalPlaces");
         this.labelDecimalPlaces.Name = "labelDecimalPlaces";
         // 
         // comboBoxFormat
         // 
         this.comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxFormat.FormattingEnabled = true;
         resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
         this.comboBoxFormat.Name = "comboBoxFormat";
         this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxFormat_SelectedIndexChanged);
         // 
         // labelFormat
         // 
         resources.ApplyResources(this.labelFormat, "labelFormat");
         this.labelFormat.Name = "labelFormat";
         // 
         // groupBoxNumberFormat
         // 
         this.groupBoxNumberFormat.Controls.Add(this.comboBoxCurrencySymbol);
         this.groupBoxNumberFormat.Controls.Add(this.labelFormat);
         this.groupBoxNumberFormat.Controls.Add(this.comboBoxDecimalPlaces);
         this.groupBoxNumberFormat.Controls.Add(this.comboBoxFormat);
         this.groupBoxNumberFormat.Controls.Add(this.labelCurrencySymbol);
         this.groupBoxNumberFormat.Controls.Add(this.labelDecimalPlaces);
         resources.ApplyResources(this.groupBoxNumberFormat, "groupBoxNumberFormat");
         this.groupBoxNumberFormat.Name = "groupBoxNumberFormat";
         this.groupBoxNumberFormat.TabStop = false;
         // 
         // checkBoxAllowCustomText
         // 
         resources.ApplyResources(this.checkBoxAllowCustomText, "checkBoxAllowCustomText");
         this.checkBoxAllowCustomText.Name = "checkBoxAllowCustomText";
         this.checkBoxAllowCustomText.UseVisualStyleBackColor = true;
         // 
         // DialogChoiceFormat
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.checkBoxAllowCustomText);
         this.Controls.Add(this.groupBoxNumberFormat);
         this.Name = "DialogChoiceFormat";
         this.Controls.SetChildIndex(this.buttonOK, 0);
         this.Controls.SetChildIndex(this.buttonCancel, 0);
         this.Controls.SetChildIndex(this.groupBoxNumberFormat, 0);
         this.Controls.SetChildIndex(this.checkBoxAllowCustomText, 0);
         this.groupBoxNumberFormat.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      private System.ComponentModel.IContainer components = null;

      protected System.Windows.Forms.ComboBox comboBoxCurrencySymbol;
      protected System.Windows.Forms.ComboBox comboBoxDecimalPlaces;
      private System.Windows.Forms.Label labelCurrencySymbol;
      private System.Windows.Forms.Label labelDecimalPlaces;
      protected System.Windows.Forms.ComboBox comboBoxFormat;
      private System.Windows.Forms.Label labelFormat;
      private System.Windows.Forms.GroupBox groupBoxNumberFormat;
      private System.Windows.Forms.CheckBox checkBoxAllowCustomText;

      #endregion
   }
}
