using System;
using System.Windows.Forms;

namespace Server_Config_Tool
{
	public partial class ServerConfigTool
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dateTimePickerDateFilter = new System.Windows.Forms.DateTimePicker();
			this.comboBoxScale = new System.Windows.Forms.ComboBox();
			this.checkBoxArchive = new System.Windows.Forms.CheckBox();
			this.checkBoxRecursive = new System.Windows.Forms.CheckBox();
			this.checkBoxMirrored = new System.Windows.Forms.CheckBox();
			this.comboBoxDpi = new System.Windows.Forms.ComboBox();
			this.textBoxOutputDirectory = new System.Windows.Forms.TextBox();
			this.labelDpi = new System.Windows.Forms.Label();
			this.labelPageSize = new System.Windows.Forms.Label();
			this.labelOrientation = new System.Windows.Forms.Label();
			this.labelColorDepth = new System.Windows.Forms.Label();
			this.labelExtension = new System.Windows.Forms.Label();
			this.labelScale = new System.Windows.Forms.Label();
			this.labelLayout = new System.Windows.Forms.Label();
			this.labelBlendmode = new System.Windows.Forms.Label();
			this.labelState = new System.Windows.Forms.Label();
			this.listViewInterval = new System.Windows.Forms.ListView();
			this.listViewStamps = new System.Windows.Forms.ListView();
			this.columnHeaderStamp = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderX = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderY = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPage = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderOpacity = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderRotation = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderBlendmode = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPeriod = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMinute = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderHour = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDay = new System.Windows.Forms.ColumnHeader();
			this.listViewSet = new System.Windows.Forms.ListView();
			this.columnHeaderPlugin = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderRestore = new System.Windows.Forms.ColumnHeader();
			this.groupBoxFilter = new System.Windows.Forms.GroupBox();
			this.tabControlConfig = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.tabPageWatched = new System.Windows.Forms.TabPage();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelSelectWatched = new System.Windows.Forms.Label();
			this.groupBoxInputOptions = new System.Windows.Forms.GroupBox();
			this.tabControlFolderSettings = new System.Windows.Forms.TabControl();
			this.tabPageInputOutput = new System.Windows.Forms.TabPage();
			this.tabPageStamps = new System.Windows.Forms.TabPage();
			this.tabPagePageSetup = new System.Windows.Forms.TabPage();
			this.tabPageFilters = new System.Windows.Forms.TabPage();
			this.listViewExclude = new System.Windows.Forms.ListView();
			this.groupBoxPaper = new System.Windows.Forms.GroupBox();
			this.groupBoxTransferOptions = new System.Windows.Forms.GroupBox();
			this.buttonOutputBrowse = new System.Windows.Forms.Button();
			this.groupBoxPrintQuality = new System.Windows.Forms.GroupBox();
			this.groupBoxOutputOptions = new System.Windows.Forms.GroupBox();
			this.buttonDeleteInputFolder = new System.Windows.Forms.Button();
			this.buttonNewInputFolder = new System.Windows.Forms.Button();
			this.treeViewFolders = new System.Windows.Forms.TreeView();
			this.tabPageProcesses = new System.Windows.Forms.TabPage();
			this.folderBrowserDialogOutput = new System.Windows.Forms.FolderBrowserDialog();
			this.toolTipConfig = new System.Windows.Forms.ToolTip(this.components);
			this.buttonDefaultOutputBrowse = new System.Windows.Forms.Button();
			this.labelDefaultOutputDir = new System.Windows.Forms.Label();
			this.textBoxDefaultOutputDirectory = new System.Windows.Forms.TextBox();
			this.buttonArchiveBrowse = new System.Windows.Forms.Button();
			this.labelArchiveFolder = new System.Windows.Forms.Label();
			this.textBoxArchiveDirectory = new System.Windows.Forms.TextBox();
			this.checkBoxDefaultOverwrite = new System.Windows.Forms.CheckBox();
			this.numericUpDownTimeout = new System.Windows.Forms.NumericUpDown();
			this.labelTimeout = new System.Windows.Forms.Label();
			this.buttonBaseWatchedBrowse = new System.Windows.Forms.Button();
			this.labelBaseWatched = new System.Windows.Forms.Label();
			this.textBoxBaseWatched = new System.Windows.Forms.TextBox();
			this.groupBoxGlobalFilters = new System.Windows.Forms.GroupBox();
			this.listViewDeny = new System.Windows.Forms.ListView();
			this.groupBoxDefaultFolderLocations = new System.Windows.Forms.GroupBox();
			this.pictureBoxBbLogo = new System.Windows.Forms.PictureBox();
			this.comboBoxExtension = new System.Windows.Forms.ComboBox();
			this.comboBoxState = new System.Windows.Forms.ComboBox();
			this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.comboBoxColorDepth = new System.Windows.Forms.ComboBox();
			this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
			this.comboBoxOrientation = new System.Windows.Forms.ComboBox();
			this.labelDateFilter = new System.Windows.Forms.Label();
			this.buttonStopServer = new System.Windows.Forms.Button();
			this.buttonRestartServer = new System.Windows.Forms.Button();
			this.contextMenuStripInputs = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemNew = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
			this.columnHeaderExclude = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAllowString = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDenyString = new System.Windows.Forms.ColumnHeader();
			this.textBoxGlobalAllow = new System.Windows.Forms.TextBox();
			this.textBoxGlobalDeny = new System.Windows.Forms.TextBox();
			this.listViewAllow = new System.Windows.Forms.ListView();
			this.tabPageAdvanced = new System.Windows.Forms.TabPage();
			this.listViewSubDeny = new System.Windows.Forms.ListView();
			this.columnHeaderDeny = new System.Windows.Forms.ColumnHeader();
			this.listViewSubAllow = new System.Windows.Forms.ListView();
			this.columnHeaderAllow = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.labelProcesses = new System.Windows.Forms.Label();
			this.groupBoxPSeparator = new System.Windows.Forms.GroupBox();
			this.groupBoxChange = new System.Windows.Forms.GroupBox();
			this.labelDescriptionBasicService = new System.Windows.Forms.Label();
			this.labelDescriptionAdvancedService = new System.Windows.Forms.Label();
			this.labelDescriptionStandard = new System.Windows.Forms.Label();
			this.radioButtonAdvancedSvc = new System.Windows.Forms.RadioButton();
			this.radioButtonBasicSvc = new System.Windows.Forms.RadioButton();
			this.radioButtonInteractive = new System.Windows.Forms.RadioButton();
			this.labelModeDisplay = new System.Windows.Forms.Label();
			this.labelCurrent = new System.Windows.Forms.Label();
			this.buttonKillProcess = new System.Windows.Forms.Button();
			this.timerProcessRefresh = new System.Windows.Forms.Timer(this.components);
			this.buttonRestartSrvDisplay = new System.Windows.Forms.Button();
			this.labelInOutHelp = new System.Windows.Forms.Label();
			this.radioButtonOutputDefault = new System.Windows.Forms.RadioButton();
			this.radioButtonOutputSet = new System.Windows.Forms.RadioButton();
			this.radioButtonOutputSource = new System.Windows.Forms.RadioButton();
			this.groupBoxOutputLocation = new System.Windows.Forms.GroupBox();
			this.labelExcludePaths = new System.Windows.Forms.Label();
			this.labelIntervals = new System.Windows.Forms.Label();
			this.buttonIntervalEdit = new System.Windows.Forms.Button();
			this.buttonIntervalAdd = new System.Windows.Forms.Button();
			this.buttonIntervalDelete = new System.Windows.Forms.Button();
			this.labelPageSetupHelp = new System.Windows.Forms.Label();
			this.labelStampHelp = new System.Windows.Forms.Label();
			this.labelFilterHelp = new System.Windows.Forms.Label();
			this.labelAdvancedHelp = new System.Windows.Forms.Label();
			this.buttonStampEdit = new System.Windows.Forms.Button();
			this.buttonStampAdd = new System.Windows.Forms.Button();
			this.buttonStampDelete = new System.Windows.Forms.Button();
			this.buttonFilterAdd = new System.Windows.Forms.Button();
			this.buttonFilterDelete = new System.Windows.Forms.Button();
			this.buttonSetEdit = new System.Windows.Forms.Button();
			this.buttonSetAdd = new System.Windows.Forms.Button();
			this.buttonSetDelete = new System.Windows.Forms.Button();
			this.labelGeneralInstructions = new System.Windows.Forms.Label();
			this.groupBoxFilenameFilters = new System.Windows.Forms.GroupBox();
			this.textBoxAllow = new System.Windows.Forms.TextBox();
			this.textBoxDeny = new System.Windows.Forms.TextBox();
			this.groupBoxSets = new System.Windows.Forms.GroupBox();
			this.groupBoxLegacy = new System.Windows.Forms.GroupBox();
			this.labelDefineSettings = new System.Windows.Forms.Label();
			this.radioButtonGlobalFilterAllow = new System.Windows.Forms.RadioButton();
			this.radioButtonGlobalFilterDeny = new System.Windows.Forms.RadioButton();
			this.radioButtonFilterAllow = new System.Windows.Forms.RadioButton();
			this.radioButtonFilterDeny = new System.Windows.Forms.RadioButton();
			this.buttonGlobalFilterDelete = new System.Windows.Forms.Button();
			this.buttonGlobalFilterAdd = new System.Windows.Forms.Button();
			this.buttonExcludeEdit = new System.Windows.Forms.Button();
			this.buttonExcludeAdd = new System.Windows.Forms.Button();
			this.buttonExcludeDelete = new System.Windows.Forms.Button();
			this.buttonCopyFolder = new System.Windows.Forms.Button();
			this.toolStripMenuItemCopyFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBoxGeneralTabComment = new System.Windows.Forms.GroupBox();
			this.groupBoxInOutComment = new System.Windows.Forms.GroupBox();
			this.groupBoxPageSetupComment = new System.Windows.Forms.GroupBox();
			this.groupBoxStampsComment = new System.Windows.Forms.GroupBox();
			this.groupBoxFiltersComment = new System.Windows.Forms.GroupBox();
			this.groupBoxAdvancedComment = new System.Windows.Forms.GroupBox();
			this.groupBoxBbLogo = new System.Windows.Forms.GroupBox();
			this.groupBoxStampsList = new System.Windows.Forms.GroupBox();
			this.labelAdvancedPowerpoint = new System.Windows.Forms.Label();
			this.labelAdvancedExcel = new System.Windows.Forms.Label();
			this.labelAdvancedWord = new System.Windows.Forms.Label();
			this.labelAdvancedSolidWorks = new System.Windows.Forms.Label();
			this.labelAdvancedAcad = new System.Windows.Forms.Label();
			this.labelAdvancedWordChoices = new System.Windows.Forms.Label();
			this.labelAdvancedExcelChoices = new System.Windows.Forms.Label();
			this.labelAdvancedPowerpointChoices = new System.Windows.Forms.Label();
			this.labelAdvancedAutocadChoices = new System.Windows.Forms.Label();
			this.labelAdvancedSolidWorksChoices = new System.Windows.Forms.Label();
			this.dataGridViewProcesses = new System.Windows.Forms.DataGridView();
			this.ColumnProcess = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPid = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnCpu = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnMemUsage = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPeakMem = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.comboBoxLayout = new System.Windows.Forms.ComboBox();
			this.buttonTaskManager = new System.Windows.Forms.Button();
			this.groupBoxTempCleanup = new System.Windows.Forms.GroupBox();
			this.labelTempCleanupAge = new System.Windows.Forms.Label();
			this.labelTempCleanupFrequency = new System.Windows.Forms.Label();
			this.numericUpDownTempCleanupAge = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownTempCleanupFrequency = new System.Windows.Forms.NumericUpDown();
			this.checkBoxTempCleanup = new System.Windows.Forms.CheckBox();
			this.tabPageConverters = new System.Windows.Forms.TabPage();
			this.groupBoxBbServices = new System.Windows.Forms.GroupBox();
			this.checkBoxBbServicePowerpoint = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServiceExcel = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServiceWord = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServiceSolidworks = new System.Windows.Forms.CheckBox();
			this.numericUpDownBbServiceAcad = new System.Windows.Forms.NumericUpDown();
			this.checkBoxBbServiceAcad = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServiceDwf = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServiceImage = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServicePostscript = new System.Windows.Forms.CheckBox();
			this.checkBoxBbServiceMime = new System.Windows.Forms.CheckBox();
			this.numericUpDownBbServicePowerpoint = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServiceDwf = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServiceSolidWorks = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServiceWord = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServiceExcel = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServiceMime = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServicePs = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownBbServiceImage = new System.Windows.Forms.NumericUpDown();
			this.groupBoxConvertersTabComment = new System.Windows.Forms.GroupBox();
			this.labelConvertsTabComment = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.checkBoxKillPpt = new System.Windows.Forms.CheckBox();
			this.checkBoxKillExcel = new System.Windows.Forms.CheckBox();
			this.checkBoxKillWord = new System.Windows.Forms.CheckBox();
			this.checkBoxKillSw = new System.Windows.Forms.CheckBox();
			this.checkBoxKillAcad = new System.Windows.Forms.CheckBox();
			this.groupBoxConversionsReload = new System.Windows.Forms.GroupBox();
			this.labelReloadPpt = new System.Windows.Forms.Label();
			this.labelReloadExcel = new System.Windows.Forms.Label();
			this.labelReloadWord = new System.Windows.Forms.Label();
			this.labelReloadSw = new System.Windows.Forms.Label();
			this.labelReloadAcad = new System.Windows.Forms.Label();
			this.numericUpDownPowerpoint = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownExcel = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownWord = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSolidWorks = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAutoCAD = new System.Windows.Forms.NumericUpDown();
			this.textBoxDatabaseFolder = new System.Windows.Forms.TextBox();
			this.labelDatabaseFolder = new System.Windows.Forms.Label();
			this.buttonDatabaseBrowse = new System.Windows.Forms.Button();
			this.groupBoxNetworkPrinter = new System.Windows.Forms.GroupBox();
			this.labelNetworkPrinterPort = new System.Windows.Forms.Label();
			this.groupBoxMisc = new System.Windows.Forms.GroupBox();
			this.labelWatchedCleanupAge = new System.Windows.Forms.Label();
			this.labelWatchedCleanupFrequency = new System.Windows.Forms.Label();
			this.numericUpDownWatchedCleanupAge = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownWatchedCleanupFrequency = new System.Windows.Forms.NumericUpDown();
			this.checkBoxWatchedCleanup = new System.Windows.Forms.CheckBox();
			this.labelArchiveCleanupAge = new System.Windows.Forms.Label();
			this.labelArchiveCleanupFrequency = new System.Windows.Forms.Label();
			this.numericUpDownArchiveCleanupAge = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownArchiveCleanupFrequency = new System.Windows.Forms.NumericUpDown();
			this.checkBoxArchiveCleanup = new System.Windows.Forms.CheckBox();
			this.numericUpDownNetPrinterPort = new System.Windows.Forms.NumericUpDown();
			this.labelOutputCleanupAge = new System.Windows.Forms.Label();
			this.labelOutputCleanupFrequency = new System.Windows.Forms.Label();
			this.numericUpDownOutputCleanupAge = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownOutputCleanupFrequency = new System.Windows.Forms.NumericUpDown();
			this.checkBoxOutputCleanup = new System.Windows.Forms.CheckBox();
			this.checkBoxEnableLogging = new System.Windows.Forms.CheckBox();
			this.checkBoxDatabaseFilter = new System.Windows.Forms.CheckBox();
			this.checkBoxReconvertSameType = new System.Windows.Forms.CheckBox();
			this.comboBoxHyperlinks = new System.Windows.Forms.ComboBox();
			this.comboBoxProperties = new System.Windows.Forms.ComboBox();
			this.comboBoxBookmarks = new System.Windows.Forms.ComboBox();
			this.labelHyperlinks = new System.Windows.Forms.Label();
			this.labelProperties = new System.Windows.Forms.Label();
			this.labelBookmarks = new System.Windows.Forms.Label();
			this.comboBoxOverwriteOutput = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBoxHyperlinks = new System.Windows.Forms.CheckBox();
			this.checkBoxProperties = new System.Windows.Forms.CheckBox();
			this.checkBoxBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxLineMergeOn = new System.Windows.Forms.CheckBox();
			this.toolStripMenuItemExploreFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.SuspendLayout();
			//
			// dateTimePickerDateFilter
			//
			this.dateTimePickerDateFilter.Location = new System.Drawing.Point(8, 8);
			this.dateTimePickerDateFilter.Name = "dateTimePickerDateFilter";
			this.dateTimePickerDateFilter.ValueChanged += new System.EventHandler(this.dateTimePickerDateFilter_ValueChanged);
			this.dateTimePickerDateFilter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dateTimePickerDateFilter_MouseUp);
			//
			// comboBoxScale
			//
			this.comboBoxScale.Location = new System.Drawing.Point(8, 8);
			this.comboBoxScale.Name = "comboBoxScale";
			this.comboBoxScale.TextUpdate += new System.EventHandler(this.comboBoxScale_TextUpdate);
			this.comboBoxScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxScale_SelectedIndexChanged);
			this.comboBoxScale.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxScale_KeyDown);
			//
			// checkBoxArchive
			//
			this.checkBoxArchive.Location = new System.Drawing.Point(8, 8);
			this.checkBoxArchive.Name = "checkBoxArchive";
			this.checkBoxArchive.Text = "Archive";
			this.checkBoxArchive.AutoSize = true;
			this.checkBoxArchive.CheckedChanged += new System.EventHandler(this.checkBoxArchive_CheckedChanged);
			//
			// checkBoxRecursive
			//
			this.checkBoxRecursive.Location = new System.Drawing.Point(8, 32);
			this.checkBoxRecursive.Name = "checkBoxRecursive";
			this.checkBoxRecursive.Text = "Recursive";
			this.checkBoxRecursive.AutoSize = true;
			this.checkBoxRecursive.CheckStateChanged += new System.EventHandler(this.checkBoxRecursive_CheckStateChanged);
			//
			// checkBoxMirrored
			//
			this.checkBoxMirrored.Location = new System.Drawing.Point(8, 56);
			this.checkBoxMirrored.Name = "checkBoxMirrored";
			this.checkBoxMirrored.Text = "Mirrored";
			this.checkBoxMirrored.AutoSize = true;
			this.checkBoxMirrored.CheckStateChanged += new System.EventHandler(this.checkBoxMirrored_CheckStateChanged);
			//
			// comboBoxDpi
			//
			this.comboBoxDpi.Location = new System.Drawing.Point(8, 32);
			this.comboBoxDpi.Name = "comboBoxDpi";
			this.comboBoxDpi.TextUpdate += new System.EventHandler(this.comboBoxDpi_TextUpdate);
			this.comboBoxDpi.SelectedIndexChanged += new System.EventHandler(this.comboBoxDpi_SelectedIndexChanged);
			this.comboBoxDpi.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxDpi_KeyDown);
			//
			// textBoxOutputDirectory
			//
			this.textBoxOutputDirectory.Location = new System.Drawing.Point(8, 80);
			this.textBoxOutputDirectory.Name = "textBoxOutputDirectory";
			this.textBoxOutputDirectory.TextChanged += new System.EventHandler(this.textBoxOutputDirectory_TextChanged);
			this.textBoxOutputDirectory.DoubleClick += new System.EventHandler(this.textBoxOutputDirectory_DoubleClick);
			//
			// labelDpi
			//
			this.labelDpi.Location = new System.Drawing.Point(8, 56);
			this.labelDpi.Name = "labelDpi";
			this.labelDpi.Text = "Dpi";
			this.labelDpi.AutoSize = true;
			//
			// labelPageSize
			//
			this.labelPageSize.Location = new System.Drawing.Point(8, 80);
			this.labelPageSize.Name = "labelPageSize";
			this.labelPageSize.Text = "Page Size";
			this.labelPageSize.AutoSize = true;
			//
			// labelOrientation
			//
			this.labelOrientation.Location = new System.Drawing.Point(8, 104);
			this.labelOrientation.Name = "labelOrientation";
			this.labelOrientation.Text = "Orientation";
			this.labelOrientation.AutoSize = true;
			//
			// labelColorDepth
			//
			this.labelColorDepth.Location = new System.Drawing.Point(8, 128);
			this.labelColorDepth.Name = "labelColorDepth";
			this.labelColorDepth.Text = "Color Depth";
			this.labelColorDepth.AutoSize = true;
			//
			// labelExtension
			//
			this.labelExtension.Location = new System.Drawing.Point(8, 104);
			this.labelExtension.Name = "labelExtension";
			this.labelExtension.Text = "Extension";
			this.labelExtension.AutoSize = true;
			//
			// labelScale
			//
			this.labelScale.Location = new System.Drawing.Point(8, 152);
			this.labelScale.Name = "labelScale";
			this.labelScale.Text = "Scale";
			this.labelScale.AutoSize = true;
			//
			// labelLayout
			//
			this.labelLayout.Location = new System.Drawing.Point(8, 176);
			this.labelLayout.Name = "labelLayout";
			this.labelLayout.Text = "Layout";
			this.labelLayout.AutoSize = true;
			//
			// labelBlendmode
			//
			this.labelBlendmode.Location = new System.Drawing.Point(8, 200);
			this.labelBlendmode.Name = "labelBlendmode";
			this.labelBlendmode.Text = "Blendmode";
			this.labelBlendmode.AutoSize = true;
			//
			// labelState
			//
			this.labelState.Location = new System.Drawing.Point(8, 128);
			this.labelState.Name = "labelState";
			this.labelState.Text = "State";
			this.labelState.AutoSize = true;
			//
			// listViewInterval
			//
			this.listViewInterval.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderPeriod,
				this.columnHeaderMinute,
				this.columnHeaderHour,
				this.columnHeaderDay});
			this.listViewInterval.FullRowSelect = true;
			this.listViewInterval.HideSelection = false;
			this.listViewInterval.View = System.Windows.Forms.View.Details;
			this.listViewInterval.Location = new System.Drawing.Point(8, 152);
			this.listViewInterval.Name = "listViewInterval";
			this.listViewInterval.DoubleClick += new System.EventHandler(this.listViewInterval_DoubleClick);
			this.listViewInterval.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewInterval_PreviewKeyDown);
			this.listViewInterval.SelectedIndexChanged += new System.EventHandler(this.listViewInterval_SelectedIndexChanged);
			this.listViewInterval.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewInterval_ItemDrag);
			//
			// listViewStamps
			//
			this.listViewStamps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderStamp,
				this.columnHeaderX,
				this.columnHeaderY,
				this.columnHeaderPage,
				this.columnHeaderOpacity,
				this.columnHeaderRotation,
				this.columnHeaderBlendmode});
			this.listViewStamps.FullRowSelect = true;
			this.listViewStamps.HideSelection = false;
			this.listViewStamps.View = System.Windows.Forms.View.Details;
			this.listViewStamps.Location = new System.Drawing.Point(8, 8);
			this.listViewStamps.Name = "listViewStamps";
			this.listViewStamps.DoubleClick += new System.EventHandler(this.listViewStamps_DoubleClick);
			this.listViewStamps.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewStamps_PreviewKeyDown);
			this.listViewStamps.SelectedIndexChanged += new System.EventHandler(this.listViewStamps_SelectedIndexChanged);
			this.listViewStamps.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewStamps_ItemDrag);
			//
			// columnHeaderStamp
			//
			this.columnHeaderStamp.Text = "Stamp";
			//
			// columnHeaderX
			//
			this.columnHeaderX.Text = "X";
			//
			// columnHeaderY
			//
			this.columnHeaderY.Text = "Y";
			//
			// columnHeaderPage
			//
			this.columnHeaderPage.Text = "Page";
			//
			// columnHeaderOpacity
			//
			this.columnHeaderOpacity.Text = "Opacity";
			//
			// columnHeaderRotation
			//
			this.columnHeaderRotation.Text = "Rotation";
			//
			// columnHeaderBlendmode
			//
			this.columnHeaderBlendmode.Text = "Blendmode";
			//
			// columnHeaderPeriod
			//
			this.columnHeaderPeriod.Text = "Period";
			//
			// columnHeaderMinute
			//
			this.columnHeaderMinute.Text = "Minute";
			//
			// columnHeaderHour
			//
			this.columnHeaderHour.Text = "Hour";
			//
			// columnHeaderDay
			//
			this.columnHeaderDay.Text = "Day";
			//
			// listViewSet
			//
			this.listViewSet.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderPlugin,
				this.columnHeaderName,
				this.columnHeaderValue,
				this.columnHeaderRestore});
			this.listViewSet.FullRowSelect = true;
			this.listViewSet.HideSelection = false;
			this.listViewSet.View = System.Windows.Forms.View.Details;
			this.listViewSet.Location = new System.Drawing.Point(8, 32);
			this.listViewSet.Name = "listViewSet";
			this.listViewSet.DoubleClick += new System.EventHandler(this.listViewSet_DoubleClick);
			this.listViewSet.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewSet_PreviewKeyDown);
			this.listViewSet.SelectedIndexChanged += new System.EventHandler(this.listViewSet_SelectedIndexChanged);
			this.listViewSet.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewSet_ItemDrag);
			//
			// columnHeaderPlugin
			//
			this.columnHeaderPlugin.Text = "Plugin";
			//
			// columnHeaderName
			//
			this.columnHeaderName.Text = "Name";
			//
			// columnHeaderValue
			//
			this.columnHeaderValue.Text = "Value";
			//
			// columnHeaderRestore
			//
			this.columnHeaderRestore.Text = "Restore";
			//
			// groupBoxFilter
			//
			this.groupBoxFilter.Location = new System.Drawing.Point(8, 56);
			this.groupBoxFilter.Name = "groupBoxFilter";
			this.groupBoxFilter.Text = "Filter";
			//
			// tabControlConfig
			//
			this.tabControlConfig.Controls.Add(this.tabPageGeneral);
			this.tabControlConfig.Controls.Add(this.tabPageWatched);
			this.tabControlConfig.Controls.Add(this.tabPageProcesses);
			this.tabControlConfig.Controls.Add(this.tabPageAdvanced);
			this.tabControlConfig.Controls.Add(this.tabPageConverters);
			this.tabControlConfig.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControlConfig.Size = new System.Drawing.Size(640, 520);
			this.tabControlConfig.Name = "tabControlConfig";
			this.tabControlConfig.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlConfig_Selected);
			//
			// tabPageGeneral
			//
			this.tabPageGeneral.Controls.Add(this.buttonArchiveBrowse);
			this.tabPageGeneral.Controls.Add(this.labelArchiveFolder);
			this.tabPageGeneral.Controls.Add(this.textBoxArchiveDirectory);
			this.tabPageGeneral.Controls.Add(this.numericUpDownTimeout);
			this.tabPageGeneral.Controls.Add(this.labelTimeout);
			this.tabPageGeneral.Controls.Add(this.buttonBaseWatchedBrowse);
			this.tabPageGeneral.Controls.Add(this.labelBaseWatched);
			this.tabPageGeneral.Controls.Add(this.textBoxBaseWatched);
			this.tabPageGeneral.Controls.Add(this.groupBoxGlobalFilters);
			this.tabPageGeneral.Controls.Add(this.listViewDeny);
			this.tabPageGeneral.Controls.Add(this.groupBoxDefaultFolderLocations);
			this.tabPageGeneral.Controls.Add(this.pictureBoxBbLogo);
			this.tabPageGeneral.Controls.Add(this.textBoxGlobalAllow);
			this.tabPageGeneral.Controls.Add(this.textBoxGlobalDeny);
			this.tabPageGeneral.Controls.Add(this.listViewAllow);
			this.tabPageGeneral.Controls.Add(this.groupBoxPSeparator);
			this.tabPageGeneral.Controls.Add(this.labelGeneralInstructions);
			this.tabPageGeneral.Controls.Add(this.radioButtonGlobalFilterAllow);
			this.tabPageGeneral.Controls.Add(this.radioButtonGlobalFilterDeny);
			this.tabPageGeneral.Controls.Add(this.groupBoxGeneralTabComment);
			this.tabPageGeneral.Controls.Add(this.groupBoxBbLogo);
			this.tabPageGeneral.Controls.Add(this.groupBoxTempCleanup);
			this.tabPageGeneral.Controls.Add(this.labelTempCleanupAge);
			this.tabPageGeneral.Controls.Add(this.labelTempCleanupFrequency);
			this.tabPageGeneral.Controls.Add(this.numericUpDownTempCleanupAge);
			this.tabPageGeneral.Controls.Add(this.numericUpDownTempCleanupFrequency);
			this.tabPageGeneral.Controls.Add(this.checkBoxTempCleanup);
			this.tabPageGeneral.Controls.Add(this.numericUpDownSolidWorks);
			this.tabPageGeneral.Controls.Add(this.numericUpDownAutoCAD);
			this.tabPageGeneral.Controls.Add(this.textBoxDatabaseFolder);
			this.tabPageGeneral.Controls.Add(this.labelDatabaseFolder);
			this.tabPageGeneral.Controls.Add(this.buttonDatabaseBrowse);
			this.tabPageGeneral.Controls.Add(this.groupBoxNetworkPrinter);
			this.tabPageGeneral.Controls.Add(this.labelNetworkPrinterPort);
			this.tabPageGeneral.Controls.Add(this.groupBoxMisc);
			this.tabPageGeneral.Controls.Add(this.labelWatchedCleanupAge);
			this.tabPageGeneral.Controls.Add(this.labelWatchedCleanupFrequency);
			this.tabPageGeneral.Controls.Add(this.numericUpDownWatchedCleanupAge);
			this.tabPageGeneral.Controls.Add(this.numericUpDownWatchedCleanupFrequency);
			this.tabPageGeneral.Controls.Add(this.checkBoxWatchedCleanup);
			this.tabPageGeneral.Controls.Add(this.labelArchiveCleanupAge);
			this.tabPageGeneral.Controls.Add(this.labelArchiveCleanupFrequency);
			this.tabPageGeneral.Controls.Add(this.numericUpDownArchiveCleanupAge);
			this.tabPageGeneral.Controls.Add(this.numericUpDownArchiveCleanupFrequency);
			this.tabPageGeneral.Controls.Add(this.checkBoxArchiveCleanup);
			this.tabPageGeneral.Controls.Add(this.numericUpDownNetPrinterPort);
			this.tabPageGeneral.Controls.Add(this.checkBoxEnableLogging);
			this.tabPageGeneral.Controls.Add(this.checkBoxReconvertSameType);
			this.tabPageGeneral.Controls.Add(this.label1);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Text = "General";
			//
			// tabPageWatched
			//
			this.tabPageWatched.Controls.Add(this.labelSelectWatched);
			this.tabPageWatched.Controls.Add(this.tabControlFolderSettings);
			this.tabPageWatched.Controls.Add(this.buttonDeleteInputFolder);
			this.tabPageWatched.Controls.Add(this.buttonNewInputFolder);
			this.tabPageWatched.Controls.Add(this.treeViewFolders);
			this.tabPageWatched.Controls.Add(this.buttonCopyFolder);
			this.tabPageWatched.Name = "tabPageWatched";
			this.tabPageWatched.Text = "Watched";
			//
			// buttonApply
			//
			this.buttonApply.Location = new System.Drawing.Point(8, 8);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			//
			// buttonOK
			//
			this.buttonOK.Location = new System.Drawing.Point(8, 32);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			//
			// buttonCancel
			//
			this.buttonCancel.Location = new System.Drawing.Point(8, 56);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			//
			// labelSelectWatched
			//
			this.labelSelectWatched.Location = new System.Drawing.Point(8, 8);
			this.labelSelectWatched.Name = "labelSelectWatched";
			this.labelSelectWatched.Text = "Select Watched";
			this.labelSelectWatched.AutoSize = true;
			//
			// groupBoxInputOptions
			//
			this.groupBoxInputOptions.Location = new System.Drawing.Point(8, 176);
			this.groupBoxInputOptions.Name = "groupBoxInputOptions";
			this.groupBoxInputOptions.Text = "Input Options";
			//
			// tabControlFolderSettings
			//
			this.tabControlFolderSettings.Controls.Add(this.tabPageInputOutput);
			this.tabControlFolderSettings.Controls.Add(this.tabPageStamps);
			this.tabControlFolderSettings.Controls.Add(this.tabPagePageSetup);
			this.tabControlFolderSettings.Controls.Add(this.tabPageFilters);
			this.tabControlFolderSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlFolderSettings.Name = "tabControlFolderSettings";
			//
			// tabPageInputOutput
			//
			this.tabPageInputOutput.Controls.Add(this.checkBoxArchive);
			this.tabPageInputOutput.Controls.Add(this.checkBoxRecursive);
			this.tabPageInputOutput.Controls.Add(this.checkBoxMirrored);
			this.tabPageInputOutput.Controls.Add(this.textBoxOutputDirectory);
			this.tabPageInputOutput.Controls.Add(this.labelExtension);
			this.tabPageInputOutput.Controls.Add(this.labelState);
			this.tabPageInputOutput.Controls.Add(this.listViewInterval);
			this.tabPageInputOutput.Controls.Add(this.groupBoxInputOptions);
			this.tabPageInputOutput.Controls.Add(this.listViewExclude);
			this.tabPageInputOutput.Controls.Add(this.buttonOutputBrowse);
			this.tabPageInputOutput.Controls.Add(this.groupBoxOutputOptions);
			this.tabPageInputOutput.Controls.Add(this.buttonDefaultOutputBrowse);
			this.tabPageInputOutput.Controls.Add(this.labelDefaultOutputDir);
			this.tabPageInputOutput.Controls.Add(this.textBoxDefaultOutputDirectory);
			this.tabPageInputOutput.Controls.Add(this.checkBoxDefaultOverwrite);
			this.tabPageInputOutput.Controls.Add(this.comboBoxExtension);
			this.tabPageInputOutput.Controls.Add(this.comboBoxState);
			this.tabPageInputOutput.Controls.Add(this.labelInOutHelp);
			this.tabPageInputOutput.Controls.Add(this.radioButtonOutputDefault);
			this.tabPageInputOutput.Controls.Add(this.radioButtonOutputSource);
			this.tabPageInputOutput.Controls.Add(this.groupBoxOutputLocation);
			this.tabPageInputOutput.Controls.Add(this.labelExcludePaths);
			this.tabPageInputOutput.Controls.Add(this.labelIntervals);
			this.tabPageInputOutput.Controls.Add(this.buttonIntervalEdit);
			this.tabPageInputOutput.Controls.Add(this.buttonIntervalAdd);
			this.tabPageInputOutput.Controls.Add(this.buttonIntervalDelete);
			this.tabPageInputOutput.Controls.Add(this.buttonExcludeEdit);
			this.tabPageInputOutput.Controls.Add(this.buttonExcludeAdd);
			this.tabPageInputOutput.Controls.Add(this.buttonExcludeDelete);
			this.tabPageInputOutput.Controls.Add(this.groupBoxInOutComment);
			this.tabPageInputOutput.Controls.Add(this.labelOutputCleanupAge);
			this.tabPageInputOutput.Controls.Add(this.labelOutputCleanupFrequency);
			this.tabPageInputOutput.Controls.Add(this.numericUpDownOutputCleanupAge);
			this.tabPageInputOutput.Controls.Add(this.numericUpDownOutputCleanupFrequency);
			this.tabPageInputOutput.Controls.Add(this.checkBoxOutputCleanup);
			this.tabPageInputOutput.Controls.Add(this.comboBoxOverwriteOutput);
			this.tabPageInputOutput.Name = "tabPageInputOutput";
			this.tabPageInputOutput.Text = "Input Output";
			//
			// tabPageStamps
			//
			this.tabPageStamps.Controls.Add(this.listViewStamps);
			this.tabPageStamps.Controls.Add(this.labelStampHelp);
			this.tabPageStamps.Controls.Add(this.buttonStampEdit);
			this.tabPageStamps.Controls.Add(this.buttonStampAdd);
			this.tabPageStamps.Controls.Add(this.buttonStampDelete);
			this.tabPageStamps.Controls.Add(this.groupBoxStampsComment);
			this.tabPageStamps.Controls.Add(this.groupBoxStampsList);
			this.tabPageStamps.Name = "tabPageStamps";
			this.tabPageStamps.Text = "Stamps";
			//
			// tabPagePageSetup
			//
			this.tabPagePageSetup.Controls.Add(this.comboBoxScale);
			this.tabPagePageSetup.Controls.Add(this.comboBoxDpi);
			this.tabPagePageSetup.Controls.Add(this.labelDpi);
			this.tabPagePageSetup.Controls.Add(this.labelPageSize);
			this.tabPagePageSetup.Controls.Add(this.labelOrientation);
			this.tabPagePageSetup.Controls.Add(this.labelColorDepth);
			this.tabPagePageSetup.Controls.Add(this.labelScale);
			this.tabPagePageSetup.Controls.Add(this.labelLayout);
			this.tabPagePageSetup.Controls.Add(this.labelBlendmode);
			this.tabPagePageSetup.Controls.Add(this.groupBoxPaper);
			this.tabPagePageSetup.Controls.Add(this.groupBoxTransferOptions);
			this.tabPagePageSetup.Controls.Add(this.groupBoxPrintQuality);
			this.tabPagePageSetup.Controls.Add(this.comboBoxColorDepth);
			this.tabPagePageSetup.Controls.Add(this.comboBoxPageSize);
			this.tabPagePageSetup.Controls.Add(this.comboBoxOrientation);
			this.tabPagePageSetup.Controls.Add(this.labelPageSetupHelp);
			this.tabPagePageSetup.Controls.Add(this.groupBoxPageSetupComment);
			this.tabPagePageSetup.Controls.Add(this.comboBoxLayout);
			this.tabPagePageSetup.Controls.Add(this.comboBoxHyperlinks);
			this.tabPagePageSetup.Controls.Add(this.comboBoxProperties);
			this.tabPagePageSetup.Controls.Add(this.comboBoxBookmarks);
			this.tabPagePageSetup.Controls.Add(this.labelHyperlinks);
			this.tabPagePageSetup.Controls.Add(this.labelProperties);
			this.tabPagePageSetup.Controls.Add(this.labelBookmarks);
			this.tabPagePageSetup.Controls.Add(this.checkBoxHyperlinks);
			this.tabPagePageSetup.Controls.Add(this.checkBoxProperties);
			this.tabPagePageSetup.Controls.Add(this.checkBoxBookmarks);
			this.tabPagePageSetup.Controls.Add(this.checkBoxLineMergeOn);
			this.tabPagePageSetup.Name = "tabPagePageSetup";
			this.tabPagePageSetup.Text = "Page Setup";
			//
			// tabPageFilters
			//
			this.tabPageFilters.Controls.Add(this.dateTimePickerDateFilter);
			this.tabPageFilters.Controls.Add(this.listViewSet);
			this.tabPageFilters.Controls.Add(this.groupBoxFilter);
			this.tabPageFilters.Controls.Add(this.labelDateFilter);
			this.tabPageFilters.Controls.Add(this.listViewSubDeny);
			this.tabPageFilters.Controls.Add(this.listViewSubAllow);
			this.tabPageFilters.Controls.Add(this.radioButtonOutputSet);
			this.tabPageFilters.Controls.Add(this.labelFilterHelp);
			this.tabPageFilters.Controls.Add(this.buttonFilterAdd);
			this.tabPageFilters.Controls.Add(this.buttonFilterDelete);
			this.tabPageFilters.Controls.Add(this.buttonSetEdit);
			this.tabPageFilters.Controls.Add(this.buttonSetAdd);
			this.tabPageFilters.Controls.Add(this.buttonSetDelete);
			this.tabPageFilters.Controls.Add(this.groupBoxFilenameFilters);
			this.tabPageFilters.Controls.Add(this.textBoxAllow);
			this.tabPageFilters.Controls.Add(this.textBoxDeny);
			this.tabPageFilters.Controls.Add(this.groupBoxSets);
			this.tabPageFilters.Controls.Add(this.labelDefineSettings);
			this.tabPageFilters.Controls.Add(this.radioButtonFilterAllow);
			this.tabPageFilters.Controls.Add(this.radioButtonFilterDeny);
			this.tabPageFilters.Controls.Add(this.buttonGlobalFilterDelete);
			this.tabPageFilters.Controls.Add(this.buttonGlobalFilterAdd);
			this.tabPageFilters.Controls.Add(this.groupBoxFiltersComment);
			this.tabPageFilters.Controls.Add(this.checkBoxDatabaseFilter);
			this.tabPageFilters.Name = "tabPageFilters";
			this.tabPageFilters.Text = "Filters";
			//
			// listViewExclude
			//
			this.listViewExclude.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderExclude});
			this.listViewExclude.FullRowSelect = true;
			this.listViewExclude.HideSelection = false;
			this.listViewExclude.View = System.Windows.Forms.View.Details;
			this.listViewExclude.Location = new System.Drawing.Point(8, 200);
			this.listViewExclude.Name = "listViewExclude";
			this.listViewExclude.DoubleClick += new System.EventHandler(this.listViewExclude_DoubleClick);
			this.listViewExclude.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewExclude_PreviewKeyDown);
			this.listViewExclude.SelectedIndexChanged += new System.EventHandler(this.listViewExclude_SelectedIndexChanged);
			//
			// groupBoxPaper
			//
			this.groupBoxPaper.Location = new System.Drawing.Point(8, 224);
			this.groupBoxPaper.Name = "groupBoxPaper";
			this.groupBoxPaper.Text = "Paper";
			//
			// groupBoxTransferOptions
			//
			this.groupBoxTransferOptions.Location = new System.Drawing.Point(8, 248);
			this.groupBoxTransferOptions.Name = "groupBoxTransferOptions";
			this.groupBoxTransferOptions.Text = "Transfer Options";
			//
			// buttonOutputBrowse
			//
			this.buttonOutputBrowse.Location = new System.Drawing.Point(8, 224);
			this.buttonOutputBrowse.Name = "buttonOutputBrowse";
			this.buttonOutputBrowse.Text = "Output Browse";
			this.buttonOutputBrowse.Click += new System.EventHandler(this.buttonOutputBrowse_Click);
			//
			// groupBoxPrintQuality
			//
			this.groupBoxPrintQuality.Location = new System.Drawing.Point(8, 272);
			this.groupBoxPrintQuality.Name = "groupBoxPrintQuality";
			this.groupBoxPrintQuality.Text = "Print Quality";
			//
			// groupBoxOutputOptions
			//
			this.groupBoxOutputOptions.Location = new System.Drawing.Point(8, 248);
			this.groupBoxOutputOptions.Name = "groupBoxOutputOptions";
			this.groupBoxOutputOptions.Text = "Output Options";
			//
			// buttonDeleteInputFolder
			//
			this.buttonDeleteInputFolder.Location = new System.Drawing.Point(8, 32);
			this.buttonDeleteInputFolder.Name = "buttonDeleteInputFolder";
			this.buttonDeleteInputFolder.Text = "Delete Input Folder";
			this.buttonDeleteInputFolder.Click += new System.EventHandler(this.buttonDeleteInputFolder_Click);
			//
			// buttonNewInputFolder
			//
			this.buttonNewInputFolder.Location = new System.Drawing.Point(8, 56);
			this.buttonNewInputFolder.Name = "buttonNewInputFolder";
			this.buttonNewInputFolder.Text = "New Input Folder";
			this.buttonNewInputFolder.Click += new System.EventHandler(this.buttonNewInputFolder_Click);
			//
			// treeViewFolders
			//
			this.treeViewFolders.AllowDrop = true;
			this.treeViewFolders.ContextMenuStrip = this.contextMenuStripInputs;
			this.treeViewFolders.HideSelection = false;
			this.treeViewFolders.Location = new System.Drawing.Point(8, 80);
			this.treeViewFolders.Name = "treeViewFolders";
			this.treeViewFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFolders_AfterSelect);
			this.treeViewFolders.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeViewFolders_MouseClick);
			this.treeViewFolders.DoubleClick += new System.EventHandler(this.treeViewFolders_DoubleClick);
			this.treeViewFolders.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.treeViewFolders_PreviewKeyDown);
			this.treeViewFolders.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewFolders_DragEnter);
			this.treeViewFolders.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewFolders_DragDrop);
			//
			// tabPageProcesses
			//
			this.tabPageProcesses.Controls.Add(this.buttonStopServer);
			this.tabPageProcesses.Controls.Add(this.buttonRestartServer);
			this.tabPageProcesses.Controls.Add(this.labelProcesses);
			this.tabPageProcesses.Controls.Add(this.buttonKillProcess);
			this.tabPageProcesses.Controls.Add(this.buttonRestartSrvDisplay);
			this.tabPageProcesses.Controls.Add(this.dataGridViewProcesses);
			this.tabPageProcesses.Controls.Add(this.buttonTaskManager);
			this.tabPageProcesses.Controls.Add(this.checkBoxKillPpt);
			this.tabPageProcesses.Controls.Add(this.checkBoxKillExcel);
			this.tabPageProcesses.Controls.Add(this.checkBoxKillWord);
			this.tabPageProcesses.Controls.Add(this.checkBoxKillSw);
			this.tabPageProcesses.Controls.Add(this.checkBoxKillAcad);
			this.tabPageProcesses.Name = "tabPageProcesses";
			this.tabPageProcesses.Text = "Processes";
			//
			// folderBrowserDialogOutput
			//
			//
			// toolTipConfig
			//
			//
			// buttonDefaultOutputBrowse
			//
			this.buttonDefaultOutputBrowse.Location = new System.Drawing.Point(8, 272);
			this.buttonDefaultOutputBrowse.Name = "buttonDefaultOutputBrowse";
			this.buttonDefaultOutputBrowse.Text = "Default Output Browse";
			this.buttonDefaultOutputBrowse.Click += new System.EventHandler(this.buttonDefaultOutputBrowse_Click);
			//
			// labelDefaultOutputDir
			//
			this.labelDefaultOutputDir.Location = new System.Drawing.Point(8, 296);
			this.labelDefaultOutputDir.Name = "labelDefaultOutputDir";
			this.labelDefaultOutputDir.Text = "Default Output Dir";
			this.labelDefaultOutputDir.AutoSize = true;
			//
			// textBoxDefaultOutputDirectory
			//
			this.textBoxDefaultOutputDirectory.Location = new System.Drawing.Point(8, 320);
			this.textBoxDefaultOutputDirectory.Name = "textBoxDefaultOutputDirectory";
			this.textBoxDefaultOutputDirectory.DoubleClick += new System.EventHandler(this.textBoxDefaultOutputDirectory_DoubleClick);
			//
			// buttonArchiveBrowse
			//
			this.buttonArchiveBrowse.Location = new System.Drawing.Point(8, 8);
			this.buttonArchiveBrowse.Name = "buttonArchiveBrowse";
			this.buttonArchiveBrowse.Text = "Archive Browse";
			this.buttonArchiveBrowse.Click += new System.EventHandler(this.buttonArchiveBrowse_Click);
			//
			// labelArchiveFolder
			//
			this.labelArchiveFolder.Location = new System.Drawing.Point(8, 32);
			this.labelArchiveFolder.Name = "labelArchiveFolder";
			this.labelArchiveFolder.Text = "Archive Folder";
			this.labelArchiveFolder.AutoSize = true;
			//
			// textBoxArchiveDirectory
			//
			this.textBoxArchiveDirectory.Location = new System.Drawing.Point(8, 56);
			this.textBoxArchiveDirectory.Name = "textBoxArchiveDirectory";
			this.textBoxArchiveDirectory.DoubleClick += new System.EventHandler(this.textBoxArchiveDirectory_DoubleClick);
			//
			// checkBoxDefaultOverwrite
			//
			this.checkBoxDefaultOverwrite.Location = new System.Drawing.Point(8, 344);
			this.checkBoxDefaultOverwrite.Name = "checkBoxDefaultOverwrite";
			this.checkBoxDefaultOverwrite.Text = "Default Overwrite";
			this.checkBoxDefaultOverwrite.AutoSize = true;
			//
			// numericUpDownTimeout
			//
			this.numericUpDownTimeout.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownTimeout.Location = new System.Drawing.Point(8, 80);
			this.numericUpDownTimeout.Name = "numericUpDownTimeout";
			//
			// labelTimeout
			//
			this.labelTimeout.Location = new System.Drawing.Point(8, 104);
			this.labelTimeout.Name = "labelTimeout";
			this.labelTimeout.Text = "Timeout";
			this.labelTimeout.AutoSize = true;
			//
			// buttonBaseWatchedBrowse
			//
			this.buttonBaseWatchedBrowse.Location = new System.Drawing.Point(8, 128);
			this.buttonBaseWatchedBrowse.Name = "buttonBaseWatchedBrowse";
			this.buttonBaseWatchedBrowse.Text = "Base Watched Browse";
			this.buttonBaseWatchedBrowse.Click += new System.EventHandler(this.buttonBaseWatchedBrowse_Click);
			//
			// labelBaseWatched
			//
			this.labelBaseWatched.Location = new System.Drawing.Point(8, 152);
			this.labelBaseWatched.Name = "labelBaseWatched";
			this.labelBaseWatched.Text = "Base Watched";
			this.labelBaseWatched.AutoSize = true;
			//
			// textBoxBaseWatched
			//
			this.textBoxBaseWatched.Location = new System.Drawing.Point(8, 176);
			this.textBoxBaseWatched.Name = "textBoxBaseWatched";
			this.textBoxBaseWatched.TextChanged += new System.EventHandler(this.textBoxBaseWatched_TextChanged);
			this.textBoxBaseWatched.DoubleClick += new System.EventHandler(this.textBoxBaseWatched_DoubleClick);
			//
			// groupBoxGlobalFilters
			//
			this.groupBoxGlobalFilters.Location = new System.Drawing.Point(8, 200);
			this.groupBoxGlobalFilters.Name = "groupBoxGlobalFilters";
			this.groupBoxGlobalFilters.Text = "Global Filters";
			//
			// listViewDeny
			//
			this.listViewDeny.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderDeny});
			this.listViewDeny.FullRowSelect = true;
			this.listViewDeny.HideSelection = false;
			this.listViewDeny.View = System.Windows.Forms.View.Details;
			this.listViewDeny.Location = new System.Drawing.Point(8, 224);
			this.listViewDeny.Name = "listViewDeny";
			this.listViewDeny.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewDeny_PreviewKeyDown);
			this.listViewDeny.SelectedIndexChanged += new System.EventHandler(this.listViewDeny_SelectedIndexChanged);
			//
			// groupBoxDefaultFolderLocations
			//
			this.groupBoxDefaultFolderLocations.Location = new System.Drawing.Point(8, 248);
			this.groupBoxDefaultFolderLocations.Name = "groupBoxDefaultFolderLocations";
			this.groupBoxDefaultFolderLocations.Text = "Default Folder Locations";
			//
			// pictureBoxBbLogo
			//
			this.pictureBoxBbLogo.Location = new System.Drawing.Point(8, 272);
			this.pictureBoxBbLogo.Name = "pictureBoxBbLogo";
			this.pictureBoxBbLogo.Click += new System.EventHandler(this.pictureBoxBbLogo_Click);
			//
			// comboBoxExtension
			//
			this.comboBoxExtension.Location = new System.Drawing.Point(8, 368);
			this.comboBoxExtension.Name = "comboBoxExtension";
			this.comboBoxExtension.SelectedIndexChanged += new System.EventHandler(this.comboBoxExtension_SelectedIndexChanged);
			//
			// comboBoxState
			//
			this.comboBoxState.Location = new System.Drawing.Point(8, 392);
			this.comboBoxState.Name = "comboBoxState";
			this.comboBoxState.SelectedIndexChanged += new System.EventHandler(this.comboBoxState_SelectedIndexChanged);
			//
			// comboBoxBlendMode
			//
			this.comboBoxBlendMode.Location = new System.Drawing.Point(8, 8);
			this.comboBoxBlendMode.Name = "comboBoxBlendMode";
			this.comboBoxBlendMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxBlendMode_SelectedIndexChanged);
			//
			// comboBoxColorDepth
			//
			this.comboBoxColorDepth.Location = new System.Drawing.Point(8, 296);
			this.comboBoxColorDepth.Name = "comboBoxColorDepth";
			this.comboBoxColorDepth.SelectedIndexChanged += new System.EventHandler(this.comboBoxColorDepth_SelectedIndexChanged);
			//
			// comboBoxPageSize
			//
			this.comboBoxPageSize.Location = new System.Drawing.Point(8, 320);
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
			//
			// comboBoxOrientation
			//
			this.comboBoxOrientation.Location = new System.Drawing.Point(8, 344);
			this.comboBoxOrientation.Name = "comboBoxOrientation";
			this.comboBoxOrientation.SelectedIndexChanged += new System.EventHandler(this.comboBoxOrientation_SelectedIndexChanged);
			//
			// labelDateFilter
			//
			this.labelDateFilter.Location = new System.Drawing.Point(8, 80);
			this.labelDateFilter.Name = "labelDateFilter";
			this.labelDateFilter.Text = "Date Filter";
			this.labelDateFilter.AutoSize = true;
			//
			// buttonStopServer
			//
			this.buttonStopServer.Location = new System.Drawing.Point(8, 8);
			this.buttonStopServer.Name = "buttonStopServer";
			this.buttonStopServer.Text = "Stop Server";
			this.buttonStopServer.Click += new System.EventHandler(this.buttonStopServer_Click);
			//
			// buttonRestartServer
			//
			this.buttonRestartServer.Location = new System.Drawing.Point(8, 32);
			this.buttonRestartServer.Name = "buttonRestartServer";
			this.buttonRestartServer.Text = "Restart Server";
			this.buttonRestartServer.Click += new System.EventHandler(this.buttonRestartServer_Click);
			//
			// contextMenuStripInputs
			//
			this.contextMenuStripInputs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripMenuItemNew,
				this.toolStripMenuItemDelete,
				this.toolStripMenuItemRename,
				this.toolStripMenuItemCopyFolder,
				this.toolStripMenuItemExploreFolder});
			this.contextMenuStripInputs.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripInputs_Opening);
			//
			// toolStripMenuItemNew
			//
			this.toolStripMenuItemNew.Name = "toolStripMenuItemNew";
			this.toolStripMenuItemNew.Text = "New";
			this.toolStripMenuItemNew.Click += new System.EventHandler(this.toolStripMenuItemNew_Click);
			//
			// toolStripMenuItemDelete
			//
			this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
			this.toolStripMenuItemDelete.Text = "Delete";
			this.toolStripMenuItemDelete.Click += new System.EventHandler(this.toolStripMenuItemDelete_Click);
			//
			// toolStripMenuItemRename
			//
			this.toolStripMenuItemRename.Name = "toolStripMenuItemRename";
			this.toolStripMenuItemRename.Text = "Rename";
			this.toolStripMenuItemRename.Click += new System.EventHandler(this.toolStripMenuItemRename_Click);
			//
			// columnHeaderExclude
			//
			this.columnHeaderExclude.Text = "Exclude";
			//
			// columnHeaderAllowString
			//
			this.columnHeaderAllowString.Text = "Allow String";
			//
			// columnHeaderDenyString
			//
			this.columnHeaderDenyString.Text = "Deny String";
			//
			// textBoxGlobalAllow
			//
			this.textBoxGlobalAllow.Location = new System.Drawing.Point(8, 296);
			this.textBoxGlobalAllow.Name = "textBoxGlobalAllow";
			this.textBoxGlobalAllow.TextChanged += new System.EventHandler(this.textBoxGlobalAllow_TextChanged);
			this.textBoxGlobalAllow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxGlobalAllow_PreviewKeyDown);
			//
			// textBoxGlobalDeny
			//
			this.textBoxGlobalDeny.Location = new System.Drawing.Point(8, 320);
			this.textBoxGlobalDeny.Name = "textBoxGlobalDeny";
			this.textBoxGlobalDeny.TextChanged += new System.EventHandler(this.textBoxGlobalDeny_TextChanged);
			this.textBoxGlobalDeny.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxGlobalDeny_PreviewKeyDown);
			//
			// listViewAllow
			//
			this.listViewAllow.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderAllow});
			this.listViewAllow.FullRowSelect = true;
			this.listViewAllow.HideSelection = false;
			this.listViewAllow.View = System.Windows.Forms.View.Details;
			this.listViewAllow.Location = new System.Drawing.Point(8, 344);
			this.listViewAllow.Name = "listViewAllow";
			this.listViewAllow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewAllow_PreviewKeyDown);
			this.listViewAllow.SelectedIndexChanged += new System.EventHandler(this.listViewAllow_SelectedIndexChanged);
			//
			// tabPageAdvanced
			//
			this.tabPageAdvanced.Controls.Add(this.comboBoxBlendMode);
			this.tabPageAdvanced.Controls.Add(this.groupBoxChange);
			this.tabPageAdvanced.Controls.Add(this.labelDescriptionBasicService);
			this.tabPageAdvanced.Controls.Add(this.labelDescriptionAdvancedService);
			this.tabPageAdvanced.Controls.Add(this.labelDescriptionStandard);
			this.tabPageAdvanced.Controls.Add(this.radioButtonAdvancedSvc);
			this.tabPageAdvanced.Controls.Add(this.radioButtonBasicSvc);
			this.tabPageAdvanced.Controls.Add(this.radioButtonInteractive);
			this.tabPageAdvanced.Controls.Add(this.labelModeDisplay);
			this.tabPageAdvanced.Controls.Add(this.labelCurrent);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedHelp);
			this.tabPageAdvanced.Controls.Add(this.groupBoxLegacy);
			this.tabPageAdvanced.Controls.Add(this.groupBoxAdvancedComment);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedSolidWorks);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedWordChoices);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedExcelChoices);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedPowerpointChoices);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedAutocadChoices);
			this.tabPageAdvanced.Controls.Add(this.labelAdvancedSolidWorksChoices);
			this.tabPageAdvanced.Name = "tabPageAdvanced";
			this.tabPageAdvanced.Text = "Advanced";
			//
			// listViewSubDeny
			//
			this.listViewSubDeny.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderDenyString});
			this.listViewSubDeny.FullRowSelect = true;
			this.listViewSubDeny.HideSelection = false;
			this.listViewSubDeny.View = System.Windows.Forms.View.Details;
			this.listViewSubDeny.Location = new System.Drawing.Point(8, 104);
			this.listViewSubDeny.Name = "listViewSubDeny";
			this.listViewSubDeny.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewSubDeny_PreviewKeyDown);
			this.listViewSubDeny.SelectedIndexChanged += new System.EventHandler(this.listViewSubDeny_SelectedIndexChanged);
			//
			// columnHeaderDeny
			//
			this.columnHeaderDeny.Text = "Deny";
			//
			// listViewSubAllow
			//
			this.listViewSubAllow.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderAllowString});
			this.listViewSubAllow.FullRowSelect = true;
			this.listViewSubAllow.HideSelection = false;
			this.listViewSubAllow.View = System.Windows.Forms.View.Details;
			this.listViewSubAllow.Location = new System.Drawing.Point(8, 128);
			this.listViewSubAllow.Name = "listViewSubAllow";
			this.listViewSubAllow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listViewSubAllow_PreviewKeyDown);
			this.listViewSubAllow.SelectedIndexChanged += new System.EventHandler(this.listViewSubAllow_SelectedIndexChanged);
			//
			// columnHeaderAllow
			//
			this.columnHeaderAllow.Text = "Allow";
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "1";
			//
			// labelProcesses
			//
			this.labelProcesses.Location = new System.Drawing.Point(8, 56);
			this.labelProcesses.Name = "labelProcesses";
			this.labelProcesses.Text = "Processes";
			this.labelProcesses.AutoSize = true;
			//
			// groupBoxPSeparator
			//
			this.groupBoxPSeparator.Location = new System.Drawing.Point(8, 368);
			this.groupBoxPSeparator.Name = "groupBoxPSeparator";
			this.groupBoxPSeparator.Text = "PSeparator";
			//
			// groupBoxChange
			//
			this.groupBoxChange.Location = new System.Drawing.Point(8, 32);
			this.groupBoxChange.Name = "groupBoxChange";
			this.groupBoxChange.Text = "Change";
			//
			// labelDescriptionBasicService
			//
			this.labelDescriptionBasicService.Location = new System.Drawing.Point(8, 56);
			this.labelDescriptionBasicService.Name = "labelDescriptionBasicService";
			this.labelDescriptionBasicService.Text = "Description Basic Service";
			this.labelDescriptionBasicService.AutoSize = true;
			//
			// labelDescriptionAdvancedService
			//
			this.labelDescriptionAdvancedService.Location = new System.Drawing.Point(8, 80);
			this.labelDescriptionAdvancedService.Name = "labelDescriptionAdvancedService";
			this.labelDescriptionAdvancedService.Text = "Description Advanced Service";
			this.labelDescriptionAdvancedService.AutoSize = true;
			//
			// labelDescriptionStandard
			//
			this.labelDescriptionStandard.Location = new System.Drawing.Point(8, 104);
			this.labelDescriptionStandard.Name = "labelDescriptionStandard";
			this.labelDescriptionStandard.Text = "Description Standard";
			this.labelDescriptionStandard.AutoSize = true;
			//
			// radioButtonAdvancedSvc
			//
			this.radioButtonAdvancedSvc.Location = new System.Drawing.Point(8, 128);
			this.radioButtonAdvancedSvc.Name = "radioButtonAdvancedSvc";
			this.radioButtonAdvancedSvc.Text = "Advanced Svc";
			this.radioButtonAdvancedSvc.AutoSize = true;
			this.radioButtonAdvancedSvc.CheckedChanged += new System.EventHandler(this.radioButtonAdvancedSvc_CheckedChanged);
			//
			// radioButtonBasicSvc
			//
			this.radioButtonBasicSvc.Location = new System.Drawing.Point(8, 152);
			this.radioButtonBasicSvc.Name = "radioButtonBasicSvc";
			this.radioButtonBasicSvc.Text = "Basic Svc";
			this.radioButtonBasicSvc.AutoSize = true;
			this.radioButtonBasicSvc.CheckedChanged += new System.EventHandler(this.radioButtonBasicSvc_CheckedChanged);
			//
			// radioButtonInteractive
			//
			this.radioButtonInteractive.Location = new System.Drawing.Point(8, 176);
			this.radioButtonInteractive.Name = "radioButtonInteractive";
			this.radioButtonInteractive.Text = "Interactive";
			this.radioButtonInteractive.AutoSize = true;
			this.radioButtonInteractive.CheckedChanged += new System.EventHandler(this.radioButtonInteractive_CheckedChanged);
			//
			// labelModeDisplay
			//
			this.labelModeDisplay.Location = new System.Drawing.Point(8, 200);
			this.labelModeDisplay.Name = "labelModeDisplay";
			this.labelModeDisplay.Text = "Mode Display";
			this.labelModeDisplay.AutoSize = true;
			//
			// labelCurrent
			//
			this.labelCurrent.Location = new System.Drawing.Point(8, 224);
			this.labelCurrent.Name = "labelCurrent";
			this.labelCurrent.Text = "Current";
			this.labelCurrent.AutoSize = true;
			//
			// buttonKillProcess
			//
			this.buttonKillProcess.Location = new System.Drawing.Point(8, 80);
			this.buttonKillProcess.Name = "buttonKillProcess";
			this.buttonKillProcess.Text = "Kill Process";
			this.buttonKillProcess.Click += new System.EventHandler(this.buttonKillProcess_Click);
			//
			// timerProcessRefresh
			//
			this.timerProcessRefresh.Tick += new System.EventHandler(this.timerProcessRefresh_Tick);
			//
			// buttonRestartSrvDisplay
			//
			this.buttonRestartSrvDisplay.Location = new System.Drawing.Point(8, 104);
			this.buttonRestartSrvDisplay.Name = "buttonRestartSrvDisplay";
			this.buttonRestartSrvDisplay.Text = "Restart Srv Display";
			this.buttonRestartSrvDisplay.Click += new System.EventHandler(this.buttonRestartSrvDisplay_Click);
			//
			// labelInOutHelp
			//
			this.labelInOutHelp.Location = new System.Drawing.Point(8, 416);
			this.labelInOutHelp.Name = "labelInOutHelp";
			this.labelInOutHelp.Text = "In Out Help";
			this.labelInOutHelp.AutoSize = true;
			//
			// radioButtonOutputDefault
			//
			this.radioButtonOutputDefault.Location = new System.Drawing.Point(8, 440);
			this.radioButtonOutputDefault.Name = "radioButtonOutputDefault";
			this.radioButtonOutputDefault.Text = "Output Default";
			this.radioButtonOutputDefault.AutoSize = true;
			this.radioButtonOutputDefault.CheckedChanged += new System.EventHandler(this.radioButtonOutputDefault_CheckedChanged);
			//
			// radioButtonOutputSet
			//
			this.radioButtonOutputSet.Location = new System.Drawing.Point(8, 152);
			this.radioButtonOutputSet.Name = "radioButtonOutputSet";
			this.radioButtonOutputSet.Text = "Output Set";
			this.radioButtonOutputSet.AutoSize = true;
			this.radioButtonOutputSet.CheckedChanged += new System.EventHandler(this.radioButtonOutputSet_CheckedChanged);
			//
			// radioButtonOutputSource
			//
			this.radioButtonOutputSource.Location = new System.Drawing.Point(8, 464);
			this.radioButtonOutputSource.Name = "radioButtonOutputSource";
			this.radioButtonOutputSource.Text = "Output Source";
			this.radioButtonOutputSource.AutoSize = true;
			this.radioButtonOutputSource.CheckedChanged += new System.EventHandler(this.radioButtonOutputSource_CheckedChanged);
			//
			// groupBoxOutputLocation
			//
			this.groupBoxOutputLocation.Location = new System.Drawing.Point(168, 8);
			this.groupBoxOutputLocation.Name = "groupBoxOutputLocation";
			this.groupBoxOutputLocation.Text = "Output Location";
			//
			// labelExcludePaths
			//
			this.labelExcludePaths.Location = new System.Drawing.Point(168, 32);
			this.labelExcludePaths.Name = "labelExcludePaths";
			this.labelExcludePaths.Text = "Exclude Paths";
			this.labelExcludePaths.AutoSize = true;
			//
			// labelIntervals
			//
			this.labelIntervals.Location = new System.Drawing.Point(168, 56);
			this.labelIntervals.Name = "labelIntervals";
			this.labelIntervals.Text = "Intervals";
			this.labelIntervals.AutoSize = true;
			//
			// buttonIntervalEdit
			//
			this.buttonIntervalEdit.Location = new System.Drawing.Point(168, 80);
			this.buttonIntervalEdit.Name = "buttonIntervalEdit";
			this.buttonIntervalEdit.Text = "Interval Edit";
			this.buttonIntervalEdit.Click += new System.EventHandler(this.buttonIntervalEdit_Click);
			//
			// buttonIntervalAdd
			//
			this.buttonIntervalAdd.Location = new System.Drawing.Point(168, 104);
			this.buttonIntervalAdd.Name = "buttonIntervalAdd";
			this.buttonIntervalAdd.Text = "Interval Add";
			this.buttonIntervalAdd.Click += new System.EventHandler(this.buttonIntervalAdd_Click);
			//
			// buttonIntervalDelete
			//
			this.buttonIntervalDelete.Location = new System.Drawing.Point(168, 128);
			this.buttonIntervalDelete.Name = "buttonIntervalDelete";
			this.buttonIntervalDelete.Text = "Interval Delete";
			this.buttonIntervalDelete.Click += new System.EventHandler(this.buttonIntervalDelete_Click);
			//
			// labelPageSetupHelp
			//
			this.labelPageSetupHelp.Location = new System.Drawing.Point(8, 368);
			this.labelPageSetupHelp.Name = "labelPageSetupHelp";
			this.labelPageSetupHelp.Text = "Page Setup Help";
			this.labelPageSetupHelp.AutoSize = true;
			//
			// labelStampHelp
			//
			this.labelStampHelp.Location = new System.Drawing.Point(8, 32);
			this.labelStampHelp.Name = "labelStampHelp";
			this.labelStampHelp.Text = "Stamp Help";
			this.labelStampHelp.AutoSize = true;
			//
			// labelFilterHelp
			//
			this.labelFilterHelp.Location = new System.Drawing.Point(8, 176);
			this.labelFilterHelp.Name = "labelFilterHelp";
			this.labelFilterHelp.Text = "Filter Help";
			this.labelFilterHelp.AutoSize = true;
			//
			// labelAdvancedHelp
			//
			this.labelAdvancedHelp.Location = new System.Drawing.Point(8, 248);
			this.labelAdvancedHelp.Name = "labelAdvancedHelp";
			this.labelAdvancedHelp.Text = "Advanced Help";
			this.labelAdvancedHelp.AutoSize = true;
			//
			// buttonStampEdit
			//
			this.buttonStampEdit.Location = new System.Drawing.Point(8, 56);
			this.buttonStampEdit.Name = "buttonStampEdit";
			this.buttonStampEdit.Text = "Stamp Edit";
			this.buttonStampEdit.Click += new System.EventHandler(this.buttonStampEdit_Click);
			//
			// buttonStampAdd
			//
			this.buttonStampAdd.Location = new System.Drawing.Point(8, 80);
			this.buttonStampAdd.Name = "buttonStampAdd";
			this.buttonStampAdd.Text = "Stamp Add";
			this.buttonStampAdd.Click += new System.EventHandler(this.buttonStampAdd_Click);
			//
			// buttonStampDelete
			//
			this.buttonStampDelete.Location = new System.Drawing.Point(8, 104);
			this.buttonStampDelete.Name = "buttonStampDelete";
			this.buttonStampDelete.Text = "Stamp Delete";
			this.buttonStampDelete.Click += new System.EventHandler(this.buttonStampDelete_Click);
			//
			// buttonFilterAdd
			//
			this.buttonFilterAdd.Location = new System.Drawing.Point(8, 200);
			this.buttonFilterAdd.Name = "buttonFilterAdd";
			this.buttonFilterAdd.Text = "Filter Add";
			this.buttonFilterAdd.Click += new System.EventHandler(this.buttonFilterAdd_Click);
			//
			// buttonFilterDelete
			//
			this.buttonFilterDelete.Location = new System.Drawing.Point(8, 224);
			this.buttonFilterDelete.Name = "buttonFilterDelete";
			this.buttonFilterDelete.Text = "Filter Delete";
			this.buttonFilterDelete.Click += new System.EventHandler(this.buttonFilterDelete_Click);
			//
			// buttonSetEdit
			//
			this.buttonSetEdit.Location = new System.Drawing.Point(8, 248);
			this.buttonSetEdit.Name = "buttonSetEdit";
			this.buttonSetEdit.Text = "Set Edit";
			this.buttonSetEdit.Click += new System.EventHandler(this.buttonSetEdit_Click);
			//
			// buttonSetAdd
			//
			this.buttonSetAdd.Location = new System.Drawing.Point(8, 272);
			this.buttonSetAdd.Name = "buttonSetAdd";
			this.buttonSetAdd.Text = "Set Add";
			this.buttonSetAdd.Click += new System.EventHandler(this.buttonSetAdd_Click);
			//
			// buttonSetDelete
			//
			this.buttonSetDelete.Location = new System.Drawing.Point(8, 296);
			this.buttonSetDelete.Name = "buttonSetDelete";
			this.buttonSetDelete.Text = "Set Delete";
			this.buttonSetDelete.Click += new System.EventHandler(this.buttonSetDelete_Click);
			//
			// labelGeneralInstructions
			//
			this.labelGeneralInstructions.Location = new System.Drawing.Point(8, 392);
			this.labelGeneralInstructions.Name = "labelGeneralInstructions";
			this.labelGeneralInstructions.Text = "General Instructions";
			this.labelGeneralInstructions.AutoSize = true;
			this.labelGeneralInstructions.DoubleClick += new System.EventHandler(this.labelGeneralInstructions_DoubleClick);
			//
			// groupBoxFilenameFilters
			//
			this.groupBoxFilenameFilters.Location = new System.Drawing.Point(8, 320);
			this.groupBoxFilenameFilters.Name = "groupBoxFilenameFilters";
			this.groupBoxFilenameFilters.Text = "Filename Filters";
			//
			// textBoxAllow
			//
			this.textBoxAllow.Location = new System.Drawing.Point(8, 344);
			this.textBoxAllow.Name = "textBoxAllow";
			this.textBoxAllow.TextChanged += new System.EventHandler(this.textBoxAllow_TextChanged);
			this.textBoxAllow.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxAllow_PreviewKeyDown);
			//
			// textBoxDeny
			//
			this.textBoxDeny.Location = new System.Drawing.Point(8, 368);
			this.textBoxDeny.Name = "textBoxDeny";
			this.textBoxDeny.TextChanged += new System.EventHandler(this.textBoxDeny_TextChanged);
			this.textBoxDeny.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxDeny_PreviewKeyDown);
			//
			// groupBoxSets
			//
			this.groupBoxSets.Location = new System.Drawing.Point(8, 392);
			this.groupBoxSets.Name = "groupBoxSets";
			this.groupBoxSets.Text = "Sets";
			//
			// groupBoxLegacy
			//
			this.groupBoxLegacy.Location = new System.Drawing.Point(8, 272);
			this.groupBoxLegacy.Name = "groupBoxLegacy";
			this.groupBoxLegacy.Text = "Legacy";
			//
			// labelDefineSettings
			//
			this.labelDefineSettings.Location = new System.Drawing.Point(8, 416);
			this.labelDefineSettings.Name = "labelDefineSettings";
			this.labelDefineSettings.Text = "Define Settings";
			this.labelDefineSettings.AutoSize = true;
			//
			// radioButtonGlobalFilterAllow
			//
			this.radioButtonGlobalFilterAllow.Location = new System.Drawing.Point(8, 416);
			this.radioButtonGlobalFilterAllow.Name = "radioButtonGlobalFilterAllow";
			this.radioButtonGlobalFilterAllow.Text = "Global Filter Allow";
			this.radioButtonGlobalFilterAllow.AutoSize = true;
			this.radioButtonGlobalFilterAllow.CheckedChanged += new System.EventHandler(this.radioButtonGlobalFilterAllow_CheckedChanged);
			//
			// radioButtonGlobalFilterDeny
			//
			this.radioButtonGlobalFilterDeny.Location = new System.Drawing.Point(8, 440);
			this.radioButtonGlobalFilterDeny.Name = "radioButtonGlobalFilterDeny";
			this.radioButtonGlobalFilterDeny.Text = "Global Filter Deny";
			this.radioButtonGlobalFilterDeny.AutoSize = true;
			this.radioButtonGlobalFilterDeny.CheckedChanged += new System.EventHandler(this.radioButtonGlobalFilterDeny_CheckedChanged);
			//
			// radioButtonFilterAllow
			//
			this.radioButtonFilterAllow.Location = new System.Drawing.Point(8, 440);
			this.radioButtonFilterAllow.Name = "radioButtonFilterAllow";
			this.radioButtonFilterAllow.Text = "Filter Allow";
			this.radioButtonFilterAllow.AutoSize = true;
			this.radioButtonFilterAllow.CheckedChanged += new System.EventHandler(this.radioButtonFilterAllow_CheckedChanged);
			//
			// radioButtonFilterDeny
			//
			this.radioButtonFilterDeny.Location = new System.Drawing.Point(8, 464);
			this.radioButtonFilterDeny.Name = "radioButtonFilterDeny";
			this.radioButtonFilterDeny.Text = "Filter Deny";
			this.radioButtonFilterDeny.AutoSize = true;
			this.radioButtonFilterDeny.CheckedChanged += new System.EventHandler(this.radioButtonFilterDeny_CheckedChanged);
			//
			// buttonGlobalFilterDelete
			//
			this.buttonGlobalFilterDelete.Location = new System.Drawing.Point(168, 8);
			this.buttonGlobalFilterDelete.Name = "buttonGlobalFilterDelete";
			this.buttonGlobalFilterDelete.Text = "Global Filter Delete";
			this.buttonGlobalFilterDelete.Click += new System.EventHandler(this.buttonGlobalFilterDelete_Click);
			//
			// buttonGlobalFilterAdd
			//
			this.buttonGlobalFilterAdd.Location = new System.Drawing.Point(168, 32);
			this.buttonGlobalFilterAdd.Name = "buttonGlobalFilterAdd";
			this.buttonGlobalFilterAdd.Text = "Global Filter Add";
			this.buttonGlobalFilterAdd.Click += new System.EventHandler(this.buttonGlobalFilterAdd_Click);
			//
			// buttonExcludeEdit
			//
			this.buttonExcludeEdit.Location = new System.Drawing.Point(168, 152);
			this.buttonExcludeEdit.Name = "buttonExcludeEdit";
			this.buttonExcludeEdit.Text = "Exclude Edit";
			this.buttonExcludeEdit.Click += new System.EventHandler(this.buttonExcludeEdit_Click);
			//
			// buttonExcludeAdd
			//
			this.buttonExcludeAdd.Location = new System.Drawing.Point(168, 176);
			this.buttonExcludeAdd.Name = "buttonExcludeAdd";
			this.buttonExcludeAdd.Text = "Exclude Add";
			this.buttonExcludeAdd.Click += new System.EventHandler(this.buttonExcludeAdd_Click);
			//
			// buttonExcludeDelete
			//
			this.buttonExcludeDelete.Location = new System.Drawing.Point(168, 200);
			this.buttonExcludeDelete.Name = "buttonExcludeDelete";
			this.buttonExcludeDelete.Text = "Exclude Delete";
			this.buttonExcludeDelete.Click += new System.EventHandler(this.buttonExcludeDelete_Click);
			//
			// buttonCopyFolder
			//
			this.buttonCopyFolder.Location = new System.Drawing.Point(8, 104);
			this.buttonCopyFolder.Name = "buttonCopyFolder";
			this.buttonCopyFolder.Text = "Copy Folder";
			this.buttonCopyFolder.Click += new System.EventHandler(this.buttonCopyFolder_Click);
			//
			// toolStripMenuItemCopyFolder
			//
			this.toolStripMenuItemCopyFolder.Name = "toolStripMenuItemCopyFolder";
			this.toolStripMenuItemCopyFolder.Text = "Copy Folder";
			this.toolStripMenuItemCopyFolder.Click += new System.EventHandler(this.toolStripMenuItemCopyFolder_Click);
			//
			// groupBoxGeneralTabComment
			//
			this.groupBoxGeneralTabComment.Location = new System.Drawing.Point(8, 464);
			this.groupBoxGeneralTabComment.Name = "groupBoxGeneralTabComment";
			this.groupBoxGeneralTabComment.Text = "General Tab Comment";
			//
			// groupBoxInOutComment
			//
			this.groupBoxInOutComment.Location = new System.Drawing.Point(168, 224);
			this.groupBoxInOutComment.Name = "groupBoxInOutComment";
			this.groupBoxInOutComment.Text = "In Out Comment";
			//
			// groupBoxPageSetupComment
			//
			this.groupBoxPageSetupComment.Location = new System.Drawing.Point(8, 392);
			this.groupBoxPageSetupComment.Name = "groupBoxPageSetupComment";
			this.groupBoxPageSetupComment.Text = "Page Setup Comment";
			//
			// groupBoxStampsComment
			//
			this.groupBoxStampsComment.Location = new System.Drawing.Point(8, 128);
			this.groupBoxStampsComment.Name = "groupBoxStampsComment";
			this.groupBoxStampsComment.Text = "Stamps Comment";
			//
			// groupBoxFiltersComment
			//
			this.groupBoxFiltersComment.Location = new System.Drawing.Point(168, 56);
			this.groupBoxFiltersComment.Name = "groupBoxFiltersComment";
			this.groupBoxFiltersComment.Text = "Filters Comment";
			//
			// groupBoxAdvancedComment
			//
			this.groupBoxAdvancedComment.Location = new System.Drawing.Point(8, 296);
			this.groupBoxAdvancedComment.Name = "groupBoxAdvancedComment";
			this.groupBoxAdvancedComment.Text = "Advanced Comment";
			//
			// groupBoxBbLogo
			//
			this.groupBoxBbLogo.Location = new System.Drawing.Point(168, 8);
			this.groupBoxBbLogo.Name = "groupBoxBbLogo";
			this.groupBoxBbLogo.Text = "Bb Logo";
			//
			// groupBoxStampsList
			//
			this.groupBoxStampsList.Location = new System.Drawing.Point(8, 152);
			this.groupBoxStampsList.Name = "groupBoxStampsList";
			this.groupBoxStampsList.Text = "Stamps List";
			//
			// labelAdvancedPowerpoint
			//
			this.labelAdvancedPowerpoint.Location = new System.Drawing.Point(8, 8);
			this.labelAdvancedPowerpoint.Name = "labelAdvancedPowerpoint";
			this.labelAdvancedPowerpoint.Text = "Advanced Powerpoint";
			this.labelAdvancedPowerpoint.AutoSize = true;
			//
			// labelAdvancedExcel
			//
			this.labelAdvancedExcel.Location = new System.Drawing.Point(8, 32);
			this.labelAdvancedExcel.Name = "labelAdvancedExcel";
			this.labelAdvancedExcel.Text = "Advanced Excel";
			this.labelAdvancedExcel.AutoSize = true;
			//
			// labelAdvancedWord
			//
			this.labelAdvancedWord.Location = new System.Drawing.Point(8, 56);
			this.labelAdvancedWord.Name = "labelAdvancedWord";
			this.labelAdvancedWord.Text = "Advanced Word";
			this.labelAdvancedWord.AutoSize = true;
			//
			// labelAdvancedSolidWorks
			//
			this.labelAdvancedSolidWorks.Location = new System.Drawing.Point(8, 320);
			this.labelAdvancedSolidWorks.Name = "labelAdvancedSolidWorks";
			this.labelAdvancedSolidWorks.Text = "Advanced Solid Works";
			this.labelAdvancedSolidWorks.AutoSize = true;
			//
			// labelAdvancedAcad
			//
			this.labelAdvancedAcad.Location = new System.Drawing.Point(8, 80);
			this.labelAdvancedAcad.Name = "labelAdvancedAcad";
			this.labelAdvancedAcad.Text = "Advanced Acad";
			this.labelAdvancedAcad.AutoSize = true;
			//
			// labelAdvancedWordChoices
			//
			this.labelAdvancedWordChoices.Location = new System.Drawing.Point(8, 344);
			this.labelAdvancedWordChoices.Name = "labelAdvancedWordChoices";
			this.labelAdvancedWordChoices.Text = "Advanced Word Choices";
			this.labelAdvancedWordChoices.AutoSize = true;
			//
			// labelAdvancedExcelChoices
			//
			this.labelAdvancedExcelChoices.Location = new System.Drawing.Point(8, 368);
			this.labelAdvancedExcelChoices.Name = "labelAdvancedExcelChoices";
			this.labelAdvancedExcelChoices.Text = "Advanced Excel Choices";
			this.labelAdvancedExcelChoices.AutoSize = true;
			//
			// labelAdvancedPowerpointChoices
			//
			this.labelAdvancedPowerpointChoices.Location = new System.Drawing.Point(8, 392);
			this.labelAdvancedPowerpointChoices.Name = "labelAdvancedPowerpointChoices";
			this.labelAdvancedPowerpointChoices.Text = "Advanced Powerpoint Choices";
			this.labelAdvancedPowerpointChoices.AutoSize = true;
			//
			// labelAdvancedAutocadChoices
			//
			this.labelAdvancedAutocadChoices.Location = new System.Drawing.Point(8, 416);
			this.labelAdvancedAutocadChoices.Name = "labelAdvancedAutocadChoices";
			this.labelAdvancedAutocadChoices.Text = "Advanced Autocad Choices";
			this.labelAdvancedAutocadChoices.AutoSize = true;
			//
			// labelAdvancedSolidWorksChoices
			//
			this.labelAdvancedSolidWorksChoices.Location = new System.Drawing.Point(8, 440);
			this.labelAdvancedSolidWorksChoices.Name = "labelAdvancedSolidWorksChoices";
			this.labelAdvancedSolidWorksChoices.Text = "Advanced Solid Works Choices";
			this.labelAdvancedSolidWorksChoices.AutoSize = true;
			//
			// dataGridViewProcesses
			//
			this.dataGridViewProcesses.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.ColumnProcess,
				this.ColumnPid,
				this.ColumnCpu,
				this.ColumnMemUsage,
				this.ColumnPeakMem,
				this.ColumnUserName});
			this.dataGridViewProcesses.AllowUserToAddRows = false;
			this.dataGridViewProcesses.ReadOnly = true;
			this.dataGridViewProcesses.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewProcesses.Location = new System.Drawing.Point(8, 128);
			this.dataGridViewProcesses.Name = "dataGridViewProcesses";
			this.dataGridViewProcesses.SelectionChanged += new System.EventHandler(this.dataGridViewProcesses_SelectionChanged);
			//
			// ColumnProcess
			//
			this.ColumnProcess.HeaderText = "Process";
			this.ColumnProcess.Name = "ColumnProcess";
			//
			// ColumnPid
			//
			this.ColumnPid.HeaderText = "Pid";
			this.ColumnPid.Name = "ColumnPid";
			//
			// ColumnCpu
			//
			this.ColumnCpu.HeaderText = "Cpu";
			this.ColumnCpu.Name = "ColumnCpu";
			//
			// ColumnMemUsage
			//
			this.ColumnMemUsage.HeaderText = "Mem Usage";
			this.ColumnMemUsage.Name = "ColumnMemUsage";
			//
			// ColumnPeakMem
			//
			this.ColumnPeakMem.HeaderText = "Peak Mem";
			this.ColumnPeakMem.Name = "ColumnPeakMem";
			//
			// ColumnUserName
			//
			this.ColumnUserName.HeaderText = "User Name";
			this.ColumnUserName.Name = "ColumnUserName";
			//
			// comboBoxLayout
			//
			this.comboBoxLayout.Location = new System.Drawing.Point(8, 416);
			this.comboBoxLayout.Name = "comboBoxLayout";
			this.comboBoxLayout.SelectedIndexChanged += new System.EventHandler(this.comboBoxLayout_SelectedIndexChanged);
			this.comboBoxLayout.TextUpdate += new System.EventHandler(this.comboBoxLayout_TextUpdate);
			//
			// buttonTaskManager
			//
			this.buttonTaskManager.Location = new System.Drawing.Point(8, 152);
			this.buttonTaskManager.Name = "buttonTaskManager";
			this.buttonTaskManager.Text = "Task Manager";
			this.buttonTaskManager.Click += new System.EventHandler(this.buttonTaskManager_Click);
			//
			// groupBoxTempCleanup
			//
			this.groupBoxTempCleanup.Location = new System.Drawing.Point(168, 32);
			this.groupBoxTempCleanup.Name = "groupBoxTempCleanup";
			this.groupBoxTempCleanup.Text = "Temp Cleanup";
			//
			// labelTempCleanupAge
			//
			this.labelTempCleanupAge.Location = new System.Drawing.Point(168, 56);
			this.labelTempCleanupAge.Name = "labelTempCleanupAge";
			this.labelTempCleanupAge.Text = "Temp Cleanup Age";
			this.labelTempCleanupAge.AutoSize = true;
			//
			// labelTempCleanupFrequency
			//
			this.labelTempCleanupFrequency.Location = new System.Drawing.Point(168, 80);
			this.labelTempCleanupFrequency.Name = "labelTempCleanupFrequency";
			this.labelTempCleanupFrequency.Text = "Temp Cleanup Frequency";
			this.labelTempCleanupFrequency.AutoSize = true;
			//
			// numericUpDownTempCleanupAge
			//
			this.numericUpDownTempCleanupAge.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownTempCleanupAge.Location = new System.Drawing.Point(168, 104);
			this.numericUpDownTempCleanupAge.Name = "numericUpDownTempCleanupAge";
			//
			// numericUpDownTempCleanupFrequency
			//
			this.numericUpDownTempCleanupFrequency.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownTempCleanupFrequency.Location = new System.Drawing.Point(168, 128);
			this.numericUpDownTempCleanupFrequency.Name = "numericUpDownTempCleanupFrequency";
			//
			// checkBoxTempCleanup
			//
			this.checkBoxTempCleanup.Location = new System.Drawing.Point(168, 152);
			this.checkBoxTempCleanup.Name = "checkBoxTempCleanup";
			this.checkBoxTempCleanup.Text = "Temp Cleanup";
			this.checkBoxTempCleanup.AutoSize = true;
			this.checkBoxTempCleanup.CheckedChanged += new System.EventHandler(this.checkBoxTempCleanup_CheckedChanged);
			//
			// tabPageConverters
			//
			this.tabPageConverters.Controls.Add(this.labelAdvancedPowerpoint);
			this.tabPageConverters.Controls.Add(this.labelAdvancedExcel);
			this.tabPageConverters.Controls.Add(this.labelAdvancedWord);
			this.tabPageConverters.Controls.Add(this.labelAdvancedAcad);
			this.tabPageConverters.Controls.Add(this.groupBoxBbServices);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServicePowerpoint);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceExcel);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceWord);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceSolidworks);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceAcad);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceAcad);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceDwf);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceImage);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServicePostscript);
			this.tabPageConverters.Controls.Add(this.checkBoxBbServiceMime);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServicePowerpoint);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceDwf);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceSolidWorks);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceWord);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceExcel);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceMime);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServicePs);
			this.tabPageConverters.Controls.Add(this.numericUpDownBbServiceImage);
			this.tabPageConverters.Controls.Add(this.groupBoxConvertersTabComment);
			this.tabPageConverters.Controls.Add(this.labelConvertsTabComment);
			this.tabPageConverters.Controls.Add(this.groupBox2);
			this.tabPageConverters.Controls.Add(this.groupBoxConversionsReload);
			this.tabPageConverters.Controls.Add(this.labelReloadPpt);
			this.tabPageConverters.Controls.Add(this.labelReloadExcel);
			this.tabPageConverters.Controls.Add(this.labelReloadWord);
			this.tabPageConverters.Controls.Add(this.labelReloadSw);
			this.tabPageConverters.Controls.Add(this.labelReloadAcad);
			this.tabPageConverters.Controls.Add(this.numericUpDownPowerpoint);
			this.tabPageConverters.Controls.Add(this.numericUpDownExcel);
			this.tabPageConverters.Controls.Add(this.numericUpDownWord);
			this.tabPageConverters.Name = "tabPageConverters";
			this.tabPageConverters.Text = "Converters";
			//
			// groupBoxBbServices
			//
			this.groupBoxBbServices.Location = new System.Drawing.Point(8, 104);
			this.groupBoxBbServices.Name = "groupBoxBbServices";
			this.groupBoxBbServices.Text = "Bb Services";
			//
			// checkBoxBbServicePowerpoint
			//
			this.checkBoxBbServicePowerpoint.Location = new System.Drawing.Point(8, 128);
			this.checkBoxBbServicePowerpoint.Name = "checkBoxBbServicePowerpoint";
			this.checkBoxBbServicePowerpoint.Text = "Bb Service Powerpoint";
			this.checkBoxBbServicePowerpoint.AutoSize = true;
			this.checkBoxBbServicePowerpoint.CheckedChanged += new System.EventHandler(this.checkBoxBbServicePowerpoint_CheckedChanged);
			//
			// checkBoxBbServiceExcel
			//
			this.checkBoxBbServiceExcel.Location = new System.Drawing.Point(8, 152);
			this.checkBoxBbServiceExcel.Name = "checkBoxBbServiceExcel";
			this.checkBoxBbServiceExcel.Text = "Bb Service Excel";
			this.checkBoxBbServiceExcel.AutoSize = true;
			this.checkBoxBbServiceExcel.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceExcel_CheckedChanged);
			//
			// checkBoxBbServiceWord
			//
			this.checkBoxBbServiceWord.Location = new System.Drawing.Point(8, 176);
			this.checkBoxBbServiceWord.Name = "checkBoxBbServiceWord";
			this.checkBoxBbServiceWord.Text = "Bb Service Word";
			this.checkBoxBbServiceWord.AutoSize = true;
			this.checkBoxBbServiceWord.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceWord_CheckedChanged);
			//
			// checkBoxBbServiceSolidworks
			//
			this.checkBoxBbServiceSolidworks.Location = new System.Drawing.Point(8, 200);
			this.checkBoxBbServiceSolidworks.Name = "checkBoxBbServiceSolidworks";
			this.checkBoxBbServiceSolidworks.Text = "Bb Service Solidworks";
			this.checkBoxBbServiceSolidworks.AutoSize = true;
			this.checkBoxBbServiceSolidworks.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceSolidworks_CheckedChanged);
			//
			// numericUpDownBbServiceAcad
			//
			this.numericUpDownBbServiceAcad.Location = new System.Drawing.Point(8, 224);
			this.numericUpDownBbServiceAcad.Name = "numericUpDownBbServiceAcad";
			this.numericUpDownBbServiceAcad.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceAcad_ValueChanged);
			//
			// checkBoxBbServiceAcad
			//
			this.checkBoxBbServiceAcad.Location = new System.Drawing.Point(8, 248);
			this.checkBoxBbServiceAcad.Name = "checkBoxBbServiceAcad";
			this.checkBoxBbServiceAcad.Text = "Bb Service Acad";
			this.checkBoxBbServiceAcad.AutoSize = true;
			this.checkBoxBbServiceAcad.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceAcad_CheckedChanged);
			//
			// checkBoxBbServiceDwf
			//
			this.checkBoxBbServiceDwf.Location = new System.Drawing.Point(8, 272);
			this.checkBoxBbServiceDwf.Name = "checkBoxBbServiceDwf";
			this.checkBoxBbServiceDwf.Text = "Bb Service Dwf";
			this.checkBoxBbServiceDwf.AutoSize = true;
			this.checkBoxBbServiceDwf.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceDwf_CheckedChanged);
			//
			// checkBoxBbServiceImage
			//
			this.checkBoxBbServiceImage.Location = new System.Drawing.Point(8, 296);
			this.checkBoxBbServiceImage.Name = "checkBoxBbServiceImage";
			this.checkBoxBbServiceImage.Text = "Bb Service Image";
			this.checkBoxBbServiceImage.AutoSize = true;
			this.checkBoxBbServiceImage.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceImage_CheckedChanged);
			//
			// checkBoxBbServicePostscript
			//
			this.checkBoxBbServicePostscript.Location = new System.Drawing.Point(8, 320);
			this.checkBoxBbServicePostscript.Name = "checkBoxBbServicePostscript";
			this.checkBoxBbServicePostscript.Text = "Bb Service Postscript";
			this.checkBoxBbServicePostscript.AutoSize = true;
			this.checkBoxBbServicePostscript.CheckedChanged += new System.EventHandler(this.checkBoxBbServicePostscript_CheckedChanged);
			//
			// checkBoxBbServiceMime
			//
			this.checkBoxBbServiceMime.Location = new System.Drawing.Point(8, 344);
			this.checkBoxBbServiceMime.Name = "checkBoxBbServiceMime";
			this.checkBoxBbServiceMime.Text = "Bb Service Mime";
			this.checkBoxBbServiceMime.AutoSize = true;
			this.checkBoxBbServiceMime.CheckedChanged += new System.EventHandler(this.checkBoxBbServiceMime_CheckedChanged);
			//
			// numericUpDownBbServicePowerpoint
			//
			this.numericUpDownBbServicePowerpoint.Location = new System.Drawing.Point(8, 368);
			this.numericUpDownBbServicePowerpoint.Name = "numericUpDownBbServicePowerpoint";
			this.numericUpDownBbServicePowerpoint.ValueChanged += new System.EventHandler(this.numericUpDownBbServicePowerpoint_ValueChanged);
			//
			// numericUpDownBbServiceDwf
			//
			this.numericUpDownBbServiceDwf.Location = new System.Drawing.Point(8, 392);
			this.numericUpDownBbServiceDwf.Name = "numericUpDownBbServiceDwf";
			this.numericUpDownBbServiceDwf.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceDwf_ValueChanged);
			//
			// numericUpDownBbServiceSolidWorks
			//
			this.numericUpDownBbServiceSolidWorks.Location = new System.Drawing.Point(8, 416);
			this.numericUpDownBbServiceSolidWorks.Name = "numericUpDownBbServiceSolidWorks";
			this.numericUpDownBbServiceSolidWorks.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceSolidWorks_ValueChanged);
			//
			// numericUpDownBbServiceWord
			//
			this.numericUpDownBbServiceWord.Location = new System.Drawing.Point(8, 440);
			this.numericUpDownBbServiceWord.Name = "numericUpDownBbServiceWord";
			this.numericUpDownBbServiceWord.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceWord_ValueChanged);
			//
			// numericUpDownBbServiceExcel
			//
			this.numericUpDownBbServiceExcel.Location = new System.Drawing.Point(8, 464);
			this.numericUpDownBbServiceExcel.Name = "numericUpDownBbServiceExcel";
			this.numericUpDownBbServiceExcel.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceExcel_ValueChanged);
			//
			// numericUpDownBbServiceMime
			//
			this.numericUpDownBbServiceMime.Location = new System.Drawing.Point(168, 8);
			this.numericUpDownBbServiceMime.Name = "numericUpDownBbServiceMime";
			this.numericUpDownBbServiceMime.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceMime_ValueChanged);
			//
			// numericUpDownBbServicePs
			//
			this.numericUpDownBbServicePs.Location = new System.Drawing.Point(168, 32);
			this.numericUpDownBbServicePs.Name = "numericUpDownBbServicePs";
			this.numericUpDownBbServicePs.ValueChanged += new System.EventHandler(this.numericUpDownBbServicePs_ValueChanged);
			//
			// numericUpDownBbServiceImage
			//
			this.numericUpDownBbServiceImage.Location = new System.Drawing.Point(168, 56);
			this.numericUpDownBbServiceImage.Name = "numericUpDownBbServiceImage";
			this.numericUpDownBbServiceImage.ValueChanged += new System.EventHandler(this.numericUpDownBbServiceImage_ValueChanged);
			//
			// groupBoxConvertersTabComment
			//
			this.groupBoxConvertersTabComment.Location = new System.Drawing.Point(168, 80);
			this.groupBoxConvertersTabComment.Name = "groupBoxConvertersTabComment";
			this.groupBoxConvertersTabComment.Text = "Converters Tab Comment";
			//
			// labelConvertsTabComment
			//
			this.labelConvertsTabComment.Location = new System.Drawing.Point(168, 104);
			this.labelConvertsTabComment.Name = "labelConvertsTabComment";
			this.labelConvertsTabComment.Text = "Converts Tab Comment";
			this.labelConvertsTabComment.AutoSize = true;
			//
			// groupBox2
			//
			this.groupBox2.Location = new System.Drawing.Point(168, 128);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Text = "2";
			//
			// checkBoxKillPpt
			//
			this.checkBoxKillPpt.Location = new System.Drawing.Point(8, 176);
			this.checkBoxKillPpt.Name = "checkBoxKillPpt";
			this.checkBoxKillPpt.Text = "Kill Ppt";
			this.checkBoxKillPpt.AutoSize = true;
			//
			// checkBoxKillExcel
			//
			this.checkBoxKillExcel.Location = new System.Drawing.Point(8, 200);
			this.checkBoxKillExcel.Name = "checkBoxKillExcel";
			this.checkBoxKillExcel.Text = "Kill Excel";
			this.checkBoxKillExcel.AutoSize = true;
			//
			// checkBoxKillWord
			//
			this.checkBoxKillWord.Location = new System.Drawing.Point(8, 224);
			this.checkBoxKillWord.Name = "checkBoxKillWord";
			this.checkBoxKillWord.Text = "Kill Word";
			this.checkBoxKillWord.AutoSize = true;
			//
			// checkBoxKillSw
			//
			this.checkBoxKillSw.Location = new System.Drawing.Point(8, 248);
			this.checkBoxKillSw.Name = "checkBoxKillSw";
			this.checkBoxKillSw.Text = "Kill Sw";
			this.checkBoxKillSw.AutoSize = true;
			//
			// checkBoxKillAcad
			//
			this.checkBoxKillAcad.Location = new System.Drawing.Point(8, 272);
			this.checkBoxKillAcad.Name = "checkBoxKillAcad";
			this.checkBoxKillAcad.Text = "Kill Acad";
			this.checkBoxKillAcad.AutoSize = true;
			//
			// groupBoxConversionsReload
			//
			this.groupBoxConversionsReload.Location = new System.Drawing.Point(168, 152);
			this.groupBoxConversionsReload.Name = "groupBoxConversionsReload";
			this.groupBoxConversionsReload.Text = "Conversions Reload";
			//
			// labelReloadPpt
			//
			this.labelReloadPpt.Location = new System.Drawing.Point(168, 176);
			this.labelReloadPpt.Name = "labelReloadPpt";
			this.labelReloadPpt.Text = "Reload Ppt";
			this.labelReloadPpt.AutoSize = true;
			//
			// labelReloadExcel
			//
			this.labelReloadExcel.Location = new System.Drawing.Point(168, 200);
			this.labelReloadExcel.Name = "labelReloadExcel";
			this.labelReloadExcel.Text = "Reload Excel";
			this.labelReloadExcel.AutoSize = true;
			//
			// labelReloadWord
			//
			this.labelReloadWord.Location = new System.Drawing.Point(168, 224);
			this.labelReloadWord.Name = "labelReloadWord";
			this.labelReloadWord.Text = "Reload Word";
			this.labelReloadWord.AutoSize = true;
			//
			// labelReloadSw
			//
			this.labelReloadSw.Location = new System.Drawing.Point(168, 248);
			this.labelReloadSw.Name = "labelReloadSw";
			this.labelReloadSw.Text = "Reload Sw";
			this.labelReloadSw.AutoSize = true;
			//
			// labelReloadAcad
			//
			this.labelReloadAcad.Location = new System.Drawing.Point(168, 272);
			this.labelReloadAcad.Name = "labelReloadAcad";
			this.labelReloadAcad.Text = "Reload Acad";
			this.labelReloadAcad.AutoSize = true;
			//
			// numericUpDownPowerpoint
			//
			this.numericUpDownPowerpoint.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownPowerpoint.Location = new System.Drawing.Point(168, 296);
			this.numericUpDownPowerpoint.Name = "numericUpDownPowerpoint";
			//
			// numericUpDownExcel
			//
			this.numericUpDownExcel.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownExcel.Location = new System.Drawing.Point(168, 320);
			this.numericUpDownExcel.Name = "numericUpDownExcel";
			//
			// numericUpDownWord
			//
			this.numericUpDownWord.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownWord.Location = new System.Drawing.Point(168, 344);
			this.numericUpDownWord.Name = "numericUpDownWord";
			//
			// numericUpDownSolidWorks
			//
			this.numericUpDownSolidWorks.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownSolidWorks.Location = new System.Drawing.Point(168, 176);
			this.numericUpDownSolidWorks.Name = "numericUpDownSolidWorks";
			//
			// numericUpDownAutoCAD
			//
			this.numericUpDownAutoCAD.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownAutoCAD.Location = new System.Drawing.Point(168, 200);
			this.numericUpDownAutoCAD.Name = "numericUpDownAutoCAD";
			//
			// textBoxDatabaseFolder
			//
			this.textBoxDatabaseFolder.Location = new System.Drawing.Point(168, 224);
			this.textBoxDatabaseFolder.Name = "textBoxDatabaseFolder";
			this.textBoxDatabaseFolder.DoubleClick += new System.EventHandler(this.textBoxDatabaseFolder_DoubleClick);
			//
			// labelDatabaseFolder
			//
			this.labelDatabaseFolder.Location = new System.Drawing.Point(168, 248);
			this.labelDatabaseFolder.Name = "labelDatabaseFolder";
			this.labelDatabaseFolder.Text = "Database Folder";
			this.labelDatabaseFolder.AutoSize = true;
			//
			// buttonDatabaseBrowse
			//
			this.buttonDatabaseBrowse.Location = new System.Drawing.Point(168, 272);
			this.buttonDatabaseBrowse.Name = "buttonDatabaseBrowse";
			this.buttonDatabaseBrowse.Text = "Database Browse";
			this.buttonDatabaseBrowse.Click += new System.EventHandler(this.buttonDatabaseBrowse_Click);
			//
			// groupBoxNetworkPrinter
			//
			this.groupBoxNetworkPrinter.Location = new System.Drawing.Point(168, 296);
			this.groupBoxNetworkPrinter.Name = "groupBoxNetworkPrinter";
			this.groupBoxNetworkPrinter.Text = "Network Printer";
			//
			// labelNetworkPrinterPort
			//
			this.labelNetworkPrinterPort.Location = new System.Drawing.Point(168, 320);
			this.labelNetworkPrinterPort.Name = "labelNetworkPrinterPort";
			this.labelNetworkPrinterPort.Text = "Network Printer Port";
			this.labelNetworkPrinterPort.AutoSize = true;
			//
			// groupBoxMisc
			//
			this.groupBoxMisc.Location = new System.Drawing.Point(168, 344);
			this.groupBoxMisc.Name = "groupBoxMisc";
			this.groupBoxMisc.Text = "Misc";
			//
			// labelWatchedCleanupAge
			//
			this.labelWatchedCleanupAge.Location = new System.Drawing.Point(168, 368);
			this.labelWatchedCleanupAge.Name = "labelWatchedCleanupAge";
			this.labelWatchedCleanupAge.Text = "Watched Cleanup Age";
			this.labelWatchedCleanupAge.AutoSize = true;
			//
			// labelWatchedCleanupFrequency
			//
			this.labelWatchedCleanupFrequency.Location = new System.Drawing.Point(168, 392);
			this.labelWatchedCleanupFrequency.Name = "labelWatchedCleanupFrequency";
			this.labelWatchedCleanupFrequency.Text = "Watched Cleanup Frequency";
			this.labelWatchedCleanupFrequency.AutoSize = true;
			//
			// numericUpDownWatchedCleanupAge
			//
			this.numericUpDownWatchedCleanupAge.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownWatchedCleanupAge.Location = new System.Drawing.Point(168, 416);
			this.numericUpDownWatchedCleanupAge.Name = "numericUpDownWatchedCleanupAge";
			//
			// numericUpDownWatchedCleanupFrequency
			//
			this.numericUpDownWatchedCleanupFrequency.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownWatchedCleanupFrequency.Location = new System.Drawing.Point(168, 440);
			this.numericUpDownWatchedCleanupFrequency.Name = "numericUpDownWatchedCleanupFrequency";
			//
			// checkBoxWatchedCleanup
			//
			this.checkBoxWatchedCleanup.Location = new System.Drawing.Point(168, 464);
			this.checkBoxWatchedCleanup.Name = "checkBoxWatchedCleanup";
			this.checkBoxWatchedCleanup.Text = "Watched Cleanup";
			this.checkBoxWatchedCleanup.AutoSize = true;
			this.checkBoxWatchedCleanup.CheckedChanged += new System.EventHandler(this.checkBoxWatchedCleanup_CheckedChanged);
			//
			// labelArchiveCleanupAge
			//
			this.labelArchiveCleanupAge.Location = new System.Drawing.Point(328, 8);
			this.labelArchiveCleanupAge.Name = "labelArchiveCleanupAge";
			this.labelArchiveCleanupAge.Text = "Archive Cleanup Age";
			this.labelArchiveCleanupAge.AutoSize = true;
			//
			// labelArchiveCleanupFrequency
			//
			this.labelArchiveCleanupFrequency.Location = new System.Drawing.Point(328, 32);
			this.labelArchiveCleanupFrequency.Name = "labelArchiveCleanupFrequency";
			this.labelArchiveCleanupFrequency.Text = "Archive Cleanup Frequency";
			this.labelArchiveCleanupFrequency.AutoSize = true;
			//
			// numericUpDownArchiveCleanupAge
			//
			this.numericUpDownArchiveCleanupAge.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownArchiveCleanupAge.Location = new System.Drawing.Point(328, 56);
			this.numericUpDownArchiveCleanupAge.Name = "numericUpDownArchiveCleanupAge";
			//
			// numericUpDownArchiveCleanupFrequency
			//
			this.numericUpDownArchiveCleanupFrequency.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownArchiveCleanupFrequency.Location = new System.Drawing.Point(328, 80);
			this.numericUpDownArchiveCleanupFrequency.Name = "numericUpDownArchiveCleanupFrequency";
			//
			// checkBoxArchiveCleanup
			//
			this.checkBoxArchiveCleanup.Location = new System.Drawing.Point(328, 104);
			this.checkBoxArchiveCleanup.Name = "checkBoxArchiveCleanup";
			this.checkBoxArchiveCleanup.Text = "Archive Cleanup";
			this.checkBoxArchiveCleanup.AutoSize = true;
			this.checkBoxArchiveCleanup.CheckedChanged += new System.EventHandler(this.checkBoxArchiveCleanup_CheckedChanged);
			//
			// numericUpDownNetPrinterPort
			//
			this.numericUpDownNetPrinterPort.Maximum = new decimal(new int[] {
			65535,
			0,
			0,
			0});
			this.numericUpDownNetPrinterPort.Location = new System.Drawing.Point(328, 128);
			this.numericUpDownNetPrinterPort.Name = "numericUpDownNetPrinterPort";
			//
			// labelOutputCleanupAge
			//
			this.labelOutputCleanupAge.Location = new System.Drawing.Point(168, 248);
			this.labelOutputCleanupAge.Name = "labelOutputCleanupAge";
			this.labelOutputCleanupAge.Text = "Output Cleanup Age";
			this.labelOutputCleanupAge.AutoSize = true;
			//
			// labelOutputCleanupFrequency
			//
			this.labelOutputCleanupFrequency.Location = new System.Drawing.Point(168, 272);
			this.labelOutputCleanupFrequency.Name = "labelOutputCleanupFrequency";
			this.labelOutputCleanupFrequency.Text = "Output Cleanup Frequency";
			this.labelOutputCleanupFrequency.AutoSize = true;
			//
			// numericUpDownOutputCleanupAge
			//
			this.numericUpDownOutputCleanupAge.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownOutputCleanupAge.Location = new System.Drawing.Point(168, 296);
			this.numericUpDownOutputCleanupAge.Name = "numericUpDownOutputCleanupAge";
			//
			// numericUpDownOutputCleanupFrequency
			//
			this.numericUpDownOutputCleanupFrequency.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownOutputCleanupFrequency.Location = new System.Drawing.Point(168, 320);
			this.numericUpDownOutputCleanupFrequency.Name = "numericUpDownOutputCleanupFrequency";
			//
			// checkBoxOutputCleanup
			//
			this.checkBoxOutputCleanup.Location = new System.Drawing.Point(168, 344);
			this.checkBoxOutputCleanup.Name = "checkBoxOutputCleanup";
			this.checkBoxOutputCleanup.Text = "Output Cleanup";
			this.checkBoxOutputCleanup.AutoSize = true;
			this.checkBoxOutputCleanup.CheckedChanged += new System.EventHandler(this.checkBoxOutputCleanup_CheckedChanged);
			//
			// checkBoxEnableLogging
			//
			this.checkBoxEnableLogging.Location = new System.Drawing.Point(328, 152);
			this.checkBoxEnableLogging.Name = "checkBoxEnableLogging";
			this.checkBoxEnableLogging.Text = "Enable Logging";
			this.checkBoxEnableLogging.AutoSize = true;
			this.checkBoxEnableLogging.CheckedChanged += new System.EventHandler(this.checkBoxEnableLogging_CheckedChanged);
			//
			// checkBoxDatabaseFilter
			//
			this.checkBoxDatabaseFilter.Location = new System.Drawing.Point(168, 80);
			this.checkBoxDatabaseFilter.Name = "checkBoxDatabaseFilter";
			this.checkBoxDatabaseFilter.Text = "Database Filter";
			this.checkBoxDatabaseFilter.AutoSize = true;
			this.checkBoxDatabaseFilter.CheckedChanged += new System.EventHandler(this.checkBoxDatabaseFilter_CheckedChanged);
			//
			// checkBoxReconvertSameType
			//
			this.checkBoxReconvertSameType.Location = new System.Drawing.Point(328, 176);
			this.checkBoxReconvertSameType.Name = "checkBoxReconvertSameType";
			this.checkBoxReconvertSameType.Text = "Reconvert Same Type";
			this.checkBoxReconvertSameType.AutoSize = true;
			//
			// comboBoxHyperlinks
			//
			this.comboBoxHyperlinks.Location = new System.Drawing.Point(8, 440);
			this.comboBoxHyperlinks.Name = "comboBoxHyperlinks";
			this.comboBoxHyperlinks.SelectedIndexChanged += new System.EventHandler(this.comboBoxHyperlinks_SelectedIndexChanged);
			//
			// comboBoxProperties
			//
			this.comboBoxProperties.Location = new System.Drawing.Point(8, 464);
			this.comboBoxProperties.Name = "comboBoxProperties";
			this.comboBoxProperties.SelectedIndexChanged += new System.EventHandler(this.comboBoxProperties_SelectedIndexChanged);
			//
			// comboBoxBookmarks
			//
			this.comboBoxBookmarks.Location = new System.Drawing.Point(168, 8);
			this.comboBoxBookmarks.Name = "comboBoxBookmarks";
			this.comboBoxBookmarks.SelectedIndexChanged += new System.EventHandler(this.comboBoxBookmarks_SelectedIndexChanged);
			//
			// labelHyperlinks
			//
			this.labelHyperlinks.Location = new System.Drawing.Point(168, 32);
			this.labelHyperlinks.Name = "labelHyperlinks";
			this.labelHyperlinks.Text = "Hyperlinks";
			this.labelHyperlinks.AutoSize = true;
			//
			// labelProperties
			//
			this.labelProperties.Location = new System.Drawing.Point(168, 56);
			this.labelProperties.Name = "labelProperties";
			this.labelProperties.Text = "Properties";
			this.labelProperties.AutoSize = true;
			//
			// labelBookmarks
			//
			this.labelBookmarks.Location = new System.Drawing.Point(168, 80);
			this.labelBookmarks.Name = "labelBookmarks";
			this.labelBookmarks.Text = "Bookmarks";
			this.labelBookmarks.AutoSize = true;
			//
			// comboBoxOverwriteOutput
			//
			this.comboBoxOverwriteOutput.Location = new System.Drawing.Point(168, 368);
			this.comboBoxOverwriteOutput.Name = "comboBoxOverwriteOutput";
			this.comboBoxOverwriteOutput.SelectedIndexChanged += new System.EventHandler(this.comboBoxOverwriteOutput_SelectedIndexChanged);
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(328, 200);
			this.label1.Name = "label1";
			this.label1.Text = "1";
			this.label1.AutoSize = true;
			//
			// checkBoxHyperlinks
			//
			this.checkBoxHyperlinks.Location = new System.Drawing.Point(168, 104);
			this.checkBoxHyperlinks.Name = "checkBoxHyperlinks";
			this.checkBoxHyperlinks.Text = "Hyperlinks";
			this.checkBoxHyperlinks.AutoSize = true;
			this.checkBoxHyperlinks.CheckedChanged += new System.EventHandler(this.checkBoxHyperlinks_CheckedChanged);
			//
			// checkBoxProperties
			//
			this.checkBoxProperties.Location = new System.Drawing.Point(168, 128);
			this.checkBoxProperties.Name = "checkBoxProperties";
			this.checkBoxProperties.Text = "Properties";
			this.checkBoxProperties.AutoSize = true;
			this.checkBoxProperties.CheckedChanged += new System.EventHandler(this.checkBoxProperties_CheckedChanged);
			//
			// checkBoxBookmarks
			//
			this.checkBoxBookmarks.Location = new System.Drawing.Point(168, 152);
			this.checkBoxBookmarks.Name = "checkBoxBookmarks";
			this.checkBoxBookmarks.Text = "Bookmarks";
			this.checkBoxBookmarks.AutoSize = true;
			this.checkBoxBookmarks.CheckedChanged += new System.EventHandler(this.checkBoxBookmarks_CheckedChanged);
			//
			// checkBoxLineMergeOn
			//
			this.checkBoxLineMergeOn.Location = new System.Drawing.Point(168, 176);
			this.checkBoxLineMergeOn.Name = "checkBoxLineMergeOn";
			this.checkBoxLineMergeOn.Text = "Line Merge On";
			this.checkBoxLineMergeOn.AutoSize = true;
			this.checkBoxLineMergeOn.CheckedChanged += new System.EventHandler(this.checkBoxLineMergeOn_CheckedChanged);
			//
			// toolStripMenuItemExploreFolder
			//
			this.toolStripMenuItemExploreFolder.Name = "toolStripMenuItemExploreFolder";
			this.toolStripMenuItemExploreFolder.Text = "Explore Folder";
			this.toolStripMenuItemExploreFolder.Click += new System.EventHandler(this.toolStripMenuItemExploreFolder_Click);
			//
			// ServerConfigTool
			//
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.buttonOK.Location = new System.Drawing.Point(398, 528);
			this.buttonCancel.Location = new System.Drawing.Point(479, 528);
			this.buttonApply.Location = new System.Drawing.Point(560, 528);
			this.ClientSize = new System.Drawing.Size(640, 560);
			this.Controls.Add(this.tabControlConfig);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ServerConfigTool";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Server Configuration Tool";
			this.Load += new System.EventHandler(this.ServerConfigTool_Load);
			this.ResumeLayout(false);
		}
	}
}
