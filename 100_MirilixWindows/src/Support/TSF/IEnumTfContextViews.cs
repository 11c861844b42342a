/*
 * Enumerates the views of a TSF context over COM. Next yields a view interface with its fetched
 * count; Skip, Reset and Clone advance, rewind or duplicate the enumerator.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("F0C0F8DD-CF38-44E1-BB0F-68CF0D551C78")]
	public interface IEnumTfContextViews
	{
		/// <summary>
		/// The member order must match the native vtable, so Clone, Next, Reset, Skip stay in
		/// sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfContextViews ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfContextView rgViews, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
