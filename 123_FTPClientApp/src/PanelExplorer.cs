/*
 * Wraps an embedded galviTroplorer control with a toolbar, a right-click menu and a view
 * drop-down, and turns their clicks into calls on that control. Back and forward history lives in
 * two stacks of path strings: every OnItemsRefreshed event compares the control's current tree
 * path with currentPath and records the change. Text dropped on the list or tree is split on
 * semicolons and passed to the host through OnDownload, while the Upload menu item passes the
 * selected item paths through OnUpload. A folder path set before the Load event is stored and
 * applied once Load runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Utilities.Windows;
using Mirilix.Windows.Utilities;

namespace FTPClientApp
{
  public class PanelExplorer : UserControl
  {
    /// <summary>
    /// Taken from FormRalroZo.log outside design mode and also handed to galviTroplorer, so both
    /// report errors to the same log; it stays null in the designer.
    /// </summary>
    private Lager log;
    /// <summary>
    /// Paths visited before currentPath, most recent on top; Back pops from here and pushes
    /// currentPath onto forwardStack.
    /// </summary>
    private Stack backStack;
    /// <summary>
    /// Path last recorded as current; null or empty until the first OnItemsRefreshed, which then
    /// adopts the tree path without pushing any history.
    /// </summary>
    private string currentPath;
    private Stack forwardStack;
    /// <summary>
    /// Last value given to the FolderPath setter, kept so PanelExplorer_Load can apply a path set
    /// before the control was loaded.
    /// </summary>
    private string pendingFolderPath;
    /// <summary>
    /// Set by PanelExplorer_Load outside design mode; until then the FolderPath setter only stores
    /// its value.
    /// </summary>
    private bool loaded;
    /// <summary>
    /// True between a left-button MouseDown in the list and the next MouseUp or MouseLeave; a
    /// MouseLeave while it is set starts an outgoing drag.
    /// </summary>
    private bool leftMouseDown;
    private Panel panelLocalControl;
    private ImageList imageListLocalToolBar;
    private ContextMenu contextMenuLocalView;
    private MenuItem menuItemSep0;
    private ContextMenu contextMenuViews;
    private MenuItem menuItemLargeIcon;
    private MenuItem menuItemSmallIcon;
    private MenuItem menuItemList;
    private MenuItem menuItemOpen;
    private MenuItem menuItemUpload;
    private MenuItem menuItemNewFolder;
    private MenuItem menuItemDelete;
    private MenuItem menuItemRename;
    private MenuItem menuItemSep1;
    private MenuItem menuItemRefresh;
    private MenuItem menuItemView;
    private MenuItem menuItemPULargeIcon;
    private MenuItem menuItemPUSmallIcon;
    private MenuItem menuItemPUList;
    private MenuItem menuItemPUDetails;
    private MenuItem menuItemSep2;
    private MenuItem menuItemProperties;
    private MenuItem menuItemDetails;
    private Panel panelFolderListView;
    private ToolBar toolBarLocal;
    private ToolBarButton toolBarButtonBack;
    private ToolBarButton toolBarButtonForward;
    private ToolBarButton toolBarButtonUpDir;
    private ToolBarButton toolBarButtonRefresh;
    private ToolBarButton toolBarButtonSep1;
    private ToolBarButton toolBarButtonSearch;
    private ToolBarButton toolBarButtonFolders;
    private ToolBarButton toolBarButtonSep2;
    private ToolBarButton toolBarButtonViews;
    private ToolBarButton toolBarButtonCreateFolder;
    private Panel panelListViewControl;
    private GalviTroplorer galviTroplorer;
    private IContainer components;

    /// <summary>
    /// Raised with the new state whenever galviTroplorer reports that its folder tree was shown or
    /// hidden.
    /// </summary>
    public event BoolDelegate OnFolderTreeShowChange;

    /// <summary>
    /// Raised with the command "Upload" and the selected item paths; never raised when nothing is
    /// selected.
    /// </summary>
    public event OnCommandDelegate OnUpload;

    /// <summary>
    /// Raised with the command "Download" and the semicolon-split pieces of text dropped on the
    /// list or tree.
    /// </summary>
    public event OnCommandDelegate OnDownload;

    public PanelExplorer()
    {
      try
      {
        // DesignMode is checked so that the designer never reads FormRalroZo.log.
        if (!this.DesignMode)
          this.log = FormRalroZo.log;
        this.backStack = new Stack();
        this.forwardStack = new Stack();
        this.currentPath = (string) null;
        this.pendingFolderPath = (string) null;
        this.loaded = false;
        this.leftMouseDown = false;
        this.InitializeComponent();
        if (!this.DesignMode)
          this.galviTroplorer.SetLog(this.log);
        // Sets the galviTroplorer view and also checks the Details entries in both view menus, so
        // the check marks match the view from the start.
        this.SetListView(View.Details);
      }
      catch (Exception ex)
      {
        // At runtime a construction failure is swallowed; only in the designer is it shown in a
        // message box.
        if (!this.DesignMode)
          return;
        MessageBox.Show(ex.ToString());
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the panels, menus and toolbar and subscribes to galviTroplorer's events; the tree and
    /// list DragEnter events share one handler, and so do the two menu items for each view. Toolbar
    /// buttons have no click handlers of their own: toolBarLocal_ButtonClick tells them apart by
    /// their position in the Buttons collection, so reordering the AddRange array changes which
    /// action each button runs.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = (IContainer) new System.ComponentModel.Container();
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (PanelExplorer));
      this.panelLocalControl = new Panel();
      this.panelListViewControl = new Panel();
      this.panelFolderListView = new Panel();
      this.galviTroplorer = new GalviTroplorer();
      this.contextMenuLocalView = new ContextMenu();
      this.menuItemOpen = new MenuItem();
      this.menuItemUpload = new MenuItem();
      this.menuItemNewFolder = new MenuItem();
      this.menuItemSep0 = new MenuItem();
      this.menuItemDelete = new MenuItem();
      this.menuItemRename = new MenuItem();
      this.menuItemSep1 = new MenuItem();
      this.menuItemRefresh = new MenuItem();
      this.menuItemView = new MenuItem();
      this.menuItemPULargeIcon = new MenuItem();
      this.menuItemPUSmallIcon = new MenuItem();
      this.menuItemPUList = new MenuItem();
      this.menuItemPUDetails = new MenuItem();
      this.menuItemSep2 = new MenuItem();
      this.menuItemProperties = new MenuItem();
      this.toolBarLocal = new ToolBar();
      this.toolBarButtonBack = new ToolBarButton();
      this.toolBarButtonForward = new ToolBarButton();
      this.toolBarButtonUpDir = new ToolBarButton();
      this.toolBarButtonRefresh = new ToolBarButton();
      this.toolBarButtonSep1 = new ToolBarButton();
      this.toolBarButtonSearch = new ToolBarButton();
      this.toolBarButtonFolders = new ToolBarButton();
      this.toolBarButtonSep2 = new ToolBarButton();
      this.toolBarButtonViews = new ToolBarButton();
      this.contextMenuViews = new ContextMenu();
      this.menuItemLargeIcon = new MenuItem();
      this.menuItemSmallIcon = new MenuItem();
      this.menuItemList = new MenuItem();
      this.menuItemDetails = new MenuItem();
      this.toolBarButtonCreateFolder = new ToolBarButton();
      this.imageListLocalToolBar = new ImageList(this.components);
      this.panelLocalControl.SuspendLayout();
      this.panelListViewControl.SuspendLayout();
      this.panelFolderListView.SuspendLayout();
      this.SuspendLayout();
      this.panelLocalControl.AccessibleDescription = (string) null;
      this.panelLocalControl.AccessibleName = (string) null;
      componentResourceManager.ApplyResources((object) this.panelLocalControl, "panelLocalControl");
      this.panelLocalControl.BackgroundImage = (Image) null;
      this.panelLocalControl.Controls.Add((Control) this.panelListViewControl);
      this.panelLocalControl.Font = (Font) null;
      this.panelLocalControl.Name = "panelLocalControl";
      this.panelListViewControl.AccessibleDescription = (string) null;
      this.panelListViewControl.AccessibleName = (string) null;
      componentResourceManager.ApplyResources((object) this.panelListViewControl, "panelListViewControl");
      this.panelListViewControl.BackgroundImage = (Image) null;
      this.panelListViewControl.Controls.Add((Control) this.panelFolderListView);
      this.panelListViewControl.Controls.Add((Control) this.toolBarLocal);
      this.panelListViewControl.Font = (Font) null;
      this.panelListViewControl.Name = "panelListViewControl";
      this.panelFolderListView.AccessibleDescription = (string) null;
      this.panelFolderListView.AccessibleName = (string) null;
      componentResourceManager.ApplyResources((object) this.panelFolderListView, "panelFolderListView");
      this.panelFolderListView.BackgroundImage = (Image) null;
      this.panelFolderListView.Controls.Add((Control) this.galviTroplorer);
      this.panelFolderListView.Font = (Font) null;
      this.panelFolderListView.Name = "panelFolderListView";
      this.galviTroplorer.AccessibleDescription = (string) null;
      this.galviTroplorer.AccessibleName = (string) null;
      componentResourceManager.ApplyResources((object) this.galviTroplorer, "galviTroplorer");
      this.galviTroplorer.BackgroundImage = (Image) null;
      this.galviTroplorer.Font = (Font) null;
      this.galviTroplorer.ListViewContextMenu = this.contextMenuLocalView;
      this.galviTroplorer.Name = "galviTroplorer";
      this.galviTroplorer.TreeNodePath = "";
      this.galviTroplorer.View = View.Details;
      this.galviTroplorer.OnTreeViewDragEnter += new DragEventHandler(this.folderListViewLocal_DragEnter);
      this.galviTroplorer.OnTreeViewDragDrop += new DragEventHandler(this.galviTroplorer_OnTreeViewDragDrop);
      this.galviTroplorer.OnListViewMouseUp += new MouseEventHandler(this.folderListViewLocal_MouseUp);
      this.galviTroplorer.OnFolderTreeShowChange += new BoolDelegate(this.galviTroplorer_OnFolderTreeShowChange);
      this.galviTroplorer.OnItemsRefreshed += new EventHandler(this.folderListViewLocal_OnItemsRefreshed);
      this.galviTroplorer.OnListViewDragEnter += new DragEventHandler(this.folderListViewLocal_DragEnter);
      this.galviTroplorer.OnListViewKeyDown += new KeyEventHandler(this.folderListViewLocal_KeyDown);
      this.galviTroplorer.OnListViewDragDrop += new DragEventHandler(this.folderListViewLocal_DragDrop);
      this.galviTroplorer.OnListViewMouseLeave += new EventHandler(this.galviTroplorer_OnListViewMouseLeave);
      this.galviTroplorer.OnListViewMouseDown += new MouseEventHandler(this.folderListViewLocal_MouseDown);
      this.contextMenuLocalView.MenuItems.AddRange(new MenuItem[11]
      {
        this.menuItemOpen,
        this.menuItemUpload,
        this.menuItemNewFolder,
        this.menuItemSep0,
        this.menuItemDelete,
        this.menuItemRename,
        this.menuItemSep1,
        this.menuItemRefresh,
        this.menuItemView,
        this.menuItemSep2,
        this.menuItemProperties
      });
      componentResourceManager.ApplyResources((object) this.contextMenuLocalView, "contextMenuLocalView");
      componentResourceManager.ApplyResources((object) this.menuItemOpen, "menuItemOpen");
      this.menuItemOpen.Index = 0;
      this.menuItemOpen.Click += new EventHandler(this.menuItemOpen_Click);
      componentResourceManager.ApplyResources((object) this.menuItemUpload, "menuItemUpload");
      this.menuItemUpload.Index = 1;
      this.menuItemUpload.Click += new EventHandler(this.menuItemUpload_Click);
      componentResourceManager.ApplyResources((object) this.menuItemNewFolder, "menuItemNewFolder");
      this.menuItemNewFolder.Index = 2;
      this.menuItemNewFolder.Click += new EventHandler(this.menuItemNewFolder_Click);
      componentResourceManager.ApplyResources((object) this.menuItemSep0, "menuItemSep0");
      this.menuItemSep0.Index = 3;
      componentResourceManager.ApplyResources((object) this.menuItemDelete, "menuItemDelete");
      this.menuItemDelete.Index = 4;
      this.menuItemDelete.Click += new EventHandler(this.menuItemDelete_Click);
      componentResourceManager.ApplyResources((object) this.menuItemRename, "menuItemRename");
      this.menuItemRename.Index = 5;
      this.menuItemRename.Click += new EventHandler(this.menuItemRename_Click);
      componentResourceManager.ApplyResources((object) this.menuItemSep1, "menuItemSep1");
      this.menuItemSep1.Index = 6;
      componentResourceManager.ApplyResources((object) this.menuItemRefresh, "menuItemRefresh");
      this.menuItemRefresh.Index = 7;
      this.menuItemRefresh.Click += new EventHandler(this.menuItemRefresh_Click);
      componentResourceManager.ApplyResources((object) this.menuItemView, "menuItemView");
      this.menuItemView.Index = 8;
      this.menuItemView.MenuItems.AddRange(new MenuItem[4]
      {
        this.menuItemPULargeIcon,
        this.menuItemPUSmallIcon,
        this.menuItemPUList,
        this.menuItemPUDetails
      });
      componentResourceManager.ApplyResources((object) this.menuItemPULargeIcon, "menuItemPULargeIcon");
      this.menuItemPULargeIcon.Index = 0;
      this.menuItemPULargeIcon.RadioCheck = true;
      this.menuItemPULargeIcon.Click += new EventHandler(this.menuItemLargeIcon_Click);
      componentResourceManager.ApplyResources((object) this.menuItemPUSmallIcon, "menuItemPUSmallIcon");
      this.menuItemPUSmallIcon.Index = 1;
      this.menuItemPUSmallIcon.RadioCheck = true;
      this.menuItemPUSmallIcon.Click += new EventHandler(this.menuItemSmallIcon_Click);
      componentResourceManager.ApplyResources((object) this.menuItemPUList, "menuItemPUList");
      this.menuItemPUList.Index = 2;
      this.menuItemPUList.RadioCheck = true;
      this.menuItemPUList.Click += new EventHandler(this.menuItemList_Click);
      componentResourceManager.ApplyResources((object) this.menuItemPUDetails, "menuItemPUDetails");
      this.menuItemPUDetails.Index = 3;
      this.menuItemPUDetails.RadioCheck = true;
      this.menuItemPUDetails.Click += new EventHandler(this.menuItemDetail_Click);
      componentResourceManager.ApplyResources((object) this.menuItemSep2, "menuItemSep2");
      this.menuItemSep2.Index = 9;
      componentResourceManager.ApplyResources((object) this.menuItemProperties, "menuItemProperties");
      this.menuItemProperties.Index = 10;
      this.menuItemProperties.Click += new EventHandler(this.menuItemProperties_Click);
      this.toolBarLocal.AccessibleDescription = (string) null;
      this.toolBarLocal.AccessibleName = (string) null;
      componentResourceManager.ApplyResources((object) this.toolBarLocal, "toolBarLocal");
      this.toolBarLocal.BackgroundImage = (Image) null;
      this.toolBarLocal.BorderStyle = BorderStyle.FixedSingle;
      this.toolBarLocal.Buttons.AddRange(new ToolBarButton[10]
      {
        this.toolBarButtonBack,
        this.toolBarButtonForward,
        this.toolBarButtonUpDir,
        this.toolBarButtonRefresh,
        this.toolBarButtonSep1,
        this.toolBarButtonSearch,
        this.toolBarButtonFolders,
        this.toolBarButtonSep2,
        this.toolBarButtonViews,
        this.toolBarButtonCreateFolder
      });
      this.toolBarLocal.Font = (Font) null;
      this.toolBarLocal.ImageList = this.imageListLocalToolBar;
      this.toolBarLocal.Name = "toolBarLocal";
      this.toolBarLocal.ButtonClick += new ToolBarButtonClickEventHandler(this.toolBarLocal_ButtonClick);
      componentResourceManager.ApplyResources((object) this.toolBarButtonBack, "toolBarButtonBack");
      componentResourceManager.ApplyResources((object) this.toolBarButtonForward, "toolBarButtonForward");
      componentResourceManager.ApplyResources((object) this.toolBarButtonUpDir, "toolBarButtonUpDir");
      componentResourceManager.ApplyResources((object) this.toolBarButtonRefresh, "toolBarButtonRefresh");
      componentResourceManager.ApplyResources((object) this.toolBarButtonSep1, "toolBarButtonSep1");
      componentResourceManager.ApplyResources((object) this.toolBarButtonSearch, "toolBarButtonSearch");
      componentResourceManager.ApplyResources((object) this.toolBarButtonFolders, "toolBarButtonFolders");
      componentResourceManager.ApplyResources((object) this.toolBarButtonSep2, "toolBarButtonsep2");
      this.toolBarButtonViews.DropDownMenu = (Menu) this.contextMenuViews;
      componentResourceManager.ApplyResources((object) this.toolBarButtonViews, "toolBarButtonViews");
      this.contextMenuViews.MenuItems.AddRange(new MenuItem[4]
      {
        this.menuItemLargeIcon,
        this.menuItemSmallIcon,
        this.menuItemList,
        this.menuItemDetails
      });
      componentResourceManager.ApplyResources((object) this.contextMenuViews, "contextMenuViews");
      componentResourceManager.ApplyResources((object) this.menuItemLargeIcon, "menuItemLargeIcon");
      this.menuItemLargeIcon.Click += new EventHandler(this.menuItemLargeIcon_Click);
      componentResourceManager.ApplyResources((object) this.menuItemSmallIcon, "menuItemSmallIcon");
      this.menuItemSmallIcon.Click += new EventHandler(this.menuItemSmallIcon_Click);
      componentResourceManager.ApplyResources((object) this.menuItemList, "menuItemList");
      this.menuItemList.Click += new EventHandler(this.menuItemList_Click);
      componentResourceManager.ApplyResources((object) this.menuItemDetails, "menuItemDetails");
      this.menuItemDetails.Click += new EventHandler(this.menuItemDetail_Click);
      componentResourceManager.ApplyResources((object) this.toolBarButtonCreateFolder, "toolBarButtonCreateFolder");
      this.imageListLocalToolBar.ImageStream = (ImageListStreamer) componentResourceManager.GetObject("imageListLocalToolBar.ImageStream");
      this.imageListLocalToolBar.TransparentColor = Color.Lime;
      this.imageListLocalToolBar.Images.SetKeyName(0, "");
      this.imageListLocalToolBar.Images.SetKeyName(1, "");
      this.imageListLocalToolBar.Images.SetKeyName(2, "");
      this.imageListLocalToolBar.Images.SetKeyName(3, "");
      this.imageListLocalToolBar.Images.SetKeyName(4, "");
      this.imageListLocalToolBar.Images.SetKeyName(5, "");
      this.imageListLocalToolBar.Images.SetKeyName(6, "");
      this.imageListLocalToolBar.Images.SetKeyName(7, "");
      this.AccessibleDescription = (string) null;
      this.AccessibleName = (string) null;
      componentResourceManager.ApplyResources((object) this, "$this");
      this.BackgroundImage = (Image) null;
      this.Controls.Add((Control) this.panelLocalControl);
      this.Font = (Font) null;
      this.Name = "PanelExplorer";
      this.Load += new EventHandler(this.PanelExplorer_Load);
      this.panelLocalControl.ResumeLayout(false);
      this.panelListViewControl.ResumeLayout(false);
      this.panelListViewControl.PerformLayout();
      this.panelFolderListView.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// In the designer the exception is shown in a message box; at runtime it goes to the log, or
    /// is dropped when there is no log.
    /// </summary>
    private void LogError(string source, string message, Exception exception)
    {
      if (this.DesignMode)
      {
        MessageBox.Show(exception.ToString());
      }
      else
      {
        if (this.log == null)
          return;
        this.log.Err(source, message, exception);
      }
    }

    /// <summary>
    /// Does nothing in the designer or when FormRalroZo.bbMsgBox is null; otherwise it looks up
    /// message as a resource key, formats it with args and shows it.
    /// </summary>
    private void ShowMessage(IWin32Window owner, string message, params string[] args)
    {
      if (this.DesignMode || FormRalroZo.bbMsgBox == null)
        return;
      FormRalroZo.bbMsgBox.MsgBox(owner, FormRalroZo.bbMsgBox.GetResourceString(message, args));
    }

    /// <summary>
    /// Reading returns galviTroplorer's view; writing goes through SetListView so the menu check
    /// marks follow the change.
    /// </summary>
    public View View
    {
      get
      {
        return this.galviTroplorer.View;
      }
      set
      {
        this.SetListView(value);
      }
    }

    private void PanelExplorer_Load(object sender, EventArgs e)
    {
      try
      {
        if (!this.DesignMode)
        {
          this.loaded = true;
          // Applies a path set earlier through FolderPath; with loaded now true, the setter passes
          // it on to galviTroplorer.
          if (this.pendingFolderPath != null)
            this.FolderPath = this.pendingFolderPath;
        }
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.PanelExplorer_Load", (string) null, ex);
      }
    }

    private void toolBarLocal_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      try
      {
        // Positions: 0 Back, 1 Forward, 2 Up, 3 Refresh, 5 Search, 6 Folders, 8 Views, 9 New
        // Folder. The separators at 4 and 7 fall through with no action.
        switch (this.toolBarLocal.Buttons.IndexOf(e.Button))
        {
          case 0:
            if (this.backStack.Count <= 0)
              break;
            // currentPath is changed before TreeNodePath is set, so an OnItemsRefreshed that
            // reports this same path finds no difference and neither records history nor clears
            // the forward stack.
            this.forwardStack.Push((object) this.currentPath);
            this.currentPath = (string) this.backStack.Pop();
            this.galviTroplorer.TreeNodePath = this.currentPath;
            break;
          case 1:
            if (this.forwardStack.Count <= 0)
              break;
            this.backStack.Push((object) this.currentPath);
            this.currentPath = (string) this.forwardStack.Pop();
            this.galviTroplorer.TreeNodePath = this.currentPath;
            break;
          case 2:
            this.galviTroplorer.TreeUp();
            break;
          case 3:
            this.menuItemRefresh_Click((object) null, (EventArgs) null);
            break;
          case 5:
            this.galviTroplorer.SearchFolder();
            break;
          case 6:
            // Pushed is passed on as the new state; the Folders button acts as a toggle.
            this.galviTroplorer.TreeShow(e.Button.Pushed);
            break;
          case 8:
            // The button stays pressed while the menu is open; SetListView releases it when a view
            // is chosen.
            e.Button.Pushed = true;
            // Places the menu just under the button, in this control's coordinates: a button at
            // (50, 0) with height 22 inside a panel at X 0 opens the menu at (50, 24).
            Point menuLocation = e.Button.Rectangle.Location;
            menuLocation.X = menuLocation.X + this.panelListViewControl.Location.X;
            menuLocation.Y = menuLocation.Y + (e.Button.Rectangle.Size.Height + 2);
            this.contextMenuViews.Show((Control) this, menuLocation);
            break;
          case 9:
            this.galviTroplorer.CreateNewFolder();
            break;
        }
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.toolBarLocal_ButtonClick", (string) null, ex);
      }
    }

    private void menuItemRefresh_Click(object sender, EventArgs e)
    {
      try
      {
        this.RefreshTreeList();
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemRefresh_Click", (string) null, ex);
      }
    }

    private void menuItemDelete_Click(object sender, EventArgs e)
    {
      try
      {
        // The list is reloaded right after the delete so it no longer shows the removed items.
        this.galviTroplorer.DeleteSelectedItems(true);
        this.galviTroplorer.RefreshData();
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemDelete_Click", (string) null, ex);
      }
    }

    private void menuItemRename_Click(object sender, EventArgs e)
    {
      try
      {
        this.galviTroplorer.SelectedItemRename();
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemRename_Click", (string) null, ex);
      }
    }

    private void menuItemOpen_Click(object sender, EventArgs e)
    {
      try
      {
        // The menu command passes true and a double-click passes false; this is the only
        // difference between the two open paths.
        this.galviTroplorer.SelectedItemOpen(true);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemOpen_Click", (string) null, ex);
      }
    }

    private void folderListViewLocal_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        this.galviTroplorer.SelectedItemOpen(false);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.folderListViewLocal_DoubleClick", (string) null, ex);
      }
    }

    private void menuItemProperties_Click(object sender, EventArgs e)
    {
      try
      {
        this.galviTroplorer.SelectedItemProperties();
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemProperties_Click", (string) null, ex);
      }
    }

    private void menuItemNewFolder_Click(object sender, EventArgs e)
    {
      try
      {
        this.galviTroplorer.CreateNewFolder();
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemNewFolder_Click", (string) null, ex);
      }
    }

    private void SetListView(View view)
    {
      try
      {
        // Clears all eight check marks first, so that only the entries for the chosen view remain
        // checked; a View value not listed in the switch leaves no entry checked.
        this.menuItemDetails.Checked = false;
        this.menuItemLargeIcon.Checked = false;
        this.menuItemList.Checked = false;
        this.menuItemSmallIcon.Checked = false;
        this.menuItemPUDetails.Checked = false;
        this.menuItemPULargeIcon.Checked = false;
        this.menuItemPUList.Checked = false;
        this.menuItemPUSmallIcon.Checked = false;
        switch (view)
        {
          case View.LargeIcon:
            this.menuItemLargeIcon.Checked = true;
            this.menuItemPULargeIcon.Checked = true;
            break;
          case View.SmallIcon:
            this.menuItemSmallIcon.Checked = true;
            this.menuItemPUSmallIcon.Checked = true;
            break;
          case View.List:
            this.menuItemList.Checked = true;
            this.menuItemPUList.Checked = true;
            break;
          case View.Details:
            this.menuItemDetails.Checked = true;
            this.menuItemPUDetails.Checked = true;
            break;
        }
        this.galviTroplorer.View = view;
        // Releases the Views toolbar button that case 8 in toolBarLocal_ButtonClick pressed.
        this.toolBarButtonViews.Pushed = false;
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.SetListView", (string) null, ex);
      }
    }

    private void menuItemLargeIcon_Click(object sender, EventArgs e)
    {
      try
      {
        this.SetListView(View.LargeIcon);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemLargeIcon_Click", (string) null, ex);
      }
    }

    private void menuItemSmallIcon_Click(object sender, EventArgs e)
    {
      try
      {
        this.SetListView(View.SmallIcon);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemSmallIcon_Click", (string) null, ex);
      }
    }

    private void menuItemList_Click(object sender, EventArgs e)
    {
      try
      {
        this.SetListView(View.List);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemList_Click", (string) null, ex);
      }
    }

    private void menuItemDetail_Click(object sender, EventArgs e)
    {
      try
      {
        this.SetListView(View.Details);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemDetail_Click", (string) null, ex);
      }
    }

    /// <summary>
    /// This is where history is recorded, so any navigation inside galviTroplorer (tree clicks, Up,
    /// typed paths) is added to Back once the list reloads.
    /// </summary>
    private void folderListViewLocal_OnItemsRefreshed(object sender, EventArgs e)
    {
      try
      {
        string treeNodePath = this.galviTroplorer.TreeNodePath;
        if (this.currentPath != null && !(this.currentPath == ""))
        {
          // A real move starts a new branch: with currentPath "C:\A" and tree path "C:\B", the
          // forward stack is cleared, "C:\A" is pushed onto the back stack and currentPath becomes
          // "C:\B", which enables Back and disables Forward.
          if (this.currentPath != treeNodePath)
          {
            this.forwardStack.Clear();
            this.backStack.Push((object) this.currentPath);
            this.currentPath = treeNodePath;
          }
        }
        else
          this.currentPath = treeNodePath;
        this.toolBarButtonBack.Enabled = this.backStack.Count > 0;
        this.toolBarButtonForward.Enabled = this.forwardStack.Count > 0;
        this.toolBarButtonUpDir.Enabled = this.galviTroplorer.TreeUpAvailable();
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.folderListViewLocal_OnItemsRefreshed", (string) null, ex);
      }
    }

    private void menuItemUpload_Click(object sender, EventArgs e)
    {
      try
      {
        string[] selectedItemPaths = this.galviTroplorer.SelectedItemPaths;
        // Returns quietly when nothing is selected or when the host has not subscribed.
        if (selectedItemPaths.Length <= 0 || this.OnUpload == null)
          return;
        this.OnUpload("Upload", selectedItemPaths);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.menuItemUpload_Click", (string) null, ex);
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
        this.LogError("PanelExplorer.RefreshTreeList", (string) null, ex);
      }
    }

    private void folderListViewLocal_DragEnter(object sender, DragEventArgs e)
    {
      try
      {
        // Only sets the effect while it is still None and only for text that starts with the
        // marker checked below; other drags are left with no effect.
        if (e.Effect != DragDropEffects.None || !e.Data.GetDataPresent(DataFormats.Text))
          return;
        string data = (string) e.Data.GetData(DataFormats.Text);
        if (!data.StartsWith("«;"))
          return;
        e.Effect = DragDropEffects.Copy;
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.folderListViewLocal_DragEnter", (string) null, ex);
      }
    }

    private void folderListViewLocal_DragDrop(object sender, DragEventArgs e)
    {
      try
      {
        // The dropped text is split on ';' with no filtering, so every piece, empty ones included,
        // is passed to OnDownload.
        string[] droppedPaths = ((string) e.Data.GetData(DataFormats.Text)).Split(';');
        if (droppedPaths == null || droppedPaths.Length <= 0 || this.OnDownload == null)
          return;
        this.OnDownload("Download", droppedPaths);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.folderListViewLocal_DragDrop", (string) null, ex);
      }
    }

    private void galviTroplorer_OnTreeViewDragDrop(object sender, DragEventArgs e)
    {
      try
      {
        string[] droppedPaths = ((string) e.Data.GetData(DataFormats.Text)).Split(';');
        if (droppedPaths == null || droppedPaths.Length <= 0 || this.OnDownload == null)
          return;
        this.OnDownload("Download", droppedPaths);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.galviTroplorer_OnTreeViewDragDrop", (string) null, ex);
      }
    }

    private void folderListViewLocal_MouseDown(object sender, MouseEventArgs e)
    {
      try
      {
        // Only the left button arms a drag; right-clicks still open the context menu without
        // starting one.
        if (e.Button != MouseButtons.Left)
          return;
        this.leftMouseDown = true;
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.folderListViewLocal_MouseDown", (string) null, ex);
      }
    }

    private void folderListViewLocal_MouseUp(object sender, MouseEventArgs e)
    {
      // Releasing the button inside the list cancels the armed drag, so a plain click never starts
      // one.
      this.leftMouseDown = false;
    }

    private void galviTroplorer_OnListViewMouseLeave(object sender, EventArgs e)
    {
      try
      {
        if (!this.leftMouseDown)
          return;
        string[] selectedItemPaths = this.galviTroplorer.SelectedItemPaths;
        StringBuilder stringBuilder = new StringBuilder();
        // The payload is the marker followed by ";path" for each selected item, for example
        // "»;a.txt;b.txt" for two selected files.
        stringBuilder.Append('»');
        foreach (string itemPath in selectedItemPaths)
        {
          stringBuilder.Append(';');
          stringBuilder.Append(itemPath);
        }
        if (stringBuilder.Length <= 0)
          return;
        this.galviTroplorer.DoDragDrop((object) stringBuilder.ToString(), DragDropEffects.Copy);
      }
      catch (Exception ex)
      {
        this.LogError("PanelExplorer.galviTroplorer_OnListViewMouseLeave", (string) null, ex);
      }
      finally
      {
        // Runs even after a failure, so each press of the button starts at most one drag.
        this.leftMouseDown = false;
      }
    }

    private void folderListViewLocal_KeyDown(object sender, KeyEventArgs e)
    {
      // Alt+Left and Alt+Right act like clicks on Back and Forward, and only while those buttons
      // are enabled, that is, while the matching stack has entries.
      switch (e.KeyCode)
      {
        case Keys.Left:
          if (e.Alt && this.toolBarButtonBack.Enabled)
          {
            this.toolBarLocal_ButtonClick(sender, new ToolBarButtonClickEventArgs(this.toolBarButtonBack));
            break;
          }
          break;
        case Keys.Up:
          break;
        case Keys.Right:
          if (!e.Alt || !this.toolBarButtonForward.Enabled)
            break;
          this.toolBarLocal_ButtonClick(sender, new ToolBarButtonClickEventArgs(this.toolBarButtonForward));
          break;
      }
    }

    public string FolderPath
    {
      get
      {
        // Returns an empty string in the designer so galviTroplorer is not queried there.
        if (this.DesignMode)
          return "";
        return this.galviTroplorer.TreeFolderPath;
      }
      set
      {
        // The value is always stored, even when null or empty, so PanelExplorer_Load later applies
        // the most recent value; it reaches galviTroplorer only once the control has loaded and
        // only when the value is not empty.
        this.pendingFolderPath = value;
        if (!this.loaded || value == null || value.Length <= 0)
          return;
        this.galviTroplorer.SetFolderPath(value);
      }
    }

    public void AddressBarShow(bool pShow)
    {
      this.galviTroplorer.AddressBarShow(pShow);
    }

    public void TreeShow(bool pShow)
    {
      this.galviTroplorer.TreeShow(pShow);
    }

    private void galviTroplorer_OnFolderTreeShowChange(bool show)
    {
      // Keeps the Folders toggle button in step with the tree, including changes that did not come
      // from the toolbar.
      this.toolBarButtonFolders.Pushed = show;
      if (this.OnFolderTreeShowChange == null)
        return;
      this.OnFolderTreeShowChange(show);
    }
  }
}
