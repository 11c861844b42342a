/*
 * Declares the two-slot COM interface that IAcSmDatabase.GetEnumerator returns: Next yields one
 * IAcSmPersist per call and Reset takes nothing. The order must match the native vtable.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("2FAC6A8F-C91D-457A-904F-EA203BF33501")]
	public interface IAcSmEnumPersist
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist Next();
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
