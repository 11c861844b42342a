namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
	partial class AColumnPanelNumeric
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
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
			this.comboBoxFormat.SelectedIndexChanged += new System.EventHandler(this.FormatChanged);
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

		protected System.Windows.Forms.ComboBox comboBoxFormat;
		protected System.Windows.Forms.ComboBox comboBoxDecimalPlaces;
		protected System.Windows.Forms.ComboBox comboBoxCurrencySymbol;
		protected System.Windows.Forms.Label labelFormat;
		protected System.Windows.Forms.Label labelDecimalPlaces;
		protected System.Windows.Forms.Label labelCurrencySymbol;
		protected System.Windows.Forms.CheckBox checkBoxIncludeInTotals;
	}
}
