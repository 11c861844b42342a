/*
 * Declares the event interface through which a COM source informs a .NET sink about application
 * activity, including system variables, drawings, activation, modal dialogs, quitting, file drops,
 * module loading, plotting, saves, opens, commands, Lisp and window state. It is dispatch-only, so
 * each event is invoked through IDispatch using its DispId. Ids must therefore match the source,
 * whereas declaration order has no effect. String parameters marshal as BSTRs and object
 * parameters as VARIANTs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker10 
{
	/// <summary>
	/// This Guid is the identity COM uses when connecting the sink. An interface with the same
	/// members but another Guid would receive nothing.
	/// </summary>
	[ComImport, InterfaceType(2), Guid("8e5ee0a0-e6a1-4922-b29c-c289a72f16e2"), TypeLibType(4096)]
	public interface _DAcadApplicationEvents
	{
		/// <summary>
		/// Because param2 is converted from a VARIANT, its managed type varies and should be tested
		/// before use.
		/// </summary>
		[DispId(1), MethodImpl(MethodImplOptions.PreserveSig)]
		void SysVarChanged([MarshalAs(UnmanagedType.BStr)] string param1, [MarshalAs(UnmanagedType.Struct)] object param2);
		[DispId(2), MethodImpl(MethodImplOptions.PreserveSig)]
		void NewDrawing();
		[DispId(3), MethodImpl(MethodImplOptions.PreserveSig)]
		void AppActivate();
		[DispId(4), MethodImpl(MethodImplOptions.PreserveSig)]
		void AppDeactivate();
		[DispId(5), MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowMovedOrResized(int param1, bool param2);
		[DispId(6), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginModal();
		[DispId(7), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndModal();
		/// <summary>
		/// A value assigned to param1 inside the handler is passed back to the source, because the
		/// parameter is by reference.
		/// </summary>
		[DispId(8), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginQuit(ref bool param1);
		[DispId(10), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginFileDrop([MarshalAs(UnmanagedType.BStr)] string param1, ref bool param2);
		[DispId(11), MethodImpl(MethodImplOptions.PreserveSig)]
		void ARXLoaded([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(12), MethodImpl(MethodImplOptions.PreserveSig)]
		void ARXUnloaded([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(13), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginPlot([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(14), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndPlot([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(19), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginSave([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(20), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndSave([MarshalAs(UnmanagedType.BStr)] string param1);
		/// <summary>
		/// Passing the string by reference allows a handler to overwrite it and have the new BSTR
		/// returned to the source.
		/// </summary>
		[DispId(21), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginOpen([MarshalAs(UnmanagedType.BStr)] ref string param1);
		[DispId(22), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndOpen([MarshalAs(UnmanagedType.BStr)] string param1);
		/// <summary>
		/// Listed after id 22, ids 17 and 18 still resolve correctly because IDispatch lookup uses
		/// the id, not the position.
		/// </summary>
		[DispId(17), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginCommand([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(18), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndCommand([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(15), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginLisp([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(16), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndLisp();
		[DispId(24), MethodImpl(MethodImplOptions.PreserveSig)]
		void LispCancelled();
		[DispId(25), MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowChanged([In] acad.AcWindowState param1);
	}
}
