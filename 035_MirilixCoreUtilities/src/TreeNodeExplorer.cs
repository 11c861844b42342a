/*
 * Builds a Windows Forms tree of the shell namespace from the Shell32 COM objects, loading each
 * folder's children only when asked. Each folder node starts with a single placeholder child so
 * the tree draws it as expandable. BrowseChildren swaps that placeholder for real child nodes,
 * putting folder entries into subnodes and other entries into a file list. The parameterless
 * constructor builds the desktop root and records special-folder display names in Iconinator's
 * static strings. Initialize then uses those names to mark network nodes, whose children get fixed
 * icons.
 */
namespace Mirilix.Core.Utilities
{
    using global::Interop.Shell32;
    using System;
    using System.Collections;
    using System.Windows.Forms;

    internal class TreeNodeExplorer : TreeNode
    {
        /// <summary>
        /// Text of the placeholder child; a node whose only child has this text has not been
        /// browsed yet.
        /// </summary>
        private const string DUMMY_KEY = "DUMMY:";
        /// <summary>
        /// Holds the shell items under this node that did not become child nodes; filled by
        /// BrowseChildren and emptied again on reset.
        /// </summary>
        private ArrayList m_oFileList = new ArrayList();
        private FolderItem m_oFolderItem;
        private IconIndex m_oIconIndex;
        private SpecialFolderEnum m_eSpecialFolder;

        public TreeNodeExplorer(FolderItem pFolderItem) : base(pFolderItem.Name)
        {
            this.Initialize(pFolderItem);
            this.m_oIconIndex = Iconinator.Icons.GetIconIndex(pFolderItem);
            base.ImageIndex = this.m_oIconIndex.SmallIcon;
            base.SelectedImageIndex = this.m_oIconIndex.OpenSmallIcon;
            base.Nodes.Add("DUMMY:");
        }

        /// <summary>
        /// Same as the first constructor, except the icon comes from LoadSpecialIcon with the given
        /// ID instead of from the item itself.
        /// </summary>
        public TreeNodeExplorer(FolderItem pFolderItem, int pID) : base(pFolderItem.Name)
        {
            this.Initialize(pFolderItem);
            this.m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(pID);
            base.ImageIndex = this.m_oIconIndex.SmallIcon;
            base.SelectedImageIndex = this.m_oIconIndex.OpenSmallIcon;
            base.Nodes.Add("DUMMY:");
        }

