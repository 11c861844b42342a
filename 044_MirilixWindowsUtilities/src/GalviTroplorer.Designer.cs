namespace Mirilix.Windows.Utilities
{
	partial class GalviTroplorer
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
			if (disposing && (components != null)) {
				components.Dispose();
			}
			if (disposing && (m_oFileWatcher != null)) {
				m_oFileWatcher.EnableRaisingEvents = false;
				m_oFileWatcher.Dispose();
				m_oFileWatcher = null;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::Mirilix.Windows.Utilities.GalviTroplorer));
			this.panelAddress = new global::System.Windows.Forms.Panel();
			this.buttonAddressGo = new global::System.Windows.Forms.Button();
			this.comboBoxAddress = new global::System.Windows.Forms.ComboBox();
			this.labelAddress = new global::System.Windows.Forms.Label();
			this.panelMain = new global::System.Windows.Forms.Panel();
			this.listViewExp = new global::System.Windows.Forms.ListView();
			this.columnHeaderName = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeaderSize = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeaderModified = new global::System.Windows.Forms.ColumnHeader();
			this.splitterExplorer = new global::System.Windows.Forms.Splitter();
			this.panelTreeFolderExplorer = new global::System.Windows.Forms.Panel();
			this.treeViewExp = new global::System.Windows.Forms.TreeView();
			this.panelFolderControl = new global::System.Windows.Forms.Panel();
			this.buttonFolderClose = new global::System.Windows.Forms.Button();
			this.labelFolder = new global::System.Windows.Forms.Label();
			this.timerDragExpand = new global::System.Windows.Forms.Timer(this.components);
			this.timerAddressBarUpdate = new global::System.Windows.Forms.Timer(this.components);
			this.panelAddress.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panelTreeFolderExplorer.SuspendLayout();
			this.panelFolderControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelAddress
			// 
			this.panelAddress.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAddress.Controls.Add(this.buttonAddressGo);
			this.panelAddress.Controls.Add(this.comboBoxAddress);
			this.panelAddress.Controls.Add(this.labelAddress);
			resources.ApplyResources(this.panelAddress, "panelAddress");
			this.panelAddress.Name = "panelAddress";
			// 
			// buttonAddressGo
			// 
			resources.ApplyResources(this.buttonAddressGo, "buttonAddressGo");
			this.buttonAddressGo.Name = "buttonAddressGo";
			this.buttonAddressGo.Click += new global::System.EventHandler(this.buttonAddressGo_Click);
			// 
			// comboBoxAddress
			// 
			resources.ApplyResources(this.comboBoxAddress, "comboBoxAddress");
			this.comboBoxAddress.Name = "comboBoxAddress";
			this.comboBoxAddress.SelectionChangeCommitted += new global::System.EventHandler(this.comboBoxAddress_SelectionChangeCommitted);
			this.comboBoxAddress.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.comboBoxAddress_KeyDown);
			// 
			// labelAddress
			// 
			resources.ApplyResources(this.labelAddress, "labelAddress");
			this.labelAddress.Name = "labelAddress";
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.listViewExp);
			this.panelMain.Controls.Add(this.splitterExplorer);
			this.panelMain.Controls.Add(this.panelTreeFolderExplorer);
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.Name = "panelMain";
			// 
			// listViewExp
			// 
			this.listViewExp.AllowDrop = true;
			this.listViewExp.Columns.AddRange(new global::System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSize,
            this.columnHeaderType,
            this.columnHeaderModified});
			resources.ApplyResources(this.listViewExp, "listViewExp");
			this.listViewExp.LabelEdit = true;
			this.listViewExp.Name = "listViewExp";
			this.listViewExp.UseCompatibleStateImageBehavior = false;
			this.listViewExp.View = global::System.Windows.Forms.View.Details;
			this.listViewExp.DragEnter += new global::System.Windows.Forms.DragEventHandler(this.listViewExp_DragEnter);
			this.listViewExp.DragDrop += new global::System.Windows.Forms.DragEventHandler(this.listViewExp_DragDrop);
			this.listViewExp.DoubleClick += new global::System.EventHandler(this.listViewExp_DoubleClick);
			this.listViewExp.SelectedIndexChanged += new global::System.EventHandler(this.listViewExp_SelectedIndexChanged);
			this.listViewExp.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.listViewExp_MouseUp);
			this.listViewExp.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.listViewExp_KeyDown);
			this.listViewExp.ColumnClick += new global::System.Windows.Forms.ColumnClickEventHandler(this.listViewExp_ColumnClick);
			this.listViewExp.MouseLeave += new global::System.EventHandler(this.listViewExp_MouseLeave);
			this.listViewExp.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.listViewExp_KeyPress);
			this.listViewExp.AfterLabelEdit += new global::System.Windows.Forms.LabelEditEventHandler(this.listViewExp_AfterLabelEdit);
			this.listViewExp.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.listViewExp_MouseDown);
			// 
			// columnHeaderName
			// 
			resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
			// 
			// columnHeaderSize
			// 
			resources.ApplyResources(this.columnHeaderSize, "columnHeaderSize");
			// 
			// columnHeaderType
			// 
			resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
			// 
			// columnHeaderModified
			// 
			resources.ApplyResources(this.columnHeaderModified, "columnHeaderModified");
			// 
			// splitterExplorer
			// 
			resources.ApplyResources(this.splitterExplorer, "splitterExplorer");
			this.splitterExplorer.Name = "splitterExplorer";
			this.splitterExplorer.TabStop = false;
			// 
			// panelTreeFolderExplorer
			// 
			this.panelTreeFolderExplorer.Controls.Add(this.treeViewExp);
			this.panelTreeFolderExplorer.Controls.Add(this.panelFolderControl);
			resources.ApplyResources(this.panelTreeFolderExplorer, "panelTreeFolderExplorer");
			this.panelTreeFolderExplorer.Name = "panelTreeFolderExplorer";
			// 
			// treeViewExp
			// 
			this.treeViewExp.AllowDrop = true;
			this.treeViewExp.Cursor = global::System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.treeViewExp, "treeViewExp");
			this.treeViewExp.Name = "treeViewExp";
			this.treeViewExp.DragDrop += new global::System.Windows.Forms.DragEventHandler(this.treeViewExp_DragDrop);
			this.treeViewExp.BeforeExpand += new global::System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewExp_BeforeExpand);
			this.treeViewExp.DragOver += new global::System.Windows.Forms.DragEventHandler(this.treeViewExp_DragOver);
			this.treeViewExp.DragLeave += new global::System.EventHandler(this.treeViewExp_DragLeave);
			this.treeViewExp.AfterSelect += new global::System.Windows.Forms.TreeViewEventHandler(this.treeViewExp_AfterSelect);
			this.treeViewExp.DragEnter += new global::System.Windows.Forms.DragEventHandler(this.treeViewExp_DragEnter);
			this.treeViewExp.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.treeViewExp_KeyDown);
			// 
			// panelFolderControl
			// 
			this.panelFolderControl.BackColor = global::System.Drawing.SystemColors.Control;
			this.panelFolderControl.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFolderControl.Controls.Add(this.buttonFolderClose);
			this.panelFolderControl.Controls.Add(this.labelFolder);
			resources.ApplyResources(this.panelFolderControl, "panelFolderControl");
			this.panelFolderControl.Name = "panelFolderControl";
			// 
			// buttonFolderClose
			// 
			resources.ApplyResources(this.buttonFolderClose, "buttonFolderClose");
			this.buttonFolderClose.Name = "buttonFolderClose";
			this.buttonFolderClose.TabStop = false;
			this.buttonFolderClose.Click += new global::System.EventHandler(this.buttonFolderClose_Click);
			// 
			// labelFolder
			// 
			resources.ApplyResources(this.labelFolder, "labelFolder");
			this.labelFolder.Name = "labelFolder";
			// 
			// timerDragExpand
			// 
			this.timerDragExpand.Interval = 250;
			this.timerDragExpand.Tick += new global::System.EventHandler(this.timerDragExpand_Tick);
			// 
			// timerAddressBarUpdate
			// 
			this.timerAddressBarUpdate.Interval = 25;
			this.timerAddressBarUpdate.Tick += new global::System.EventHandler(this.timerAddressBarUpdate_Tick);
			// 
			// GalviTroplorer
			// 
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelAddress);
			this.Name = "GalviTroplorer";
			resources.ApplyResources(this, "$this");
			this.panelAddress.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panelTreeFolderExplorer.ResumeLayout(false);
			this.panelFolderControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.Panel panelAddress;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.ListView listViewExp;
		private System.Windows.Forms.TreeView treeViewExp;
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.ComboBox comboBoxAddress;
		private System.Windows.Forms.Button buttonAddressGo;
		private System.Windows.Forms.Button buttonFolderClose;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.Panel panelTreeFolderExplorer;
		private System.Windows.Forms.Splitter splitterExplorer;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderSize;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderModified;
		private System.Windows.Forms.Timer timerDragExpand;
		private System.Windows.Forms.Timer timerAddressBarUpdate;
		private System.Windows.Forms.Panel panelFolderControl;
	}
}
