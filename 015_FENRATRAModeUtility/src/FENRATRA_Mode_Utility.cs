using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.DirectoryServices;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

using Microsoft.Win32;

using Mirilix.Utilities;
using Server_Config_Tool;
using IWR = IWshRuntimeLibrary;


namespace FENRATRA_Mode_Utility
{
    /// <summary>
    /// FENRATRA_Mode_Utility 
    /// </summary>
    public class FENRATRA_Mode_Utility : System.Windows.Forms.Form
    {
        /// <summary>
        /// Upper bound in milliseconds for waiting on each shortcut started by callServerShortcut;
        /// if a shortcut is still running after 60000 ms, it is left running and the caller carries
        /// on.
        /// </summary>
        private const int SERVER_START_TIMEOUT = 60000; // 60 seconds
        /// <summary>
        /// Upper bound for InstallUtil; if it has not exited within this time, installBBService
        /// reports -1 instead of an exit code.
        /// </summary>
        private const int INSTALL_UTIL_TIMEOUT = 60000; // 60 seconds

        /// <summary>
        /// Display text for the mode codes "0", "1" and "2", which updateDisplay maps from the
        /// registry Mode value.
        /// </summary>
        private const string MODE_INTERACTIVE = "Standard Mode";
        private const string MODE_BASIC_SERVICE = "Service Mode";
        private const string MODE_ADVANCED_SERVICE = "Advanced Service Mode";

        /// <summary>
        /// Appended to ALLUSERSPROFILE to reach the all-users Start Menu; MIRILIX_MENU_SUFFIX is
        /// then added to whichever Start Menu root is used.
        /// </summary>
        private const string START_MENU = "\\Start Menu";
        private const string MIRILIX_MENU_SUFFIX = "\\Programs\\Mirilix Software";

        private const string NET_SUFFIX = "\\net.exe";
        
        /// <summary>
        /// createShortcut switches on these exact file names, so renaming one here changes which
        /// branch configures that shortcut.
        /// </summary>
        private const string LNK_SERVER_STOP = "Mirilix Server Stop.lnk";
        private const string LNK_SERVER_START = "Mirilix Server Start.lnk";
        private const string LNK_SERVER_START_QUIET = "Mirilix Server Start - Quiet.lnk";
        private const string LNK_SERVER_START_DISPLAY = "Mirilix Server Start - Display.lnk";
        
        /// <summary>
        /// STOP_INTERACTIVE_ARGS goes to BbServer.exe in the Standard-mode Stop shortcut; the other
        /// two are net.exe arguments for the service-mode Stop and Start shortcuts.
        /// </summary>
        private const string STOP_INTERACTIVE_ARGS = "-x";
        private const string STOP_ARGS = "stop mirilixservice";
        private const string START_ARGS = "start mirilixservice";

        private const string STOP_DESCRIPTION = "Shut down the Mirilix Conversion Server";
        private const string START_DESCRIPTION = "Start the Mirilix Conversion Server in Service Mode";
        private const string START_QUIET_DESCRIPTION = "Start the Mirilix Conversion Server with no console display";
        private const string START_DISPLAY_DESCRIPTION = "Start the Mirilix Conversion Server with a display console";

        private const string ICON_STOP = "ServerShutdown.ico";
        private const string ICON_START_QUIET = "ServerQuiet.ico";
        private const string ICON_START_DISPLAY = "ServerDisplay.ico";

        /// <summary>
        /// HKLM subkey that holds Mode, portMonitorHelper and the helper and program path values
        /// managed by createRegKeys and removeRegKeys.
        /// </summary>
        private const string BASE_SERVER_KEY = "SOFTWARE\\Mirilix Software\\Server";

        private const string PORT_MONITOR_HELPER = "portMonitorHelper";
        /// <summary>
        /// Basic service mode writes both serviceHelperApplication values, while Advanced writes
        /// serviceHelperApplication0 plus both ServerProgramPath values, so a switch must clear the
        /// other mode's names.
        /// </summary>
        private const string SERVICE_HELPER_APP0 = "serviceHelperApplication0";
        private const string SERVICE_HELPER_APP1 = "serviceHelperApplication1";

        private const string SERVER_PROGRAM_PATH0 = "ServerProgramPath0";
        private const string SERVER_PROGRAM_PATH1 = "ServerProgramPath1";

        private const string SERVER_MODE = "Mode";

        private const string PORT_MONITOR = "PortMonitor.exe";
        private const string BB_SERVER = "BbServer.exe";
        private const string OPEN_WIN_STATION = "openwindowstation.exe";

        private const string START_QUIET_BAT = "ServerStartQuiet.bat";
        private const string START_DISPLAY_BAT = "ServerStartDisplay.bat";

        /// <summary>
        /// InstallUtil path under windir, pinned to the v2.0.50727 framework folder;
        /// installBBService also uses this folder as its working directory.
        /// </summary>
        private const string INSTALL_UTIL_SUFFIX = "\\Microsoft.NET\\Framework\\v2.0.50727\\InstallUtil.exe";
        /// <summary>
        /// The two uninstall variants differ only in the bare /LogFile switch placed before the
        /// quoted assembly path; BBPRINTSVC supplies the assembly file name and the closing quote.
        /// </summary>
        private const string UNINSTALL_UTIL_PARAM1 = "/u /u /unattended /LogFile \"";
        private const string UNINSTALL_UTIL_PARAM1_LOG = "/u /u /unattended \"";
        private const string BBPRINTSVC = "\\BBPrintSvc.exe\"";
            
        private const string INSTALL_UTIL_PARAM1 = "/i /unattended \"/username=";
        private const string INSTALL_UTIL_PARAM2 = "\" \"/password=";
        private const string INSTALL_UTIL_PARAM3 = "\" /LogFile \"";
        private const string INSTALL_UTIL_PARAM3_LOG = "\" \"";

        private const string SECEDIT_PARAMS = "/REFRESHPOLICY USER_POLICY /ENFORCE";
        private const string SECEDIT_SUFFIX = "\\secedit.exe";
        /// <summary>
        /// Privilege names passed to the native access functions. The Advanced service account must
        /// hold PERM_PRIMARY_TOKEN, and on Windows 2000 the current user is temporarily given
        /// PERM_ACT_OS.
        /// </summary>
        private const string PERM_SERVICE_LOGIN = "SeServiceLoginRight";
        private const string PERM_PRIMARY_TOKEN = "SeAssignPrimaryTokenPrivilege";
        private const string PERM_ACT_OS = "SeTcbPrivilege";
        private const string VALID_ERROR_MSG = "The user must have rights to login as service";

        /// <summary>
        /// Private variables.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label labelCurrent;
        private Label labelModeDisplay;
        private GroupBox groupBoxChange;
        private RadioButton radioButtonAdvancedSvc;
        private RadioButton radioButtonBasicSvc;
        private RadioButton radioButtonInteractive;
        private Label labelDescriptionBasicService;
        private Label labelDescriptionStandard;
        private Label labelDescriptionAdvancedService;
        private Button buttonCancel;
        private Button buttonApply;
        private Button buttonOK;
        
