/*
 * Enumerates TSF candidate strings over COM. Next returns one candidate interface and the fetched
 * count, Skip advances, Reset rewinds, and Clone copies the current position.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("DEFB1926-6C80-4CE8-87D4-D6B72B812BDE")]
	public interface IEnumTfCandidates
	{
		/// <summary>
		/// Slots follow declaration order after IUnknown, so reordering these members would call
		/// the wrong native method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfCandidates ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfCandidateString ppCand, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
