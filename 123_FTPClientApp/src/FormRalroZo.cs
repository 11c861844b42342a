/*
 * Main window of an FTP client that puts a local file explorer panel and a remote FTP panel side
 * by side, with a site log text box and a status bar showing transfer progress. Main runs the
 * RegStein check, builds the form, hands it the command-line arguments and runs it. The form
 * relays events between the panels: explorer upload and download requests go to the FTP panel, and
 * the FTP panel reports logins, logouts, new client objects, messages and progress back to the
 * form. The current FTPClient's message events feed the site log, and the progress fraction is
 * shared between the progress handler and the owner-drawn status panel. View settings and window
 * geometry are read from the current-user registry on Load and written back on Closing, and a
 * one-shot timer calls ConnectToServer after Load and after each logout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Timers;
using Mirilix.Utilities;
using System.Drawing.Imaging;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Windows;
using Mirilix.Core.Utilities.UI;
using Mirilix.Utilities.GUI;
using System.Drawing.Drawing2D;

using Microsoft.Win32;
using SelviDex;
using Mirilix.Registration;

namespace FTPClientApp
{
	public class FormRalroZo : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared by every handler in the form. It is opened in the constructor before anything
		/// else and is also handed to BBMsgBox and to each new FTPClient.
		/// </summary>
		public static Lager log = new Lager();
		/// <summary>
		/// Created in the constructor and used later by the Help menu to open help topics.
		/// </summary>
		public static BBMsgBox bbMsgBox;

		/// <summary>
		/// Connection most recently reported through OnNewFtpClient; null until the first one
		/// arrives. While set, its three message events are hooked to OnFTPCom.
		/// </summary>
		private FTPClient ftpClient;

		/// <summary>
		/// Splitter position as a fraction of form width, so resizing keeps the proportion. For
		/// example, a split of 300 in a width of 900 gives 0.333, and resizing to 1200 puts the
		/// splitter at 400.
		/// </summary>
		private float splitterLocalRemoteRatio;
		/// <summary>
		/// Last drawn transfer fraction in 0..1, written by the progress handler and read by
		/// statusBar_DrawItem.
		/// </summary>
		private float progress = 0;
		private int colorSize = 0;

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
		private System.Windows.Forms.MenuItem menuItemFileExit;
		private System.Windows.Forms.MenuItem menuItemHelpAbout;
		private System.Windows.Forms.MenuItem menuItemHelpFile;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.StatusBarPanel statusBarPanelLeft;
		private System.Windows.Forms.StatusBarPanel statusBarPanelCenter;
		private System.Windows.Forms.StatusBarPanel statusBarPanelRight;
		private System.Windows.Forms.MenuItem menuItemFTPDisconnect;
		private System.Windows.Forms.MenuItem menuItemFTPConnect;
		private System.Windows.Forms.MenuItem menuItemSep;
		private System.Windows.Forms.MenuItem menuItemLocalFolderTree;
		private System.Windows.Forms.MenuItem menuItemLocalAddressBar;
		/// <summary>
		/// Used as a one-shot: Load and logout enable it, and its Tick disables it before
		/// connecting.
		/// </summary>
		private System.Windows.Forms.Timer timerToggleSitLogBox;
		private System.Windows.Forms.TextBox textBoxSiteLog;
		private Splitter splitterBottom;
		private MenuItem menuItemViewStatusBar;
		private MenuItem menuItemViewSiteLog;
		private MenuItem menuItemViewLocalExplorer;
		private MenuItem menuItemViewFTPExplorer;
		private MenuItem menuItemViewLog;
		private MenuItem menuItemFTPAddressBar;
		private MenuItem menuItemFTPColumnGroup;
		private System.Windows.Forms.Panel panelSiteInfo;
		private MenuItem menuItemViewSP3;
		private PanelFTPClient panelFTPClient;
		private PanelExplorer panelExplorer;
		private MenuItem menuItemSep3;
		private MenuItem menuItemViewSp1;
		private MenuItem menuItemViewSp2;

		private System.ComponentModel.IContainer components;

		#region Initialize
		/// <summary>
		/// The log must be opened before BBMsgBox receives it, and the splitter ratio can only be
		/// taken after InitializeComponent has created the splitter.
		/// </summary>
		public FormRalroZo(string pSerialNumber, int[] pProductCodes)
		{
			Assembly assem = Assembly.GetExecutingAssembly();
			string v = assem.GetName().Version.ToString();
			// The assembly version is added to the log header so each log file records the build
			// that wrote it.
			log.Open("RalroZo.log", BrandManager.SubProductFTP + " :" + v, pSerialNumber);

			bbMsgBox = new BBMsgBox("FTPClientApp.RalroZo", assem, GetHelpFile(), BrandManager.SubProductFTP, log);

			InitializeComponent();

			this.Text = BrandManager.SubProductFTP;
			// Starting ratio from the designer layout; SplitterMoved recomputes it when the user
			// drags.
			splitterLocalRemoteRatio = (float)splitterLocalRemote.SplitPosition / (float)this.Width;
		}
		/// <summary>
		/// Returns an empty string when the key is missing, and null when the key exists but has no
		/// HelpFile value.
		/// </summary>
		private string GetHelpFile()
		{
			string helpFile = "";
			string regPath = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
			RegistryKey reg = Registry.LocalMachine.OpenSubKey(regPath);
			if (reg != null)
			{
				helpFile = (string)reg.GetValue("HelpFile");
				reg.Close();
			}
			return helpFile;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Creates all controls, hooks their events and applies localized resources while layout is
		/// suspended. Both title panels share one Paint handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRalroZo));
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFTPConnect = new System.Windows.Forms.MenuItem();
			this.menuItemFTPDisconnect = new System.Windows.Forms.MenuItem();
			this.menuItemSep = new System.Windows.Forms.MenuItem();
			this.menuItemFileExit = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemViewLocalExplorer = new System.Windows.Forms.MenuItem();
			this.menuItemLocalAddressBar = new System.Windows.Forms.MenuItem();
			this.menuItemLocalFolderTree = new System.Windows.Forms.MenuItem();
			this.menuItemViewFTPExplorer = new System.Windows.Forms.MenuItem();
			this.menuItemFTPAddressBar = new System.Windows.Forms.MenuItem();
			this.menuItemViewSP3 = new System.Windows.Forms.MenuItem();
			this.menuItemFTPColumnGroup = new System.Windows.Forms.MenuItem();
			this.menuItemViewSp1 = new System.Windows.Forms.MenuItem();
			this.menuItemViewSiteLog = new System.Windows.Forms.MenuItem();
			this.menuItemViewStatusBar = new System.Windows.Forms.MenuItem();
			this.menuItemViewSp2 = new System.Windows.Forms.MenuItem();
			this.menuItemViewLog = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.menuItemHelpFile = new System.Windows.Forms.MenuItem();
			this.menuItemSep3 = new System.Windows.Forms.MenuItem();
			this.imageListLocalToolBar = new System.Windows.Forms.ImageList(this.components);
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanelLeft = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanelCenter = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanelRight = new System.Windows.Forms.StatusBarPanel();
			this.panelLocal = new System.Windows.Forms.Panel();
			this.panelExplorer = new PanelExplorer();
			this.panelLocalTitle = new System.Windows.Forms.Panel();
			this.labelLocalMachine = new System.Windows.Forms.Label();
			this.splitterLocalRemote = new System.Windows.Forms.Splitter();
			this.panelRemote = new System.Windows.Forms.Panel();
			this.panelFTPClient = new PanelFTPClient();
			this.panelRemoteTitle = new System.Windows.Forms.Panel();
			this.labelRemoteFTP = new System.Windows.Forms.Label();
			this.timerToggleSitLogBox = new System.Windows.Forms.Timer(this.components);
			this.panelSiteInfo = new System.Windows.Forms.Panel();
			this.textBoxSiteLog = new System.Windows.Forms.TextBox();
			this.splitterBottom = new System.Windows.Forms.Splitter();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelCenter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelRight)).BeginInit();
			this.panelLocal.SuspendLayout();
			this.panelLocalTitle.SuspendLayout();
			this.panelRemote.SuspendLayout();
			this.panelRemoteTitle.SuspendLayout();
			this.panelSiteInfo.SuspendLayout();
			this.SuspendLayout();
			this.menuItemFTPConnect.Click += new System.EventHandler(this.menuItemFTPConnect_Click);
			this.menuItemFTPDisconnect.Click += new System.EventHandler(this.menuItemFTPDisconnect_Click);
			this.menuItemFileExit.Click += new System.EventHandler(this.menuItemQuit_Click);
			this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
			this.menuItemHelpFile.Click += new EventHandler(menuItemHelpFile_Click);
			this.menuItemLocalAddressBar.Click += new System.EventHandler(this.menuItemLocalAddressBar_Click);
			this.menuItemLocalFolderTree.Click += new System.EventHandler(this.menuItemLocalFolderTree_Click);
			this.menuItemFTPAddressBar.Click += new System.EventHandler(this.menuItemFTPAddressBar_Click);
			this.menuItemFTPColumnGroup.Click += new System.EventHandler(this.menuItemFTPColumnGroup_Click);
			this.menuItemViewSiteLog.Click += new EventHandler(menuItemViewSiteLog_Click);
			this.menuItemViewStatusBar.Click += new EventHandler(menuItemViewStatusBar_Click);
			this.menuItemViewLog.Click += new EventHandler(menuItemViewLog_Click);
			this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
			this.panelLocalTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLocalTitle_Paint);
			this.splitterLocalRemote.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterLocalRemote_SplitterMoved);
			this.panelRemoteTitle.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLocalTitle_Paint);
			this.timerToggleSitLogBox.Interval = 250;
			this.timerToggleSitLogBox.Tick += new System.EventHandler(this.timer1_Tick);
			this.textBoxSiteLog.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSiteLog_KeyPress);
			panelFTPClient.OnFTPProgressChanged += new FTPProgressDelegate(panelFTPClient_OnFTPProgressChanged);
			panelFTPClient.OnSetLocalFolder += new OnCommandDelegate(panelExplorer_OnSetNewPath);
			panelFTPClient.OnNewFtpClient += new OnFTPClientDelegate(panelFTPClient_OnNewFtpClient);
			panelFTPClient.OnAfterLogin += new OnCommandDelegate(panelFTPClient_OnAfterLogin);
			panelFTPClient.OnBeforeDownload += new OnCommandDelegate(panelFTPClient_OnBeforeDownload);
			panelFTPClient.OnFTPMessageChanged += new FTPMessageDelegate(panelFTPClient_OnFTPMessageChanged);
			panelFTPClient.OnAfterDownload += new OnCommandDelegate(panelFTPClient_OnAfterDownload);
			panelFTPClient.OnAfterLogout += new OnCommandDelegate(panelFTPClient_OnAfterLogout);
			panelExplorer.OnFolderTreeShowChange += new BoolDelegate(panelExplorer_OnFolderTreeShowChange);
			panelExplorer.OnDownload += new OnCommandDelegate(panelExplorer_OnDownload);
			panelExplorer.OnUpload += new OnCommandDelegate(panelExplorer_OnUpload);
			//
			// mainMenu
			//
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFile,
				this.menuItemView,
				this.menuItemHelp});
			resources.ApplyResources(this.mainMenu, "mainMenu");
			//
			// imageListLocalToolBar
			//
			this.imageListLocalToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLocalToolBar.ImageStream")));
			this.imageListLocalToolBar.TransparentColor = System.Drawing.Color.Lime;
			this.imageListLocalToolBar.Images.SetKeyName(0, "");
			this.imageListLocalToolBar.Images.SetKeyName(1, "");
			this.imageListLocalToolBar.Images.SetKeyName(2, "");
			this.imageListLocalToolBar.Images.SetKeyName(3, "");
			this.imageListLocalToolBar.Images.SetKeyName(4, "");
			this.imageListLocalToolBar.Images.SetKeyName(5, "");
			this.imageListLocalToolBar.Images.SetKeyName(6, "");
			this.imageListLocalToolBar.Images.SetKeyName(7, "");
			//
			// menuItemFile
			//
			resources.ApplyResources(this.menuItemFile, "menuItemFile");
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFTPConnect,
				this.menuItemFTPDisconnect,
				this.menuItemSep,
				this.menuItemFileExit,
			});
			//
			// menuItemFTPConnect
			//
			resources.ApplyResources(this.menuItemFTPConnect, "menuItemFTPConnect");
			this.menuItemFTPConnect.Index = 0;
			//
			// menuItemFTPDisconnect
			//
			resources.ApplyResources(this.menuItemFTPDisconnect, "menuItemFTPDisconnect");
			this.menuItemFTPDisconnect.Index = 1;
			//
			// menuItemSep
			//
			resources.ApplyResources(this.menuItemSep, "menuItemSep");
			this.menuItemSep.Index = 2;
			//
			// menuItemFileExit
			//
			resources.ApplyResources(this.menuItemFileExit, "menuItemFileExit");
			this.menuItemFileExit.Index = 3;
			//
			// menuItemView
			//
			resources.ApplyResources(this.menuItemView, "menuItemView");
			this.menuItemView.Index = 1;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemViewLocalExplorer,
				this.menuItemViewFTPExplorer,
				this.menuItemViewSp1,
				this.menuItemViewSiteLog,
				this.menuItemViewStatusBar,
				this.menuItemViewSp2,
				this.menuItemViewLog});
			//
			// menuItemViewLocalExplorer
			//
			resources.ApplyResources(this.menuItemViewLocalExplorer, "menuItemViewLocalExplorer");
			this.menuItemViewLocalExplorer.Index = 0;
			this.menuItemViewLocalExplorer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemLocalAddressBar,
				this.menuItemLocalFolderTree});
			//
			// menuItemLocalAddressBar
			//
			this.menuItemLocalAddressBar.Checked = true;
			resources.ApplyResources(this.menuItemLocalAddressBar, "menuItemLocalAddressBar");
			this.menuItemLocalAddressBar.Index = 0;
			//
			// menuItemLocalFolderTree
			//
			this.menuItemLocalFolderTree.Checked = true;
			resources.ApplyResources(this.menuItemLocalFolderTree, "menuItemLocalFolderTree");
			this.menuItemLocalFolderTree.Index = 1;
			//
			// menuItemViewFTPExplorer
			//
			resources.ApplyResources(this.menuItemViewFTPExplorer, "menuItemViewFTPExplorer");
			this.menuItemViewFTPExplorer.Index = 1;
			this.menuItemViewFTPExplorer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemFTPAddressBar,
				this.menuItemViewSP3,
				this.menuItemFTPColumnGroup});
			//
			// menuItemFTPAddressBar
			//
			this.menuItemFTPAddressBar.Checked = true;
			resources.ApplyResources(this.menuItemFTPAddressBar, "menuItemFTPAddressBar");
			this.menuItemFTPAddressBar.Index = 0;
			//
			// menuItemViewSP3
			//
			resources.ApplyResources(this.menuItemViewSP3, "menuItemViewSP3");
			this.menuItemViewSP3.Index = 1;
			//
			// menuItemFTPColumnGroup
			//
			this.menuItemFTPColumnGroup.Checked = true;
			resources.ApplyResources(this.menuItemFTPColumnGroup, "menuItemFTPColumnGroup");
			this.menuItemFTPColumnGroup.Index = 2;
			//
			// menuItemViewSp1
			//
			resources.ApplyResources(this.menuItemViewSp1, "menuItemViewSp1");
			this.menuItemViewSp1.Index = 2;
			//
			// menuItemViewSiteLog
			//
			this.menuItemViewSiteLog.Checked = true;
			resources.ApplyResources(this.menuItemViewSiteLog, "menuItemViewSiteLog");
			this.menuItemViewSiteLog.Index = 3;
			//
			// menuItemViewStatusBar
			//
			this.menuItemViewStatusBar.Checked = true;
			resources.ApplyResources(this.menuItemViewStatusBar, "menuItemViewStatusBar");
			this.menuItemViewStatusBar.Index = 4;
			//
			// menuItemViewSp2
			//
			resources.ApplyResources(this.menuItemViewSp2, "menuItemViewSp2");
			this.menuItemViewSp2.Index = 5;
			//
			// menuItemViewLog
			//
			resources.ApplyResources(this.menuItemViewLog, "menuItemViewLog");
			this.menuItemViewLog.Index = 6;
			//
			// menuItemHelp
			//
			resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
			this.menuItemHelp.Index = 2;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemHelpFile,
																						 this.menuItemSep3,
				this.menuItemHelpAbout
			});
			//
			// menuItemHelpAbout
			//
			resources.ApplyResources(this.menuItemHelpAbout, "menuItemHelpAbout");
			this.menuItemHelpAbout.Index = 2;
			this.menuItemHelpFile.Index = 0;
			resources.ApplyResources(this.menuItemHelpFile, "menuItemHelpFTPHelpFile");
			this.menuItemSep3.Index = 1;
			resources.ApplyResources(this.menuItemSep3, "menuItemSep3");
			//
			// statusBar
			//
			this.statusBar.AccessibleDescription = null;
			this.statusBar.AccessibleName = null;
			resources.ApplyResources(this.statusBar, "statusBar");
			this.statusBar.BackgroundImage = null;
			this.statusBar.Font = null;
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.statusBarPanelLeft,
				this.statusBarPanelCenter,
				this.statusBarPanelRight});
			this.statusBar.ShowPanels = true;
			//
			// statusBarPanelLeft
			//
			resources.ApplyResources(this.statusBarPanelLeft, "statusBarPanelLeft");
			this.statusBarPanelLeft.Icon = null;
			//
			// statusBarPanelCenter
			//
			resources.ApplyResources(this.statusBarPanelCenter, "statusBarPanelCenter");
			this.statusBarPanelCenter.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanelCenter.Icon = null;
			//
			// statusBarPanelRight
			//
			resources.ApplyResources(this.statusBarPanelRight, "statusBarPanelRight");
			this.statusBarPanelRight.Icon = null;
			this.statusBarPanelRight.Style = StatusBarPanelStyle.OwnerDraw;
			//
			// panelLocal
			//
			this.panelLocal.AccessibleDescription = null;
			this.panelLocal.AccessibleName = null;
			resources.ApplyResources(this.panelLocal, "panelLocal");
			this.panelLocal.BackgroundImage = null;
			this.panelLocal.Controls.Add(this.panelExplorer);
			this.panelLocal.Controls.Add(this.panelLocalTitle);
			this.panelLocal.Font = null;
			this.panelLocal.Name = "panelLocal";
			//
			// panelExplorer
			//
			this.panelExplorer.AccessibleDescription = null;
			this.panelExplorer.AccessibleName = null;
			resources.ApplyResources(this.panelExplorer, "panelExplorer");
			this.panelExplorer.BackgroundImage = null;
			this.panelExplorer.FolderPath = "";
			this.panelExplorer.Font = null;
			this.panelExplorer.Name = "panelExplorer";
			this.panelExplorer.View = System.Windows.Forms.View.Details;
			//
			// panelLocalTitle
			//
			this.panelLocalTitle.AccessibleDescription = null;
			this.panelLocalTitle.AccessibleName = null;
			resources.ApplyResources(this.panelLocalTitle, "panelLocalTitle");
			this.panelLocalTitle.BackColor = System.Drawing.SystemColors.Control;
			this.panelLocalTitle.BackgroundImage = null;
			this.panelLocalTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelLocalTitle.Controls.Add(this.labelLocalMachine);
			this.panelLocalTitle.Font = null;
			this.panelLocalTitle.Name = "panelLocalTitle";
			//
			// labelLocalMachine
			//
			this.labelLocalMachine.AccessibleDescription = null;
			this.labelLocalMachine.AccessibleName = null;
			resources.ApplyResources(this.labelLocalMachine, "labelLocalMachine");
			this.labelLocalMachine.BackColor = System.Drawing.Color.Transparent;
			this.labelLocalMachine.Name = "labelLocalMachine";
			//
			// splitterLocalRemote
			//
			this.splitterLocalRemote.AccessibleDescription = null;
			this.splitterLocalRemote.AccessibleName = null;
			resources.ApplyResources(this.splitterLocalRemote, "splitterLocalRemote");
			this.splitterLocalRemote.BackgroundImage = null;
			this.splitterLocalRemote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitterLocalRemote.Font = null;
			this.splitterLocalRemote.Name = "splitterLocalRemote";
			this.splitterLocalRemote.TabStop = false;
			//
			// panelRemote
			//
			this.panelRemote.AccessibleDescription = null;
			this.panelRemote.AccessibleName = null;
			resources.ApplyResources(this.panelRemote, "panelRemote");
			this.panelRemote.BackgroundImage = null;
			this.panelRemote.Controls.Add(this.panelFTPClient);
			this.panelRemote.Controls.Add(this.panelRemoteTitle);
			this.panelRemote.Font = null;
			this.panelRemote.Name = "panelRemote";
			//
			// panelFTPClient
			//
			this.panelFTPClient.AccessibleDescription = null;
			this.panelFTPClient.AccessibleName = null;
			resources.ApplyResources(this.panelFTPClient, "panelFTPClient");
			this.panelFTPClient.BackgroundImage = null;
			this.panelFTPClient.DownloadDestPath = null;
			this.panelFTPClient.Font = null;
			this.panelFTPClient.Name = "panelFTPClient";
			this.panelFTPClient.View = System.Windows.Forms.View.Details;
			//
			// panelRemoteTitle
			//
			this.panelRemoteTitle.AccessibleDescription = null;
			this.panelRemoteTitle.AccessibleName = null;
			resources.ApplyResources(this.panelRemoteTitle, "panelRemoteTitle");
			this.panelRemoteTitle.BackgroundImage = null;
			this.panelRemoteTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelRemoteTitle.Controls.Add(this.labelRemoteFTP);
			this.panelRemoteTitle.Font = null;
			this.panelRemoteTitle.Name = "panelRemoteTitle";
			//
			// labelRemoteFTP
			//
			this.labelRemoteFTP.AccessibleDescription = null;
			this.labelRemoteFTP.AccessibleName = null;
			resources.ApplyResources(this.labelRemoteFTP, "labelRemoteFTP");
			this.labelRemoteFTP.BackColor = System.Drawing.Color.Transparent;
			this.labelRemoteFTP.Name = "labelRemoteFTP";
			//
			// panelSiteInfo
			//
			this.panelSiteInfo.AccessibleDescription = null;
			this.panelSiteInfo.AccessibleName = null;
			resources.ApplyResources(this.panelSiteInfo, "panelSiteInfo");
			this.panelSiteInfo.BackgroundImage = null;
			this.panelSiteInfo.Controls.Add(this.textBoxSiteLog);
			this.panelSiteInfo.Font = null;
			this.panelSiteInfo.Name = "panelSiteInfo";
			//
			// textBoxSiteLog
			//
			this.textBoxSiteLog.AccessibleDescription = null;
			this.textBoxSiteLog.AccessibleName = null;
			resources.ApplyResources(this.textBoxSiteLog, "textBoxSiteLog");
			this.textBoxSiteLog.BackgroundImage = null;
			this.textBoxSiteLog.Name = "textBoxSiteLog";
			this.textBoxSiteLog.ReadOnly = true;
			//
			// splitterBottom
			//
			this.splitterBottom.AccessibleDescription = null;
			this.splitterBottom.AccessibleName = null;
			resources.ApplyResources(this.splitterBottom, "splitterBottom");
			this.splitterBottom.BackgroundImage = null;
			this.splitterBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitterBottom.Font = null;
			this.splitterBottom.Name = "splitterBottom";
			this.splitterBottom.TabStop = false;
			//
			// FormRalroZo
			//
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.panelRemote);
			this.Controls.Add(this.splitterLocalRemote);
			this.Controls.Add(this.panelLocal);
			this.Controls.Add(this.splitterBottom);
			this.Controls.Add(this.panelSiteInfo);
			this.Controls.Add(this.statusBar);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Menu = this.mainMenu;
			this.Name = "FormRalroZo";
			this.Resize += new System.EventHandler(this.FormFTPClient_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormRalroZo_Closing);
			this.Load += new System.EventHandler(this.FormRalroZo_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelCenter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanelRight)).EndInit();
			this.panelLocal.ResumeLayout(false);
			this.panelLocalTitle.ResumeLayout(false);
			this.panelRemote.ResumeLayout(false);
			this.panelRemoteTitle.ResumeLayout(false);
			this.panelSiteInfo.ResumeLayout(false);
			this.panelSiteInfo.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		#region Main & Processing
		/// <summary>
		/// WinForms and the shell controls need a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Must run before any control is created so that the controls pick up visual styles.
			Application.EnableVisualStyles();
			Mirilix.Utilities.Windows.Iconinator.InitializeIconinator();

			int[] pc = new int[] {505, 204, 370, 400};
			RegStein regStein = new RegStein();
			// The form is only built when ShowInProcess returns true; otherwise Main returns and
			// no window appears.
			if (regStein.ShowInProcess(IntPtr.Zero, false, pc, false))
			{
				using (FormRalroZo form = new FormRalroZo(regStein.GetSerialNumber(pc), pc))
				{
					// Arguments are passed to the FTP panel before Run, so before Load fires and
					// the timer starts.
					form.ProcessParms(args);
					Application.Run(form);
				}
			}
		}
		private void ProcessParms(string[] args)
		{
			panelFTPClient.ProcessParms(args);
		}
		#endregion

		#region GUI Events
		/// <summary>
		/// Paints both title panels, using sender to pick the one being painted. Surround colors
		/// follow the four points in order: top-left and bottom-left PowderBlue, bottom-right
		/// SkyBlue, top-right SlateBlue, fading to white at the center. Errors are logged rather
		/// than thrown out of painting.
		/// </summary>
		private void panelLocalTitle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				Panel p = (Panel)sender;

				//	Create points that define polygon.
				Point[] curvePoints = {
						new Point(0, 0),
						new Point(0, p.Height),
						new Point(p.Width, p.Height),
						new Point(p.Width, 0)};
				//	Create gradient brush.
				using (PathGradientBrush pgBrush = new PathGradientBrush(curvePoints))
				{
					// Set the color at the center of the path to white
					pgBrush.CenterColor = Color.White;

					// Set the color along the entire boundary
					// of the path to be primary theme color
					pgBrush.SurroundColors = new Color[] {
							Color.PowderBlue,
							Color.PowderBlue,
							Color.SkyBlue,
							Color.SlateBlue
						};

					//	Draw polygon (curvePoints) to screen.
					int x = 0, y = 0;
					e.Graphics.FillRectangle(pgBrush, x, y, p.Width, p.Height);
				}
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelLocalTitle_Paint", null, ex);
			}
		}
		/// <summary>
		/// The ratio is kept up to date for later resizes. Both titles are repainted because the
		/// gradient stretches to each panel's new width.
		/// </summary>
		private void splitterLocalRemote_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			try
			{
				splitterLocalRemoteRatio = (float)splitterLocalRemote.SplitPosition / (float)this.Width;
				panelLocalTitle.Invalidate();
				panelRemoteTitle.Invalidate();
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.splitterLocalRemote_SplitterMoved", null, ex);
			}
		}
		/// <summary>
		/// Minimized windows are skipped so that the minimized size never moves the splitter. The
		/// stored ratio is reapplied on restore.
		/// </summary>
		private void FormFTPClient_Resize(object sender, System.EventArgs e)
		{
			try
			{
				if (this.WindowState != FormWindowState.Minimized)
				{
					splitterLocalRemote.SplitPosition = (int)(this.Width * splitterLocalRemoteRatio);
					panelRemoteTitle.Invalidate();
				}
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.FormFTPClient_Resize", null, ex);
			}
		}
		#endregion

		#region Toolbar
		/// <summary>
		/// The explorer's selected local files are passed to the FTP panel for upload.
		/// </summary>
		private void panelExplorer_OnUpload(string panelID, string[] fileList)
		{
			try
			{
				panelFTPClient.UploadFiles(fileList, true);
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelExplorer_OnUpload", null, ex);
			}
		}
		private void panelExplorer_OnDownload(string panelID, string[] fileList)
		{
			try
			{
				panelFTPClient.DownloadFiles(fileList);
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelExplorer_OnDownload", null, ex);
			}
		}
		/// <summary>
		/// Raised by the FTP panel just before a download, so files land in the folder the local
		/// explorer is showing.
		/// </summary>
		private void panelFTPClient_OnBeforeDownload(string panelID, string[] fileList)
		{
			try
			{
				panelFTPClient.DownloadDestPath = panelExplorer.FolderPath;
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnDownload", null, ex);
			}
		}
		/// <summary>
		/// Refreshes the explorer so newly downloaded files appear.
		/// </summary>
		private void panelFTPClient_OnAfterDownload(string panelID, string[] fileList)
		{
			try
			{
				panelExplorer.RefreshTreeList();
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnAfterDownload", null, ex);
			}
		}
		/// <summary>
		/// Controls[0] is labelRemoteFTP, the only child of the title panel. The handler has no try
		/// block, so errors reach the panel that raised the event.
		/// </summary>
		private void panelFTPClient_OnAfterLogin(string panelID, string[] args)
		{
			panelRemoteTitle.Controls[0].Text = "FTP://" + panelID;
			menuItemFTPConnect.Enabled = false;
			menuItemFTPDisconnect.Enabled = true;
		}
		/// <summary>
		/// Resets the title and menus to the disconnected state. Starting the timer makes
		/// ConnectToServer run again about 250 ms later.
		/// </summary>
		private void panelFTPClient_OnAfterLogout(string panelID, string[] args)
		{
			panelRemoteTitle.Controls[0].Text = "FTP:";
			menuItemFTPConnect.Enabled = true;
			menuItemFTPDisconnect.Enabled = false;

			try
			{
				GC.Collect();

				this.Refresh();
				timerToggleSitLogBox.Enabled = true;
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnAfterLogout", null, ex);
			}
		}
		#endregion

		#region Menu
		/// <summary>
		/// Close raises Closing, which saves the settings.
		/// </summary>
		private void menuItemQuit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Lets the FTP panel move the local explorer to a given folder.
		/// </summary>
		private void panelExplorer_OnSetNewPath(string pPath, string[] args)
		{
			panelExplorer.FolderPath = pPath;
		}
		private void menuItemFTPConnect_Click(object sender, System.EventArgs e)
		{
			panelFTPClient.ConnectToServer();
		}
		private void menuItemFTPDisconnect_Click(object sender, System.EventArgs e)
		{
			panelFTPClient.Logout();
		}
		/// <summary>
		/// The timer is disabled first so the tick fires only once per enabling. A WinForms timer
		/// runs this on the UI thread.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			timerToggleSitLogBox.Enabled = false;
			panelFTPClient.ConnectToServer();
		}
		/// <summary>
		/// Reads the settings stored by Closing, all as strings. Defaults are "1" except
		/// RemoteShowAttrib, which defaults to "0". CreateSubKey creates the key on first run, so
		/// defaults apply. The timer is started even if reading fails.
		/// </summary>
		private void FormRalroZo_Load(object sender, EventArgs e)
		{
			try
			{
				using RegistryKey hkcu = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\FTP");

				if (hkcu != null)
				{
					this.menuItemLocalAddressBar.Checked = ((string)hkcu.GetValue("LocalAddressBar", "1") == "1");
					this.menuItemLocalFolderTree.Checked = ((string)hkcu.GetValue("LocalTreeView", "1") == "1");
					// "1" is View.Details. A non-numeric value throws to the outer catch, which
					// skips the remaining settings and the panel updates below.
					panelExplorer.View = (View)Int32.Parse((string)hkcu.GetValue("LocalView", "1"));
					this.menuItemFTPAddressBar.Checked = ((string)hkcu.GetValue("RemoteAddressBar", "1") == "1");
					this.menuItemFTPColumnGroup.Checked = ((string)hkcu.GetValue("RemoteShowAttrib", "0") == "1");
					panelFTPClient.View = (View)Int32.Parse((string)hkcu.GetValue("RemoteView", "1"));
					this.menuItemViewSiteLog.Checked = ((string)hkcu.GetValue("WinSiteLog", "1") == "1");
					this.menuItemViewStatusBar.Checked = ((string)hkcu.GetValue("WinStatusBar", "1") == "1");

					try
					{
						// Format is Left:Top:Width:Height:split:bottomSplit, e.g.
						// "100:50:900:600:300:120". Any field count other than six is ignored. A
						// bad number stops parsing, but fields already applied stay in effect.
						string tempStr = (string)hkcu.GetValue("WinSizePos", "");
						string[] loadstr = tempStr.Split(new char[] {':'});
						if (loadstr.Length == 6)
						{
							this.Left = int.Parse(loadstr[0]);
							this.Top = int.Parse(loadstr[1]);
							this.Width = int.Parse(loadstr[2]);
							this.Height = int.Parse(loadstr[3]);
							splitterLocalRemote.SplitPosition = int.Parse(loadstr[4]);
							splitterBottom.SplitPosition = int.Parse(loadstr[5]);
						}
					}
					catch (Exception)
					{
					}
				}

				// Pushes the menu check states into the panels so menu and panels agree from the
				// start.
				panelExplorer.AddressBarShow(this.menuItemLocalAddressBar.Checked);
				panelExplorer.TreeShow(this.menuItemLocalFolderTree.Checked);

				panelFTPClient.AddressBarShow(this.menuItemFTPAddressBar.Checked);
				// One menu item controls all three attribute columns.
				panelFTPClient.ListViewColumnShow((int)PanelFTPClient.Columns.REMOTE_USER, this.menuItemFTPColumnGroup.Checked);
				panelFTPClient.ListViewColumnShow((int)PanelFTPClient.Columns.REMOTE_GID, this.menuItemFTPColumnGroup.Checked);
				panelFTPClient.ListViewColumnShow((int)PanelFTPClient.Columns.REMOTE_PERM, this.menuItemFTPColumnGroup.Checked);

				splitterBottom.Visible = this.menuItemViewSiteLog.Checked;
				panelSiteInfo.Visible = this.menuItemViewSiteLog.Checked;
				statusBar.Visible = this.menuItemViewStatusBar.Checked;
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.FormRalroZo_Load", null, ex);
			}

			timerToggleSitLogBox.Enabled = true;
		}
		/// <summary>
		/// Writes the same keys, in the same string formats, that Load reads. It never sets
		/// e.Cancel, so closing always proceeds.
		/// </summary>
		private void FormRalroZo_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				using RegistryKey hkcu = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\FTP");
				if (hkcu != null)
				{
					hkcu.SetValue("LocalAddressBar", this.menuItemLocalAddressBar.Checked ? "1" : "0");
					hkcu.SetValue("LocalTreeView", this.menuItemLocalFolderTree.Checked ? "1" : "0");
					hkcu.SetValue("LocalView", ((int)panelExplorer.View).ToString());
					hkcu.SetValue("RemoteAddressBar", this.menuItemFTPAddressBar.Checked ? "1" : "0");
					hkcu.SetValue("RemoteShowAttrib", this.menuItemFTPColumnGroup.Checked ? "1" : "0");
					hkcu.SetValue("RemoteView", ((int)panelFTPClient.View).ToString());
					hkcu.SetValue("WinSiteLog", this.menuItemViewSiteLog.Checked ? "1" : "0");
					hkcu.SetValue("WinStatusBar", this.menuItemViewStatusBar.Checked ? "1" : "0");

					string tempStr = Left.ToString() + ":" +
						Top.ToString() + ":" +
						Width.ToString() + ":" +
						Height.ToString() + ":" +
						splitterLocalRemote.SplitPosition.ToString() + ":" +
						splitterBottom.SplitPosition.ToString();
					hkcu.SetValue("WinSizePos", tempStr);
				}
				// Unhooks the current client so it stops calling OnFTPCom on this closing form.
				if (ftpClient != null)
				{
					ftpClient.OnDataReceived -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageReply -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageSend -= new FTPMessageDelegate(OnFTPCom);
				}
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.FormRalroZo_Closing", null, ex);
			}
		}
		#endregion

		#region Site Log
		/// <summary>
		/// Pressing h or H in the read-only log asks the current client for Help. Without a
		/// connection the key does nothing.
		/// </summary>
		private void textBoxSiteLog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == 'h' || e.KeyChar == 'H')
				{
					if (ftpClient != null)
						ftpClient.Help();
				}
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.textBoxSiteLog_KeyPress", null, ex);
			}
		}
		/// <summary>
		/// Appends every line sent or received to the site log. Once the text passes 30000
		/// characters, the first 2000 are dropped; for example, 30050 characters shrink to 28050.
		/// </summary>
		private void OnFTPCom(string Info)
		{
			try
			{
				textBoxSiteLog.AppendText(Info);

				int lenMax = 30000;
				if (textBoxSiteLog.Text.Length > lenMax)
				{
					string TruncTxt = textBoxSiteLog.Text.Substring(2000);
					textBoxSiteLog.Clear();
					textBoxSiteLog.AppendText(TruncTxt);
				}
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.OnFTPCom", null, ex);
			}
		}
		#endregion

		#region Callbacks
		/// <summary>
		/// Unhooks the old client before switching, so only one client writes to the log. The log
		/// is cleared for each new connection.
		/// </summary>
		private void panelFTPClient_OnNewFtpClient(FTPClient ftp, string m)
		{
			try
			{
				if (ftpClient != null)
				{
					ftpClient.OnDataReceived -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageReply -= new FTPMessageDelegate(OnFTPCom);
					ftpClient.OnMessageSend -= new FTPMessageDelegate(OnFTPCom);
				}

				textBoxSiteLog.Clear();

				ftpClient = ftp;
				// The client writes to the form's shared log.
				ftpClient.Log = log;
				ftpClient.OnDataReceived += new FTPMessageDelegate(OnFTPCom);
				ftpClient.OnMessageReply += new FTPMessageDelegate(OnFTPCom);
				ftpClient.OnMessageSend += new FTPMessageDelegate(OnFTPCom);
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.panelFTPClient_OnNewFtpClient", null, ex);
			}
		}
		#endregion

		#region View Menu
		/// <summary>
		/// Each View toggle flips its check mark and then applies the new state to its panel.
		/// </summary>
		private void menuItemLocalAddressBar_Click(object sender, System.EventArgs e)
		{
			this.menuItemLocalAddressBar.Checked = !this.menuItemLocalAddressBar.Checked;
			panelExplorer.AddressBarShow(this.menuItemLocalAddressBar.Checked);
		}
		private void menuItemLocalFolderTree_Click(object sender, System.EventArgs e)
		{
			this.menuItemLocalFolderTree.Checked = !this.menuItemLocalFolderTree.Checked;
			panelExplorer.TreeShow(this.menuItemLocalFolderTree.Checked);
		}
		/// <summary>
		/// Keeps the menu in step when the explorer changes tree visibility itself. It only sets
		/// the check mark, so TreeShow is not called back.
		/// </summary>
		private void panelExplorer_OnFolderTreeShowChange(bool pChecked)
		{
			this.menuItemLocalFolderTree.Checked = pChecked;
		}

		private void menuItemFTPAddressBar_Click(object sender, System.EventArgs e)
		{
			this.menuItemFTPAddressBar.Checked = !this.menuItemFTPAddressBar.Checked;
			panelFTPClient.AddressBarShow(this.menuItemFTPAddressBar.Checked);
		}
		/// <summary>
		/// Shows or hides the user, group and permission columns together.
		/// </summary>
		private void menuItemFTPColumnGroup_Click(object sender, System.EventArgs e)
		{
			this.menuItemFTPColumnGroup.Checked = !this.menuItemFTPColumnGroup.Checked;
			panelFTPClient.ListViewColumnShow((int)PanelFTPClient.Columns.REMOTE_USER, this.menuItemFTPColumnGroup.Checked);
			panelFTPClient.ListViewColumnShow((int)PanelFTPClient.Columns.REMOTE_GID, this.menuItemFTPColumnGroup.Checked);
			panelFTPClient.ListViewColumnShow((int)PanelFTPClient.Columns.REMOTE_PERM, this.menuItemFTPColumnGroup.Checked);
		}
		private void menuItemViewSiteLog_Click(object sender, EventArgs e)
		{
			try
			{
				this.menuItemViewSiteLog.Checked = !this.menuItemViewSiteLog.Checked;
				splitterBottom.Visible = this.menuItemViewSiteLog.Checked;
				panelSiteInfo.Visible = this.menuItemViewSiteLog.Checked;
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.menuItemSiteLog_Click", null, ex);
			}
		}
		void menuItemViewStatusBar_Click(object sender, EventArgs e)
		{
			try
			{
				this.menuItemViewStatusBar.Checked = !this.menuItemViewStatusBar.Checked;
				statusBar.Visible = this.menuItemViewStatusBar.Checked;
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.menuItemViewStatusBar_Click", null, ex);
			}
		}
		void menuItemViewLog_Click(object sender, EventArgs e)
		{
			log.Show(null);
		}
		#endregion

		#region Status Bar
		/// <summary>
		/// The center panel springs to fill free space; the tooltip carries the full text when it
		/// is cut off.
		/// </summary>
		public void panelFTPClient_OnFTPMessageChanged(string info)
		{
			statusBarPanelCenter.Text = info;
			statusBarPanelCenter.ToolTipText = info;
		}
		private bool panelFTPClient_OnFTPProgressChanged(long total, long transfered)
		{
			// Fraction in 0..1; the bar is repainted only when the whole percent changes, e.g. 512
			// of 2048 bytes gives 0.25 and one repaint at 25%. A total of zero counts as no
			// progress. Always returns true.
			float prog = (total != 0) ? (float)transfered / (float)total : 0;
			if ((int)(this.progress * 100) != (int)(prog * 100))
			{
				this.progress = prog;
				// Refresh repaints at once, which runs statusBar_DrawItem with the new fraction.
				statusBar.Refresh();
			}
			return true;
		}
		/// <summary>
		/// Draws only the owner-drawn right panel at index 2. For example, progress 0.4 on a
		/// 150-pixel panel fills 60 pixels and writes "40%" in white at its left edge. At zero no
		/// label is drawn.
		/// </summary>
		private void statusBar_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			if (sbdevent.Index == 2)
			{
				this.colorSize = (int)(this.progress * sbdevent.Panel.Width);

				Rectangle r = sbdevent.Bounds;
				r.Width = this.colorSize;
				using (SolidBrush b = new SolidBrush(sbdevent.ForeColor))
				using (Region rg = new Region(r))
					sbdevent.Graphics.FillRegion(b, rg);
				if (this.progress != 0)
				{
					string s = ((int)(this.progress * 100)).ToString() + "%";
					sbdevent.Graphics.DrawString(s, sbdevent.Font, Brushes.White, r.Left, r.Top);
				}
			}
		}
		#endregion

		#region Reg Functions
		/// <summary>
		/// Returns 505 when the key or value is missing, or when the value is not an int, in which
		/// case the cast throws, the error is logged and the default is kept.
		/// </summary>
		private static int GetPrimaryCode()
		{
			int PrimaryCode = 505;
			try
			{
				RegistryKey hkcu = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF", false);
				if (hkcu != null)
				{
					PrimaryCode = (int)hkcu.GetValue("PrimaryCode", PrimaryCode);
					hkcu.Close();
				}
			}
			catch (Exception ex)
			{
				FormRalroZo.log.Err(null, null, ex);
			}

			return PrimaryCode;
		}
		#endregion

		#region Hepler Functions
		private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
		{
			try
			{
				int[] pc = new int[] {505, 204};
				RegStein regStein = new RegStein();
				// Opens the About box as a child of this window.
				PushbuttonPub.ShowAbout(this.Handle, new GUITapAboutInfo());
			}
			catch (Exception ex)
			{
				FormRalroZo.log.Err("FormRalroZo.menuItemHelpAbout_Click", null, ex);
			}
		}
		private void menuItemHelpFile_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens help topic 530 through bbMsgBox, which holds the file found by
				// GetHelpFile.
				bbMsgBox.ShowHelp(this, 530);
			}
			catch (Exception ex)
			{
				log.Err("FormRalroZo.menuItemHelpFTPHelpFile_Click", null, ex);
			}
		}
		#endregion
	}
}
