namespace Mirilix.Framework.Tabs.PageSet
{
	partial class DialogSelectTemplate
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSelectTemplate));
			this.labelSelectTemplate = new System.Windows.Forms.Label();
			this.comboBoxTemplate = new System.Windows.Forms.ComboBox();
			this.buttonSkip = new System.Windows.Forms.Button();
			this.buttonTemplates = new System.Windows.Forms.Button();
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
			// labelSelectTemplate
			// 
			resources.ApplyResources(this.labelSelectTemplate, "labelSelectTemplate");
			this.labelSelectTemplate.Name = "labelSelectTemplate";
			// 
			// comboBoxTemplate
			// 
			this.comboBoxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTemplate.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTemplate, "comboBoxTemplate");
			this.comboBoxTemplate.Name = "comboBoxTemplate";
			// 
			// buttonSkip
			// 
			this.buttonSkip.DialogResult = System.Windows.Forms.DialogResult.No;
			resources.ApplyResources(this.buttonSkip, "buttonSkip");
			this.buttonSkip.Name = "buttonSkip";
			this.buttonSkip.UseVisualStyleBackColor = true;
			this.buttonSkip.Click += new System.EventHandler(this.buttonSkip_Click);
			// 
			// buttonTemplates
			// 
			resources.ApplyResources(this.buttonTemplates, "buttonTemplates");
			this.buttonTemplates.Name = "buttonTemplates";
			this.buttonTemplates.UseVisualStyleBackColor = true;
			this.buttonTemplates.Click += new System.EventHandler(this.buttonTemplates_Click);
			// 
			// DialogSelectTemplate
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonTemplates);
			this.Controls.Add(this.buttonSkip);
			this.Controls.Add(this.comboBoxTemplate);
			this.Controls.Add(this.labelSelectTemplate);
			this.Name = "DialogSelectTemplate";
			this.Controls.SetChildIndex(this.labelSelectTemplate, 0);
			this.Controls.SetChildIndex(this.comboBoxTemplate, 0);
			this.Controls.SetChildIndex(this.buttonSkip, 0);
			this.Controls.SetChildIndex(this.buttonTemplates, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label labelSelectTemplate;
		private System.Windows.Forms.ComboBox comboBoxTemplate;
		private System.Windows.Forms.Button buttonSkip;
		private System.Windows.Forms.Button buttonTemplates;
	}
}
