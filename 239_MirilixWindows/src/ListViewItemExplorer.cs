/*
 * Each row of a list view stands for one shell FolderItem, and the comparer sorts these rows. The
 * constructor adds the Size, Type and Modified sub-items after the name. RefreshIcon then copies
 * the item's properties into the fields the comparer reads and picks an image index through the
 * shared Iconinator.Icons, which must be initialised first. The comparer puts folders before
 * files, then orders by the chosen column, and finally by name.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Shell32 = Interop.Shell32;

namespace Mirilix.Windows
{
	internal class ListViewItemExplorer : ListViewItem
	{
		private IconIndex m_oIconIndex;
		private Shell32.FolderItem m_oFolderItem;
		private ExplorerItemType m_eItemType;
		/// <summary>
		/// The kind of folder that contains this row. RefreshIcon uses it to give network items
		/// their special icons.
		/// </summary>
		private SpecialFolderEnum m_eSpecialFolder;
		private string m_sName;
		private string m_sType;
		private int m_iSize;
		private DateTime m_dMod;
		private bool m_bIsDir;



		public ListViewItemExplorer(Shell32.FolderItem pFolderItem, SpecialFolderEnum pSpecialFolder)
		{
			m_oFolderItem = pFolderItem;
			m_eSpecialFolder = pSpecialFolder;

			try
			{
				base.Text = pFolderItem.Name; 

				// Non-file-system folders get three blank sub-items so that the column count
				// matches the file rows.
				if(pFolderItem.IsFolder && !pFolderItem.IsFileSystem)
				{
					base.SubItems.Add("");
					base.SubItems.Add("");
					base.SubItems.Add("");
					m_eItemType = ExplorerItemType.SPECIAL;
				}
				else if(pFolderItem.IsFolder && pFolderItem.IsFileSystem)
				{
					base.SubItems.Add("");
					base.SubItems.Add(pFolderItem.Type);
					DateTime dt = pFolderItem.ModifyDate;
					// A modify date in the year 1899 is treated as no date and shown blank.
					if(dt.Year != 1899)
					{
						base.SubItems.Add(pFolderItem.ModifyDate.ToString("g"));
					}
					else
					{
						base.SubItems.Add("");
					}
					m_eItemType = ExplorerItemType.FOLDER;
				}
				else
				{
					string sSize = "";
					// Size in whole KB, truncated: 5000 bytes gives 4 KB, anything from 1 to 1024
					// bytes shows 1 KB, and 0 shows 0 KB.
					if(pFolderItem.Size > 1024)
					{
						sSize = ((int)(pFolderItem.Size / 1024)).ToString("#,0") + " KB";
					}
					else if(pFolderItem.Size > 0)
					{
						sSize = (1).ToString("#,0") + " KB";
					}
					else
					{
						sSize = (0).ToString("#,0") + " KB";
					}
					base.SubItems.Add(sSize);
					base.SubItems.Add(pFolderItem.Type);
					DateTime dt = pFolderItem.ModifyDate;
					if(dt.Year != 1899)
					{
						base.SubItems.Add(pFolderItem.ModifyDate.ToString("g"));
					}
					else
					{
						base.SubItems.Add("");
					}
					m_eItemType = ExplorerItemType.FILE;
				}

				// RefreshIcon also fills the sort fields. If an earlier step throws, the row may have
				// fewer sub-items and those fields keep their defaults, but for the name and type,
				// which the catch sets to empty strings.
				RefreshIcon();
			}
			catch(Exception oException)
			{
				oException = null;
				// Failed to get folder item info
				if(m_sName == null) m_sName = "";
				if(m_sType == null) m_sType = "";
			}
		}

		public override string ToString()
		{
			return m_oFolderItem.Name;
		}
		public string FileName
		{
			get { return m_sName; }
		}
		public string FileType
		{
			get { return m_sType; }
		}
		public int FileSize
		{
			get { return m_iSize; }
		}
		public DateTime ModDate
		{
			get { return m_dMod; }
		}
		public bool IsDir
		{
			get { return m_bIsDir; }
		}
		public Shell32.FolderItem ShellFolderItem
		{
			get { return m_oFolderItem; }
		}
		public string Path
		{
			get { return m_oFolderItem.Path; }
		}
		internal ExplorerItemType ItemType
		{
			get { return m_eItemType; }
		}

		/// <summary>
		/// Can be called again to reload the cached fields and the icon from the FolderItem. The
		/// icon choice depends on the kind of the containing special folder.
		/// </summary>
		internal void RefreshIcon()
		{
			m_sName = m_oFolderItem.Name;
			m_sType = m_oFolderItem.Type;
			m_iSize = m_oFolderItem.Size;
			m_dMod = m_oFolderItem.ModifyDate;
			m_bIsDir = m_oFolderItem.IsFolder;

			switch(m_eSpecialFolder)
			{
				case SpecialFolderEnum.MyNetwork:
				{
					if(m_oFolderItem.Name == Iconinator.STR_ENTIRE_NETWORK)
					{
						m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(Iconinator.ENTIRE_NETWORK_ID);
					}
					else
					{
						m_oIconIndex = Iconinator.Icons.GetIconIndex(m_oFolderItem);
					}
					break;
				}
				case SpecialFolderEnum.EntireNetwork:
				{
					if(m_oFolderItem.Name == Iconinator.STR_MICROSOFT_WIN_NET)
					{
						m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(Iconinator.MICROSOFT_WINDOWS_NETWORK_ID);
					}
					else
					{
						m_oIconIndex = Iconinator.Icons.GetIconIndex(m_oFolderItem);
					}
					break;
				}
				case SpecialFolderEnum.MicrosofWindowsNetwork:
				{
					// Every child of the Microsoft Windows Network folder gets the workgroup icon,
					// whatever its name.
					m_oIconIndex = Iconinator.Icons.LoadSpecialIcon(Iconinator.WORKGROUP_ID);
					break;
				}
				default:
				{
					m_oIconIndex = Iconinator.Icons.GetIconIndex(m_oFolderItem);
					break;
				}
			}

			// SmallIcon is an index into Iconinator's small image list.
			base.ImageIndex = m_oIconIndex.SmallIcon;
		}
	}

	internal class ListViewItemExplorerComparer : IComparer
	{
		private int col;
		private bool inv;

		public ListViewItemExplorerComparer(bool inverted)
		{
			col=0;
			inv=inverted;
		}

		public ListViewItemExplorerComparer(int column, bool inverted)
		{
			col=column;
			inv = inverted;
		}
		
		/// <summary>
		/// Within the same kind, column 1 compares size, 2 type and 3 date, and any other column
		/// leaves the order to the name. A tie in any column also falls back to the name.
		/// </summary>
		public int Compare(Object x, Object y)
		{			
			int nResult = 0;

			// A null x sorts first, even when y is also null.
			if(x == null) return -1;
			if(y == null) return 1;

			ListViewItemExplorer xExplorer = (ListViewItemExplorer)x;
			ListViewItemExplorer yExplorer = (ListViewItemExplorer)y;

			if(xExplorer.IsDir && !yExplorer.IsDir) nResult = -1;
			else if(!xExplorer.IsDir && yExplorer.IsDir) nResult = 1;

			if(nResult == 0)
			{
				switch(col)
				{
					case 1:
					{
						if(xExplorer.FileSize < yExplorer.FileSize) nResult = -1;
						else if(xExplorer.FileSize > yExplorer.FileSize) nResult = 1;						
						break;
					}
					case 2:
					{
						nResult = nResult = xExplorer.FileType.CompareTo(yExplorer.FileType);
						break;
					}
					case 3:
					{
						if(xExplorer.ModDate < yExplorer.ModDate) nResult = -1;
						else if(xExplorer.ModDate > yExplorer.ModDate) nResult = 1;
						break;
					}
				}
			}
			
			if(nResult == 0)
			{
				nResult = xExplorer.FileName.CompareTo(yExplorer.FileName);
			}

			// Inversion negates the whole result, so descending order also puts folders after
			// files.
			if(inv) return nResult * -1;
			return nResult;
		}
	}
}
