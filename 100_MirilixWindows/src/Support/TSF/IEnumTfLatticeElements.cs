/*
 * Enumerates lattice elements over COM. Next copies a TF_LMLATTELEMENT struct out with the fetched
 * count; Skip advances, Reset rewinds, and Clone duplicates the enumerator at its current point.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("56988052-47DA-4A05-911A-E3D941F17145")]
	public interface IEnumTfLatticeElements
	{
		/// <summary>
		/// Declaration order sets the vtable slots, so Clone, Next, Reset, Skip must not be
		/// reordered.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfLatticeElements ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, out TF_LMLATTELEMENT rgsElements, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
