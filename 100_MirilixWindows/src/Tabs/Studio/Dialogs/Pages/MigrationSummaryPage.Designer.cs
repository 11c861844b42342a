using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
    partial class MigrationSummaryPage
    {
        private System.ComponentModel.IContainer components;
        private CheckedListBox m_oProjectsToMigrateListBox;
        private Label label1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrationSummaryPage));
            this.m_oProjectsToMigrateListBox = new System.Windows.Forms.CheckedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_oProjectsToMigrateListBox
            // 
            this.m_oProjectsToMigrateListBox.CheckOnClick = true;
            resources.ApplyResources(this.m_oProjectsToMigrateListBox, "m_oProjectsToMigrateListBox");
            this.m_oProjectsToMigrateListBox.FormattingEnabled = true;
            this.m_oProjectsToMigrateListBox.MinimumSize = new System.Drawing.Size(580, 180);
            this.m_oProjectsToMigrateListBox.Name = "m_oProjectsToMigrateListBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // MigrationSummaryPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_oProjectsToMigrateListBox);
            this.Controls.Add(this.label1);
            this.Name = "MigrationSummaryPage";
            this.ResumeLayout(false);

        }

        #endregion


    }
}
