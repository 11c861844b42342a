/*
 * Declares the managed view of the Text Services Framework category manager. It records which
 * categories a GUID belongs to, attaches descriptions and 32-bit values to GUIDs, and converts
 * GUIDs to and from compact atoms. Because the interface is a COM import on IUnknown, calls are
 * bound by vtable slot in declaration order, so members must not be reordered, inserted or
 * removed. No method uses PreserveSig, so a failing HRESULT surfaces as an exception rather than a
 * return value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[ComConversionLoss]
	[Guid("C3ACEFB5-F69D-4905-938F-FCADCF4BE830")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCategoryMgr
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RegisterCategory([In] ref Guid rclsid,[In] ref Guid rcatid,[In] ref Guid rguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void UnregisterCategory([In] ref Guid rclsid,[In] ref Guid rcatid,[In] ref Guid rguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumCategoriesInItem([In] ref Guid rguid,[MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumItemsInCategory([In] ref Guid rcatid,[MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);

		/// <summary>
		/// ppcatidList is a raw pointer, so the caller fills unmanaged memory with ulCount entries
		/// and keeps it valid for the whole call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void FindClosestCategory([In] ref Guid rguid,out Guid pcatid,[In] IntPtr ppcatidList,[In] uint ulCount);

		/// <summary>
		/// pchDesc is passed by reference, so the native side receives the address of the first
		/// UTF-16 unit. Pass the first element of a buffer that holds at least cch units.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RegisterGUIDDescription([In] ref Guid rclsid,[In] ref Guid rguid,[In] ref ushort pchDesc,[In] uint cch);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void UnregisterGUIDDescription([In] ref Guid rclsid,[In] ref Guid rguid);

		/// <summary>
		/// The BSTR that comes back in pbstrDesc is converted to a string and released by the
		/// marshaler.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetGUIDDescription([In] ref Guid rguid,[MarshalAs(UnmanagedType.BStr)] out string pbstrDesc);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RegisterGUIDDWORD([In] ref Guid rclsid,[In] ref Guid rguid,[In] uint dw);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void UnregisterGUIDDWORD([In] ref Guid rclsid,[In] ref Guid rguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetGUIDDWORD([In] ref Guid rguid,out uint pdw);

		/// <summary>
		/// The atom returned here can be turned back into its GUID by GetGUID, or compared with a
		/// GUID directly by IsEqualTfGuidAtom.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RegisterGUID([In] ref Guid rguid,[ComAliasName("TSF.TfGuidAtom")] out uint pguidatom);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetGUID([In][ComAliasName("TSF.TfGuidAtom")] uint guidatom,out Guid pguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IsEqualTfGuidAtom([In][ComAliasName("TSF.TfGuidAtom")] uint guidatom,[In] ref Guid rguid,[MarshalAs(UnmanagedType.Bool)] out bool pfEqual);
	}
}
