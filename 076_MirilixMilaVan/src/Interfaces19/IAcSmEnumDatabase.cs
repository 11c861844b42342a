/*
 * Declares a two-slot COM interface over IUnknown: Next returns one AcSmDatabase per call and
 * Reset takes nothing. The member order must match the native vtable.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;

	[ComImport]
	[Guid("0756B5E7-FCEB-492E-8F39-D4B3E5FE3E8D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumDatabase
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
