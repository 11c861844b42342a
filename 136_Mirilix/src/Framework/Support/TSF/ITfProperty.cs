/*
 * Declares the managed view of a TSF property, which attaches values to spans of a context's text.
 * Callers read values through GetValue or by enumerating the spans with EnumRanges. They write
 * values either as a VARIANT through SetValue or by handing over an ITfPropertyStore through
 * SetValueStore, and Clear removes them. Every call except GetType and GetContext takes an edit
 * cookie, so it has to run inside an edit session the caller holds.
 */
namespace Mirilix.Framework.Support.TSF
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport]
	[Guid("E2449660-9542-11D2-BF46-00105A2799B5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITfProperty : ITfReadOnlyProperty
	{
		/// <summary>
		/// The runtime supplies every body and binds each method to a native vtable slot by
		/// declaration order, so the members must keep this sequence. COM interop does not place
		/// base-interface slots in a derived interface, which is why members of ITfReadOnlyProperty
		/// are repeated here with new. A failing HRESULT is raised as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		new void GetType(out Guid pguid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EnumRanges([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)] out IEnumTfRanges ppEnum, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pTargetRange);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetValue([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [MarshalAs(UnmanagedType.Struct)] out object pvarValue);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		new void GetContext([MarshalAs(UnmanagedType.Interface)] out ITfContext ppContext);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void FindRange([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange, [In] [ComAliasName("TSF.TfAnchor")] TfAnchor aPos);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetValueStore([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In] [MarshalAs(UnmanagedType.Interface)] ITfPropertyStore pPropStore);

		/// <summary>
		/// pvarValue goes to the native side by reference as a VARIANT pointer, but it is marked
		/// In, so nothing the callee writes is copied back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetValue([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In] [MarshalAs(UnmanagedType.Struct)] ref object pvarValue);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Clear([In] [ComAliasName("TSF.TfEditCookie")] uint ec, [In] [MarshalAs(UnmanagedType.Interface)] ITfRange pRange);
	}
}