        /// <summary>
        /// Derived from the portMonitorHelper registry value; every executable, batch file and icon
        /// path is built from this folder.
        /// </summary>
        private string m_sConversionServerFolder;
        /// <summary>
        /// Mode code as read from the registry, null if the value is absent (which displays as
        /// "Unknown"); changeMode updates it only after a switch succeeds.
        /// </summary>
        private string m_sCurrentMode;
        
        /// <summary>
        /// Set by the Load handler; changeFailed uses it to choose between "change" and "set" in
        /// its message.
        /// </summary>
        private Boolean m_bAppRunning;
        /// <summary>
        /// Makes setupVariables run only once per instance.
        /// </summary>
        private Boolean m_bSetupDone;
        /// <summary>
        /// Set by EnableInstallUtilLogging; prepareSvcArgs uses it to pick the install argument
        /// variant.
        /// </summary>
        private Boolean m_bLogInstallUtil;
        
        /// <summary>
        /// True on OS version 5.0; it switches credential checks to SSPLogonUser and makes
        /// checkPermission grant PERM_ACT_OS to the current user first.
        /// </summary>
        private Boolean m_bWin2k;
        /// <summary>
        /// True while checkPermission has granted PERM_ACT_OS to a current user who lacked it;
        /// callers remove that right again and clear the flag.
        /// </summary>
        private Boolean m_bAddedSeTcb;
        
        /// <summary>
        /// Shell object that createShortcut uses to build .lnk files; it is created in
        /// setupVariables.
        /// </summary>
        private IWR.WshShellClass m_oWshShell;
        private string m_sMirilixMenu;
        /// <summary>
        /// Full paths of the four shortcut files inside m_sMirilixMenu; the Standard set and the
        /// service set share the Stop path.
        /// </summary>
        private string m_sScStop;
        private string m_sScStart;
        private string m_sScStartQuiet;
        private string m_sScStartDisplay;

        /// <summary>
        /// The paths below are built once in setupVariables from the server folder and the system
        /// folder.
        /// </summary>
        private string m_sNetPath;
        private string m_sPortMonitorPath;
        private string m_sBbServerPath;
        private string m_sOpenWinStationPath;
        
        private string m_sStartQuietBat;
        private string m_sStartDisplayBat;

        /// <summary>
        /// m_sInstallUtilArgs is filled only by prepareSvcArgs, so that call must come before
        /// installBBService(true). The uninstall arguments are set in setupVariables and may be
        /// replaced by EnableInstallUtilLogging.
        /// </summary>
        private string m_sInstallUtilPath;
        private string m_sInstallUtilArgs;
        private string m_sUninstallUtilArgs;

        /// <summary>
        /// Service account name without a machine prefix, plus its password, from
        /// getValidAccountInfo; the name can instead come from querying the installed service.
        /// </summary>
        private string m_sSvcUser;
        private string m_sSvcPassword;

        private string m_sSecEditPath;

