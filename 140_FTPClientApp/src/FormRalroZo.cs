/*
 * The main window of an FTP client, with a local file explorer on the left, an FTP explorer on the
 * right, and a site log and status bar along the bottom. Main runs a registration check before the
 * form is built. The constructor opens the log and the message box helper, then builds the
 * controls. After that the form mostly relays events between the two panels: explorer uploads and
 * downloads go to the FTP panel, and FTP login, logout, download, progress and message events
 * update menus, labels, the local folder and the status bar. View settings and window geometry are
 * loaded from the current user's registry on Load and saved on Closing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Mirilix.Registration;
using SelviDex;
using Microsoft.Win32;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Windows;

namespace FTPClientApp
{
	public class FormRalroZo : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static and shared by every handler's catch block and by the static GetPrimaryCode; the
		/// constructor opens it before the controls are built.
		/// </summary>
		public static Lager log = new Lager();
		/// <summary>
		/// Created in the constructor from the path returned by GetHelpPath and used by the FTP
		/// Help menu item.
		/// </summary>
		public static BBMsgBox bbMsgBox;
		/// <summary>
		/// The FTP client whose traffic is copied into the site log. It is replaced on each
		/// OnNewFtpClient and unhooked on Closing, so only one client feeds OnFTPCom at a time.
		/// </summary>
		private Mirilix.Utilities.FTPClient siteLogMonitored;

		//---------------------------------
		[DllImport("kernel32.dll", EntryPoint="SetProcessWorkingSetSize", SetLastError=true)]
		private static extern int SetProcessWorkingSetSize(IntPtr process, int minimumWorkingSetSize, int maximumWorkingSetSize);

		//---------------------------------
		private float splitPercentLR;
		/// <summary>
		/// Fraction from 0 to 1 of the current transfer, drawn by statusBar_DrawItem. It changes
		/// only when the whole-percent value changes.
		/// </summary>
		private float statusPercent;
		/// <summary>
		/// Pixel width of the filled part of the progress panel, recomputed on every draw.
		/// </summary>
		private int statusNow;

		//---------------------------------
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.Panel panelLocal;
		private System.Windows.Forms.Splitter splitterLocalRemote;
		private System.Windows.Forms.ImageList imageListLocalToolBar;
		private System.Windows.Forms.Panel panelLocalTitle;
		private System.Windows.Forms.Label labelLocalMachine;
		private System.Windows.Forms.Panel panelRemote;
		private System.Windows.Forms.Panel panelRemoteTitle;
		private System.Windows.Forms.Label labelRemoteFTP;
		private System.Windows.Forms.MenuItem menuItemHelpAbout;
		private System.Windows.Forms.MenuItem menuItemHelpFTPHelpFile;
		private System.Windows.Forms.MenuItem menuItemFileExit;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.StatusBarPanel statusBarPanel3;
		private System.Windows.Forms.MenuItem menuSep2;
		private System.Windows.Forms.MenuItem menuItemFileLogin;
		private System.Windows.Forms.MenuItem menuItemFileLogout;
		private System.Windows.Forms.Timer timerStart;
		private System.Windows.Forms.TextBox textBoxSiteLog;
		private System.Windows.Forms.Splitter splitterBottom;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItemViewLocal;
		private System.Windows.Forms.MenuItem menuItemViewLogFile;
		private System.Windows.Forms.MenuItem menuItemViewLocalAddressBar;
		private System.Windows.Forms.MenuItem menuItemViewLocalTreeView;
		private System.Windows.Forms.MenuItem menuItemViewRemote;
		private System.Windows.Forms.MenuItem menuItemViewRemoteAddress;
		private System.Windows.Forms.MenuItem menuItemViewRemoteAttrib;
		private System.Windows.Forms.MenuItem menuItemSep1;
		private System.Windows.Forms.MenuItem menuItemViewSiteLog;
		private System.Windows.Forms.MenuItem menuItemViewStatusBar;
		private System.Windows.Forms.MenuItem menuItemViewSep;
		private System.Windows.Forms.Panel panelSiteInfo;
		private System.Windows.Forms.MenuItem menuSep3;
		private PanelFTPClient panelFTPClient;
		private PanelExplorer panelExplorer;
		private System.Windows.Forms.MenuItem menuItemHelpSep;
		private System.ComponentModel.IContainer components;

		//---------------------------------
		public FormRalroZo(string pSerialNumber, int[] pProductCodes)
		{
			//
			// Required for Windows Form Designer support
			//
			statusPercent = 0;
			statusNow = 0;

			// The running assembly's version string goes into the log header, and the assembly
			// itself is handed to the message box helper.
			Assembly assembly	= Assembly.GetExecutingAssembly();
			string	sVersion	= assembly.GetName().Version.ToString();

			// The log is opened before bbMsgBox is created because bbMsgBox is given this log.
			log.Open("RalroZo.log", "Mirilix FTPClient :" + sVersion, pSerialNumber);
			bbMsgBox = new BBMsgBox("FTPClientApp.RalroZo", assembly, GetHelpPath(), "RalroZo", log);

			InitializeComponent();

			// Stores the left pane's width as a fraction of the outer form width so Resize can
			// keep the same proportion; for example, a split of 635 on a form 1270 pixels wide
			// gives 0.5.
			splitPercentLR = (float)splitterLocalRemote.SplitPosition / (float)this.Width;
		} //ctor

		//---------------------------------
		private string GetHelpPath()
		{
			// Stays empty when the key is absent; if the key exists without a HelpFile value,
			// GetValue returns null and so does this method.
			string sPath = "";

			// Get the help file path from the Windows registry
			string registryKeyPath = "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";
			// Opened read-only under HKEY_LOCAL_MACHINE; OpenSubKey returns null when the key does
			// not exist.
			RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(registryKeyPath);
			if (null != RegKey)
			{
				sPath = (string)RegKey.GetValue("HelpFile");
				RegKey.Close();
			}

			return sPath;
		}

		//---------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose call, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		//---------------------------------
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormRalroZo));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFileLogin = new System.Windows.Forms.MenuItem();
			this.menuItemFileLogout = new System.Windows.Forms.MenuItem();
			this.menuSep2 = new System.Windows.Forms.MenuItem();
			this.menuItemFileExit = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocal = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocalAddressBar = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocalTreeView = new System.Windows.Forms.MenuItem();
			this.menuItemViewRemote = new System.Windows.Forms.MenuItem();
			this.menuItemViewRemoteAddress = new System.Windows.Forms.MenuItem();
			this.menuItemViewRemoteAttrib = new System.Windows.Forms.MenuItem();
			this.menuSep3 = new System.Windows.Forms.MenuItem();
			this.menuItemViewSiteLog = new System.Windows.Forms.MenuItem();
			this.menuItemViewStatusBar = new System.Windows.Forms.MenuItem();
			this.menuItemSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemViewSep = new System.Windows.Forms.MenuItem();
			this.menuItemViewLogFile = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpFTPHelpFile = new System.Windows.Forms.MenuItem();
			this.menuItemHelpSep = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.imageListLocalToolBar = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
			this.panelLocal = new System.Windows.Forms.Panel();
			this.panelExplorer = new FTPClientApp.PanelExplorer();
			this.panelLocalTitle = new System.Windows.Forms.Panel();
			this.labelLocalMachine = new System.Windows.Forms.Label();
			this.splitterLocalRemote = new System.Windows.Forms.Splitter();
			this.panelRemote = new System.Windows.Forms.Panel();
			this.panelFTPClient = new FTPClientApp.PanelFTPClient();
			this.panelRemoteTitle = new System.Windows.Forms.Panel();
			this.labelRemoteFTP = new System.Windows.Forms.Label();
			this.timerStart = new System.Windows.Forms.Timer(this.components);
			this.panelSiteInfo = new System.Windows.Forms.Panel();
			this.textBoxSiteLog = new System.Windows.Forms.TextBox();
			this.splitterBottom = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
			this.panelLocal.SuspendLayout();
			this.panelLocalTitle.SuspendLayout();
			this.panelRemote.SuspendLayout();
			this.panelRemoteTitle.SuspendLayout();
			this.panelSiteInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemFile,
																					 this.menuItemView,
																					 this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemFileLogin,
																						 this.menuItemFileLogout,
																						 this.menuSep2,
																						 this.menuItemFileExit});
			this.menuItemFile.Text = "File";
			// 
			// menuItemFileLogin
			// 
			this.menuItemFileLogin.Index = 0;
			this.menuItemFileLogin.Text = "FTP Connect...";
			this.menuItemFileLogin.Click += new System.EventHandler(this.menuItemFileLogin_Click);
			// 
			// menuItemFileLogout
			// 
			this.menuItemFileLogout.Enabled = false;
			this.menuItemFileLogout.Index = 1;
			this.menuItemFileLogout.Text = "FTP Disconnect";
			this.menuItemFileLogout.Click += new System.EventHandler(this.menuItemFileLogout_Click);
			// 
			// menuSep2
			// 
			this.menuSep2.Index = 2;
			this.menuSep2.Text = "-";
			// 
			// menuItemFileExit
			// 
			this.menuItemFileExit.Index = 3;
			this.menuItemFileExit.Text = "Exit";
			this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExitClick);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 1;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemViewLocal,
																						 this.menuItemViewRemote,
																						 this.menuItemSep1,
																						 this.menuItemViewSiteLog,
																						 this.menuItemViewStatusBar,
																						 this.menuItemViewSep,
																						 this.menuItemViewLogFile});
			this.menuItemView.Text = "View";
			// 
			// menuItemViewLocal
			// 
			this.menuItemViewLocal.Index = 0;
			this.menuItemViewLocal.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemViewLocalAddressBar,
																							  this.menuItemViewLocalTreeView});
			this.menuItemViewLocal.Text = "Local Explorer";
			// 
			// menuItemViewLocalAddressBar
			// 
			this.menuItemViewLocalAddressBar.Checked = true;
			this.menuItemViewLocalAddressBar.Index = 0;
			this.menuItemViewLocalAddressBar.Text = "Address Bar";
			this.menuItemViewLocalAddressBar.Click += new System.EventHandler(this.menuItemViewLocalAddressBar_Click);
			// 
			// menuItemViewLocalTreeView
			// 
			this.menuItemViewLocalTreeView.Checked = true;
			this.menuItemViewLocalTreeView.Index = 1;
			this.menuItemViewLocalTreeView.Text = "Folder Tree";
			this.menuItemViewLocalTreeView.Click += new System.EventHandler(this.menuItemViewLocalTreeView_Click);
			// 
			// menuItemViewRemote
			// 
			this.menuItemViewRemote.Index = 1;
			this.menuItemViewRemote.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuItemViewRemoteAddress,
																							   this.menuSep3,
																							   this.menuItemViewRemoteAttrib});
			this.menuItemViewRemote.Text = "FTP Explorer";
			// 
			// menuItemViewRemoteAddress
			// 
			this.menuItemViewRemoteAddress.Checked = true;
			this.menuItemViewRemoteAddress.Index = 0;
			this.menuItemViewRemoteAddress.Text = "Address Bar";
			this.menuItemViewRemoteAddress.Click += new System.EventHandler(this.menuItemViewRemoteAddress_Click);
			// 
			// menuItemViewRemoteAttrib
			// 
			this.menuItemViewRemoteAttrib.Checked = true;
			this.menuItemViewRemoteAttrib.Index = 2;
			this.menuItemViewRemoteAttrib.Text = "Attributes, User, Group";
			this.menuItemViewRemoteAttrib.Click += new System.EventHandler(this.menuItemViewRemoteAttrib_Click);
			// 
			// menuSep3
			// 
			this.menuSep3.Index = 1;
			this.menuSep3.Text = "-";
			// 
			// menuItemSep1
			// 
			this.menuItemSep1.Index = 2;
			this.menuItemSep1.Text = "-";
			// 
			// menuItemViewSiteLog
			// 
			this.menuItemViewSiteLog.Checked = true;
			this.menuItemViewSiteLog.Index = 3;
			this.menuItemViewSiteLog.Text = "Site Log";
			this.menuItemViewSiteLog.Click += new System.EventHandler(this.menuItemViewSiteLog_Click);
			// 
			// menuItemViewStatusBar
			// 
			this.menuItemViewStatusBar.Checked = true;
			this.menuItemViewStatusBar.Index = 4;
			this.menuItemViewStatusBar.Text = "Status Bar";
			this.menuItemViewStatusBar.Visible = false;
			this.menuItemViewStatusBar.Click += new System.EventHandler(this.menuItemViewStatusBar_Click);
			// 
			// menuItemViewSep
			// 
			this.menuItemViewSep.Index = 5;
			this.menuItemViewSep.Text = "-";
			// 
			// menuItemViewLogFile
			// 
			this.menuItemViewLogFile.Index = 6;
			this.menuItemViewLogFile.Text = "Log File...";
			this.menuItemViewLogFile.Click += new System.EventHandler(this.menuItemViewLogFile_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 2;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemHelpFTPHelpFile,
																						 this.menuItemHelpSep,
																						 this.menuItemHelpAbout});
			this.menuItemHelp.Text = "Help";
			// 
			// menuItemHelpFTPHelpFile
			// 
			this.menuItemHelpFTPHelpFile.Index = 0;
			this.menuItemHelpFTPHelpFile.Text = "FTP Help";
			this.menuItemHelpFTPHelpFile.Click += new System.EventHandler(this.menuItemHelpFTPHelp_Click);
			// 
			// menuItemHelpSep
			// 
			this.menuItemHelpSep.Index = 1;
			this.menuItemHelpSep.Text = "-";
			// 
			// menuItemHelpAbout
			// 
			this.menuItemHelpAbout.Index = 2;
			this.menuItemHelpAbout.Text = "About RalroZo";
			this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
			// 
			// imageListLocalToolBar
			// 
			this.imageListLocalToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListLocalToolBar.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListLocalToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLocalToolBar.ImageStream")));
			this.imageListLocalToolBar.TransparentColor = System.Drawing.Color.Lime;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 793);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusBarPanel1,
																						 this.statusBarPanel2,
																						 this.statusBarPanel3});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(1256, 22);
			this.statusBar.TabIndex = 1;
			this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Width = 200;
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel2.Width = 840;
			// 
			// statusBarPanel3
			// 
			this.statusBarPanel3.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.statusBarPanel3.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.statusBarPanel3.Width = 200;
			// 
			// panelLocal
			// 
			this.panelLocal.Controls.Add(this.panelExplorer);
			this.panelLocal.Controls.Add(this.panelLocalTitle);
			this.panelLocal.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLocal.Location = new System.Drawing.Point(0, 0);
			this.panelLocal.Name = "panelLocal";
			this.panelLocal.Size = new System.Drawing.Size(635, 652);
			this.panelLocal.TabIndex = 2;
			// 
			// panelExplorer
			// 
			this.panelExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelExplorer.FolderPath = "";
			this.panelExplorer.Location = new System.Drawing.Point(0, 32);
			this.panelExplorer.Name = "panelExplorer";
			this.panelExplorer.Size = new System.Drawing.Size(635, 620);
			this.panelExplorer.TabIndex = 5;
			this.panelExplorer.View = System.Windows.Forms.View.Details;
			this.panelExplorer.OnDownload += new FTPClientApp.OnCommandDelegate(this.panelExplorer_OnDownload);
			this.panelExplorer.OnFolderTreeShowChange += new Mirilix.Windows.BoolDelegate(this.panelExplorer_OnFolderTreeShowChange);
			this.panelExplorer.OnUpload += new FTPClientApp.OnCommandDelegate(this.panelExplorer_OnUpload);
			// 
			// panelLocalTitle
			// 
			this.panelLocalTitle.BackColor = System.Drawing.SystemColors.Control;
			this.panelLocalTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelLocalTitle.Controls.Add(this.labelLocalMachine);
			this.panelLocalTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelLocalTitle.Location = new System.Drawing.Point(0, 0);
			this.panelLocalTitle.Name = "panelLocalTitle";
			this.panelLocalTitle.Size = new System.Drawing.Size(635, 32);
			this.panelLocalTitle.TabIndex = 4;
			this.panelLocalTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLocalTitle_Paint);
			// 
			// labelLocalMachine
			// 
			this.labelLocalMachine.BackColor = System.Drawing.Color.Transparent;
			this.labelLocalMachine.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelLocalMachine.Location = new System.Drawing.Point(8, 3);
			this.labelLocalMachine.Name = "labelLocalMachine";
			this.labelLocalMachine.Size = new System.Drawing.Size(336, 23);
			this.labelLocalMachine.TabIndex = 0;
			this.labelLocalMachine.Text = "Local Machine";
			// 
			// splitterLocalRemote
			// 
			this.splitterLocalRemote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitterLocalRemote.Location = new System.Drawing.Point(635, 0);
			this.splitterLocalRemote.Name = "splitterLocalRemote";
			this.splitterLocalRemote.Size = new System.Drawing.Size(6, 652);
			this.splitterLocalRemote.TabIndex = 3;
			this.splitterLocalRemote.TabStop = false;
			this.splitterLocalRemote.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterLocalRemote_SplitterMoved);
			// 
			// panelRemote
			// 
			this.panelRemote.Controls.Add(this.panelFTPClient);
			this.panelRemote.Controls.Add(this.panelRemoteTitle);
			this.panelRemote.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRemote.Location = new System.Drawing.Point(641, 0);
			this.panelRemote.Name = "panelRemote";
			this.panelRemote.Size = new System.Drawing.Size(615, 652);
			this.panelRemote.TabIndex = 4;
			// 
			// panelFTPClient
			// 
			this.panelFTPClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFTPClient.DownloadDestPath = null;
			this.panelFTPClient.Location = new System.Drawing.Point(0, 32);
			this.panelFTPClient.Name = "panelFTPClient";
			this.panelFTPClient.Size = new System.Drawing.Size(615, 620);
			this.panelFTPClient.TabIndex = 0;
			this.panelFTPClient.View = System.Windows.Forms.View.Details;
			this.panelFTPClient.OnAfterLogin += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnAfterLogin);
			this.panelFTPClient.OnAfterDownload += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnAfterDownload);
			this.panelFTPClient.OnNewFtpClient += new FTPClientApp.OnFTPClientDelegate(this.panelFTPClient_OnNewFtpClient);
			this.panelFTPClient.OnAfterLogout += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnAfterLogout);
			this.panelFTPClient.OnFTPProgressChanged += new Mirilix.Utilities.FTPProgressDelegate(this.panelFTPClient_OnFTPProgressChanged);
			this.panelFTPClient.OnSetLocalFolder += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnSetLocalFolder);
			this.panelFTPClient.OnFTPMessageChanged += new Mirilix.Utilities.FTPMessageDelegate(this.panelFTPClient_OnFTPMessageChanged);
			this.panelFTPClient.OnBeforeDownload += new FTPClientApp.OnCommandDelegate(this.panelFTPClient_OnBeforeDownload);
			// 
			// panelRemoteTitle
			// 
			this.panelRemoteTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelRemoteTitle.Controls.Add(this.labelRemoteFTP);
			this.panelRemoteTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelRemoteTitle.Location = new System.Drawing.Point(0, 0);
			this.panelRemoteTitle.Name = "panelRemoteTitle";
			this.panelRemoteTitle.Size = new System.Drawing.Size(615, 32);
			this.panelRemoteTitle.TabIndex = 0;
			this.panelRemoteTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLocalTitle_Paint);
			// 
			// labelRemoteFTP
			// 
			this.labelRemoteFTP.BackColor = System.Drawing.Color.Transparent;
			this.labelRemoteFTP.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelRemoteFTP.Location = new System.Drawing.Point(8, 3);
			this.labelRemoteFTP.Name = "labelRemoteFTP";
			this.labelRemoteFTP.Size = new System.Drawing.Size(336, 23);
			this.labelRemoteFTP.TabIndex = 1;
			this.labelRemoteFTP.Text = "FTP:";
			// 
			// timerStart
			// 
			this.timerStart.Interval = 250;
			this.timerStart.Tick += new System.EventHandler(this.autoLogGo);
			// 
			// panelSiteInfo
			// 
			this.panelSiteInfo.Controls.Add(this.textBoxSiteLog);
			this.panelSiteInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelSiteInfo.Location = new System.Drawing.Point(0, 657);
			this.panelSiteInfo.Name = "panelSiteInfo";
			this.panelSiteInfo.Size = new System.Drawing.Size(1256, 136);
			this.panelSiteInfo.TabIndex = 5;
			// 
			// textBoxSiteLog
			// 
			this.textBoxSiteLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxSiteLog.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxSiteLog.Location = new System.Drawing.Point(0, 0);
			this.textBoxSiteLog.MaxLength = 32768;
			this.textBoxSiteLog.Multiline = true;
			this.textBoxSiteLog.Name = "textBoxSiteLog";
			this.textBoxSiteLog.ReadOnly = true;
			this.textBoxSiteLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxSiteLog.Size = new System.Drawing.Size(1256, 136);
			this.textBoxSiteLog.TabIndex = 0;
			this.textBoxSiteLog.Text = "";
			this.textBoxSiteLog.WordWrap = false;
			this.textBoxSiteLog.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSiteLog_KeyPress);
			// 
			// splitterBottom
			// 
			this.splitterBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitterBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterBottom.Location = new System.Drawing.Point(0, 652);
			this.splitterBottom.MinExtra = 100;
			this.splitterBottom.Name = "splitterBottom";
			this.splitterBottom.Size = new System.Drawing.Size(1256, 5);
			this.splitterBottom.TabIndex = 6;
			this.splitterBottom.TabStop = false;
			// 
			// FormRalroZo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(1256, 815);
			this.Controls.Add(this.panelRemote);
			this.Controls.Add(this.splitterLocalRemote);
			this.Controls.Add(this.panelLocal);
			this.Controls.Add(this.splitterBottom);
			this.Controls.Add(this.panelSiteInfo);
			this.Controls.Add(this.statusBar);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(320, 200);
			this.Name = "FormRalroZo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RalroZo";
			this.Resize += new System.EventHandler(this.FormRalroZo_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormRalroZo_Closing);
			this.Load += new System.EventHandler(this.FormRalroZo_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
			this.panelLocal.ResumeLayout(false);
			this.panelLocalTitle.ResumeLayout(false);
			this.panelRemote.ResumeLayout(false);
			this.panelRemoteTitle.ResumeLayout(false);
			this.panelSiteInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		} //InitializeComponent

		//---------------------------------
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// Visual styles must be enabled before any control is created.
			Application.EnableVisualStyles();
			// Initialize Iconinator
			Iconinator.InitializeIconinator();

			// The same product codes are given to the registration check, to the serial number
			// lookup and to the form.
			int[] iTestProducts = { 505, 102, 303, 204 };
			RegStein regstein = new RegStein();
			// The form is created and run only when this check returns true; otherwise Main
			// returns without showing a window.
			if (regstein.ShowInProcess(0, false, iTestProducts))
			{
				// The using block disposes the form once Application.Run returns.
				using (FormRalroZo frmMain = new FormRalroZo(regstein.GetSerialNumber(iTestProducts), iTestProducts))
				{
					// Command-line arguments reach the FTP panel before the message loop starts,
					// and therefore before Load enables the connect timer.
					frmMain.ProcessParms(args);
					Application.Run(frmMain);
				}
			}
		} //Main

		//---------------------------------
		private void ProcessParms(string[] pArgs)
		{
			panelFTPClient.ProcessParms(pArgs);
		} //ProcessParms

		//---------------------------------
		private void panelLocalTitle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Both title panels use this handler, so sender decides which panel gets painted.
			try
			{
				Panel p = (Panel)sender;

				Point[] lPoints;
				// The corners run top-left, bottom-left, bottom-right, top-right. The surround
				// colours map to them in that order, so the left corners are PowderBlue,
				// bottom-right is SkyBlue and top-right is SlateBlue, all fading to white at the
				// centre.
				lPoints = new Point[4] { new Point (0       ,0         )	,
										new Point (0       ,p.Height  )	,
										new Point (p.Width,p.Height  ),
										new Point (p.Width,0         ) };

				// A new brush is built and disposed on each paint because the corners depend on
				// the panel's current size.
				using(PathGradientBrush brush = new PathGradientBrush(lPoints))
				{
					int posX = 0, posY = 0;
					brush.CenterColor = Color.White;
					brush.SurroundColors= new Color[] { Color.PowderBlue, Color.PowderBlue, Color.SkyBlue, Color.SlateBlue };

					e.Graphics.FillRectangle(brush, posX, posY, p.Width, p.Height);
				}
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelLocalTitle_Paint", null, er);
			}
		}

		//---------------------------------
		private void splitterLocalRemote_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			try
			{
				// The ratio is recomputed after the user drags the splitter, and both titles are
				// invalidated so their gradients are redrawn at the new widths.
				splitPercentLR = (float)splitterLocalRemote.SplitPosition / (float)this.Width;
				panelLocalTitle.Invalidate();
				panelRemoteTitle.Invalidate();
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.splitterLocalRemote_SplitterMoved", null, er);
			}
		} //splitterLocalRemote_SplitterMoved

		//---------------------------------
		private void FormRalroZo_Resize(object sender, System.EventArgs e)
		{
			try
			{
				// Skipped while minimized so that the minimized window width does not move the
				// split.
				if (this.WindowState != FormWindowState.Minimized)
				{
					// Applies the stored ratio to the new width; for example, a ratio of 0.5 with
					// the form widened to 1600 puts the split at 800.
					splitterLocalRemote.SplitPosition = (int)((float)this.Width * splitPercentLR);
					panelRemoteTitle.Invalidate();
				}
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.FormFTPClient_Resize", null, er);
			}
		} //FormRalroZo_Resize

		//---------------------------------
		private void panelExplorer_OnUpload(string pDirectory, string[] pFiles)
		{
			try
			{
				// Forwards the local explorer's selected files to the FTP panel, with the second
				// argument of UploadFiles set to true.
				panelFTPClient.UploadFiles(pFiles, true);
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelExplorer_OnUpload", null, er);
			}
		}

		//---------------------------------
		private void panelExplorer_OnDownload(string pDirectory, string[] pFiles)
		{
			try
			{
				// Forwards the explorer's file list to the FTP panel for download.
				panelFTPClient.DownloadFiles(pFiles);
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelExplorer_OnDownload", null, er);
			}
		}

		//---------------------------------
		private void panelFTPClient_OnBeforeDownload(string pDirectory, string[] pFiles)
		{
			try
			{
				// Just before a download, the destination is set to the folder currently shown in
				// the local explorer, so files land where the user is looking.
				panelFTPClient.DownloadDestPath = panelExplorer.FolderPath;
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelFTPClient_OnDownload", null, er);
			}
		}

		//---------------------------------
		private void panelFTPClient_OnAfterDownload(string pDirectory, string[] pFiles)
		{
			try
			{
				// Refreshes the explorer so the downloaded files appear in it.
				panelExplorer.RefreshTreeList();
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelFTPClient_OnAfterDownload", null, er);
			}
		} //panelFTPClient_OnAfterDownload

		//---------------------------------
		private void panelFTPClient_OnAfterLogin(string currentfolder, string[] pFiles)
		{
			// The label shows the folder reported by the login event. Connect is disabled and
			// Disconnect enabled, so only the valid action can be chosen.
			labelRemoteFTP.Text = "FTP://" + currentfolder;
			menuItemFileLogin.Enabled = false;
			menuItemFileLogout.Enabled = true;
		} //panelFTPClient_OnAfterLogin

		//---------------------------------		
		private void panelFTPClient_OnAfterLogout(string currentfolder, string[] pFiles)
		{
			// Restores the logged-out state that the designer starts with: a bare "FTP:" label,
			// Connect enabled and Disconnect disabled.
			labelRemoteFTP.Text = "FTP:";
			menuItemFileLogin.Enabled = true;
			menuItemFileLogout.Enabled = false;

			try
			{
				GC.Collect();
				Refresh(); // Ensure a paint is done on Logout.
				// Re-enabling the timer makes autoLogGo call ConnectToServer again about 250 ms
				// after each logout.
				timerStart.Enabled = true;
			} 
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelFTPClient_OnAfterLogout", null, er);
			}
		} //panelFTPClient_OnAfterLogout

		//---------------------------------
		private void menuItemFileExitClick(object sender, System.EventArgs e)
		{
			Close();
		} //menuItemFileExitClick

		//---------------------------------
		private void panelFTPClient_OnSetLocalFolder(string pFolder, string[] pFiles)
		{
			// Lets the FTP panel move the local explorer to a given folder.
			panelExplorer.FolderPath = pFolder;
		}

		//---------------------------------
		private void menuItemFileLogin_Click(object sender, System.EventArgs e)
		{
			panelFTPClient.ConnectToServer();
		} //menuItemFileLogin_Click

		//---------------------------------
		private void menuItemFileLogout_Click(object sender, System.EventArgs e)
		{
			panelFTPClient.Logout();
		} //menuItemFileLogout_Click

		//---------------------------------
		private void autoLogGo(object sender, System.EventArgs e)
		{
			// The timer is stopped first, so each enable produces a single connect attempt instead
			// of one every 250 ms.
			timerStart.Enabled = false;
			panelFTPClient.ConnectToServer();
		} //autoLogGo

		//---------------------------------
		private void FormRalroZo_Load(object sender, System.EventArgs e)
		{
			try
			{
				using RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\FTP");
				// CreateSubKey opens the key or creates it under HKEY_CURRENT_USER, so on a first
				// run every GetValue below falls back to its default.
				if (regKey != null)
				{
					// Flags are stored as the strings "1" or "0", and any other value reads as
					// false. By default everything is shown except the remote attribute columns.
					menuItemViewLocalAddressBar.Checked		= ((string)regKey.GetValue("LocalAddressBar", "1") == "1");
					menuItemViewLocalTreeView.Checked		= ((string)regKey.GetValue("LocalTreeView"  , "1") == "1");
					// The View enum is stored as an integer, where the default "1" is Details. A
					// non-numeric value makes int.Parse throw into the outer catch, which skips
					// the remaining reads and the panel updates.
					panelExplorer.View						= (View)int.Parse((string)regKey.GetValue("LocalView", "1"));

					menuItemViewRemoteAddress.Checked		= ((string)regKey.GetValue("RemoteAddressBar"  , "1") == "1");
					menuItemViewRemoteAttrib.Checked		= ((string)regKey.GetValue("RemoteShowAttrib"  , "0") == "1");
					panelFTPClient.View						= (View)int.Parse((string)regKey.GetValue("RemoteView", "1"));

					menuItemViewSiteLog.Checked				= ((string)regKey.GetValue("WinSiteLog"   , "1") == "1");
					menuItemViewStatusBar.Checked			= ((string)regKey.GetValue("WinStatusBar" , "1") == "1");

					try
					{
						// The expected format is
						// Left:Top:Width:Height:LocalRemoteSplit:BottomSplit, for example
						// "100:50:1270:860:635:136". Any other part count is ignored. A bad number
						// is swallowed by the inner catch, but fields assigned before it stay
						// applied.
						string sInfo = (string)regKey.GetValue("WinSizePos", "");
						string[] sSplit = sInfo.Split(':');
						if (sSplit.Length == 6)
						{
							this.Left = int.Parse(sSplit[0]);
							this.Top = int.Parse(sSplit[1]);
							this.Width = int.Parse(sSplit[2]);
							this.Height = int.Parse(sSplit[3]);
							splitterLocalRemote.SplitPosition = int.Parse(sSplit[4]);
							splitterBottom.SplitPosition = int.Parse(sSplit[5]);
						}
					}
					catch (System.Exception) {}
				}

				// Pushes the menu check states into the panels; with no stored key these are the
				// designer's checked defaults.
				panelExplorer.AddressBarShow(menuItemViewLocalAddressBar.Checked);
				panelExplorer.TreeShow(menuItemViewLocalTreeView.Checked);

				panelFTPClient.AddressBarShow(menuItemViewRemoteAddress.Checked);
				// Remote list columns 4, 5 and 6 are shown or hidden together by the single
				// attributes menu item.
				panelFTPClient.ListViewColumnShow(4, menuItemViewRemoteAttrib.Checked);
				panelFTPClient.ListViewColumnShow(5, menuItemViewRemoteAttrib.Checked);
				panelFTPClient.ListViewColumnShow(6, menuItemViewRemoteAttrib.Checked);

				// The bottom splitter is hidden together with the site log panel so no stray
				// splitter is left visible.
				splitterBottom.Visible	= menuItemViewSiteLog.Checked;
				panelSiteInfo.Visible	= menuItemViewSiteLog.Checked;

				statusBar.Visible		= menuItemViewStatusBar.Checked;
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.FormRalroZo_Load", null, er);
			}

			// Outside the try block, so the automatic connect is still attempted when restoring
			// the settings failed.
			timerStart.Enabled = true;
		} //FormRalroZo_Load

		//---------------------------------
		private void FormRalroZo_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				using RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Pushbutton PDF\\FTP");
				if (regKey != null)
				{
					// Writes the same value names and "1"/"0" formats that Load reads, so the two
					// methods must change together.
					regKey.SetValue("LocalAddressBar"	, menuItemViewLocalAddressBar.Checked		? "1" : "0");
					regKey.SetValue("LocalTreeView"		, menuItemViewLocalTreeView.Checked			? "1" : "0");
					regKey.SetValue("LocalView"			, ((int)panelExplorer.View).ToString());

					regKey.SetValue("RemoteAddressBar"	, menuItemViewRemoteAddress.Checked			? "1" : "0");
					regKey.SetValue("RemoteShowAttrib"	, menuItemViewRemoteAttrib.Checked			? "1" : "0");
					regKey.SetValue("RemoteView"		, ((int)panelFTPClient.View).ToString());

					regKey.SetValue("WinSiteLog"		, menuItemViewSiteLog.Checked				? "1" : "0");
					regKey.SetValue("WinStatusBar"		, menuItemViewStatusBar.Checked				? "1" : "0");

					// Joined in the same six-field order that Load splits on the colon.
					string info = Left.ToString()									+ ":" +
									Top.ToString()									+ ":" +
									Width.ToString()								+ ":" +
									Height.ToString()								+ ":" +
									splitterLocalRemote.SplitPosition.ToString()	+ ":" +
									splitterBottom.SplitPosition.ToString();

					regKey.SetValue("WinSizePos"		, info);
				}

				// Detaches OnFTPCom from the last client so it stops writing into the text box as
				// the form closes.
				if (siteLogMonitored != null)
				{
					siteLogMonitored.OnDataReceived	-= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
					siteLogMonitored.OnMessageReply	-= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
					siteLogMonitored.OnMessageSend	-= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
				}
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.FormRalroZo_Closing", null, er);
			}
		} //FormRalroZo_Closing

		//---------------------------------
		private void textBoxSiteLog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			try
			{
				// Pressing h or H in the read-only site log calls the monitored client's Help; the
				// key is ignored when no client is set.
				if (e.KeyChar == 'h' || e.KeyChar == 'H')
				{
					if (siteLogMonitored != null)
						siteLogMonitored.Help();
				}
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.textBoxSiteLog_KeyPress", null, er);
			}
		}

		//---------------------------------
		private void OnFTPCom(string text)
		{
			try
			{
				textBoxSiteLog.AppendText(text);

				// Once the text passes 30000 characters, the oldest 2000 are dropped; for example,
				// 30050 characters become 28050. This keeps the log bounded during long sessions.
				if (textBoxSiteLog.Text.Length > 30000)
				{
					string txt = textBoxSiteLog.Text.Substring(2000);
					textBoxSiteLog.Clear();
					textBoxSiteLog.AppendText(txt);
				}
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.OnFTPCom", null, er);
			}
		} //OnFTPCom

		//---------------------------------
		private void panelFTPClient_OnNewFtpClient(Mirilix.Utilities.FTPClient ftp, string ip)
		{
			try
			{
				// remove monitoring from the previous object
				if (siteLogMonitored != null)
				{
					// Removing the handlers from the previous client keeps an old connection from
					// writing into the new log. The -= works with a freshly built delegate because
					// delegates for the same target and method compare equal.
					siteLogMonitored.OnDataReceived	-= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
					siteLogMonitored.OnMessageReply	-= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
					siteLogMonitored.OnMessageSend	-= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
				}

				// Each new connection starts with an empty site log.
				textBoxSiteLog.Clear();

				// New site connection stuff
				siteLogMonitored		 = ftp;
				// The same handler is attached to all three events, so received data, server
				// replies and sent commands share one log in arrival order.
				siteLogMonitored.Log	 = log;
				siteLogMonitored.OnDataReceived	+= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
				siteLogMonitored.OnMessageReply	+= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);
				siteLogMonitored.OnMessageSend	+= new Mirilix.Utilities.FTPMessageDelegate(OnFTPCom);

			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.panelFTPClient_OnNewFtpClient", null, er);
			}
		} //panelFTPClient_OnNewFtpClient

		//---------------------------------
		private void menuItemViewLocalAddressBar_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark and then applies the new state to the explorer's address bar.
			menuItemViewLocalAddressBar.Checked = !menuItemViewLocalAddressBar.Checked;
			panelExplorer.AddressBarShow(menuItemViewLocalAddressBar.Checked);
		}

		//---------------------------------
		private void menuItemViewLocalTreeView_Click(object sender, System.EventArgs e)
		{
			menuItemViewLocalTreeView.Checked = !menuItemViewLocalTreeView.Checked;
			panelExplorer.TreeShow(menuItemViewLocalTreeView.Checked);
		}

		//---------------------------------
		private void panelExplorer_OnFolderTreeShowChange(bool pSet)
		{
			// The explorer reports tree visibility changes it makes itself, so only the check mark
			// is synced and TreeShow is not called again.
			menuItemViewLocalTreeView.Checked = pSet;
		} //panelExplorer_OnFolderTreeShowChange

		//---------------------------------
		private void menuItemViewRemoteAddress_Click(object sender, System.EventArgs e)
		{
			menuItemViewRemoteAddress.Checked = !menuItemViewRemoteAddress.Checked;
			panelFTPClient.AddressBarShow(menuItemViewRemoteAddress.Checked);
		} //menuItemViewRemoteAddress_Click

		//---------------------------------
		private void menuItemViewRemoteAttrib_Click(object sender, System.EventArgs e)
		{
			// Flips the check mark and then shows or hides all three attribute columns with it.
			menuItemViewRemoteAttrib.Checked = !menuItemViewRemoteAttrib.Checked;
			panelFTPClient.ListViewColumnShow(4, menuItemViewRemoteAttrib.Checked);
			panelFTPClient.ListViewColumnShow(5, menuItemViewRemoteAttrib.Checked);
			panelFTPClient.ListViewColumnShow(6, menuItemViewRemoteAttrib.Checked);
		}

		//---------------------------------
		private void menuItemViewSiteLog_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Flips the check mark and shows or hides the splitter and the site log panel
				// together.
				menuItemViewSiteLog.Checked = !menuItemViewSiteLog.Checked;
				splitterBottom.Visible		= menuItemViewSiteLog.Checked;
				panelSiteInfo.Visible		= menuItemViewSiteLog.Checked;
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.menuItemSiteLog_Click", null, er);
			}
		}

		//---------------------------------
		private void menuItemViewStatusBar_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Flips the check mark and then shows or hides the status bar.
				menuItemViewStatusBar.Checked = !menuItemViewStatusBar.Checked;
				statusBar.Visible = menuItemViewStatusBar.Checked;
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.menuItemViewStatusBar_Click", null, er);
			}
		} //menuItemViewStatusBar_Click

		//---------------------------------
		private void menuItemViewLogFile_Click(object sender, System.EventArgs e)
		{
			// Hands display of the log file to the log object itself.
			log.Show(null);
		}

		//---------------------------------
		private void panelFTPClient_OnFTPMessageChanged(string pMessage)
		{
			// The message goes both to the spring-sized panel and to its tooltip.
			statusBarPanel2.Text = pMessage;
			statusBarPanel2.ToolTipText = pMessage;
		} //panelFTPClient_OnFTPMessageChanged

		//---------------------------------
		private bool panelFTPClient_OnFTPProgressChanged(long pTotal, long pCurrent)
		{
			// A zero total is treated as no progress, so the comparison and the drawing below
			// work on zero.
			float percentDone = (pTotal != 0) ? (float)pCurrent / (float)pTotal : 0;

			// The comparison is done in truncated whole percents, so the bar repaints at most once
			// per percent; for example, 0.504 and 0.509 both give 50, so the second causes no
			// repaint.
			if ((int)(statusPercent * 100.0) != (int)(percentDone * 100.0))
			{
				statusPercent = percentDone;
				// Refresh repaints at once, which raises DrawItem for the owner-drawn progress
				// panel.
				statusBar.Refresh();
			}

			// Always returns true to the FTP panel.
			return true;
		} //panelFTPClient_OnFTPProgressChanged

		//---------------------------------
		private void statusBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs e)
		{
			// Only the third panel, at index 2, is owner-drawn, so other indexes draw nothing
			// here.
			if (e.Index == 2)
			{
				// The filled width scales with the panel; for example, 0.37 of a 200-pixel panel
				// fills 74 pixels.
				statusNow = (int)(statusPercent * e.Panel.Width);
				
				Rectangle rNow = e.Bounds;
				rNow.Width = statusNow;
				using (SolidBrush brush = new SolidBrush(e.ForeColor))
				using (Region rgNow = new Region(rNow))
					e.Graphics.FillRegion(brush, rgNow);
          
				// No text is drawn at zero. Otherwise the truncated percent is drawn in white at
				// the left edge of the filled area.
				if (statusPercent != 0)
				{
					string s = ((int)(statusPercent * 100.0)).ToString() + "%";

					e.Graphics.DrawString(s, e.Font, Brushes.White, rNow.Left, rNow.Top);
				}
			}
		} //statusBar_DrawItem

		//---------------------------------
		static int GetPrimaryCode()
		{
			// Default of 102 is returned when the key or the PrimaryCode value is missing.
			int iPrimaryCode = 102;

			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Pushbutton PDF", false);
				if (regKey != null)
				{
					// The cast requires an integer registry value; any other type throws and is
					// logged, leaving the default in place.
					iPrimaryCode = (int)regKey.GetValue("PrimaryCode", iPrimaryCode);
					regKey.Close();
				}
			}
			catch (System.Exception er)
			{
				log.Err(null, null, er);
			}

			return iPrimaryCode;
		} //GetPrimaryCode

		//---------------------------------
		private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The same product codes that Main uses for the registration check.
				int[] iTestProducts = { 505, 102, 303, 204 };

				new RegStein();
				// The form's window handle is passed as an int to the About display.
				PushbuttonPub.ShowAbout((int)this.Handle, iTestProducts);
			}

			catch (System.Exception er)
			{
				log.Err("FormRalroZo.menuItemHelpAbout_Click", null, er);
			}
		} //menuItemHelpAbout_Click

		//---------------------------------
		private void menuItemHelpFTPHelp_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens help topic 530 through the shared message box helper, with this form as
				// the owner.
				bbMsgBox.ShowHelp(this, 530); //RalroZo help topic
			}
			catch (System.Exception er)
			{
				log.Err("FormRalroZo.menuItemHelpFTPHelpFile_Click", null, er);
			}
		} //menuItemHelpFTPHelp_Click

	} //class FormRalroZo
} //namespace FTPClientApp
