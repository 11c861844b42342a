/*
 * Declares the callback set that a COM event source uses to report application-wide activity to a
 * .NET sink, covering system variable changes, opening, saving and plotting, commands, Lisp runs,
 * modal state and window changes. The interface is dispatch-only, so the source reaches each
 * method through IDispatch by its DispId. Those numbers, not the method names or the declaration
 * order, must agree with the source. Strings cross as BSTRs and object arguments as VARIANTs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker0 
{
	/// <summary>
	/// COM matches this interface to the source's connection point by this Guid, so changing it
	/// stops events from arriving even if every member stays identical.
	/// </summary>
	[ComImport, Guid("4daedb1c-4e20-4230-87a7-82a21adcda11"), TypeLibType(4096), InterfaceType(2)]
	public interface _DAcadApplicationEvents
	{
		/// <summary>
		/// param2 is unmarshaled from a VARIANT, so its runtime type is not fixed and a handler
		/// should test it before casting.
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
		/// Because param1 is by reference, whatever the handler assigns is marshaled back to the
		/// caller.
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
		/// The string is passed by reference, so a handler can replace it and the new value travels
		/// back to the source.
		/// </summary>
		[DispId(21), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginOpen([MarshalAs(UnmanagedType.BStr)] ref string param1);
		[DispId(22), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndOpen([MarshalAs(UnmanagedType.BStr)] string param1);
		/// <summary>
		/// These ids, 17 and 18, follow id 22 in declaration order, which is harmless because
		/// dispatch binds by id.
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
