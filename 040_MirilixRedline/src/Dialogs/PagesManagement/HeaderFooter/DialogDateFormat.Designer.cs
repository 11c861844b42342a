namespace Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter
{
    partial class DialogDateFormat
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogDateFormat));
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxDateFormat = new System.Windows.Forms.ListBox();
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listBoxDateFormat
            // 
            resources.ApplyResources(this.listBoxDateFormat, "listBoxDateFormat");
            this.listBoxDateFormat.FormattingEnabled = true;
            this.listBoxDateFormat.Items.AddRange(new object[] {
            resources.GetString("listBoxDateFormat.Items"),
            resources.GetString("listBoxDateFormat.Items1"),
            resources.GetString("listBoxDateFormat.Items2"),
            resources.GetString("listBoxDateFormat.Items3"),
            resources.GetString("listBoxDateFormat.Items4"),
            resources.GetString("listBoxDateFormat.Items5"),
            resources.GetString("listBoxDateFormat.Items6"),
            resources.GetString("listBoxDateFormat.Items7"),
            resources.GetString("listBoxDateFormat.Items8"),
            resources.GetString("listBoxDateFormat.Items9"),
            resources.GetString("listBoxDateFormat.Items10"),
            resources.GetString("listBoxDateFormat.Items11"),
            resources.GetString("listBoxDateFormat.Items12"),
            resources.GetString("listBoxDateFormat.Items13"),
            resources.GetString("listBoxDateFormat.Items14")});
            this.listBoxDateFormat.Name = "listBoxDateFormat";
            this.listBoxDateFormat.DoubleClick += new System.EventHandler(this.listBoxDateFormat_DoubleClick);
            // 
            // DialogDateFormat
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBoxDateFormat);
            this.Controls.Add(this.label1);
            this.Name = "DialogDateFormat";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.listBoxDateFormat, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxDateFormat;
    }
}
