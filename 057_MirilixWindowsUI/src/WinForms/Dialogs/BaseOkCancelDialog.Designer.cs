using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.UI.WinForms.Dialogs
{
    partial class BaseOkCancelDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseOkCancelDialog));
            this.buttonOK = new WinForms.Controls.BBButton();
            this.buttonCancel = new WinForms.Controls.BBButton();
            this.buttonLayout = new WinForms.Controls.BBTableLayout();
            this.buttonPanel.SuspendLayout();
            this.baseContentPanel.SuspendLayout();
            this.buttonLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.buttonLayout);
            // 
            // buttonOK
            // 
            this.buttonOK.ActionStyle = WinForms.Controls.ActionStyle.Normal;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Command = null;
            this.buttonOK.CommandParameter = null;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.OkButtonClicked);
            // 
            // buttonCancel
            // 
            this.buttonCancel.ActionStyle = WinForms.Controls.ActionStyle.Normal;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Command = null;
            this.buttonCancel.CommandParameter = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.CancelButtonClicked);
            // 
            // buttonLayout
            // 
            resources.ApplyResources(this.buttonLayout, "buttonLayout");
            this.buttonLayout.Controls.Add(this.buttonOK, 1, 0);
            this.buttonLayout.Controls.Add(this.buttonCancel, 2, 0);
            this.buttonLayout.Name = "buttonLayout";
            // 
            // BaseOkCancelDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.CloseBox = true;
            this.Name = "BaseOkCancelDialog";
            this.buttonPanel.ResumeLayout(false);
            this.baseContentPanel.ResumeLayout(false);
            this.buttonLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected BBButton buttonOK;
        protected BBButton buttonCancel;
        private BBTableLayout buttonLayout;

        #endregion
    }
}
