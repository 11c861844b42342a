using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// kernel32.dll declarations that the core utilities call (DLL search path, loading a DLL and
    /// its exports, memory and processor counts) and the DateTime to SYSTEMTIME conversion CertUtil uses.
    /// </summary>
    public static class Kernel32
    {
        private const string KERNEL32_DLL = "kernel32.dll";

        [StructLayout(LayoutKind.Sequential)]
        public class MEMORYSTATUSEX
        {
            public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public IntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        [DllImport(KERNEL32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        [DllImport(KERNEL32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport(KERNEL32_DLL, CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Loads the DLL and returns its handle; a DLL that cannot be loaded throws a
        /// Win32Exception with the system's error code and the file name.
        /// </summary>
        public static IntPtr LoadLibraryChecked(string pFileName)
        {
            IntPtr hModule = LoadLibrary(pFileName);
            if (hModule == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), pFileName);
            }
            return hModule;
        }

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        [DllImport(KERNEL32_DLL)]
        public static extern void GetSystemInfo(out SYSTEM_INFO lpSystemInfo);

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern IntPtr GlobalAlloc(uint uFlags, UIntPtr dwBytes);

        /// <summary>Allocates a global memory block of the given size (the clipboard's data blocks).</summary>
        public static IntPtr GlobalAlloc(uint uFlags, uint dwBytes)
        {
            return GlobalAlloc(uFlags, new UIntPtr(dwBytes));
        }

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport(KERNEL32_DLL, SetLastError = true)]
        public static extern int GetProcessAffinityMask(IntPtr hProcess, out IntPtr lpProcessAffinityMask, out IntPtr lpSystemAffinityMask);

        /// <summary>Fills a SYSTEMTIME with the fields of the given DateTime, as they stand.</summary>
        public static SYSTEMTIME ToSystemTime(DateTime pDateTime)
        {
            return new SYSTEMTIME
            {
                wYear = (ushort)pDateTime.Year,
                wMonth = (ushort)pDateTime.Month,
                wDayOfWeek = (ushort)pDateTime.DayOfWeek,
                wDay = (ushort)pDateTime.Day,
                wHour = (ushort)pDateTime.Hour,
                wMinute = (ushort)pDateTime.Minute,
                wSecond = (ushort)pDateTime.Second,
                wMilliseconds = (ushort)pDateTime.Millisecond,
            };
        }
    }
}
