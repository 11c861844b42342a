namespace Mirilix.Windows.Tabs.Studio.Views
{
    partial class MigrationOptionsView
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrationOptionsView));
            this.labelMessage = new System.Windows.Forms.Label();
            this.bufferedListViewProjects = new Mirilix.Core.Utilities.UI.ListViewNF();
            this.columnHeaderProjectID = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderProjectName = new System.Windows.Forms.ColumnHeader();
            this.buttonSkip = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new System.EventHandler(this.OnCancelClickEvent);
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // bufferedListViewProjects
            // 
            resources.ApplyResources(this.bufferedListViewProjects, "bufferedListViewProjects");
            this.bufferedListViewProjects.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderProjectID,
            this.columnHeaderProjectName});
            this.bufferedListViewProjects.FullRowSelect = true;
            this.bufferedListViewProjects.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.bufferedListViewProjects.HideSelection = false;
            this.bufferedListViewProjects.Name = "bufferedListViewProjects";
            this.bufferedListViewProjects.UseCompatibleStateImageBehavior = false;
            this.bufferedListViewProjects.View = System.Windows.Forms.View.Details;
            this.bufferedListViewProjects.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnItemChecked);
            // 
            // columnHeaderProjectID
            // 
            resources.ApplyResources(this.columnHeaderProjectID, "columnHeaderProjectID");
            // 
            // columnHeaderProjectName
            // 
            resources.ApplyResources(this.columnHeaderProjectName, "columnHeaderProjectName");
            // 
            // buttonSkip
            // 
            resources.ApplyResources(this.buttonSkip, "buttonSkip");
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.UseVisualStyleBackColor = true;
            this.buttonSkip.Click += new System.EventHandler(this.OnSkipClickEvent);
            // 
            // MigrationOptionsView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonSkip);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.bufferedListViewProjects);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "MigrationOptionsView";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosedEvent);
            this.Load += new System.EventHandler(this.OnLoadEvent);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.bufferedListViewProjects, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.Controls.SetChildIndex(this.buttonSkip, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private Mirilix.Core.Utilities.UI.ListViewNF bufferedListViewProjects;
        private System.Windows.Forms.ColumnHeader columnHeaderProjectName;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.ColumnHeader columnHeaderProjectID;
        private System.Windows.Forms.Button buttonSkip;
    }
}
