/*
 * Declares the COM interface for setting and reading a system language bar item's text. The setter
 * takes a reference to the first UTF-16 unit plus a count. The getter returns a BSTR that is
 * marshalled to a managed string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[Guid("5c4ce0e5-ba49-4b52-ac6b-3b397b4f701f")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ITfSystemLangBarItemText
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetItemText([In] ref ushort pch, [In] uint cch);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetItemText([MarshalAs(UnmanagedType.BStr)] out string pbstrText);
		}
	}
}
