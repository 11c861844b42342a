using System;
using System.Windows.Forms;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    partial class MigrationWizardDialog
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panelAction;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button migrateButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrationWizardDialog));
            this.panelAction = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.migrateButton = new System.Windows.Forms.Button();
            this.panelAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAction
            // 
            this.panelAction.Controls.Add(this.cancelButton);
            this.panelAction.Controls.Add(this.migrateButton);
            resources.ApplyResources(this.panelAction, "panelAction");
            this.panelAction.Name = "panelAction";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // migrateButton
            // 
            resources.ApplyResources(this.migrateButton, "migrateButton");
            this.migrateButton.Name = "migrateButton";
            this.migrateButton.UseVisualStyleBackColor = true;
            this.migrateButton.Click += new System.EventHandler(this.MigrateButton_Click);
            // 
            // MigrationWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.panelAction);
            this.Name = "MigrationWizardDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.panelAction.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