        // declare imported functions
        [DllImport("InstallService.dll")]
        private static extern int AddAccess( string username, int usernameSize, string privelege, ref bool hadAccess);
        /// <summary>
        /// checkPermission and the service switch pass the current user's name here to take back a
        /// temporarily granted right; a zero return is treated as failure.
        /// </summary>
        [DllImport("InstallService.dll")]
        private static extern int RemoveAccess( string username, int usernameSize, string privelege);
        /// <summary>
        /// checkUsername treats a zero return as rejected credentials and passes a space-filled
        /// buffer together with its length.
        /// </summary>
        [DllImport("InstallService.dll")]
        private static extern int ValidUserNameAndPassword(string szUsername, string szPassword, string szErrorMessage, int dwErrorMessageSize);
        /// <summary>
        /// A zero return is taken to mean the account lacks the named privilege, and that leads
        /// checkPermission to call AddAccess.
        /// </summary>
        [DllImport("InstallService.dll")]
        private static extern int HasAccess( string username, int usernameSize, string privelege);
        /// <summary>
        /// Used instead of ValidUserNameAndPassword on Windows 2000, with the machine name passed
        /// as the domain.
        /// </summary>
        [DllImport("InstallService.dll")]
        private static extern int SSPLogonUser( string szDomain, string szUser, string szPassword );

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // InitializeComponent never assigns components, so this null check is what
                    // keeps Dispose from throwing.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FENRATRA_Mode_Utility));
            this.labelCurrent = new System.Windows.Forms.Label();
            this.labelModeDisplay = new System.Windows.Forms.Label();
            this.groupBoxChange = new System.Windows.Forms.GroupBox();
            this.labelDescriptionBasicService = new System.Windows.Forms.Label();
            this.labelDescriptionAdvancedService = new System.Windows.Forms.Label();
            this.labelDescriptionStandard = new System.Windows.Forms.Label();
            this.radioButtonAdvancedSvc = new System.Windows.Forms.RadioButton();
            this.radioButtonBasicSvc = new System.Windows.Forms.RadioButton();
            this.radioButtonInteractive = new System.Windows.Forms.RadioButton();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxChange.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCurrent
            // 
            this.labelCurrent.AutoSize = true;
            this.labelCurrent.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCurrent.Location = new System.Drawing.Point(118, 32);
            this.labelCurrent.Name = "labelCurrent";
            this.labelCurrent.Size = new System.Drawing.Size(134, 16);
            this.labelCurrent.TabIndex = 0;
            this.labelCurrent.Text = "Current Server Mode:";
            // 
            // labelModeDisplay
            // 
            this.labelModeDisplay.AutoSize = true;
            this.labelModeDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModeDisplay.Location = new System.Drawing.Point(258, 32);
            this.labelModeDisplay.Name = "labelModeDisplay";
            this.labelModeDisplay.Size = new System.Drawing.Size(119, 16);
            this.labelModeDisplay.TabIndex = 1;
            this.labelModeDisplay.Text = "labelModeDisplay";
            // 
            // groupBoxChange
            // 
            this.groupBoxChange.Controls.Add(this.labelDescriptionBasicService);
            this.groupBoxChange.Controls.Add(this.labelDescriptionAdvancedService);
            this.groupBoxChange.Controls.Add(this.labelDescriptionStandard);
            this.groupBoxChange.Controls.Add(this.radioButtonAdvancedSvc);
            this.groupBoxChange.Controls.Add(this.radioButtonBasicSvc);
            this.groupBoxChange.Controls.Add(this.radioButtonInteractive);
            this.groupBoxChange.Location = new System.Drawing.Point(24, 66);
            this.groupBoxChange.Name = "groupBoxChange";
            this.groupBoxChange.Size = new System.Drawing.Size(527, 161);
            this.groupBoxChange.TabIndex = 2;
            this.groupBoxChange.TabStop = false;
            this.groupBoxChange.Text = "Change Mode to:";
            // 
            // labelDescriptionBasicService
            // 
            this.labelDescriptionBasicService.Location = new System.Drawing.Point(175, 71);
            this.labelDescriptionBasicService.Name = "labelDescriptionBasicService";
            this.labelDescriptionBasicService.Size = new System.Drawing.Size(346, 31);
            this.labelDescriptionBasicService.TabIndex = 5;
            this.labelDescriptionBasicService.Text = "The server will run as a Windows service.  No login is required.\r\nThis option is be" +
                "st suited for network printer support.";
            // 
            // labelDescriptionAdvancedService
            // 
            this.labelDescriptionAdvancedService.Location = new System.Drawing.Point(175, 113);
            this.labelDescriptionAdvancedService.Name = "labelDescriptionAdvancedService";
            this.labelDescriptionAdvancedService.Size = new System.Drawing.Size(346, 45);
            this.labelDescriptionAdvancedService.TabIndex = 6;
            this.labelDescriptionAdvancedService.Text = "Similar to Service Mode, with additional support for CAD and Office\r\nfile conversi" +
                "on.  This option is not recommended for most users.\r\nFor further information, p" +
                "lease contact:  support@vendor.example";
            // 
            // labelDescriptionStandard
            // 
            this.labelDescriptionStandard.Location = new System.Drawing.Point(175, 26);
            this.labelDescriptionStandard.Name = "labelDescriptionStandard";
            this.labelDescriptionStandard.Size = new System.Drawing.Size(346, 44);
            this.labelDescriptionStandard.TabIndex = 4;
            this.labelDescriptionStandard.Text = "An administrative user must be logged in to use the server.  This option\r\nis be" +
                "st suited for watched folders and CAD or Office file conversion.";
            // 
            // radioButtonAdvancedSvc
            // 
            this.radioButtonAdvancedSvc.AutoSize = true;
            this.radioButtonAdvancedSvc.Location = new System.Drawing.Point(22, 122);
            this.radioButtonAdvancedSvc.Name = "radioButtonAdvancedSvc";
            this.radioButtonAdvancedSvc.Size = new System.Drawing.Size(143, 17);
            this.radioButtonAdvancedSvc.TabIndex = 5;
            this.radioButtonAdvancedSvc.TabStop = true;
            this.radioButtonAdvancedSvc.Text = "Advanced Service Mode";
            this.radioButtonAdvancedSvc.UseVisualStyleBackColor = true;
            this.radioButtonAdvancedSvc.CheckedChanged += new System.EventHandler(this.radioButtonAdvancedSvc_CheckedChanged);
            // 
            // radioButtonBasicSvc
            // 
            this.radioButtonBasicSvc.AutoSize = true;
            this.radioButtonBasicSvc.Location = new System.Drawing.Point(22, 76);
            this.radioButtonBasicSvc.Name = "radioButtonBasicSvc";
            this.radioButtonBasicSvc.Size = new System.Drawing.Size(91, 17);
            this.radioButtonBasicSvc.TabIndex = 4;
            this.radioButtonBasicSvc.TabStop = true;
            this.radioButtonBasicSvc.Text = "Service Mode";
            this.radioButtonBasicSvc.UseVisualStyleBackColor = true;
            this.radioButtonBasicSvc.CheckedChanged += new System.EventHandler(this.radioButtonBasicSvc_CheckedChanged);
            // 
            // radioButtonInteractive
            // 
            this.radioButtonInteractive.AutoSize = true;
            this.radioButtonInteractive.Location = new System.Drawing.Point(22, 31);
            this.radioButtonInteractive.Name = "radioButtonInteractive";
            this.radioButtonInteractive.Size = new System.Drawing.Size(98, 17);
            this.radioButtonInteractive.TabIndex = 3;
            this.radioButtonInteractive.TabStop = true;
            this.radioButtonInteractive.Text = "Standard Mode";
            this.radioButtonInteractive.UseVisualStyleBackColor = true;
            this.radioButtonInteractive.CheckedChanged += new System.EventHandler(this.radioButtonInteractive_CheckedChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(476, 253);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonApply.Location = new System.Drawing.Point(286, 253);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 6;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOK.Location = new System.Drawing.Point(380, 253);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // FENRATRA_Mode_Utility
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(570, 288);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxChange);
            this.Controls.Add(this.labelModeDisplay);
            this.Controls.Add(this.labelCurrent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FENRATRA_Mode_Utility";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mirilix Conversion Server Mode Utility";
            this.Load += new System.EventHandler(this.FENRATRA_Mode_Utility_Load);
            this.groupBoxChange.ResumeLayout(false);
            this.groupBoxChange.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            }

        /// <summary>
        /// Class static variables.
        /// </summary>
        public static Lager log = new Lager();
        
        /// <summary>
        /// Class constructor. 
        /// </summary>
        public FENRATRA_Mode_Utility()
        {
            // Builds the controls and wires the CheckedChanged, Click and Load handlers; it must
            // run before anything touches a control.
            InitializeComponent();
            m_bAppRunning = false;
            m_bLogInstallUtil = false;
            m_bSetupDone = false;

            // Opens the shared static logger that changeFailed and the exception handlers write
            // to.
            log.Open( "FENRATRA_Mode_Utility.log", "Mirilix Conversion Server", "N/A" );
        }

