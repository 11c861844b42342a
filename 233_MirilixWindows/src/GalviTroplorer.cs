/*
 * A Windows Forms user control that shows a folder tree beside a detail list of the selected
 * folder's contents, with an address combo box above them. Selecting a tree node drives
 * everything: the node's children are browsed and listed, the address bar is rebuilt, and a
 * FileSystemWatcher is pointed at the folder so that name changes queue a RefreshData on the UI
 * thread. The address bar, path setters and list double-clicks all navigate by setting the tree's
 * SelectedNode, which re-enters that same AfterSelect path. Work that touches several controls is
 * bracketed by paired BeginUpdate and EndUpdate calls. Failures inside handlers and public
 * operations are routed to LogErr rather than thrown.
 */
namespace Mirilix.Windows
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;

	using Mirilix.Utilities;

	/// <summary>
	/// Event signature carrying one flag; OnFolderTreeShowChange uses it to report the tree panel's
	/// new visibility.
	/// </summary>
	public delegate void BoolDelegate(bool p);

	public class GalviTroplorer : System.Windows.Forms.UserControl
	{
	#region Private and Protected Members
		/// <summary>
		/// Prefix for LogErr location strings, joined to the method name with no separator, e.g.
		/// "GalviTroplorerInitialize".
		/// </summary>
		private static string CLASS_NAME = "GalviTroplorer";

		/// <summary>
		/// Logger set by SetLog; stays null until then and in design mode, in which case runtime
		/// errors passed to LogErr are dropped.
		/// </summary>
		private Lager m_oLog;

		/// <summary>
		/// Sort column and direction, kept across list refills so that ViewChildren re-applies the
		/// same ordering.
		/// </summary>
		private int m_iLastSortColumn;
		private bool m_bLastSortColumnInvert;
		/// <summary>
		/// When true, UpdateAddressBar returns at once without rebuilding the combo box.
		/// </summary>
		private bool m_bSelecting;
		/// <summary>
		/// Rebuilt on every UpdateAddressBar call and bound as the combo box's DataSource.
		/// </summary>
		private ArrayList m_oAddressBarData;
		/// <summary>
		/// Parent form cursor captured by SetCursor before the wait cursor is shown; null when
		/// there was no parent form, which turns the restore step into a no-op.
		/// </summary>
		private System.Windows.Forms.Cursor oldCursor;
		/// <summary>
		/// Node under the pointer during a tree drag, and the number of drag timer ticks spent over
		/// it.
		/// </summary>
		private TreeNodeExplorer m_oDragSelectNode;
		private int m_iDragCount;
		/// <summary>
		/// Watches the currently selected folder; its Path follows the tree selection in
		/// treeViewExp_AfterSelect.
		/// </summary>
		private FileSystemWatcher m_oFileWatcher;


		/// <summary>
		/// Raised by TreeShow after the tree panel is shown or hidden.
		/// </summary>
		public event BoolDelegate OnFolderTreeShowChange;
		/// <summary>
		/// Raised by ViewChildren after the list has been refilled, before the sorter is
		/// reattached.
		/// </summary>
		public event System.EventHandler OnItemsRefreshed;
		/// <summary>
		/// These drag, mouse and key events relay the inner list and tree events to the host
		/// unchanged, except that the tree drop first selects the target node.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnTreeViewDragDrop;
		public event System.Windows.Forms.DragEventHandler OnTreeViewDragEnter;
		public event System.Windows.Forms.DragEventHandler OnListViewDragDrop;
		public event System.Windows.Forms.DragEventHandler OnListViewDragEnter;
		public event System.Windows.Forms.MouseEventHandler OnListViewMouseDown;
		public event System.Windows.Forms.MouseEventHandler OnListViewMouseUp;
		public event System.EventHandler OnListViewMouseLeave;
		public event System.Windows.Forms.KeyEventHandler OnListViewKeyDown;

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Panel panelAddress;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.ListView listViewExp;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderSize;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderModified;
		private System.Windows.Forms.Panel panelTreeFolderExplorer;
		private System.Windows.Forms.TreeView treeViewExp;
		private System.Windows.Forms.Splitter splitterExplorer;
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.ComboBox comboBoxAddress;
		private System.Windows.Forms.Button buttonAddressGo;
		private System.Windows.Forms.Panel panelFolderControl;
		private System.Windows.Forms.Button buttonFolderClose;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.Timer timerDragExpand;
		private System.Windows.Forms.Timer timerAddressBarUpdate;
		#endregion

		/// <summary>
		/// InitializeComponent must run before the image lists and sorter are assigned and before
		/// Initialize adds the root node. Exceptions are swallowed; only design mode shows them.
		/// Because m_oLog is still null here, errors that Initialize logs during construction are
		/// lost at runtime.
		/// </summary>
		public GalviTroplorer()
		{
			// This call is required by the Windows.Forms Designer.
			try
			{
				m_oLog = null;

				m_bSelecting					= false;
				m_iDragCount					= 0;
				m_oDragSelectNode				= null;

				InitializeComponent();

				//
				// Initialize Directory Watchers

				m_oFileWatcher					= new FileSystemWatcher();
				// No folder is watched yet and raising events stays off until a real folder is
				// selected.
				m_oFileWatcher.Path				= null;
				// Only file and directory name changes (create, delete, rename) are reported; size
				// or timestamp changes are not.
				m_oFileWatcher.NotifyFilter		= NotifyFilters.FileName | NotifyFilters.DirectoryName;
				// Every kind of change funnels into a full RefreshData on the UI thread.
				m_oFileWatcher.Changed			+= new System.IO.FileSystemEventHandler(this.OnFileSystemChanged);
				m_oFileWatcher.Created			+= new System.IO.FileSystemEventHandler(this.OnFileSystemChanged);
				m_oFileWatcher.Deleted			+= new System.IO.FileSystemEventHandler(this.OnFileSystemChanged);
				m_oFileWatcher.Renamed			+= new System.IO.RenamedEventHandler(this.OnFileSystemRenamed);

				//
				// Initialize other variables

				treeViewExp.ImageList			= Iconinator.Icons.IconImageListSmall;
				// The tree and list share the small image list, so the same icon index is valid in
				// both.
				listViewExp.SmallImageList		= Iconinator.Icons.IconImageListSmall;
				listViewExp.LargeImageList		= Iconinator.Icons.IconImageListLarge;

				//
				// Initialize Sorting and sorting variables

				m_bLastSortColumnInvert			= false;
				m_iLastSortColumn				= 0;

				// This comparer has no column; ViewChildren replaces it with one built from the
				// stored column and direction.
				listViewExp.ListViewItemSorter	= new ListViewItemExplorerComparer(m_bLastSortColumnInvert);

				//
				// Initialize the explorer components

				this.Initialize();
			}
			catch(Exception ex)
			{
				if(this.DesignMode)
				{
					MessageBox.Show(ex.ToString());
				}
			}
		}

		/// <summary>
		/// In design mode the logger is discarded, so LogErr falls back to message boxes.
		/// </summary>
		public void SetLog(Lager pLog)
		{
			if(this.DesignMode)
			{
				m_oLog = null;
			}
			else
			{
				m_oLog = pLog;
			}
		}

		/// <summary>
		/// Adds a new root node, expands it and selects it, which raises AfterSelect and fills the
		/// list and address bar. Calling this without first clearing treeViewExp.Nodes leaves more
		/// than one root. The method returns true whether or not it failed.
		/// </summary>
		public bool Initialize()
		{
			try
			{
				BeginUpdate();

				TreeNodeExplorer	oTne			= new TreeNodeExplorer();

				treeViewExp.Nodes.Add(oTne);
				oTne.Expand();

				treeViewExp.SelectedNode = oTne;
			}
			catch(Exception e)
			{
				LogErr(CLASS_NAME + "Initialize", null, e);
			}
			finally
			{
				EndUpdate();
			}

			return(true);
		}

		/// <summary>
		/// Shows the wait cursor and suspends painting of the three controls; callers pair it with
		/// EndUpdate, usually in a finally block, so painting resumes after a failure.
		/// </summary>
		private void BeginUpdate()
		{
			SetCursor(Cursors.WaitCursor, false);

			treeViewExp.BeginUpdate();
			listViewExp.BeginUpdate();
			comboBoxAddress.BeginUpdate();
		}

		/// <summary>
		/// Resets the parent form's cursor to Default; the saved oldCursor only decides whether
		/// that reset happens, it is not itself reapplied.
		/// </summary>
		private void EndUpdate()
		{
			listViewExp.EndUpdate();
			treeViewExp.EndUpdate();
			comboBoxAddress.EndUpdate();

			SetCursor(Cursors.Default, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Raising is switched off before the watcher is disposed, and the field is nulled so
			// that the null checks in treeViewExp_AfterSelect skip it afterwards.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (m_oFileWatcher != null)
				{
					m_oFileWatcher.EnableRaisingEvents = false;
					m_oFileWatcher.Dispose();
					m_oFileWatcher = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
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
			this.panelAddress.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.buttonAddressGo,
																					   this.comboBoxAddress,
																					   this.labelAddress});
			this.panelAddress.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAddress.Location = new System.Drawing.Point(0, 0);
			this.panelAddress.Name = "panelAddress";
			this.panelAddress.Size = new System.Drawing.Size(1096, 32);
			this.panelAddress.TabIndex = 0;
			// 
			// buttonAddressGo
			// 
			this.buttonAddressGo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
			this.panelMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.listViewExp,
																					this.splitterExplorer,
																					this.panelTreeFolderExplorer});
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
			this.panelTreeFolderExplorer.Controls.AddRange(new System.Windows.Forms.Control[] {
																								  this.treeViewExp,
																								  this.panelFolderControl});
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
			this.panelFolderControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.buttonFolderClose,
																							 this.labelFolder});
			this.panelFolderControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFolderControl.DockPadding.All = 2;
			this.panelFolderControl.Location = new System.Drawing.Point(0, 0);
			this.panelFolderControl.Name = "panelFolderControl";
			this.panelFolderControl.Size = new System.Drawing.Size(280, 26);
			this.panelFolderControl.TabIndex = 6;
			// 
			// buttonFolderClose
			// 
			this.buttonFolderClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelMain,
																		  this.panelAddress});
			this.Name = "GalviTroplorer";
			this.Size = new System.Drawing.Size(1096, 800);
			this.panelAddress.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.panelTreeFolderExplorer.ResumeLayout(false);
			this.panelFolderControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// At runtime, writes to the log only if one has been set; in design mode the exception
		/// goes to a message box whether or not a log exists. pMessage is passed as null by every
		/// caller here.
		/// </summary>
		private void LogErr(string pLocation, string pMessage, Exception pE)
		{
			if(this.DesignMode == false)
			{
				if(m_oLog != null)
				{
					m_oLog.Err(pLocation, pMessage, pE);
				}
			}
			else
			{
				MessageBox.Show(pE.ToString());
			}
		}

		/// <summary>
		/// With bRestore false, saves the parent form's cursor and applies pCursor; with bRestore
		/// true, applies pCursor only when a cursor was saved earlier.
		/// </summary>
		private void SetCursor(Cursor pCursor, bool bRestore)
		{
			if(bRestore == false)
			{
				if(this.ParentForm != null)
				{
					oldCursor				= this.ParentForm.Cursor;
					this.ParentForm.Cursor	= pCursor;
				}
				else
				{
					oldCursor				= null;
				}
			}
			else {
				if(oldCursor != null)
				{
					this.ParentForm.Cursor	= pCursor;
				}
			}
		}

		/// <summary>
		/// Pass-through to the list view's context menu.
		/// </summary>
		public System.Windows.Forms.ContextMenu ListViewContextMenu
		{
			get{ return(listViewExp.ContextMenu); }
			set{ listViewExp.ContextMenu = value; }
		}

		/// <summary>
		/// Pass-through to the list view's display mode.
		/// </summary>
		public System.Windows.Forms.View View
		{
			get{ return(listViewExp.View);}
			set{ listViewExp.View = value; }
		}

		/// <summary>
		/// When the selected node's text equals the desktop name, the whole tree is rebuilt through
		/// Initialize and the new selection is used; any other node only re-reads itself. With no
		/// selection, oTne stays null and the exception this raises inside ViewChildren is logged
		/// there.
		/// </summary>
		public void RefreshData()
		{
			try
			{
				TreeNodeExplorer	oTne			= (TreeNodeExplorer)treeViewExp.SelectedNode;

				if(oTne != null)
				{
					if(oTne.Text == Iconinator.STR_DESKTOP)
					{
						treeViewExp.Nodes.Clear();
						Initialize();
						oTne = (TreeNodeExplorer)treeViewExp.SelectedNode;
					}
					else
					{
						oTne.RefreshNode();
					}
				}

				treeViewExp.Refresh();
				this.ViewChildren(oTne);
			}
			catch(Exception e)
			{
				LogErr(CLASS_NAME + "RefreshData", null, e);
			}
		}

		/// <summary>
		/// Builds the address list: the root at indent 0, its children at 1, the children of the My
		/// Computer entry at 2, and the selected node's remaining ancestry inserted right after the
		/// entry it descends from, one indent deeper per level. The list is then bound and the
		/// entry for the selected node is selected.
		/// </summary>
		internal void UpdateAddressBar(TreeNodeExplorer pTneSelected)
		{
			try
			{
				if(m_bSelecting == true)
				{
					return;
				}

				// Walking up through Parent and pushing each node leaves the root on top of the
				// stack and the selected node at the bottom.
				Stack		oStack					= new Stack();

				m_oAddressBarData					= new ArrayList();
				AddressItem	ai						= null;
				AddressItem	aiUnmatched				= null;
				TreeNodeExplorer	oTne					= null;
				bool		bIsMyComputer			= false;

				oTne									= pTneSelected;

				//
				// Create the Stack
				//
				if(oTne != null)
				{
					do
					{
						oStack.Push(new AddressItem(oTne, 0));
						oTne = (TreeNodeExplorer)oTne.Parent;
					} while(oTne != null);

					//
					// Remove Desktop because the tree control will always start with Desktop
					if(oStack.Count > 0)
					{
						aiUnmatched = (AddressItem)oStack.Pop();	// Desktop
					}

					//
					// Remove My Computer because the tree control will store uy children under My Computer
					if(oStack.Count > 0)
					{
						aiUnmatched = (AddressItem)oStack.Pop();	// My Computer
					}

					//
					// If the removed item is My Computer, we are in the My Computer Section
					//
					if(oStack.Count > 0 && aiUnmatched.Name == Iconinator.STR_MY_COMPUTER)
					{
						aiUnmatched	= (AddressItem)oStack.Pop();
						bIsMyComputer		= (aiUnmatched != null);
					}
				}

				int	iIndent						= 1;

				oTne									= (TreeNodeExplorer)treeViewExp.Nodes[0];	// Desktop Node
				
				//
				// Add the Desktop
				//

				ai										= new AddressItem(oTne, 0);
				m_oAddressBarData.Add(ai);

				//
				// Traverse the children and match the stack if the tne's are expanded
				//
				foreach(TreeNodeExplorer tne in oTne.Nodes)
				{
					ai				= new AddressItem(tne, 1);
					m_oAddressBarData.Add(ai);

					//
					// Go to the second level (My Computer)
					//

					if(tne.Text == Iconinator.STR_MY_COMPUTER)
					{
						//
						// Go to the third level (hardware, drives, etc)
						//

						foreach(TreeNodeExplorer tne2 in tne.Nodes)
						{
							ai = new AddressItem(tne2, 2);
							m_oAddressBarData.Add(ai);

							if(bIsMyComputer && oStack.Count > 0 && aiUnmatched != null && aiUnmatched.Name == ai.Name)
							{
								iIndent++;

								while(oStack.Count > 0)
								{
									aiUnmatched = (AddressItem)oStack.Pop();
									iIndent	= ++iIndent;
									aiUnmatched.Indent = iIndent;

									m_oAddressBarData.Add(aiUnmatched);
								}
							}
						}
					}

					// Outside My Computer, e.g. R > F > G: R and F are popped, and when the
					// level-1 entry F is added, G is inserted after it at indent 2.
					if(bIsMyComputer == false && oStack.Count > 0 && aiUnmatched != null && aiUnmatched.Name == ai.Name)
					{
						while(oStack.Count > 0)
						{
							aiUnmatched = (AddressItem)oStack.Pop();
							iIndent	= ++iIndent;
							aiUnmatched.Indent = iIndent;
							m_oAddressBarData.Add(aiUnmatched);
						}
					}
				}

				comboBoxAddress.DisplayMember		= "FormatedName";
				comboBoxAddress.ValueMember			= "TreePath";

				// DisplayMember and ValueMember are set before DataSource so the new binding uses
				// them from the start.
				comboBoxAddress.DataSource			= m_oAddressBarData;

				// Selects the entry whose trimmed Name matches the selected node's; if none
				// matches, the name is only written as plain text. For My Computer paths the timer
				// then swaps the shown text for the folder path.
				if(aiUnmatched != null)
				{
					bool bExists						= false;
					string	strName						= aiUnmatched.Name.Trim();

					foreach(AddressItem addressItem in comboBoxAddress.Items)
					{
						if(addressItem.Name.Trim() == strName)
						{
							bExists					= true;
							addressItem.IsMyComputer	= bIsMyComputer;
							comboBoxAddress.SelectedItem= addressItem;

							timerAddressBarUpdate.Enabled  = bIsMyComputer;
							break;
						}
					}

					if(bExists == false)
					{
						comboBoxAddress.Text			= strName;
					}
				}
			}
			catch(Exception e)
			{
				LogErr(CLASS_NAME + "UpdateAdddressBar", null, e);
			}
		}

		/// <summary>
		/// Accepts only existing paths with a drive prefix, with the colon and backslash starting
		/// at index 1. The walk starts at the root's second child; the first segment is matched by
		/// path with a backslash appended, later segments by name. Example "D:\Data\Logs": "D:\" by
		/// path, then "Data" and "Logs" by name; empty segments from doubled or trailing
		/// backslashes are skipped. Returns true only when every segment was found; on a miss the
		/// deepest matched node is still selected and false is returned.
		/// </summary>
		public bool SetFolderPath(string folderPath)
		{
			bool	bStartAppend		= false;

			BeginUpdate();

			try
			{
				TreeNodeExplorer	oTne			= (TreeNodeExplorer)treeViewExp.Nodes[0];
				TreeNodeExplorer	oTneFound		= null;

				if(folderPath.IndexOf(":\\") == 1 && Directory.Exists(folderPath))
				{
					oTne								= (TreeNodeExplorer)oTne.Nodes[1];

					string[]	arrFolders				= folderPath.Split('\\');

					foreach(string arrFolder in arrFolders)
					{
						if(arrFolder != null && arrFolder.Length > 0)
						{
							oTne.Expand();

							if(bStartAppend == false)
							{
								oTneFound					= oTne.GetChildByPath(arrFolder + "\\");
								bStartAppend				= true;
							}
							else
							{
								oTneFound					= oTne.GetChildByName(arrFolder);
							}
							
							if(null == oTneFound)
							{
								bStartAppend				= false;
								break;
							}

							oTne	= oTneFound;
						}
					}

					treeViewExp.SelectedNode    = oTne;
				}
			}
			catch(Exception e)
			{
				LogErr(CLASS_NAME + "SetFolderPath", null, e);
			}

			// Not in a finally block, but the catch above covers every exception, so it is still
			// reached.
			EndUpdate();

			return(bStartAppend);
		}

		/// <summary>
		/// Get returns the selected node's FullPath, or an empty string when nothing is selected.
		/// Set matches the segments one level at a time by exact node text, expanding each match;
		/// if any segment misses, the selection does not change at all, not even partially.
		/// </summary>
		public string TreeNodePath
		{
			get
			{
				if(treeViewExp.SelectedNode != null)
				{
					return(treeViewExp.SelectedNode.FullPath);
				}

				return("");
			}

			set
			{
				TreeNode			oTneFound		= null;
				TreeNodeCollection	oTnc			= treeViewExp.Nodes;
				string[]			arrTnePaths		= value.Split('\\');

				for(int i=0; i<arrTnePaths.Length; i++)
				{
					oTneFound						= null;

					foreach(TreeNode tne in oTnc)
					{
						if(tne.Text == arrTnePaths[i])
						{
							oTneFound				= tne;
							tne.Expand();
							oTnc				= tne.Nodes;
							break;
						}
					}

					if(oTneFound == null)
					{
						break;
					}
				}

				if(oTneFound != null)
				{
					treeViewExp.SelectedNode	= oTneFound;
				}
			}
		}

		/// <summary>
		/// Empty for nodes whose FolderPath is not an existing directory and when nothing is
		/// selected; the exception raised in that case is swallowed.
		/// </summary>
		public string TreeFolderPath
		{
			get
			{
				try
				{
					TreeNodeExplorer		oTne			= (TreeNodeExplorer)treeViewExp.SelectedNode;
					string					path			= oTne.FolderPath;

					if(Directory.Exists(path))
					{
						return(path);
					}
				}
				catch
				{

				}
	
				return("");
			}
		}

		/// <summary>
		/// The splitter is hidden together with the panel so that no empty divider is left behind.
		/// </summary>
		public void TreeShow(bool bShow)
		{
			splitterExplorer.Visible			= bShow;
			panelTreeFolderExplorer.Visible		= bShow;

			if(OnFolderTreeShowChange != null)
			{
				OnFolderTreeShowChange(bShow);
			}
		}

		public void AddressBarShow(bool bShow)
		{
			panelAddress.Visible				= bShow;
		}

		/// <summary>
		/// Requires a selected node; with none, SelectedNode is null and an exception is thrown.
		/// </summary>
		public bool TreeUpAvailable()
		{
			return(treeViewExp.SelectedNode.Parent != null);
		}

		public void TreeUp()
		{
			TreeNode		oTne	= treeViewExp.SelectedNode.Parent;

			if(oTne != null)
			{
				treeViewExp.SelectedNode	= oTne;
			}
		}

		/// <summary>
		/// Expanding first makes the node load its children; the first child with exactly that text
		/// is selected, otherwise nothing changes.
		/// </summary>
		public void TreeDown(string pDir)
		{
			TreeNode		oTne	= treeViewExp.SelectedNode;

			if(oTne != null)
			{
				oTne.Expand();

				foreach(TreeNode oTneChild in oTne.Nodes)
				{
					if(pDir == oTneChild.Text)
					{
						treeViewExp.SelectedNode	= oTneChild;
						return;
					}
				}
			}
		}

		/// <summary>
		/// The sorter is detached while filling and reattached at the end, so the items are sorted
		/// once using the stored column and direction. Folders come from the node's child nodes,
		/// then files from its FileList.
		/// </summary>
		private void ViewChildren(TreeNodeExplorer pTne)
		{
			try
			{
				listViewExp.ListViewItemSorter	= null;
				listViewExp.Items.Clear();

				foreach (TreeNodeExplorer oTneChild in pTne.Nodes)
				{
					listViewExp.Items.Add(new ListViewItemExplorer(oTneChild.ShellFolderItem, pTne.ESpecialFolder));
				}
				foreach (Shell32.FolderItem oFile in pTne.FileList)
				{
					listViewExp.Items.Add(new ListViewItemExplorer(oFile, pTne.ESpecialFolder));
				}

				if(OnItemsRefreshed != null)
				{
					OnItemsRefreshed(this, new EventArgs());
				}
			
				listViewExp.ListViewItemSorter	= new ListViewItemExplorerComparer(m_iLastSortColumn, m_bLastSortColumnInvert);
			}
			catch(Exception e)
			{
				LogErr(CLASS_NAME + "ViewChildren", null, e);
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		//
		// EVENT HANDLERS
		//
		////////////////////////////////////////////////////////////////////////////////////////////

		private void treeViewExp_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			try
			{
				BeginUpdate();

				TreeNodeExplorer	oTne	= (TreeNodeExplorer)e.Node;

				if(oTne != null)
				{
					oTne.BrowseChildren();
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"treeViewExp_BeforeExpand", null, ex);
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Central navigation step: browse children, fill the list, rebuild the address bar, then
		/// retarget the watcher. For a selected node without an existing directory, the watcher
		/// keeps its previous path and state; it is switched off only when no node is selected.
		/// </summary>
		private void treeViewExp_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				BeginUpdate();
				
				TreeNodeExplorer	oTne	= (TreeNodeExplorer)e.Node;

				if(oTne != null)
				{
					oTne.BrowseChildren();
					this.ViewChildren(oTne);

					this.UpdateAddressBar(oTne);
					
					if(m_oFileWatcher != null)
					{
						if(Directory.Exists(oTne.FolderPath) == true)
						{
							m_oFileWatcher.Path					= oTne.FolderPath;
							m_oFileWatcher.EnableRaisingEvents	= true;
						}
					}
				}
				else
				{
					if(m_oFileWatcher != null)
					{
						if(m_oFileWatcher.EnableRaisingEvents == true)
						{
							m_oFileWatcher.EnableRaisingEvents	= false;
							m_oFileWatcher.Path					= "";
						}
					}
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"treeViewExp_AfterSelect", null, ex);
			}
			finally
			{
				EndUpdate();
			}
		}

		private void buttonFolderClose_Click(object sender, System.EventArgs e)
		{
			TreeShow(false);
		}

		/// <summary>
		/// Tries three things in order: an address entry whose Name equals the trimmed text; an
		/// existing file (its directory is opened) or directory through SetFolderPath; and finally
		/// a child of the current tree selection with that exact text. If none matches, nothing
		/// happens.
		/// </summary>
		private void buttonAddressGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				string			strItem				= comboBoxAddress.Text.Trim();
				
				foreach(AddressItem addressItem in comboBoxAddress.Items)
				{
					if(strItem == addressItem.Name)
					{
						treeViewExp.SelectedNode	= addressItem.Node;
						return;
					}
				}
			
				if(File.Exists(strItem) || Directory.Exists(strItem))
				{
					SetFolderPath(File.Exists(strItem) ? Path.GetDirectoryName(strItem) : strItem);
					return;
				}
				else
				{
					foreach(TreeNodeExplorer oTneChild in treeViewExp.SelectedNode.Nodes)
					{
						if(oTneChild.Text == strItem)
						{
							treeViewExp.SelectedNode = oTneChild;
							return;
						}
					}
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"buttonAddressGo_Click", null, ex);
			}
		}

		/// <summary>
		/// Picking an entry from the drop-down navigates to the tree node that the entry carries.
		/// </summary>
		private void comboBoxAddress_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			try
			{
				int			iIndex			= comboBoxAddress.SelectedIndex;
				AddressItem	addressItem		= (AddressItem)comboBoxAddress.Items[iIndex];

				treeViewExp.SelectedNode	= addressItem.Node;

				string		text			= comboBoxAddress.Text;
				iIndex						= comboBoxAddress.SelectedIndex;
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME + "comboBoxAddress_SelectionChangeCommitted", null, ex);
			}
		}

		/// <summary>
		/// Enter runs the Go button logic, which does not use its EventArgs. The first Down press
		/// opens the drop-down and consumes the key.
		/// </summary>
		private void comboBoxAddress_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Return		: buttonAddressGo_Click(sender, null);							break;
				case Keys.F5			: RefreshData();												break;

				case Keys.Down			:
					if(comboBoxAddress.DroppedDown == false)
					{
						comboBoxAddress.DroppedDown = true;
						e.Handled					= true;
					}
					break;
			}	
		}

		/// <summary>
		/// Acts only on a single selected item; folders are entered through TreeDown by their
		/// label, and files are opened through SelectedItemOpen(false). Enter in the list also
		/// calls this, with null arguments.
		/// </summary>
		private void listViewExp_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if(listViewExp != null && listViewExp.SelectedItems.Count == 1)
				{
					ListViewItemExplorer		oLvie			= (ListViewItemExplorer)listViewExp.SelectedItems[0];
					Shell32.FolderItem			oFolderItem		= oLvie.ShellFolderItem;

					if(oFolderItem.IsFolder)
					{
						TreeDown(oLvie.Text);
					}
					else
					{
						SelectedItemOpen(false);
					}
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"listViewExp_DoubleClick", null, ex);
			}
		}

		/// <summary>
		/// A null Label means the edit ended without a new name, so the shown text is restored. The
		/// target is built in the same directory: "C:\Docs\a.txt" renamed to "b.txt" checks
		/// "C:\Docs\b.txt". On a clash the edit is cancelled and reopened. Any exception also
		/// cancels the edit.
		/// </summary>
		private void listViewExp_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			try
			{
				ListViewItemExplorer		oLvie			= (ListViewItemExplorer)listViewExp.Items[e.Item];
				Shell32.FolderItem			oFolderItem		= oLvie.ShellFolderItem;

				if(e.CancelEdit == false)
				{
					if(e.Label == null)
					{
						oLvie.Text	= oFolderItem.Name;
						return;
					}

					if(Path.GetFileName(oFolderItem.Path)             == e.Label)
					{
						return;
					}

					switch(oLvie.ItemType)
					{
						case ExplorerItemType.FILE	: {
							if(false == File.Exists(Path.GetDirectoryName(oFolderItem.Path)+"\\"+e.Label))
							{
								oFolderItem.Name = e.Label;
								oLvie.RefreshIcon();
							}
							else
							{
								MessageBox.Show(this, "Error: File already exists!", "Error");
								e.CancelEdit = true;
								oLvie.BeginEdit();
							}
						}break;

						case ExplorerItemType.FOLDER:
						{
							if(Directory.Exists(Path.GetDirectoryName(oFolderItem.Path)+"\\"+e.Label) == false)
							{
								TreeNodeExplorer		oTne			= (TreeNodeExplorer)treeViewExp.SelectedNode;

								//
								// Make sure the current node is expanded
								//
								if(oTne != null)
								{
									// Refreshes first so the tree node for the folder can be found
									// under its current name before both it and the shell item are
									// renamed.
									RefreshData();
									oTne = oTne.GetChildByName(oFolderItem.Name);

									//
									// Make sure the child node selected exists
									//
									if(oTne != null)
									{
										oFolderItem.Name	= e.Label;
										oTne.Text			= e.Label;
									}
								}
							}
							else
							{
								MessageBox.Show(this, "Error: Folder already exists!", "Error");
								e.CancelEdit = true;
								oLvie.BeginEdit();
							}
						}break;
					}
				}
			}
			catch(Exception ex)
			{
				e.CancelEdit = true;
				LogErr(CLASS_NAME+"listViewExp_AfterLabelEdit", null, ex);
			}
		}

		private void treeViewExp_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.F5		: RefreshData(); break;
			}
		}

		/// <summary>
		/// Delete sends items to the recycle bin unless Shift is held; Enter behaves like a
		/// double-click; Backspace goes up one level. The host handler runs after this handling and
		/// sees Handled already set.
		/// </summary>
		private void listViewExp_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Delete	: e.Handled = true; DeleteSelectedItems(!e.Shift);							break;
				case Keys.Return	: e.Handled = true; this.listViewExp_DoubleClick(sender, null);				break;
				case Keys.Back		: e.Handled = true; TreeUp();												break;
				case Keys.F5		: this.RefreshData();														break;
			}

			if(OnListViewKeyDown != null)
			{
				OnListViewKeyDown(sender, e);
			}
		}

		private void listViewExp_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			try
			{
				// When KeyChar is 1, every item in the list is selected.
				if(e.KeyChar == 1)
				{
					foreach(ListViewItem item in listViewExp.Items)
					{
						item.Selected = true;
					}
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"listViewExp_KeyPress", null, ex);
			}
		}


		/// <summary>
		/// Hidden from the designer's property grid. Special items are skipped; with nothing
		/// selected the array is empty.
		/// </summary>
		[Browsable(false)]
		public string[] SelectedItemPaths
		{
			get
			{
				ArrayList		arrList			= new ArrayList();

				foreach(ListViewItemExplorer lvie in listViewExp.SelectedItems)
				{
					switch(lvie.ItemType)
					{
						case ExplorerItemType.FILE		: arrList.Add(lvie.Path); break;
						case ExplorerItemType.FOLDER	: arrList.Add(lvie.Path); break;
						case ExplorerItemType.SPECIAL	:	break;
					}
				}

				return((string[])arrList.ToArray(typeof(string)));
			}
		}

		/// <summary>
		/// Picks the first free name: if "New Folder" and "New Folder 1" exist, it creates "New
		/// Folder 2". The new folder is then looked up by name among the shell folder's items,
		/// added to the list and put into rename mode. If the folder is being watched, creating it
		/// also queues a RefreshData.
		/// </summary>
		public void CreateNewFolder()
		{
			try
			{
				TreeNodeExplorer			oTne			= (TreeNodeExplorer)treeViewExp.SelectedNode;
				Shell32.FolderItem			oFolderItem		= oTne.ShellFolderItem;
				string						strPath			= oFolderItem.Path;
				string						strNewFolder	= "New Folder";
				int							i				= 0;

				Shell32.Folder				oFolder			= (Shell32.Folder)oFolderItem.GetFolder;
				
				while(Directory.Exists(strPath+"\\"+strNewFolder) == true)
				{
					i++;
					strNewFolder = "New Folder " + i;
				}

				Directory.CreateDirectory(strPath+"\\"+strNewFolder);

				Shell32.FolderItems			oItems			= oFolder.Items();

				foreach(Shell32.FolderItem item in oItems)
				{
					if(item.Name    == strNewFolder)
					{
						ListViewItem			lvi			= listViewExp.Items.Add(new ListViewItemExplorer(item, oTne.ESpecialFolder));
						lvi.BeginEdit();
						break;
					}
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"CreateNewFolder", null, ex);
			}
		}

		/// <summary>
		/// All selected paths, special items included, go to a single shell delete call with
		/// bRecycle passed through. The refresh runs even when the delete fails.
		/// </summary>
		public void DeleteSelectedItems(bool bRecycle)
		{
			try
			{ 
				ShellFileOperation			oShfo			= new ShellFileOperation();
				ArrayList					arrList			= new ArrayList();

				foreach(ListViewItemExplorer lvie in listViewExp.SelectedItems)
				{
					Shell32.FolderItem	oFolderItem		= ((ListViewItemExplorer)lvie).ShellFolderItem;
					arrList.Add(oFolderItem.Path);
				}
				
				oShfo.Delete(this.Handle, (string[])arrList.ToArray(typeof(string)), bRecycle);
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"DeleteSelectedItems", null, ex);
			}

			RefreshData();
		}

		/// <summary>
		/// Starts label editing for a single file or folder; the new name is committed in
		/// listViewExp_AfterLabelEdit. Special items are ignored.
		/// </summary>
		public void SelectedItemRename()
		{
			try
			{
				if(listViewExp.SelectedItems.Count != 1)
				{
					return;
				}

				ListViewItemExplorer	oLvie					= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				Shell32.FolderItem		oFolderUserItemSelected = oLvie.ShellFolderItem;

				switch(oLvie.ItemType)
				{
					case ExplorerItemType.FILE		:
						oLvie.BeginEdit();
						break;

					case ExplorerItemType.FOLDER	:
						oLvie.BeginEdit();
						break;

					case ExplorerItemType.SPECIAL	:
						break;
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"SelectedItemRename", null, ex);
			}
		}

		/// <summary>
		/// Shows shell properties only when exactly one item is selected.
		/// </summary>
		public void SelectedItemProperties()
		{
			try
			{
				if(listViewExp.SelectedItems.Count != 1)
				{
					return;
				}

				ListViewItemExplorer	oLvie					= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				Shell32.FolderItem		oFolderUserItemSelected = oLvie.ShellFolderItem;
				
				ShellExecuteCmd			oSEC					= new ShellExecuteCmd(Application.StartupPath);
				oSEC.Properties(oFolderUserItemSelected.Path);
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"SelectedItemProperties", null, ex);
			}
		}

		/// <summary>
		/// Files are always opened; folders and special items open only when bExploreFolder is
		/// true. Double-click passes false, so it navigates into folders through TreeDown instead.
		/// </summary>
		public void SelectedItemOpen(bool bExploreFolder)
		{
			try
			{
				if(listViewExp.SelectedItems.Count != 1)
				{
					return;
				}

				ListViewItemExplorer	oLvie					= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				Shell32.FolderItem		oFolderUserItemSelected = oLvie.ShellFolderItem;
				
				ShellExecuteCmd			oSEC					= new ShellExecuteCmd(Application.StartupPath);

				switch(oLvie.ItemType)
				{
					case ExplorerItemType.FILE		: oSEC.Open(this.ParentForm, oFolderUserItemSelected.Path, ""); break;

					case ExplorerItemType.FOLDER	:
						if(bExploreFolder)
						{
							oSEC.Open(this.ParentForm, oFolderUserItemSelected.Path, "");
						}
						break;

					case ExplorerItemType.SPECIAL	:
						if(bExploreFolder)
						{
							oSEC.Open(this.ParentForm, oFolderUserItemSelected.Path, "");
						}
						break;
				}
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"SelectedItemOpen", null, ex);
			}
		}

		/// <summary>
		/// Starts a shell find on the selected tree node's path; with no selection the exception is
		/// logged.
		/// </summary>
		public void SearchFolder()
		{
			try
			{
				TreeNodeExplorer			oTne			= (TreeNodeExplorer)treeViewExp.SelectedNode;
				Shell32.FolderItem			oFolderItem		= oTne.ShellFolderItem;

				ShellExecuteCmd			oSEC					= new ShellExecuteCmd(Application.StartupPath);
				oSEC.Find(oFolderItem.Path);
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"SearchFolder", null, ex);
			}
		}

		/// <summary>
		/// Clicking the same column toggles the direction, and a new column resets it: col 1 gives
		/// (1, false), col 1 again gives (1, true), col 2 gives (2, false). Assigning the sorter
		/// re-sorts the list, and the stored state is reused by ViewChildren.
		/// </summary>
		private void listViewExp_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			try
			{
				if(e.Column == m_iLastSortColumn)
				{
					m_bLastSortColumnInvert	= !m_bLastSortColumnInvert;
				}
				else
				{
					m_bLastSortColumnInvert = false;
				}

				m_iLastSortColumn = e.Column;
				listViewExp.ListViewItemSorter = new ListViewItemExplorerComparer(e.Column, m_bLastSortColumnInvert);
				listViewExp.Invalidate();
			}
			catch (Exception ex)
			{
				LogErr(CLASS_NAME + "listViewRemote_ColumnClick", null, ex);
			}
		}

		private void listViewExp_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(OnListViewDragDrop != null)
			{
				OnListViewDragDrop(sender, e);
			}
		}

		private void listViewExp_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(OnListViewDragEnter != null)
			{
				OnListViewDragEnter(sender, e);
			}
		}

		private void treeViewExp_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drag coordinates are in screen space and must be converted before hit-testing the
			// tree.
			Point						pt				= new Point(e.X, e.Y);
			pt											= treeViewExp.PointToClient(pt);
			TreeNodeExplorer			oTne			= (TreeNodeExplorer)treeViewExp.GetNodeAt(pt);

			//
			// Check to see if the mouse is over the Treeview when dragging
			//
			if(oTne != null)
			{
				// Moving onto a different node restarts the hover count and the timer; leaving all
				// nodes stops the timer.
				if(m_oDragSelectNode != oTne)
				{
					m_oDragSelectNode = oTne;
					m_iDragCount	= 0;
					timerDragExpand.Enabled = true;
				}
			}
			else
			{
				m_oDragSelectNode = null;
				m_iDragCount	= 0;
				timerDragExpand.Enabled = false;
			}
		}

		private void treeViewExp_DragLeave(object sender, System.EventArgs e)
		{
			m_oDragSelectNode = null;
			m_iDragCount	= 0;
			timerDragExpand.Enabled = false;
		}

		/// <summary>
		/// The timer ticks every 250 ms, so a node is expanded on the third tick, about 750 ms
		/// after hovering began, and the timer then stops.
		/// </summary>
		private void timerDragExpand_Tick(object sender, System.EventArgs e)
		{
			m_iDragCount++;

			switch(m_iDragCount)
			{
				case 3	: {
					m_oDragSelectNode.Expand();
					timerDragExpand.Enabled = false;
				}break;
			}
		}


		/// <summary>
		/// The drop target is selected before the host handler runs, so the host can read the
		/// target through the selection, e.g. TreeFolderPath. Drops that land on no node are not
		/// forwarded.
		/// </summary>
		private void treeViewExp_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Point						pt				= new Point(e.X, e.Y);
			pt											= treeViewExp.PointToClient(pt);

			TreeNodeExplorer			oTne			= (TreeNodeExplorer)treeViewExp.GetNodeAt(pt);

			//
			// Check to see if the mouse is over the Treeview when dragging
			//

			if(oTne != null)
			{
				treeViewExp.SelectedNode = oTne;
				if(OnTreeViewDragDrop != null)
				{
					OnTreeViewDragDrop(sender, e);
				}
			}
		}

		private void treeViewExp_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(OnTreeViewDragEnter != null)
			{
				OnTreeViewDragEnter(sender, e);
			}
		}

		private void listViewExp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(OnListViewMouseDown != null)
			{
				OnListViewMouseDown(sender, e);
			}
		}

		private void listViewExp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(OnListViewMouseUp != null)
			{
				OnListViewMouseUp(sender, e);
			}
		}

		private void listViewExp_MouseLeave(object sender, System.EventArgs e)
		{
			if(OnListViewMouseLeave != null)
			{
				OnListViewMouseLeave(sender, e);
			}
		}


		/// <summary>
		/// Watcher events arrive on a worker thread; BeginInvoke queues RefreshData on the tree's
		/// UI thread without waiting. Each event queues its own refresh, so a burst of changes
		/// causes several refreshes.
		/// </summary>
		private void OnFileSystemChanged(object sender, System.IO.FileSystemEventArgs e)
		{
			try
			{
				VoidDelegate	threadedFunction	= new VoidDelegate(RefreshData);
				treeViewExp.BeginInvoke(threadedFunction);
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"OnFileSystemChanged", null, ex);
			}
		}

		private void OnFileSystemRenamed(object sender, System.IO.RenamedEventArgs e)
		{
			try
			{
				VoidDelegate	threadedFunction	= new VoidDelegate(this.RefreshData);
				treeViewExp.BeginInvoke(threadedFunction);
			}
			catch(Exception ex)
			{
				LogErr(CLASS_NAME+"OnFileSystemRenamed", null, ex);
			}
		}

		/// <summary>
		/// One-shot timer: it disables itself first. For an entry marked as under My Computer, the
		/// selection is cleared and the entry's FolderPath is shown as the address text in place of
		/// its display name.
		/// </summary>
		private void timerAddressBarUpdate_Tick(object sender, System.EventArgs e)
		{
			timerAddressBarUpdate.Enabled = false;
			AddressItem		oAi			= (AddressItem)comboBoxAddress.SelectedItem;

			if(oAi != null && oAi.IsMyComputer)
			{
				comboBoxAddress.SelectedIndex	= -1;
				comboBoxAddress.SelectedItem	= null;

				comboBoxAddress.Text			= oAi.FolderPath;
			}
		}
	}
}
