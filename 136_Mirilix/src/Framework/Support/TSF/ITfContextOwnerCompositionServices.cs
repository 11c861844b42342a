/*
 * Declares the COM interface a context owner uses to manage compositions: start one over a range,
 * list or find existing ones, take one over, or end one. With ComImport and InterfaceIsIUnknown,
 * the runtime calls each method by vtable slot in declaration order, so the order must match the
 * native interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("86462810-593B-4916-9764-19C08E9CE110")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfContextOwnerCompositionServices : ITfContextComposition
	{
		/// <summary>
		/// ecWrite must be a write edit cookie, such as one handed to ITfEditSession.DoEditSession.
		/// pSink is the sink tied to the new composition, and ppComposition returns it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void StartComposition([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pCompositionRange, [In][MarshalAs(UnmanagedType.Interface)] ITfCompositionSink pSink, [MarshalAs(UnmanagedType.Interface)] out ITfComposition ppComposition);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void EnumCompositions([MarshalAs(UnmanagedType.Interface)] out IEnumITfCompositionView ppEnum);

		/// <summary>
		/// Only a read cookie is needed here. The compositions that match pTestRange come back as
		/// an enumerator, not as a single view.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void FindComposition([In][ComAliasName("TSF.TfEditCookie")] uint ecRead, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pTestRange, [MarshalAs(UnmanagedType.Interface)] out IEnumITfCompositionView ppEnum);

		/// <summary>
		/// Taking ownership of an existing view needs a write cookie and a new sink. ppComposition
		/// returns the composition object that the caller now owns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void TakeOwnership([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite, [In][MarshalAs(UnmanagedType.Interface)] ITfCompositionView pComposition, [In][MarshalAs(UnmanagedType.Interface)] ITfCompositionSink pSink, [MarshalAs(UnmanagedType.Interface)] out ITfComposition ppComposition);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void TerminateComposition([In][MarshalAs(UnmanagedType.Interface)] ITfCompositionView pComposition);
	}
}