        /// <summary>
        /// Sets up variables.
        /// </summary>
        public void setupVariables()
        {
            // A second call, for example from Load after an external caller has already done
            // setup, returns here without rebuilding anything.
            if (m_bSetupDone)
            {
                return;
            }
            m_bSetupDone = true;

            // The principal policy must be set before Thread.CurrentPrincipal is read, otherwise
            // the cast to WindowsPrincipal would fail on the default non-Windows principal.
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            WindowsPrincipal _currentPrinciple = (WindowsPrincipal)System.Threading.Thread.CurrentPrincipal;
            
            if ( ! _currentPrinciple.IsInRole( WindowsBuiltInRole.Administrator ) )
            {
                changeFailed( "The current user does not have Administrative rights" );
                // Application.Exit asks the message loop to end, and the return stops setup before
                // any path is built.
                Application.Exit();
                return;
            }
            
            // retrieve registry information
            RegistryKey _regServer = Registry.LocalMachine.OpenSubKey( BASE_SERVER_KEY );
            if ( _regServer != null )
            {
                m_sCurrentMode = (string)_regServer.GetValue( SERVER_MODE );
                // The server folder is the directory of the portMonitorHelper value, for example
                // "C:\Srv\PortMonitor.exe" gives "C:\Srv". If the value is missing, the folder
                // stays null.
                m_sConversionServerFolder = Path.GetDirectoryName( (string)_regServer.GetValue( PORT_MONITOR_HELPER ) );
                _regServer.Close();
            }

            // Covers a missing key, a missing value or a folder that no longer exists; all three
            // stop setup here.
            if ( m_sConversionServerFolder == null || ! Directory.Exists( m_sConversionServerFolder ) )
            {
                changeFailed( "The registry is missing vital information." );
                Application.Exit();
                return;
            }

            m_sPortMonitorPath = m_sConversionServerFolder + "\\" + PORT_MONITOR;
            m_sBbServerPath = m_sConversionServerFolder + "\\" + BB_SERVER;
            m_sOpenWinStationPath = m_sConversionServerFolder + "\\" + OPEN_WIN_STATION;

            // try all-user start menu first
            string _allUsersMenu = Environment.GetEnvironmentVariable( "ALLUSERSPROFILE" )
                + START_MENU;
            string _userMenu = Environment.GetFolderPath( Environment.SpecialFolder.StartMenu );
            
            // The all-users Start Menu is tried first, and the current user's Start Menu only when
            // the all-users folder is absent.
            m_sMirilixMenu = _allUsersMenu + MIRILIX_MENU_SUFFIX;
            if ( ! Directory.Exists( m_sMirilixMenu ) )
            {
                m_sMirilixMenu = _userMenu + MIRILIX_MENU_SUFFIX;
                if ( ! Directory.Exists( m_sMirilixMenu ) )
                {
                    changeFailed( "Mirilix Start Menu cannot be located!" );
                    Application.Exit();
                }
            }
            m_sScStop = m_sMirilixMenu + "//" + LNK_SERVER_STOP;
            m_sScStart = m_sMirilixMenu + "//" + LNK_SERVER_START;
            m_sScStartQuiet = m_sMirilixMenu + "//" + LNK_SERVER_START_QUIET;
            m_sScStartDisplay = m_sMirilixMenu + "//" + LNK_SERVER_START_DISPLAY;
            m_oWshShell = new IWR.WshShellClass();

            // net.exe in the system folder; the service-mode Stop and Start shortcuts target it.
            m_sNetPath = Environment.GetFolderPath( Environment.SpecialFolder.System ) + NET_SUFFIX;
            
            m_sStartQuietBat = m_sConversionServerFolder + "\\" + START_QUIET_BAT;
            m_sStartDisplayBat = m_sConversionServerFolder + "\\" + START_DISPLAY_BAT;

            m_sInstallUtilPath = Environment.GetEnvironmentVariable( "windir" ) + INSTALL_UTIL_SUFFIX;
            m_sUninstallUtilArgs = UNINSTALL_UTIL_PARAM1 + m_sConversionServerFolder + BBPRINTSVC;

            m_sSecEditPath = Environment.GetFolderPath( Environment.SpecialFolder.System )
                + SECEDIT_SUFFIX;

            m_bAddedSeTcb = false;
            // Version 5.0 is Windows 2000, which checks credentials and privileges differently.
            if ( Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 0 )
            {
            	m_bWin2k = true;
            }
            else
            {
            	m_bWin2k = false;
            }
        }

        /// <summary>
        /// Enables logging of InstallUtil messages, if requested.
        /// </summary>
        public void EnableInstallUtilLogging()
        {
            // Must come after setupVariables, because it needs m_sConversionServerFolder and
            // setupVariables would otherwise overwrite the uninstall arguments. The install
            // arguments pick up the flag later in prepareSvcArgs.
            m_bLogInstallUtil = true;
            m_sUninstallUtilArgs = UNINSTALL_UTIL_PARAM1_LOG + m_sConversionServerFolder + BBPRINTSVC;
        }

        /// <summary>
        /// Method called at initialization.
        /// </summary>
        private void FENRATRA_Mode_Utility_Load(object sender, EventArgs e)
        {
           // Set before setupVariables so that any setup failure message uses the "change"
           // wording.
           m_bAppRunning = true;
            setupVariables();
            updateDisplay();
            updateButtons();
        }

        /// <summary>
        /// Performs actions required for installation of a specific mode.
        /// </summary>
        public void installMode()
        {
            // Acts on m_sCurrentMode as read from the registry, not on the radio buttons. Standard
            // mode needs only its three shortcuts, while service modes get the Stop and Start
            // shortcuts, then the account prompt, InstallUtil and the helper registry values.
            if ( m_sCurrentMode == "0" )
            {
                createShortcut( m_sScStop, false );
                createShortcut( m_sScStartQuiet, false );
                createShortcut( m_sScStartDisplay, false );
            }
            else
            {
				// Code "2" is Advanced: getValidAccountInfo then requires the primary-token
				// privilege, and createRegKeys writes the advanced value set.
				bool _adv = ( m_sCurrentMode == "2" );
                createShortcut( m_sScStop, true );
                createShortcut( m_sScStart, true );
                
                if ( !getValidAccountInfo( _adv ) )
                {
                    changeFailed( "Problem validating service account." );
                    return;
                }

                prepareSvcArgs();
                // A nonzero result, including -1 for a start failure or timeout, is reported, and
                // the helper values are written afterwards regardless.
                int _result = installBBService( true );
                if ( _result != 0 )
                {
                    changeFailed( "Error installing Mirilixservice -- Code: " + _result );
                }
                createRegKeys( _adv );
            }
        }

        /// <summary>
        /// Performs actions required for uninstallation of a specific mode.
        /// </summary>
        public void uninstallMode()
        {
            // The Stop shortcut has to run before removeShortcuts deletes it; otherwise there is
            // nothing left to stop the server with.
            callServerShortcut( m_sScStop );
            removeShortcuts();
            
            // Standard mode has no installed service and no helper values, so only the shortcuts
            // are removed.
            if ( m_sCurrentMode != "0" )
            {
                int _result = installBBService( false );
                if ( _result != 0 )
                {
                    changeFailed( "Error uninstalling Mirilixservice -- Code: " + _result );
                }
                removeRegKeys();
            }
        }

        /// <summary>
        /// Launch server only, without any other actions.
        /// </summary>
        public void launchServerOnly()
        {
            // Standard mode starts the server through the quiet batch-file shortcut, while service
            // modes use the net start shortcut.
            if ( m_sCurrentMode == "0" )
            {
                callServerShortcut( m_sScStartQuiet );
            }
            else
            {
                callServerShortcut( m_sScStart );
            }
        }

       /// <summary>
        /// Method called when OK button is pressed.
        /// </summary>
        private void buttonOK_Click( object sender, EventArgs e )
        {
            // The dialog closes only when the switch succeeds; after a failure it stays open for
            // another choice.
            if ( changeMode() )
            {
                Close();
            }
        }

        /// <summary>
        /// Method called when Cancel button is pressed.
        /// </summary>
        private void buttonCancel_Click( object sender, EventArgs e )
        {
            Close();
        }
        
        /// <summary>
        /// Method called when Apply button is pressed.
        /// </summary>
        private void buttonApply_Click(object sender, System.EventArgs e)
        {
            // Refreshing after success shows the new mode and disables its radio button, so the
            // same mode cannot be applied twice.
            if ( changeMode() )
            {
                updateDisplay();
                updateButtons();
            }
        }
        
