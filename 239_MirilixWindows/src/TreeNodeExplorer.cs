/*
 * Builds a Windows Forms tree of Shell32 namespace folders whose children load on demand. Each
 * node wraps a FolderItem, takes its icons from Iconinator, and starts with one placeholder child.
 * BrowseChildren swaps that placeholder for real child nodes and puts the remaining items in
 * FileList. The parameterless constructor builds the desktop root and fills in Iconinator's
 * display-name strings before its child nodes compare against them.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using Shell32;

namespace Mirilix.Windows
{
	#region Class TreeNodeExplorer
	/// <summary>
	/// A Node that facilitates the use of the folder-class.
	/// Browses its children on demand.
	/// </summary>
	internal class TreeNodeExplorer : TreeNode
	{

		/// <summary>
		/// Text of the placeholder child; a node whose only child has this text has not been
		/// browsed yet.
		/// </summary>
		const string DUMMY_KEY = "DUMMY:";
		#region Member variables
		private IconIndex m_oIconIndex;
		private FolderItem m_oFolderItem = null;
		private ArrayList m_oFileList = new ArrayList();		
		/// <summary>
		/// Set by Initialize from the display name; BrowseChildren uses it to pick special icons
		/// for children.
		/// </summary>
		private SpecialFolderEnum m_eSpecialFolder;
		#endregion

		#region Constructor
		public TreeNodeExplorer(FolderItem pFolderItem)
			: base(pFolderItem.Name)
		{
			Initialize(pFolderItem);

			m_oIconIndex = Iconinator.Icons.GetIconIndex(pFolderItem);
			this.ImageIndex = m_oIconIndex.SmallIcon;
			this.SelectedImageIndex = m_oIconIndex.OpenSmallIcon;

			// The placeholder makes the tree show an expand button before the folder is read.
			this.Nodes.Add(DUMMY_KEY);
		}

		public TreeNodeExplorer(FolderItem pFolderItem, int pID)
			: base(pFolderItem.Name)
		{
			Initialize(pFolderItem);

			m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(pID);
			this.ImageIndex = m_oIconIndex.SmallIcon;
			this.SelectedImageIndex = m_oIconIndex.OpenSmallIcon;

			this.Nodes.Add(DUMMY_KEY);
		}
		/// <summary>
		/// Desktop root; its children are built here rather than lazily, so no placeholder is
		/// added.
		/// </summary>
		public TreeNodeExplorer()
			: base(Iconinator.STR_DESKTOP)
		{
			m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(34);
			this.ImageIndex = m_oIconIndex.SmallIcon;
			this.SelectedImageIndex = m_oIconIndex.OpenSmallIcon;

			Shell shell = new Shell32.ShellClass();
			// Get the Desktop namespace (folder)
			Folder folder = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);
			// Matches the desktop directory's title among its parent's items to get the root's own
			// FolderItem.
			foreach (FolderItem item in folder.ParentFolder.Items())
			{
				if (item.Name == folder.Title)
				{
					Initialize(item);
					break;
				}
			}

			try
			{
				// Any failure here leaves STR_NETHOOD unchanged.
				folder = shell.NameSpace(ShellSpecialFolderConstants.ssfNETHOOD);
				Iconinator.STR_NETHOOD = folder.Title;
			}
			catch (Exception) { }

			FolderItems items = this.ShellDesktopFolderItems;

			foreach (FolderItem item in items)
			{
				if (item.IsFolder)
				{
					// Records these names before the comparisons below and before child
					// constructors call Initialize, which compares against STR_MY_NETWORK.
					switch (item.Path)
					{
						case "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}":
							Iconinator.STR_MY_COMPUTER = item.Name;
							break;
						case "::{208D2C60-3AEA-1069-A2D7-08002B30309D}":
							Iconinator.STR_MY_NETWORK = item.Name;
							break;
					}

					TreeNodeExplorer newNode = null;
					if (System.IO.Path.GetFileName(item.Path) == Iconinator.STR_MY_DOCUMENTS)
					{
						// Documents and Settings, "My Documents"
						int id = 20;

						System.Version os = System.Environment.OSVersion.Version;
						// Picks the icon id by OS version: 5.0 keeps 20, 5.1 gives 126.
						if (os.Major >= 5 && os.Minor > 0)
							id = 126;

						newNode = new TreeNodeExplorer(item, id);
						// Inserted at index 0 so it precedes the other desktop folders.
						this.Nodes.Insert(0, newNode);
					}
					else if (item.Name == Iconinator.STR_MY_COMPUTER)
					{
						newNode = new TreeNodeExplorer(item);
						this.Nodes.Add(newNode);
						// My Computer is browsed at once with file-system items only and shown
						// expanded.
						newNode.BrowseChildren(true);
						newNode.Expand();
					}
					else
					{
						newNode = new TreeNodeExplorer(item);
						this.Nodes.Add(newNode);
					}
				}
				else
					m_oFileList.Add(item);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Names matching none of Iconinator's network names leave the node Normal.
		/// </summary>
		private void Initialize(Shell32.FolderItem pFolderItem)
		{
			m_oFolderItem = pFolderItem;
			m_oFileList = new ArrayList();
			m_eSpecialFolder = SpecialFolderEnum.Normal;			

			if (m_oFolderItem.Name == Iconinator.STR_MY_NETWORK)
			{
				m_eSpecialFolder = SpecialFolderEnum.MyNetwork;
				return;
			}
			else if (m_oFolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
			{
				m_eSpecialFolder = SpecialFolderEnum.EntireNetwork;
				return;
			}
			else if (m_oFolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
			{
				m_eSpecialFolder = SpecialFolderEnum.MicrosofWindowsNetwork;
			}
		}

		/// <summary>
		/// Resets the node and empties its children.
		/// </summary>
		public void ResetNode()
		{
			// Restores the unbrowsed state so the next BrowseChildren reads the folder again.
			this.Nodes.Clear();
			this.Nodes.Add(DUMMY_KEY);
			this.Collapse();
			m_oFileList = new ArrayList();
		}

		public void RefreshNode()
		{
			// ResetNode collapses the node, so the expansion state is saved first.
			bool _Expanded = IsExpanded;

			this.ResetNode();
			this.BrowseChildren();

			if (_Expanded)
				this.Expand();
		}

		public TreeNodeExplorer GetChildByName(string pName)
		{
			// Browses first so there are real children to search; the match ignores case and
			// returns the first hit, or null.
			this.BrowseChildren();
			pName = pName.ToLower();

			foreach (TreeNodeExplorer node in this.Nodes)
			{
				if (node.Text.ToLower() == pName)
					return node;
			}
			return null;
		}
		public TreeNodeExplorer GetChildByPath(string pPath)
		{
			this.BrowseChildren();

			foreach (TreeNodeExplorer node in this.Nodes)
			{
				// Exact, case-sensitive path match.
				if (node.FolderPath == pPath)
					return node;
			}
			return null;
		}
		public void BrowseChildren()
		{
			BrowseChildren(false);
		}

		public void BrowseChildren(bool pFileSystemOnly)
		{
			// Runs only while the placeholder is the sole child, so later calls do nothing until
			// ResetNode.
			if (this.Nodes.Count == 1 && this.Nodes[0].Text == DUMMY_KEY)
			{
				m_oFileList.Clear();
				this.Nodes.Clear();

				Folder folder = (Folder)this.m_oFolderItem.GetFolder;

				TreeNodeExplorer node = null;
				foreach (FolderItem item in folder.Items())
				{
					node = null;

					if (item.IsFolder && !item.IsBrowsable)
					{
						// With pFileSystemOnly set, items that are not file-system objects are
						// dropped from both the children and FileList.
						if (!pFileSystemOnly || item.IsFileSystem)
						{
							// Network nodes give fixed icons to their children, chaining MyNetwork
							// to EntireNetwork to the Windows-network entries; other items use the
							// shell icon.
							switch (m_eSpecialFolder)
							{
								case SpecialFolderEnum.MyNetwork:
									if (item.Name == Iconinator.STR_ENTIRE_NETWORK)
									{
										node = new TreeNodeExplorer(item, 13);
									}
									break;
								case SpecialFolderEnum.EntireNetwork:
									if (item.Name == Iconinator.STR_MICROSOFT_WIN_NET)
									{
										node = new TreeNodeExplorer(item, 14);
									}
									break;
								case SpecialFolderEnum.MicrosofWindowsNetwork:
									node = new TreeNodeExplorer(item, 18);
									break;
							}

							if (node == null)
								node = new TreeNodeExplorer(item);

							this.Nodes.Add(node);
						}
					}
					else
						m_oFileList.Add(item);
				}
			}
		}

		#endregion

		#region Properties
		public string FolderPath
		{
			get { return m_oFolderItem.Path; }
		}

		private Folder ShellFolder
		{
			get { return (Folder)this.m_oFolderItem.GetFolder; }
		}
		public FolderItem ShellFolderItem
		{
			get { return m_oFolderItem; }
		}
		public SpecialFolderEnum ESpecialFolder
		{
			get { return m_eSpecialFolder; }
		}
		private FolderItems ShellFolderItems
		{
			get { return this.ShellFolder.Items(); }
		}
		private FolderItems ShellDesktopFolderItems
		{
			get
			{
				Shell shell = new Shell32.ShellClass();
				// Get the Desktop namespace (folder)
				Folder folder = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOP);

				FolderItems _Items = folder.Items();
				return _Items;
			}
		}
		public ArrayList FileList
		{
			// The list is replaced on reset, so an old reference misses later browses.
			get { return m_oFileList; }
		}
		#endregion
	}
	#endregion
}
