/*
 * Declares the advapi32.dll entry points used to manage Windows services, read the current process
 * token and its user account, work with registry keys and values, and hold CryptoAPI provider and
 * key handles, together with the structures and enums they take. The service calls form a
 * sequence: OpenSCManager gives a manager handle, CreateService or OpenService gives a service
 * handle from it, and StartService, ControlService, QueryServiceConfig, ChangeServiceConfig2 or
 * DeleteService then act on that handle. Every handle from that sequence is released with
 * CloseServiceHandle. Registry handles follow the same open, use, close pattern, starting from the
 * predefined root keys below.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    #pragma warning disable 1591
    /// <summary>
    /// Win32 Advapi32.dll methods:
    /// https://www.pinvoke.net/default.aspx/advapi32/
    /// </summary>
    public static class AdvApi32
    {
        #region Constants
        private const string ADVAPI32_DLL = "advapi32.dll";
        /// <summary>
        /// Predefined root key handles passed as the hKey argument of RegCreateKeyEx and
        /// RegOpenKeyEx; subkey paths are resolved relative to them.
        /// </summary>
        public static readonly UIntPtr HkeyLocalMachine = (UIntPtr) 0x80000002;
        public static readonly UIntPtr HkeyCurrentUser = (UIntPtr)0x80000001;
        #endregion
        #region Native Functions
        #region Advapi32.dll

        #region Service Control Manager

        /// <summary>
        /// Imports without a CharSet marshal strings as ANSI, so the runtime binds to the
        /// A-suffixed export; a zero return means failure, with the reason in
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern IntPtr OpenSCManager(
            string pMachineName,
            string pDatabaseName,
            SCMDesiredAccess dwDesiredAccess);

        /// <summary>
        /// Returns a service handle, or zero on failure, that must be released with
        /// CloseServiceHandle; lpDependencies is a double-null-terminated list and lpdwTagId may be
        /// IntPtr.Zero when no tag is wanted.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern IntPtr CreateService(
            IntPtr hSCManager,
            string lpServiceName,
            string lpDisplayName,
            SCMDesiredAccess dwDesiredAccess,
            CreateServiceServiceType dwServiceType,
            CreateServiceStartType dwStartType,
            CreateServiceErrorControl dwErrorControl,
            string lpBinaryPathName,
            string lpLoadOrderGroup,
            IntPtr lpdwTagId,
            string lpDependencies,
            string lpServiceStartName,
            string lpPassword);

        /// <summary>
        /// With SERVICE_CONFIG_DESCRIPTION as the info level, lpInfo carries the text shown as the
        /// service's description; the handle needs SERVICE_CHANGE_CONFIG access.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern bool ChangeServiceConfig2(
            IntPtr hService,
            ChangeServiceConfigType dwInfoLevel,
            [MarshalAs(UnmanagedType.Struct)] ref SERVICE_DESCRIPTION lpInfo);

        /// <summary>
        /// Only marks the service for deletion; the service control manager removes it once every
        /// open handle to it is closed.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern bool DeleteService(IntPtr hService);

        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern bool CloseServiceHandle(IntPtr hSCObject);

        /// <summary>
        /// Both overloads bind to the same export and differ only in which enum supplies the 32-bit
        /// access mask, so a caller can pass either flag set.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern IntPtr OpenService(
            IntPtr hSCManager, 
            string lpServiceName,
            SCMDesiredAccess dwDesiredAccess);

        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern IntPtr OpenService(
            IntPtr hSCManager,
            string lpServiceName,
            ServiceDesiredAccess dwDesiredAccess);

        /// <summary>
        /// dwNumServiceArgs must equal the length of lpServiceArgVectors; pass 0 and null to start
        /// the service with no arguments.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern bool StartService(
            IntPtr hService,
            int dwNumServiceArgs,
            string[] lpServiceArgVectors);
        #endregion
        /// <summary>
        /// Returns nonzero on success; the token handle written to TokenHandle is an ordinary
        /// kernel handle that the caller must close.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int OpenProcessToken(
            IntPtr ProcessHandle,
            TOKEN_DESIRED_ACCESS DesiredAccess,
            ref IntPtr TokenHandle);

        /// <summary>
        /// Typically called twice: first with a zero buffer so ReturnLength reports the bytes
        /// needed, then with a buffer of that size; for TokenUser the buffer holds a TOKEN_USER
        /// whose Sid points back into the same buffer.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int GetTokenInformation(
            IntPtr TokenHandle,
            TOKEN_INFORMATION_CLASS TokenInformationClass,
            IntPtr TokenInformation,
            int TokenInformationLength,
            ref int ReturnLength);

        /// <summary>
        /// cchName and cchReferencedDomainName are character counts, in on entry and out on return,
        /// and must match the StringBuilder capacities; peUse receives the account type.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int LookupAccountSid(
            string lpSystemName,
            IntPtr lpSid,
            System.Text.StringBuilder lpName,
            ref int cchName,
            System.Text.StringBuilder lpReferencedDomainName,
            ref int cchReferencedDomainName,
            ref int peUse);

        /// <summary>
        /// Declared as a class so Marshal.PtrToStructure can fill it from the buffer that
        /// QueryServiceConfig writes; field order and widths must match the native layout exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class QUERY_SERVICE_CONFIG
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwServiceType;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwStartType;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwErrorControl;
            /// <summary>
            /// The string fields are marshalled as UTF-16 pointers, which matches the Unicode
            /// export that QueryServiceConfig binds to.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpBinaryPathName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpLoadOrderGroup;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTagID;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpDependencies;
            //Representation of account name and password (when present) (e.g."NT AUTHORITY\LocalService")
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpServiceStartName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpDisplayName;
        }

        /// <summary>
        /// A call with cbBufSize 0 fails and sets pcbBytesNeeded; allocating that many bytes and
        /// calling again fills intPtrQueryConfig, which can then be marshalled to
        /// QUERY_SERVICE_CONFIG.
        /// </summary>
        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool QueryServiceConfig(IntPtr hService, IntPtr intPtrQueryConfig, UInt32 cbBufSize,
            out UInt32 pcbBytesNeeded);

        /// <summary>
        /// Seven consecutive 32-bit fields that must stay in this order for ControlService to write
        /// them correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SERVICE_STATUS
        {
            private CreateServiceServiceType dwServiceType;
            private CurrentState dwCurrentState;
            private ControlsAccepted dwControlsAccepted;
            private Int32 dwWin32ExitCode;
            private Int32 dwServiceSpecificExitCode;
            private Int32 dwCheckPoint;
            private Int32 dwWaitHint;
        }

        /// <summary>
        /// After a control is sent, lpServiceStatus receives the service's latest reported status.
        /// </summary>
        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ControlService(IntPtr hService, ControlCode dwControl, out SERVICE_STATUS lpServiceStatus);

        /// <summary>
        /// Registry functions return the Win32 error code directly, with 0 meaning success, rather
        /// than relying on SetLastError; lpdwDisposition reports whether the key was newly created
        /// or already existed.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int RegCreateKeyEx(
            UIntPtr hKey,
            string lpSubKey,
            int reserved,
            string lpClass,
            uint ulOptions,
            SAREnum samDesired,
            IntPtr lpSecurityAttributes,
            out IntPtr phkResult,
            out int lpdwDisposition);

        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int RegOpenKeyEx(
            UIntPtr hKey,
            string lpSubKey,
            uint ulOptions,
            SAREnum samDesired,
            out IntPtr phkResult);

        /// <summary>
        /// cbData is the length in bytes; for string value types it should include the terminating
        /// null.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int RegSetValueEx(IntPtr hKey, string lpValueName, int reserved, uint lpType, byte[] data, int cbData);

        /// <summary>
        /// Having no CharSet, this overload sends data as ANSI bytes, so cbData counts those bytes.
        /// </summary>
        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int RegSetValueEx(IntPtr hKey, string lpValueName, int reserved, uint lpType, string data, int cbData);

        [DllImport(ADVAPI32_DLL, SetLastError = true)]
        public static extern int RegDeleteValue(IntPtr hKey, string lpSubKey);

        /// <summary>
        /// Passing IntPtr.Zero for data makes dataSize return the required byte count, which can
        /// then be used to size a buffer for a second call.
        /// </summary>
        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int reserved, ref uint lpType, IntPtr data, ref int dataSize);

        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(
            IntPtr hKey,
            string lpValueName,
            int reserved,
            ref uint lpType,
            [Out] byte[] data,
            ref int dataSize);

        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int reserved, ref uint lpType, ref int data, ref int dataSize);

        /// <summary>
        /// dataSize is in bytes, while the StringBuilder capacity is in UTF-16 characters, so a
        /// capacity of 260 corresponds to a dataSize of 520.
        /// </summary>
        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int reserved, ref uint lpType, [Out]System.Text.StringBuilder data, ref int dataSize);

        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegCloseKey(IntPtr hKey);

        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegFlushKey(IntPtr hKey);

        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CryptReleaseContext(IntPtr hProv, int dwFlags);

        /// <summary>
        /// The provider handle from phProv must be released with CryptReleaseContext, and only
        /// after any keys generated from it have been destroyed.
        /// </summary>
        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CryptAcquireContext(out IntPtr phProv, string pszContainer, string pszProvider, ProviderTypes dwProvType, CryptAcquireContextFlags dwFlags);

        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        /// <summary>
        /// The upper 16 bits of dwFlags can carry the key length in bits; the key handle is
        /// released with CryptDestroyKey.
        /// </summary>
        [DllImport(ADVAPI32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CryptGenKey(IntPtr hProv, AlgorithmTypes algid, uint dwFlags, out IntPtr phKey);
        #endregion

        #region Service Controller
        /// <summary>
        /// Access bits are OR-ed together; for example, SC_MANAGER_CONNECT |
        /// SC_MANAGER_CREATE_SERVICE gives 0x3.
        /// </summary>
        [Flags]
        public enum SCMDesiredAccess
        {
            SC_MANAGER_ENUMERATE_SERVICE = 0x4,
            SC_MANAGER_LOCK = 0x8,
            SC_MANAGER_QUERY_LOCK_STATUS = 0x10,
            SC_MANAGER_MODIFY_BOOT_CONFIG = 0x20,
            SC_MANAGER_CREATE_SERVICE = 0x2,
            SC_MANAGER_CONNECT = 0x1,
            SC_MANAGER_ALL_ACCESS = 0xF003F
        }

        /// <summary>
        /// SERVICE_INTERACTIVE_PROCESS is combined with one process type, for example 16 | 256 =
        /// 272.
        /// </summary>
        [Flags]
        public enum CreateServiceServiceType
        {
            SERVICE_INTERACTIVE_PROCESS = 256,
            SERVICE_KERNEL_DRIVER = 1,
            SERVICE_FILE_SYSTEM_DRIVER = 2,
            SERVICE_WIN32_OWN_PROCESS = 16,
            SERVICE_WIN32_SHARE_PROCESS = 32
        }

        /// <summary>
        /// The start types are distinct values, not bits, so exactly one is passed.
        /// </summary>
        [Flags]
        public enum CreateServiceStartType
        {
            SERVICE_BOOT_START = 0x0,
            SERVICE_SYSTEM_START = 0x1,
            SERVICE_AUTO_START = 0x2,
            SERVICE_DEMAND_START = 0x3,
            SERVICE_DISABLED = 0x4
        }

        [Flags]
        public enum CreateServiceErrorControl
        {
            SERVICE_ERROR_SEVERE = 0x2,
            SERVICE_ERROR_CRITICAL = 0x3,
            SERVICE_ERROR_IGNORE = 0x0,
            SERVICE_ERROR_NORMAL = 0x1
        }

        [Flags]
        public enum ChangeServiceConfigType
        {
            SERVICE_CONFIG_DELAYED_AUTO_START_INFO = 3,
            SERVICE_CONFIG_DESCRIPTION = 1,
            SERVICE_CONFIG_FAILURE_ACTIONS = 2,
            SERVICE_CONFIG_FAILURE_ACTIONS_FLAG = 4,
            SERVICE_CONFIG_PRESHUTDOWN_INFO = 7,
            SERVICE_CONFIG_REQUIRED_PRIVILEGES_INFO = 6,
            SERVICE_CONFIG_SERVICE_SID_INFO = 5
        }

        public struct SERVICE_DESCRIPTION
        {
            public string lpDescription;
        };

        /// <summary>
        /// Values are sequential states, so they are compared for equality rather than tested
        /// bitwise.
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
        /// Each value is a single bit, so an accepted control is tested with a bitwise AND against
        /// dwControlsAccepted.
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

        public enum ControlCode
        {
            SERVICE_CONTROL_STOP = 0x00000001,
            SERVICE_CONTROL_PAUSE = 0x00000002,
            SERVICE_CONTROL_CONTINUE = 0x00000003,
            SERVICE_CONTROL_INTERROGATE = 0x00000004,
            SERVICE_CONTROL_PARAMCHANGE = 0x00000006,
            SERVICE_CONTROL_NETBINDADD = 0x00000007,
            SERVICE_CONTROL_NETBINDREMOVE = 0x00000008,
            SERVICE_CONTROL_NETBINDENABLE = 0x00000009,
            SERVICE_CONTROL_NETBINDDISABLE = 0x0000000A
        }

        /// <summary>
        /// Rights are OR-ed to request only what is needed, for example SERVICE_START |
        /// SERVICE_STOP | SERVICE_QUERY_STATUS = 0x34.
        /// </summary>
        [Flags]
        public enum ServiceDesiredAccess
        {
            SERVICE_ALL_ACCESS = 0xF01FF
            , SERVICE_CHANGE_CONFIG = 0x2
            , SERVICE_ENUMERATE_DEPENDENTS = 0x8
            , SERVICE_INTERROGATE = 0x80
            , SERVICE_PAUSE_CONTINUE = 0x40
            , SERVICE_QUERY_CONFIG = 0x1
            , SERVICE_QUERY_STATUS = 0x4
            , SERVICE_START = 0x10
            , SERVICE_STOP = 0x20
            , SERVICE_USER_DEFINED_CONTROL = 0x100
        }
        #endregion
        [Flags]
        public enum TOKEN_DESIRED_ACCESS
        {
            TOKEN_QUERY = 0x8,
            TOKEN_ADJUST_PRIVILEGES = 0x0020,
        }

        /// <summary>
        /// Members after TokenUser auto-increment, so TokenGroups is 2 and TokenSessionId is 12,
        /// matching the native numbering.
        /// </summary>
        [Flags]
        public enum TOKEN_INFORMATION_CLASS
        {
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

        /// <summary>
        /// The WOW64 bits select the 32-bit or 64-bit registry view and are OR-ed with an access
        /// mask, for example KEY_READ | KEY_WOW64_64KEY = 0x20119.
        /// </summary>
        [Flags]
        public enum SAREnum
        {
            KEY_QUERY_VALUE = 0x0001,
            KEY_SET_VALUE = 0x0002,
            KEY_CREATE_SUB_KEY = 0x0004,
            KEY_ENUMERATE_SUB_KEYS = 0x0008,
            KEY_NOTIFY = 0x0010,
            KEY_CREATE_LINK = 0x0020,
            KEY_WOW64_32KEY = 0x0200,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WRITE = 0x20006,
            KEY_EXECUTE = 0x20019,
            KEY_READ = 0x20019,
            KEY_ALL_ACCESS = 0xF003F,
        }

        /// <summary>
        /// Marshalled from the start of a TokenUser buffer filled by GetTokenInformation; its Sid
        /// can be passed straight to LookupAccountSid while that buffer is still allocated.
        /// </summary>
        public struct TOKEN_USER
        {
            public _SID_AND_ATTRIBUTES User;
        }

        public struct _SID_AND_ATTRIBUTES
        {
            public IntPtr Sid;
            public int Attributes;
        }
        #endregion
    }
    #pragma warning restore 1591
}
