using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
    partial class MigrationStatusPage
    {
        private System.ComponentModel.IContainer components;
        private ProgressBar progressBar1;
        private Label currentStepStatusLabel;
        private Label processOverviewStatus;
        private RichTextBox logTextBox;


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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrationStatusPage));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.currentStepStatusLabel = new System.Windows.Forms.Label();
            this.processOverviewStatus = new System.Windows.Forms.Label();
            this.logTextBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.progressBar1.Name = "progressBar1";
            // 
            // currentStepStatusLabel
            // 
            resources.ApplyResources(this.currentStepStatusLabel, "currentStepStatusLabel");
            this.currentStepStatusLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.currentStepStatusLabel.Name = "currentStepStatusLabel";
            // 
            // processOverviewStatus
            // 
            resources.ApplyResources(this.processOverviewStatus, "processOverviewStatus");
            this.processOverviewStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.processOverviewStatus.Name = "processOverviewStatus";
            // 
            // logTextBox
            // 
            resources.ApplyResources(this.logTextBox, "logTextBox");
            this.logTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.logTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logTextBox.Name = "logTextBox";
            this.logTextBox.ReadOnly = true;
            this.logTextBox.Text = Mirilix.Windows.Properties.Resources.StrResizeStamp;
            // 
            // MigrationStatusPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logTextBox);
            this.Controls.Add(this.processOverviewStatus);
            this.Controls.Add(this.currentStepStatusLabel);
            this.Controls.Add(this.progressBar1);
            this.Name = "MigrationStatusPage";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