        /// <summary>
        /// Updates the display of the dialog.
        /// </summary>
        private void updateDisplay()
        {
            // Maps the stored code to its label; null or any other value shows "Unknown".
            switch ( m_sCurrentMode )
            {
                case "0":    
                    labelModeDisplay.Text = MODE_INTERACTIVE;
                    break;
                case "1":    
                    labelModeDisplay.Text = MODE_BASIC_SERVICE;
                    break;
                case "2":
                    labelModeDisplay.Text = MODE_ADVANCED_SERVICE;
                    break;
                default:
                    labelModeDisplay.Text = "Unknown";
                    break;
            }
        }
        
        /// <summary>
        /// Updates buttons that are enabled/disabled.
        /// </summary>
        private void updateButtons()
        {
            // The radio button for the current mode is disabled and unchecked so it cannot be
            // reselected. An unknown mode leaves all radio buttons as they are.
            switch ( m_sCurrentMode )
            {
                case "0":    
                    radioButtonInteractive.Enabled = false;
                    radioButtonBasicSvc.Enabled = true;
                    radioButtonAdvancedSvc.Enabled = true;
                    if ( radioButtonInteractive.Checked )
                    {
                        radioButtonInteractive.Checked = false;
                    }
                    break;
                case "1":    
                    radioButtonInteractive.Enabled = true;
                    radioButtonBasicSvc.Enabled = false;
                    radioButtonAdvancedSvc.Enabled = true;
                    if ( radioButtonBasicSvc.Checked )
                    {
                        radioButtonBasicSvc.Checked = false;
                    }
                    break;
                case "2":
                    radioButtonInteractive.Enabled = true;
                    radioButtonBasicSvc.Enabled = true;
                    radioButtonAdvancedSvc.Enabled = false;
                    if ( radioButtonAdvancedSvc.Checked )
                    {
                        radioButtonAdvancedSvc.Checked = false;
                    }
                    break;
            }
            // Disabled last, so OK and Apply stay off until a CheckedChanged handler sees a button
            // become checked; the unchecking above raises CheckedChanged with Checked false, which
            // enables nothing.
            buttonOK.Enabled = false;
            buttonApply.Enabled = false;
        }
        
        /// <summary>
        /// Method called when Interactive radio button is checked.
        /// </summary>
        private void radioButtonInteractive_CheckedChanged(object sender, EventArgs e)
        {
            // These handlers only ever enable OK and Apply. Checking one radio button unchecks the
            // others in the group, so some mode is always selected once the buttons are on.
            if ( radioButtonInteractive.Checked )
            {
                buttonApply.Enabled = true;
                buttonOK.Enabled = true;
            }
        }
        
        /// <summary>
        /// Method called when Basic Service radio button is checked.
        /// </summary>
        private void radioButtonBasicSvc_CheckedChanged(object sender, EventArgs e)
        {
            if ( radioButtonBasicSvc.Checked )
            {
                buttonApply.Enabled = true;
                buttonOK.Enabled = true;
            }
        }
        
        /// <summary>
        /// Method called when Advanced Service radio button is checked.
        /// </summary>
        private void radioButtonAdvancedSvc_CheckedChanged(object sender, EventArgs e)
        {
            if ( radioButtonAdvancedSvc.Checked )
            {
                buttonApply.Enabled = true;
                buttonOK.Enabled = true;
            }
        }
        
        /// <summary>
        /// Changes modes based on selected option.
        /// </summary>
        private bool changeMode()
        {
            string _selected;
            // The mode code is chosen only after the switch helper returns true. With no button
            // checked, the method returns false without a message.
            if ( radioButtonInteractive.Checked )
            {
                if ( !changeModeInteractive() )
                {
                    return( false );
                }
                _selected = "0";
            }
            else if ( radioButtonBasicSvc.Checked )
            {
                if ( !changeModeService( false ) )
                {
                    return( false );
                }
                _selected = "1";
            }
            else if ( radioButtonAdvancedSvc.Checked )
            {
                if ( !changeModeService( true ) )
                {
                    return( false );
                }
                _selected = "2";
            }
            else
            {
                return( false );
            }
            
            // update registry
            m_sCurrentMode = _selected;
            RegistryKey _regServer = Registry.LocalMachine.CreateSubKey( BASE_SERVER_KEY );
            if ( _regServer != null )
            {
                _regServer.SetValue( SERVER_MODE, m_sCurrentMode );
                _regServer.Close();
            }
            else
            {
                MessageBox.Show( this, "Error: Unable to write server Mode to registry!" );
            }
            return( true );
        }
        
        /// <summary>
        /// Changes modes for Service options.
        /// </summary>
        private bool changeModeService( bool pAdv )
        {
            // Runs the Stop shortcut of the mode being left; that shortcut still exists at this
            // point.
            callServerShortcut( m_sScStop );
            // From Standard mode the service is not installed yet, so the shortcuts are swapped,
            // an account is obtained and the service is installed. Each failure step puts the
            // Standard shortcuts back.
            if ( m_sCurrentMode == "0" )
            {                   
                if ( !restoreShortcuts( true ) )
                {
                    changeFailed( "Problem modifying Start Menu shortcuts." );
                    return( false );
                }
                
                if ( !getValidAccountInfo( pAdv ) )
                {
                    changeFailed( "Problem validating service account." );
                    restoreShortcuts( false );
                    return( false );
                }
                
                prepareSvcArgs();
                int _result = installBBService( true );
                if ( _result != 0 )
                {
                    // The code is InstallUtil's exit code, or -1 if it could not start, timed out
                    // or threw.
                    string _msg = "\nYou may want to try again after logging out and back in.";
                    changeFailed( "Error installing Mirilixservice -- Code: "
                        + _result + _msg );
                    restoreShortcuts( false );
                    return( false );
                }
            }
            else
            {
                // Already in a service mode, so the service stays installed. Only the privilege
                // check and the helper values change, and the old values are cleared first because
                // Basic and Advanced write different value names.
                if ( pAdv )
                {
                    // check to see if we have the right perms for Advanced
                    if ( m_sSvcUser == null )
                    {
                        // ask service which username is in use
                        try
                        {
                            QueryService _qs = new QueryService();
                            string _display = _qs.getServiceAccount();
                            // Path.GetFileName keeps only the part after the last backslash, for
                            // example "PC\svc" becomes "svc".
                            m_sSvcUser = Path.GetFileName( _display );
                        }
                        catch (Exception e)
                        {
                            log.Err( null, null, e );
                            changeFailed( "Problem reading username from Mirilixservice.  "
                                + "Try switching to Interactive mode first." );
                            return( false );
                        }
                    }

                    bool _perm;
                    // The temporary PERM_ACT_OS grant is removed whether or not the privilege
                    // check succeeded, before any early return.
                    _perm = checkPermission( m_sSvcUser, PERM_PRIMARY_TOKEN );
                    if ( m_bAddedSeTcb && removePermission( Environment.UserName, PERM_ACT_OS ) )
                    {
                        m_bAddedSeTcb = false;
                    }
                    // No message is shown here; checkPermission has already reported any AddAccess
                    // failure.
                    if ( !_perm )
                    { return( false ); }
                }

                // remove service keys
                removeRegKeys();
            }
            
            // add service keys/start server
            createRegKeys( pAdv );
            // Starts the service through the net start shortcut. Failures are only logged, so true
            // is returned even if the start failed.
            callServerShortcut( m_sScStart );
            
            return( true );
        }

