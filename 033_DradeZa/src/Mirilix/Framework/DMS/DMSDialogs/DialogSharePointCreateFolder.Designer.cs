namespace Mirilix.Framework.DMS.DMSDialogs {
    partial class DialogSharePointCreateFolder {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointCreateFolder));
            this.groupBoxCreateFolder = new System.Windows.Forms.GroupBox();
            this.textBoxNewFolder = new System.Windows.Forms.TextBox();
            this.groupBoxCreateFolder.SuspendLayout();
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
            // groupBoxCreateFolder
            // 
            resources.ApplyResources(this.groupBoxCreateFolder, "groupBoxCreateFolder");
            this.groupBoxCreateFolder.Controls.Add(this.textBoxNewFolder);
            this.groupBoxCreateFolder.Name = "groupBoxCreateFolder";
            this.groupBoxCreateFolder.TabStop = false;
            // 
            // textBoxNewFolder
            // 
            resources.ApplyResources(this.textBoxNewFolder, "textBoxNewFolder");
            this.textBoxNewFolder.Name = "textBoxNewFolder";
            this.textBoxNewFolder.TextChanged += new System.EventHandler(this.textBoxInfo_TextChanged);
            this.textBoxNewFolder.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxNewFolder_KeyPress);
            // 
            // DialogSharePointCreateFolder
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCreateFolder);
            this.Name = "DialogSharePointCreateFolder";
            this.Controls.SetChildIndex(this.groupBoxCreateFolder, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxCreateFolder.ResumeLayout(false);
            this.groupBoxCreateFolder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxCreateFolder;
        private System.Windows.Forms.TextBox textBoxNewFolder;
    }
}
