/*
 * Builds and caches shell icons for files, folders and a few special shell items in two image
 * lists, one 16x16 and one 32x32, and index 0 of each list is a blank image. InitializeIconinator
 * must run before anything reads the static Icons instance. Each lookup first checks one hashtable
 * keyed by a special key, a lowercase extension or a full path. On a miss it fetches a small and a
 * large handle from shell32, appends one image to each list, stores the resulting IconIndex and
 * returns it. Any failure returns the shared blank entry instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using Shell32 = Interop.Shell32;

namespace Mirilix.Windows
{
	public class Iconinator
	{
		/// <summary>
		/// Display names that list items compare against shell item names. InitializeIconinator
		/// overwrites STR_DESKTOP and STR_MY_DOCUMENTS, and STR_NETHOOD is matched as a substring
		/// of item paths.
		/// </summary>
		public static string STR_DESKTOP			= "Desktop";
		public static string STR_MY_COMPUTER		= "My Computer";
		public static string STR_MY_DOCUMENTS		= "My Documents";
		public static string STR_MY_NETWORK			= "My Network";
		public static string STR_ENTIRE_NETWORK		= "Entire Network";
		public static string STR_MICROSOFT_WIN_NET	= "Microsoft Windows Network";
		public static string STR_NETHOOD			= "NetHood";

		#region Special Folder Keys
		/// <summary>
		/// Hashtable keys for special icons. The trailing colon keeps them apart from the extension
		/// keys such as ".txt" that are stored in the same table.
		/// </summary>
		private const string DESKTOP_KEY				= "Desktop:";
		private const string FOLDER_KEY					= "Folder:";
		private const string FOLDER_OPEN_KEY			= "Folder Open:";
		private const string ENTIRE_NETWORK_KEY			= "Entire Network:";
		private const string MICROSOFT_WINDOWS_NETWORK_KEY = "Microsoft Windows Network:";
		private const string MY_DOCUMENTS_KEY			= "My Documents:";
		private const string WORKGROUP_KEY				= "Workgroup:";
		#endregion
		#region Special Folder IDs
		/// <summary>
		/// Icon indexes passed to ExtractIconEx for shell32.dll in the system directory. Both My
		/// Documents IDs map to one cache key, so whichever loads first fills it.
		/// </summary>
		public const int DESKTOP_ID						= 34;
		public const int FOLDER_ID						= 3;
		public const int FOLDER_OPEN_ID					= 4;
		public const int ENTIRE_NETWORK_ID				= 13;
		public const int MICROSOFT_WINDOWS_NETWORK_ID	= 14;
		public const int MY_DOCUMENTS_ID				= 20;
		public const int MY_DOCUMENTS_ID_XP				= 126;
		public const int WORKGROUP_ID					= 18;
		#endregion
		#region File / Item attributes
		/// <summary>
		/// Passed with SHGFI_USEFILEATTRIBUTES so the shell picks a folder or plain-file icon from
		/// this attribute and the name, rather than from an item on disk.
		/// </summary>
		private const uint FILE_ATTRIBUTE_DIRECTORY		= 0x00000010;
		private const uint FILE_ATTRIBUTE_SYSTEM		= 0x00000040;
		private const uint FILE_ATTRIBUTE_NORMAL		= 0x00000080;
		#endregion

		#region Win32 ShellAPI SHFILEINFO definition
		private enum SHGFI : int
		{
			SHGFI_ICON				= 0x000000100,     // get icon
			SHGFI_DISPLAYNAME		= 0x000000200,     // get display name
			SHGFI_TYPENAME			= 0x000000400,     // get type name
			SHGFI_ATTRIBUTES		= 0x000000800,     // get attributes
			SHGFI_ICONLOCATION		= 0x000001000,     // get icon location
			SHGFI_EXETYPE			= 0x000002000,     // return exe type
			SHGFI_SYSICONINDEX		= 0x000004000,     // get system icon index
			SHGFI_LINKOVERLAY		= 0x000008000,     // put a link overlay on icon
			SHGFI_SELECTED			= 0x000010000,     // show icon in selected state
			SHGFI_ATTR_SPECIFIED	= 0x000020000,     // get only specified attributes
			SHGFI_LARGEICON			= 0x000000000,     // get large icon
			SHGFI_SMALLICON			= 0x000000001,     // get small icon
			SHGFI_OPENICON			= 0x000000002,     // get open icon
			SHGFI_SHELLICONSIZE		= 0x000000004,     // get shell size icon
			SHGFI_PIDL				= 0x000000008,     // pszPath is a pidl
			SHGFI_USEFILEATTRIBUTES	= 0x000000010,     // use passed dwFileAttribute
		}
		/// <summary>
		/// Managed mirror of the native SHFILEINFO. The fixed string sizes must match the native
		/// layout, because Marshal.SizeOf of this struct is passed as cbfileInfo.
		/// </summary>
		private struct SHFILEINFO
		{
			/// <summary>
			/// The bool is ignored. The constructor only gives callers zeroed handles and empty
			/// strings in a single expression.
			/// </summary>
			public SHFILEINFO(bool b)
			{
				this.hIcon = IntPtr.Zero;
				this.iIcon = 0;
				this.dwAttributes = 0;
				this.szDisplayName = "";
				this.szTypeName = "";
			}
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}
		#endregion
		#region Win32 ShellAPI Function Definitions
		[DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo")]
		private static extern IntPtr SHGetFileInfo(string pszPath,
			uint dwFileAttributes,
			out SHFILEINFO psfi,
			uint cbfileInfo,
			SHGFI uFlags);

		/// <summary>
		/// Called with nIcons set to 1, so it fills element 0 of each array with a large or a small
		/// handle, or leaves zero where none exists. The caller frees the handles with DestroyIcon.
		/// </summary>
		[DllImport("Shell32.dll", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
		private static extern uint ExtractIconEx(string lpszFile,
				int nIconIndex, IntPtr[] phiconLarge,
				IntPtr[] phiconSmall,
				uint nIcons);

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);
		#endregion

		/// <summary>
		/// The small and large lists grow in step: each successful load appends one image to each,
		/// and the fallback branches reuse the small icon for the large list.
		/// </summary>
		private ImageList m_oImageListSmall;
		private ImageList m_oImageListLarge;
		/// <summary>
		/// Returned for unknown IDs and for any load failure. All three of its indexes point at the
		/// blank bitmap at position 0.
		/// </summary>
		private IconIndex m_oBlankIcon;
		/// <summary>
		/// Cache from key to IconIndex, shared by all lookups. Hashtable.Add throws on an existing
		/// key, so each method checks Contains first.
		/// </summary>
		private Hashtable m_oImageHash;

		public static Iconinator Icons;
		/// <summary>
		/// Replaces the two folder-name strings with the last segment of the real folder path; for
		/// example, a path ending in \Documents yields "Documents". It then builds the shared
		/// instance that list items read through Icons.
		/// </summary>
		public static void InitializeIconinator()
		{
			Application.EnableVisualStyles();
			Application.DoEvents();
			STR_DESKTOP = Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			STR_MY_DOCUMENTS = Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
			Icons = new Iconinator();
		}

		/// <summary>
		/// Sets both lists to 32-bit depth, puts the blank image at index 0 of each, then preloads
		/// the folder icons so later folder lookups hit the cache.
		/// </summary>
		public Iconinator()
		{
			m_oImageListSmall = new ImageList();
			m_oImageListLarge = new ImageList();
			m_oImageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			m_oImageListSmall.ImageSize = new Size(16, 16);
			m_oImageListSmall.TransparentColor = Color.Transparent;

			m_oImageListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			m_oImageListLarge.ImageSize = new Size(32, 32);
			m_oImageListLarge.TransparentColor = Color.Transparent;

			m_oBlankIcon = new IconIndex();

			// Each list receives its own clone, and the source image is disposed only after both
			// adds.
			Bitmap oBlankImage = new Bitmap(16, 16);
			Image oImage = (Image)oBlankImage;
			m_oImageListSmall.Images.Add((Image)oImage.Clone());
			m_oImageListLarge.Images.Add((Image)oImage.Clone());
			m_oBlankIcon.SmallIcon = 0;
			m_oBlankIcon.LargeIcon = 0;
			m_oBlankIcon.OpenSmallIcon = 0;		
			oImage.Dispose();

			m_oImageHash = new Hashtable();

			// Get icons for all special item types
			IconIndex oIcon = this.LoadSpecialIcon(FOLDER_ID);
			// Loading the open-folder icon appends its own images and caches them under
			// FOLDER_OPEN_KEY, but only its small index is kept here, as the folder entry's
			// OpenSmallIcon. When both loads succeed, the folder gets index 1 and the open folder
			// index 2 in each list.
			oIcon.OpenSmallIcon = this.LoadSpecialIcon(FOLDER_OPEN_ID).SmallIcon;
			// Storing the entry again under FOLDER_KEY makes the cached value carry the open
			// index. Remove comes first because LoadSpecialIcon already added this key, and Add
			// would throw.
			m_oImageHash.Remove(FOLDER_KEY);
			m_oImageHash.Add(FOLDER_KEY, oIcon);
		}
		
		/// <summary>
		/// Maps the ID to its cache key and returns the cached entry if there is one; otherwise it
		/// extracts the icons from shell32.dll. IDs outside the known set return the blank entry
		/// without touching the cache.
		/// </summary>
		public IconIndex LoadSpecialIcon(int pID)
		{
			string sKey = null;
			switch(pID)
			{
				case FOLDER_ID: sKey = FOLDER_KEY; break;
				case FOLDER_OPEN_ID: sKey = FOLDER_OPEN_KEY; break;
				case ENTIRE_NETWORK_ID: sKey = ENTIRE_NETWORK_KEY; break;
				case MICROSOFT_WINDOWS_NETWORK_ID: sKey = MICROSOFT_WINDOWS_NETWORK_KEY; break;
				case DESKTOP_ID: sKey = DESKTOP_KEY; break;
				case MY_DOCUMENTS_ID: sKey = MY_DOCUMENTS_KEY; break;
				case MY_DOCUMENTS_ID_XP: sKey = MY_DOCUMENTS_KEY; break;
				case WORKGROUP_ID: sKey = WORKGROUP_KEY; break;
			}

			if(sKey == null)
			{
				return m_oBlankIcon;
			}

			if(m_oImageHash.Contains(sKey))
			{
				return (IconIndex)m_oImageHash[sKey];
			}
		
			try
			{
				IconIndex oImageIndex = new IconIndex();
				System.Drawing.Icon oIcon1 = null;
				System.Drawing.Icon oIcon2 = null;

				// We have to use the ExtractIconEx so we can support multi-resolution
				// icons in XP
				IntPtr[] arLargeIcon = new IntPtr[1];
				IntPtr[] arSmallIcon = new IntPtr[1];								
				// The return count is ignored; success is judged by whether the handles are
				// non-zero.
				ExtractIconEx(Environment.SystemDirectory + @"\shell32.dll", pID, arLargeIcon, arSmallIcon, 1);

				// Make sure we have a valid small icon
				if(arSmallIcon[0] == System.IntPtr.Zero)
				{
					if(arLargeIcon[0] != System.IntPtr.Zero)
					{
						DestroyIcon(arLargeIcon[0]);
					}
					// With no small icon there is no entry: the large handle, if any, was freed
					// just above, and the outer catch returns the blank icon uncached.
					throw new Exception();
				}
				  
				// Pull the small icon and add it to our list
				oIcon1 = System.Drawing.Icon.FromHandle(arSmallIcon[0]);
				m_oImageListSmall.Images.Add(oIcon1);
				// The new image is last in the list, so its index is Count - 1; for example, the
				// first load after the constructor's blank image gets 1. Open and closed small
				// icons are the same here.
				oImageIndex.SmallIcon = m_oImageListSmall.Images.Count - 1;
				oImageIndex.OpenSmallIcon = oImageIndex.SmallIcon;

				// Try to use the returned larged icon
				try
				{
					if(arLargeIcon[0] == System.IntPtr.Zero)
					{
						// A missing large handle goes to the catch below, which reuses the small
						// icon so the large list still grows by exactly one.
						throw new Exception();
					}
					oIcon2 = System.Drawing.Icon.FromHandle(arLargeIcon[0]);
					m_oImageListLarge.Images.Add(oIcon2);
					oImageIndex.LargeIcon = m_oImageListLarge.Images.Count - 1;
				}
				catch(Exception e)
				{
					e = null;
					// Just use small icon
					m_oImageListLarge.Images.Add(oIcon1);
					oImageIndex.LargeIcon = m_oImageListLarge.Images.Count - 1;
				}
				// The cache entry holds only list indexes, not handles, so the handles can be
				// destroyed afterwards.
				m_oImageHash.Add(sKey, oImageIndex);

				DestroyIcon(arSmallIcon[0]);
				if(arLargeIcon[0] != System.IntPtr.Zero)
				{
					DestroyIcon(arLargeIcon[0]);
				}
				return oImageIndex;
			}
			catch(Exception e)
			{
				e = null;
				return m_oBlankIcon;
			}
		}

		
		/// <summary>
		/// Gets the icon for a file type from its extension alone, or a generic folder icon. The
		/// shell is asked about a placeholder file, so the result depends on the extension and not
		/// on any real file.
		/// </summary>
		public IconIndex GetIconIndex(bool pIsFodler, string pFileExt)
		{
			string sExt = null;
			uint dwFileAttribs;
			SHGFI dwFlags = SHGFI.SHGFI_USEFILEATTRIBUTES;

			if(pIsFodler)
			{
				sExt = FOLDER_KEY;
				dwFileAttribs = FILE_ATTRIBUTE_DIRECTORY;
			}
			else
			{
				sExt = pFileExt;
				dwFileAttribs = FILE_ATTRIBUTE_NORMAL;
			}


			// Folder requests use FOLDER_KEY, which the constructor already filled, so they
			// normally return here.
			if(m_oImageHash.Contains(sExt))
			{
				return (IconIndex)m_oImageHash[sExt];
			}

			// The placeholder is temp1 plus the extension in the temp folder; for example, ".txt"
			// gives temp1.txt, and an empty extension gives just temp1.
			string sTempFile = Path.GetTempPath() + "temp1" + pFileExt;
			bool bExists = false;

			// bExists is set only when this call creates the file, and the finally block deletes
			// the file only in that case, so a file that already existed is left in place.
			if(!File.Exists(sTempFile))
			{
				bExists = true;
				FileStream oFS = File.Create(sTempFile);
				oFS.Close();
			}

			try
			{
				IconIndex oImageIndex = new IconIndex();

				// Get the small icon first
				SHFILEINFO shFileInfo = new SHFILEINFO(true);
				int shFileInfoSize = Marshal.SizeOf(shFileInfo);

				Icon oIcon1 = null;
				Icon oIcon2 = null;

				// Makes two calls: first the small icon with SHGFI_SMALLICON, then the large icon
				// with the same flags minus it, since SHGFI_LARGEICON is zero.
				SHGFI dwIconFlags = dwFlags | SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON;
				SHGetFileInfo(sTempFile, 
					dwFileAttribs,
					out shFileInfo,
					(uint)shFileInfoSize,
					dwIconFlags);
 
				// Make sure we have a valid small icon
				if(shFileInfo.hIcon == System.IntPtr.Zero)
				{
					throw new Exception();
				}

				// Pull the small icon and add it to our list
				oIcon1 = System.Drawing.Icon.FromHandle(shFileInfo.hIcon);
				m_oImageListSmall.Images.Add(oIcon1);
				oImageIndex.SmallIcon = m_oImageListSmall.Images.Count - 1;
				oImageIndex.OpenSmallIcon = oImageIndex.SmallIcon;

				// Try to get the large icon
				try
				{
					dwIconFlags = dwFlags | SHGFI.SHGFI_ICON;
					SHGetFileInfo(sTempFile, dwFileAttribs, out shFileInfo, (uint)shFileInfoSize, dwIconFlags);

					if(shFileInfo.hIcon == System.IntPtr.Zero)
					{
						throw new Exception();
					}
					// Pul the icon from the handle, add it the list
					oIcon2 = System.Drawing.Icon.FromHandle(shFileInfo.hIcon);
					m_oImageListLarge.Images.Add(oIcon2);
					oImageIndex.LargeIcon = m_oImageListLarge.Images.Count - 1;
					DestroyIcon(oIcon2.Handle);
				}
				catch(Exception e)
				{
					e = null;
					m_oImageListLarge.Images.Add(oIcon1);
					oImageIndex.LargeIcon = m_oImageListLarge.Images.Count - 1;
				}

				// Both SHGetFileInfo calls filled the same struct, so the small handle is freed
				// through oIcon1, after the large-icon step has finished.
				DestroyIcon(oIcon1.Handle);
				m_oImageHash.Add(sExt, oImageIndex);
				return oImageIndex;
			}
			catch(Exception e)
			{
				e = null;
				// Icon location not found, just use blank
				return m_oBlankIcon;
			}
			finally
			{
				if(bExists)
				{
					File.Delete(sTempFile);
				}
			}
		}

		/// <summary>
		/// Gets the icon for a real shell item. Only non-root file-system folders, and
		/// non-file-system folders whose path ends in '/', use the shared folder key, and only when
		/// they are outside NetHood. Everything else is keyed by extension or path.
		/// </summary>
		public IconIndex GetIconIndex(Shell32.FolderItem pFolderItem)
		{
			Icon oIcon1 = null, oIcon2 = null;
			string sExt = null;
			uint dwFileAttribs = FILE_ATTRIBUTE_NORMAL;
			string sPath = pFolderItem.Path;
			SHGFI dwFlags = SHGFI.SHGFI_USEFILEATTRIBUTES;

			// Any path containing the NetHood name counts as a network item, whether or not it is
			// a folder.
			bool bIsNetwork = sPath.IndexOf(STR_NETHOOD) == -1 ? false : true;

			string sPath2 = pFolderItem.Name;
			if(pFolderItem.IsFolder)
			{
				// GetPathRoot of C:\ equals the path itself, so a drive skips the shared folder
				// icon and gets its own; C:\Temp does not equal its root, so it uses the shared
				// folder icon.
				if((pFolderItem.IsFileSystem && (Path.GetPathRoot(sPath) != sPath))
					|| (!pFolderItem.IsFileSystem && (sPath[sPath.Length - 1] == '/')))
				{
					if(!bIsNetwork)
					{
						sExt = FOLDER_KEY;
						dwFileAttribs = FILE_ATTRIBUTE_DIRECTORY;
					}
				}
			}

			if(bIsNetwork)
			{
				// Network items drop SHGFI_USEFILEATTRIBUTES, so the shell inspects the actual
				// item. SHGFI_LARGEICON is zero and adds no bit.
				dwFlags = SHGFI.SHGFI_LARGEICON;
			}

			// If we still haven't gotten a type, get if from the file extension
			if(sExt == null)
			{
				// Lowercased so ".TXT" and ".txt" share one entry. Executables, shortcuts, .com
				// and .ico files and names without an extension may each carry their own icon, so
				// their full path becomes the key; for example, C:\Tools\app.exe is cached by that
				// path, while C:\a\b.txt uses ".txt".
				sExt = Path.GetExtension(sPath).ToLower();
				if(sExt == null || (sExt.Length == 0) ||
					(sExt == ".exe") || (sExt == ".lnk") || (sExt == ".com") ||
					sExt == ".ico")
				{
					sExt = sPath;
				}
			
				// Set flags
				dwFileAttribs = FILE_ATTRIBUTE_NORMAL;
			}

			// See if we have a match for this type in the Hash
			if(m_oImageHash.Contains(sExt))
			{
				return (IconIndex)m_oImageHash[sExt];
			}

			try
			{
				IconIndex oImageIndex = new IconIndex();

				// Next, get the icon this extensions use
				// Get the small icon
				SHFILEINFO shFileInfo = new SHFILEINFO(true);
				int shFileInfoSize = Marshal.SizeOf(shFileInfo);

				SHGFI dwIconFlags = dwFlags | SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON;
				// Unlike the extension overload, this passes the item's real path. For non-network
				// items the SHGFI_USEFILEATTRIBUTES flag is still set, so the shell can work from
				// the name and attribute alone.
				SHGetFileInfo(sPath, 
					dwFileAttribs,
					out shFileInfo,
					(uint)shFileInfoSize,
					dwIconFlags);
 
				// Make sure we have a valid small icon
				if(shFileInfo.hIcon == System.IntPtr.Zero)
				{
					throw new Exception();
				}

				// Pull the small icon and add it to our list
				oIcon1 = System.Drawing.Icon.FromHandle(shFileInfo.hIcon);
				m_oImageListSmall.Images.Add(oIcon1);
				oImageIndex.SmallIcon = m_oImageListSmall.Images.Count - 1;
				oImageIndex.OpenSmallIcon = oImageIndex.SmallIcon;

				// Try to get the large icon
				try
				{
					dwIconFlags = dwFlags | SHGFI.SHGFI_ICON;
					SHGetFileInfo(sPath, dwFileAttribs, out shFileInfo, (uint)shFileInfoSize, dwIconFlags);

					if(shFileInfo.hIcon == System.IntPtr.Zero)
					{
						throw new Exception();
					}

					// Pull the large ico from the handle and add it ot our list
					oIcon2 = System.Drawing.Icon.FromHandle(shFileInfo.hIcon);
					m_oImageListLarge.Images.Add(oIcon2);
					oImageIndex.LargeIcon = m_oImageListLarge.Images.Count - 1;
					DestroyIcon(oIcon2.Handle);
				}
				catch(Exception e)
				{
					e = null;
					// If there is no large icon, just use the small
					m_oImageListLarge.Images.Add(oIcon1);
					oImageIndex.LargeIcon = m_oImageListLarge.Images.Count - 1;
				}

				DestroyIcon(oIcon1.Handle);
				m_oImageHash.Add(sExt, oImageIndex);
				return oImageIndex;
			}
			catch(Exception e)
			{
				e = null;
				// Icon location not found, just use blank
				return m_oBlankIcon;
			}
		}

		/// <summary>
		/// ImageIndex values taken from IconIndex.SmallIcon only make sense against this small
		/// list.
		/// </summary>
		public ImageList IconImageListSmall
		{
			get
			{
				return m_oImageListSmall;
			}
		}
		public ImageList IconImageListLarge
		{
			get
			{
				return m_oImageListLarge;
			}
		}
	}
}
