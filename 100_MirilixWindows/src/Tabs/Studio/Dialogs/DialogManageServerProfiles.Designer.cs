namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
	partial class DialogManageServerProfiles
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageServerProfiles));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonEditProfile = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.moveDownButton = new System.Windows.Forms.Button();
			this.moveUpButton = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.sortButton = new System.Windows.Forms.Button();
			this.ServersList = new Mirilix.Core.Utilities.UI.ListViewNF();
			this.ServerColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.EmailColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.PasswordColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.buttonClose = new System.Windows.Forms.Button();
			this.contextMenuStripSort = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.serverURLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.emailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox1.SuspendLayout();
			this.contextMenuStripSort.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.buttonEditProfile);
			this.groupBox1.Controls.Add(this.deleteButton);
			this.groupBox1.Controls.Add(this.moveDownButton);
			this.groupBox1.Controls.Add(this.moveUpButton);
			this.groupBox1.Controls.Add(this.buttonAdd);
			this.groupBox1.Controls.Add(this.sortButton);
			this.groupBox1.Controls.Add(this.ServersList);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// buttonEditProfile
			// 
			this.buttonEditProfile.Image = global::Mirilix.Windows.Properties.Resources.properties;
			resources.ApplyResources(this.buttonEditProfile, "buttonEditProfile");
			this.buttonEditProfile.Name = "buttonEditProfile";
			this.buttonEditProfile.UseVisualStyleBackColor = true;
			this.buttonEditProfile.Click += new System.EventHandler(this.buttonEditProfile_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.Image = global::Mirilix.Windows.Properties.Resources.delete;
			resources.ApplyResources(this.deleteButton, "buttonDelete");
			this.deleteButton.Name = "buttonDelete";
			this.deleteButton.UseVisualStyleBackColor = true;
			this.deleteButton.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// moveDownButton
			// 
			this.moveDownButton.Image = global::Mirilix.Windows.Properties.Resources.down;
			resources.ApplyResources(this.moveDownButton, "buttonDown");
			this.moveDownButton.Name = "buttonDown";
			this.moveDownButton.UseVisualStyleBackColor = true;
			this.moveDownButton.Click += new System.EventHandler(this.moveDownButton_Click);
			// 
			// moveUpButton
			// 
			this.moveUpButton.Image = global::Mirilix.Windows.Properties.Resources.up;
			resources.ApplyResources(this.moveUpButton, "buttonUp");
			this.moveUpButton.Name = "buttonUp";
			this.moveUpButton.UseVisualStyleBackColor = true;
			this.moveUpButton.Click += new System.EventHandler(this.buttonMoveUp_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Image = global::Mirilix.Windows.Properties.Resources.plus;
			resources.ApplyResources(this.buttonAdd, "buttonAddProfile");
			this.buttonAdd.Name = "buttonAddProfile";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// sortButton
			// 
			this.sortButton.Image = global::Mirilix.Windows.Properties.Resources.arrow_sort;
			resources.ApplyResources(this.sortButton, "buttonSort");
			this.sortButton.Name = "buttonSort";
			this.sortButton.UseVisualStyleBackColor = true;
			this.sortButton.Click += new System.EventHandler(this.buttonSort_Click);
			// 
			// ServersList
			// 
			resources.ApplyResources(this.ServersList, "ServersList");
			this.ServersList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.ServerColumnHeader,
			this.EmailColumnHeader,
			this.PasswordColumnHeader});
			this.ServersList.FullRowSelect = true;
			this.ServersList.HideSelection = false;
			this.ServersList.MultiSelect = false;
			this.ServersList.Name = "ServersList";
			this.ServersList.UseCompatibleStateImageBehavior = false;
			this.ServersList.View = System.Windows.Forms.View.Details;
			this.ServersList.SelectedIndexChanged += new System.EventHandler(this.ServersListSelectionChanged);
			this.ServersList.DoubleClick += new System.EventHandler(this.ServersList_DoubleClick);
			// 
			// ServerColumnHeader
			// 
			resources.ApplyResources(this.ServerColumnHeader, "Server");
			// 
			// EmailColumnHeader
			// 
			resources.ApplyResources(this.EmailColumnHeader, "Email");
			// 
			// PasswordColumnHeader
			// 
			resources.ApplyResources(this.PasswordColumnHeader, "Password");
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// contextMenuStripSort
			// 
			this.contextMenuStripSort.ImageScalingSize = new System.Drawing.Size(0, 0);
			this.contextMenuStripSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.serverURLToolStripMenuItem,
			this.emailToolStripMenuItem});
			this.contextMenuStripSort.Name = "contextMenuStripSort";
			this.contextMenuStripSort.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.contextMenuStripSort.ShowImageMargin = false;
			resources.ApplyResources(this.contextMenuStripSort, "contextMenuStripSort");
			// 
			// serverURLToolStripMenuItem
			// 
			this.serverURLToolStripMenuItem.Name = "serverURLToolStripMenuItem";
			resources.ApplyResources(this.serverURLToolStripMenuItem, "serverURLToolStripMenuItem");
			this.serverURLToolStripMenuItem.Click += new System.EventHandler(this.serverURLToolStripMenuItem_Click);
			// 
			// emailToolStripMenuItem
			// 
			this.emailToolStripMenuItem.Name = "emailToolStripMenuItem";
			resources.ApplyResources(this.emailToolStripMenuItem, "emailToolStripMenuItem");
			this.emailToolStripMenuItem.Click += new System.EventHandler(this.messageToolStripMenuItem_Click);
			// 
			// DialogManageServerProfiles
			// 
			this.AcceptButton = this.buttonClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogManageServerProfiles";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DialogManageProfiles_Load);
			this.groupBox1.ResumeLayout(false);
			this.contextMenuStripSort.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button moveDownButton;
		private System.Windows.Forms.Button moveUpButton;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button sortButton;
		private Mirilix.Core.Utilities.UI.ListViewNF ServersList;
		private System.Windows.Forms.ColumnHeader ServerColumnHeader;
		private System.Windows.Forms.ColumnHeader EmailColumnHeader;
		private System.Windows.Forms.ColumnHeader PasswordColumnHeader;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripSort;
		private System.Windows.Forms.ToolStripMenuItem emailToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem serverURLToolStripMenuItem;
		private System.Windows.Forms.Button buttonEditProfile;
	}
}
