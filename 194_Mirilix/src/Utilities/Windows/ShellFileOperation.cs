/*
 * Copies, moves and deletes files through the shell's SHFileOperation, so the shell shows its own
 * progress, confirmation and undo handling. Move, Copy and Delete pick flags and call DoOperation.
 * DoOperation packs the path arrays into double-null-terminated strings in unmanaged memory, runs
 * the operation, frees the memory and then broadcasts a shell change notification. The result is
 * true only when the call returns zero and the user aborted nothing.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using Mirilix.Utilities.Interop;

namespace Mirilix.Utilities.Windows
{
    public class ShellFileOperation
    {
        /// <summary>
        /// Values are the wFunc codes the API expects; DoOperation casts them to uint.
        /// </summary>
        public enum FileOperations
        {
            FO_MOVE     = 0x0001,
            FO_COPY     = 0x0002,
            FO_DELETE   = 0x0003,
            FO_RENAME   = 0x0004,
        }
 
        [Flags]
        public enum FileOperationFlags
        {
            FOF_NONE                    = 0x0000,
            FOF_MULTIDESTFILES          = 0x0001,
            FOF_CONFIRMMOUSE            = 0x0002,
            FOF_SILENT                  = 0x0004,  // don't create progress/report
            FOF_RENAMEONCOLLISION       = 0x0008,
            FOF_NOCONFIRMATION          = 0x0010,  // Don't prompt the user.
            FOF_WANTMAPPINGHANDLE       = 0x0020,  // Fill in SHFILEOPSTRUCT.hNameMappings
                                        // Must be freed using SHFreeNameMappings
            FOF_ALLOWUNDO                  = 0x0040,
            FOF_FILESONLY                  = 0x0080,  // on *.*, do only files
            FOF_SIMPLEPROGRESS              = 0x0100,  // means don't show names of files
            FOF_NOCONFIRMMKDIR                  = 0x0200,  // don't confirm making any needed dirs
            FOF_NOERRORUI               = 0x0400,  // don't put up error UI
            FOF_NOCOPYSECURITYATTRIBS = 0x0800  
        }

        /// <summary>
        /// Builds the list format the API needs: each path followed by a null, plus one more null
        /// at the end. So {"a","b"} becomes "a\0b\0\0" and an empty array gives just "\0". A null
        /// array gives String.Empty.
        /// </summary>
        private string CombineStringArray(string[] stringArray)
        {
            StringBuilder strBuilder = new StringBuilder();
            if (stringArray == null) 
                return String.Empty;

            foreach(string s in stringArray)
            {
                strBuilder.Append(s);
                strBuilder.Append('\0');
            }
            strBuilder.Append('\0');
            return strBuilder.ToString();
        }

        /// <summary>
        /// FOF_ALLOWUNDO alone leaves the shell's usual confirmations and progress in place.
        /// </summary>
        public bool Move(IntPtr pHwnd, string[] pSourceFiles, string[] pDestFiles)
        {
            return DoOperation(pHwnd, ShellFileOperation.FileOperations.FO_MOVE,pSourceFiles,pDestFiles,ShellFileOperation.FileOperationFlags.FOF_ALLOWUNDO);
        }

        public bool Copy(IntPtr pHwnd, string[] pSourceFiles, string[] pDestFiles)
        {
            return DoOperation(pHwnd, ShellFileOperation.FileOperations.FO_COPY,pSourceFiles,pDestFiles,ShellFileOperation.FileOperationFlags.FOF_ALLOWUNDO);
        }

        /// <summary>
        /// Without recycling, only FOF_NOCONFIRMATION is set, so files are removed permanently with
        /// no prompt. With recycling, FOF_ALLOWUNDO replaces it, which sends the files to the
        /// Recycle Bin and leaves confirmation on.
        /// </summary>
        public bool Delete(IntPtr pHwnd, string[] pSourceFiles, bool pRecycle)
        {
            ShellFileOperation.FileOperationFlags flags = ShellFileOperation.FileOperationFlags.FOF_NOCONFIRMATION;
            if(pRecycle)
                flags = ShellFileOperation.FileOperationFlags.FOF_ALLOWUNDO;

            return DoOperation(pHwnd, ShellFileOperation.FileOperations.FO_DELETE,pSourceFiles,null,flags);
        }

        public bool DoOperation(IntPtr pHwnd, FileOperations pFileOpt, string[] pSourceFiles, string[] pDestFiles, FileOperationFlags pFlags)
        {
            Mirilix.Core.Utilities.Interop.Shell32.SHFILEOPSTRUCT fileOpStruct = new Mirilix.Core.Utilities.Interop.Shell32.SHFILEOPSTRUCT();
            fileOpStruct.hwnd = pHwnd;
            fileOpStruct.wFunc = (uint)pFileOpt;
            string pFrom =CombineStringArray(pSourceFiles);
            string pTo = CombineStringArray(pDestFiles);

            // Unmanaged copies are needed because the structure holds pointers; both are freed
            // right after the call.
            fileOpStruct.pFrom = Marshal.StringToHGlobalUni(pFrom);

            fileOpStruct.pTo = Marshal.StringToHGlobalUni(pTo); ;
            fileOpStruct.lpszProgressTitle = "";
            fileOpStruct.fAnyOperationsAborted =0;
            fileOpStruct.hNameMappings = IntPtr.Zero;
            // Several destinations, one for each source, need FOF_MULTIDESTFILES.
            if(pDestFiles != null && pDestFiles.Length > 1)
                pFlags |= FileOperationFlags.FOF_MULTIDESTFILES;
            // All defined flags fit in 16 bits, so the ushort cast keeps them.
            fileOpStruct.fFlags = (ushort)pFlags;
            int returnVal = Mirilix.Core.Utilities.Interop.Shell32.SHFileOperation(ref fileOpStruct);

            Marshal.FreeHGlobal(fileOpStruct.pFrom);
            Marshal.FreeHGlobal(fileOpStruct.pTo);

            // Tells the shell that anything may have changed so that open views refresh. It runs
            // even when the operation failed.
            Mirilix.Core.Utilities.Interop.Shell32.SHChangeNotify(0x7FFFFFFF, 3, IntPtr.Zero, IntPtr.Zero); //SHCNE_ALLEVENTS, SHCNF_DWORD

        if(returnVal != 0)
        {
            return false;
        }

        // Set when the user cancels part of the operation, which counts as failure even though the
        // call returned zero.
        if(fileOpStruct.fAnyOperationsAborted != 0)
        {            
            return false;
        }
        return true;
        }

    }
}
