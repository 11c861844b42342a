/*
 * Runs a modal Windows Forms dialog in which the user builds a list of source files and folders
 * and picks an output folder, an output-file mode, a page setup and a layout, then turns that list
 * into a queue of WizardItem jobs that the caller reads through WizardItems. Files come in through
 * the Add File and Add Folder buttons, by drag and drop, or as an array handed to AddFiles before
 * the form loads. Each file becomes a list row whose Tag holds a ComplexFileData, while a folder
 * becomes a marker row that is only expanded on OK. On OK, ValidateSettings runs first; then every
 * row goes through ProcessDirectory or ProcessFile, which compute a destination with GetDestFile
 * and enqueue jobs into m_oFileQ. The last used source and destination folders are kept under one
 * registry key and read back when the dialog or a browse dialog opens.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Linq;
using Mirilix;

using SelviDex.GUI;
using Mirilix.Core.Utilities;

namespace SelviDex.Batch
{
	/// <summary>
	/// Summary description for BatchWizard.
	/// </summary>
	public class BatchWizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// Prefix joined with a method name to tag error log entries, e.g. "Batch.BatchWizard."
		/// plus "BatchWizard_Load()".
		/// </summary>
		const string CLASS_NAME = "Batch.BatchWizard.";
		
		/// <summary>
		/// Help page passed in by the constructor and handed unchanged to ShowHelp by the Help
		/// button.
		/// </summary>
		readonly string BATCH_HOW_TO_USE_PAGE;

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
		private Mirilix.Core.Utilities.UI.BBFolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button buttonAdvanced;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Output file name for one-file mode. It keeps the user's entry while the text box shows a
		/// per-file placeholder, and radioButtonOnePDF_CheckedChanged puts it back.
		/// </summary>
		private string m_sFileName;
		/// <summary>
		/// Destination folder kept while the source-folder option is active, so it can be written
		/// back into textBoxPDFDir when the user returns to a chosen folder.
		/// </summary>
		private string m_sFolder;
		/// <summary>
		/// Jobs built on OK. It is cleared on load and again before each build, and the caller
		/// reaches it through WizardItems.
		/// </summary>
		private Queue<WizardItem> m_oFileQ;
		/// <summary>
		/// Paths waiting to be added to the list. AddFiles or a drop fills it, and
		/// ProcessFileBufferList consumes it and resets it to null.
		/// </summary>
		private string[] m_sFileBufferList;
		/// <summary>
		/// Column used by the last sort. The value none means the next sort of any kind starts
		/// ascending.
		/// </summary>
		enum SortOnEnum {none, name, path, date};
		private SortOnEnum m_eSortBy;
		/// <summary>
		/// True for ascending order. SortItems flips it when the same sort is chosen twice in a
		/// row.
		/// </summary>
		bool m_bSortDown;
		private SelviDex.Batch.IBatchCommandManager m_BatchCmdMan;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.ContextMenuStrip contextMenuListView;
		private System.Windows.Forms.ToolStripMenuItem menuItemUp;
		private System.Windows.Forms.ToolStripMenuItem menuItemDown;
		private System.Windows.Forms.ToolStripMenuItem menuItemSort;
		private System.Windows.Forms.ToolStripMenuItem menuItemPUSep1;
		private System.Windows.Forms.ToolStripMenuItem menuItemDelete;
		private System.Windows.Forms.ToolStripMenuItem menuItemPUSep2;
		private System.Windows.Forms.ImageList imageListOrganizer;
		private System.Windows.Forms.ContextMenuStrip contextMenuSort;
		private System.Windows.Forms.ToolStripMenuItem menuItemSortByName2;
		private System.Windows.Forms.ToolStripMenuItem menuItemSortByFullPath2;
		private System.Windows.Forms.ToolStripMenuItem menuItemSortByDate2;
		private System.Windows.Forms.ToolStripMenuItem menuItemSortByDate;
		private System.Windows.Forms.ToolStripMenuItem menuItemSortByFullPath;
		private System.Windows.Forms.ToolStripMenuItem menuItemSortByName;
		private System.Windows.Forms.ColumnHeader columnHeaderFileName;
		private System.Windows.Forms.ColumnHeader columnHeaderPath;
		private System.Windows.Forms.Panel panelListView;
		private System.Windows.Forms.ToolStrip toolBarOrganizer;
		private System.Windows.Forms.ToolStripButton toolBarButtonNothing;
		private System.Windows.Forms.ToolStripButton toolBarButtonSort;
		private System.Windows.Forms.ToolStripButton toolBarButtonUp;
		private System.Windows.Forms.ToolStripButton toolBarButtonDown;
		private System.Windows.Forms.ToolStripSeparator toolBarButtonSep1;
		private System.Windows.Forms.ToolStripButton toolBarButtonDelete;
		private System.Windows.Forms.CheckBox checkBoxViewOnly;
		private System.Windows.Forms.Panel panelStep1Options;
		private System.Windows.Forms.ColumnHeader columnHeaderTypeOrigin;
		/// <summary>
		/// Conversion settings taken from the plugin. Its "DefaultFileType" string is appended as
		/// the extension to every output name built here.
		/// </summary>
		private AConversionSettings m_oConvSet;


		/// <summary>
		/// When set, ChangeTextBoxPDFFileProperties shows the CAD-specific placeholder texts
		/// instead of the generic ones.
		/// </summary>
		public bool IsAutocad { get; set; }

		/// <summary>
		/// A page setup whose name contains this text is queued with the custom page setup type
		/// rather than with the item's own type.
		/// </summary>
		const string CUSTOM_PAGE_SETUP = "Custom";

#region public functions

		/// <summary>
		/// Constructor, nothing more, nothing less. 
		/// </summary>
		/// <param name="pBatchCmdMan"></param>
		public BatchWizard(IBatchCommandManager pBatchCmdMan, string helpFile) 
		{
			
			m_sFileBufferList = null;

			m_BatchCmdMan = pBatchCmdMan;

			m_oConvSet = m_BatchCmdMan.PbPub.Plugin.GlobalConversionSettings;

			m_oFileQ = new Queue<WizardItem>();

			m_eSortBy = SortOnEnum.none;
			m_bSortDown = true;

			BATCH_HOW_TO_USE_PAGE = helpFile;
			// InitializeComponent must run before LocalizeTextContent and the label changes below,
			// because those write into the controls it creates.
			InitializeComponent();
			LocalizeTextContent();
			// Replaces the per-layout radio text set by LocalizeTextContent with one built from
			// the plugin's page descriptor keyword.
			radioButtonOnePDFperCADLayout.Text = string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.BatchStrOneOutputFilePer, 
				Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword(m_BatchCmdMan.PbPub.Plugin.PageDescriptor));

			labelLayout.Text = Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword(m_BatchCmdMan.PbPub.Plugin.PageDescriptor) + 
				Mirilix.Plugin.Localization.CoreLoc.Translated.StrColon;

			bool isViewOnlySupported = m_BatchCmdMan.PbPub.Plugin.SupportsViewOnly;
			// With view-only support, the list panel loses 8 pixels of height and the options
			// panel moves up and grows by the same 8. The include-subfolders and view-only boxes
			// are then stacked under the Add File button using their margins, and the view-only
			// box is shown.
			if (isViewOnlySupported)
			{
				panelListView.Height -= 8;
				panelStep1Options.Top -= 8;
				panelStep1Options.Height += 8;
				checkBoxSourceIncludeDir.Top = buttonAddFile.Bottom + buttonAddFile.Margin.Bottom + checkBoxSourceIncludeDir.Margin.Top;
				checkBoxViewOnly.Top = checkBoxSourceIncludeDir.Bottom + checkBoxSourceIncludeDir.Margin.Bottom + checkBoxViewOnly.Margin.Top;
				checkBoxViewOnly.Visible = true;
			}

			// Stretches the list panel to the group box width, leaving a 12-pixel margin on the
			// right.
			panelListView.Width = groupBoxSource.Width - panelListView.Left - 12;
		}

#endregion

#region Window forms designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; InitializeComponent registered the
			// image list with it.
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
			this.contextMenuListView = new System.Windows.Forms.ContextMenuStrip();
			this.menuItemUp = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemDown = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPUSep1 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPUSep2 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemSort = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemSortByName = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemSortByFullPath = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemSortByDate = new System.Windows.Forms.ToolStripMenuItem();
			this.toolBarOrganizer = new System.Windows.Forms.ToolStrip();
			this.toolBarButtonNothing = new System.Windows.Forms.ToolStripButton();
			this.toolBarButtonSort = new System.Windows.Forms.ToolStripButton();
			this.toolBarButtonUp = new System.Windows.Forms.ToolStripButton();
			this.toolBarButtonDown = new System.Windows.Forms.ToolStripButton();
			this.toolBarButtonSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolBarButtonDelete = new System.Windows.Forms.ToolStripButton();
			this.imageListOrganizer = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuSort = new System.Windows.Forms.ContextMenuStrip();
			this.menuItemSortByName2 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemSortByFullPath2 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemSortByDate2 = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialog = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.groupBoxPDFDir.SuspendLayout();
			this.groupBoxPDFFile.SuspendLayout();
			this.groupBoxSource.SuspendLayout();
			this.panelStep1Options.SuspendLayout();
			this.panelListView.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCreate
			// 
			this.buttonCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonCreate, "buttonCreate");
			this.buttonCreate.Name = "buttonCreate";
			this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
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
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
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
			this.radioButtonPDFDirGetDir.CheckedChanged += new System.EventHandler(this.radioButtonPDFDirGetDir_CheckedChanged);
			// 
			// radioButtonPDFDirUseSourceDir
			// 
			resources.ApplyResources(this.radioButtonPDFDirUseSourceDir, "radioButtonPDFDirUseSourceDir");
			this.radioButtonPDFDirUseSourceDir.Name = "radioButtonPDFDirUseSourceDir";
			this.radioButtonPDFDirUseSourceDir.CheckedChanged += new System.EventHandler(this.radioButtonPDFDirUseSourceDir_CheckedChanged);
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
			this.buttonGetPDFDir.Click += new System.EventHandler(this.buttonGetPDFDir_Click);
			// 
			// buttonOptions
			// 
			resources.ApplyResources(this.buttonOptions, "buttonOptions");
			this.buttonOptions.Name = "buttonOptions";
			this.buttonOptions.Click += new System.EventHandler(this.buttonOptions_Click);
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
			this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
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
			this.radioButtonOnePDF.CheckedChanged += new System.EventHandler(this.radioButtonOnePDF_CheckedChanged);
			// 
			// radioButtonOnePDFperCAD
			// 
			resources.ApplyResources(this.radioButtonOnePDFperCAD, "radioButtonOnePDFperCAD");
			this.radioButtonOnePDFperCAD.Name = "radioButtonOnePDFperCAD";
			this.radioButtonOnePDFperCAD.CheckedChanged += new System.EventHandler(this.radioButtonOnePDFperCAD_CheckedChanged);
			// 
			// radioButtonOnePDFperCADLayout
			// 
			resources.ApplyResources(this.radioButtonOnePDFperCADLayout, "radioButtonOnePDFperCADLayout");
			this.radioButtonOnePDFperCADLayout.Name = "radioButtonOnePDFperCADLayout";
			this.radioButtonOnePDFperCADLayout.CheckedChanged += new System.EventHandler(this.radioButtonOnePDFperCADLayout_CheckedChanged);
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
			this.checkBoxSourceIncludeDir.CheckedChanged += new System.EventHandler(this.checkBoxSourceIncludeDir_CheckedChanged);
			// 
			// buttonAddDir
			// 
			resources.ApplyResources(this.buttonAddDir, "buttonAddDir");
			this.buttonAddDir.Name = "buttonAddDir";
			this.buttonAddDir.Click += new System.EventHandler(this.buttonAddDir_Click);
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
			this.buttonAddFile.Click += new System.EventHandler(this.buttonAddFile_Click);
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
			this.comboBoxLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayout_SelectedIndexChanged);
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
			this.listViewSource.ContextMenuStrip = this.contextMenuListView;
			resources.ApplyResources(this.listViewSource, "listViewSource");
			this.listViewSource.FullRowSelect = true;
			this.listViewSource.HideSelection = false;
			this.listViewSource.MultiSelect = false;
			this.listViewSource.Name = "listViewSource";
			this.listViewSource.TabStop = false;
			this.listViewSource.UseCompatibleStateImageBehavior = false;
			this.listViewSource.View = System.Windows.Forms.View.Details;
			this.listViewSource.SelectedIndexChanged += new System.EventHandler(this.listViewSource_SelectedIndexChanged);
			this.listViewSource.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewSource_DragDrop);
			this.listViewSource.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewSource_DragEnter);
			this.listViewSource.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewSource_KeyDown);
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
			this.contextMenuListView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemUp,
            this.menuItemDown,
            this.menuItemPUSep1,
            this.menuItemDelete,
            this.menuItemPUSep2,
            this.menuItemSort});
			// 
			// menuItemUp
			// 
			this.menuItemUp.MergeIndex = 0;
			resources.ApplyResources(this.menuItemUp, "menuItemUp");
			this.menuItemUp.Click += new System.EventHandler(this.menuItemUp_Click);
			// 
			// menuItemDown
			// 
			this.menuItemDown.MergeIndex = 1;
			resources.ApplyResources(this.menuItemDown, "menuItemDown");
			this.menuItemDown.Click += new System.EventHandler(this.menuItemDown_Click);
			// 
			// menuItemPUSep1
			// 
			this.menuItemPUSep1.MergeIndex = 2;
			resources.ApplyResources(this.menuItemPUSep1, "menuItemPUSep1");
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.MergeIndex = 3;
			resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemPUSep2
			// 
			this.menuItemPUSep2.MergeIndex = 4;
			resources.ApplyResources(this.menuItemPUSep2, "menuItemPUSep2");
			// 
			// menuItemSort
			// 
			this.menuItemSort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSortByName,
            this.menuItemSortByFullPath,
            this.menuItemSortByDate});
			this.menuItemSort.MergeIndex = 5;
			resources.ApplyResources(this.menuItemSort, "menuItemSort");
			// 
			// menuItemSortByName
			// 
			this.menuItemSortByName.MergeIndex = 0;
			resources.ApplyResources(this.menuItemSortByName, "menuItemSortByName");
			this.menuItemSortByName.Click += new System.EventHandler(this.menuItemSortByName_Click);
			// 
			// menuItemSortByFullPath
			// 
			this.menuItemSortByFullPath.MergeIndex = 1;
			resources.ApplyResources(this.menuItemSortByFullPath, "menuItemSortByFullPath");
			this.menuItemSortByFullPath.Click += new System.EventHandler(this.menuItemByFullPath_Click);
			// 
			// menuItemSortByDate
			// 
			this.menuItemSortByDate.MergeIndex = 2;
			resources.ApplyResources(this.menuItemSortByDate, "menuItemSortByDate");
			this.menuItemSortByDate.Click += new System.EventHandler(this.menuItemByDate_Click);
			// 
			// toolBarOrganizer
			// 
			resources.ApplyResources(this.toolBarOrganizer, "toolBarOrganizer");
			this.toolBarOrganizer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBarButtonNothing,
            this.toolBarButtonSort,
            this.toolBarButtonUp,
            this.toolBarButtonDown,
            this.toolBarButtonSep1,
            this.toolBarButtonDelete});
			this.toolBarOrganizer.ImageList = this.imageListOrganizer;
			this.toolBarOrganizer.Name = "toolBarOrganizer";
			this.toolBarOrganizer.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolBarOrganize_ButtonClick);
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
			this.contextMenuSort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSortByName2,
            this.menuItemSortByFullPath2,
            this.menuItemSortByDate2});
			// 
			// menuItemSortByName2
			// 
			this.menuItemSortByName2.MergeIndex = 0;
			resources.ApplyResources(this.menuItemSortByName2, "menuItemSortByName2");
			this.menuItemSortByName2.Click += new System.EventHandler(this.menuItemSortByName_Click);
			// 
			// menuItemSortByFullPath2
			// 
			this.menuItemSortByFullPath2.MergeIndex = 1;
			resources.ApplyResources(this.menuItemSortByFullPath2, "menuItemSortByFullPath2");
			this.menuItemSortByFullPath2.Click += new System.EventHandler(this.menuItemByFullPath_Click);
			// 
			// menuItemSortByDate2
			// 
			this.menuItemSortByDate2.MergeIndex = 2;
			resources.ApplyResources(this.menuItemSortByDate2, "menuItemSortByDate2");
			this.menuItemSortByDate2.Click += new System.EventHandler(this.menuItemByDate_Click);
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
			this.Load += new System.EventHandler(this.BatchWizard_Load);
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
#endregion

		/// <summary>
		/// Replaces designer texts with localized strings and runs once from the constructor. Both
		/// separator items share one string, and each sort entry shares its text with its copy in
		/// the sort context menu.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_BatchWizard;
		
			buttonAddDir.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonAddFolder;
			buttonAddFile.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonAddFile;
			buttonCreate.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
			buttonGetPDFDir.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonGetPDFDir;
			checkBoxPDFDirCopySourceTree.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxUseSourceFolderTree;
			checkBoxSourceIncludeDir.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxSourceIncludeDir;
			checkBoxViewOnly.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemViewOnly;
			columnHeaderFileName.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ColumnHeaderName_FormCustomizeFileProperties;
			columnHeaderTypeOrigin.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ColumnHeaderTypeOrigin;
			groupBoxPDFDir.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxStep3;
			groupBoxPDFFile.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPDFFile;
			groupBoxSource.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxSource;
			labelLayout.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelLayout;
			labelPageSetup.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPageSetupSelect;
			menuItemDelete.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonImageResDelete;
			menuItemDown.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonOrgDownToolTipText;
			menuItemPUSep1.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemPUSep2;
			menuItemPUSep2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemPUSep2;
			menuItemSort.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonSortToolTipText;
			menuItemSortByDate.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemSortByDate2;
			menuItemSortByDate2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemSortByDate2;
			menuItemSortByFullPath.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemSortByFullPath2;
			menuItemSortByFullPath2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemSortByFullPath2;
			menuItemSortByName.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemSortByName2;
			menuItemSortByName2.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuItemSortByName2;
			menuItemUp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonOrgUpToolTipText;
			openFileDialog.Title = Mirilix.Plugin.Localization.CoreLoc.Translated.OpenFileDialogTitle_BatchWizard;
			radioButtonOnePDF.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonOnePDF;
			radioButtonOnePDFperCAD.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonOnePDFperCAD;
			radioButtonOnePDFperCADLayout.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonOnePDFperCADLayout;
			radioButtonPDFDirUseSourceDir.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.RadioButtonSourceFileFolder;
			textBoxPDFDir.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.TextBoxPDFDir;
			textBoxPDFFile.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.TextBoxPDFFile;
			toolBarButtonDelete.ToolTipText = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonImageResDelete;
			toolBarButtonDown.ToolTipText = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonOrgDownToolTipText;
			toolBarButtonSort.ToolTipText = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonSortToolTipText;
			toolBarButtonUp.ToolTipText = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonOrgUpToolTipText;
			buttonAdvanced.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonLineMergeAdvanced;
			buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuHelp_Addin;
			buttonOptions.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.OptionsToolStripMenuItem1;
			columnHeaderPath.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButton3;
		}

		/// <summary>
		/// Initial state load. Simply point all variables to default. 
		/// </summary>
		private void BatchWizard_Load(object sender, System.EventArgs e)
		{
			// The queue and list are emptied on every load, so a reshown form starts empty apart
			// from files handed in through AddFiles.
			m_oFileQ.Clear();

			listViewSource.Items.Clear();

			// Set default states. 
			checkBoxSourceIncludeDir.Checked = true;
			// Each of these assignments fires the radio CheckedChanged handlers, which copy text
			// between m_sFolder and textBoxPDFDir. The explicit assignment to textBoxPDFDir
			// further down decides the final text, and radioButtonPDFDirGetDir ends up checked.
			radioButtonPDFDirUseSourceDir.Checked = true;
			checkBoxPDFDirCopySourceTree.Checked = true;
			radioButtonOnePDF.Checked = true;
			radioButtonPDFDirGetDir.Checked = true;

			// One-file mode starts selected, so the source-folder destination starts disabled;
			// ChangeTextBoxPDFFileProperties enables it again for the per-file modes.
			radioButtonPDFDirUseSourceDir.Enabled = false;

			// The default name is the stem of the localized default name plus the configured
			// extension, so it follows the current output type.
			m_sFileName = Path.GetFileNameWithoutExtension(Mirilix.Plugin.Localization.CoreLoc.Translated.StrDefaultPDF) + m_oConvSet.GetString("DefaultFileType");
			
			try 
			{	
				// get last default folder used
				// or create a throw away registry key!
				IBBRegistryKey hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if(hKey != null)
				{
					m_sFolder = (string) hKey.GetValue("DestFolder", "");
					// A stored source-folder marker is not a usable path, so it is swapped for the
					// please-select prompt, which ValidateSettings rejects.
					if(m_sFolder == Mirilix.Plugin.Localization.CoreLoc.Translated.StrParensSourceFolder)
						m_sFolder = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgPleaseSelectAFolder;
					hKey.Close();
				}
			}
			catch(Exception ) {}
			// if folder fails, set to Please select a folder
			if(m_sFolder==null || m_sFolder.Length==0)
				m_sFolder = Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgPleaseSelectAFolder;
			
			textBoxPDFDir.Text = m_sFolder;
			textBoxPDFFile.Text = m_sFileName;

			comboBoxLayout.Items.Clear();
			// Layout choices come from the plugin and are shown localized. ProcessFile maps the
			// chosen text back with GetUnlocalizedKeyword.
			List<String> whatToPlot = m_BatchCmdMan.PbPub.Plugin.BatchSupportedWhatToPlot;
			foreach(string item in whatToPlot)
				comboBoxLayout.Items.Add(Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword(item));
		
			try 
			{
				// A failure while fetching the default page setup is logged, and the page setup
				// list may then be left empty or partly filled.
				string startupDefaultPageSetup = m_BatchCmdMan.GetDefaultPageSetup();

				LoadPageSetups(startupDefaultPageSetup);		
				
			} 
			catch ( Exception  exp)
			{
				PushbuttonPub.log.Err( CLASS_NAME + "BatchWizard_Load()", null, exp );
			}
			
			//This should set the Page Setup Default to Page 1.
			comboBoxLayout.SelectedIndex = 0;
		
			try 
			{
				// The command manager's default layout is applied by its text. Any exception is
				// logged, and the first layout selected just above stays in place.
				comboBoxLayout.Text = m_BatchCmdMan.GetDefaultLayout();
			} 
			catch ( Exception exp ) 
			{
				PushbuttonPub.log.Err( CLASS_NAME + "BatchWizard_Load()", null, exp ); 
			}
			
			// Only check Copy Directory Tree when copying directories
			checkBoxPDFDirCopySourceTree.Enabled = (!radioButtonOnePDF.Checked) && 
				checkBoxSourceIncludeDir.Checked;

			// Files handed in through AddFiles before the form was shown are added here, after
			// both combo boxes have been filled.
			ProcessFileBufferList();
			
			RefershButtons();
			// Resets the sort state so that the first sort after a load runs ascending.
			m_eSortBy = SortOnEnum.none;
			m_bSortDown = true;
		}

		/// <summary>
		/// Refills the page setup combo with the items for pFileName (null asks for the general
		/// list). It selects the item whose Name equals pDefault, or the first item when none
		/// matches. An empty list makes the SelectedIndex = 0 assignment throw; that exception,
		/// like any other here, is swallowed and leaves the combo empty.
		/// </summary>
		void LoadPageSetups(string pDefault, string pFileName=null)
		{
			try
			{
				comboBoxPageSetup.Items.Clear();

				List<PageSetupListItem> pageSetups = APageSetup.GetPageSetupItems( m_BatchCmdMan.PbPub.Plugin, pFileName, null );
				PageSetupListItem defaultItem = null;
				foreach ( PageSetupListItem item in pageSetups )
				{
					comboBoxPageSetup.Items.Add(item);
					if (item.Name == pDefault)
						defaultItem = item;
				}
				if (defaultItem != null)
					comboBoxPageSetup.SelectedItem = defaultItem;
				else
					comboBoxPageSetup.SelectedIndex = 0;
			}
			catch(Exception )
			{
			}
		}

		/// <summary>
		/// Handle the file buffer list, which is used by our Dragging and Dropping and 
		/// our addFile code. 
		/// </summary>
		private void ProcessFileBufferList()
		{
			if( m_sFileBufferList != null )
			{
				try 
				{
					List<string> extensionList = m_BatchCmdMan.PbPub.Plugin.SupportedFileExtensions;
					// New rows go after the existing ones. insertIndex is bumped for each row, so
					// the buffer's order is kept.
					int insertIndex = listViewSource.Items.Count;
					foreach(string file in m_sFileBufferList)
					{
						try
						{
							string ext = Path.GetExtension(file).ToLower();

							List<ComplexFileData> fileList = null;
							// A complex file type can expand into several entries, each with its
							// own Filename. Any other file becomes one entry whose PageSetupFile
							// is the file itself.
							if(m_BatchCmdMan.PbPub.Plugin.IsComplexFileType(ext))
							{
								fileList = m_BatchCmdMan.PbPub.Plugin.ProcessComplexFileType(file);
							}
							else
							{
								fileList = new List<ComplexFileData>();
								ComplexFileData fileData = new ComplexFileData()
								{
									Filename = file,
									Origin = m_BatchCmdMan.PbPub.Plugin.FileOrigin,
									PageSetupFile = file,
								};
								fileList.Add(fileData);
							}

							// Only entries whose lower-cased extension appears in the plugin's
							// supported list are added. A dropped path with an unlisted extension
							// produces no row and no message.
							var filteredList = fileList.Where(file =>
							{
								return extensionList.Contains(Path.GetExtension(file.Filename).ToLower());
							});

							foreach (ComplexFileData complexFile in filteredList)
							{
								AddListViewItemAtIndex(insertIndex++, complexFile);
							}
						}
						catch(Exception exp)
						{
							// A failure on one path is logged and the loop moves on to the next
							// path.
							PushbuttonPub.log.Err(CLASS_NAME + "ProcessFileBufferList()", null, exp);
						}
					}
				}
				catch(Exception )
				{
				}
			}
			// The buffer is cleared on every path through this method, so a later Load cannot add
			// the same files twice.
			m_sFileBufferList = null;
			RefershButtons();
		}

		/// <summary>
		/// Allows outside objects to pass in their files by buffer.
		/// </summary>
		/// <param name="pFiles"></param>
		public void AddFiles(string[] pFiles)
		{
			// Only stores the array. Nothing appears in the list until ProcessFileBufferList runs,
			// on Load or on a drop.
			m_sFileBufferList = pFiles;
		}

		private void buttonAddFile_Click(object sender, System.EventArgs e)
		{
			IBBRegistryKey hKey = null;
			try 
			{
				hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if(hKey!=null)
				{
					// Opens the file dialog in the folder of the last file added, if one was
					// saved.
					string lastFolder = (string) hKey.GetValue("SourceFolderFile", "");
					if(lastFolder!=null && lastFolder.Length>0)
						openFileDialog.InitialDirectory = lastFolder;	
					hKey.Close();
				}

				List<string> typeList = m_BatchCmdMan.PbPub.Plugin.SupportedFileTypes;

				// Joins the plugin's type strings with '|' into one dialog filter, so each string
				// must already be a description|pattern pair. For example, "Drawings|*.dwg" and
				// "All|*.*" give "Drawings|*.dwg|All|*.*".
				StringBuilder fileTypes = new StringBuilder();
				for(int i=0; i<typeList.Count; i++)
				{
					fileTypes.Append( typeList[i] );
					if( i != (typeList.Count - 1) )
						fileTypes.Append( '|' );
				}
				openFileDialog.Filter = fileTypes.ToString();
				openFileDialog.FilterIndex = 1;
			}
			catch(Exception ) 
			{
				// Any failure above, including a filter string the dialog rejects, falls back to
				// the localized all-files filter.
				openFileDialog.Filter = Mirilix.Plugin.Localization.CoreLoc.Translated.StrAllFilesFilter;
				openFileDialog.FilterIndex = 1;
			}
			

			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				bool useFileListCount = false;
				// Unlike the drop path, files chosen here are not filtered against the supported
				// extension list.
				int insertIndex = listViewSource.Items.Count;

				foreach (string file in openFileDialog.FileNames)
				{
					string fileExt = Path.GetExtension(file);

					List<ComplexFileData> fileList = null;
					// The extension is passed as GetExtension returns it, with its original case.
					if(m_BatchCmdMan.PbPub.Plugin.IsComplexFileType(fileExt))
					{
						fileList = m_BatchCmdMan.PbPub.Plugin.ProcessComplexFileType(file);
						useFileListCount = true;
					}
					else
					{
						fileList = new List<ComplexFileData>();
						ComplexFileData fileData = new ComplexFileData()
						{
							Filename = file,
							Origin = m_BatchCmdMan.PbPub.Plugin.FileOrigin,
							PageSetupFile = file,
						};
						fileList.Add(fileData);
					}
					
					// Entries from a complex file advance insertIndex, so they keep their order.
					// Once a complex file has been seen, useFileListCount stays true for the rest
					// of the selection. Before that, each simple file is inserted at the same
					// index, ahead of the one before it: with 2 rows present, simple files a then
					// b put b at index 2 and a at index 3.
					foreach(ComplexFileData fileData in fileList)
					{
						AddListViewItemAtIndex(insertIndex, fileData);
						if(useFileListCount)
							insertIndex++;
					}
					
					
				}
				// Save the folder!!!!!!
				if (openFileDialog.FileNames.Length != 0)
				{
					hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
					if(hKey!=null)
					{
						// The folder of the first chosen file is remembered as SourceFolderFile
						// for the next Add File.
						hKey.SetValue("SourceFolderFile", Path.GetDirectoryName(openFileDialog.FileNames[0]));
						hKey.Close();
					}

				}
			}
			RefershButtons();
		}

		/// <summary>
		/// Builds a row of file name, folder and origin, and keeps the ComplexFileData in Tag for
		/// ProcessFile and RefershButtons.
		/// </summary>
		private void AddListViewItemAtIndex(int insertIndex, ComplexFileData file)
		{
			ListViewItem item = new ListViewItem( Path.GetFileName( file.Filename ) );
			item.SubItems.Add( Path.GetDirectoryName( file.Filename ) );
			item.SubItems.Add(file.Origin.ToString());
			item.Tag = file;
			listViewSource.Items.Insert(insertIndex, item );
		}

		/// <summary>
		/// A folder row holds the localized folder word in its first column and the path in its
		/// second, and it has no Tag. buttonCreate_Click tells folders from files by that word
		/// alone.
		/// </summary>
		private void buttonAddDir_Click(object sender, System.EventArgs e)
		{
			string lastFolder = null;
			IBBRegistryKey hKey = null;
			try 
			{
				hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if(hKey!=null)
				{
					lastFolder = (string) hKey.GetValue("SourceFolder", "");
					folderBrowserDialog.SelectedPath =  lastFolder;
				}

				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					ListViewItem item = new ListViewItem( Mirilix.Plugin.Localization.CoreLoc.Translated.StrFolder );
					// The trailing backslash is needed: ProcessDirectory calls
					// Path.GetDirectoryName, which for "C:\in\" returns "C:\in", the folder
					// itself.
					item.SubItems.Add( folderBrowserDialog.SelectedPath + "\\" );
					listViewSource.Items.Add( item );
					
					// Save the folder!!!!!!
					if (hKey!=null)
						hKey.SetValue("SourceFolder", folderBrowserDialog.SelectedPath);
				}
			}
			catch(Exception exp)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "buttonAddDir_Click()", null, exp);
			}

			finally	//Just in case it fails to catch.
			{
				// The key is closed whether the dialog was confirmed, cancelled or threw.
				if (hKey != null)
					hKey.Close();
			}
			RefershButtons();
		}

		/// <summary>
		/// Fires both when the option is checked and when it is unchecked. Whatever folder is typed
		/// is saved to m_sFolder unless it is still the please-select prompt.
		/// </summary>
		private void radioButtonPDFDirUseSourceDir_CheckedChanged(object sender, System.EventArgs e)
		{
			// Save off the folder path when we switch back to user specified folder path.
			if (textBoxPDFDir.Text !=
				Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgPleaseSelectAFolder)
				m_sFolder = textBoxPDFDir.Text;
		}

		/// <summary>
		/// Fires on both check and uncheck. The text box is reset to m_sFolder, and the browse
		/// button and text box are enabled only while a chosen folder is in use.
		/// </summary>
		private void radioButtonPDFDirGetDir_CheckedChanged(object sender, System.EventArgs e)
		{
			//restore the destination folder back to the folder variable.
			textBoxPDFDir.Text = m_sFolder;
		
			buttonGetPDFDir.Enabled = radioButtonPDFDirGetDir.Checked;
			textBoxPDFDir.Enabled = radioButtonPDFDirGetDir.Checked;
		}

		private void buttonGetPDFDir_Click(object sender, System.EventArgs e)
		{
			string lastFolder = null;
			IBBRegistryKey hKey = null;
			try 
			{
				hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
				if(hKey!=null)
				{
					lastFolder = (string) hKey.GetValue("DestFolder", "");
					folderBrowserDialog.SelectedPath =  lastFolder;
				}

				// Picking a folder also switches to the chosen-folder option and stores the folder
				// as DestFolder for the next browse and the next Load.
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					radioButtonPDFDirGetDir.Checked = true;
					textBoxPDFDir.Text = folderBrowserDialog.SelectedPath;
					// Save the folder!!!!!!
					if (hKey!=null)
						hKey.SetValue("DestFolder", folderBrowserDialog.SelectedPath);
				}
			}
			catch(Exception exp)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "buttonAddDir_Click()", null, exp);
			}

			finally	//Just in case it fails to catch.
			{
				if (hKey != null)
					hKey.Close();
			}
		}

		private void radioButtonOnePDF_CheckedChanged(object sender, System.EventArgs e)
		{
			// One-file mode puts back the user's file name and makes it editable. It also disables
			// the source-folder option and forces a chosen folder. buttonAdvanced_Click calls this
			// with null arguments to reapply m_sFileName.
			if (radioButtonOnePDF.Checked)
			{
				textBoxPDFFile.Text = m_sFileName;
				textBoxPDFFile.Enabled = true;
				radioButtonPDFDirUseSourceDir.Enabled = false;
				radioButtonPDFDirGetDir.Checked = true;
			}

			// Only check Copy Directory Tree when copying directories
			checkBoxPDFDirCopySourceTree.Enabled = (!radioButtonOnePDF.Checked) && 
																							checkBoxSourceIncludeDir.Checked;
		}

		private void radioButtonOnePDFperCAD_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the newly checked button acts; the event for the button being unchecked is
			// ignored. The same holds for the per-layout handler below.
			if( radioButtonOnePDFperCAD.Checked )
				ChangeTextBoxPDFFileProperties( true );
		}

		private void radioButtonOnePDFperCADLayout_CheckedChanged(object sender, System.EventArgs e)
		{
			if( radioButtonOnePDFperCADLayout.Checked )
				ChangeTextBoxPDFFileProperties( false );
		}

		/// <summary>
		/// This will update the PDFFile display to dynamically reflect changes on Step 4's selection.
		/// </summary>
		/// <param name="isOnePDFperCAD"></param>
		private void ChangeTextBoxPDFFileProperties( bool isOnePDFperCAD )
		{
			// In the per-file modes the text box shows a placeholder instead of a name. The
			// per-sheet placeholder includes the plugin's lower-cased page descriptor keyword.
			string oneOutputFile = Mirilix.Plugin.Localization.CoreLoc.Translated.StrParensOnePerFilename;
			string oneOutputFilePerLayout = string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.StrParensOnePerSheet, 
				Mirilix.Plugin.Localization.Utilities.GetLocalizedKeyword(m_BatchCmdMan.PbPub.Plugin.PageDescriptor.ToLower()));
			
			if (IsAutocad)
			{
				oneOutputFile = Mirilix.Plugin.Localization.CoreLoc.Translated.StrParensOnePerCADFilename;
				oneOutputFilePerLayout = Mirilix.Plugin.Localization.CoreLoc.Translated.StrParensOnePerCADLayout;
			}

			// Don't save off state if we are just changing Dynamically since it will be saved when they chose the Setting "One PDF Per CAD"
			if( ( textBoxPDFFile.Text != oneOutputFile ) && ( textBoxPDFFile.Text != oneOutputFilePerLayout ) )
				m_sFileName = textBoxPDFFile.Text;

			// Example: going from one-file mode with "Output" typed to per-file mode saves
			// "Output" into m_sFileName. Going on to per-layout mode finds the per-file
			// placeholder in the box and saves nothing, so "Output" survives.
			if( isOnePDFperCAD )
				textBoxPDFFile.Text = oneOutputFile;
			else
				textBoxPDFFile.Text = oneOutputFilePerLayout;

			textBoxPDFFile.Enabled = false;
			// Per-file output can be written next to each source, so the source-folder option
			// becomes available.
			radioButtonPDFDirUseSourceDir.Enabled = true;
		}

		#region functions for step 4 process

		/// <summary>
		/// Returns true when the folder exists or could be created. CreateDirectory does nothing
		/// for an existing folder and throws on an invalid path or denied access; any exception
		/// maps to false.
		/// </summary>
		private bool ValidateDirectory(string pDir)
		{
			try
			{
				Directory.CreateDirectory(pDir);
			}
			catch(Exception )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks run in order and stop at the first failure, after showing an error: an empty
		/// list, an unset destination, a destination that cannot be created, and, in one-file mode,
		/// an existing output file the user declines to overwrite. The two destination checks apply
		/// only while a chosen folder is in use.
		/// </summary>
		private bool ValidateSettings()
		{
			// empty files
			if (listViewSource.Items.Count == 0)
			{
				MessageBox.Show(this, Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardSourceFileListIsBlack,
					Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// No Output directory provided. Test if it's writeable.
			if (radioButtonPDFDirGetDir.Checked)
			{
				if (textBoxPDFDir.Text == Mirilix.Plugin.Localization.CoreLoc.Translated.BatchMsgPleaseSelectAFolder)
				{
					MessageBox.Show(this, Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardNoOutputFolderSelected,
						Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				if (!ValidateDirectory(textBoxPDFDir.Text))
				{
					MessageBox.Show(this, Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected,
						Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// check for overwriting existing file
			if (radioButtonOnePDF.Checked)
			{
				string destFile;
				// A drive root such as "C:\" already ends in a separator, so none is added.
				// "D:\out" gets one, giving "D:\out\Output" plus the extension.
				if (Directory.GetDirectoryRoot(textBoxPDFDir.Text) == textBoxPDFDir.Text)
					destFile = textBoxPDFDir.Text + Path.GetFileNameWithoutExtension(textBoxPDFFile.Text) + m_oConvSet.GetString("DefaultFileType");
				else
					destFile = textBoxPDFDir.Text + "\\" + Path.GetFileNameWithoutExtension(textBoxPDFFile.Text) + m_oConvSet.GetString("DefaultFileType");

				// check if the file already exists
				if (File.Exists(destFile))
				{
					if (MessageBox.Show(this, string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardFileAlreadyExists, destFile),
						Mirilix.Plugin.Localization.CoreLoc.Translated.BatchErrMsgWizardTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
						return false;	
				}
			}	
			return true;
		}
		
		/// <summary>
		/// Appends a backslash and the source file's stem. In per-layout mode the entry's Layout
		/// follows with no separator, so stem "a" and layout "Layout1" give "\aLayout1".
		/// </summary>
		private void UpdateDestFile(string pSourceFile, ComplexFileData pComplexFileData, StringBuilder pDestFile)
		{
			pDestFile.Append("\\");
			pDestFile.Append(Path.GetFileNameWithoutExtension(pSourceFile));
			if (OnePDFperLayout)
			{
				pDestFile.Append(pComplexFileData.Layout);
			}
		}

		/// <summary>
		/// Builds one job's output path. One-file mode uses the destination folder plus the stem of
		/// the typed name. Otherwise it starts from the source's own folder or the chosen folder,
		/// adds pSubDir when tree copy is on, then lets UpdateDestFile add the stem. Example:
		/// chosen "D:\out", tree copy on, pSubDir "\sub", source "C:\in\sub\a.dwg" gives
		/// "D:\out\sub\a" plus the extension.
		/// </summary>
		private string GetDestFile(string pSubDir, string pSourceFile, ComplexFileData pComplexFileData)
		{
			StringBuilder cDestFile = new StringBuilder();

			// simple case first
			if (radioButtonOnePDF.Checked)
			{
				// output everything to one file
				cDestFile.Append(textBoxPDFDir.Text);
				cDestFile.Append("\\");
				cDestFile.Append(Path.GetFileNameWithoutExtension(textBoxPDFFile.Text));
			}
			else
			{
				if (radioButtonPDFDirUseSourceDir.Checked)
				{
					cDestFile.Append(Path.GetDirectoryName(pSourceFile));
				}
				else
				{
					// output output PDFs into the desired folder and possibly
					// put all of them in the root or in a full tree
					cDestFile.Append(textBoxPDFDir.Text);
					// pSubDir is null for top-level rows and "\x" or "\x\y" for files found by
					// folder scans, so only folder contents get a mirrored tree.
					if ((pSubDir != null) && checkBoxPDFDirCopySourceTree.Checked)
						cDestFile.Append(pSubDir);
				}
				UpdateDestFile(pSourceFile, pComplexFileData, cDestFile);
				
			}
			cDestFile.Append(m_oConvSet.GetString("DefaultFileType"));

			// GetFullPath also collapses doubled separators: a root "D:\" plus "\" and "Output"
			// normalizes to "D:\Output".
			return Path.GetFullPath(cDestFile.ToString());
		}

		/// <summary>
		/// Jobs are added to the output Q here. 
		/// </summary>
		/// <param name="pSource"></param>
		/// <param name="pSubDir"></param>
		private void ProcessFile(string pSource, string pSubDir, ComplexFileData pFile)
		{
			// Nothing is queued for a row when no page setup is selected in the combo.
			if(comboBoxPageSetup.SelectedItem!=null)
			{
				string dest = GetDestFile(pSubDir, pSource, pFile);

				// Clunking this up. Problem is that we need access to the selected Page Setup Settings (It has a few pieces of information we need.)
				// and we need our file Origin, if it's one we use import settings for.
				SelviDex.GUI.PageSetupListItem pageSetupItem = comboBoxPageSetup.SelectedItem as SelviDex.GUI.PageSetupListItem;
				pbPageSetupTypeEnu pPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;

				// If the file Origin is one from import, and we are handling the new behavior.
				if (pFile != null && m_BatchCmdMan.PbPub.Plugin.HandleImportedPageSetup(pFile.Origin))
				{
					// Imported-origin entries use their own page setup with the application custom
					// type. If the entry has none and the combo holds items, the first combo item
					// is used as a native page setup and display name instead. If the combo is
					// empty, the page setup stays an empty string.
					string pageSetup = string.Empty;
					string displayString = pFile.PageSetupToDisplay;
					pPageSetupType = pbPageSetupTypeEnu.pbApplicationCustomPageSetup;

					// If our Page Setup is null, we should go through the steps to clear the page setup in the PDF. 
					if (string.IsNullOrEmpty(pFile.PageSetup))
					{
						// We need a default if so far we don't have any page setups loaded in AutoPublish.
						if (comboBoxPageSetup.Items.Count > 0)
						{
							pageSetup = comboBoxPageSetup.Items[0].ToString();
							pPageSetupType = pbPageSetupTypeEnu.pbNativePageSetup;
							displayString = comboBoxPageSetup.Items[0].ToString();
						}
					}
					else
					{
						pageSetup = pFile.PageSetup;
					}
					m_oFileQ.Enqueue(new WizardItem(pSource, pFile.Layout, pageSetup, displayString, pFile.PageSetupFile,
						pPageSetupType, dest));
				}
				else
				{
					// String re-lookup costs more. This is a direct way to retrieve our type, and simply put the object in the queue.
					if (pageSetupItem != null && pageSetupItem.Name.Contains(CUSTOM_PAGE_SETUP))
					{
						// The combo item's name decides the type: a name containing the custom
						// marker forces the custom type; any other name keeps the item's own
						// PageSetupType.
						pPageSetupType = pbPageSetupTypeEnu.pbCustomPageSetup;
					}
					else
					{
						pPageSetupType = pageSetupItem.PageSetupType;
					}

					// The localized layout text is mapped back to its key. An entry's own Layout,
					// when not empty, replaces it.
					string layoutToQ = Mirilix.Plugin.Localization.Utilities.GetUnlocalizedKeyword(comboBoxLayout.Text);

					// Single CAD File Selected. Pass Info so we know which layout has been selected or we can leave as intended.
					if (pFile != null && !string.IsNullOrEmpty(pFile.Layout))
					{
						layoutToQ = pFile.Layout;
					}

					m_oFileQ.Enqueue(new WizardItem(pSource, layoutToQ, pageSetupItem.Name, pageSetupItem.Name, pageSetupItem.FileName, pPageSetupType, dest));
				}
			}
		}

		/// <summary>
		/// Scans the folder that pDir names; pDir must end with a backslash, because
		/// GetDirectoryName drops the last segment. It runs once for each supported extension and
		/// queues every match, then, with include-subfolders checked, recurses while extending
		/// pSubDir. Example: "C:\in\" with subfolder "x" recurses with "C:\in\x\" and "\x"; a
		/// folder "y" inside that gets "\x\y".
		/// </summary>
		private void ProcessDirectory(string pDir, string pSubDir)
		{
			string dirname = Path.GetDirectoryName(pDir);

			List<String> extensionList = m_BatchCmdMan.PbPub.Plugin.SupportedFileExtensions;

			foreach(string fileExt in extensionList)
			{
				// Windows wildcard matching with a three-character extension also returns longer
				// extensions, e.g. "*.dwg" can return "a.dwgx". The EndsWith test below removes
				// those and also skips names that begin with "~$".
				string[] files = Directory.GetFiles(dirname, "*" + fileExt);

				bool isComplexFile = m_BatchCmdMan.PbPub.Plugin.IsComplexFileType(fileExt);
				string fileExtLower = fileExt.ToLower();

				// A problem with CAD files is that we don't have Dir Scan available on our end. We know for certain only capable filetypes
				// get's tested here for file types. 
				var filteredList = files.Select(fileX => new { fileX, fileName = Path.GetFileName(fileX) })
					.Where(a => !a.fileName.StartsWith("~$") && a.fileName.ToLower().EndsWith(fileExt)).Select(a => a.fileX);

				foreach(string file in filteredList )
				{
					List<ComplexFileData> complexDataList;

					if(isComplexFile)
					{
						complexDataList = m_BatchCmdMan.PbPub.Plugin.ProcessComplexFileType(file);
					}
					else
					{
						// Wrap the data in a complex file data instance for normalization later
						complexDataList = new List<ComplexFileData>();
						ComplexFileData fileData = new ComplexFileData()
						{
							Filename = file,
							Origin = m_BatchCmdMan.PbPub.Plugin.FileOrigin,
							PageSetupFile = file
						};
						complexDataList.Add(fileData);
					}

					foreach(ComplexFileData complexFileData in complexDataList)
					{
						// Every entry of a complex file becomes its own job with the same source
						// path.
						this.ProcessFile(file, pSubDir, complexFileData);
					}
				}//end foreach file name
				
			}//end foreach file extension

			if(checkBoxSourceIncludeDir.Checked)
			{
				string [] dirs = Directory.GetDirectories(dirname);
				foreach(string dir in dirs)
				{
					string subDir = Path.GetFileName(dir);
					ProcessDirectory(dir + "\\", pSubDir + "\\" + subDir);
				}
			}

			
		}

		/// <summary>
		/// Close Dialog
		/// </summary>
		private void buttonCreate_Click(object sender, System.EventArgs e)
		{
			// When validation fails, DialogResult is set to None, which keeps the dialog open even
			// though the button itself carries OK.
			if (ValidateSettings())
			{
				//Clear out the jobs queue, which is int batchwizard. 
				m_oFileQ.Clear();
				foreach (ListViewItem item in listViewSource.Items)
				{
					// File rows rebuild the full path from the folder and name columns and pass
					// their Tag entry. Folder rows pass the path column, with its trailing
					// backslash, and a null subfolder.
					if (item.SubItems[0].Text == Mirilix.Plugin.Localization.CoreLoc.Translated.StrFolder)
					{
						ProcessDirectory(item.SubItems[1].Text, null);
					}
					else
					{
						ProcessFile(item.SubItems[1].Text + "\\" + item.SubItems[0].Text, null, (item.Tag as ComplexFileData));
					}
				}
				
				// save settings
				//
				IBBRegistryKey hKey = null;
				try 
				{
					hKey = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(BatchConst.PLUGINS_BATCH_SETTINGS_KEY);
					if (hKey != null)
					{
						// The destination text is stored as DestFolder for the next Load. A
						// failure to write it is ignored.
						hKey.SetValue("DestFolder", textBoxPDFDir.Text);
					}
				}
				catch(Exception ) 
				{
					// pretend nothing happened...
				}
				finally
				{
					if (hKey != null)
						hKey.Close();
				}
				
			}
			else
			{
				DialogResult = DialogResult.None;	
			}
		}
#endregion //functions for step 4 process

		/// <summary>
		/// Open up Options dialog in framework. 
		/// </summary>
		private void buttonOptions_Click(object sender, System.EventArgs e)
		{
			// The options dialog is owned by this window through its handle.
			m_BatchCmdMan.ShowOptions(this.Handle);
		}

		private void comboBoxLayout_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Per-layout output is allowed only when the unlocalized layout ends with "by Name".
			// Otherwise a checked per-layout option is first moved to per-file, so the active
			// option is never a disabled one.
			if (Mirilix.Plugin.Localization.Utilities.GetUnlocalizedKeyword(comboBoxLayout.Text).EndsWith("by Name"))
				radioButtonOnePDFperCADLayout.Enabled = true;
			else
			{
				if (radioButtonOnePDFperCADLayout.Checked)
					radioButtonOnePDFperCAD.Checked = true;

				radioButtonOnePDFperCADLayout.Enabled = false;
			}
		}

		private void DeleteSelectedItems()
		{
			try
			{
				if (listViewSource.SelectedItems.Count > 0)
				{
					// Removing row 3 of rows 0 to 3 leaves 3 rows; oldIndex 3 is past the end, so
					// row 2 is selected. Removing row 1 selects the row that moved into index 1.
					int oldIndex = listViewSource.SelectedItems[0].Index;

					// create a list of items to remove
					ArrayList itemsToRemove = new ArrayList();
					// The selection is copied before removal because removing rows changes
					// SelectedItems while it is being enumerated.
					foreach (ListViewItem eachSelectedItem in listViewSource.SelectedItems)
						itemsToRemove.Add(eachSelectedItem);

					foreach(ListViewItem item in itemsToRemove)
						listViewSource.Items.Remove(item);

					if (listViewSource.Items.Count == 0)
						return;

					if (oldIndex >= listViewSource.Items.Count)	// re-select last item
					{
						oldIndex = listViewSource.Items.Count - 1;
					}

					// make new selection
					listViewSource.Items[oldIndex].Selected = true;
					listViewSource.Items[oldIndex].Focused = true;
				}
			}
			catch(Exception exp)
			{
				SelviDex.PushbuttonPub.log.Err("SelviDex.Batch.BatchWizard.DeleteSelectedItems", null, exp );
			}
			finally
			{
				// Runs even after an exception, so the button states always match the list.
				RefershButtons();
			}
		}

		private void listViewSource_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Delete 
			if (e.KeyCode == Keys.Delete)
			{
				// Delete in the list behaves like the Delete menu item and toolbar button.
				DeleteSelectedItems();
			}
		}

		private void checkBoxSourceIncludeDir_CheckedChanged(object sender, EventArgs e)
		{
			// Tree copy is offered only in the per-file modes with include-subfolders on, the same
			// rule applied in Load and in radioButtonOnePDF_CheckedChanged.
			checkBoxPDFDirCopySourceTree.Enabled = (!radioButtonOnePDF.Checked) && 
																							checkBoxSourceIncludeDir.Checked; 
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			SelviDex.Batch.BatchCommandManagerRedux.ShowHelp(BATCH_HOW_TO_USE_PAGE);
		}

		private void listViewSource_DragDrop(object sender, DragEventArgs e)
		{
			// Dropped paths go through the same buffer as AddFiles, so they are filtered by
			// extension and appended at the end.
			m_sFileBufferList = (string[])e.Data.GetData(DataFormats.FileDrop);
			ProcessFileBufferList();
		}

		private void listViewSource_DragEnter(object sender, DragEventArgs e)
		{
			// A drop is accepted only when it carries file paths; otherwise the effect stays None
			// and the drop is refused.
			if (e.Data.GetDataPresent(DataFormats.FileDrop, false) == true)
			{
				e.Effect = DragDropEffects.All;
			}
		}

		private void buttonAdvanced_Click(object sender, EventArgs e)
		{
			APlugin plugin = ((m_BatchCmdMan != null)
												&& (m_BatchCmdMan.PbPub != null))
												? m_BatchCmdMan.PbPub.Plugin
												: null;
			bool distillery = (plugin != null)
												? plugin.UseDistillery
												: false;
			var dlg = new AdvancedSettingsForm(m_oConvSet, null, false, plugin.GetSupportedFileTypes());
			// On OK, the typed name is captured in one-file mode and the settings are reloaded.
			// The extension of m_sFileName is then replaced with the new DefaultFileType string,
			// e.g. "Report" plus the old extension becomes "Report" plus the new one. The name is
			// pushed back to the text box through radioButtonOnePDF_CheckedChanged.
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// if there is a list of files in the list view control, then create the file name
				// based on defaults otherwise keep the filename they entered
				if (radioButtonOnePDF.Checked)
				{ 
					m_sFileName = textBoxPDFFile.Text;
				}
				// re-apply the extension
				m_oConvSet.Update();
				m_sFileName = Path.GetFileNameWithoutExtension(m_sFileName) + m_oConvSet.GetString("DefaultFileType");

				radioButtonOnePDF_CheckedChanged(null, null);
			}
		}
		#region Menu Item Selection Logic. 
		private void menuItemUp_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row is selected. The row is moved by removing and
			// reinserting it, then reselected, focused and scrolled into view. The top row stays
			// put.
			if (listViewSource.SelectedItems.Count > 0)
			{
				ListViewItem selectedItem = listViewSource.SelectedItems[0];

				int index = selectedItem.Index;
				if (index > 0)
				{
					listViewSource.Items.Remove(selectedItem);
					listViewSource.Items.Insert(index - 1, selectedItem);
					listViewSource.Items[index - 1].Selected = true;
					listViewSource.Items[index - 1].Focused = true;
					listViewSource.Items[index - 1].EnsureVisible();
				}
			}
		}

		private void menuItemDown_Click(object sender, EventArgs e)
		{
			if (listViewSource.SelectedItems.Count > 0)
			{
				ListViewItem selectedItem = listViewSource.SelectedItems[0];

				int index = selectedItem.Index;
				// Mirror of moving up: the bottom row stays put.
				if (index < listViewSource.Items.Count - 1)
				{
					listViewSource.Items.Remove(selectedItem);
					listViewSource.Items.Insert(index + 1, selectedItem);
					listViewSource.Items[index + 1].Selected = true;
					listViewSource.Items[index + 1].Focused = true;
					listViewSource.Items[index + 1].EnsureVisible();
				}
			}
		}

		private void SortItems( SortOnEnum pSortOn )
		{
			try
			{
				// Choosing the same sort twice flips the direction, and a different sort starts
				// ascending. Name then name gives descending; then path gives ascending.
				if( pSortOn == m_eSortBy )
					m_bSortDown = !m_bSortDown;
				else
					m_bSortDown = true;
				m_eSortBy = pSortOn;
				// create a new sorted list
				SortedList orderedList = new SortedList();
				// The counter makes keys unique, because SortedList.Add throws on a duplicate key:
				// "a.dwg" at rows 1 and 2 becomes "a.dwg1" and "a.dwg2". The counter is appended
				// as text, so past nine rows equal keys order as strings, e.g. "a.dwg10" before
				// "a.dwg2".
				int i = 0;
				foreach (ListViewItem item in listViewSource.Items)
				{
					i++;
					string sortKey = "";

					switch( m_eSortBy )
					{
						case SortOnEnum.name:
							sortKey = item.Text;
							break;
						case SortOnEnum.path:
							sortKey = item.SubItems[1].Text + "\\" + item.Text;
							break;
						case SortOnEnum.date:
							string src = item.SubItems[1].Text + "\\" + item.Text;
							if( File.Exists( src ) )
							{
								DateTime dateTime =  File.GetLastWriteTime( src );
								// The "u" pattern writes year first down to the second, so string
								// order matches time order. Rows whose path is not an existing
								// file get an empty key and come first when ascending.
								sortKey = dateTime.ToString("u");
							}
							else
							{
								sortKey = "";
							}
							break;
					}
					// use a dummy secondary key to sort the same files with different paaths
					orderedList.Add(sortKey + i.ToString(), item);
				}

				// sort alphabetically, and order in reverse sorted order
				listViewSource.Items.Clear();

				// Descending order comes from inserting each ascending item at the top, which
				// reverses the list.
				foreach (ListViewItem item in orderedList.Values)
				{
					if( m_bSortDown )
						listViewSource.Items.Add( item );
					else
						listViewSource.Items.Insert( 0, item );
				}
			}
			catch(Exception )
			{
			}
		}

		private void menuItemSortByName_Click(object sender, EventArgs e)
		{
			SortItems( SortOnEnum.name );
		}
		private void menuItemByFullPath_Click(object sender, EventArgs e)
		{
			SortItems( SortOnEnum.path );
		}

		private void menuItemByDate_Click(object sender, EventArgs e)
		{
			SortItems( SortOnEnum.date );
		}

		private void toolBarOrganize_ButtonClick(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			// Toolbar positions map to actions: 0 and 4 do nothing, 1 opens the sort menu, 2 and 3
			// move the row, and 5 deletes. Reordering the toolbar items changes this mapping.
			switch (toolBarOrganizer.Items.IndexOf(e.ClickedItem))
			{
				case 1:	// sort
				{
					Point pClick = e.ClickedItem.ContentRectangle.Location;
					// The sort menu opens just right of the sort button: the button's content
					// position is shifted by its width plus 2 pixels and by the group box and
					// panel offsets.
					pClick.X += e.ClickedItem.ContentRectangle.Size.Width + 2 + groupBoxSource.Location.X + panelListView.Location.X;
					pClick.Y += e.ClickedItem.ContentRectangle.Location.Y + panelListView.Location.Y;

					contextMenuSort.Show(this, pClick);
				}
					break;
				case 2:	// move up
					{
						this.menuItemUp_Click(sender, e);
					}
					break;

				case 3:	// move down
					{
						this.menuItemDown_Click(sender, e);
					}
					break;

				case 0:	// nothing
				case 4: // separator
					break;
				case 5:	// delete
					{
						this.DeleteSelectedItems();
					}
					break;
			}
		}

		private void menuItemDelete_Click(object sender, EventArgs e)
		{
			this.DeleteSelectedItems();
		}

		private void RefershButtons()
		{
			// Row commands need a selected row, and sorting needs any rows. This runs after list
			// changes and on every selection change.
			bool bSelectedItem = listViewSource.SelectedItems.Count > 0;
			bool bItems = listViewSource.Items.Count > 0;

			toolBarButtonDelete.Enabled = bSelectedItem;
			toolBarButtonUp.Enabled = bSelectedItem;
			toolBarButtonDown.Enabled = bSelectedItem;

			menuItemDelete.Enabled = bSelectedItem;
			menuItemDown.Enabled = bSelectedItem;
			menuItemUp.Enabled = bSelectedItem;

			menuItemSort.Enabled = bItems;
			toolBarButtonSort.Enabled = bItems;
			comboBoxLayout.Enabled = true;
			comboBoxPageSetup.Enabled = true;
			if (bSelectedItem)
			{
				ComplexFileData tag = listViewSource.SelectedItems[0].Tag as ComplexFileData;
				// Rows whose origin uses imported page setups lock both combos, because
				// ProcessFile takes those rows' layout and page setup from the entry itself.
				if (tag != null && m_BatchCmdMan.PbPub.Plugin.HandleImportedPageSetup(tag.Origin))
				{
					comboBoxLayout.Enabled = false;
					comboBoxPageSetup.Enabled = false;
				}

				try
				{
					// The page setup list is reloaded for the selected row's PageSetupFile. A
					// folder row has no Tag and reloads the general list. Failures are ignored.
					LoadPageSetups(m_BatchCmdMan.GetDefaultPageSetup(), tag != null ? tag.PageSetupFile : null);
				}
				catch(Exception )
				{
				}
			}
		}

		private void listViewSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefershButtons();
		}
		/// <summary>
		/// The caller reads the queue after the dialog returns OK. The property hands out the
		/// form's own queue object.
		/// </summary>
		internal Queue<WizardItem> WizardItems { get { return m_oFileQ; } }
		/// <summary>
		/// Read by UpdateDestFile to add each entry's layout to its output name.
		/// </summary>
		public bool OnePDFperLayout		{ get { return radioButtonOnePDFperCADLayout.Checked; } }
		/// <summary>
		/// The check box is shown only when the constructor found view-only support.
		/// </summary>
		public bool ViewOnly {get { return checkBoxViewOnly.Checked; }}
	}
	#endregion Menu Item Selection Logic
}
