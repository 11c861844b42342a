using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.Preferences
{
    partial class PreferencePanelStartup
    {
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBoxStartup;
        private Button buttonStartupDown;
        private Button buttonStartupUp;
        private ListView listViewStartup;
        private ColumnHeader columnHeaderStartup;
        private CheckBox checkBoxShowRecentFilesOnOpen;
        private CheckBox checkBoxReopenFileFromLastSession;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelStartup));
            this.groupBoxStartup = new System.Windows.Forms.GroupBox();
            this.checkBoxReopenFileFromLastSession = new System.Windows.Forms.CheckBox();
            this.checkBoxShowRecentFilesOnOpen = new System.Windows.Forms.CheckBox();
            this.buttonStartupDown = new System.Windows.Forms.Button();
            this.buttonStartupUp = new System.Windows.Forms.Button();
            this.listViewStartup = new System.Windows.Forms.ListView();
            this.columnHeaderStartup = new System.Windows.Forms.ColumnHeader();
            this.groupBoxStartup.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxStartup
            // 
            resources.ApplyResources(this.groupBoxStartup, "groupBoxStartup");
            this.groupBoxStartup.Controls.Add(this.checkBoxReopenFileFromLastSession);
            this.groupBoxStartup.Controls.Add(this.checkBoxShowRecentFilesOnOpen);
            this.groupBoxStartup.Controls.Add(this.buttonStartupDown);
            this.groupBoxStartup.Controls.Add(this.buttonStartupUp);
            this.groupBoxStartup.Controls.Add(this.listViewStartup);
            this.groupBoxStartup.Name = "groupBoxStartup";
            this.groupBoxStartup.TabStop = false;
            // 
            // checkBoxReopenFileFromLastSession
            // 
            resources.ApplyResources(this.checkBoxReopenFileFromLastSession, "checkBoxReopenFileFromLastSession");
            this.checkBoxReopenFileFromLastSession.Name = "checkBoxReopenFileFromLastSession";
            this.checkBoxReopenFileFromLastSession.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowRecentFilesOnOpen
            // 
            resources.ApplyResources(this.checkBoxShowRecentFilesOnOpen, "checkBoxShowRecentFilesOnOpen");
            this.checkBoxShowRecentFilesOnOpen.Name = "checkBoxShowRecentFilesOnOpen";
            this.checkBoxShowRecentFilesOnOpen.UseVisualStyleBackColor = true;
            // 
            // buttonStartupDown
            // 
            resources.ApplyResources(this.buttonStartupDown, "buttonStartupDown");
            this.buttonStartupDown.Image = global::Mirilix.Properties.Resources.down;
            this.buttonStartupDown.Name = "buttonStartupDown";
            this.buttonStartupDown.UseVisualStyleBackColor = true;
            this.buttonStartupDown.Click += new System.EventHandler(this.buttonStartupDown_Click);
            // 
            // buttonStartupUp
            // 
            resources.ApplyResources(this.buttonStartupUp, "buttonStartupUp");
            this.buttonStartupUp.Image = global::Mirilix.Properties.Resources.up;
            this.buttonStartupUp.Name = "buttonStartupUp";
            this.buttonStartupUp.UseVisualStyleBackColor = true;
            this.buttonStartupUp.Click += new System.EventHandler(this.buttonStartupUp_Click);
            // 
            // listViewStartup
            // 
            resources.ApplyResources(this.listViewStartup, "listViewStartup");
            this.listViewStartup.CheckBoxes = true;
            this.listViewStartup.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderStartup});
            this.listViewStartup.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewStartup.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewStartup.Items1")))});
            this.listViewStartup.Name = "listViewStartup";
            this.listViewStartup.UseCompatibleStateImageBehavior = false;
            this.listViewStartup.View = System.Windows.Forms.View.List;
            this.listViewStartup.Click += new System.EventHandler(this.listViewStartup_Click);
            // 
            // columnHeaderStartup
            // 
            resources.ApplyResources(this.columnHeaderStartup, "columnHeaderStartup");
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxStartup);
            this.Name = "PreferencePanelStartup";
            this.Load += new System.EventHandler(this.PreferencePanelStartup_Load);
            this.groupBoxStartup.ResumeLayout(false);
            this.groupBoxStartup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion // Windows Form Designer generated code
    }
}
