/*
 * Enumerates TSF UI elements through COM interop. Next yields an element interface with how many
 * were fetched; Skip advances, Reset rewinds, and Clone duplicates the enumerator at its current
 * point.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("887AA91E-ACBA-4931-84DA-3C5208CF543F")]
	public interface IEnumTfUIElements
	{
		/// <summary>
		/// Member order must mirror the native vtable, so Clone, Next, Reset, Skip stay in
		/// sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfUIElements ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfUIElement ppElement, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
