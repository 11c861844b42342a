/*
 * Runs a setup wizard form that walks the user through a tree of panels and, on the last panel of
 * a branch, applies that branch's setup. That setup may write the watched-folder XML config,
 * configure IIS and ASP.NET for the reporting site, or only open help and readme files. All panels
 * share one SrvWizData object. Each Next click first has the current panel copy its input into
 * that object, then asks any confirmations, then either moves to the panel's child or, when there
 * is none, runs DoFinishActions. Paths are resolved once at construction from the registry and the
 * executable's folder. The setup steps catch their own exceptions, log them through the static log
 * and show an error box, so a failed step does not stop the steps after it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Web.Security;
using System.Xml;
using System.DirectoryServices;
using System.IO;
using System.Threading;
using System.Text;
using Microsoft.Win32;
using Mirilix.Utilities;
using Mirilix.Utilities.Server;
using Server_Wizard.Properties;

namespace Server_Wizard
{
  public class SrvWizard : Form
  {
    /// <summary>
    /// Upper bound in milliseconds that callServerShortcut waits for a shortcut's process to exit;
    /// a process still running after that is left running.
    /// </summary>
    private const int SERVER_START_TIMEOUT = 5000;
    /// <summary>
    /// Fixed pause in milliseconds added after the stop shortcut has run, on top of that shortcut's
    /// own wait, before the start shortcut is called.
    /// </summary>
    private const int SERVER_STOP_TIMEOUT  = 5000;

    /// <summary>
    /// Read by IsIisInstalled, which counts IIS as installed only when this key has a nonzero
    /// MajorVersion value.
    /// </summary>
    private const string IIS_INSTALLED_KEY    = @"SOFTWARE\Microsoft\InetStp";
    private const string ASPNET_INSTALLED_KEY = @"SOFTWARE\Microsoft\ASP.NET\2.0.50727.0";
    /// <summary>
    /// Filled by string.Format with a phrase naming the failed activity, e.g. "creating a temporary
    /// file".
    /// </summary>
    private const string ERROR_FORMAT = "Server Wizard encountered an error while {0}.  The log file may contain additional information";

    /// <summary>
    /// These suffixes are appended to folder paths that have no trailing separator, so each one
    /// starts with a backslash.
    /// </summary>
    private const string CONFIG_MANAGER       = @"\Server Manager.exe";
    private const string CONFIG_SUFFIX        = @"\watchedDirectory.xml";
    private const string CONFIG_BACKUP        = @"\Config Backup";
    private const string API_HELP_SUFFIX      = @"\Help\Conversion Server API.chm";
    private const string PRINT_CLIENT_BAT_SUFFIX = @"\PrintClient\PrintClientREADME.rtf";
    private const string REPORTING_CONFIG_SUFFIX = @"\Reporting\Web.config";
    private const string REPORTING_README_SUFFIX = @"\Reporting\Web Reporting Tools Setup.pdf";
    
    /// <summary>
    /// Tokens that ModifyWatchedConfig replaces in the XML template; each must match the template
    /// text exactly, or its replacement silently changes nothing.
    /// </summary>
    private const string XML_BASE_DIRECTORY   = "--Insert Base Directory--";
    private const string XML_OUTPUT_DIRECTORY = "--Insert Output Directory--";
    private const string XML_MIRRORED         = "--Insert Mirrored--";
    private const string XML_RECURSIVE        = "--Insert Recursive--";
    private const string XML_STATE            = "--Insert State--";
    private const string XML_ARCHIVE          = "--Insert Archive--";

    /// <summary>
    /// Values written for the state token: None in drag/drop (watched) mode, EventInterval
    /// otherwise.
    /// </summary>
    private const string STATE_EVENT_INTERVAL = "EventInterval";
    private const string STATE_NONE           = "None";

    private const string START_MENU           = @"\Start Menu";
    private const string MIRILIX_MENU_SUFFIX = @"\Programs\Mirilix Software";


    #region Form Members

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The panel on screen. Next and Back move it along the panel tree, and DoFinishActions chooses
    /// its work by this panel's Name.
    /// </summary>
    private ABB m_oCurPanel;
    /// <summary>
    /// A single instance handed to every panel and read by the form; panels write the user's
    /// choices into it and the finish steps act on them.
    /// </summary>
    private SrvWizData m_oData;

    /// <summary>
    /// Static, so it is reachable from every method; it is opened in the constructor and closed by
    /// ExitApp.
    /// </summary>
    public static Lager log;

    // Misc
    private string m_sServerFolder;
    /// <summary>
    /// Full path of watchedDirectory.xml. DoFinishActions also compares against it to decide to
    /// launch the server manager instead of opening the file.
    /// </summary>
    private string m_sConfigPath;
    private string m_sServerManagerPath;
    private string m_sApiHelpPath;
    private string m_sPrintClientBatPath;
    private string m_sReportingWebConfigPath; 
    private string m_sReportingReadmePath;
    private string m_sMirilixMenu;

    /// <summary>
    /// Taken from the registry "Mode" value, or "0" when the key is missing; "0" selects the quiet
    /// start shortcut, any other value the normal one.
    /// </summary>
    private string m_sServerMode;
    /// <summary>
    /// Start-menu shortcut file paths taken from ServerUtil; callServerShortcut checks that each
    /// exists before running it.
    /// </summary>
    private string m_sScStop;
    private string m_sScStart;
    private string m_sScStartQuiet;
    private string m_sScStartDisplay;

    #endregion

    #region Initilization

    /// <summary> Clean up any resources being used.</summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) ) components.Dispose();
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SrvWizard));
      this.SuspendLayout();
      // 
      // SrvWizard
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(424, 270);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "SrvWizard";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Contoso Setup Wizard";
      this.ResumeLayout(false);

    }
    #endregion

    #region Section 1 - Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public SrvWizard()
    {
      InitializeComponent();
      
      // The log is opened before anything that may log, and m_oData is created before SetupPanels
      // because every panel is given it.
      log = new Lager();
      log.Open("ServerWizard.log", "Contoso Setup Wizard", "N/A");

      m_oData = new SrvWizData();
      
      // IIS state is detected once at start-up for the reporting confirmation and
      // SetupWebReporting. ASP.NET is always marked not registered, so SetupWebReporting
      // re-registers it once per run whenever IIS is present.
      m_oData.bAlreadyInstalledIIS    = IsIisInstalled();
      m_oData.bAlreadyInstalledASPNET = false;
      
      SetupPanels();
      SetupPaths();
    }

    #endregion

    #region Section 2 - Setup Panels and Paths

    private void SetupPanels()
    {
      // Setup and configure our panels
      this.m_oCurPanel = new BBWelcome( null, m_oData );
      // The welcome panel's children are the four branches. The API and printer branches are a
      // single finish panel, while the watched and reporting branches each have two input panels
      // before their finish panel.
      this.m_oCurPanel.AddChild( new BBFinishAPI( m_oCurPanel, m_oData ) );
      this.m_oCurPanel.AddChild( new BBFinishPrinter( m_oCurPanel, m_oData ) );

      BBWatched1 pNodeWatched1 = new BBWatched1( this.m_oCurPanel, m_oData );
      pNodeWatched1.AddChild( new BBWatched2( pNodeWatched1, m_oData ) );
      pNodeWatched1.GetChild.AddChild( new BBFinishWatched( pNodeWatched1.GetChild, m_oData ) );
      this.m_oCurPanel.AddChild( pNodeWatched1 );

      BBReporting1 pNodeReporting1 = new BBReporting1( this.m_oCurPanel, m_oData );
      pNodeReporting1.AddChild( new BBReporting2( pNodeReporting1, m_oData ) );
      pNodeReporting1.GetChild.AddChild( new BBFinishReporting( pNodeReporting1.GetChild, m_oData ) );
      this.m_oCurPanel.AddChild( pNodeReporting1 );
      
      // Attach our controls for the Wizard navigation
      this.AddControls( this.m_oCurPanel );
      // AddControls hides every panel it visits, so the root has to be made visible after that
      // call.
      this.m_oCurPanel.Visible = true;
    }

    private void SetupPaths()
    {
      // A missing key leaves m_sConfigPath null, which makes the config path below fall back to
      // the executable's folder.
      RegistryKey srvKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Server");
      if (srvKey != null)
      {
        m_sServerMode = (string)srvKey.GetValue("Mode");
        m_sConfigPath = (string)srvKey.GetValue("config");
        srvKey.Close();
      }
      else
      {
        m_sServerMode = "0";
      }

      m_sServerFolder = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
      // Only the folder of the registry "config" value is kept, and the file name is always
      // watchedDirectory.xml; "D:\Cfg\old.xml" becomes "D:\Cfg\watchedDirectory.xml".
      if (m_sConfigPath != null)
        m_sConfigPath = (Path.GetDirectoryName(m_sConfigPath) + CONFIG_SUFFIX);
      else
        m_sConfigPath = (m_sServerFolder + CONFIG_SUFFIX);
      m_sServerManagerPath = (m_sServerFolder + CONFIG_MANAGER);
      
      // Help sits beside the server folder, not inside it: with the executable in C:\App\Server
      // this gives C:\App\Help\Conversion Server API.chm.
      m_sApiHelpPath = (Path.GetDirectoryName(m_sServerFolder) + API_HELP_SUFFIX);
      m_sPrintClientBatPath = (m_sServerFolder + PRINT_CLIENT_BAT_SUFFIX);
      m_sReportingWebConfigPath = (m_sServerFolder + REPORTING_CONFIG_SUFFIX);
      m_sReportingReadmePath = (m_sServerFolder + REPORTING_README_SUFFIX);

      m_sMirilixMenu = ServerUtil.BbStartMenuPath;

      // A null menu path is treated as lacking rights; the user is told to run as Administrator
      // and the application is asked to exit.
      if (m_sMirilixMenu == null)
      {
        MessageBox.Show("There is a problem accessing the Contoso Start Menu group.  Please run as Administrator.");
        Application.Exit();
      }
      m_sScStop         = ServerUtil.BbServerStopShortcut;
      m_sScStart        = ServerUtil.BbServerStartShortcut;
      m_sScStartQuiet   = ServerUtil.BbServerStartQuietShortcut;      
      m_sScStartDisplay = ServerUtil.BbServerStartDisplayShortcut;
    }

    #endregion

    #region Section 3 - Easy Wizard Controls

    /// <summary>
    /// Walks the panel tree depth-first, hiding each panel, wiring its three buttons to this form's
    /// handlers and adding it to the form. As a result all panels share one set of handlers, which
    /// act on whatever m_oCurPanel is.
    /// </summary>
    private void AddControls( ABB pPanel )
    {
      pPanel.Visible = false;
      pPanel.buttonCancel.Click += new EventHandler(buttonCancel_Click);
      pPanel.buttonNext.Click   += new EventHandler(buttonNext_Click);
      pPanel.buttonBack.Click   += new EventHandler(buttonBack_Click);
      this.Controls.Add( pPanel );

      foreach( ABB pCur in pPanel.Children )
        AddControls( pCur );
    }
    #endregion

    #region Section 4 - Wizard Button Handling

    private void buttonNext_Click(object sender, EventArgs e)
    {
      // Pulls the current panel's input into m_oData before any of the checks below read it. A panel
      // whose input is refused has told the user and throws; the wizard then stays on it.
      try
      {
        m_oCurPanel.UpdateData();
      }
      catch (ArgumentException)
      {
        return;
      }

      // The warning appears only in watched mode, for a non-default path that exists and has at
      // least one file at its top level; files in subfolders are not counted.
      if (m_oCurPanel.Name == "BBWatched1")
      {
        // Drag/drop mode - warn user if watched folder is non-empty
        if (m_oData.bWatchedMode == true &&
            m_oData.WatchedFolderPath != m_oData.DEFAULT_WATCHED_FOLDER &&
            Directory.Exists(m_oData.WatchedFolderPath) &&
            Directory.GetFiles(m_oData.WatchedFolderPath).Length > 0)
        {
          string title = "Confirm Watched Folder";
          string message = "You have chosen a non-empty watched folder.\n" +
                           "Please note that files in this folder will be removed during conversion.\n" +
                           "Are you sure you want to do this?";

          DialogResult proceed = MessageBox.Show(this, message, title, MessageBoxButtons.YesNo);
          if (proceed == DialogResult.No)
          {
            return;
          }
          // Logged through Err although it is a confirmation, which leaves a record that the user
          // accepted that files would be removed.
          log.Err("BBWatched1__Next", "Confirmed setting non-empty drag/drop watched folder.", null);
        }
      }

      if (m_oCurPanel.Name == "BBReporting1")
      {
        // Asked only when the user declined installing IIS and IIS was not found at start-up.
        if (m_oData.bInstallIIS == false && m_oData.bAlreadyInstalledIIS == false)
        {
          string title = "Confirm Skipping IIS Installation";
          string message = "If you prefer not to use IIS, you will need to configure another web server\n" +
                           "on your own in order to use the Reporting Tools.  Please note that Contoso\n" +
                           "does not provide support for setting up alternate web servers at this time.\n" +
                           "Would you like to continue?";

          DialogResult proceed = MessageBox.Show(this, message, title, MessageBoxButtons.YesNo);
          if (proceed == DialogResult.No)
          {
            return;
          }
          log.Err("BBReporting1__Next", "Confirmed skipping IIS Installation.", null);
        }
      }

      // A panel with no child ends its branch. The finish steps run, then the user may either exit
      // or stay in the wizard, where Back still works.
      if( this.m_oCurPanel.GetChild == null )  
      {
        DoFinishActions();

        string exitTitle   = "Exit Wizard?";
        string exitMessage = "Would you like to close the Server Wizard?";

        DialogResult closeWiz = MessageBox.Show(this, exitMessage, exitTitle, MessageBoxButtons.YesNo);
        if (closeWiz == DialogResult.Yes)
        {
          ExitApp();
        }
        return;
      }

      // Hiding the old panel before showing the new one keeps exactly one panel visible.
      this.m_oCurPanel.Visible = false;
      this.m_oCurPanel = m_oCurPanel.GetChild;  
      this.m_oCurPanel.Visible = true;
    }

    private void buttonBack_Click(object sender, EventArgs e)
    {
      this.m_oCurPanel.Visible = false;
      // Each panel was built with its parent in SetupPanels, which is how Back retraces the path
      // taken.
      this.m_oCurPanel = this.m_oCurPanel.GetParent;  
      this.m_oCurPanel.Visible = true;
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      ExitApp();
    }

    /// <summary>
    /// Close the log and exit the wizard.
    /// </summary>
    private void ExitApp()
    {
      // Failures while closing the log are ignored, so the application exits regardless.
      try 
      { 
        log.Close(); 
      } 
      catch 
      { 
      }
      System.Windows.Forms.Application.Exit();
    }

    #endregion

    #region Section 5 - After Wizard is Finished

    private void DoFinishActions()
    {
      // fileToOpen receives the path for the explore step and folderToOpen the path for the open
      // step. A panel name not listed leaves both empty, and then only the launch-server step can
      // do anything.
      string fileToOpen = "";
      string folderToOpen = "";

      switch (m_oCurPanel.Name)
      {
        // The config is written before the open steps, so the server manager and explorer see the
        // new file.
        case "BBFinishWatched":
          fileToOpen = m_oData.WatchedFolderPath;
          folderToOpen = m_sConfigPath;
          ModifyWatchedConfig();
          break;

        case "BBFinishPrinter":
          fileToOpen = Path.GetDirectoryName(m_sPrintClientBatPath);
          folderToOpen = m_sPrintClientBatPath;
          break;

        case "BBFinishAPI":
          fileToOpen = Path.GetDirectoryName(m_sApiHelpPath);
          folderToOpen = m_sApiHelpPath;
          break;

        case "BBFinishReporting":
          fileToOpen = m_sReportingReadmePath;
          folderToOpen = m_sReportingWebConfigPath;
          SetupWebReporting();
          break;
      }

      // Traced per branch: printer gives an .rtf, which opens in Wordpad; API gives a .chm, opened
      // through its shell association; reporting gives Web.config, which opens in notepad. Paths
      // are quoted so that spaces do not split them into several arguments.
      if (m_oData.bOpenFile)
      {
        string folderExt = "";
        if (folderToOpen != "")
        {
          folderExt = Path.GetExtension(folderToOpen).ToLower();
        }

        // For the watched branch the XML itself is not opened; the server manager executable is
        // launched instead.
        if (folderToOpen == m_sConfigPath)
        {
          this.launchProcess(m_sServerManagerPath);
        }
        else if (folderExt == ".chm")
        {
          this.launchProcess(folderToOpen);
        }
        else if (folderExt == ".rtf")
        {
          this.launchProcess("Wordpad.exe", String.Format("\"{0}\"", folderToOpen));
        }
        else
        {
          this.launchProcess("notepad.exe", String.Format("\"{0}\"", folderToOpen));
        }        
      }

      if (m_oData.bExplore == true)
      {
        // For reporting, fileToOpen is the readme PDF, which is opened through its shell
        // association rather than in explorer.
        if (m_oCurPanel.Name == "BBFinishReporting")
        {
          this.launchProcess(fileToOpen);
        }
        else
        {
          this.callExplorer(fileToOpen);
        }
      }
      if (m_oData.bLaunchServer == true)
      {
        // Answering No skips both the restart and the start. Yes runs the stop shortcut, waits the
        // fixed pause, then falls through to start.
        if (this.IsServerRunning())
        {
          string title = "Restart Server?";
          string message = "The Contoso Conversion Server is already running.\n" +
                           "Would you like to restart the Server?";

          DialogResult reStart = MessageBox.Show(this, message, title, MessageBoxButtons.YesNo);
          if (reStart == DialogResult.No)
          {
            return;
          }
          this.callServerShortcut(m_sScStop);
          Thread.Sleep(SERVER_STOP_TIMEOUT);
        }
        if (m_sServerMode != "0")
          this.callServerShortcut(m_sScStart);
        else
          this.callServerShortcut(m_sScStartQuiet);
      }
    }

    /// <summary>
    /// A missing MajorVersion value reads as 0, and any registry error is treated as not installed.
    /// </summary>
    private bool IsIisInstalled()
    {
      try
      {
        RegistryKey oKey = Registry.LocalMachine.OpenSubKey(IIS_INSTALLED_KEY);
        if (oKey != null)
        {
          int iMajor = (int)oKey.GetValue("MajorVersion", 0);
          oKey.Close();
          if (iMajor != 0)
          {
            return true;
          }
        }
        return false;
      }
      catch { return false; }
    }

    private void SetupWebReporting()
    {
      try
      {
        // The parent of the system folder, e.g. C:\Windows\system32 becomes C:\Windows, which is
        // where the framework folder below is found.
        string sSysDir = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System));
        
        if (m_oData.bInstallIIS && !m_oData.bAlreadyInstalledIIS)
        {
          string sIisSetupFile = GetIisSetupFilePath();
          if (sIisSetupFile != string.Empty)
          {
            // Runs the Windows optional component manager unattended with the generated answer
            // file and waits for that process to exit.
            this.launchProcess("Sysocmgr.exe", string.Format("/i:%windir%\\inf\\sysoc.inf /u:\"{0}\"", sIisSetupFile), true);
            try
            {
              // The answer file is deleted only when its parent folder is named temp
              // (case-insensitive); a failed delete is ignored.
              if (Path.GetFileName(Path.GetDirectoryName(sIisSetupFile)).ToLower() == "temp")
              {
                File.Delete(sIisSetupFile); 
              }
            }
            catch { }
          }
          // Verify install, Sysocmgr.exe appears to exit before completion
          if (IsIisInstalled())
          { 
            // Recording IIS as installed lets the ASP.NET and home-directory steps below run in
            // this same call.
            m_oData.bAlreadyInstalledIIS = true; 
          }
        }

        // Stops the web service, unregisters ASP.NET 2.0, registers and enables it again, then
        // restarts the service. Each step is waited on so they do not overlap. The flag makes a
        // second finish in the same run skip this.
        if (m_oData.bAlreadyInstalledIIS && !m_oData.bAlreadyInstalledASPNET)
        {
          string sRegiis = sSysDir + @"\Microsoft.Net\Framework\v2.0.50727\";
          this.launchProcess("net", "stop w3svc", true);
          this.launchProcess(sRegiis + "aspnet_regiis.exe", "-ua", true);
          this.launchProcess(sRegiis + "aspnet_regiis.exe", "-i -enable", true);
          this.launchProcess("net", "start w3svc", true);
          m_oData.bAlreadyInstalledASPNET = true;
        }

        if (m_oData.bAlreadyInstalledIIS)
        {
          // Site id "1" is the first web site; its root is pointed at the Reporting folder inside
          // the server folder.
          ModifyWebHomeDirectory("1", m_sServerFolder + @"\Reporting");
        }

        // Grants the ASPNET account read access, plus write access when process control is on, to
        // the log folder under the current temp path.
        if (m_oData.bEnableProcessControl || m_oData.bEnableLogViewing)
        {
          string sBbLogPath = Path.GetTempPath() + @"\Mirilix Software";

          AddDirectorySecurity(sBbLogPath, "ASPNET", FileSystemRights.Read);
          if (m_oData.bEnableProcessControl)
          {
            AddDirectorySecurity(sBbLogPath, "ASPNET", FileSystemRights.Write);
          }
          // If Windows Server 2003
          if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 2)
          {
            // If not default Temp location, also add new securities to Default location
            if (Path.GetFileName(Path.GetTempPath()).ToLower() != "temp")
            {
              // During regular, non-gui install, this is the default Temp directory
              string sDefTempDir = Path.GetDirectoryName(Path.GetTempPath());

              if (Path.GetFileName(sDefTempDir).ToLower() == "temp")
              {
                sBbLogPath = sDefTempDir + @"\Mirilix Software";
                AddDirectorySecurity(sBbLogPath, "ASPNET", FileSystemRights.Read);
                AddDirectorySecurity(sBbLogPath, "Network Service", FileSystemRights.Read);
                if (m_oData.bEnableProcessControl)
                {
                  AddDirectorySecurity(sBbLogPath, "ASPNET", FileSystemRights.Write);
                  AddDirectorySecurity(sBbLogPath, "Network Service", FileSystemRights.Write);
                }
              }
            }
            else 
            {
              AddDirectorySecurity(sBbLogPath, "Network Service", FileSystemRights.Read);
              if (m_oData.bEnableProcessControl)
              {
                AddDirectorySecurity(sBbLogPath, "Network Service", FileSystemRights.Write);
              }
            }
          }
        }
        // Rewrites the login accounts in the reporting Web.config from the accounts collected by
        // the wizard.
        if (m_oData.bEnableLoginUpdating)
        {
          UpdateWebConfig();
        }
      }
      catch (Exception e)
      {
        log.Err("SetupWebReporting", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "configuring web reporting tools"));
      }
    }

    private void ModifyWebHomeDirectory(String pId, String pNewHome)
    {
      try
      {
        DirectoryEntry oRoot = new DirectoryEntry(String.Format("IIS://localhost/w3svc/{0}/ROOT", pId));
        oRoot.Properties["Path"][0] = pNewHome;
        oRoot.CommitChanges();
      }
      catch (Exception e)
      {
        log.Err("ModifyWebHomeDirectory", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "modifying the web site root directory in IIS"));
      }
    }

    private string GetIisSetupFilePath()
    {
      try
      {
        string sPath = string.Empty;
        // GetTempFileName creates an empty file in the temp folder and returns its name; the
        // answer file is then written over it.
        sPath = System.IO.Path.GetTempFileName();
        // Answer-file section naming the IIS components, including ASP.NET, that the component
        // manager is to turn on.
        string sData = "\r\n[Components]" +
                       "\r\niis_common = on" +
                       "\r\niis_inetmgr = on" +
                       "\r\niis_www = on            " +
                       "\r\niis_htmla = on" +
                       "\r\niis_asp = on" +
                       "\r\naspnet = on\r\n";
        this.WriteStringToFile(sData, sPath);
        return sPath;
      }
      catch (Exception e)
      {
        log.Err("GetIisSetupFilePath", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "creating a temporary file"));
        // An empty result tells SetupWebReporting to skip the IIS install.
        return string.Empty;
      }
    }

    private void ModifyWatchedConfig()
    {
      StringBuilder szXml;
      // bIncludeSamples chooses between two resource templates; both are filled with the same
      // tokens below.
      if ( m_oData.bIncludeSamples )
        szXml = new StringBuilder(Resources.watchedDirectoryTemplate2);
      else
        szXml = new StringBuilder(Resources.watchedDirectoryTemplate);
      // The folder paths go into attribute values, so characters such as '&' are escaped.
      szXml.Replace(XML_BASE_DIRECTORY, System.Security.SecurityElement.Escape(m_oData.WatchedFolderPath));
      szXml.Replace(XML_OUTPUT_DIRECTORY, System.Security.SecurityElement.Escape(m_oData.OutputFolderPath));
      // bool.ToString gives "True" or "False", lowered here to the XML literals true or false.
      szXml.Replace(XML_RECURSIVE, m_oData.bScanSubFolders.ToString().ToLower());
      if (m_oData.bWatchedMode == true)
      {
        szXml.Replace(XML_STATE, STATE_NONE);
        szXml.Replace(XML_ARCHIVE, "true");
      }
      else
      {
        szXml.Replace(XML_STATE, STATE_EVENT_INTERVAL);
        szXml.Replace(XML_ARCHIVE, "false");
      }

      if (m_oData.OutputChoice == "mirror")
      {
        szXml.Replace(XML_MIRRORED, "true");
      }
      else
      {
        szXml.Replace(XML_MIRRORED, "false");
      }

      #region Archive old config to Configurations Backup
      // Give unique name if existing backup file with same name
      string sBakName = Path.ChangeExtension(m_sServerFolder + CONFIG_BACKUP + CONFIG_SUFFIX, ".bak");
      // Finding a free name: if Config Backup\watchedDirectory.bak exists, j=1 gives .bk1; if that
      // exists too, ChangeExtension swaps .bk1 for .bk2, and so on.
      int j = 0;
      while (File.Exists(sBakName))
      {
        j++;
        sBakName = Path.ChangeExtension(sBakName, ".bk" + j.ToString());
      }

      try
      {
        // The old config is moved, not copied, so until the new file is written the backup is its
        // only copy.
        if (File.Exists(m_sConfigPath))
        {
          File.Move(m_sConfigPath, sBakName);
        }
        WriteStringToFile(szXml.ToString(), m_sConfigPath);
      }
      catch (Exception e)
      {
        log.Err("ModifyWatchedConfig", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "modifying the watchedDirectory.xml file"));
      }
      #endregion
    }

    private void UpdateWebConfig()
    {
      try
      {
        XmlDocument oDoc = new XmlDocument();
        // With no resolver, Load fetches no DTDs or external references.
        oDoc.XmlResolver = null;
        oDoc.Load(m_sReportingWebConfigPath);
        // Only the first credentials element below the root is rewritten. If there is none, the
        // index yields null, and the next line's exception is caught below.
        XmlElement oCredentials = (XmlElement)oDoc.DocumentElement.GetElementsByTagName("credentials")[0];
        // RemoveAll clears the element's attributes as well as its user children, so any account
        // not in LoginsHash is dropped.
        oCredentials.RemoveAll();
        
        if (m_oData.bEncryptLoginPasswords)
        {
          oCredentials.SetAttribute("passwordFormat", "SHA1");
        }
        else
        {
          oCredentials.SetAttribute("passwordFormat", "Clear");
        }

        foreach (string sKey in m_oData.LoginsHash.Keys)
        {
          // Created in the document element's namespace, so the new elements match the config's
          // default namespace when one is declared.
          XmlElement oUser = oDoc.CreateElement("user", oDoc.DocumentElement.NamespaceURI); 
          oUser.SetAttribute("name", sKey);
          if (m_oData.bEncryptLoginPasswords)
          {
            // Stored as the hex SHA1 hash, matching the passwordFormat attribute set above.
            string sEncPass = FormsAuthentication.HashPasswordForStoringInConfigFile((string)m_oData.LoginsHash[sKey], "SHA1");
            oUser.SetAttribute("password", sEncPass);
          }
          else
          {
            oUser.SetAttribute("password", (string)m_oData.LoginsHash[sKey]);
          }
          oCredentials.AppendChild(oUser);
        }
        oDoc.Save(m_sReportingWebConfigPath);
      }
      catch (Exception e)
      {
        log.Err("UpdateWebConfig", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "updating login accounts in the Web.config file"));
      }
    }

    private void WriteStringToFile(string pData, string pFile)
    {
      try
      {
        // FileMode.Create truncates an existing file. Closing the writer also closes this stream.
        Stream oFile = File.Open(pFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
        StreamWriter oWriter = new StreamWriter(oFile);
        oWriter.Write(pData);
        oWriter.Close();
      }
      catch (Exception e)
      {
        log.Err("WriteStringToFile", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "writing to a file (" + pFile + ")"));
      }
    }

    private void AddDirectorySecurity(string FileName, string Account, FileSystemRights Rights)
    {
      try
      {
        DirectoryInfo dInfo = new DirectoryInfo(FileName); 
      
        DirectorySecurity dSecurity = dInfo.GetAccessControl();
      
        // Adds to the folder's existing rules rather than replacing them. ObjectInherit without
        // propagation flags makes files in the folder inherit the rule, but not subfolders.
        dSecurity.AddAccessRule( new FileSystemAccessRule(Account, Rights, InheritanceFlags.ObjectInherit,
                                 PropagationFlags.None, AccessControlType.Allow));
      
        dInfo.SetAccessControl(dSecurity);
      }
      catch (Exception e)
      {
        log.Err("AddDirectorySecurity", null, e);
        MessageBox.Show(this, string.Format(ERROR_FORMAT, "modifying permissions on the Contoso log folder"));
      }

    }
    
    private void callServerShortcut(string pShortcutPath)
    {
      if (!File.Exists(pShortcutPath))
      {
        log.Err("callServerShortcut", "A required Start menu shortcut is missing.  The Wizard cannot launch the Server.", null);
        MessageBox.Show(this, "Error -- A required Start menu shortcut is missing.\n" +
                              "The Wizard cannot launch the Server.");
      }
      else
      {
        using (Process oProcess = new Process())
        {
          try
          {
            oProcess.StartInfo.FileName = pShortcutPath;
            oProcess.StartInfo.CreateNoWindow = true;
            // A shortcut that has started nothing leaves Start false, in which case the wait is
            // skipped.
            if (oProcess.Start())
            {
              oProcess.WaitForExit(SERVER_START_TIMEOUT);
            }
          }
          catch (Exception e)
          {
            log.Err("callServerShortcut", null, e);
            MessageBox.Show(this, string.Format(ERROR_FORMAT, "trying to start the Conversion Server"));
          }
        }
      }
    }

    private bool IsServerRunning()
    {
      bool isNew;
      try
      {
        // Asks for ownership of a named mutex. If the name already exists, isNew is false and the
        // server counts as running. If this call created the mutex, ownership is released at once
        // and the handle disposed, so the check leaves no mutex behind.
        string mName = "Mirilix_Conversion_Server_Mutex{2acee96b-bc80-4645-9848-82623db39673}";
        using (Mutex mutex = new Mutex(true, mName, out isNew))
        {
          if (isNew)
            mutex.ReleaseMutex();
        }
        GC.WaitForPendingFinalizers();
      }
      catch (Exception)
      {
        // Any failure creating the mutex, such as being denied access to an existing one, counts
        // as the server running.
        return true;
      }
      return (isNew == false);
    }
    
    private void launchProcess(string pFile)
    {
      // overload.
      this.launchProcess(pFile, string.Empty, false);
    }

    private void launchProcess(string pFile, string pArgs)
    {
      // overload.
      this.launchProcess(pFile, pArgs, false);
    }

    private void launchProcess(string pFile, string pArgs, bool bWait)
    {
      using (Process oProcess = new Process())
      {
        try
        {      
          oProcess.StartInfo.FileName = pFile;
          // Arguments are set only when non-empty; the one-argument overload passes string.Empty.
          if (pArgs != string.Empty)
          {
            oProcess.StartInfo.Arguments = pArgs;
          }
          if (oProcess.Start())
          {
            // The wait has no timeout, so the wizard's window stays unresponsive until the process
            // ends.
            if (bWait == true)
            {
              oProcess.WaitForExit();
            }
          }
        }
        catch (Exception e)
        {
          log.Err("launchProcess", null, e);
          MessageBox.Show(this, string.Format(ERROR_FORMAT, "trying to launch a process (" + pFile + ")"));
        }
      }
    }

    private void callExplorer(string pFolder)
    {
      using (Process p = new Process())
      {
        try
        { 
          // A missing folder is created first, so explorer opens it instead of showing an error;
          // this covers a watched folder that does not exist yet.
          if (! Directory.Exists(pFolder)) { Directory.CreateDirectory(pFolder); }
          
          p.StartInfo.FileName = "explorer";
          p.StartInfo.Arguments = pFolder;
          p.Start();
        }
        catch (Exception e)
        {
          log.Err("callExplorer", null, e);
          MessageBox.Show(this, string.Format(ERROR_FORMAT, "trying to open a folder (" + pFolder + ")"));
        }
      }
    }
    #endregion
  }
}
