/*
 * Declares a two-slot COM interface over IUnknown: Next returns one AcSmSheetView per call and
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
	[Guid("08ABC718-078E-4654-8FCD-13BC7F76B2BD")]
	public interface IAcSmEnumSheetView
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetView Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
