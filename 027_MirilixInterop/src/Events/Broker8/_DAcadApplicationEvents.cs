/*
 * Declares an IDispatch-only COM event interface that a managed sink implements to receive
 * application notifications. These include system-variable changes, drawing open, save and plot,
 * command and Lisp start and end, module load and unload, and window or activation changes. Every
 * call arrives by late binding and is routed by its DispId, so the DispId values, not the names or
 * the declaration order, are the contract with the event source.
 */
namespace Mirilix.Interop.Events.Broker8
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Guid identifies this interface to the event source, so a sink with a different Guid will
	/// not match even if every member is the same.
	/// </summary>
	[Guid("6ef92471-de33-4f39-9b4b-971616200b24")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[ComImport()]
	public interface _DAcadApplicationEvents
	{
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000001)]
		void SysVarChanged(string param1, object param2);
		
		[DispId(0x00000002)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void NewDrawing();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000003)]
		void AppActivate();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000004)]
		void AppDeactivate();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000005)]
		void WindowMovedOrResized(int param1, bool param2);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000006)]
		void BeginModal();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000007)]
		void EndModal();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000008)]
		void BeginQuit(ref bool param1);
		
		/// <summary>
		/// param2 is passed by reference, so the value the handler leaves in it is marshaled back
		/// to the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000a)]
		void BeginFileDrop(string param1, ref bool param2);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000b)]
		void ARXLoaded(string param1);
		
		[DispId(0x0000000c)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void ARXUnloaded(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000d)]
		void BeginPlot(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000e)]
		void EndPlot(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000013)]
		void BeginSave(string param1);
		
		[DispId(0x00000014)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndSave(string param1);
		
		[DispId(0x00000015)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginOpen(ref string param1);
		
		[DispId(0x00000016)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndOpen(string param1);
		
		[DispId(0x00000011)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginCommand(string param1);
		
		[DispId(0x00000012)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void EndCommand(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000f)]
		void BeginLisp(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000010)]
		void EndLisp();
		
		[DispId(0x00000018)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void LispCancelled();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000019)]
		void WindowChanged(Mirilix.Interop.acad.AcWindowState param1);
	}
}
