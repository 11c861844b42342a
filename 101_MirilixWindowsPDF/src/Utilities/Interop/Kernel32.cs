using System;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
    /// <summary>
    /// kernel32.dll declarations that the PDF library's DLL loader calls.
    /// </summary>
    internal static class Kernel32
    {
        private const string KERNEL32_DLL = "kernel32.dll";

        [DllImport(KERNEL32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport(KERNEL32_DLL, CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);
    }
}
