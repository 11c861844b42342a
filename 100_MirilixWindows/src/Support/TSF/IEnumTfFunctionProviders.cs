/*
 * Enumerates TSF function providers through COM interop. Next returns a provider interface and the
 * fetch count in pcFetch, Skip advances, Reset rewinds, and Clone copies the current position.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("E4B24DB0-0990-11D3-8DF0-00105A2799B5")]
	public interface IEnumTfFunctionProviders
	{
		/// <summary>
		/// Slots follow declaration order after IUnknown, so Clone, Next, Reset, Skip must keep
		/// this sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfFunctionProviders ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfFunctionProvider ppCmdobj, out uint pcFetch);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
