namespace Mirilix.Framework.Tabs.PageSet
{
	partial class DialogSelectCategory
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSelectCategory));
			this.labelSelect = new System.Windows.Forms.Label();
			this.comboBoxCategory = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// labelSelect
			// 
			resources.ApplyResources(this.labelSelect, "labelSelect");
			this.labelSelect.Name = "labelSelect";
			// 
			// comboBoxCategory
			// 
			this.comboBoxCategory.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxCategory, "comboBoxCategory");
			this.comboBoxCategory.Name = "comboBoxCategory";
			this.comboBoxCategory.TextChanged += new System.EventHandler(this.comboBoxSelectCategory_TextChanged);
			// 
			// DialogSelectCategory
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboBoxCategory);
			this.Controls.Add(this.labelSelect);
			this.Name = "DialogSelectCategory";
			this.Load += new System.EventHandler(this.DialogSelectCategory_Load);
			this.Controls.SetChildIndex(this.labelSelect, 0);
			this.Controls.SetChildIndex(this.comboBoxCategory, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label labelSelect;
		private System.Windows.Forms.ComboBox comboBoxCategory;
	}
}
