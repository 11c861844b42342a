using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Properties;

namespace Mirilix.Utilities.Windows
{
    /// <summary>
    /// Caches shell icons in two parallel image lists, small and large, and maps a cache key
    /// (extension, path or special name) to an IconIndex holding positions in both lists.
    /// </summary>
    public class Iconinator
    {
        public static string STR_DESKTOP = Resources.STR_DESKTOP;
        public static string STR_MY_COMPUTER = Resources.STR_MY_COMPUTER;
        public static string STR_MY_DOCUMENTS = Resources.STR_MY_DOCUMENTS;
        public static string STR_MY_NETWORK = Resources.STR_MY_NETWORK;
        public static string STR_ENTIRE_NETWORK = Resources.STR_ENTIRE_NETWORK;
        public static string STR_MICROSOFT_WIN_NET = Resources.STR_MICROSOFT_WIN_NET;
        public static string STR_NETHOOD = Resources.STR_NETHOOD;

        /// <summary>
        /// The numeric IDs are icon indexes passed straight to ExtractIconEx on shell32.dll, and
        /// LoadSpecialIcon maps each one to a cache key.
        /// </summary>
        public const int DESKTOP_ID = 34;
        public const int FOLDER_ID = 3;
        public const int FOLDER_OPEN_ID = 4;
        public const int ENTIRE_NETWORK_ID = 13;
        public const int MICROSOFT_WINDOWS_NETWORK_ID = 14;
        public const int SHARED_FOLDER_ID = 85;
        public const int MY_DOCUMENTS_ID = 20;
        public const int MY_DOCUMENTS_ID_XP = 126;
        public const int WORKGROUP_ID = 18;
        public const int DRIVE_ID = 8;

        ImageList _ImageListSmall;
        ImageList _ImageListLarge;
        IconIndex _DefaultIconIndex;
        Hashtable _Icons;

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
        /// <summary>
        /// Shared instance created by InitializeIconinator; FolderListViewItem reads it directly,
        /// so it must be set before any item is built.
        /// </summary>
        public static Iconinator Icons;

        #region

