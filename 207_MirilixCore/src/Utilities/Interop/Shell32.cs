/*
 * P/Invoke declarations and native structures for shell32.dll. They cover file information and
 * icons, special-folder lookup and folder browsing, ShellExecuteEx, file operations, change
 * notifications, the recent-documents list and app-bar messages. Each struct mirrors its native
 * layout field by field, so reordering fields or changing their types breaks marshalling. Where a
 * struct sets CharSet, its string fields are marshalled with the same character width as the
 * DllImport that uses it.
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
        /// The values are bits passed to SHGetFileInfo's uFlags and are combined with bitwise OR.
        /// SHGFI_LARGEICON is zero, so large icons are what a caller gets when SHGFI_SMALLICON is
        /// not set.
        /// </summary>
        public enum SHGFI
        {
            SHGFI_ICON = 0x000000100,
            SHGFI_DISPLAYNAME = 0x000000200,
            SHGFI_TYPENAME = 0x000000400,
            SHGFI_ATTRIBUTES = 0x000000800,
            SHGFI_ICONLOCATION = 0x000001000,
            SHGFI_EXETYPE = 0x000002000,
            SHGFI_SYSICONINDEX = 0x000004000,
            SHGFI_LINKOVERLAY = 0x000008000,
            SHGFI_SELECTED = 0x000010000,
            SHGFI_ATTR_SPECIFIED = 0x000020000,
            SHGFI_LARGEICON = 0x000000000,
            SHGFI_SMALLICON = 0x000000001,
            SHGFI_OPENICON = 0x000000002,
            SHGFI_SHELLICONSIZE = 0x000000004,
            SHGFI_PIDL = 0x000000008,
            SHGFI_USEFILEATTRIBUTES = 0x000000010,
        };

        /// <summary>
        /// CharSet.Auto matches the Auto setting on SHGetFileInfo, so the inline string buffers use
        /// the same character width as the entry point that fills them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// Both string fields are marshalled as fixed inline character arrays, 260 and 80
            /// characters long, to match the native structure's buffers.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;

            /// <summary>
            /// The bool argument is ignored. The constructor exists because a struct of this kind
            /// cannot declare a parameterless constructor, and it sets the strings to empty instead
            /// of null.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero;
                iIcon = 0;
                dwAttributes = 0;
                szDisplayName = "";
                szTypeName = "";
            }
        }

        public struct SH_ITEMID
        {
            public IntPtr cb;
            public byte abID;

            public SH_ITEMID(IntPtr pCB, byte pABID)
            {
                cb = pCB;
                abID = pABID;
            }
        }

        /// <summary>
        /// Before calling SHAppBarMessage, cbSize must be set to the marshalled size of this
        /// struct.
        /// </summary>
        public struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public uint uCallbackMessage;
            public uint uEdge;
            public User32.RECT rc;
            public System.IntPtr lParam;
        }

        /// <summary>
        /// pFrom and pTo must point to unmanaged Unicode path lists, each ending with an extra null
        /// character. Unicode here matches the Unicode import of SHFileOperation.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public IntPtr pFrom;
            public IntPtr pTo;
            public ushort fFlags;
            public uint fAnyOperationsAborted;
            public IntPtr hNameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpszProgressTitle;
        }

        /// <summary>
        /// Signature for BROWSEINFO.lpfn. The delegate is passed as a native function pointer, so
        /// it must stay referenced for as long as the browse dialog can call it.
        /// </summary>
        public delegate int BrowseCallBackProc(IntPtr hwnd,
                              int msg,
                              IntPtr lp,
                              IntPtr wp);

        public struct BROWSEINFO
        {
            public IntPtr hwndOwner;
            public IntPtr pidlRoot;
            public string pszDisplayName;
            public string lpszTitle;
            public uint ulFlags;
            public BrowseCallBackProc lpfn;
            public IntPtr lParam;
            public int iImage;
        }

        /// <summary>
        /// A class, so ShellExecuteEx gets a pointer to it. [In, Out] on that import copies
        /// hInstApp and hProcess back after the call. The caller must set cbSize to the marshalled
        /// size, because the constructor leaves it at 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public String lpVerb;
            public String lpFile;
            public String lpParameters;
            public String lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public String lpClass;
            public IntPtr hkeyClass;
            public int dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;

            public SHELLEXECUTEINFO()
            {
                cbSize = 0;
                fMask = 0;
                hwnd = IntPtr.Zero;
                lpVerb = null;
                lpFile = null;
                lpParameters = null;
                lpDirectory = null;
                nShow = 0;
                hInstApp = IntPtr.Zero;
                lpIDList = IntPtr.Zero;
                lpClass = null;
                hkeyClass = IntPtr.Zero;
                dwHotKey = 0;
                hIcon = IntPtr.Zero;
                hProcess = IntPtr.Zero;
            }
        };

        public struct ITEMIDLIST
        {
            public SH_ITEMID mkid;
        }

        [DllImport(SHELL32_DLL)]
        public static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out ITEMIDLIST ppidl);

        [DllImport(SHELL32_DLL)]
        public static extern IntPtr SHGetFolderLocation(IntPtr hwndOwner, uint nFolder,
                  IntPtr hToken, uint dwReserved, out IntPtr ppidl);

        /// <summary>
        /// Returns the item ID list of the chosen folder, or zero when the dialog is cancelled.
        /// SHGetPathFromIDList turns that list into a path.
        /// </summary>
        [DllImport(SHELL32_DLL)]
        public static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);

        /// <summary>
        /// The StringBuilder must already have room for a full path (260 characters), because the
        /// native call writes into it without a length argument.
        /// </summary>
        [DllImport(SHELL32_DLL, CharSet = CharSet.Unicode)]
        public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder Path);

        [DllImport(SHELL32_DLL)]
        public static extern void SHChangeNotify(uint wEventId, UInt32 uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// cbfileInfo should be the marshalled size of SHFILEINFO. The flags decide which fields of
        /// psfi are filled.
        /// </summary>
        [DllImport(SHELL32_DLL, CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbfileInfo, SHGFI uFlags);

        [DllImport(SHELL32_DLL, CharSet = CharSet.Auto)]
        public static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

        [DllImport(SHELL32_DLL, CharSet = CharSet.Auto)]
        public static extern bool ShellExecuteEx([In, Out] SHELLEXECUTEINFO execInfo);

        [DllImport(SHELL32_DLL, CharSet = CharSet.Unicode)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        [DllImport(SHELL32_DLL)]
        public static extern IntPtr ExtractAssociatedIcon(IntPtr hInst, string lpIconPath, ref short lpiIconIndex);

        [DllImport(SHELL32_DLL)]
        public static extern void SHAddToRecentDocs(uint uFlags, string pPath);

        [DllImport(SHELL32_DLL)]
        public static extern IntPtr SHAppBarMessage(int dwMessage, [In, Out] ref APPBARDATA pData);

        /// <summary>
        /// Flag for SHAddToRecentDocs saying pPath is a path string. That import sets no CharSet,
        /// so the string is marshalled as ANSI.
        /// </summary>
        public const uint SHARD_PATH = 0x00000002;
    }
}
