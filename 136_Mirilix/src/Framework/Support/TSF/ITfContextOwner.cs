/*
 * Declares the interface an application implements so the framework can query a context's layout.
 * Screen points map to character offsets, offset ranges map to rectangles, and the window, status
 * and attributes are read on request.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[ComConversionLoss]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("AA80E80C-2021-11D2-93E0-0060B067B86E")]
	[ComImport]
	public interface ITfContextOwner
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetACPFromPoint([In] ref POINT ptScreen,[In] uint dwFlags,out int pacp);

		/// <summary>
		/// acpStart and acpEnd are character offsets. pfClipped reports that the returned rectangle
		/// was cut off by the visible area.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetTextExt([In] int acpStart,[In] int acpEnd,out RECT prc,[MarshalAs(UnmanagedType.Bool)] out bool pfClipped);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetScreenExt(out RECT prc);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetStatus([ComAliasName("TSF.TF_STATUS")] out TF_STATUS pdcs);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetWnd([Out][ComAliasName("TSF.wireHWND")] IntPtr phwnd);

		/// <summary>
		/// The attribute selected by rguidAttribute comes back as a VARIANT, which is marshalled to
		/// object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetAttribute([In] ref Guid rguidAttribute,[MarshalAs(UnmanagedType.Struct)] out object pvarValue);
	}
}
