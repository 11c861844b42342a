namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
	partial class ColumnPanelFormula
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelFormula));
			this.textBoxExpression = new System.Windows.Forms.TextBox();
			this.labelExpression = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// comboBoxFormat
			// 
			resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
			// 
			// comboBoxDecimalPlaces
			// 
			resources.ApplyResources(this.comboBoxDecimalPlaces, "comboBoxDecimalPlaces");
			// 
			// comboBoxCurrencySymbol
			// 
			resources.ApplyResources(this.comboBoxCurrencySymbol, "comboBoxCurrencySymbol");
			// 
			// labelFormat
			// 
			resources.ApplyResources(this.labelFormat, "labelFormat");
			// 
			// labelDecimalPlaces
			// 
			resources.ApplyResources(this.labelDecimalPlaces, "labelDecimalPlaces");
			// 
			// labelCurrencySymbol
			// 
			resources.ApplyResources(this.labelCurrencySymbol, "labelCurrencySymbol");
			// 
			// checkBoxIncludeInTotals
			// 
			resources.ApplyResources(this.checkBoxIncludeInTotals, "checkBoxIncludeInTotals");
			// 
			// textBoxExpression
			// 
			resources.ApplyResources(this.textBoxExpression, "textBoxExpression");
			this.textBoxExpression.Name = "textBoxExpression";
			this.textBoxExpression.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextKeyDown);
			this.textBoxExpression.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnTextKeyPress);
			this.textBoxExpression.Leave += new System.EventHandler(this.OnTextboxLeave);
			this.textBoxExpression.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTextboxMouseDown);
			this.textBoxExpression.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
			// 
			// labelExpression
			// 
			resources.ApplyResources(this.labelExpression, "labelExpression");
			this.labelExpression.Name = "labelExpression";
			// 
			// ColumnPanelFormula
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelExpression);
			this.Controls.Add(this.textBoxExpression);
			this.Name = "ColumnPanelFormula";
			this.Controls.SetChildIndex(this.labelFormat, 0);
			this.Controls.SetChildIndex(this.labelDecimalPlaces, 0);
			this.Controls.SetChildIndex(this.labelCurrencySymbol, 0);
			this.Controls.SetChildIndex(this.checkBoxIncludeInTotals, 0);
			this.Controls.SetChildIndex(this.comboBoxFormat, 0);
			this.Controls.SetChildIndex(this.comboBoxDecimalPlaces, 0);
			this.Controls.SetChildIndex(this.comboBoxCurrencySymbol, 0);
			this.Controls.SetChildIndex(this.textBoxExpression, 0);
			this.Controls.SetChildIndex(this.labelExpression, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox textBoxExpression;
		private System.Windows.Forms.Label labelExpression;
	}
}
