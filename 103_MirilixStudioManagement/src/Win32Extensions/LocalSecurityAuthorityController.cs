using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Studio.Management.Win32Extensions
{
	internal class LocalSecurityAuthorityController
	{
		/// <summary>
		/// LsaOpenPolicy requires these attributes to be all zero.
		/// </summary>
		private LSA_OBJECT_ATTRIBUTES GetLSAAttributes()
		{
			// Object attributes are reserved, so initialize to zeros.
			var attributes = new LSA_OBJECT_ATTRIBUTES();
			attributes.Length = 0;
			attributes.RootDirectory = IntPtr.Zero;
			attributes.Attributes = 0;
			attributes.SecurityDescriptor = IntPtr.Zero;
			attributes.SecurityQualityOfService = IntPtr.Zero;
			return attributes;
		}

		public IEnumerable<string> GetRights(string accountName)
		{
			var rights = new List<string>();
			long returnCode = 0;
			IntPtr pSid = IntPtr.Zero;
			int cbSid = 0;
			var domainName = new StringBuilder();
			int cbDomainName = 0;
			int peUse = 0;

			// The first lookup only asks for the required sizes. Its failure is expected and
			// ignored because it fills cbSid and cbDomainName.
			NativeMethods.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, domainName, ref cbDomainName,
				ref peUse);
			domainName = new StringBuilder(cbDomainName);
			// The SID buffer comes from AllocHGlobal and is released in the finally block through
			// FreeHGlobal.
			pSid = Marshal.AllocHGlobal(cbSid);
			try
			{
				if (!NativeMethods.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, domainName,
					ref cbDomainName, ref peUse))
				{
					returnCode = NativeMethods.GetLastError();
					throw new Win32Exception((int)returnCode,
						"An error occurred while looking up the account: Error code = " + returnCode);
				}

				LSA_UNICODE_STRING systemName = default(LSA_UNICODE_STRING);
				var lsaPolicyHandle = IntPtr.Zero;
				var privilegeRightsPointer = IntPtr.Zero;
				int countOfRights = 0;
				var attributes = GetLSAAttributes();

				// Get a handle to the LSA Policy.
				uint ntsResult = NativeMethods.LsaOpenPolicy(ref systemName, ref attributes,
					8191,
					out lsaPolicyHandle);

				// LSA calls return NTSTATUS values, so they are converted to Win32 codes before
				// the checks and before building Win32Exception.
				returnCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
				if (returnCode != 0)
				{
					throw new Win32Exception((int)returnCode,
						"An error occurred while opening the Local Security Authority policy database. Status code is " +
						returnCode);
				}

				// Enumerate the rights assigned to the specified account identifier.
				try
				{
					ntsResult = NativeMethods.LsaEnumerateAccountRights(lsaPolicyHandle, pSid,
						out privilegeRightsPointer,
						out countOfRights);

					returnCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
					if (returnCode != 0)
					{
						// Code 2 is treated as an account with no rights assigned, so an empty
						// list is returned instead of an exception.
						if (returnCode == 2)
						{
							// If the return code is file not found then this is a trustee without any privilege rights and should be skipped
							return new List<string>();
						}

						throw new Win32Exception((int)returnCode,
							"An error occurred while enumerating the account rights. Error code = " + returnCode);
					}

					// Parse each of the returned privilege rights.
					var itemPointer = privilegeRightsPointer;
					// The returned buffer is a contiguous array of LSA_UNICODE_STRING structures,
					// so each step moves forward by one structure size.
					for (var i = 0; i < countOfRights; i++)
					{
						var privilegeRight = (LSA_UNICODE_STRING)Marshal.PtrToStructure(itemPointer, typeof(LSA_UNICODE_STRING));
						var privilegeName = Marshal.PtrToStringAuto(privilegeRight.Buffer);
						rights.Add(privilegeName);
						itemPointer = itemPointer + Marshal.SizeOf(privilegeRight);
					}
				}

				finally
				{
					// Close the policy handle.
					if (lsaPolicyHandle != IntPtr.Zero)
					{
						// The policy handle is closed before the SID is freed because this finally
						// block is nested inside the one that frees the SID.
						NativeMethods.LsaClose(lsaPolicyHandle);
					}
				}

				return rights;
			}

			finally
			{
				if (pSid != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pSid);
				}
			}
		}

		/// <summary>
		/// Grants one right or privilege to the account. Adding a right the account already holds
		/// does not count as a failure.
		/// </summary>
		public void SetRight(string accountName, string privilegeName)
		{
			long returnCode = 0;
			IntPtr pSid = IntPtr.Zero;
			int cbSid = 0;
			var domainName = new StringBuilder();
			int cbDomainName = 0;
			int peUse = 0;

			// The first lookup only asks for the required sizes. Its failure is expected and
			// ignored because it fills cbSid and cbDomainName.
			NativeMethods.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, domainName, ref cbDomainName,
				ref peUse);
			domainName = new StringBuilder(cbDomainName);
			pSid = Marshal.AllocHGlobal(cbSid);
			try
			{
				if (!NativeMethods.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, domainName,
					ref cbDomainName, ref peUse))
				{
					returnCode = NativeMethods.GetLastError();
					throw new Win32Exception((int)returnCode,
						"An error occurred while looking up the account: Error code = " + returnCode);
				}

				LSA_UNICODE_STRING systemName = default(LSA_UNICODE_STRING);
				var lsaPolicyHandle = IntPtr.Zero;
				var attributes = GetLSAAttributes();

				// Get a handle to the LSA Policy.
				uint ntsResult = NativeMethods.LsaOpenPolicy(ref systemName, ref attributes,
					8191,
					out lsaPolicyHandle);

				returnCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
				if (returnCode != 0)
				{
					throw new Win32Exception((int)returnCode,
						"An error occurred while opening the Local Security Authority policy database. Status code is " +
						returnCode);
				}

				try
				{
					// Create an array of LSA_UNICODE_STRING.
					// Only one privilege will be added, but we need to create an array to pass to the LsaAddAccountRights function.
					var Strings = new LSA_UNICODE_STRING[1];
					Strings[0] = default(LSA_UNICODE_STRING);

					// Add the privilege to the array.
					Strings[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
					// Length is a byte count without the terminator, while MaximumLength includes
					// it. A ushort overflows once a name exceeds 32766 characters.
					Strings[0].Length = (ushort)(privilegeName.Length * UnicodeEncoding.CharSize);
					Strings[0].MaximumLength = (ushort)((privilegeName.Length + 1) * UnicodeEncoding.CharSize);

					// Add the privilege to the specified account.
					ntsResult = NativeMethods.LsaAddAccountRights(lsaPolicyHandle, pSid, Strings, 1);
					Marshal.FreeHGlobal(Strings[0].Buffer);
					returnCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
					if (returnCode != 0)
					{
						throw new Win32Exception((int)returnCode,
							"An error occurred while adding the account right. Error code = " + returnCode);
					}
				}
				finally
				{
					// Close the policy handle.
					if (lsaPolicyHandle != IntPtr.Zero)
					{
						NativeMethods.LsaClose(lsaPolicyHandle);
					}
				}
			}
			finally
			{
				// Free memory allocated for the SID retrieved from the call to LookupAccountName.
				if (pSid != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pSid);
				}
			}
		}

		/// <summary>
		/// Removes one right from the account. An account that has no rights at all returns without
		/// error.
		/// </summary>
		public void ClearRight(string accountName, string privilegeName)
		{
			long returnCode = 0;
			IntPtr pSid = IntPtr.Zero;
			int cbSid = 0;
			var domainName = new StringBuilder();
			int cbDomainName = 0;
			int peUse = 0;

			NativeMethods.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, domainName, ref cbDomainName,
				ref peUse);
			domainName = new StringBuilder(cbDomainName);
			pSid = Marshal.AllocHGlobal(cbSid);
			try
			{
				// Now perform the lookup as we know how big to make the buffers.
				if (!NativeMethods.LookupAccountName(string.Empty, accountName, pSid, ref cbSid, domainName,
					ref cbDomainName, ref peUse))
				{
					returnCode = NativeMethods.GetLastError();
					throw new Win32Exception((int)returnCode,
						"An error occurred while looking up the account: Error code = " + returnCode);
				}

				LSA_UNICODE_STRING systemName = default(LSA_UNICODE_STRING);
				var lsaPolicyHandle = IntPtr.Zero;
				var attributes = GetLSAAttributes();

				// Get a handle to the LSA Policy.
				uint ntsResult = NativeMethods.LsaOpenPolicy(ref systemName, ref attributes,
					8191,
					out lsaPolicyHandle);

				returnCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
				if (returnCode != 0)
				{
					throw new Win32Exception((int)returnCode,
						"An error occurred while opening the Local Security Authority policy database. Status code is " +
						returnCode);
				}

				try
				{
					// Create an array of LSA_UNICODE_STRING.
					// Only one privilege will be removed, but we need to create an array to pass to the LsaRemoveAccountRights function.
					var Strings = new LSA_UNICODE_STRING[1];
					Strings[0] = default(LSA_UNICODE_STRING);

					// Add the privilege to the array.
					Strings[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
					Strings[0].Length = (ushort)(privilegeName.Length * UnicodeEncoding.CharSize);
					Strings[0].MaximumLength = (ushort)((privilegeName.Length + 1) * UnicodeEncoding.CharSize);

					// Remove the privilege from the specified account.
					ntsResult = NativeMethods.LsaRemoveAccountRights(lsaPolicyHandle, pSid, false, Strings, 1);
					Marshal.FreeHGlobal(Strings[0].Buffer);
					returnCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
					if (returnCode != 0)
					{
						// Code 2 means the account holds no rights, so there is nothing to remove
						// and the call succeeds.
						if (returnCode == 2)
						{
							// If the return code is file not found then this is a trustee without any privilege rights and should be skipped
							return;
						}
						throw new Win32Exception((int)returnCode,
							"An error occurred while removing the account right. Error code = " + returnCode);
					}
				}
				finally
				{
					// Close the policy handle.
					if (lsaPolicyHandle != IntPtr.Zero)
					{
						NativeMethods.LsaClose(lsaPolicyHandle);
					}
				}
			}
			finally
			{
				// Free memory allocated for the SID retrieved from the call to LookupAccountName.
				if (pSid != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pSid);
				}
			}
		}
	}
}
