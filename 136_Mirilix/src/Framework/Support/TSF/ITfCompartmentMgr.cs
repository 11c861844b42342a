/*
 * Hands out compartments keyed by GUID, clears a compartment on behalf of a client id, and
 * enumerates the GUIDs of existing compartments.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("7DCF57AC-18AD-438B-824D-979BFFB74B7C")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCompartmentMgr
	{
		/// <summary>
		/// Read or write the returned compartment through ITfCompartment.GetValue and SetValue.
		/// ClearCompartment takes the same kind of tid that those writes use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetCompartment([In] ref Guid rguid,[MarshalAs(UnmanagedType.Interface)] out ITfCompartment ppcomp);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ClearCompartment([In][ComAliasName("TSF.TfClientId")] uint tid,[In] ref Guid rguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumCompartments([MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);
	}
}
