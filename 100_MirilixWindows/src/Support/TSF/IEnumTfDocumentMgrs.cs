/*
 * Enumerates TSF document managers over COM. Next yields a manager interface with the count
 * fetched; Skip, Reset and Clone advance, rewind or copy the enumeration state.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("AA80E808-2021-11D2-93E0-0060B067B86E")]
	public interface IEnumTfDocumentMgrs
	{
		/// <summary>
		/// Native calls bind by slot in declaration order, so reordering these members would
		/// dispatch to the wrong method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfDocumentMgrs ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr rgDocumentMgr, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
