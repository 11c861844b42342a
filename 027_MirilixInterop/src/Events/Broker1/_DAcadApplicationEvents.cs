/*
 * Declares the dispatch-only interface a COM source calls to deliver application-level events to a
 * .NET sink. These include system variable changes, new drawings, activation, modal state,
 * quitting, file drops, module load and unload, plotting, saving, opening, commands, Lisp and
 * window state. Every call arrives through IDispatch keyed by DispId, so the ids must match the
 * source exactly, while member order is irrelevant. Marshaling turns strings into BSTRs and object
 * arguments into VARIANTs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker1 
{
	/// <summary>
	/// COM binds the sink to the source by this Guid, so altering it breaks the event connection
	/// even when all members match.
	/// </summary>
	[ComImport, Guid("740492a4-cd10-42e4-94dc-3ce6915c5d37"), TypeLibType(4096), InterfaceType(2)]
	public interface _DAcadApplicationEvents
	{
		/// <summary>
		/// param2 comes from a VARIANT, so the managed object can be of any marshaled type and
		/// needs a runtime check.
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
		/// param1 is by reference, so the handler's assignment is copied back to the source when
		/// the call returns.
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
		/// The ref string lets a handler substitute a different value, which is marshaled back to
		/// the source as a BSTR.
		/// </summary>
		[DispId(21), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginOpen([MarshalAs(UnmanagedType.BStr)] ref string param1);
		[DispId(22), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndOpen([MarshalAs(UnmanagedType.BStr)] string param1);
		/// <summary>
		/// These appear after id 22 in the source listing, yet dispatch still routes correctly
		/// because it keys on the id alone.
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
