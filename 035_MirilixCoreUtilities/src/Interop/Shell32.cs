/*
 * Declares P/Invoke entry points into shell32.dll, with the structures, flags enum and callback
 * delegate they marshal. Callers fill a structure, pass it to the matching function and read the
 * results back through out or ref parameters; the class itself keeps no state. Handles and item ID
 * lists returned by these calls are owned by the caller and must be released with the matching
 * platform function.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
    public static class Shell32
    {
        private const string SHELL32_DLL = "shell32.dll";

        /// <summary>
        /// Tells SHAddToRecentDocs that pPath is an ANSI path string, which agrees with that
        /// declaration's default ANSI string marshalling.
        /// </summary>
        public const uint SHARD_PATH = 0x00000002;

        /// <summary>
        /// nFolder takes a CSIDL value; the int result is an HRESULT, zero on success.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "SHGetSpecialFolderLocation")]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner,
                                                             int nFolder,
                                                             out ITEMIDLIST ppidl);

        [DllImport(SHELL32_DLL, EntryPoint = "SHGetFolderLocation")]
        public static extern IntPtr SHGetFolderLocation(IntPtr hwndOwner,
                                                        uint nFolder,
                                                        IntPtr hToken,
                                                        uint dwReserved,
                                                        out IntPtr ppidl);

        /// <summary>
        /// Returns the chosen folder's item ID list, or IntPtr.Zero if the user cancels; the caller
        /// frees the returned list.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "SHBrowseForFolder")]
        public static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);

        /// <summary>
        /// The native call writes into Path, so give it a capacity of at least 260 characters; it
        /// returns false when the list has no file-system path.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint="SHGetPathFromIDList", CharSet = CharSet.Unicode)]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder Path);

        [DllImport(SHELL32_DLL, EntryPoint = "SHChangeNotify")]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// cbfileInfo must be the marshalled size of SHFILEINFO. With SHGFI_SYSICONINDEX the return
        /// value is the system image list handle, and with SHGFI_ICON the caller must destroy the
        /// hIcon handle.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath,
                                                   uint dwFileAttributes,
                                                   out SHFILEINFO psfi,
                                                   uint cbfileInfo,
                                                   SHGFI uFlags);

        /// <summary>
        /// Returns the number of icons extracted; an nIconIndex of -1 with null arrays returns the
        /// file's icon count instead.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
        public static extern uint ExtractIconEx(string lpszFile,
                                                  int nIconIndex,
                                                  IntPtr[] phiconLarge,
                                                  IntPtr[] phiconSmall,
                                                  uint nIcons);

        /// <summary>
        /// Because SHELLEXECUTEINFO is a class, it is passed by reference, and [In, Out] copies
        /// hProcess and hInstApp back after the call; set cbSize to its marshalled size first.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "ShellExecuteEx", CharSet = CharSet.Auto)]
        public static extern bool ShellExecuteEx([In, Out] SHELLEXECUTEINFO execInfo);


        /// <summary>
        /// Returns zero on success; a user cancel shows up in fAnyOperationsAborted instead.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);


        [DllImport(SHELL32_DLL, EntryPoint="ExtractAssociatedIcon")]
        public static extern IntPtr ExtractAssociatedIcon(IntPtr hInst, string lpIconPath, ref short lpiIconIndex);


        /// <summary>
        /// Passing null as pPath clears the recent documents list.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "SHAddToRecentDocs")]
        public static extern void SHAddToRecentDocs(uint uFlags, string pPath);


        /// <summary>
        /// Set pData.cbSize before the call; fields such as rc and uEdge are written back on
        /// return.
        /// </summary>
        [DllImport(SHELL32_DLL, EntryPoint = "SHAppBarMessage")]
        public static extern IntPtr SHAppBarMessage(int dwMessage, [In, Out] ref APPBARDATA pData);


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// Fixed inline buffers of 260 and 80 characters reproduce the native layout, so the
            /// marshalled size matches what SHGetFileInfo expects.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;

            public SHFILEINFO(bool b)
            {
                this.hIcon = IntPtr.Zero; this.iIcon = 0; this.dwAttributes = 0; this.szDisplayName = ""; this.szTypeName = "";
            }
        }

        public struct SH_ITEMID
        {
            public IntPtr cb;
            public byte abID;

            public SH_ITEMID(IntPtr pCB, byte pABID)
            {
                this.cb = pCB; this.abID = pABID;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpVerb;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpFile;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpParameters;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            [MarshalAs(UnmanagedType.LPTStr)] public string lpClass;
            public IntPtr hkeyClass;
            public int dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;

            public SHELLEXECUTEINFO()
            {
                this.cbSize = 0; this.fMask = 0; this.hwnd = IntPtr.Zero; this.lpVerb = null; this.lpFile = null; this.lpParameters = null;
                this.lpDirectory = null; this.nShow = 0; this.hInstApp = IntPtr.Zero; this.lpIDList = IntPtr.Zero; this.lpClass = null;
                this.hkeyClass = IntPtr.Zero; this.dwHotKey = 0; this.hIcon = IntPtr.Zero; this.hProcess = IntPtr.Zero;
            }
        }

        public struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public uint uCallbackMessage;
            public uint uEdge;
            public User32.RECT rc;
            public IntPtr lParam;
		}

        /// <summary>
        /// Values combine with bitwise OR. SHGFI_LARGEICON is zero, so a large icon is the default
        /// whenever SHGFI_SMALLICON (1) is absent, and SHGFI_ICON | SHGFI_SMALLICON gives 0x101.
        /// </summary>
        public enum SHGFI : int
        {
            SHGFI_ICON = 0x000000100,     // get icon
            SHGFI_DISPLAYNAME = 0x000000200,     // get display name
            SHGFI_TYPENAME = 0x000000400,     // get type name
            SHGFI_ATTRIBUTES = 0x000000800,     // get attributes
            SHGFI_ICONLOCATION = 0x000001000,     // get icon location
            SHGFI_EXETYPE = 0x000002000,     // return exe type
            SHGFI_SYSICONINDEX = 0x000004000,     // get system icon index
            SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon
            SHGFI_SELECTED = 0x000010000,     // show icon in selected state
            SHGFI_ATTR_SPECIFIED = 0x000020000,     // get only specified attributes
            SHGFI_LARGEICON = 0x000000000,     // get large icon
            SHGFI_SMALLICON = 0x000000001,     // get small icon
            SHGFI_OPENICON = 0x000000002,     // get open icon
            SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon
            SHGFI_PIDL = 0x000000008,     // pszPath is a pidl
            /// <summary>
            /// With this flag, pszPath need not exist; dwFileAttributes is used instead, so a name
            /// like "x.pdf" fetches that type's icon.
            /// </summary>
            SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute
        }

        public struct BROWSEINFO
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            public String pszDisplayName;
            public String lpszTitle;
            public uint ulFlags;
            /// <summary>
            /// Keep a managed reference to this delegate until SHBrowseForFolder returns, or the
            /// collector may reclaim it while the dialog still calls it.
            /// </summary>
            public BrowseCallBackProc lpfn;
            /// <summary>
            /// Whatever is stored here is handed back to the callback as its fourth argument.
            /// </summary>
            public IntPtr lParam;
            public int iImage;
        }

        public delegate int BrowseCallBackProc(IntPtr hwnd,
                                               int msg,
                                               IntPtr lp,
                                               IntPtr wp);

        public struct ITEMIDLIST
        {
            public SH_ITEMID mkid;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            /// <summary>
            /// These are raw pointers because the shell expects paths that each end in a null
            /// character, with an extra null closing the list; the caller allocates and frees that
            /// memory.
            /// </summary>
            public IntPtr pFrom;
            public IntPtr pTo;
            public ushort fFlags;
            public uint fAnyOperationsAborted;
            public IntPtr hNameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszProgressTitle;
        }

    }
}
