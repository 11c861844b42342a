using System;
using System.Windows.Forms;

namespace Mirilix.Admin
{
    public partial class FormImageResAdd : Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label labelImageResolution;
        private System.Windows.Forms.TextBox textBoxImageRes;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelDPI;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImageResAdd));
            this.labelImageResolution = new System.Windows.Forms.Label();
            this.textBoxImageRes = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelDPI = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelImageResolution
            // 
            this.labelImageResolution.AccessibleDescription = null;
            this.labelImageResolution.AccessibleName = null;
            resources.ApplyResources(this.labelImageResolution, "labelImageResolution");
            this.labelImageResolution.Font = null;
            this.labelImageResolution.Name = "labelImageResolution";
            // 
            // textBoxImageRes
            // 
            this.textBoxImageRes.AccessibleDescription = null;
            this.textBoxImageRes.AccessibleName = null;
            resources.ApplyResources(this.textBoxImageRes, "textBoxImageRes");
            this.textBoxImageRes.BackgroundImage = null;
            this.textBoxImageRes.Font = null;
            this.textBoxImageRes.Name = "textBoxImageRes";
            this.textBoxImageRes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxImageRes_KeyPress);
            this.textBoxImageRes.TextChanged += new System.EventHandler(this.textBoxImageRes_TextChanged);
            // 
            // buttonOk
            // 
            this.buttonOk.AccessibleDescription = null;
            this.buttonOk.AccessibleName = null;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.BackgroundImage = null;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Font = null;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelDPI
            // 
            this.labelDPI.AccessibleDescription = null;
            this.labelDPI.AccessibleName = null;
            resources.ApplyResources(this.labelDPI, "labelDPI");
            this.labelDPI.Font = null;
            this.labelDPI.Name = "labelDPI";
            // 
            // FormImageResAdd
            // 
            this.AcceptButton = this.buttonOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.labelDPI);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxImageRes);
            this.Controls.Add(this.labelImageResolution);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormImageResAdd";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
