/*
 * Declares an IDispatch-only COM event interface with the same members, parameter types and
 * DispIds as the Broker8 version; only its Guid differs. A sink must therefore implement the
 * interface whose Guid its event source raises. Calls are late-bound and routed by DispId, so the
 * declaration order carries no meaning.
 */
namespace Mirilix.Interop.Events.Broker9
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[Guid("e59a91e1-50bf-4124-9130-5bb8c7906fcd")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FNonExtensible)]
	[ComImport()]
	public interface _DAcadApplicationEvents
	{
		[DispId(0x00000001)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void SysVarChanged(string param1, object param2);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000002)]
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
		
		/// <summary>
		/// param1 is passed by reference, so the handler's final value for it is marshaled back to
		/// the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000008)]
		void BeginQuit(ref bool param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000a)]
		void BeginFileDrop(string param1, ref bool param2);
		
		[DispId(0x0000000b)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void ARXLoaded(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000c)]
		void ARXUnloaded(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000d)]
		void BeginPlot(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x0000000e)]
		void EndPlot(string param1);
		
		[DispId(0x00000013)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginSave(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000014)]
		void EndSave(string param1);
		
		/// <summary>
		/// The string is passed by reference, so a handler can hand a different string back to the
		/// caller.
		/// </summary>
		[DispId(0x00000015)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginOpen(ref string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000016)]
		void EndOpen(string param1);
		
		/// <summary>
		/// DispIds 0x11 and 0x12 are declared after 0x16; only the DispId binds a call, so moving
		/// methods is harmless but renumbering one misroutes events.
		/// </summary>
		[DispId(0x00000011)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginCommand(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000012)]
		void EndCommand(string param1);
		
		[DispId(0x0000000f)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void BeginLisp(string param1);
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000010)]
		void EndLisp();
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		[DispId(0x00000018)]
		void LispCancelled();
		
		[DispId(0x00000019)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		void WindowChanged(Mirilix.Interop.acad.AcWindowState param1);
	}
}
