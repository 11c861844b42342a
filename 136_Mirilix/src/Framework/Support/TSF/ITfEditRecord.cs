/*
 * Declares the COM record of an edit. It tells whether the selection changed and lists the ranges
 * whose text or properties were updated.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("42D4D099-7C1A-4A89-B836-6C6F22160DF0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComConversionLoss]
	[ComImport]
	public interface ITfEditRecord
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetSelectionStatus([MarshalAs(UnmanagedType.Bool)] out bool pfChanged);

		/// <summary>
		/// prgProperties is a raw pointer to an array of cProperties entries. The caller must keep
		/// that memory pinned or allocated for the whole call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetTextAndPropertyUpdates([In] TF_GTP dwFlags, [In] nint prgProperties, [In] uint cProperties, [MarshalAs(UnmanagedType.Interface)] out IEnumTfRanges ppEnum);
	}
}