        /// <summary>
        /// Changes modes for Interactive options.
        /// </summary>
        private bool changeModeInteractive()
        {
            // shut down existing server
            callServerShortcut( m_sScStop );
            
            // The shortcuts are swapped to the Standard set before the uninstall; if the uninstall
            // fails, the service set is put back.
            if ( !restoreShortcuts( false ) )
            {
                changeFailed( "Problem modifying Start Menu shortcuts." );
                return( false );
            }

            int _result = installBBService( false );
            if ( _result != 0 )
            {
                changeFailed( "Error uninstalling Mirilixservice -- Code: " + _result );
                restoreShortcuts( true );
                return( false );
            }
            // Clears every helper value; the quiet-start shortcut then launches the server in
            // Standard mode.
            removeRegKeys();

            // launch server quietly
            callServerShortcut( m_sScStartQuiet );           
            
            return( true );
        }

        /// <summary>
        /// Displays Change Mode failed message.
        /// </summary>
        private void changeFailed( string pDetails )
        {
            string _command;
            // Before Load has run, as in the installMode path, the message says "set" instead of
            // "change".
            if ( m_bAppRunning )
            {
                _command = "change";
            }
            else
            {
                _command = "set";
            }
            string _msg = "Attempt to " + _command + " the server mode was unsuccessful.  " + pDetails;
            // The message is shown with the form as owner and also written to the log.
            MessageBox.Show( this, _msg );
            log.Log( _msg );
        }

        /// <summary>
        /// Remove service batch files.
        /// </summary>
        private void removeBatchFiles()
        {
            // Each batch file is deleted only if present, so missing files are skipped without
            // error.
            if ( File.Exists( m_sStartQuietBat ) )
            {
                File.Delete( m_sStartQuietBat );
            }
            if ( File.Exists( m_sStartDisplayBat ) )
            {
                File.Delete( m_sStartDisplayBat );
            }
        }

        /// <summary>
        /// Copy service batch files from backup.
        /// </summary>
        private void copyBatchFiles()
        {
        }

        /// <summary>
        /// Creates shortcut objects.
        /// </summary>
        private bool createShortcut( string pShortcut, bool pService )
        {
            // The shortcut object exists only in memory until Save. A file name that matches no
            // case is saved without a target.
            IWR.IWshShortcut _shortcut = (IWR.IWshShortcut)m_oWshShell.CreateShortcut( pShortcut );
            switch ( Path.GetFileName( pShortcut ) )
            {
                case LNK_SERVER_STOP:                    
                    // In service modes Stop runs net stop mirilixservice. In Standard mode it
                    // runs BbServer.exe -x from the server folder.
                    if ( pService )
                    {
                        _shortcut.TargetPath = m_sNetPath;
                        _shortcut.Arguments = STOP_ARGS;
                    }
                    else
                    {
                        _shortcut.TargetPath = m_sConversionServerFolder + "\\" + BB_SERVER;
                        _shortcut.Arguments = STOP_INTERACTIVE_ARGS;
                        _shortcut.WorkingDirectory = m_sConversionServerFolder;   
                    }
                    _shortcut.IconLocation = m_sConversionServerFolder + "\\" + ICON_STOP;
                    _shortcut.Description = STOP_DESCRIPTION;
                    break;
                // Start exists only in the service set and runs net start mirilixservice.
                case LNK_SERVER_START:
                    _shortcut.TargetPath = m_sNetPath;
                    _shortcut.Arguments = START_ARGS;
                    _shortcut.IconLocation = m_sConversionServerFolder + "\\" + ICON_START_QUIET;
                    _shortcut.Description = START_DESCRIPTION;
                    break;
                case LNK_SERVER_START_QUIET:
                    _shortcut.TargetPath = m_sConversionServerFolder + "\\" + START_QUIET_BAT;
                    _shortcut.WorkingDirectory = m_sConversionServerFolder;   
                    _shortcut.IconLocation = m_sConversionServerFolder + "\\" + ICON_START_QUIET;
                    _shortcut.Description = START_QUIET_DESCRIPTION;
                    break;
                case LNK_SERVER_START_DISPLAY:
                    _shortcut.TargetPath = m_sConversionServerFolder + "\\" + START_DISPLAY_BAT;
                    _shortcut.WorkingDirectory = m_sConversionServerFolder;   
                    _shortcut.IconLocation = m_sConversionServerFolder + "\\" + ICON_START_DISPLAY;
                    _shortcut.Description = START_DISPLAY_DESCRIPTION;
                    break;
            }
            _shortcut.Save();
            
            // The file's existence after Save is the only success test, and the failure is
            // reported here.
            if ( ! File.Exists( pShortcut ) )
            {
                changeFailed( "Unable to create new Start menu shortcuts." );
                return( false );
            }
            return( true );
        }

        /// <summary>
        /// Removes shortcuts.
        /// </summary>
        private void removeShortcuts()
        {
            // Each file is deleted only if present, so a partial or empty set and repeated calls
            // do not throw.
            if ( File.Exists( m_sScStop ) )
            {
                File.Delete( m_sScStop );
            }
            if ( File.Exists( m_sScStart ) )
            {
                File.Delete( m_sScStart );
            }
            if ( File.Exists( m_sScStartQuiet ) )
            {
                File.Delete( m_sScStartQuiet );
            }
            if ( File.Exists( m_sScStartDisplay ) )
            {
                File.Delete( m_sScStartDisplay );
            }
        }

        /// <summary>
        /// Call shortcut to serve process and wait for exit.
        /// </summary>
        private void callServerShortcut( string pShortcutPath )
        {
            // FileName is the .lnk path, so the shortcut's own target and arguments are what
            // actually run.
            Process _sproc = new Process();
            try
            {
                _sproc.StartInfo.FileName = pShortcutPath;
                _sproc.StartInfo.CreateNoWindow = true;
                if ( _sproc.Start() )
                {
                    // Waits up to SERVER_START_TIMEOUT; for net start or net stop this covers the
                    // service state change.
                    _sproc.WaitForExit( SERVER_START_TIMEOUT );
                }
            }
            catch (Exception e)
            {
                // A missing shortcut or any other failure is only logged, and callers carry on as
                // if the call had worked.
                log.Err( null, null, e );
            }
            finally
            {
                if ( _sproc != null )
                {
                    // Close releases the process handle; it does not stop a process that is still
                    // running.
                    _sproc.Close();
                }
            }
        }

