using System;
using System.Collections;
using System.Windows.Forms;
using Interop.Shell32;
using Mirilix.Utilities.Windows;
using Shell32 = Interop.Shell32;

namespace Mirilix.Windows
{
	/// <summary>
	/// Tree node that represents a shell folder, with special folder support.
	/// </summary>
	internal class TreeNodeExplorer : TreeNode
	{
		#region Member Variables
		private const string DUMMY_KEY		= "DUMMY:";	// Represents a fake subnode

		private IconIndex		m_oIconIndex;		// The node's icon.
		private FolderItem		m_oFolderItem;		// The node's represented FolderItem node.
		private ArrayList		m_oFileList;		// List of files and folders in this node.
		private SpecialFolderEnum m_eSpecialFolder;	// Whether this folder is a special folder.
		#endregion
		
		#region Construction

		/// <summary>
		/// Used so that CTreeNodeExplorer can be used with the Framework handlers
		/// without being referenced as TreeNode.
		/// </summary>
		public TreeNodeExplorer(FolderItem pFolderItem) : base(pFolderItem.Name)
		{
			// Initialize must run before the icon lookup, because it creates the file list and
			// sets the special-folder kind from the name.
			Initialize(pFolderItem);

			// Get the icon
			m_oIconIndex = Iconinator.Icons.GetIconIndex(pFolderItem);

			ImageIndex			= m_oIconIndex.SmallIcon;
			SelectedImageIndex	= m_oIconIndex.OpenSmallIcon;

			// Create DUMMY_KEY node to show the plus mark.
			Nodes.Add(DUMMY_KEY);
		}

		/// <summary>
		/// Used so that CTreeNodeExplorer can be used with the Framework handlers
		/// without being referenced as TreeNode.
		/// </summary>
		public TreeNodeExplorer(FolderItem pFolderItem, int pID) : base(pFolderItem.Name)
		{
			Initialize(pFolderItem);

			// Get the icon
			m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(pID);

			ImageIndex			= m_oIconIndex.SmallIcon;
			SelectedImageIndex	= m_oIconIndex.OpenSmallIcon;

			// Create DUMMY_KEY node to show the plus mark.
			Nodes.Add(DUMMY_KEY);
		}

		/// <summary>
		/// Creates a TreeView with all root objects in it.
		/// </summary>
		public TreeNodeExplorer() : base(Iconinator.STR_DESKTOP)
		{
			// Get the icon
			m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(34);

			ImageIndex			= m_oIconIndex.SmallIcon;
			SelectedImageIndex	= m_oIconIndex.OpenSmallIcon;

			// Find the desktop folder item in its parent folder.
			Shell32.Shell oShell = new Shell32.ShellClass();
			Folder oFolder = oShell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);
			FolderItems oRootItems = oFolder.ParentFolder.Items();
			foreach(FolderItem pFolderItem in oRootItems)
			{
				// Desktop is matched by display name among its parent's items, so if no name
				// matches, Initialize never runs and m_oFolderItem stays null.
				if(pFolderItem.Name == oFolder.Title)
				{
					Initialize(pFolderItem);
					break;
				}
			}

			// Network places may not resolve on every machine; on failure STR_NETHOOD keeps its
			// previous value.
			try
			{
				oFolder = oShell.NameSpace(ShellSpecialFolderConstants.ssfNETHOOD);
				Iconinator.STR_NETHOOD = oFolder.Title;
			}
			catch(Exception) {}

