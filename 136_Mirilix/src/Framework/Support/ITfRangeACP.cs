/*
 * Declares the COM view of a Text Services Framework range that can also be read and set as plain
 * character offsets. Every member except GetExtent and SetExtent repeats a member of ITfRange. A
 * ComImport interface only reaches native methods in the order it declares them, so the inherited
 * methods are listed again before the two offset methods. Most calls need an edit cookie from an
 * active edit session. GetGravity, Clone, GetContext and the two extent methods take none.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		/// <summary>
		/// The runtime maps each method to a vtable slot by its position. Reordering, removing or
		/// inserting a member shifts every later call onto the wrong native method.
		/// </summary>
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("057a6296-029b-4154-b79a-0d461d4ea94c")]
		public interface ITfRangeACP : ITfRange
		{
			/// <summary>
			/// pchText is the first element of a caller-owned UTF-16 buffer. The native side writes
			/// at most cchMax units into it and reports the count actually written in pcch, so the
			/// buffer must hold cchMax elements.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetText([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_TF dwFlags, out ushort pchText, [In] uint cchMax, out uint pcch);

			/// <summary>
			/// pchText is passed by reference to the first UTF-16 unit of the replacement text, and
			/// cch tells the native side how many units to read from there.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetText([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_TU dwFlags, [In] ref ushort pchText, [In] int cch);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetFormattedText([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)] out IDataObject ppDataObject);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetEmbedded([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] ref Guid rguidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void InsertEmbedded([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_IE dwFlags, [MarshalAs(UnmanagedType.Interface)][In] IDataObject pDataObject);

			/// <summary>
			/// cchReq is signed, so a negative value moves the anchor toward the start of the text.
			/// pcch returns the distance actually moved, which can be less than requested when
			/// pHalt stops the shift earlier.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShiftStart([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] int cchReq, out int pcch, [In] ref TF_HALTCOND pHalt);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShiftEnd([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] int cchReq, out int pcch, [In] ref TF_HALTCOND pHalt);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShiftStartToRange([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pRange, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShiftEndToRange([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pRange, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

			/// <summary>
			/// pfNoRegion comes back true when there is no region boundary to move to in the
			/// direction dir.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShiftStartRegion([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In][ComAliasName("TSF.TfShiftDir")] TfShiftDir dir, [MarshalAs(UnmanagedType.Bool)] out bool pfNoRegion);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void ShiftEndRegion([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In][ComAliasName("TSF.TfShiftDir")] TfShiftDir dir, [MarshalAs(UnmanagedType.Bool)] out bool pfNoRegion);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void IsEmpty([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Bool)] out bool pfEmpty);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void Collapse([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void IsEqualStart([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pWith, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos, [MarshalAs(UnmanagedType.Bool)] out bool pfEqual);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void IsEqualEnd([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pWith, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos, [MarshalAs(UnmanagedType.Bool)] out bool pfEqual);

			/// <summary>
			/// plResult follows the usual sign convention. It is negative, zero or positive as this
			/// range's start lies before, at or after the chosen anchor of pWith.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void CompareStart([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pWith, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos, out int plResult);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void CompareEnd([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pWith, [In][ComAliasName("TSF.TfAnchor")] TfAnchor aPos, out int plResult);

			/// <summary>
			/// pfInsertOk reports whether cchInsert characters may be inserted here. On true, the
			/// range has been moved or resized to cover where they would go.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void AdjustForInsert([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] uint cchInsert, [MarshalAs(UnmanagedType.Bool)] out bool pfInsertOk);

			/// <summary>
			/// Unlike SetGravity, this read takes no edit cookie.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetGravity([ComAliasName("TSF.TfGravity")] out TfGravity pgStart, [ComAliasName("TSF.TfGravity")] out TfGravity pgEnd);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetGravity([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In][ComAliasName("TSF.TfGravity")] TfGravity gStart, [In][ComAliasName("TSF.TfGravity")] TfGravity gEnd);

			/// <summary>
			/// The clone is a separate range object, so shifting it leaves this range where it was.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Clone([MarshalAs(UnmanagedType.Interface)] out ITfRange ppClone);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetContext([MarshalAs(UnmanagedType.Interface)] out ITfContext ppContext);

			/// <summary>
			/// Gives the range as a start offset plus a length in characters. For example, a range
			/// over characters 3 through 6 returns pacpAnchor 3 and pcch 4.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetExtent(out int pacpAnchor, out int pcch);

			/// <summary>
			/// Moves the range to start at acpAnchor and cover cch characters, without an edit
			/// cookie. This is the offset counterpart of the cookie-based shift methods above.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetExtent([In] int acpAnchor, [In] int cch);
		}
	}
}
