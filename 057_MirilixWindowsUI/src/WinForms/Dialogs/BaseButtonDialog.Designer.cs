using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.UI.WinForms.Dialogs
{
    partial class BaseButtonDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseButtonDialog));
            this.buttonPanel = new WinForms.Controls.BBPanel();
            this.contentPanel = new WinForms.Controls.BBPanel();
            this.baseContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // baseContentPanel
            // 
            this.baseContentPanel.Controls.Add(this.contentPanel);
            this.baseContentPanel.Controls.Add(this.buttonPanel);
            resources.ApplyResources(this.baseContentPanel, "baseContentPanel");
            // 
            // buttonPanel
            // 
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Name = "buttonPanel";
            // 
            // contentPanel
            // 
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.Name = "contentPanel";
            // 
            // BaseButtonDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CloseBox = true;
            this.Name = "BaseButtonDialog";
            this.baseContentPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected BBPanel contentPanel;
        protected BBPanel buttonPanel;

        #endregion
    }
}
