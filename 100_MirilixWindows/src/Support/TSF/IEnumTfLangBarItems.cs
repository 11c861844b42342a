/*
 * Enumerates language bar items over COM. Next returns an item interface, Skip advances, Reset
 * rewinds, and Clone copies the enumerator with its position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("583F34D0-DE25-11D2-AFDD-00105A2799B5")]
	public interface IEnumTfLangBarItems
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfLangBarItems ppEnum);

		/// <summary>
		/// pcFetched is a ref parameter, so the caller must assign it before the call, and the
		/// fetched count comes back through the same variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfLangBarItem ppItem, [In][Out] ref uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
