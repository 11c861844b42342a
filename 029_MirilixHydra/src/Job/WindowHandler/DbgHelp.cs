using System;
using System.Runtime.InteropServices;

namespace Mirilix.Hydra.Job.WindowHandler
{
    /// <summary>
    /// Win32 PE data-directory indices and a DbgHelp import used to locate data directories in a
    /// mapped image.
    /// </summary>
    class DbgHelp
    {
        #region PEDir
        /// Export Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_EXPORT = 0;
        /// Import Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_IMPORT = 1;
        /// Resource Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_RESOURCE = 2;
        /// Exception Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_EXCEPTION = 3;
        /// Security Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_SECURITY = 4;
        /// Base Relocation Table
        public const Int32 IMAGE_DIRECTORY_ENTRY_BASERELOC = 5;
        /// Debug Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_DEBUG = 6;
        /// Architecture Specific Data
        public const Int32 IMAGE_DIRECTORY_ENTRY_ARCHITECTURE = 7;
        /// RVA of GP
        public const Int32 IMAGE_DIRECTORY_ENTRY_GLOBALPTR = 8;
        /// TLS Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_TLS = 9;
        /// Load Configuration Directory
        public const Int32 IMAGE_DIRECTORY_ENTRY_LOAD_CONFIG = 10;
        /// Bound Import Directory in headers
        public const Int32 IMAGE_DIRECTORY_ENTRY_BOUND_IMPORT = 11;
        /// Import Address Table
        public const Int32 IMAGE_DIRECTORY_ENTRY_IAT = 12;
        /// Delay Load Import Descriptors
        public const Int32 IMAGE_DIRECTORY_ENTRY_DELAY_IMPORT = 13;
        /// COM Runtime descriptor
        public const Int32 IMAGE_DIRECTORY_ENTRY_COM_DESCRIPTOR = 14;
        #endregion

        #region Dummies
        /// <summary>
        /// Entry point ImageDirectoryEntryToData in Dbghelp.dll; DirectoryEntry takes one of the
        /// indices above, and Size receives the directory size.
        /// </summary>
        [DllImport(@"Dbghelp.dll", EntryPoint = "ImageDirectoryEntryToData")]
        public static extern PIMAGE_IMPORT_DESCRIPTOR ImageDirectoryEntryToData(
          IntPtr Base, bool MappedAsImage, UInt16 DirectoryEntry, out IntPtr Size);

        /// <summary>
        /// Field order mirrors the native import descriptor: five 32-bit values, with Name and the
        /// thunks as relative addresses.
        /// </summary>
        public class PIMAGE_IMPORT_DESCRIPTOR
        {
            public Int32 OriginalFirstThunk;
            public Int32 TimeDateStamp;
            public Int32 ForwarderChain;
            public Int32 Name;
            public Int32 FirstThunk;
        }
        #endregion Dummies       
    }
}
