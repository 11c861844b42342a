/*
 * Declares Win32 entry points from advapi32 and kernel32 for resolving an account name to a SID,
 * validating SIDs, listing an account's LSA rights, logging a user on to get a token, and
 * releasing the SIDs, LSA handles and handles these produce. Each extern is a direct pass-through,
 * so buffer sizing and error checking belong to the callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Utilities
{
    static internal class NativeMethods
    {
        [DllImport("advapi32")]
        public static extern IntPtr FreeSid(IntPtr pSid);

        /// <summary>
        /// When cbsid and cbdomainLength are zero, the call fails and writes back the buffer sizes
        /// it needs, so a second call with buffers of those sizes returns the SID and domain; use
        /// receives the SID_NAME_USE kind.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ThrowOnUnmappableChar = true)]
        public static extern bool LookupAccountName(string lpSystemName, string lpAccountName, IntPtr psid, ref Int32 cbsid, StringBuilder domainName, ref Int32 cbdomainLength, ref Int32 use);

        [DllImport("advapi32.dll", SetLastError = false)]
        public static extern bool IsValidSid(IntPtr pSid);

        [DllImport("advapi32.dll")]
        public static extern int LsaClose(IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        public static extern int GetLastError();

        [DllImport("advapi32.dll")]
        public static extern int LsaNtStatusToWinError(UInt32 status);

        /// <summary>
        /// Returns an NTSTATUS rather than a Boolean, so a nonzero result goes through
        /// LsaNtStatusToWinError to get a Win32 error code; UserRightsPtr then points to
        /// CountOfRights LSA_UNICODE_STRING entries.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern uint LsaEnumerateAccountRights(
            IntPtr PolicyHandle,
            IntPtr AccountSid,
            out IntPtr UserRightsPtr,
            out int CountOfRights
        );

        [DllImport("advapi32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool LogonUser(
            string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out SafeTokenHandle phToken);

        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);
    }
}
