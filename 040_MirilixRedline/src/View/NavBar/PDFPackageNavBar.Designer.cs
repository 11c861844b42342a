namespace Mirilix.Redline.View.NavBar
{
    partial class PDFPackageNavBar
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFPackageNavBar));
            this.panelRight = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripSplitButtonProfiles = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripButtonDocumentProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButtonSecurity = new System.Windows.Forms.ToolStripSplitButton();
            this.documentSecurityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changePermissionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.toolStripModes = new Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip();
            this.toolStripButtonHome = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSmallerPreview = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLargerPreview = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpenFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveFileAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAddFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAddFolder = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAddNewFolder = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRemoveFile = new System.Windows.Forms.ToolStripButton();
            this.panelRight.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.toolStripModes.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSplitButtonProfiles,
            this.toolStripButtonDocumentProperties,
            this.toolStripSplitButtonSecurity});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.MinimumSize = new System.Drawing.Size(0, 26);
            this.toolStripNavigation.Name = "toolStripNavigation";
            // 
            // toolStripSplitButtonProfiles
            // 
            this.toolStripSplitButtonProfiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonProfiles.Image = global::Mirilix.Redline.Properties.Resources.profiles;
            resources.ApplyResources(this.toolStripSplitButtonProfiles, "toolStripSplitButtonProfiles");
            this.toolStripSplitButtonProfiles.Name = "toolStripSplitButtonProfiles";
            this.toolStripSplitButtonProfiles.ButtonClick += new System.EventHandler(this.profileButton_ButtonClick);
            // 
            // toolStripButtonDocumentProperties
            // 
            this.toolStripButtonDocumentProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDocumentProperties.Image = global::Mirilix.Redline.Properties.Resources.documentProperties;
            resources.ApplyResources(this.toolStripButtonDocumentProperties, "toolStripButtonDocumentProperties");
            this.toolStripButtonDocumentProperties.Name = "toolStripButtonDocumentProperties";
            this.toolStripButtonDocumentProperties.Click += new System.EventHandler(this.toolStripButtonDocumentProperties_Click);
            // 
            // toolStripSplitButtonSecurity
            // 
            this.toolStripSplitButtonSecurity.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonSecurity.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.documentSecurityToolStripMenuItem,
            this.changePermissionsToolStripMenuItem});
            resources.ApplyResources(this.toolStripSplitButtonSecurity, "toolStripSplitButtonSecurity");
            this.toolStripSplitButtonSecurity.Name = "toolStripSplitButtonSecurity";
            this.toolStripSplitButtonSecurity.ButtonClick += new System.EventHandler(this.toolStripSplitButtonSecurity_ButtonClick);
            // 
            // documentSecurityToolStripMenuItem
            // 
            this.documentSecurityToolStripMenuItem.Name = "documentSecurityToolStripMenuItem";
            resources.ApplyResources(this.documentSecurityToolStripMenuItem, "documentSecurityToolStripMenuItem");
            this.documentSecurityToolStripMenuItem.Click += new System.EventHandler(this.documentSecurityMenuItem_Click);
            // 
            // changePermissionsToolStripMenuItem
            // 
            this.changePermissionsToolStripMenuItem.Name = "changePermissionsToolStripMenuItem";
            resources.ApplyResources(this.changePermissionsToolStripMenuItem, "changePermissionsToolStripMenuItem");
            this.changePermissionsToolStripMenuItem.Click += new System.EventHandler(this.OpenChangePermissionsMenu);
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.toolStripModes);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            // 
            // toolStripModes
            // 
            resources.ApplyResources(this.toolStripModes, "toolStripModes");
            this.toolStripModes.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripModes.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripModes.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripModes.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHome,
            this.toolStripButtonSmallerPreview,
            this.toolStripButtonLargerPreview,
            this.toolStripButtonOpenFile,
            this.toolStripButtonSaveFileAs,
            this.toolStripButtonAddFile,
            this.toolStripButtonAddFolder,
            this.toolStripButtonAddNewFolder,
            this.toolStripButtonRemoveFile});
            this.toolStripModes.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripModes.MinimumSize = new System.Drawing.Size(0, 26);
            this.toolStripModes.Name = "toolStripModes";
            // 
            // toolStripButtonHome
            // 
            this.toolStripButtonHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHome.Image = global::Mirilix.Redline.Properties.Resources.goHome0;
            resources.ApplyResources(this.toolStripButtonHome, "toolStripButtonHome");
            this.toolStripButtonHome.Name = "toolStripButtonHome";
            this.toolStripButtonHome.Click += new System.EventHandler(this.toolStripButtonHome_Click);
            // 
            // toolStripButtonSmallerPreview
            // 
            this.toolStripButtonSmallerPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSmallerPreview.Image = global::Mirilix.Redline.Properties.Resources.zoom0;
            resources.ApplyResources(this.toolStripButtonSmallerPreview, "toolStripButtonSmallerPreview");
            this.toolStripButtonSmallerPreview.Name = "toolStripButtonSmallerPreview";
            this.toolStripButtonSmallerPreview.Click += new System.EventHandler(this.toolStripButtonSmallerFileAttachmentRenderer_Click);
            // 
            // toolStripButtonLargerPreview
            // 
            this.toolStripButtonLargerPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLargerPreview.Image = global::Mirilix.Redline.Properties.Resources.zoomIn0;
            resources.ApplyResources(this.toolStripButtonLargerPreview, "toolStripButtonLargerPreview");
            this.toolStripButtonLargerPreview.Name = "toolStripButtonLargerPreview";
            this.toolStripButtonLargerPreview.Click += new System.EventHandler(this.toolStripButtonLargerFileAttachmentRenderer_Click);
            // 
            // toolStripButtonOpenFile
            // 
            this.toolStripButtonOpenFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpenFile.Image = global::Mirilix.Redline.Properties.Resources.openFile;
            resources.ApplyResources(this.toolStripButtonOpenFile, "toolStripButtonOpenFile");
            this.toolStripButtonOpenFile.Name = "toolStripButtonOpenFile";
            this.toolStripButtonOpenFile.Click += new System.EventHandler(this.toolStripButtonOpenFile_Click);
            // 
            // toolStripButtonSaveFileAs
            // 
            this.toolStripButtonSaveFileAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveFileAs.Image = global::Mirilix.Redline.Properties.Resources.saveFileAs;
            resources.ApplyResources(this.toolStripButtonSaveFileAs, "toolStripButtonSaveFileAs");
            this.toolStripButtonSaveFileAs.Name = "toolStripButtonSaveFileAs";
            this.toolStripButtonSaveFileAs.Click += new System.EventHandler(this.toolStripButtonSaveFileAs_Click);
            // 
            // toolStripButtonAddFile
            // 
            this.toolStripButtonAddFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddFile.Image = global::Mirilix.Redline.Properties.Resources.add;
            resources.ApplyResources(this.toolStripButtonAddFile, "toolStripButtonAddFile");
            this.toolStripButtonAddFile.Name = "toolStripButtonAddFile";
            this.toolStripButtonAddFile.Click += new System.EventHandler(this.toolStripButtonAddFile_Click);
            // 
            // toolStripButtonAddFolder
            // 
            this.toolStripButtonAddFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddFolder.Image = global::Mirilix.Redline.Properties.Resources.rep;
            resources.ApplyResources(this.toolStripButtonAddFolder, "toolStripButtonAddFolder");
            this.toolStripButtonAddFolder.Name = "toolStripButtonAddFolder";
            this.toolStripButtonAddFolder.Click += new System.EventHandler(this.toolStripButtonAddFolder_Click);
            // 
            // toolStripButtonAddNewFolder
            // 
            this.toolStripButtonAddNewFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddNewFolder.Image = global::Mirilix.Redline.Properties.Resources.newFolder;
            resources.ApplyResources(this.toolStripButtonAddNewFolder, "toolStripButtonAddNewFolder");
            this.toolStripButtonAddNewFolder.Name = "toolStripButtonAddNewFolder";
            this.toolStripButtonAddNewFolder.Click += new System.EventHandler(this.toolStripButtonAddNewFolder_Click);
            // 
            // toolStripButtonRemoveFile
            // 
            this.toolStripButtonRemoveFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveFile.Image = global::Mirilix.Redline.Properties.Resources.removeFile;
            resources.ApplyResources(this.toolStripButtonRemoveFile, "toolStripButtonRemoveFile");
            this.toolStripButtonRemoveFile.Name = "toolStripButtonRemoveFile";
            this.toolStripButtonRemoveFile.Click += new System.EventHandler(this.toolStripButtonRemoveFile_Click);
            // 
            // PDFPackageNavBar
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.panelRight);
            this.Name = "PDFPackageNavBar";
            this.Resize += new System.EventHandler(this.PackageNavBar_Resize);
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            this.toolStripModes.ResumeLayout(false);
            this.toolStripModes.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panelRight;
        private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStripNavigation;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonProfiles;
        private System.Windows.Forms.ToolStripButton toolStripButtonDocumentProperties;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonSecurity;
        private System.Windows.Forms.ToolStripMenuItem documentSecurityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changePermissionsToolStripMenuItem;
        private System.Windows.Forms.Panel panelLeft;
        private Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip toolStripModes;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpenFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveFileAs;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddFolder;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddNewFolder;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemoveFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonLargerPreview;
        private System.Windows.Forms.ToolStripButton toolStripButtonSmallerPreview;
        private System.Windows.Forms.ToolStripButton toolStripButtonHome;
    }
}
