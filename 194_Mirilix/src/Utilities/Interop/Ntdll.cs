/*
 * Declares NtQueryInformationProcess together with the basic-information struct it fills for a
 * given process handle.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
  public static partial class Ntdll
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

    /// <summary>
    /// PreserveSig keeps the NTSTATUS as the int result; zero means success, and returnLength
    /// reports the bytes written.
    /// </summary>
    [DllImport("ntdll.dll", PreserveSig = true)]
    public static extern int NtQueryInformationProcess(
      System.IntPtr hProcess,
      int processInformationClass,
      ref PROCESS_BASIC_INFORMATION processBasicInformation,
      uint processInformationLength, out uint returnLength);

  }
}
