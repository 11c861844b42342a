/*
 * A WinForms user control that shows one remote FTP folder at a time in a list view and lets the
 * user navigate, upload, download, rename, delete and create folders there. An FTPClient is
 * created on the first Login and dropped on Logout. Nearly every remote operation changes the
 * client's working directory and then calls ReloadItems, which rebuilds the list from the server,
 * updates the address bar and records back/forward history. Recursive upload, download and delete
 * walk the tree by entering each folder, reading the refreshed list and changing back. A nesting
 * counter in SetCursor keeps a wait cursor up across nested calls, and the client's status text
 * and progress are forwarded through the control's public events.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Windows.Iconinator;

namespace FTPClientApp
{
   /// <summary>
   /// Summary description for PanelFTPClient.
   /// </summary>
   public class PanelFTPClient : System.Windows.Forms.UserControl
   {
      #region Member Declarations

      private System.Windows.Forms.Panel panelRemoteControl;
      private System.Windows.Forms.ListView listViewRemote;
      private System.Windows.Forms.ColumnHeader columnHeaderName;
      private System.Windows.Forms.ColumnHeader columnHeaderDateTime;
      private System.Windows.Forms.ColumnHeader columnHeaderSize;
      private System.Windows.Forms.ToolBar toolBarRomote;
      private System.Windows.Forms.ColumnHeader columnHeaderType;
      private System.Windows.Forms.ColumnHeader columnHeaderAttr;
      private System.Windows.Forms.ColumnHeader columnHeaderUser;
      private System.Windows.Forms.ColumnHeader columnHeaderGroup;
      private System.Windows.Forms.ToolBarButton toolBarButtonBack;
      private System.Windows.Forms.ToolBarButton toolBarButtonForward;
      private System.Windows.Forms.ToolBarButton toolBarButtonUp;
      private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
      private System.Windows.Forms.ToolBarButton toolBarButtonSep1;
      private System.Windows.Forms.ToolBarButton toolBarButtonViews;
      private System.Windows.Forms.ToolBarButton toolBarButtonNewFolder;
      private System.Windows.Forms.ImageList imageListLocalToolBar;
      private System.Windows.Forms.ContextMenu contextMenuViews;
      private System.Windows.Forms.MenuItem menuItemLargeIcons;
      private System.Windows.Forms.MenuItem menuItemSmallIcons;
      private System.Windows.Forms.MenuItem menuItemList;
      private System.Windows.Forms.ContextMenu contextMenuFTPData;
      private System.Windows.Forms.MenuItem menuItemDownload;
      private System.Windows.Forms.MenuItem menuItemRename;
      private System.Windows.Forms.MenuItem menuItemDetails;
      private System.Windows.Forms.MenuItem menuItemRefresh;
      private System.Windows.Forms.MenuItem menuItemDelete;
      private System.Windows.Forms.MenuItem m_cmenuNewFolder;
      private System.Windows.Forms.MenuItem menuItem1;
      private System.Windows.Forms.MenuItem menuItem2;
      private System.Windows.Forms.MenuItem menuItemView;
      private System.Windows.Forms.MenuItem menuItemViewLargeIcon;
      private System.Windows.Forms.MenuItem menuItemViewSmallIcon;
      private System.Windows.Forms.MenuItem menuItemViewList;
      private System.Windows.Forms.MenuItem menuItemViewDetails;
      private System.Windows.Forms.MenuItem menuItemViewOpen;
      private System.Windows.Forms.ComboBox comboBoxCurrentPath;
      private System.Windows.Forms.ToolBarButton toolBarButtonSep2;
      private System.Windows.Forms.ToolBarButton toolBarButtonDisconnect;
      private System.Windows.Forms.Button buttonAddressGo;
      private System.Windows.Forms.Label labelAddress;
      private System.Windows.Forms.Panel panelAddress;
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Overwrite confirmation dialog shared by uploads and downloads; Reset is called once per
      /// top-level transfer, so nested file calls share its state.
      /// </summary>
      private FormPromptOverwrite		m_formPromptOverwrite;
      /// <summary>
      /// Error sink used by Log; it is assigned only outside design mode and may stay null, in
      /// which case errors are not recorded.
      /// </summary>
      private Lager						m_eventLog;
      /// <summary>
      /// Connection object, where null means not connected; Login creates it and Logout sets it
      /// back to null, so most remote operations check it first.
      /// </summary>
      private FTPClient					m_bbFTPClient = null;
      /// <summary>
      /// Login dialog whose fields feed Login in ConnectToServer; it is cleared after each use.
      /// </summary>
      private FormFTPControl			m_formFTPLogin;
      /// <summary>
      /// Index of the column the list is sorted by, kept with m_bSortOrder so ReloadItems can
      /// reinstall the same sort after a refresh.
      /// </summary>
      private int						m_nLastColumnClicked = 0;
      /// <summary>
      /// Sort direction passed to LVI_Comparer; clicking the same column again toggles it, and
      /// clicking a new column resets it to false.
      /// </summary>
      private bool						m_bSortOrder = false;
      /// <summary>
      /// Set on a left button press and cleared on release or once a drag starts, so MouseLeave
      /// begins a drag only while the button is held.
      /// </summary>
      private bool						m_bMouseDown = false;		// used for Drag'n'Drop operations
      /// <summary>
      /// Folders reachable with Forward; cleared whenever ReloadItems sees a new folder that was
      /// not reached through Back or Forward.
      /// </summary>
      private Stack						m_stkForward;
      /// <summary>
      /// Remote path last recorded by ReloadItems; Back and Forward set it before reloading so the
      /// reload does not count as a new visit.
      /// </summary>
      private string						m_sCurrentFolder = null;
      /// <summary>
      /// Folders reachable with Back, with the most recent on top.
      /// </summary>
      private Stack						m_stkBack;
      /// <summary>
      /// Parent form cursor saved when the first nested wait cursor is set, and put back when the
      /// nesting count returns to zero.
      /// </summary>
      private Cursor						m_cursorHold = null;
      /// <summary>
      /// Depth of the nested SetCursor wait requests.
      /// </summary>
      private int						m_nCursorControl = 0;
      /// <summary>
      /// Local folder for the next download; both download paths do nothing without it and set it
      /// back to null after use.
      /// </summary>
      private string						m_sDownloadDestPath = null;
      /// <summary>
      /// Attrib, User and Group headers captured at construction so ListViewColumnShow can put them
      /// back after they are removed.
      /// </summary>
      private ColumnHeader               m_columnHeaderAttr;
      private ColumnHeader               m_columnHeaderUser;
      private ColumnHeader               m_columnHeaderGroup;

      #endregion

      #region OnFTPClientDelegate definition

      /// <summary>
      /// Raised each time Login creates a new FTPClient, with the client and the text "New".
      /// </summary>
      public event OnFTPClientDelegate OnNewFtpClient;

      #endregion definition

      #region OnCommandDelegate definitions

      /// <summary>
      /// Raised after a successful Login with the host name and null.
      /// </summary>
      public event OnCommandDelegate OnAfterLogin;
      /// <summary>
      /// Raised after Logout has closed and dropped the client, with an empty string.
      /// </summary>
      public event OnCommandDelegate OnAfterLogout;
      /// <summary>
      /// Raised at the start of both download paths, before the destination is checked, so a
      /// handler that sets DownloadDestPath affects that same download.
      /// </summary>
      public event OnCommandDelegate OnBeforeDownload;
      public event OnCommandDelegate OnAfterDownload;
      /// <summary>
      /// Raised by ConnectToServer with the dialog's local path when one was entered.
      /// </summary>
      public event OnCommandDelegate OnSetLocalFolder;


      #endregion OnCommandDelegate definitions

      #region FTPMessageDelegate delegate event OnFTPMessageChanged definition

      /// <summary>
      /// Receives status text forwarded from the client's OnTextChange, plus FTP error messages
      /// caught in this control.
      /// </summary>
      public event FTPMessageDelegate OnFTPMessageChanged;

      #endregion FTPMessageDelegate delegate event OnFTPMessageChanged definition

      #region FTPProgressDelegate delegate event OnFTPProgressChanged definition

      /// <summary>
      /// Receives progress forwarded from the client; its return value goes back to the client
      /// through DisplayProgress.
      /// </summary>
      public event FTPProgressDelegate OnFTPProgressChanged;

      #endregion FTPProgressDelegate delegate event OnFTPProgressChanged definition


      #region	Constructor

      /// <summary>
      /// Builds the dialogs, history stacks and designer controls, then captures column headers by
      /// position. The column order in InitializeComponent must therefore keep Attrib, User and
      /// Group at positions 4 to 6. The list starts in Details view, sorted on the first column
      /// with the false direction, and all controls stay disabled until Login.
      /// </summary>
      public PanelFTPClient()
      {
         try
         {
            if (!DesignMode)
            {
               // This event log is owned by the main app, not this object.  Do not Uninit!
               m_eventLog = FormRalroZo.log;
            }
            m_formPromptOverwrite = new FormPromptOverwrite();
           	m_bbFTPClient = null;
            m_formFTPLogin = new FormFTPControl();
            m_bMouseDown = false;
 			m_stkBack = new Stack();
 			m_stkForward = new Stack();
 			m_sCurrentFolder = null;
 			m_sDownloadDestPath = null;

            // InitializeComponent must run before the header captures and SetListView, because
            // both touch the designer controls.
            InitializeComponent();

            // Positions 4, 5 and 6 are Attrib, User and Group in the AddRange order of
            // InitializeComponent.
            m_columnHeaderAttr         = listViewRemote.Columns[4];
            m_columnHeaderUser         = listViewRemote.Columns[5];
            m_columnHeaderGroup        = listViewRemote.Columns[6];

            if (!DesignMode)
            {
              listViewRemote.LargeImageList = Icons.IconImageListLarge;
              listViewRemote.SmallImageList = Icons.IconImageListSmall;
            }

			m_bSortOrder = false;
			m_nLastColumnClicked = 0;	// Column Name Sorted Initially
			listViewRemote.ListViewItemSorter = new LVI_Comparer( m_bSortOrder );

			SetListView( View.Details );

            // Subscribing to ApplicationExit means Logout closes the FTP session when the process
            // shuts down.
            Application.ApplicationExit += ApplicationExit;


            // Starts disabled; Login enables the controls and Logout disables them again.
            EnableControls( false );
         }
         catch (Exception e)
         {
            // Outside design mode any constructor error is swallowed, and the control may be left
            // partly set up.
            if( DesignMode )
               MessageBox.Show( e.ToString() );
         }
      }

      #endregion

      #region	Component Designer generated code


      /// <summary>
      /// Releases the designer components held in the container, such as the toolbar image list.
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



      /// <summary>
      /// Creates and wires the designer controls. Later code relies on two orders set here by
      /// index: the constructor reads Columns 4 to 6, and toolBarRomote_ButtonClick dispatches on
      /// button positions 0 to 8. Reordering either one needs matching changes in those places.
      /// </summary>
      private void InitializeComponent()
      {
         this.components                   = new System.ComponentModel.Container();
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PanelFTPClient));
         this.panelRemoteControl           = new System.Windows.Forms.Panel();
         this.listViewRemote               = new System.Windows.Forms.ListView();
         this.columnHeaderName             = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderSize             = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderType             = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderDateTime         = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderAttr             = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderUser             = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderGroup            = new System.Windows.Forms.ColumnHeader();
         this.contextMenuFTPData           = new System.Windows.Forms.ContextMenu();
         this.menuItemViewOpen             = new System.Windows.Forms.MenuItem();
         this.menuItemDownload             = new System.Windows.Forms.MenuItem();
         this.m_cmenuNewFolder             = new System.Windows.Forms.MenuItem();
         this.menuItem1                    = new System.Windows.Forms.MenuItem();
         this.menuItemDelete               = new System.Windows.Forms.MenuItem();
         this.menuItemRename               = new System.Windows.Forms.MenuItem();
         this.menuItem2                    = new System.Windows.Forms.MenuItem();
         this.menuItemRefresh              = new System.Windows.Forms.MenuItem();
         this.menuItemView                 = new System.Windows.Forms.MenuItem();
         this.menuItemViewLargeIcon        = new System.Windows.Forms.MenuItem();
         this.menuItemViewSmallIcon        = new System.Windows.Forms.MenuItem();
         this.menuItemViewList             = new System.Windows.Forms.MenuItem();
         this.menuItemViewDetails          = new System.Windows.Forms.MenuItem();
         this.panelAddress                 = new System.Windows.Forms.Panel();
         this.comboBoxCurrentPath          = new System.Windows.Forms.ComboBox();
         this.buttonAddressGo              = new System.Windows.Forms.Button();
         this.labelAddress                 = new System.Windows.Forms.Label();
         this.toolBarRomote                = new System.Windows.Forms.ToolBar();
         this.toolBarButtonBack            = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonForward         = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonUp              = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonRefresh         = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonSep1            = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonViews           = new System.Windows.Forms.ToolBarButton();
         this.contextMenuViews             = new System.Windows.Forms.ContextMenu();
         this.menuItemLargeIcons           = new System.Windows.Forms.MenuItem();
         this.menuItemSmallIcons           = new System.Windows.Forms.MenuItem();
         this.menuItemList                 = new System.Windows.Forms.MenuItem();
         this.menuItemDetails              = new System.Windows.Forms.MenuItem();
         this.toolBarButtonNewFolder       = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonSep2            = new System.Windows.Forms.ToolBarButton();
         this.toolBarButtonDisconnect      = new System.Windows.Forms.ToolBarButton();
         this.imageListLocalToolBar        = new System.Windows.Forms.ImageList(this.components);
         this.panelRemoteControl.SuspendLayout();
         this.panelAddress.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelRemoteControl
         // 
         this.panelRemoteControl.Controls.Add(this.listViewRemote);
         this.panelRemoteControl.Controls.Add(this.panelAddress);
         this.panelRemoteControl.Controls.Add(this.toolBarRomote);
         this.panelRemoteControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelRemoteControl.Location = new System.Drawing.Point(0, 0);
         this.panelRemoteControl.Name = "panelRemoteControl";
         this.panelRemoteControl.Size = new System.Drawing.Size(480, 472);
         this.panelRemoteControl.TabIndex = 6;
         // 
         // listViewRemote
         // 
         this.listViewRemote.AllowDrop = true;
         this.listViewRemote.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderSize,
            this.columnHeaderType,
            this.columnHeaderDateTime,
            this.columnHeaderAttr,
            this.columnHeaderUser,
            this.columnHeaderGroup});
         this.listViewRemote.ContextMenu = this.contextMenuFTPData;
         this.listViewRemote.Dock = System.Windows.Forms.DockStyle.Fill;
         this.listViewRemote.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
         this.listViewRemote.LabelEdit = true;
         this.listViewRemote.Location = new System.Drawing.Point(0, 61);
         this.listViewRemote.Name = "listViewRemote";
         this.listViewRemote.Size = new System.Drawing.Size(480, 411);
         this.listViewRemote.TabIndex = 3;
         this.listViewRemote.View = System.Windows.Forms.View.Details;
         this.listViewRemote.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewRemote_KeyDown);
         this.listViewRemote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewRemote_MouseDown);
         this.listViewRemote.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewRemote_KeyPress);
         this.listViewRemote.DoubleClick += new System.EventHandler(this.listViewRemote_DoubleClick);
         this.listViewRemote.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewRemote_MouseUp);
         this.listViewRemote.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewRemote_DragDrop);
         this.listViewRemote.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewRemote_AfterLabelEdit);
         this.listViewRemote.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewRemote_DragEnter);
         this.listViewRemote.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewRemote_ColumnClick);
         this.listViewRemote.MouseLeave += new System.EventHandler(this.listViewRemote_MouseLeave);
         // 
         // columnHeaderName
         // 
         this.columnHeaderName.Text = "Name";
         this.columnHeaderName.Width = 140;
         // 
         // columnHeaderSize
         // 
         this.columnHeaderSize.Text = "Size";
         this.columnHeaderSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this.columnHeaderSize.Width = 80;
         // 
         // columnHeaderType
         // 
         this.columnHeaderType.Text = "Type";
         // 
         // columnHeaderDateTime
         // 
         this.columnHeaderDateTime.Text = "Modified";
         this.columnHeaderDateTime.Width = 140;
         // 
         // columnHeaderAttr
         // 
         this.columnHeaderAttr.Text = "Attrib";
         // 
         // columnHeaderUser
         // 
         this.columnHeaderUser.Text = "User";
         // 
         // columnHeaderGroup
         // 
         this.columnHeaderGroup.Text = "Group";
         // 
         // contextMenuFTPData
         // 
         this.contextMenuFTPData.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewOpen,
            this.menuItemDownload,
            this.m_cmenuNewFolder,
            this.menuItem1,
            this.menuItemDelete,
            this.menuItemRename,
            this.menuItem2,
            this.menuItemRefresh,
            this.menuItemView});
         // 
         // menuItemViewOpen
         // 
         this.menuItemViewOpen.Index = 0;
         this.menuItemViewOpen.Text = "Open";
         this.menuItemViewOpen.Visible = false;
         this.menuItemViewOpen.Click += new System.EventHandler(this.menuItemViewOpen_Click);
         // 
         // menuItemDownload
         // 
         this.menuItemDownload.Index = 1;
         this.menuItemDownload.Text = "Download";
         this.menuItemDownload.Click += new System.EventHandler(this.menuItemDownload_Click);
         // 
         // m_cmenuNewFolder
         // 
         this.m_cmenuNewFolder.Index = 2;
         this.m_cmenuNewFolder.Text = "New Folder";
         this.m_cmenuNewFolder.Click += new System.EventHandler(this.menuItemNewFolder_Click);
         // 
         // menuItem1
         // 
         this.menuItem1.Index = 3;
         this.menuItem1.Text = "-";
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
         // menuItem2
         // 
         this.menuItem2.Index = 6;
         this.menuItem2.Text = "-";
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
            this.menuItemViewLargeIcon,
            this.menuItemViewSmallIcon,
            this.menuItemViewList,
            this.menuItemViewDetails});
         this.menuItemView.Text = "View";
         // 
         // menuItemViewLargeIcon
         // 
         this.menuItemViewLargeIcon.Index = 0;
         this.menuItemViewLargeIcon.RadioCheck = true;
         this.menuItemViewLargeIcon.Text = "Large Icon";
         this.menuItemViewLargeIcon.Click += new System.EventHandler(this.menuItemLargeIcons_Click);
         // 
         // menuItemViewSmallIcon
         // 
         this.menuItemViewSmallIcon.Index = 1;
         this.menuItemViewSmallIcon.RadioCheck = true;
         this.menuItemViewSmallIcon.Text = "Small Icon";
         this.menuItemViewSmallIcon.Click += new System.EventHandler(this.menuItemSmallIcons_Click);
         // 
         // menuItemViewList
         // 
         this.menuItemViewList.Index = 2;
         this.menuItemViewList.RadioCheck = true;
         this.menuItemViewList.Text = "List";
         this.menuItemViewList.Click += new System.EventHandler(this.menuItemList_Click);
         // 
         // menuItemViewDetails
         // 
         this.menuItemViewDetails.Index = 3;
         this.menuItemViewDetails.RadioCheck = true;
         this.menuItemViewDetails.Text = "Details";
         this.menuItemViewDetails.Click += new System.EventHandler(this.menuItemDetails_Click);
         // 
         // panelAddress
         // 
         this.panelAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.panelAddress.Controls.Add(this.comboBoxCurrentPath);
         this.panelAddress.Controls.Add(this.buttonAddressGo);
         this.panelAddress.Controls.Add(this.labelAddress);
         this.panelAddress.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelAddress.Location = new System.Drawing.Point(0, 29);
         this.panelAddress.Name = "panelAddress";
         this.panelAddress.Size = new System.Drawing.Size(480, 32);
         this.panelAddress.TabIndex = 5;
         // 
         // comboBoxCurrentPath
         // 
         this.comboBoxCurrentPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this.comboBoxCurrentPath.Enabled = false;
         this.comboBoxCurrentPath.Location = new System.Drawing.Point(72, 4);
         this.comboBoxCurrentPath.Name = "comboBoxCurrentPath";
         this.comboBoxCurrentPath.Size = new System.Drawing.Size(342, 24);
         this.comboBoxCurrentPath.TabIndex = 4;
         this.comboBoxCurrentPath.SelectedIndexChanged += new System.EventHandler(this.comboBoxCurrentPath_SelectedIndexChanged);
         this.comboBoxCurrentPath.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxCurrentPath_KeyDown);
         // 
         // buttonAddressGo
         // 
         this.buttonAddressGo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonAddressGo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
         this.buttonAddressGo.Image = ((System.Drawing.Image)(resources.GetObject("buttonAddressGo.Image")));
         this.buttonAddressGo.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
         this.buttonAddressGo.Location = new System.Drawing.Point(422, 4);
         this.buttonAddressGo.Name = "buttonAddressGo";
         this.buttonAddressGo.Size = new System.Drawing.Size(48, 24);
         this.buttonAddressGo.TabIndex = 6;
         this.buttonAddressGo.Text = "Go";
         this.buttonAddressGo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
         this.buttonAddressGo.Click += new System.EventHandler(this.buttonAddressGo_Click);
         // 
         // labelAddress
         // 
         this.labelAddress.Location = new System.Drawing.Point(8, 4);
         this.labelAddress.Name = "labelAddress";
         this.labelAddress.Size = new System.Drawing.Size(72, 24);
         this.labelAddress.TabIndex = 5;
         this.labelAddress.Text = "Address:";
         this.labelAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         // 
         // toolBarRomote
         // 
         this.toolBarRomote.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
         this.toolBarRomote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.toolBarRomote.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonBack,
            this.toolBarButtonForward,
            this.toolBarButtonUp,
            this.toolBarButtonRefresh,
            this.toolBarButtonSep1,
            this.toolBarButtonViews,
            this.toolBarButtonNewFolder,
            this.toolBarButtonSep2,
            this.toolBarButtonDisconnect});
         this.toolBarRomote.DropDownArrows = true;
         this.toolBarRomote.ImageList = this.imageListLocalToolBar;
         this.toolBarRomote.Location = new System.Drawing.Point(0, 0);
         this.toolBarRomote.Name = "toolBarRomote";
         this.toolBarRomote.ShowToolTips = true;
         this.toolBarRomote.Size = new System.Drawing.Size(480, 29);
         this.toolBarRomote.TabIndex = 0;
         this.toolBarRomote.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
         this.toolBarRomote.Wrappable = false;
         this.toolBarRomote.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarRomote_ButtonClick);
         // 
         // toolBarButtonBack
         // 
         this.toolBarButtonBack.Enabled = false;
         this.toolBarButtonBack.ImageIndex = 0;
         this.toolBarButtonBack.Text = "Back";
         this.toolBarButtonBack.ToolTipText = "Back";
         // 
         // toolBarButtonForward
         // 
         this.toolBarButtonForward.Enabled = false;
         this.toolBarButtonForward.ImageIndex = 1;
         this.toolBarButtonForward.ToolTipText = "Forward";
         // 
         // toolBarButtonUp
         // 
         this.toolBarButtonUp.Enabled = false;
         this.toolBarButtonUp.ImageIndex = 2;
         this.toolBarButtonUp.ToolTipText = "Up";
         // 
         // toolBarButtonRefresh
         // 
         this.toolBarButtonRefresh.Enabled = false;
         this.toolBarButtonRefresh.ImageIndex = 3;
         this.toolBarButtonRefresh.ToolTipText = "Refresh";
         // 
         // toolBarButtonSep1
         // 
         this.toolBarButtonSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
         // 
         // toolBarButtonViews
         // 
         this.toolBarButtonViews.DropDownMenu = this.contextMenuViews;
         this.toolBarButtonViews.ImageIndex = 6;
         this.toolBarButtonViews.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
         this.toolBarButtonViews.ToolTipText = "Views";
         // 
         // contextMenuViews
         // 
         this.contextMenuViews.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLargeIcons,
            this.menuItemSmallIcons,
            this.menuItemList,
            this.menuItemDetails});
         // 
         // menuItemLargeIcons
         // 
         this.menuItemLargeIcons.Index = 0;
         this.menuItemLargeIcons.RadioCheck = true;
         this.menuItemLargeIcons.Text = "Large Icons";
         this.menuItemLargeIcons.Click += new System.EventHandler(this.menuItemLargeIcons_Click);
         // 
         // menuItemSmallIcons
         // 
         this.menuItemSmallIcons.Index = 1;
         this.menuItemSmallIcons.RadioCheck = true;
         this.menuItemSmallIcons.Text = "Small Icons";
         this.menuItemSmallIcons.Click += new System.EventHandler(this.menuItemSmallIcons_Click);
         // 
         // menuItemList
         // 
         this.menuItemList.Index = 2;
         this.menuItemList.RadioCheck = true;
         this.menuItemList.Text = "List";
         this.menuItemList.Click += new System.EventHandler(this.menuItemList_Click);
         // 
         // menuItemDetails
         // 
         this.menuItemDetails.Index = 3;
         this.menuItemDetails.RadioCheck = true;
         this.menuItemDetails.Text = "Details";
         this.menuItemDetails.Click += new System.EventHandler(this.menuItemDetails_Click);
         // 
         // toolBarButtonNewFolder
         // 
         this.toolBarButtonNewFolder.Enabled = false;
         this.toolBarButtonNewFolder.ImageIndex = 7;
         this.toolBarButtonNewFolder.ToolTipText = "Create Folder";
         // 
         // toolBarButtonSep2
         // 
         this.toolBarButtonSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
         // 
         // toolBarButtonDisconnect
         // 
         this.toolBarButtonDisconnect.ImageIndex = 4;
         this.toolBarButtonDisconnect.Text = "Disconnect";
         this.toolBarButtonDisconnect.ToolTipText = "Disconnect from Server";
         // 
         // imageListLocalToolBar
         // 
         this.imageListLocalToolBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.imageListLocalToolBar.ImageSize = new System.Drawing.Size(16, 16);
         this.imageListLocalToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLocalToolBar.ImageStream")));
         this.imageListLocalToolBar.TransparentColor = System.Drawing.Color.Lime;
         // 
         // PanelFTPClient
         // 
         this.Controls.Add(this.panelRemoteControl);
         this.Name = "PanelFTPClient";
         this.Size = new System.Drawing.Size(480, 472);
         this.panelRemoteControl.ResumeLayout(false);
         this.panelAddress.ResumeLayout(false);
         this.ResumeLayout(false);

      }


      #endregion

      #region	Private Methods


      /// <summary>
      /// Closes the session when the application exits.
      /// </summary>
      private void ApplicationExit(Object sender, EventArgs e)
      {
         Logout();
      }

      /// <summary>
      /// Outside design mode errors go to the shared log when one is present; at design time the
      /// exception is shown in a message box instead.
      /// </summary>
      private void Log(string source, string customMsg, Exception exception)
      {
        if (!DesignMode)
         {
            if (m_eventLog != null)
               m_eventLog.Err(source, customMsg, exception);
         }
         else
         {
            MessageBox.Show(exception.ToString());
         }
      }


      /// <summary>
      /// Shows a message identified by a format ID through the main form's message box helper and
      /// fills it with the parameters; nothing is shown at design time or when that helper is not
      /// set.
      /// </summary>
      private void OutputMessageToUser( IWin32Window windowOwner, string szMessageFormatID, params string[] szMessageParams )
      {
         if( !DesignMode )
         {
            if( FormRalroZo.bbMsgBox != null )
               FormRalroZo.bbMsgBox.MsgBox( windowOwner, szMessageFormatID, szMessageParams );
         }
      }

      /// <summary>
      /// Returns the small-icon index for a folder or a file extension; at design time it always
      /// returns 0.
      /// </summary>
      private int GetIconIndex( bool bIsDir, string sExtension )
      {
         if( !DesignMode )
            return Icons.GetIconIndex( bIsDir, sExtension ).SmallIcon;

         return 0;
      }

      private void DisplayText( string sText )
      {
         if( OnFTPMessageChanged != null )
            OnFTPMessageChanged( sText );
      }

      /// <summary>
      /// With no subscriber this returns true; otherwise it returns the subscriber's answer. The
      /// result goes back to the client, because DisplayProgress is attached to its
      /// OnProgressChange.
      /// </summary>
      private bool DisplayProgress( long nCurrent, long nTotal )
      {
         return OnFTPProgressChanged == null || OnFTPProgressChanged( nCurrent, nTotal );
      }

      /// <summary>
      /// Turns all navigation, address and list controls on or off together; ReloadItems later sets
      /// Up, Back and Forward from the current path and history.
      /// </summary>
      private void EnableControls( bool bEnable )
      {
         toolBarButtonDisconnect.Enabled = bEnable;
         toolBarButtonBack.Enabled = bEnable;
         toolBarButtonNewFolder.Enabled = bEnable;
         toolBarButtonForward.Enabled = bEnable;
         toolBarButtonRefresh.Enabled = bEnable;
         toolBarButtonUp.Enabled = bEnable;
         toolBarButtonViews.Enabled = bEnable;
         toolBarRomote.Enabled = bEnable;
         panelAddress.Enabled = bEnable;
         listViewRemote.Enabled = bEnable;
      }

      #endregion 	Private Methods

      #region Overridables

      /// <summary>
      /// Gets the list view mode and sets it through SetListView, so both view menus stay checked
      /// in step.
      /// </summary>
      public View View
      {
         get { return listViewRemote.View; }
         set{SetListView(value);}
      }
      #endregion OverridesBublic View View

      #region FTP Client methods

      /// <summary>
      /// Reference-counted wait cursor. The first request saves the parent form's cursor, each
      /// request adds one to the count, and each restore takes one away, putting the saved cursor
      /// back only at zero. For example, Login sets wait (count 1), its ReloadItems sets wait (2)
      /// and restores (1), and Login's finally restores (0), which brings the original cursor back.
      /// Without a parent form nothing is counted and the saved cursor is cleared, so the matching
      /// restore does nothing.
      /// </summary>
      private void SetCursor( Cursor cursorNew, bool bRestore )
      {
         if( !bRestore )
         {
            if( ParentForm != null )
            {
               if( m_nCursorControl == 0 )
                  m_cursorHold = ParentForm.Cursor;

               ParentForm.Cursor = cursorNew;
               ++m_nCursorControl;
            }
            else
            {
               m_cursorHold = null;
            }
         }
         else
         {
            // A null saved cursor means the request was not counted, so the count is left alone.
            if( m_cursorHold != null )
            {
               --m_nCursorControl;

               if( m_nCursorControl == 0 )
                  ParentForm.Cursor = m_cursorHold;
            }
         }
      }

      /// <summary>
      /// Connects and shows the starting folder. History is reset so the first ReloadItems records
      /// the start path without pushing it onto Back. A client is created only when none exists,
      /// and its events are hooked at that moment, so a reused client is not hooked twice. On any
      /// failure it logs, shows a message and returns false; the cursor is restored in every case.
      /// </summary>
      public bool Login( string pHost, int pPort, string pUser, string pPass, string pPath )
      {
         try
         {
            m_stkBack     = new Stack();
            m_stkForward  = new Stack();
            m_sCurrentFolder = null;

            SetCursor( Cursors.WaitCursor, false );

            if( m_bbFTPClient == null )
            {
               m_bbFTPClient = new FTPClient();
               if( OnNewFtpClient != null )
                  OnNewFtpClient( m_bbFTPClient, "New" );

               m_bbFTPClient.OnTextChange     += new FTPMessageDelegate     ( DisplayText );
               m_bbFTPClient.OnProgressChange += new FTPProgressDelegate( DisplayProgress );
            }

            // A null or empty path leaves the client's RemotePath as it is.
            if( (pPath != null) && (pPath.Length > 0))
               m_bbFTPClient.RemotePath = pPath;

            m_bbFTPClient.RemotePort = pPort;
            m_bbFTPClient.Login( pHost, pUser, pPass );

            // Controls are enabled only after the server login call returns without throwing.
            EnableControls( true );

            ReloadItems();

            if( OnAfterLogin != null )
               OnAfterLogin( pHost , null);

            return true;
         }
         catch( FTPException e )
         {
            DisplayText( e.Message );

            Log( "PanelFTPClientLogin", null, e );
            OutputMessageToUser( ParentForm, "ERROR_SERVER_LOGIN_FAILED", e.Message.Trim() );
            return false;
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientLogin", null, e );
            OutputMessageToUser( ParentForm, "ERROR_SERVER_LOGIN_FAILED2" );
            return false;
         }
         finally
         {
            SetCursor( null, true );
         }
      }

      /// <summary>
      /// Clears the listing, closes the session if logged in and drops the client, so the next
      /// Login builds a fresh one. The early return when no client exists still runs the finally
      /// block, so controls are disabled and the cursor restored either way.
      /// </summary>
      public void Logout()
      {
         try
         {
            SetCursor( Cursors.WaitCursor, false );

            if( m_bbFTPClient == null )
               return;

            listViewRemote.Items.Clear();

            if( m_bbFTPClient.IsLoggedIn )
               m_bbFTPClient.Close();

            // Set to null even when the client reported that it was not logged in.
            m_bbFTPClient = null;

            if( OnAfterLogout != null )
               OnAfterLogout( "" , null);
         }
         catch( FTPException e )
         {
            DisplayText( e.Message);

            Log( "PanelFTPClientLogout", null, e );
            OutputMessageToUser( ParentForm, "ERROR_SERVER_LOGOUT_FAILED", e.Message.Trim() );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientLogout", null, e );
            OutputMessageToUser( ParentForm, "ERROR_SERVER_LOGOUT_FAILED2" );
         }
         finally
         {
            EnableControls( false );
            SetCursor( null, true );
         }
      }

      /// <summary>
      /// Uploads local files and folders into the current remote folder. A top-level call passes
      /// bRefresh true: it refreshes the form, holds a wait cursor, resets the overwrite prompt and
      /// reloads the viewed folder at the end. Recursive calls pass false and share that state.
      /// Paths that are neither existing files nor folders are skipped. An FTP error stops the
      /// whole upload and is reported to the user; other errors are only logged.
      /// </summary>
      public void UploadFiles( string[] pFilePaths, bool bRefresh )
      {
         if( bRefresh )
         {
            ParentForm.Refresh();
            SetCursor( Cursors.WaitCursor, false );

            m_formPromptOverwrite.Reset();
         }

         try
         {
            if( m_bbFTPClient != null )
            {
               foreach( string sPath in pFilePaths )
               {
                  if( File.Exists( sPath ) )							// regular files
                  {
                     // The overwrite prompt compares against the currently displayed remote
                     // listing by name, ignoring case.
                     FTPClientItem bbFTPClientItem = GetRemoteFileItem( Path.GetFileName( sPath ) );

                     // The dialog gets the matching remote item, or null when no item of that name
                     // is listed, and the file is uploaded only on Yes.
                     if( m_formPromptOverwrite.ShowDialog( ParentForm, sPath, bbFTPClientItem, true ) == DialogResult.Yes )
                        m_bbFTPClient.Upload( sPath );

                     // This pair re-applies the wait cursor after the dialog without changing the
                     // nesting count.
                     SetCursor( Cursors.WaitCursor, false );
                     SetCursor( null, true );
                  }
                  else if( Directory.Exists( sPath ) )// directories
                  {
                     // The remote folder is saved so the walk can return to it after the subtree
                     // is uploaded.
                     string sPathOrig = m_bbFTPClient.RemotePath;
                     string sPathNew = Path.GetFileName( sPath );

                     bool bChanged = false;
                     try
                     {
                        // Enters an existing remote folder of the same name. If that fails, the
                        // folder is created and entered. If both fail, bChanged stays false and
                        // the folder's contents are skipped.
                        m_bbFTPClient.ChDir( sPathNew );
                        bChanged = true;
                     }
                     catch( Exception )
                     {
                        try
                        {
                           m_bbFTPClient.MkDir( sPathNew );
                           m_bbFTPClient.ChDir( sPathNew ); // just created it but now we need to cd into it
                           bChanged = true;
                        }
                        catch( Exception ) {}
                     }

                     if( bChanged )
                     {
                        // The listing is reloaded inside the new folder so the overwrite prompt
                        // compares against that folder's contents.
                        ReloadItems();
                        // Files go first, then subfolders, each with bRefresh false so the outer
                        // call keeps control of the cursor and the prompt state.
                        UploadFiles( Directory.GetFiles( sPath ), false );
                        UploadFiles( Directory.GetDirectories( sPath ), false );
                     }

                     SetCurrentFolder( sPathOrig );
                  }
               }

               // Reloads the folder the user was viewing so the new entries appear.
               if( bRefresh )
                  SetCurrentFolder( m_sCurrentFolder );
            }
         }
         catch( FTPException e )
         {
            DisplayText( e.Message );
            Log( "PanelFTPClientUploadFiles", null, e );
            OutputMessageToUser( ParentForm, "ERROR_SERVER_UPLOAD_FAILED", e.Message.Trim() );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientUploadFiles", null, e );
         }
         finally
         {
            if( bRefresh )
               SetCursor( null, true );

            DisplayProgress( 1, 0 ); // 100% Complete
         }
      }

      /// <summary>
      /// Local folder that the next download writes into; both download paths clear it after use.
      /// </summary>
      public string DownloadDestPath
      {
         get { return m_sDownloadDestPath; }
         set{m_sDownloadDestPath = value;}
      }
      #endregion FTP methods 

      #region	Download methods

      /// <summary>
      /// Host of the current client; valid only while connected, since the client is null before
      /// Login and after Logout.
      /// </summary>
      public string ServerURL
      {
         get { return m_bbFTPClient.RemoteHost; }
      }

      /// <summary>
      /// Downloads one file of the current remote folder into pLocalPath after the overwrite
      /// prompt. On Yes, any existing local file is deleted first, then the file is fetched and its
      /// creation and write times are set from the listing's timestamp. FTP errors are logged and
      /// rethrown so the caller reports them; other errors are only logged.
      /// </summary>
      private void DownloadFile( string pLocalPath, string pRemotePath )
      {
         try
         {
            if( m_bbFTPClient != null )
            {
               // Backslashes in the remote name become underscores before the file name is taken,
               // so a remote name such as "a\b.txt" is saved as "a_b.txt" in pLocalPath rather
               // than being split at the backslash.
               string szLocalPath = pLocalPath + "\\" + Path.GetFileName( pRemotePath.Replace( '\\', '_' ) );
               FTPClientItem bbFTPClientItem = GetRemoteFileItem( Path.GetFileName( pRemotePath ) );

               if( m_formPromptOverwrite.ShowDialog( ParentForm, szLocalPath, bbFTPClientItem, false ) == DialogResult.Yes )
               {
                  if( File.Exists( szLocalPath ) )
                     File.Delete( szLocalPath );

                  m_bbFTPClient.Download( pRemotePath, szLocalPath );

                  // restore create and modified time
                  File.SetCreationTime ( szLocalPath, bbFTPClientItem.DTStamp );
                  File.SetLastWriteTime( szLocalPath, bbFTPClientItem.DTStamp );
               }

               // Re-applies the wait cursor after the dialog without changing the nesting count.
               SetCursor( Cursors.WaitCursor, false );
               SetCursor( null, true );
            }
         }
         catch( FTPException e )
         {
            Log( "PanelFTPClientDownloadFile", null, e );
            throw e;
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientDownloadFile", null, e );
         }
         finally
         {
            DisplayProgress( 1, 0 ); // 100% Complete
         }
      }


      /// <summary>
      /// For example, "Readme.TXT" matches a listed "readme.txt"; null is returned when no listed
      /// item matches.
      /// </summary>
      private FTPClientItem GetRemoteFileItem( string pRemoteFile ) // compare to current folder listing and return FTPClientItem
      {
         pRemoteFile = pRemoteFile.ToLower();

         foreach( FTPClientItem bbFTPClientItem in listViewRemote.Items )
         {
            if( bbFTPClientItem.Name.ToLower() == pRemoteFile )
            {
               return bbFTPClientItem;
            }
         }

         return null;
      }


      /// <summary>
      /// Downloads a remote subfolder of the current folder into a local folder of the same name,
      /// recursively, then returns to the starting remote folder.
      /// </summary>
      private void DownloadDir( string pLocalPath, string pRemotePath )
      {
         try
         {
            if( m_bbFTPClient != null )
            {
               string sPathOrig = m_bbFTPClient.RemotePath;
               string szLocalPath = pLocalPath + "\\" + Path.GetFileName( pRemotePath );

               if( !Directory.Exists( szLocalPath ) )
                  Directory.CreateDirectory( szLocalPath );

               // SetCurrentFolder logs and swallows errors, so an unchanged RemotePath means the
               // change failed. Returning then avoids downloading the current folder's own
               // contents into the new local folder.
               SetCurrentFolder( pRemotePath );
               if( m_bbFTPClient.RemotePath == sPathOrig )
                  return;

               // Subfolder names are collected first because each nested DownloadDir reloads
               // listViewRemote, which would replace the items being enumerated. Files are fetched
               // at once, since DownloadFile does not reload.
               ArrayList lstNestedDirs = new ArrayList();

               foreach( FTPClientItem bbFTPClientItem in listViewRemote.Items )
               {
                  if( bbFTPClientItem.IsDir )
                  {
                     // "." and ".." are left out so the walk does not revisit the current or the
                     // parent folder.
                     if( bbFTPClientItem.Name != ".." && bbFTPClientItem.Name != "." )
                        lstNestedDirs.Add( bbFTPClientItem.Name );
                  }
                  else
                  {
                     DownloadFile( szLocalPath, bbFTPClientItem.Name );
                  }
               }

               foreach( string szPath in lstNestedDirs )
               {
                  DownloadDir( szLocalPath, szPath );
               }

               // Back in the starting folder, the list again shows that folder's contents for the
               // caller's loop.
               SetCurrentFolder( sPathOrig );
            }
         }
         catch( FTPException e )
         {
            Log( "PanelFTPClientDownloadDir", null, e );
            throw e;
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientDownloadDir", null, e );
         }
         finally
         {
            DisplayProgress( 1, 0 ); // 100% Complete
         }
      }

      /// <summary>
      /// Downloads the named entries of the current listing into DownloadDestPath. Names must match
      /// exactly, including case, and the first matching item decides whether it is fetched as a
      /// folder or a file; names that are not listed are skipped. With no destination nothing is
      /// fetched, but OnAfterDownload still fires. An FTP error from DownloadFile or DownloadDir
      /// ends the loop and is reported to the user.
      /// </summary>
      public void DownloadFiles( string[] pFiles )
      {
         ParentForm.Refresh();
         SetCursor( Cursors.WaitCursor, false );

         // Reset once here so all files of this call share the prompt's state.
         m_formPromptOverwrite.Reset();

         try
         {
            if( OnBeforeDownload != null )
               OnBeforeDownload( "Download", null );

            if( m_sDownloadDestPath != null )
            {
               foreach( string pFile in pFiles )
               {
                  foreach( FTPClientItem bbFTPClientItem in listViewRemote.Items )
                  {
                     if( bbFTPClientItem.Name == pFile )
                     {
                        if( bbFTPClientItem.IsDir )
                           DownloadDir( m_sDownloadDestPath, bbFTPClientItem.Name );
                        else
                           DownloadFile( m_sDownloadDestPath, bbFTPClientItem.Name );
                        // Stops at the first match, so a later item with the same name is not
                        // fetched.
                        break;
                     }
                  }
               }

               // The destination is used up, so the next download needs it set again.
               m_sDownloadDestPath = null;
            }

            if( OnAfterDownload != null )
               OnAfterDownload( "Download", null );
         }
         catch( FTPException e )
         {
            DisplayText( e.Message);

            Log( "PanelFTPClientDownloadFiles", null, e );
            OutputMessageToUser( ParentForm, "ERROR_SERVER_DOWNLOAD_FAILED", e.Message.Trim() );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientDownloadFiles", null, e );
         }
         finally
         {
            SetCursor( null, true );
         }
      }

      #endregion Download methods 

      #region	ListView Managment methods

      /// <summary>
      /// Backslashes become forward slashes because paths from the address bar and from
      /// Path.GetDirectoryName use backslashes. Errors are logged and swallowed, so a caller that
      /// needs to know whether the change worked compares RemotePath before and after.
      /// </summary>
      private void SetCurrentFolder( string pPath ) // changes the remote folder and reloads the listView
      {
         try
         {
            SetCursor( Cursors.WaitCursor, false );
            string szRemote = pPath.Replace( '\\', '/' );

            m_bbFTPClient.ChDir( szRemote );
            ReloadItems();
         }
         catch( FTPException e )
         {
            DisplayText( e.Message);

            Log( "PanelFTPClientChangeDir", null, e );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientChangeDir", null, e );
         }
         finally
         {
            SetCursor( null, true );
         }
      }

      /// <summary>
      /// Fills the address combo with the path and each parent above it, then selects the path. For
      /// "/pub/docs" the items become "\", "\pub" and "\pub\docs". The combo is disabled meanwhile
      /// because its SelectedIndexChanged handler ignores changes while disabled, so filling it
      /// does not trigger navigation. If the path is already listed, the items are kept and only
      /// the selection moves.
      /// </summary>
      private void DisplayAddressBarPath( string pPath ) // given a string path, fill/set the addres bar combobox.
      {
         try
         {
            comboBoxCurrentPath.Enabled = false;
            string sPath = pPath.Replace( '/', '\\' );

            if( !comboBoxCurrentPath.Items.Contains( sPath ) )
            {
               comboBoxCurrentPath.Items.Clear();
               comboBoxCurrentPath.Items.Add( sPath );

               // The loop stops once the remaining path is one character long, which is the root
               // "\".
               for( string sDirs = sPath; sDirs.Length > 1; )
               {
                  sDirs = Path.GetDirectoryName( sDirs );
                  comboBoxCurrentPath.Items.Insert( 0, sDirs );
               }
            }

            comboBoxCurrentPath.SelectedIndex = comboBoxCurrentPath.Items.IndexOf( sPath );
            comboBoxCurrentPath.Enabled = true;
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientSetCurrentPath", null, e );
         }
      }

      /// <summary>
      /// Changes into a stored path and reloads. Back and Forward use it with paths recorded from
      /// RemotePath, so no slash conversion is applied. It does nothing when not connected.
      /// </summary>
      private void RefreshItem( string pPath )
      {
         try
         {
            SetCursor( Cursors.WaitCursor, false );

            if( m_bbFTPClient != null )
            {
               m_bbFTPClient.ChDir( pPath );
               ReloadItems();
            }
         }
         catch( FTPException e )
         {
            DisplayText( e.Message);

            Log( "PanelFTPClientReloadItems", null, e );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientReloadItems", null, e );
         }
         finally
         {
            SetCursor( null, true );
         }
      }

      /// <summary>
      /// Rebuilds the list from the server's listing of the current folder, then updates the
      /// address bar, toolbar buttons and history. When the path differs from the recorded current
      /// folder, the old path is pushed onto Back and Forward is cleared; for example, moving from
      /// "/" into "/pub" leaves Back holding "/". Back and Forward set m_sCurrentFolder to the
      /// target before reloading, so their reload finds no difference and pushes nothing.
      /// </summary>
      private void ReloadItems() // refresh the contentst of the ListView control
      {
         try
         {
            SetCursor( Cursors.WaitCursor, false );
            // The sorter is removed while items are added so the list is not re-sorted on each
            // insert; it is reinstalled at the end with the remembered column and direction.
            this.listViewRemote.ListViewItemSorter = null;

            if( m_bbFTPClient != null ) // Go get Directory item listing
            {
               listViewRemote.Items.Clear();
               string[] aItems = m_bbFTPClient.GetFileItems( "" );

               FTPClientItem[] fci = FTPClientItem.StringsToItems( aItems, m_bbFTPClient );

               foreach( FTPClientItem f in fci )
	           {
		           AddListViewItem( f );
	           }

               string sPath = m_bbFTPClient.RemotePath;

               DisplayAddressBarPath( sPath );

               // Up is available only below the root, whose path is one character long.
               toolBarButtonUp.Enabled = (m_bbFTPClient.RemotePath.Length > 1);
               toolBarButtonRefresh.Enabled = true;
               toolBarButtonNewFolder.Enabled = true;

               // An empty record, as after Login, takes the path without touching history.
               if( m_sCurrentFolder == null || m_sCurrentFolder == "" )
                  m_sCurrentFolder = sPath;
               else if( m_sCurrentFolder != sPath )
               {
                  m_stkForward.Clear();
                  m_stkBack.Push( m_sCurrentFolder );
                  m_sCurrentFolder = sPath;
               }

               toolBarButtonBack.Enabled = (m_stkBack.Count > 0);
               toolBarButtonForward.Enabled = (m_stkForward.Count > 0);
            }

            // This runs even when no client exists, so sorting stays in force.
            listViewRemote.ListViewItemSorter = new LVI_Comparer( m_nLastColumnClicked, m_bSortOrder );
         }
         catch( FTPException e )
         {
            DisplayText( e.Message);

            Log( "PanelFTPClientReloadItems", null, e );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientReloadItems", null, e );
         }
         finally
         {
            SetCursor( null, true );
         }
      }

      /// <summary>
      /// Deletes a subfolder of the current remote folder with all its contents. It enters the
      /// folder, deletes each file there, recurses into each subfolder, returns to the starting
      /// folder and only then removes the now empty folder. ".." is never deleted. If the folder
      /// cannot be entered, RemotePath is unchanged and nothing is removed. FTP errors are logged
      /// and rethrown to the caller.
      /// </summary>
      private void DeleteDir( string pDir )
      {
         try
         {
            if( pDir != ".." )  // assume we are delete dir below/child of THIS dir so just do it
            {
               if( m_bbFTPClient != null )
               {
                  string sPathOrig = m_bbFTPClient.RemotePath;
                  SetCurrentFolder( pDir );   // cd into directory to erase
                  if( m_bbFTPClient.RemotePath == sPathOrig )
                     return;

                  ArrayList lstDirs = new ArrayList(); // to hold 1 level of dir info so we can id nested dirs for erasure

                  foreach( FTPClientItem bbFTPClientItem in listViewRemote.Items )
                  {
                     if( bbFTPClientItem.IsDir )
                     {	// filter out "previous" and "current" dir markers so we don't delete the wrong
                        if( bbFTPClientItem.Name != ".." && bbFTPClientItem.Name != "." )
                           lstDirs.Add( bbFTPClientItem.Name );
                     }
                     else
                     {
                        m_bbFTPClient.DeleteRemoteFile( bbFTPClientItem.Name ); // to delete file must be in file's parent folder so still here
                     }
                  }

                  // Subfolders are handled after the file loop, because each recursive call
                  // reloads the list that the file loop reads.
                  foreach( string sFtpDir in lstDirs )
                  {
                     DeleteDir( sFtpDir );  // get next level of files/dirs to erase
                  }

                  // RmDir runs from the parent folder, after the recursion has emptied the folder.
                  SetCurrentFolder( sPathOrig );
                  m_bbFTPClient.RmDir( pDir );
               }
            }
         }
         catch( FTPException e )
         {
            Log( "PanelFTPClientDeleteDir", null, e );
            throw e;
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientDeleteDir", null, e );
         }
      }

      /// <summary>
      /// Asks before deleting unless bWarnUser is false, which Shift+Delete passes. A single
      /// selection gets a prompt naming the file or folder; several get one prompt with the count.
      /// The listing is reloaded afterwards, and with nothing selected that reload is the only
      /// effect.
      /// </summary>
      private void DeleteItems( bool bWarnUser ) // erase the selected remote files and directories
      {
         try
         {
            if( listViewRemote.SelectedItems.Count == 1 ) // single item selected for erasure
            {
               FTPClientItem bbFTPClientItem = (FTPClientItem)listViewRemote.SelectedItems[0];

               if( bbFTPClientItem.IsDir )
               {
                  if( !bWarnUser || MessageBox.Show( this, "Are you sure you want to delete the folder '" + bbFTPClientItem.Name + "' and all of its contents?",
                                                     "Confirm Folder Delete",
                                                     MessageBoxButtons.YesNo,
                                                     MessageBoxIcon.Asterisk ) == DialogResult.Yes )
                  {
                     DeleteDir( bbFTPClientItem.Name );
                  }
               }
               else
               {
                  if( !bWarnUser || MessageBox.Show( this, "Are you sure you want to delete the file '" + bbFTPClientItem.Name + "'?",
                                                     "Confirm File Delete",
                                                     MessageBoxButtons.YesNo,
                                                     MessageBoxIcon.Asterisk ) == DialogResult.Yes )
                  {
                     m_bbFTPClient.DeleteRemoteFile( bbFTPClientItem.Name );
                  }
               }
            }
            else if( listViewRemote.SelectedItems.Count > 1 ) // multiple item selected for erasure
            {
               if( !bWarnUser || MessageBox.Show( this, "Are you sure you want to delete these " + listViewRemote.SelectedItems.Count + " items?",
                                                  "Confirm Multiple File Delete",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Asterisk ) == DialogResult.Yes )
               {
                  foreach( FTPClientItem FTPItem in listViewRemote.SelectedItems)
                  {
                     if( FTPItem.IsDir )
                        DeleteDir( FTPItem.Name );
                     else
                        m_bbFTPClient.DeleteRemoteFile( FTPItem.Name );
                  }
               }
            }

            ReloadItems();
         }
         catch( FTPException e )
         {
            DisplayText( e.Message);

            Log( "PanelFTPClientDeleteItems", null, e );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientDeleteItems", null, e );
         }
      }


      /// <summary>
      /// The FTPClientItem itself is added to the list, which is why other methods cast list
      /// entries back to FTPClientItem.
      /// </summary>
      private void AddListViewItem( FTPClientItem lstItem ) // add an item to the listView
      {
         try
         {
            lstItem.ImageIndex = GetIconIndex( lstItem.IsDir, Path.GetExtension( lstItem.Name ) );  // dir and extension info to get file type icon

            listViewRemote.Items.Add( lstItem );
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientAddItem", null, e );
         }
      }
      #endregion ListView Management methods 


      #region	Event methods

      /// <summary>
      /// Records a left press so MouseLeave can start a drag.
      /// </summary>
      private void listViewRemote_MouseDown( object sender, MouseEventArgs e )
      {
         if( e.Button == MouseButtons.Left )
         {
            m_bMouseDown = true;
         }
      }


      /// <summary>
      /// Opens the selected folder and ignores files. The item's text is used as a path relative to
      /// the current folder. With nothing selected the index throws, and the error is only logged.
      /// </summary>
      private void listViewRemote_DoubleClick( object sender, EventArgs e )
      {
         try
         {
            if( m_bbFTPClient != null )
            {
               FTPClientItem RItem = (FTPClientItem)listViewRemote.SelectedItems[0];
               if( RItem.IsDir )
               {	// if a dir, move to it
                  SetCurrentFolder( listViewRemote.SelectedItems[0].Text );
               }
            }
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientlistViewRemote_DoubleClick", null, e2 );
         }
      }

      /// <summary>
      /// Clicking the sorted column again flips the direction, while a different column starts from
      /// the false direction. For example, clicking Size twice sorts one way and then the other,
      /// and clicking Name next starts again at false.
      /// </summary>
      private void listViewRemote_ColumnClick( object sender, ColumnClickEventArgs e )
      {
         try
         {
            if( e.Column == m_nLastColumnClicked )
               m_bSortOrder = !m_bSortOrder;
            else
               m_bSortOrder = false;

            m_nLastColumnClicked = e.Column;
            // Assigning a new comparer makes the list re-sort at once.
            this.listViewRemote.ListViewItemSorter = new LVI_Comparer( m_nLastColumnClicked, m_bSortOrder );
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientlistViewRemote_ColumnClick", null, e2 );
         }
      }

      #endregion  Event methods

      #region	Those Damm Menu methods

      /// <summary>
      /// Unchecks every item in both view menus, the toolbar drop-down and the context menu, then
      /// checks the pair that matches nview. It applies the view and releases the Views button that
      /// was pushed to show the drop-down. A View value not listed in the switch leaves both menus
      /// unchecked.
      /// </summary>
      private void SetListView( View nview )
      {
         try
         {
            this.menuItemDetails.Checked = false;
            this.menuItemLargeIcons.Checked = false;
            this.menuItemList.Checked = false;
            this.menuItemSmallIcons.Checked = false;

            this.menuItemViewDetails.Checked = false;
            this.menuItemViewLargeIcon.Checked = false;
            this.menuItemViewList.Checked = false;
            this.menuItemViewSmallIcon.Checked = false;

            switch( nview )
            {
               case View.Details:
                  this.menuItemDetails.Checked = true;
                  this.menuItemViewDetails.Checked = true;
                  break;
               case View.LargeIcon:
                  this.menuItemLargeIcons.Checked = true;
                  this.menuItemViewLargeIcon.Checked = true;
                  break;
               case View.List:
                  this.menuItemList.Checked = true;
                  this.menuItemViewList.Checked = true;
                  break;
               case View.SmallIcon:
                  this.menuItemSmallIcons.Checked = true;
                  this.menuItemViewSmallIcon.Checked  = true;
                  break;
            }

            this.listViewRemote.View = nview;
            this.toolBarButtonViews.Pushed = false;
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientSetListView", null, e2 );
         }
      }


      private void menuItemLargeIcons_Click( object sender, EventArgs e )
      {
         SetListView( View.LargeIcon );
      }

      private void menuItemSmallIcons_Click( object sender, EventArgs e )
      {
         SetListView( View.SmallIcon );
      }

      private void menuItemList_Click( object sender, EventArgs e )
      {
         SetListView( View.List );
      }

      private void menuItemDetails_Click( object sender, EventArgs e )
      {
         SetListView( View.Details );
      }

      #endregion Those Damm Menu methods

      #region	View controls 

      /// <summary>
      /// Dispatches on the clicked button's position in toolBarRomote.Buttons. Positions 4 and 7
      /// are the separators and do nothing, and reordering buttons in InitializeComponent changes
      /// what each case runs. Errors are only logged.
      /// </summary>
      private void toolBarRomote_ButtonClick( object sender, ToolBarButtonClickEventArgs e )
      {
         try
         {
            switch( toolBarRomote.Buttons.IndexOf( e.Button ) )
            {
               case 0: // Back
                  if( m_stkBack.Count > 0 )
                  {
                     // The current folder goes to Forward, and m_sCurrentFolder is set to the
                     // target before reloading, so ReloadItems sees no change and adds nothing to
                     // history. For example, Back from "/pub" with "/" on Back leaves Forward
                     // holding "/pub" and shows "/".
                     m_stkForward.Push( m_sCurrentFolder );
                     m_sCurrentFolder = (string)m_stkBack.Pop();
                     RefreshItem( m_sCurrentFolder );
                  }
                  break;
               case 1: // Forward
                  if( m_stkForward.Count > 0 )
                  {
                     m_stkBack.Push( m_sCurrentFolder );
                     m_sCurrentFolder = (string)m_stkForward.Pop();
                     RefreshItem( m_sCurrentFolder );
                  }
                  break;
               case 2: // Up || BACKSPACE
                  // GetDirectoryName turns "/pub/docs" into "\pub", and SetCurrentFolder converts
                  // that back to "/pub".
                  string szDirUp = Path.GetDirectoryName( m_bbFTPClient.RemotePath );
                  SetCurrentFolder( szDirUp );
                  break;

               case 3: // Refresh || F5
                  menuItemRefresh_Click( null, null );
                  break;

               case 5:	//View
                  e.Button.Pushed = true;
                  // The menu is placed just under the button, 2 pixels below its bottom edge.
                  Point pt = e.Button.Rectangle.Location;
                  pt.X += panelRemoteControl.Location.X;
                  pt.Y += e.Button.Rectangle.Size.Height + 2;
                  contextMenuViews.Show( this, pt );
                  break;

               case 6: // New Folder || F7
                  menuItemNewFolder_Click( null, null );
                  break;

               case 8:	//Disconnect from the serer
                  Logout();
                  break;
            }
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClienttoolBarRomote_ButtonClick", null, e2 );
         }
      }

      #endregion

      #region	Menu Item controls 

      private void menuItemViewOpen_Click( object sender, EventArgs e )
      {
      }

      /// <summary>
      /// Same flow as DownloadFiles, but it takes the current selection and does not set a wait
      /// cursor.
      /// </summary>
      private void menuItemDownload_Click( object sender, EventArgs e )
      {
         m_formPromptOverwrite.Reset();
         try
         {
            if( OnBeforeDownload != null )
               OnBeforeDownload( "Download", null );

            if (m_sDownloadDestPath != null)
            {
               foreach (FTPClientItem RItem in this.listViewRemote.SelectedItems)
               {
                  if (RItem.IsDir)
                  {	// if a dir, download it
                     DownloadDir(m_sDownloadDestPath, RItem.Name);
                  }
                  else	// if a file transfer the file
                  {
                     DownloadFile (m_sDownloadDestPath, RItem.Name);
                  }
               }

               m_sDownloadDestPath = null;
            }


            if( OnAfterDownload != null )
               OnAfterDownload( "Download", null );
         }
         catch( Exception e2 )
         {
            // Any error here, FTP errors included, is only logged and no message is shown to the
            // user.
            Log( "PanelFTPClientmenuItemDownload_Click", null, e2 );
         }
      }

      /// <summary>
      /// Creates a folder with the first free name among "NewFolder", "NewFolder1", "NewFolder2"
      /// and so on. It then opens the new item for editing, so the user can rename it through
      /// listViewRemote_AfterLabelEdit. Names are compared exactly against the current listing.
      /// </summary>
      private void menuItemNewFolder_Click( object sender, EventArgs e )
      {
         try
         {
            if( m_bbFTPClient != null )
            {
               int nFolderIdx = 0;
               bool bConflict = false;

               string szRemote = "NewFolder";
               // Each bump rescans the whole list, so with "NewFolder" and "NewFolder1" listed the
               // result is "NewFolder2".
               do
               {
                  bConflict = false;
                  foreach( FTPClientItem RItem in listViewRemote.Items )
                  {
                     if( RItem.Name == szRemote )
                     {
                        ++nFolderIdx;
                        szRemote = "NewFolder" + nFolderIdx;
                        bConflict = true;
                        break;
                     }
                  }
               } while( bConflict );

               m_bbFTPClient.MkDir( szRemote );
               // The reload puts the new folder into the list so it can be opened for editing.
               ReloadItems();

               foreach( FTPClientItem RItem in listViewRemote.Items )
               {
                  if( RItem.Name == szRemote )
                  {
                     RItem.BeginEdit();
                     break;
                  }
               }
            }
         }
         catch( FTPException e2 )
         {
            DisplayText( e2.Message);

            Log( "PanelFTPClientmenuItemNewFolder_Click", null, e2 );
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientmenuItemNewFolder_Click", null, e2 );
         }
      }

      /// <summary>
      /// Always asks before deleting; the keyboard Delete key calls DeleteItems directly and skips
      /// the prompt when Shift is held.
      /// </summary>
      private void menuItemDelete_Click( object sender, EventArgs e )
      {
         DeleteItems( true );
      }


      /// <summary>
      /// Rename works only on a single selection; editing the label leads to
      /// listViewRemote_AfterLabelEdit, which does the remote rename.
      /// </summary>
      private void menuItemRename_Click( object sender, EventArgs e )
      {
         try
         {
            if( listViewRemote.SelectedItems.Count != 1 )
               return;

            FTPClientItem RItem = (FTPClientItem)listViewRemote.SelectedItems[0];
            RItem.BeginEdit();
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientmenuItemRename_Click", null, e2 );
         }
      }

      private void menuItemRefresh_Click( object sender, EventArgs e )
      {
         ReloadItems();
      }

      #endregion Menu Item controls

      #region	Label edit and address bar methods

      /// <summary>
      /// Performs the remote rename after an in-place edit. A null label restores the item text,
      /// and an unchanged name does nothing. A name already in the listing, compared exactly, shows
      /// a message and reopens editing. Otherwise lvi.Rename is called: a null result counts as
      /// success and the list is reloaded. Any other result cancels the edit so the old text stays,
      /// and that result is shown as the server response.
      /// </summary>
      private void listViewRemote_AfterLabelEdit( object sender, LabelEditEventArgs e )
      {
         try
         {
            if( m_bbFTPClient != null )
            {
               FTPClientItem lvi = (FTPClientItem)listViewRemote.Items[e.Item];

               if( !e.CancelEdit )
               {
                  if( e.Label == null ) // label edit cancled by user?=
                  {
                     lvi.Text = lvi.Name; // restore item text to file name
                     return;
                  }
                  else if( Path.GetFileName( lvi.Name ) == e.Label )
                     return;

                  // Detect name clash
                  string changedName = null;

                  bool clash = false;

                  for (int i=0; i<listViewRemote.Items.Count; i++)
                  {
                     FTPClientItem ltmp = (FTPClientItem)listViewRemote.Items[i];

                     if (ltmp.Name == e.Label)
                     {
                        clash = true;
                        break;
                     }
                  }

                  if (clash)
                  {
                     OutputMessageToUser( ParentForm, "ERROR_SERVER_FILENAME_EXISTS" );
                     lvi.BeginEdit(); // This causes the field to stay in edit mode so they can try again.
                  }
                  else
                  {
                     changedName = lvi.Rename(e.Label);

                     // Cancelling the edit makes the list view keep the old label when the rename
                     // fails.
                     e.CancelEdit = (changedName != null);

                     if (e.CancelEdit == false)
                     {
                        ReloadItems();
                     }
                     else
                     {
                        DisplayText("Error: Renaming file '" + lvi.Name + "' to '" + e.Label + "' failed. Server Response: " + changedName);
                     }
                  }
               }
            }
         }
         catch( FTPException e2 )
         {
            DisplayText( e2.Message);

            Log( "PanelFTPClientlistViewRemote_AfterLabelEdit", null, e2 );
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientlistViewRemote_AfterLabelEdit", null, e2 );
         }
      }

      // IDE:  Be careful to rename this method if the designer changes the picture/combo on you!
      private void comboBoxCurrentPath_SelectedIndexChanged( object sender, EventArgs e )
      {
         // Ignored while the drop-down is open, so scrolling through entries does not navigate,
         // and while disabled, which DisplayAddressBarPath uses during its own updates.
         if( !comboBoxCurrentPath.DroppedDown && comboBoxCurrentPath.Enabled )
         {
            SetCurrentFolder( comboBoxCurrentPath.Text );
         }
      }

      // IDE:  Be careful to rename this method if the designer changes the picture/combo on you!
      private void comboBoxCurrentPath_KeyDown( object sender, KeyEventArgs e )
      {
         // Enter goes to the typed path, Down opens the drop-down, and F5 reloads.
         switch( e.KeyCode )
            {
            case Keys.Enter:
               SetCurrentFolder( comboBoxCurrentPath.Text );
               break;

            case Keys.Down:
               if( !comboBoxCurrentPath.DroppedDown )
               {
                  comboBoxCurrentPath.DroppedDown = true;
                  e.Handled = true;
               }
               break;

            case Keys.F5: // Refresh
               ReloadItems();
               break;
         }
      }

      // IDE:  Be careful to rename this method if the designer changes the picture/combo on you!
      private void buttonAddressGo_Click( object sender, EventArgs e )
      {
         SetCurrentFolder( comboBoxCurrentPath.Text );
      }

      // IDE:  Be careful to rename this method if the designer changes the picture/combo on you!
      private void listViewRemote_KeyDown( object sender, KeyEventArgs e )
      {
         // Keyboard shortcuts for the list. Alt+Left and Alt+Right reuse the toolbar handler with
         // the matching button, so they act only while that button is enabled.
         switch( e.KeyCode )
            {
            case Keys.Delete: // Delete Selected
               e.Handled = true;
               // Shift+Delete passes false and deletes without asking.
               DeleteItems( !e.Shift );
               break;

            case Keys.Right: // Forward || ALT+RIGHT
               if( e.Alt && toolBarButtonForward.Enabled )
               {
                  e.Handled = true;
                  toolBarRomote_ButtonClick( sender, new ToolBarButtonClickEventArgs( toolBarButtonForward ) );
               }
               break;

            case Keys.Left: // Back || ALT+LEFT
               if( e.Alt && toolBarButtonBack.Enabled )
               {
                  e.Handled = true;
                  toolBarRomote_ButtonClick( sender, new ToolBarButtonClickEventArgs( toolBarButtonBack ) );
               }
               break;

            case Keys.Back: // Back UP
               e.Handled = true;
               // Same as Up on the toolbar; this needs an open connection.
               string szDirUp = Path.GetDirectoryName( m_bbFTPClient.RemotePath );
               SetCurrentFolder( szDirUp );
               break;

            case Keys.Return: // Enter - simulate double-click
               e.Handled = true;
               // Opens the selected folder the same way a double-click does.
               listViewRemote_DoubleClick( sender, null );
               break;

            case Keys.F5: // Refresh
               ReloadItems();
               break;
            }
      }

      // IDE:  Be careful to rename this method if the designer changes the picture/combo on you!
      private void listViewRemote_KeyPress( object sender, KeyPressEventArgs e )
      {
         if( e.KeyChar == 1 ) // CTRL+A Select All
         {
            foreach( ListViewItem lviRemote in listViewRemote.Items )
               lviRemote.Selected = true;
         }
      }



      #endregion Label edit and address bar methods

      #region Drag and Drop methods

      /// <summary>
      /// Accepts only when no effect is set yet. Dropped files get All, text beginning with the
      /// marker "»;" gets Copy, and any other text is refused.
      /// </summary>
      private void listViewRemote_DragEnter( object sender, DragEventArgs e )
      {
         try
         {
            if( e.Effect != DragDropEffects.None )
               return;

            if( e.Data.GetDataPresent( DataFormats.FileDrop, false ) )	// allow file drag into grid
            {
               e.Effect = DragDropEffects.All;
            }
            else if( e.Data.GetDataPresent( DataFormats.Text ) )	// allow "generic" drag operations from attacthed controls
            {
               string sType = (string)e.Data.GetData( DataFormats.Text );
               if( sType.StartsWith( "»;" ) )
                  e.Effect = DragDropEffects.Copy;
            }
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientlistViewRemote_DragEnter", null, e2 );
         }
      }

      /// <summary>
      /// Files dropped from the shell arrive as an array of paths, while dropped text is split on
      /// ';' into entries. Either list is uploaded as a top-level upload with refresh.
      /// </summary>
      private void listViewRemote_DragDrop( object sender, DragEventArgs e )
      {
         try
         {
            string[] aFiles = null;

            if( e.Data.GetDataPresent( DataFormats.FileDrop, false ) )
            {
               aFiles = (string[])e.Data.GetData( DataFormats.FileDrop ); // Get back files in an array
            }
            else if( e.Data.GetDataPresent( DataFormats.Text ) )
            {
               string sFiles = (string)e.Data.GetData( DataFormats.Text );
               aFiles = sFiles.Split( ';' ); // Get back use drag selected items in an array.
            }

            if( aFiles != null && aFiles.Length > 0 )
            {
               UploadFiles( aFiles, true );
            }
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientlistViewRemote_DragDrop", null, e2 );
         }
      }

      private void listViewRemote_MouseUp( object sender, MouseEventArgs e )
      {
         m_bMouseDown = false;
      }

      /// <summary>
      /// Starts a drag when the pointer leaves the list with the left button held. The drag text is
      /// a start marker followed by ";name" for each selected item, so selecting a.txt and docs
      /// gives "«;a.txt;docs". The flag is cleared in every case, so one press starts at most one
      /// drag.
      /// </summary>
      private void listViewRemote_MouseLeave( object sender, EventArgs e )
      {
         try
         {
            if( m_bMouseDown )
            {
               StringBuilder sbFiles = new StringBuilder();
               sbFiles.Append( '«' ); // Add unique start data marker to use for verification in targets

               foreach( FTPClientItem lvItem in listViewRemote.SelectedItems )
               {
                  sbFiles.Append( ';' );
                  sbFiles.Append( lvItem.Name );
               }

               if( sbFiles.Length > 0 )
                  listViewRemote.DoDragDrop( sbFiles.ToString(), DragDropEffects.Copy );
            }
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientlistViewRemote_MouseLeave", null, e2 );
         }
         finally
         {
            m_bMouseDown = false;
         }
      }


      #endregion Drag and Drop methods 

      #region Public interface

      /// <summary>
      /// Pops the modal dialog for connecting to server
      /// and possibly performs upload and sets the download location
      /// with the info specified in the dialog.
      /// </summary>
      /// <returns>true if connection was established, otherwise false</returns>
      public bool ConnectToServer()
      {
         try
         {
            // Only an OK from the dialog proceeds; any other result returns false.
            if( m_formFTPLogin.ProcessShow( ParentForm ) == DialogResult.OK )
            {
               // Lets pending window messages run, such as repainting after the dialog closes,
               // before the blocking login.
               Application.DoEvents();
               if( ! Login( m_formFTPLogin.URL, m_formFTPLogin.Port, m_formFTPLogin.User, m_formFTPLogin.Pass, m_formFTPLogin.RemotePath ) )
               {
                  // After a failed login the client is discarded so the next attempt starts fresh.
                  Logout();

                  return false;
               }

               string szLocalPath = m_formFTPLogin.LocalPath;		// Get setup for download, if any
               if( (szLocalPath != null) && (szLocalPath.Length > 0) && (OnSetLocalFolder != null) )
                  OnSetLocalFolder( szLocalPath, null );

               // Process upload, if any
               string[] aUploads = m_formFTPLogin.ProcessManifest();
               // A null result from ProcessManifest means there is nothing to upload.
               if( aUploads != null )
               {
                  UploadFiles( aUploads, true ); // Pass "true" for bRefresh - Upload
               }

               return true;
            }
         }
         catch( Exception e2 )
         {
            Log( "PanelFTPClientConnectToServer", null, e2 );
         }
         finally
         {
            m_formFTPLogin.Clear();		// This is so the content won't be persistent when the dialog is re-opened
         }

         return false;
      }

      /// <summary>
      /// Passes the arguments on to the login dialog's ProcessParms.
      /// </summary>
      public void ProcessParms( string[] pParms )
      {
         m_formFTPLogin.ProcessParms( pParms );
      }

      /// <summary>
      /// Shows or hides the whole address panel.
      /// </summary>
      public void AddressBarShow( bool pShow )
      {
         panelAddress.Visible = pShow;
      }

      /// <summary>
      /// Shows or hides the Attrib, User or Group column by its original index 4, 5 or 6; other
      /// indexes do nothing, and repeated show or hide calls are ignored. A column that is shown
      /// again is appended at the end, so hiding 4 and then showing it puts Attrib after Group.
      /// </summary>
      public void ListViewColumnShow( int pColumn, bool pShow )
      {
         try
         {
            if( pShow )
            {
               switch (pColumn)
               {
                  case 4:
                     if(!listViewRemote.Columns.Contains( m_columnHeaderAttr  ))
                        listViewRemote.Columns.Add( m_columnHeaderAttr  );
                     break;
                  case 5:
                     if(!listViewRemote.Columns.Contains( m_columnHeaderUser ))
                        listViewRemote.Columns.Add( m_columnHeaderUser );
                     break;
                  case 6:
                     if(!listViewRemote.Columns.Contains( m_columnHeaderGroup ))
                        listViewRemote.Columns.Add( m_columnHeaderGroup );
                     break;
                  default:
                     break;
               }
            }
            else
            {
               switch (pColumn)
               {
                  case 4:
                     if(listViewRemote.Columns.Contains( m_columnHeaderAttr  ))
                        listViewRemote.Columns.Remove( m_columnHeaderAttr  );
                     break;
                  case 5:
                     if(listViewRemote.Columns.Contains( m_columnHeaderUser ))
                        listViewRemote.Columns.Remove( m_columnHeaderUser );
                     break;
                  case 6:
                     if(listViewRemote.Columns.Contains( m_columnHeaderGroup ))
                        listViewRemote.Columns.Remove( m_columnHeaderGroup );
                     break;
                  default:
                     break;
               }
            }
         }
         catch( Exception e )
         {
            Log( "PanelFTPClientListViewColumnShow", null, e );
         }
      }

      #endregion Public interface 
   }
}
