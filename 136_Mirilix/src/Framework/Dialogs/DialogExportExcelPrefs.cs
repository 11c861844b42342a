/*
 * Presents the spreadsheet export settings and lets callers set and read each one through internal
 * properties that map straight onto a check box state or a combo box index. Two combo boxes choose
 * the thousands separator and the decimal symbol. Any change to either rebuilds a sample number
 * label, so the user sees the resulting format. Choosing the first worksheet option disables the
 * combine-tables check box, and any other choice enables it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// Convert From PDF preferences for .xlsx output
	/// </summary>
	public class DialogExportExcelPrefs : Mirilix.Framework.Dialogs.Dialog
	{
		private IContainer components = null;

		#region Dialog property accesors
		///////////////////////////////////////////////////////////////////////////////
		internal Int32 ExcelNumberSets
		{
			// Returns the raw item index, so -1 means nothing is selected. The setter accepts only
			// -1 up to one less than the item count, which is two items here. A real change of
			// index raises the handler that enables or disables the combine-tables box.
			get { return this.comboBoxWorksheets.SelectedIndex; }
			set { this.comboBoxWorksheets.SelectedIndex = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean ExcelIncludeNonTables
		{
			get { return this.checkBoxIncludeNonTableContent.Checked; }
			set { this.checkBoxIncludeNonTableContent.Checked = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Boolean ExcelCombineTables
		{
			get { return this.checkBoxCombineTables.Checked; }
			set { this.checkBoxCombineTables.Checked = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Int32 ExcelThousandsSeparator
		{
			// Setting this raises SelectedIndexChanged only when the index actually changes, and
			// that refreshes the sample label. ExcelDecimalSymbol behaves the same way.
			get { return this.comboBoxThousandsSeparator.SelectedIndex; }
			set { this.comboBoxThousandsSeparator.SelectedIndex = value; }
		}
		///////////////////////////////////////////////////////////////////////////////
		internal Int32 ExcelDecimalSymbol
		{
			get { return this.comboBoxDecimalSymbol.SelectedIndex; }
			set { this.comboBoxDecimalSymbol.SelectedIndex = value; }
		}
		#endregion

		///////////////////////////////////////////////////////////////////////////////
		public DialogExportExcelPrefs()
		{
			InitializeComponent();
		}

		///////////////////////////////////////////////////////////////////////////////
		private void comboBoxThousandsSeparator_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateSampleText();
		}

		///////////////////////////////////////////////////////////////////////////////
		private void comboBoxDecimalSymbol_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateSampleText();
		}

		///////////////////////////////////////////////////////////////////////////////
		private void UpdateSampleText()
		{
			// Index 0 gives a comma, and every other index gives a period, including -1 when
			// nothing is selected.
			String thousands = this.comboBoxThousandsSeparator.SelectedIndex == 0 ? "," : ".";
			String decimals = this.comboBoxDecimalSymbol.SelectedIndex == 0 ? "," : ".";
			
			// With thousands at index 0 and decimal at index 1, the label shows the resource
			// prefix and then 123,456.78. Both symbols are allowed to match: both at index 0 gives
			// 123,456,78.
			this.labelNumericSample.Text = String.Format("{0}  123{1}456{2}78", Resources.StrSampleColon, thousands, decimals);
		}

		///////////////////////////////////////////////////////////////////////////////
		private void comboBoxWorksheets_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only the Enabled flag changes and Checked is left as it was, so ExcelCombineTables
			// can still return true while the box is disabled.
			if (this.comboBoxWorksheets.SelectedIndex == 0)
			{
				// Can't combine tables
				this.checkBoxCombineTables.Enabled = false;
			}
			else
			{
				this.checkBoxCombineTables.Enabled = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the container only on an explicit dispose, then always hands on to the base
			// dialog.
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogExportExcelPrefs));
			this.groupBoxWorkbookSettings = new System.Windows.Forms.GroupBox();
			this.checkBoxCombineTables = new System.Windows.Forms.CheckBox();
			this.checkBoxIncludeNonTableContent = new System.Windows.Forms.CheckBox();
			this.comboBoxWorksheets = new System.Windows.Forms.ComboBox();
			this.groupBoxNumericSettings = new System.Windows.Forms.GroupBox();
			this.labelNumericSample = new System.Windows.Forms.Label();
			this.labelDecimalSymbol = new System.Windows.Forms.Label();
			this.comboBoxThousandsSeparator = new System.Windows.Forms.ComboBox();
			this.labelThousandsSeparator = new System.Windows.Forms.Label();
			this.comboBoxDecimalSymbol = new System.Windows.Forms.ComboBox();
			this.groupBoxWorkbookSettings.SuspendLayout();
			this.groupBoxNumericSettings.SuspendLayout();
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
			// groupBoxWorkbookSettings
			// 
			resources.ApplyResources(this.groupBoxWorkbookSettings, "groupBoxWorkbookSettings");
			this.groupBoxWorkbookSettings.Controls.Add(this.checkBoxCombineTables);
			this.groupBoxWorkbookSettings.Controls.Add(this.checkBoxIncludeNonTableContent);
			this.groupBoxWorkbookSettings.Controls.Add(this.comboBoxWorksheets);
			this.groupBoxWorkbookSettings.Name = "groupBoxWorkbookSettings";
			this.groupBoxWorkbookSettings.TabStop = false;
			// 
			// checkBoxCombineTables
			// 
			resources.ApplyResources(this.checkBoxCombineTables, "checkBoxCombineTables");
			this.checkBoxCombineTables.Name = "checkBoxCombineTables";
			this.checkBoxCombineTables.UseVisualStyleBackColor = true;
			// 
			// checkBoxIncludeNonTableContent
			// 
			resources.ApplyResources(this.checkBoxIncludeNonTableContent, "checkBoxIncludeNonTableContent");
			this.checkBoxIncludeNonTableContent.Name = "checkBoxIncludeNonTableContent";
			this.checkBoxIncludeNonTableContent.UseVisualStyleBackColor = true;
			// 
			// comboBoxWorksheets
			// 
			this.comboBoxWorksheets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWorksheets.FormattingEnabled = true;
			this.comboBoxWorksheets.Items.AddRange(new object[] {
            resources.GetString("comboBoxWorksheets.Items"),
            resources.GetString("comboBoxWorksheets.Items1")});
			resources.ApplyResources(this.comboBoxWorksheets, "comboBoxWorksheets");
			this.comboBoxWorksheets.Name = "comboBoxWorksheets";
			this.comboBoxWorksheets.SelectedIndexChanged += new System.EventHandler(this.comboBoxWorksheets_SelectedIndexChanged);
			// 
			// groupBoxNumericSettings
			// 
			resources.ApplyResources(this.groupBoxNumericSettings, "groupBoxNumericSettings");
			this.groupBoxNumericSettings.Controls.Add(this.labelNumericSample);
			this.groupBoxNumericSettings.Controls.Add(this.labelDecimalSymbol);
			this.groupBoxNumericSettings.Controls.Add(this.comboBoxThousandsSeparator);
			this.groupBoxNumericSettings.Controls.Add(this.labelThousandsSeparator);
			this.groupBoxNumericSettings.Controls.Add(this.comboBoxDecimalSymbol);
			this.groupBoxNumericSettings.Name = "groupBoxNumericSettings";
			this.groupBoxNumericSettings.TabStop = false;
			// 
			// labelNumericSample
			// 
			resources.ApplyResources(this.labelNumericSample, "labelNumericSample");
			this.labelNumericSample.Name = "labelNumericSample";
			// 
			// labelDecimalSymbol
			// 
			resources.ApplyResources(this.labelDecimalSymbol, "labelDecimalSymbol");
			this.labelDecimalSymbol.Name = "labelDecimalSymbol";
			// 
			// comboBoxThousandsSeparator
			// 
			this.comboBoxThousandsSeparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxThousandsSeparator.FormattingEnabled = true;
			this.comboBoxThousandsSeparator.Items.AddRange(new object[] {
            resources.GetString("comboBoxThousandsSeparator.Items"),
            resources.GetString("comboBoxThousandsSeparator.Items1")});
			resources.ApplyResources(this.comboBoxThousandsSeparator, "comboBoxThousandsSeparator");
			this.comboBoxThousandsSeparator.Name = "comboBoxThousandsSeparator";
			this.comboBoxThousandsSeparator.SelectedIndexChanged += new System.EventHandler(this.comboBoxThousandsSeparator_SelectedIndexChanged);
			// 
			// labelThousandsSeparator
			// 
			resources.ApplyResources(this.labelThousandsSeparator, "labelThousandsSeparator");
			this.labelThousandsSeparator.Name = "labelThousandsSeparator";
			// 
			// comboBoxDecimalSymbol
			// 
			this.comboBoxDecimalSymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDecimalSymbol.FormattingEnabled = true;
			this.comboBoxDecimalSymbol.Items.AddRange(new object[] {
            resources.GetString("comboBoxDecimalSymbol.Items"),
            resources.GetString("comboBoxDecimalSymbol.Items1")});
			resources.ApplyResources(this.comboBoxDecimalSymbol, "comboBoxDecimalSymbol");
			this.comboBoxDecimalSymbol.Name = "comboBoxDecimalSymbol";
			this.comboBoxDecimalSymbol.SelectedIndexChanged += new System.EventHandler(this.comboBoxDecimalSymbol_SelectedIndexChanged);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxNumericSettings);
			this.Controls.Add(this.groupBoxWorkbookSettings);
			this.Name = "DialogExportExcelPrefs";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxWorkbookSettings, 0);
			this.Controls.SetChildIndex(this.groupBoxNumericSettings, 0);
			this.groupBoxWorkbookSettings.ResumeLayout(false);
			this.groupBoxWorkbookSettings.PerformLayout();
			this.groupBoxNumericSettings.ResumeLayout(false);
			this.groupBoxNumericSettings.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These controls are created in InitializeComponent, which also wires all three combo
		/// boxes to the handlers above. The accessor properties use these fields directly.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBoxWorkbookSettings;
		private System.Windows.Forms.CheckBox checkBoxCombineTables;
		private System.Windows.Forms.CheckBox checkBoxIncludeNonTableContent;
		private System.Windows.Forms.ComboBox comboBoxWorksheets;
		private System.Windows.Forms.GroupBox groupBoxNumericSettings;
		private System.Windows.Forms.Label labelNumericSample;
		private System.Windows.Forms.Label labelDecimalSymbol;
		private System.Windows.Forms.ComboBox comboBoxThousandsSeparator;
		private System.Windows.Forms.Label labelThousandsSeparator;
		private System.Windows.Forms.ComboBox comboBoxDecimalSymbol;
	}
}
