/*
 * Wraps a TSF range, which is a start anchor and an end anchor over a context's text. Callers read
 * or replace the text between the anchors and move either anchor by a character count, onto
 * another range's anchor, or across region boundaries. They can also compare anchors between
 * ranges. Most methods take an edit cookie and so must run inside an edit session, while
 * GetGravity, Clone and GetContext take none. The methods keep native vtable order, and because
 * none uses PreserveSig, a failing HRESULT is raised as an exception.
 */
namespace Mirilix.Framework.Support.TSF
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	[ComImport]
	[Guid("AA80E7FF-2021-11D2-93E0-0060B067B86E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITfRange
	{
		/// <summary>
		/// TF_TF flags control how the text is read, and pcch receives how many characters were
		/// copied, at most cchMax.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetText([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_TF dwFlags, out ushort pchText, [In] uint cchMax, out uint pcch);

		/// <summary>
		/// Replaces the covered text with cch characters read from the address given as pchText.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetText([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_ST dwFlags, [In] ref ushort pchText, [In] int cch);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetFormattedText([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)] out IDataObject ppDataObject);

		/// <summary>
		/// riid selects which interface of the embedded object comes back. ppunk is marshalled as a
		/// raw IUnknown, so the caller casts it to that interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetEmbedded([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] ref Guid rguidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InsertEmbedded([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_IE dwFlags, [In] [MarshalAs(UnmanagedType.Interface)] IDataObject pDataObject);

		/// <summary>
		/// cchReq is signed: a negative value moves the start back and a positive value moves it
		/// forward. pcch reports the distance actually moved, which falls short when the text edge
		/// or pHalt stops the shift. For example, asking for 5 with only 3 characters left gives 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftStart([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] int cchReq, out int pcch, [In] ref TF_HALTCOND pHalt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftEnd([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] int cchReq, out int pcch, [In] ref TF_HALTCOND pHalt);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftStartToRange([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftEndToRange([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

		/// <summary>
		/// pfNoRegion comes back true when no region boundary lies in direction dir.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftStartRegion([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [ComAliasName("TSF.TfShiftDir")] TfShiftDir dir, [MarshalAs(UnmanagedType.Bool)] out bool pfNoRegion);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftEndRegion([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [ComAliasName("TSF.TfShiftDir")] TfShiftDir dir, [MarshalAs(UnmanagedType.Bool)] out bool pfNoRegion);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IsEmpty([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Bool)] out bool pfEmpty);

		/// <summary>
		/// aPos chooses which anchor both ends land on, which leaves an empty range, so IsEmpty
		/// then reports true.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Collapse([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IsEqualStart([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pWith, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos, [MarshalAs(UnmanagedType.Bool)] out bool pfEqual);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IsEqualEnd([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pWith, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos, [MarshalAs(UnmanagedType.Bool)] out bool pfEqual);

		/// <summary>
		/// plResult is negative, zero or positive as this range's start lies before, at or after
		/// the chosen anchor of pWith. IsEqualStart reports only the zero case, as a bool.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void CompareStart([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pWith, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos, out int plResult);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void CompareEnd([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pWith, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos, out int plResult);

		/// <summary>
		/// pfInsertOk comes back false when inserting cchInsert characters at this range is
		/// refused.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void AdjustForInsert([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] uint cchInsert, [MarshalAs(UnmanagedType.Bool)] out bool pfInsertOk);

		/// <summary>
		/// Gravity decides which way each anchor moves when text is inserted exactly at it. Reading
		/// the gravity needs no edit cookie, but setting it does.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetGravity([ComAliasName("TSF.TfGravity")] out TfGravity pgStart, [ComAliasName("TSF.TfGravity")] out TfGravity pgEnd);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetGravity([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [ComAliasName("TSF.TfGravity")] TfGravity gStart, [In] [ComAliasName("TSF.TfGravity")] TfGravity gEnd);

		/// <summary>
		/// The clone is a separate range with the same anchors, so shifting the copy does not move
		/// this range.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out ITfRange ppClone);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetContext([MarshalAs(UnmanagedType.Interface)] out ITfContext ppContext);
	}
}
