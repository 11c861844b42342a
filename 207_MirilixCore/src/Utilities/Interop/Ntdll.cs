using System;
using System.Runtime.InteropServices;
namespace Mirilix.Core.Utilities.Interop;
public static class Ntdll
{
    public struct PROCESS_BASIC_INFORMATION
    {
        public int ExitStatus;
        public int PebBaseAddress;
        public int AffinityMask;
        public int BasePriority;
        public uint UniqueProcessId;
        public uint InheritedFromUniqueProcessId;
    }
    private const string NTDLL_DLL = "ntdll.dll";

    /// <summary>
    /// With information class 0 it fills PROCESS_BASIC_INFORMATION and returns an NTSTATUS, where 0
    /// means success. Pass the struct size as processInformationLength.
    /// </summary>
    [DllImport(NTDLL_DLL)]
    public static extern int NtQueryInformationProcess(IntPtr hProcess, int processInformationClass,
    ref PROCESS_BASIC_INFORMATION processBasicInformation, uint processInformationLength, out uint returnLength);
}
