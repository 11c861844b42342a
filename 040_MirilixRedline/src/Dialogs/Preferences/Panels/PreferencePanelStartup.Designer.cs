namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    partial class PreferencePanelStartup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelStartup));
            this.groupBoxStartup = new System.Windows.Forms.GroupBox();
            this.comboBoxNewRefreshInterval = new System.Windows.Forms.ComboBox();
            this.buttonStartupDown = new System.Windows.Forms.Button();
            this.labelUpdateFrequency = new System.Windows.Forms.Label();
            this.buttonStartupUp = new System.Windows.Forms.Button();
            this.listViewStartup = new System.Windows.Forms.ListView();
            this.columnHeaderStartup = new System.Windows.Forms.ColumnHeader();
            this.groupBoxStartup.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxStartup
            // 
            resources.ApplyResources(this.groupBoxStartup, "groupBoxStartup");
            this.groupBoxStartup.Controls.Add(this.comboBoxNewRefreshInterval);
            this.groupBoxStartup.Controls.Add(this.buttonStartupDown);
            this.groupBoxStartup.Controls.Add(this.labelUpdateFrequency);
            this.groupBoxStartup.Controls.Add(this.buttonStartupUp);
            this.groupBoxStartup.Controls.Add(this.listViewStartup);
            this.groupBoxStartup.Name = "groupBoxStartup";
            this.groupBoxStartup.TabStop = false;
            // 
            // comboBoxNewRefreshInterval
            // 
            resources.ApplyResources(this.comboBoxNewRefreshInterval, "comboBoxNewRefreshInterval");
            this.comboBoxNewRefreshInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNewRefreshInterval.FormattingEnabled = true;
            this.comboBoxNewRefreshInterval.Items.AddRange(new object[] {
            resources.GetString("comboBoxNewRefreshInterval.Items"),
            resources.GetString("comboBoxNewRefreshInterval.Items1"),
            resources.GetString("comboBoxNewRefreshInterval.Items2"),
            resources.GetString("comboBoxNewRefreshInterval.Items3")});
            this.comboBoxNewRefreshInterval.Name = "comboBoxNewRefreshInterval";
            // 
            // buttonStartupDown
            // 
            resources.ApplyResources(this.buttonStartupDown, "buttonStartupDown");
            this.buttonStartupDown.Image = global::Mirilix.Redline.Properties.Resources.ArrowDown;
            this.buttonStartupDown.Name = "buttonStartupDown";
            this.buttonStartupDown.UseVisualStyleBackColor = true;
            this.buttonStartupDown.Click += new System.EventHandler(this.buttonStartupDown_Click);
            // 
            // labelUpdateFrequency
            // 
            resources.ApplyResources(this.labelUpdateFrequency, "labelUpdateFrequency");
            this.labelUpdateFrequency.Name = "labelUpdateFrequency";
            // 
            // buttonStartupUp
            // 
            resources.ApplyResources(this.buttonStartupUp, "buttonStartupUp");
            this.buttonStartupUp.Image = global::Mirilix.Redline.Properties.Resources.ArrowUp;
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
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewStartup.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listViewStartup.Items2")))});
            this.listViewStartup.Name = "listViewStartup";
            this.listViewStartup.UseCompatibleStateImageBehavior = false;
            this.listViewStartup.View = System.Windows.Forms.View.List;
            this.listViewStartup.Click += new System.EventHandler(this.listViewStartup_Click);
            // 
            // columnHeaderStartup
            // 
            resources.ApplyResources(this.columnHeaderStartup, "columnHeaderStartup");
            // 
            // PreferencePanelStartup
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxStartup);
            this.Name = "PreferencePanelStartup";
            this.Load += new System.EventHandler(this.PreferencePanelStartup_Load);
            this.groupBoxStartup.ResumeLayout(false);
            this.groupBoxStartup.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxStartup;
        private System.Windows.Forms.Button buttonStartupDown;
        private System.Windows.Forms.Button buttonStartupUp;
        private System.Windows.Forms.ListView listViewStartup;
        private System.Windows.Forms.ComboBox comboBoxNewRefreshInterval;
        private System.Windows.Forms.Label labelUpdateFrequency;
        private System.Windows.Forms.ColumnHeader columnHeaderStartup;
    }
}
