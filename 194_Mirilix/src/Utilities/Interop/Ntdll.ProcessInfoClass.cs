// The NtQueryInformationProcess class number from winternl.h that Win32Util reads
// (Ntdll.PROCESSINFOCLASS.ProcessBasicInformation).
namespace Mirilix.Utilities.Interop
{
  public static partial class Ntdll
  {
    public enum PROCESSINFOCLASS
    {
      ProcessBasicInformation = 0,
    }
  }
}
