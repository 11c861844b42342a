/*
 * Declares the COM interface a provider implements so that its display attributes can be listed,
 * or fetched one at a time by GUID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("FEE47777-163C-4769-996A-6E9C50AD8F54")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfDisplayAttributeProvider
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumDisplayAttributeInfo([MarshalAs(UnmanagedType.Interface)] out IEnumTfDisplayAttributeInfo ppEnum);

		/// <summary>
		/// Unlike the manager's method of the same name, this lookup returns no owner CLSID.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayAttributeInfo([In] ref Guid guid, [MarshalAs(UnmanagedType.Interface)] out ITfDisplayAttributeInfo ppInfo);
	}
}
