/*
 * Declares NtQueryInformationProcess, which fills a PROCESS_BASIC_INFORMATION record;
 * InheritedFromUniqueProcessId gives the parent process id.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Ntdll
	{
		private const string NTDLL_DLL = "ntdll.dll";

		/// <summary>
		/// The caller passes this struct's marshaled size as processInformationLength, and
		/// returnLength reports how many bytes were written.
		/// </summary>
		public struct PROCESS_BASIC_INFORMATION
		{
			public int ExitStatus;
			public int PebBaseAddress;
			public int AffinityMask;
			public int BasePriority;
			public uint UniqueProcessId;
			public uint InheritedFromUniqueProcessId;
		}

		[DllImport(NTDLL_DLL, EntryPoint = "NtQueryInformationProcess")]
		public static extern int NtQueryInformationProcess(
			System.IntPtr hProcess,
			int processInformationClass,
			ref PROCESS_BASIC_INFORMATION processBasicInformation,
			uint processInformationLength,
			out uint returnLength);
	}
}
