/*
 * Declares the TSF keystroke manager, through which a text service registers a key event sink
 * under its client id, passes keys to it and manages preserved keys, which are hotkeys tied to a
 * GUID. The expected order is AdviseKeyEventSink with the client id, then the key calls, then
 * UnadviseKeyEventSink with the same id. A preserved key is added with PreserveKey and removed
 * with UnpreserveKey using the same GUID and TF_PRESERVEDKEY pair. The description, lookup and
 * simulate calls all find it by that GUID.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("AA80E7F0-2021-11D2-93E0-0060B067B86E")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfKeystrokeMgr
{
    /// <summary>
    /// fForeground is an int holding a Win32 BOOL, where any nonzero value counts as true and asks
    /// for the sink to be the foreground keystroke handler.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void AdviseKeyEventSink(
        [In] [ComAliasName("TSF.TfClientId")] uint tid,
        [In] [MarshalAs(UnmanagedType.Interface)] ITfKeyEventSink pSink,
        [In] int fForeground);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void UnadviseKeyEventSink([In] [ComAliasName("TSF.TfClientId")] uint tid);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetForeground(out Guid pclsid);

    /// <summary>
    /// The message values are IntPtr, pointer-sized like UINT_PTR and LONG_PTR; TestKeyDown only
    /// asks whether the key would be eaten, while KeyDown hands the key on for processing.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TestKeyDown(
        [In] [ComAliasName("TSF.UINT_PTR")] IntPtr wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] IntPtr lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TestKeyUp(
        [In] [ComAliasName("TSF.UINT_PTR")] IntPtr wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] IntPtr lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void KeyDown(
        [In] [ComAliasName("TSF.UINT_PTR")] IntPtr wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] IntPtr lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void KeyUp(
        [In] [ComAliasName("TSF.UINT_PTR")] IntPtr wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] IntPtr lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    /// <summary>
    /// Finds which GUID, if any, is registered for the key described by pprekey in context pic.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetPreservedKey([In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic, [In] ref TF_PRESERVEDKEY pprekey, out Guid pguid);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void IsPreservedKey([In] ref Guid rguid, [In] ref TF_PRESERVEDKEY pprekey, [MarshalAs(UnmanagedType.Bool)] out bool pfRegistered);

    /// <summary>
    /// pchDesc is a ref to the first 16-bit unit of the description and cchDesc its length in
    /// units; tid ties the key to the registering client.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void PreserveKey(
        [In] [ComAliasName("TSF.TfClientId")] uint tid,
        [In] ref Guid rguid,
        [In] ref TF_PRESERVEDKEY prekey,
        [In] ref ushort pchDesc,
        [In] uint cchDesc);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void UnpreserveKey([In] ref Guid rguid, [In] ref TF_PRESERVEDKEY pprekey);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetPreservedKeyDescription([In] ref Guid rguid, [In] ref ushort pchDesc, [In] uint cchDesc);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetPreservedKeyDescription([In] ref Guid rguid, [MarshalAs(UnmanagedType.BStr)] out string pbstrDesc);

    /// <summary>
    /// Behaves as if the preserved key rguid had been pressed in pic and reports through pfEaten
    /// whether it was handled.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SimulatePreservedKey([In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic, [In] ref Guid rguid, [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);
}
