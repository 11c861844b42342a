/*
 * Wraps a GalviTroplorer control in a toolbar and two menus, forwarding navigation, view changes
 * and file commands to it and raising OnUpload, OnDownload and OnFolderTreeShowChange to the host.
 * Back and forward history lives in two stacks that are updated only when the control reports a
 * refresh, and the toolbar buttons are enabled from those stacks. A FolderPath set before the
 * control loads is stored and applied in the Load handler. Dragging starts when the mouse leaves
 * the list view with the left button held, and dropped text is split on ';' and passed on through
 * OnDownload. Handler exceptions are caught and sent to LogEx.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Mirilix.Windows;
using Mirilix.Utilities;

namespace FTPClientApp
{
	public class PanelExplorer : System.Windows.Forms.UserControl
	{
		#region Public Events
		/// <summary>
		/// Raised by FolderTreeShowChange after the Folders toggle button has been set to the new
		/// tree visibility.
		/// </summary>
		public event Mirilix.Windows.BoolDelegate OnFolderTreeShowChange;
		/// <summary>
		/// Raised by the Upload menu item with the text "Upload" and the selected paths, only when
		/// at least one path is selected and a handler is attached.
		/// </summary>
		public event OnCommandDelegate OnUpload;
		/// <summary>
		/// Raised with the text "Download" and the pieces of dropped text, from both the list view
		/// and the tree view drop handlers.
		/// </summary>
		public event OnCommandDelegate OnDownload;
		#endregion

		#region Private Events
		private System.Windows.Forms.Panel panelLocalControl;
		private System.Windows.Forms.ImageList imageListLocalToolBar;
		private System.Windows.Forms.ContextMenu contextMenuLocal;
		private System.Windows.Forms.MenuItem menuItemLine1;
		private System.Windows.Forms.ContextMenu contextMenuLocalToolBarDropDown;
		private System.Windows.Forms.MenuItem menuItemLoDropDownLargeIcon;
		private System.Windows.Forms.MenuItem menuItemLoDropDownSmallIcon;
		private System.Windows.Forms.MenuItem menuItemLoDropDownList;
		private System.Windows.Forms.MenuItem menuItemLargeIconLoc;
		private System.Windows.Forms.MenuItem menuItemLoDetail;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItemRename;
		private System.Windows.Forms.MenuItem menuItemLine2;
		private System.Windows.Forms.MenuItem menuItemRefresh;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItemList;
		private System.Windows.Forms.MenuItem menuItemSmallIcon;
		private System.Windows.Forms.MenuItem menuItemDetail;
		private System.Windows.Forms.MenuItem menuItemSep1;
		private System.Windows.Forms.MenuItem menuItemProperties;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.Panel panelListViewControl;
		private System.Windows.Forms.ToolBar toolBarLocal;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoBack;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoForward;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoUp;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoRefresh;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoSep1;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoSearch;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoTree;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoSep2;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoView;
		private System.Windows.Forms.ToolBarButton toolBarButtonLoCreateFolder;
		private System.Windows.Forms.MenuItem menuItemUpload;
		private System.Windows.Forms.MenuItem menuItemNewFolder;
		private System.Windows.Forms.Panel panelFolderListView;
		/// <summary>
		/// Does the listing, tree and file work; this class only calls into it and reacts to its
		/// events, wired in InitializeComponent.
		/// </summary>
		private Mirilix.Windows.GalviTroplorer galviTroplorer;
		#endregion

        #region Private Variables
		/// <summary>
		/// Taken from FormRalroZo.log only outside design mode, so it can be null; LogEx checks for
		/// that before use.
		/// </summary>
		private Mirilix.Utilities.Lager log;
		/// <summary>
		/// Folder paths to return to with Back; pushed by Forward and by a refresh that reports a
		/// new path, popped by Back.
		/// </summary>
		private System.Collections.Stack backStack;
		/// <summary>
		/// Paths to return to with Forward; pushed by Back, popped by Forward, and cleared when a
		/// refresh reports a path different from currentFolderPath.
		/// </summary>
		private System.Collections.Stack forwardStack;
		/// <summary>
		/// The path the history treats as current; null until the first refresh adopts the reported
		/// path without touching either stack.
		/// </summary>
		private String currentFolderPath;
		/// <summary>
		/// Last value given to the FolderPath setter, kept so the Load handler can apply it once
		/// the control is loaded.
		/// </summary>
		private String folderPathToLoad;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Becomes true in the Load handler outside design mode; until then the FolderPath setter
		/// only stores the value.
		/// </summary>
		private bool mControlLoaded;
		/// <summary>
		/// Set by a left-button press in the list view and cleared on mouse up or after the
		/// mouse-leave handler runs, so each press starts at most one drag.
		/// </summary>
		private bool mMouseDown;
		#endregion

		#region Public Properties
		
		/// <summary>
		/// The setter goes through SetListView so that the check marks in both menus follow the
		/// view.
		/// </summary>
		public System.Windows.Forms.View View
		{
			get { return this.galviTroplorer.View; }
			set { this.SetListView(value); }
		}

		public String FolderPath
		{
			// Returns an empty string in design mode; otherwise it reads the tree path from the
			// control.
			get
			{
				if (this.DesignMode)
					return "";
				else
					return this.galviTroplorer.TreeFolderPath;
			}
			set
			{
				// Always stored, even when it is not applied yet, so that the Load handler can
				// replay it.
				folderPathToLoad = value;
				// The value is passed on only after load and only when it is non-empty; null or ""
				// is stored but never sent to SetFolderPath.
				if (mControlLoaded && value != null && value.Length>0)
					this.galviTroplorer.SetFolderPath(value);
			}
		}

		#endregion

		public PanelExplorer()
		{
			try
			{
				if (this.DesignMode == false)
					this.log = FormRalroZo.log;

				this.backStack = new System.Collections.Stack();
				this.forwardStack = new System.Collections.Stack();
                this.currentFolderPath = null;
				this.folderPathToLoad = null;
				this.mControlLoaded = false;
				this.mMouseDown = false;

				// This call is required by the Windows.Forms Designer.
				this.InitializeComponent();

				if (this.DesignMode == false)
					this.galviTroplorer.SetLog(this.log);

				// Starts in Details view, which also checks the Details item in both menus.
				SetListView(System.Windows.Forms.View.Details);
			}
			catch (Exception ex)
			{
				// Constructor errors are shown only in design mode; at run time they are swallowed
				// without logging.
				if (this.DesignMode == true)
					MessageBox.Show(ex.ToString());
			}
		}

		#region Protected Methods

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
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PanelExplorer));

			this.panelLocalControl = new System.Windows.Forms.Panel();
			this.panelListViewControl = new System.Windows.Forms.Panel();
			this.panelFolderListView = new System.Windows.Forms.Panel();
			this.galviTroplorer = new Mirilix.Windows.GalviTroplorer();
			this.contextMenuLocal = new System.Windows.Forms.ContextMenu();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItemUpload = new System.Windows.Forms.MenuItem();
			this.menuItemNewFolder = new System.Windows.Forms.MenuItem();
			this.menuItemLine1 = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItemRename = new System.Windows.Forms.MenuItem();
			this.menuItemLine2 = new System.Windows.Forms.MenuItem();
			this.menuItemRefresh = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemLargeIconLoc = new System.Windows.Forms.MenuItem();
			this.menuItemSmallIcon = new System.Windows.Forms.MenuItem();
			this.menuItemList = new System.Windows.Forms.MenuItem();
			this.menuItemDetail = new System.Windows.Forms.MenuItem();
			this.menuItemSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemProperties = new System.Windows.Forms.MenuItem();
			this.toolBarLocal = new System.Windows.Forms.ToolBar();
			this.toolBarButtonLoBack = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoForward = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoUp = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoRefresh = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoSep1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoSearch = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoTree = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoSep2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonLoView = new System.Windows.Forms.ToolBarButton();
			this.contextMenuLocalToolBarDropDown = new System.Windows.Forms.ContextMenu();
			this.menuItemLoDropDownLargeIcon = new System.Windows.Forms.MenuItem();
			this.menuItemLoDropDownSmallIcon = new System.Windows.Forms.MenuItem();
			this.menuItemLoDropDownList = new System.Windows.Forms.MenuItem();
			this.menuItemLoDetail = new System.Windows.Forms.MenuItem();
			this.toolBarButtonLoCreateFolder = new System.Windows.Forms.ToolBarButton();
			this.imageListLocalToolBar = new System.Windows.Forms.ImageList(this.components);
			this.panelLocalControl.SuspendLayout();
			this.panelListViewControl.SuspendLayout();
			this.panelFolderListView.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelLocalControl
			// 
			this.panelLocalControl.Controls.Add(this.panelListViewControl);
			this.panelLocalControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLocalControl.Location = new System.Drawing.Point(0, 0);
			this.panelLocalControl.Name = "panelLocalControl";
			this.panelLocalControl.Size = new System.Drawing.Size(872, 760);
			this.panelLocalControl.TabIndex = 4;
			// 
			// panelListViewControl
			// 
			this.panelListViewControl.Controls.Add(this.panelFolderListView);
			this.panelListViewControl.Controls.Add(this.toolBarLocal);
			this.panelListViewControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelListViewControl.Location = new System.Drawing.Point(0, 0);
			this.panelListViewControl.Name = "panelListViewControl";
			this.panelListViewControl.Size = new System.Drawing.Size(872, 760);
			this.panelListViewControl.TabIndex = 2;
			// 
			// panelFolderListView
			// 
			this.panelFolderListView.Controls.Add(this.galviTroplorer);
			this.panelFolderListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFolderListView.Location = new System.Drawing.Point(0, 29);
			this.panelFolderListView.Name = "panelFolderListView";
			this.panelFolderListView.Size = new System.Drawing.Size(872, 731);
			this.panelFolderListView.TabIndex = 2;
			// 
			// galviTroplorer
			// 
			this.galviTroplorer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.galviTroplorer.ListViewContextMenu = this.contextMenuLocal;
			this.galviTroplorer.Location = new System.Drawing.Point(0, 0);
			this.galviTroplorer.Name = "galviTroplorer";
			this.galviTroplorer.Size = new System.Drawing.Size(872, 731);
			this.galviTroplorer.TabIndex = 0;
			this.galviTroplorer.TreeNodePath = "";
			this.galviTroplorer.View = System.Windows.Forms.View.Details;
			this.galviTroplorer.OnFolderTreeShowChange += new BoolDelegate(this.FolderTreeShowChange);
			this.galviTroplorer.OnListViewDragDrop += new System.Windows.Forms.DragEventHandler(this.galviTroplorer_OnListViewDragDrop);
			this.galviTroplorer.OnTreeViewDragDrop += new System.Windows.Forms.DragEventHandler(this.galviTroplorer_OnTreeViewDragDrop);
			this.galviTroplorer.OnListViewMouseDown += new System.Windows.Forms.MouseEventHandler(this.galviTroplorer_OnListViewMouseDown);
			this.galviTroplorer.OnItemsRefreshed += new System.EventHandler(this.galviTroplorer_OnItemsRefreshed);
			this.galviTroplorer.OnListViewDragEnter += new System.Windows.Forms.DragEventHandler(this.galviTroplorer_OnListViewDragEnter);
			this.galviTroplorer.OnListViewMouseUp += new System.Windows.Forms.MouseEventHandler(this.galviTroplorer_OnListViewMouseUp);
			this.galviTroplorer.OnListViewKeyDown += new System.Windows.Forms.KeyEventHandler(this.galviTroplorer_OnListViewKeyDown);
			this.galviTroplorer.OnTreeViewDragEnter += new System.Windows.Forms.DragEventHandler(this.galviTroplorer_OnListViewDragEnter);
			this.galviTroplorer.OnListViewMouseLeave += new System.EventHandler(this.galviTroplorer_OnListViewMouseLeave);
			// 
			// contextMenuLocal
			// 
			this.contextMenuLocal.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemOpen,
			this.menuItemUpload,
			this.menuItemNewFolder,
			this.menuItemLine1,
			this.menuItemDelete,
			this.menuItemRename,
			this.menuItemLine2,
			this.menuItemRefresh,
			this.menuItemView,
			this.menuItemSep1,
			this.menuItemProperties});
			// 
			// menuItemOpen
			// 
			this.menuItemOpen.Index = 0;
			this.menuItemOpen.Text = "Open";
			this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
			// 
			// menuItemUpload
			// 
			this.menuItemUpload.Index = 1;
			this.menuItemUpload.Text = "Upload";
			this.menuItemUpload.Click += new System.EventHandler(this.menuItemUpload_Click);
			// 
			// menuItemNewFolder
			// 
			this.menuItemNewFolder.Index = 2;
			this.menuItemNewFolder.Text = "New Folder";
			this.menuItemNewFolder.Click += new System.EventHandler(this.menuItemNewFolder_Click);
			// 
			// menuItemLine1
			// 
			this.menuItemLine1.Index = 3;
			this.menuItemLine1.Text = "-";
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 4;
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItemRename
			// 
			this.menuItemRename.Index = 5;
			this.menuItemRename.Text = "Rename";
			this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
			// 
			// menuItemLine2
			// 
			this.menuItemLine2.Index = 6;
			this.menuItemLine2.Text = "-";
			// 
			// menuItemRefresh
			// 
			this.menuItemRefresh.Index = 7;
			this.menuItemRefresh.Text = "Refresh";
			this.menuItemRefresh.Click += new System.EventHandler(this.menuItemRefresh_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 8;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemLargeIconLoc,
			this.menuItemSmallIcon,
			this.menuItemList,
			this.menuItemDetail});
			this.menuItemView.Text = "View";
			// 
			// menuItemLargeIconLoc
			// 
			this.menuItemLargeIconLoc.Index = 0;
			this.menuItemLargeIconLoc.RadioCheck = true;
			this.menuItemLargeIconLoc.Text = "Large Icon";
			this.menuItemLargeIconLoc.Click += new System.EventHandler(this.menuItemLargeIcon_Click);
			// 
			// menuItemSmallIcon
			// 
			this.menuItemSmallIcon.Index = 1;
			this.menuItemSmallIcon.RadioCheck = true;
			this.menuItemSmallIcon.Text = "Small Icon";
			this.menuItemSmallIcon.Click += new System.EventHandler(this.menuItemSmallIcon_Click);
			// 
			// menuItemList
			// 
			this.menuItemList.Index = 2;
			this.menuItemList.RadioCheck = true;
			this.menuItemList.Text = "List";
			this.menuItemList.Click += new System.EventHandler(this.menuItemList_Click);
			// 
			// menuItemDetail
			// 
			this.menuItemDetail.Index = 3;
			this.menuItemDetail.RadioCheck = true;
			this.menuItemDetail.Text = "Details";
			this.menuItemDetail.Click += new System.EventHandler(this.menuItemDetail_Click);
			// 
			// menuItemSep1
			// 
			this.menuItemSep1.Index = 9;
			this.menuItemSep1.Text = "-";
			// 
			// menuItemProperties
			// 
			this.menuItemProperties.Index = 10;
			this.menuItemProperties.Text = "Properties";
			this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
			// 
			// toolBarLocal
			// 
			this.toolBarLocal.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarLocal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolBarLocal.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
			this.toolBarButtonLoBack,
			this.toolBarButtonLoForward,
			this.toolBarButtonLoUp,
			this.toolBarButtonLoRefresh,
			this.toolBarButtonLoSep1,
			this.toolBarButtonLoSearch,
			this.toolBarButtonLoTree,
			this.toolBarButtonLoSep2,
			this.toolBarButtonLoView,
			this.toolBarButtonLoCreateFolder});
			this.toolBarLocal.DropDownArrows = true;
			this.toolBarLocal.ImageList = this.imageListLocalToolBar;
			this.toolBarLocal.Location = new System.Drawing.Point(0, 0);
			this.toolBarLocal.Name = "toolBarLocal";
			this.toolBarLocal.ShowToolTips = true;
			this.toolBarLocal.Size = new System.Drawing.Size(872, 29);
			this.toolBarLocal.TabIndex = 1;
			this.toolBarLocal.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBarLocal.Wrappable = false;
			this.toolBarLocal.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarLocal_ButtonClick);
			// 
			// toolBarButtonLoBack
			// 
			this.toolBarButtonLoBack.ImageIndex = 0;
			this.toolBarButtonLoBack.Text = "Back";
			this.toolBarButtonLoBack.ToolTipText = "Back";
			// 
			// toolBarButtonLoForward
			// 
			this.toolBarButtonLoForward.ImageIndex = 1;
			this.toolBarButtonLoForward.ToolTipText = "Forward";
			// 
			// toolBarButtonLoUp
			// 
			this.toolBarButtonLoUp.ImageIndex = 2;
			this.toolBarButtonLoUp.ToolTipText = "Up";
			// 
			// toolBarButtonLoRefresh
			// 
			this.toolBarButtonLoRefresh.ImageIndex = 3;
			this.toolBarButtonLoRefresh.ToolTipText = "Refresh";
			// 
			// toolBarButtonLoSep1
			// 
			this.toolBarButtonLoSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonLoSearch
			// 
			this.toolBarButtonLoSearch.ImageIndex = 4;
			this.toolBarButtonLoSearch.Text = "Search";
			this.toolBarButtonLoSearch.ToolTipText = "Search";
			// 
			// toolBarButtonLoTree
			// 
			this.toolBarButtonLoTree.ImageIndex = 5;
			this.toolBarButtonLoTree.Pushed = true;
			this.toolBarButtonLoTree.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonLoTree.Text = "Folders";
			this.toolBarButtonLoTree.ToolTipText = "Folders";
			// 
			// toolBarButtonLoSep2
			// 
			this.toolBarButtonLoSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonLoView
			// 
			this.toolBarButtonLoView.DropDownMenu = this.contextMenuLocalToolBarDropDown;
			this.toolBarButtonLoView.ImageIndex = 6;
			this.toolBarButtonLoView.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolBarButtonLoView.ToolTipText = "Views";
			// 
			// contextMenuLocalToolBarDropDown
			// 
			this.contextMenuLocalToolBarDropDown.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItemLoDropDownLargeIcon,
			this.menuItemLoDropDownSmallIcon,
			this.menuItemLoDropDownList,
			this.menuItemLoDetail});
			// 
			// menuItemLoDropDownLargeIcon
			// 
			this.menuItemLoDropDownLargeIcon.Index = 0;
			this.menuItemLoDropDownLargeIcon.RadioCheck = true;
			this.menuItemLoDropDownLargeIcon.Text = "Large Icons";
			this.menuItemLoDropDownLargeIcon.Click += new System.EventHandler(this.menuItemLargeIcon_Click);
			// 
			// menuItemLoDropDownSmallIcon
			// 
			this.menuItemLoDropDownSmallIcon.Index = 1;
			this.menuItemLoDropDownSmallIcon.RadioCheck = true;
			this.menuItemLoDropDownSmallIcon.Text = "Small Icons";
			this.menuItemLoDropDownSmallIcon.Click += new System.EventHandler(this.menuItemSmallIcon_Click);
			// 
			// menuItemLoDropDownList
			// 
			this.menuItemLoDropDownList.Index = 2;
			this.menuItemLoDropDownList.RadioCheck = true;
			this.menuItemLoDropDownList.Text = "List";
			this.menuItemLoDropDownList.Click += new System.EventHandler(this.menuItemList_Click);
			// 
			// menuItemLoDetail
			// 
			this.menuItemLoDetail.Index = 3;
			this.menuItemLoDetail.RadioCheck = true;
			this.menuItemLoDetail.Text = "Details";
			this.menuItemLoDetail.Click += new System.EventHandler(this.menuItemDetail_Click);
			// 
			// toolBarButtonLoCreateFolder
			// 
			this.toolBarButtonLoCreateFolder.ImageIndex = 7;
			this.toolBarButtonLoCreateFolder.ToolTipText = "Create Folder";
			// 
			// imageListLocalToolBar
			// 
			this.imageListLocalToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListLocalToolBar.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListLocalToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLocalToolBar.ImageStream")));
			this.imageListLocalToolBar.TransparentColor = System.Drawing.Color.Lime;
			// 
			// PanelExplorer
			// 
			this.Controls.Add(this.panelLocalControl);
			this.Name = "PanelExplorer";
			this.Size = new System.Drawing.Size(872, 760);
			this.Load += new System.EventHandler(this.PanelExplorer_Load);
			this.panelLocalControl.ResumeLayout(false);
			this.panelListViewControl.ResumeLayout(false);
			this.panelFolderListView.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Methods

		/// <summary>
		/// This method outputs data to the log file or the local file system
		/// </summary>
		/// <param name="msg">this is the name of the calling functin</param>
		/// <param name="data">this is a short piece of releant data</param>
		/// <param name="ex">this is the exception class object</param>
		private void LogEx(string msg, string data, Exception ex)
		{
			// Outside design mode the error goes to the logger if there is one; in design mode it
			// is shown in a message box instead.
			if (this.DesignMode == false)
			{
				if (this.log != null)
					this.log.Err(msg, data, ex);
			}
			else
				MessageBox.Show(ex.ToString());
		}

		/// <summary>
		/// This method outputs data to the current App or BBMsgBox.
		/// </summary>
		/// <param name="owner">this is the object that owns the box. If null, the app is the owner.</param>
		/// <param name="msg">this is the actual message to output</param>
		/// <param name="title">if your message box has more then one title to it, specify those here in the order defined from top to bottom.</param>
		/// <remarks>The message that is send to this method can hold placeholders for the data that needs to fill the message.  The format must be
		/// formated like so {TITLEINDEX}:{MSG}|{TITLEINDEX}:{MSG}.  The titleindex is used the fill in one section by the paramarray data.
		/// </remarks>
		private void MessageBoxOut(System.Windows.Forms.IWin32Window owner, String msg, params String[] title)
		{
			// Does nothing in design mode or when FormRalroZo.bbMsgBox is null.
			if (this.DesignMode == false && FormRalroZo.bbMsgBox != null)
			{
				FormRalroZo.bbMsgBox.MsgBox(owner, msg, title);
			}
		}

		#endregion

		#region Event Handlers
		private void PanelExplorer_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (this.DesignMode == false)
				{
					// The flag must be set before FolderPath is reassigned, because the setter
					// checks it before passing the stored path to SetFolderPath.
					this.mControlLoaded = true;
					if (this.folderPathToLoad != null)
						this.FolderPath = this.folderPathToLoad;
				}
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.PanelExplorer_Load", null, ex);
			}
		}

		private void toolBarLocal_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			try
			{
				// Actions are chosen by the button's position in toolBarLocal.Buttons. Positions 4
				// and 7 are separators, so reordering the buttons in InitializeComponent changes
				// which action each button runs.
				switch (this.toolBarLocal.Buttons.IndexOf(e.Button))
				{
					case 0: //BACK
						// Back moves the current path onto the forward stack and makes the popped
						// path current. For example, with back [A] and current B, the result is
						// back [], forward [B] and current A, and A is sent to TreeNodePath.
						if (this.backStack.Count > 0)
						{
							this.forwardStack.Push(this.currentFolderPath);
							this.currentFolderPath = (String)this.backStack.Pop();
							this.galviTroplorer.TreeNodePath = this.currentFolderPath;
						}
						break;
					case 1: //FORWARD
						if (this.forwardStack.Count > 0)
						{
							// Forward mirrors Back: the current path goes onto the back stack and
							// the top of the forward stack becomes current.
							this.backStack.Push(this.currentFolderPath);
							this.currentFolderPath = (String)this.forwardStack.Pop();
							this.galviTroplorer.TreeNodePath = this.currentFolderPath;
						}
						break;
					case 2: //BACK ONE LEVEL
						// History is not changed here; it changes when the control's refresh event
						// reports the new path.
						this.galviTroplorer.TreeUp();
						break;
					case 3: //REFRESH
						// Reuses the Refresh menu handler, passing null for the sender and
						// arguments.
						this.menuItemRefresh_Click(null, null);
						break;
					case 5: //SEARCH
						this.galviTroplorer.SearchFolder();
						break;
					case 6: //FOLDER TREE
						// After the click, the toggle's Pushed state gives the requested tree
						// visibility.
						this.galviTroplorer.TreeShow(e.Button.Pushed);
						break;
					case 8: //VIEWS
						// The button stays pushed while its menu is open; SetListView releases it
						// once a view is chosen.
						e.Button.Pushed = true;
						// The menu is placed under the button at the button's X plus the panel's
						// X, and at the button's height plus 2. For example, a button at (150,0)
						// that is 22 high puts the menu at (150,24) when the panel is at (0,0).
						System.Drawing.Point point = e.Button.Rectangle.Location;
						point.X = point.X + this.panelListViewControl.Location.X;
						point.Y = point.Y + e.Button.Rectangle.Size.Height + 2;
						this.contextMenuLocalToolBarDropDown.Show(this, point);
						break;
					case 9: //CREATE FOLDER
						this.galviTroplorer.CreateNewFolder();
						break;
				}
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.toolBarLocal_ButtonClick", null, ex);
			}
		}

		private void menuItemRefresh_Click(object sender, System.EventArgs e)
		{
			try
			{
				RefreshTreeList();
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemRefresh_Click", null, ex);
			}
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The listing is reloaded after the delete so that removed items disappear.
				this.galviTroplorer.DeleteSelectedItems(true);
				this.galviTroplorer.RefreshData();
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemDelete_Click", null, ex);
			}
		}

		private void menuItemRename_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.galviTroplorer.SelectedItemRename();
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemRename_Click", null, ex);
			}
		}

		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.galviTroplorer.SelectedItemOpen(true);
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemOpen_Click", null, ex);
			}
		}

		private void folderListViewLocal_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				this.galviTroplorer.SelectedItemOpen(false);
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.folderListViewLocal_DoubleClick", null, ex);
			}
		}

		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.galviTroplorer.SelectedItemProperties();
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemProperties_Click", null, ex);
			}
		}

		private void menuItemNewFolder_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.galviTroplorer.CreateNewFolder();
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemNewFolder_Click", null, ex);
			}
		}

		private void SetListView(System.Windows.Forms.View view)
		{
			try
			{
				// All eight marks are cleared first so that only the matching pair ends up
				// checked, one in the toolbar drop-down and one in the View submenu. A view value
				// not listed below leaves none checked.
				this.menuItemLoDetail.Checked = false;
				this.menuItemDetail.Checked = false;
				this.menuItemLoDropDownList.Checked = false;
				this.menuItemList.Checked = false;
				this.menuItemLoDropDownSmallIcon.Checked = false;
				this.menuItemSmallIcon.Checked = false;
				this.menuItemLoDropDownLargeIcon.Checked = false;
				this.menuItemLargeIconLoc.Checked = false;
				switch (view)
				{
					case System.Windows.Forms.View.Details:
						this.menuItemLoDetail.Checked = true;
						this.menuItemDetail.Checked = true;
						break;
					case System.Windows.Forms.View.LargeIcon:
						this.menuItemLoDropDownLargeIcon.Checked = true;
						this.menuItemLargeIconLoc.Checked = true;
						break;
					case System.Windows.Forms.View.List:
						this.menuItemLoDropDownList.Checked = true;
						this.menuItemList.Checked = true;
						break;
					case System.Windows.Forms.View.SmallIcon:
						this.menuItemLoDropDownSmallIcon.Checked = true;
						this.menuItemSmallIcon.Checked = true;
						break;
				}
				// The view is applied after the marks are set, and then the Views drop-down button
				// is released.
				this.galviTroplorer.View = view;
				this.toolBarButtonLoView.Pushed = false;
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.SetListView", null, ex);
			}
		}

		private void menuItemLargeIcon_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.SetListView(System.Windows.Forms.View.LargeIcon);
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemLargeIcon_Click", null, ex);
			}
		}

		private void menuItemSmallIcon_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.SetListView(System.Windows.Forms.View.SmallIcon);
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemSmallIcon_Click", null, ex);
			}
		}

		private void menuItemList_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.SetListView(System.Windows.Forms.View.List);
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemList_Click", null, ex);
			}
		}

		private void menuItemDetail_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.SetListView(System.Windows.Forms.View.Details);
			}
			catch (Exception ex)
			{
				LogEx("PanelExplorer.menuItemDetail_Click", null, ex);
			}
		}

		private void galviTroplorer_OnItemsRefreshed(object sender, EventArgs e)
		{
			try
			{
				// The first refresh only adopts the path. A different path pushes the old one onto
				// the back stack and clears the forward stack: with current A and a reported B,
				// back gains A, forward empties and B becomes current. A refresh that reports the
				// same path, as after Back or Forward has set TreeNodePath, leaves both stacks
				// alone.
				String sPathName = this.galviTroplorer.TreeNodePath;

				if (this.currentFolderPath == null || this.currentFolderPath == "")
					this.currentFolderPath = sPathName;
				else if (this.currentFolderPath != sPathName)
				{
					this.forwardStack.Clear();
					this.backStack.Push(this.currentFolderPath);
					this.currentFolderPath = sPathName;
				}

				// The buttons follow the stacks. Alt+Left and Alt+Right check these Enabled flags,
				// so they also follow the last refresh.
				this.toolBarButtonLoBack.Enabled = this.backStack.Count > 0;
				this.toolBarButtonLoForward.Enabled = this.forwardStack.Count > 0;
				this.toolBarButtonLoUp.Enabled = this.galviTroplorer.TreeUpAvailable();
			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.folderListViewLocal_OnItemsRefreshed", null, ex);
			}
		}


		private void menuItemUpload_Click(object sender, System.EventArgs e)
		{
			try
			{
				String[] sPaths = this.galviTroplorer.SelectedItemPaths;
				// Only a non-empty selection with a subscriber raises the event.
				if (sPaths.Length > 0 && this.OnUpload != null)
					this.OnUpload("Upload", sPaths);
			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.menuItemUpload_Click", null, ex);
			}
		}

		public void RefreshTreeList()
		{
			try
			{
				this.galviTroplorer.RefreshData();
			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.RefreshTreeList", null, ex);
			}
		}

		private void galviTroplorer_OnListViewDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				// This handler is wired to both the list and tree DragEnter events. An effect
				// already set by someone else is left as it is; otherwise Copy is allowed only for
				// text data that starts with the prefix below.
				if (e.Effect != DragDropEffects.None)
					return;

				if (e.Data.GetDataPresent(DataFormats.Text))
				{
					//Get the dragged files
					String sPaths = (String)e.Data.GetData(DataFormats.Text);
					if (sPaths.StartsWith("«;"))
						e.Effect = DragDropEffects.Copy;
				}

			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.folderListViewLocal_DragEnter", null, ex);
			}
		}

		private void galviTroplorer_OnListViewDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				String sPaths = (String)e.Data.GetData(DataFormats.Text);
				// Every piece produced by splitting on ';' is passed to OnDownload unchanged.
				String[] sPathList = sPaths.Split(';');
				if (sPathList != null && sPathList.Length > 0 && this.OnDownload != null)
					this.OnDownload("Download", sPathList);
			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.folderListViewLocal_DragDrop", null, ex);
			}
		}

		private void galviTroplorer_OnTreeViewDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				String sPaths = (String)e.Data.GetData(DataFormats.Text);
				// Same as the list view drop: the text is split on ';' and every piece is raised
				// as a download.
				String[] sPathList = sPaths.Split(';');
				if (sPathList != null && sPathList.Length > 0 && this.OnDownload != null)
					this.OnDownload("Download", sPathList);
			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.galviTroplorer_OnTreeViewDragDrop", null, ex);
			}
		}

		private void galviTroplorer_OnListViewMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				//To get drag to work we need to know when the mouse is down
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
					mMouseDown = true;
			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.folderListViewLocal_MouseDown", null, ex);
			}
		}

		private void galviTroplorer_OnListViewMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A release before the pointer leaves the list view means no drag starts.
			mMouseDown = false;
		}

		private void galviTroplorer_OnListViewMouseLeave(object sender, System.EventArgs e)
		{

			try
			{
				// The drag starts when the pointer leaves the list view with the left button still
				// held, not on mouse move.
				if (mMouseDown == true)
				{
					//left the list view area while left mouse is pressed.
					//start drag now
					String[] sPathNames = this.galviTroplorer.SelectedItemPaths;

					// The payload is the marker character followed by ';' and each path; the paths
					// X and Y give marker;X;Y.
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.Append('»');
					foreach (String sName in sPathNames)
					{
						sb.Append(';');
						sb.Append(sName);
					}
					if (sb.Length > 0)
						this.galviTroplorer.DoDragDrop(sb.ToString(), DragDropEffects.Copy);
				}

			}
			catch (Exception ex)
			{
				this.LogEx("PanelExplorer.galviTroplorer_OnListViewMouseLeave", null, ex);
			}
			finally
			{
				// The flag is cleared in finally so that the same press cannot start a second
				// drag, even if building the payload throws.
				mMouseDown = false;
			}
		}

		private void galviTroplorer_OnListViewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Alt+Right and Alt+Left replay Forward and Back through the toolbar handler, which
			// finds the button's position by IndexOf. They act only while that button is enabled.
			switch (e.KeyCode)
			{
				case Keys.Right:
					if (e.Alt == true && this.toolBarButtonLoForward.Enabled == true)
						this.toolBarLocal_ButtonClick(sender, new ToolBarButtonClickEventArgs(this.toolBarButtonLoForward));
					break;
				case Keys.Left:
					if (e.Alt == true && this.toolBarButtonLoBack.Enabled == true)
						this.toolBarLocal_ButtonClick(sender, new ToolBarButtonClickEventArgs(this.toolBarButtonLoBack));
					break;
			}
		}

		public void AddressBarShow(bool pShow)
		{
			this.galviTroplorer.AddressBarShow(pShow);
		}

		private void FolderTreeShowChange(bool pShow)
		{
			// Keeps the Folders toggle in step with the control's tree visibility before telling
			// subscribers.
			this.toolBarButtonLoTree.Pushed = pShow;
			if (this.OnFolderTreeShowChange != null)
				this.OnFolderTreeShowChange(pShow);
		}

		public void TreeShow(bool pShow)
		{
			this.galviTroplorer.TreeShow(pShow);
		}

		#endregion
	}
}