        /// <summary>
        /// Restores shortcuts for all modes.
        /// </summary>
        private bool restoreShortcuts( bool pSvc )
        {
            // All four shortcuts are removed first so that the other mode's shortcuts do not
            // linger.
            removeShortcuts();      
            if ( pSvc )
            {
                // The short-circuit stops at the first failed shortcut, leaving a partial set;
                // callers then rebuild the other set to roll back.
                if ( !createShortcut( m_sScStop, true ) || !createShortcut( m_sScStart, true ) )
                {
                    return( false );
                }
            }
            else
            {
                if ( !createShortcut( m_sScStop, false )
                    || !createShortcut( m_sScStartQuiet, false )
                    || !createShortcut( m_sScStartDisplay, false ) )
                {
                    return( false );
                }
            }
            return( true );
        }

        /// <summary>
        /// Creates registry keys for service modes.
        /// </summary>
        private void createRegKeys( bool pAdv )
        {
            // The key is opened writable. If it is missing, nothing is written and no error is
            // raised.
            RegistryKey _reg = Registry.LocalMachine.OpenSubKey( BASE_SERVER_KEY, true );
            if ( _reg != null )
            {
                // Advanced uses openwindowstation as helper 0, with BbServer and PortMonitor as
                // program paths 0 and 1. Basic uses BbServer and PortMonitor as helpers 0 and 1.
                if ( pAdv )
                {
                    _reg.SetValue( SERVICE_HELPER_APP0, m_sOpenWinStationPath, RegistryValueKind.String );
                    _reg.SetValue( SERVER_PROGRAM_PATH0, m_sBbServerPath, RegistryValueKind.String );
                    _reg.SetValue( SERVER_PROGRAM_PATH1, m_sPortMonitorPath, RegistryValueKind.String );
                }
                else
                {
                    _reg.SetValue( SERVICE_HELPER_APP0, m_sBbServerPath, RegistryValueKind.String );
                    _reg.SetValue( SERVICE_HELPER_APP1, m_sPortMonitorPath, RegistryValueKind.String );
                }
                _reg.Close();
            }
        }

        /// <summary>
        /// Removes extra key values required for service modes.
        /// </summary>
        private void removeRegKeys()
        {
            RegistryKey _reg = Registry.LocalMachine.OpenSubKey( BASE_SERVER_KEY, true );
            if ( _reg != null )
            {
                // Passing false ignores values that are absent, so all four names are cleared
                // whichever mode wrote them.
                _reg.DeleteValue( SERVICE_HELPER_APP0, false );
                _reg.DeleteValue( SERVICE_HELPER_APP1, false );
                _reg.DeleteValue( SERVER_PROGRAM_PATH0, false );
                _reg.DeleteValue( SERVER_PROGRAM_PATH1, false );
                _reg.Close();
            }
        }

