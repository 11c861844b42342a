namespace Mirilix.Windows.BatchHyperlink
{
    partial class DialogBatchSearch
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchSearch));
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.batchSearchDataBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridViewSearchActions = new DialogBatchSearch.CellCopyDataGridView();
            this.doActionDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.queryDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.actionStringDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripSearchActions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.checkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uncheckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchActionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonAutoScan = new System.Windows.Forms.Button();
            this.checkBoxCheckAllActions = new System.Windows.Forms.CheckBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.groupBoxDefineTerms = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelExampleStringLabel = new System.Windows.Forms.Label();
            this.labelFilteredString = new System.Windows.Forms.Label();
            this.labelExampleString = new System.Windows.Forms.Label();
            this.labelFilteredStringLabel = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.buttonAdvancedScan = new System.Windows.Forms.Button();
            this.buttonSelectPageRegion = new System.Windows.Forms.Button();
            this.radioButtonFilename = new System.Windows.Forms.RadioButton();
            this.radioButtonPageRegion = new System.Windows.Forms.RadioButton();
            this.radioButtonPageLabel = new System.Windows.Forms.RadioButton();
            this.groupBoxManageLinks = new System.Windows.Forms.GroupBox();
            this.buttonLinkOptions = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.batchSearchActionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.batchSearchDataBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSearchActions)).BeginInit();
            this.contextMenuStripSearchActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchActionsBindingSource)).BeginInit();
            this.groupBoxDefineTerms.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxManageLinks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.batchSearchActionBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonRun
            // 
            resources.ApplyResources(this.buttonRun, "buttonRun");
            this.buttonRun.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.UseVisualStyleBackColor = true;
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // batchSearchDataBindingSource
            // 
            this.batchSearchDataBindingSource.DataSource = typeof(Mirilix.Framework.Support.Search.BatchSearchData);
            // 
            // dataGridViewSearchActions
            // 
            this.dataGridViewSearchActions.AllowUserToAddRows = false;
            this.dataGridViewSearchActions.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridViewSearchActions, "dataGridViewSearchActions");
            this.dataGridViewSearchActions.AutoGenerateColumns = false;
            this.dataGridViewSearchActions.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataGridViewSearchActions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewSearchActions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.doActionDataGridViewCheckBoxColumn,
            this.queryDataGridViewTextBoxColumn,
            this.actionStringDataGridViewTextBoxColumn});
            this.dataGridViewSearchActions.ContextMenuStrip = this.contextMenuStripSearchActions;
            this.dataGridViewSearchActions.DataSource = this.searchActionsBindingSource;
            this.dataGridViewSearchActions.Name = "dataGridViewSearchActions";
            this.dataGridViewSearchActions.RowHeadersVisible = false;
            this.dataGridViewSearchActions.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewSearchActions.RowTemplate.Height = 24;
            this.dataGridViewSearchActions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewSearchActions.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewSearchActions_CellBeginEdit);
            this.dataGridViewSearchActions.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler(this.dataGridViewSearchActions_CellContextMenuStripNeeded);
            this.dataGridViewSearchActions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSearchActions_CellDoubleClick);
            this.dataGridViewSearchActions.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSearchActions_CellEndEdit);
            this.dataGridViewSearchActions.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewSearchActions_CellFormatting);
            this.dataGridViewSearchActions.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridViewSearchActions_CellPainting);
            this.dataGridViewSearchActions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSearchActions_CellValueChanged);
            this.dataGridViewSearchActions.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewSearchActions_CurrentCellDirtyStateChanged);
            this.dataGridViewSearchActions.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridViewSearchActions_RowsAdded);
            this.dataGridViewSearchActions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridViewSearchActions_KeyDown);
            this.dataGridViewSearchActions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridViewSearchActions_MouseDown);
            this.dataGridViewSearchActions.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridViewSearchActions_MouseUp);
            // 
            // doActionDataGridViewCheckBoxColumn
            // 
            this.doActionDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.doActionDataGridViewCheckBoxColumn.DataPropertyName = "DoAction";
            resources.ApplyResources(this.doActionDataGridViewCheckBoxColumn, "doActionDataGridViewCheckBoxColumn");
            this.doActionDataGridViewCheckBoxColumn.Name = "doActionDataGridViewCheckBoxColumn";
            this.doActionDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // queryDataGridViewTextBoxColumn
            // 
            this.queryDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.queryDataGridViewTextBoxColumn.DataPropertyName = "Query";
            resources.ApplyResources(this.queryDataGridViewTextBoxColumn, "queryDataGridViewTextBoxColumn");
            this.queryDataGridViewTextBoxColumn.Name = "queryDataGridViewTextBoxColumn";
            // 
            // actionStringDataGridViewTextBoxColumn
            // 
            this.actionStringDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.actionStringDataGridViewTextBoxColumn.DataPropertyName = "ActionString";
            resources.ApplyResources(this.actionStringDataGridViewTextBoxColumn, "actionStringDataGridViewTextBoxColumn");
            this.actionStringDataGridViewTextBoxColumn.Name = "actionStringDataGridViewTextBoxColumn";
            // 
            // contextMenuStripSearchActions
            // 
            this.contextMenuStripSearchActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkToolStripMenuItem,
            this.uncheckToolStripMenuItem,
            this.addItemToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.selectFileToolStripMenuItem});
            this.contextMenuStripSearchActions.Name = "contextMenuStrip1";
            this.contextMenuStripSearchActions.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStripSearchActions, "contextMenuStripSearchActions");
            this.contextMenuStripSearchActions.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripSearchActions_Opening);
            // 
            // checkToolStripMenuItem
            // 
            this.checkToolStripMenuItem.Name = "checkToolStripMenuItem";
            resources.ApplyResources(this.checkToolStripMenuItem, "checkToolStripMenuItem");
            this.checkToolStripMenuItem.Click += new System.EventHandler(this.checkToolStripMenuItemSearchActions_Click);
            // 
            // uncheckToolStripMenuItem
            // 
            this.uncheckToolStripMenuItem.Name = "uncheckToolStripMenuItem";
            resources.ApplyResources(this.uncheckToolStripMenuItem, "uncheckToolStripMenuItem");
            this.uncheckToolStripMenuItem.Click += new System.EventHandler(this.uncheckToolStripMenuItemSearchActions_Click);
            // 
            // addItemToolStripMenuItem
            // 
            this.addItemToolStripMenuItem.Name = "addItemToolStripMenuItem";
            resources.ApplyResources(this.addItemToolStripMenuItem, "addItemToolStripMenuItem");
            this.addItemToolStripMenuItem.Click += new System.EventHandler(this.addItemToolStripMenuItemSearchActions_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            resources.ApplyResources(this.removeToolStripMenuItem, "removeToolStripMenuItem");
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItemSearchActions_Click);
            // 
            // selectFileToolStripMenuItem
            // 
            this.selectFileToolStripMenuItem.Name = "selectFileToolStripMenuItem";
            resources.ApplyResources(this.selectFileToolStripMenuItem, "selectFileToolStripMenuItem");
            // 
            // searchActionsBindingSource
            // 
            this.searchActionsBindingSource.DataMember = "SearchActions";
            this.searchActionsBindingSource.DataSource = this.batchSearchDataBindingSource;
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonAutoScan
            // 
            resources.ApplyResources(this.buttonAutoScan, "buttonAutoScan");
            this.buttonAutoScan.Name = "buttonAutoScan";
            this.buttonAutoScan.UseVisualStyleBackColor = true;
            this.buttonAutoScan.Click += new System.EventHandler(this.buttonAutoScan_Click);
            // 
            // checkBoxCheckAllActions
            // 
            resources.ApplyResources(this.checkBoxCheckAllActions, "checkBoxCheckAllActions");
            this.checkBoxCheckAllActions.Checked = true;
            this.checkBoxCheckAllActions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCheckAllActions.Name = "checkBoxCheckAllActions";
            this.checkBoxCheckAllActions.UseVisualStyleBackColor = true;
            this.checkBoxCheckAllActions.CheckedChanged += new System.EventHandler(this.checkBoxCheckAll_CheckedChanged);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // groupBoxDefineTerms
            // 
            resources.ApplyResources(this.groupBoxDefineTerms, "groupBoxDefineTerms");
            this.groupBoxDefineTerms.Controls.Add(this.groupBox1);
            this.groupBoxDefineTerms.Controls.Add(this.labelDescription);
            this.groupBoxDefineTerms.Controls.Add(this.buttonAdvancedScan);
            this.groupBoxDefineTerms.Controls.Add(this.buttonSelectPageRegion);
            this.groupBoxDefineTerms.Controls.Add(this.radioButtonFilename);
            this.groupBoxDefineTerms.Controls.Add(this.radioButtonPageRegion);
            this.groupBoxDefineTerms.Controls.Add(this.radioButtonPageLabel);
            this.groupBoxDefineTerms.Controls.Add(this.buttonAutoScan);
            this.groupBoxDefineTerms.Name = "groupBoxDefineTerms";
            this.groupBoxDefineTerms.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.labelExampleStringLabel);
            this.groupBox1.Controls.Add(this.labelFilteredString);
            this.groupBox1.Controls.Add(this.labelExampleString);
            this.groupBox1.Controls.Add(this.labelFilteredStringLabel);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelExampleStringLabel
            // 
            resources.ApplyResources(this.labelExampleStringLabel, "labelExampleStringLabel");
            this.labelExampleStringLabel.Name = "labelExampleStringLabel";
            // 
            // labelFilteredString
            // 
            resources.ApplyResources(this.labelFilteredString, "labelFilteredString");
            this.labelFilteredString.Name = "labelFilteredString";
            // 
            // labelExampleString
            // 
            resources.ApplyResources(this.labelExampleString, "labelExampleString");
            this.labelExampleString.Name = "labelExampleString";
            // 
            // labelFilteredStringLabel
            // 
            resources.ApplyResources(this.labelFilteredStringLabel, "labelFilteredStringLabel");
            this.labelFilteredStringLabel.Name = "labelFilteredStringLabel";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // buttonAdvancedScan
            // 
            resources.ApplyResources(this.buttonAdvancedScan, "buttonAdvancedScan");
            this.buttonAdvancedScan.Name = "buttonAdvancedScan";
            this.buttonAdvancedScan.UseVisualStyleBackColor = true;
            this.buttonAdvancedScan.Click += new System.EventHandler(this.buttonAdvancedScan_Click);
            // 
            // buttonSelectPageRegion
            // 
            resources.ApplyResources(this.buttonSelectPageRegion, "buttonSelectPageRegion");
            this.buttonSelectPageRegion.Name = "buttonSelectPageRegion";
            this.buttonSelectPageRegion.UseVisualStyleBackColor = true;
            this.buttonSelectPageRegion.Click += new System.EventHandler(this.buttonSelectPageRegion_Click);
            // 
            // radioButtonFilename
            // 
            resources.ApplyResources(this.radioButtonFilename, "radioButtonFilename");
            this.radioButtonFilename.Checked = true;
            this.radioButtonFilename.Name = "radioButtonFilename";
            this.radioButtonFilename.TabStop = true;
            this.radioButtonFilename.UseVisualStyleBackColor = true;
            this.radioButtonFilename.CheckedChanged += new System.EventHandler(this.radioButtonFilename_CheckedChanged);
            // 
            // radioButtonPageRegion
            // 
            resources.ApplyResources(this.radioButtonPageRegion, "radioButtonPageRegion");
            this.radioButtonPageRegion.Name = "radioButtonPageRegion";
            this.radioButtonPageRegion.UseVisualStyleBackColor = true;
            this.radioButtonPageRegion.CheckedChanged += new System.EventHandler(this.radioButtonPageRegion_CheckedChanged);
            // 
            // radioButtonPageLabel
            // 
            resources.ApplyResources(this.radioButtonPageLabel, "radioButtonPageLabel");
            this.radioButtonPageLabel.Name = "radioButtonPageLabel";
            this.radioButtonPageLabel.UseVisualStyleBackColor = true;
            this.radioButtonPageLabel.CheckedChanged += new System.EventHandler(this.radioButtonPageLabel_CheckedChanged);
            // 
            // groupBoxManageLinks
            // 
            resources.ApplyResources(this.groupBoxManageLinks, "groupBoxManageLinks");
            this.groupBoxManageLinks.Controls.Add(this.buttonLinkOptions);
            this.groupBoxManageLinks.Controls.Add(this.checkBoxCheckAllActions);
            this.groupBoxManageLinks.Controls.Add(this.buttonImport);
            this.groupBoxManageLinks.Controls.Add(this.buttonExport);
            this.groupBoxManageLinks.Controls.Add(this.dataGridViewSearchActions);
            this.groupBoxManageLinks.Name = "groupBoxManageLinks";
            this.groupBoxManageLinks.TabStop = false;
            // 
            // buttonLinkOptions
            // 
            resources.ApplyResources(this.buttonLinkOptions, "buttonLinkOptions");
            this.buttonLinkOptions.Name = "buttonLinkOptions";
            this.buttonLinkOptions.UseVisualStyleBackColor = true;
            this.buttonLinkOptions.Click += new System.EventHandler(this.buttonLinkOptions_Click);
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.DialogResult = System.Windows.Forms.DialogResult.No;
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            // 
            // batchSearchActionBindingSource
            // 
            this.batchSearchActionBindingSource.DataSource = typeof(Mirilix.Framework.Support.Search.BatchSearchAction);
            // 
            // DialogBatchSearch
            // 
            this.AcceptButton = this.buttonRun;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.groupBoxDefineTerms);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.groupBoxManageLinks);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogBatchSearch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.DialogBatchSearch_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.batchSearchDataBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSearchActions)).EndInit();
            this.contextMenuStripSearchActions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchActionsBindingSource)).EndInit();
            this.groupBoxDefineTerms.ResumeLayout(false);
            this.groupBoxDefineTerms.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxManageLinks.ResumeLayout(false);
            this.groupBoxManageLinks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.batchSearchActionBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonRun;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonAutoScan;
        private System.Windows.Forms.CheckBox checkBoxCheckAllActions;
        private System.Windows.Forms.BindingSource batchSearchDataBindingSource;
        private System.Windows.Forms.BindingSource batchSearchActionBindingSource;
        private System.Windows.Forms.BindingSource searchActionsBindingSource;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSearchActions;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uncheckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addItemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectFileToolStripMenuItem;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.GroupBox groupBoxDefineTerms;
        private System.Windows.Forms.GroupBox groupBoxManageLinks;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonSelectPageRegion;
        private System.Windows.Forms.RadioButton radioButtonFilename;
        private System.Windows.Forms.RadioButton radioButtonPageRegion;
        private System.Windows.Forms.RadioButton radioButtonPageLabel;
        private System.Windows.Forms.Button buttonAdvancedScan;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelExampleStringLabel;
        private System.Windows.Forms.Label labelFilteredStringLabel;
        private System.Windows.Forms.Label labelExampleString;
        private System.Windows.Forms.Label labelFilteredString;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonLinkOptions;
        private System.Windows.Forms.DataGridViewCheckBoxColumn doActionDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn queryDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn actionStringDataGridViewTextBoxColumn;
        private DialogBatchSearch.CellCopyDataGridView dataGridViewSearchActions;
    }
}
