// ITfContextComposition is Windows' own text-services (msctf) interface, the base of
// ITfContextOwnerCompositionServices (declared beside it); declared here with the interface ID and method order of
// the Windows SDK (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// Starts, lists, finds and takes over compositions in a context; each call needs an edit cookie of the
	/// session it runs in.
	/// </summary>
	[Guid("D40C8AAE-AC92-4FC7-9A11-0EE0E23AA39B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfContextComposition
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void StartComposition([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pCompositionRange, [In][MarshalAs(UnmanagedType.Interface)] ITfCompositionSink pSink, [MarshalAs(UnmanagedType.Interface)] out ITfComposition ppComposition);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumCompositions([MarshalAs(UnmanagedType.Interface)] out IEnumITfCompositionView ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void FindComposition([In][ComAliasName("TSF.TfEditCookie")] uint ecRead, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pTestRange, [MarshalAs(UnmanagedType.Interface)] out IEnumITfCompositionView ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void TakeOwnership([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite, [In][MarshalAs(UnmanagedType.Interface)] ITfCompositionView pComposition, [In][MarshalAs(UnmanagedType.Interface)] ITfCompositionSink pSink, [MarshalAs(UnmanagedType.Interface)] out ITfComposition ppComposition);
	}
}
