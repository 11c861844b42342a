/*
 * Configuration window for a conversion server, built as a Windows Forms form. It declares native
 * functions from InstallService.dll that grant, check and remove account rights and validate
 * credentials, along with the command-line fragments, file names and registry names the
 * configuration work needs. Per-file configuration caches and dirty flags hold edits between tabs.
 * Startup runs in a fixed order: InitModeUtility resets state, creates the service-count object
 * and opens the log. Then setupVariables checks for administrator rights, reads the install folder
 * and mode from the registry and builds every tool path. LoadModeUtility runs setup, reads the
 * counts and refreshes the display.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using FirebirdSql.Data.FirebirdClient;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Security.Principal;
using Microsoft.Win32;
using Mirilix.Utilities;
using Mirilix.Utilities.Server;
using IWshRuntimeLibrary;
using System.Collections.Generic;
using BbServiceCounts = Mirilix.Windows.Utilities.Server.BbServiceCounts;

namespace Server_Config_Tool
{
	/// <summary>
	/// Configuration form for the conversion server.
	/// </summary>
	public partial class ServerConfigTool : System.Windows.Forms.Form
	{
		/// <summary>
		/// Native import that takes an account name with its length and a privilege name; hadAccess
		/// is passed by reference so the native side can write a flag back into the caller's
		/// variable.
		/// </summary>
		[global::System.Runtime.InteropServices.DllImport("InstallService.dll", EntryPoint = "AddAccess")]
		private static extern int AddAccess(string username, int usernameSize, string privelege, ref bool hadAccess);

		/// <summary>
		/// Native counterpart to AddAccess with the same name, length and privilege arguments, but
		/// no flag comes back.
		/// </summary>
		[global::System.Runtime.InteropServices.DllImport("InstallService.dll", EntryPoint = "RemoveAccess")]
		private static extern int RemoveAccess(string username, int usernameSize, string privelege);

		/// <summary>
		/// The error message string and its size are passed as a pair, so the size argument must
		/// describe the string actually passed.
		/// </summary>
		[global::System.Runtime.InteropServices.DllImport("InstallService.dll", EntryPoint = "ValidUserNameAndPassword")]
		private static extern int ValidUserNameAndPassword(string szUsername, string szPassword, string szErrorMessage, int dwErrorMessageSize);

		/// <summary>
		/// Same argument shape as RemoveAccess; only the int result reports the outcome.
		/// </summary>
		[global::System.Runtime.InteropServices.DllImport("InstallService.dll", EntryPoint = "HasAccess")]
		private static extern int HasAccess(string username, int usernameSize, string privelege);

		/// <summary>
		/// Takes domain, user and password as three separate strings rather than one qualified
		/// name.
		/// </summary>
		[global::System.Runtime.InteropServices.DllImport("InstallService.dll", EntryPoint = "SSPLogonUser")]
		private static extern int SSPLogonUser(string szDomain, string szUser, string szPassword);

		/// <summary>
		/// Static, so one logger is shared by every instance of the form; InitModeUtility calls
		/// Open on it, so it must be assigned before that runs.
		/// </summary>
		public static Lager log;

		private const int SERVER_START_TIMEOUT = 60000;
		private const int INSTALL_UTIL_TIMEOUT = 60000;
		private const int INSTALL_BBSX_TIMEOUT = 30000;
		/// <summary>
		/// The three mode names; m_sCurrentMode holds the mode string read from the registry Mode
		/// value in setupVariables.
		/// </summary>
		private const string MODE_INTERACTIVE = "Standard Mode";								// Interactive Mode
		private const string MODE_BASIC_SERVICE = "Service Mode";								// Basic Service Mode
		private const string MODE_ADVANCED_SERVICE = "Advanced Service Mode";					// Advanced Service Mode
		/// <summary>
		/// Starts with a backslash so it can be appended directly to the System folder path, for
		/// example C:\Windows\system32 becomes C:\Windows\system32\net.exe.
		/// </summary>
		private const string NET_SUFFIX = "\\net.exe";
		private const string STOP_INTERACTIVE_ARGS = "-x";
		/// <summary>
		/// Argument strings for net.exe that stop and start the service named inside them.
		/// </summary>
		private const string STOP_ARGS = "stop mirilixservice";
		private const string START_ARGS = "start mirilixservice";
		private const string START_ARGS_QUIET = "-q";
		private const string START_ARGS_DISPLAY = "-v";
		private const string STOP_DESCRIPTION = "Shut down the Mirilix Conversion Server";
		private const string START_DESCRIPTION = "Start the Mirilix Conversion Server in Service Mode";
		private const string START_QUIET_DESCRIPTION = "Start the Mirilix Conversion Server with no console display";
		private const string START_DISPLAY_DESCRIPTION = "Start the Mirilix Conversion Server with a display console";
		private const string ICON_STOP = "ServerShutdown.ico";
		private const string ICON_START_QUIET = "ServerQuiet.ico";
		private const string ICON_START_DISPLAY = "ServerDisplay.ico";
		/// <summary>
		/// Registry value name whose directory part becomes m_sConversionServerFolder in
		/// setupVariables.
		/// </summary>
		private const string SERVER_CONFIG = "config";
		private const string SERVICE_HELPER_APP0 = "serviceHelperApplication0";
		private const string SERVICE_HELPER_APP1 = "serviceHelperApplication1";
		private const string SERVER_PROGRAM_PATH0 = "ServerProgramPath0";
		private const string SERVER_PROGRAM_PATH1 = "ServerProgramPath1";
		private const string SERVER_UPGRADED_FIREBIRD = "ServerUpgradedFirebird";
		/// <summary>
		/// Registry value name holding the current mode string.
		/// </summary>
		private const string SERVER_MODE = "Mode";
		private const string PORT_MONITOR = "PortMonitor.exe";
		private const string BB_SERVER = "BbServer.exe";
		private const string OPEN_WIN_STATION = "openwindowstation.exe";
		private const string START_QUIET_BAT = "ServerStartQuiet.bat";
		private const string START_DISPLAY_BAT = "ServerStartDisplay.bat";
		private const string WINDIR = "windir";
		/// <summary>
		/// Appended to the windir environment variable, so the result depends on that variable
		/// being set.
		/// </summary>
		private const string INSTALL_UTIL_SUFFIX = "\\Microsoft.NET\\Framework\\v2.0.50727\\InstallUtil.exe";
		/// <summary>
		/// Each uninstall prefix ends with an opening quote that BBPRINTSVC closes. With folder
		/// C:\Srv the plain form gives /u /u /unattended /LogFile "C:\Srv\BBPrintSvc.exe" and the
		/// _LOG form gives /u /u /unattended "C:\Srv\BBPrintSvc.exe".
		/// </summary>
		private const string UNINSTALL_UTIL_PARAM1 = "/u /u /unattended /LogFile \"";
		private const string UNINSTALL_UTIL_PARAM1_LOG = "/u /u /unattended \"";
		/// <summary>
		/// Leading backslash joins it to the folder path, and the trailing quote closes the one
		/// opened by the preceding fragment.
		/// </summary>
		private const string BBPRINTSVC = "\\BBPrintSvc.exe\"";
		/// <summary>
		/// Install fragments chain around values: PARAM1 + user + PARAM2 + password + PARAM3 (or
		/// PARAM3_LOG) + path yields /i /unattended "/username=u" "/password=p" /LogFile "path;
		/// every fragment closes the quote the previous one opened.
		/// </summary>
		private const string INSTALL_UTIL_PARAM1 = "/i /unattended \"/username=";
		private const string INSTALL_UTIL_PARAM2 = "\" \"/password=";
		private const string INSTALL_UTIL_PARAM3 = "\" /LogFile \"";
		private const string INSTALL_UTIL_PARAM3_LOG = "\" \"";
		/// <summary>
		/// Argument string for secedit.exe, whose path is built from SECEDIT_SUFFIX in
		/// setupVariables.
		/// </summary>
		private const string SECEDIT_PARAMS = "/REFRESHPOLICY USER_POLICY /ENFORCE";
		private const string SECEDIT_SUFFIX = "\\secedit.exe";
		private const string PERM_SERVICE_LOGIN = "SeServiceLoginRight";
		/// <summary>
		/// Standard Windows privilege names; SeTcbPrivilege is the
		/// act-as-part-of-the-operating-system privilege, matching the PERM_ACT_OS name.
		/// </summary>
		private const string PERM_PRIMARY_TOKEN = "SeAssignPrimaryTokenPrivilege";
		private const string PERM_ACT_OS = "SeTcbPrivilege";
		private const string VALID_ERROR_MSG = "The user must have rights to login as service";
		/// <summary>
		/// File names of the configuration files: the basic settings, the watched-folder list and
		/// one .exe.config per converter.
		/// </summary>
		private const string BASIC_CONFIG_XML = "basicconfig.xml";
		private const string WATCHED_DIRECTORY_XML = "watchedDirectory.xml";
		private const string BB_CONFIG_ACAD_XML = "BBServiceAcad.exe.config";
		private const string BB_CONFIG_EXCEL_XML = "BBServiceExcel.exe.config";
		private const string BB_CONFIG_POWERPOINT_XML = "BBServicePowerPoint.exe.config";
		private const string BB_CONFIG_SOLIDWORKS_XML = "BBServiceSolidWorks.exe.config";
		private const string BB_CONFIG_WORD_XML = "BBServiceWord.exe.config";
		/// <summary>
		/// Backslashes on both ends let it sit between a base path and a file name without another
		/// separator.
		/// </summary>
		private const string CONFIG_BACKUP = "\\Config Backup\\";
		private const string IMAGE_RESOLUTIONS_KEY = "SOFTWARE\\Mirilix Software\\Brewery\\V45\\ImageResolutions";

		/// <summary>
		/// Composite format string with four placeholders; string.Format(ConnectionString, "host",
		/// "u", "p", "db") gives server=host;user id=u; password=p; database=db; pooling=false.
		/// </summary>
		internal const string ConnectionString = "server={0};user id={1}; password={2}; database={3}; pooling=false";
		/// <summary>
		/// Typed as IDbConnection, so a connection from any of the imported providers (ODBC, OLE DB
		/// or Firebird) can be held here.
		/// </summary>
		IDbConnection sqldb;

		/// <summary>
		/// Install folder, taken as the directory part of the registry config value; every derived
		/// path in setupVariables starts from it.
		/// </summary>
		private string m_sConversionServerFolder;
		private string m_sCurrentMode;

		/// <summary>
		/// Set true only in LoadModeUtility and reset to false in InitModeUtility.
		/// </summary>
		private bool m_bAppRunning;
		/// <summary>
		/// Guard for setupVariables; InitModeUtility clears it, so a later setupVariables call
		/// rebuilds every path.
		/// </summary>
		private bool m_bSetupDone;
		/// <summary>
		/// Set only by EnableInstallUtilLogging and cleared again by InitModeUtility.
		/// </summary>
		private bool m_bLogInstallUtil;
		/// <summary>
		/// True only when the OS version is exactly 5.0.
		/// </summary>
		private bool m_bWin2k;
		private bool m_bAddedSeTcb;

		/// <summary>
		/// Created on each full run of setupVariables.
		/// </summary>
		private WshShellClass m_oWshShell;
		/// <summary>
		/// Created in InitModeUtility and read in LoadModeUtility, so InitModeUtility must run
		/// first.
		/// </summary>
		private BbServiceCounts m_oBbServiceCount;

		// The following are assigned in setupVariables().
		private string m_sMirilixMenu;
		private string m_sScStop;
		private string m_sScStart;
		private string m_sScStartQuiet;
		private string m_sScStartDisplay;
		private string m_sNetPath;
		private string m_sPortMonitorPath;
		private string m_sBbServerPath;
		private string m_sOpenWinStationPath;
		private string m_sStartQuietBat;
		private string m_sStartDisplayBat;
		private string m_sInstallUtilPath;
		private string m_sInstallUtilArgs;
		private string m_sUninstallUtilArgs;
		private string m_sSvcUser;
		private string m_sSvcPassword;
		private string m_sSecEditPath;

		/// <summary>
		/// Watched-folder data, kept as the whole set plus the entry currently being edited.
		/// </summary>
		ServerConfigData.OuterWatchedDirectory watched;
		ServerConfigData.WatchedDirectoryType curWatched;

		// saving data between tabs, this is our cache, if you will
		ServerConfigData.BasicConfigData basicConfig;
		ServerConfigData.PluginConfigData acadConfig;
		ServerConfigData.PluginConfigData excelConfig;
		ServerConfigData.PluginConfigData powerpntConfig;
		ServerConfigData.PluginConfigData sldworksConfig;
		ServerConfigData.PluginConfigData winwordConfig;

		// The following are needed at the end of the setup to write back the settings.
		private string m_sBasicConfigPath;

		private string m_sWatchedDirectoryPath;
		private string m_sNetPrinterPort;

		// The following are hashes used to go from the displayed strings to the file strings and back again.
		private Hashtable m_oFileTypes, m_oFileTypesReverse;
		private Hashtable m_oColorDepths, m_oColorDepthsReverse;

		// The following are for display
		private List<Process> m_oServerProcesses;
		private List<string> m_oMatchingProcessNames;
		private Hashtable m_oProcTimes;
		private bool m_bRefreshing;

		// Bools to tell if a base is changed
		private bool m_bBaseChanged;

		private bool m_bShowedPageSetupWarning;

		/// <summary>
		/// One dirty flag per cached configuration, telling which of the files listed above have
		/// unsaved edits.
		/// </summary>
		private bool m_bWatchedConfigDirty;
		private bool m_bBasicConfigDirty;
		private bool m_bAcadConfigDirty;
		private bool m_bExcelConfigDirty;
		private bool m_bPptConfigDirty;
		private bool m_bSldworksConfigDirty;
		private bool m_bWordConfigDirty;

		private float m_fDpiScaleFactor;  // used to scale the dialog appropriately at 125% or 150% scaling

		/// <summary>
		/// Designer-managed container holding the form's components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Controls of the form, spread across tab pages for general settings, watched folders and
		/// their input/output, page setup, stamps and filters, plus processes, converters and
		/// advanced settings.
		/// </summary>
		private System.Windows.Forms.DateTimePicker dateTimePickerDateFilter;
		private System.Windows.Forms.ComboBox comboBoxScale;
		private System.Windows.Forms.CheckBox checkBoxArchive;
		private System.Windows.Forms.CheckBox checkBoxRecursive;
		private System.Windows.Forms.CheckBox checkBoxMirrored;
		private System.Windows.Forms.ComboBox comboBoxDpi;
		private System.Windows.Forms.TextBox textBoxOutputDirectory;
		private System.Windows.Forms.Label labelDpi;
		private System.Windows.Forms.Label labelPageSize;
		private System.Windows.Forms.Label labelOrientation;
		private System.Windows.Forms.Label labelColorDepth;
		private System.Windows.Forms.Label labelExtension;
		private System.Windows.Forms.Label labelScale;
		private System.Windows.Forms.Label labelLayout;
		private System.Windows.Forms.Label labelBlendmode;
		private System.Windows.Forms.Label labelState;
		private System.Windows.Forms.ListView listViewInterval;
		private System.Windows.Forms.ListView listViewStamps;
		private System.Windows.Forms.ColumnHeader columnHeaderStamp;
		private System.Windows.Forms.ColumnHeader columnHeaderX;
		private System.Windows.Forms.ColumnHeader columnHeaderY;
		private System.Windows.Forms.ColumnHeader columnHeaderPage;
		private System.Windows.Forms.ColumnHeader columnHeaderOpacity;
		private System.Windows.Forms.ColumnHeader columnHeaderRotation;
		private System.Windows.Forms.ColumnHeader columnHeaderBlendmode;
		private System.Windows.Forms.ColumnHeader columnHeaderPeriod;
		private System.Windows.Forms.ColumnHeader columnHeaderMinute;
		private System.Windows.Forms.ColumnHeader columnHeaderHour;
		private System.Windows.Forms.ColumnHeader columnHeaderDay;
		private System.Windows.Forms.ListView listViewSet;
		private System.Windows.Forms.ColumnHeader columnHeaderPlugin;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderValue;
		private System.Windows.Forms.ColumnHeader columnHeaderRestore;
		private System.Windows.Forms.GroupBox groupBoxFilter;
		private TabControl tabControlConfig;
		private TabPage tabPageGeneral;
		private TabPage tabPageWatched;
		private Button buttonApply;
		private Button buttonOK;
		private Button buttonCancel;
		private Label labelSelectWatched;
		private GroupBox groupBoxInputOptions;
		private TabControl tabControlFolderSettings;
		private TabPage tabPageInputOutput;
		private TabPage tabPageStamps;
		private TabPage tabPagePageSetup;
		private TabPage tabPageFilters;
		private ListView listViewExclude;
		private GroupBox groupBoxPaper;
		private GroupBox groupBoxTransferOptions;
		private Button buttonOutputBrowse;
		private GroupBox groupBoxPrintQuality;
		private GroupBox groupBoxOutputOptions;
		private Button buttonDeleteInputFolder;
		private Button buttonNewInputFolder;
		private TreeView treeViewFolders;
		private TabPage tabPageProcesses;
		private FolderBrowserDialog folderBrowserDialogOutput;
		private ToolTip toolTipConfig;
		private Button buttonDefaultOutputBrowse;
		private Label labelDefaultOutputDir;
		private TextBox textBoxDefaultOutputDirectory;
		private Button buttonArchiveBrowse;
		private Label labelArchiveFolder;
		private TextBox textBoxArchiveDirectory;
		private CheckBox checkBoxDefaultOverwrite;
		private NumericUpDown numericUpDownTimeout;
		private Label labelTimeout;
		private Button buttonBaseWatchedBrowse;
		private Label labelBaseWatched;
		private TextBox textBoxBaseWatched;
		private GroupBox groupBoxGlobalFilters;
		private ListView listViewDeny;
		private GroupBox groupBoxDefaultFolderLocations;
		private PictureBox pictureBoxBbLogo;
		private ComboBox comboBoxExtension;
		private ComboBox comboBoxState;
		private ComboBox comboBoxBlendMode;
		private ComboBox comboBoxColorDepth;
		private ComboBox comboBoxPageSize;
		private ComboBox comboBoxOrientation;
		private Label labelDateFilter;
		private Button buttonStopServer;
		private Button buttonRestartServer;
		private ContextMenuStrip contextMenuStripInputs;
		private ToolStripMenuItem toolStripMenuItemNew;
		private ToolStripMenuItem toolStripMenuItemDelete;
		private ToolStripMenuItem toolStripMenuItemRename;
		private ColumnHeader columnHeaderExclude;
		private ColumnHeader columnHeaderAllowString;
		private ColumnHeader columnHeaderDenyString;
		private TextBox textBoxGlobalAllow;
		private TextBox textBoxGlobalDeny;
		private ListView listViewAllow;
		private TabPage tabPageAdvanced;
		private ListView listViewSubDeny;
		private ColumnHeader columnHeaderDeny;
		private ListView listViewSubAllow;
		private ColumnHeader columnHeaderAllow;
		private ColumnHeader columnHeader1;
		private Label labelProcesses;
		private GroupBox groupBoxPSeparator;
		private GroupBox groupBoxChange;
		private Label labelDescriptionBasicService;
		private Label labelDescriptionAdvancedService;
		private Label labelDescriptionStandard;
		private RadioButton radioButtonAdvancedSvc;
		private RadioButton radioButtonBasicSvc;
		private RadioButton radioButtonInteractive;
		private Label labelModeDisplay;
		private Label labelCurrent;
		private Button buttonKillProcess;
		private Timer timerProcessRefresh;
		private Button buttonRestartSrvDisplay;
		private Label labelInOutHelp;
		private RadioButton radioButtonOutputDefault;
		private RadioButton radioButtonOutputSet;
		private RadioButton radioButtonOutputSource;
		private GroupBox groupBoxOutputLocation;
		private Label labelExcludePaths;
		private Label labelIntervals;
		private Button buttonIntervalEdit;
		private Button buttonIntervalAdd;
		private Button buttonIntervalDelete;
		private Label labelPageSetupHelp;
		private Label labelStampHelp;
        private Label labelFilterHelp;
		private Label labelAdvancedHelp;
		private Button buttonStampEdit;
		private Button buttonStampAdd;
		private Button buttonStampDelete;
		private Button buttonFilterAdd;
		private Button buttonFilterDelete;
		private Button buttonSetEdit;
		private Button buttonSetAdd;
		private Button buttonSetDelete;
		private Label labelGeneralInstructions;
		private GroupBox groupBoxFilenameFilters;
		private TextBox textBoxAllow;
		private TextBox textBoxDeny;
		private GroupBox groupBoxSets;
		private GroupBox groupBoxLegacy;
		private Label labelDefineSettings;
		private RadioButton radioButtonGlobalFilterAllow;
		private RadioButton radioButtonGlobalFilterDeny;
		private RadioButton radioButtonFilterAllow;
		private RadioButton radioButtonFilterDeny;
		private Button buttonGlobalFilterDelete;
		private Button buttonGlobalFilterAdd;
		private Button buttonExcludeEdit;
		private Button buttonExcludeAdd;
		private Button buttonExcludeDelete;
		private Button buttonCopyFolder;
		private ToolStripMenuItem toolStripMenuItemCopyFolder;
		private GroupBox groupBoxGeneralTabComment;
		private GroupBox groupBoxInOutComment;
		private GroupBox groupBoxPageSetupComment;
		private GroupBox groupBoxStampsComment;
		private GroupBox groupBoxFiltersComment;
		private GroupBox groupBoxAdvancedComment;
		private GroupBox groupBoxBbLogo;
		private GroupBox groupBoxStampsList;
		private Label labelAdvancedPowerpoint;
		private Label labelAdvancedExcel;
		private Label labelAdvancedWord;
		private Label labelAdvancedSolidWorks;
		private Label labelAdvancedAcad;
		private Label labelAdvancedWordChoices;
		private Label labelAdvancedExcelChoices;
		private Label labelAdvancedPowerpointChoices;
		private Label labelAdvancedAutocadChoices;
		private Label labelAdvancedSolidWorksChoices;
		private DataGridView dataGridViewProcesses;
		private DataGridViewTextBoxColumn ColumnProcess;
		private DataGridViewTextBoxColumn ColumnPid;
		private DataGridViewTextBoxColumn ColumnCpu;
		private DataGridViewTextBoxColumn ColumnMemUsage;
		private DataGridViewTextBoxColumn ColumnPeakMem;
		private DataGridViewTextBoxColumn ColumnUserName;
		private ComboBox comboBoxLayout;
		private Button buttonTaskManager;
		private GroupBox groupBoxTempCleanup;
		private Label labelTempCleanupAge;
		private Label labelTempCleanupFrequency;
		private NumericUpDown numericUpDownTempCleanupAge;
		private NumericUpDown numericUpDownTempCleanupFrequency;
		private CheckBox checkBoxTempCleanup;
		private TabPage tabPageConverters;
		private GroupBox groupBoxBbServices;
		private CheckBox checkBoxBbServicePowerpoint;
		private CheckBox checkBoxBbServiceExcel;
		private CheckBox checkBoxBbServiceWord;
		private CheckBox checkBoxBbServiceSolidworks;
		private NumericUpDown numericUpDownBbServiceAcad;
		private CheckBox checkBoxBbServiceAcad;
		private CheckBox checkBoxBbServiceDwf;
		private CheckBox checkBoxBbServiceImage;
		private CheckBox checkBoxBbServicePostscript;
		private CheckBox checkBoxBbServiceMime;
		private NumericUpDown numericUpDownBbServicePowerpoint;
		private NumericUpDown numericUpDownBbServiceDwf;
		private NumericUpDown numericUpDownBbServiceSolidWorks;
		private NumericUpDown numericUpDownBbServiceWord;
		private NumericUpDown numericUpDownBbServiceExcel;
		private NumericUpDown numericUpDownBbServiceMime;
		private NumericUpDown numericUpDownBbServicePs;
		private NumericUpDown numericUpDownBbServiceImage;
		private GroupBox groupBoxConvertersTabComment;
		private Label labelConvertsTabComment;
		private GroupBox groupBox2;
		private CheckBox checkBoxKillPpt;
		private CheckBox checkBoxKillExcel;
		private CheckBox checkBoxKillWord;
		private CheckBox checkBoxKillSw;
		private CheckBox checkBoxKillAcad;
		private GroupBox groupBoxConversionsReload;
		private Label labelReloadPpt;
		private Label labelReloadExcel;
		private Label labelReloadWord;
		private Label labelReloadSw;
		private Label labelReloadAcad;
		private NumericUpDown numericUpDownPowerpoint;
		private NumericUpDown numericUpDownExcel;
		private NumericUpDown numericUpDownWord;
		private NumericUpDown numericUpDownSolidWorks;
		private NumericUpDown numericUpDownAutoCAD;
		private TextBox textBoxDatabaseFolder;
		private Label labelDatabaseFolder;
		private Button buttonDatabaseBrowse;
		private GroupBox groupBoxNetworkPrinter;
		private Label labelNetworkPrinterPort;
		private GroupBox groupBoxMisc;
		private Label labelWatchedCleanupAge;
		private Label labelWatchedCleanupFrequency;
		private NumericUpDown numericUpDownWatchedCleanupAge;
		private NumericUpDown numericUpDownWatchedCleanupFrequency;
		private CheckBox checkBoxWatchedCleanup;
		private Label labelArchiveCleanupAge;
		private Label labelArchiveCleanupFrequency;
		private NumericUpDown numericUpDownArchiveCleanupAge;
		private NumericUpDown numericUpDownArchiveCleanupFrequency;
		private CheckBox checkBoxArchiveCleanup;
		private NumericUpDown numericUpDownNetPrinterPort;
		private Label labelOutputCleanupAge;
		private Label labelOutputCleanupFrequency;
		private NumericUpDown numericUpDownOutputCleanupAge;
		private NumericUpDown numericUpDownOutputCleanupFrequency;
		private CheckBox checkBoxOutputCleanup;
		private CheckBox checkBoxEnableLogging;
		private CheckBox checkBoxDatabaseFilter;
		private CheckBox checkBoxReconvertSameType;
		private ComboBox comboBoxHyperlinks;
		private ComboBox comboBoxProperties;
		private ComboBox comboBoxBookmarks;
		private Label labelHyperlinks;
		private Label labelProperties;
		private Label labelBookmarks;
		private ComboBox comboBoxOverwriteOutput;
		private Label label1;
		private CheckBox checkBoxHyperlinks;
		private CheckBox checkBoxProperties;
		private CheckBox checkBoxBookmarks;
		private CheckBox checkBoxLineMergeOn;
		private ToolStripMenuItem toolStripMenuItemExploreFolder;

		#region [ Initialization ]

		// As we use several entry points, this needs to occur in each.
		private void InitModeUtility()
		{
			// Resets the flags, including the setup guard, so one form can be brought up through
			// several entry points and get a full setup each time.
			m_bAppRunning = false;
			m_bLogInstallUtil = false;
			m_bSetupDone = false;
			// A fresh counts object is created on every call, so counts read earlier are
			// discarded.
			m_oBbServiceCount = new BbServiceCounts();

			// Opened before setup so the log is ready when setupVariables or LoadModeUtility run.
			log.Open("ServerManager.log", "Mirilix Conversion Server", "N/A");
		}

		/// <summary>
		/// This function can be called at multiple times so as to allow the access of the variables without
		/// having to have the lengthy below run before hand. It will execute a setup, if it hasn't already
		/// </summary>
		public void setupVariables()
		{
			// A second call returns here at once, so LoadModeUtility can call setup even when an
			// entry point has already run it.
			if (m_bSetupDone)
			{
				return;
			}

			// Set before the checks, so a call after a failed check also returns early, leaving
			// the paths as the failed run left them.
			m_bSetupDone = true;

			// This principal policy makes Thread.CurrentPrincipal a WindowsPrincipal, which the
			// cast on the next line depends on.
			AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
			WindowsPrincipal oPrincipal = (WindowsPrincipal)System.Threading.Thread.CurrentPrincipal;
			// Application.Exit only posts a request to close the message loops and returns, so
			// this method returns explicitly after a failed check.
			if (!oPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
			{
				changeFailed("The current user does not have Administrative rights");
				Application.Exit();
				return;
			}
			// OpenSubKey without a writable flag opens the key read-only and returns null when the
			// key is absent; the folder then stays null and the check below fails.
			RegistryKey oReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Server");
			if (oReg != null)
			{
				// The cast yields null when the value is missing.
				m_sCurrentMode = (string)oReg.GetValue(SERVER_MODE);		// Current Mode
				// GetDirectoryName drops the file part, so C:\Srv\config.xml becomes C:\Srv; a
				// missing value gives null, which the existence check below catches.
				m_sConversionServerFolder = System.IO.Path.GetDirectoryName((string)oReg.GetValue(SERVER_CONFIG));
				oReg.Close();
			}
			//If the path from the registry cannot be found, die a miserable death
			if (m_sConversionServerFolder == null || !Directory.Exists(m_sConversionServerFolder))
			{
				// Because Application.Exit does not stop this method, return here so the paths
				// below are not built from a missing folder.
				changeFailed("The registry is missing vital information.");
				Application.Exit();
				return;
			}

			// Joined with a single backslash, for example C:\Srv becomes C:\Srv\PortMonitor.exe;
			// the other two paths follow the same pattern.
			m_sPortMonitorPath = m_sConversionServerFolder + "\\" + PORT_MONITOR;
			m_sBbServerPath = m_sConversionServerFolder + "\\" + BB_SERVER;
			m_sOpenWinStationPath = m_sConversionServerFolder + "\\" + OPEN_WIN_STATION;
			// Start menu group and the four shortcut paths come from ServerUtil; only the menu
			// path is checked for null here.
			m_sMirilixMenu = ServerUtil.BbStartMenuPath;
			if (m_sMirilixMenu == null)
			{
				changeFailed("There is a problem accessing the Mirilix Start Menu group.");
				Application.Exit();
			}
			m_sScStop = ServerUtil.BbServerStopShortcut;
			m_sScStart = ServerUtil.BbServerStartShortcut;
			m_sScStartQuiet = ServerUtil.BbServerStartQuietShortcut;
			m_sScStartDisplay = ServerUtil.BbServerStartDisplayShortcut;

			// Windows Script Host shell object, created once per full setup.
			m_oWshShell = new IWshRuntimeLibrary.WshShellClass();
			// Uses the same System folder path as secedit.exe below.
			m_sNetPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System) + NET_SUFFIX;
			m_sStartQuietBat = m_sConversionServerFolder + "\\" + START_QUIET_BAT;
			// Build a string that contains the path of the batch file.
			m_sStartDisplayBat = m_sConversionServerFolder + "\\" + START_DISPLAY_BAT;

			m_sInstallUtilPath = System.Environment.GetEnvironmentVariable(WINDIR) + INSTALL_UTIL_SUFFIX;
			// Defaults to the variant carrying /LogFile; EnableInstallUtilLogging swaps it
			// afterwards.
			m_sUninstallUtilArgs = UNINSTALL_UTIL_PARAM1 + m_sConversionServerFolder + BBPRINTSVC;
			m_sSecEditPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System) + SECEDIT_SUFFIX;

			// Cleared on each full setup.
			m_bAddedSeTcb = false;

			// Version 5.0 is Windows 2000; 5.1 and every later version set the flag false.
			if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 0)
			{
				m_bWin2k = true;
			}
			else
			{
				m_bWin2k = false;
			}
		}

		/// <summary>
		/// Must be called after setupVariables. Before setup the folder is null and the path
		/// collapses to "\BBPrintSvc.exe", and a later full setup would overwrite the argument
		/// string with the default variant again.
		/// </summary>
		public void EnableInstallUtilLogging()
		{
			m_bLogInstallUtil = true;
			m_sUninstallUtilArgs = UNINSTALL_UTIL_PARAM1_LOG + m_sConversionServerFolder + BBPRINTSVC;
		}

		private void LoadModeUtility()
		{
			// Marked running before setup, so the flag is set even if setup fails part way.
			m_bAppRunning = true;

			setupVariables();
			// Reads into the object created by InitModeUtility, so that method must have run
			// first.
			m_oBbServiceCount.ReadCounts();

			// Display and buttons are refreshed only after the paths and counts are in place.
			updateDisplay();
			updateButtons();
		}

		#endregion

	}
}
