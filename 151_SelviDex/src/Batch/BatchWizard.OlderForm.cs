/*
 * A modal dialog that collects source drawings and folders for a batch conversion, picks where
 * output files go and how they are named, and builds a queue of WizardItem jobs. Files come in
 * from the Add File dialog, drag and drop, or a buffer set through AddFiles before the form loads,
 * and each becomes a list row whose Tag holds its ComplexFileData. Folder rows carry no Tag and
 * are expanded, optionally recursively, only when Create is pressed. ValidateSettings runs first,
 * then ProcessDirectory and ProcessFile turn every row into queue entries with destination paths
 * from GetDestFile. Last-used source and destination folders persist in a per-user registry key
 * between sessions.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Utilities.UI;
using Mirilix.Plugin.Localization;

namespace SelviDex.Batch
{
	public class BatchWizard : Form
	{
		/// <summary>
		/// Which column the list was last sorted on; together with the sort direction field it lets
		/// a repeated sort request on the same column flip the direction.
		/// </summary>
		private enum SortOnEnum { none, name, path, date }

		/// <summary>
		/// Prefix for the method names passed to the error log, e.g.
		/// "Batch.BatchWizard.BatchWizard_Load()".
		/// </summary>
		const string CLASS_NAME = "Batch.BatchWizard.";
		/// <summary>
		/// ProcessFile treats any page setup whose name contains this text as a custom page setup.
		/// </summary>
		const string CUSTOM_PAGE_SETUP = "Custom";
		const string BATCH_HOW_TO_USE_PAGE = "html/Batch/How-to-Use-Batch.htm";
        private System.Windows.Forms.Button buttonCreate;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.GroupBox groupBoxPDFDir;
		private System.Windows.Forms.Button buttonGetPDFDir;
		private System.Windows.Forms.CheckBox checkBoxPDFDirCopySourceTree;
		private System.Windows.Forms.Button buttonOptions;
		private System.Windows.Forms.RadioButton radioButtonPDFDirUseSourceDir;
		private System.Windows.Forms.RadioButton radioButtonPDFDirGetDir;
		private System.Windows.Forms.GroupBox groupBoxPDFFile;
		private System.Windows.Forms.RadioButton radioButtonOnePDF;
		private System.Windows.Forms.RadioButton radioButtonOnePDFperCAD;
		private System.Windows.Forms.RadioButton radioButtonOnePDFperCADLayout;
		private System.Windows.Forms.TextBox textBoxPDFFile;
		private System.Windows.Forms.TextBox textBoxPDFDir;
		private System.Windows.Forms.GroupBox groupBoxSource;
		private System.Windows.Forms.ListView listViewSource;
		private System.Windows.Forms.CheckBox checkBoxSourceIncludeDir;
		private System.Windows.Forms.Button buttonAddFile;
		private System.Windows.Forms.Button buttonAddDir;
		private System.Windows.Forms.Label labelPageSetup;
		private System.Windows.Forms.Label labelLayout;
		private System.Windows.Forms.ComboBox comboBoxPageSetup;
		private System.Windows.Forms.ComboBox comboBoxLayout;
		private BBFolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button buttonAdvanced;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;		
		/// <summary>
		/// m_sFileName remembers the user's single-output file name while the text box shows a
		/// per-file or per-layout placeholder; m_sFolder does the same for the output folder text.
		/// </summary>
		private String m_sFileName, m_sFolder;
		/// <summary>
		/// Filled by buttonCreate_Click with one job per file or per expanded file entry and handed
		/// to callers through WizardItems; it is cleared on load and before each build.
		/// </summary>
		private Queue<WizardItem> m_oFileQ;

		/// <summary>
		/// Paths waiting to be added to the list; set by AddFiles or a drop, consumed and reset to
		/// null by ProcessFileBufferList.
		/// </summary>
		private String[] m_sFileBufferList;
		private SortOnEnum m_eSortBy;
		/// <summary>
		/// True means ascending order; SortItems flips it when the same column is sorted twice in a
		/// row.
		/// </summary>
		private bool m_bSortDown;
		private IBatchCommandManager m_BatchCmdMan;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.ContextMenu contextMenuListView;
		private System.Windows.Forms.MenuItem menuItemUp;
		private System.Windows.Forms.MenuItem menuItemDown;
		private System.Windows.Forms.MenuItem menuItemSort;
		private System.Windows.Forms.MenuItem menuItemPUSep1;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemPUSep2;
		private System.Windows.Forms.ImageList imageListOrganizer;
		private System.Windows.Forms.ContextMenu contextMenuSort;
		private System.Windows.Forms.MenuItem menuItemSortByName2;
		private System.Windows.Forms.MenuItem menuItemSortByFullPath2;
		private System.Windows.Forms.MenuItem menuItemSortByDate2;
		private System.Windows.Forms.MenuItem menuItemSortByDate;
		private System.Windows.Forms.MenuItem menuItemSortByFullPath;
		private System.Windows.Forms.MenuItem menuItemSortByName;
        private System.Windows.Forms.ColumnHeader columnHeaderFileName;
        private System.Windows.Forms.ColumnHeader columnHeaderPath;
        private System.Windows.Forms.Panel panelListView;
        private System.Windows.Forms.ToolBar toolBarOrganizer;
        private System.Windows.Forms.ToolBarButton toolBarButtonNothing;
        private System.Windows.Forms.ToolBarButton toolBarButtonSort;
        private System.Windows.Forms.ToolBarButton toolBarButtonUp;
        private System.Windows.Forms.ToolBarButton toolBarButtonDown;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep1;
        private System.Windows.Forms.ToolBarButton toolBarButtonDelete;
        private CheckBox checkBoxViewOnly;
        private Panel panelStep1Options;
        private ColumnHeader columnHeaderTypeOrigin;
        private AConversionSettings m_oConvSet;

		public bool IsAutocad { get; set; }

		public BatchWizard(IBatchCommandManager pBatchCmdMan)
		{
			m_sFileBufferList = null;
			m_BatchCmdMan = pBatchCmdMan;
			// The conversion settings are the plugin's global instance, so changes made through
			// the Advanced dialog affect that shared object.
			m_oConvSet = m_BatchCmdMan.PbPub.Plugin.GlobalConversionSettings;
			m_oFileQ = new Queue<WizardItem>();
			m_eSortBy = SortOnEnum.none;
			m_bSortDown = true;
			
			// Localization must follow InitializeComponent, which creates the controls it writes
			// to; the two lines after it then override texts that depend on the plugin's page
			// keyword.
			InitializeComponent();
			LocalizeTextContent();

			radioButtonOnePDFperCADLayout.Text = string.Format(CoreLoc.Translated.BatchStrOneOutputFilePer, Localization.Utilities.GetLocalizedKeyword(m_BatchCmdMan.PbPub.Plugin.PageDescriptor));
			labelLayout.Text = string.Format("{0}{1}", Localization.Utilities.GetLocalizedKeyword(m_BatchCmdMan.PbPub.Plugin.PageDescriptor), Localization.CoreLoc.Translated.StrColon);

			// When view-only output is supported, the list panel gives up 8 pixels and the options
			// panel moves up and grows by the same 8, making room to stack the view-only check box
			// below the include-subfolders check box.
			if (m_BatchCmdMan.PbPub.Plugin.SupportsViewOnly)
			{
				// resize to accommodate controls
				panelListView.Height -= 8;
				panelStep1Options.Top -= 8;
				panelStep1Options.Height += 8;

				// show view only check state
				checkBoxSourceIncludeDir.Top = buttonAddFile.Bottom + buttonAddFile.Margin.Bottom + checkBoxSourceIncludeDir.Margin.Top;
				checkBoxViewOnly.Top = checkBoxSourceIncludeDir.Bottom + checkBoxSourceIncludeDir.Margin.Bottom + checkBoxViewOnly.Margin.Top;
				checkBoxViewOnly.Visible = true;
			}

			// Stretches the list panel to the group box width, leaving 12 pixels on the right.
			panelListView.Width = groupBoxSource.Width - panelListView.Left - 12;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchWizard));
			this.buttonCreate = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxPDFDir = new System.Windows.Forms.GroupBox();
			this.textBoxPDFDir = new System.Windows.Forms.TextBox();
			this.radioButtonPDFDirGetDir = new System.Windows.Forms.RadioButton();
			this.radioButtonPDFDirUseSourceDir = new System.Windows.Forms.RadioButton();
			this.checkBoxPDFDirCopySourceTree = new System.Windows.Forms.CheckBox();
			this.buttonGetPDFDir = new System.Windows.Forms.Button();
			this.buttonOptions = new System.Windows.Forms.Button();
			this.groupBoxPDFFile = new System.Windows.Forms.GroupBox();
			this.buttonAdvanced = new System.Windows.Forms.Button();
			this.textBoxPDFFile = new System.Windows.Forms.TextBox();
			this.radioButtonOnePDF = new System.Windows.Forms.RadioButton();
			this.radioButtonOnePDFperCAD = new System.Windows.Forms.RadioButton();
			this.radioButtonOnePDFperCADLayout = new System.Windows.Forms.RadioButton();
			this.groupBoxSource = new System.Windows.Forms.GroupBox();
			this.panelStep1Options = new System.Windows.Forms.Panel();
			this.checkBoxSourceIncludeDir = new System.Windows.Forms.CheckBox();
			this.buttonAddDir = new System.Windows.Forms.Button();
			this.checkBoxViewOnly = new System.Windows.Forms.CheckBox();
			this.labelLayout = new System.Windows.Forms.Label();
			this.buttonAddFile = new System.Windows.Forms.Button();
			this.labelPageSetup = new System.Windows.Forms.Label();
			this.comboBoxPageSetup = new System.Windows.Forms.ComboBox();
			this.comboBoxLayout = new System.Windows.Forms.ComboBox();
			this.panelListView = new System.Windows.Forms.Panel();
			this.listViewSource = new System.Windows.Forms.ListView();
			this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTypeOrigin = new System.Windows.Forms.ColumnHeader();
			this.contextMenuListView = new System.Windows.Forms.ContextMenu();
			this.menuItemUp = new System.Windows.Forms.MenuItem();
			this.menuItemDown = new System.Windows.Forms.MenuItem();
			this.menuItemPUSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemPUSep2 = new System.Windows.Forms.MenuItem();
			this.menuItemSort = new System.Windows.Forms.MenuItem();
			this.menuItemSortByName = new System.Windows.Forms.MenuItem();
			this.menuItemSortByFullPath = new System.Windows.Forms.MenuItem();
			this.menuItemSortByDate = new System.Windows.Forms.MenuItem();
			this.toolBarOrganizer = new System.Windows.Forms.ToolBar();
			this.toolBarButtonNothing = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSort = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonUp = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDown = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSep1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDelete = new System.Windows.Forms.ToolBarButton();
			this.imageListOrganizer = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuSort = new System.Windows.Forms.ContextMenu();
			this.menuItemSortByName2 = new System.Windows.Forms.MenuItem();
			this.menuItemSortByFullPath2 = new System.Windows.Forms.MenuItem();
			this.menuItemSortByDate2 = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxPDFDir.SuspendLayout();
			this.groupBoxPDFFile.SuspendLayout();
			this.groupBoxSource.SuspendLayout();
			this.panelStep1Options.SuspendLayout();
			this.panelListView.SuspendLayout();
			this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.SuspendLayout();
			// 
			// buttonCreate
			// 
			this.buttonCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonCreate, "buttonCreate");
			this.buttonCreate.Name = "buttonCreate";
			this.buttonCreate.Click += buttonCreate_Click;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += buttonHelp_Click;
			// 
			// groupBoxPDFDir
			// 
			this.groupBoxPDFDir.Controls.Add(this.textBoxPDFDir);
			this.groupBoxPDFDir.Controls.Add(this.radioButtonPDFDirGetDir);
			this.groupBoxPDFDir.Controls.Add(this.radioButtonPDFDirUseSourceDir);
			this.groupBoxPDFDir.Controls.Add(this.checkBoxPDFDirCopySourceTree);
			this.groupBoxPDFDir.Controls.Add(this.buttonGetPDFDir);
			resources.ApplyResources(this.groupBoxPDFDir, "groupBoxPDFDir");
			this.groupBoxPDFDir.Name = "groupBoxPDFDir";
			this.groupBoxPDFDir.TabStop = false;
			// 
			// textBoxPDFDir
			// 
			resources.ApplyResources(this.textBoxPDFDir, "textBoxPDFDir");
			this.textBoxPDFDir.Name = "textBoxPDFDir";
			// 
			// radioButtonPDFDirGetDir
			// 
			this.radioButtonPDFDirGetDir.Checked = true;
			resources.ApplyResources(this.radioButtonPDFDirGetDir, "radioButtonPDFDirGetDir");
			this.radioButtonPDFDirGetDir.Name = "radioButtonPDFDirGetDir";
			this.radioButtonPDFDirGetDir.TabStop = true;
			this.radioButtonPDFDirGetDir.CheckedChanged += radioButtonPDFDirGetDir_CheckedChanged;
			// 
			// radioButtonPDFDirUseSourceDir
			// 
			resources.ApplyResources(this.radioButtonPDFDirUseSourceDir, "radioButtonPDFDirUseSourceDir");
			this.radioButtonPDFDirUseSourceDir.Name = "radioButtonPDFDirUseSourceDir";
			this.radioButtonPDFDirUseSourceDir.CheckedChanged += radioButtonPDFDirUseSourceDir_CheckedChanged;
			// 
			// checkBoxPDFDirCopySourceTree
			// 
			resources.ApplyResources(this.checkBoxPDFDirCopySourceTree, "checkBoxPDFDirCopySourceTree");
			this.checkBoxPDFDirCopySourceTree.Name = "checkBoxPDFDirCopySourceTree";
			// 
			// buttonGetPDFDir
			// 
			resources.ApplyResources(this.buttonGetPDFDir, "buttonGetPDFDir");
			this.buttonGetPDFDir.Name = "buttonGetPDFDir";
			this.buttonGetPDFDir.Click += buttonGetPDFDir_Click;
			// 
			// buttonOptions
			// 
			resources.ApplyResources(this.buttonOptions, "buttonOptions");
			this.buttonOptions.Name = "buttonOptions";
			this.buttonOptions.Click += buttonOptions_Click;
			// 
			// groupBoxPDFFile
			// 
			this.groupBoxPDFFile.Controls.Add(this.buttonAdvanced);
			this.groupBoxPDFFile.Controls.Add(this.textBoxPDFFile);
			this.groupBoxPDFFile.Controls.Add(this.radioButtonOnePDF);
			this.groupBoxPDFFile.Controls.Add(this.radioButtonOnePDFperCAD);
			this.groupBoxPDFFile.Controls.Add(this.radioButtonOnePDFperCADLayout);
			resources.ApplyResources(this.groupBoxPDFFile, "groupBoxPDFFile");
			this.groupBoxPDFFile.Name = "groupBoxPDFFile";
			this.groupBoxPDFFile.TabStop = false;
			// 
			// buttonAdvanced
			// 
			resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
			this.buttonAdvanced.Name = "buttonAdvanced";
			this.buttonAdvanced.Click += buttonAdvanced_Click;
			// 
			// textBoxPDFFile
			// 
			resources.ApplyResources(this.textBoxPDFFile, "textBoxPDFFile");
			this.textBoxPDFFile.Name = "textBoxPDFFile";
			// 
			// radioButtonOnePDF
			// 
			this.radioButtonOnePDF.Checked = true;
			resources.ApplyResources(this.radioButtonOnePDF, "radioButtonOnePDF");
			this.radioButtonOnePDF.Name = "radioButtonOnePDF";
			this.radioButtonOnePDF.TabStop = true;
			this.radioButtonOnePDF.CheckedChanged += radioButtonOnePDF_CheckedChanged;
			// 
			// radioButtonOnePDFperCAD
			// 
			resources.ApplyResources(this.radioButtonOnePDFperCAD, "radioButtonOnePDFperCAD");
			this.radioButtonOnePDFperCAD.Name = "radioButtonOnePDFperCAD";
			this.radioButtonOnePDFperCAD.CheckedChanged += radioButtonOnePDFperCAD_CheckedChanged;
			// 
			// radioButtonOnePDFperCADLayout
			// 
			resources.ApplyResources(this.radioButtonOnePDFperCADLayout, "radioButtonOnePDFperCADLayout");
			this.radioButtonOnePDFperCADLayout.Name = "radioButtonOnePDFperCADLayout";
			this.radioButtonOnePDFperCADLayout.CheckedChanged += radioButtonOnePDFperCADLayout_CheckedChanged;
			// 
			// groupBoxSource
			// 
			this.groupBoxSource.Controls.Add(this.panelStep1Options);
			this.groupBoxSource.Controls.Add(this.panelListView);
			resources.ApplyResources(this.groupBoxSource, "groupBoxSource");
			this.groupBoxSource.Name = "groupBoxSource";
			this.groupBoxSource.TabStop = false;
			// 
			// panelStep1Options
			// 
			this.panelStep1Options.Controls.Add(this.checkBoxSourceIncludeDir);
			this.panelStep1Options.Controls.Add(this.buttonAddDir);
			this.panelStep1Options.Controls.Add(this.checkBoxViewOnly);
			this.panelStep1Options.Controls.Add(this.labelLayout);
			this.panelStep1Options.Controls.Add(this.buttonAddFile);
			this.panelStep1Options.Controls.Add(this.labelPageSetup);
			this.panelStep1Options.Controls.Add(this.comboBoxPageSetup);
			this.panelStep1Options.Controls.Add(this.comboBoxLayout);
			resources.ApplyResources(this.panelStep1Options, "panelStep1Options");
			this.panelStep1Options.Name = "panelStep1Options";
			// 
			// checkBoxSourceIncludeDir
			// 
			resources.ApplyResources(this.checkBoxSourceIncludeDir, "checkBoxSourceIncludeDir");
			this.checkBoxSourceIncludeDir.Name = "checkBoxSourceIncludeDir";
			this.checkBoxSourceIncludeDir.CheckedChanged += checkBoxSourceIncludeDir_CheckedChanged;
			// 
			// buttonAddDir
			// 
			resources.ApplyResources(this.buttonAddDir, "buttonAddDir");
			this.buttonAddDir.Name = "buttonAddDir";
			this.buttonAddDir.Click += buttonAddDir_Click;
			// 
			// checkBoxViewOnly
			// 
			resources.ApplyResources(this.checkBoxViewOnly, "checkBoxViewOnly");
			this.checkBoxViewOnly.Name = "checkBoxViewOnly";
			this.checkBoxViewOnly.UseVisualStyleBackColor = true;
			// 
			// labelLayout
			// 
			resources.ApplyResources(this.labelLayout, "labelLayout");
			this.labelLayout.Name = "labelLayout";
			// 
			// buttonAddFile
			// 
			resources.ApplyResources(this.buttonAddFile, "buttonAddFile");
			this.buttonAddFile.Name = "buttonAddFile";
			this.buttonAddFile.Click += buttonAddFile_Click;
			// 
			// labelPageSetup
			// 
			resources.ApplyResources(this.labelPageSetup, "labelPageSetup");
			this.labelPageSetup.Name = "labelPageSetup";
			// 
			// comboBoxPageSetup
			// 
			this.comboBoxPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxPageSetup, "comboBoxPageSetup");
			this.comboBoxPageSetup.Name = "comboBoxPageSetup";
			// 
			// comboBoxLayout
			// 
			this.comboBoxLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxLayout, "comboBoxLayout");
			this.comboBoxLayout.Name = "comboBoxLayout";
			this.comboBoxLayout.SelectedIndexChanged += comboBoxLayout_SelectedIndexChanged;
			// 
			// panelListView
			// 
			this.panelListView.Controls.Add(this.listViewSource);
			this.panelListView.Controls.Add(this.toolBarOrganizer);
			resources.ApplyResources(this.panelListView, "panelListView");
			this.panelListView.Name = "panelListView";
			// 
			// listViewSource
			// 
			this.listViewSource.AllowDrop = true;
			this.listViewSource.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName,
            this.columnHeaderPath,
            this.columnHeaderTypeOrigin});
			this.listViewSource.ContextMenu = this.contextMenuListView;
			resources.ApplyResources(this.listViewSource, "listViewSource");
			this.listViewSource.FullRowSelect = true;
			this.listViewSource.HideSelection = false;
			this.listViewSource.MultiSelect = false;
			this.listViewSource.Name = "listViewSource";
			this.listViewSource.TabStop = false;
			this.listViewSource.UseCompatibleStateImageBehavior = false;
			this.listViewSource.View = System.Windows.Forms.View.Details;
			this.listViewSource.SelectedIndexChanged += listViewSource_SelectedIndexChanged;
			this.listViewSource.DragDrop += listViewSource_DragDrop;
			this.listViewSource.DragEnter += listViewSource_DragEnter;
			this.listViewSource.KeyDown += listViewSource_KeyDown;
			// 
			// columnHeaderFileName
			// 
			resources.ApplyResources(this.columnHeaderFileName, "columnHeaderFileName");
			// 
			// columnHeaderPath
			// 
			resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			// 
			// columnHeaderTypeOrigin
			// 
			resources.ApplyResources(this.columnHeaderTypeOrigin, "columnHeaderTypeOrigin");
			// 
			// contextMenuListView
			// 
			this.contextMenuListView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemUp,
            this.menuItemDown,
            this.menuItemPUSep1,
            this.menuItemDelete,
            this.menuItemPUSep2,
            this.menuItemSort});
			// 
			// menuItemUp
			// 
			this.menuItemUp.Index = 0;
			resources.ApplyResources(this.menuItemUp, "menuItemUp");
			this.menuItemUp.Click += menuItemUp_Click;
			// 
			// menuItemDown
			// 
			this.menuItemDown.Index = 1;
			resources.ApplyResources(this.menuItemDown, "menuItemDown");
			this.menuItemDown.Click += menuItemDown_Click;
			// 
			// menuItemPUSep1
			// 
			this.menuItemPUSep1.Index = 2;
			resources.ApplyResources(this.menuItemPUSep1, "menuItemPUSep1");
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 3;
			resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
			this.menuItemDelete.Click += menuItemDelete_Click;
			// 
			// menuItemPUSep2
			// 
			this.menuItemPUSep2.Index = 4;
			resources.ApplyResources(this.menuItemPUSep2, "menuItemPUSep2");
			// 
			// menuItemSort
			// 
			this.menuItemSort.Index = 5;
			this.menuItemSort.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSortByName,
            this.menuItemSortByFullPath,
            this.menuItemSortByDate});
			resources.ApplyResources(this.menuItemSort, "menuItemSort");
			// 
			// menuItemSortByName
			// 
			this.menuItemSortByName.Index = 0;
			resources.ApplyResources(this.menuItemSortByName, "menuItemSortByName");
			this.menuItemSortByName.Click += menuItemSortByName_Click;
			// 
			// menuItemSortByFullPath
			// 
			this.menuItemSortByFullPath.Index = 1;
			resources.ApplyResources(this.menuItemSortByFullPath, "menuItemSortByFullPath");
			this.menuItemSortByFullPath.Click += menuItemByFullPath_Click;
			// 
			// menuItemSortByDate
			// 
			this.menuItemSortByDate.Index = 2;
			resources.ApplyResources(this.menuItemSortByDate, "menuItemSortByDate");
			this.menuItemSortByDate.Click += menuItemByDate_Click;
			// 
			// toolBarOrganizer
			// 
            resources.ApplyResources(this.toolBarOrganizer, "toolBarOrganizer");
			this.toolBarOrganizer.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonNothing,
            this.toolBarButtonSort,
            this.toolBarButtonUp,
            this.toolBarButtonDown,
            this.toolBarButtonSep1,
            this.toolBarButtonDelete});
			this.toolBarOrganizer.ImageList = this.imageListOrganizer;
			this.toolBarOrganizer.Name = "toolBarOrganizer";
			this.toolBarOrganizer.ButtonClick += toolBarOrganize_ButtonClick;
			// 
			// toolBarButtonNothing
			// 
			resources.ApplyResources(this.toolBarButtonNothing, "toolBarButtonNothing");
			this.toolBarButtonNothing.Name = "toolBarButtonNothing";
			// 
			// toolBarButtonSort
			// 
			resources.ApplyResources(this.toolBarButtonSort, "toolBarButtonSort");
			this.toolBarButtonSort.Name = "toolBarButtonSort";
			// 
			// toolBarButtonUp
			// 
			resources.ApplyResources(this.toolBarButtonUp, "toolBarButtonUp");
			this.toolBarButtonUp.Name = "toolBarButtonUp";
			// 
			// toolBarButtonDown
			// 
			resources.ApplyResources(this.toolBarButtonDown, "toolBarButtonDown");
			this.toolBarButtonDown.Name = "toolBarButtonDown";
			// 
			// toolBarButtonSep1
			// 
			this.toolBarButtonSep1.Name = "toolBarButtonSep1";
			this.toolBarButtonSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonDelete
			// 
			resources.ApplyResources(this.toolBarButtonDelete, "toolBarButtonDelete");
			this.toolBarButtonDelete.Name = "toolBarButtonDelete";
			// 
			// imageListOrganizer
			// 
			this.imageListOrganizer.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListOrganizer.ImageStream")));
			this.imageListOrganizer.TransparentColor = System.Drawing.Color.Yellow;
			this.imageListOrganizer.Images.SetKeyName(0, "");
			this.imageListOrganizer.Images.SetKeyName(1, "");
			this.imageListOrganizer.Images.SetKeyName(2, "");
			this.imageListOrganizer.Images.SetKeyName(3, "");
			// 
			// contextMenuSort
			// 
			this.contextMenuSort.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSortByName2,
            this.menuItemSortByFullPath2,
            this.menuItemSortByDate2});
			// 
			// menuItemSortByName2
			// 
			this.menuItemSortByName2.Index = 0;
			resources.ApplyResources(this.menuItemSortByName2, "menuItemSortByName2");
			this.menuItemSortByName2.Click += menuItemSortByName_Click;
			// 
			// menuItemSortByFullPath2
			// 
			this.menuItemSortByFullPath2.Index = 1;
			resources.ApplyResources(this.menuItemSortByFullPath2, "menuItemSortByFullPath2");
			this.menuItemSortByFullPath2.Click += menuItemByFullPath_Click;
			// 
			// menuItemSortByDate2
			// 
			this.menuItemSortByDate2.Index = 2;
			resources.ApplyResources(this.menuItemSortByDate2, "menuItemSortByDate2");
			this.menuItemSortByDate2.Click += menuItemByDate_Click;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Multiselect = true;
			// 
			// BatchWizard
			// 
			this.AcceptButton = this.buttonCreate;
			resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.groupBoxSource);
			this.Controls.Add(this.groupBoxPDFFile);
			this.Controls.Add(this.buttonOptions);
			this.Controls.Add(this.groupBoxPDFDir);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonCreate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
            this.Name = "BatchWizard";
			this.ShowInTaskbar = false;
			this.Load += BatchWizard_Load;
			this.groupBoxPDFDir.ResumeLayout(false);
			this.groupBoxPDFDir.PerformLayout();
			this.groupBoxPDFFile.ResumeLayout(false);
			this.groupBoxPDFFile.PerformLayout();
			this.groupBoxSource.ResumeLayout(false);
			this.panelStep1Options.ResumeLayout(false);
			this.panelStep1Options.PerformLayout();
			this.panelListView.ResumeLayout(false);
			this.panelListView.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Overwrites designer resource texts with strings from the core localization table; a few
		/// controls deliberately share one string, such as both sort-by-name menu items.
		/// </summary>
		private void LocalizeTextContent()
		{
			// Window Title
			this.Text								= Localization.CoreLoc.Translated.Text_BatchWizard;
			// Localize the Buttons
			buttonAddDir.Text						= Localization.CoreLoc.Translated.ButtonAddFolder;
			buttonAddFile.Text						= Localization.CoreLoc.Translated.ButtonAddFile;
			buttonCreate.Text						= Localization.CoreLoc.Translated.M_oButtonOK;
			buttonGetPDFDir.Text					= Localization.CoreLoc.Translated.ButtonGetPDFDir;
			// Localize the CheckBox
			checkBoxPDFDirCopySourceTree.Text		= Localization.CoreLoc.Translated.CheckBoxUseSourceFolderTree;
			checkBoxSourceIncludeDir.Text			= Localization.CoreLoc.Translated.CheckBoxSourceIncludeDir;
			checkBoxViewOnly.Text					= Localization.CoreLoc.Translated.MenuItemViewOnly;
			// Localize the Column Header
			columnHeaderFileName.Text				= Localization.CoreLoc.Translated.ColumnHeaderName_FormCustomizeFileProperties;
            columnHeaderTypeOrigin.Text             = Localization.CoreLoc.Translated.ColumnHeaderTypeOrigin;
            groupBoxPDFDir.Text						= Localization.CoreLoc.Translated.GroupBoxStep3;
            groupBoxPDFFile.Text					= Localization.CoreLoc.Translated.GroupBoxPDFFile;
            groupBoxSource.Text						= Localization.CoreLoc.Translated.GroupBoxSource;
			// Localize the Labels and Menu Items
			labelLayout.Text						= Localization.CoreLoc.Translated.LabelLayout;
			labelPageSetup.Text						= Localization.CoreLoc.Translated.LabelPageSetupSelect;
			menuItemDelete.Text						= Localization.CoreLoc.Translated.ButtonImageResDelete;
			menuItemDown.Text						= Localization.CoreLoc.Translated.ToolBarButtonOrgDownToolTipText;
			menuItemPUSep1.Text						= Localization.CoreLoc.Translated.MenuItemPUSep2;
			menuItemPUSep2.Text						= Localization.CoreLoc.Translated.MenuItemPUSep2;
			menuItemSort.Text						= Localization.CoreLoc.Translated.ToolBarButtonSortToolTipText;
			menuItemSortByDate.Text					= Localization.CoreLoc.Translated.MenuItemSortByDate2;
			menuItemSortByDate2.Text				= Localization.CoreLoc.Translated.MenuItemSortByDate2;
			menuItemSortByFullPath.Text				= Localization.CoreLoc.Translated.MenuItemSortByFullPath2;
			menuItemSortByFullPath2.Text			= Localization.CoreLoc.Translated.MenuItemSortByFullPath2;
			menuItemSortByName.Text					= Localization.CoreLoc.Translated.MenuItemSortByName2;
			menuItemSortByName2.Text				= Localization.CoreLoc.Translated.MenuItemSortByName2;
			menuItemUp.Text							= Localization.CoreLoc.Translated.ToolBarButtonOrgUpToolTipText;
			
			// Localize the Open File Dialog
			openFileDialog.Title					= Localization.CoreLoc.Translated.OpenFileDialogTitle_BatchWizard;
			// Localize the Radio Buttons
			radioButtonOnePDF.Text					= Localization.CoreLoc.Translated.RadioButtonOnePDF;
			radioButtonOnePDFperCAD.Text			= Localization.CoreLoc.Translated.RadioButtonOnePDFperCAD;
			radioButtonOnePDFperCADLayout.Text		= Localization.CoreLoc.Translated.RadioButtonOnePDFperCADLayout;
			radioButtonPDFDirUseSourceDir.Text		= Localization.CoreLoc.Translated.RadioButtonSourceFileFolder;
			// Localize the Text Boxes
			textBoxPDFDir.Text						= Localization.CoreLoc.Translated.TextBoxPDFDir;
			textBoxPDFFile.Text						= Localization.CoreLoc.Translated.TextBoxPDFFile;
			// Localize the Tool Tips
			toolBarButtonDelete.ToolTipText			= Localization.CoreLoc.Translated.ButtonImageResDelete;
			toolBarButtonDown.ToolTipText			= Localization.CoreLoc.Translated.ToolBarButtonOrgDownToolTipText;
			toolBarButtonSort.ToolTipText			= Localization.CoreLoc.Translated.ToolBarButtonSortToolTipText;
			toolBarButtonUp.ToolTipText				= Localization.CoreLoc.Translated.ToolBarButtonOrgUpToolTipText;
			// Localize the Other Text
			buttonAdvanced.Text						= Localization.CoreLoc.Translated.ButtonLineMergeAdvanced;
			buttonCancel.Text						= Localization.CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text							= Localization.CoreLoc.Translated.MenuHelp_Addin;
			buttonOptions.Text						= Localization.CoreLoc.Translated.OptionsToolStripMenuItem1;
			columnHeaderPath.Text					= Localization.CoreLoc.Translated.ToolBarButton3;
		}
		
		/// <summary>
		/// Resets the dialog every time it is shown: clears the queue and list, restores default
		/// option states, restores the last output folder, fills the layout and page setup combos,
		/// then adds any files queued through AddFiles.
		/// </summary>
		private void BatchWizard_Load(object sender, EventArgs e)
		{
			this.m_oFileQ.Clear();
			listViewSource.Items.Clear();
			
			checkBoxSourceIncludeDir.Checked	= true;
			// These are radio buttons in one group, so the later assignment wins: "choose folder"
			// and "one output file" end up checked, and their CheckedChanged handlers run as each
			// one changes.
			radioButtonPDFDirUseSourceDir.Checked = true;
			checkBoxPDFDirCopySourceTree.Checked = true;
			radioButtonOnePDF.Checked			= true;
			radioButtonPDFDirGetDir.Checked		= true;
			
			// default settings drive the state of the checkbox
			radioButtonPDFDirUseSourceDir.Enabled = false;
			
            // Default output name is the localized default name without its extension plus the
            // configured default file type.
            m_sFileName	= string.Format("{0}{1}", Path.GetFileNameWithoutExtension(CoreLoc.Translated.StrDefaultPDF), m_oConvSet.GetString("DefaultFileType"));
		
			try
			{
				// CreateSubKey opens the key or creates it, so a first run still gets a key with
				// no stored folder.
				IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if (key != null)
				{
					m_sFolder = (string) key.GetValue("DestFolder", "");

					// The source-folder marker text is not a real folder, so it is replaced with
					// the "please select a folder" prompt, which ValidateSettings rejects.
					if (m_sFolder == CoreLoc.Translated.StrParensSourceFolder) 
						m_sFolder = CoreLoc.Translated.BatchMsgPleaseSelectAFolder;

					key.Close();
				}
			}
			catch(Exception){}
			
			// No stored folder, or a failed registry read, leaves the prompt text in the folder
			// box.
			if ((m_sFolder == null) || (m_sFolder.Length == 0))
			{
				m_sFolder	= CoreLoc.Translated.BatchMsgPleaseSelectAFolder;
			}

			textBoxPDFDir.Text		= m_sFolder;
			textBoxPDFFile.Text		= m_sFileName;

			comboBoxLayout.Items.Clear();
			// Layout combo entries are the localized forms of the plugin's supported what-to-plot
			// keywords; ProcessFile converts the chosen text back with GetUnlocalizedKeyword.
			List<string> supportedWhatToPlot = m_BatchCmdMan.PbPub.Plugin.BatchSupportedWhatToPlot;
			foreach (string what_to_plot in supportedWhatToPlot)
			{
				comboBoxLayout.Items.Add(Localization.Utilities.GetLocalizedKeyword(what_to_plot));
			}
			
			try
			{
				string str = m_BatchCmdMan.GetDefaultPageSetup();
				LoadPageSetups(str);
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "BatchWizard_Load()", null, ex);
			}
			
			// these 2 calls must be after loading page setups
			comboBoxLayout.SelectedIndex = 0;
			
			try
			{
				// text must be from BatchConst
				comboBoxLayout.Text = m_BatchCmdMan.GetDefaultLayout();
			}
			catch(Exception ex)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "BatchWizard_Load()", null, ex);
			}
			
			// default settings drive the state of the checkbox
			checkBoxPDFDirCopySourceTree.Enabled = !radioButtonOnePDF.Checked && checkBoxSourceIncludeDir.Checked;			
			
			// Files handed in through AddFiles before the dialog was shown are added to the list
			// only here, after the combos are filled.
			ProcessFileBufferList();
			RefershButtons();

			// reset sorting state
			m_eSortBy = SortOnEnum.none;
			m_bSortDown = true;
		}

		/// <summary>
		///  Loads the page setup combo box with the named page setups.  
		/// </summary>
		/// <param name="pDefault">Select this item in the list. Otherwise ignored.</param>
		private void LoadPageSetups(string pDefault, string pFileName = null)
		{
			// All failures are swallowed: an empty page setup list makes SelectedIndex = 0 throw,
			// which leaves the combo cleared with nothing selected.
			try
			{
				comboBoxPageSetup.Items.Clear();
				
				// pFileName lets a selected source file contribute its own page setups; null loads
				// the list without a file's setups.
				List<SelviDex.GUI.PageSetupListItem> pageSetups = APageSetup.GetPageSetupItems(m_BatchCmdMan.PbPub.Plugin, pFileName, null);
				SelviDex.GUI.PageSetupListItem orig = null;
				foreach (SelviDex.GUI.PageSetupListItem item in pageSetups)
				{
					comboBoxPageSetup.Items.Add(item);
					// Matches on Name; if several items share the default name the last one wins,
					// and with no match the first entry is selected.
					if (item.Name == pDefault)
					{
						orig = item;
					}
				}
				
				if (orig != null)
					comboBoxPageSetup.SelectedItem = orig;
				else
					comboBoxPageSetup.SelectedIndex = 0;
			}
			catch (Exception) { }
		}
				
		/// <summary>
		/// Adds files from the internal list 'm_sFileBufferList' to the 
		/// list view
		/// </summary>
		private void ProcessFileBufferList()
		{
			// Each buffered path is expanded into one or more ComplexFileData entries, filtered by
			// supported extension and appended to the end of the list in order.
			if (m_sFileBufferList != null)
			{
				try
				{
					List<string> extensionList = m_BatchCmdMan.PbPub.Plugin.SupportedFileExtensions;

                    // Appending starts after the existing rows and the counter advances per added
                    // entry, so a drop of a.dwg then b.dwg onto three rows inserts them at 3 and
                    // 4.
                    int index_file = listViewSource.Items.Count;
					
					foreach (String file in m_sFileBufferList)
					{	
						// Lower-cased so the complex-type check and the extension filter below
						// compare case-insensitively, e.g. "PLAN.DWG" gives ".dwg".
						string fileExt		= Path.GetExtension(file).ToLower();

						List<ComplexFileData> fileList = null;

                        if(m_BatchCmdMan.PbPub.Plugin.IsComplexFileType(fileExt))
                        {
                            try
                            {
                                fileList = m_BatchCmdMan.PbPub.Plugin.ProcessComplexFileType(file);
                            }
                            catch (Exception ex)
                            {
                                PushbuttonPub.log.Err(CLASS_NAME + "ProcessFileBufferList()", null, ex);
                                // A complex file that cannot be expanded is logged and skipped;
                                // the remaining paths still get added.
                                continue;
                            }
                        }
                        else
                        {
                            // if the file is simple and not in the list of file types, then 
                            // we're forcing it into the list here
                            fileList = new List<ComplexFileData>();
                            fileList.Add(new ComplexFileData { Filename = file, Origin = m_BatchCmdMan.PbPub.Plugin.FileOrigin, PageSetupFile = file } );
                        }

                        // Both expanded entries and the single wrapped entry for simple files pass
                        // through this filter, so any entry whose extension is not in
                        // SupportedFileExtensions is dropped here.
                        var filteredFiles = from file2 in fileList
                                            where extensionList.Contains(Path.GetExtension(file2.Filename).ToLower())
                                            select file2;

                        foreach (ComplexFileData filteredFile in filteredFiles)
                        {
                            AddListViewItemAtIndex(index_file, filteredFile);
                            index_file++;
                        }
					}
				}
				catch(Exception) { }
			}
			
			// Reset even when the buffer was empty or processing threw, so the same paths are
			// never added twice.
			m_sFileBufferList = null;
			
			RefershButtons();
		}

		/// <summary>
		/// Only stores the paths; they reach the list when the form loads or the next drop is
		/// processed.
		/// </summary>
		public void AddFiles(String[] pFiles)
		{
			m_sFileBufferList = pFiles;
		}

		/// <summary>
		/// Opens a multi-select file dialog starting in the last used source folder, filtered to
		/// the plugin's file types, adds the chosen files, and remembers their folder for next
		/// time.
		/// </summary>
		private void buttonAddFile_Click(object sender, EventArgs e)
		{
			IBBRegistryKey key;

			try
			{
				key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);

                if (key != null)
                {
                    string str = (string)key.GetValue("SourceFolderFile", "");
                    if (str != null && str.Length > 0)
                        openFileDialog.InitialDirectory = str;
                    key.Close();
                }

                // Each entry is appended as it is, joined by '|'; e.g. entries "A|*.a" and "B|*.b"
                // give the filter "A|*.a|B|*.b".
                List<string> extensionList = m_BatchCmdMan.PbPub.Plugin.SupportedFileTypes;

                StringBuilder strFilter = new StringBuilder();

                for (int i = 0; i < extensionList.Count; i++)
                {
                    strFilter.Append(extensionList[i]);

                    if (i != extensionList.Count - 1)
                    {
                        strFilter.Append('|');
                    }
                }

                openFileDialog.Filter = strFilter.ToString();

                openFileDialog.FilterIndex = 1;
			}
			catch (Exception) 
			{
				// Any registry failure, or a filter string the dialog rejects, falls back to the
				// all-files filter.
				openFileDialog.Filter = CoreLoc.Translated.StrAllFilesFilter;
				openFileDialog.FilterIndex = 1;
			}

			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
                bool       complexFile = false;
                int       index_file  = listViewSource.Items.Count;

				foreach (string file in openFileDialog.FileNames)
				{
                    string ext = Path.GetExtension(file);

                    List<ComplexFileData> fileList = null;

                    if (m_BatchCmdMan.PbPub.Plugin.IsComplexFileType(ext))
                    {
                        // Unlike ProcessFileBufferList, exceptions from expansion are not caught
                        // here and entries are not filtered by extension.
                        fileList = m_BatchCmdMan.PbPub.Plugin.ProcessComplexFileType(file);
                        complexFile = true;
                    }
                    else
                    {
                        // if the file is simple and not in the list of file types, then 
                        // we're forcing it into the list here
                        fileList = new List<ComplexFileData>();
                        fileList.Add(new ComplexFileData() { Filename = file, Origin = m_BatchCmdMan.PbPub.Plugin.FileOrigin, PageSetupFile = file });
                    }

                    foreach (ComplexFileData complexFileData in fileList)
                    {
                        AddListViewItemAtIndex(index_file, complexFileData);

                        if (complexFile)
                        {
                            index_file++;
                        }
                    }
				}

				// Only the folder of the first chosen file is saved, since a single dialog
				// selection comes from one folder.
				if (openFileDialog.FileNames.Length > 0)
				{
					key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);

                    if (key != null)
                    {
                        string directoryName = Path.GetDirectoryName(openFileDialog.FileNames[0]);

                        key.SetValue("SourceFolderFile", directoryName);

                        key.Close();
                    }
				}
			}
            RefershButtons();
		}

        /// <summary>
        /// Builds a three-column row (file name, directory, origin) and stores the ComplexFileData
        /// in Tag; ProcessFile and RefershButtons read it back from there.
        /// </summary>
        private void AddListViewItemAtIndex(int insertIndex, ComplexFileData file)
        {
            ListViewItem item = new ListViewItem(Path.GetFileName(file.Filename));
            item.SubItems.Add(Path.GetDirectoryName(file.Filename));
            item.SubItems.Add(file.Origin.ToString());
            item.Tag = file;

            listViewSource.Items.Insert(insertIndex, item);
        }
		
		/// <summary>
		/// Adds the selected folder to the source list view.
		/// </summary>
		private void buttonAddDir_Click(object sender, EventArgs e)
		{
			// Unlike file rows, folder rows have no Tag and are only expanded to files when Create
			// is pressed.
			string		sStartDir;
			IBBRegistryKey		key = null;

			try
			{
				key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);

				if (key != null)
				{
					sStartDir				= (string) key.GetValue("SourceFolder", "");
					folderBrowserDialog.SelectedPath = sStartDir;
				}

				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					// The first column holds the localized folder marker, which buttonCreate_Click
					// uses to tell folder rows from file rows.
					ListViewItem	item	= new ListViewItem( CoreLoc.Translated.StrFolder );
					// The trailing backslash matters: ProcessDirectory calls
					// Path.GetDirectoryName, which for "C:\Src\" returns "C:\Src" rather than
					// "C:\".
					item.SubItems.Add( folderBrowserDialog.SelectedPath + "\\");

					listViewSource.Items.Add(item);

					if (key != null) 
                    {
						key.SetValue("SourceFolder", folderBrowserDialog.SelectedPath);
                    }
				}
			}
			catch( Exception ex )
			{
				PushbuttonPub.log.Err(CLASS_NAME + "buttonAddDir_Click()", null, ex);
			}
			finally
			{
				// Closing happens in finally so the key is released even when the dialog or
				// registry write throws.
				if (key != null)
					key.Close();
			}
            RefershButtons();
		}

		/// <summary>
		/// Saves the folder the user had chosen when this radio changes, unless the box still holds
		/// the prompt, so radioButtonPDFDirGetDir_CheckedChanged can put it back later.
		/// </summary>
		private void radioButtonPDFDirUseSourceDir_CheckedChanged(object sender, EventArgs e)
		{
			if (textBoxPDFDir.Text != CoreLoc.Translated.BatchMsgPleaseSelectAFolder)
				m_sFolder = textBoxPDFDir.Text;
		}

		private void radioButtonPDFDirGetDir_CheckedChanged(object sender, EventArgs e)
		{
			// Runs on both check and uncheck; the folder box and browse button are editable only
			// while "choose folder" is selected.
			textBoxPDFDir.Text				= m_sFolder;
			buttonGetPDFDir.Enabled			= radioButtonPDFDirGetDir.Checked;
			textBoxPDFDir.Enabled			= radioButtonPDFDirGetDir.Checked;
		}

		/// <summary>
		/// Browses for the output folder starting from the last saved destination, selects the
		/// "choose folder" option, and saves the pick to the registry at once.
		/// </summary>
		private void buttonGetPDFDir_Click(object sender, EventArgs e)
		{
			String	sStartDir;
			IBBRegistryKey	key = null;

			try
			{
				key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);

				if (key != null)
				{
					sStartDir				= (string) key.GetValue("DestFolder", "");
					folderBrowserDialog.SelectedPath = sStartDir;
				}

				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					radioButtonPDFDirGetDir.Checked = true;
					textBoxPDFDir.Text		= folderBrowserDialog.SelectedPath;

					if (key != null) key.SetValue("DestFolder", folderBrowserDialog.SelectedPath);
				}
			}
			catch( Exception ex )
			{
				PushbuttonPub.log.Err(CLASS_NAME + "buttonAddDir_Click()", null, ex);
			}
			finally
			{
				if (key != null)
					key.Close();
			}
		}

		/// <summary>
		/// Single-output mode restores the remembered file name, makes it editable and forces the
		/// output into a chosen folder, since one combined file cannot go to each source's own
		/// folder.
		/// </summary>
		private void radioButtonOnePDF_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonOnePDF.Checked)
			{
				textBoxPDFFile.Text				= m_sFileName;
				textBoxPDFFile.Enabled			= true;

				radioButtonPDFDirUseSourceDir.Enabled = false;
				radioButtonPDFDirGetDir.Checked = true;
			}

			// default settings drive the state of the checkbox
			checkBoxPDFDirCopySourceTree.Enabled = !radioButtonOnePDF.Checked && checkBoxSourceIncludeDir.Checked;			
		}

		private void radioButtonOnePDFperCAD_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonOnePDFperCAD.Checked)
				ChangeTextBoxPDFFileProperties(true);
		}

		private void radioButtonOnePDFperCADLayout_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonOnePDFperCADLayout.Checked)
				ChangeTextBoxPDFFileProperties(false);
		}

		/// <summary>
		/// Swaps the file name box for a read-only placeholder describing the per-file or
		/// per-layout naming, after saving any real name the user typed so single-output mode can
		/// restore it.
		/// </summary>
		private void ChangeTextBoxPDFFileProperties(bool isOnePDFperCAD)
		{
			string multiCADFileMsg, multiLayoutMsg;
			
			// the strings that we'd have to specifically handle are these
			multiCADFileMsg = CoreLoc.Translated.StrParensOnePerFilename;
		    multiLayoutMsg  = string.Format(CoreLoc.Translated.StrParensOnePerSheet, Localization.Utilities.GetLocalizedKeyword(m_BatchCmdMan.PbPub.Plugin.PageDescriptor.ToLower()));

			// The placeholder texts compared below must be the same strings that were written, so
			// this flag has to stay fixed while the dialog is open.
			if (this.IsAutocad)
			{
				multiCADFileMsg = CoreLoc.Translated.StrParensOnePerCADFilename;
				multiLayoutMsg  = CoreLoc.Translated.StrParensOnePerCADLayout;
			}

			// Only text that is not one of the two placeholders is kept, so switching from
			// per-file to per-layout does not overwrite the saved name with a placeholder.
			if (textBoxPDFFile.Text != multiCADFileMsg && textBoxPDFFile.Text != multiLayoutMsg)
				m_sFileName = textBoxPDFFile.Text;

			if (isOnePDFperCAD)
			{
				textBoxPDFFile.Text = multiCADFileMsg;
			}
			else
				textBoxPDFFile.Text = multiLayoutMsg;

			textBoxPDFFile.Enabled				= false;
			// With one output per file or layout, writing next to each source file becomes a valid
			// choice.
			radioButtonPDFDirUseSourceDir.Enabled = true;
		}

		/// <summary>
		/// Attempts to create the specfied directories
		/// and returns false if it fails.  Any existing
		/// directories will not cause failure.
		/// 
		/// NOTE: This method will stop at at the first failed 
		/// creation attempt.
		/// </summary>
		/// <param name="pDir">The directory to be created</param>
		/// <returns>False if an exception occurs</returns>
		private bool ValidateDirectory(string pDir)
		{
			// Directory.CreateDirectory succeeds for an existing folder and creates any missing
			// parents, so a false result means the path is invalid, not writable or otherwise
			// unusable.
			try
			{
				Directory.CreateDirectory(pDir);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Checks run in order and stop at the first problem: an empty list, then, in "choose
		/// folder" mode, the prompt text or a folder that cannot be created, then in single-output
		/// mode a prompt before overwriting an existing file.
		/// </summary>
		private bool ValidateSettings()
		{
			if (listViewSource.Items.Count == 0)
			{
				MessageBox.Show(this, CoreLoc.Translated.BatchErrMsgWizardSourceFileListIsBlack,
						CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			} 
			else if (radioButtonPDFDirGetDir.Checked)
			{
				if (textBoxPDFDir.Text == CoreLoc.Translated.BatchMsgPleaseSelectAFolder)
				{
					MessageBox.Show(this, CoreLoc.Translated.BatchErrMsgWizardNoOutputFolderSelected,
							CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				else if (!this.ValidateDirectory(textBoxPDFDir.Text))
				{
					MessageBox.Show(this, CoreLoc.Translated.BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected,
							CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			
			if (radioButtonOnePDF.Checked)
			{
				string destFile;

                // A drive root already ends with a separator, so no second one is added: for "C:\"
                // and name "Out.pdf" with DefaultFileType ".pdf" the path is "C:\Out.pdf", while
                // "C:\Work" gives "C:\Work\Out.pdf".
                if (System.IO.Directory.GetDirectoryRoot(textBoxPDFDir.Text) == textBoxPDFDir.Text)
                {
                    destFile = textBoxPDFDir.Text + Path.GetFileNameWithoutExtension(textBoxPDFFile.Text) + m_oConvSet.GetString("DefaultFileType");
                }
                else
                {
                    destFile = textBoxPDFDir.Text + "\\" + Path.GetFileNameWithoutExtension(textBoxPDFFile.Text) + m_oConvSet.GetString("DefaultFileType");
                }

				if (File.Exists(destFile))
				{
					// Only OK continues; Cancel or closing the warning makes validation fail and
					// keeps the dialog open.
					if (MessageBox.Show(this, string.Format(CoreLoc.Translated.BatchErrMsgWizardFileAlreadyExists, destFile), CoreLoc.Translated.BatchErrMsgWizardTitle,
							MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
						return(false);
				}
			}
			
			return true;
		}

		/// <summary>
		/// Appends "\" plus the source name without extension and, in per-layout mode, the layout
		/// name directly after it; e.g. "plan.dwg" with layout "A1" adds "\planA1".
		/// </summary>
		private void UpdateDestFile(string pSourceFile, ComplexFileData pComplexFileData, StringBuilder pDestFile)
		{
			pDestFile.Append("\\");
			pDestFile.Append(Path.GetFileNameWithoutExtension(pSourceFile));

			if (OnePDFperLayout)
				pDestFile.Append(pComplexFileData.Layout);
		}

		/// <summary>
		/// Builds the full output path for one queue entry from the selected output mode, always
		/// ending with the configured default file type.
		/// </summary>
		private String GetDestFile(String pSubDir, String pSourceFile, ComplexFileData pComplexFileData)
		{
			StringBuilder	st = new StringBuilder();
			
			// destination file = One PDF     
			if (radioButtonOnePDF.Checked)
			{
				// In single-output mode every entry gets the same destination, regardless of
				// source file or subfolder.
				st.Append(textBoxPDFDir.Text);
				st.Append("\\");
				st.Append(Path.GetFileNameWithoutExtension(textBoxPDFFile.Text));
			} 
			// destination file = Use source directory    
			else if (radioButtonPDFDirUseSourceDir.Checked)
			{
				// Per-file output next to the source: "C:\Src\plan.dwg" becomes "C:\Src\plan"
				// before the extension is added.
				st.Append(Path.GetDirectoryName(pSourceFile));

				UpdateDestFile(pSourceFile, pComplexFileData, st);
			}
			// destination file = "some other directory"
			else
			{
				st.Append(textBoxPDFDir.Text);
				// pSubDir is the relative path built by ProcessDirectory, e.g. "\Sub\Deep"; it is
				// only added when copying the source tree, giving "C:\Out\Sub\Deep\plan.pdf" when
				// DefaultFileType is ".pdf".
				if (pSubDir != null) 
				{
					if (checkBoxPDFDirCopySourceTree.Checked)
						st.Append(pSubDir);
				}
				
				UpdateDestFile(pSourceFile, pComplexFileData, st);
			}
			
			st.Append(m_oConvSet.GetString("DefaultFileType"));
			// GetFullPath normalizes the assembled string, e.g. collapsing relative segments,
			// before it goes into the queue.
			return( Path.GetFullPath(st.ToString()) );
		}

		/// <summary>
		/// Turns one source file entry into a WizardItem and queues it; nothing is queued while no
		/// page setup is selected.
		/// </summary>
		private void ProcessFile(String pSource, String pSubDir, ComplexFileData pFile)
		{
			if (comboBoxPageSetup.SelectedItem != null)
			{
				String dest = GetDestFile(pSubDir, pSource, pFile);

				var item = comboBoxPageSetup.SelectedItem as SelviDex.GUI.PageSetupListItem;
				var type = pbPageSetupTypeEnu.pbNativePageSetup;

				// do we have to handle imported page setup
				if (pFile != null && m_BatchCmdMan.PbPub.Plugin.HandleImportedPageSetup(pFile.Origin))
				{
					string layout      = string.Empty;
					string pageSetup   = pFile.PageSetupToDisplay;
					type               = pbPageSetupTypeEnu.pbApplicationCustomPageSetup;

					// A file without its own page setup falls back to the first page setup in the
					// combo, used as both layout argument and page setup, as a native setup.
					if (string.IsNullOrEmpty(pFile.PageSetup))
					{
						if (comboBoxPageSetup.Items.Count > 0)
						{
							layout         = comboBoxPageSetup.Items[0].ToString();
							type           = pbPageSetupTypeEnu.pbNativePageSetup;
							pageSetup      = comboBoxPageSetup.Items[0].ToString();
						}
					}
					else
					{
						layout         = pFile.PageSetup;
					}
					
					m_oFileQ.Enqueue(new WizardItem(pSource, pFile.Layout, layout, pageSetup, pFile.PageSetupFile, type, dest));
				}
				// handle user's settings
				else
				{
					// the (variable "type" is set to pbCustomPageSetup (we need to treat Custom specially)
					if (item != null && item.Name.Contains(CUSTOM_PAGE_SETUP))
					{
						type = pbPageSetupTypeEnu.pbCustomPageSetup;
					}
					// all other cases it is supplied by the underlying pageSetup item
					else
					{
						// Non-custom entries carry their own page setup type from the page setup
						// list.
						type = item.PageSetupType;
					}

	                // The combo shows a localized keyword; the queue needs the unlocalized one,
	                // and a layout named on the file entry overrides it.
	                string layout = Localization.Utilities.GetUnlocalizedKeyword(comboBoxLayout.Text);
	                if (pFile != null)
	                    if (!string.IsNullOrEmpty(pFile.Layout))
	                        layout = pFile.Layout;

					m_oFileQ.Enqueue(new WizardItem(pSource, layout, item.Name, item.Name, item.FileName, type, dest));
				}
			}
		}

		/// <summary>
		/// Recusively loads all of the files in a folder
		/// into the queue 'm_oFileQ'
		/// </summary>
		private void ProcessDirectory(String pDir, String pSubDir)
		{
			// pDir ends with a backslash, so GetDirectoryName returns the folder itself:
			// "C:\Src\Sub\" gives "C:\Src\Sub".
			String curDir	= Path.GetDirectoryName(pDir);
			List<string> fileExtensionList = this.m_BatchCmdMan.PbPub.Plugin.SupportedFileExtensions;
			
			// iterate through supported file extensions and look for matches in current directory
			foreach (string fileExtension in fileExtensionList)
			{
                // The files are searched once per supported extension, so each match is picked up
                // by the pass for its own extension.
                string[] files = Directory.GetFiles(curDir, "*" + fileExtension);

				// we're going to handle complex files here
				bool isComplexFile = m_BatchCmdMan.PbPub.Plugin.IsComplexFileType(fileExtension);
				string fileExtension2 = fileExtension.ToLower();

				// The EndsWith check keeps only names that really end with this extension,
				// compared in lower case, and lock files beginning with "~$" are skipped.
				var filteredFiles = from fileX in files
                                        let fileName = Path.GetFileName(fileX)
                                        where !fileName.StartsWith("~$") && fileName.ToLower().EndsWith(fileExtension2) // Office lock files starting with ~$ are temporary and do not hold the actual document.
                                    select fileX;
				
				foreach (string file in filteredFiles)
				{
					List<ComplexFileData> fileList = null;

					if (isComplexFile)
					{
                        fileList = m_BatchCmdMan.PbPub.Plugin.ProcessComplexFileType(file);
					}
					else
					{
						// force file into the list with default settings
						fileList = new List<ComplexFileData>();
						fileList.Add(new ComplexFileData { Filename = file, Origin = m_BatchCmdMan.PbPub.Plugin.FileOrigin, PageSetupFile = file });
					}

					foreach (ComplexFileData complexFileData in fileList)
					{
						ProcessFile(file, pSubDir, complexFileData);
					}
				}
			}

			// iterate through subdirectories
			if (checkBoxSourceIncludeDir.Checked)
			{
                // Recursion passes the subfolder with a trailing backslash and extends the
                // relative path; starting from null, subfolder "Sub" gives "\Sub", and its child
                // "Deep" gives "\Sub\Deep".
                string[] dirs	= Directory.GetDirectories(curDir);

                foreach (string subDir in dirs )
				{
					string stripBaseDir	= Path.GetFileName( subDir );
					// recurse
					ProcessDirectory(subDir + "\\", pSubDir + "\\" + stripBaseDir );
				}
			}
		}

		/// <summary>
		/// Create is the form's OK button, so the dialog closes with OK unless validation fails, in
		/// which case DialogResult is reset to None to keep it open.
		/// </summary>
		private void buttonCreate_Click(object sender, EventArgs e)
		{
			if (ValidateSettings())
			{
				// The queue is rebuilt from scratch on each press, so a failed earlier attempt
				// leaves no stale jobs.
				m_oFileQ.Clear();

				foreach (ListViewItem item in listViewSource.Items)
				{
					// if its a directory, we process the directory (potentially recursively)
					if (item.SubItems[0].Text == CoreLoc.Translated.StrFolder)
					{
						// start processing from the SubItem[1], no subdirs defined yet.
						ProcessDirectory(item.SubItems[1].Text, null);
					}
					// otherwise, we've got one file so we'll jsut process that one file
					else
					{
                       // File rows are rebuilt into a full path from the directory and name
                       // columns, and their stored ComplexFileData goes along for page setup and
                       // layout.
                       ProcessFile(item.SubItems[1].Text + "\\" + item.SubItems[0].Text, null, (item.Tag as ComplexFileData));
					}
				}
				
				try
				{
                    IBBRegistryKey key = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
                    
                    if (key != null)
                    {
						// The destination folder text is saved even in source-folder mode, where
						// BatchWizard_Load later turns the source-folder marker back into the
						// prompt.
						key.SetValue("DestFolder", textBoxPDFDir.Text);
						key.Close();
                    }
				}
				catch(Exception) { }
			}
			else
				DialogResult = DialogResult.None;
		}

		private void buttonOptions_Click(object sender, EventArgs e)
		{
			m_BatchCmdMan.ShowOptions(this.Handle);
		}

		/// <summary>
		/// Per-layout output is offered only when the unlocalized layout choice ends with "by
		/// Name"; otherwise a checked per-layout option is moved to per-file before being disabled.
		/// </summary>
		private void comboBoxLayout_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Localization.Utilities.GetUnlocalizedKeyword(comboBoxLayout.Text).EndsWith("by Name"))
			{
				radioButtonOnePDFperCADLayout.Enabled = true;
			}
			else
			{
				if (radioButtonOnePDFperCADLayout.Checked)
				{
					radioButtonOnePDFperCAD.Checked = true;
				}

				radioButtonOnePDFperCADLayout.Enabled = false;
			}
		}

		/// <summary>
		/// Removes the selected rows and then selects the row now at the first removed position, or
		/// the last row if that position is past the end.
		/// </summary>
		private void DeleteSelectedItems()
		{
			try
			{
				if (listViewSource.SelectedItems.Count > 0)
				{
					int	iPos = listViewSource.SelectedItems[0].Index;
					// The selection is copied first because removing items changes SelectedItems
					// while it is being enumerated.
					ArrayList	a = new ArrayList();

					foreach (ListViewItem item in listViewSource.SelectedItems)
					{
						a.Add(item);
					}

					foreach (ListViewItem item in a)
					{
						listViewSource.Items.Remove(item);
					}

					if (listViewSource.Items.Count == 0) return;
				
					// E.g. deleting the last of five rows (index 4) leaves four rows, so the
					// selection moves to index 3.
					if (iPos >= listViewSource.Items.Count)
						iPos = listViewSource.Items.Count-1;

					listViewSource.Items[iPos].Selected = true;
					listViewSource.Items[iPos].Focused = true;
				}
			} 
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("SelviDex.Batch.BatchWizard.DeleteSelectedItems", null, ex );
			}
			finally
			{
				RefershButtons();
			}
		}

		private void listViewSource_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteSelectedItems();
			}
		}

		private void checkBoxSourceIncludeDir_CheckedChanged(object sender, EventArgs e)
		{
            // default settings drive the state of the checkbox
            checkBoxPDFDirCopySourceTree.Enabled = !radioButtonOnePDF.Checked && checkBoxSourceIncludeDir.Checked;			
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			BatchCommandManagerRedux.ShowHelp(BATCH_HOW_TO_USE_PAGE);
		}

		/// <summary>
		/// Dropped paths go through the same buffer and filtering as files passed to AddFiles.
		/// </summary>
		private void listViewSource_DragDrop(object sender, DragEventArgs e)
		{
            m_sFileBufferList = (string[])e.Data.GetData(DataFormats.FileDrop);
            
            ProcessFileBufferList();           
		}

		/// <summary>
		/// Only file drops get an effect; anything else keeps the default None and cannot be
		/// dropped.
		/// </summary>
		private void listViewSource_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false)) 
				e.Effect = DragDropEffects.All;
		}

		/// <summary>
		/// Opens the advanced conversion settings, and on OK keeps the output file name but
		/// switches its extension to the possibly changed default file type.
		/// </summary>
		private void buttonAdvanced_Click(object sender, EventArgs e)
		{
			APlugin plugin = m_BatchCmdMan != null && m_BatchCmdMan.PbPub != null ? m_BatchCmdMan.PbPub.Plugin : null;

			SelviDex.GUI.AdvancedSettingsForm frm = new SelviDex.GUI.AdvancedSettingsForm(m_oConvSet, null, false, plugin.GetSupportedFileTypes());

			if (frm.ShowDialog() == DialogResult.OK)
			{
				// only get the filename if it is not a placeholder text
				if (radioButtonOnePDF.Checked)
					m_sFileName = textBoxPDFFile.Text;
				
				m_oConvSet.Update();
 				// E.g. "Report.pdf" with the default file type changed to ".tif" becomes
 				// "Report.tif".
 				m_sFileName = Path.GetFileNameWithoutExtension(m_sFileName) + m_oConvSet.GetString("DefaultFileType");
			
				// Called directly to push the updated name into the text box when single-output
				// mode is active.
				radioButtonOnePDF_CheckedChanged(null, null);
			}
		}

		/// <summary>
		/// Moves the single selected row up one place by removing and reinserting it, then
		/// reselects it and scrolls it into view; the first row stays put.
		/// </summary>
		private void menuItemUp_Click(object sender, EventArgs e)
		{
			if (listViewSource.SelectedItems.Count > 0)
			{
				ListViewItem item = listViewSource.SelectedItems[0];
				
				int pos = item.Index;
				if (pos > 0)
				{
                    listViewSource.Items.Remove(item);
					listViewSource.Items.Insert(pos-1, item);
					listViewSource.Items[pos-1].Selected = true;
					listViewSource.Items[pos-1].Focused = true;
					listViewSource.Items[pos-1].EnsureVisible();
				}
			}
		}

		/// <summary>
		/// Mirror of moving up: the last row stays put, any other row swaps with the one below.
		/// </summary>
		private void menuItemDown_Click(object sender, EventArgs e)
		{
			if (listViewSource.SelectedItems.Count > 0)
			{
				ListViewItem item = listViewSource.SelectedItems[0];

				int pos = item.Index;
				if (pos < listViewSource.Items.Count-1)
				{
					listViewSource.Items.Remove(item);
					listViewSource.Items.Insert(pos+1, item);
					listViewSource.Items[pos+1].Selected = true;
					listViewSource.Items[pos+1].Focused = true;
					listViewSource.Items[pos+1].EnsureVisible();
				}
			}
		}

		/// <summary>
		/// Sorts the items of the list view <c>listViewSource</c>
		/// </summary>
		/// <param name="pSortOn">Signifies if the items should be sorted on the file name, 
		/// the full path or the date</param>
		private void SortItems(SortOnEnum pSortOn)
		{
			try
			{
				if (pSortOn == m_eSortBy)
					m_bSortDown = !m_bSortDown;
				else
					m_bSortDown = true;
				
				m_eSortBy = pSortOn;
				
				// add items to sorted list	
				SortedList sl	= new SortedList();
				// A running counter is appended to every key so equal names, paths or dates still
				// give distinct keys; SortedList.Add throws on duplicates.
				int			i	= 0;

				foreach (ListViewItem item in listViewSource.Items)
				{
					// Make sure we do not overwrite an existing item.
                    i++;
					
					string sSortKey = "";

					// Add the sort key depending which value we are sorting by.
					switch (m_eSortBy)
					{
						case SortOnEnum.name:
							sSortKey = item.Text;
							break;
						case SortOnEnum.path:
							// Path sorting uses directory plus name, e.g. "C:\Src" and "a.dwg"
							// give "C:\Src\a.dwg".
							sSortKey = item.SubItems[1].Text + "\\" + item.Text;
							break;
						case SortOnEnum.date:
							string file = item.SubItems[1].Text + "\\" + item.Text;
							if (File.Exists(file))
							{
								DateTime dt = File.GetLastWriteTime(file);
								// The "u" format writes year, month, day and time in fixed-width
								// order, so comparing the strings orders the dates.
								sSortKey = dt.ToString("u");
							}
							else
								sSortKey = "";
							break;
					}

					// Keys compare as strings, so "a.dwg2" sorts before "b.dwg1": the counter only
					// separates otherwise equal keys.
					sl.Add(sSortKey+i, item);
				}
				
				listViewSource.Items.Clear();

				// write sorted items back into the list view
				foreach (ListViewItem item in sl.Values)
				{
					// Ascending appends in key order; descending inserts each item at the top,
					// which reverses that order.
					if (m_bSortDown)
						listViewSource.Items.Add(item);
					else
						listViewSource.Items.Insert(0, item);
				}
			}
			catch (Exception)
			{
			}
		}

		private void menuItemSortByName_Click(object sender, EventArgs e)
		{
			SortItems(SortOnEnum.name);
		}

		private void menuItemByFullPath_Click(object sender, EventArgs e)
		{
			SortItems(SortOnEnum.path);
		}

		private void menuItemByDate_Click(object sender, EventArgs e)
		{
			SortItems(SortOnEnum.date);
		}

		/// <summary>
		/// Toolbar buttons are identified by position: 0 nothing, 1 sort, 2 up, 3 down, 4
		/// separator, 5 delete, matching the order they were added.
		/// </summary>
		private void toolBarOrganize_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			int nIndex = this.toolBarOrganizer.Buttons.IndexOf(e.Button);

			switch (nIndex)
			{
				case 1: // Sort
					e.Button.Pushed		= true;
					// The sort menu opens just right of the button, offset by the group box and
					// panel positions into form coordinates; e.g. a button at X 24, width 23,
					// group box at 8 and panel at 6 gives X 63.
					Point	point		= e.Button.Rectangle.Location;
					point.X				+= e.Button.Rectangle.Size.Width + 2 + groupBoxSource.Location.X + panelListView.Location.X;
					point.Y				+= e.Button.Rectangle.Location.Y + panelListView.Location.Y;
					contextMenuSort.Show(this, point);
					e.Button.Pushed		= false;
					break;
				case 2: // Up
					this.menuItemUp_Click(sender, e);
					break;
				case 3: // Down
					this.menuItemDown_Click(sender, e);
					break;
				case 5: // Delete
					DeleteSelectedItems();
					break;
			}
		}

		private void menuItemDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedItems();
		}

		/// <summary>
		/// Recomputes enabled states after any list change or selection change: move and delete
		/// need a selection, sort needs at least one row.
		/// </summary>
		private void RefershButtons()
		{
			bool selected		= (listViewSource.SelectedItems.Count > 0);
			bool hasitems		= (listViewSource.Items.Count > 0);

			toolBarButtonDelete.Enabled		= selected;
			toolBarButtonUp.Enabled			= selected;
			toolBarButtonDown.Enabled		= selected;
			menuItemDelete.Enabled			= selected;
			menuItemDown.Enabled			= selected;
			menuItemUp.Enabled				= selected;
			menuItemSort.Enabled			= hasitems;
			toolBarButtonSort.Enabled		= hasitems;
			comboBoxLayout.Enabled          = true;
			comboBoxPageSetup.Enabled       = true;

			if (selected)
			{
				var data = listViewSource.SelectedItems[0].Tag as ComplexFileData;

				// When the selected file uses imported page setups, layout and page setup come
				// from the file, so both combos are locked.
				if (data != null && m_BatchCmdMan.PbPub.Plugin.HandleImportedPageSetup(data.Origin))
				{
					comboBoxLayout.Enabled      = false;
					comboBoxPageSetup.Enabled   = false;
				}

				try
				{
					// The list is reloaded from the selected file's own setups. Folder rows have
					// no Tag and get the list without a file's own setups.
					LoadPageSetups(m_BatchCmdMan.GetDefaultPageSetup(), data != null ? data.PageSetupFile : null);
				}
				catch (Exception)
				{
				}
			}
		}

		private void listViewSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefershButtons();
		}

		/// <summary>
		/// Exposes the live queue itself; it holds jobs only after Create has succeeded.
		/// </summary>
		internal Queue<WizardItem> WizardItems
		{
			get { return this.m_oFileQ; }
		}

		/// <summary>
		/// Read by UpdateDestFile to decide whether the layout name is appended to each output file
		/// name.
		/// </summary>
		public bool OnePDFperLayout
		{
			get { return this.radioButtonOnePDFperCADLayout.Checked; }
		}

		public bool ViewOnly
		{
			get { return this.checkBoxViewOnly.Checked; }
		}
	}
}
