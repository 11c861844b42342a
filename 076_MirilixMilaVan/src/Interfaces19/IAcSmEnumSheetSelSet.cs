/*
 * Declares a two-slot COM interface over IUnknown: Next returns one AcSmSheetSelSet per call and
 * Reset takes nothing. The member order must match the native vtable.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("34B5C787-5D2D-4089-B029-E8E3D1714C7E")]
	public interface IAcSmEnumSheetSelSet
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetSelSet Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
