/*
 * Declares the Text Services Framework context, the text store that a text service edits. Work on
 * the text starts with RequestEditSession, which calls back the supplied ITfEditSession with an
 * edit cookie. That cookie is then passed as ec to GetSelection, SetSelection, GetStart, GetEnd
 * and CreateRangeBackup. Views, status, properties and the owning document manager are read
 * without a cookie. As a COM import on IUnknown, methods are bound by vtable slot, so their order
 * must stay as declared.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[ComConversionLoss]
	[Guid("AA80E7FD-2021-11D2-93E0-0060B067B86E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfContext
	{
		/// <summary>
		/// phrSession carries the HRESULT of the edit session itself. This is separate from the
		/// call's own HRESULT, which is thrown as an exception when it fails, so check both.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void RequestEditSession([In][ComAliasName("TSF.TfClientId")] uint tid,[In][MarshalAs(UnmanagedType.Interface)] ITfEditSession pes,[In] TF_ES dwFlags,[MarshalAs(UnmanagedType.Error)] out int phrSession);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InWriteSession([In][ComAliasName("TSF.TfClientId")] uint tid,[MarshalAs(UnmanagedType.Bool)] out bool pfWriteSession);

		/// <summary>
		/// The caller allocates pSelection with at least ulCount entries. The native side fills
		/// them starting from selection ulIndex, and pcFetched tells how many were written.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetSelection([In][ComAliasName("TSF.TfEditCookie")] uint ec,[In] uint ulIndex,[In] uint ulCount,[In][Out][MarshalAs(UnmanagedType.LPArray)] TF_SELECTION[] pSelection,out uint pcFetched);

		/// <summary>
		/// Only one TF_SELECTION is passed, by reference, so ulCount describes how many entries the
		/// native side reads starting at that address.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetSelection([In][ComAliasName("TSF.TfEditCookie")] uint ec,[In] uint ulCount,[In] ref TF_SELECTION pSelection);

		/// <summary>
		/// GetStart and GetEnd return ranges at the two ends of the text. They need a live cookie
		/// just like selection access does.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetStart([In][ComAliasName("TSF.TfEditCookie")] uint ec,[MarshalAs(UnmanagedType.Interface)] out ITfRange ppStart);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetEnd([In][ComAliasName("TSF.TfEditCookie")] uint ec,[MarshalAs(UnmanagedType.Interface)] out ITfRange ppEnd);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetActiveView([MarshalAs(UnmanagedType.Interface)] out ITfContextView ppView);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumViews([MarshalAs(UnmanagedType.Interface)] out IEnumTfContextViews ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetStatus([ComAliasName("TSF.TF_STATUS")] out TF_STATUS pdcs);

		/// <summary>
		/// GetProperty returns a property that can be modified. GetAppProperty returns only the
		/// read-only interface for its GUID, so values found there cannot be changed through it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetProperty([In] ref Guid guidProp,[MarshalAs(UnmanagedType.Interface)] out ITfProperty ppProp);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetAppProperty([In] ref Guid guidProp,[MarshalAs(UnmanagedType.Interface)] out ITfReadOnlyProperty ppProp);

		/// <summary>
		/// Both prgProp and prgAppProp carry LPArray marshalling; each count argument must equal
		/// the length of its own array.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void TrackProperties([In][MarshalAs(UnmanagedType.LPArray)] ref Guid[] prgProp,[In] uint cProp,[In][MarshalAs(UnmanagedType.LPArray)] ref Guid[] prgAppProp,[In] uint cAppProp,[MarshalAs(UnmanagedType.Interface)] out ITfReadOnlyProperty ppProperty);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumProperties([MarshalAs(UnmanagedType.Interface)] out IEnumTfProperties ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetDocumentMgr([MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr ppDm);

		/// <summary>
		/// The backup records pRange under cookie ec so the range can be restored later through the
		/// returned ITfRangeBackup.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void CreateRangeBackup([In][ComAliasName("TSF.TfEditCookie")] uint ec,[In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange,[MarshalAs(UnmanagedType.Interface)] out ITfRangeBackup ppBackup);
	}
}
