/*
 * Enumerates TSF ranges over COM. Next returns a range interface and the fetch count, Skip passes
 * over ranges, Reset rewinds, and Clone copies the current position.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("F99D3F40-8E32-11D2-BF46-00105A2799B5")]
	public interface IEnumTfRanges
	{
		/// <summary>
		/// Slots bind by declaration order after IUnknown, so reordering these members would call
		/// the wrong native method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfRanges ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip(uint ulCount);
	}
}
