/*
 * Walks TSF composition views through COM interop. Next hands back a view with its fetched count,
 * Skip passes over views, Reset rewinds, and Clone copies the enumerator at its current position.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("5EFD22BA-7838-46CB-88E2-CADB14124F8F")]
	public interface IEnumITfCompositionView
	{
		/// <summary>
		/// Declaration order fixes the vtable slots, so Clone, Next, Reset, Skip must stay in this
		/// order.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumITfCompositionView ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfCompositionView rgCompositionView, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
