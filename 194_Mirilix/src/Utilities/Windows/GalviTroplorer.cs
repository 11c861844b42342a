/*
 * Shows the shell namespace as a folder tree, a detail list of the selected folder's contents and
 * an address combo box. Selecting a tree node is the hub: tvExplorer_AfterSelect loads that node's
 * children, fills the list with subfolders and then files, rebuilds the combo's flattened path
 * list, and points a FileSystemWatcher at the folder. The address combo, the Back key, list double
 * clicks, SetFolderPath and TreeNodePath all act by changing tvExplorer.SelectedNode, so they all
 * end up in that same handler. The sort column and direction are kept across repopulations. Drag,
 * mouse and key events on the inner controls are passed on through public events to the host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Interop.Shell32;

using Mirilix.Utilities.Properties;

namespace Mirilix.Utilities.Windows
{
	/// <summary>
	/// Explorer style control showing a folder tree, a file list and an address bar.
	/// </summary>
	public partial class GalviTroplorer : System.Windows.Forms.UserControl
	{
		
		/// <summary>
		/// Prefixed to method names in the messages passed to OnError.
		/// </summary>
		static string ModuleSwitch = "GalviTroplorer";	// Module Name. used to display OnError and Err messages.
		/// <summary>
		/// Stays null until SetLog is called; while it is null, OnError drops errors at run time.
		/// </summary>
		LaagerOld m_log = null;					// Log file
		/// <summary>
		/// When true, RebuildComboItems returns at once and the combo keeps its old entries; it is
		/// only ever set to false here.
		/// </summary>
		bool m_bBlockAddressComboRefresh;		// Suppresses rebuilding the address combo box.
		/// <summary>
		/// Column index used by FolderItemComparer; clicking this column again flips m_bReverseSort
		/// instead of starting a new ascending sort.
		/// </summary>
		int m_nLastSortedCol;
		bool m_bReverseSort;
		/// <summary>
		/// Rebuilt from scratch by each RebuildComboItems call and then bound as the address
		/// combo's DataSource.
		/// </summary>
		ArrayList m_ExplorerTreeView;

		/// <summary>
		/// Parent form cursor saved by CursorStatus when a busy period begins; null when the
		/// control had no parent form at that moment, which turns the later restore into a no-op.
		/// </summary>
		Cursor MYPARENTS_CURSOR = null;

		// This is used to track changes to the directory shown in the explorer.
		System.IO.FileSystemWatcher m_systemWatcher;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.ListView lvFiles;
		private System.Windows.Forms.TreeView tvExplorer;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.ComboBox cbAddress;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Label lblFolders;
		private System.Windows.Forms.Panel treeView_FolderPane;
		private System.Windows.Forms.Splitter splitter1;

		private System.Windows.Forms.ColumnHeader colFileName;
		private System.Windows.Forms.ColumnHeader colSize;
		private System.Windows.Forms.ColumnHeader colType;
		private System.Windows.Forms.ColumnHeader colModified;

		/// <summary>
		/// Ticks every 250 ms during a drag over the tree; the hovered node expands on the third
		/// tick, so after roughly 750 ms on one node.
		/// </summary>
		private System.Windows.Forms.Timer timerAutoExpandTreeNode;
		/// <summary>
		/// 25 ms one-shot timer, started by RebuildComboItems only for paths under My Computer and
		/// stopped again by its own first tick.
		/// </summary>
		private System.Windows.Forms.Timer timerComboDropDown;
		private System.Windows.Forms.Panel treeView_FolderPaneHeader;
		
		// CONTAINER FOR ALL FORM COMPONENTS
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Raised by TreeShow with the new visibility of the folder pane.
		/// </summary>
		public event BoolDelegate OnFolderTreeShowChange = null;
		/// <summary>
		/// Raised after each list repopulation, before the sorter is reattached.
		/// </summary>
		public event EventHandler OnItemsRefreshed = null;

		public event DragEventHandler OnTreeViewDragDrop = null;
		public event DragEventHandler OnTreeViewDragEnter = null;
		public event DragEventHandler OnListViewDragDrop = null;
		public event DragEventHandler OnListViewDragEnter = null;

		public event MouseEventHandler OnListViewMouseDown = null;
		public event MouseEventHandler OnListViewMouseUp= null;
		public event EventHandler OnListViewMouseLeave = null;

		public event KeyEventHandler OnListViewKeyDown = null;


		/// <summary>
		/// Constructor
		/// </summary>
		public GalviTroplorer()
		{
			// At run time any failure here is swallowed, because no log has been set yet; only
			// design mode shows it.
			try
			{
				// This call is required by the Windows.Forms Designer.
				InitializeComponent();

				// The drag auto-expand state (np, ui) is reset here as well, so the first DragOver
				// always starts a new hover count.
				m_log		= null;
				m_bBlockAddressComboRefresh	= false;
				ui = 0;
				np = null;

				// This is used to track changes to the directory so that when some other application makes a change to the
				// file system the explorer will be automatically updated.
				m_systemWatcher = new System.IO.FileSystemWatcher();
				// A null path leaves the watcher idle; tvExplorer_AfterSelect sets a real
				// directory and only then enables events.
				m_systemWatcher.Path = null;
				// Only file and directory name changes are watched, so creates, deletes and
				// renames trigger refreshes but content edits do not.
				m_systemWatcher.NotifyFilter = (System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName);
				// Changed, Created and Deleted share one handler, because each of them only causes
				// a full RefreshData.
				m_systemWatcher.Changed += new FileSystemEventHandler(OnSysWatch_Changed);
				m_systemWatcher.Created += new FileSystemEventHandler(OnSysWatch_Changed);
				m_systemWatcher.Deleted += new FileSystemEventHandler(OnSysWatch_Changed);
				m_systemWatcher.Renamed += new RenamedEventHandler(OnSysWatch_Renamed);

				// The tree and the list share the same small icon list, so icon indexes mean the
				// same thing in both views.
				tvExplorer.ImageList = Iconinator.Icons.IconImageListSmall;

				lvFiles.SmallImageList = Iconinator.Icons.IconImageListSmall;
				lvFiles.LargeImageList = Iconinator.Icons.IconImageListLarge;
				
				// Sort ascending by the name (column 0)
				m_bReverseSort = false;
				m_nLastSortedCol = 0;
				// Ascending by name to start; PopulateFilesView later rebuilds the comparer from
				// m_nLastSortedCol and m_bReverseSort.
				lvFiles.ListViewItemSorter = new FolderItemComparer(m_bReverseSort);
				// Adding and selecting the Desktop node triggers AfterSelect, which fills the list
				// and the combo for the first time.
				Initialize();

			} 
			catch(Exception eX) 
			{
				if(this.DesignMode)
				{
					MessageBox.Show(eX.ToString());
				}
			}

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			// Only managed cleanup is done, and only when called from Dispose rather than a
			// finalizer.
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(m_systemWatcher != null)
				{
					// Events are switched off before disposal so the watcher queues no further
					// RefreshData calls onto this control.
					m_systemWatcher.EnableRaisingEvents = false;
					m_systemWatcher.Dispose();
					m_systemWatcher = null;
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalviTroplorer));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnUp = new System.Windows.Forms.Button();
			this.cbAddress = new System.Windows.Forms.ComboBox();
			this.lblAddress = new System.Windows.Forms.Label();
			this.panelMain = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.lvFiles = new System.Windows.Forms.ListView();
			this.colFileName = new System.Windows.Forms.ColumnHeader();
			this.colSize = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.colModified = new System.Windows.Forms.ColumnHeader();
			this.treeView_FolderPane = new System.Windows.Forms.Panel();
			this.tvExplorer = new System.Windows.Forms.TreeView();
			this.treeView_FolderPaneHeader = new System.Windows.Forms.Panel();
			this.btnGo = new System.Windows.Forms.Button();
			this.lblFolders = new System.Windows.Forms.Label();
			this.timerAutoExpandTreeNode = new System.Windows.Forms.Timer(this.components);
			this.timerComboDropDown = new System.Windows.Forms.Timer(this.components);
			this.panel1.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.treeView_FolderPane.SuspendLayout();
			this.treeView_FolderPaneHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.btnUp);
			this.panel1.Controls.Add(this.cbAddress);
			this.panel1.Controls.Add(this.lblAddress);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// btnUp
			// 
			resources.ApplyResources(this.btnUp, "btnUp");
			this.btnUp.Name = "btnUp";
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			// 
			// cbAddress
			// 
			resources.ApplyResources(this.cbAddress, "cbAddress");
			this.cbAddress.Name = "cbAddress";
			this.cbAddress.SelectionChangeCommitted += new System.EventHandler(this.cbAddress_SelectionChangeCommitted);
			this.cbAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbAddress_KeyDown);
			// 
			// lblAddress
			// 
			resources.ApplyResources(this.lblAddress, "lblAddress");
			this.lblAddress.Name = "lblAddress";
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.lvFiles);
			this.panelMain.Controls.Add(this.splitter1);
			this.panelMain.Controls.Add(this.treeView_FolderPane);
			resources.ApplyResources(this.panelMain, LookupStrings.DecodeString("ᓙᓊᓗᓎᓕᒶᓊᓒᓗ"));
			this.panelMain.Name = LookupStrings.DecodeString("ᓙᓊᓗᓎᓕᒶᓊᓒᓗ");
			// 
			// splitter1
			// 
			resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			this.splitter1.TabStop = false;
			// 
			// lvFiles
			// 
			this.lvFiles.AllowDrop = true;
			this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFileName,
            this.colSize,
            this.colType,
            this.colModified});
			resources.ApplyResources(this.lvFiles, "lvFiles");
			this.lvFiles.LabelEdit = true;
			this.lvFiles.Name = "lvFiles";
			this.lvFiles.UseCompatibleStateImageBehavior = false;
			this.lvFiles.View = System.Windows.Forms.View.Details;
			this.lvFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvFilesView_DragEnter);
			this.lvFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvFilesView_DragDrop);
			this.lvFiles.DoubleClick += new System.EventHandler(this.lvFilesView_DoubleClick);
			this.lvFiles.SelectedIndexChanged += new System.EventHandler(this.lvFilesView_SelectedIndexChanged);
			this.lvFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvFiles_MouseUp);
			this.lvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvFilesView_KeyDown);
			this.lvFiles.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFilesView_ColumnClick);
			this.lvFiles.MouseLeave += new System.EventHandler(this.lvFiles_MouseLeave);
			this.lvFiles.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvFilesView_KeyPress);
			this.lvFiles.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvFilesView_AfterLabelEdit);
			this.lvFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvFilesView_MouseDown);
			// 
			// colFileName
			// 
			resources.ApplyResources(this.colFileName, "colFileName");
			// 
			// colSize
			// 
			resources.ApplyResources(this.colSize, "colSize");
			// 
			// colType
			// 
			resources.ApplyResources(this.colType, "colType");
			// 
			// colModified
			// 
			resources.ApplyResources(this.colModified, "colModified");
			// 
			// treeView_FolderPane
			// 
			this.treeView_FolderPane.Controls.Add(this.tvExplorer);
			this.treeView_FolderPane.Controls.Add(this.treeView_FolderPaneHeader);
			resources.ApplyResources(this.treeView_FolderPane, "treeView_FolderPane");
			this.treeView_FolderPane.Name = "treeView_FolderPane";
			// 
			// tvExplorer
			// 
			this.tvExplorer.AllowDrop = true;
			this.tvExplorer.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.tvExplorer, "tvExplorer");
			this.tvExplorer.Name = "tvExplorer";
			this.tvExplorer.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvExplorer_DragDrop);
			this.tvExplorer.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvExplorer_BeforeExpand);
			this.tvExplorer.DragOver += new System.Windows.Forms.DragEventHandler(this.tvExplorer_DragOver);
			this.tvExplorer.DragLeave += new System.EventHandler(this.tvExplorer_DragLeave);
			this.tvExplorer.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvExplorer_AfterSelect);
			this.tvExplorer.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvExplorer_DragEnter);
			this.tvExplorer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvExplorer_KeyDown);
			// 
			// treeView_FolderPaneHeader
			// 
			this.treeView_FolderPaneHeader.BackColor = System.Drawing.SystemColors.Control;
			this.treeView_FolderPaneHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeView_FolderPaneHeader.Controls.Add(this.btnGo);
			this.treeView_FolderPaneHeader.Controls.Add(this.lblFolders);
			resources.ApplyResources(this.treeView_FolderPaneHeader, "treeView_FolderPaneHeader");
			this.treeView_FolderPaneHeader.Name = "treeView_FolderPaneHeader";
			// 
			// btnGo
			// 
			resources.ApplyResources(this.btnGo, "btnGo");
			this.btnGo.Name = "btnGo";
			this.btnGo.TabStop = false;
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// lblFolders
			// 
			resources.ApplyResources(this.lblFolders, "lblFolders");
			this.lblFolders.Name = "lblFolders";
			// 
			// timerAutoExpandTreeNode
			// 
			this.timerAutoExpandTreeNode.Interval = 250;
			this.timerAutoExpandTreeNode.Tick += new System.EventHandler(this.timerAutoExpandTreeNode_Tick);
			// 
			// timerComboDropDown
			// 
			this.timerComboDropDown.Interval = 25;
			this.timerComboDropDown.Tick += new System.EventHandler(this.timerComboDropDown_Tick);
			// 
			// GalviTroplorer
			// 
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panel1);
			this.Name = "GalviTroplorer";
			resources.ApplyResources(this, "$this");
			this.panel1.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.treeView_FolderPane.ResumeLayout(false);
			this.treeView_FolderPaneHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region OnError/Err
		/// <summary>
		/// Use this function to report errors encountered in this module
		/// </summary>
		/// <param name="strMessage"></param>
		/// <param name="strMethodName"></param>
		/// <param name="exception"></param>
		private void OnError(string strMessage, string strMethodName, System.Exception exception)
		{
			// At run time the error goes to m_log only if SetLog supplied one; otherwise it is
			// dropped without any message.
			if(!this.DesignMode)
			{
				if(m_log != null)
					m_log.Err(strMessage, strMethodName, exception);
			}
			else
			{
				MessageBox.Show(exception.ToString());
			}
		}
		#endregion

		#region Public Functions
		public void SetLog(LaagerOld pLog)
		{
			// No log is kept in design mode, which keeps OnError on its message box path there.
			if (this.DesignMode)
			{
				m_log = null;
			}
			else
			{
				m_log = pLog;
			}
		}

		/// <summary>
		/// Initialize and start the GalviTroplorer.
		/// </summary>
		/// <returns> true </returns>
		public bool Initialize()
		{
			// Returns true even when an exception was caught and reported.
			try
			{
				// Show the mouse a wait cursor
				BeginBusyUpdate();

				// The parameterless node is the Desktop root; the rest of the class expects it at
				// tvExplorer.Nodes[0].
				ShellFolderNode desktopNode = new ShellFolderNode();
				tvExplorer.Nodes.Add(desktopNode); // Add the desktop node to the explorer
				// Expanding fires tvExplorer_BeforeExpand, which loads the Desktop's children
				// through EnsureChildren.
				desktopNode.Expand();	// Expand the desktop folder.
				// Setting the selection fires tvExplorer_AfterSelect, which fills the list, builds
				// the combo and arms the watcher.
				tvExplorer.SelectedNode = desktopNode;
			}
			catch(Exception eX)
			{
				OnError(ModuleSwitch + "::Initialize()", null, eX);
			}
			finally
			{
				// Runs even after a failure, so every BeginUpdate from BeginBusyUpdate gets its
				// matching EndUpdate.
				EndBusyUpdate();
			}
			return true;
		}
		#endregion

		private void BeginBusyUpdate()
		{
			// Shows the wait cursor and saves the parent's cursor; EndBusyUpdate must follow so
			// the three controls leave update mode.
			CursorStatus(Cursors.WaitCursor, false);
			tvExplorer.BeginUpdate();
			lvFiles.BeginUpdate();
			cbAddress.BeginUpdate();
		}

		private void EndBusyUpdate()
		{
			lvFiles.EndUpdate();
			tvExplorer.EndUpdate();
			cbAddress.EndUpdate();
			CursorStatus(Cursors.Default, true);
		}

		/// <summary>
		/// With bRestore false the parent form's cursor is saved and replaced by cNew. With
		/// bRestore true, cNew is applied only if a cursor was saved at the start.
		/// </summary>
		private void CursorStatus(Cursor cNew, bool bRestore)
		{
			if (!bRestore)
			{
				if (this.ParentForm != null)
				{
					MYPARENTS_CURSOR = this.ParentForm.Cursor;
					this.ParentForm.Cursor = cNew;  
				}
				else
				{
					MYPARENTS_CURSOR = null; 
				}
			}
			else
			{
				if (MYPARENTS_CURSOR != null)
				{
					this.ParentForm.Cursor = cNew;
				}
			}
	   
		}
		// **********************************************************************
		/// <summary>
		/// GET/SET The ListView Context Menu
		/// </summary>
		public ContextMenu ListViewContextMenu
		{
			get
			{
				return lvFiles.ContextMenu;
			}
			set
			{
				lvFiles.ContextMenu = value;
			}
		}

		/// <summary>
		/// GET/SET The ListView View Type
		/// </summary>
		public View View
		{
			get
			{
				return lvFiles.View;
			}
			set
			{
				lvFiles.View = value;
			}
		}

		/// <summary>
		/// Method:     RefreshData()
		/// Parameters: none
		/// Notes:      Reselect, refresh, and redisplay the parent folder that contains the view's items. 
		///             This is used when the orginal folder contents have changed outside the application.
		/// </summary>
		public void RefreshData()
		{
			try
			{
				ShellFolderNode selNode = (ShellFolderNode)tvExplorer.SelectedNode;
				if (selNode != null)
				{
					// The Desktop root cannot be refreshed on its own, so the whole tree is
					// cleared and rebuilt by Initialize.
					if(selNode.Text == Iconinator.STR_DESKTOP)
					{
						tvExplorer.Nodes.Clear();
						Initialize();
						// The old node was removed by Clear, so the new selected node has to be
						// read again.
						selNode = (ShellFolderNode)tvExplorer.SelectedNode;
					}
					else
					{ 
						selNode.Refresh();
					}
				}
				tvExplorer.Refresh();

				// Runs after the node refresh so the list reflects the reloaded children.
				PopulateFilesView(selNode);
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::RefreshData()", null, eX);
			}
		}

		// *************************************************************************************
		internal void RebuildComboItems(ShellFolderNode tn)
		{
			// Builds a flat list for the combo: Desktop at level 0, its children at level 1, the
			// children of My Computer at level 2, and the ancestors of tn inserted below the entry
			// they descend from.
			try
			{
				if (m_bBlockAddressComboRefresh == true) return;

				// Walking upward from tn pushes tn first and the root last, so pops come out root
				// first. Example: Desktop > My Computer > C: > Data > Work pushes Work, Data, C:,
				// My Computer and Desktop.
				Stack defPaths = new Stack();
				m_ExplorerTreeView = new ArrayList();

				TreeLine item = null;
				TreeLine selectedItem = null;

				ShellFolderNode tNode = tn;

				bool bFoundComputer = false;
				if (tNode != null)
				{
					do
					{
						defPaths.Push(new TreeLine(tNode, 0));
						tNode = (ShellFolderNode)tNode.Parent;
					}
					while (tNode != null);
                
					// Pop out the Desktop folder
					if(defPaths.Count > 0)
					{
						// Continuing the example, the first pop gives Desktop and the next gives
						// My Computer.
						selectedItem = (TreeLine)defPaths.Pop();
					}
					// Pop the My Computer folder
					if (defPaths.Count > 0)
						selectedItem = (TreeLine)defPaths.Pop();

					// Under My Computer the drive is popped as well (C: in the example), leaving
					// Data and Work on the stack. For any other second-level folder, selectedItem
					// stays that folder and bFoundComputer stays false.
					if (defPaths.Count > 0 && selectedItem.GetText() == Iconinator.STR_MY_COMPUTER)
					{
						selectedItem = (TreeLine)defPaths.Pop();
						bFoundComputer = (selectedItem != null);
					}
				}
				
				// Indent counter for the spliced chain. Example: at a matching drive it becomes 2,
				// then Data gets 3 and Work gets 4.
				int nLevelCount = 1;

				// Setup the Desktop Folder
				ShellFolderNode dNode = (ShellFolderNode)tvExplorer.Nodes[0];
				item = new TreeLine(dNode, 0);
				m_ExplorerTreeView.Add(item);

				foreach (ShellFolderNode treeNode1 in dNode.Nodes)
				{
					item = new TreeLine(treeNode1, 1);
					m_ExplorerTreeView.Add(item);

                    if (treeNode1.Text == Iconinator.STR_MY_COMPUTER)
					{
						foreach (ShellFolderNode treeNode2 in treeNode1.Nodes)
						{
							item = new TreeLine(treeNode2, 2);
							m_ExplorerTreeView.Add(item);

							// The chain is spliced only below the drive whose text matches the
							// popped drive, and only once, because the stack is then empty.
							if (bFoundComputer && defPaths.Count > 0)
							{
								if (selectedItem != null && selectedItem.GetText() == item.GetText())
								{
									nLevelCount++;
									while (defPaths.Count > 0)
									{
										selectedItem = (TreeLine)defPaths.Pop();
										selectedItem.SetIndentLevel(++nLevelCount);
										m_ExplorerTreeView.Add(selectedItem);
									}
								}
							}
						}
					}

					// Here item is the level-1 entry just added (or the last drive when this child
					// is My Computer); a match splices the remaining chain below it, starting at
					// level 2.
					if (!bFoundComputer && defPaths.Count > 0)
					{
						if (selectedItem != null && selectedItem.GetText() == item.GetText())
						{
							while (defPaths.Count > 0)
							{
								selectedItem = (TreeLine)defPaths.Pop();
								selectedItem.SetIndentLevel(++nLevelCount);
								m_ExplorerTreeView.Add(selectedItem); 
							}
						}
				    }
				}

				
				// Update the address combo box
				cbAddress.DisplayMember = "Path";
				// DisplayMember and ValueMember name TreeLine members; assigning DataSource
				// replaces all items at once.
				cbAddress.ValueMember = "Available";
				cbAddress.DataSource = m_ExplorerTreeView;
			
				  
				// After all nodes have been added to the m_ExplorerTreeView, we need to try to 
				// select the currently selected node we are displaying info for.
				// At this point, I will try to select an item in the combobox that matches the 
				// last selected item in the tree. Set bFound = true if found.
				if(selectedItem != null)
				{
					bool bFound = false;
					// After all the pops, selectedItem is the deepest entry handled, which is
					// normally tn itself; when tn is the Desktop only one pop happens and it is
					// the Desktop.
					String strLookFor =  selectedItem.GetText().Trim(); 
					foreach(TreeLine item1 in cbAddress.Items)
					{
						if(item1.GetText().Trim() == strLookFor)
						{
							bFound = true;
   							// Only paths under My Computer are marked and start
   							// timerComboDropDown.
   							item1.SetMarked(bFoundComputer);
							cbAddress.SelectedItem = item1;
							timerComboDropDown.Enabled = bFoundComputer;
							break;
						}
					}
					if(bFound == false)
					{
							// With no matching entry, the text is shown without selecting any
							// item.
							cbAddress.Text = strLookFor;
					}
				}
			}
			catch(Exception eX) 
			{
				OnError(ModuleSwitch + "::UpdateFolderList()", null, eX);
			}
		}

		public bool SetFolderPath(string folderPath)
		{
			// Set by the first path part; it ends true only when every part resolved to a node.
			bool bFound = false;
			BeginBusyUpdate();
			try
			{
				// Get the Desktop Node
				ShellFolderNode nodeDesktop = (ShellFolderNode)tvExplorer.Nodes[0];

				ShellFolderNode nodeCurr = null;
				
				// If the passed is path is a "real" path
				if(folderPath.IndexOf(":\\") == 1 && Directory.Exists(folderPath))
				{
					// Point to My Computer
					// Get the My Computer Node 
					nodeDesktop = (ShellFolderNode)nodeDesktop.Nodes[1];

					// Split the Path and break it into the individual folders
					string[] sPath = folderPath.Split('\\');
				
					// For each folder from the split Path
					foreach(string str in sPath)
					{
						if(str != null && str.Length > 0)
						{
							// Expanding fires BeforeExpand, so the children exist before they are
							// searched.
							nodeDesktop.Expand();	// should expand and init nodes

							if(bFound == false)
							{
								// The drive is matched by its path ("C:\"), and the deeper parts
								// are matched by display text.
								nodeCurr = nodeDesktop.FindChildByPath(str + "\\");
								bFound = true;
							}
							else
							{
								nodeCurr = nodeDesktop.FindChildByText(str);
							}
							// If the current node is not found, the folder does not exist so return false.
							if(nodeCurr == null)
							{
								// On a miss the result is false, and the deepest folder that did
								// resolve is still selected below.
								bFound = false;
								break;
							}
							// Set the new "Current" node to the found node.
							nodeDesktop = nodeCurr; 
						}
					}
					// Selecting fires AfterSelect, which repopulates the list and the combo.
					tvExplorer.SelectedNode = nodeDesktop;
				}

			}
			catch(Exception eX)
			{
				OnError(ModuleSwitch + "::SetFolderPath()", null, eX);
			}
			// Reached after the catch as well, so the busy state always ends.
			EndBusyUpdate();
			return bFound;
		}

		// **********************************************************************
		/// <summary>
		/// GET/SET The currently selected path, going through a list of tree nodes.
		/// </summary>
		public string TreeNodePath
		{
			get
			{
				if(tvExplorer.SelectedNode != null)
				{
					// FullPath joins the display texts of the nodes, not a file system path.
					return tvExplorer.SelectedNode.FullPath;
				}
				return "";
			}
			set
			{
				// Each part must equal a node's Text exactly at the next level, starting from the
				// root. Any part with no match, including an empty one, leaves the selection
				// unchanged.
				String[] sDirCollection = value.Split('\\');
				TreeNode refNode = null;
				TreeNodeCollection tnNodeCol = tvExplorer.Nodes;

				for(int i = 0; i < sDirCollection.Length; i++)
				{
					refNode = null;
					foreach(TreeNode tnTemp in tnNodeCol)
					{
						if(tnTemp.Text == sDirCollection[i])
						{
							refNode = tnTemp;
							// Expanding loads the children so the next part can be matched.
							tnTemp.Expand();
							tnNodeCol = tnTemp.Nodes;
							break;
						}
					}
					
					if(refNode == null)
					{
						// This should never happen as long as value consists of valid directory path.
						break;
					}
				}
				
				if(refNode != null)
				{
					tvExplorer.SelectedNode = refNode;
				}

			}
			
		}

		
		public string TreeFolderPath
		{
			get
			{
				try
				{
					// A missing selection or a virtual folder without a real directory gives ""
					// through the catch or the Exists check.
					ShellFolderNode tn = (ShellFolderNode)tvExplorer.SelectedNode;
					string folderPath = tn.FolderPath();
					if(Directory.Exists(folderPath))
						return folderPath;
					else
						return"";   
				}
				catch
				{
					return "";
				}
			}
		}


		public void TreeShow(bool bShow)
		{
			// The splitter and the folder pane are shown or hidden together, so the list fills the
			// space when the tree is hidden.
			splitter1.Visible = bShow;
			treeView_FolderPane.Visible = bShow;

			// Notify the parent that this has occurred.
			BoolDelegate treeShowChange = OnFolderTreeShowChange;
			if(treeShowChange != null)
			{
				treeShowChange(bShow);
			}
		}


		public void AddressBarShow(bool bShow)
		{
			panel1.Visible = bShow;
		}

		public bool TreeUpAvailable()
		{
			// True whenever the selected node is not the Desktop root.
			return (tvExplorer.SelectedNode.Parent != null);
		}

		public void TreeUp()
		{
			// At the root the parent is null and nothing changes.
			TreeNode curNode = tvExplorer.SelectedNode.Parent;
			if(curNode != null)
			{
				tvExplorer.SelectedNode = curNode;
			} 
		}

		public void TreeDown(string pDir)
		{
			TreeNode tn = tvExplorer.SelectedNode;

			if(tn != null)
			{
				// Expanding first loads the children, so a folder that was never opened can still
				// be matched by name.
				tn.Expand();

				foreach(TreeNode tnTemp in tn.Nodes)
				{
					if(pDir == tnTemp.Text)
					{
						tvExplorer.SelectedNode = tnTemp;
						break;
					}
				}
			}
		}

		// *************************************************************************************
		private void PopulateFilesView(ShellFolderNode folderNode)
		{
			try
			{
				// The sorter is removed while items are added so each Add does not re-sort;
				// reattaching it at the end sorts once.
				lvFiles.ListViewItemSorter = null;
				lvFiles.Items.Clear();

				// FOLDERS FIRST
				foreach(ShellFolderNode newNode in folderNode.Nodes)
				{
					FolderItem fi = newNode.GetFolderItem();
					lvFiles.Items.Add(new FolderListViewItem(fi, folderNode.GetSpecialFolderType()));
				}
				// FILES SECOND
				foreach(Interop.Shell32.FolderItem fItem in folderNode.GetNonFolderItems())
				{
					lvFiles.Items.Add(new FolderListViewItem(fItem, folderNode.GetSpecialFolderType()));
				}

				// Handlers see the items in insertion order, because the sorter is not attached
				// yet.
				OnItemsRefreshed?.Invoke(this, new EventArgs()); 

				lvFiles.ListViewItemSorter = new FolderItemComparer(m_nLastSortedCol, m_bReverseSort);
			}
			catch(Exception eX) 
			{
				OnError(ModuleSwitch + "::PopulateFilesView()", null, eX);
			}
		}

		// *************************************************************************************
		private void tvExplorer_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			try
			{
				CursorStatus(Cursors.WaitCursor, false);
                
				tvExplorer.BeginUpdate();
				lvFiles.BeginUpdate();
				cbAddress.BeginUpdate();

				ShellFolderNode tn = (ShellFolderNode)e.Node;
				if (tn != null)
				{
					// Loads children only when the node is opened, so the shell is queried for
					// deep folders only on demand.
					tn.EnsureChildren();
				}
			}
			catch(Exception eX) 
			{
				OnError(ModuleSwitch + "Explorer::tvExplorer_BeforeExpand()", null, eX);
			}
			finally
			{
				lvFiles.EndUpdate();
				tvExplorer.EndUpdate();
				cbAddress.EndUpdate();

				CursorStatus(Cursors.Default, true);
			}
		}

		// **********************************************************************
		private void tvExplorer_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				CursorStatus(Cursors.WaitCursor, false);

				tvExplorer.BeginUpdate();
				lvFiles.BeginUpdate();
				cbAddress.BeginUpdate();

				ShellFolderNode tn = (ShellFolderNode)e.Node;
				
				if(tn != null)
				{
					// The list's folder entries come from these tree children, so they must be
					// loaded before PopulateFilesView runs.
					tn.EnsureChildren();
					PopulateFilesView(tn);
					RebuildComboItems(tn);
					if(m_systemWatcher != null)
					{
                        // Virtual shell folders have no directory; the watcher is pointed only at
                        // real paths.
                        if (System.IO.Directory.Exists(tn.FolderPath()) == true)
                        {
							m_systemWatcher.Path = tn.FolderPath();
							m_systemWatcher.EnableRaisingEvents = true;
						}    
					}
				}
				else
				{
					// With no selection, watching stops so no refresh is queued for a folder that
					// is no longer shown.
					if(m_systemWatcher != null)
					{
                        if (m_systemWatcher.EnableRaisingEvents == true)
                        {
                            m_systemWatcher.EnableRaisingEvents = false;
							m_systemWatcher.Path = "";
						}
                    }
				}
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::tvExplorer_AfterSelect()", null, eX);
			}
			finally
			{
				tvExplorer.EndUpdate();
				lvFiles.EndUpdate();
				cbAddress.EndUpdate();

				CursorStatus(Cursors.Default, true);
			}
		}

		// *************************************************************************************
		private void btnUp_Click(object sender, EventArgs e)
		{
			// Resolves the address text in three steps: an exact match to a combo entry; then an
			// existing file or directory path passed to SetFolderPath; then a child of the
			// selected node with that display name. If nothing matches, nothing happens.
			try
			{
				// Let's get the string that is currenlty displayed in the cbAddress combo box.
				String selectedItem = cbAddress.Text.Trim();
				// If the item selected is in the current list then
				// simply select the Node that is referenced in the combo box.
				foreach (TreeLine eTVI3 in cbAddress.Items)
				{
					if (selectedItem == eTVI3.GetText())
					{
						ShellFolderNode eNode = eTVI3.GetTreeNode();
						tvExplorer.SelectedNode = eNode;
						return;
					}
				}

				if (File.Exists(selectedItem) || Directory.Exists(selectedItem))
				{
					// the string entered by the user was a path to a file or directory
					SetFolderPath(selectedItem);
				}
				else
				{
					foreach (ShellFolderNode eTVI2 in tvExplorer.SelectedNode.Nodes)
					{
						if (eTVI2.Text == selectedItem)
						{
							tvExplorer.SelectedNode = eTVI2;
							return;
						}
				    }
				}
			}
			catch(Exception eX)
			{
				OnError(ModuleSwitch + "::btnUp_Click()", null, eX);
			}
		}

		// *************************************************************************************
		private void cbAddress_SelectionChangeCommitted(object sender, EventArgs e)
		{
			try
			{
				// Selecting the entry's node runs AfterSelect, which rebuilds the combo, so the
				// combo is replaced from inside its own event.
				int index = cbAddress.SelectedIndex;
				TreeLine item = (TreeLine)cbAddress.Items[index];
				tvExplorer.SelectedNode = item.GetTreeNode();
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::cbAddress_SelectionChangeCommitted()", null, eX);
			}
		}
		private void cbAddress_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case System.Windows.Forms.Keys.Return:
					// Enter runs the same lookup as the button; the handler does not use its event
					// argument, so null is passed.
					btnUp_Click(sender, null);
					break;
				case System.Windows.Forms.Keys.Down:

					// Don't open dropdown again if already open.
					if (cbAddress.DroppedDown == false)
					{
						// Handled stops the default Down behavior from also moving the selection.
						cbAddress.DroppedDown = true;
						e.Handled = true;
					}
					break;
                case System.Windows.Forms.Keys.F5:
					RefreshData();
					break;
				default:
					break;
			}
		}

		// *************************************************************************************
		private void lvFilesView_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				// Only a single selection is acted on; Enter reaches this method through
				// lvFilesView_KeyDown.
				if(lvFiles == null || lvFiles.SelectedItems.Count != 1) return;
				
				FolderListViewItem listItem = (FolderListViewItem)lvFiles.SelectedItems[0];
					
				Interop.Shell32.FolderItem folderItem = listItem.GetFolderItem();
				if(folderItem.IsFolder == true)
				{
					// Folders open by selecting the tree child whose text matches the list text.
					TreeDown(listItem.Text);
				}
				else
				{
					SelectedItemOpen(false);
				}
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::lvFilesView_DoubleClick()", null, eX);
			}
		}
		// *************************************************************************************
		private void tvExplorer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == System.Windows.Forms.Keys.F5)
			{
				RefreshData();
			}
		}

		/// *********************************************************************
		private void lvFilesView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case System.Windows.Forms.Keys.Delete:
					e.Handled = true;
					// Plain Delete passes true to bRecycle, and Shift+Delete passes false.
					DeleteSelectedItems(!e.Shift);
					break;
				case System.Windows.Forms.Keys.Return:
					e.Handled = true;
					lvFilesView_DoubleClick(sender, null);
					break;
				case System.Windows.Forms.Keys.Back:
					e.Handled = true;
					TreeUp();
					break;
				case System.Windows.Forms.Keys.F5:
					RefreshData();
					break;
			}

			//  Notify the parent that this has occurred.
			KeyEventHandler keyEvent = OnListViewKeyDown;
			if(keyEvent != null)
			{
				keyEvent(sender, e);
			}
		}
		
		// **********************************************************************
		private void lvFilesView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{	
			try
			{
				// Character 1 is what Ctrl+A produces in KeyPress; every item is then selected.
				if(e.KeyChar == 1)
				{

					foreach(ListViewItem lvItem in lvFiles.Items)
					{
						lvItem.Selected = true;
					} 
				}
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::lvFilesView_KeyPress()", null, eX);
			}
		}

		// **********************************************************************
		/// <summary>
		/// CreateNewFolder()
		/// Method:   	CreateNewFolder() 
		/// Parameters: none
		/// Scope:		Public.
		/// Notes: 
		///  - Create a new folder under the current selected folder.
		///  Note: For reasons I don't want to go into, the Folders::NewFolder 
		///        always failes in the "Create" method.
		///        using "1st principals" seems most reliable.
		/// </summary>
		public void CreateNewFolder()
		{
			try
			{
				ShellFolderNode tn = (ShellFolderNode)tvExplorer.SelectedNode;
				Interop.Shell32.FolderItem foldItem = tn.GetFolderItem();
				Interop.Shell32.Folder fldr = (Interop.Shell32.Folder)foldItem.GetFolder;				
 
		        // Picks the first unused name: the base name, then base plus " 1", " 2" and so on.
		        // Example: if the base and base " 1" exist, the loop stops at i = 2.
		        string newFolderName = Resources.NewFolder;
				int i=0;
                while (System.IO.Directory.Exists(foldItem.Path + "\\" + newFolderName))
                {
					i++;
                    newFolderName = Resources.NewFolder + ' ' + i;
                }

                // The folder is created through System.IO and then looked up through the shell
                // folder, so the list item carries a shell FolderItem.
                System.IO.Directory.CreateDirectory(foldItem.Path + "\\" + newFolderName);

				FolderItems fItems = fldr.Items();
				foreach(Interop.Shell32.FolderItem fItem in fItems)
				{
					if(fItem.Name == newFolderName)
					{
						ListViewItem lvItem = lvFiles.Items.Add(new FolderListViewItem(fItem, tn.GetSpecialFolderType()));
						// The new item is put straight into label editing so the user can rename
						// it.
						lvItem.BeginEdit();
						break;
					}
				}
			} 
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::CreateNewFolder()", null, eX);
			}
		}

		// **********************************************************************
		/// <summary>
		/// DeleteSelectedItems()
		/// Method:     DeleteSelectedItems() 
		/// Parameters: none
		/// Scope:		Public.
		/// Notes: Deletes all the selected list items. Deleting a folderor files 
		///        that has either files or folders needs a lot more "umf" which is
		///        provided by the ShellFileOperation() class.
		/// </summary>
		public void DeleteSelectedItems(bool bRecycle)
		{
			try
			{
				ShellFileOperation op = new ShellFileOperation();
				ArrayList arFiles = new ArrayList();

				Interop.Shell32.FolderItem fi;
				foreach (FolderListViewItem lvItem in lvFiles.SelectedItems)
				{
					fi = lvItem.GetFolderItem();
					// All selected paths go into a single shell operation rather than one call per
					// item.
					arFiles.Add(fi.Path);
				}
				op.Delete(this.Handle, (string[])arFiles.ToArray(typeof(string)), bRecycle); 				
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::DeleteSelectedItems()", null, eX);
			}
			// Runs outside the try, so the view reloads even when the delete failed.
			RefreshData();
		}
		
		// **********************************************************************
		/// <summary>
		/// Method:     SelectedItemProperties()
		/// Parameters: none
		/// Scope:      Public.
		/// Notes:      Displays the properties dialog for the currently
		///             selected item.
		/// </summary>
		public void SelectedItemProperties()
		{
			try
			{
				// Properties are shown only for exactly one selected item.
				if(lvFiles.SelectedItems.Count != 1) return;

				FolderListViewItem li = (FolderListViewItem)lvFiles.SelectedItems[0];
				Interop.Shell32.FolderItem fi = li.GetFolderItem();
				ShellExecuteCmd aExe = new ShellExecuteCmd(Application.StartupPath);
				aExe.Properties(@fi.Path);
			} 
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::SelectedItemProperties()", null, eX);
			}
		}


		// **********************************************************************
		/// <summary>
		/// Method:     SearchFolder()
		/// Parameters: none
		/// Scope:      Public.
		/// Notes:      Opens the search for the currently
		///             selected folder.
		/// </summary>
		public void SearchFolder()
		{
			try
			{
				ShellFolderNode tn = (ShellFolderNode)tvExplorer.SelectedNode;
				Interop.Shell32.FolderItem foldItem = tn.GetFolderItem();

				ShellExecuteCmd aExe = new ShellExecuteCmd(Application.StartupPath);
				// Uses the tree's selected folder, not the list selection.
				aExe.Find(@foldItem.Path);
			} 
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::SearchFolder()", null, eX);
			}
		}
        

		// **********************************************************************
		private void lvFilesView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			try
			{
				// Determine if clicked column is already the column that is being sorted.
				if (e.Column == m_nLastSortedCol)
				{
					// Reverse the current sort direction for this column.
					m_bReverseSort = !m_bReverseSort;
				}
				else
				{
					// Set the column number that is to be sorted; default to ascending.
					m_bReverseSort = false;
				}
			
				// Set the ListViewItemSorter property to a new ListViewItemComparer object.
				m_nLastSortedCol = e.Column;
				// A new comparer is needed because FolderItemComparer takes its column and
				// direction at construction; assigning it re-sorts the list.
				lvFiles.ListViewItemSorter = new FolderItemComparer(e.Column, m_bReverseSort);
				lvFiles.Invalidate();
			}
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::lvFilesView_ColumnClick()", null, eX);
			}
		}

		// **********************************************************************
		// DRAG EVENTS PASSED TO PARENT
		private void lvFilesView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			//  Notify the parent that this has occurred.
			DragEventHandler dragEvent = OnListViewDragDrop;
			if(dragEvent != null)
			{
				dragEvent(sender, e);
			}
		}
		private void lvFilesView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			//  Notify the parent that this has occurred.
			DragEventHandler dragEvent = OnListViewDragEnter;
			if(dragEvent != null)
			{
				dragEvent(sender, e);
			}
		}

		// DRAG/DROP WITHIN THE TREE VIEW
		ShellFolderNode np = null;
		/// <summary>
		/// np is the node under the drag cursor and ui counts timer ticks spent on it; both reset
		/// whenever that node changes.
		/// </summary>
		int ui = 0;
		private void tvExplorer_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drag coordinates are in screen space and must be converted before GetNodeAt.
			Point tmp = new Point(e.X, e.Y);
			tmp = tvExplorer.PointToClient(tmp);
			ShellFolderNode tn = (ShellFolderNode)tvExplorer.GetNodeAt(tmp);
			if(tn != null)
			{    
				// Moving within the same node keeps the running count, so only a steady hover
				// expands it.
				if(np != tn)
				{
					np = tn;
					ui = 0;
					timerAutoExpandTreeNode.Enabled = true;
				}
			}
			else
			{
				// Over empty tree space the count stops, so no node expands.
				np = null;
				ui = 0;
				timerAutoExpandTreeNode.Enabled = false;
			}
		}
		private void tvExplorer_DragLeave(object sender, System.EventArgs e)
		{
			np = null;
			ui = 0;
			timerAutoExpandTreeNode.Enabled = false;
		}

		private void timerAutoExpandTreeNode_Tick(object sender, System.EventArgs e)
		{
			ui++;
			// The third tick expands np and stops the timer.
			switch(ui){	case 3:
						   np.Expand();
						   timerAutoExpandTreeNode.Enabled = false;
						   break;
					  default:
						   break;

			}
		}

		private void tvExplorer_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Point tmp = new Point(e.X, e.Y);
			tmp = tvExplorer.PointToClient(tmp);
			ShellFolderNode tn = (ShellFolderNode)tvExplorer.GetNodeAt(tmp);
			if(tn != null)
			{    
				// The drop node is selected before the host is told, so the target folder is the
				// current selection when the host's handler runs. Drops on empty space are not
				// forwarded.
				tvExplorer.SelectedNode = tn;

		 		//  Notify the parent that this has occurred.
				DragEventHandler dragEvent = OnTreeViewDragDrop;
				if(dragEvent != null)
				{
					dragEvent(sender, e);
				}
			}
		}
		private void tvExplorer_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			//  Notify the parent that this has occurred.
			DragEventHandler dragEvent = OnTreeViewDragEnter;
			if(dragEvent != null)
			{
				dragEvent(sender, e);
			}
		}

		
		
		private void lvFilesView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//  Notify the parent that this has occurred.
			MouseEventHandler mouseEvent = OnListViewMouseDown;
			if(mouseEvent != null)
			{
				mouseEvent(sender, e);
			}
		}

		private void lvFiles_MouseUp(object sender, MouseEventArgs e)
		{
            MouseEventHandler mouseEvent = OnListViewMouseUp;
			if(mouseEvent != null)
			{
				mouseEvent(sender, e);
			}
		}

		private void lvFiles_MouseLeave(object sender, EventArgs e)
		{
			EventHandler eventHandler = OnListViewMouseLeave;
			if (eventHandler != null)
			{
				eventHandler(sender, e);
			}
		}

		private void OnSysWatch_Changed(object source, System.IO.FileSystemEventArgs e)
		{

			try
			{
				// Create the delegate object
				VoidDelegate control = new VoidDelegate(RefreshData); 
				// Call BeginInvoke asynchronously
				tvExplorer.BeginInvoke(control);
			} 
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::OnSysWatch_Changed()", null, eX);
			}
		}
		private void OnSysWatch_Renamed(object source, System.IO.RenamedEventArgs e)
		{
			try
			{
				// Create the delegate object
				VoidDelegate control = new VoidDelegate(RefreshData); 
				// Call BeginInvoke asynchronously
				tvExplorer.BeginInvoke(control);
			} 
			catch(Exception eX) 
			{	
				OnError(ModuleSwitch + "::OnSysWatch_Renamed()", null, eX);
			}
		}
        
		private void timerComboDropDown_Tick(object sender, System.EventArgs e)
		{
			// One-shot: the timer stops on its first tick.
			timerComboDropDown.Enabled = false;
			TreeLine eTVI1 = (TreeLine)cbAddress.SelectedItem;
			// When the selected entry reports GetIsMyComputer, the selection is cleared and the
			// combo shows the node text as plain text.
			if(eTVI1 != null && eTVI1.GetIsMyComputer() == true)
			{
				cbAddress.SelectedIndex = -1;
				cbAddress.SelectedItem = null;
				cbAddress.Text = eTVI1.GetNodeText();
			}
		}

		private void btnGo_Click(object sender, System.EventArgs e)
		{
			// This button only hides the folder pane; TreeShow also notifies the host.
			TreeShow(false);
		}

		private void lvFilesView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}
	}
}
