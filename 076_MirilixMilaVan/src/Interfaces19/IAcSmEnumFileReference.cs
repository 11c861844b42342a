/*
 * Declares a two-slot COM interface over IUnknown: Next returns one IAcSmFileReference per call
 * and Reset takes nothing. The member order must match the native vtable.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("84868790-FC27-4B30-BBAE-48DF4A2EF2AF")]
	public interface IAcSmEnumFileReference
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmFileReference Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
