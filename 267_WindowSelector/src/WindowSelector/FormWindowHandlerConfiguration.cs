/*
 * Edits a window-handler configuration made of programs, their macros and each macro's actions,
 * where every action names a chain of windows to act on. The form's Load handler reads the
 * configuration, LoadTreeView puts programs and macros into the left tree, selecting a macro lists
 * its actions, and selecting an action fills the property controls and the window tree. The
 * property controls write straight back into the selected action object, so there is no separate
 * apply step. The toolbar capture runs in three steps: the desktop capture, the WindowSelectorForm
 * and then Form3; after that DoneGettingRecoveryOptions files the new action under a found or new
 * program and macro. Tree nodes and list items keep their configuration objects in Tag, so the
 * tree, the list and config must always be changed together.
 */
namespace WindowSelector {

	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using System.Text.RegularExpressions;

	using Mirilix.Hydra.Job.WindowHandler;
	using Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses;

	public class FormWindowHandlerConfiguration : System.Windows.Forms.Form {
		private System.Windows.Forms.ImageList imageListToolBarImages;
		private System.Windows.Forms.ToolBar toolBarTop;
		private System.Windows.Forms.ToolBarButton toolBarButtonTakeSelection;
		private System.Windows.Forms.PictureBox pictureBoxScreenShot;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.TextBox textBoxClass;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelClass;
		private System.Windows.Forms.GroupBox groupBoxMacroProperties;
		private System.Windows.Forms.Panel panelScreenShot;
		private System.Windows.Forms.Label labelTextToSend;
		private System.Windows.Forms.TextBox textBoxTextToSend;
		private System.Windows.Forms.Label labelActionType;
		private System.Windows.Forms.ComboBox comboBoxActionType;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemFileNew;
		private System.Windows.Forms.MenuItem menuItemFileExport;
		private System.Windows.Forms.MenuItem menuItemFileOpen;
		private System.Windows.Forms.MenuItem menuItemFileSave;
		private System.Windows.Forms.MenuItem menuItemFileSaveAs;
		private System.Windows.Forms.MenuItem menuItemFileExit;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuItemHelpContents;
		private System.Windows.Forms.Panel panelMainFormHolder;
		private System.Windows.Forms.GroupBox groupBoxApplications;
		private System.Windows.Forms.ToolTip toolTipScreenShot;
		private System.Windows.Forms.TreeView treeViewApplicationMacro;
		private System.Windows.Forms.ListView listViewActions;
		private System.Windows.Forms.NumericUpDown numericUpDownRepeatCount;
		private System.Windows.Forms.Label labelRepeatCount;
		private System.Windows.Forms.ContextMenu cntxtMnuTreeView;
		private System.Windows.Forms.ContextMenu contextMenuListView;
		private System.Windows.Forms.MenuItem menuItemTreeViewDelete;
		private System.Windows.Forms.MenuItem menuItemListViewDelete;
		private System.Windows.Forms.MenuItem menuItemListViewAdd;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created anew for each capture and read again after it closes: DoneGettingRecoveryOptions
		/// takes ResultWindow, ResultWindows and Capture from it, so it must not be replaced
		/// between the two Closed callbacks.
		/// </summary>
		private WindowSelectorForm formCaptureWindowScreen;
		private System.Windows.Forms.TreeView treeViewWindows;
		private System.Windows.Forms.Panel panelMacroProperties;
		private System.Windows.Forms.Panel panelApplicationAction;
		private System.Windows.Forms.MenuItem menuItemTreeViewEditClass;
		private System.Windows.Forms.MenuItem menuItemTreeViewEditText;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.Splitter splitter;
		private System.Windows.Forms.GroupBox groupBoxActions;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.TabPage tabPageScreenShot;
		private System.Windows.Forms.TabPage tabPageTreeView;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.Label labelNoImage;
		/// <summary>
		/// Replaced in formCaptureWindowScreen_Closed for each capture that selects a window;
		/// DoneGettingRecoveryOptions reads its DialogResult and entered values.
		/// </summary>
		private Form3 waitForWindowForm = new Form3();
		private System.Windows.Forms.Label labelNotes;
		private System.Windows.Forms.TextBox textBoxNotes;
		private System.Windows.Forms.ContextMenu contextMenuTreeView;
		/// <summary>
		/// Null until the Load handler runs; menu Open swaps in a whole new object, and every
		/// handler below assumes it is set.
		/// </summary>
		private WindowHandlerConfig.HandlerConfig config;
		/// <summary>
		/// Group 2 captures the digits of a numeric entity such as "&amp;#13;", and group 3
		/// captures "amp" in "&amp;amp;"; RegexReplace depends on these group numbers.
		/// </summary>
		private static System.Text.RegularExpressions.Regex rexURLLookFor = new Regex(@"&(#([0-9]+)|(amp));",RegexOptions.Compiled);
		private static System.Text.RegularExpressions.MatchEvaluator regexMatchEvaluatorReplace = new MatchEvaluator(RegexReplace);
		/// <summary>
		/// Null until a file is opened or saved with Save; while null, Save falls back to the
		/// default configuration file name.
		/// </summary>
		private string currentFileName;

