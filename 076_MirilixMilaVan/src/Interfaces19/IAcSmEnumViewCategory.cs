/*
 * Declares a two-slot COM interface over IUnknown: Next returns one AcSmViewCategory per call and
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
	[Guid("7AEDE8FF-6068-499C-BD04-926D0C2CE2B4")]
	public interface IAcSmEnumViewCategory
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmViewCategory Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
