/*
 * Pairs a shell folder tree with a file list and an address combo box, all driven by the selected
 * tree node. When a node is selected, treeViewExp_AfterSelect loads its children, ViewChildren
 * fills the list, UpdateAddressBar rebuilds the combo entries, and the FileSystemWatcher is
 * pointed at the node's folder. Watcher events post RefreshData back to the UI thread. RefreshData
 * then either refreshes the selected node or, at the Desktop, clears the tree and rebuilds it
 * through Initialize. List edits, keys and public commands act on the selected list items through
 * the shell, while mouse, key and drag events are re-raised to the host.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using Mirilix.Utilities;

using Interop.Shell32;


namespace Mirilix.Windows
{
	/// <summary>
	/// Signature used to post RefreshData from watcher threads onto the tree's UI thread through
	/// BeginInvoke.
	/// </summary>
	public delegate void VoidDelegate();
	/// <summary>
	/// Signature of OnFolderTreeShowChange, raised by TreeShow with the new visibility.
	/// </summary>
	public delegate void BoolDelegate(bool bShow);

	/// <summary>
	/// Hosts the tree, list and address panel. The tree's selected node is the single source of the
	/// current location, and the list and address bar are rebuilt from it on each selection.
	/// </summary>
	public class GalviTroplorer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Prefix joined to each method name passed to LogErr as the error location.
		/// </summary>
		private static string CLASS_NAME = "GalviTroplorer";
		/// <summary>
		/// Stays null until SetLog is called outside design mode, and LogErr drops errors while it
		/// is null.
		/// </summary>
		private Mirilix.Utilities.Lager m_oLog = null;

		/// <summary>
		/// Column index of the current sort. ViewChildren reuses it, so the chosen sort order
		/// survives moving between folders.
		/// </summary>
		private int m_iLastSortColumn;
		/// <summary>
		/// True when the current sort column is in descending order. A second click on the same
		/// column toggles it.
		/// </summary>
		private bool m_bLastSortColumnInvert;
		/// <summary>
		/// While this is true, UpdateAddressBar returns without rebuilding the combo box.
		/// </summary>
		private bool m_bSelecting;
		/// <summary>
		/// Rebuilt from scratch on each UpdateAddressBar call and bound as the combo's DataSource.
		/// </summary>
		private ArrayList m_oAddressBarData;
		/// <summary>
		/// Parent form cursor saved by SetCursor when a wait cursor is shown, or null when there is
		/// no parent form.
		/// </summary>
		private Cursor	 oldCursor;
        
		/// <summary>
		/// Tree node currently under a drag, watched by timerDragExpand so that hovering expands
		/// it.
		/// </summary>
		private TreeNodeExplorer m_oDragSelectNode;
		/// <summary>
		/// Counts timerDragExpand ticks since the drag moved onto m_oDragSelectNode, and resets to
		/// 0 on each node change.
		/// </summary>
		private int m_iDragCount;

		/// <summary>
		/// Watches only the folder of the selected node. It is re-targeted in
		/// treeViewExp_AfterSelect and stopped in Dispose.
		/// </summary>
		private System.IO.FileSystemWatcher m_oFileWatcher;

		// Event
		public event BoolDelegate          OnFolderTreeShowChange;
		/// <summary>
		/// Raised by ViewChildren after the list is filled, before the sorter is reapplied.
		/// </summary>
		public event EventHandler			OnItemsRefreshed;
		/// <summary>
		/// The drag, mouse and key events below re-raise the inner controls' events to the host
		/// with the original sender and arguments.
		/// </summary>
		public event DragEventHandler     OnTreeViewDragDrop;
		public event DragEventHandler     OnTreeViewDragEnter;
		public event DragEventHandler     OnListViewDragDrop;
		public event DragEventHandler     OnListViewDragEnter;
		public event MouseEventHandler     OnListViewMouseDown;
		public event MouseEventHandler     OnListViewMouseUp;
		public event EventHandler          OnListViewMouseLeave;
		public event KeyEventHandler		OnListViewKeyDown;

		/// <summary>
		/// Builds the controls, configures the watcher without a path, then builds the Desktop root
		/// through Initialize. Initialize must come after InitializeComponent and the image list
		/// assignment, because it adds nodes to treeViewExp.
		/// </summary>
		public GalviTroplorer()
		{
			try
			{
				// Logging stays off until the host calls SetLog.
				m_oLog = null;

				m_bSelecting = false;

				m_iDragCount = 0;
				m_oDragSelectNode = null;

				InitializeComponent();

				m_oFileWatcher = new System.IO.FileSystemWatcher();
				// No path is given here, so the watcher raises nothing until
				// treeViewExp_AfterSelect gives it an existing folder and enables it.
				m_oFileWatcher.Path = null;
				// Only file and directory name changes are watched, so creating, deleting and
				// renaming items trigger refreshes.
				m_oFileWatcher.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName;
				m_oFileWatcher.Changed += new System.IO.FileSystemEventHandler(OnFileSystemChanged);
				m_oFileWatcher.Created += new System.IO.FileSystemEventHandler(OnFileSystemChanged);
				m_oFileWatcher.Deleted += new System.IO.FileSystemEventHandler(OnFileSystemChanged);
				m_oFileWatcher.Renamed += new System.IO.RenamedEventHandler (OnFileSystemRenamed);
				
				// Assign the icons
				treeViewExp.ImageList = Iconinator.Icons.IconImageListSmall;
				// Tree and list share the same small image list, so icon indexes chosen for nodes
				// and items line up.
				listViewExp.SmallImageList = Iconinator.Icons.IconImageListSmall;
				listViewExp.LargeImageList = Iconinator.Icons.IconImageListLarge;

				m_bLastSortColumnInvert = false;
				m_iLastSortColumn = 0;
				// Starts with the default column and ascending order. ViewChildren later replaces
				// this with a column-aware comparer.
				listViewExp.ListViewItemSorter = new ListViewItemExplorerComparer(m_bLastSortColumnInvert);
				
				Initialize();

			}
			catch ( Exception ex )
			{
				// Outside design mode the exception is swallowed without logging, since no logger
				// can be set yet.
				if ( this.DesignMode )
				{
					MessageBox.Show ( ex.ToString() );
				}
			}
		}				// 6/02
        
	    // Public:
		public void SetLog(Mirilix.Utilities.Lager pLog )
		{
			// In the designer the logger is discarded, and LogErr shows message boxes instead.
			if ( ! this.DesignMode )
				m_oLog = pLog;
			else
				m_oLog = null;
		}

		/// <summary>
		/// Adds one Desktop root node, expands it so its children load, and selects it. Selecting
		/// fires treeViewExp_AfterSelect, which fills the list and address bar. Errors are logged,
		/// and the result is true in every case.
		/// </summary>
		public bool Initialize()
		{
			try
			{
				BeginUpdate();

				TreeNodeExplorer tneDesktop = new TreeNodeExplorer();
				treeViewExp.Nodes.Add ( tneDesktop );

				// Expand the Desktop
				tneDesktop.Expand();
				treeViewExp.SelectedNode = tneDesktop;
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "Initialize", null , ex );
			}
			finally
			{
				EndUpdate();
			}
			return true;
		}

		/// <summary>
		/// Must be paired with EndUpdate, which callers place in finally blocks. Otherwise the
		/// controls would stay frozen and the wait cursor would remain.
		/// </summary>
		private void BeginUpdate()
		{
			// Cursor
			SetCursor( System.Windows.Forms.Cursors.WaitCursor, false );

			// disable redrawing of the controls
			treeViewExp.BeginUpdate();
			listViewExp.BeginUpdate();
			comboBoxAddress.BeginUpdate();
		}
		/// <summary>
		/// Resumes drawing in the three controls and asks SetCursor to restore the parent form's
		/// cursor.
		/// </summary>
		private void EndUpdate()
		{
			// enable redrawing of the controls
			listViewExp.EndUpdate();
			treeViewExp.EndUpdate();
			comboBoxAddress.EndUpdate();
			SetCursor( System.Windows.Forms.Cursors.Default, true );
		}

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// Events are switched off before the watcher is disposed, so that no further
			// RefreshData calls are posted to a control being torn down.
			if( disposing == true )
			{
				if ( components != null )
					components.Dispose();
				if ( m_oFileWatcher != null )
				{
					m_oFileWatcher.EnableRaisingEvents = false;
					m_oFileWatcher.Dispose();
					m_oFileWatcher = null;
				}
			}
			base.Dispose( disposing );
		}

		// Component Designer generated code
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GalviTroplorer));
			this.panelAddress = new System.Windows.Forms.Panel();
			this.buttonAddressGo = new System.Windows.Forms.Button();
			this.comboBoxAddress = new System.Windows.Forms.ComboBox();
			this.labelAddress = new System.Windows.Forms.Label();
			this.panelMain = new System.Windows.Forms.Panel();
			this.listViewExp = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModified = new System.Windows.Forms.ColumnHeader();
			this.splitterExplorer = new System.Windows.Forms.Splitter();
			this.panelTreeFolderExplorer = new System.Windows.Forms.Panel();
			this.treeViewExp = new System.Windows.Forms.TreeView();
			this.panelFolderControl = new System.Windows.Forms.Panel();
			this.buttonFolderClose = new System.Windows.Forms.Button();
			this.labelFolder = new System.Windows.Forms.Label();
			this.timerDragExpand = new System.Windows.Forms.Timer(this.components);
			this.timerAddressBarUpdate = new System.Windows.Forms.Timer(this.components);
			this.panelAddress.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panelTreeFolderExplorer.SuspendLayout();
			this.panelFolderControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelAddress
			// 
			this.panelAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAddress.Controls.Add(this.buttonAddressGo);
			this.panelAddress.Controls.Add(this.comboBoxAddress);
			this.panelAddress.Controls.Add(this.labelAddress);
			this.panelAddress.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAddress.Location = new System.Drawing.Point(0, 0);
			this.panelAddress.Name = "panelAddress";
			this.panelAddress.Size = new System.Drawing.Size(1096, 32);
			this.panelAddress.TabIndex = 0;
			// 
			// buttonAddressGo
			// 
			this.buttonAddressGo.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonAddressGo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonAddressGo.Image = ((System.Drawing.Image)(resources.GetObject("buttonAddressGo.Image")));
			this.buttonAddressGo.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.buttonAddressGo.Location = new System.Drawing.Point(1038, 4);
			this.buttonAddressGo.Name = "buttonAddressGo";
			this.buttonAddressGo.Size = new System.Drawing.Size(48, 24);
			this.buttonAddressGo.TabIndex = 2;
			this.buttonAddressGo.Text = "Go";
			this.buttonAddressGo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonAddressGo.Click += new System.EventHandler(this.buttonAddressGo_Click);
			// 
			// comboBoxAddress
			// 
			this.comboBoxAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxAddress.Location = new System.Drawing.Point(72, 4);
			this.comboBoxAddress.MaxDropDownItems = 20;
			this.comboBoxAddress.Name = "comboBoxAddress";
			this.comboBoxAddress.Size = new System.Drawing.Size(966, 24);
			this.comboBoxAddress.TabIndex = 1;
			this.comboBoxAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxAddress_KeyDown);
			this.comboBoxAddress.SelectionChangeCommitted += new System.EventHandler(this.comboBoxAddress_SelectionChangeCommitted);
			// 
			// labelAddress
			// 
			this.labelAddress.Location = new System.Drawing.Point(8, 4);
			this.labelAddress.Name = "labelAddress";
			this.labelAddress.Size = new System.Drawing.Size(72, 24);
			this.labelAddress.TabIndex = 0;
			this.labelAddress.Text = "Address:";
			this.labelAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.listViewExp);
			this.panelMain.Controls.Add(this.splitterExplorer);
			this.panelMain.Controls.Add(this.panelTreeFolderExplorer);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 32);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(1096, 768);
			this.panelMain.TabIndex = 1;
			// 
			// listViewExp
			// 
			this.listViewExp.AllowDrop = true;
			this.listViewExp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnHeaderName,
																						   this.columnHeaderSize,
																						   this.columnHeaderType,
																						   this.columnHeaderModified});
			this.listViewExp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewExp.LabelEdit = true;
			this.listViewExp.Location = new System.Drawing.Point(284, 0);
			this.listViewExp.Name = "listViewExp";
			this.listViewExp.Size = new System.Drawing.Size(812, 768);
			this.listViewExp.TabIndex = 5;
			this.listViewExp.View = System.Windows.Forms.View.Details;
			this.listViewExp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewExp_KeyDown);
			this.listViewExp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewExp_MouseDown);
			this.listViewExp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listViewExp_KeyPress);
			this.listViewExp.DoubleClick += new System.EventHandler(this.listViewExp_DoubleClick);
			this.listViewExp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewExp_MouseUp);
			this.listViewExp.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewExp_DragDrop);
			this.listViewExp.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewExp_AfterLabelEdit);
			this.listViewExp.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewExp_DragEnter);
			this.listViewExp.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewExp_ColumnClick);
			this.listViewExp.MouseLeave += new System.EventHandler(this.listViewExp_MouseLeave);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 173;
			// 
			// columnHeaderSize
			// 
			this.columnHeaderSize.Text = "Size";
			this.columnHeaderSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderSize.Width = 90;
			// 
			// columnHeaderType
			// 
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 100;
			// 
			// columnHeaderModified
			// 
			this.columnHeaderModified.Text = "Modified";
			this.columnHeaderModified.Width = 140;
			// 
			// splitterExplorer
			// 
			this.splitterExplorer.Location = new System.Drawing.Point(280, 0);
			this.splitterExplorer.Name = "splitterExplorer";
			this.splitterExplorer.Size = new System.Drawing.Size(4, 768);
			this.splitterExplorer.TabIndex = 8;
			this.splitterExplorer.TabStop = false;
			// 
			// panelTreeFolderExplorer
			// 
			this.panelTreeFolderExplorer.Controls.Add(this.treeViewExp);
			this.panelTreeFolderExplorer.Controls.Add(this.panelFolderControl);
			this.panelTreeFolderExplorer.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelTreeFolderExplorer.Location = new System.Drawing.Point(0, 0);
			this.panelTreeFolderExplorer.Name = "panelTreeFolderExplorer";
			this.panelTreeFolderExplorer.Size = new System.Drawing.Size(280, 768);
			this.panelTreeFolderExplorer.TabIndex = 7;
			// 
			// treeViewExp
			// 
			this.treeViewExp.AllowDrop = true;
			this.treeViewExp.Cursor = System.Windows.Forms.Cursors.Default;
			this.treeViewExp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewExp.ImageIndex = -1;
			this.treeViewExp.Location = new System.Drawing.Point(0, 26);
			this.treeViewExp.Name = "treeViewExp";
			this.treeViewExp.SelectedImageIndex = -1;
			this.treeViewExp.Size = new System.Drawing.Size(280, 742);
			this.treeViewExp.TabIndex = 3;
			this.treeViewExp.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewExp_KeyDown);
			this.treeViewExp.DragOver += new System.Windows.Forms.DragEventHandler(this.treeViewExp_DragOver);
			this.treeViewExp.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewExp_AfterSelect);
			this.treeViewExp.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewExp_BeforeExpand);
			this.treeViewExp.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewExp_DragEnter);
			this.treeViewExp.DragLeave += new System.EventHandler(this.treeViewExp_DragLeave);
			this.treeViewExp.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewExp_DragDrop);
			// 
			// panelFolderControl
			// 
			this.panelFolderControl.BackColor = System.Drawing.SystemColors.Control;
			this.panelFolderControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFolderControl.Controls.Add(this.buttonFolderClose);
			this.panelFolderControl.Controls.Add(this.labelFolder);
			this.panelFolderControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFolderControl.DockPadding.All = 2;
			this.panelFolderControl.Location = new System.Drawing.Point(0, 0);
			this.panelFolderControl.Name = "panelFolderControl";
			this.panelFolderControl.Size = new System.Drawing.Size(280, 26);
			this.panelFolderControl.TabIndex = 6;
			// 
			// buttonFolderClose
			// 
			this.buttonFolderClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonFolderClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonFolderClose.Font = new System.Drawing.Font("Arial", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonFolderClose.Location = new System.Drawing.Point(258, 3);
			this.buttonFolderClose.Name = "buttonFolderClose";
			this.buttonFolderClose.Size = new System.Drawing.Size(16, 16);
			this.buttonFolderClose.TabIndex = 100;
			this.buttonFolderClose.TabStop = false;
			this.buttonFolderClose.Text = "x";
			this.buttonFolderClose.Click += new System.EventHandler(this.buttonFolderClose_Click);
			// 
			// labelFolder
			// 
			this.labelFolder.Location = new System.Drawing.Point(8, 4);
			this.labelFolder.Name = "labelFolder";
			this.labelFolder.TabIndex = 0;
			this.labelFolder.Text = "Folders";
			// 
			// timerDragExpand
			// 
			this.timerDragExpand.Interval = 250;
			this.timerDragExpand.Tick += new System.EventHandler(this.timerDragExpand_Tick);
			// 
			// timerAddressBarUpdate
			// 
			this.timerAddressBarUpdate.Interval = 25;
			this.timerAddressBarUpdate.Tick += new System.EventHandler(this.timerAddressBarUpdate_Tick);
			// 
			// GalviTroplorer
			// 
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelAddress);
			this.Name = "GalviTroplorer";
			this.Size = new System.Drawing.Size(1096, 800);
			this.panelAddress.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panelTreeFolderExplorer.ResumeLayout(false);
			this.panelFolderControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Error Handling
		/// <summary>
		/// Inside the designer every error is shown in a message box. At run time errors go to the
		/// logger only if SetLog supplied one, and are otherwise dropped.
		/// </summary>
		private void LogErr ( string pLocation, string pMessage, Exception pE )
		{
			if ( !this.DesignMode )
			{
				if ( m_oLog != null )
					m_oLog.Err ( pLocation, pMessage, pE );
			}
			else
				System.Windows.Forms.MessageBox.Show ( pE.ToString() );
		}

		#endregion

		/// <summary>
		/// With bRestore false, saves the parent form's cursor and shows pCursor. With bRestore
		/// true, applies pCursor only if a cursor had been saved. With no parent form, nothing
		/// changes in either mode.
		/// </summary>
		private void SetCursor ( Cursor pCursor, bool bRestore )
		{
			if ( !bRestore )
			{
				if ( this.ParentForm != null )
				{
					oldCursor = this.ParentForm.Cursor;
					this.ParentForm.Cursor = pCursor;
				} // if
				else
					oldCursor = null;
			} // if
			else
			{
				if ( oldCursor != null )
					this.ParentForm.Cursor = pCursor;
			} // else
		} // SetCursor

		/// <summary>
		/// Passes straight through to the list view, so the host supplies the menu shown for file
		/// items.
		/// </summary>
		public ContextMenu ListViewContextMenu
		{
			get { return listViewExp.ContextMenu; }
			set { listViewExp.ContextMenu = value; }
		}
		/// <summary>
		/// Passes straight through to the list view's display mode.
		/// </summary>
		public View View
		{
			get { return listViewExp.View; }
			set { listViewExp.View = value; }
		}

		/// <summary>
		/// Re-reads the current location. For the Desktop it clears the tree and calls Initialize,
		/// which reselects a fresh Desktop node, and oTne is re-read so the list is built from that
		/// new node. For any other node, only that node reloads its children.
		/// </summary>
		public void RefreshData ()					// Member - RefreshData				6/02
		{
			try
			{
				// Get Current Selected 
				TreeNodeExplorer oTne = (TreeNodeExplorer) treeViewExp.SelectedNode;

				if ( oTne != null )
				{
					// Desktop must update the whole tree
					if ( oTne.Text == Iconinator.STR_DESKTOP )
					{
						treeViewExp.Nodes.Clear();
						this.Initialize();
						oTne = (TreeNodeExplorer) treeViewExp.SelectedNode;
					}
					else
					{
						// Update this Node
						oTne.RefreshNode();
					} // else
				}
				// UpdaTreeView
				treeViewExp.Refresh();
				// After a rebuild, ViewChildren is given the new Desktop node.
				ViewChildren(oTne);
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "RefreshData" ,null, ex );
			}
		}															

		/// <summary>
		/// Builds a flat, indented list: Desktop at 0, its children at 1, and My Computer's
		/// children at 2. The ancestors of the selected node below the matching entry are spliced
		/// in at increasing indents. For Desktop\My Computer\C:\Windows\System, after C: at indent
		/// 2 come Windows at 3 and System at 4.
		/// </summary>
		internal void UpdateAddressBar ( TreeNodeExplorer pTneSelected )
		{
			try
			{
				if ( m_bSelecting )
					return;

				// The walk up to the root leaves Desktop on top, so pops return the path from the
				// root downward.
				Stack oAddrStack = new Stack();

				//---build present location stack
				m_oAddressBarData = new ArrayList();

				AddressItem curAddrItem = null;
				AddressItem selAddrItem = null;
				
				TreeNodeExplorer oCurNode = null;

				//selected node
				oCurNode = pTneSelected;
				bool bMyComputer = false;

				if ( oCurNode != null )
				{
					//build address bar stack for selected node
					do
					{
						oAddrStack.Push ( new AddressItem ( oCurNode, 0 ) );
						oCurNode = (TreeNodeExplorer) oCurNode.Parent;
					}
					while( oCurNode != null);

					// The first pop is Desktop and the second is the Desktop child on the path. A
					// third pop happens only when that child is My Computer, so selAddrItem ends
					// on the drive or special folder to match.
					if ( oAddrStack.Count > 0 )
						selAddrItem = (AddressItem) oAddrStack.Pop();

					if ( oAddrStack.Count > 0 )
						selAddrItem = (AddressItem) oAddrStack.Pop();

					if ( oAddrStack.Count > 0 && selAddrItem.Name == Iconinator.STR_MY_COMPUTER )
					{
						selAddrItem = (AddressItem) oAddrStack.Pop();
						// When the selected node is Desktop itself, the stack is empty after one
						// pop, selAddrItem stays Desktop, and no splicing happens below.
						bMyComputer = ( selAddrItem != null );
					}
				}

				// Indent for spliced ancestors. It rises by one for each added item, after an
				// extra step when the match is under My Computer.
				int iIndent = 1;

				// Desktop
				oCurNode = (TreeNodeExplorer) treeViewExp.Nodes[0];
				curAddrItem = new AddressItem ( oCurNode , 0 );
				m_oAddressBarData.Add( curAddrItem );


				// Special Objects on the Desktop
				foreach ( TreeNodeExplorer oSODesktop in oCurNode.Nodes )
				{
					curAddrItem = new AddressItem ( oSODesktop , 1 );
					m_oAddressBarData.Add( curAddrItem );

					// MyComputer almost always exists
					if ( oSODesktop.Text == Iconinator.STR_MY_COMPUTER )
					{
						foreach( TreeNodeExplorer oSOComputer in oSODesktop.Nodes )				// Special folders
						{
							curAddrItem = new AddressItem ( oSOComputer, 2 );
							m_oAddressBarData.Add( curAddrItem );

							// Match selected item in hierarchy
							if ( bMyComputer && oAddrStack.Count > 0 )
							{
								// The remaining path is inserted right after the matching My
								// Computer child. The stack is emptied, so later iterations never
								// splice again.
								if ( selAddrItem != null &&  selAddrItem.Name == curAddrItem.Name )
								{
									iIndent++;
									while( oAddrStack.Count > 0 )				// Empty the stack
									{
										selAddrItem = (AddressItem) oAddrStack.Pop(); 
										iIndent++;
										selAddrItem.Indent = iIndent;
										m_oAddressBarData.Add( selAddrItem );
									}
								}
							} // if
						}
					} // if

					// Match selected item in hierarchy
					if ( ! bMyComputer && oAddrStack.Count > 0 )
					{
						// Match Drive
						if ( selAddrItem != null && selAddrItem.Name == curAddrItem.Name )
						{
							// Same splice for paths that go through a Desktop child other than My
							// Computer. The items start at indent 2 because iIndent was not bumped
							// here.
							while( oAddrStack.Count > 0 )				// Empty the stack
							{
								selAddrItem = (AddressItem) oAddrStack.Pop(); 
								iIndent++;
								selAddrItem.Indent = iIndent;
								m_oAddressBarData.Add( selAddrItem );
							}
						}
					} // if
				}

				comboBoxAddress.DisplayMember ="FormatedName";
				comboBoxAddress.ValueMember ="TreePath";
				// Setting DataSource last makes the combo show the fully built list, with display
				// and value members already chosen.
				comboBoxAddress.DataSource = m_oAddressBarData;
			
				// Select Index of Combo box based on item selected in hierarchy
				if ( selAddrItem != null )
				{
					bool bMatched = false;
					// After splicing, selAddrItem holds the deepest item, which is the selected
					// node. The combo entry is chosen by trimmed name, and the first match wins.
					string sText = selAddrItem.Name.Trim();
					foreach ( AddressItem oComboItem in comboBoxAddress.Items )
					{
						if ( oComboItem.Name.Trim() == sText )
						{
							bMatched = true;
							// Flag to reset addressBox selection with System selected node
							oComboItem.IsMyComputer = bMyComputer;
							comboBoxAddress.SelectedItem = oComboItem;
							// For locations under My Computer, the timer fires 25 ms later and
							// replaces the selected entry with its folder path as plain text.
							timerAddressBarUpdate.Enabled = bMyComputer;
							break;
						}
					}
					
					// Current text override
					if ( !bMatched )
						comboBoxAddress.Text = sText;
				}
			} // try
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "UpdateAdddressBar" ,null, ex );
			}
		} // UpdateAddressBar

		/// <summary>
		/// Accepts only absolute drive paths that exist, such as C:\Windows\System, and walks from
		/// My Computer (Desktop child index 1) one segment at a time. Empty segments, as from a
		/// trailing backslash, are skipped. On a missing segment it returns false, but the deepest
		/// node found is still selected.
		/// </summary>
		public bool SetFolderPath ( String folderPath )
		{
			bool bFound = false;
			this.BeginUpdate();
			try
			{
				TreeNodeExplorer tteDesktop = (TreeNodeExplorer) treeViewExp.Nodes[0];
				TreeNodeExplorer tSelect = null;

				//Make sure that this is a valid path
				if ( folderPath.IndexOf(":\\") == 1 && System.IO.Directory.Exists ( folderPath ) )
				{
					tteDesktop = (TreeNodeExplorer) tteDesktop.Nodes[1];		// MyComputer

					string [] paths = folderPath.Split('\\');
					for ( int i = 0; i < paths.Length; i++ )
					{
						String sItem = paths[i];
						if ( sItem != null && sItem.Length > 0 )
						{
							// Expanding loads the node's children, so the following child lookup
							// can find them.
							tteDesktop.Expand();					// Need to expand before insert child folders
							if ( !bFound )
							{
								// Must specify full path for first node
								tSelect = tteDesktop.GetChildByPath ( sItem + "\\" );
								bFound = true;
							}
							else
								tSelect = tteDesktop.GetChildByName ( sItem );
							if ( tSelect == null )
							{
								bFound = false;
								break;
							}
							tteDesktop = tSelect;
						}
					}
					treeViewExp.SelectedNode = tteDesktop;
				}
				else
					bFound = false;
			} // try
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "SetFolderPath" ,null, ex );
			}
			// Runs after the catch because every exception is caught, so the cursor and redrawing
			// are always restored.
			this.EndUpdate();
			return bFound;
		} // SetFolderPath

		public string TreeNodePath
		{
			get
			{
				// The path is made of node display texts joined by the tree's path separator, not
				// a filesystem path.
				if ( treeViewExp.SelectedNode != null )
					return treeViewExp.SelectedNode.FullPath;
				else
					return "";
			}
			set 
			{
				// Matches each separator-split segment against node Text from the root down,
				// expanding each match so its children exist. tSelect is reset each round, so a
				// node is selected only when every segment matched.
				TreeNode tSelect = null;
				TreeNodeCollection oNodes = treeViewExp.Nodes;
				// find the selected node?
				foreach( String sItem in value.Split ( '\\' ) )
				{
					tSelect = null;
					foreach ( TreeNode oTne in oNodes ) 
					{
						if ( oTne.Text == sItem )
						{
							tSelect = oTne;
							oTne.Expand();
							oNodes = oTne.Nodes;
							break;
						} // if
					} // foreach
					
					// Failed lookup?
					if ( tSelect == null )
						break;
				}
			
				if ( tSelect != null )
					treeViewExp.SelectedNode = tSelect;
			}
		}
		public string TreeFolderPath
		{
			get
			{
				try
				{
					TreeNodeExplorer oTne = (TreeNodeExplorer) treeViewExp.SelectedNode;
					// Exceptions, such as having no selected node, yield "" too, as do virtual
					// nodes whose FolderPath is not an existing directory.
					string sPath = oTne.FolderPath;
					if ( System.IO.Directory.Exists ( sPath ) )
					{
						return sPath;
					}
					else
						return "";
				}
				catch
				{
					return "";
				}
			} // get
		} // TreeFolderPath

		/// <summary>
		/// Hides or shows the folder pane and its splitter together, then tells the host so it can
		/// sync its own toggle.
		/// </summary>
		public void TreeShow ( bool bShow )
		{
			this.splitterExplorer.Visible = bShow;
			this.panelTreeFolderExplorer.Visible = bShow;

			if ( OnFolderTreeShowChange != null )
				OnFolderTreeShowChange(bShow);
		}

		public void AddressBarShow ( bool bShow )
		{
			this.panelAddress.Visible = bShow;
		}
		/// <summary>
		/// Assumes a selected node exists, since SelectedNode is dereferenced directly.
		/// </summary>
		public bool TreeUpAvailable ()
		{
			return ( this.treeViewExp.SelectedNode.Parent != null );
		}
		public void TreeUp()
		{
			TreeNode tParent = this.treeViewExp.SelectedNode.Parent;
			if ( tParent != null )
				this.treeViewExp.SelectedNode = tParent;
		}

		/// <summary>
		/// Expands the selected node first so its children are loaded, then selects the first child
		/// whose Text equals pDir. Selecting fires AfterSelect, which repopulates the list. If no
		/// child matches, nothing changes.
		/// </summary>
		public void TreeDown( string pDir )
		{
			TreeNode tSelect = this.treeViewExp.SelectedNode;
			if ( tSelect != null )
			{
				tSelect.Expand ();
				foreach( TreeNode tChild in tSelect.Nodes )
				{
					if ( pDir == tChild.Text )
					{
						this.treeViewExp.SelectedNode = tChild;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// The sorter is removed while adding, so items are not re-sorted on each Add, and the new
		/// comparer sorts once at the end. Special child nodes are listed ahead of the node's
		/// FileList entries before sorting.
		/// </summary>
		private void ViewChildren ( TreeNodeExplorer pTne )
		{
			try
			{
				listViewExp.ListViewItemSorter = null;
				listViewExp.Items.Clear();
				foreach ( TreeNodeExplorer oTne in pTne.Nodes )				// Special folders
					listViewExp.Items.Add( new ListViewItemExplorer ( oTne.ShellFolderItem, pTne.ESpecialFolder ) ); 
				foreach ( FolderItem oFld in pTne.FileList )						// Files and folders
					listViewExp.Items.Add( new ListViewItemExplorer ( oFld, pTne.ESpecialFolder ) ); 

				// Notification that Items have been refreshed
				if ( OnItemsRefreshed != null )
					OnItemsRefreshed( this, new EventArgs() );

				// Also sorts the icons
				listViewExp.ListViewItemSorter = new ListViewItemExplorerComparer(m_iLastSortColumn, m_bLastSortColumnInvert);
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "ViewChildren" ,null, ex );
			}
		}

		/// <summary>
		/// Loads the node's children before the tree draws the expanded level.
		/// </summary>
		private void treeViewExp_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			try
			{
				BeginUpdate();
				// If the user has hit the expand node on the tree, always start up one more
				TreeNodeExplorer tSelect = (TreeNodeExplorer) e.Node;
				if ( tSelect != null )
					tSelect.BrowseChildren();
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "treeViewExp_BeforeExpand" ,null, ex );
			}
			finally
			{
				EndUpdate();
			}
		}
		
		/// <summary>
		/// Loads the node's children, fills the list and address bar, then moves the watcher to the
		/// folder. For a node without a directory on disk, the watcher is left as it was.
		/// </summary>
		private void treeViewExp_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				BeginUpdate();
				TreeNodeExplorer oSelectNode = (TreeNodeExplorer) e.Node;				// 7/02
				if ( oSelectNode != null )
				{
					oSelectNode.BrowseChildren();
					ViewChildren( oSelectNode );

					// Update the Address Bar History
					UpdateAddressBar( oSelectNode );     

					// FileWatcher is not available to tease apart drive paths to just folder pathnames
					if ( m_oFileWatcher != null && System.IO.Directory.Exists(oSelectNode.FolderPath) )
					{
						m_oFileWatcher.Path = oSelectNode.FolderPath;
						m_oFileWatcher.EnableRaisingEvents = true;
					}
				} // if
				else
				{
					// With no node selected, watching stops and the path is cleared.
					if ( m_oFileWatcher != null && m_oFileWatcher.EnableRaisingEvents )
					{
						m_oFileWatcher.EnableRaisingEvents = false;
						m_oFileWatcher.Path = "";
					}
				}
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "treeViewExp_AfterSelect" ,null, ex );
			}
			finally
			{
				EndUpdate();
			}
		}// Member - treeViewExp_AfterSelect			7/02
		
		
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel panelAddress;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.ListView listViewExp;
		private System.Windows.Forms.TreeView treeViewExp;
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.ComboBox comboBoxAddress;
		private System.Windows.Forms.Button buttonAddressGo;
		private System.Windows.Forms.Button buttonFolderClose;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.Panel panelTreeFolderExplorer;
		private System.Windows.Forms.Splitter splitterExplorer;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderSize;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderModified;
		private System.Windows.Forms.Timer timerDragExpand;
		private System.Windows.Forms.Timer timerAddressBarUpdate;
		private System.Windows.Forms.Panel panelFolderControl;


		/// <summary>
		/// The folder pane's close button, routed through TreeShow so the host is notified.
		/// </summary>
		private void buttonFolderClose_Click(object sender, System.EventArgs e)
		{
			TreeShow ( false );
		}

		/// <summary>
		/// Resolves typed text in three steps. It first looks for an exact name among the address
		/// entries, then checks for an existing file or folder path, where a file opens its
		/// containing folder. Last, it looks among the selected node's children by text. For
		/// C:\Windows\notepad.exe, the target becomes C:\Windows through SetFolderPath. If nothing
		/// matches, nothing happens.
		/// </summary>
		private void buttonAddressGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				string sAddr = comboBoxAddress.Text.Trim();

				// Search through all the elements in the TreeNodeExplorer Arraylist
				foreach ( AddressItem oAddr in comboBoxAddress.Items )
				{
					if ( sAddr == oAddr.Name )
					{
						treeViewExp.SelectedNode = oAddr.Node;
						return;
					}
				}

				// File or Folder Identified in the Digital Ether
				if ( System.IO.File.Exists( sAddr ) || System.IO.Directory.Exists(sAddr) )
				{
					SetFolderPath( System.IO.File.Exists( sAddr ) ?
						System.IO.Path.GetDirectoryName( sAddr ) : sAddr );
					return;
				}
				
				// Search the children of the currently selected node
				foreach ( TreeNodeExplorer oChild in treeViewExp.SelectedNode.Nodes )
				{
					if ( oChild.Text == sAddr )
					{
						treeViewExp.SelectedNode = oChild;
						return;
					}
				}
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "buttonAddressGo_Click" ,null, ex );
			}
		}

		private void comboBoxAddress_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			try
			{
				// A SelectedIndex of -1 makes the Items indexer throw, and the catch logs it.
				int iIndex = comboBoxAddress.SelectedIndex;
				AddressItem oSelect;
				oSelect = (AddressItem) comboBoxAddress.Items[iIndex];
				// Selecting the entry's tree node drives the normal AfterSelect path, which in
				// turn rebuilds this combo.
				treeViewExp.SelectedNode = oSelect.Node;

				string strText = comboBoxAddress.Text;
				iIndex = comboBoxAddress.SelectedIndex;
		
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "comboBoxAddress_SelectionChangeCommitted" ,null, ex );
			}
		}

		private void comboBoxAddress_KeyDown(object sender, KeyEventArgs e)
		{
			switch ( e.KeyCode )
			{
				case Keys.Enter:
					// Execute EnterKey which means the same thing as the Go button
					buttonAddressGo_Click(sender, null);
					break;
				case Keys.Down:
					if ( ! comboBoxAddress.DroppedDown )
					{
						// Marking the key handled stops Down from also stepping the combo's
						// selection.
						comboBoxAddress.DroppedDown = true;
						e.Handled = true;
					}
					break;
				case Keys.F5:					// Refresh
					RefreshData();
					break;
			}
		}

		
		/// <summary>
		/// Acts only on a single selection. A folder is entered through TreeDown by its list text,
		/// so the tree stays in sync. Any other item goes to SelectedItemOpen, which opens files
		/// but not special items.
		/// </summary>
		private void listViewExp_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if ( listViewExp == null || listViewExp.SelectedItems.Count != 1 )
					return;

				ListViewItemExplorer oLvi = (ListViewItemExplorer) listViewExp.SelectedItems[0];
				FolderItem oFld = oLvi.ShellFolderItem;
				if ( oFld.IsFolder )
				{
					TreeDown( oLvi.Text );
				}
				else
				{
					// Opens in new window
					SelectedItemOpen(false);
				}
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "listViewExp_DoubleClick" ,null, ex );
			}
		}
		
		/// <summary>
		/// A null Label means the text was left unchanged, so the shell name is put back. A name
		/// equal to the current file name is ignored. Files and folders are renamed only if no
		/// sibling path with the new name exists, and otherwise editing reopens. Special items fall
		/// through unchanged.
		/// </summary>
		private void listViewExp_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			try
			{
				// Rename the Item
				ListViewItemExplorer oLvi = (ListViewItemExplorer) listViewExp.Items[e.Item];
				FolderItem oFld = oLvi.ShellFolderItem;
				if ( ! e.CancelEdit )
				{
					if ( e.Label == null )
					{
						oLvi.Text = oFld.Name;
						return; 
					}

					if ( System.IO.Path.GetFileName ( oFld.Path ) == e.Label ) 
						return;

					switch ( oLvi.ItemType )
					{
						case ExplorerItemType.FILE:
							if ( ! System.IO.File.Exists ( System.IO.Path.GetDirectoryName ( oFld.Path ) + "\\" + e.Label ) )
							{
								// Assigning Name on the shell FolderItem renames the item on disk,
								// then the icon is refreshed for a possible new extension.
								oFld.Name = e.Label;
								oLvi.RefreshIcon();
							}
							else 
							{
								MessageBox.Show( this, "Error: File already exists!", "Error" );
								e.CancelEdit = true;
								oLvi.BeginEdit();
							}
							break;
						case ExplorerItemType.FOLDER:
							if ( ! System.IO.Directory.Exists ( System.IO.Path.GetDirectoryName ( oFld.Path ) + "\\" + e.Label ) )
							{
								TreeNodeExplorer oTne = (TreeNodeExplorer) treeViewExp.SelectedNode;
								if ( oTne != null )
								{
									// The node is refreshed before the lookup, so the child is
									// found under its old name. The shell item and tree node are
									// then renamed together. If no child matches, nothing is
									// renamed.
									RefreshData();
									TreeNodeExplorer oTneChild = oTne.GetChildByName ( oFld.Name );
									if ( oTneChild != null )
									{
										oFld.Name = e.Label;
										oTneChild.Text = e.Label;
									}
								}
							}
							else 
							{
								MessageBox.Show( this, "Error: Folder already exists!", "Error" );
								e.CancelEdit = true;
								oLvi.BeginEdit();
							}
							break;

					}
				}
			}
			catch ( System.Exception ex )
			{
				// Any failure rolls the list text back to its value before the edit.
				e.CancelEdit = true;
				LogErr ( CLASS_NAME + "listViewExp_AfterLabelEdit" ,null, ex );
			}
		}

		private void treeViewExp_KeyDown(object sender, KeyEventArgs e)
		{
			Keys key = e.KeyCode;
			switch ( key )
			{
				case Keys.F5:					// Refresh
					RefreshData();
					break;
			}
		}

		private void listViewExp_KeyDown(object sender, KeyEventArgs e)
		{
			switch ( e.KeyCode )
			{
				case Keys.Delete :
					e.Handled = true;
					// Delete sends items to the Recycle Bin, while Shift+Delete passes false for a
					// permanent delete.
					DeleteSelectedItems ( ! e.Shift );
					break;				
				case Keys.Enter :
					e.Handled = true;
					// Enter reuses the double-click path, so folders are entered and files opened.
					listViewExp_DoubleClick( sender, null);
					break;
				case Keys.Back:					// Go up a level
					e.Handled = true;
					TreeUp();
					break;
				case Keys.F5:					// Refresh
					RefreshData();
					break;
			}
            
			// Bubble
			if ( OnListViewKeyDown != null )
				OnListViewKeyDown( sender, e );
		}

		private void listViewExp_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			try
			{
				switch ( e.KeyChar )
				{
					// Ctrl+A reaches KeyPress as the control character with code 1.
					case (char) 1:				// Select All
                    
						foreach ( ListViewItem oLvi in listViewExp.Items )
						{
							oLvi.Selected = true;
						}
						break;
				}
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "listViewExp_KeyPress" ,null, ex );
			}
		}

		/// <summary>
		/// Hidden from the designer's property grid, since the value depends on run-time selection.
		/// </summary>
		[Browsable(false)]
		public string[] SelectedItemPaths
		{
			get 
			{
				ArrayList alFiles = new ArrayList();
				// Returns the paths of selected files and folders, leaving out special items. An
				// empty selection gives an empty array.
				foreach ( ListViewItemExplorer oLvi in listViewExp.SelectedItems )
				{
					switch ( oLvi.ItemType )
					{
						case ExplorerItemType.FILE:
							alFiles.Add(oLvi.Path);
							break;
						case ExplorerItemType.FOLDER:
							alFiles.Add(oLvi.Path);
							break;
						case ExplorerItemType.SPECIAL:
							break;
					}
				}
       
                return (string[])alFiles.ToArray(typeof(string));
			} // get
		} // SelectedItemPaths

		/// <summary>
		/// Picks the first free name in the selected tree folder. If "New Folder" and "New Folder
		/// 1" exist, the result is "New Folder 2". It creates that folder, finds it among the shell
		/// items, adds it to the list and starts a label edit, so the user's new name goes through
		/// listViewExp_AfterLabelEdit.
		/// </summary>
		public void CreateNewFolder()			// Member - CreateNewFolder
		{
			try
			{
				TreeNodeExplorer abs = (TreeNodeExplorer) treeViewExp.SelectedNode;
				FolderItem fld = abs.ShellFolderItem;
				Folder fldr = (Folder) fld.GetFolder;
                
				// create a new folder called "New Folder"
				string FolderName = "New Folder";
				int index = 0;

				// if the folder already exists, start adding a number after it
				while (System.IO.Directory.Exists( fld.Path + "\\" + FolderName ))
				{
					// increment index (will start at 1)
					index++;
					
					// set new name of folder ("New Folder 1")
					FolderName = "New Folder " + index;
				}

				// create the directory with the new name (e.g. "New Folder 1")
				System.IO.Directory.CreateDirectory( fld.Path + "\\" + FolderName );

				// get items in current shell folder
				FolderItems items = fldr.Items();

				// move through the items in the current folder until the new folder is found
				foreach ( FolderItem folderItem in items )
				{
					if (folderItem.Name == FolderName) // check to see if it's the one we need
					{
						// when it is found, add it to the listview
						ListViewItem newItem = listViewExp.Items.Add(new ListViewItemExplorer(folderItem,abs.ESpecialFolder));
					
						// edit text to allow users to enter a new name for the folder
						newItem.BeginEdit();

						// done
						break;
					}
				}
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "CreateNewFolder" ,null, ex );
			}
		} // CreateNewFolder

		/// <summary>
		/// Gathers the paths of all selected items and deletes them in one shell operation.
		/// RefreshData runs afterwards even when the deletion threw.
		/// </summary>
		public void DeleteSelectedItems(bool bRecycle)
		{
			try
			{
				ShellFileOperation fo = new ShellFileOperation();
				ArrayList aPaths = new ArrayList();
				FolderItem oFi;
				foreach ( ListViewItemExplorer lvi in listViewExp.SelectedItems )
				{
					oFi = lvi.ShellFolderItem;
					aPaths.Add( oFi.Path );
				}
				fo.Delete ( this.Handle, (string []) aPaths.ToArray( typeof ( string ) ), bRecycle );
			}
			catch ( System.Exception ex )
			{
				LogErr ( CLASS_NAME + "DeleteSelectedItems" ,null, ex );
			}
			RefreshData();
		} 

		/// <summary>
		/// Starts a label edit only for a single selected file or folder, and the rename itself
		/// happens in listViewExp_AfterLabelEdit.
		/// </summary>
		public void SelectedItemRename()					// Member - FileRename 7/02
		{
			try
			{
				if ( listViewExp.SelectedItems.Count != 1 )
					return;

				ListViewItemExplorer oLvi = (ListViewItemExplorer) listViewExp.SelectedItems[0];
				FolderItem oFld = oLvi.ShellFolderItem;
				switch ( oLvi.ItemType )
				{
					case ExplorerItemType.FILE:
						oLvi.BeginEdit();
						break;
					case ExplorerItemType.FOLDER:
						oLvi.BeginEdit();
						break;
					case ExplorerItemType.SPECIAL:
						break;
				}
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "SelectedItemRename" ,null, ex );
			}
		} // SelectedItemRename

		/// <summary>
		/// Shows the shell properties for exactly one selected item. Multiple or empty selections
		/// do nothing.
		/// </summary>
		public void SelectedItemProperties()					// Member - FileProperties7/02
		{
			try
			{
				if ( listViewExp.SelectedItems.Count != 1 )
					return;

				ListViewItemExplorer oLvi = (ListViewItemExplorer) listViewExp.SelectedItems[0];
				FolderItem oFld = oLvi.ShellFolderItem;
				ShellExecuteCmd oShellExec = new ShellExecuteCmd ( Application.StartupPath );
				oShellExec.Properties ( oFld.Path );
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "SelectedItemProperties" ,null, ex );
			}
		} // SelectedItemProperties


		/// <summary>
		/// With exactly one item selected, files are always opened through the shell. Folders and
		/// special items open only when bExploreFolder is true.
		/// </summary>
		public void SelectedItemOpen(bool bExploreFolder)				// Member - FileOpen  7/02
		{
			try
			{
				if ( listViewExp.SelectedItems.Count != 1 )
					return;

				ListViewItemExplorer oLvi = (ListViewItemExplorer) listViewExp.SelectedItems[0];
				FolderItem oFld = oLvi.ShellFolderItem;
				ShellExecuteCmd oShellExec = new ShellExecuteCmd ( Application.StartupPath );
				switch ( oLvi.ItemType )
				{
					case ExplorerItemType.FILE:
						oShellExec.Open ( this.ParentForm, oFld.Path, "" );
						break;
					case ExplorerItemType.FOLDER:
						if ( bExploreFolder )
							oShellExec.Open ( this.ParentForm, oFld.Path, "");
						break;
					case ExplorerItemType.SPECIAL:
						// Inside the special folder
						if ( bExploreFolder )
							oShellExec.Open ( this.ParentForm, oFld.Path, "" );
						break;
				}
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "SelectedItemOpen" ,null, ex );
			}
		} // SelectedItemOpen

		/// <summary>
		/// Uses the tree's selected folder, not the list selection, as the search root.
		/// </summary>
		public void SearchFolder()					// Member - FileSearch 7/02
		{
			try
			{
				TreeNodeExplorer oTne = (TreeNodeExplorer) treeViewExp.SelectedNode;
				FolderItem oFolder = oTne.ShellFolderItem;
				
				ShellExecuteCmd oShellExec = new ShellExecuteCmd ( Application.StartupPath );
				oShellExec.Find ( oFolder.Path );
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "SearchFolder" ,null, ex );
			}
		} // SearchFolder

		private void listViewExp_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Determine if clicked column is already the column that is being sorted.
			try
			{
				// Clicking the current column flips its direction, and a new column starts
				// ascending. Clicking Size twice gives ascending then descending, and clicking
				// Name next gives ascending.
				if ( e.Column == m_iLastSortColumn )
				{
					// Reverse the current sort direction for this column.
					m_bLastSortColumnInvert = ! m_bLastSortColumnInvert;
				}
				else
				{
					// Set the column number that is to be sorted; default to ascending.
					m_bLastSortColumnInvert = false;
				}

				m_iLastSortColumn = e.Column;

				// Assigning a new comparer makes the list re-sort immediately.
				listViewExp.ListViewItemSorter = new ListViewItemExplorerComparer(e.Column, m_bLastSortColumnInvert);
				listViewExp.Invalidate();
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "listViewRemote_ColumnClick" ,null, ex );
			}
		} // listViewExp_ColumnClick
		#region WinForms Events
		#region Drag and Drop Event Handling
		private void listViewExp_DragDrop(object sender, DragEventArgs e)
		{
			// Bubble
			if ( OnListViewDragDrop != null )
				OnListViewDragDrop ( sender, e );
		}

		private void listViewExp_DragEnter(object sender, DragEventArgs e)
		{
			// Bubble
			if ( OnListViewDragEnter != null )
				OnListViewDragEnter ( sender, e );
		}
        
		/// <summary>
		/// Drag coordinates are in screen space, hence the PointToClient call. When the pointer
		/// moves onto a different node, the tick count resets and the expand timer starts.
		/// </summary>
		private void treeViewExp_DragOver(object sender, DragEventArgs e)
		{
			// Using the coordinates, determine which TreeNode item the DataItem is over.
			Point p = new Point( e.X, e.Y );
			p = treeViewExp.PointToClient( p );
			TreeNodeExplorer tne = (TreeNodeExplorer) treeViewExp.GetNodeAt( p );
            
			// Did we find a matching TreeNode?
			if ( tne != null )
			{
				// Is this node highlighted already?
				if ( m_oDragSelectNode != tne )
				{
					// Save the TreeNode
					m_oDragSelectNode = tne;
					m_iDragCount = 0;

					// Start the timer
					timerDragExpand.Enabled = true;
				} // if
			} // if
			else
			{
				// Clear the selected node
				m_oDragSelectNode = null;
				m_iDragCount = 0;

				// Stop the timer
				timerDragExpand.Enabled = false;
			} // else
		}

		private void treeViewExp_DragLeave(object sender, System.EventArgs e)
		{
			// Clear the selected node
			m_oDragSelectNode = null;
			m_iDragCount = 0;

			// Stop the timer
			timerDragExpand.Enabled = false;
		}

		/// <summary>
		/// With a 250 ms interval, the hovered node expands on the third tick, about 750 ms after
		/// the drag settles on it. The timer then stops.
		/// </summary>
		private void timerDragExpand_Tick(object sender, System.EventArgs e)
		{
			// Expire the drag delay
			m_iDragCount++;

			switch (m_iDragCount)
			{
				case 3:
					// Expand the node
					m_oDragSelectNode.Expand();
					timerDragExpand.Enabled = false;
					break;
			}
		}

		private void treeViewExp_DragDrop(object sender, DragEventArgs e)
		{
			// Using the coordinates, determine which TreeNode item the DataItem is over.
			Point p = new Point( e.X, e.Y );
			p = treeViewExp.PointToClient( p );
			// A drop onto a node first selects it, so handlers see the target folder as
			// SelectedNode and the list shows it. A drop on empty tree space is not re-raised.
			TreeNodeExplorer tne = (TreeNodeExplorer) treeViewExp.GetNodeAt( p );
            
			// Did we find a matching TreeNode?
			if ( tne != null )
			{
				// Update the Selected Node
				treeViewExp.SelectedNode = tne;
				
				// Bubble
				if ( OnTreeViewDragDrop != null )
					OnTreeViewDragDrop ( sender, e );
			}
		}

		private void treeViewExp_DragEnter(object sender, DragEventArgs e)
		{
			// Bubble
			if ( OnTreeViewDragEnter != null )
				OnTreeViewDragEnter ( sender, e );
		}
		#endregion
		#region Mouse Event Handling
		private void listViewExp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Bubble
			if ( OnListViewMouseDown != null )
				OnListViewMouseDown ( sender, e );
		}

		private void listViewExp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Bubble
			if ( OnListViewMouseUp != null )
				OnListViewMouseUp ( sender, e );
		}

		private void listViewExp_MouseLeave(object sender, System.EventArgs e)
		{
			// Bubble
			if ( OnListViewMouseLeave != null )
				OnListViewMouseLeave ( sender, e );
		}
		#endregion
		#region File Watcher
		/// <summary>
		/// Watcher callbacks run on a worker thread, so RefreshData is posted to the tree's UI
		/// thread with BeginInvoke rather than called directly. A burst of changes queues one
		/// refresh per event.
		/// </summary>
		private void OnFileSystemChanged ( object sender, System.IO.FileSystemEventArgs e )
		{
			// be CAREFUL!!!! these are dangerous, altering items on the fly can cause unexpected grief
			// Change occurred outside (); refresh our listview
			try
			{
				VoidDelegate d = new VoidDelegate ( RefreshData );
				this.treeViewExp.BeginInvoke ( d );
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "OnFileSystemChanged" ,null, ex );
			}
		}

		/// <summary>
		/// Handled the same way as other changes: a full refresh of the current location is posted
		/// to the UI thread.
		/// </summary>
		private void OnFileSystemRenamed ( object sender, System.IO.RenamedEventArgs e )
		{
			// be CAREFUL!!!! these are dangerous, altering items on the fly can cause unexpected grief
			// Change occurred outside (); refresh our listview
			try
			{
				VoidDelegate d = new VoidDelegate ( RefreshData );
				this.treeViewExp.BeginInvoke ( d );
			}
			catch ( Exception ex )
			{
				LogErr ( CLASS_NAME + "OnFileSystemRenamed" ,null, ex );
			}
		}
		#endregion
		#region Timer Events
		/// <summary>
		/// One-shot: it disables itself, then, for an entry flagged IsMyComputer, clears the combo
		/// selection and shows that entry's folder path as plain text.
		/// </summary>
		private void timerAddressBarUpdate_Tick(object sender, System.EventArgs e)
		{
			timerAddressBarUpdate.Enabled = false;

			AddressItem SelAddr = (AddressItem) comboBoxAddress.SelectedItem;
			if ( SelAddr != null && SelAddr.IsMyComputer )
			{
				comboBoxAddress.SelectedIndex = -1;
				comboBoxAddress.SelectedItem = null;

				// Restore original text
				comboBoxAddress.Text = SelAddr.FolderPath;
			}
		}
		#endregion
		#endregion
	} // GalviTroplorer
}
