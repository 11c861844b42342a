/*
 * Declares a two-slot COM interface over IUnknown: Next returns one AcSmAcDbBlockRecordReference
 * per call and Reset takes nothing. The slots must keep this order to match the native vtable.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("8D734393-F4DA-43F3-A654-1A9B3DF8C1E4")]
	public interface IAcSmEnumAcDbBlockRecordReference
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbBlockRecordReference Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
