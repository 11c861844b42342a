/*
 * Declares P/Invoke bindings into advapi32.dll for the service control manager, process token
 * queries, looking up an account from a SID, registry keys and values, and CryptoAPI provider
 * contexts and keys, together with the records and enums those calls marshal. A service handle
 * comes from OpenSCManager and then OpenService or CreateService, and each such handle is released
 * with CloseServiceHandle. Registry handles opened from HkeyLocalMachine or HkeyCurrentUser are
 * released with RegCloseKey. Every import sets SetLastError, so Marshal.GetLastWin32Error gives
 * the cause after a failed call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace Mirilix.Core.Utilities.Interop
{
	/// <summary>
	/// See http://msdn.microsoft.com/en-us/library/windows/desktop/bb540467(v=vs.85).aspx
	/// </summary>
	public static class AdvApi32
	{
		/// <summary>
		/// see http://www.pinvoke.net/default.aspx/Structures/QUERY_SERVICE_CONFIG.html
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class QUERY_SERVICE_CONFIG
		{
			/// <summary>
			/// The fields follow the native record order: three 32-bit values, two string pointers,
			/// the tag, then three more string pointers. The strings point into the buffer that
			/// QueryServiceConfig filled, so that buffer must stay allocated until
			/// Marshal.PtrToStructure has copied them.
			/// </summary>
			[MarshalAs(UnmanagedType.U4)]
			public UInt32 dwServiceType;
			[MarshalAs(UnmanagedType.U4)]
			public UInt32 dwStartType;
			[MarshalAs(UnmanagedType.U4)]
			public UInt32 dwErrorControl;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpBinaryPathName;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpLoadOrderGroup;
			[MarshalAs(UnmanagedType.U4)]
			public UInt32 dwTagID;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpDependencies;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpServiceStartName;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpDisplayName;
		}

		private const string ADVAPI32_DLL = "advapi32.dll";
		
		/// <summary>
		/// Imports with no CharSet marshal strings as ANSI and bind the A entry point. A zero
		/// return means failure, and a nonzero handle is later passed to CloseServiceHandle.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError=true)]
		public static extern IntPtr OpenSCManager(string pMachineName, string pDatabaseName,
			SCMDesiredAccess dwDesiredAccess);

		/// <summary>
		/// lpdwTagId is a raw pointer so that IntPtr.Zero can be passed when no tag is wanted. A
		/// zero return means the service was not created.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern IntPtr CreateService(IntPtr hSCManager, string lpServiceName,
			string lpDisplayName, SCMDesiredAccess dwDesiredAccess,
			CreateServiceServiceType dwServiceType, CreateServiceStartType dwStartType, 
			CreateServiceErrorControl dwErrorControl, string lpBinaryPathName, 
			string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies, 
			string lpServiceStartName, string lpPassword);

		/// <summary>
		/// Each value names one info level passed as dwInfoLevel. The only ChangeServiceConfig2
		/// overload here takes a SERVICE_DESCRIPTION, so it is used with
		/// SERVICE_CONFIG_DESCRIPTION.
		/// </summary>
		[Flags]
		public enum ChangeServiceConfigType
		{
			SERVICE_CONFIG_DELAYED_AUTO_START_INFO = 3,
			SERVICE_CONFIG_DESCRIPTION = 1,
			SERVICE_CONFIG_FAILURE_ACTIONS = 2,
			SERVICE_CONFIG_FAILURE_ACTIONS_FLAG = 4,
			SERVICE_CONFIG_PRESHUTDOWN_INFO = 7,
			SERVICE_CONFIG_REQUIRED_PRIVILEGES_INFO = 6,
			SERVICE_CONFIG_SERVICE_SID_INFO = 5,
		}

		public struct SERVICE_DESCRIPTION
		{
			public string lpDescription;
		}

		/// <summary>
		/// lpInfo is passed by reference, so the native side receives a pointer to a record that
		/// holds the string pointer. The call returns false on failure.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern bool ChangeServiceConfig2(IntPtr hService,
			ChangeServiceConfigType dwInfoLevel,
			[MarshalAs(UnmanagedType.Struct)]ref SERVICE_DESCRIPTION lpInfo);

		/// <summary>
		/// Marks the service for deletion, and removal finishes only after every handle to it is
		/// closed, so CloseServiceHandle still has to follow.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern bool DeleteService(IntPtr hService);

		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern bool CloseServiceHandle(IntPtr hSCObject);

		/// <summary>
		/// Both OpenService overloads marshal the access argument as a 32-bit value and differ only
		/// in which enum supplies the bits.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName,
			SCMDesiredAccess dwDesiredAccess);

		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern IntPtr OpenService(
			IntPtr hSCManager,
			string lpServiceName,
			ServiceDesiredAccess dwDesiredAccess );

		/// <summary>
		/// dwNumServiceArgs must equal the length of lpServiceArgVectors, and 0 with null starts
		/// the service with no arguments.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern bool StartService(
			IntPtr hService,
			int dwNumServiceArgs, string[] lpServiceArgVectors);
		
		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/security/security/openprocesstoken.asp
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern Int32 OpenProcessToken (IntPtr ProcessHandle, TOKEN_DESIRED_ACCESS DesiredAccess, ref IntPtr TokenHandle); 

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/security/security/gettokeninformation.asp
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern Int32 GetTokenInformation (IntPtr TokenHandle, TOKEN_INFORMATION_CLASS TokenInformationClass, IntPtr TokenInformation, Int32 TokenInformationLength, ref Int32 ReturnLength);
	
		// Structures / types
	
		[StructLayout(LayoutKind.Sequential)] 
		public struct _SID_AND_ATTRIBUTES { 
			/// <summary>
			/// Sid points into the buffer that GetTokenInformation filled for TokenUser, so it
			/// stays valid only while that buffer is allocated, for example while it is passed to
			/// LookupAccountSid.
			/// </summary>
			public IntPtr Sid;
			public Int32 Attributes;
		}

		// SID of the token user
		public struct TOKEN_USER {
			/// <summary>
			/// Mirrors the start of the buffer that GetTokenInformation returns for TokenUser.
			/// </summary>
			public _SID_AND_ATTRIBUTES User;
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/security/security/lookupaccountsid.asp
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern Int32 LookupAccountSid (string lpSystemName, IntPtr lpSid, StringBuilder lpName, ref Int32 cchName, StringBuilder lpReferencedDomainName, ref Int32 cchReferencedDomainName, ref Int32 peUse);

		// Structures / types
		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/security/security/_security_constants.asp
		[Flags]
		public enum TOKEN_INFORMATION_CLASS
		{
			/// <summary>
			/// Numbering starts at 1 and each later member adds one, so TokenSessionId is 12. Each
			/// member selects one class rather than a bit.
			/// </summary>
			TokenUser = 1,
			TokenGroups,
			TokenPrivileges,
			TokenOwner,
			TokenPrimaryGroup,
			TokenDefaultDacl,
			TokenSource,
			TokenType,
			TokenImpersonationLevel,
			TokenStatistics,
			TokenRestrictedSids,
			TokenSessionId
		}

		// See http://msdn.microsoft.com/library/default.asp?url=/library/en-us/security/security/_security_access_mask.asp
		[Flags]
		public enum TOKEN_DESIRED_ACCESS
		{
			/// <summary>
			/// TOKEN_QUERY is the right that GetTokenInformation needs on the token handle, and the
			/// two rights can be combined with |.
			/// </summary>
			TOKEN_QUERY = 0x00000008,
			TOKEN_ADJUST_PRIVILEGES = 0x00000020,
		}

		/// <summary>
		/// CharSet.Unicode binds the W entry point, which matches the LPWStr fields of
		/// QUERY_SERVICE_CONFIG. The usual sequence calls with cbBufSize 0 to learn pcbBytesNeeded,
		/// allocates that many bytes, calls again, and then reads the buffer with PtrToStructure.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool QueryServiceConfig(IntPtr hService, IntPtr intPtrQueryConfig, uint cbBufSize, out uint pcbBytesNeeded);


		/// <summary>
		/// These are exclusive states, so compare them with == rather than testing bits.
		/// </summary>
		public enum CurrentState
		{
			SERVICE_STOPPED = 0x00000001,
			SERVICE_START_PENDING = 0x00000002,
			SERVICE_STOP_PENDING = 0x00000003,
			SERVICE_RUNNING = 0x00000004,
			SERVICE_CONTINUE_PENDING = 0x00000005,
			SERVICE_PAUSE_PENDING = 0x00000006,
			SERVICE_PAUSED = 0x00000007,
		}

		/// <summary>
		/// These are independent bits in dwControlsAccepted, so test each one with &amp;.
		/// </summary>
		[Flags]
		public enum ControlsAccepted
		{
			SERVICE_ACCEPT_STOP = 0x00000001,
			SERVICE_ACCEPT_PAUSE_CONTINUE = 0x00000002,
			SERVICE_ACCEPT_SHUTDOWN = 0x00000004,
			SERVICE_ACCEPT_PARAMCHANGE = 0x00000008,
			SERVICE_ACCEPT_NETBINDCHANGE = 0x00000010,
			SERVICE_ACCEPT_PRESHUTDOWN = 0x00000100
		}

		/// <summary>
		/// SERVICE_INTERACTIVE_PROCESS is combined with one of the WIN32 types, for example 0x10 |
		/// 0x100 = 0x110.
		/// </summary>
		[Flags]
		public enum CreateServiceServiceType
		{
			SERVICE_FILE_SYSTEM_DRIVER = 0x00000002,
			SERVICE_KERNEL_DRIVER = 0x00000001,
			SERVICE_WIN32_OWN_PROCESS = 0x00000010,
			SERVICE_WIN32_SHARE_PROCESS = 0x00000020,
			SERVICE_INTERACTIVE_PROCESS = 0x00000100

		}

		/// <summary>
		/// Start types are exclusive values from 0 to 4, and BOOT and SYSTEM start apply to
		/// drivers.
		/// </summary>
		[Flags]
		public enum CreateServiceStartType
		{
			SERVICE_AUTO_START = 0x00000002,
			SERVICE_BOOT_START = 0x00000000,
			SERVICE_DEMAND_START = 0x00000003,
			SERVICE_DISABLED = 0x00000004,
			SERVICE_SYSTEM_START = 0x00000001
		}

		/// <summary>
		/// Exactly one of these values is passed per service.
		/// </summary>
		[Flags]
		public enum CreateServiceErrorControl
		{
			SERVICE_ERROR_CRITICAL = 0x00000003,
			SERVICE_ERROR_IGNORE = 0x00000000,
			SERVICE_ERROR_NORMAL = 0x00000001,
			SERVICE_ERROR_SEVERE = 0x00000002
		}

		/// <summary>
		/// SC_MANAGER_ALL_ACCESS holds every listed bit, because 0x01+0x02+0x04+0x08+0x10+0x20 =
		/// 0x3F, plus the standard rights 0xF0000.
		/// </summary>
		[Flags]
		public enum SCMDesiredAccess
		{
			SC_MANAGER_ALL_ACCESS = 0x000F003F,
			SC_MANAGER_CREATE_SERVICE = 0x00000002,
			SC_MANAGER_CONNECT = 0x00000001,
			SC_MANAGER_ENUMERATE_SERVICE = 0x00000004,
			SC_MANAGER_LOCK = 0x00000008,
			SC_MANAGER_MODIFY_BOOT_CONFIG = 0x00000020,
			SC_MANAGER_QUERY_LOCK_STATUS = 0x00000010
		}

		/// <summary>
		/// STOP needs SERVICE_STOP access on the handle, PAUSE and CONTINUE need
		/// SERVICE_PAUSE_CONTINUE, and INTERROGATE needs SERVICE_INTERROGATE.
		/// </summary>
		public enum ControlCode
		{
			SERVICE_CONTROL_STOP = 1,
			SERVICE_CONTROL_PAUSE = 2,
			SERVICE_CONTROL_CONTINUE = 3,
			SERVICE_CONTROL_INTERROGATE = 4,
			SERVICE_CONTROL_PARAMCHANGE = 6,
			SERVICE_CONTROL_NETBINDADD = 7,
			SERVICE_CONTROL_NETBINDREMOVE = 8,
			SERVICE_CONTROL_NETBINDENABLE = 9,
			SERVICE_CONTROL_NETBINDDISABLE = 10
		}

		/// <summary>
		/// The low part 0x1FF of SERVICE_ALL_ACCESS is the sum of the nine listed rights from 0x1
		/// to 0x100, and 0xF0000 adds the standard rights.
		/// </summary>
		[Flags]
		public enum ServiceDesiredAccess
		{
			SERVICE_ALL_ACCESS = 0xF01FF,
			SERVICE_CHANGE_CONFIG = 0x00000002,
			SERVICE_ENUMERATE_DEPENDENTS = 0x00000008,
			SERVICE_INTERROGATE = 0x00000080,
			SERVICE_PAUSE_CONTINUE = 0x00000040,
			SERVICE_QUERY_CONFIG = 0x00000001,
			SERVICE_QUERY_STATUS = 0x00000004,
			SERVICE_START = 0x00000010,
			SERVICE_STOP = 0x00000020,
			SERVICE_USER_DEFINED_CONTROL = 0x00000100
		}

		/// <summary>
		/// Seven 32-bit values in native order, which ControlService fills as its out parameter.
		/// </summary>
		public struct SERVICE_STATUS
		{
			CreateServiceServiceType dwServiceType; CurrentState dwCurrentState; ControlsAccepted dwControlsAccepted; int dwWin32ExitCode, dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint;
		}

		/// <summary>
		/// A WOW64 bit is ORed with other rights to choose the registry view, for example KEY_READ
		/// | KEY_WOW64_64KEY = 0x20119.
		/// </summary>
		[Flags]
		public enum SAREnum
		{
			KEY_ALL_ACCESS = 0xF003F,
			KEY_CREATE_LINK = 0x20,
			KEY_CREATE_SUB_KEY = 0x4,
			KEY_ENUMERATE_SUB_KEYS = 0x8,
			KEY_EXECUTE = 0x20019,
			KEY_NOTIFY = 0x10,
			KEY_QUERY_VALUE = 0x1,
			KEY_READ = 0x20019,
			KEY_SET_VALUE = 0x2,
			KEY_WOW64_32KEY = 0x200,
			KEY_WOW64_64KEY = 0x100,
			KEY_WRITE = 0x20006
		}

		/// <summary>
		/// Predefined root keys are passed as the UIntPtr hKey of RegCreateKeyEx and RegOpenKeyEx.
		/// </summary>
		public static readonly UIntPtr HkeyLocalMachine = new UIntPtr(0x80000002u);
		public static readonly UIntPtr HkeyCurrentUser = new UIntPtr(0x80000001u);

		/// <summary>
		/// Returns false on failure, and lpServiceStatus receives the latest status that the
		/// service reported.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool ControlService(IntPtr hService, ControlCode dwControl, out SERVICE_STATUS lpServiceStatus);

		/// <summary>
		/// The registry calls return a Win32 error code, with 0 meaning success. An existing key is
		/// opened rather than recreated, and lpdwDisposition then reports 2 instead of 1. reserved
		/// must be 0.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern int RegCreateKeyEx
		(
			 UIntPtr hKey //HKEY_LOCAL_MACHINE
			,string lpSubKey
			,int reserved
			,string lpClass
			,uint ulOptions
			,SAREnum samDesired
			,IntPtr lpSecurityAttributes
			,out IntPtr phkResult
			,out int lpdwDisposition
		);

		/// <summary>
		/// Fails with a nonzero code when the subkey does not exist, because it never creates one.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern int RegOpenKeyEx
		(
			 UIntPtr hKey //HKEY_LOCAL_MACHINE
			,string lpSubKey
			,uint ulOptions
			,SAREnum samDesired
			,out IntPtr phkResult
		);

		/// <summary>
		/// cbData is the number of bytes to store, normally data.Length, and lpType is the registry
		/// value type code.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern int RegSetValueEx
		(
		IntPtr hKey,
		string lpValueName,
		int reserved,
		uint lpType,
		byte[] data,
		int cbData
			);

		/// <summary>
		/// With no CharSet the string is marshalled as ANSI, so cbData counts ANSI bytes including
		/// the terminator, for example 4 for "abc".
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern int RegSetValueEx
		(
		IntPtr hKey,
		string lpValueName,
		int reserved,
		uint lpType,
		string data,
		int cbData
			);

		/// <summary>
		/// Returns 0 on success and a Win32 error code otherwise.
		/// </summary>
		[DllImport(ADVAPI32_DLL, SetLastError = true)]
		public static extern int RegDeleteValue(IntPtr hKey, string lpSubKey);

		/// <summary>
		/// Passing IntPtr.Zero as data makes the call return only the type and the required size in
		/// dataSize, so the caller can allocate a buffer of that size and call again.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegQueryValueEx
		(
			IntPtr hKey,
			string lpValueName,
			int reserved,
			ref uint lpType,
			IntPtr data,
			ref int dataSize
		);

		/// <summary>
		/// On input, dataSize is the array length in bytes. On return it is the number of bytes
		/// written, or the size needed when the array is too small.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegQueryValueEx
		(
			IntPtr hKey,
			string lpValueName,
			int reserved,
			ref uint lpType,
			[Out] byte[] data,
			ref int dataSize
		);

		/// <summary>
		/// This overload is for 32-bit values, so dataSize is 4.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegQueryValueEx
		(
			IntPtr hKey,
			string lpValueName,
			int reserved,
			ref uint lpType,
			ref int data,
			ref int dataSize
		);

		/// <summary>
		/// dataSize counts bytes, not characters, so a StringBuilder with a capacity of 260
		/// characters is passed as 520.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegQueryValueEx
		(
			IntPtr hKey,
			string lpValueName,
			int reserved,
			ref uint lpType,
			[Out] StringBuilder data,
			ref int dataSize
		);

		/// <summary>
		/// Releases handles obtained from RegCreateKeyEx or RegOpenKeyEx.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegCloseKey(IntPtr hKey);

		/// <summary>
		/// Blocks until the key's changes are written to disk, so it is slower than letting the
		/// system flush on its own.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int RegFlushKey(IntPtr hKey);

		/// <summary>
		/// dwFlags is 0. Keys from CryptGenKey are destroyed before their provider context is
		/// released.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptReleaseContext(IntPtr hProv, int dwFlags);

		/// <summary>
		/// A true return sets phProv to a context that must later go to CryptReleaseContext.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptAcquireContext(out IntPtr phProv, string pszContainer, string pszProvider,
			 ProviderTypes dwProvType, CryptAcquireContextFlags dwFlags
		);

		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptDestroyKey(IntPtr hKey);

		/// <summary>
		/// The upper 16 bits of dwFlags hold the key length in bits, for example (2048 &lt;&lt; 16)
		/// | 1 = 0x08000001.
		/// </summary>
		[DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CryptGenKey(IntPtr hProv, AlgorithmTypes algid, uint dwFlags, out IntPtr phKey);
	}
}