        /// <summary>
        /// Create new user account and make administrator.
        /// </summary>
        private bool createNewUser( string pUser, string pPw )
        {
            int _intFlags = 0x10000; // ADS_UF_DONT_EXPIRE_PASSWD
            string _fieldFlags = "UserFlags";
            
            // Only a found entry stops here. If Find throws for a name that does not exist, the
            // empty catch swallows it and creation goes ahead.
            try
            {
                using (DirectoryEntry temp
                     = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer"))
                using (DirectoryEntry _entityUser = temp.Children.Find(pUser))
                {
                    if (_entityUser != null)
                    {
                        MessageBox.Show
                        (this, "Username already exists!");
                        return(false);
                    }
                }
            }
            catch { }

            try
            {
                using (DirectoryEntry _entityMachine
                     = new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer"))
                using (DirectoryEntry _entityUser = _entityMachine.Children.Add(pUser, "user"))
                {
                    // These run ADSI methods on the new user object; nothing is stored until
                    // CommitChanges.
                    _entityUser.Invoke("SetPassword", new object[] {pPw});
                    _entityUser.Invoke("Put", new object[] {"Description", "Mirilix Service Account"});
                    // The never-expire flag is set or OR-ed in, for example existing flags 0x201
                    // become 0x10201.
                    if ( !_entityUser.Properties.Contains( _fieldFlags ) )
                    {
                        _entityUser.Properties[_fieldFlags].Add( _intFlags );
                    }
                    else
                    {
                        int _flagCurrentValue = (int)_entityUser.Properties[_fieldFlags].Value;
                        _entityUser.Properties[_fieldFlags].Value = _flagCurrentValue | _intFlags;
                    }
                    _entityUser.CommitChanges();
                
                    // Group membership is added through the committed user's ADSI path. If the
                    // Administrators group is not found, the account still exists and true is
                    // returned.
                    using (DirectoryEntry _entityGroup = _entityMachine.Children.Find("Administrators", "group"))
                    {
                        if (_entityGroup != null)
                        { _entityGroup.Invoke("Add", new object[] {_entityUser.Path.ToString()}); }
                    }

                    return(true);
                }
            }
            catch(Exception e)
            {
                // Any failure is logged, and the false result makes getValidAccountInfo show the
                // form again with an error.
                log.Err( null, null, e );
                return(false);
            }
        }
        
        /// <summary>
        /// Password form stuff.
        /// </summary>        
        private bool getValidAccountInfo( bool pAdv )
        {
            // One form is reused for every attempt, so the Error text set after a failure appears
            // on the next ShowDialog.
            FormUserPw _pwForm = new FormUserPw();
            bool _validUser = false;
            bool _cancelSoft = false;
            
            while ( !_validUser )
            {
                // OK checks an existing account, Yes creates a new one, and any other result
                // counts as cancel.
                DialogResult _dr = _pwForm.ShowDialog( this );
                if ( _dr == DialogResult.OK )
                {
                    if ( checkUsername( _pwForm.Username, _pwForm.Password ) )
                    {
                        _validUser = true;
                        m_sSvcUser = _pwForm.Username;
                        m_sSvcPassword = _pwForm.Password;
                    }
                    else
                    {
                        _pwForm.Error = "Username and/or password incorrect. Please try again.";
                    }
                }
                else if ( _dr == DialogResult.Yes )
                {
                    if ( createNewUser( _pwForm.Username, _pwForm.Password ) )
                    {
                        _validUser = true;
                        m_sSvcUser = _pwForm.Username;
                        m_sSvcPassword = _pwForm.Password;
                    }
                    else
                    {
                        _pwForm.Error = "New account could not be created. Please try again.";
                    }                	
                }
                else
                {	// user cancelled
                    _cancelSoft = true;
                    break;
                }
            }
            // The form is disposed once after the loop, on both success and cancel.
            _pwForm.Dispose();
            
            // return if no user provided
            if ( _cancelSoft )
            {
                return false;
            }

            // check permissions for Advanced
            if ( pAdv )
            {
                // Same privilege sequence as changeModeService: grant the primary-token right if
                // it is missing, then take back any temporary PERM_ACT_OS.
                bool _perm = checkPermission( m_sSvcUser, PERM_PRIMARY_TOKEN );
                if ( m_bAddedSeTcb && removePermission( Environment.UserName, PERM_ACT_OS ) )
                {
                    m_bAddedSeTcb = false;
                }
                if ( !_perm )
                { return false; }
            }

            return( true );
        }
        
        /// <summary>
        /// Launch InstallUtil process to configure service account.
        /// </summary>
        private int installBBService( bool pInstall )
        {
            // -1 is returned when InstallUtil cannot start, times out or throws; callers treat any
            // nonzero value as failure.
            int _result = -1;
            Process _iproc = new Process();
            try
            {
                // The working directory is the framework folder that contains InstallUtil.
                _iproc.StartInfo.WorkingDirectory = Path.GetDirectoryName( m_sInstallUtilPath );
                _iproc.StartInfo.FileName = m_sInstallUtilPath;
                _iproc.StartInfo.CreateNoWindow = true;
                if ( pInstall )
                {
                    _iproc.StartInfo.Arguments = m_sInstallUtilArgs;
                }
                else
                {
                    _iproc.StartInfo.Arguments = m_sUninstallUtilArgs;
                }

                if ( _iproc.Start() )
                {
                    // WaitForExit returns false on timeout, leaving -1; ExitCode is read only
                    // after the process has exited.
                    if ( _iproc.WaitForExit( INSTALL_UTIL_TIMEOUT ) )
                    {
                        _result = _iproc.ExitCode;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into the -1 result, so callers report them by
                // code.
                log.Err( null, null, e );
            }
            finally
            {
                if ( _iproc != null )
                {
                    _iproc.Close();
                }
            }
            return( _result );
        }

        /// <summary>
        /// Check username and password.
        /// </summary>
        private bool checkUsername( string pUser, string pPw )
        {
            const int errorMessageSize = 4096;
            // Space-filled buffer of 4096 characters, passed to the native check along with its
            // length.
            string _error = new string( ' ', errorMessageSize );
            int _result;
            if ( m_bWin2k )
            {
                _result = SSPLogonUser( Environment.MachineName, pUser, pPw );
            }
            else
            {
                _result = ValidUserNameAndPassword(Environment.MachineName + "\\" + pUser, pPw, _error, errorMessageSize);
            }
            // Zero from either native call means the credentials were rejected.
            if ( _result == 0 )
            {
                return( false );
            }
            return( true );
        }

        /// <summary>
        /// Removes required security policy settings.
        /// </summary>
        private bool removePermission( string pUser, string pPerm )
        {
            // remove permission after adding
            const int errorMessageSize = 1024;
            
            // A zero return is reported as failure; 1024 is passed as the size argument.
            if ( RemoveAccess( pUser, errorMessageSize, pPerm ) == 0 )
            { return false; }

            return true;
        }
        
        /// <summary>
        /// Check security policy and update as needed.
        /// </summary>
        private bool checkPermission( string pUser, string pPerm )
        {
            const int errorMessageSize = 1024;
            bool hadAccess = false;
                        
            // Only a missing privilege triggers any change; an account that already has it returns
            // true untouched.
            if ( HasAccess( pUser, errorMessageSize, pPerm ) == 0 )
            {
            	// On Windows 2000 the current user needs PERM_ACT_OS before another privilege can
            	// be granted. The recursive call ends because its pPerm equals PERM_ACT_OS.
            	if ( m_bWin2k && pPerm != PERM_ACT_OS )
            	{
            		// Win2k also needs the ability to set SeTcb
            		bool _hadTcb = HasAccess( Environment.UserName, errorMessageSize, PERM_ACT_OS ) != 0;
            		if ( !checkPermission( Environment.UserName, PERM_ACT_OS ) )
            		{
            			return false;
            		}
            		// The flag is set only when this call added the right, so callers never strip
            		// one the user already held.
            		if ( !_hadTcb )
            		{
            			m_bAddedSeTcb = true;
            		}
            	}
            	
                // A failed grant is reported here with the privilege name, and false is returned.
                if ( AddAccess( pUser, errorMessageSize, pPerm, ref hadAccess ) == 0 )
                {
                    changeFailed( pPerm + " privilege could not be added." );
                    return false;
                }         
            }
            
            return true;
        }
        
        /// <summary>
        /// Escapes a value placed inside a quoted command line argument.
        /// </summary>
        private static string escapeQuotedArg( string pValue )
        {
            // Null passes through unchanged; string concatenation in prepareSvcArgs then treats it
            // as empty.
            if ( pValue == null )
            {
                return( pValue );
            }
            StringBuilder _sb = new StringBuilder();
            int _slashes = 0;
            // Backslashes are counted and held back, because their escaping depends on what
            // follows them: before an ordinary character they stay as they are.
            foreach ( char _c in pValue )
            {
                if ( _c == '\\' )
                {
                    _slashes++;
                    continue;
                }
                if ( _c == '"' )
                {
                    // n backslashes before a quote become 2n+1, for example a\"b becomes a\\\"b,
                    // so both the backslashes and the quote survive command-line parsing.
                    _sb.Append( '\\', _slashes * 2 + 1 );
                }
                else
                {
                    _sb.Append( '\\', _slashes );
                }
                _slashes = 0;
                _sb.Append( _c );
            }
            // Trailing backslashes are doubled because the caller puts a closing quote right after
            // the value, for example pw\ becomes pw\\.
            _sb.Append( '\\', _slashes * 2 );
            return( _sb.ToString() );
        }
        
        /// <summary>
        /// Create service account argument string.
        /// </summary>
        private void prepareSvcArgs()
        {
            // The account is qualified with the machine name; a backslash in the middle is not
            // before a quote, so "PC\svc" stays unchanged.
            string _account = escapeQuotedArg( Environment.MachineName + "\\" + m_sSvcUser );
            string _password = escapeQuotedArg( m_sSvcPassword );
            // The logging variant drops the bare /LogFile switch and goes straight to the quoted
            // assembly path.
            if ( m_bLogInstallUtil )
            {
                m_sInstallUtilArgs = INSTALL_UTIL_PARAM1 + _account + INSTALL_UTIL_PARAM2
                    + _password + INSTALL_UTIL_PARAM3_LOG + m_sConversionServerFolder 
                    + BBPRINTSVC;
            }
            else
            {
                m_sInstallUtilArgs = INSTALL_UTIL_PARAM1 + _account + INSTALL_UTIL_PARAM2
                    + _password + INSTALL_UTIL_PARAM3 + m_sConversionServerFolder
                    + BBPRINTSVC;
            }
        }
    }    
}
