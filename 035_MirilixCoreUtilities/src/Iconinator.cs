using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Windows.Forms;


namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// Caches shell icons in a small and a large image list, keyed by extension, path or
	/// special-icon key, so each icon is fetched from the shell once and every IconIndex points at
	/// matching slots in both lists.
	/// </summary>
	public class Iconinator
	{
		#region Constants

		// Attribute constants
		const string DESKTOP_KEY					= "Desktop:";
		const string FOLDER_KEY 					= "Folder:";
		const string FOLDER_OPEN_KEY 			= "Folder Open:";
		const string ENTIRE_NETWORK_KEY			= "Entire Network:";
		const string MICROSOFT_WINDOWS_NETWORK_KEY 	= "Microsoft Windows Network:";
		const string MY_DOCUMENTS_KEY  			= "My Documents:";
		const string WORKGROUP_KEY				= "Workgroup:";
		const string SHARED_FOLDER_KEY			= "Shared Folder:";
		const string DRIVE_KEY					= "Drive:";
		
		/// <summary>
		/// Icon indexes passed straight to ExtractIconEx on shell32.dll; each maps to one of the
		/// hash keys above in LoadSpecialIcon.
		/// </summary>
		public const int DESKTOP_ID					= 0x22;
		public const int FOLDER_ID 					= 0x03;
		public const int FOLDER_OPEN_ID 			= 0x04;
		public const int ENTIRE_NETWORK_ID			= 0x0D;
		public const int MICROSOFT_WINDOWS_NETWORK_ID 	= 0x0E;
		public const int SHARED_FOLDER_ID			= 0x55;
		public const int MY_DOCUMENTS_ID  			= 0x14;
		/// <summary>
		/// Shares MY_DOCUMENTS_KEY with MY_DOCUMENTS_ID, so whichever of the two loads first fills
		/// the cache entry both return.
		/// </summary>
		public const int MY_DOCUMENTS_ID_XP  		= 0x7E;
		public const int WORKGROUP_ID				= 0x12;
		public const int DRIVE_ID					= 0x08;

		// File attribute flags
		const uint FILE_ATTRIBUTE_DIRECTORY		= 0x10;
		const uint FILE_ATTRIBUTE_SYSTEM		= 0x40;
		const uint FILE_ATTRIBUTE_NORMAL		= 0x80;

		#endregion

		#region Member Variables

		private ImageList m_oImageListSmall;
		private ImageList m_oImageListLarge;
		private IconIndex m_oBlankIcon;
		private Hashtable m_oImageHash;

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		/// <summary>
		/// Backing field for Instance; it is a separate object from Icons, which
		/// InitializeIconinator creates, so the two can hold separate image lists.
		/// </summary>
		private static Iconinator _icons;
		public static Iconinator Icons;

		#endregion

		#region Main Public Methods
		
		/// <summary>
		/// Shared instance, created on first use
		/// </summary>
		public static Iconinator Instance
		{
			// Not locked, so two threads reaching this at once can each build an instance; only
			// one is kept.
			get
			{
			    if (_icons == null)
			    {
			        _icons = new Iconinator();
			    }

                return _icons;
			}
		}

        /// <summary>
        /// Main initialization - called once from Startup
        /// </summary>
		public static void InitializeIconinator()
        {
            // Runs before the constructor so the first icons are fetched with visual styles
            // already enabled.
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.DoEvents();
            // Replaces the localized defaults with the real folder names, e.g. a Desktop path of
            // C:\Users\x\Desktop gives "Desktop".
            STR_DESKTOP = System.IO.Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            STR_MY_DOCUMENTS = System.IO.Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                   

            Icons = new Iconinator();
        }

		/// <summary>
		/// The Icon-inator Constructor - creates a HashTable for quicker lookup and set up some inital icons
		/// </summary>
		public Iconinator()
		{
			m_oImageListSmall = null;
			m_oImageListLarge = null;
			// The hash maps extension, path or special key to an IconIndex; one key is stored at
			// most once because Hashtable.Add throws on a duplicate key.
			m_oImageHash = new Hashtable();

            // When constructed always get a registered file type icon (pdf)
			GetIconIndex(false, ".pdf");

			// Create none
			m_oBlankIcon = new IconIndex();
			// Fetching .pdf first is what builds both image lists; the lines below use them and
			// would throw on null if that fetch failed.
			var oImageSmall = new Bitmap(1, 1);
			m_oImageListSmall.Images.Add((Image)oImageSmall.Clone());
			m_oImageListLarge.Images.Add((Image)oImageSmall.Clone());
			// The 1x1 blank goes into both lists so the same index pair works for failures;
			// LargeIcon and SmallIcon are equal only if both lists were equal in length before.
			m_oBlankIcon.SmallIcon		= m_oImageListSmall.Images.Count-1;
			m_oBlankIcon.LargeIcon		= m_oImageListLarge.Images.Count-1;
			m_oBlankIcon.OpenSmallIcon	= m_oImageListSmall.Images.Count-1;
			oImageSmall.Dispose();

			// Folder icon
			var oFolder						= LoadSpecialIcon(FOLDER_ID);
			// The folder entry has its open small icon replaced by the open-folder icon, so the
			// cached FOLDER_KEY entry is removed and re-added with both.
			oFolder.OpenSmallIcon			= LoadSpecialIcon(FOLDER_OPEN_ID).SmallIcon;
			// Remove first because LoadSpecialIcon may already have added FOLDER_KEY, and Add
			// would throw on a duplicate.
			m_oImageHash.Remove(FOLDER_KEY);
			m_oImageHash.Add(FOLDER_KEY, oFolder);
		}

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Builder for the small image list
		/// </summary>
		/// <param name="pSize">The size of the icon we are building</param>
		private void BuildImageListSmall(Size pSize)
		{
			// Size comes from the first icon fetched; later icons are scaled to it by the
			// ImageList.
			m_oImageListSmall = new ImageList();
			m_oImageListSmall.ColorDepth	= ColorDepth.Depth32Bit;
			m_oImageListSmall.ImageSize 	= pSize;
			m_oImageListSmall.TransparentColor = Color.Transparent;
		}

		/// <summary>
		/// Builder for the large image list
		/// </summary>
		/// <param name="pSize">The size of the icon we are building</param>
		private void BuildImageListLarge(Size pSize)
		{
			m_oImageListLarge = new ImageList();
			m_oImageListLarge.ColorDepth	= ColorDepth.Depth32Bit;
			m_oImageListLarge.ImageSize 	= pSize;
			m_oImageListLarge.TransparentColor = Color.Transparent;
		}
		
		#endregion
		
		#region Special Icon Methods
		
		/// <summary>
		/// Builds arrays of Special system icons
		/// </summary>
		/// <param name="pID">ID of icon that we want to load</param>
		/// <returns>Index of the icon in the icon Array</returns>
		public IconIndex LoadSpecialIcon(int pID)
		{
			// Translate the needed icon in to a string to be used as a hash key
			string oSpecialHashKey = null;
			// IDs not listed here get the blank icon, never an extraction.
			switch (pID)
			{
				case  DESKTOP_ID: 	oSpecialHashKey = DESKTOP_KEY; 			break; 
				case  FOLDER_ID: 	oSpecialHashKey = FOLDER_KEY; 			break; 
				case  FOLDER_OPEN_ID: 	oSpecialHashKey = FOLDER_OPEN_KEY; 		break;
				case  ENTIRE_NETWORK_ID: oSpecialHashKey = ENTIRE_NETWORK_KEY; 		break;
				case  MICROSOFT_WINDOWS_NETWORK_ID: oSpecialHashKey = MICROSOFT_WINDOWS_NETWORK_KEY; break;
				case  MY_DOCUMENTS_ID: oSpecialHashKey = MY_DOCUMENTS_KEY;		break;
				case  MY_DOCUMENTS_ID_XP: oSpecialHashKey = MY_DOCUMENTS_KEY;		break;
				case  WORKGROUP_ID:	oSpecialHashKey = WORKGROUP_KEY;			break;
				case  SHARED_FOLDER_ID: oSpecialHashKey = SHARED_FOLDER_KEY;		break;
				case  DRIVE_ID: 	oSpecialHashKey = DRIVE_KEY;				break;
			}
			if (oSpecialHashKey == null)	// Don't have an ID
				return m_oBlankIcon;

            // Use hash for quicker lookup
			if (m_oImageHash.Contains(oSpecialHashKey))
				return (IconIndex)m_oImageHash[oSpecialHashKey];
			
			try
			{
				IconIndex oIconIndex = new IconIndex();
				Icon oSmallIcon = null;
				Icon oLargeIcon = null;

				// Get 2 IntPtr pointers for the large & small icons we are going to extract
				IntPtr[] arrLargeIcon = {IntPtr.Zero};
				IntPtr[] arrSmallIcon = {IntPtr.Zero};
				
				// Sets the largeicon and smallicon IntPtr pointer to the resources in Shell32
				Interop.Shell32.ExtractIconEx(System.Environment.SystemDirectory + "\\shell32.dll", pID, arrLargeIcon, arrSmallIcon, 1);
				if (arrSmallIcon[0] == IntPtr.Zero)
				{
					if (arrLargeIcon[0] != IntPtr.Zero)
						DestroyIcon(arrLargeIcon[0]);
					throw new Exception();
				}

				// Gets the small icon
				oSmallIcon = Icon.FromHandle(arrSmallIcon[0]);
				m_oImageListSmall.Images.Add(oSmallIcon);
				// Index equals the new last slot because Add appends.
				oIconIndex.SmallIcon = m_oImageListSmall.Images.Count-1;
				oIconIndex.OpenSmallIcon = oIconIndex.SmallIcon;
				
				try
				{	// 2 places where exception can be hit, large icon call could fail (getting IntPtr will work)
					if (arrLargeIcon[0] == IntPtr.Zero)
						throw new Exception();
					
					// Gets the large icon
					oLargeIcon = Icon.FromHandle(arrLargeIcon[0]);
					m_oImageListLarge.Images.Add(oLargeIcon);
					oIconIndex.LargeIcon = m_oImageListLarge.Images.Count-1;
       
					// release the icon after Icon object closes
					oLargeIcon.Dispose();
				}
				catch(Exception)
				{
                    // If we cannot find the large icon use the small icon
					m_oImageListLarge.Images.Add(oSmallIcon);
					oIconIndex.LargeIcon = m_oImageListLarge.Images.Count-1;
				}
				m_oImageHash.Add(oSpecialHashKey, oIconIndex);
				
				// Releases system resources
				oSmallIcon.Dispose();
				DestroyIcon(arrSmallIcon[0]);
				if (arrLargeIcon[0] != IntPtr.Zero)
					DestroyIcon(arrLargeIcon[0]);
				return oIconIndex;
			}
			catch(Exception )
			{
				// Any failure, including a null image list before initialization, yields the
				// shared blank entry.
				return m_oBlankIcon;
			}
		}
		#endregion

		#region Folder\File Icon Methods
		
		/// <summary>
		/// Main build Icon method that called by all others to get the IconIndex
		/// </summary>
		/// <param name="pIsFodler">Whether the select item is a folder</param>
		/// <param name="pFileExt">Extention or path of the file we want</param>
		/// <returns>Index of the icon from the Icon Array that will be populated</returns>
		public IconIndex GetIconIndex(bool pIsFodler, string pFileExt)
		{
			string oFileExt = null;
			uint uiAttribute;

			// Flags only used if the item is not in the hash
			Interop.Shell32.SHGFI uiFlag = Interop.Shell32.SHGFI.SHGFI_USEFILEATTRIBUTES;
			if (pIsFodler)
			{	// Folder 
				oFileExt = FOLDER_KEY;
				uiAttribute = FILE_ATTRIBUTE_DIRECTORY;
			}
			else	// File
			{
                // Determine the file extension to use as a hash key
				if (pFileExt.StartsWith(".")) 			// Its an extention
					oFileExt = pFileExt.ToLower();
				else											// Its a path
					oFileExt = System.IO.Path.GetExtension(pFileExt).ToLower();

                // Normal files don't exist
                uiAttribute = FILE_ATTRIBUTE_NORMAL;
			}
			// Files with extention types can
			// have the same extention but different
			// icons, such as .exe and .lnk
			if (oFileExt == ".lnk" && m_oImageHash.Contains(pFileExt))
				return (IconIndex)m_oImageHash[pFileExt];

            // Use hash for quicker lookup
			if (m_oImageHash.Contains(oFileExt))
				return (IconIndex)m_oImageHash[oFileExt];

			// Fake out the system by adding an extention to win OS extentions like (.tmp)
			// that get appended with .lnk
			string oRealFileExt = pFileExt;
            bool removeTemp = false;
			try
			{
                if (!File.Exists(oRealFileExt) && !Directory.Exists(oRealFileExt))
                {
                    // For a missing path, a temp file named with the extension is used, e.g.
                    // ".pdf" becomes %TEMP%temp1.pdf; for a full path the whole path is appended.
                    oRealFileExt = System.IO.Path.GetTempPath() + "temp1" + pFileExt;

                    if (!File.Exists(oRealFileExt))
                    {
                        // Only a temp file created here is deleted in finally; an existing one is
                        // left alone.
                        removeTemp = true;
                        File.Create(oRealFileExt).Close();
                    }
                }
			    var oIconIndex = new IconIndex();
				Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO oFileInfo = new Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO(true);
				int iFlags = Marshal.SizeOf(typeof(Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO));
				Mirilix.Core.Utilities.Interop.Shell32.SHGFI oIconType;
				Icon oSmallIcon = null;
				Icon oLargeIcon = null;
				
				// Get SMALL Icon
				oIconType = uiFlag | Interop.Shell32.SHGFI.SHGFI_ICON | Interop.Shell32.SHGFI.SHGFI_SMALLICON;
				Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(oRealFileExt, uiAttribute, out oFileInfo, (uint)iFlags, oIconType);

				if (oFileInfo.hIcon == IntPtr.Zero)
					throw new Exception();
					
				oSmallIcon = Icon.FromHandle(oFileInfo.hIcon);

                // Instantiate the image list never instance was created
				if (m_oImageListSmall == null)
					BuildImageListSmall(oSmallIcon.Size);
				
				m_oImageListSmall.Images.Add(oSmallIcon);
				oIconIndex.SmallIcon = m_oImageListSmall.Images.Count-1;
				oIconIndex.OpenSmallIcon = oIconIndex.SmallIcon;
				
				try	// 2 places where exception can be hit, large icon call could fail (getting IntPtr will work)
				{
					// Get LARGE Icon
					oIconType = uiFlag | Interop.Shell32.SHGFI.SHGFI_ICON | Interop.Shell32.SHGFI.SHGFI_LARGEICON;
					Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(oRealFileExt, uiAttribute, out oFileInfo, (uint)iFlags, oIconType);
				
					if (oFileInfo.hIcon == IntPtr.Zero)
						throw new Exception();

					oLargeIcon = Icon.FromHandle(oFileInfo.hIcon);

                    if (m_oImageListLarge == null)
                        BuildImageListLarge(oLargeIcon.Size);

					m_oImageListLarge.Images.Add(oLargeIcon);
					oIconIndex.LargeIcon = m_oImageListLarge.Images.Count-1;

					// release the icon after Icon object closes
					DestroyIcon(oLargeIcon.Handle);
					oLargeIcon.Dispose();
				
				}
				catch(Exception)
				{	// If we can't find large Icon use small Icon
					m_oImageListLarge.Images.Add(oSmallIcon);
					oIconIndex.LargeIcon = m_oImageListLarge.Images.Count-1;
				}
				
				// release the icon after Icon object closes
				DestroyIcon(oSmallIcon.Handle);
				oSmallIcon.Dispose();

				// Add throws if the key is already there, and that lands in the catch, so a race
				// or repeat returns the blank icon.
				if (oFileExt == ".lnk")	// Only files (never folders) can be non extention based - Add it back to the list
					m_oImageHash.Add(pFileExt, oIconIndex);
				else
					m_oImageHash.Add(oFileExt, oIconIndex);
				return oIconIndex;
			}
			catch(Exception)
			{
                // On failure, return the index to the blank icon
				return m_oBlankIcon;
			}
			finally // Cleanup our tempfile at the end of the process
			{
				if (removeTemp)
					File.Delete(oRealFileExt);
			}
		}

		/// <summary>
		/// Return Image Index from Shell FolderItem
		/// </summary>
		/// <param name="pFolderItem">A Folder item is an item selected from the BrowseForFolders dialog</param>
		/// <returns>Index of the icon from the Icon Array that will be populated</returns>
		public IconIndex GetIconIndex(global::Interop.Shell32.FolderItem pFolderItem)
		{
			string oFileExt = null;
			
			// File or directory
			string file = pFolderItem.Path;
			uint uiAttribute;

            // Flags only used if the item is not in the hash
			Interop.Shell32.SHGFI uiFlag = Interop.Shell32.SHGFI.SHGFI_USEFILEATTRIBUTES;
			// Network neighbourhood items get the large flag in place of SHGFI_USEFILEATTRIBUTES,
			// so the shell reads the real item.
			bool bNetHood = file.IndexOf(STR_NETHOOD) != -1;
			
			// Folders count as plain folders unless they are a drive root or, outside the file
			// system, do not end in '/'; those fall through to a per-item lookup.
			if (pFolderItem.IsFolder && 
				((pFolderItem.IsFileSystem && System.IO.Path.GetPathRoot(file) != file) ||
				(!pFolderItem.IsFileSystem && /* Detects if remote */ file[file.Length-1] == '/')) &&
				!bNetHood)
			{
				oFileExt = FOLDER_KEY;
				uiAttribute = FILE_ATTRIBUTE_DIRECTORY;
			}
			else
			{
				if (bNetHood)
				{	// Big icons for net specific icons
					uiFlag = Interop.Shell32.SHGFI.SHGFI_LARGEICON;
				}

				oFileExt = System.IO.Path.GetExtension(file).ToLower();
				// Items whose icon depends on the file itself, or that have no extension, are
				// keyed by full path instead of extension.
				if (oFileExt == null || oFileExt.Length == 0 ||
					oFileExt == ".exe" || oFileExt == ".lnk" || 
					oFileExt == ".com" || oFileExt == ".ico")
					oFileExt = file;

				uiAttribute = FILE_ATTRIBUTE_NORMAL;
			}
			
            // Use hash for quicker lookup
			if (m_oImageHash.Contains(oFileExt))
				return (IconIndex)m_oImageHash[oFileExt];

			try
			{
				IconIndex oIconIndex = new IconIndex();
				Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO oFileInfo = new Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO(true);

				int iFlags = Marshal.SizeOf(typeof(Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO));
				Mirilix.Core.Utilities.Interop.Shell32.SHGFI oIconType;
				Icon oSmallIcon = null;
				Icon oLargeIcon = null;
				
				// Get SMALL Icon
				oIconType = uiFlag | Interop.Shell32.SHGFI.SHGFI_ICON | Interop.Shell32.SHGFI.SHGFI_SMALLICON;
				Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(file, uiAttribute, out oFileInfo, (uint)iFlags, oIconType);

				if (oFileInfo.hIcon == IntPtr.Zero)
					throw new Exception();
					
				oSmallIcon = Icon.FromHandle(oFileInfo.hIcon);
				m_oImageListSmall.Images.Add(oSmallIcon);
				oIconIndex.SmallIcon = m_oImageListSmall.Images.Count-1;
				oIconIndex.OpenSmallIcon = oIconIndex.SmallIcon;
				
				try	// 2 places where exception can be hit, large icon call could fail (getting IntPtr will work)
				{
					// Get LARGE Icon Object
					oIconType = uiFlag | Interop.Shell32.SHGFI.SHGFI_ICON | Interop.Shell32.SHGFI.SHGFI_LARGEICON;
					Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(file, uiAttribute, out oFileInfo, (uint)iFlags, oIconType);

					if (oFileInfo.hIcon == IntPtr.Zero)
						throw new Exception();

					oLargeIcon = Icon.FromHandle(oFileInfo.hIcon);
					
					m_oImageListLarge.Images.Add(oLargeIcon);
					oIconIndex.LargeIcon = m_oImageListLarge.Images.Count-1;
					DestroyIcon(oLargeIcon.Handle);
					oLargeIcon.Dispose();
				
				}
				catch(Exception)
				{	// If we can't find large Icon use small Icon
					m_oImageListLarge.Images.Add(oSmallIcon);
					oIconIndex.LargeIcon = m_oImageListLarge.Images.Count-1;
				}
				DestroyIcon(oSmallIcon.Handle);
				oSmallIcon.Dispose();
				// Throws on an existing key; the catch then returns the blank icon.
				m_oImageHash.Add(oFileExt, oIconIndex);
				return oIconIndex;
			}
			catch(Exception)
			{
				return m_oBlankIcon;
			}
		}
		#endregion

		#region External Helper Methods
		/// <summary>
		/// Build the image (determines if small or large icon to return)
		/// </summary>
		/// <param name="pOpen">Whether the folder is open or closed</param>
		/// <param name="pLargeIcon">Whether the desired icon should be small or large</param>
		/// <returns>Image for the desired icon</returns>
		public Image GetFolderIcon(bool pOpen, bool pLargeIcon)
		{
			// The folder key never uses the path, so an empty string is enough; pOpen selects the
			// open small icon.
			IconIndex oIconIndex = GetIconIndex(true, "");

			if(pLargeIcon)
				return m_oImageListLarge.Images[oIconIndex.LargeIcon];
				
			return m_oImageListSmall.Images[pOpen ? oIconIndex.OpenSmallIcon : oIconIndex.SmallIcon];
		}

		/// <summary>
		/// Passed and path and determines if small or large icon to return
		/// </summary>
		/// <param name="pPathOrExtention">The file extention or the path to a file</param>
		/// <param name="pLargeIcon">Whether the desired icon should be small or large</param>
		/// <returns>Image for the desired icon</returns>
		public Image GetIcon(string pPathOrExtention, bool pLargeIcon)
		{
			// Null gives null; any other string is looked up as an extension or path.
			if (pPathOrExtention != null)
			{
				IconIndex oIconIndex = GetIconIndex(false, pPathOrExtention);

				if (pLargeIcon)
					return m_oImageListLarge.Images[oIconIndex.LargeIcon];
				return m_oImageListSmall.Images[oIconIndex.SmallIcon];
			}
			return null;
		}

		/// <summary>
		/// Function to get the small or large image of a System (special) icon
		/// </summary>
		/// <param name="pID">ID of the special icon</param>
		/// <param name="pLargeIcon">Whether the desired icon should be small or large</param>
		/// <returns>Image for the desired icon</returns>
		public Image GetSpectialIcon(int pID, bool pLargeIcon)
		{
			IconIndex oIconIndex = LoadSpecialIcon(pID);

			if (pLargeIcon)
				return m_oImageListLarge.Images[oIconIndex.LargeIcon];
			return m_oImageListSmall.Images[oIconIndex.SmallIcon];
		}
		#endregion
		
		#region Public Properties
		/// <summary>
		/// Get the small image list object
		/// </summary>
		public ImageList IconImageListSmall
		{
			get {return m_oImageListSmall;}
		}

		/// <summary>
		/// Get the large image list object
		/// </summary>
		public ImageList IconImageListLarge
		{
			get {return m_oImageListLarge;}
		}

		/// <summary>
		/// Get the image size for the small image list
		/// </summary>
		public Size IconSmallSize
		{
			get {return m_oImageListSmall.ImageSize;}
		}

		/// <summary>
		/// Get the image size for the large image list
		/// </summary>
		public Size IconLargeSize
		{
			get {return m_oImageListLarge.ImageSize; }
		}

		#endregion
		
		#region Public Constants
		/// <summary>
		/// Static initializers read the localized strings when the type is first used;
		/// InitializeIconinator overwrites two of them.
		/// </summary>
		public static string STR_DESKTOP 		  	= Core.Localization.CoreLoc.Translated.STR_DeskTop; // Localdesktop folder name
		public static string STR_MY_COMPUTER 		= Core.Localization.CoreLoc.Translated.STR_MyComputer;
		public static string STR_MY_DOCUMENTS  		= Core.Localization.CoreLoc.Translated.STR_MyDocuments; // MyDocuments folder name
		public static string STR_MY_NETWORK 		= Core.Localization.CoreLoc.Translated.STR_MyNetwork;
		public static string STR_ENTIRE_NETWORK		= Core.Localization.CoreLoc.Translated.STR_EntireNetwork;
		public static string STR_MICROSOFT_WIN_NET 	= Core.Localization.CoreLoc.Translated.STR_MicrosoftWinNet;
		public static string STR_NETHOOD		   	= Core.Localization.CoreLoc.Translated.STR_NetHood;
		#endregion
	}

}
