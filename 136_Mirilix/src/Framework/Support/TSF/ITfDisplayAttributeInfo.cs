/*
 * Declares the COM interface for one display attribute: its GUID, description and formatting,
 * which can be read, replaced or reset.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("70528852-2F26-4AEA-8C96-215150578932")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfDisplayAttributeInfo
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetGUID(out Guid pguid);

		/// <summary>
		/// The BSTR is turned into a managed string, and the marshaller frees the native copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDescription([MarshalAs(UnmanagedType.BStr)] out string pbstrDesc);

		/// <summary>
		/// Getting the attribute copies the struct out. SetAttributeInfo below passes it in by
		/// reference as a pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetAttributeInfo(out TF_DISPLAYATTRIBUTE pda);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAttributeInfo([In] ref TF_DISPLAYATTRIBUTE pda);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
