/*
 * Declares a COM interface by its IID; all three of its methods return raw ints.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// This interface comes directly from MSDN article 255431 (Section III)
	/// </summary>
	[ComImport(),
	Guid("00000016-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOleMessageFilter
	{
		/// <summary>
		/// PreserveSig makes the int return reach the caller as is, instead of the runtime turning
		/// a failing HRESULT into an exception.
		/// </summary>
		[PreserveSig]
		int HandleInComingCall(
		 int dwCallType,
		 IntPtr hTaskCaller,
		 int dwTickCount,
		 IntPtr lpInterfaceInfo);

		[PreserveSig]
		int RetryRejectedCall(
		 IntPtr hTaskCallee,
		 int dwTickCount,
		 int dwRejectType);

		[PreserveSig]
		int MessagePending(
		 IntPtr hTaskCallee,
		 int dwTickCount,
		 int dwPendingType);
	}
}
