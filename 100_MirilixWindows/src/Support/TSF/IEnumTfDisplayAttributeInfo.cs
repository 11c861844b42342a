/*
 * Enumerates TSF display attribute info objects through COM interop. Next returns one info
 * interface and the fetched count, Skip advances, Reset rewinds, and Clone duplicates the
 * enumerator at its current point.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("7CEF04D7-CB75-4E80-A7AB-5F5BC7D332DE")]
	public interface IEnumTfDisplayAttributeInfo
	{
		/// <summary>
		/// Declaration order is the vtable order, so Clone, Next, Reset, Skip must stay as they
		/// are.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfDisplayAttributeInfo ppEnum);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfDisplayAttributeInfo rgInfo, out uint pcFetched);
		
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
