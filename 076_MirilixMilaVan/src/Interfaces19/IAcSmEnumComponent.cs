/*
 * Declares a two-slot COM interface over IUnknown: Next returns one IAcSmComponent per call and
 * Reset takes no arguments. A failing HRESULT from either is raised as an exception, and the order
 * must match the native vtable.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.ComponentModel;
	using global::System.Diagnostics;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;
	using global::System.Text;

	[ComImport]
	[Guid("2E71D394-1AF7-4ABB-8864-666B709CDAA6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumComponent
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmComponent Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
