/*
 * Implements the core's library-loading interface by passing each call straight to the Kernel32
 * wrappers, returning their raw handles and function addresses unchanged.
 */
using DradeZa.Dependencies;
using Mirilix.Utilities.Interop;
using System;

namespace Mirilix.Windows.PDF.Dependencies
{
    public class WinDllLoader : IDllLoader
    {
        #region IDllLoader Implementation

        public IntPtr GetProcAddress(IntPtr dllPointer, string functionName)
        {
            return Kernel32.GetProcAddress(dllPointer, functionName);
        }

        public IntPtr LoadLibrary(string dllFilePath)
        {
            return Kernel32.LoadLibrary(dllFilePath);
        }

        #endregion
    }
}
