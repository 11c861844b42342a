/*
 * Shows a folder tree and a details list side by side, with an address combo box above them.
 * Selecting a tree node is the central path: treeViewExp_AfterSelect loads the node's children,
 * fills the list through ViewChildren, rebuilds the address bar and points the FileSystemWatcher
 * at the folder. The address bar, list double-click, Backspace and drag-hover all navigate by
 * changing the tree selection, so each of them re-enters that handler. Watcher events queue
 * RefreshData onto the UI thread. Drag, mouse and key events from the inner controls are passed on
 * through public events. BeginUpdate and EndUpdate must be called in pairs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;


using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Logger;
using Mirilix.Utilities.Windows;

using Shell32 = Interop.Shell32;


namespace Mirilix.Windows.Utilities
{
	/// <summary>
	/// Explorer style folder tree and file list control.
	/// </summary>
	public partial class GalviTroplorer : System.Windows.Forms.UserControl {
		#region InternalConstants
		/// <summary>
		/// Used as the prefix of logged locations with no separator, for example
		/// "GalviTroplorerInitialize".
		/// </summary>
		static private string CLASS_NAME								= "GalviTroplorer";
		#endregion InternalConstants

		#region InternalData
		/// <summary>
		/// Null until SetLog is called; while it is null outside design mode, LogErr drops errors
		/// without showing them.
		/// </summary>
		private ILogger						m_oLog;
		/// <summary>
		/// Column index and direction of the current list sort; ColumnClick changes them and
		/// ViewChildren applies them again after each refill.
		/// </summary>
		private int							m_iLastSortColumn;
		private bool						m_bLastSortColumnInvert;

		/// <summary>
		/// When true, UpdateAddressBar returns at once without rebuilding the combo box.
		/// </summary>
		private bool						m_bSelecting;
		/// <summary>
		/// Bound as the DataSource of comboBoxAddress; each UpdateAddressBar call replaces it with
		/// a new list.
		/// </summary>
		private System.Collections.ArrayList 	m_oAddressBarData;

		/// <summary>
		/// Parent form cursor saved by SetCursor(..., false); it stays null when there is no parent
		/// form, and then the restore call does nothing.
		/// </summary>
		private System.Windows.Forms.Cursor oldCursor;

		/// <summary>
		/// Node under the pointer during a tree drag, and the number of timer ticks counted while
		/// the pointer stays on it.
		/// </summary>
		private TreeNodeExplorer			m_oDragSelectNode;
		private int							m_iDragCount;

		/// <summary>
		/// Watches the folder of the selected tree node; Dispose turns off its events and disposes
		/// it.
		/// </summary>
		private System.IO.FileSystemWatcher m_oFileWatcher;
		#endregion InternalData

		#region Events

		/// <summary>
		/// Raised by TreeShow with the new visibility.
		/// </summary>
		public event BoolDelegate OnFolderTreeShowChange;

		/// <summary>
		/// Raised by ViewChildren after the list is filled but before the sorter is set again.
		/// </summary>
		public event System.EventHandler OnItemsRefreshed;

		/// <summary>
		/// Raised only when the drop lands on a node, and only after that node has been selected.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnTreeViewDragDrop;

		public event System.Windows.Forms.DragEventHandler OnTreeViewDragEnter;

		public event System.Windows.Forms.DragEventHandler OnListViewDragDrop;

		public event System.Windows.Forms.DragEventHandler OnListViewDragEnter;

		/// <summary>
		/// These mouse and key events pass the list view's own events on unchanged, with the list
		/// view as sender.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnListViewMouseDown;
		public event System.Windows.Forms.MouseEventHandler OnListViewMouseUp;
		public event System.EventHandler OnListViewMouseLeave;

		public event System.Windows.Forms.KeyEventHandler OnListViewKeyDown;

		#endregion

		#region Construction
        /// <summary>
        /// InitializeComponent must run before the watcher, image lists and sorter are set, and
        /// Initialize must run last because it fills the tree and list. Any exception is swallowed
        /// and is shown only in design mode.
        /// </summary>
        public GalviTroplorer() {
			try {	// WARNING SOME ITEMS MAY NOT BE INITIALIZED YET (DESIGNER) MANAGE ACCORDINGLY
				m_oLog						= null;
				m_bSelecting 				= false;

				m_iDragCount 				= 0;
				m_oDragSelectNode			= null;

				InitializeComponent();

				m_oFileWatcher 						= new FileSystemWatcher();
				// With no path, the watcher stays idle until treeViewExp_AfterSelect sets an
				// existing folder and turns on raising events.
				m_oFileWatcher.Path 				= null;
				// Only name changes are watched, so edits to file contents or attributes do not
				// trigger a refresh.
				m_oFileWatcher.NotifyFilter 		= NotifyFilters.FileName | NotifyFilters.DirectoryName;
				// All four watcher events end in the same RefreshData call.
				m_oFileWatcher.Changed 				+= new FileSystemEventHandler(OnFileSystemChanged);
				m_oFileWatcher.Created 				+= new FileSystemEventHandler(OnFileSystemChanged);
				m_oFileWatcher.Deleted 				+= new FileSystemEventHandler(OnFileSystemChanged);
				m_oFileWatcher.Renamed 				+= new RenamedEventHandler(OnFileSystemRenamed);

				treeViewExp.ImageList				= Iconinator.Icons.IconImageListSmall;
				
				listViewExp.SmallImageList			= Iconinator.Icons.IconImageListSmall;
				listViewExp.LargeImageList			= Iconinator.Icons.IconImageListLarge;
				
				m_bLastSortColumnInvert				= false;
				m_iLastSortColumn = 0;

				// This first comparer takes only the direction; ViewChildren later replaces it
				// with one built from the saved column and direction.
				listViewExp.ListViewItemSorter		= new ListViewItemExplorerComparer(m_bLastSortColumnInvert);
				
				Initialize();
			}
			catch(Exception excetion)
			{
				if(this.DesignMode)
				{
					MessageBox.Show(excetion.ToString());
				}
			}
		}

		/// <summary>
		/// In design mode the log is always cleared, so LogErr shows a message box instead.
		/// </summary>
		public void		SetLog(ILogger pLog)
		{
			if( !this.DesignMode )
			{
				m_oLog						= pLog;
			}
			else
			{
				m_oLog						= null;
			}
		}

		/// <summary>
		/// Adds one root node, expands it so treeViewExp_BeforeExpand loads its children, then
		/// selects it so treeViewExp_AfterSelect fills the list and address bar. Errors are logged,
		/// not rethrown.
		/// </summary>
		public bool		Initialize()
		{
			try
			{
				BeginUpdate();

				TreeNodeExplorer	pNode		= new TreeNodeExplorer();
				treeViewExp.Nodes.Add(pNode);
				pNode.Expand();
				treeViewExp.SelectedNode		= pNode;

				return true;
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"Initialize", null, excetion );
			}
			finally
			{
				EndUpdate();
			}

			return true;
		}

		/// <summary>
		/// Suspends redraw of the tree, list and combo box and shows the wait cursor; every caller
		/// pairs it with EndUpdate, most of them in a finally block.
		/// </summary>
		private void	BeginUpdate()
		{
			SetCursor(Cursors.WaitCursor, false);

			treeViewExp.BeginUpdate();
			listViewExp.BeginUpdate();
			comboBoxAddress.BeginUpdate();	
		}
		
		private void 	EndUpdate()
		{
			listViewExp.EndUpdate();
			treeViewExp.EndUpdate();
			comboBoxAddress.EndUpdate();

			SetCursor(Cursors.Default, true);
		}

		#endregion

		#region Helpers
		/// <summary>
		/// Every caller here passes null for the message and a CLASS_NAME-prefixed location.
		/// </summary>
		private void		LogErr(string pLocation, string pMessage, Exception pE)
		{
			if( !this.DesignMode )
			{
				if( m_oLog != null )
				{
					m_oLog.Err( pLocation, pMessage, pE );
				}
			}
			else
			{
				MessageBox.Show(pE.ToString());
			}
		}

		/// <summary>
		/// With bRestore false, saves the parent form's cursor and applies pCursor. With true,
		/// applies pCursor only if a cursor was saved, which needs a parent form at save time.
		/// </summary>
		private void		SetCursor(Cursor pCursor, bool bRestore)
		{
			if( !bRestore )
			{
				if( this.ParentForm != null )
				{
					oldCursor							= this.ParentForm.Cursor;
					ParentForm.Cursor					= pCursor;
				}
				else
				{
					oldCursor							= null;
				}
			}
			else
			{
				if( oldCursor != null )
				{
					this.ParentForm.Cursor				= pCursor;
				}
			}
		}

        #endregion Helpers

		#region Properties

		public ContextMenu		ListViewContextMenu
		{
			get
			{
				return listViewExp.ContextMenu;
			}
			set
			{
				listViewExp.ContextMenu	= value;
			}
		}

		public View				View
		{
			get
			{
				return listViewExp.View;
			}
			set
			{
				listViewExp.View		= value;
			}
		}

		/// <summary>
		/// When the selected node's text matches the desktop string, the whole tree is cleared and
		/// rebuilt and the new selection is used. Otherwise only that node is refreshed. The list
		/// is filled again in both cases.
		/// </summary>
		public void RefreshData()
		{
			try
			{
				TreeNodeExplorer	pNode		= (TreeNodeExplorer)treeViewExp.SelectedNode;
				if( pNode != null )
				{
					if( pNode.Text == Iconinator.STR_DESKTOP )
					{
						// Initialize selects the new root, which re-enters treeViewExp_AfterSelect
						// before the list is filled again below.
						treeViewExp.Nodes.Clear();
						Initialize();
						pNode = (TreeNodeExplorer)treeViewExp.SelectedNode;
					}
					else
					{
						pNode.RefreshNode();
					}
				}

				treeViewExp.Refresh();
				ViewChildren( pNode );
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"RefreshData", null, excetion );
			}
		}

		/// <summary>
		/// Builds a flat, indented list for the combo box. The tree root gets indent 0, its
		/// children indent 1 and the children of My Computer indent 2. The chain from the selected
		/// node down is inserted right after its matching ancestor, with rising indents.
		/// </summary>
		internal void UpdateAddressBar(TreeNodeExplorer pTneSelected)
		{
			try
			{
				if (m_bSelecting)
				{
					return;
				}

				System.Collections.Stack	oStack	= new Stack();
				m_oAddressBarData					= new ArrayList();
				
				AddressItem	oNew				= null;
				AddressItem	oSelected			= null;
				TreeNodeExplorer	tne				= null;
				
				bool		bIsMyComputer		= false;

				tne										= pTneSelected;
				if(tne != null)
				{
					// Pushes from the selection up to the root, so pops come out root first.
					do{
						oStack.Push( new AddressItem(tne, 0) );
						tne								= (TreeNodeExplorer)tne.Parent;
					}while( tne != null );

					// root
					if( oStack.Count > 0 )
					{
						oSelected						= (AddressItem)oStack.Pop();
					}
					// desktop
					if( oStack.Count > 0 )
					{
						oSelected						= (AddressItem)oStack.Pop();
					}
					// my computer
					if( oStack.Count > 0 && oSelected.Name == Iconinator.STR_MY_COMPUTER )
					{
						oSelected						= (AddressItem)oStack.Pop();
						bIsMyComputer					= oSelected != null;
					}
				}

				// Base indent for chains inserted under a first-level item; each appended node
				// takes the next value.
				int	iIndent								= 1;
				
				tne										= (TreeNodeExplorer)treeViewExp.Nodes[0];
				oNew									= new AddressItem( tne, 0 );
				m_oAddressBarData.Add( oNew );
				
				foreach( TreeNodeExplorer n in tne.Nodes )
				{
					// first level
					oNew								= new AddressItem( n, 1 );
					m_oAddressBarData.Add( oNew );
					
					if( n.Text == Iconinator.STR_MY_COMPUTER )
					{
						foreach( TreeNodeExplorer nc in n.Nodes )
						{
							// second level
							oNew						= new AddressItem( nc, 2 );
							m_oAddressBarData.Add( oNew );
							// Under My Computer the level-three node matches here. iIndent goes to
							// 2, so the remaining nodes get indents 3, 4 and so on, and the
							// deepest one popped becomes oSelected.
							if( bIsMyComputer && oStack.Count > 0 && oSelected != null && oSelected.Name == oNew.Name )
							{
								iIndent					+= 1;
								while( oStack.Count > 0 )
								{
									oSelected			= (AddressItem)oStack.Pop();
									oSelected.Indent	= ++iIndent;
									m_oAddressBarData.Add( oSelected );
								}
							}
						}
					}
					// In other branches the chain follows the matching first-level item with
					// indents 2, 3 and so on. Once the stack is empty, neither branch matches
					// again.
					if( !bIsMyComputer && oStack.Count > 0 && oSelected != null && oSelected.Name == oNew.Name )
					{
						while( oStack.Count > 0 )
						{
							oSelected				= (AddressItem)oStack.Pop();
							oSelected.Indent		= ++iIndent;
							m_oAddressBarData.Add( oSelected );
						}
					}
				}

				// Display and value members are set before DataSource so the binding uses them
				// from the start.
				comboBoxAddress.DisplayMember		= "FormatedName";
				comboBoxAddress.ValueMember			= "TreePath";
				comboBoxAddress.DataSource			= m_oAddressBarData;

				// select current item
				if( oSelected != null )
				{
					// Matches by trimmed name. Under My Computer, the item is flagged and the 25
					// ms timer starts, so timerAddressBarUpdate_Tick can then swap the shown text
					// for the folder path.
					bool	bWasFound				= false;
					string	strOldName				= oSelected.Name.Trim();

					foreach( AddressItem item in comboBoxAddress.Items )
					{
						if( item.Name.Trim() == strOldName )
						{
							bWasFound				= true;
							item.IsMyComputer		= bIsMyComputer;
							comboBoxAddress.SelectedItem = item;
							timerAddressBarUpdate.Enabled = bIsMyComputer;
							break;
						}
					}
					
					// file, not a special folder
					if( !bWasFound )
					{
						comboBoxAddress.Text	= strOldName;
					}
				}
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"UpdateAdddressBar", null, excetion );
			}
		}
		
		/// <summary>
		/// Accepts only existing directories written with a drive letter and ":\", and walks the
		/// tree from the root's child at index 1. Returns true only when every segment was found.
		/// For example "C:\Windows" splits into "C:" and "Windows": the first is looked up by path
		/// as "C:\", the second by name. On a miss the deepest node reached is still selected. A
		/// null path throws inside the try and is logged, and the result is false.
		/// </summary>
		public bool SetFolderPath( string folderPath )
		{
			bool	bWasFound				= false;
			BeginUpdate();

			try
			{
				TreeNodeExplorer	currentTreeNode	= (TreeNodeExplorer)treeViewExp.Nodes[0];
				TreeNodeExplorer	tempTreeNode	= null;
			
				if(folderPath.IndexOf(":\\") == 1 && Directory.Exists(folderPath))
				{				
					currentTreeNode = (TreeNodeExplorer)currentTreeNode.Nodes[1];
					foreach( string strNextDir in folderPath.Split(new char[]{'\\'}) )
					{
						// Empty segments, such as the one after a trailing backslash, are skipped.
						if( strNextDir != null && strNextDir.Length > 0 )
						{
							// Expanding first makes sure the children have been loaded before the
							// lookup.
							currentTreeNode.Expand();
							if( !bWasFound )
							{
								tempTreeNode		= currentTreeNode.GetChildByPath( strNextDir + "\\" );
								bWasFound			= true;
							}
							else
							{
								tempTreeNode		= currentTreeNode.GetChildByName( strNextDir );
							}

							if( tempTreeNode == null )
							{
								bWasFound			= false;
								break;
							}
							else
							{
								currentTreeNode		= tempTreeNode;
							}
						}
					}
					treeViewExp.SelectedNode		= currentTreeNode;
				}
			}
			catch(Exception e)
			{
				LogErr( CLASS_NAME+"SetFolderPath", null, e);
			}

			EndUpdate();
			return bWasFound;
		}

		/// <summary>
		/// The getter returns FullPath of the selection, or "" when nothing is selected. The setter
		/// splits on backslashes, matches each part against node Text level by level, expanding
		/// each match. It stops at the first part with no match and selects the deepest node
		/// matched, and leaves the selection alone when even the first part fails.
		/// </summary>
		public string TreeNodePath
		{
			get
			{
				if(treeViewExp.SelectedNode != null)
					return treeViewExp.SelectedNode.FullPath;
				else
					return "";
			}
			set
			{
				TreeNode tempTreeNode					= null;

				TreeNodeCollection tempTreeNodeCollection	= treeViewExp.Nodes;
				string[] strNames					= value.Split(new char[]{'\\'});

				for(int i = 0; i < strNames.Length; i++)
				{
					tempTreeNode						= null;
					foreach (TreeNode currentNode in tempTreeNodeCollection)
					{
						if (currentNode.Text == strNames[i])
						{
							tempTreeNode				= currentNode;
							currentNode.Expand();
							tempTreeNodeCollection		= currentNode.Nodes;
							break;
						}
					}
					if (tempTreeNode == null)
					{
						break;
					}
				}

				if (tempTreeNode != null)
				{
					treeViewExp.SelectedNode			= tempTreeNode;
				}
			}
		}
		
		/// <summary>
		/// Returns the selected node's folder path only when it exists on disk. Otherwise it
		/// returns "", including when no node is selected, because that exception is swallowed.
		/// </summary>
		public string TreeFolderPath
		{
			get
			{
				try
				{
					string					s			= ((TreeNodeExplorer)treeViewExp.SelectedNode).FolderPath;
					if(Directory.Exists(s))
					{
						return s;
					}
					else
					{
						return "";
					}
				}
				catch
				{
				}
				return "";
			}
		}
		
		/// <summary>
		/// Hides or shows the splitter and tree panel together, then tells listeners.
		/// </summary>
		public void		TreeShow(bool bShow)
		{
			splitterExplorer.Visible		= bShow;
			panelTreeFolderExplorer.Visible = bShow;

			if( OnFolderTreeShowChange != null )
			{
				OnFolderTreeShowChange( bShow );
			}
		}
		
		public void		AddressBarShow(bool bShow)
		{
			panelAddress.Visible			= bShow;
		}
		
		public bool		TreeUpAvailable()
		{
			return treeViewExp.SelectedNode.Parent != null;
		}
		
		public void 	TreeUp()
		{
			TreeNode	node				= treeViewExp.SelectedNode.Parent;
			if( node != null )
			{
				treeViewExp.SelectedNode	= node;
			}
		}

        /// <summary>
        /// Expands the selected node so its children exist, then selects the first child whose Text
        /// equals pDir exactly.
        /// </summary>
        public void TreeDown( string pDir )
		{
			TreeNode node					= treeViewExp.SelectedNode;
			if( node != null )
			{
				node.Expand();
				foreach( TreeNode n in node.Nodes )
				{
					if( pDir == n.Text )
					{
						treeViewExp.SelectedNode = n;
						break;
					}
				}
			}
		}
	
		/// <summary>
		/// The sorter is removed while items are added, so each insertion is not sorted on its own.
		/// Folders come first from the child nodes, then files from FileList. Setting the sorter
		/// again at the end sorts the whole list once.
		/// </summary>
		private void ViewChildren(TreeNodeExplorer pTne)
		{
			try
			{
				listViewExp.ListViewItemSorter		= null;
				listViewExp.Items.Clear();

				foreach(TreeNodeExplorer childNode in pTne.Nodes)
				{
					listViewExp.Items.Add( new ListViewItemExplorer( childNode.ShellFolderItem, pTne.ESpecialFolder ) );
				}
				foreach(Shell32.FolderItem childItem in pTne.FileList )
				{
					listViewExp.Items.Add( new ListViewItemExplorer( childItem, pTne.ESpecialFolder ) );
				}

				// after refresh
				if( OnItemsRefreshed != null )
				{
					OnItemsRefreshed( this, new EventArgs() );
				}

				listViewExp.ListViewItemSorter = new ListViewItemExplorerComparer( m_iLastSortColumn, m_bLastSortColumnInvert );
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"ViewChildren", null, excetion );
			}
		}

        #endregion //Properties

		#region Callbacks
		/// <summary>
		/// Children are loaded lazily, only when a node is about to expand.
		/// </summary>
		private void		treeViewExp_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			try
			{
				BeginUpdate();

				TreeNodeExplorer pTreeNode		= (TreeNodeExplorer)e.Node;
				if( pTreeNode != null )
				{
					pTreeNode.BrowseChildren();
				}
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"treeViewExp_BeforeExpand", null, excetion );
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Runs on every change of tree selection. It loads the node's children, fills the list,
		/// rebuilds the address bar and moves the watcher to the folder. When the node has no
		/// existing folder path, the watcher is left as it was.
		/// </summary>
		private void		treeViewExp_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				BeginUpdate();

				TreeNodeExplorer pTreeNode		= (TreeNodeExplorer)e.Node;
				if( pTreeNode != null )
				{
					pTreeNode.BrowseChildren();
					ViewChildren( pTreeNode );
					UpdateAddressBar( pTreeNode );
					
					if( m_oFileWatcher != null && Directory.Exists(pTreeNode.FolderPath) )
					{
						m_oFileWatcher.Path					= pTreeNode.FolderPath;
						m_oFileWatcher.EnableRaisingEvents	= true;
					}
				}
				else if( m_oFileWatcher != null && m_oFileWatcher.EnableRaisingEvents )
				{
					m_oFileWatcher.EnableRaisingEvents	= false;
					m_oFileWatcher.Path					= "";
				}
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"treeViewExp_AfterSelect", null, excetion );
			}
			finally
			{
				EndUpdate();
			}
		}
		
		private void		buttonFolderClose_Click(object sender, System.EventArgs e)
		{
			TreeShow(false);
		}

		/// <summary>
		/// Tries three lookups in order. First an exact match with an address item name, then an
		/// existing file (its directory is opened) or directory through SetFolderPath, and last a
		/// child of the current node with that text. For example "C:\Temp\a.txt", if it exists,
		/// opens C:\Temp.
		/// </summary>
		private void 		buttonAddressGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				string value = comboBoxAddress.Text.Trim();

				foreach( AddressItem item in comboBoxAddress.Items )
				{
					if( value == item.Name )
					{
						treeViewExp.SelectedNode = (TreeNode)item.Node;
						return;
					}
				}

				if( File.Exists(value) || Directory.Exists(value) )
				{
					SetFolderPath( File.Exists(value) ? Path.GetDirectoryName(value) : value );
				}
				else
				{
					foreach( TreeNodeExplorer n in treeViewExp.SelectedNode.Nodes )
					{
						if( value == n.Text )
						{
							treeViewExp.SelectedNode = (TreeNode)n;
							break;
						}
					}
				}
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"buttonAddressGo_Click", null, excetion );
			}
		}

		private void comboBoxAddress_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			try
			{
				int				pos				= comboBoxAddress.SelectedIndex;

				AddressItem		pAddressItem	= (AddressItem)comboBoxAddress.Items[pos];
				treeViewExp.SelectedNode		= pAddressItem.Node;
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"comboBoxAddress_SelectionChangeCommitted", null, excetion );
			}
		}

		/// <summary>
		/// Return reuses the Go handler, which ignores its event arguments. Down opens the list
		/// instead of moving the selection.
		/// </summary>
		private void comboBoxAddress_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch( e.KeyCode )
			{
				case Keys.Return:
				{
					buttonAddressGo_Click(sender, null);
					break;
				}
				case Keys.Down:
				{
					if( !comboBoxAddress.DroppedDown )
					{
						comboBoxAddress.DroppedDown	= true;
						e.Handled					= true;
					}
					break;
				}
				case Keys.F5:
				{
					RefreshData();
					break;
				}
			}
		}

		/// <summary>
		/// Acts only on a single selection. Folders are entered through the tree by item text, and
		/// files are opened with bExploreFolder false.
		/// </summary>
		private void	listViewExp_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if( listViewExp == null || listViewExp.SelectedItems.Count != 1 )
				{
					return;
				}
				
				ListViewItemExplorer item		= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				if( item.ShellFolderItem.IsFolder )
				{
					TreeDown( item.Text );
				}
				else
				{
					SelectedItemOpen( false );
				}
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"listViewExp_DoubleClick", null, excetion );
			}
		}

		/// <summary>
		/// Renames through the shell item when the user finishes editing a label. Files and folders
		/// are checked first for a name clash in the same directory, and on a clash the edit is
		/// cancelled and reopened so another name can be typed.
		/// </summary>
		private void	listViewExp_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			try
			{
				ListViewItemExplorer item			= (ListViewItemExplorer)listViewExp.Items[e.Item];
				Shell32.FolderItem	fi				= item.ShellFolderItem;

				if(!e.CancelEdit)
				{
					// Cancel Edit if blank name
					if(e.Label == null)
					{
						// A null label puts back the shell item's current name.
						item.Text		= fi.Name;
						return;
					}
					else // name has been changed
					{
						// name is unchanged .. just return
						if( Path.GetFileName(fi.Path) == e.Label )
						{
							return;
						}

						switch ( item.ItemType )
						{
							case ExplorerItemType.SPECIAL:
							{
								break;
							}
							case ExplorerItemType.FILE:
							{
								if( !File.Exists(Path.GetDirectoryName(fi.Path) + @"\" + e.Label	 ) )
								{
									// do the rename and refresh the node
									fi.Name						= e.Label;
									item.UpdateProperties();
								}
								else
								{
									// oops file exists
									MessageBox.Show(this, Mirilix.Core.Utilities.Properties.Resources.ErrMsgFileAlreadyExists, Mirilix.Core.Utilities.Properties.Resources.ErrMsg );
									e.CancelEdit	= true;
									item.BeginEdit();
								}
								break;
							}
							case ExplorerItemType.FOLDER:
							{
								string				nextPath		= Path.GetDirectoryName(fi.Path) + @"\" + e.Label;
								if( !Directory.Exists(nextPath) )
								{
									// do the rename and refresh the node
									TreeNodeExplorer tne			= (TreeNodeExplorer)treeViewExp.SelectedNode;

									if( tne != null )
									{
										// refresh first so the child lookup is current
										RefreshData();

										tne							= tne.GetChildByName( fi.Name );
										if( tne != null )
										{
											// The disk rename and the tree node text are both
											// updated, so the tree shows the new name.
											fi.Name					= e.Label;
											tne.Text				= e.Label;
										}
									}
								}
								else
								{
									MessageBox.Show(this, Mirilix.Core.Utilities.Properties.Resources.ErrMsgFolderAlreadyExists, Mirilix.Core.Utilities.Properties.Resources.ErrMsg );
									e.CancelEdit	= true;
									item.BeginEdit();
								}
								break;
							}
							default:
							{
								break;
							}
						}
					}
				}
			}
			catch(Exception excetion)
			{
				// An exception cancels the edit so the row keeps its old text.
				e.CancelEdit	= true;
				LogErr( CLASS_NAME+"listViewExp_AfterLabelEdit", null, excetion );
			}
		}
				
		private void		treeViewExp_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Keys key		= e.KeyCode;
 
			switch (key)
			{
				case Keys.F5:
				{
					RefreshData();
					break;
				}
				default:
				{
					break;
				}
			}
		}

		/// <summary>
		/// Shift+Delete passes false to DeleteSelectedItems, and plain Delete passes true. Return
		/// acts like a double-click, and Backspace moves to the parent node. The event is then
		/// passed on even when it was marked handled.
		/// </summary>
		private void		listViewExp_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Delete:
				{
					e.Handled				= true;
					DeleteSelectedItems( !e.Shift );
					break;
				}
				case Keys.Return:
				{
					e.Handled				= true;
					listViewExp_DoubleClick( sender, null );
					break;
				}
				case Keys.Back:
				{
					e.Handled				= true;
					TreeUp();
					break;
				}
				case Keys.F5:
				{
					RefreshData();
					break;
				}
				default:
					break;	
			}

			if( OnListViewKeyDown != null )
			{
				OnListViewKeyDown(sender, e);
			}
		}
		
		private void		listViewExp_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if( e.KeyChar == 1 )
				{
					foreach( ListViewItem item in (ListView.ListViewItemCollection)listViewExp.Items )
					{
						item.Selected				= true;
					}
				}
			}
			catch ( Exception excetion )
			{
				LogErr( CLASS_NAME+"listViewExp_KeyPress", null, excetion );
			}

		}
		
		/// <summary>
		/// Returns the paths of selected files and folders; special items are left out, and nothing
		/// selected gives an empty array. Browsable false keeps it out of the designer's property
		/// grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string[] SelectedItemPaths
		{
			get
			{
				ArrayList arrayList		= new ArrayList();

				foreach( ListViewItemExplorer item in listViewExp.SelectedItems )
				{
					switch (item.ItemType)
					{
						case ExplorerItemType.FILE:
						{
							arrayList.Add( item.Path );
							break;
						}
						case ExplorerItemType.FOLDER:
						{
							arrayList.Add( item.Path );
							break;
						}
						case ExplorerItemType.SPECIAL:
						{
							break;
						}
					}
				}

				return (string[])arrayList.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Picks the first free name. If the base name exists, the loop tries "base 1", then "base
		/// 2", and so on. It creates that directory, finds its shell item by name in the selected
		/// folder, adds it to the list and starts label editing, so typing a name goes through
		/// listViewExp_AfterLabelEdit.
		/// </summary>
		public void		CreateNewFolder()
		{
			try
			{
				TreeNodeExplorer toplevelTne			= (TreeNodeExplorer)treeViewExp.SelectedNode;
				Shell32.FolderItem fi					= toplevelTne.ShellFolderItem;
				Shell32.Folder	topFolder				= (Shell32.Folder)fi.GetFolder;

				// determine the next folder..
				string strTestName						= Mirilix.Core.Utilities.Properties.Resources.MsgNewFolder;
				int i;
				for( i = 1; Directory.Exists( fi.Path + @"\" + strTestName ); i++ ) 
				{
					strTestName							= Mirilix.Core.Utilities.Properties.Resources.MsgNewFolder + " " + i;
				}

				Directory.CreateDirectory( fi.Path + @"\" + strTestName );

				foreach( Shell32.FolderItem fiTest in topFolder.Items() )
				{
					if( fiTest.Name == strTestName )
					{
						ListViewItemExplorer item		= new ListViewItemExplorer( fiTest, toplevelTne.ESpecialFolder );
						listViewExp.Items.Add( item );
						item.BeginEdit();
						break;
					}
				}
			}
			catch(Exception e)
			{
				LogErr( CLASS_NAME+"CreateNewFolder", null, e );
			}
		}

		/// <summary>
		/// Sends the paths of every selected item, of any type, to one shell delete call with this
		/// control's window handle. RefreshData runs afterwards even if the delete threw.
		/// </summary>
		public void		DeleteSelectedItems(bool bRecycle)
		{
			try
			{
				ShellFileOperation			oFileOp		= new ShellFileOperation();
				ArrayList					items		= new ArrayList();

				foreach( ListViewItemExplorer item in listViewExp.SelectedItems )
				{
					Shell32.FolderItem	fi	= item.ShellFolderItem;
					items.Add( fi.Path );
				}

				oFileOp.Delete( this.Handle, (string[])items.ToArray(typeof(string)), bRecycle );
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"DeleteSelectedItems", null, excetion );
			}

			RefreshData();
		}
		
		/// <summary>
		/// Only a single selected file or folder enters label edit; special items are ignored.
		/// </summary>
		public void		SelectedItemRename()
		{
			try
			{
				if( listViewExp.SelectedItems.Count != 1 )
				{
					return;
				}

				ListViewItemExplorer		item		= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				Shell32.FolderItem			fi			= item.ShellFolderItem;
				
				switch ( item.ItemType )
				{
					case ExplorerItemType.FILE:
					{
						item.BeginEdit();
						break;
					}
					case ExplorerItemType.FOLDER:
					{
						item.BeginEdit();
						break;
					}
					case ExplorerItemType.SPECIAL:
					{
						break;
					}
				}
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"SelectedItemRename", null, excetion );
			}
		}
		
		public void		SelectedItemProperties()
		{
			try
			{
				if( listViewExp.SelectedItems.Count != 1 )
				{
					return;
				}

				ListViewItemExplorer		item		= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				Shell32.FolderItem			fi			= item.ShellFolderItem;

				ShellExecuteCmd				ep			= new ShellExecuteCmd(Application.StartupPath);
				ep.Properties( fi.Path );
			}
			catch (Exception excetion)
			{
				LogErr( CLASS_NAME+"SelectedItemProperties", null, excetion );
			}
		}
		
		/// <summary>
		/// Files are always opened. Folders and special items are opened only when bExploreFolder
		/// is true, so the double-click path, which passes false, never opens them here.
		/// </summary>
		public void		SelectedItemOpen(bool bExploreFolder)
		{
			try
			{
				if( listViewExp.SelectedItems.Count != 1 )
				{
					return;
				}

				ListViewItemExplorer		item		= (ListViewItemExplorer)listViewExp.SelectedItems[0];
				Shell32.FolderItem			fi			= item.ShellFolderItem;

				ShellExecuteCmd				ep			= new ShellExecuteCmd(Application.StartupPath);
				switch (item.ItemType)
				{
					case ExplorerItemType.FILE:
					{
						ep.Open( this.ParentForm, fi.Path, "" );
						break;
					}
					case ExplorerItemType.FOLDER:
					{
						if( bExploreFolder )
						{
							ep.Open( this.ParentForm, fi.Path, "" );
						}
						break;
					}
					case ExplorerItemType.SPECIAL:
					{
						if( bExploreFolder )
						{
							ep.Open( this.ParentForm, fi.Path, "" );
						}
						break;
					}
				}
			}
			catch (Exception excetion)
			{
				LogErr( CLASS_NAME+"SelectedItemOpen", null, excetion );
			}
		}
		
		public void		SearchFolder()
		{
			try
			{
				Shell32.FolderItem	fi				= ((TreeNodeExplorer)treeViewExp.SelectedNode).ShellFolderItem;
				ShellExecuteCmd	ep					= new ShellExecuteCmd(Application.StartupPath);
				ep.Find( fi.Path );
			}
			catch (Exception excetion)
			{
				LogErr( CLASS_NAME+"SearchFolder", null, excetion );
			}
		}

		#endregion Callbacks

		/// <summary>
		/// Clicking the current column flips the direction, and any other column resets it to not
		/// inverted. For example, clicking column 1 twice gives column 1 with invert false, then
		/// with invert true. Assigning a new sorter sorts the list again.
		/// </summary>
		private void listViewExp_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			try
			{
				if (e.Column == m_iLastSortColumn )
				{
					m_bLastSortColumnInvert = !m_bLastSortColumnInvert;
				}
				else
				{
					m_bLastSortColumnInvert = false;
				}
				m_iLastSortColumn = e.Column;

				listViewExp.ListViewItemSorter	= new ListViewItemExplorerComparer(e.Column, m_bLastSortColumnInvert);
				listViewExp.Invalidate();
			}
			catch(Exception excetion)
			{
				LogErr( CLASS_NAME+"listViewRemote_ColumnClick", null, excetion );
			}
		}

		private void listViewExp_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( OnListViewDragDrop != null )
			{
				OnListViewDragDrop( sender, e );
			}
		}

		private void listViewExp_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( OnListViewDragEnter != null )
			{
				OnListViewDragEnter( sender, e );
			}
		}

		/// <summary>
		/// Drag coordinates arrive in screen space and are converted before the hit test. The hover
		/// count restarts only when the pointer reaches a different node, and it stops once the
		/// pointer leaves all nodes.
		/// </summary>
		private void treeViewExp_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			System.Drawing.Point pt		= new System.Drawing.Point(e.X, e.Y);
			pt								= treeViewExp.PointToClient( pt );
			TreeNodeExplorer pNode			= (TreeNodeExplorer)treeViewExp.GetNodeAt(pt);

			if( pNode != null  )
			{
				if( m_oDragSelectNode != pNode )
				{
					m_oDragSelectNode		= pNode;
					m_iDragCount			= 0;
					timerDragExpand.Enabled	= true;
				}
			}
			else
			{
				m_oDragSelectNode			= null;
				m_iDragCount				= 0;
				timerDragExpand.Enabled	= false;
			}
		}

		private void treeViewExp_DragLeave(object sender, System.EventArgs e)
		{
			m_oDragSelectNode				= null;
			m_iDragCount					= 0;
			timerDragExpand.Enabled			= false;
		}

		/// <summary>
		/// At the 250 ms interval, the node expands on the third tick, after about 750 ms on one
		/// node. The timer then stops, and it restarts only when DragOver sees a new node.
		/// </summary>
		private void timerDragExpand_Tick(object sender, System.EventArgs e)
		{
			m_iDragCount					++;

			switch( m_iDragCount )
			{
				case 3:
				{
					m_oDragSelectNode.Expand();
					timerDragExpand.Enabled = false;
					break;
				}
				default:
				{
					break;
				}
			}
		}

		/// <summary>
		/// Selecting the drop target first means the list and watcher already refer to that folder
		/// when listeners handle the drop.
		/// </summary>
		private void treeViewExp_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			System.Drawing.Point pt			= new System.Drawing.Point(e.X, e.Y);
			pt								= treeViewExp.PointToClient( pt );
			TreeNodeExplorer pNode			= (TreeNodeExplorer)treeViewExp.GetNodeAt(pt);

			if( pNode != null  )
			{
				treeViewExp.SelectedNode	= pNode;

				if( OnTreeViewDragDrop != null )
				{
					OnTreeViewDragDrop( sender, e );
				}
			}
		}

		private void treeViewExp_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( OnTreeViewDragEnter != null )
			{
				OnTreeViewDragEnter( sender, e );
			}
		}

		private void listViewExp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( OnListViewMouseDown != null )
			{
				OnListViewMouseDown( sender, e );
			}
		}

		private void listViewExp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( OnListViewMouseUp != null )
			{
				OnListViewMouseUp( sender, e );
			}
		}
		

		private void listViewExp_MouseLeave(object sender, System.EventArgs e)
		{
			if( OnListViewMouseLeave != null )
			{
				OnListViewMouseLeave( sender, e );
			}
		}

		
		/// <summary>
		/// Watcher events arrive on another thread, so BeginInvoke queues RefreshData on the UI
		/// thread without waiting. Each event queues its own refresh, so a burst of changes
		/// refreshes several times.
		/// </summary>
		private void OnFileSystemChanged(object sender, FileSystemEventArgs e)
		{
			try
			{
				VoidDelegate tempDelegate						= new VoidDelegate(RefreshData);
				treeViewExp.BeginInvoke( tempDelegate );
			}
			catch(Exception e2)
			{
				LogErr( CLASS_NAME+"OnFileSystemChanged", null, e2 );
			}
		}

		private void OnFileSystemRenamed(object sender, System.IO.RenamedEventArgs e)
		{
			try
			{
				VoidDelegate tempDelegate						= new VoidDelegate(RefreshData);
				treeViewExp.BeginInvoke( tempDelegate );
			}
			catch(Exception e2)
			{
				LogErr( CLASS_NAME+"OnFileSystemRenamed", null, e2 );
			}
		}
		
		/// <summary>
		/// Runs once, since it turns itself off first. Clearing the selection keeps the bound
		/// display name from overwriting the folder path put into the text box.
		/// </summary>
		private void timerAddressBarUpdate_Tick(object sender, System.EventArgs e)
		{
			timerAddressBarUpdate.Enabled		= false;
			AddressItem	oSelected				= (AddressItem)this.comboBoxAddress.SelectedItem;
			if( oSelected != null && oSelected.IsMyComputer )
			{
				comboBoxAddress.SelectedIndex	= -1;
				comboBoxAddress.SelectedItem	= null;
				comboBoxAddress.Text			= oSelected.FolderPath;
			}
		}

		private void listViewExp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}
	}
}
