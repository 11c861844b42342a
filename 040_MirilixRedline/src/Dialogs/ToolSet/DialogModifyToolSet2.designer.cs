namespace Mirilix.Redline.Dialogs.ToolSet {
    
    partial class DialogModifyToolSet2 {

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogModifyToolSet2));
            this.checkBoxRelativePath = new System.Windows.Forms.CheckBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.groupBoxTools = new System.Windows.Forms.GroupBox();
            this.toolChestItemPreview = new Mirilix.Redline.Dialogs.ToolSet.ToolChestItemPreview();
            this.dataGridViewTools = new System.Windows.Forms.DataGridView();
            this.ColumnSubject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnContents = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxTools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTools)).BeginInit();
            this.SuspendLayout();
            //
            // buttonOK
            //
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OnClickOK);
            //
            // buttonCancel
            //
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            //
            // checkBoxRelativePath
            //
            resources.ApplyResources(this.checkBoxRelativePath, "checkBoxRelativePath");
            this.checkBoxRelativePath.Name = "checkBoxRelativePath";
            this.checkBoxRelativePath.UseVisualStyleBackColor = true;
            //
            // labelTitle
            //
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            //
            // textBoxTitle
            //
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            //
            // groupBoxTools
            //
            resources.ApplyResources(this.groupBoxTools, "groupBoxTools");
            this.groupBoxTools.Controls.Add(this.toolChestItemPreview);
            this.groupBoxTools.Controls.Add(this.dataGridViewTools);
            this.groupBoxTools.Name = "groupBoxTools";
            this.groupBoxTools.TabStop = false;
            //
            // toolChestItemPreview
            //
            resources.ApplyResources(this.toolChestItemPreview, "toolChestItemPreview");
            this.toolChestItemPreview.Name = "toolChestItemPreview";
            //
            // dataGridViewTools
            //
            this.dataGridViewTools.AllowUserToAddRows = false;
            this.dataGridViewTools.AllowUserToDeleteRows = false;
            this.dataGridViewTools.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridViewTools, "dataGridViewTools");
            this.dataGridViewTools.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewTools.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTools.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSubject,
            this.ColumnContents});
            this.dataGridViewTools.MultiSelect = false;
            this.dataGridViewTools.Name = "dataGridViewTools";
            this.dataGridViewTools.RowHeadersVisible = false;
            this.dataGridViewTools.RowTemplate.Height = 24;
            this.dataGridViewTools.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTools.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this.dataGridViewTools.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            //
            // ColumnSubject
            //
            resources.ApplyResources(this.ColumnSubject, "ColumnSubject");
            this.ColumnSubject.Name = "ColumnSubject";
            //
            // ColumnContents
            //
            resources.ApplyResources(this.ColumnContents, "ColumnContents");
            this.ColumnContents.Name = "ColumnContents";
            //
            // $this
            //
            resources.ApplyResources(this, "$this");
            this.CancelButton = null;
            this.Controls.Add(this.groupBoxTools);
            this.Controls.Add(this.checkBoxRelativePath);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.textBoxTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "DialogModifyToolSet2";
            this.Load += new System.EventHandler(this.OnLoad);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.textBoxTitle, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.checkBoxRelativePath, 0);
            this.Controls.SetChildIndex(this.groupBoxTools, 0);
            this.groupBoxTools.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTools)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Private Field

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxRelativePath;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.GroupBox groupBoxTools;
        private System.Windows.Forms.DataGridView dataGridViewTools;
        private ToolChestItemPreview toolChestItemPreview;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSubject;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnContents;
        
        #endregion
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
