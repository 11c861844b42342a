/*
 * Resolves exported native function addresses through kernel32 LoadLibrary and GetProcAddress. The
 * library handle is loaded on the first getStub call and cached, so later calls reuse that module
 * whatever path they pass.
 */
using Mirilix.JavaScript.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace Mirilix.JavaScript
{
    public class DefaultLibraryLoader : ILibraryLoader
    {
        public const string KERNEL32_DLL = "kernel32.dll";


        [DllImport(KERNEL32_DLL, EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr dllPointer, [MarshalAs(UnmanagedType.LPStr)] string functionName);

        [DllImport(KERNEL32_DLL, EntryPoint = "LoadLibrary", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        private IntPtr hModule = IntPtr.Zero;

        public IntPtr getStub(string key, string libraryPath)
        {
            // A failed load leaves hModule at zero, so the next call tries LoadLibrary again.
            if (hModule == IntPtr.Zero)
            {
                hModule = LoadLibrary(libraryPath);
            }

            var stubAddr = GetProcAddress(hModule, key);

            // A missing export raises an exception, so callers never receive IntPtr.Zero.
            if (stubAddr == IntPtr.Zero)
            {
                throw new Exception("Unable to resolve the requested key");
            }

            return stubAddr;
        }
    }
}
