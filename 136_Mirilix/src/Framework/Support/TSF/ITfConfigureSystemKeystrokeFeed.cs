/*
 * Lets a caller switch off the system's own delivery of keystrokes and switch it back on. Call
 * EnableSystemKeystrokeFeed after DisableSystemKeystrokeFeed to restore the feed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("0D2C969A-BC9C-437C-84EE-951C49B1A764")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfConfigureSystemKeystrokeFeed
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void DisableSystemKeystrokeFeed();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnableSystemKeystrokeFeed();
	}
}
