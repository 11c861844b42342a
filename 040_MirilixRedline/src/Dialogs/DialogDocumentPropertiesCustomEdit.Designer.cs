namespace Mirilix.Framework.Dialogs
{
	partial class DialogDocumentPropertiesCustomEdit
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogDocumentPropertiesCustomEdit));
            this.m_oNameLabel = new System.Windows.Forms.Label();
            this.m_oValueLabel = new System.Windows.Forms.Label();
            this.m_oName = new System.Windows.Forms.TextBox();
            this.m_oValue = new System.Windows.Forms.TextBox();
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
            // labelName
            // 
            resources.ApplyResources(this.m_oNameLabel, "labelName");
            this.m_oNameLabel.Name = "labelName";
            // 
            // labelValue
            // 
            resources.ApplyResources(this.m_oValueLabel, "labelValue");
            this.m_oValueLabel.Name = "labelValue";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.m_oName, "textBoxName");
            this.m_oName.Name = "textBoxName";
            // 
            // textBoxValue
            // 
            resources.ApplyResources(this.m_oValue, "textBoxValue");
            this.m_oValue.Name = "textBoxValue";
            // 
            // DialogDocumentPropertiesCustomEdit
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_oValue);
            this.Controls.Add(this.m_oName);
            this.Controls.Add(this.m_oValueLabel);
            this.Controls.Add(this.m_oNameLabel);
            this.Name = "DialogDocumentPropertiesCustomEdit";
            this.Controls.SetChildIndex(this.m_oNameLabel, 0);
            this.Controls.SetChildIndex(this.m_oValueLabel, 0);
            this.Controls.SetChildIndex(this.m_oName, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.m_oValue, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.Label m_oNameLabel;
        private System.Windows.Forms.Label m_oValueLabel;
        private System.Windows.Forms.TextBox m_oName;
        private System.Windows.Forms.TextBox m_oValue;
	}
}
