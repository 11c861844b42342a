/*
 * Enumerates TSF contexts over COM. Next returns a context interface and how many were fetched,
 * Skip moves ahead, Reset starts over, and Clone copies the enumerator with its position.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("8F1A7EA6-1654-4502-A86E-B2902344D507")]
	public interface IEnumTfContexts
	{
		/// <summary>
		/// Vtable slots come from declaration order, so this member sequence must not change.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfContexts ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfContext rgContext, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
