/*
 * Declares the key sink a context calls with raw key messages. wParam and lParam are forwarded as
 * received, and each method reports through pfEaten whether the implementer consumes the key.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("0552BA5D-C835-4934-BF50-846AAA67432F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfContextKeyEventSink
	{
		/// <summary>
		/// OnKeyDown and OnKeyUp act on the key. OnTestKeyDown and OnTestKeyUp only ask whether the
		/// key would be eaten, so they should give the same pfEaten answer without changing any
		/// state.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnKeyDown([In][ComAliasName("TSF.UINT_PTR")] uint wParam,[In][ComAliasName("TSF.LONG_PTR")] int lParam,[MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnKeyUp([In][ComAliasName("TSF.UINT_PTR")] uint wParam,[In][ComAliasName("TSF.LONG_PTR")] int lParam,[MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnTestKeyDown([In][ComAliasName("TSF.UINT_PTR")] uint wParam,[In][ComAliasName("TSF.LONG_PTR")] int lParam,[MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnTestKeyUp([In][ComAliasName("TSF.UINT_PTR")] uint wParam,[In][ComAliasName("TSF.LONG_PTR")] int lParam,[MarshalAs(UnmanagedType.Bool)] out bool pfEaten);
	}
}
