/*
 * Wraps Shell32 folder items in Windows Forms tree nodes and list view items for an explorer-style
 * folder view. A TreeNodeExplorer starts with a "Loading..." placeholder child. On first use,
 * BrowseChildren swaps it for child nodes built from the shell folder's items and collects the
 * remaining items in FileList. The parameterless constructor builds the Desktop root and stores
 * shell display names in Iconinator's static strings, which InitFolderItem then compares to mark
 * network folders. ListViewItemExplorer copies a folder item's details and icon into a list row,
 * ListViewItemExplorerComparer orders such rows, and AddressItem presents a tree node with an
 * indent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Shell32 = Interop.Shell32;

namespace Mirilix.Utilities.Windows
{
    #region AddressItem
    /// <summary>
    /// Adapts a TreeNodeExplorer for an address list: paths and names are read from the node on
    /// each access, and only the indent and the computer flag are stored here.
    /// </summary>
    class AddressItem
    {
        private TreeNodeExplorer tne;
        private int indent;
        private bool isComputer;

        public AddressItem(TreeNodeExplorer pTne, int pIndent)
        {
            tne = pTne;
            indent = pIndent;
            isComputer = false;
        }

        public int Indent
        {
            set
            {
                indent = value;
            }
        }

        public bool IsMyComputer
        {
            get
            {
                return isComputer;
            }
            set
            {
                isComputer = value;
            }
        }

        public string TreePath
        {
            get
            {
                return tne.FullPath;
            }
        }

        public string FolderPath
        {
            get
            {
                return tne.FolderPath;
            }
        }
        
        /// <summary>
        /// Prefixes two spaces per indent level; an indent of 3 with the text "Docs" gives six
        /// spaces followed by "Docs".
        /// </summary>
        public string FormatedName
        {
            get
            {
                string ret = new string(' ', indent * 2);
                ret += tne.Text;
                return ret;
            }
        }

        public string Name
        {
            get
            {
                return tne.Text;
            }
        }

        public TreeNodeExplorer Node
        {
            get
            {
                return tne;
            }
        }

        /// <summary>
        /// Joins the node's tree path and its text with a vertical bar, so the text appears both as
        /// the last path segment and after the bar.
        /// </summary>
        public override string ToString()
        {
            return tne.FullPath + "|" + tne.Text;
        }
    }
    #endregion


    #region ListViewItemExplorer
    /// <summary>
    /// Summary description for ListViewItemExplorer.
    /// </summary>
    class ListViewItemExplorer : System.Windows.Forms.ListViewItem
    {
        /// <summary>
        /// The icon index is kept so that UpdateProperties can set ImageIndex from it; the item
        /// type is chosen in the constructor from IsFolder and IsFileSystem.
        /// </summary>
        private IconIndex _IconIndex;
        private Shell32.FolderItem _FolderItem;
        private ExplorerItemType _ItemType;
        private SpecialFolderEnum _SpecialFolder;

        /// <summary>
        /// Snapshots taken by UpdateProperties; they do not follow later changes to the shell item
        /// until UpdateProperties runs again.
        /// </summary>
        private string _FileName, _FileType;
        private int _FileSize;
        private DateTime _ModDate;
        private bool _IsDir;

        /// <summary>
        /// Adds three subitems after the name, in size, type and modify-date order, then snapshots
        /// the item's properties and icon. Folders outside the file system get three empty cells
        /// and type SPECIAL. File-system folders get an empty size cell and type FOLDER. Everything
        /// else is treated as FILE.
        /// </summary>
        public ListViewItemExplorer(Shell32.FolderItem pFolderItem, SpecialFolderEnum pSpecialFolder)
        {
            _FolderItem = pFolderItem;
            _SpecialFolder = pSpecialFolder;

            try
            {
                Text = pFolderItem.Name;

                if (pFolderItem.IsFolder && !pFolderItem.IsFileSystem)
                {
                    this.SubItems.Add("");
                    this.SubItems.Add("");
                    this.SubItems.Add("");
                    _ItemType = ExplorerItemType.SPECIAL;
                }
                else if (pFolderItem.IsFolder && pFolderItem.IsFileSystem)
                {
                    this.SubItems.Add("");
                    this.SubItems.Add(pFolderItem.Type);

                    // A modify date in the year 1899 is shown as an empty cell instead of a
                    // formatted date.
                    if (pFolderItem.ModifyDate.Year != 1899)
                    {
                        this.SubItems.Add(pFolderItem.ModifyDate.ToString("G"));
                    }
                    else
                    {
                        this.SubItems.Add("");
                    }

                    _ItemType = ExplorerItemType.FOLDER;
                }
                else
                {
                    string FileSize = "";
                    // Sizes are shown in whole kilobytes by integer division: 2560 bytes gives "2
                    // KB", and 1536000 gives "1,500 KB" with the culture's group separator. A size
                    // of exactly 1024 falls to the next branch.
                    if (pFolderItem.Size > 1024)
                    {
                        int FSKB = pFolderItem.Size / 1024;
                        FileSize = FSKB.ToString("#,###") + " KB";
                    }
                    else if (pFolderItem.Size > 0)
                    {
                        // Any size from 1 to 1024 bytes shows as "1 KB".
                        int FSKB = 1;
                        FileSize = FSKB.ToString("#,###") + " KB";
                    }
                    else
                    {
                        // The "#" placeholders print nothing for zero, so a zero size shows as "
                        // KB".
                        FileSize = (0).ToString("#,###") + " KB";
                    }
                    this.SubItems.Add(FileSize);

                    this.SubItems.Add(pFolderItem.Type);

                    if (pFolderItem.ModifyDate.Year != 1899)
                    {
                        this.SubItems.Add(pFolderItem.ModifyDate.ToString("G"));
                    }
                    else
                    {
                        this.SubItems.Add("");
                    }

                    _ItemType = ExplorerItemType.FILE;
                }

                UpdateProperties();
            }
            catch (Exception)
            {
                // On any exception, an unset name or type cache becomes an empty string, so the
                // comparer's FileName and FileType CompareTo calls do not run on null. The
                // subitems, item type and icon stay as they were when the exception was thrown.
                if (_FileName == null) _FileName = "";
                if (_FileType == null) _FileType = "";
            }
        }

        /// <summary>
        /// Reads the name from the shell item on each call, not from the cached FileName.
        /// </summary>
        public override string ToString()
        {
            return _FolderItem.Name;
        }

        public string FileName
        {
            get
            {
                return _FileName;
            }
        }

        public string FileType
        {
            get
            {
                return _FileType;
            }
        }

        public int FileSize
        {
            get
            {
                return _FileSize;
            }
        }

        public DateTime ModDate
        {
            get
            {
                return _ModDate;
            }
        }

        public bool IsDir
        {
            get
            {
                return _IsDir;
            }
        }

        public Shell32.FolderItem ShellFolderItem
        {
            get
            {
                return _FolderItem;
            }
        }

        internal ExplorerItemType ItemType
        {
            get
            {
                return _ItemType;
            }
        }
        public string Path
        {
            get
            {
                return this._FolderItem.Path;
            }
        }

        /// <summary>
        /// Refreshes the cached name, type, size, date and folder flag from the shell item. It then
        /// picks the icon from the special-folder context given to the constructor and shows the
        /// icon's small variant.
        /// </summary>
        internal void UpdateProperties()
        {
            _FileName = _FolderItem.Name;
            _FileType = _FolderItem.Type;
            _FileSize = _FolderItem.Size;
            _ModDate = _FolderItem.ModifyDate;
            _IsDir = _FolderItem.IsFolder;

            // Check for special icons first:
            switch (_SpecialFolder)
            {
                // Inside My Network Places only the Entire Network entry gets a fixed special
                // icon; other entries use the standard shell icon.
                case SpecialFolderEnum.MyNetwork: // My Network Places
                    if (_FolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
                    {
                        _IconIndex = Iconinator.Icons.LoadSpecialIcon(13);
                    }
                    else
                    {
                        _IconIndex = Iconinator.Icons.GetIconIndex(_FolderItem);
                    }
                    break;
                case SpecialFolderEnum.EntireNetwork: // Entire Network
                    if (_FolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
                    {
                        _IconIndex = Iconinator.Icons.LoadSpecialIcon(14);
                    }
                    else
                    {
                        _IconIndex = Iconinator.Icons.GetIconIndex(_FolderItem);
                    }
                    break;
                // In this context every entry gets the same special icon, whatever its name.
                case SpecialFolderEnum.MicrosofWindowsNetwork: // MicrosoftWindowsNetwork
                    _IconIndex = Iconinator.Icons.LoadSpecialIcon(18);
                    break;
                default:
                    _IconIndex = Iconinator.Icons.GetIconIndex(_FolderItem);
                    break;

            }

            ImageIndex = _IconIndex.SmallIcon;
          
        }
     
    }

    #endregion

    #region ListViewItemComparer
    /// <summary>
    /// Summary description for ListViewItemComparer.
    /// </summary>
    class ListViewItemExplorerComparer : IComparer
    {
        /// <summary>
        /// Column 1 sorts by size, 2 by type and 3 by date; any other value sorts by name only.
        /// </summary>
        int col;
        /// <summary>
        /// When set, the whole result is negated, which also puts folders after files and swaps the
        /// ordering of nulls.
        /// </summary>
        bool inverted;

        public ListViewItemExplorerComparer(bool inverted)
        {
            col = 0;
            this.inverted = inverted;
        }

        public ListViewItemExplorerComparer(int column, bool inverted)
        {
            col = column;
            this.inverted = inverted;
        }

        /// <summary>
        /// Unless inverted, folders come before files. Within each group the chosen column decides,
        /// and ties fall back to a culture-sensitive comparison of FileName. Example for column 1:
        /// a 10-byte file against a 20-byte file gives -1, and two 5-byte files are ordered by
        /// name.
        /// </summary>
        public int Compare(object x, object y)
        {
            int returnVal = 0;

            // A null x sorts first even when y is also null, so two nulls compare as -1 rather
            // than 0.
            if (x == null)
            {
                return -1;
            }
            else if (y == null)
            {
                return 1;
            }

            // The casts throw InvalidCastException for any other item type, so the list must hold
            // only ListViewItemExplorer items while this comparer is in use.
            ListViewItemExplorer itemX = (ListViewItemExplorer)x;
            ListViewItemExplorer itemY = (ListViewItemExplorer)y;

            if (itemX.IsDir && !itemY.IsDir)
            {
                returnVal = -1;
            }
            else if (!itemX.IsDir && itemY.IsDir)
            {
                returnVal = 1;
            }

            if (returnVal == 0)
            {
                switch (col)
                {
                    case 1:
                        if (itemX.FileSize < itemY.FileSize)
                        {
                            returnVal = -1;
                        }
                        else if (itemX.FileSize > itemY.FileSize)
                        {
                            returnVal = 1;
                        }
                        break;
                    case 2:
                        returnVal = returnVal = itemX.FileType.CompareTo(itemY.FileType);
                        break;
                    case 3:
                        if (itemX.ModDate < itemY.ModDate)
                        {
                            returnVal = -1;
                        }
                        else if (itemX.ModDate > itemY.ModDate)
                        {
                            returnVal = 1;
                        }
                        break;
                }
            }

            // by default sort by FileName
            if (returnVal == 0)
            {
                returnVal = itemX.FileName.CompareTo(itemY.FileName);
            }

            if (inverted)
                return returnVal * -1;
            else
                return returnVal;
        }

    }

    #endregion


    #region TreeNodeExplorer

    /// <summary>
    /// A tree node for one shell folder whose children are built lazily. The placeholder child
    /// gives the node an expand glyph. BrowseChildren fills in the real children on its first call,
    /// and ResetNode restores the placeholder to force a new enumeration.
    /// </summary>
    class TreeNodeExplorer : System.Windows.Forms.TreeNode
    {
        IconIndex _IconIndex;
        Shell32.FolderItem _FolderItem;
        /// <summary>
        /// Items of this folder that BrowseChildren did not turn into child nodes. ResetNode and
        /// InitFolderItem replace it with a new list, so a reference taken from FileList earlier
        /// stops tracking this node.
        /// </summary>
        ArrayList _FileList;
        /// <summary>
        /// Set by InitFolderItem from the folder's display name; BrowseChildren uses it to choose
        /// special icons for children.
        /// </summary>
        SpecialFolderEnum _SpecialFolder;

        public TreeNodeExplorer(Shell32.FolderItem pFolderItem)
            : base(pFolderItem.Name)
        {
            InitFolderItem(pFolderItem);
            _IconIndex = Iconinator.Icons.GetIconIndex(pFolderItem);
            this.ImageIndex = _IconIndex.SmallIcon;
            this.SelectedImageIndex = _IconIndex.OpenSmallIcon;
            // The placeholder text must match the check in BrowseChildren exactly, or the folder
            // is never enumerated.
            this.Nodes.Add("Loading...");
        }

        /// <summary>
        /// Same as the single-argument constructor, except that the icon comes from LoadSpecialIcon
        /// with the given id instead of the item's shell icon.
        /// </summary>
        public TreeNodeExplorer(Shell32.FolderItem pFolderItem, int pID)
            : base(pFolderItem.Name)
        {
            InitFolderItem(pFolderItem);
            _IconIndex = Iconinator.Icons.LoadSpecialIcon(pID);
            this.ImageIndex = _IconIndex.SmallIcon;
            this.SelectedImageIndex = _IconIndex.OpenSmallIcon;
            this.Nodes.Add("Loading...");
        }

        /// <summary>
        /// Builds the Desktop root. Unlike the other constructors it adds no placeholder and
        /// enumerates the desktop at once, so its own BrowseChildren calls do nothing.
        /// </summary>
        public TreeNodeExplorer()
            : base(Iconinator.STR_DESKTOP)
        {
            _IconIndex = Iconinator.Icons.LoadSpecialIcon(34);
            this.ImageIndex = _IconIndex.SmallIcon;
            this.SelectedImageIndex = _IconIndex.OpenSmallIcon;

            Shell32.Shell shell = new Shell32.Shell();
            Shell32.Folder pFolder = shell.NameSpace(Shell32.ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);
            // The Desktop's own FolderItem is found by scanning the items of the desktop
            // directory's parent for a name equal to the folder title; if none matches,
            // _FolderItem stays null.
            Shell32.FolderItems items = pFolder.ParentFolder.Items();
            foreach (Shell32.FolderItem item in items)
            {
                if (item.Name == pFolder.Title)
                {
                    InitFolderItem(item);
                    break;
                }
            }

            // Failure to resolve the network neighborhood folder is ignored and leaves STR_NETHOOD
            // unchanged.
            try
            {
                pFolder = shell.NameSpace(Shell32.ShellSpecialFolderConstants.ssfNETHOOD);
                Iconinator.STR_NETHOOD = pFolder.Title;
            }
            catch (Exception)
            {
            }

            Shell32.FolderItems desktopItems = GetDesktopItems();
            foreach (Shell32.FolderItem item in desktopItems)
            {
                if (item.IsFolder)
                {
                    // The display names are stored before the child node is created, so
                    // InitFolderItem and the My Computer check below compare against this item's
                    // own name.
                    switch (item.Path)
                    {
                        case "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}":
                            // My Computer
                            Iconinator.STR_MY_COMPUTER = item.Name;
                            break;
                        case "::{208D2C60-3AEA-1069-A2D7-08002B30309D}":
                            // My Network Places
                            Iconinator.STR_MY_NETWORK = item.Name;
                            break;
                    }

                    TreeNodeExplorer tne = null;
                    // Find My Documents
                    if (System.IO.Path.GetFileName(item.Path) == Iconinator.STR_MY_DOCUMENTS)
                    {
                        int iconID = 20;
                        Version osVersion = Environment.OSVersion.Version;
                        // Version 5.0 keeps icon 20; version 5.1 and any later version, such as
                        // 6.1, use 126.
                        if (osVersion.Major > 5 || (osVersion.Major == 5 && osVersion.Minor > 0))
                        {
                            // This is supported in the newer versions of Windows other than Windows NT
                            iconID = 126;
                        }
                        tne = new TreeNodeExplorer(item, iconID);
                        // My Documents is inserted at index 0 while other folders are appended, so
                        // it ends up first.
                        this.Nodes.Insert(0, tne);
                    }
                    else if (item.Name == Iconinator.STR_MY_COMPUTER)
                    {
                        tne = new TreeNodeExplorer(item);
                        this.Nodes.Add(tne);
                        // My Computer is enumerated at once, with file-system folders only, and
                        // expanded, so its children show without the user expanding it.
                        tne.BrowseChildren(true);
                        tne.Expand();
                    }
                    else
                    {
                        tne = new TreeNodeExplorer(item);
                        this.Nodes.Add(tne);
                    }
                }
                else
                {
                    // _FileList is set by InitFolderItem, or created here if the Desktop was
                    // not matched above.
                    if (_FileList == null)
                        _FileList = new ArrayList();
                    _FileList.Add(item);
                }
            }
        }

        /// <summary>
        /// Stores the item, starts an empty file list and classifies the folder by comparing its
        /// display name with STR_MY_NETWORK, STR_ENTIRE_NETWORK and STR_MICROSOFT_WIN_NET, in that
        /// order; an unmatched name stays Normal.
        /// </summary>
        void InitFolderItem(Shell32.FolderItem pFolderItem)
        {
            _FolderItem = pFolderItem;
            _FileList = new ArrayList();
            _SpecialFolder = SpecialFolderEnum.Normal;

            if (_FolderItem.Name == Iconinator.STR_MY_NETWORK)
            {
                _SpecialFolder = SpecialFolderEnum.MyNetwork;
            }
            else if (_FolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
            {
                _SpecialFolder = SpecialFolderEnum.EntireNetwork;
            }
            else if (_FolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
            {
                _SpecialFolder = SpecialFolderEnum.MicrosofWindowsNetwork;
            }
        }

        #region Methods

        /// <summary>
        /// Returns the node to its unbrowsed state: one placeholder child, collapsed, with a new
        /// empty file list. The next BrowseChildren call then enumerates the shell folder again.
        /// </summary>
        public void ResetNode()
        {
            Nodes.Clear();
            Nodes.Add("Loading...");
            Collapse();
            _FileList = new ArrayList();
        }

        /// <summary>
        /// The Collapse in ResetNode would lose the expanded state, so that state is read first and
        /// restored after the new enumeration.
        /// </summary>
        public void RefreshNode()
        {
            bool expanded = IsExpanded;
            ResetNode();
            BrowseChildren();
            if (expanded)
            {
                Expand();
            }
        }

        /// <summary>
        /// Enumerates children if needed, then returns the first child whose text equals pName,
        /// ignoring case through ToLower, or null; a null pName throws.
        /// </summary>
        public TreeNodeExplorer GetChildByName(string pName)
        {
            this.BrowseChildren();
            pName = pName.ToLower();
            foreach (TreeNodeExplorer tne in Nodes)
            {
                if (tne.Text.ToLower() == pName)
                {
                    return tne;
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetChildByName, but compares FolderPath exactly and with case counted.
        /// </summary>
        public TreeNodeExplorer GetChildByPath(string pPath)
        {
            this.BrowseChildren();
            foreach (TreeNodeExplorer tne in Nodes)
            {
                if (tne.FolderPath == pPath)
                {
                    return tne;
                }
            }
            return null;
        }

        public void BrowseChildren()
        {
            BrowseChildren(false);
        }

        /// <summary>
        /// Runs only while the single placeholder child is present, so repeated calls do nothing
        /// until ResetNode. Items that are folders and not browsable become child nodes, with a
        /// special icon when this folder is a network folder; all other items go to FileList. With
        /// pFileSystemOnly, folders outside the file system are dropped and are not added to
        /// FileList either.
        /// </summary>
        public void BrowseChildren(bool pFileSystemOnly)
        {
            if (Nodes.Count == 1 && Nodes[0].Text == "Loading...")
            {
                // Clearing both lists before enumeration removes the placeholder, so a folder with
                // no qualifying subfolders ends with no child nodes and no expand glyph.
                _FileList.Clear();
                Nodes.Clear();
                Shell32.Folder pFolder;
                pFolder = (Shell32.Folder)_FolderItem.GetFolder;
                TreeNodeExplorer tne = null;

                foreach (Shell32.FolderItem Item in pFolder.Items())
                {
                    tne = null;

                    if (Item.IsFolder && !Item.IsBrowsable) // if it is a real folder
                    {
                        if (pFileSystemOnly && !Item.IsFileSystem)
                        {
                            // do nothing
                        }
                        else
                        {
                            // Inside My Network only the Entire Network child gets a special icon,
                            // and inside Entire Network only the Microsoft Windows Network child
                            // does; every child of a Microsoft Windows Network folder gets one.
                            switch (_SpecialFolder)
                            {
                                case SpecialFolderEnum.MyNetwork: // My Network Places
                                    if (Item.Name == Iconinator.STR_ENTIRE_NETWORK)
                                    {
                                        // Entire Network
                                        tne = new TreeNodeExplorer(Item, 13);
                                    }
                                    break;
                                case SpecialFolderEnum.EntireNetwork: // Entire Network
                                    if (Item.Name == Iconinator.STR_MICROSOFT_WIN_NET)
                                    {
                                        // MicrosoftWindowsNetwork
                                        tne = new TreeNodeExplorer(Item, 14);
                                    }
                                    break;
                                case SpecialFolderEnum.MicrosofWindowsNetwork: // MicrosoftWindowsNetwork
                                    tne = new TreeNodeExplorer(Item, 18);
                                    break;
                            }

                            // Any child not given a special icon above uses the standard shell
                            // icon.
                            if (tne == null)
                            {
                                tne = new TreeNodeExplorer(Item);
                            }
                            Nodes.Add(tne);
                        }
                    }
                    else
                    {
                        // this is a file
                        _FileList.Add(Item);
                    }
                }
            }

        }
        #endregion

        #region Properties
        public string FolderPath
        {
            get
            {
                return _FolderItem.Path;
            }
        }

        private Shell32.Folder GetFolder
        {
            get
            {
                return (Shell32.Folder)_FolderItem.GetFolder;
            }
        }

        public Shell32.FolderItem ShellFolderItem
        {
            get
            {
                return _FolderItem;
            }
        }

        public SpecialFolderEnum ESpecialFolder
        {
            get
            {
                return _SpecialFolder;
            }
        }

        private Shell32.FolderItems Items
        {
            get
            {
                Shell32.Folder pFolder;
                pFolder = (Shell32.Folder)_FolderItem.GetFolder;

                return pFolder.Items();
            }
        }

        /// <summary>
        /// Reads the desktop namespace rather than the desktop directory; the root constructor
        /// matches My Computer and My Network Places among these items by their paths.
        /// </summary>
        private Shell32.FolderItems GetDesktopItems()
        {
            Shell32.Shell shell = new Shell32.Shell();
            Shell32.Folder pFolder = shell.NameSpace(Shell32.ShellSpecialFolderConstants.ssfDESKTOP);
            Shell32.FolderItems items = pFolder.Items();
            return items;
        }
        /// <summary>
        /// Returns the live list, not a copy, so callers see later BrowseChildren additions until
        /// ResetNode swaps in a new list.
        /// </summary>
        public ArrayList FileList
        {
            get
            {
                return _FileList;
            }
        }
        #endregion
    }

    #endregion

}
