namespace Mirilix.Redline.Dialogs.DocumentPropertyControls {
    partial class DocumentPropertiesControlMetadata {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlMetadata));
			this.treeViewMetadata = new System.Windows.Forms.TreeView();
			this.labelCopyrightStatus = new System.Windows.Forms.Label();
			this.labelCopyrightNotice = new System.Windows.Forms.Label();
			this.labelCopyrightInfoUrl = new System.Windows.Forms.Label();
			this.comboBoxCopyrightStatus = new System.Windows.Forms.ComboBox();
			this.textBoxCopyrightNotice = new System.Windows.Forms.TextBox();
			this.textBoxCopyrightInfoUrl = new System.Windows.Forms.TextBox();
			this.toolTipFillColor = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// treeViewMetadata
			// 
			resources.ApplyResources(this.treeViewMetadata, "treeViewMetadata");
			this.treeViewMetadata.Name = "treeViewMetadata";
			this.toolTipFillColor.SetToolTip(this.treeViewMetadata, resources.GetString("treeViewMetadata.ToolTip"));
			// 
			// labelCopyrightStatus
			// 
			resources.ApplyResources(this.labelCopyrightStatus, "labelCopyrightStatus");
			this.labelCopyrightStatus.Name = "labelCopyrightStatus";
			// 
			// labelCopyrightNotice
			// 
			resources.ApplyResources(this.labelCopyrightNotice, "labelCopyrightNotice");
			this.labelCopyrightNotice.Name = "labelCopyrightNotice";
			// 
			// labelCopyrightInfoUrl
			// 
			resources.ApplyResources(this.labelCopyrightInfoUrl, "labelCopyrightInfoUrl");
			this.labelCopyrightInfoUrl.Name = "labelCopyrightInfoUrl";
			// 
			// comboBoxCopyrightStatus
			// 
			resources.ApplyResources(this.comboBoxCopyrightStatus, "comboBoxCopyrightStatus");
			this.comboBoxCopyrightStatus.FormattingEnabled = true;
			this.comboBoxCopyrightStatus.Name = "comboBoxCopyrightStatus";
			this.toolTipFillColor.SetToolTip(this.comboBoxCopyrightStatus, resources.GetString("comboBoxCopyrightStatus.ToolTip"));
			// 
			// textBoxCopyrightNotice
			// 
			resources.ApplyResources(this.textBoxCopyrightNotice, "textBoxCopyrightNotice");
			this.textBoxCopyrightNotice.Name = "textBoxCopyrightNotice";
			this.toolTipFillColor.SetToolTip(this.textBoxCopyrightNotice, resources.GetString("textBoxCopyrightNotice.ToolTip"));
			// 
			// textBoxCopyrightInfoUrl
			// 
			resources.ApplyResources(this.textBoxCopyrightInfoUrl, "textBoxCopyrightInfoUrl");
			this.textBoxCopyrightInfoUrl.Name = "textBoxCopyrightInfoUrl";
			this.toolTipFillColor.SetToolTip(this.textBoxCopyrightInfoUrl, resources.GetString("textBoxCopyrightInfoUrl.ToolTip"));
			// 
			// DocumentPropertiesControlMetadata
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxCopyrightInfoUrl);
			this.Controls.Add(this.textBoxCopyrightNotice);
			this.Controls.Add(this.comboBoxCopyrightStatus);
			this.Controls.Add(this.labelCopyrightInfoUrl);
			this.Controls.Add(this.labelCopyrightNotice);
			this.Controls.Add(this.labelCopyrightStatus);
			this.Controls.Add(this.treeViewMetadata);
			this.Name = "DocumentPropertiesControlMetadata";
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
    }
}