        public TreeNodeExplorer() : base(Iconinator.STR_DESKTOP)
        {
            this.m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(0x22);
            base.ImageIndex = this.m_oIconIndex.SmallIcon;
            base.SelectedImageIndex = this.m_oIconIndex.OpenSmallIcon;
            Shell shell = new ShellClass();
            Folder folder = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);
            // The desktop item is found by matching the desktop folder's title among its parent's
            // items; Initialize runs only on a match.
            foreach (FolderItem item in folder.ParentFolder.Items())
            {
                if (item.Name == folder.Title)
                {
                    this.Initialize(item);
                    break;
                }
            }
            // Reading the network folder's title may fail; the failure is ignored and STR_NETHOOD
            // keeps its earlier value.
            try
            {
                folder = shell.NameSpace(ShellSpecialFolderConstants.ssfNETHOOD);
                Iconinator.STR_NETHOOD = folder.Title;
            }
            catch (Exception)
            {
            }
            foreach (FolderItem item2 in this.ShellDesktopFolderItems)
            {
                if (item2.IsFolder)
                {
                    string path = item2.Path;
                    if (path != null)
                    {
                        // Two fixed shell paths identify the items whose display names are stored
                        // as STR_MY_COMPUTER and STR_MY_NETWORK. This happens before the node for
                        // that same item is created, so the isMyComputer test and Initialize's
                        // network check below already compare against the fresh names.
                        if (!(path == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"))
                        {
                            if (path == "::{208D2C60-3AEA-1069-A2D7-08002B30309D}")
                            {
                                Iconinator.STR_MY_NETWORK = item2.Name;
                            }
                        }
                        else
                        {
                            Iconinator.STR_MY_COMPUTER = item2.Name;
                        }
                    }
                    TreeNodeExplorer shellExplorer = null;
                    // The documents folder is recognized by the last segment of its path and
                    // inserted first, ahead of nodes added earlier.
                    bool isMyDocuments = System.IO.Path.GetFileName(item2.Path) == Iconinator.STR_MY_DOCUMENTS;
                    if (isMyDocuments)
                    {
                        int pID = 20;
                        Version version = Environment.OSVersion.Version;
                        // Picks the icon ID by OS version: 5.1 gives 0x7e, while 6.0 stays at 20
                        // because its minor number is 0.
                        if ((version.Major >= 5) && (version.Minor > 0))
                        {
                            pID = 0x7e;
                        }
                        shellExplorer = new TreeNodeExplorer(item2, pID);
                        base.Nodes.Insert(0, shellExplorer);
                        continue;
                    }
                    bool isMyComputer = item2.Name == Iconinator.STR_MY_COMPUTER;
                    if (isMyComputer)
                    {
                        shellExplorer = new TreeNodeExplorer(item2);
                        base.Nodes.Add(shellExplorer);
                        // Loads this node's children right away, keeping only file-system folders,
                        // and expands it so it opens already populated.
                        shellExplorer.BrowseChildren(true);
                        shellExplorer.Expand();
                        continue;
                    }
                    shellExplorer = new TreeNodeExplorer(item2);
                    base.Nodes.Add(shellExplorer);
                    continue;
                }
                // Non-folder desktop items go into the root's file list rather than being shown as
                // nodes.
                this.m_oFileList.Add(item2);
            }
        }

        public void BrowseChildren()
        {
            this.BrowseChildren(false);
        }

        public void BrowseChildren(bool pFileSystemOnly)
        {
            // Only an unbrowsed node, whose sole child is the placeholder, is loaded, so repeated
            // calls keep existing children; RefreshNode calls ResetNode first to force a reload.
            if ((base.Nodes.Count == 1) && (base.Nodes[0].Text == "DUMMY:"))
            {
                this.m_oFileList.Clear();
                base.Nodes.Clear();
                Folder folder = this.m_oFolderItem.GetFolder as Folder;
                foreach (FolderItem item in folder.Items())
                {
                    TreeNodeExplorer shellExplorer = null;
                    // Only folders that are not browsable become subnodes, and every other item,
                    // including browsable folders, goes to the file list. Folders skipped by
                    // pFileSystemOnly land in neither.
                    if (item.IsFolder && !item.IsBrowsable)
                    {
                        if (pFileSystemOnly && !item.IsFileSystem)
                        {
                            continue;
                        }
                        // Under the network special folders, known children get fixed icon IDs;
                        // any other child falls through to an icon taken from the item.
                        switch (this.m_eSpecialFolder)
                        {
                            case SpecialFolderEnum.MyNetwork:
                                if (item.Name == Iconinator.STR_ENTIRE_NETWORK)
                                {
                                    shellExplorer = new TreeNodeExplorer(item, 13);
                                }
                                break;

                            case SpecialFolderEnum.EntireNetwork:
                                if (item.Name == Iconinator.STR_MICROSOFT_WIN_NET)
                                {
                                    shellExplorer = new TreeNodeExplorer(item, 14);
                                }
                                break;

                            case SpecialFolderEnum.MicrosofWindowsNetwork:
                                shellExplorer = new TreeNodeExplorer(item, 0x12);
                                break;
                        }
                        if (shellExplorer == null)
                        {
                            shellExplorer = new TreeNodeExplorer(item);
                        }
                        base.Nodes.Add(shellExplorer);
                        continue;
                    }
                    this.m_oFileList.Add(item);
                }
            }
        }

        private void Initialize(FolderItem pFolderItem)
        {
            this.m_oFolderItem = pFolderItem;
            this.m_oFileList = new ArrayList();
            this.m_eSpecialFolder = SpecialFolderEnum.Normal;
            // Classification compares display names against the strings recorded in Iconinator, so
            // it depends on the values stored there before this node is built.
            if (this.m_oFolderItem.Name == Iconinator.STR_MY_NETWORK)
            {
                this.m_eSpecialFolder = SpecialFolderEnum.MyNetwork;
            }
            else if (this.m_oFolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
            {
                this.m_eSpecialFolder = SpecialFolderEnum.EntireNetwork;
            }
            else if (this.m_oFolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
            {
                this.m_eSpecialFolder = SpecialFolderEnum.MicrosofWindowsNetwork;
            }
        }

        public void RefreshNode()
        {
            // The expanded state is captured first because ResetNode collapses the node.
            bool isExpanded = base.IsExpanded;
            this.ResetNode();
            this.BrowseChildren();
            if (isExpanded)
            {
                base.Expand();
            }
        }

        public void ResetNode()
        {
            base.Nodes.Clear();
            base.Nodes.Add("DUMMY:");
            base.Collapse();
            this.m_oFileList = new ArrayList();
        }

        public TreeNodeExplorer GetChildByName(string pName)
        {
            this.BrowseChildren();
            pName = pName.ToLower();
            // The comparison is case-insensitive through ToLower on both sides, and the first
            // match wins; null means no child has that text.
            foreach (TreeNodeExplorer checker in base.Nodes)
            {
                if (checker.Text.ToLower() == pName)
                {
                    return checker;
                }
            }
            return null;
        }

        public TreeNodeExplorer GetChildByPath(string pPath)
        {
            this.BrowseChildren();
            foreach (TreeNodeExplorer checker in base.Nodes)
            {
                // Unlike GetChildByName, this comparison is exact and case-sensitive.
                if (checker.FolderPath == pPath)
                {
                    return checker;
                }
            }
            return null;
        }

        public string FolderPath =>
            this.m_oFolderItem.Path;

        public SpecialFolderEnum ESpecialFolder =>
            this.m_eSpecialFolder;

        public ArrayList FileList =>
            this.m_oFileList;

        private Folder ShellFolder =>
            (this.m_oFolderItem.GetFolder as Folder);

        public FolderItem ShellFolderItem =>
            this.m_oFolderItem;

        private FolderItems ShellFolderItems =>
            (this.m_oFolderItem.GetFolder as Folder).Items();

        /// <summary>
        /// Asks a new Shell object for the desktop's items on every access.
        /// </summary>
        private FolderItems ShellDesktopFolderItems =>
            new ShellClass().NameSpace(ShellSpecialFolderConstants.ssfDESKTOP).Items();
    }
}
