/*
 * Declares the COM manager for display attributes. It lists all attribute info objects, looks one
 * up by GUID along with its owner's CLSID, and takes notice when attribute info changes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("8DED7393-5DB1-475C-9E71-A39111B0FF67")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfDisplayAttributeMgr
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnUpdateInfo();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumDisplayAttributeInfo([MarshalAs(UnmanagedType.Interface)] out IEnumTfDisplayAttributeInfo ppEnum);

		/// <summary>
		/// One lookup returns both the info object and, through pclsidOwner, the CLSID of the
		/// provider that owns that attribute.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayAttributeInfo([In] ref Guid guid, [MarshalAs(UnmanagedType.Interface)] out ITfDisplayAttributeInfo ppInfo, out Guid pclsidOwner);
	}
}
