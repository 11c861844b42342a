namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointCheckInComments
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointCheckInComments));
            this.checkBoxKeepCheckout = new System.Windows.Forms.CheckBox();
            this.textBoxComments = new System.Windows.Forms.TextBox();
            this.groupBoxCheckinComments = new System.Windows.Forms.GroupBox();
            this.groupBoxCheckinComments.SuspendLayout();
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
            // checkBoxKeepCheckout
            // 
            resources.ApplyResources(this.checkBoxKeepCheckout, "checkBoxKeepCheckout");
            this.checkBoxKeepCheckout.Name = "checkBoxKeepCheckout";
            this.checkBoxKeepCheckout.UseVisualStyleBackColor = true;
            // 
            // textBoxComments
            // 
            resources.ApplyResources(this.textBoxComments, "textBoxComments");
            this.textBoxComments.Name = "textBoxComments";
            // 
            // groupBoxCheckinComments
            // 
            resources.ApplyResources(this.groupBoxCheckinComments, "groupBoxCheckinComments");
            this.groupBoxCheckinComments.Controls.Add(this.textBoxComments);
            this.groupBoxCheckinComments.Controls.Add(this.checkBoxKeepCheckout);
            this.groupBoxCheckinComments.Name = "groupBoxCheckinComments";
            this.groupBoxCheckinComments.TabStop = false;
            // 
            // DialogSharePointCheckInComments
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxCheckinComments);
            this.Name = "DialogSharePointCheckInComments";
            this.Controls.SetChildIndex(this.groupBoxCheckinComments, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxCheckinComments.ResumeLayout(false);
            this.groupBoxCheckinComments.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox checkBoxKeepCheckout;
        private System.Windows.Forms.TextBox textBoxComments;
        private System.Windows.Forms.GroupBox groupBoxCheckinComments;
    }
}
