/*
 * Declares Text Services Framework COM interfaces for managed code: an anchor that marks a
 * position in a text store, and enumerators over GUIDs, contexts, context views, display
 * attributes, document managers, function providers, candidate strings, composition views and
 * speech commands. Each interface is imported by its GUID and bound as IUnknown-based, so calls go
 * through the vtable in the order the methods are declared. Because every method returns void, the
 * runtime turns a failing HRESULT into an exception rather than handing back the code.
 */
#pragma warning disable 1591

namespace Mirilix.Framework.Support.Annotations.RichText.TSF
{
	using System;
	using System.Runtime.InteropServices;


	// Namespace: TSF
	[ComImport, Guid("0FEB7E34-5A60-4356-8EF7-ABDEC2FF7CF8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAnchor
	{
		/// <summary>
		/// Slot order here must match the native vtable; moving or inserting a method would make
		/// calls land on the wrong native function.
		/// </summary>
		void SetGravity([In, ComAliasName("TSF.TsGravity")] TsGravity gravity);
		void GetGravity([ComAliasName("TSF.TsGravity")] out TsGravity pgravity);
		/// <summary>
		/// UnmanagedType.Bool marshals the result as a 4-byte Win32 BOOL, not a 1-byte value.
		/// </summary>
		void IsEqual([In, MarshalAs(UnmanagedType.Interface)] IAnchor paWith, [MarshalAs(UnmanagedType.Bool)] out bool pfEqual);
		void Compare([In, MarshalAs(UnmanagedType.Interface)] IAnchor paWith, out int plResult);
		/// <summary>
		/// cchReq is the requested character shift and pcch receives the count actually moved,
		/// which can be smaller, for example when paHaltAnchor is reached first.
		/// </summary>
		void Shift([In] uint dwFlags, [In] int cchReq, out int pcch, [In, MarshalAs(UnmanagedType.Interface)] IAnchor paHaltAnchor);
		void ShiftTo([In, MarshalAs(UnmanagedType.Interface)] IAnchor paSite);
		void ShiftRegion([In] uint dwFlags, [In, ComAliasName("TSF.TsShiftDir")] TsShiftDir dir, [MarshalAs(UnmanagedType.Bool)] out bool pfNoRegion);
		void SetChangeHistoryMask([In] uint dwMask);
		/// <summary>
		/// The history comes back as TS_CH flags, which SetChangeHistoryMask can limit and
		/// ClearChangeHistory resets.
		/// </summary>
		void GetChangeHistory(out TS_CH pdwHistory);
		void ClearChangeHistory();
		void Clone([MarshalAs(UnmanagedType.Interface)] out IAnchor ppaClone);
	}

	// Namespace: TSF
	[ComImport, Guid("0002E000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumGUID
	{
		/// <summary>
		/// rgelt is a single out Guid, so one call receives at most one element, and pceltFetched
		/// reports how many were filled.
		/// </summary>
		void Next([In] uint celt, out Guid rgelt, out uint pceltFetched);
		void Skip([In] uint celt);
		void Reset();
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);
	}

	// Namespace: TSF
	[ComImport, Guid("F0C0F8DD-CF38-44E1-BB0F-68CF0D551C78"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfContextViews
	{
		/// <summary>
		/// Clone comes first here while IEnumGUID starts with Next; each order has to follow its
		/// own native interface.
		/// </summary>
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfContextViews ppEnum);
		/// <summary>
		/// Each call hands back one view through rgViews, with pcFetched giving the count received.
		/// </summary>
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfContextView rgViews, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}

	// Namespace: TSF
	[ComImport, Guid("8F1A7EA6-1654-4502-A86E-B2902344D507"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfContexts
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfContexts ppEnum);
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfContext rgContext, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}

	// Namespace: TSF
	[ComImport, Guid("7CEF04D7-CB75-4E80-A7AB-5F5BC7D332DE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfDisplayAttributeInfo
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfDisplayAttributeInfo ppEnum);
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfDisplayAttributeInfo rgInfo, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}

	// Namespace: TSF
	[ComImport, Guid("AA80E808-2021-11D2-93E0-0060B067B86E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfDocumentMgrs
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfDocumentMgrs ppEnum);
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr rgDocumentMgr, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}

	// Namespace: TSF
	[ComImport, Guid("E4B24DB0-0990-11D3-8DF0-00105A2799B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfFunctionProviders
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfFunctionProviders ppEnum);
		/// <summary>
		/// The fetch count parameter is named pcFetch here, unlike the sibling enumerators, but it
		/// fills the same role.
		/// </summary>
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfFunctionProvider ppCmdobj, out uint pcFetch);
		void Reset();
		void Skip([In] uint ulCount);
	}

	// Namespace: TSF
	[ComImport, Guid("DEFB1926-6C80-4CE8-87D4-D6B72B812BDE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfCandidates
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfCandidates ppEnum);
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfCandidateString ppCand, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}


	// Namespace: TSF
	[ComImport, Guid("5EFD22BA-7838-46CB-88E2-CADB14124F8F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumITfCompositionView
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumITfCompositionView ppEnum);
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfCompositionView rgCompositionView, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}

	// Namespace: TSF
	[ComImport, Guid("8C5DAC4F-083C-4B85-A4C9-71746048ADCA"), ComConversionLoss, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumSpeechCommands
	{
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumSpeechCommands ppEnum);
		/// <summary>
		/// The commands come back through a raw pointer rather than marshaled objects, so the
		/// caller supplies the buffer and reads it with Marshal methods.
		/// </summary>
		void Next([In] uint ulCount, [Out] IntPtr pSpCmds, out uint pcFetched);
		void Reset();
		void Skip([In] uint ulCount);
	}
}
