/*
 * Wraps a Shell32 folder item as a four-column list view row (name, size, type and date) and sorts
 * such rows. The FolderListViewItem constructor fills the text columns from the item.
 * SetFolderItemProperties then copies the item's name, type, size, date and folder flag into
 * fields, and picks an icon from the shared Iconinator.Icons cache, using the special folder being
 * listed to choose network icons. FolderItemComparer reads only those cached fields, so rows sort
 * by the values captured when each row was built. ImageIndex is a position in
 * Iconinator.Icons.IconImageListSmall.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Properties;
using Mirilix.Utilities.Windows;

internal class FolderListViewItem : ListViewItem 
{
    /// <summary>
    /// Icon positions returned by Iconinator; only SmallIcon is applied to the row.
    /// </summary>
    private IconIndex _iconIndex;

	private Interop.Shell32.FolderItem _FolderItem;
	/// <summary>
	/// The special folder whose contents this row belongs to; it decides whether network items get
	/// fixed shell32 icons.
	/// </summary>
	private SpecialFolderEnum _SpecialFolder;

	/// <summary>
	/// Snapshot taken by SetFolderItemProperties; the comparer and the X properties read these
	/// fields, not the live folder item.
	/// </summary>
	private string _Name;
	private string _Type;
	private int _Size;
	private DateTime _ModifyDate;
	private bool _IsFolder;
    /// <summary>
    /// Set in the constructor from IsFolder and IsFileSystem: a virtual folder, a file system
    /// folder or a file.
    /// </summary>
    FolderKind _itemType;
	/// <summary>
	/// Any exception while building the row is swallowed; missing subitems are added empty and a
	/// missing name or type is cached as the row text or empty, but the icon may be missing.
	/// </summary>
	public FolderListViewItem(Interop.Shell32.FolderItem pFolderItem, SpecialFolderEnum pSpecialFolder)
	{
        // Stored before the try, so ToString, Path and FolderItem still work if building the row
        // throws.
        this._FolderItem = pFolderItem;
        this._SpecialFolder = pSpecialFolder;
        try
        {
            this.Text = pFolderItem.Name;

            // Folders outside the file system get only blank size, type and date columns.
            if (pFolderItem.IsFolder && !pFolderItem.IsFileSystem)
            {
                this.SubItems.Add(""); //size
                this.SubItems.Add(""); //type
                this.SubItems.Add(""); //date
                _itemType = FolderKind.VirtualFolder;
            }
            else
            {
                if (pFolderItem.IsFolder && pFolderItem.IsFileSystem)
                {
                    this.SubItems.Add(""); //size
                    this.SubItems.Add(pFolderItem.Type); //type
                    // A modify date in year 1899 is shown as a blank date column.
                    if (pFolderItem.ModifyDate.Year != 1899)
                    {
                        this.SubItems.Add(pFolderItem.ModifyDate.ToString("f"));
                    }
                    else
                    {
                        this.SubItems.Add("");
                    }
                    _itemType = FolderKind.Folder;
                }
                else // normal file
                {
                    string str = "";
                    // Size is shown in whole KB by integer division, and anything from 1 to 1024
                    // bytes shows as 1 KB. For example, 5000 bytes gives 5000/1024 = 4, so "4 KB".
                    // Exactly 1024 falls to the next branch and also gives "1 KB". Zero or a
                    // negative size gives "0 KB".
                    if (pFolderItem.Size > 1024)
                    {
                        int k = pFolderItem.Size / 1024;
                        str = k.ToString("#,##0") + " KB";
                    }
                    else if (pFolderItem.Size > 0)
                    {
                        int k = 1;  //file is under 1 KB so just say its 1 KB
                        str = k.ToString("#,##0") + " KB";
                    }
                    else
                    {
                         int k = 0;  //its zero but show the code anyway
                        str = k.ToString("#,##0") + " KB";
                    }
                    this.SubItems.Add(str); //size
                    this.SubItems.Add(pFolderItem.Type); //type
                    if (pFolderItem.ModifyDate.Year != 1899)
                    {
                        this.SubItems.Add(pFolderItem.ModifyDate.ToString("f"));
                    }
                    else
                    {
                        this.SubItems.Add("");
                    }
                    _itemType = FolderKind.File;
                }
            }

            // Runs last, so if it throws, the columns are already filled but the cached fields and
            // icon may be only partly set.
            this.SetFolderItemProperties();

        }
        catch (Exception)
        {
            // Name falls back to the row text. The loop pads the row to four subitems (the row
            // text plus size, type and date), so every column exists.
            if (_Name == null) _Name = this.Text;
            if (_Type == null) _Type = "";
            while (this.SubItems.Count < 4) this.SubItems.Add("");
        }
	}
 
    public override string ToString()
    {
        // Reads the live folder item name, not the cached _Name.
        return _FolderItem.Name;
    }


	/// <summary>
	/// The X properties return the snapshot from SetFolderItemProperties. If that call never
	/// completed, they stay at defaults (zero size, not a folder) apart from what the constructor's
	/// catch fills in.
	/// </summary>
	public string NameX
	{
		get{return _Name;}
	}

    
	public string TypeX
	{
		get{return _Type;}
	}

    public int SizeX
	{
		get{return _Size;}
	}

	public System.DateTime ModifyDateX
	{
		get{return _ModifyDate;}
	}

	public bool IsFolderX
	{
		get{return _IsFolder;}
	}
 
	public Interop.Shell32.FolderItem FolderItem
	{
		get
		{
			return _FolderItem;
		}
	}
 
	public string Path
	{
		get
		{
			return _FolderItem.Path;
		}
	}

    internal FolderKind ItemType
    {
        get
        {
            return _itemType;
        }
    }
	/// <summary>
	/// Can be called again to refresh the snapshot and icon from the folder item. It needs
	/// Iconinator.InitializeIconinator to have set Iconinator.Icons first; otherwise the icon
	/// lookup throws, and inside the constructor that exception is swallowed.
	/// </summary>
	internal void SetFolderItemProperties()
	{
		_Name  = _FolderItem.Name;
		_Type = _FolderItem.Type;
		_Size = _FolderItem.Size;
		_ModifyDate = _FolderItem.ModifyDate;
		_IsFolder = _FolderItem.IsFolder;

        // Under My Network, only the entry named like Entire Network gets a fixed icon, and under
        // Entire Network only the one named like Microsoft Windows Network does. Every item under
        // Microsoft Windows Network gets the workgroup icon. All other items are looked up by path
        // and type.
        switch (_SpecialFolder)
        {
            case SpecialFolderEnum.MyNetwork:
                if (_FolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
                {
                    _iconIndex = Iconinator.Icons.LoadSpecialIcon(Iconinator.ENTIRE_NETWORK_ID);
                }
                else
                {
                    _iconIndex = Iconinator.Icons.GetIconIndex(_FolderItem);
                }
                break;
            case SpecialFolderEnum.EntireNetwork:
                if (_FolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
                {
                    _iconIndex = Iconinator.Icons.LoadSpecialIcon(Iconinator.MICROSOFT_WINDOWS_NETWORK_ID);
                }
                else
                {
                    _iconIndex = Iconinator.Icons.GetIconIndex(_FolderItem);
                }
                break;
            case SpecialFolderEnum.MicrosofWindowsNetwork:
                _iconIndex = Iconinator.Icons.LoadSpecialIcon(Iconinator.WORKGROUP_ID);
                break;
            default:
                _iconIndex = Iconinator.Icons.GetIconIndex(_FolderItem);
                break;
        }
        this.ImageIndex = this._iconIndex.SmallIcon;
    }

}

/// <summary>
/// Orders FolderListViewItem rows with folders before files, then by the chosen column, then by
/// name. Column 1 is size, 2 is type and 3 is modify date; 0 or any other number sorts by name
/// only.
/// </summary>
internal class FolderItemComparer : System.Collections.IComparer
{
    private int _col;
    private bool _inverted;

    public FolderItemComparer(bool inverted)
    {
        _col =0;
        _inverted = inverted;
    }

    public FolderItemComparer(int column, bool inverted)
    {
        _col = column;
        _inverted = inverted;
    }
    
    public int Compare(object x, object y)
    {
        int returnVal = 0;

        // A null x sorts first even when y is also null. Any non-null object that is not a
        // FolderListViewItem makes the casts below throw.
        if(x == null)
            return -1;

        if(y == null)
            return 1;

        FolderListViewItem lvX = (FolderListViewItem)x;
        FolderListViewItem lvY = (FolderListViewItem)y;

        //Folders first, then files
        if (lvX.IsFolderX && !lvY.IsFolderX)
        {
            returnVal = -1;
        }
        else if (!lvX.IsFolderX && lvY.IsFolderX)
        {
            returnVal = 1;
        }

        //next sort by the selected column
        if (returnVal == 0)
        {
            switch (_col)
            {
                case 1:
                    if (lvX.SizeX < lvY.SizeX)
                    {
                        returnVal = -1;
                    }
                    else if(lvX.SizeX > lvY.SizeX)
                    {
                        returnVal = 1;
                    }

                    break;
                case 2:
                    {
                        returnVal = returnVal = lvX.TypeX.CompareTo(lvY.TypeX);
                    }
                    break;
                case 3:
                    {

                        if (lvX.ModifyDateX < lvY.ModifyDateX)
                        {
                            returnVal = -1;
                        }
                        else if (lvX.ModifyDateX > lvY.ModifyDateX)
                        {
                            returnVal = 1;
                        }
                    }
                    break;
                default:
                    break;

            }
        }

        //sort by name
        if(returnVal ==0)
        {
            returnVal = lvX.NameX.CompareTo(lvY.NameX);
        }

        // Inversion flips the whole result, folders-first ordering included, so a descending sort
        // lists files before folders.
        if (_inverted)
        {
            return returnVal*-1;
        }
        return returnVal;            
    }
}
