// Written for the build: Win32Util reads Ntdll.PROCESSINFOCLASS.ProcessBasicInformation, which stands
// nowhere in the tree (the NtQueryInformationProcess class number from winternl.h).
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
