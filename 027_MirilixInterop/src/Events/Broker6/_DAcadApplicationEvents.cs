/*
 * Declares a hidden IDispatch-only COM interface of application notifications. Its members,
 * DispIds and parameter types are the same as the Broker5 and Broker7 interfaces, and only its
 * Guid sets it apart. The attributes on the interface are listed in a different order from those
 * files, but attribute order has no meaning in C#.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.Interop.Events.Broker6
{
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("5cc41198-610d-4a49-af2e-58bbe9a4bb26")]
	public interface _DAcadApplicationEvents
	{
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void SysVarChanged(string param1, object param2);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void NewDrawing();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void AppActivate();

		[DispId(4)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void AppDeactivate();

		/// <summary>
		/// Here param1 is a 32-bit int, while the document-level WindowMovedOrResized takes a
		/// 64-bit long.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowMovedOrResized(int param1, bool param2);

		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginModal();

		[DispId(7)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndModal();

		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginQuit(ref bool param1);

		/// <summary>
		/// param2 is by reference, so the implementer's assignment returns to the caller; param1 is
		/// passed in only.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginFileDrop(string param1, ref bool param2);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void ARXLoaded(string param1);

		[DispId(12)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void ARXUnloaded(string param1);

		[DispId(13)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginPlot(string param1);

		[DispId(14)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndPlot(string param1);

		[DispId(19)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginSave(string param1);

		[DispId(20)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndSave(string param1);

		/// <summary>
		/// A ref string lets an implementation substitute a different string, which the caller then
		/// receives.
		/// </summary>
		[DispId(21)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginOpen(ref string param1);

		[DispId(22)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndOpen(string param1);

		[DispId(17)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginCommand(string param1);

		[DispId(18)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndCommand(string param1);

		[DispId(15)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginLisp(string param1);

		[DispId(16)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndLisp();

		[DispId(24)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void LispCancelled();

		/// <summary>
		/// Ids 9 and 23 are not used in this interface, so a member added with either id would not
		/// collide with an existing one.
		/// </summary>
		[DispId(25)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowChanged(AcWindowState param1);
	}
}