		/// <summary>
		/// The combo box is filled with the ActionType names, so any item picked can be turned back
		/// into the enum by Enum.Parse in comboBoxActionType_SelectedIndexChanged.
		/// </summary>
		public FormWindowHandlerConfiguration() {
			InitializeComponent();
			string[] buildAcceptedProgramNames = Enum.GetNames(typeof(ActionType));
			foreach(string currentName in buildAcceptedProgramNames) {
				comboBoxActionType.Items.Add(currentName);
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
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
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormWindowHandlerConfiguration));
			this.components = new System.ComponentModel.Container();
			this.imageListToolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.toolBarTop = new System.Windows.Forms.ToolBar();
			this.toolBarButtonTakeSelection = new System.Windows.Forms.ToolBarButton();
			this.pictureBoxScreenShot = new System.Windows.Forms.PictureBox();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.textBoxClass = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.labelClass = new System.Windows.Forms.Label();
			this.groupBoxMacroProperties = new System.Windows.Forms.GroupBox();
			this.labelNotes = new System.Windows.Forms.Label();
			this.textBoxNotes = new System.Windows.Forms.TextBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageScreenShot = new System.Windows.Forms.TabPage();
			this.panelScreenShot = new System.Windows.Forms.Panel();
			this.labelNoImage = new System.Windows.Forms.Label();
			this.tabPageTreeView = new System.Windows.Forms.TabPage();
			this.treeViewWindows = new System.Windows.Forms.TreeView();
			this.cntxtMnuTreeView = new System.Windows.Forms.ContextMenu();
			this.menuItemTreeViewEditClass = new System.Windows.Forms.MenuItem();
			this.menuItemTreeViewEditText = new System.Windows.Forms.MenuItem();
			this.numericUpDownRepeatCount = new System.Windows.Forms.NumericUpDown();
			this.labelRepeatCount = new System.Windows.Forms.Label();
			this.comboBoxActionType = new System.Windows.Forms.ComboBox();
			this.labelTextToSend = new System.Windows.Forms.Label();
			this.textBoxTextToSend = new System.Windows.Forms.TextBox();
			this.labelActionType = new System.Windows.Forms.Label();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFileOpen = new System.Windows.Forms.MenuItem();
			this.menuItemFileSave = new System.Windows.Forms.MenuItem();
			this.menuItemFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemFileNew = new System.Windows.Forms.MenuItem();
			this.menuItemFileExport = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemFileExit = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.menuItemHelpContents = new System.Windows.Forms.MenuItem();
			this.panelMainFormHolder = new System.Windows.Forms.Panel();
			this.panelMacroProperties = new System.Windows.Forms.Panel();
			this.splitter = new System.Windows.Forms.Splitter();
			this.panelApplicationAction = new System.Windows.Forms.Panel();
			this.groupBoxApplications = new System.Windows.Forms.GroupBox();
			this.treeViewApplicationMacro = new System.Windows.Forms.TreeView();
			this.contextMenuTreeView = new System.Windows.Forms.ContextMenu();
			this.menuItemTreeViewDelete = new System.Windows.Forms.MenuItem();
			this.groupBoxActions = new System.Windows.Forms.GroupBox();
			this.listViewActions = new System.Windows.Forms.ListView();
			this.contextMenuListView = new System.Windows.Forms.ContextMenu();
			this.menuItemListViewAdd = new System.Windows.Forms.MenuItem();
			this.menuItemListViewDelete = new System.Windows.Forms.MenuItem();
			this.toolTipScreenShot = new System.Windows.Forms.ToolTip(this.components);
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxMacroProperties.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageScreenShot.SuspendLayout();
			this.panelScreenShot.SuspendLayout();
			this.tabPageTreeView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRepeatCount)).BeginInit();
			this.panelMainFormHolder.SuspendLayout();
			this.panelMacroProperties.SuspendLayout();
			this.panelApplicationAction.SuspendLayout();
			this.groupBoxApplications.SuspendLayout();
			this.groupBoxActions.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageListToolBarImages
			// 
			this.imageListToolBarImages.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListToolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBarImages.ImageStream")));
			this.imageListToolBarImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// toolBarTop
			// 
			this.toolBarTop.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
						this.toolBarButtonTakeSelection});
			this.toolBarTop.Divider = false;
			this.toolBarTop.DropDownArrows = true;
			this.toolBarTop.ImageList = this.imageListToolBarImages;
			this.toolBarTop.Location = new System.Drawing.Point(0, 0);
			this.toolBarTop.Name = "toolBarTop";
			this.toolBarTop.ShowToolTips = true;
			this.toolBarTop.Size = new System.Drawing.Size(552, 26);
			this.toolBarTop.TabIndex = 0;
			this.toolBarTop.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarTop_ButtonClick);
			// 
			// toolBarButtonTakeSelection
			// 
			this.toolBarButtonTakeSelection.ImageIndex = 0;
			this.toolBarButtonTakeSelection.ToolTipText = "Teach the server about a new dialog.";
			// 
			// pictureBoxScreenShot
			// 
			this.pictureBoxScreenShot.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxScreenShot.Size = new System.Drawing.Size(232, 208);
			this.pictureBoxScreenShot.TabIndex = 6;
			this.pictureBoxScreenShot.TabStop = false;
			this.pictureBoxScreenShot.Name = "pictureBoxScreenShot";
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxName.Location = new System.Drawing.Point(8, 242);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.ReadOnly = true;
			this.textBoxName.Size = new System.Drawing.Size(122, 20);
			this.textBoxName.TabIndex = 3;
			this.textBoxName.Text = "";
			// 
			// textBoxClass
			// 
			this.textBoxClass.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxClass.Location = new System.Drawing.Point(8, 290);
			this.textBoxClass.Name = "textBoxClass";
			this.textBoxClass.ReadOnly = true;
			this.textBoxClass.Size = new System.Drawing.Size(122, 20);
			this.textBoxClass.TabIndex = 7;
			this.textBoxClass.Text = "";
			// 
			// labelName
			// 
			this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labelName.Location = new System.Drawing.Point(8, 218);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(122, 16);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "Name";
			// 
			// labelClass
			// 
			this.labelClass.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labelClass.Location = new System.Drawing.Point(8, 266);
			this.labelClass.Name = "labelClass";
			this.labelClass.Size = new System.Drawing.Size(122, 16);
			this.labelClass.TabIndex = 5;
			this.labelClass.Text = "Class";
			// 
			// groupBoxMacroProperties
			// 
			this.groupBoxMacroProperties.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxMacroProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.labelNotes,
						this.textBoxNotes,
						this.tabControl,
						this.numericUpDownRepeatCount,
						this.labelRepeatCount,
						this.comboBoxActionType,
						this.labelTextToSend,
						this.textBoxTextToSend,
						this.labelActionType,
						this.textBoxClass,
						this.labelClass,
						this.textBoxName,
						this.labelName});
			this.groupBoxMacroProperties.Location = new System.Drawing.Point(4, 8);
			this.groupBoxMacroProperties.Name = "groupBoxMacroProperties";
			this.groupBoxMacroProperties.Size = new System.Drawing.Size(338, 459);
			this.groupBoxMacroProperties.TabIndex = 2;
			this.groupBoxMacroProperties.TabStop = false;
			this.groupBoxMacroProperties.Text = "Macro Properties";
			// 
			// labelNotes
			// 
			this.labelNotes.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.labelNotes.Location = new System.Drawing.Point(8, 392);
			this.labelNotes.Name = "labelNotes";
			this.labelNotes.Size = new System.Drawing.Size(120, 16);
			this.labelNotes.TabIndex = 13;
			this.labelNotes.Text = "Notes";
			// 
			// textBoxNotes
			// 
			this.textBoxNotes.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxNotes.Location = new System.Drawing.Point(8, 408);
			this.textBoxNotes.Multiline = true;
			this.textBoxNotes.Name = "textBoxNotes";
			this.textBoxNotes.ReadOnly = true;
			this.textBoxNotes.Size = new System.Drawing.Size(326, 46);
			this.textBoxNotes.TabIndex = 14;
			this.textBoxNotes.Text = "";
			this.textBoxNotes.TextChanged += new System.EventHandler(this.textBoxNotes_TextChanged);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.tabPageScreenShot,
						this.tabPageTreeView});
			this.tabControl.Location = new System.Drawing.Point(8, 16);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(320, 196);
			this.tabControl.TabIndex = 12;
			// 
			// tabPageScreenShot
			// 
			this.tabPageScreenShot.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.panelScreenShot});
			this.tabPageScreenShot.Location = new System.Drawing.Point(4, 22);
			this.tabPageScreenShot.Name = "tabPageScreenShot";
			this.tabPageScreenShot.Size = new System.Drawing.Size(312, 170);
			this.tabPageScreenShot.TabIndex = 0;
			this.tabPageScreenShot.Text = "Screen Shot";
			// 
			// panelScreenShot
			// 
			this.panelScreenShot.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panelScreenShot.AutoScroll = true;
			this.panelScreenShot.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelScreenShot.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.labelNoImage,
						this.pictureBoxScreenShot});
			this.panelScreenShot.Location = new System.Drawing.Point(8, 8);
			this.panelScreenShot.Name = "panelScreenShot";
			this.panelScreenShot.Size = new System.Drawing.Size(296, 156);
			this.panelScreenShot.TabIndex = 0;
			this.toolTipScreenShot.SetToolTip(this.panelScreenShot, "Screen capture of the window to perform this action on.");
			// 
			// labelNoImage
			// 
			this.labelNoImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelNoImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelNoImage.Location = new System.Drawing.Point(0, 0);
			this.labelNoImage.Name = "labelNoImage";
			this.labelNoImage.Size = new System.Drawing.Size(276, 208);
			this.labelNoImage.TabIndex = 7;
			this.labelNoImage.Text = "No Image Available";
			this.labelNoImage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tabPageTreeView
			// 
			this.tabPageTreeView.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.treeViewWindows});
			this.tabPageTreeView.Location = new System.Drawing.Point(4, 22);
			this.tabPageTreeView.Name = "tabPageTreeView";
			this.tabPageTreeView.Size = new System.Drawing.Size(312, 170);
			this.tabPageTreeView.TabIndex = 1;
			this.tabPageTreeView.Text = "Tree View";
			// 
			// treeViewWindows
			// 
			this.treeViewWindows.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.treeViewWindows.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.treeViewWindows.ContextMenu = this.cntxtMnuTreeView;
			this.treeViewWindows.ImageIndex = -1;
			this.treeViewWindows.Location = new System.Drawing.Point(8, 8);
			this.treeViewWindows.Name = "treeViewWindows";
			this.treeViewWindows.SelectedImageIndex = -1;
			this.treeViewWindows.Size = new System.Drawing.Size(296, 156);
			this.treeViewWindows.TabIndex = 11;
			this.treeViewWindows.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewWindows_MouseMove);
			// 
			// cntxtMnuTreeView
			// 
			this.cntxtMnuTreeView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
						this.menuItemTreeViewEditClass,
						this.menuItemTreeViewEditText});
			// 
			// menuItemTreeViewEditClass
			// 
			this.menuItemTreeViewEditClass.Index = 0;
			this.menuItemTreeViewEditClass.Text = "Edit &Class";
			this.menuItemTreeViewEditClass.Click += new System.EventHandler(this.menuItemTreeViewEditClass_Click);
			// 
			// menuItemTreeViewEditText
			// 
			this.menuItemTreeViewEditText.Index = 1;
			this.menuItemTreeViewEditText.Text = "Edit &Text";
			this.menuItemTreeViewEditText.Click += new System.EventHandler(this.menuItemTreeViewEditText_Click);
			// 
			// numericUpDownRepeatCount
			// 
			this.numericUpDownRepeatCount.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.numericUpDownRepeatCount.Enabled = false;
			this.numericUpDownRepeatCount.Location = new System.Drawing.Point(146, 242);
			this.numericUpDownRepeatCount.Name = "numericUpDownRepeatCount";
			this.numericUpDownRepeatCount.Size = new System.Drawing.Size(188, 20);
			this.numericUpDownRepeatCount.TabIndex = 4;
			this.numericUpDownRepeatCount.Value = new System.Decimal(new int[] {
						1,
						0,
						0,
						0});
			this.numericUpDownRepeatCount.ValueChanged += new System.EventHandler(this.numericUpDownRepeatCount_ValueChanged);
			// 
			// labelRepeatCount
			// 
			this.labelRepeatCount.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.labelRepeatCount.Location = new System.Drawing.Point(146, 218);
			this.labelRepeatCount.Name = "labelRepeatCount";
			this.labelRepeatCount.Size = new System.Drawing.Size(188, 16);
			this.labelRepeatCount.TabIndex = 2;
			this.labelRepeatCount.Text = "Repeat Count";
			// 
			// comboBoxActionType
			// 
			this.comboBoxActionType.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.comboBoxActionType.Enabled = false;
			this.comboBoxActionType.Location = new System.Drawing.Point(146, 290);
			this.comboBoxActionType.Name = "comboBoxActionType";
			this.comboBoxActionType.Size = new System.Drawing.Size(188, 21);
			this.comboBoxActionType.TabIndex = 8;
			this.comboBoxActionType.SelectedIndexChanged += new System.EventHandler(this.comboBoxActionType_SelectedIndexChanged);
			// 
			// labelTextToSend
			// 
			this.labelTextToSend.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.labelTextToSend.Location = new System.Drawing.Point(8, 322);
			this.labelTextToSend.Name = "labelTextToSend";
			this.labelTextToSend.Size = new System.Drawing.Size(120, 16);
			this.labelTextToSend.TabIndex = 9;
			this.labelTextToSend.Text = "Text to send.";
			// 
			// textBoxTextToSend
			// 
			this.textBoxTextToSend.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxTextToSend.Location = new System.Drawing.Point(8, 338);
			this.textBoxTextToSend.Multiline = true;
			this.textBoxTextToSend.Name = "textBoxTextToSend";
			this.textBoxTextToSend.ReadOnly = true;
			this.textBoxTextToSend.Size = new System.Drawing.Size(326, 46);
			this.textBoxTextToSend.TabIndex = 10;
			this.textBoxTextToSend.Text = "";
			this.textBoxTextToSend.TextChanged += new System.EventHandler(this.textBoxTextToSend_TextChanged);
			// 
			// labelActionType
			// 
			this.labelActionType.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.labelActionType.Location = new System.Drawing.Point(146, 274);
			this.labelActionType.Name = "labelActionType";
			this.labelActionType.Size = new System.Drawing.Size(188, 16);
			this.labelActionType.TabIndex = 6;
			this.labelActionType.Text = "Action Type";
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
						this.menuItemFile,
						this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
						this.menuItemFileOpen,
						this.menuItemFileSave,
						this.menuItemFileSaveAs,
						this.menuItem6,
						this.menuItemFileNew,
						this.menuItemFileExport,
						this.menuItem7,
						this.menuItemFileExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemFileOpen
			// 
			this.menuItemFileOpen.Index = 0;
			this.menuItemFileOpen.Text = "&Open";
			this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
			// 
			// menuItemFileSave
			// 
			this.menuItemFileSave.Index = 1;
			this.menuItemFileSave.Text = "&Save";
			this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
			// 
			// menuItemFileSaveAs
			// 
			this.menuItemFileSaveAs.Index = 2;
			this.menuItemFileSaveAs.Text = "&Save As";
			this.menuItemFileSaveAs.Click += new System.EventHandler(this.menuItemFileSaveAs_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Enabled = false;
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "------------";
			this.menuItem6.Visible = false;
			// 
			// menuItemFileNew
			// 
			this.menuItemFileNew.Enabled = false;
			this.menuItemFileNew.Index = 4;
			this.menuItemFileNew.Text = "&Import...";
			this.menuItemFileNew.Visible = false;
			// 
			// menuItemFileExport
			// 
			this.menuItemFileExport.Enabled = false;
			this.menuItemFileExport.Index = 5;
			this.menuItemFileExport.Text = "E&xport...";
			this.menuItemFileExport.Visible = false;
			// 
			// menuItem7
			// 
			this.menuItem7.Enabled = false;
			this.menuItem7.Index = 6;
			this.menuItem7.Text = "------------";
			// 
			// menuItemFileExit
			// 
			this.menuItemFileExit.Index = 7;
			this.menuItemFileExit.Text = "&Exit";
			this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExit_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 1;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
						this.menuAbout,
						this.menuItemHelpContents});
			this.menuItemHelp.Text = "&Help";
			this.menuItemHelp.Visible = false;
			// 
			// menuAbout
			// 
			this.menuAbout.Enabled = false;
			this.menuAbout.Index = 0;
			this.menuAbout.Text = "&About";
			// 
			// menuItemHelpContents
			// 
			this.menuItemHelpContents.Enabled = false;
			this.menuItemHelpContents.Index = 1;
			this.menuItemHelpContents.Text = "&Help";
			// 
			// panelMainFormHolder
			// 
			this.panelMainFormHolder.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.panelMacroProperties,
						this.splitter,
						this.panelApplicationAction});
			this.panelMainFormHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMainFormHolder.Location = new System.Drawing.Point(0, 26);
			this.panelMainFormHolder.Name = "panelMainFormHolder";
			this.panelMainFormHolder.Size = new System.Drawing.Size(552, 479);
			this.panelMainFormHolder.TabIndex = 1;
			// 
			// panelMacroProperties
			// 
			this.panelMacroProperties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelMacroProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.groupBoxMacroProperties});
			this.panelMacroProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMacroProperties.Location = new System.Drawing.Point(202, 0);
			this.panelMacroProperties.Name = "panelMacroProperties";
			this.panelMacroProperties.Size = new System.Drawing.Size(350, 479);
			this.panelMacroProperties.TabIndex = 5;
			// 
			// splitter
			// 
			this.splitter.Location = new System.Drawing.Point(200, 0);
			this.splitter.MinExtra = 280;
			this.splitter.MinSize = 104;
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(2, 479);
			this.splitter.TabIndex = 3;
			this.splitter.TabStop = false;
			// 
			// panelApplicationAction
			// 
			this.panelApplicationAction.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelApplicationAction.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.groupBoxApplications,
						this.groupBoxActions});
			this.panelApplicationAction.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelApplicationAction.Location = new System.Drawing.Point(0, 0);
			this.panelApplicationAction.Name = "panelApplicationAction";
			this.panelApplicationAction.Size = new System.Drawing.Size(200, 479);
			this.panelApplicationAction.TabIndex = 4;
			// 
			// groupBoxApplications
			// 
			this.groupBoxApplications.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxApplications.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.treeViewApplicationMacro});
			this.groupBoxApplications.Location = new System.Drawing.Point(4, 8);
			this.groupBoxApplications.Name = "groupBoxApplications";
			this.groupBoxApplications.Size = new System.Drawing.Size(188, 314);
			this.groupBoxApplications.TabIndex = 0;
			this.groupBoxApplications.TabStop = false;
			this.groupBoxApplications.Text = "Applications";
			// 
			// treeViewApplicationMacro
			// 
			this.treeViewApplicationMacro.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.treeViewApplicationMacro.ContextMenu = this.contextMenuTreeView;
			this.treeViewApplicationMacro.ImageIndex = -1;
			this.treeViewApplicationMacro.LabelEdit = true;
			this.treeViewApplicationMacro.Location = new System.Drawing.Point(8, 16);
			this.treeViewApplicationMacro.Name = "treeViewApplicationMacro";
			this.treeViewApplicationMacro.SelectedImageIndex = -1;
			this.treeViewApplicationMacro.Size = new System.Drawing.Size(172, 290);
			this.treeViewApplicationMacro.Sorted = true;
			this.treeViewApplicationMacro.TabIndex = 0;
			this.treeViewApplicationMacro.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeViewApplicationMacro_KeyUp);
			this.treeViewApplicationMacro.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewApplicationMacro_AfterSelect);
			this.treeViewApplicationMacro.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewApplicationMacro_AfterLabelEdit);
			this.treeViewApplicationMacro.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewApplicationMacro_MouseMove);
			// 
			// contextMenuTreeView
			// 
			this.contextMenuTreeView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
						this.menuItemTreeViewDelete});
			// 
			// menuItemTreeViewDelete
			// 
			this.menuItemTreeViewDelete.Index = 0;
			this.menuItemTreeViewDelete.Text = "Delete";
			this.menuItemTreeViewDelete.Click += new System.EventHandler(this.menuItemTreeViewDelete_Click);
			// 
			// groupBoxActions
			// 
			this.groupBoxActions.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBoxActions.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.listViewActions});
			this.groupBoxActions.Location = new System.Drawing.Point(4, 330);
			this.groupBoxActions.Name = "groupBoxActions";
			this.groupBoxActions.Size = new System.Drawing.Size(188, 136);
			this.groupBoxActions.TabIndex = 1;
			this.groupBoxActions.TabStop = false;
			this.groupBoxActions.Text = "Actions";
			// 
			// listViewActions
			// 
			this.listViewActions.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listViewActions.ContextMenu = this.contextMenuListView;
			this.listViewActions.Location = new System.Drawing.Point(8, 16);
			this.listViewActions.MultiSelect = false;
			this.listViewActions.Name = "listViewActions";
			this.listViewActions.Size = new System.Drawing.Size(172, 112);
			this.listViewActions.TabIndex = 0;
			this.listViewActions.View = System.Windows.Forms.View.List;
			this.listViewActions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewActions_KeyUp);
			this.listViewActions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewActions_MouseMove);
			this.listViewActions.SelectedIndexChanged += new System.EventHandler(this.listViewActions_SelectedIndexChanged);
			// 
			// contextMenuListView
			// 
			this.contextMenuListView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
						this.menuItemListViewAdd,
						this.menuItemListViewDelete});
			// 
			// menuItemListViewAdd
			// 
			this.menuItemListViewAdd.Index = 0;
			this.menuItemListViewAdd.Text = "Add";
			// 
			// menuItemListViewDelete
			// 
			this.menuItemListViewDelete.Index = 1;
			this.menuItemListViewDelete.Text = "Delete";
			this.menuItemListViewDelete.Click += new System.EventHandler(this.menuItemListViewDelete_Click);
			// 
			// FormWindowHandlerConfiguration
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(552, 505);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.panelMainFormHolder,
						this.toolBarTop});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(440, 456);
			this.Name = "FormWindowHandlerConfiguration";
			this.Text = "Window Selector";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormWindowHandlerConfiguration_Closing);
			this.Load += new System.EventHandler(this.FormWindowHandlerConfiguration_Load);
			this.groupBoxMacroProperties.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageScreenShot.ResumeLayout(false);
			this.panelScreenShot.ResumeLayout(false);
			this.tabPageTreeView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRepeatCount)).EndInit();
			this.panelMainFormHolder.ResumeLayout(false);
			this.panelMacroProperties.ResumeLayout(false);
			this.panelApplicationAction.ResumeLayout(false);
			this.groupBoxApplications.ResumeLayout(false);
			this.groupBoxActions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			// The form is the whole application; closing it ends the message loop after the save
			// prompt in the Closing handler.
			Application.Run(new FormWindowHandlerConfiguration());
		}

		/// <summary>
		/// Turns stored keystrokes into a printable form for the text box: listed characters pass
		/// through, '&amp;' becomes "&amp;amp;" and every other character becomes "&amp;#code;".
		/// UnapplyHtmlTags reverses this exactly, so showing and editing text leaves unchanged
		/// keystrokes unchanged.
		/// </summary>
		private string ApplyHtmlTags(string data) {
			System.Text.StringBuilder appendTo = new System.Text.StringBuilder();
			// Null and empty both give "", so the text box never receives null.
			if(data == null || data.Length == 0 ) {
				return "";
			}
			for (int index=0; index<data.Length; index++) {
				char character = data[index];
				// Each character outside this list is written as a numeric entity, so control
				// characters can be seen and edited in a single-line view. For example, a carriage
				// return and line feed become "&#13;&#10;" and a tab becomes "&#9;". The '&' is
				// left out of the list on purpose: it is handled as its own case so that a literal
				// '&' never reads back as the start of an entity.
				if("qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM`1234567890=-=~!@#$%^*()_+,./;\'[]\\<>?:\"{}| ".IndexOf(character)!=(-1)) {
					appendTo.Append(character);
				}
				else switch(character) {
					// Writes "&amp;" so the text round-trips through UnapplyHtmlTags. For example,
					// "a&b" is shown as "a&amp;b" and is stored again as "a&b".
					case '&':	appendTo.Append("&amp;");
						break;
					// The code is the UTF-16 value in decimal. For example, the escape key (27)
					// becomes "&#27;", and RegexReplace later turns "27" back into that char.
					default:	appendTo.Append("&#"+((int)character)+";");
						break;
				}
			}
			return appendTo.ToString();
		}

		/// <summary>
		/// Replaces each "&amp;#digits;" and "&amp;amp;" in the typed text through RegexReplace; an
		/// '&amp;' that starts neither pattern is kept as it is. For example,
		/// "Hi&amp;#13;&amp;#10;" is stored as "Hi" plus a carriage return and line feed.
		/// </summary>
		private string UnapplyHtmlTags(string data) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder(rexURLLookFor.Replace(data,regexMatchEvaluatorReplace));
			return builder.ToString();
		}
		/// <summary>
		/// Called once for each regex match. A numeric entity gives the single char with that
		/// decimal code, "&amp;amp;" gives "&amp;", and any other match is returned as its own
		/// text.
		/// </summary>
		private static string RegexReplace(System.Text.RegularExpressions.Match theMatch) {
			string keyToFind = theMatch.Groups[2].ToString();
			string possibleAmp = theMatch.Groups[3].ToString();
			if(keyToFind!=null && keyToFind!="")
				return ""+((char)(int.Parse(keyToFind)));
			if(possibleAmp=="amp")
				return "&";
			return theMatch.ToString();
		}

		/// <summary>
		/// Rebuilds the application tree from config, with one root per program and one child per
		/// macro, each labelled by the object's ToString. The tree is Sorted, so node order can
		/// differ from list order; the other handlers find objects through Tag and never by index.
		/// </summary>
		private void LoadTreeView() {
			treeViewApplicationMacro.Nodes.Clear();
			// Also clears the action list, because the macro that owned the listed actions is no
			// longer selected.
			listViewActions.Clear();
			for(int applicationIndex=0;applicationIndex<config.programs.Count;applicationIndex++) {
				WindowHandlerConfig.programType currentProgram = config.programs[applicationIndex];
				TreeNode newProgramNode = new TreeNode();
				newProgramNode.Tag = currentProgram;
				newProgramNode.Text = ""+currentProgram;

				treeViewApplicationMacro.Nodes.Add(newProgramNode);

				for(int macroIndex=0;macroIndex<currentProgram.macros.Count;macroIndex++) {
					WindowHandlerConfig.macroType currentMacro = currentProgram.macros[macroIndex];
					TreeNode newMacroNode = new TreeNode();
					newMacroNode.Tag = currentMacro;
					newMacroNode.Text = ""+currentMacro;

					newProgramNode.Nodes.Add(newMacroNode);
				}
			}
		}

		/// <summary>
		/// Starts a capture. The main form is hidden first, and DoEvents with a short sleep lets
		/// the screen repaint so the desktop image does not show this form. The selector is shown
		/// modeless and full screen on top, and the work continues in
		/// formCaptureWindowScreen_Closed.
		/// </summary>
		private void toolBarTop_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {

			if(e.Button == toolBarButtonTakeSelection) {
				formCaptureWindowScreen = new WindowSelectorForm();
				WindowState = FormWindowState.Minimized;
				Visible = false;
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);

				System.Drawing.Bitmap screenBitmap = ScreenCapture.GetDesktopImage();

				WindowList ax = new WindowList();
				formCaptureWindowScreen.FormBorderStyle = FormBorderStyle.None;
				formCaptureWindowScreen.WindowState = FormWindowState.Maximized;
				formCaptureWindowScreen.TopMost = true;

				formCaptureWindowScreen.ScreenPreview.Image = screenBitmap;
				formCaptureWindowScreen.Windows = ax;
				// The handler is attached to each new selector instance, so each capture raises it
				// once.
				formCaptureWindowScreen.Closed += new EventHandler(this.formCaptureWindowScreen_Closed);

				formCaptureWindowScreen.Show();
				formCaptureWindowScreen.Activate();
			}
		}

		/// <summary>
		/// If a window was picked, Form3 is opened modeless for it and the work continues in
		/// DoneGettingRecoveryOptions while the main form stays hidden; if none was picked, the
		/// main form is shown again straight away.
		/// </summary>
		private void formCaptureWindowScreen_Closed(object sender, EventArgs e) {
			formCaptureWindowScreen.TopMost = false;
			if(formCaptureWindowScreen.SelectedWindow!=null) {
				waitForWindowForm = new Form3();
				waitForWindowForm.Window = formCaptureWindowScreen.SelectedWindow;
				waitForWindowForm.Closed +=new EventHandler(this.DoneGettingRecoveryOptions);
				waitForWindowForm.Show();
			}
			else {
				Visible = true;
				WindowState = FormWindowState.Normal;
			}

		}
		/// <summary>
		/// The main form is restored before the DialogResult check, so it comes back both when
		/// Form3 is accepted and when it is cancelled.
		/// </summary>
		private void DoneGettingRecoveryOptions(object sender, EventArgs e) {
			Visible = true;
			WindowState = FormWindowState.Normal;
			if(waitForWindowForm.DialogResult!=DialogResult.OK) {
				return;
			}

			WindowHandlerConfig.programType currentApp = null;
			TreeNode currentAppTreeNode = null;
			WindowHandlerConfig.macroType currentMacro = null;
			TreeNode currentMacroTreeNode = null;
			WindowHandlerConfig.actionType newAction = null;

			// Finds the program whose exename equals the name entered in Form3; == is an ordinal,
			// case-sensitive match. The cast assumes every root node holds a programType, which
			// LoadTreeView and this method make true.
			for(int appIndex = 0; appIndex<treeViewApplicationMacro.Nodes.Count; appIndex++) {
				TreeNode currentNode = treeViewApplicationMacro.Nodes[appIndex];
				WindowHandlerConfig.programType currentProgram = (WindowHandlerConfig.programType)currentNode.Tag;
				if(currentProgram.exename == waitForWindowForm.ApplicationName) {
					currentApp = currentProgram;
					currentAppTreeNode = currentNode;
					break;
				}
			}
			if(currentApp == null) {
				// A new program gets the entered name as both of its first two constructor
				// arguments and is added to config and the tree together.
				currentApp = new WindowHandlerConfig.programType(waitForWindowForm.ApplicationName,waitForWindowForm.ApplicationName,config);
				config.programs.Add(currentApp);
				currentAppTreeNode = new TreeNode();
				currentAppTreeNode.Text = waitForWindowForm.ApplicationName;
				currentAppTreeNode.Tag = currentApp;
				treeViewApplicationMacro.Nodes.Add(currentAppTreeNode);
			}
			// done with the application node, its in the tree now...

			for(int macroIndex=0; macroIndex < currentAppTreeNode.Nodes.Count;macroIndex++) {
				TreeNode currentNode = currentAppTreeNode.Nodes[macroIndex];
				WindowHandlerConfig.macroType currentMacroIn = (WindowHandlerConfig.macroType) currentNode.Tag;
				if(currentMacroIn.name == waitForWindowForm.MacroName) {
					currentMacro = currentMacroIn;
					currentMacroTreeNode = currentNode;
					break;
				}
			}
			if(currentMacro == null) {
				currentMacro = new WindowHandlerConfig.macroType(waitForWindowForm.MacroName,currentApp);
				currentApp.macros.Add(currentMacro);
				currentMacroTreeNode = new TreeNode();
				currentMacroTreeNode.Text = waitForWindowForm.MacroName;
				currentMacroTreeNode.Tag = currentMacro;
				currentAppTreeNode.Nodes.Add(currentMacroTreeNode);
			}

			// The action starts with type Unknown, a repeat count of 1 and empty notes, and holds
			// the captured window, keystrokes and image.
			newAction = new WindowHandlerConfig.actionType(null,formCaptureWindowScreen.ResultWindow,waitForWindowForm.TextToSend,ActionType.Unknown,1,formCaptureWindowScreen.Capture,"",currentMacro);

			// Enum.Parse is case-insensitive here; if Interaction names no ActionType, the
			// exception is swallowed and the type stays Unknown.
			try{
				newAction.type = (ActionType)Enum.Parse(typeof(ActionType),waitForWindowForm.Interaction,true);
			}
			catch{}

			// Links the selected windows into a parent-to-child chain. For example, with
			// ResultWindows [A, B, C], the path starts at A, B is added to A.windows and C to
			// B.windows. At least one window is required.
			newAction.path = new WindowHandlerConfig.actionTypePath(formCaptureWindowScreen.ResultWindows[0]);
			for(int index = 1; index < formCaptureWindowScreen.ResultWindows.Count; index++) {
				WindowHandlerConfig.windowType parent = formCaptureWindowScreen.ResultWindows[index-1];
				parent.windows.Add(formCaptureWindowScreen.ResultWindows[index]);
			}
			currentMacro.actions.Add(newAction);
			// Selecting the macro node raises AfterSelect, which reloads the action list and so
			// shows the new action. A node that is already selected raises no AfterSelect, so the
			// handler is called directly in that case.
			if(treeViewApplicationMacro.SelectedNode == currentMacroTreeNode)
				treeViewApplicationMacro_AfterSelect(treeViewApplicationMacro,
					new TreeViewEventArgs(currentMacroTreeNode));
			else
				treeViewApplicationMacro.SelectedNode = currentMacroTreeNode;
		}

		/// <summary>
		/// Loads from the default configuration file name and fills the tree; currentFileName stays
		/// null, so Save writes back to this same name.
		/// </summary>
		private void FormWindowHandlerConfiguration_Load(object sender, System.EventArgs e) {
			string fileName = WindowHandlerSerializationPrimitaves.Bridge.FindConfigurationFileName();
			config = WindowHandlerConfig.HandlerConfig.LoadHandler(fileName,true);
			LoadTreeView();
		}

		/// <summary>
		/// Every selection first clears the action list, the window tree and the detail fields.
		/// Only a macro node, whose Tag casts to macroType, then lists its actions; a program node
		/// leaves the list empty.
		/// </summary>
		private void treeViewApplicationMacro_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			WindowHandlerConfig.macroType selectedMacro = (e.Node.Tag as WindowHandlerConfig.macroType);
			listViewActions.Items.Clear();
			treeViewWindows.Nodes.Clear();
			comboBoxActionType.Text = "";
			textBoxClass.Text = "";
			textBoxName.Text = "";
			textBoxTextToSend.Text = "";
			numericUpDownRepeatCount.Text = "";
			textBoxNotes.Text = "";
			textBoxNotes.ReadOnly = true;

			if(selectedMacro!=null) {
				for(int actionIndex=0;actionIndex<selectedMacro.actions.Count;actionIndex++) {
					WindowHandlerConfig.actionType currentAction = selectedMacro.actions[actionIndex];
					ListViewItem newItem = new ListViewItem();
					newItem.Tag = currentAction;
					newItem.Text = ""+currentAction;
					listViewActions.Items.Add(newItem);
				}
				// With exactly one action it is selected at once, which raises
				// listViewActions_SelectedIndexChanged and fills in the details.
				if(selectedMacro.actions.Count == 1) {
					listViewActions.Items[0].Selected = true;
				}
			}
		}

		/// <summary>
		/// MultiSelect is off, so the count is 0 or 1; zero, for example after a deletion or a list
		/// reload, resets and disables the detail controls.
		/// </summary>
		private void listViewActions_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(listViewActions.SelectedItems.Count==1) {
				WindowHandlerConfig.actionType currentAction = listViewActions.SelectedItems[0].Tag as WindowHandlerConfig.actionType;
				numericUpDownRepeatCount.Text = currentAction.repeatCount.ToString();
				numericUpDownRepeatCount.Value = currentAction.repeatCount;
				numericUpDownRepeatCount.Enabled = true;
				// Setting Text raises textBoxTextToSend_TextChanged, which decodes the shown text
				// and stores it again; the encoding round-trips, so the stored keystrokes do not
				// change.
				textBoxTextToSend.Text = ApplyHtmlTags(currentAction.KeyStrokes);
				comboBoxActionType.Text = ""+currentAction.type;
				comboBoxActionType.Enabled = true;
				textBoxNotes.ReadOnly = false;
				textBoxNotes.Text = currentAction.Notes;
				// Follows the first child at each level to the end of the path chain, so the class
				// and title shown belong to the innermost target window.
				WindowHandlerConfig.windowType selectedWindow = currentAction.path.window;
				while(selectedWindow.windows.Count!=0) {
					selectedWindow = selectedWindow.windows[0];
				}
				textBoxClass.Text = selectedWindow.className;
				textBoxName.Text = selectedWindow.title;

				treeViewWindows.Nodes.Clear();

				TreeNode easyRecursionTopLevel = new TreeNode();
				TreeNode currentlySelectedNode = null;
				// Walks the window hierarchy depth first without recursion. The two stacks are
				// pushed and popped in step, one holding windowType parents and the other the
				// TreeNode that each parent's children go under.
				System.Collections.Stack showScreenShot = new Stack();
				System.Collections.Stack objStack = new System.Collections.Stack();
				WindowHandlerConfig.windowType actuallSelectedWindow = currentAction.path.window;

				showScreenShot.Push(currentAction.windows);
				objStack.Push(easyRecursionTopLevel);
				treeViewWindows.Nodes.Add(easyRecursionTopLevel);
				// currentAction.windows is the root of the hierarchy and is cast to windowType
				// when popped below.
				easyRecursionTopLevel.Tag = currentAction.windows;
				easyRecursionTopLevel.Text = ""+currentAction.windows;
				easyRecursionTopLevel.NodeFont = fontChangeable;
				easyRecursionTopLevel.Expand();

				while(showScreenShot.Count>0) {
					WindowHandlerConfig.windowType parent = (WindowHandlerConfig.windowType)showScreenShot.Pop();
					TreeNode currentPopped = (TreeNode)objStack.Pop();
					for(int index = 0; index < parent.windows.Count; index++) {
						WindowHandlerConfig.windowType child = parent.windows[index];
						easyRecursionTopLevel = new TreeNode();
						easyRecursionTopLevel.Text = ""+child;
						easyRecursionTopLevel.Tag = child;
						easyRecursionTopLevel.NodeFont = fontNotChangeable;
						// A child whose title and class equal those of the next step on the action
						// path is underlined and expanded, and the path cursor moves to that step.
						// currentlySelectedNode therefore ends as the last path step matched.
						for(int pathIndex=0;pathIndex<actuallSelectedWindow.windows.Count;pathIndex++) {
								WindowHandlerConfig.windowType potentialChild = actuallSelectedWindow.windows[pathIndex];
								if(potentialChild.title == child.title && potentialChild.className == child.className) {
									currentlySelectedNode = easyRecursionTopLevel;
									easyRecursionTopLevel.NodeFont = fontChangeable;
									easyRecursionTopLevel.Expand();
									actuallSelectedWindow = potentialChild;
									break;
								}
						}
						currentPopped.Nodes.Add(easyRecursionTopLevel);
						showScreenShot.Push(child);
						objStack.Push(easyRecursionTopLevel);
					}
				}
				treeViewWindows.SelectedNode = currentlySelectedNode;
				// With no screenshot, the picture box shrinks to zero and the tree tab is shown;
				// otherwise the picture box takes the image size, so the AutoScroll panel can
				// scroll over a large capture.
				if(currentAction.ScreenShot == null) {
					pictureBoxScreenShot.Image = null;
					tabControl.SelectedTab = tabPageTreeView;
					pictureBoxScreenShot.Width = 0;
					pictureBoxScreenShot.Height = 0;
					labelNoImage.Visible = true;
				}
				else {
					pictureBoxScreenShot.Image = currentAction.ScreenShot;
					tabControl.SelectedTab = tabPageScreenShot;
					pictureBoxScreenShot.Width = pictureBoxScreenShot.Image.Width;
					pictureBoxScreenShot.Height = pictureBoxScreenShot.Image.Height;
					labelNoImage.Visible = false;
				}
			}
			else {
				textBoxNotes.ReadOnly = true;
				textBoxNotes.Text = "";
				// Setting Value raises numericUpDownRepeatCount_ValueChanged, which returns
				// because nothing is selected, so no action is changed.
				numericUpDownRepeatCount.Value = 0;
				numericUpDownRepeatCount.Text = "";
				numericUpDownRepeatCount.Enabled = false;
				textBoxTextToSend.ReadOnly = true;
				textBoxTextToSend.Text = "";
				textBoxName.Text = "";
				textBoxClass.Text = "";
				comboBoxActionType.Text = "";
				comboBoxActionType.Enabled = false;
				tabControl.SelectedTab = tabPageScreenShot;

				pictureBoxScreenShot.Image = null;
			}
		}

		/// <summary>
		/// e.Label is null when the edit is cancelled. A program label renames its name, while
		/// DoneGettingRecoveryOptions still matches programs by exename.
		/// </summary>
		private void treeViewApplicationMacro_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e) {
			if(e.Label == null || e.Label == e.Node.Text)
				return;
			WindowHandlerConfig.programType currentProgram = e.Node.Tag as WindowHandlerConfig.programType;
			WindowHandlerConfig.macroType currentMacro = e.Node.Tag as WindowHandlerConfig.macroType;
			if(currentProgram!=null) {
				currentProgram.name = e.Label;
			}
			else if(currentMacro!=null) {
				currentMacro.name = e.Label;
			}
		}

		private void menuItemFileExit_Click(object Sender, System.EventArgs ea) {
			Close();
		}

		/// <summary>
		/// Writes the repeat count of the single selected action, truncated to int; with no
		/// selection the change is ignored.
		/// </summary>
		private void numericUpDownRepeatCount_ValueChanged(object sender, System.EventArgs e) {
			if(listViewActions.SelectedItems.Count==0)
				return;
			WindowHandlerConfig.actionType selected = listViewActions.SelectedItems[0].Tag as WindowHandlerConfig.actionType;
			selected.repeatCount = (int)numericUpDownRepeatCount.Value;
		}

		/// <summary>
		/// Only the "keyentry" type, compared case-insensitively, makes the keystroke text
		/// editable. If the combo text names no ActionType, it is set back to the action's current
		/// type.
		/// </summary>
		private void comboBoxActionType_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(String.Compare(comboBoxActionType.Text,"keyentry",true)==0) {
				textBoxTextToSend.ReadOnly = false;
			}
			else {
				textBoxTextToSend.ReadOnly = true;
			}
			if(listViewActions.SelectedItems.Count>0) {
				WindowHandlerConfig.actionType selected = (WindowHandlerConfig.actionType)listViewActions.SelectedItems[0].Tag;
				try{
					selected.type = (ActionType)Enum.Parse(typeof(ActionType),comboBoxActionType.Text,true);
				}
				catch(System.Exception) {
					comboBoxActionType.Text = ""+selected.type;
				}
			}
		}

		/// <summary>
		/// A program node is removed from config and the tree. A macro node is removed from its
		/// parent program, and the parent is removed too once it has no macros left, so the tree
		/// never holds an empty program. A null node, such as a click over empty space, is ignored.
		/// </summary>
		private void DeleteNode(TreeNode toDelete) {
			if(toDelete == null)
				return;
			WindowHandlerConfig.programType selectedProgram = toDelete.Tag as WindowHandlerConfig.programType;
			WindowHandlerConfig.macroType selectedMacro = toDelete.Tag as WindowHandlerConfig.macroType;
			if(selectedProgram!=null) {
				config.programs.Remove(selectedProgram);
				treeViewApplicationMacro.Nodes.Remove(toDelete);
			}
			else if(selectedMacro!=null) {
				TreeNode tempParent = toDelete.Parent;
				selectedProgram = (WindowHandlerConfig.programType)tempParent.Tag;
				selectedProgram.macros.Remove(selectedMacro);
				tempParent.Nodes.Remove(toDelete);
				if(tempParent.Nodes.Count==0) {
					config.programs.Remove(selectedProgram);
					treeViewApplicationMacro.Nodes.Remove(tempParent);
				}
			}
		}
		/// <summary>
		/// Last mouse position over the application tree in client coordinates; the context-menu
		/// Delete uses it to find the node under the cursor, which need not be the selected node.
		/// </summary>
		private System.Drawing.Point menuItemTreeViewDeletePoint = new System.Drawing.Point();

		private void treeViewApplicationMacro_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			menuItemTreeViewDeletePoint.X = e.X;
			menuItemTreeViewDeletePoint.Y = e.Y;
		}

		private void menuItemTreeViewDelete_Click(object sender, System.EventArgs e) {
			TreeNode currentNode = treeViewApplicationMacro.GetNodeAt(menuItemTreeViewDeletePoint);
			DeleteNode(currentNode);
		}

		/// <summary>
		/// The Delete key works on the selected node, while the context menu works on the node
		/// under the mouse.
		/// </summary>
		private void treeViewApplicationMacro_KeyUp(object sender, System.Windows.Forms.KeyEventArgs ea) {
			if(ea.KeyCode == Keys.Delete) {
				DeleteNode(treeViewApplicationMacro.SelectedNode);
			}
		}

		/// <summary>
		/// Same role as menuItemTreeViewDeletePoint, for the action list.
		/// </summary>
		private System.Drawing.Point menuItemListViewDeletePoint = new System.Drawing.Point();

		private void listViewActions_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			menuItemListViewDeletePoint.X = e.X;
			menuItemListViewDeletePoint.Y = e.Y;
		}

		/// <summary>
		/// Removes the list item, then looks through every program and macro for the action by
		/// reference. An emptied macro is removed, and then an emptied program too. The method
		/// returns right after the first match, so changing the collections inside the loops is
		/// never followed by another pass over them.
		/// </summary>
		private void DeleteListViewItem(ListViewItem toDelete) {
			if(toDelete == null)
				return;
			WindowHandlerConfig.actionType deleteAction = toDelete.Tag as WindowHandlerConfig.actionType;
			if(deleteAction!=null) {
				listViewActions.Items.Remove(toDelete);
				for(int appIndex=0;appIndex<treeViewApplicationMacro.Nodes.Count;appIndex++) {
					TreeNode currentApp = treeViewApplicationMacro.Nodes[appIndex];
					WindowHandlerConfig.programType currentProgram = (WindowHandlerConfig.programType)currentApp.Tag;
					for(int macroIndex=0;macroIndex<currentApp.Nodes.Count;macroIndex++) {
						TreeNode currentMacroNode = currentApp.Nodes[macroIndex];
						WindowHandlerConfig.macroType currentMacro = (WindowHandlerConfig.macroType)currentMacroNode.Tag;
						for(int actionIndex=0;actionIndex<currentMacro.actions.Count;actionIndex++) {
							WindowHandlerConfig.actionType currentAction = currentMacro.actions[actionIndex];
							if(currentAction == deleteAction) {
								currentMacro.actions.Remove(deleteAction);
								if(currentMacro.actions.Count == 0) {
									currentApp.Nodes.Remove(currentMacroNode);
									currentProgram.macros.Remove(currentMacro);
									if(currentProgram.macros.Count == 0) {
										config.programs.Remove(currentProgram);
										treeViewApplicationMacro.Nodes.Remove(currentApp);
									}
								}
								return;
							}
						}
					}
				}
			}
		}

		private void menuItemListViewDelete_Click(object sender, System.EventArgs e) {
			ListViewItem selectedItem = listViewActions.GetItemAt(menuItemListViewDeletePoint.X,menuItemListViewDeletePoint.Y);
			DeleteListViewItem(selectedItem);
		}

		private void listViewActions_KeyUp(object sender, System.Windows.Forms.KeyEventArgs ea) {
			if(ea.KeyCode == Keys.Delete && listViewActions.SelectedItems.Count > 0) {
				DeleteListViewItem(listViewActions.SelectedItems[0]);
			}
		}

		/// <summary>
		/// Asked on every close, including File Exit. Yes saves config to the default configuration
		/// file name before closing, Cancel keeps the form open, and No closes without saving.
		/// </summary>
		private void FormWindowHandlerConfiguration_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			DialogResult choice = MessageBox.Show("Would you like to save your changes before exiting?","Save before exit.",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
			switch(choice) {
				case DialogResult.Yes:
					string fileName = WindowHandlerSerializationPrimitaves.Bridge.FindConfigurationFileName();
					WindowHandlerSerializationPrimitaves.Bridge.Save(config,fileName);
					break;
				case DialogResult.Cancel:
					e.Cancel = true;
					break;
				case DialogResult.No:
					break;
			}
		}

		/// <summary>
		/// On OK the loaded file replaces config entirely, the tree is rebuilt and the path is kept
		/// for Save. Cancelling leaves everything unchanged.
		/// </summary>
		private void menuItemFileOpen_Click(object sender, System.EventArgs e) {
			string fileName = WindowHandlerSerializationPrimitaves.Bridge.FindConfigurationFileName();
			openFileDialog.FileName = fileName;
			openFileDialog.DefaultExt = "sgx";
			openFileDialog.Filter = "Server Configuration Files (*.sgx)|*.sgx|All Files (*.*)|*.*";
			openFileDialog.Multiselect = false;
			DialogResult dr = openFileDialog.ShowDialog();
			switch(dr) {
				case DialogResult.OK:
					config = WindowHandlerSerializationPrimitaves.Bridge.Load(openFileDialog.FileName,true);
					LoadTreeView();
					currentFileName = openFileDialog.FileName;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Writes to the last opened file, or the first time to the default configuration file
		/// name, which is then kept.
		/// </summary>
		private void menuItemFileSave_Click(object sender, System.EventArgs e) {
			string fileName = WindowHandlerSerializationPrimitaves.Bridge.FindConfigurationFileName();
			if(currentFileName == null)
				currentFileName = fileName;
			WindowHandlerSerializationPrimitaves.Bridge.Save(config,currentFileName);
		}

		/// <summary>
		/// Offers the current or default file name and writes to the chosen path only when the
		/// dialog returns OK.
		/// </summary>
		private void menuItemFileSaveAs_Click(object sender, System.EventArgs e) {
			string fileName = WindowHandlerSerializationPrimitaves.Bridge.FindConfigurationFileName();
			saveFileDialog.FileName = (currentFileName==null)?fileName:currentFileName;
			saveFileDialog.DefaultExt = "sgx";
			saveFileDialog.Filter = "Server Configuration Files (*.sgx)|*.sgx|All Files (*.*)|*.*";
			DialogResult dr = saveFileDialog.ShowDialog();
			if(dr == DialogResult.OK)
				WindowHandlerSerializationPrimitaves.Bridge.Save(config,saveFileDialog.FileName);
		}

		/// <summary>
		/// Decodes the entity form on each edit, so the action always holds the raw keystrokes, for
		/// example "&amp;#9;" stored as a tab.
		/// </summary>
		private void textBoxTextToSend_TextChanged(object sender, System.EventArgs e) {
			if(listViewActions.SelectedItems.Count>0) {
				ListViewItem selectedItem = listViewActions.SelectedItems[0];
				WindowHandlerConfig.actionType selectedAction = (WindowHandlerConfig.actionType)selectedItem.Tag;
				selectedAction.KeyStrokes = UnapplyHtmlTags(textBoxTextToSend.Text);
			}
		}
		/// <summary>
		/// Last mouse position over the window tree; the Edit Class and Edit Text menu items use it
		/// to find the node under the cursor.
		/// </summary>
		private System.Drawing.Point newLocationCheckt = new System.Drawing.Point(0,0);

		private void treeViewWindows_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			newLocationCheckt.X = e.X;
			newLocationCheckt.Y = e.Y;
		}
		/// <summary>
		/// Nodes are compared with these instances by reference to tell path nodes (underlined)
		/// from the rest, so path nodes must be given this same object.
		/// </summary>
		private static Font fontChangeable = new Font("Courier",8,FontStyle.Underline);
		private static Font fontNotChangeable = new Font("Courier",8,FontStyle.Regular);
		/// <summary>
		/// The edited value comes back through the ref string. A window-tree node is a separate
		/// object from the matching step in the action's path chain, so for a path node the first
		/// chain window with the same class and title, found before the edit, is changed as well.
		/// </summary>
		private void menuItemTreeViewEditClass_Click(object sender, System.EventArgs e) {
			TreeNode selected = treeViewWindows.GetNodeAt(newLocationCheckt);
			if(selected == null)
				return;
			WindowHandlerConfig.windowType selectedType = (WindowHandlerConfig.windowType)selected.Tag;
			string oldClass = selectedType.className;
			StringEditMessageBox.ShowMessageBox(this,"Class Name Editor","You can use * as a wildcard to repace text that changes.",ref oldClass);
			if(selected.NodeFont == fontChangeable) {
				// A populated window tree means an action is selected, since only
				// listViewActions_SelectedIndexChanged fills it.
				WindowHandlerConfig.actionType selectedAction = listViewActions.SelectedItems[0].Tag as WindowHandlerConfig.actionType;
				WindowHandlerConfig.windowType currentWindow = selectedAction.path.window;
				while(currentWindow!=null) {
					if(selectedType.className == currentWindow.className && selectedType.title == currentWindow.title) {
						currentWindow.className = oldClass;
						break;
					}
					if(currentWindow.windows!=null && currentWindow.windows.Count>0) {
						currentWindow = currentWindow.windows[0];
					}
					else {
						currentWindow = null;
					}
				}
			}
			selectedType.className = oldClass;
			selected.Text = ""+selectedType;
		}

		/// <summary>
		/// Works like menuItemTreeViewEditClass_Click but changes the title, which is held in the
		/// variable oldClass.
		/// </summary>
		private void menuItemTreeViewEditText_Click(object sender, System.EventArgs e) {
			TreeNode selected = treeViewWindows.GetNodeAt(newLocationCheckt);
			if(selected == null)
				return;
			WindowHandlerConfig.windowType selectedType = (WindowHandlerConfig.windowType)selected.Tag;
			string oldClass = selectedType.title;
			StringEditMessageBox.ShowMessageBox(this,"Window Title Editor","You can use * as a wildcard to repace text that changes.",ref oldClass);
			if(selected.NodeFont == fontChangeable) {
				WindowHandlerConfig.actionType selectedAction = listViewActions.SelectedItems[0].Tag as WindowHandlerConfig.actionType;
				WindowHandlerConfig.windowType currentWindow = selectedAction.path.window;
				while(currentWindow!=null) {
					if(selectedType.className == currentWindow.className && selectedType.title == currentWindow.title) {
						currentWindow.title = oldClass;
						break;
					}
					if(currentWindow.windows!=null && currentWindow.windows.Count>0) {
						currentWindow = currentWindow.windows[0];
					}
					else {
						currentWindow = null;
					}
				}
			}
			selectedType.title = oldClass;
			selected.Text = ""+selectedType;
		}

		/// <summary>
		/// Notes are copied to the selected action on each keystroke; with no selection the text is
		/// not stored.
		/// </summary>
		private void textBoxNotes_TextChanged(object sender, System.EventArgs e) {
			if(listViewActions.SelectedItems.Count==0)
				return;
			WindowHandlerConfig.actionType selectedAction = (WindowHandlerConfig.actionType)listViewActions.SelectedItems[0].Tag;
			selectedAction.Notes = textBoxNotes.Text;
		}
	}
}
