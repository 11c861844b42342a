using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    partial class DialogSharePointDocumentProperties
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocumentProperties));
            this.labelDocumentName = new System.Windows.Forms.Label();
            this.groupBoxProperties = new System.Windows.Forms.GroupBox();
            this.groupBoxCustomProperties = new System.Windows.Forms.GroupBox();
            this.listViewCustomMetadata = new System.Windows.Forms.ListView();
            this.columnHeaderFieldName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFieldValue = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripMetadata = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.textBoxLastModified = new System.Windows.Forms.TextBox();
            this.textBoxCreated = new System.Windows.Forms.TextBox();
            this.textBoxContentType = new System.Windows.Forms.TextBox();
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.textBoxDocumentName = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelContentType = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCreated = new System.Windows.Forms.Label();
            this.labelLastModified = new System.Windows.Forms.Label();
            this.labelRequired = new System.Windows.Forms.Label();
            this.groupBoxProperties.SuspendLayout();
            this.groupBoxCustomProperties.SuspendLayout();
            this.contextMenuStripMetadata.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.TabStop = false;
            // 
            // labelDocumentName
            // 
            resources.ApplyResources(this.labelDocumentName, "labelDocumentName");
            this.labelDocumentName.Name = "labelDocumentName";
            // 
            // groupBoxProperties
            // 
            resources.ApplyResources(this.groupBoxProperties, "groupBoxProperties");
            this.groupBoxProperties.Controls.Add(this.groupBoxCustomProperties);
            this.groupBoxProperties.Controls.Add(this.textBoxTitle);
            this.groupBoxProperties.Controls.Add(this.textBoxLastModified);
            this.groupBoxProperties.Controls.Add(this.textBoxCreated);
            this.groupBoxProperties.Controls.Add(this.textBoxContentType);
            this.groupBoxProperties.Controls.Add(this.textBoxVersion);
            this.groupBoxProperties.Controls.Add(this.textBoxDocumentName);
            this.groupBoxProperties.Controls.Add(this.labelTitle);
            this.groupBoxProperties.Controls.Add(this.labelContentType);
            this.groupBoxProperties.Controls.Add(this.labelVersion);
            this.groupBoxProperties.Controls.Add(this.labelCreated);
            this.groupBoxProperties.Controls.Add(this.labelLastModified);
            this.groupBoxProperties.Controls.Add(this.labelDocumentName);
            this.groupBoxProperties.Name = "groupBoxProperties";
            this.groupBoxProperties.TabStop = false;
            // 
            // groupBoxCustomProperties
            // 
            resources.ApplyResources(this.groupBoxCustomProperties, "groupBoxCustomProperties");
            this.groupBoxCustomProperties.Controls.Add(this.listViewCustomMetadata);
            this.groupBoxCustomProperties.Name = "groupBoxCustomProperties";
            this.groupBoxCustomProperties.TabStop = false;
            // 
            // listViewCustomMetadata
            // 
            resources.ApplyResources(this.listViewCustomMetadata, "listViewCustomMetadata");
            this.listViewCustomMetadata.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFieldName,
            this.columnHeaderFieldValue});
            this.listViewCustomMetadata.ContextMenuStrip = this.contextMenuStripMetadata;
            this.listViewCustomMetadata.FullRowSelect = true;
            this.listViewCustomMetadata.GridLines = true;
            this.listViewCustomMetadata.MultiSelect = false;
            this.listViewCustomMetadata.Name = "listViewCustomMetadata";
            this.listViewCustomMetadata.UseCompatibleStateImageBehavior = false;
            this.listViewCustomMetadata.View = System.Windows.Forms.View.Details;
            this.listViewCustomMetadata.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewPeople_ColumnClick);
            this.listViewCustomMetadata.DoubleClick += new System.EventHandler(this.listViewCustomMetadata_DoubleClick);
            // 
            // columnHeaderFieldName
            // 
            resources.ApplyResources(this.columnHeaderFieldName, "columnHeaderFieldName");
            // 
            // columnHeaderFieldValue
            // 
            resources.ApplyResources(this.columnHeaderFieldValue, "columnHeaderFieldValue");
            // 
            // contextMenuStripMetadata
            // 
            this.contextMenuStripMetadata.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem});
            this.contextMenuStripMetadata.Name = "contextMenuStripMetadata";
            resources.ApplyResources(this.contextMenuStripMetadata, "contextMenuStripMetadata");
            this.contextMenuStripMetadata.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripMetadata_Opening);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.ReadOnly = true;
            this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
            // 
            // textBoxLastModified
            // 
            resources.ApplyResources(this.textBoxLastModified, "textBoxLastModified");
            this.textBoxLastModified.Name = "textBoxLastModified";
            this.textBoxLastModified.ReadOnly = true;
            // 
            // textBoxCreated
            // 
            resources.ApplyResources(this.textBoxCreated, "textBoxCreated");
            this.textBoxCreated.Name = "textBoxCreated";
            this.textBoxCreated.ReadOnly = true;
            // 
            // textBoxContentType
            // 
            resources.ApplyResources(this.textBoxContentType, "textBoxContentType");
            this.textBoxContentType.Name = "textBoxContentType";
            this.textBoxContentType.ReadOnly = true;
            // 
            // textBoxVersion
            // 
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            // 
            // textBoxDocumentName
            // 
            resources.ApplyResources(this.textBoxDocumentName, "textBoxDocumentName");
            this.textBoxDocumentName.Name = "textBoxDocumentName";
            this.textBoxDocumentName.ReadOnly = true;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelContentType
            // 
            resources.ApplyResources(this.labelContentType, "labelContentType");
            this.labelContentType.Name = "labelContentType";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelCreated
            // 
            resources.ApplyResources(this.labelCreated, "labelCreated");
            this.labelCreated.Name = "labelCreated";
            // 
            // labelLastModified
            // 
            resources.ApplyResources(this.labelLastModified, "labelLastModified");
            this.labelLastModified.Name = "labelLastModified";
            // 
            // labelRequired
            // 
            resources.ApplyResources(this.labelRequired, "labelRequired");
            this.labelRequired.Name = "labelRequired";
            // 
            // DialogSharePointDocumentProperties
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelRequired);
            this.Controls.Add(this.groupBoxProperties);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSharePointDocumentProperties";
            this.Load += new System.EventHandler(this.DialogSharePointDocumentProperties_Load);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.groupBoxProperties, 0);
            this.Controls.SetChildIndex(this.labelRequired, 0);
            this.groupBoxProperties.ResumeLayout(false);
            this.groupBoxProperties.PerformLayout();
            this.groupBoxCustomProperties.ResumeLayout(false);
            this.contextMenuStripMetadata.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelDocumentName;
        private System.Windows.Forms.GroupBox groupBoxProperties;
        private System.Windows.Forms.TextBox textBoxLastModified;
        private System.Windows.Forms.TextBox textBoxCreated;
        private System.Windows.Forms.TextBox textBoxContentType;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.TextBox textBoxDocumentName;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelContentType;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelCreated;
        private System.Windows.Forms.Label labelLastModified;
        private System.Windows.Forms.GroupBox groupBoxCustomProperties;
        private System.Windows.Forms.ListView listViewCustomMetadata;
        private System.Windows.Forms.ColumnHeader columnHeaderFieldName;
        private System.Windows.Forms.ColumnHeader columnHeaderFieldValue;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripMetadata;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label labelRequired;
    }
}
