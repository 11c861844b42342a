/*
 * Declares the COM interface for customising a system language bar item by setting its icon and
 * its tooltip text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[Guid("1e13e9ec-6b33-4d4a-b5eb-8a92f029f356")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ITfSystemLangBarItem
		{
			/// <summary>
			/// The icon handle is passed by reference, so the native side receives a pointer to an
			/// HICON-sized value.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetIcon([In][ComAliasName("TSF.wireHICON")] ref IntPtr hIcon);

			/// <summary>
			/// cch counts the UTF-16 units to read, starting at pchToolTip.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetTooltipString([In] ref ushort pchToolTip, [In] uint cch);
		}
	}
}
