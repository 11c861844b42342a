/*
 * A dialog built on ASub that edits one filter string. It is titled as the deny editor unless the
 * constructor is passed true, which makes it the allow editor. An OK click with an empty box
 * resets DialogResult to None and shows an error, so the dialog is not dismissed. The FilterString
 * property reads and writes the text box directly.
 */
using System;
using System.Windows.Forms;

namespace Server_Config_Tool 
{
    public class FormSubDenyAllow : ASub
    {
        #region Variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.TextBox textBoxFilter;
        #endregion

        public FormSubDenyAllow()
        {
            InitializeComponent();

            // This must follow InitializeComponent, which sets a 418x395 client size; otherwise
            // the larger size would stand.
            this.ClientSize = new System.Drawing.Size(244, 80);
        }

        public FormSubDenyAllow(bool pAllow)
        {
            InitializeComponent();

            this.ClientSize = new System.Drawing.Size(244, 80);

            // When false, the "Deny Filter Editor" title from InitializeComponent is kept.
            if (pAllow)
            {
                this.Text = "Allow Filter Editor";
            }
        }

        protected override void buttonOK_Click(object sender, EventArgs e)
        {
            // Only the exact empty string is rejected; a string of spaces passes.
            if (this.textBoxFilter.Text == "")
            {
                this.DialogResult = DialogResult.None;
                MessageBox.Show(this, "The filter string cannot be blank!", "Filter Editor Error");
            }
        }

        public String FilterString
        {
            get
            {
                return this.textBoxFilter.Text;
            }
            set
            {
                this.textBoxFilter.Text = value;
            }
        }

        private void FormSubDenyAllow_Shown(object sender, EventArgs e)
        {
            // Focus is moved on Shown so the user can type at once.
            this.textBoxFilter.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelFilter = new System.Windows.Forms.Label();
            this.textBoxFilter = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.Location = new System.Drawing.Point(21, 12);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(32, 13);
            this.labelFilter.TabIndex = 23;
            this.labelFilter.Text = "Filter:";
            // 
            // textBoxFilter
            // 
            this.textBoxFilter.Location = new System.Drawing.Point(59, 9);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new System.Drawing.Size(158, 20);
            this.textBoxFilter.TabIndex = 24;
            // 
            // FormSubDenyAllow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(418, 395);
            this.Controls.Add(this.labelFilter);
            this.Controls.Add(this.textBoxFilter);
            this.Name = "FormSubDenyAllow";
            this.Text = "Deny Filter Editor";
            this.Shown += new System.EventHandler(this.FormSubDenyAllow_Shown);
            this.Controls.SetChildIndex(this.textBoxFilter, 0);
            this.Controls.SetChildIndex(this.labelFilter, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
