/*
 * Adds to BaseButtonDialog a single OK button, placed in column 1 of a table layout inside
 * buttonPanel; clicking it sets the dialog's DialogResult to OK.
 */
using System;
using System.ComponentModel;
using Mirilix.Core.Logger;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.UI.WinForms.Dialogs
{
    public class BaseOkDialog : BaseButtonDialog
    {
        private IContainer components;
        private BBTableLayout bbTableLayout1;
        protected BBButton buttonOk;

        public BaseOkDialog() : base()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// It is virtual so subclasses can override it; for a dialog shown modally, setting
        /// DialogResult closes it.
        /// </summary>
        protected virtual void OkButtonClicked(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseOkDialog));
            this.bbTableLayout1 = new BBTableLayout();
            this.buttonOk = new BBButton();
            this.buttonPanel.SuspendLayout();
            this.baseContentPanel.SuspendLayout();
            this.bbTableLayout1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.bbTableLayout1);
            // 
            // bbTableLayout1
            // 
            resources.ApplyResources(this.bbTableLayout1, "bbTableLayout1");
            this.bbTableLayout1.Controls.Add(this.buttonOk, 1, 0);
            this.bbTableLayout1.Name = "bbTableLayout1";
            // 
            // buttonOk
            // 
            this.buttonOk.ActionStyle = ActionStyle.Normal;
            this.buttonOk.Command = null;
            this.buttonOk.CommandParameter = null;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = false;
            this.buttonOk.Click += new EventHandler(this.OkButtonClicked);
            // 
            // BaseOkDialog
            // 
            resources.ApplyResources(this, "$this");
            this.CloseBox = true;
            this.Name = "BaseOkDialog";
            this.buttonPanel.ResumeLayout(false);
            this.baseContentPanel.ResumeLayout(false);
            this.bbTableLayout1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
