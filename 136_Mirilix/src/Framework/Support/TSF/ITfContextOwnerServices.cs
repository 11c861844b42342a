/*
 * Declares the COM interface a context owner exposes to the framework. It takes change notices for
 * layout, status and attributes, and saves and restores property data through IStream. It also
 * builds ranges from plain offsets.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("B23EB630-3E1C-11D3-A745-0050040AB407")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfContextOwnerServices
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnLayoutChange();

		/// <summary>
		/// dwFlags is passed as a raw uint, so the caller supplies the flag bits directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnStatusChange([In] uint dwFlags);

		/// <summary>
		/// The GUID goes by reference because the native side expects a pointer to it, not a copy
		/// of the sixteen bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnAttributeChange([In] ref Guid rguidAttribute);

		/// <summary>
		/// Serialize writes the data for pProp over pRange into pStream and fills pHdr. That header
		/// must be kept, because Unserialize needs it to read the data back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Serialize([In][MarshalAs(UnmanagedType.Interface)] ITfProperty pProp, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange, out TF_PERSISTENT_PROPERTY_HEADER_ACP pHdr, [In][MarshalAs(UnmanagedType.Interface)] IStream pStream);

		/// <summary>
		/// pHdr goes by ref as a pointer to the header that Serialize produced. pLoader is handed
		/// over along with the stream.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Unserialize([In][MarshalAs(UnmanagedType.Interface)] ITfProperty pProp, [In] ref TF_PERSISTENT_PROPERTY_HEADER_ACP pHdr, [In][MarshalAs(UnmanagedType.Interface)] IStream pStream, [In][MarshalAs(UnmanagedType.Interface)] ITfPersistentPropertyLoaderACP pLoader);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ForceLoadProperty([In][MarshalAs(UnmanagedType.Interface)] ITfProperty pProp);

		/// <summary>
		/// acpStart and acpEnd are integer offsets that bound the new range. The range comes back
		/// as ITfRangeACP rather than plain ITfRange.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CreateRange([In] int acpStart, [In] int acpEnd, [MarshalAs(UnmanagedType.Interface)] out ITfRangeACP ppRange);
	}
}
