/*
 * Describes a value holder that a text service implements and passes to ITfProperty.SetValueStore,
 * so the framework calls back into it instead of keeping a plain VARIANT. GetData hands back the
 * value. OnTextUpdated, Shrink and Divide let the store follow edits to the text it covers, and
 * Clone copies it. Serialize, together with the class returned by GetPropertyRangeCreator, lets
 * its data be persisted and later restored.
 */
namespace Mirilix.Framework.Support.TSF
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	[ComImport]
	[Guid("6834B120-88CB-11D2-BF45-00105A2799B5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITfPropertyStore
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetType(out Guid pguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetDataType(out uint pdwReserved);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetData([MarshalAs(UnmanagedType.Struct)] out object pvarValue);

		/// <summary>
		/// pfAccept tells the framework whether the value still holds after the text changed. Bool
		/// marshals it as a four-byte Win32 BOOL, not a one-byte value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnTextUpdated([In] uint dwFlags, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRangeNew, [MarshalAs(UnmanagedType.Bool)] out bool pfAccept);

		/// <summary>
		/// pfFree set to true lets the framework discard the store instead of keeping it for the
		/// smaller range.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Shrink([In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRangeNew, [MarshalAs(UnmanagedType.Bool)] out bool pfFree);

		/// <summary>
		/// ppPropStore receives a store for the split-off span pRangeNew, while this store stays
		/// with pRangeThis.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Divide([In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRangeThis, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRangeNew, [MarshalAs(UnmanagedType.Interface)] out ITfPropertyStore ppPropStore);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out ITfPropertyStore pPropStore);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetPropertyRangeCreator(out Guid pclsid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Serialize([In] [MarshalAs(UnmanagedType.Interface)] IStream pStream, out uint pcb);
	}
}