        /// <summary>
        /// method that must be called once to configure statics vars with special file folders
        /// </summary>
        public static void InitializeIconinator()
        {
            Application.EnableVisualStyles();
            Application.DoEvents();


            // Replaces the resource strings with the actual folder names taken from the special
            // folder paths, so comparisons use the names the file system shows.
            STR_DESKTOP = System.IO.Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            STR_MY_DOCUMENTS = System.IO.Path.GetFileName(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

            //Instantiate the Iconinator object
            Icons = new Iconinator();
        }

        /// <summary>
        /// The order matters: the first GetIconIndex call creates both image lists, sized from the
        /// first icon the shell returns, and everything after it adds to those lists.
        /// </summary>
        public Iconinator()
        {
            //init member vars
            _ImageListSmall = null;
            _ImageListLarge = null;
            _Icons = new Hashtable();

            //init _ImageListSmall and _ImageListLarge

            GetIconIndex(false, "txt");


            //init _DefaultIconIndex
            _DefaultIconIndex = new IconIndex();
            // A 1x1 blank image is added to both lists as the fallback for any icon lookup that
            // fails. This throws if the first lookup did not create both lists.
            Bitmap emptyImage = new Bitmap(1, 1);
            _ImageListSmall.Images.Add((Image)emptyImage.Clone());
            _ImageListLarge.Images.Add((Image)emptyImage.Clone());

            // If the small and large lists hold different counts at this point, the default index
            // points to a different slot in each list.
            _DefaultIconIndex.SmallIcon = _ImageListSmall.Images.Count - 1;
            _DefaultIconIndex.LargeIcon = _ImageListLarge.Images.Count - 1;
            _DefaultIconIndex.OpenSmallIcon = _ImageListSmall.Images.Count - 1;

            emptyImage.Dispose();


            // The "FOLDER" entry is replaced with the special folder icon, and its open state
            // comes from FOLDER_OPEN_ID. Remove comes before Add because Hashtable.Add throws on a
            // duplicate key.
            IconIndex openFolderIcon = this.LoadSpecialIcon(Iconinator.FOLDER_ID);
            openFolderIcon.OpenSmallIcon = LoadSpecialIcon(Iconinator.FOLDER_OPEN_ID).SmallIcon;
            _Icons.Remove("FOLDER");
            _Icons.Add("FOLDER", openFolderIcon);
        }
        #endregion

        /// <summary>
        /// ImageSize is fixed from the first icon extracted; every later image is scaled to this
        /// size.
        /// </summary>
        private void _LoadIconImageListSmallWithSize(Size size)
        {
            _ImageListSmall = new ImageList();
            _ImageListSmall.ColorDepth = ColorDepth.Depth32Bit;
            _ImageListSmall.ImageSize = size;
            _ImageListSmall.TransparentColor = Color.Transparent;
        }

        private void _LoadIconImageListLargeWithSize(Size size)
        {
            _ImageListLarge = new ImageList();
            _ImageListLarge.ColorDepth = ColorDepth.Depth32Bit;
            _ImageListLarge.ImageSize = size;
            _ImageListLarge.TransparentColor = Color.Transparent;
        }

        /// <summary>
        /// Returns the cached IconIndex for a known special ID. An unknown ID, or a failed
        /// extraction, returns the blank default entry.
        /// </summary>
        public IconIndex LoadSpecialIcon(int pID)
        {
            string cacheKey = null;

            switch (pID)
            {
                case DESKTOP_ID:
                    {
                        cacheKey = "EXPLORERFRAME";
                        break;
                    }
                case FOLDER_ID:
                    {
                        cacheKey = "FOLDER";
                        break;
                    }
                case FOLDER_OPEN_ID:
                    {
                        cacheKey = "FOLDER_OPEN";
                        break;
                    }
                case DRIVE_ID:
                    {
                        cacheKey = "DRIVE";
                        break;
                    }
                case ENTIRE_NETWORK_ID:
                    {
                        cacheKey = "SHELL32";
                        break;
                    }
                case MICROSOFT_WINDOWS_NETWORK_ID:
                    {
                        cacheKey = "NETWORK_PLACES";
                        break;
                    }
                case WORKGROUP_ID:
                    {
                        cacheKey = "WORKGROUP";
                        break;
                    }
                case MY_DOCUMENTS_ID:
                    {
                        cacheKey ="MY_DOCUMENTS";
                        break;
                    }
                // Both My Documents IDs share one cache key, so whichever loads first supplies the
                // icon for both.
                case MY_DOCUMENTS_ID_XP:
                    {
                        cacheKey ="MY_DOCUMENTS";
                        break;
                    }
                case SHARED_FOLDER_ID:
                    {
                        cacheKey = "SHARED_FOLDER";
                        break;
                    }

            }

            if (cacheKey == null)
            {
                return _DefaultIconIndex;
            }

            if (_Icons.Contains(cacheKey))
            {
                return ((IconIndex)_Icons[cacheKey]);
            }

            try
            {

                IconIndex index = new IconIndex();

                //the icon is not in our cache so create a new entry for it

                Icon smallIcon = null;
                Icon largeIcon = null;

                IntPtr[] smallIconPtr = new IntPtr[1];
                IntPtr[] largeIconPtr = new IntPtr[1];
                // ExtractIconEx fills the large-icon array before the small one. The names are
                // swapped here: the large handle is read as "smallIcon" and the small handle as
                // "largeIcon".
                UInt32 i = Mirilix.Core.Utilities.Interop.Shell32.ExtractIconEx(Environment.SystemDirectory+"\\shell32.dll",pID,smallIconPtr,largeIconPtr,1);

                if(largeIconPtr[0] == System.IntPtr.Zero) { if (smallIconPtr[0] != IntPtr.Zero) DestroyIcon(smallIconPtr[0]); throw new System.Exception(); }
                smallIcon = Icon.FromHandle(largeIconPtr[0]);

                _ImageListSmall.Images.Add(smallIcon);
                index.SmallIcon = _ImageListSmall.Images.Count - 1;
                index.OpenSmallIcon = index.SmallIcon;
                try
                {
                    //try to extract a large icon - if the function returns no errors, add it to the
                    //large image list - else use the small icon for both types 
                    if (smallIconPtr[0] == IntPtr.Zero)
                        throw new Exception();
                    largeIcon = Icon.FromHandle(smallIconPtr[0]);
                    _ImageListLarge.Images.Add(largeIcon);
                    index.LargeIcon = _ImageListLarge.Images.Count - 1;
                    largeIcon.Dispose();
                }
                catch (Exception)
                {
                    _ImageListLarge.Images.Add(smallIcon);
                    index.LargeIcon = _ImageListLarge.Images.Count - 1;
                }
                //add the IconIndex of the new icons to the hash table so the icon
                //at this index can be retrieved from any file of this type.
                _Icons.Add(cacheKey, index);
                smallIcon.Dispose();
                DestroyIcon(largeIconPtr[0]);
                if (smallIconPtr[0] != IntPtr.Zero) DestroyIcon(smallIconPtr[0]);
                return index;
            }
            catch (Exception)
            {
                return _DefaultIconIndex;
            }
        }

        /// <summary>
        /// Returns the appropriate icon index for the specified file extention or file path. Attempts
        /// to pool icons to minimize created bitmap resources.
        /// </summary>
        /// <param name="pFileExt">
        /// The extention of the browser file. I.E. "txt" or "pdf" etc.
        /// </param>
        /// <returns>
        /// The icon index of the appropriate file type, if one exists.
        /// </returns>
        public IconIndex GetIconIndex(bool pIsFodler,string pFileExt)
        {
            // Cache keys are the lowercased extension with its dot, "FOLDER" for folders, or the
            // full path for .lnk files, because each shortcut can show its own icon.
            string fileExt =null;
            UInt32 dwFileAttributes;
            Mirilix.Core.Utilities.Interop.Shell32.SHGFI flags = Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_USEFILEATTRIBUTES;

            if(pIsFodler)
            {
                fileExt = "FOLDER";
                dwFileAttributes =  0x10; //FILE_ATTRIBUTE_DIRECTORY;
            }
            else
            {
                if(pFileExt.StartsWith("."))
                {
                    fileExt = pFileExt.ToLower();
                }
                else
                {
                    // When given a path or a bare name such as "txt", only the extension is taken.
                    // For "txt" itself GetExtension returns an empty string, so all such inputs
                    // share the "" key.
                    fileExt = System.IO.Path.GetExtension(pFileExt).ToLower();
                }

                dwFileAttributes =  0x80; //FILE_ATTRIBUTE_NORMAL;
            }

            if (fileExt == ".lnk" && _Icons.Contains(pFileExt))
            {
                //don't pool shellicons for LNK - will be the same as other file types
                return ((IconIndex)_Icons[pFileExt]);
            }

            if (_Icons.Contains(fileExt))
            {
                return ((IconIndex)_Icons[fileExt]);
            }

            string path = pFileExt;
            bool fileCreated =false;
            try
            {

                // When the input is not an existing path, an empty temporary file with that suffix
                // is created so the shell has something to inspect. It is deleted in the finally
                // block only if this call created it.
                if(!File.Exists(path) && !Directory.Exists(path))
                {
                    path = System.IO.Path.GetTempPath() +"RandomPDFFilename" +pFileExt;
                    if(!File.Exists(path))
                    {
                        fileCreated = true;
                        FileStream fs = File.Create(path);
                        fs.Close();
                    }
                }
                IconIndex index = new IconIndex();

                //the icon is not in our cache so create a new entry for it
                
                Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO shfi = new Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO(true);
                int shfiSize = Marshal.SizeOf(shfi);
                Mirilix.Core.Utilities.Interop.Shell32.SHGFI flagsLargeIcon;
                Icon smallIcon =null;
                Icon largeIcon=null;
                flagsLargeIcon   = flags | Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_ICON | Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_SMALLICON;

                // SHGFI_USEFILEATTRIBUTES makes the shell choose the icon from the name and the
                // attribute value without reading the file.
                Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(path,dwFileAttributes,out shfi,(uint)shfiSize,flagsLargeIcon);
                if( shfi.hIcon==System.IntPtr.Zero)
                    throw new System.Exception();

                smallIcon = Icon.FromHandle(shfi.hIcon);
                       
                // The image lists are created lazily here, on the first lookup from the
                // constructor, sized to whatever the shell returned.
                if(_ImageListSmall ==null)
                    this._LoadIconImageListSmallWithSize(smallIcon.Size);

                _ImageListSmall.Images.Add(smallIcon);
                index.SmallIcon = _ImageListSmall.Images.Count - 1;
                index.OpenSmallIcon = index.SmallIcon;
                try
                {
                    //try to extract a large icon - if the function returns no errors, add it to the
                    //large image list - else use the small icon for both types                    
                    flagsLargeIcon   = flags | Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_ICON;
                    Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(path,dwFileAttributes,out shfi,(uint)shfiSize,flagsLargeIcon);
                    if( shfi.hIcon==System.IntPtr.Zero)
                        throw new System.Exception();

                    largeIcon = Icon.FromHandle(shfi.hIcon);

                    if(_ImageListLarge ==null)
                        this._LoadIconImageListLargeWithSize(largeIcon.Size);

                    _ImageListLarge.Images.Add(largeIcon);
                    index.LargeIcon = _ImageListLarge.Images.Count - 1;
                    DestroyIcon(largeIcon.Handle);
                    largeIcon.Dispose();
                }
                catch (Exception)
                {
                    // If the large icon fails, the small one is placed in the large list instead,
                    // which keeps the two lists growing together.
                    _ImageListLarge.Images.Add(smallIcon);
                    index.LargeIcon = _ImageListLarge.Images.Count - 1;
                }

                //add the IconIndex of the new icons to the hash table so the icon
                //at this index can be retrieved from any file of this type.
                DestroyIcon(smallIcon.Handle);
                smallIcon.Dispose();
                
                if (fileExt == ".lnk")
                {
                    _Icons.Add(pFileExt, index);
                }
                else
                {
                    _Icons.Add(fileExt, index);
                }


                return index;

            }
            catch (Exception)
            {
                return _DefaultIconIndex;
            }
            finally
            {
                if(fileCreated) File.Delete(path);
            }
        }

        /// <summary>
        /// Looks up the icon for a shell FolderItem. Executables, shortcuts, .cls and .dll files,
        /// and items with no extension are cached by full path, because their icons vary per file.
        /// </summary>
        public IconIndex GetIconIndex(global::Interop.Shell32.FolderItem pFolderItem)
        {
            string fileExt=null;
            string path = pFolderItem.Path;
            UInt32 dwFileAttributes;
            Mirilix.Core.Utilities.Interop.Shell32.SHGFI flags = Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_USEFILEATTRIBUTES;

            // Any path that contains the network neighbourhood folder name is treated as a
            // shortcut and never gets the plain folder icon.
            bool isShortcut = (path.IndexOf(Iconinator.STR_NETHOOD) != -1); 

            string name = pFolderItem.Name;

            //a file system folder that is not a volume root, or a non file system path ending in '/'
            bool useFolderIcon = pFolderItem.IsFolder
                && ((pFolderItem.IsFileSystem && (Path.GetPathRoot(path) != path))
                    || (!pFolderItem.IsFileSystem && path[path.Length - 1] == '/'))
                && !isShortcut;

            if(useFolderIcon)
            {
                fileExt = "FOLDER";
                dwFileAttributes =  0x10; //FILE_ATTRIBUTE_DIRECTORY;
            }
            else
            {
                if(isShortcut)
                {
                    // For these items the USEFILEATTRIBUTES flag is dropped, so the shell reads
                    // the real item rather than guessing from its name.
                    flags = Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_LARGEICON;
                }

                fileExt = Path.GetExtension(path).ToLower();

                if(fileExt == null || fileExt.Length ==0 || fileExt == ".cls" || fileExt == ".lnk" || fileExt ==".exe" || fileExt ==".dll")
                {
                        fileExt = path;
                }
                dwFileAttributes =  0x80; //FILE_ATTRIBUTE_NORMAL;
            }

            if (_Icons.Contains(fileExt))
            {
                return ((IconIndex)_Icons[fileExt]);
            }

            try
            {

                IconIndex index = new IconIndex();

                //the icon is not in our cache so create a new entry for it
                
                Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO shfi = new Mirilix.Core.Utilities.Interop.Shell32.SHFILEINFO(true);
                int shfiSize = Marshal.SizeOf(shfi);
                Mirilix.Core.Utilities.Interop.Shell32.SHGFI flagsLargeIcon;
                Icon smallIcon =null;
                Icon largeIcon=null;
                flagsLargeIcon   = flags | Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_ICON | Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_SMALLICON;

                Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(path,dwFileAttributes,out shfi,(uint)shfiSize,flagsLargeIcon);
                if( shfi.hIcon==System.IntPtr.Zero)
                    throw new System.Exception();

                smallIcon = Icon.FromHandle(shfi.hIcon);

                // This assumes the image lists already exist, which is true only after the
                // constructor has run.
                _ImageListSmall.Images.Add(smallIcon);
                index.SmallIcon = _ImageListSmall.Images.Count - 1;
                index.OpenSmallIcon = index.SmallIcon;
                try
                {
                    //try to extract a large icon - if the function returns no errors, add it to the
                    //large image list - else use the small icon for both types                    
                    flagsLargeIcon   = flags | Mirilix.Core.Utilities.Interop.Shell32.SHGFI.SHGFI_ICON;
                    Mirilix.Core.Utilities.Interop.Shell32.SHGetFileInfo(path,dwFileAttributes,out shfi,(uint)shfiSize,flagsLargeIcon);
                    if( shfi.hIcon==System.IntPtr.Zero)
                        throw new System.Exception();

                    largeIcon = Icon.FromHandle(shfi.hIcon);
                    _ImageListLarge.Images.Add(largeIcon);
                    index.LargeIcon = _ImageListLarge.Images.Count - 1;
                    DestroyIcon(largeIcon.Handle);
                    largeIcon.Dispose();
                }
                catch (Exception)
                {
                    _ImageListLarge.Images.Add(smallIcon);
                    index.LargeIcon = _ImageListLarge.Images.Count - 1;
                }

                DestroyIcon(smallIcon.Handle);
                smallIcon.Dispose();
                
                //add the IconIndex of the new icons to the hash table so the icon
                //at this index can be retrieved from any file of this type.      
                _Icons.Add(fileExt, index);
                
                return index;

            }
            catch (Exception)
            {
                return _DefaultIconIndex;
            }
        }


        /// <summary>
        /// Public method that returns a folder icon.
        /// </summary>
        /// <param name="pOpen">
        /// A flag to determine whether the icon is that of an open folder.
        /// </param>
        /// <param name="pLargeIcon">
        /// A flag to determine the size of the size of the icon to return.
        /// If true, then the icon is 32x32 pixles, else 16x16.
        /// </param>
        public System.Drawing.Image GetFolderIcon(bool pOpen, bool pLargeIcon)
        {

            // An empty extension with the folder flag resolves to the "FOLDER" cache entry; pOpen
            // selects the open small icon.
            IconIndex folderIndex = this.GetIconIndex(true, "");

            if (pLargeIcon) //return open/closed folder icon
            {
                return (_ImageListLarge.Images[folderIndex.LargeIcon]);
            }
            else
            {
                return (_ImageListSmall.Images[pOpen ? folderIndex.OpenSmallIcon : folderIndex.SmallIcon]);
            }

        }
        
        /// <summary>
        /// Public method that returns a file type icon
        /// </summary>
        /// <param name="pPathOrExtention">
        /// File extention or path of file to return the icon for.
        /// If the extension is ".lnk" then the actual lkn path must be 
        /// given, otherwise use the generic extentsion, I.E. ".txt"
        /// </param>
        /// <param name="pLargeIcon">
        /// A flag to determine the size of the size of the icon to return.
        /// If true, then the icon is 32x32 pixles, else 16x16.
        /// </param>
        public System.Drawing.Image GetIcon(string pPathOrExtention, bool pLargeIcon)
        {
            // A null argument returns null; every other input returns an image, falling back to
            // the blank default.
            if (pPathOrExtention != null)
            {
                IconIndex pIndex = this.GetIconIndex(false, pPathOrExtention);
                if (pLargeIcon)
                {
                    return (_ImageListLarge.Images[pIndex.LargeIcon]);
                }
                else
                {
                    return (_ImageListSmall.Images[pIndex.SmallIcon]);
                }
            }
            return null;
        }

        public System.Drawing.Image GetSpectialIcon(int pID, bool pLargeIcon)
        {

            IconIndex openFolderIcon = this.LoadSpecialIcon(pID);
            if (pLargeIcon)
            {
                return (_ImageListLarge.Images[openFolderIcon.LargeIcon]);
            }
            else
            {
                return (_ImageListSmall.Images[openFolderIcon.SmallIcon]);
            }
        }
        /// <summary>
        /// A public readonly property to access the System Image List
        /// with small icons in it. 
        /// </summary>
        public ImageList IconImageListSmall
        {
            get
            {
                return _ImageListSmall;
            }

        }

        /// <summary>
        /// A public readonly property to access the System Image List
        /// with large icons in it. 
        /// </summary>
        public ImageList IconImageListLarge
        {
            get
            {
                return _ImageListLarge;
            }
        }
 
        /// <summary>
        /// Get the system Small Icon Size 
        /// </summary>
        public Size IconSmallSize
        {
            get
            {
                return _ImageListSmall.ImageSize;
            }
        }

        /// <summary>
        /// Get the system Large Icon Size 
        /// </summary>
        public Size IconLargeSize
        {
            get
            {
                return _ImageListLarge.ImageSize;
            }
        }

    }//class

}//namespace
