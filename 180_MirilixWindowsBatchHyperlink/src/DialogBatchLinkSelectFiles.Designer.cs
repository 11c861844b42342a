namespace Mirilix.Windows.BatchHyperlink
    {
    partial class DialogBatchLinkSelectFiles
        {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
            {
            if( disposing && (components != null) )
                {
                components.Dispose();
                }
            base.Dispose( disposing );
            }

        #region Windows Form Designer generated code

        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogBatchLinkSelectFiles ) );
            this.checkBoxCheckAllPaths = new System.Windows.Forms.CheckBox();
            this.buttonAddFolder = new System.Windows.Forms.Button();
            this.dataGridViewSearchLocations = new DialogBatchSearch.CellCopyDataGridView();
            this.doSearchDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.pathDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripSearchLocations = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.checkToolStripMenuItemSL = new System.Windows.Forms.ToolStripMenuItem();
            this.uncheckToolStripMenuItemSL = new System.Windows.Forms.ToolStripMenuItem();
            this.insertNewToolStripMenuItemSL = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItemSL = new System.Windows.Forms.ToolStripMenuItem();
            this.searchLocationsBindingSource = new System.Windows.Forms.BindingSource( this.components );
            this.batchSearchDataBindingSource = new System.Windows.Forms.BindingSource( this.components );
            this.buttonAddFile = new System.Windows.Forms.Button();
            this.checkBoxIncludeSubfolders = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.buttonAddOpenFiles = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize) (this.dataGridViewSearchLocations)).BeginInit();
            this.contextMenuStripSearchLocations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.searchLocationsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.batchSearchDataBindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxCheckAllPaths
            // 
            resources.ApplyResources( this.checkBoxCheckAllPaths, "checkBoxCheckAllPaths" );
            this.checkBoxCheckAllPaths.Checked = true;
            this.checkBoxCheckAllPaths.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCheckAllPaths.Name = "checkBoxCheckAllPaths";
            this.checkBoxCheckAllPaths.UseVisualStyleBackColor = true;
            this.checkBoxCheckAllPaths.CheckedChanged += new System.EventHandler( this.OnCheckAllPathsCheckedChanged );
            // 
            // buttonAddFolder
            // 
            resources.ApplyResources( this.buttonAddFolder, "buttonAddFolder" );
            this.buttonAddFolder.Name = "buttonAddFolder";
            this.buttonAddFolder.UseVisualStyleBackColor = true;
            this.buttonAddFolder.Click += new System.EventHandler( this.OnAddFolderClick );
            // 
            // dataGridViewSearchLocations
            // 
            this.dataGridViewSearchLocations.AllowUserToAddRows = false;
            this.dataGridViewSearchLocations.AllowUserToResizeColumns = false;
            this.dataGridViewSearchLocations.AllowUserToResizeRows = false;
            resources.ApplyResources( this.dataGridViewSearchLocations, "dataGridViewSearchLocations" );
            this.dataGridViewSearchLocations.AutoGenerateColumns = false;
            this.dataGridViewSearchLocations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewSearchLocations.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
                this.doSearchDataGridViewCheckBoxColumn,
                this.pathDataGridViewTextBoxColumn} );
            this.dataGridViewSearchLocations.ContextMenuStrip = this.contextMenuStripSearchLocations;
            this.dataGridViewSearchLocations.DataSource = this.searchLocationsBindingSource;
            this.dataGridViewSearchLocations.Name = "dataGridViewSearchLocations";
            this.dataGridViewSearchLocations.RowHeadersVisible = false;
            this.dataGridViewSearchLocations.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewSearchLocations.RowTemplate.Height = 24;
            this.dataGridViewSearchLocations.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewSearchLocations.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler( this.dataGridViewSearchLocations_CellContextMenuStripNeeded );
            this.dataGridViewSearchLocations.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dataGridViewSearchLocations_CellDoubleClick );
            this.dataGridViewSearchLocations.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler( this.OnCellEndEdit );
            this.dataGridViewSearchLocations.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler( this.OnCellBeginEdit );
            this.dataGridViewSearchLocations.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler( this.dataGridViewSearchLocations_CellFormatting );
            this.dataGridViewSearchLocations.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler( this.OnCellPainting );
            this.dataGridViewSearchLocations.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler( this.OnCellValueChanged );
            this.dataGridViewSearchLocations.CurrentCellDirtyStateChanged += new System.EventHandler( this.OnCurrentCellDirtyStateChanged );
            this.dataGridViewSearchLocations.KeyDown += new System.Windows.Forms.KeyEventHandler( this.dataGridViewSearchLocations_KeyDown );
            this.dataGridViewSearchLocations.MouseDown += new System.Windows.Forms.MouseEventHandler( this.dataGridViewSearchLocations_MouseDown );
            this.dataGridViewSearchLocations.MouseUp += new System.Windows.Forms.MouseEventHandler( this.dataGridViewSearchLocations_MouseUp );
            // 
            // doSearchDataGridViewCheckBoxColumn
            // 
            this.doSearchDataGridViewCheckBoxColumn.DataPropertyName = "DoSearch";
            resources.ApplyResources( this.doSearchDataGridViewCheckBoxColumn, "doSearchDataGridViewCheckBoxColumn" );
            this.doSearchDataGridViewCheckBoxColumn.Name = "doSearchDataGridViewCheckBoxColumn";
            this.doSearchDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // pathDataGridViewTextBoxColumn
            // 
            this.pathDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.pathDataGridViewTextBoxColumn.DataPropertyName = "Path";
            resources.ApplyResources( this.pathDataGridViewTextBoxColumn, "pathDataGridViewTextBoxColumn" );
            this.pathDataGridViewTextBoxColumn.Name = "pathDataGridViewTextBoxColumn";
            // 
            // contextMenuStripSearchLocations
            // 
            this.contextMenuStripSearchLocations.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
                this.checkToolStripMenuItemSL,
                this.uncheckToolStripMenuItemSL,
                this.insertNewToolStripMenuItemSL,
                this.removeToolStripMenuItemSL} );
            this.contextMenuStripSearchLocations.Name = "contextMenuStripSearchLocations";
            this.contextMenuStripSearchLocations.ShowImageMargin = false;
            resources.ApplyResources( this.contextMenuStripSearchLocations, "contextMenuStripSearchLocations" );
            this.contextMenuStripSearchLocations.Opening += new System.ComponentModel.CancelEventHandler( this.contextMenuStripSearchLocations_Opening );
            // 
            // checkToolStripMenuItemSL
            // 
            this.checkToolStripMenuItemSL.Name = "checkToolStripMenuItemSL";
            resources.ApplyResources( this.checkToolStripMenuItemSL, "checkToolStripMenuItemSL" );
            this.checkToolStripMenuItemSL.Click += new System.EventHandler( this.checkToolStripMenuItemSL_Click );
            // 
            // uncheckToolStripMenuItemSL
            // 
            this.uncheckToolStripMenuItemSL.Name = "uncheckToolStripMenuItemSL";
            resources.ApplyResources( this.uncheckToolStripMenuItemSL, "uncheckToolStripMenuItemSL" );
            this.uncheckToolStripMenuItemSL.Click += new System.EventHandler( this.uncheckToolStripMenuItemSL_Click );
            // 
            // insertNewToolStripMenuItemSL
            // 
            this.insertNewToolStripMenuItemSL.Name = "insertNewToolStripMenuItemSL";
            resources.ApplyResources( this.insertNewToolStripMenuItemSL, "insertNewToolStripMenuItemSL" );
            this.insertNewToolStripMenuItemSL.Click += new System.EventHandler( this.insertNewToolStripMenuItemSL_Click );
            // 
            // removeToolStripMenuItemSL
            // 
            this.removeToolStripMenuItemSL.Name = "removeToolStripMenuItemSL";
            resources.ApplyResources( this.removeToolStripMenuItemSL, "removeToolStripMenuItemSL" );
            this.removeToolStripMenuItemSL.Click += new System.EventHandler( this.removeToolStripMenuItemSL_Click );
            // 
            // searchLocationsBindingSource
            // 
            this.searchLocationsBindingSource.DataMember = "SearchLocations";
            this.searchLocationsBindingSource.DataSource = this.batchSearchDataBindingSource;
            // 
            // batchSearchDataBindingSource
            // 
            this.batchSearchDataBindingSource.DataSource = typeof( Mirilix.Framework.Support.Search.BatchSearchData );
            // 
            // buttonAddFile
            // 
            resources.ApplyResources( this.buttonAddFile, "buttonAddFile" );
            this.buttonAddFile.Name = "buttonAddFile";
            this.buttonAddFile.UseVisualStyleBackColor = true;
            this.buttonAddFile.Click += new System.EventHandler( this.OnAddFileClicked );
            // 
            // checkBoxIncludeSubfolders
            // 
            resources.ApplyResources( this.checkBoxIncludeSubfolders, "checkBoxIncludeSubfolders" );
            this.checkBoxIncludeSubfolders.Checked = true;
            this.checkBoxIncludeSubfolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIncludeSubfolders.Name = "checkBoxIncludeSubfolders";
            this.checkBoxIncludeSubfolders.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources( this.groupBox1, "groupBox1" );
            this.groupBox1.Controls.Add( this.labelDescription );
            this.groupBox1.Controls.Add( this.checkBoxCheckAllPaths );
            this.groupBox1.Controls.Add( this.checkBoxIncludeSubfolders );
            this.groupBox1.Controls.Add( this.buttonAddFolder );
            this.groupBox1.Controls.Add( this.buttonAddOpenFiles );
            this.groupBox1.Controls.Add( this.buttonAddFile );
            this.groupBox1.Controls.Add( this.dataGridViewSearchLocations );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelDescription
            // 
            resources.ApplyResources( this.labelDescription, "labelDescription" );
            this.labelDescription.Name = "labelDescription";
            // 
            // buttonAddOpenFiles
            // 
            resources.ApplyResources( this.buttonAddOpenFiles, "buttonAddOpenFiles" );
            this.buttonAddOpenFiles.Name = "buttonAddOpenFiles";
            this.buttonAddOpenFiles.UseVisualStyleBackColor = true;
            this.buttonAddOpenFiles.Click += new System.EventHandler( this.OnAddOpenFilesClicked );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonNext
            // 
            resources.ApplyResources( this.buttonNext, "buttonNext" );
            this.buttonNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            // 
            // DialogBatchLinkSelectFiles
            // 
            this.AcceptButton = this.buttonNext;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonNext );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogBatchLinkSelectFiles";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize) (this.dataGridViewSearchLocations)).EndInit();
            this.contextMenuStripSearchLocations.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize) (this.searchLocationsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.batchSearchDataBindingSource)).EndInit();
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            this.ResumeLayout( false );
            }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxCheckAllPaths;
        private System.Windows.Forms.Button buttonAddFolder;
        private System.Windows.Forms.Button buttonAddFile;
        private System.Windows.Forms.CheckBox checkBoxIncludeSubfolders;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.BindingSource batchSearchDataBindingSource;
        private System.Windows.Forms.BindingSource searchLocationsBindingSource;
        private System.Windows.Forms.DataGridViewCheckBoxColumn doSearchDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn pathDataGridViewTextBoxColumn;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripSearchLocations;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItemSL;
        private System.Windows.Forms.ToolStripMenuItem uncheckToolStripMenuItemSL;
        private System.Windows.Forms.ToolStripMenuItem insertNewToolStripMenuItemSL;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItemSL;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Button buttonAddOpenFiles;
        private DialogBatchSearch.CellCopyDataGridView dataGridViewSearchLocations;
        }
    }
