/*
 * Shows the Windows shell namespace as a lazily filled TreeView, each node wrapping a Shell32
 * FolderItem. Each node starts with a single placeholder child so the tree draws an expand marker;
 * PopulateChildren replaces it with real child nodes only while that lone placeholder is present,
 * and ResetContents restores it. Folder items become child nodes, and other items go into a list
 * returned by GetNonFolderItems. The parameterless constructor builds the Desktop root and stores
 * localized special-folder names in Iconinator; Initialize later compares item names against them
 * to tag special network folders, so those names must be set before the matching nodes are built.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Interop.Shell32;
using System.IO;
using Mirilix.Utilities.Windows;

class ShellFolderNode : TreeNode
{
    /// <summary>
    /// Small and open-state image indexes taken from Iconinator, copied into ImageIndex and
    /// SelectedImageIndex.
    /// </summary>
    private IconIndex m_icoiIcon;
    private FolderItem m_fldSpecialFolder;
    private ArrayList m_arrFiles;
    private SpecialFolderEnum m_eSpecialFolderType;

    /// <summary>
    /// Uses the item's own shell icon and adds the placeholder child so expansion can trigger
    /// PopulateChildren.
    /// </summary>
    public ShellFolderNode(FolderItem pFolderItem)
        : base(pFolderItem.Name)
    {
        this.Initialize(pFolderItem);
        this.m_icoiIcon = Iconinator.Icons.GetIconIndex(pFolderItem);
        this.ImageIndex = this.m_icoiIcon.SmallIcon;
        this.SelectedImageIndex = this.m_icoiIcon.OpenSmallIcon;
        this.Nodes.Add(LookupStrings.DecodeString("ᒭᒾᒶᒶᓂᒣ"));
    }
    /// <summary>
    /// Same as above, but loads the icon by the numeric ID pID from Iconinator.LoadSpecialIcon
    /// instead of the item's own icon.
    /// </summary>
    public ShellFolderNode(FolderItem pFolderItem, int pID)
        : base(pFolderItem.Name)
    {
        this.Initialize(pFolderItem);
        this.m_icoiIcon = Iconinator.Icons.LoadSpecialIcon(pID);
        this.ImageIndex = this.m_icoiIcon.SmallIcon;
        this.SelectedImageIndex = this.m_icoiIcon.OpenSmallIcon;
        this.Nodes.Add(LookupStrings.DecodeString("ᒭᒾᒶᒶᓂᒣ"));
    }
    public ShellFolderNode()
        : base(Iconinator.STR_DESKTOP)
    {
        this.m_icoiIcon = Iconinator.Icons.LoadSpecialIcon(34);
        this.ImageIndex = this.m_icoiIcon.SmallIcon;
        this.SelectedImageIndex = this.m_icoiIcon.OpenSmallIcon;
        Shell shell = new ShellClass();
        Folder desktopFolder = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY);
        // The desktop's FolderItem is found by matching its title among its parent's items; the
        // first match is kept.
        foreach (FolderItem parentItem in desktopFolder.ParentFolder.Items())
        {
            if (parentItem.Name == desktopFolder.Title)
            {
                this.Initialize(parentItem);
                break;
            }
        }
        // A failure while reading the network folder title is ignored and leaves STR_NETHOOD
        // unchanged.
        try
        {
            Folder netHood = shell.NameSpace(ShellSpecialFolderConstants.ssfNETHOOD);
            Iconinator.STR_NETHOOD = netHood.Title;
        }
        catch (Exception)
        {
        }
        foreach (FolderItem fi in this.DesktopItems())
        {
            if (fi.IsFolder)
            {
                string itemPath = fi.Path;
                // Compares against decoded path strings to learn the localized names of two
                // desktop items; setting STR_MY_NETWORK here, before the node is built below, lets
                // that node's Initialize tag it as MyNetwork.
                if (itemPath == LookupStrings.DecodeString("ᒣᒣᓤᒛᒙᒭᒙᒝᒯᒮᒙᒖᒜᒪᒮᒪᒖᒚᒙᒟᒢᒖᒪᒛᒭᒡᒖᒙᒡᒙᒙᒛᒫᒜᒙᒜᒙᒢᒭᓦ"))
                {
                    Iconinator.STR_MY_COMPUTER = fi.Name;
                }
                else if (itemPath == LookupStrings.DecodeString("ᒣᒣᓤᒛᒙᒡᒭᒛᒬᒟᒙᒖᒜᒪᒮᒪᒖᒚᒙᒟᒢᒖᒪᒛᒭᒠᒖᒙᒡᒙᒙᒛᒫᒜᒙᒜᒙᒢᒭᓦ"))
                {
                    Iconinator.STR_MY_NETWORK = fi.Name;
                }
                ShellFolderNode itemNode = null;
                if (Path.GetFileName(fi.Path) == Iconinator.STR_MY_DOCUMENTS)
                {
                    // Icon ID 20 is used up to OS version 5.0 and 126 after it; for example, 5.1
                    // or 6.1 gives 126 and 5.0 gives 20.
                    int iconId = 20;
                    Version osVersion = Environment.OSVersion.Version;
                    if (osVersion.Major > 5 || (osVersion.Major == 5 && osVersion.Minor > 0))
                    {
                        iconId = 126;
                    }
                    itemNode = new ShellFolderNode(fi, iconId);
                    // Inserted at index 0 so this entry is listed first under the root.
                    this.Nodes.Insert(0, itemNode);
                }
                else if (fi.Name == Iconinator.STR_MY_COMPUTER)
                {
                    itemNode = new ShellFolderNode(fi);
                    this.Nodes.Add(itemNode);
                    // Filled at once with file-system folders only, then expanded so it opens
                    // already showing its drives and folders.
                    itemNode.PopulateChildren(true);
                    itemNode.Expand();
                }
                else
                {
                    itemNode = new ShellFolderNode(fi);
                    this.Nodes.Add(itemNode);
                }
                continue;
            }
            this.m_arrFiles.Add(fi);
        }
    }

    /// <summary>
    /// Sets the wrapped item, a fresh file list and the special-folder type; the type stays Normal
    /// unless the name equals one of three stored Iconinator names, checked in order.
    /// </summary>
    private void Initialize(FolderItem a)
    {
        this.m_fldSpecialFolder = a;
        this.m_arrFiles = new ArrayList();
        this.m_eSpecialFolderType = SpecialFolderEnum.Normal;
        if (this.m_fldSpecialFolder.Name == Iconinator.STR_MY_NETWORK)
        {
            this.m_eSpecialFolderType = SpecialFolderEnum.MyNetwork;
        }
        else if (this.m_fldSpecialFolder.Name == Iconinator.STR_ENTIRE_NETWORK)
        {
            this.m_eSpecialFolderType = SpecialFolderEnum.EntireNetwork;
        }
        else if (this.m_fldSpecialFolder.Name == Iconinator.STR_MICROSOFT_WIN_NET)
        {
            this.m_eSpecialFolderType = SpecialFolderEnum.MicrosofWindowsNetwork;
        }
    }

    public void ResetContents()
    {
        this.Nodes.Clear();
        this.Nodes.Add(LookupStrings.DecodeString("ᒭᒾᒶᒶᓂᒣ"));
        this.Collapse(); // must collapse so d'ya don't load childs
        this.m_arrFiles = new ArrayList();
    }

    public void Refresh()
    {
        // Expansion state is saved first because ResetContents collapses the node.
        bool a = this.IsExpanded;
        this.ResetContents();
        this.EnsureChildren();
        if (a)
        {
            this.Expand();
        }
    }

    /// <summary>
    /// Fills the children first, then returns the first child whose text matches a ignoring case,
    /// or null when none does.
    /// </summary>
    public ShellFolderNode FindChildByText(string a)
    {
        this.EnsureChildren();
        a = a.ToLower();
        foreach (ShellFolderNode n2 in this.Nodes)
        {
            if (n2.Text.ToLower() == a)
            {
                return n2;
            }
        }
        return null;
    }

    /// <summary>
    /// Exact, case-sensitive match on the shell path; returns the first match or null.
    /// </summary>
    public ShellFolderNode FindChildByPath(string a)
    {
        this.EnsureChildren();
        foreach (ShellFolderNode n2 in this.Nodes)
        {
            if (n2.FolderPath() == a)
            {
                return n2;
            }
        }
        return null;
    }

    public void EnsureChildren()
    {
        this.PopulateChildren(false);
    }

    public void PopulateChildren(bool a)
    {
        // Runs only when the sole child is the placeholder, so calls after the first do nothing
        // until ResetContents puts the placeholder back.
        if (this.Nodes.Count != 1 || this.Nodes[0].Text != LookupStrings.DecodeString("ᒭᒾᒶᒶᓂᒣ"))
        {
            return;
        }
        this.m_arrFiles.Clear();
        this.Nodes.Clear();
        Folder folder = (Folder)this.m_fldSpecialFolder.GetFolder;
        foreach (FolderItem fi in folder.Items())
        {
            ShellFolderNode itemNode = null;
            // Only folders that are not browsable become child nodes; everything else, browsable
            // folders included, goes to the file list.
            if (fi.IsFolder && !fi.IsBrowsable)
            {
                // When a is true, folders outside the file system are skipped and left out of the
                // file list as well.
                if (a && !fi.IsFileSystem)
                {
                    continue;
                }
                // Under the three special network folders, certain children get fixed icon IDs;
                // any child left unassigned falls back to its own shell icon below.
                switch (this.m_eSpecialFolderType)
                {
                    case SpecialFolderEnum.MyNetwork:
                        if (fi.Name == Iconinator.STR_ENTIRE_NETWORK)
                        {
                            itemNode = new ShellFolderNode(fi, 13);
                        }
                        break;
                    case SpecialFolderEnum.EntireNetwork:
                        if (fi.Name == Iconinator.STR_MICROSOFT_WIN_NET)
                        {
                            itemNode = new ShellFolderNode(fi, 14);
                        }
                        break;
                    case SpecialFolderEnum.MicrosofWindowsNetwork:
                        itemNode = new ShellFolderNode(fi, 18);
                        break;
                }
                if (itemNode == null)
                {
                    itemNode = new ShellFolderNode(fi);
                }
                this.Nodes.Add(itemNode);
                continue;

            }
            this.m_arrFiles.Add(fi);
        }
    }
    public string FolderPath()
    {
        return this.m_fldSpecialFolder.Path;
    }
    private Folder Get_fldSpecialFolder()
    {
        return (Folder)this.m_fldSpecialFolder.GetFolder;
    }
    public FolderItem GetFolderItem()
    {
        return this.m_fldSpecialFolder;
    }
    public SpecialFolderEnum GetSpecialFolderType()
    {
        return this.m_eSpecialFolderType;
    }
    /// <summary>
    /// Each call asks the shell for the folder again and returns its current item list.
    /// </summary>
    private FolderItems Items()
    {
        Folder folder = (Folder)this.m_fldSpecialFolder.GetFolder;
        return folder.Items();
    }
    private FolderItems DesktopItems()
    {
        // Uses a fresh Shell object each call to reach the virtual Desktop namespace, not the
        // desktop directory used for the root title.
        Shell shell = new ShellClass();
        Folder folder = shell.NameSpace(ShellSpecialFolderConstants.ssfDESKTOP);
        FolderItems items = folder.Items();
        return items;
    }
    /// <summary>
    /// Returns the live list itself, which PopulateChildren clears and ResetContents replaces.
    /// </summary>
    public ArrayList GetNonFolderItems()
    {
        return this.m_arrFiles;
    }
}