			// enumerate the elements and add to the tree
			FolderItems items;
			items = ShellDesktopFolderItems;
			foreach(FolderItem pFolderItem in items)
			{
				if(pFolderItem.IsFolder)
				{
					// Check if these are special folders.
					switch (pFolderItem.Path)
					{
						// Records the localized display names of My Computer and My Network, which
						// are later compared by name in Initialize and below.
						case "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}":
							Iconinator.STR_MY_COMPUTER = pFolderItem.Name;
							break;
						case "::{208D2C60-3AEA-1069-A2D7-08002B30309D}":
							Iconinator.STR_MY_NETWORK = pFolderItem.Name;
							break;
					}
					TreeNodeExplorer tn = null;
					if(System.IO.Path.GetFileName(pFolderItem.Path) == Iconinator.STR_MY_DOCUMENTS)
					{
						// Use the My Documents icon: index 20 by default,
						// index 126 from Windows version 5.1 on.
						int iIcon = 20;
						System.Version oVersion = System.Environment.OSVersion.Version;
						// Example: version 5.0 keeps 20, while 5.1 and 5.2 switch to 126. A
						// release such as 6.0 also keeps 20, because its minor part is 0.
						if(oVersion.Major >= 5 && oVersion.Minor > 0)
							iIcon = 126;
						tn = new TreeNodeExplorer(pFolderItem, iIcon);
						// My Documents is always placed first under Desktop.
						Nodes.Insert(0, tn);
					}
					else if(pFolderItem.Name == Iconinator.STR_MY_COMPUTER)
					{
						// Load and expand My Computer.
						tn = new TreeNodeExplorer(pFolderItem);
						Nodes.Add(tn);
						// My Computer is loaded straight away with file-system children only, then
						// expanded so drives show at startup.
						tn.BrowseChildren(true);
						tn.Expand();
					}
					else
					{
						tn = new TreeNodeExplorer(pFolderItem);
						Nodes.Add(tn);
					}
				}
				else
				{
					// Non-folder desktop items go to the file list, which is created here if the
					// desktop item was not found above.
					if(m_oFileList == null)
						m_oFileList = new ArrayList();
					m_oFileList.Add(pFolderItem);
				}
			}
		}
		private void Initialize(FolderItem pFolderItem)
		{
			m_oFolderItem	= pFolderItem;
			m_oFileList		= new ArrayList();
			m_eSpecialFolder = SpecialFolderEnum.Normal;

			if(m_oFolderItem.Name == Iconinator.STR_MY_NETWORK)
			{
				m_eSpecialFolder = SpecialFolderEnum.MyNetwork;
			}
			else if (m_oFolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
			{
				m_eSpecialFolder = SpecialFolderEnum.EntireNetwork;
			}
			else if (m_oFolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
			{
				m_eSpecialFolder = SpecialFolderEnum.MicrosofWindowsNetwork;
			}
		}
		/// <summary>
		/// Returns the node to its unloaded state, so the next BrowseChildren call enumerates the
		/// shell folder again.
		/// </summary>
		public void ResetNode()
		{
			Nodes.Clear();
			Nodes.Add(DUMMY_KEY);
			Collapse();
			m_oFileList = new ArrayList();
		}

		/// Reloads the node's children and keeps it expanded if it was.
		public void RefreshNode()
		{
			// Captured before ResetNode, because ResetNode collapses the node.
			bool bExpanded = IsExpanded;
			ResetNode();
			BrowseChildren();
			if (bExpanded)
				Expand();
		}
		
		#endregion

		#region Utilities
		public TreeNodeExplorer GetChildByName(String pName)
		{
			// Children are loaded first, so lookups work on nodes that were never expanded.
			// Comparison ignores case.
			BrowseChildren();
			pName = pName.ToLower();
			foreach (TreeNodeExplorer folder in Nodes)
			{
				if (folder.Text.ToLower() == pName)
					return folder;
			}
			return null;
		}
		public TreeNodeExplorer GetChildByPath(String pPath)
		{
			BrowseChildren();
			foreach (TreeNodeExplorer folder in Nodes)
			{
				// Exact, case-sensitive comparison of shell paths.
				if (folder.FolderPath == pPath)
					return folder;
			}
			return null;
		}
		public void BrowseChildren()
		{
			BrowseChildren(false);
		}
		public void BrowseChildren(bool pFileSystemOnly)
		{
			// Enumerates only while the placeholder is the sole child, so repeat calls never
			// duplicate nodes. A folder with no subfolders ends with no children and no expand
			// mark.
			if (Nodes.Count == 1 && Nodes[0].Text == DUMMY_KEY)
			{
				m_oFileList.Clear();
				this.Nodes.Clear();
				Folder folder = (Folder)m_oFolderItem.GetFolder;
				
				// Add folders as child nodes; other items go to the file list.
				TreeNodeExplorer tn = null;
				foreach (FolderItem childfolder in folder.Items())
				{
					tn = null;
					// Only folders that are not browsable become nodes; everything else, including
					// browsable folders, goes to the file list.
					if (childfolder.IsFolder && !childfolder.IsBrowsable)
					{
						// When pFileSystemOnly is set, virtual folders are dropped entirely and
						// are not added to the file list either.
						if (!pFileSystemOnly || childfolder.IsFileSystem)
						{
							switch(m_eSpecialFolder)
							{
								case SpecialFolderEnum.MyNetwork:
									if(childfolder.Name == Iconinator.STR_ENTIRE_NETWORK)
										tn = new TreeNodeExplorer(childfolder, 13);
									break;
								case SpecialFolderEnum.EntireNetwork:
									if(childfolder.Name == Iconinator.STR_MICROSOFT_WIN_NET)
										tn = new TreeNodeExplorer(childfolder, 14);
									break;
								case SpecialFolderEnum.MicrosofWindowsNetwork:
									tn = new TreeNodeExplorer(childfolder, 18);
									break;
							}
							// Any child that did not get a special icon above gets the icon the
							// shell reports for it.
							if (tn == null)
								tn = new TreeNodeExplorer(childfolder);
							Nodes.Add(tn);
						}
					}
					else
					{
						m_oFileList.Add(childfolder);
					}
				}
			}
		}
		#endregion

		#region Properties
		public string FolderPath
		{
			get{return m_oFolderItem.Path;}
		}
		private Shell32.Folder ShellFolder
		{
			get
			{
				return (Folder) m_oFolderItem.GetFolder;
			}
		}
		public Shell32.FolderItem ShellFolderItem
		{
			get{return m_oFolderItem;}
		}
		public SpecialFolderEnum ESpecialFolder
		{
			get{return m_eSpecialFolder;}
		}
		private FolderItems ShellFolderItems
		{
			get
			{
				return ((Folder)m_oFolderItem.GetFolder).Items();
			}
		}
		private FolderItems ShellDesktopFolderItems
		{
			get
			{
				Shell32.Shell oShell = new Shell32.ShellClass();
				Folder desktopFolder = oShell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOP);
				FolderItems rootItems	= desktopFolder.Items(); // paths at the most root level
				return rootItems;
			}
		}
		public ArrayList FileList
		{
			get
			{
				return m_oFileList;
			}
		}
		#endregion
	}
}
