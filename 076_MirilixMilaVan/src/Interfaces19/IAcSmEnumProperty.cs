/*
 * Declares a two-slot COM interface over IUnknown whose Next and Reset must keep this order to
 * match the native vtable.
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
	[Guid("BB4903CB-335F-4B51-85D5-F87F6379F368")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumProperty
	{
		/// <summary>
		/// Unlike the other enumerators, Next returns nothing. It yields a pair through two out
		/// parameters: a BSTR name and its AcSmCustomPropertyValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([MarshalAs(UnmanagedType.BStr)] out string propname, [MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
