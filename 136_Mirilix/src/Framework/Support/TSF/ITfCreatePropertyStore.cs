/*
 * Declares the COM interface that decides whether a property store can be saved, and that rebuilds
 * a store from a stream for a property GUID and a range.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("2463FBF0-B0AF-11D2-AFC5-00105A2799B5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCreatePropertyStore
	{
		/// <summary>
		/// The answer comes back through pfSerializable as a four-byte Win32 BOOL.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsStoreSerializable([In] ref Guid guidProp, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In][MarshalAs(UnmanagedType.Interface)] ITfPropertyStore pPropStore, [MarshalAs(UnmanagedType.Bool)] out bool pfSerializable);

		/// <summary>
		/// cb gives the number of bytes in pStream that belong to the store. The rebuilt store
		/// comes back through ppStore.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreatePropertyStore([In] ref Guid guidProp, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In] uint cb, [In][MarshalAs(UnmanagedType.Interface)] IStream pStream, [MarshalAs(UnmanagedType.Interface)] out ITfPropertyStore ppStore);
	}
}
