/*
 * Runs the administrator window and the program's command-line entry point. DoMain first checks
 * whether a newer installed administrator should take over. It then either runs a switch such as
 * /setup, /uninstall or a printer command with a windowless AdminManager, or opens this form. The
 * form loads one AdminManager in its constructor. RefreshDisplay copies the manager's state into
 * the controls while m_bRefreshingDisplay is set, and the change handlers check that flag so they
 * do not write the same values back. User edits go into the manager and are written out through
 * DoSave (OK, Save and Exit, Apply), while a one-second timer polls the print monitor process.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;

using Mirilix.Admin.Library;
using Mirilix.Admin.Library.Plugin;
using Mirilix.Brewery.Printer;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Stamp;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugin.Localization;

using SelviDex;
using SelviDex.GUI;

using CoreLoc = Mirilix.Plugin.Localization.CoreLoc;
using Media = Mirilix.Admin.Library.Media;
using SDK = SelviDex;



namespace Mirilix.Admin
{
	
	/// <summary>
	/// Tabbed settings dialog over one AdminManager, covering plugins, network configuration, the
	/// PDF printer and AutoCAD page sizes. It also carries the static DoMain entry point used for
	/// command-line runs.
	/// </summary>
	public class FormPbMngr : Form, IWindow
	{
		const string OFFICE_WORD_DLL		  = "MireViaAddin.dll";
		const string OFFICE_EXCEL_DLL		  = "SyneZaAddin.dll";
		const string OFFICE_OUTLOOK_DLL		  = "CyteRen.dll";
		const string OFFICE_PPT_DLL		      = "BelnoTiaAddin.dll";

		/// <summary>
		/// ExecOtherBBAdmin starts this file name for Revu years up to 2018, and the next constant
		/// for later years.
		/// </summary>
		private const string OLD_PLUGIN_ADMINISTRATOR_EXE = "PbMngr5.exe";
		private const string NEW_PLUGIN_ADMINISTRATOR_EXE = "Mirilix Plugins Administrator.exe";
		/// <summary>
		/// Started with a folder path as its only argument, from the path text boxes' double-click
		/// handler and from the log-folder menu item.
		/// </summary>
		private const string EXPLORER_EXE = "Explorer.exe";

		private const string MENU_SEPARATOR = "-";

		#region Private Members

		/// <summary>
		/// Plugin list row the mouse was last over. The description box is rewritten only when the
		/// pointer enters a different row, and -1 makes the first move always update it.
		/// </summary>
		private int m_iHelpItemIndex;
		/// <summary>
		/// Created once in the constructor and shown again each time Add Forms is clicked, so the
		/// same dialog instance is reused.
		/// </summary>
		private FormManagePageSizes m_oFormManagePageSizes;
		/// <summary>
		/// Holds every setting the form shows. It is loaded in the constructor, read by
		/// RefreshDisplay, changed by the handlers and saved by DoSave.
		/// </summary>
		private AdminManager m_oAdminManager;
		/// <summary>
		/// Set while RefreshDisplay writes into controls. Handlers that check it return early, so
		/// programmatic changes are not treated as user edits.
		/// </summary>
		private bool m_bRefreshingDisplay;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem11;
		Label labelApps;

		/// <summary>
		/// Plugin list whose rows can be marked disabled. Its row order matches
		/// ManagePlugins.Plugins, plus one extra browser row at the end.
		/// </summary>
		private CheckedListBoxDisabledItems checkedListBox;
		private System.Windows.Forms.Panel panelBrew;

		private System.Windows.Forms.PictureBox pictureBoxLogo;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.MenuItem menuItemFiles;
		private System.Windows.Forms.MenuItem menuItemSaveAndExit;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemHelpAutoCAD;
		private System.Windows.Forms.MenuItem menuItemHelpSolidWorks;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemOtherRevuRegisterPbPDF;
		private System.Windows.Forms.MenuItem menuItemOtherRevuUnregisterPbPDF;
		private MenuItem menuItem1;
		private MenuItem menuItemShowLog;
		private TabControl tabControlMain;
		private TabPage tabPagePlugin;
		private TabPage tabPagePrinter;
		private TabPage tabPagePageSizes;
		private TextBox textBoxDescription;
		private CheckBox checkBoxOpenInViewer;
		private CheckBox checkBoxDeleteTempPS;
		private CheckBox checkBoxPromptFileName;
		private Label labelPrinterName;
		private Label labelPrinterDriver;
		private Label labelPrinterPort;
		private TextBox textBoxPrinterName;
		private TextBox textBoxPrinterDriver;
		private TextBox textBoxPrinterPort;
		private Button buttonReinstallPrinter;
		private Label labelPrinterMonitor;
		private TextBox textBoxMonitorExe;
		private Label labelMonitorStatus;
		private TextBox textBoxMonitorStatus;
		private Button buttonMonitorRestart;
		/// <summary>
		/// Enabled with a 1000 ms interval in InitializeComponent, so the monitor status refreshes
		/// about once a second from the moment the form exists.
		/// </summary>
		private System.Windows.Forms.Timer timerRefresh;
		private GroupBox groupBoxPrinter;
		private GroupBox groupBoxMonitor;
		private CheckedListBox checkedListBoxPageSizes;
		private Label labelDiplayPageSizeFilter;
		private Button buttonPageSizesClear;
		private CheckBox checkBoxISOPageSizes;
		private CheckBox checkBoxArchPageSizes;
		private Label labelPC3Folder;
		private TextBox textBoxPC3Folder;
		private Button buttonPC3Change;
		private CheckBox checkBoxAnsiPageSizes;
		private Button buttonPageSizesRefresh;
		private Button buttonPageSizesRebuild;
		private BBFolderBrowserDialog folderBrowserDialogPC3;
		private Button buttonMonitorStop;
		private GroupBox groupBoxPDFPrinter;
		private ToolTip toolTip;
		private ComboBox comboBoxDefaultPage;
		private Label labelDefaultPage;
		private Button buttonApply;
		private Label label1;
		private ComboBox comboBoxPrinterType;
		private System.Windows.Forms.ContextMenu contextMenuPrinter;
		private System.Windows.Forms.MenuItem menuItemInstallPrinter;
		private System.Windows.Forms.MenuItem menuItemUninstallPrinter;
		private System.Windows.Forms.MenuItem menuItemHelpOffice;
		private System.Windows.Forms.MenuItem menuItemHelpFENRATRA;
		private System.Windows.Forms.Button buttonImageResAdd;
		private System.Windows.Forms.Button buttonImageResDelete;
		private System.Windows.Forms.Button buttonImageResDefault;
		private System.Windows.Forms.Button buttonAddForms;
		private System.Windows.Forms.GroupBox groupBoxImageResolution;
		private System.Windows.Forms.ListView listViewImageRes;
		private System.Windows.Forms.ColumnHeader columnHeaderRes;
		private TabPage tabPageNetConfig;
		private RadioButton radioButtonNetUnmanaged;
		private Label labelNetManagedLocation;
		private TextBox textBoxNetManagedLocation;
		private Button buttonNetManagedLocation;
		private Label labelNetPrinterSetup;
		private Label labelNetPrinterDriver;
		private TextBox textBoxNetPrinterDriver;
		private Button buttonNetPrinterDriver;
		private Label labelNetHeidiPriver;
		private Button buttonNetHeidiDriver;
		private Label labelNetEmailTemplates;
		private TextBox textBoxNetEmailTemplates;
		private Button buttonNetEmailTemplates;
		private RadioButton radioButtonNetManged;
		private TextBox textBoxNetHeidiDriver;
		private Button buttonNetDefaults;
		private Button buttonClean;
		private MenuItem menuItemAdminHelp;
		private Label labelPDFType;
		private MenuItem menuItemExploreLogFolder;
		private MenuItem menuItemEmailLogsToSupport;
		private MenuItem menuItemResetRevuSettings;
		private MenuItem menuItemBBStapler;
		private Button buttonFolderOptions;
		private OpenFileDialog openFileDialogSettingsRestore;
		private SaveFileDialog saveFileDialogSettingsBackup;
		private TextBox textBoxNetGlobalPageSetup;
		private Label labelNetGlobalPageSetup;
		private Button buttonNetGlobalPageSetup;
		private MenuItem menuItemCommandLineOptions;
		private MenuItem menuItem3;
		private MenuItem menuItem4;
		private CheckBox checkBoxStaplerContextMenu;
		private CheckBox checkBoxUseMicrosoftPDF;
		/// <summary>
		/// Passed to ShowAbout whenever the about box is opened.
		/// </summary>
		private PluginsAboutInfo _info = new PluginsAboutInfo();
		/// <summary>
		/// Row index of the extra browser plugin entry in checkedListBox. It stays -1 until
		/// RefreshDisplay appends that row, which does not happen on Arm64, so no real row index
		/// matches it there.
		/// </summary>
		private int _bSpecialIndexForIE = -1;
		private System.Windows.Forms.CheckBox checkBoxAutoCheckoutSP;
		/// <summary>
		/// Designer container for the menu, timer and tooltip. Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion


		//----------------------------------------------------------------------------//
		// Public Functions
		//----------------------------------------------------------------------------//

		#region Public Methods

		public FormPbMngr()
		{
			// The manager is built and loaded before any control exists, so the Load handler and
			// RefreshDisplay find its values ready.
			m_oAdminManager = new AdminManager(this);
			m_oAdminManager.Load();
			m_bRefreshingDisplay = false;

			AdminManager.log.Log("FormPBMngr.Constructor");
			InitializeComponent();
			// Runs after InitializeComponent because it replaces the text that ApplyResources set
			// from the designer resources.
			LocalizeTextContent();

			// These brand names deliberately overwrite the localized help-menu captions and title
			// set just before, so this block must stay after LocalizeTextContent.
			this.menuItemHelpFENRATRA.Text = UtilitiesFactory.Worker.GetBrand().SubProductConversionServer;
			this.menuItemHelpAutoCAD.Text = UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin;
			this.menuItemHelpSolidWorks.Text = UtilitiesFactory.Worker.GetBrand().SubProductSWPlugin;
			this.menuItemHelpOffice.Text = UtilitiesFactory.Worker.GetBrand().SubProductOfficePlugin;
			this.Text = UtilitiesFactory.Worker.GetBrand().SubProductAdmin;
			pictureBoxLogo.Image = UtilitiesFactory.Worker.GetBrand().LogoTall;
			// Replaces the ButtonClean caption set in LocalizeTextContent with the StrCleanTemp
			// text.
			buttonClean.Text = CoreLoc.Translated.StrCleanTemp;
			// -1 matches no row, so the first MouseMove over the plugin list always fills the
			// description.
			m_iHelpItemIndex = -1;
			// Visibility of the help items depends on registry help files, so it is decided once
			// here and again after the about box closes.
			UpdateMenu();
			m_oFormManagePageSizes = new FormManagePageSizes();
		}

		/// <summary>
		/// Overwrites the designer captions, menu texts, dialog filters and tooltips with the
		/// current translation. It must run after InitializeComponent. Several Net Config buttons
		/// share one caption, and all separators share one text.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.Text_FormPbMngr;
			this.buttonAddForms.Text = CoreLoc.Translated.ButtonAddForms;
			this.buttonApply.Text = CoreLoc.Translated.ButtonApply;
			this.buttonClean.Text = CoreLoc.Translated.ButtonClean;
			this.buttonFolderOptions.Text = CoreLoc.Translated.ButtonFolderOptions;
			this.buttonImageResAdd.Text = CoreLoc.Translated.ButtonImageResAdd;
			this.buttonImageResDefault.Text = CoreLoc.Translated.ButtonResetLineWeights;
			this.buttonImageResDelete.Text = CoreLoc.Translated.ButtonImageResDelete;
			this.buttonMonitorRestart.Text = CoreLoc.Translated.ButtonMonitorRestart;
			this.buttonMonitorStop.Text = CoreLoc.Translated.ButtonStop;
			this.buttonNetDefaults.Text = CoreLoc.Translated.ButtonNetDefaults;
			this.buttonNetEmailTemplates.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.buttonNetGlobalPageSetup.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.buttonNetHeidiDriver.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.buttonNetManagedLocation.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.buttonNetPrinterDriver.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
			this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			this.buttonPageSizesClear.Text = CoreLoc.Translated.M_oLinkClear;
			this.buttonPageSizesRebuild.Text = CoreLoc.Translated.ButtonPageSizesRebuild;
			this.buttonPageSizesRefresh.Text = CoreLoc.Translated.ButtonPageSizesRefresh;
			this.buttonPC3Change.Text = CoreLoc.Translated.ButtonSetPtrConfigLoc;
			this.buttonReinstallPrinter.Text = CoreLoc.Translated.ButtonReinstallPrinter;
			this.checkBoxAnsiPageSizes.Text = CoreLoc.Translated.CheckBoxAnsiPageSizes;
			this.checkBoxArchPageSizes.Text = CoreLoc.Translated.CheckBoxArchPageSizes;
			this.checkBoxAutoCheckoutSP.Text = CoreLoc.Translated.CheckBoxAutoCheckoutSP;
			this.checkBoxUseMicrosoftPDF.Text = CoreLoc.Translated.CheckBoxUseMicrosoftPDF;
			this.checkBoxDeleteTempPS.Text = CoreLoc.Translated.CheckBoxDeleteTempPS;
			this.checkBoxISOPageSizes.Text = CoreLoc.Translated.CheckBoxISOPageSizes;
			this.checkBoxOpenInViewer.Text = CoreLoc.Translated.CheckBoxOpenInViewer;
			this.checkBoxPromptFileName.Text = CoreLoc.Translated.CheckBoxPromptFileName;
			this.checkBoxStaplerContextMenu.Text = CoreLoc.Translated.CheckBoxStaplerContextMenu;
			this.columnHeaderRes.Text = CoreLoc.Translated.ColumnHeaderRes;
			this.groupBoxImageResolution.Text = CoreLoc.Translated.GroupBoxImageResolution;
			this.groupBoxMonitor.Text = CoreLoc.Translated.GroupBoxMonitor;
			this.groupBoxPDFPrinter.Text = CoreLoc.Translated.GroupBoxPDFPrinter;
			this.groupBoxPrinter.Text = CoreLoc.Translated.TabPagePrinter;
			this.label1.Text = CoreLoc.Translated.Label1_FormPbMngr;
			this.labelApps.Text = CoreLoc.Translated.LabelApps;
			this.labelDefaultPage.Text = CoreLoc.Translated.LabelDefaultPage;
			this.labelDiplayPageSizeFilter.Text = CoreLoc.Translated.LabelDiplayPageSizeFilter;
			this.labelMonitorStatus.Text = CoreLoc.Translated.ColumnHeaderState;
			this.labelNetEmailTemplates.Text = CoreLoc.Translated.LabelNetEmailTemplates;
			this.labelNetGlobalPageSetup.Text = CoreLoc.Translated.LabelNetGlobalPageSetup;
			this.labelNetHeidiPriver.Text = CoreLoc.Translated.LabelNetHeidiPriver;
			this.labelNetManagedLocation.Text = CoreLoc.Translated.LabelNetManagedLocation;
			this.labelNetPrinterDriver.Text = CoreLoc.Translated.LabelNetPrinterDriver;
			this.labelNetPrinterSetup.Text = CoreLoc.Translated.LabelNetPrinterSetup;
			this.labelPC3Folder.Text = CoreLoc.Translated.LabelPC3Folder;
			this.labelPDFType.Text = CoreLoc.Translated.LabelPDFType;
			this.labelPrinterDriver.Text = CoreLoc.Translated.LabelPrinterDriver;
			this.labelPrinterMonitor.Text = CoreLoc.Translated.LabelPrinterMonitor;
			this.labelPrinterName.Text = CoreLoc.Translated.LabelName;
			this.labelPrinterPort.Text = CoreLoc.Translated.LabelPort;
			this.menuItem11.Text = CoreLoc.Translated.MenuItemPUSep2;
			this.menuItem1.Text = CoreLoc.Translated.MenuItemPUSep2;
			this.menuItem3.Text = CoreLoc.Translated.MenuItemPUSep2;
			this.menuItem4.Text = CoreLoc.Translated.MenuItemPUSep2;
			this.menuItemAbout.Text = CoreLoc.Translated.MenuItemAbout;
			this.menuItemAdminHelp.Text = CoreLoc.Translated.MenuItemAdminHelp;
			this.menuItemBBStapler.Text = CoreLoc.Translated.MenuItemBBStapler;
			this.menuItemExploreLogFolder.Text = CoreLoc.Translated.MenuItemExploreLogFolder;
			this.menuItemEmailLogsToSupport.Text = CoreLoc.Translated.MenuItemEmailLogsToSupport_FormPbMngr;
			this.menuItemResetRevuSettings.Text = CoreLoc.Translated.MenuItemResetRevuSettings_FormPbMngr;
			this.menuItemCommandLineOptions.Text = CoreLoc.Translated.MenuItemCommandLineOptions;
			this.menuItemFiles.Text = CoreLoc.Translated.MenuItemFiles;
			this.menuItemHelp.Text = CoreLoc.Translated.ShowHelpToolStripMenuItem;
			this.menuItemHelpAutoCAD.Text = CoreLoc.Translated.MenuItemHelpAutoCAD;
			this.menuItemHelpFENRATRA.Text = CoreLoc.Translated.MenuItemHelpFENRATRA;
			this.menuItemHelpOffice.Text = CoreLoc.Translated.MenuItemHelpOffice;
			this.menuItemHelpSolidWorks.Text = CoreLoc.Translated.MenuItemHelpSolidWorks;
			this.menuItemInstallPrinter.Text = CoreLoc.Translated.MenuItemInstallPrinter;
			this.menuItemSaveAndExit.Text = CoreLoc.Translated.MenuItemSaveAndExit;
			this.menuItemShowLog.Text = CoreLoc.Translated.MenuItemShowLog;
			this.menuItemUninstallPrinter.Text = CoreLoc.Translated.MenuItemUninstallPrinter;
			this.openFileDialogSettingsRestore.Filter = CoreLoc.Translated.SaveFileDialogSettingsBackupFilter;
			this.radioButtonNetManged.Text = CoreLoc.Translated.RadioButtonNetManged;
			this.radioButtonNetUnmanaged.Text = CoreLoc.Translated.RadioButtonNetUnmanaged;
			this.saveFileDialogSettingsBackup.Filter = CoreLoc.Translated.SaveFileDialogSettingsBackupFilter;
			this.tabPageNetConfig.Text = CoreLoc.Translated.TabPageNetConfig;
			this.tabPagePageSizes.Text = CoreLoc.Translated.TabPagePageSizes;
			this.tabPagePlugin.Text = CoreLoc.Translated.TabPagePlugin;
			this.tabPagePrinter.Text = CoreLoc.Translated.TabPagePrinter;
			this.toolTip.SetToolTip(this.buttonClean, CoreLoc.Translated.ButtonCleanToolTip);
			this.toolTip.SetToolTip(this.buttonNetDefaults, CoreLoc.Translated.ButtonNetDefaultsToolTip);
			this.toolTip.SetToolTip(this.labelPC3Folder, CoreLoc.Translated.LabelPC3FolderToolTip);
			this.toolTip.SetToolTip(this.radioButtonNetManged, CoreLoc.Translated.RadioButtonNetMangedToolTip);
			this.toolTip.SetToolTip(this.radioButtonNetUnmanaged, CoreLoc.Translated.RadioButtonNetUnmanagedToolTip);
			this.toolTip.SetToolTip(this.textBoxNetEmailTemplates, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.toolTip.SetToolTip(this.textBoxNetGlobalPageSetup, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.toolTip.SetToolTip(this.textBoxNetHeidiDriver, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.toolTip.SetToolTip(this.textBoxNetManagedLocation, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.toolTip.SetToolTip(this.textBoxNetPrinterDriver, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.toolTip.SetToolTip(this.textBoxPC3Folder, CoreLoc.Translated.TextBoxPC3FolderToolTip);
			// The designer placeholders are replaced with the two translated page names.
			// RefreshDisplay later selects among them by setting Text to the manager's
			// DefaultPage, so those values must equal one of these item strings.
			this.comboBoxDefaultPage.Items.Clear();
			this.comboBoxDefaultPage.Items.Add(CoreLoc.Translated.ComboBoxDefaultPageItems);
			this.comboBoxDefaultPage.Items.Add(CoreLoc.Translated.ComboBoxDefaultPageItems1);
			// Order matters: RefreshDisplay selects index 0 when PrintTypePS is true and index 1
			// otherwise.
			this.comboBoxPrinterType.Items.Clear();
			this.comboBoxPrinterType.Items.Add(CoreLoc.Translated.TabPagePrinter);
			this.comboBoxPrinterType.Items.Add(CoreLoc.Translated.ComboBoxPrinterTypeItems1);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container; the base class then disposes
			// the controls themselves.
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPbMngr));
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFiles = new System.Windows.Forms.MenuItem();
			this.menuItemShowLog = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemSaveAndExit = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpFENRATRA = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAutoCAD = new System.Windows.Forms.MenuItem();
			this.menuItemHelpSolidWorks = new System.Windows.Forms.MenuItem();
			this.menuItemHelpOffice = new System.Windows.Forms.MenuItem();
			this.menuItemBBStapler = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItemCommandLineOptions = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemResetRevuSettings = new System.Windows.Forms.MenuItem();
			this.menuItemEmailLogsToSupport = new System.Windows.Forms.MenuItem();
			this.menuItemExploreLogFolder = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemAdminHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.panelBrew = new System.Windows.Forms.Panel();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelApps = new System.Windows.Forms.Label();
			this.tabControlMain = new System.Windows.Forms.TabControl();
			this.tabPagePlugin = new System.Windows.Forms.TabPage();
			this.checkBoxUseMicrosoftPDF = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoCheckoutSP = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkedListBox = new Mirilix.Admin.CheckedListBoxDisabledItems();
			this.tabPageNetConfig = new System.Windows.Forms.TabPage();
			this.buttonNetGlobalPageSetup = new System.Windows.Forms.Button();
			this.textBoxNetGlobalPageSetup = new System.Windows.Forms.TextBox();
			this.labelNetGlobalPageSetup = new System.Windows.Forms.Label();
			this.buttonNetDefaults = new System.Windows.Forms.Button();
			this.buttonNetEmailTemplates = new System.Windows.Forms.Button();
			this.textBoxNetEmailTemplates = new System.Windows.Forms.TextBox();
			this.labelNetEmailTemplates = new System.Windows.Forms.Label();
			this.buttonNetHeidiDriver = new System.Windows.Forms.Button();
			this.textBoxNetHeidiDriver = new System.Windows.Forms.TextBox();
			this.labelNetHeidiPriver = new System.Windows.Forms.Label();
			this.buttonNetPrinterDriver = new System.Windows.Forms.Button();
			this.textBoxNetPrinterDriver = new System.Windows.Forms.TextBox();
			this.labelNetPrinterDriver = new System.Windows.Forms.Label();
			this.labelNetPrinterSetup = new System.Windows.Forms.Label();
			this.buttonNetManagedLocation = new System.Windows.Forms.Button();
			this.textBoxNetManagedLocation = new System.Windows.Forms.TextBox();
			this.labelNetManagedLocation = new System.Windows.Forms.Label();
			this.radioButtonNetUnmanaged = new System.Windows.Forms.RadioButton();
			this.radioButtonNetManged = new System.Windows.Forms.RadioButton();
			this.tabPagePrinter = new System.Windows.Forms.TabPage();
			this.groupBoxImageResolution = new System.Windows.Forms.GroupBox();
			this.buttonImageResDefault = new System.Windows.Forms.Button();
			this.buttonImageResAdd = new System.Windows.Forms.Button();
			this.buttonImageResDelete = new System.Windows.Forms.Button();
			this.listViewImageRes = new System.Windows.Forms.ListView();
			this.columnHeaderRes = new System.Windows.Forms.ColumnHeader();
			this.groupBoxPDFPrinter = new System.Windows.Forms.GroupBox();
			this.checkBoxStaplerContextMenu = new System.Windows.Forms.CheckBox();
			this.buttonFolderOptions = new System.Windows.Forms.Button();
			this.checkBoxOpenInViewer = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTempPS = new System.Windows.Forms.CheckBox();
			this.checkBoxPromptFileName = new System.Windows.Forms.CheckBox();
			this.groupBoxMonitor = new System.Windows.Forms.GroupBox();
			this.buttonMonitorStop = new System.Windows.Forms.Button();
			this.textBoxMonitorStatus = new System.Windows.Forms.TextBox();
			this.labelMonitorStatus = new System.Windows.Forms.Label();
			this.buttonMonitorRestart = new System.Windows.Forms.Button();
			this.textBoxMonitorExe = new System.Windows.Forms.TextBox();
			this.labelPrinterMonitor = new System.Windows.Forms.Label();
			this.groupBoxPrinter = new System.Windows.Forms.GroupBox();
			this.buttonAddForms = new System.Windows.Forms.Button();
			this.labelDefaultPage = new System.Windows.Forms.Label();
			this.comboBoxDefaultPage = new System.Windows.Forms.ComboBox();
			this.textBoxPrinterPort = new System.Windows.Forms.TextBox();
			this.textBoxPrinterDriver = new System.Windows.Forms.TextBox();
			this.textBoxPrinterName = new System.Windows.Forms.TextBox();
			this.labelPrinterPort = new System.Windows.Forms.Label();
			this.labelPrinterDriver = new System.Windows.Forms.Label();
			this.labelPrinterName = new System.Windows.Forms.Label();
			this.buttonClean = new System.Windows.Forms.Button();
			this.buttonReinstallPrinter = new System.Windows.Forms.Button();
			this.contextMenuPrinter = new System.Windows.Forms.ContextMenu();
			this.menuItemInstallPrinter = new System.Windows.Forms.MenuItem();
			this.menuItemUninstallPrinter = new System.Windows.Forms.MenuItem();
			this.tabPagePageSizes = new System.Windows.Forms.TabPage();
			this.labelPDFType = new System.Windows.Forms.Label();
			this.comboBoxPrinterType = new System.Windows.Forms.ComboBox();
			this.buttonPC3Change = new System.Windows.Forms.Button();
			this.textBoxPC3Folder = new System.Windows.Forms.TextBox();
			this.labelPC3Folder = new System.Windows.Forms.Label();
			this.checkBoxArchPageSizes = new System.Windows.Forms.CheckBox();
			this.checkBoxISOPageSizes = new System.Windows.Forms.CheckBox();
			this.checkBoxAnsiPageSizes = new System.Windows.Forms.CheckBox();
			this.buttonPageSizesClear = new System.Windows.Forms.Button();
			this.buttonPageSizesRefresh = new System.Windows.Forms.Button();
			this.buttonPageSizesRebuild = new System.Windows.Forms.Button();
			this.labelDiplayPageSizeFilter = new System.Windows.Forms.Label();
			this.checkedListBoxPageSizes = new System.Windows.Forms.CheckedListBox();
			this.timerRefresh = new System.Windows.Forms.Timer(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.buttonApply = new System.Windows.Forms.Button();
			this.openFileDialogSettingsRestore = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialogSettingsBackup = new System.Windows.Forms.SaveFileDialog();
			this.folderBrowserDialogPC3 = new Mirilix.Core.Utilities.UI.BBFolderBrowserDialog();
			this.panelBrew.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			this.tabControlMain.SuspendLayout();
			this.tabPagePlugin.SuspendLayout();
			this.tabPageNetConfig.SuspendLayout();
			this.tabPagePrinter.SuspendLayout();
			this.groupBoxImageResolution.SuspendLayout();
			this.groupBoxPDFPrinter.SuspendLayout();
			this.groupBoxMonitor.SuspendLayout();
			this.groupBoxPrinter.SuspendLayout();
			this.tabPagePageSizes.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFiles,
            this.menuItemHelp});
			// 
			// menuItemFiles
			// 
			this.menuItemFiles.Index = 0;
			this.menuItemFiles.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemShowLog,
            this.menuItem1,
            this.menuItemSaveAndExit});
			resources.ApplyResources(this.menuItemFiles, "menuItemFiles");
			// 
			// menuItemShowLog
			// 
			this.menuItemShowLog.Index = 0;
			resources.ApplyResources(this.menuItemShowLog, "menuItemShowLog");
			this.menuItemShowLog.Click += new System.EventHandler(this.menuItemShowLog_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// menuItemSaveAndExit
			// 
			this.menuItemSaveAndExit.Index = 2;
			resources.ApplyResources(this.menuItemSaveAndExit, "menuItemSaveAndExit");
			this.menuItemSaveAndExit.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 1;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelpFENRATRA,
            this.menuItemHelpAutoCAD,
            this.menuItemHelpSolidWorks,
            this.menuItemHelpOffice,
            this.menuItemBBStapler,
            this.menuItem11,
            this.menuItemCommandLineOptions,
            this.menuItem3,
            this.menuItemResetRevuSettings,
            this.menuItemEmailLogsToSupport,
            this.menuItemExploreLogFolder,
            this.menuItem4,
            this.menuItemAdminHelp,
            this.menuItemAbout});
			resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
			// 
			// menuItemHelpFENRATRA
			// 
			this.menuItemHelpFENRATRA.Index = 0;
			resources.ApplyResources(this.menuItemHelpFENRATRA, "menuItemHelpFENRATRA");
			this.menuItemHelpFENRATRA.Click += new System.EventHandler(this.menuItemHelpFENRATRA_Click);
			// 
			// menuItemHelpAutoCAD
			// 
			this.menuItemHelpAutoCAD.Index = 1;
			resources.ApplyResources(this.menuItemHelpAutoCAD, "menuItemHelpAutoCAD");
			this.menuItemHelpAutoCAD.Click += new System.EventHandler(this.menuItemHelpAutoCAD_Click);
			// 
			// menuItemHelpSolidWorks
			// 
			this.menuItemHelpSolidWorks.Index = 2;
			resources.ApplyResources(this.menuItemHelpSolidWorks, "menuItemHelpSolidWorks");
			this.menuItemHelpSolidWorks.Click += new System.EventHandler(this.menuItemHelpSolidWorks_Click);
			// 
			// menuItemHelpOffice
			// 
			this.menuItemHelpOffice.Index = 3;
			resources.ApplyResources(this.menuItemHelpOffice, "menuItemHelpOffice");
			this.menuItemHelpOffice.Click += new System.EventHandler(this.menuItemHelpOffice_Click);
			// 
			// menuItemBBStapler
			// 
			this.menuItemBBStapler.Index = 4;
			resources.ApplyResources(this.menuItemBBStapler, "menuItemBBStapler");
			this.menuItemBBStapler.Click += new System.EventHandler(this.menuItemBBStapler_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 5;
			resources.ApplyResources(this.menuItem11, "menuItem11");
			// 
			// menuItemCommandLineOptions
			// 
			this.menuItemCommandLineOptions.Index = 6;
			resources.ApplyResources(this.menuItemCommandLineOptions, "menuItemCommandLineOptions");
			this.menuItemCommandLineOptions.Click += new System.EventHandler(this.menuItemCommandLineOptions_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 7;
			resources.ApplyResources(this.menuItem3, "menuItem3");
			// 
			// menuItemResetRevuSettings
			// 
			this.menuItemResetRevuSettings.Index = 8;
			resources.ApplyResources(this.menuItemResetRevuSettings, "menuItemResetRevuSettings");
			this.menuItemResetRevuSettings.Click += new System.EventHandler(this.menuItemResetRevuSettings_Click);
			// 
			// menuItemEmailLogsToSupport
			// 
			this.menuItemEmailLogsToSupport.Index = 9;
			resources.ApplyResources(this.menuItemEmailLogsToSupport, "menuItemEmailLogsToSupport");
			this.menuItemEmailLogsToSupport.Click += new System.EventHandler(this.menuItemEmailLogsToSupport_Click);
			// 
			// menuItemExploreLogFolder
			// 
			this.menuItemExploreLogFolder.Index = 10;
			resources.ApplyResources(this.menuItemExploreLogFolder, "menuItemExploreLogFolder");
			this.menuItemExploreLogFolder.Click += new System.EventHandler(this.menuItemExploreLogFolder_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 11;
			resources.ApplyResources(this.menuItem4, "menuItem4");
			// 
			// menuItemAdminHelp
			// 
			this.menuItemAdminHelp.Index = 12;
			resources.ApplyResources(this.menuItemAdminHelp, "menuItemAdminHelp");
			this.menuItemAdminHelp.Click += new System.EventHandler(this.menuItemAdminHelp_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 13;
			resources.ApplyResources(this.menuItemAbout, "menuItemAbout");
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// panelBrew
			// 
			this.panelBrew.BackColor = System.Drawing.Color.White;
			this.panelBrew.Controls.Add(this.textBoxDescription);
			this.panelBrew.Controls.Add(this.pictureBoxLogo);
			resources.ApplyResources(this.panelBrew, "panelBrew");
			this.panelBrew.Name = "panelBrew";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.BackColor = System.Drawing.Color.White;
			this.textBoxDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.ReadOnly = true;
			this.textBoxDescription.TabStop = false;
			// 
			// pictureBoxLogo
			// 
			resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.TabStop = false;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.menuItemSaveAndExit_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelApps
			// 
			resources.ApplyResources(this.labelApps, "labelApps");
			this.labelApps.Name = "labelApps";
			// 
			// tabControlMain
			// 
			this.tabControlMain.Controls.Add(this.tabPagePlugin);
			this.tabControlMain.Controls.Add(this.tabPageNetConfig);
			this.tabControlMain.Controls.Add(this.tabPagePrinter);
			this.tabControlMain.Controls.Add(this.tabPagePageSizes);
			resources.ApplyResources(this.tabControlMain, "tabControlMain");
			this.tabControlMain.Name = "tabControlMain";
			this.tabControlMain.SelectedIndex = 0;
			// 
			// tabPagePlugin
			// 
			this.tabPagePlugin.Controls.Add(this.checkBoxUseMicrosoftPDF);
            if (System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture != System.Runtime.InteropServices.Architecture.Arm64)
            {
                this.tabPagePlugin.Controls.Add(this.checkBoxAutoCheckoutSP);
            }
            this.tabPagePlugin.Controls.Add(this.label1);
			this.tabPagePlugin.Controls.Add(this.labelApps);
			this.tabPagePlugin.Controls.Add(this.checkedListBox);
			this.tabPagePlugin.Controls.Add(this.panelBrew);
			resources.ApplyResources(this.tabPagePlugin, "tabPagePlugin");
			this.tabPagePlugin.Name = "tabPagePlugin";
			this.tabPagePlugin.UseVisualStyleBackColor = true;
			// 
			// checkBoxUseMicrosoftPDF
			// 
			resources.ApplyResources(this.checkBoxUseMicrosoftPDF, "checkBoxUseMicrosoftPDF");
			this.checkBoxUseMicrosoftPDF.Name = "checkBoxUseMicrosoftPDF";
			this.checkBoxUseMicrosoftPDF.CheckedChanged += new System.EventHandler(this.checkBoxUseMicrosoftPDF_CheckedChanged);
			// 
			// checkBoxAutoCheckoutSP
			// 
			resources.ApplyResources(this.checkBoxAutoCheckoutSP, "checkBoxAutoCheckoutSP");
			this.checkBoxAutoCheckoutSP.Name = "checkBoxAutoCheckoutSP";
			this.checkBoxAutoCheckoutSP.CheckedChanged += new System.EventHandler(this.checkBoxAutoCheckoutSP_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// checkedListBox
			// 
			this.checkedListBox.CheckOnClick = true;
			resources.ApplyResources(this.checkedListBox, "checkedListBox");
			this.checkedListBox.Name = "checkedListBox";
			this.checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
			this.checkedListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkedListBox_MouseMove);
			// 
			// tabPageNetConfig
			// 
			this.tabPageNetConfig.Controls.Add(this.buttonNetGlobalPageSetup);
			this.tabPageNetConfig.Controls.Add(this.textBoxNetGlobalPageSetup);
			this.tabPageNetConfig.Controls.Add(this.labelNetGlobalPageSetup);
			this.tabPageNetConfig.Controls.Add(this.buttonNetDefaults);
			this.tabPageNetConfig.Controls.Add(this.buttonNetEmailTemplates);
			this.tabPageNetConfig.Controls.Add(this.textBoxNetEmailTemplates);
			this.tabPageNetConfig.Controls.Add(this.labelNetEmailTemplates);
			this.tabPageNetConfig.Controls.Add(this.buttonNetHeidiDriver);
			this.tabPageNetConfig.Controls.Add(this.textBoxNetHeidiDriver);
			this.tabPageNetConfig.Controls.Add(this.labelNetHeidiPriver);
			this.tabPageNetConfig.Controls.Add(this.buttonNetPrinterDriver);
			this.tabPageNetConfig.Controls.Add(this.textBoxNetPrinterDriver);
			this.tabPageNetConfig.Controls.Add(this.labelNetPrinterDriver);
			this.tabPageNetConfig.Controls.Add(this.labelNetPrinterSetup);
			this.tabPageNetConfig.Controls.Add(this.buttonNetManagedLocation);
			this.tabPageNetConfig.Controls.Add(this.textBoxNetManagedLocation);
			this.tabPageNetConfig.Controls.Add(this.labelNetManagedLocation);
			this.tabPageNetConfig.Controls.Add(this.radioButtonNetUnmanaged);
			this.tabPageNetConfig.Controls.Add(this.radioButtonNetManged);
			resources.ApplyResources(this.tabPageNetConfig, "tabPageNetConfig");
			this.tabPageNetConfig.Name = "tabPageNetConfig";
			this.tabPageNetConfig.UseVisualStyleBackColor = true;
			// 
			// buttonNetGlobalPageSetup
			// 
			resources.ApplyResources(this.buttonNetGlobalPageSetup, "buttonNetGlobalPageSetup");
			this.buttonNetGlobalPageSetup.Name = "buttonNetGlobalPageSetup";
			this.buttonNetGlobalPageSetup.Click += new System.EventHandler(this.buttonNetGlobalPageSetup_Click);
			// 
			// textBoxNetGlobalPageSetup
			// 
			resources.ApplyResources(this.textBoxNetGlobalPageSetup, "textBoxNetGlobalPageSetup");
			this.textBoxNetGlobalPageSetup.Name = "textBoxNetGlobalPageSetup";
			this.textBoxNetGlobalPageSetup.ReadOnly = true;
			this.toolTip.SetToolTip(this.textBoxNetGlobalPageSetup, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.textBoxNetGlobalPageSetup.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
			// 
			// labelNetGlobalPageSetup
			// 
			resources.ApplyResources(this.labelNetGlobalPageSetup, "labelNetGlobalPageSetup");
			this.labelNetGlobalPageSetup.Name = "labelNetGlobalPageSetup";
			// 
			// buttonNetDefaults
			// 
			resources.ApplyResources(this.buttonNetDefaults, "buttonNetDefaults");
			this.buttonNetDefaults.Name = "buttonNetDefaults";
			this.toolTip.SetToolTip(this.buttonNetDefaults, CoreLoc.Translated.ButtonNetDefaultsToolTip);
			this.buttonNetDefaults.Click += new System.EventHandler(this.buttonNetDefaults_Click);
			// 
			// buttonNetEmailTemplates
			// 
			resources.ApplyResources(this.buttonNetEmailTemplates, "buttonNetEmailTemplates");
			this.buttonNetEmailTemplates.Name = "buttonNetEmailTemplates";
			this.buttonNetEmailTemplates.Click += new System.EventHandler(this.buttonNetEmailTemplates_Click);
			// 
			// textBoxNetEmailTemplates
			// 
			resources.ApplyResources(this.textBoxNetEmailTemplates, "textBoxNetEmailTemplates");
			this.textBoxNetEmailTemplates.Name = "textBoxNetEmailTemplates";
			this.textBoxNetEmailTemplates.ReadOnly = true;
			this.toolTip.SetToolTip(this.textBoxNetEmailTemplates, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.textBoxNetEmailTemplates.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
			// 
			// labelNetEmailTemplates
			// 
			resources.ApplyResources(this.labelNetEmailTemplates, "labelNetEmailTemplates");
			this.labelNetEmailTemplates.Name = "labelNetEmailTemplates";
			// 
			// buttonNetHeidiDriver
			// 
			resources.ApplyResources(this.buttonNetHeidiDriver, "buttonNetHeidiDriver");
			this.buttonNetHeidiDriver.Name = "buttonNetHeidiDriver";
			this.buttonNetHeidiDriver.Click += new System.EventHandler(this.buttonNetHeidiDriver_Click);
			// 
			// textBoxNetHeidiDriver
			// 
			resources.ApplyResources(this.textBoxNetHeidiDriver, "textBoxNetHeidiDriver");
			this.textBoxNetHeidiDriver.Name = "textBoxNetHeidiDriver";
			this.textBoxNetHeidiDriver.ReadOnly = true;
			this.toolTip.SetToolTip(this.textBoxNetHeidiDriver, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.textBoxNetHeidiDriver.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
			// 
			// labelNetHeidiPriver
			// 
			resources.ApplyResources(this.labelNetHeidiPriver, "labelNetHeidiPriver");
			this.labelNetHeidiPriver.Name = "labelNetHeidiPriver";
			// 
			// buttonNetPrinterDriver
			// 
			resources.ApplyResources(this.buttonNetPrinterDriver, "buttonNetPrinterDriver");
			this.buttonNetPrinterDriver.Name = "buttonNetPrinterDriver";
			this.buttonNetPrinterDriver.Click += new System.EventHandler(this.buttonNetPrinterDriver_Click);
			// 
			// textBoxNetPrinterDriver
			// 
			resources.ApplyResources(this.textBoxNetPrinterDriver, "textBoxNetPrinterDriver");
			this.textBoxNetPrinterDriver.Name = "textBoxNetPrinterDriver";
			this.textBoxNetPrinterDriver.ReadOnly = true;
			this.toolTip.SetToolTip(this.textBoxNetPrinterDriver, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.textBoxNetPrinterDriver.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
			// 
			// labelNetPrinterDriver
			// 
			resources.ApplyResources(this.labelNetPrinterDriver, "labelNetPrinterDriver");
			this.labelNetPrinterDriver.Name = "labelNetPrinterDriver";
			// 
			// labelNetPrinterSetup
			// 
			resources.ApplyResources(this.labelNetPrinterSetup, "labelNetPrinterSetup");
			this.labelNetPrinterSetup.Name = "labelNetPrinterSetup";
			// 
			// buttonNetManagedLocation
			// 
			resources.ApplyResources(this.buttonNetManagedLocation, "buttonNetManagedLocation");
			this.buttonNetManagedLocation.Name = "buttonNetManagedLocation";
			this.buttonNetManagedLocation.Click += new System.EventHandler(this.buttonNetManagedLocation_Click);
			// 
			// textBoxNetManagedLocation
			// 
			resources.ApplyResources(this.textBoxNetManagedLocation, "textBoxNetManagedLocation");
			this.textBoxNetManagedLocation.Name = "textBoxNetManagedLocation";
			this.textBoxNetManagedLocation.ReadOnly = true;
			this.toolTip.SetToolTip(this.textBoxNetManagedLocation, CoreLoc.Translated.TextBoxNetPrinterDriverToolTip);
			this.textBoxNetManagedLocation.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
			// 
			// labelNetManagedLocation
			// 
			resources.ApplyResources(this.labelNetManagedLocation, "labelNetManagedLocation");
			this.labelNetManagedLocation.Name = "labelNetManagedLocation";
			// 
			// radioButtonNetUnmanaged
			// 
			this.radioButtonNetUnmanaged.Checked = true;
			resources.ApplyResources(this.radioButtonNetUnmanaged, "radioButtonNetUnmanaged");
			this.radioButtonNetUnmanaged.Name = "radioButtonNetUnmanaged";
			this.radioButtonNetUnmanaged.TabStop = true;
			this.toolTip.SetToolTip(this.radioButtonNetUnmanaged, CoreLoc.Translated.RadioButtonNetUnmanagedToolTip);
			// 
			// radioButtonNetManged
			// 
			resources.ApplyResources(this.radioButtonNetManged, "radioButtonNetManged");
			this.radioButtonNetManged.Name = "radioButtonNetManged";
			this.toolTip.SetToolTip(this.radioButtonNetManged, CoreLoc.Translated.RadioButtonNetMangedToolTip);
			this.radioButtonNetManged.CheckedChanged += new System.EventHandler(this.radioButtonNetManged_CheckedChanged);
			// 
			// tabPagePrinter
			// 
			this.tabPagePrinter.Controls.Add(this.groupBoxImageResolution);
			this.tabPagePrinter.Controls.Add(this.groupBoxPDFPrinter);
			this.tabPagePrinter.Controls.Add(this.groupBoxMonitor);
			this.tabPagePrinter.Controls.Add(this.groupBoxPrinter);
			resources.ApplyResources(this.tabPagePrinter, "tabPagePrinter");
			this.tabPagePrinter.Name = "tabPagePrinter";
			this.tabPagePrinter.UseVisualStyleBackColor = true;
			// 
			// groupBoxImageResolution
			// 
			this.groupBoxImageResolution.Controls.Add(this.buttonImageResDefault);
			this.groupBoxImageResolution.Controls.Add(this.buttonImageResAdd);
			this.groupBoxImageResolution.Controls.Add(this.buttonImageResDelete);
			this.groupBoxImageResolution.Controls.Add(this.listViewImageRes);
			resources.ApplyResources(this.groupBoxImageResolution, "groupBoxImageResolution");
			this.groupBoxImageResolution.Name = "groupBoxImageResolution";
			this.groupBoxImageResolution.TabStop = false;
			// 
			// buttonImageResDefault
			// 
			resources.ApplyResources(this.buttonImageResDefault, "buttonImageResDefault");
			this.buttonImageResDefault.Name = "buttonImageResDefault";
			this.buttonImageResDefault.Click += new System.EventHandler(this.buttonImageResDefault_Click);
			// 
			// buttonImageResAdd
			// 
			resources.ApplyResources(this.buttonImageResAdd, "buttonImageResAdd");
			this.buttonImageResAdd.Name = "buttonImageResAdd";
			this.buttonImageResAdd.Click += new System.EventHandler(this.buttonImageResAdd_Click);
			// 
			// buttonImageResDelete
			// 
			resources.ApplyResources(this.buttonImageResDelete, "buttonImageResDelete");
			this.buttonImageResDelete.Name = "buttonImageResDelete";
			this.buttonImageResDelete.Click += new System.EventHandler(this.buttonImageResDelete_Click);
			// 
			// listViewImageRes
			// 
			resources.ApplyResources(this.listViewImageRes, "listViewImageRes");
			this.listViewImageRes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderRes});
			this.listViewImageRes.FullRowSelect = true;
			this.listViewImageRes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewImageRes.HideSelection = false;
			this.listViewImageRes.MultiSelect = false;
			this.listViewImageRes.Name = "listViewImageRes";
			this.listViewImageRes.UseCompatibleStateImageBehavior = false;
			this.listViewImageRes.View = System.Windows.Forms.View.Details;
			this.listViewImageRes.SelectedIndexChanged += new System.EventHandler(this.listViewImageRes_SelectedIndexChanged);
			this.listViewImageRes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewImageRes_KeyDown);
			// 
			// columnHeaderRes
			// 
			resources.ApplyResources(this.columnHeaderRes, "columnHeaderRes");
			// 
			// groupBoxPDFPrinter
			// 
			this.groupBoxPDFPrinter.Controls.Add(this.checkBoxStaplerContextMenu);
			this.groupBoxPDFPrinter.Controls.Add(this.buttonFolderOptions);
			this.groupBoxPDFPrinter.Controls.Add(this.checkBoxOpenInViewer);
			this.groupBoxPDFPrinter.Controls.Add(this.checkBoxDeleteTempPS);
			this.groupBoxPDFPrinter.Controls.Add(this.checkBoxPromptFileName);
			resources.ApplyResources(this.groupBoxPDFPrinter, "groupBoxPDFPrinter");
			this.groupBoxPDFPrinter.Name = "groupBoxPDFPrinter";
			this.groupBoxPDFPrinter.TabStop = false;
			// 
			// checkBoxStaplerContextMenu
			// 
			resources.ApplyResources(this.checkBoxStaplerContextMenu, "checkBoxStaplerContextMenu");
			this.checkBoxStaplerContextMenu.Name = "checkBoxStaplerContextMenu";
			this.checkBoxStaplerContextMenu.CheckedChanged += new System.EventHandler(this.checkBoxStaplerContextMenu_CheckedChanged);
			// 
			// buttonFolderOptions
			// 
			resources.ApplyResources(this.buttonFolderOptions, "buttonFolderOptions");
			this.buttonFolderOptions.Name = "buttonFolderOptions";
			this.buttonFolderOptions.UseVisualStyleBackColor = true;
			this.buttonFolderOptions.Click += new System.EventHandler(this.buttonFolderOptions_Click);
			// 
			// checkBoxOpenInViewer
			// 
			resources.ApplyResources(this.checkBoxOpenInViewer, "checkBoxOpenInViewer");
			this.checkBoxOpenInViewer.Name = "checkBoxOpenInViewer";
			this.checkBoxOpenInViewer.CheckedChanged += new System.EventHandler(this.checkBoxOpenInViewer_CheckedChanged);
			// 
			// checkBoxDeleteTempPS
			// 
			resources.ApplyResources(this.checkBoxDeleteTempPS, "checkBoxDeleteTempPS");
			this.checkBoxDeleteTempPS.Name = "checkBoxDeleteTempPS";
			this.checkBoxDeleteTempPS.CheckedChanged += new System.EventHandler(this.checkBoxDeleteTempPS_CheckedChanged);
			// 
			// checkBoxPromptFileName
			// 
			resources.ApplyResources(this.checkBoxPromptFileName, "checkBoxPromptFileName");
			this.checkBoxPromptFileName.Name = "checkBoxPromptFileName";
			this.checkBoxPromptFileName.CheckedChanged += new System.EventHandler(this.checkBoxPromptFileName_CheckedChanged);
			// 
			// groupBoxMonitor
			// 
			this.groupBoxMonitor.Controls.Add(this.buttonMonitorStop);
			this.groupBoxMonitor.Controls.Add(this.textBoxMonitorStatus);
			this.groupBoxMonitor.Controls.Add(this.labelMonitorStatus);
			this.groupBoxMonitor.Controls.Add(this.buttonMonitorRestart);
			this.groupBoxMonitor.Controls.Add(this.textBoxMonitorExe);
			this.groupBoxMonitor.Controls.Add(this.labelPrinterMonitor);
			resources.ApplyResources(this.groupBoxMonitor, "groupBoxMonitor");
			this.groupBoxMonitor.Name = "groupBoxMonitor";
			this.groupBoxMonitor.TabStop = false;
			// 
			// buttonMonitorStop
			// 
			resources.ApplyResources(this.buttonMonitorStop, "buttonMonitorStop");
			this.buttonMonitorStop.Name = "buttonMonitorStop";
			this.buttonMonitorStop.Click += new System.EventHandler(this.buttonMonitorStop_Click);
			// 
			// textBoxMonitorStatus
			// 
			resources.ApplyResources(this.textBoxMonitorStatus, "textBoxMonitorStatus");
			this.textBoxMonitorStatus.Name = "textBoxMonitorStatus";
			this.textBoxMonitorStatus.ReadOnly = true;
			// 
			// labelMonitorStatus
			// 
			resources.ApplyResources(this.labelMonitorStatus, "labelMonitorStatus");
			this.labelMonitorStatus.Name = "labelMonitorStatus";
			// 
			// buttonMonitorRestart
			// 
			resources.ApplyResources(this.buttonMonitorRestart, "buttonMonitorRestart");
			this.buttonMonitorRestart.Name = "buttonMonitorRestart";
			this.buttonMonitorRestart.Click += new System.EventHandler(this.buttonMonitorRestart_Click);
			// 
			// textBoxMonitorExe
			// 
			resources.ApplyResources(this.textBoxMonitorExe, "textBoxMonitorExe");
			this.textBoxMonitorExe.Name = "textBoxMonitorExe";
			this.textBoxMonitorExe.ReadOnly = true;
			// 
			// labelPrinterMonitor
			// 
			resources.ApplyResources(this.labelPrinterMonitor, "labelPrinterMonitor");
			this.labelPrinterMonitor.Name = "labelPrinterMonitor";
			// 
			// groupBoxPrinter
			// 
			this.groupBoxPrinter.Controls.Add(this.buttonAddForms);
			this.groupBoxPrinter.Controls.Add(this.labelDefaultPage);
			this.groupBoxPrinter.Controls.Add(this.comboBoxDefaultPage);
			this.groupBoxPrinter.Controls.Add(this.textBoxPrinterPort);
			this.groupBoxPrinter.Controls.Add(this.textBoxPrinterDriver);
			this.groupBoxPrinter.Controls.Add(this.textBoxPrinterName);
			this.groupBoxPrinter.Controls.Add(this.labelPrinterPort);
			this.groupBoxPrinter.Controls.Add(this.labelPrinterDriver);
			this.groupBoxPrinter.Controls.Add(this.labelPrinterName);
			this.groupBoxPrinter.Controls.Add(this.buttonClean);
			this.groupBoxPrinter.Controls.Add(this.buttonReinstallPrinter);
			resources.ApplyResources(this.groupBoxPrinter, "groupBoxPrinter");
			this.groupBoxPrinter.Name = "groupBoxPrinter";
			this.groupBoxPrinter.TabStop = false;
			// 
			// buttonAddForms
			// 
			resources.ApplyResources(this.buttonAddForms, "buttonAddForms");
			this.buttonAddForms.Name = "buttonAddForms";
			this.buttonAddForms.Click += new System.EventHandler(this.buttonAddForms_Click);
			// 
			// labelDefaultPage
			// 
			resources.ApplyResources(this.labelDefaultPage, "labelDefaultPage");
			this.labelDefaultPage.Name = "labelDefaultPage";
			// 
			// comboBoxDefaultPage
			// 
			this.comboBoxDefaultPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDefaultPage.Items.AddRange(new object[] {
            "comboBoxDefaultPage.Items",
            "comboBoxDefaultPage.Items1"});
			resources.ApplyResources(this.comboBoxDefaultPage, "comboBoxDefaultPage");
			this.comboBoxDefaultPage.Name = "comboBoxDefaultPage";
			this.comboBoxDefaultPage.SelectedIndexChanged += new System.EventHandler(this.comboBoxDefaultPage_SelectedIndexChanged);
			// 
			// textBoxPrinterPort
			// 
			resources.ApplyResources(this.textBoxPrinterPort, "textBoxPrinterPort");
			this.textBoxPrinterPort.Name = "textBoxPrinterPort";
			this.textBoxPrinterPort.ReadOnly = true;
			// 
			// textBoxPrinterDriver
			// 
			resources.ApplyResources(this.textBoxPrinterDriver, "textBoxPrinterDriver");
			this.textBoxPrinterDriver.Name = "textBoxPrinterDriver";
			this.textBoxPrinterDriver.ReadOnly = true;
			// 
			// textBoxPrinterName
			// 
			resources.ApplyResources(this.textBoxPrinterName, "textBoxPrinterName");
			this.textBoxPrinterName.Name = "textBoxPrinterName";
			this.textBoxPrinterName.ReadOnly = true;
			// 
			// labelPrinterPort
			// 
			resources.ApplyResources(this.labelPrinterPort, "labelPrinterPort");
			this.labelPrinterPort.Name = "labelPrinterPort";
			// 
			// labelPrinterDriver
			// 
			resources.ApplyResources(this.labelPrinterDriver, "labelPrinterDriver");
			this.labelPrinterDriver.Name = "labelPrinterDriver";
			// 
			// labelPrinterName
			// 
			resources.ApplyResources(this.labelPrinterName, "labelPrinterName");
			this.labelPrinterName.Name = "labelPrinterName";
			// 
			// buttonClean
			// 
			resources.ApplyResources(this.buttonClean, "buttonClean");
			this.buttonClean.Name = "buttonClean";
			this.toolTip.SetToolTip(this.buttonClean, CoreLoc.Translated.ButtonCleanToolTip);
			this.buttonClean.UseVisualStyleBackColor = true;
			this.buttonClean.Click += new System.EventHandler(this.buttonClean_Click);
			// 
			// buttonReinstallPrinter
			// 
			this.buttonReinstallPrinter.ContextMenu = this.contextMenuPrinter;
			resources.ApplyResources(this.buttonReinstallPrinter, "buttonReinstallPrinter");
			this.buttonReinstallPrinter.Name = "buttonReinstallPrinter";
			this.buttonReinstallPrinter.Click += new System.EventHandler(this.ReinstallPrinter_Click);
			// 
			// contextMenuPrinter
			// 
			this.contextMenuPrinter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemInstallPrinter,
            this.menuItemUninstallPrinter});
			// 
			// menuItemInstallPrinter
			// 
			this.menuItemInstallPrinter.Index = 0;
			resources.ApplyResources(this.menuItemInstallPrinter, "menuItemInstallPrinter");
			this.menuItemInstallPrinter.Click += new System.EventHandler(this.menuItemInstall_Click);
			// 
			// menuItemUninstallPrinter
			// 
			this.menuItemUninstallPrinter.Index = 1;
			resources.ApplyResources(this.menuItemUninstallPrinter, "menuItemUninstallPrinter");
			this.menuItemUninstallPrinter.Click += new System.EventHandler(this.menuItemUninstall_Click);
			// 
			// tabPagePageSizes
			// 
			this.tabPagePageSizes.Controls.Add(this.labelPDFType);
			this.tabPagePageSizes.Controls.Add(this.comboBoxPrinterType);
			this.tabPagePageSizes.Controls.Add(this.buttonPC3Change);
			this.tabPagePageSizes.Controls.Add(this.textBoxPC3Folder);
			this.tabPagePageSizes.Controls.Add(this.labelPC3Folder);
			this.tabPagePageSizes.Controls.Add(this.checkBoxArchPageSizes);
			this.tabPagePageSizes.Controls.Add(this.checkBoxISOPageSizes);
			this.tabPagePageSizes.Controls.Add(this.checkBoxAnsiPageSizes);
			this.tabPagePageSizes.Controls.Add(this.buttonPageSizesClear);
			this.tabPagePageSizes.Controls.Add(this.buttonPageSizesRefresh);
			this.tabPagePageSizes.Controls.Add(this.buttonPageSizesRebuild);
			this.tabPagePageSizes.Controls.Add(this.labelDiplayPageSizeFilter);
			this.tabPagePageSizes.Controls.Add(this.checkedListBoxPageSizes);
			resources.ApplyResources(this.tabPagePageSizes, "tabPagePageSizes");
			this.tabPagePageSizes.Name = "tabPagePageSizes";
			this.tabPagePageSizes.UseVisualStyleBackColor = true;
			// 
			// labelPDFType
			// 
			resources.ApplyResources(this.labelPDFType, "labelPDFType");
			this.labelPDFType.Name = "labelPDFType";
			// 
			// comboBoxPrinterType
			// 
			this.comboBoxPrinterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrinterType.Items.AddRange(new object[] {
            "comboBoxPrinterType.Items",
            "comboBoxPrinterType.Items1"});
			resources.ApplyResources(this.comboBoxPrinterType, "comboBoxPrinterType");
			this.comboBoxPrinterType.Name = "comboBoxPrinterType";
			this.comboBoxPrinterType.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrinterType_SelectedIndexChanged);
			// 
			// buttonPC3Change
			// 
			resources.ApplyResources(this.buttonPC3Change, "buttonPC3Change");
			this.buttonPC3Change.Name = "buttonPC3Change";
			this.buttonPC3Change.Click += new System.EventHandler(this.buttonPC3Change_Click);
			// 
			// textBoxPC3Folder
			// 
			resources.ApplyResources(this.textBoxPC3Folder, "textBoxPC3Folder");
			this.textBoxPC3Folder.Name = "textBoxPC3Folder";
			this.textBoxPC3Folder.ReadOnly = true;
			this.toolTip.SetToolTip(this.textBoxPC3Folder, CoreLoc.Translated.TextBoxPC3FolderToolTip);
			this.textBoxPC3Folder.DoubleClick += new System.EventHandler(this.textBoxPC3Folder_DoubleClick);
			// 
			// labelPC3Folder
			// 
			resources.ApplyResources(this.labelPC3Folder, "labelPC3Folder");
			this.labelPC3Folder.Name = "labelPC3Folder";
			this.toolTip.SetToolTip(this.labelPC3Folder, CoreLoc.Translated.LabelPC3FolderToolTip);
			this.labelPC3Folder.DoubleClick += new System.EventHandler(this.labelPC3Folder_DoubleClick);
			// 
			// checkBoxArchPageSizes
			// 
			resources.ApplyResources(this.checkBoxArchPageSizes, "checkBoxArchPageSizes");
			this.checkBoxArchPageSizes.Name = "checkBoxArchPageSizes";
			this.checkBoxArchPageSizes.CheckedChanged += new System.EventHandler(this.checkBoxArchPageSizes_CheckedChanged);
			// 
			// checkBoxISOPageSizes
			// 
			resources.ApplyResources(this.checkBoxISOPageSizes, "checkBoxISOPageSizes");
			this.checkBoxISOPageSizes.Name = "checkBoxISOPageSizes";
			this.checkBoxISOPageSizes.CheckedChanged += new System.EventHandler(this.checkBoxISOPageSizes_CheckedChanged);
			// 
			// checkBoxAnsiPageSizes
			// 
			resources.ApplyResources(this.checkBoxAnsiPageSizes, "checkBoxAnsiPageSizes");
			this.checkBoxAnsiPageSizes.Name = "checkBoxAnsiPageSizes";
			this.checkBoxAnsiPageSizes.CheckedChanged += new System.EventHandler(this.checkBoxAnsi_CheckedChanged);
			// 
			// buttonPageSizesClear
			// 
			resources.ApplyResources(this.buttonPageSizesClear, "buttonPageSizesClear");
			this.buttonPageSizesClear.Name = "buttonPageSizesClear";
			this.buttonPageSizesClear.Click += new System.EventHandler(this.buttonPageSizesClear_Click);
			// 
			// buttonPageSizesRefresh
			// 
			resources.ApplyResources(this.buttonPageSizesRefresh, "buttonPageSizesRefresh");
			this.buttonPageSizesRefresh.Name = "buttonPageSizesRefresh";
			this.buttonPageSizesRefresh.Click += new System.EventHandler(this.buttonPageSizesRefresh_Click);
			// 
			// buttonPageSizesRebuild
			// 
			resources.ApplyResources(this.buttonPageSizesRebuild, "buttonPageSizesRebuild");
			this.buttonPageSizesRebuild.Name = "buttonPageSizesRebuild";
			this.buttonPageSizesRebuild.Click += new System.EventHandler(this.buttonPageSizesRebuild_Click);
			// 
			// labelDiplayPageSizeFilter
			// 
			resources.ApplyResources(this.labelDiplayPageSizeFilter, "labelDiplayPageSizeFilter");
			this.labelDiplayPageSizeFilter.Name = "labelDiplayPageSizeFilter";
			// 
			// checkedListBoxPageSizes
			// 
			this.checkedListBoxPageSizes.CheckOnClick = true;
			resources.ApplyResources(this.checkedListBoxPageSizes, "checkedListBoxPageSizes");
			this.checkedListBoxPageSizes.Name = "checkedListBoxPageSizes";
			this.checkedListBoxPageSizes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxPageSizes_ItemCheck);
			// 
			// timerRefresh
			// 
			this.timerRefresh.Enabled = true;
			this.timerRefresh.Interval = 1000;
			this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
			// 
			// buttonApply
			// 
			resources.ApplyResources(this.buttonApply, "buttonApply");
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// openFileDialogSettingsRestore
			// 
			this.openFileDialogSettingsRestore.FileName = "Backup.zip";
			resources.ApplyResources(this.openFileDialogSettingsRestore, "openFileDialogSettingsRestore");
			// 
			// saveFileDialogSettingsBackup
			// 
			resources.ApplyResources(this.saveFileDialogSettingsBackup, "saveFileDialogSettingsBackup");
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.tabControlMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.Name = "FormPbMngr";
			this.Load += new System.EventHandler(this.FormPbMngr_Load);
			this.panelBrew.ResumeLayout(false);
			this.panelBrew.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			this.tabControlMain.ResumeLayout(false);
			this.tabPagePlugin.ResumeLayout(false);
			this.tabPageNetConfig.ResumeLayout(false);
			this.tabPageNetConfig.PerformLayout();
			this.tabPagePrinter.ResumeLayout(false);
			this.groupBoxImageResolution.ResumeLayout(false);
			this.groupBoxPDFPrinter.ResumeLayout(false);
			this.groupBoxMonitor.ResumeLayout(false);
			this.groupBoxMonitor.PerformLayout();
			this.groupBoxPrinter.ResumeLayout(false);
			this.groupBoxPrinter.PerformLayout();
			this.tabPagePageSizes.ResumeLayout(false);
			this.tabPagePageSizes.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Writes a plain-text list of the command-line switches to a temp file and opens it with
		/// the shell's association for .txt. Any failure while writing or launching is swallowed,
		/// so /help shows nothing if it fails.
		/// </summary>
		static private void ShowCmdLineHelp()
		{
			try
			{
				string sHelpFile = Path.Combine(Path.GetTempPath(), "PBAdmin Help.Txt");
				// Opened with append false, so each call overwrites the previous help file. The
				// encoding is ASCII.
				using (StreamWriter writer = new StreamWriter(sHelpFile, false, Encoding.ASCII))
				{
					writer.WriteLine("Mirilix Administrator help");
					writer.WriteLine();
					writer.WriteLine("/help  or /?                  Shows command line help for PbMngr5.exe.");
					writer.WriteLine("/about                        Displays about screen for Mirilix Revu.");
					writer.WriteLine("/printername                  Displays the printer name used by Mirilix Revu");
					writer.WriteLine("/printerdpi <number>          Sets the default DPI of the Mirilix PDF printer");
					writer.WriteLine("/dvon                         Makes Mirilix Revu the default pdf editor.");
					writer.WriteLine("/dvoff                        Resets the default pdf editor.");
					writer.WriteLine();
					writer.WriteLine("/setup [parameters]           Setup is used to initialize the Mirilix Revu products.");
					writer.WriteLine("        /DVON                 Makes Mirilix Revu the default pdf editor.");
					// A pointer size of 8 means a 64-bit process, and only then is the 32-bit
					// viewer switch listed.
					if (IntPtr.Size == 8)
					{
						writer.WriteLine("        /DVON32               Makes Mirilix Revu 32 bit the default pdf editor.");
					}
					writer.WriteLine("        /DVOFF                Resets the default pdf editor.  Required parameter to avoid changing default viewer to Revu.");
					writer.WriteLine("        /IF:<flags>           Bitwise flags to install plugins into:");
					writer.WriteLine("                                Office(1), AutoCad(2), AutoCad Lt(4), SolidWorks(8), Revit(16),");
					writer.WriteLine("                                IE(32), ProjectWise(64), Outlook(128), Inventor(512)");
					writer.WriteLine("        /DPS:[A4 or Letter]   Default page size to use with Mirilix PDF printer.");
					writer.WriteLine("        /NCPATH:<path>        Netconfig path.");
					writer.WriteLine("        /JOPATH:<path>        Job options path.");
					writer.WriteLine("        /PREFSPATH:<path>     Path to a Mirilix Revu preferences setup file.");
					writer.WriteLine("        /QL                   Enable Quick Launch of Revu.");
					writer.WriteLine("        /QLINKOFF             Disable Excel Live Link Plugin.");
					writer.WriteLine("        /QLINKON              Enable Excel Live Link Plugin.");
					writer.WriteLine();
					writer.WriteLine("/latest                      Use the latest installed version of Mirilix Administrator to execute the commandline.");
					writer.Flush();
				}
				Process.Start(sHelpFile);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Program entry logic. It sets DPI awareness, UI culture and visual styles, then may hand
		/// off to a newer administrator. Otherwise it dispatches on the first argument, or opens
		/// the form when there are no arguments. Errors inside the inner block are logged, and
		/// anything escaping the outer block is shown in a message box.
		/// </summary>
		[STAThread]
		public static void DoMain(string[] args)
		{
			try
			{
				// Turn on DPI awareness
				if (FormsUtil.IsVistaOrNewer)
				{
					// Must run before any window is created for the process to be treated as DPI
					// aware.
					User32.SetProcessDPIAware();
				}

				CultureInfo cultureInfo;
				if (LocalizationUtil.TryProcessLanguage(out cultureInfo))
				{
					// Only changes the default UI culture when a language was found, so translated
					// strings follow it from here on.
					CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
				}
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				// Must precede CheckExecLatestBBAdmin, which reads AdminManager.RevuVersions and
				// writes to AdminManager.log.
				AdminManager.StaticInit();

				// May blank a "/latest" entry in args in place before handing the array to another
				// administrator.
				bool bExecLatestBBAdmin = CheckExecLatestBBAdmin (args);
				if (bExecLatestBBAdmin == true)
				{
					// A newer administrator was started with these arguments, so this process does
					// nothing more.
					return;
				}

				try
				{
					AdminManager.log.Begin ("FormPbMngr.Main");
					// Each argument is logged with its position, for example "Args[0]= /setup".
					if (args != null && args.Length > 0)
					{
						AdminManager.log.Log ("CommandLine");
						for (int i = 0; i < args.Length ; i++)
						{
							AdminManager.log.Log("Args[" + i.ToString() + "]= " + args[i]);
						}
					}
					if (args.Length > 0)
					{
						string arg0 = args[0];
						// Only the first argument is lower-cased and matched, so "/HELP" and
						// "/help" behave alike. Later arguments are handled per case.
						string sLocalArg0 = arg0.ToLower();

						switch (sLocalArg0)
						{
							case "/help":
							case "/?":
							{
								ShowCmdLineHelp();
								break;
							}

							case "/uninstall":
							{
								// Runs without a form or prompts. ProcessUninstall gets true,
								// meaning suite-only, when CheckProxyRequiredInstall reports that
								// no proxy install is needed.
								AdminManager manager1 = new AdminManager((Form)null);
								manager1.Silent = true;
								manager1.Load();
								bool bUninstallSuiteOnly = ! AdminManager.CheckProxyRequiredInstall(false, true);
								manager1.ProcessUninstall(bUninstallSuiteOnly);
								break;
							}

							case "/about":
							{
								// The form is built only to supply a window handle for the about
								// box. It is never shown, and the using block disposes it
								// afterwards.
								using (FormPbMngr form = new FormPbMngr())
								{
									form.menuItemAbout_Click(form, null);
								}
								break;
							}

							case "/printername":
							{
								// Prints or reports the printer name with no owner window.
								AdminManager manager = new AdminManager((Form)null);
								manager.Load();
								manager.ManagePrinter.ShowPrinterName((IWin32Window)null);
								break;
							}

							case "/printerdpi":
							{
								int iDPI = 600;

								// A missing or non-numeric value falls back to 600.
								if (args.Length > 1 && !int.TryParse(args[1], out iDPI))
								{
									// TryParse stores 0 in iDPI when it fails, so the default must
									// be restored here. For example, "/printerdpi abc" gives 600,
									// "/printerdpi 300" gives 300, and no value keeps 600.
									iDPI = 600;
								}
								AdminManager manager = new AdminManager((Form)null);
								manager.Load();
								manager.ManagePrinter.SetPrinterDPI(iDPI);
								break;
							}

							case "/revuyear":
							{
								// Without a year value the switch does nothing. With one, the
								// manager records it as the Revu version and then runs
								// CheckAndUpdate.
								string sYear = null;

								if (args.Length > 1)
								{
									sYear = args[1];
								}
								else
								{
									break;
								}

								AdminManager manager = new AdminManager((Form)null);
								manager.Load();
								manager.SetRevuVersion(sYear);
								manager.CheckAndUpdate();
								break;
							}

							case "/sbsrepair":
							{
								// Same uninstall and reinstall as /reinstallptr, except that
								// NoInstallPrinter(false) can stop it after the uninstall, leaving
								// the printer removed.
								AdminManager manager = new AdminManager((Form)null);
								manager.Load();
								manager.ManagePrinter.PrinterUninstall(false);

								// Two rounds of message pumping and one-second sleeps, with a
								// forced collection in between. This gives about two seconds, and
								// lets pending finalizers run, between the uninstall and the
								// install.
								Application.DoEvents();
								Thread.Sleep(1000);
								GC.Collect();
								GC.WaitForPendingFinalizers();
								Application.DoEvents();
								Thread.Sleep(1000);

								if (manager.NoInstallPrinter(false))
								{
									break;
								}

								if (manager.ManagePrinter.PrinterInstall(null) == true)
								{
									// Page sizes are synchronized only after a successful install.
									// The outcome goes to standard output for the calling script.
									PageSizeConfig.Synchronize();
									Console.Out.WriteLine("Reinstall Printer Success");
								}
								else
								{
									Console.Out.WriteLine("Reinstall Printer Failed");
								}
								break;
							}

							case "/reinstallptr":
							{
								AdminManager manager = new AdminManager((Form)null);
								manager.Load();
								manager.ManagePrinter.PrinterUninstall(false);

								Application.DoEvents();
								Thread.Sleep(1000);
								GC.Collect();
								GC.WaitForPendingFinalizers();
								Application.DoEvents();
								Thread.Sleep(1000);

								if (manager.ManagePrinter.PrinterInstall(null) == true)
								{
									PageSizeConfig.Synchronize();
									Console.Out.WriteLine("Reinstall Printer Success");
								}
								else
								{
									Console.Out.WriteLine("Reinstall Printer Failed");
								}
								break;
							}

							case "/uninstallptr":
							{
								AdminManager manager = new AdminManager((Form)null);
								manager.Load();
								// Removes the printer, records through NoInstallPrinter(true) (its
								// result is not used), and stops every print monitor instance.
								manager.ManagePrinter.PrinterUninstall(false);
								manager.NoInstallPrinter(true);
								manager.ManagePrinter.MonitorRestart(ManagePrinter.PrintMonitorKillTypes.KillAll);
								break;
							}

							case "/setup":
							{
								// Defaults used when a switch is absent: default viewer on, 64-bit
								// when the OS is 64-bit, Letter page size, and the brand's product
								// year.
								bool bDefaultViewerOn = true;
								bool bIs64BitInstall = Environment.Is64BitOperatingSystem ? true : false;
								bool bEnableQuickLaunch = false;
								bool bAnalyticsEnabled = false;
								bool bEnableNoDesktopRevu = true;
								bool bEnableDesktopStapler = false;
								bool bUninstallLabs = false;

								int iInstallFlag = 0;
								// Three-way value passed to ProcessInstall. It is 0 when neither
								// QLINK switch is given, 1 for /QLINKOFF and -1 for /QLINKON, and
								// the later switch on the line wins.
								int iEnableQLink = 0;

								string sDefaultPageSize  = "Letter";
								string sNCPath = "";
								string sJOPath = "";
								string sPrefsPath = "";
								string strYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
								// Starts at 1 because args[0] is "/setup" itself. Unknown switches
								// fall through the inner switch and are ignored.
								for (int i = 1; i < args.Length; i++)
								{
									string sFlag = args[i];
									string sArg  = null;
									// Splits at the first colon only, so a value can contain
									// colons. "/ncpath:C:\nc" gives pos 7, sArg "C:\nc" and switch
									// "/NCPATH".
									int pos      = sFlag.IndexOf(':');

									if (pos == -1)
									{
										// Without a colon the whole argument is the switch and
										// sArg stays null, so "/dvoff" becomes "/DVOFF".
										pos = sFlag.Length;
									}
									else
									{
										sArg = sFlag.Substring(pos + 1, sFlag.Length - (pos + 1));
									}

									string sSwitch = sFlag.Substring(0, pos).ToUpper();
									switch(sSwitch)
									{
										case "/DVON":
											bDefaultViewerOn = true;
											break;

										case "/DVOFF":
											bDefaultViewerOn = false;
											break;

										case "/DVON32":
											bDefaultViewerOn = true;
											bIs64BitInstall = false;
											break;

										case "/IF":
											// "/IF:9" sets 9, which the help text lists as
											// Office(1) plus SolidWorks(8). A value that is not a
											// number leaves iInstallFlag at 0.
											int.TryParse(sArg, out iInstallFlag);
											break;

										case "/DPS":
											sDefaultPageSize = sArg;
											break;

										case "/NCPATH":
											sNCPath = sArg;
											break;

										case "/JOPATH":
											sJOPath = sArg;
											break;

										case "/PREFSPATH":
											sPrefsPath = sArg;
											break;

										case "/QL":
											bEnableQuickLaunch = true;
											break;

										case "/ANALYTICS":
											bAnalyticsEnabled = true;
											break;

										case "/NODESKREVU":
											bEnableNoDesktopRevu = false;
											break;

										case "/DESKSTAPLER":
											bEnableDesktopStapler = true;
											break;

										case "/YEAR":
											// The year value is normalized by GetYear before it
											// reaches the install.
											strYear = GetYear(sArg);
											break;

										case "/QLINKOFF":
											iEnableQLink = 1;
											break;

										case "/QLINKON":
											iEnableQLink = -1;
											break;

										case "/UNINSTLABS":
											bUninstallLabs = true;
											break;
									}
								}

								AdminManager manager = new AdminManager((Form)null);
								manager.Silent = true;

								// The labs flag alone takes a separate path that never calls Load.
								// It either removes the labs plugins or creates and adds them for
								// strYear.
								if (iInstallFlag == (int)ManagePlugins.Labs.LABS_BASE)
								{
									if (bUninstallLabs)
									{
										manager.ManagePlugins.UninstallLabsPlugins();
									}
									else
									{
										manager.ManagePlugins.CreateLabsPlugins(strYear);
										manager.ManagePlugins.PluginAdd(iInstallFlag, strYear);
									}
								}
								else
								{
									// Every other flag value loads the manager and runs the full
									// silent install with all parsed options.
									manager.Load();

									manager.ProcessInstall(iInstallFlag, bDefaultViewerOn, bIs64BitInstall, sDefaultPageSize, sNCPath, sJOPath,
										sPrefsPath, bEnableQuickLaunch, bAnalyticsEnabled, bEnableNoDesktopRevu, bEnableDesktopStapler, strYear, iEnableQLink);

								}
								break;
							}

							case "/startsbsbbprint":
								// Loads the manager and asks it to start the remaining print
								// process.
								AdminManager adminManager = new AdminManager((Form)null);
								adminManager.Load ();
								adminManager.StartLatestRemainingBBPrint ();
								break;

							default:
							{
								// An unrecognized first argument opens the UI, just like a run
								// with no arguments, after synchronizing page sizes.
								PageSizeConfig.Synchronize();

								using (FormPbMngr form = new FormPbMngr())
								{
									Application.Run(form);
								}
								break;
							}
						}

						// Runs after every recognized switch and after the form closes, so page
						// sizes are synchronized on the way out as well.
						PageSizeConfig.Synchronize();
					}
					else if (AdminManager.CheckAdminProcesses() == false)
					{
						PageSizeConfig.Synchronize();
						using (FormPbMngr form = new FormPbMngr())
						{
							Application.Run(form);
						}
					}
				}
				catch (Exception e)
				{
					AdminManager.log.Err((string)null, (string)null, e);
				}
				finally
				{
					// Ends the log scope opened by Begin even when an exception was logged. The
					// log is closed afterwards.
					AdminManager.log.End((string)null);
				}

				AdminManager.log.Close ();
			}
			catch (Exception ex)
			{
				// Catches failures outside the logged block, for example during culture or
				// StaticInit setup, and reports them in a message box.
				MessageBox.Show(CoreLoc.Translated.ErrorGeneralException + ex.Message, AdminConst.APP_NAME);
			}
		}

		/// <summary>
		/// Normalizes a /YEAR value. Null or empty input yields the brand's product year. A number
		/// of 2016 or more is returned unchanged, so "2019" stays "2019". A value that is not a
		/// number throws in Convert.ToInt32, is logged, and yields an empty string.
		/// </summary>
		static private string GetYear(string pYear)
		{
			if (string.IsNullOrEmpty(pYear))
			{
				return UtilitiesFactory.Worker.GetBrand().ProductYear;
			}
			string strNewYear = string.Empty;

			try
			{
				int iYear = Convert.ToInt32(pYear);
				if (iYear >= 2016)
				{
					return pYear;
				}

				// Smaller years are compared with the plugin version in the machine registry. The
				// method returns an empty string when the key is absent.
				RegistryKey hKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Plugins");

				if (hKey == null)
				{
					return strNewYear;
				}

				string strRegVersionPlugin = (string) hKey.GetValue("VersionPlugin");
				if (string.IsNullOrEmpty(strRegVersionPlugin) == false)
				{
					string strLink = string.Empty;
					int ixDot = strRegVersionPlugin.IndexOf('.');
					if (ixDot > 0)
					{
						// Builds a four-digit year from the text before the first dot, so a
						// VersionPlugin of "15.2" gives "2015". A dot at position 0 or no dot
						// skips the comparison.
						strLink = "20" + strRegVersionPlugin.Substring(0, ixDot);
						if (pYear == strLink)
						{
							strNewYear = "";
						}
					}
				}
				hKey.Close();
			}
			catch (Exception ex)
			{
				AdminManager.log.Err (null, null, ex);
			}
			return strNewYear;
		}

		#endregion

		//----------------------------------------------------------------------------//
		// Private Functions
		//----------------------------------------------------------------------------//

		#region Private Methods

		private void FormPbMngr_Load (object sender, EventArgs e)
		{
			// Fills every control, then calls the page-size ItemCheck handler with null arguments.
			// That sets the ANSI, ISO and ARCH checkboxes from the current checks without changing
			// any item.
			RefreshDisplay();
			checkedListBoxPageSizes_ItemCheck(null, null);
			// Keeps the logo's aspect ratio at the box's current width. A 100×400 image in an
			// 80-pixel-wide box gets a height of 320. It relies on the brand logo set in the
			// constructor being non-null.
			float fImageRatio = (float)pictureBoxLogo.Image.Height/(float)pictureBoxLogo.Image.Width;
			pictureBoxLogo.Height = (int)((float)pictureBoxLogo.Width * fImageRatio);

			CheckForAdminPermissions();
		}

		/// <summary>
		/// Runs once on Load. Users who are not administrators cannot reinstall or install the
		/// printer or change the default page, but the uninstall menu item stays enabled.
		/// </summary>
		private void CheckForAdminPermissions()
		{
			if (EnvironmentUtil.IsLoggedInUserAdmin == false)
			{
				this.buttonReinstallPrinter.Enabled = false;
				this.comboBoxDefaultPage.Enabled = false;
				this.menuItemInstallPrinter.Enabled = false;
			}
		}

		/// <summary>
		/// Copies manager state into the controls. The plugin list, the DPI list and the media list
		/// are rebuilt only when their manager flags ask for it, and each flag is then cleared.
		/// Scalar settings are copied on every call. Exceptions are logged and not rethrown.
		/// </summary>
		private void RefreshDisplay ()
		{
			try
			{
				// Re-entry guard. Control writes below raise change events, and handlers that call
				// RefreshDisplay back return here.
				if (m_bRefreshingDisplay)
				{
					return;
				}

				m_bRefreshingDisplay = true;
				Library.ManagePlugins manManager = m_oAdminManager.ManagePlugins;
				if (manManager.RefreshPlugins)
				{
					checkedListBox.Items.Clear();
					var listPlugins = manManager.Plugins;
					foreach (var curPlugin in listPlugins)
					{
						// Plugins are added in list order, so a row index equals the plugin's
						// index in ManagePlugins. IsPluginEnabled, SetPluginSelected and
						// UpdateDisabledCheckBoxes all rely on that.
						curPlugin.AddTo(checkedListBox);
					}
					UpdateDisabledCheckBoxes();

                    if(System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture != System.Runtime.InteropServices.Architecture.Arm64)
                    {
						string sLabel = CoreLoc.Translated.GroupBoxAutoCheckoutSP + " - " + CoreLoc.Translated.StrRevu + " " + UtilitiesFactory.Worker.GetBrand().ProductYear;
						
						// The browser row is appended after all plugins, and its index is kept so
						// the ItemCheck and MouseMove handlers can tell it apart from plugin rows.
						_bSpecialIndexForIE = checkedListBox.Items.Add(sLabel);
                        checkedListBox.SetItemChecked(_bSpecialIndexForIE, m_oAdminManager.IsBrowserPluginChecked);
                        checkBoxAutoCheckoutSP.Enabled = m_oAdminManager.IsBrowserPluginChecked;
                    }
                    else
                    {
						checkBoxAutoCheckoutSP.Visible = false;
						checkBoxAutoCheckoutSP.Enabled = false;
                    }

  					// Cleared so that later refreshes keep the user's current checks instead of
  					// rebuilding the list.
  					manManager.RefreshPlugins = false;
				}

				checkBoxAutoCheckoutSP.Checked = AdminManager.AutoCheckOutEnabled;
				// Inverted mapping: the checkbox is checked when UseAspose is false.
				checkBoxUseMicrosoftPDF.Checked = !AdminManager.UseAspose;

				Library.ManageNetConfig manNetConfig = m_oAdminManager.ManageNetConfig;
				radioButtonNetManged.Checked = manNetConfig.UseNetManager;
				radioButtonNetUnmanaged.Checked = !manNetConfig.UseNetManager;
				textBoxNetManagedLocation.Text = manNetConfig.NetManagedLocation;
				textBoxNetHeidiDriver.Text = manNetConfig.NetHeidiDriver;
				textBoxNetPrinterDriver.Text = manNetConfig.NetPrinterDriver;
				textBoxNetEmailTemplates.Text = manNetConfig.NetEmailTemplates;
				textBoxNetGlobalPageSetup.Text = manNetConfig.NetGlobalPageSetup;

				Library.ManagePrinter manPrinter = m_oAdminManager.ManagePrinter;
				checkBoxPromptFileName.Checked = manPrinter.PromptFileName;
				checkBoxDeleteTempPS.Checked = manPrinter.DeleteTempPS;
				checkBoxOpenInViewer.Checked = manPrinter.OpenInViewer;
				checkBoxStaplerContextMenu.Checked = manPrinter.StaplerContextMenuHandler;
				comboBoxDefaultPage.Text = manPrinter.DefaultPage;
				textBoxPrinterPort.Text = manPrinter.PrinterPortName;
				textBoxPrinterDriver.Text = manPrinter.PrinterDriverName;
				textBoxPrinterName.Text = manPrinter.PrinterName;
				// The monitor group is shown only when the monitor executable exists on disk.
				groupBoxMonitor.Visible = File.Exists(manPrinter.MonitorExe);

				if (manPrinter.ImageResPDIRefresh == true)
				{
					listViewImageRes.Items.Clear();
					// Items come from the manager as ImageResDPI objects. The delete handlers cast
					// the selected item back to that type.
					listViewImageRes.Items.AddRange (manPrinter.ImageResDPIs.ToArray ());
					manPrinter.ImageResPDIRefresh = false;
				}

				// if we don't have AutoCAD we don't want to show these options
				if (manManager.IsAutoCADInstalled == false &&
					tabControlMain.Controls.Contains(tabPagePageSizes))
				{
					tabControlMain.Controls.Remove(tabPagePageSizes);
				}

				Library.ManageAcadPageSizes manAcadPageSizes = m_oAdminManager.ManageAcadPageSize;

				textBoxPC3Folder.Text = manAcadPageSizes.PC3Path;

				if (manAcadPageSizes.PrintTypePS)
				{
					// Setting SelectedIndex raises comboBoxPrinterType_SelectedIndexChanged, which
					// returns at once because the refresh flag is set.
					comboBoxPrinterType.SelectedIndex = 0;
				}
				else
				{
					comboBoxPrinterType.SelectedIndex = 1;
				}


				if (manAcadPageSizes.RefreshMedia)
				{
					checkedListBoxPageSizes.Items.Clear();
					foreach (Media curMedia in manAcadPageSizes.Media)
					{
						checkedListBoxPageSizes.Items.Add(curMedia);
						int iIndex = checkedListBoxPageSizes.Items.IndexOf( curMedia );
						// SetItemChecked raises ItemCheck, whose handler returns during refresh,
						// so Media.Display is not rewritten from its own value.
						checkedListBoxPageSizes.SetItemChecked(iIndex, curMedia.Display);
					}
					manAcadPageSizes.RefreshMedia = false;
				}

				if (manAcadPageSizes.PrintTypePS)
				{
					// The PC3 folder controls are shown only for the non-PS printer type.
					labelPC3Folder.Visible = false;
					textBoxPC3Folder.Visible = false;
					buttonPC3Change.Visible = false;
				}
				else
				{
					labelPC3Folder.Visible = true;
					textBoxPC3Folder.Visible = true;
					buttonPC3Change.Visible = true;
				}

			}
			catch (Exception e)
			{
				AdminManager.log.Err ("FormPBMngr.RefreshDisplay", null, e);
			}
			finally
			{
				// Clears the flag on every exit path, including the early return above.
				m_bRefreshingDisplay = false;
			}
		}

		/// <summary>
		/// True only when the machine key exists and its HelpFile value names an existing file. A
		/// missing value gives null, and File.Exists returns false for it.
		/// </summary>
		private bool HelpExists(string pHelpKey)
		{
			RegistryKey hKey = Registry.LocalMachine.OpenSubKey(pHelpKey);
			if (hKey != null)
			{
				string sFile = (string)hKey.GetValue("HelpFile");
				hKey.Close();
				return File.Exists(sFile);
			}

			return false;
		}

		private void UpdateMenu()
		{
			this.menuItemAdminHelp.Visible = true;
			this.menuItemHelpAutoCAD.Visible = HelpExists(AdminConst.ACAD_PLUGINS_REG_KEY);
			this.menuItemHelpSolidWorks.Visible = HelpExists(AdminConst.SOLIDWORKS_PLUGINS_REG_KEY);
			this.menuItemHelpOffice.Visible = HelpExists(AdminConst.OFFICE_PLUGINS_REG_KEY);
			this.menuItemHelpFENRATRA.Visible = HelpExists(AdminConst.SERVER_PLUGINS_REG_KEY);
			this.menuItemBBStapler.Visible = HelpExists(AdminConst.STAPLER_PLUGINS_REG_KEY);

			// The register and unregister items for the other Revu year are updated only when such
			// a year exists and the menu item has been created. Their enabled states are always
			// opposite.
			string strOtherYear = GetTheOtherRevuYear();
			if( string.IsNullOrEmpty(strOtherYear) == false &&
				this.menuItemOtherRevuRegisterPbPDF != null)
			{
				bool bIsRegistered = IsOtherRevuRegistered(strOtherYear);

				if (bIsRegistered)
				{
					this.menuItemOtherRevuRegisterPbPDF.Enabled = false;
					this.menuItemOtherRevuUnregisterPbPDF.Enabled = true;
				}
				else
				{
					this.menuItemOtherRevuRegisterPbPDF.Enabled = true;
					this.menuItemOtherRevuUnregisterPbPDF.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Returns the next entry after this product's year in RevuVersions, wrapping around. With
		/// ["2019","2020"] and product year "2020", index 1 gives (1+1)%2=0, so the result is
		/// "2019". If the own year is not listed, IndexOf gives -1 and the first entry is returned.
		/// Fewer than two versions give "".
		/// </summary>
		private string GetTheOtherRevuYear()
		{
			string strYear = "";

			if (AdminManager.RevuVersions.Count > 1)
			{
				int iMyYearIndex = AdminManager.RevuVersions.IndexOf(UtilitiesFactory.Worker.GetBrand().ProductYear);
				int iOtherYearIndex = (iMyYearIndex + 1) % AdminManager.RevuVersions.Count;
				strYear = AdminManager.RevuVersions[iOtherYearIndex];
			}
			return strYear;
		}

		private bool IsOtherRevuRegistered(string revuYear)
		{
			string strRegKey = string.Format(AdminConst.REG_KEY_LICENSES_KEY_FMT, revuYear);
			// The default "" covers a missing value, and Registry.GetValue returns null for a
			// missing key. Both count as not registered.
			string strRegistered = (string)Registry.GetValue(strRegKey, "Registered", "");
			return string.IsNullOrEmpty(strRegistered) == false;
		}

		/// <summary>
		/// Reads InstallFolder for a Revu year from the machine registry. Year 2018 uses the
		/// "Pushbutton PDF" subkey, and every other value, including text that is not a number
		/// (parsed as 0), uses "Plugins".
		/// </summary>
		private static string GetPbPushInstalledFolder(string revuYear)
		{
			string regHive;
			int iYear = 0;
			int.TryParse(revuYear, out iYear);
			if (iYear == 2018)
			{
				regHive = @"HKEY_LOCAL_MACHINE\" + string.Format(@"SOFTWARE\Mirilix Software\{0}\Pushbutton PDF", revuYear);
			}
			else
			{
				regHive = @"HKEY_LOCAL_MACHINE\" + string.Format(@"SOFTWARE\Mirilix Software\{0}\Plugins", revuYear);
			}
			string strPBPushInstalledFolder = (string)Registry.GetValue(regHive, "InstallFolder", "");
			return strPBPushInstalledFolder;
		}

		/// <summary>
		/// Starts the administrator installed for another Revu year with the given arguments,
		/// optionally waiting for it to exit. Returns false when the install folder is unknown, the
		/// start fails or throws, and true otherwise.
		/// </summary>
		static private bool ExecOtherBBAdmin(string revuYear, string[] Params, bool waitForExit = false)
		{
			try
			{
				string strPBPushInstalledFolder = GetPbPushInstalledFolder(revuYear);
				if (string.IsNullOrEmpty(strPBPushInstalledFolder) == true)
				{
					return false;
				}

				int iYear = 0;
				int.TryParse(revuYear, out iYear);

				string strLatestBbAdminFQPathname;
				if (iYear > 2018)
				{
					strLatestBbAdminFQPathname = Path.Combine(strPBPushInstalledFolder, NEW_PLUGIN_ADMINISTRATOR_EXE);
				}
				else
				{
					strLatestBbAdminFQPathname = Path.Combine(strPBPushInstalledFolder, OLD_PLUGIN_ADMINISTRATOR_EXE);
				}

				var exec = new ProcessStartInfo();
				exec.FileName = strLatestBbAdminFQPathname;
				exec.WorkingDirectory = strPBPushInstalledFolder;
				// Arguments are joined with single spaces as given, so an entry blanked by
				// "/latest" adds an extra space.
				exec.Arguments = string.Join(" ", Params);

				Process p = Process.Start(exec);
				if (p == null)
				{
					return false;
				}

				if (waitForExit == true)
				{
					p.WaitForExit();
				}
			}
			catch (Exception e)
			{
				AdminManager.log.Err ("FormPbMngr.ExecOtherBBAdmin", null, e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Decides whether this process should hand the command line to a newer installed
		/// administrator. It needs at least two Revu versions. With arguments it acts only when
		/// "/latest" is among them, and that entry is blanked first. With no arguments it always
		/// checks.
		/// </summary>
		static private bool CheckExecLatestBBAdmin(string[] args)
		{
			bool bExecuted = false;
			bool bUseLatest = true;
			try
			{
				AdminManager.log.Begin("FormPbMngr.ChecknExec");

				if (AdminManager.RevuVersions.Count < 2)
				{
					return false;
				}

				if (args != null && args.Length > 0)
				{
					bUseLatest = false;
					for (int i = 0; i < args.Length; i++)
					{
						if (args[i].Equals("/latest", StringComparison.OrdinalIgnoreCase))
						{
							args[i] = "";
							bUseLatest = true;
							break;
						}
					}
				}

				if (bUseLatest == false)
				{
					return false;
				}

				int iMyYear = 0;
				int iFirstYear = 0;
				int iSecondYear = 0;
				// Years are compared by their last two digits. With product "2019" and versions
				// ["2019","2021"] the values are 19 and 21, so the 2021 administrator is started
				// and true is returned.
				int.TryParse(UtilitiesFactory.Worker.GetBrand().ProductYear.LastNCharacters(2), out iMyYear);
				int.TryParse(AdminManager.RevuVersions[0].LastNCharacters(2), out iFirstYear);
				int.TryParse(AdminManager.RevuVersions[1].LastNCharacters(2), out iSecondYear);

				int iLatestYear = iFirstYear < iSecondYear ? iSecondYear : iFirstYear;
				if (iMyYear == iLatestYear)
				{
					// This product is already the newest of the first two versions, so it handles
					// the command itself.
					return false;
				}

				string strLatestYear = iFirstYear < iSecondYear ? AdminManager.RevuVersions[1] : AdminManager.RevuVersions[0];
				bExecuted = ExecOtherBBAdmin(strLatestYear, args, false);
			}
			catch (Exception ex)
			{
				AdminManager.log.Err(null, null, ex);
				bExecuted = false;
			}
			finally
			{
				AdminManager.log.End(null);
			}
			return bExecuted;
		}

		#endregion

		#region Session Handlers

		/// <summary>
		/// Also wired to the OK button in InitializeComponent. It saves first and then closes.
		/// </summary>
		private void menuItemSaveAndExit_Click (object sender, EventArgs e)
		{
			DoSave();
			this.Close();
		}

		/// <summary>
		/// Saves without closing, then refreshes so controls show any values the save changed.
		/// </summary>
		private void buttonApply_Click(object sender, EventArgs e)
		{
			DoSave();
			this.RefreshDisplay();
		}

		/// <summary>
		/// The wait cursor covers the manager's Save. Both OK and Apply reach the manager through
		/// here.
		/// </summary>
		private void DoSave()
		{
			Cursor = Cursors.WaitCursor;
			m_oAdminManager.Save();
			Cursor = Cursors.Arrow;
		}

		private void buttonCancel_Click (object sender, EventArgs e)
		{
			// Closes without calling DoSave.
			this.Close();
		}

		#endregion

		#region Help Menu Item Handlers

		/// <summary>
		/// Also called by the /about switch on a form that is never shown, which is why only Handle
		/// and _info are used. UpdateMenu runs afterwards because the about box may change
		/// registration state.
		/// </summary>
		private void menuItemAbout_Click (object sender, EventArgs e)
		{
			try
			{
				AdminManager.log.Begin ("FormPbMngr.menuItemAbout");
				SDK.PushbuttonPub.ShowAbout ( Handle, _info );
				UpdateMenu ();
			}
			catch (Exception ex)
			{
				AdminManager.log.Err (null, null, ex);
			}
			finally
			{
				AdminManager.log.End (null);
			}
		}

		#endregion

		#region Tools Menu Item Handlers

		private void checkBoxAnsi_CheckedChanged(object sender, EventArgs e)
		{
			// Shows or hides every ANSI page size through the manager, then rebuilds the list from
			// its flags. ItemCheck sets FilterOff around its own CheckState writes, which raise
			// this event too.
			m_oAdminManager.ManageAcadPageSize.PageSizeFilter("ANSI", checkBoxAnsiPageSizes.Checked);
			RefreshDisplay();
		}

		private void checkBoxISOPageSizes_CheckedChanged(object sender, EventArgs e)
		{
			m_oAdminManager.ManageAcadPageSize.PageSizeFilter("ISO", checkBoxISOPageSizes.Checked);
			RefreshDisplay();
		}

		private void checkBoxArchPageSizes_CheckedChanged(object sender, EventArgs e)
		{
			m_oAdminManager.ManageAcadPageSize.PageSizeFilter("ARCH", checkBoxArchPageSizes.Checked);
			RefreshDisplay();
		}
		
		private void buttonPageSizesRefresh_Click(object sender, EventArgs e)
		{
			// Reloads media in the manager. RefreshDisplay then repopulates the list if the
			// manager set RefreshMedia.
			m_oAdminManager.ManageAcadPageSize.MediaRefresh();
			RefreshDisplay();
		}

		private void buttonPageSizesRebuild_Click(object sender, EventArgs e)
		{
			// The cursor is restored after the rebuild whether it succeeded or was logged as a
			// failure.
			Cursor saveCursor = Cursor;
			Cursor = Cursors.WaitCursor;
			try
			{
				m_oAdminManager.ManageAcadPageSize.MediaRebuild();
			}
			catch(Exception ex)
			{
				AdminManager.log.Err("FormPbMngr.buttonPageSizesRebuild_Click", null, ex);
			}
			Cursor = saveCursor;
			RefreshDisplay();
		}

		private void buttonPageSizesClear_Click(object sender, EventArgs e)
		{
			try
			{
				m_oAdminManager.ManageAcadPageSize.MediaClear();
			}
			catch(Exception ex)
			{
				AdminManager.log.Err("FormPbMngr.buttonPageSizesClear_Click", null, ex);
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Shared double-click handler for the read-only path boxes on both the page-size and Net
		/// Config tabs. It opens Explorer at the box's text, and other senders are ignored.
		/// </summary>
		private void textBoxPC3Folder_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				if (sender is TextBox)
				{
					Process p = new Process();
					p.StartInfo.FileName = EXPLORER_EXE;
					p.StartInfo.Arguments = ((TextBox)sender).Text;
					p.Start();
				}
			}
			catch(Exception ex)
			{
				AdminManager.log.Err("FormPbMngr.buttonLogExplore_Click", null, ex);
			}
		}

		/// <summary>
		/// Runs only when the user confirms a folder different from the current one. The new path
		/// becomes both NetHeidiDriver and the page-size PC3Path. The copy prompt still receives
		/// the old folder from textBoxPC3Folder, because the box is not refreshed until the end.
		/// </summary>
		private void buttonPC3Change_Click(object sender, EventArgs e)
		{
			try
			{
				folderBrowserDialogPC3.SelectedPath = textBoxPC3Folder.Text;
				folderBrowserDialogPC3.Description = CoreLoc.Translated.MsgSelectBBPC3Files;
				
				if (folderBrowserDialogPC3.ShowDialog(this) == System.Windows.Forms.DialogResult.OK &&
					folderBrowserDialogPC3.SelectedPath != textBoxPC3Folder.Text)
				{
					Library.ManageNetConfig manNetConfig = m_oAdminManager.ManageNetConfig;
					manNetConfig.NetHeidiDriver = folderBrowserDialogPC3.SelectedPath;
					m_oAdminManager.ManageAcadPageSize.PC3Path =  manNetConfig.NetHeidiDriver;
					CopyFilesEnum eResult = FormCopyFiles.ProcessShow(this, "Mirilix PC3", textBoxPC3Folder.Text);
					// Copies the PC3 files into the new folder according to the user's choice in
					// the copy prompt.
					Mirilix.Admin.Library.Plugin.AutoCADPlugin.CopyPC3FilesToFolder(this, m_oAdminManager.ManageAcadPageSize.PC3Path, eResult);

					RefreshDisplay();
				}
			}
			catch( Exception ex )
			{
				AdminManager.log.Err("FormPbMngr.buttonPC3Change", null, ex);
			}
		}

		private void labelPC3Folder_DoubleClick(object sender, EventArgs e)
		{
			DialogResult eResult = MessageBox.Show(this, CoreLoc.Translated.MsgResetDefaults,
				AdminConst.APP_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (eResult == DialogResult.Yes)
			{
				// CreateSubKey opens or creates the per-user key. DeleteValue with false does not
				// throw when PC3Path is absent.
				RegistryKey hKey = Registry.CurrentUser.CreateSubKey(Library.Plugin.AutoCADPlugin.REG_KEY_ACAD_APP);
				if (hKey != null)
				{
					hKey.DeleteValue("PC3Path", false);
					hKey.Close();
				}
				// Shows the default folder from GetPC3Folder. The manager's PC3Path is not changed
				// here.
				textBoxPC3Folder.Text = Library.Plugin.AutoCADPlugin.GetPC3Folder(true);
			}
		}

		private void comboBoxPrinterType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bRefreshingDisplay)
			{
				return;
			}

			// Applies the chosen printer type by its caption. AutoCAD processes are checked and
			// the display refreshed only when the form is visible.
			m_oAdminManager.ManageAcadPageSize.SetPrinterType(comboBoxPrinterType.Text);
			if (Visible)
			{
				Application.DoEvents();
				m_oAdminManager.ManagePlugins.CheckAutoCADProcesses();
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Recomputes the ANSI, ISO and ARCH filter checkboxes from the media checks and stores the
		/// changed item's Display flag. ItemCheck fires before the check changes, so the changed
		/// item's NewValue replaces its old state in the count. Items of other form types are
		/// ignored, and e is null when called from Load.
		/// </summary>
		private void checkedListBoxPageSizes_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (m_bRefreshingDisplay)
			{
				return;
			}

			Library.ManageAcadPageSizes manAcadPageSizes = m_oAdminManager.ManageAcadPageSize;
			if (manAcadPageSizes.FilterOff)
			{
				return;
			}

			// FilterOff blocks re-entry while the CheckState writes below raise the filter
			// checkbox events.
			manAcadPageSizes.FilterOff = true;
			int iAnsiPageSizesCount = 0;
			int iISOPageSizesCount = 0;
			int iArchPageSizesCount = 0;
			int iAnsiPageSizesChecked = 0;
			int iISOPageSizesChecked = 0;
			int iArchPageSizesChecked = 0;

			// Calculate our Checkall checkbox's status....
			foreach (Media curMedia in checkedListBoxPageSizes.Items)
			{
				bool bItemChecked;
				// The item being changed is matched by reference. For it, the pending NewValue is
				// used instead of CheckedItems.
				if (((e != null) && (((object) curMedia) == checkedListBoxPageSizes.Items[e.Index])))
				{
					bItemChecked = (e.NewValue == CheckState.Checked);
				}
				else
				{
					bItemChecked = checkedListBoxPageSizes.CheckedItems.Contains(curMedia);
				}

				switch(curMedia.FormType)
				{
					case "ANSI":
						iAnsiPageSizesCount++;
						if (bItemChecked)
						{
							iAnsiPageSizesChecked++;
						}
						break;

					case "ISO":
						iISOPageSizesCount++;
						if (bItemChecked)
						{
							iISOPageSizesChecked++;
						}
						break;

					case "ARCH":
						iArchPageSizesCount++;
						if (bItemChecked)
						{
							iArchPageSizesChecked++;
						}
						break;
				}
			}

			// Update Display
			if(e != null)
			{
				((Media)(checkedListBoxPageSizes.Items[e.Index])).Display = (e.NewValue == CheckState.Checked);
			}

			// Example: three ANSI sizes with two checked give Indeterminate, all three give
			// Checked, and none gives Unchecked. A type with no items also ends Unchecked.
			if (iAnsiPageSizesChecked > 0)
			{
				if (iAnsiPageSizesChecked == iAnsiPageSizesCount)
				{
					checkBoxAnsiPageSizes.CheckState = CheckState.Checked;
				}
				else
				{
					checkBoxAnsiPageSizes.CheckState = CheckState.Indeterminate;
				}
			}
			else
			{
				checkBoxAnsiPageSizes.CheckState = CheckState.Unchecked;
			}

			if (iArchPageSizesChecked > 0)
			{
				if (iArchPageSizesChecked == iArchPageSizesCount)
				{
					checkBoxArchPageSizes.CheckState = CheckState.Checked;
				}
				else
				{
					checkBoxArchPageSizes.CheckState = CheckState.Indeterminate;
				}
			}
			else
			{
				checkBoxArchPageSizes.CheckState = CheckState.Unchecked;
			}

			if (iISOPageSizesChecked > 0)
			{
				if (iISOPageSizesChecked == iISOPageSizesCount)
				{
					checkBoxISOPageSizes.CheckState = CheckState.Checked;
				}
				else
				{
					checkBoxISOPageSizes.CheckState = CheckState.Indeterminate;
				}
			}
			else
			{
				checkBoxISOPageSizes.CheckState = CheckState.Unchecked;
			}

			manAcadPageSizes.FilterOff = false;
		}

		/// <summary>
		/// Adds a DPI from the input dialog. IMageResAdd returns false for a value already present,
		/// which gives an error message unless the manager is silent. Focus returns to the list in
		/// either case.
		/// </summary>
		private void buttonImageResAdd_Click(object sender, EventArgs e)
		{
			try
			{
				FormImageResAdd frmImageResAdd = new FormImageResAdd();

				if (frmImageResAdd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					if (m_oAdminManager.ManagePrinter.IMageResAdd(frmImageResAdd.ImageDPI))
					{
						buttonImageResDelete.Enabled = true;
					}
					else if (m_oAdminManager.Silent == false)
					{
						MessageBox.Show(this, CoreLoc.Translated.MsgValAlreadyExists, AdminConst.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}

					this.ActiveControl = listViewImageRes; // move focus back to List...
					RefreshDisplay();
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err ("FormPbMngr.buttonImageResAdd", null, ex);
			}
		}

		/// <summary>
		/// Deletes the first selected entry. A list refresh follows only when the manager reports
		/// success, and the delete button is disabled afterwards in every case.
		/// </summary>
		private void buttonImageResDelete_Click(object sender, EventArgs e)
		{
			try
			{
				if (listViewImageRes.SelectedItems.Count > 0)
				{
					ImageResDPI imageResDPI = listViewImageRes.SelectedItems[0] as ImageResDPI;
					if (m_oAdminManager.ManagePrinter.ImageResDelete(imageResDPI))
					{
						this.ActiveControl = listViewImageRes; // move focus back to List...
						RefreshDisplay();
					}
				}
				this.buttonImageResDelete.Enabled = false;
			}
			catch (Exception ex)
			{
				AdminManager.log.Err("FormPbMngr.buttonImageResDelete", null, ex);
			}
		}

		private void listViewImageRes_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Does the delete key....
			if(e.KeyCode == Keys.Delete)
			{
				// The Delete key acts like the delete button. It passes key arguments, which that
				// handler does not read.
				buttonImageResDelete_Click(sender, e);
			}
		}

		/// <summary>
		/// Enables deletion according to the selected entry's IsDeletable. When the selection
		/// becomes empty, the button keeps its previous state.
		/// </summary>
		private void listViewImageRes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listViewImageRes.SelectedItems.Count > 0)
			{
				try
				{
					ImageResDPI imageResDPI = listViewImageRes.SelectedItems[0] as ImageResDPI;
					buttonImageResDelete.Enabled = imageResDPI.IsDeletable;
				}
				catch (Exception ex)
				{
					AdminManager.log.Err ("FormPbMngr.ImageResSelectedIndexChanged", null, ex);
				}
			}
		}

		private void buttonImageResDefault_Click(object sender, EventArgs e)
		{
			m_oAdminManager.ManagePrinter.ImageResDefault();
			RefreshDisplay();
		}

		private void buttonAddForms_Click(object sender, EventArgs e)
		{
			// The page-size configuration folder is the ProgramData default unless the per-user
			// Brewery key holds a PageSizeConfigFile value.
			string sPageSizeConfigDir = Path.Combine(Win32Util.ProgramDataProductFolder, "Brewery\\V45\\Printer Support");
			RegistryKey hKey = Registry.CurrentUser.OpenSubKey(AdminConst.BREWERY_REG_KEY);
			if (hKey != null)
			{
				sPageSizeConfigDir = (string) hKey.GetValue("PageSizeConfigFile", sPageSizeConfigDir);
				hKey.Close();
			}

			// When the Net Config printer-driver folder differs from the stored one, the user must
			// confirm. OK stores the box's folder in the registry, and Cancel aborts before the
			// dialog opens.
			if (this.textBoxNetPrinterDriver.Text != sPageSizeConfigDir)
			{
				string sQuestion = CoreLoc.Translated.QuestionPrinterConfigFileChanged.Replace("\\n", "\n");
				DialogResult eRet = MessageBox.Show(this, sQuestion, UtilitiesFactory.Worker.GetBrand().CompanyNameMedium,
					MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				if(eRet == DialogResult.OK)
				{
					hKey = Registry.CurrentUser.CreateSubKey(AdminConst.BREWERY_REG_KEY);
					if (hKey != null)
					{
						hKey.SetValue("PageSizeConfigFile", this.textBoxNetPrinterDriver.Text);
						hKey.Close();
					}
				}
				else
				{
					return;
				}
			}

			// After the dialog the box is reloaded from the registry, falling back to the default
			// folder, so it shows what is stored.
			m_oFormManagePageSizes.ShowDialog(this);
			this.textBoxNetPrinterDriver.Text = Path.Combine(Win32Util.ProgramDataProductFolder, "Brewery\\V45\\Printer Support");
			hKey = Registry.CurrentUser.OpenSubKey(AdminConst.BREWERY_REG_KEY);
			if (hKey != null)
			{
				this.textBoxNetPrinterDriver.Text = (string)hKey.GetValue("PageSizeConfigFile", this.textBoxNetPrinterDriver.Text);
				hKey.Close();
			}
		}

		/// <summary>
		/// Also fires when the unmanaged button is chosen, because the two radio buttons form one
		/// group. It enables the managed-location controls or the individual folder controls, and
		/// is ignored during refresh.
		/// </summary>
		private void radioButtonNetManged_CheckedChanged(object sender, EventArgs e)
		{
			if (m_bRefreshingDisplay)
			{
				return;
			}

			this.buttonNetManagedLocation.Enabled = radioButtonNetManged.Checked;
			this.buttonNetHeidiDriver.Enabled = ! radioButtonNetManged.Checked;
			this.buttonNetPrinterDriver.Enabled = ! radioButtonNetManged.Checked;
			this.buttonNetEmailTemplates.Enabled = ! radioButtonNetManged.Checked;
			this.buttonNetGlobalPageSetup.Enabled = ! radioButtonNetManged.Checked;
			this.labelNetManagedLocation.Enabled = radioButtonNetManged.Checked;
			this.labelNetEmailTemplates.Enabled = ! radioButtonNetManged.Checked;
			this.labelNetHeidiPriver.Enabled = ! radioButtonNetManged.Checked;
			this.labelNetPrinterDriver.Enabled = ! radioButtonNetManged.Checked;
			this.labelNetPrinterSetup.Enabled = ! radioButtonNetManged.Checked;
			this.labelNetGlobalPageSetup.Enabled = ! radioButtonNetManged.Checked;

			if (Visible == true)
			{
				// When visible: choosing managed with no location prompts for one, choosing
				// managed with a location applies it, and choosing unmanaged restores the previous
				// individual values.
				if (radioButtonNetManged.Checked == true &&
					textBoxNetManagedLocation.Text.Length == 0)
				{
					this.buttonNetManagedLocation_Click(buttonNetManagedLocation, e);
				}
				else if (radioButtonNetManged.Checked == true)
				{
					m_oAdminManager.ManageNetConfig.SetManagedFolder(textBoxNetManagedLocation.Text, false);
				}
				else if (radioButtonNetManged.Checked == false)
				{
					m_oAdminManager.ManageNetConfig.RestoreOldConfigValues();
				}

			}
			RefreshDisplay();
		}

		/// <summary>
		/// Applies a chosen folder as the managed location. If the user cancels while managed is
		/// selected with no location, the form switches back to unmanaged. That re-enters the radio
		/// handler, which restores the old values.
		/// </summary>
		private void buttonNetManagedLocation_Click(object sender, EventArgs e)
		{
			try
			{
				folderBrowserDialogPC3.Description = CoreLoc.Translated.MsgSelectFolderNetConfig;
				folderBrowserDialogPC3.SelectedPath = textBoxNetManagedLocation.Text;
				if (folderBrowserDialogPC3.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					m_oAdminManager.ManageNetConfig.SetManagedFolder(folderBrowserDialogPC3.SelectedPath, false);
				}
				else if (radioButtonNetManged.Checked == true && textBoxNetManagedLocation.Text.Length == 0 && Visible == true)
				{
					radioButtonNetUnmanaged.Checked = true;
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err ("FormPbMngr.NetFolder", null, ex);
			}
		}

		/// <summary>
		/// Lets the user pick a new folder for the network item identified by pTextItemID, with the
		/// matching file masks. Returns false on cancel, when the same folder is picked, or on
		/// error. A trailing backslash is added before the manager's NetSetFolder receives the
		/// path.
		/// </summary>
		private bool NetSetFolder (int pTextItemID, string pFileDescription, params string[] pFileMask)
		{
			try
			{
				Library.ManageNetConfig manNetConfig = m_oAdminManager.ManageNetConfig;
				string strDirPath = manNetConfig.GetNetFolder(pTextItemID);
				folderBrowserDialogPC3.SelectedPath = strDirPath;
				if (folderBrowserDialogPC3.ShowDialog(this) == System.Windows.Forms.DialogResult.OK &&
					folderBrowserDialogPC3.SelectedPath != strDirPath)
				{
					// The copy prompt gets the newly chosen folder, and its result tells the
					// manager what to do with the matching files.
					CopyFilesEnum eResult = FormCopyFiles.ProcessShow(this, pFileDescription, folderBrowserDialogPC3.SelectedPath);
					return manNetConfig.NetSetFolder(pTextItemID, folderBrowserDialogPC3.SelectedPath + @"\", eResult, pFileMask);
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err("FormPbMngr.NetFolder", null, ex);
			}
			return false;
		}

		private void buttonNetPrinterDriver_Click(object sender, EventArgs e)
		{
			folderBrowserDialogPC3.Description = CoreLoc.Translated.FolderBrowserDialogDescription;
			// Item 3 with "prtPages.xml". The result is not used, and the display is refreshed
			// either way.
			NetSetFolder (3, "printer page size", "prtPages.xml");
			RefreshDisplay ();
		}

		private void buttonNetHeidiDriver_Click(object sender, EventArgs e)
		{
			// The PC3 folder is the same setting as NetHeidiDriver, so this reuses the page-size
			// tab's handler.
			buttonPC3Change_Click (sender, e);
		}

		private void buttonNetGlobalPageSetup_Click(object sender, EventArgs e)
		{
			folderBrowserDialogPC3.Description = CoreLoc.Translated.MsgSelectFolderPageSetup;
			// Item 6 with every .xml file in the folder.
			NetSetFolder (6, "Page Setup", "*.xml");
			RefreshDisplay ();
		}

		private void buttonNetEmailTemplates_Click(object sender, EventArgs e)
		{
			folderBrowserDialogPC3.Description = CoreLoc.Translated.MsgSelectFolderEmail;
			// Item 4 with every .xml file in the folder.
			NetSetFolder (4, "Email Template", "*.xml");
			RefreshDisplay ();
		}

		/// <summary>
		/// Switches to unmanaged mode and resets each network folder to its default. The PC3,
		/// printer-support and page-setup folders go under the ProgramData product folder, e-mail
		/// templates go under Documents\Mirilix, and stamps go to StampUtil's default. PC3Path is
		/// kept equal to NetHeidiDriver.
		/// </summary>
		private void buttonNetDefaults_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_bRefreshingDisplay)
				{
					return;
				}

				Library.ManageNetConfig manNetConfig = m_oAdminManager.ManageNetConfig;
				manNetConfig.UseNetManager = false;
				manNetConfig.NetManagedLocation = "";

				string strBbHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Mirilix");

				string strDataProductPath = Win32Util.ProgramDataProductFolder;
				manNetConfig.NetHeidiDriver = Path.Combine(strDataProductPath, @"Pushbutton PDF\AutoCAD\PC3");
				m_oAdminManager.ManageAcadPageSize.PC3Path = manNetConfig.NetHeidiDriver;
				manNetConfig.NetPrinterDriver = Path.Combine(strDataProductPath, @"Brewery\V45\Printer Support");
				manNetConfig.NetEmailTemplates = Path.Combine(strBbHome, "E-mail");
				manNetConfig.NetTextStampLocation = StampUtil.GetDefaultStampFolder();
				manNetConfig.NetGlobalPageSetup = Path.Combine(strDataProductPath, @"Pushbutton PDF\Page Setup");
				RefreshDisplay();
			}
			catch (Exception ex)
			{
				AdminManager.log.Err ("FormPbMngr.DefaultsButton", null, ex);
				return;
			}
		}

		/// <summary>
		/// Marks rows disabled by walking Plugins in order, relying on row index matching plugin
		/// index. The browser row after the plugins is never disabled here.
		/// </summary>
		private void UpdateDisabledCheckBoxes()
		{
			int iIndex = 0;
			checkedListBox.ClearDisabledItems();
			foreach (Library.Plugin.MirilixPlugin curPlugin in m_oAdminManager.ManagePlugins.Plugins)
			{
				if (curPlugin.IsEnabled == false)
				{
					checkedListBox.Disable(iIndex);
				}
				iIndex++;
			}
		}

		private void checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The browser row is not a plugin. It drives IsBrowserPluginChecked and the
			// auto-checkout checkbox, which is cleared and disabled when the row is unchecked.
			if (e.Index == _bSpecialIndexForIE)
			{
				m_oAdminManager.IsBrowserPluginChecked = (e.NewValue == CheckState.Checked);
				checkBoxAutoCheckoutSP.Enabled = m_oAdminManager.IsBrowserPluginChecked;
				if (m_oAdminManager.IsBrowserPluginChecked == false)
				{
					checkBoxAutoCheckoutSP.Checked = false;
				}
				return;
			}

			if (m_oAdminManager.ManagePlugins.IsPluginEnabled(e.Index) == false)
			{
				// Changing NewValue inside ItemCheck cancels the check, so a disabled plugin stays
				// unchecked.
				e.NewValue = CheckState.Unchecked;
				return;
			}

			m_oAdminManager.ManagePlugins.SetPluginSelected(e.Index, (e.NewValue == CheckState.Checked));
			if (m_bRefreshingDisplay == false)
			{
				// Outside a refresh, the disabled rows are recomputed from IsEnabled after each
				// selection change.
				UpdateDisabledCheckBoxes();
			}
		}

		private void checkBoxPromptFileName_CheckedChanged(object sender, EventArgs e)
		{
			m_oAdminManager.ManagePrinter.PromptFileName = checkBoxPromptFileName.Checked;
		}

		private void checkBoxDeleteTempPS_CheckedChanged(object sender, EventArgs e)
		{
			m_oAdminManager.ManagePrinter.DeleteTempPS = checkBoxDeleteTempPS.Checked;
		}

		private void checkBoxOpenInViewer_CheckedChanged(object sender, EventArgs e)
		{
			m_oAdminManager.ManagePrinter.OpenInViewer = checkBoxOpenInViewer.Checked;
		}

		private void checkBoxAutoCheckoutSP_CheckedChanged(object sender, EventArgs e)
		{
			AdminManager.AutoCheckOutEnabled = checkBoxAutoCheckoutSP.Checked;
		}

		private void checkBoxUseMicrosoftPDF_CheckedChanged(object sender, EventArgs e)
		{
			// Inverted mapping: checked means UseAspose is false.
			AdminManager.UseAspose = ! checkBoxUseMicrosoftPDF.Checked;
		}

		private void checkBoxStaplerContextMenu_CheckedChanged(object sender, EventArgs e)
		{
			m_oAdminManager.ManagePrinter.StaplerContextMenuHandler = checkBoxStaplerContextMenu.Checked;
		}

		private void buttonFolderOptions_Click(object sender, EventArgs e)
		{
			m_oAdminManager.ManagePrinter.ShowFolderOptions (this);
		}

		/// <summary>
		/// Acts only on user changes while visible and only when the page differs from the stored
		/// value. The new page is stored first, then a reinstall is offered.
		/// </summary>
		private void comboBoxDefaultPage_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ((this.m_bRefreshingDisplay == false) && (this.Visible == true) &&
				(m_oAdminManager.ManagePrinter.DefaultPage != comboBoxDefaultPage.Text))
			{
				m_oAdminManager.ManagePrinter.DefaultPage = comboBoxDefaultPage.Text;
				if (MessageBox.Show(this, CoreLoc.Translated.MsgReinstallPrinter, CoreLoc.Translated.ButtonReinstallPrinter,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
				{
					ReinstallPrinter_Click (sender, e);
				}
			}
		}

		private void menuItemCommandLineOptions_Click(object sender, EventArgs e)
		{
			// Opens topic id 11 of the administrator help file.
			ShowHelp ("AdminHelp", AdminConst.ADMIN_PLUGINS_REG_KEY, 11);
		}

		#endregion

		#region Install Printer handlers

		/// <summary>
		/// Reinstalls the printer with the selected default page. It uninstalls, pauses about two
		/// seconds for messages and finalizers, installs, then synchronizes page sizes and reports
		/// a negative sync result. Success is reported only when both uninstall and install
		/// succeed. On a non-NT platform both stay false, so a failure message is shown.
		/// </summary>
		private void ReinstallPrinter_Click (object sender, EventArgs e)
		{
			Cursor curCur = Cursor;
			try
			{
				AdminManager.log.Begin ("FormPbMngr.ReinstallPrinter_Click");

				bool bSuccess = false;
				bool bSuccess2 = false;

				Cursor = Cursors.WaitCursor;
				ManagePrinter manPrinter = m_oAdminManager.ManagePrinter;

				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					manPrinter.SetPageSize (this.comboBoxDefaultPage.Text);
					bSuccess2 = manPrinter.PrinterUninstall (false);
					Application.DoEvents ();
					Thread.Sleep(1000);
					GC.Collect();
					GC.WaitForPendingFinalizers();
					Application.DoEvents ();
					Thread.Sleep(1000);
					bSuccess = manPrinter.PrinterInstall (null);

					if (bSuccess == true && PageSizeConfig.Synchronize() < 0 && m_oAdminManager.Silent == false)
					{
						MessageBox.Show(this, CoreLoc.Translated.ErrorSyncPageSizePerm, CoreLoc.Translated.ErrTitleSyncPageSizes,
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				// Reloads the printer values whether or not the reinstall ran, so RefreshDisplay
				// shows the current state.
				manPrinter.PrinterLoadValues();

				if (m_oAdminManager.Silent == false)
				{
					MessageBox.Show(this, bSuccess & bSuccess2 ? CoreLoc.Translated.MsgInstallPrinterSucceeded : CoreLoc.Translated.MsgReinstallPrinterFailed,
						UtilitiesFactory.Worker.GetBrand().SubProductAdmin);
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err (null, null, ex);
			}
			finally
			{
				Cursor = curCur;
				AdminManager.log.End (null);
			}
			RefreshDisplay();
		}

		/// <summary>
		/// Installs the printer with the selected default page and no prior uninstall, then reloads
		/// values and reports the result unless silent.
		/// </summary>
		private void menuItemInstall_Click (object sender, EventArgs e)
		{
			Cursor curCur = Cursor;
			try
			{
				AdminManager.log.Begin ("FormPbMngr.menuItemInstall_Click");

				bool bSuccess = false;
				Cursor = Cursors.WaitCursor;
				ManagePrinter manPrinter = m_oAdminManager.ManagePrinter;

				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					manPrinter.SetPageSize (this.comboBoxDefaultPage.Text);
					bSuccess = manPrinter.PrinterInstall (null);

				}
				manPrinter.PrinterLoadValues();

				if (m_oAdminManager.Silent == false)
				{
					MessageBox.Show(this, bSuccess ? CoreLoc.Translated.MsgInstallPrinterSucceeded : CoreLoc.Translated.MsgInstallPrinterFailed,
						UtilitiesFactory.Worker.GetBrand().SubProductAdmin);
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err (null, null, ex);
			}
			finally
			{
				Cursor = curCur;
				AdminManager.log.End (null);
			}
			RefreshDisplay();
		}

		private void menuItemUninstall_Click (object sender, EventArgs e)
		{
			Cursor curCur = Cursor;
			try
			{
				AdminManager.log.Begin ("FormPbMngr.menuItemUninstall_Click");

				bool bSuccess = false;
				Cursor = Cursors.WaitCursor;
				ManagePrinter manPrinter = m_oAdminManager.ManagePrinter;

				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					manPrinter.SetPageSize (this.comboBoxDefaultPage.Text);
					bSuccess = manPrinter.PrinterUninstall (false);
					// One-second pause after the uninstall before values are reloaded.
					Thread.Sleep(1000);
				}
				manPrinter.PrinterLoadValues();

				if (m_oAdminManager.Silent == false)
				{
					MessageBox.Show(this, bSuccess ? CoreLoc.Translated.MsgUninstallPrinterSucceeded : CoreLoc.Translated.MsgUninstallPrinterFailed,
						UtilitiesFactory.Worker.GetBrand().SubProductAdmin);
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err (null, null, ex);
			}
			finally
			{
				Cursor = curCur;
				AdminManager.log.End (null);
			}
			RefreshDisplay();
		}
		#endregion

		#region Help handlers

		/// <summary>
		/// Opens the help file named by the HelpFile value under a machine key. A non-negative
		/// index opens that topic id, and otherwise the file is shell-opened. A missing key, value
		/// or file does nothing.
		/// </summary>
		private void ShowHelp (string pHelpType, string pHelpKey, int pIndex = -1)
		{
			try
			{
				AdminManager.log.Begin ("FormPbMngr." + pHelpType);

				RegistryKey hKey = Registry.LocalMachine.OpenSubKey(pHelpKey);
				if (hKey != null)
				{
					string sFile = (string)hKey.GetValue("HelpFile");
					hKey.Close();
					if (File.Exists(sFile))
					{
						if (pIndex > -1)
						{
							Help.ShowHelp (null, sFile, HelpNavigator.TopicId, pIndex.ToString());
						}
						else
						{
							Process pHelpFile = new Process();
							pHelpFile.StartInfo.FileName = sFile;
							pHelpFile.Start();
						}
					}
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err (null, null, ex);
			}
			finally
			{
				AdminManager.log.End (null);
			}
		}

		private void menuItemHelpAutoCAD_Click (object sender, EventArgs e)
		{
			ShowHelp ("HelpAutoCAD", AdminConst.ACAD_PLUGINS_REG_KEY);
		}

		private void menuItemHelpSolidWorks_Click (object sender, EventArgs e)
		{
			ShowHelp ("HelpSolidWorks", AdminConst.SOLIDWORKS_PLUGINS_REG_KEY);
		}

		private void menuItemHelpOffice_Click (object sender, EventArgs e)
		{
			ShowHelp ("HelpOffice", AdminConst.OFFICE_PLUGINS_REG_KEY);
		}

		private void menuItemHelpFENRATRA_Click (object sender, EventArgs e)
		{
			ShowHelp ("HelpFENRATRA", AdminConst.SERVER_PLUGINS_REG_KEY);
		}

		private void menuItemBBStapler_Click (object sender, EventArgs e)
		{
			ShowHelp ("BBStapler", AdminConst.STAPLER_PLUGINS_REG_KEY);
		}

		private void menuItemAdminHelp_Click (object sender, EventArgs e)
		{
			ShowHelp ("AdminHelp", AdminConst.ADMIN_PLUGINS_REG_KEY);
		}

		#endregion

		#region Diagnostics

		private void menuItemShowLog_Click(object sender, EventArgs e)
		{
			GUITap.ShowLog (AdminManager.log);
		}

		#endregion

		#region Printer Monitor

		/// <summary>
		/// Shows the description of the row under the pointer. The row is Y divided by the height
		/// of row 0, so with 16-pixel rows Y=40 gives row 2. Rows past the end leave the text
		/// unchanged, and any exception is ignored.
		/// </summary>
		private void checkedListBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				int itemIndex = 0;
				if (checkedListBox.Items.Count > 0)
				{
					itemIndex = e.Y / checkedListBox.GetItemHeight (0);
				}
				else
				{
					return;
				}

				if (itemIndex != m_iHelpItemIndex)
				{
					m_iHelpItemIndex = itemIndex;
					if (itemIndex == _bSpecialIndexForIE)
					{
						textBoxDescription.Text = string.Format(CoreLoc.Translated.MsgPluginLoadText, CoreLoc.Translated.GroupBoxAutoCheckoutSP);
					}
					else if (checkedListBox.Items.Count > itemIndex)
					{
						string sDesc = m_oAdminManager.ManagePlugins.PluginDescription (itemIndex);
						textBoxDescription.Text = string.Format (CoreLoc.Translated.MsgPluginLoadText, sDesc);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Polls the print monitor process once a second. When the process is running it shows the
		/// name and id with an exited, responding or not-responding status; otherwise it shows "not
		/// running" and "N/A". Any error is logged and the timer turned off.
		/// </summary>
		private void timerRefresh_Tick(object sender, EventArgs e)
		{
			try
			{
				Process pid = m_oAdminManager.ManagePrinter.MicroBrewProcess;
				if (pid != null)
				{
					if (pid.HasExited == false)
					{
						// Refresh drops cached process data, so Responding reflects the process's
						// current state.
						pid.Refresh();
					}

					textBoxMonitorExe.Text = pid.ProcessName + " (" + pid.Id.ToString() + ")";

					if (pid.HasExited == true)
					{
						textBoxMonitorStatus.Text = CoreLoc.Translated.MsgProcessTermunated;
					}
					else if (pid.Responding == true)
					{
						textBoxMonitorStatus.Text = CoreLoc.Translated.MsgProcessResponding;
					}
					else
					{
						textBoxMonitorStatus.Text = CoreLoc.Translated.MsgProcessNotResponding;
					}
				}
				else
				{
					textBoxMonitorExe.Text = CoreLoc.Translated.MsgProcessNotRunning;
					textBoxMonitorStatus.Text = CoreLoc.Translated.NA;
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err("FormPbMngr.timerRefresh_Tick", "Error Refreshsing, disabling timer!", ex);
				timerRefresh.Enabled = false;
			}
		}

		private void buttonMonitorRestart_Click(object sender, EventArgs e)
		{
			Cursor curCur = this.Cursor;
			Cursor = Cursors.WaitCursor;
			m_oAdminManager.ManagePrinter.MonitorRestart (ManagePrinter.PrintMonitorKillTypes.Restart);
			Cursor = curCur;
			// Turns the timer back on in case an earlier polling error had disabled it.
			timerRefresh.Enabled = true;
		}

		private void buttonMonitorStop_Click(object sender, EventArgs e)
		{
			Cursor curCur = this.Cursor;
			Cursor = Cursors.WaitCursor;
			m_oAdminManager.ManagePrinter.MonitorRestart (ManagePrinter.PrintMonitorKillTypes.Kill);
			Cursor = curCur;
			// Turns the timer back on in case an earlier polling error had disabled it.
			timerRefresh.Enabled = true;
		}

		/// <summary>
		/// Deletes every file in each Revu version's temp folder except .log files. Subfolders are
		/// not touched, files that cannot be deleted are skipped silently, and a missing folder is
		/// only logged.
		/// </summary>
		private void buttonClean_Click(object sender, EventArgs e)
		{
			try
			{
				foreach (string strRevuYear in AdminManager.RevuVersions)
				{
					string sTempPath = m_oAdminManager.GetTempPath (strRevuYear);
					if (Directory.Exists(sTempPath))
					{
						string [] arFiles = Directory.GetFiles(sTempPath, "*.*");
						foreach (string sFile in arFiles)
						{
							try
							{
								string strExt = Path.GetExtension (sFile);
								if (strExt.ToLower () != ".log" && File.Exists(sFile))
								{
									File.Delete(sFile);
								}
							}
							catch (Exception)
							{
							}
						}
					}
					else
					{
						AdminManager.log.Log("FormPbMngr.buttonCleanTemp_Click", "Directory " + sTempPath + " does not exist.");
					}
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err ("FormPbMngr.buttonCleanTemp_Click", null, ex);
			}
		}

		#endregion

		private void menuItemExploreLogFolder_Click(object sender, EventArgs e)
		{
			try
			{
				AdminManager.log.Begin("FormPbMngr.menuItemExploreLogFolder_Click");

				Process p = new Process();
				p.StartInfo.FileName = EXPLORER_EXE;
				p.StartInfo.Arguments = UtilitiesFactory.Worker.LogFolder;
				p.Start();
			}
			catch (Exception ex)
			{
				AdminManager.log.Err(null, null, ex);
			}
			finally
			{
				AdminManager.log.End(null);
			}
		}

		private void menuItemEmailLogsToSupport_Click(object sender, EventArgs e)
		{
			try
			{
				AdminManager.log.Begin("FormPbMngr.menuItemEmailLogsToSupport_Click");

				// Zips the log files, then opens the support e-mail with that archive. The e-mail
				// is sent only when the zip exists.
				string sLogFile = this.m_oAdminManager.ZipLogFiles(true);
				IBrandManager manBrand = UtilitiesFactory.Worker.GetBrand();
				if (sLogFile != null && File.Exists(sLogFile))
				{
					AdminManager.SupportEmailInfo objData =
						new AdminManager.SupportEmailInfo()
						{
							pHandle = this.Handle,
							ProductName = manBrand.ProductName,
							VersionNumber = manBrand.DisplayVersion,
							RevuYear = UtilitiesFactory.Worker.GetBrand().ProductYear
						};
					this.m_oAdminManager.PopulateAndSendSupportEmail(objData, sLogFile, true);
				}
			}
			catch (Exception ex)
			{
				AdminManager.log.Err(null, null, ex);
			}
			finally
			{
				AdminManager.log.End(null);
			}
		}

		private void menuItemResetRevuSettings_Click(object sender, EventArgs e)
		{
			try
			{
				AdminManager.log.Begin("FormPbMngr.menuItemResetRevuSettings_Click");

				// Resets the settings for this product's Revu year only. The false argument is
				// passed on to the manager unchanged.
				m_oAdminManager.ResetRevuSettings(UtilitiesFactory.Worker.GetBrand().ProductYear, false);
			}
			catch (Exception ex)
			{
				AdminManager.log.Err(null, null, ex);
			}
			finally
			{
				AdminManager.log.End(null);
			}
		}
	}

}
