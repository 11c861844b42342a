/*
 * Declares the single-method COM callback interface that IAcSmDatabase.Register accepts. OnChanged
 * receives an AcSmEvent code and an IAcSmPersist, matching NotifyRegisteredEventHandlers.
 */
namespace Mirilix.MilaVan.Interfaces19
{
	using global::System;
	using global::System.Diagnostics.CodeAnalysis;
	using global::System.Runtime.CompilerServices;
	using global::System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("9FD8BECE-3810-495F-AF4E-51C644947923")]
	public interface IAcSmEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnChanged([In][ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
	}
}
