/*
 * Wraps a single compartment value that crosses the boundary as a VARIANT, marshalled as object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("BB08F7A9-607A-4384-8623-056892B64371")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCompartment
	{
		/// <summary>
		/// tid identifies the writer and comes from ITfClientId.GetClientId. The value travels by
		/// reference as a VARIANT, so it must be a type that converts to one.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetValue([In][ComAliasName("TSF.TfClientId")] uint tid,[In][MarshalAs(UnmanagedType.Struct)] ref object pvarValue);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetValue([MarshalAs(UnmanagedType.Struct)] out object pvarValue);
	}
}
