/*
 * Declares the dispatch-only callback interface a COM source uses to report events for one drawing
 * to a .NET sink. The events include saving, commands, Lisp, selection changes, activation, right
 * and double clicks, shortcut menus, object add, erase and modify, plotting, layout and window
 * changes, and closing. Each call is routed through IDispatch by DispId, so ids decide the target
 * method regardless of declaration order. Shortcut-menu callbacks return COM objects through out
 * parameters, and BeginDocClose takes a by-reference flag, so results flow back to the source as
 * well.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker1 
{
	/// <summary>
	/// COM distinguishes this interface from any other with the same name solely by this Guid, so
	/// it must match the source's event interface.
	/// </summary>
	[ComImport, InterfaceType(2), Guid("59fd00e9-bad5-41da-a72b-fcb09b579f05"), TypeLibType(4096)]
	public interface _DAcadDocumentEvents
	{
		[DispId(1), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginSave([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(2), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndSave([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(6), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginCommand([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(7), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndCommand([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(8), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginLisp([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(9), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndLisp();
		[DispId(10), MethodImpl(MethodImplOptions.PreserveSig)]
		void LispCancelled();
		[DispId(11), MethodImpl(MethodImplOptions.PreserveSig)]
		void SelectionChanged();
		[DispId(12), MethodImpl(MethodImplOptions.PreserveSig)]
		void Activate();
		[DispId(13), MethodImpl(MethodImplOptions.PreserveSig)]
		void Deactivate();
		/// <summary>
		/// Unmarshaled from a VARIANT, the argument's runtime type is not fixed, so cast only after
		/// checking it.
		/// </summary>
		[DispId(14), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginRightClick([MarshalAs(UnmanagedType.Struct)] object param1);
		/// <summary>
		/// C# requires an implementation to assign this out parameter before returning. [Out] sends
		/// the interface pointer only from handler to source.
		/// </summary>
		[DispId(15), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginShortcutMenuDefault([Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1);
		/// <summary>
		/// Two outputs are returned here, the menu and a selection set, and an implementation must
		/// assign both, null being acceptable.
		/// </summary>
		[DispId(16), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginShortcutMenuEdit([Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1, [Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadSelectionSet param2);
		[DispId(17), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginShortcutMenuCommand([Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1, [MarshalAs(UnmanagedType.BStr)] string param2);
		[DispId(18), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginShortcutMenuGrip([Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1);
		[DispId(19), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginShortcutMenuOsnap([Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1);
		/// <summary>
		/// This parameter is also out, so every return path of an implementation has to assign it.
		/// </summary>
		[DispId(30), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndShortcutMenu([MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1); // [In] dropped: C# refuses In on an out parameter (CS0036)
		[DispId(20), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginDoubleClick([MarshalAs(UnmanagedType.Struct)] object param1);
		[DispId(21), MethodImpl(MethodImplOptions.PreserveSig)]
		void ObjectAdded([MarshalAs(UnmanagedType.Struct)] object param1);
		/// <summary>
		/// Declared as a C# long, the argument is marshaled as a 64-bit value.
		/// </summary>
		[DispId(22), MethodImpl(MethodImplOptions.PreserveSig)]
		void ObjectErased(long param1);
		[DispId(23), MethodImpl(MethodImplOptions.PreserveSig)]
		void ObjectModified([MarshalAs(UnmanagedType.Struct)] object param1);
		[DispId(24), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginPlot([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(25), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndPlot([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(29), MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowMovedOrResized(long param1, bool param2);
		[DispId(31), MethodImpl(MethodImplOptions.PreserveSig)]
		void LayoutSwitched([MarshalAs(UnmanagedType.BStr)] string param1);
		[DispId(32), MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowChanged([In] acad.AcWindowState param1);
		[DispId(33), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginClose();
		/// <summary>
		/// The by-reference flag lets the handler's written value reach the caller after the call.
		/// </summary>
		[DispId(34), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginDocClose(ref bool param1);
	}
}
