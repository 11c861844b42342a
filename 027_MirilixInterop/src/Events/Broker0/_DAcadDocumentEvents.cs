/*
 * Declares the dispatch-only callback interface through which a COM event source reports activity
 * in a single drawing to a .NET sink. This covers saves, commands, Lisp runs, selection and
 * activation, object additions, erasures and edits, plotting, layout switches, window state and
 * closing. The source calls each method by its DispId, so ids, not declaration order, decide which
 * handler runs. Several shortcut-menu callbacks hand COM objects back through out parameters, and
 * BeginDocClose returns a flag by reference, so data can flow from the sink to the source as well
 * as the other way.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker0 
{
	/// <summary>
	/// The Guid, not the interface name, identifies this contract to COM, so two interfaces with
	/// one name but different Guids are unrelated.
	/// </summary>
	[ComImport, InterfaceType(2), TypeLibType(4096), Guid("94228fb1-c8a5-4294-9a7b-3c4e8e23cbfd")]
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
		/// The argument is unmarshaled from a VARIANT, so its concrete runtime type has to be
		/// checked by the handler.
		/// </summary>
		[DispId(14), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginRightClick([MarshalAs(UnmanagedType.Struct)] object param1);
		/// <summary>
		/// An out parameter obliges any C# implementation to assign it before returning. [Out]
		/// marshals the interface pointer from the handler back to the source only.
		/// </summary>
		[DispId(15), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginShortcutMenuDefault([Out, MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1);
		/// <summary>
		/// Both the popup menu and the selection set are outputs, so a handler must assign each
		/// one, possibly to null.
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
		/// Like the other shortcut-menu callbacks, this one has an out parameter, so an
		/// implementation must assign it on every return path.
		/// </summary>
		[DispId(30), MethodImpl(MethodImplOptions.PreserveSig)]
		void EndShortcutMenu([MarshalAs(UnmanagedType.Interface)] out acad.AcadPopupMenu param1); // [In] dropped: C# refuses In on an out parameter (CS0036)
		[DispId(20), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginDoubleClick([MarshalAs(UnmanagedType.Struct)] object param1);
		[DispId(21), MethodImpl(MethodImplOptions.PreserveSig)]
		void ObjectAdded([MarshalAs(UnmanagedType.Struct)] object param1);
		/// <summary>
		/// The argument is a C# long, which is 64 bits, so it is marshaled at that width rather
		/// than as an int.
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
		/// The flag is by reference, so a value written by the handler is returned to the caller.
		/// </summary>
		[DispId(34), MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginDocClose(ref bool param1);
	}
}
