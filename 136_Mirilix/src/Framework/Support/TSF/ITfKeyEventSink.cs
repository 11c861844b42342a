/*
 * Declares the TSF key event sink that a text service passes to
 * ITfKeystrokeMgr.AdviseKeyEventSink. The framework then calls OnSetFocus when the sink's
 * foreground state changes, and the key methods for keystrokes in the given context. The test
 * variants ask whether a key would be eaten without acting on it, while the plain variants process
 * the key. Every key call reports through pfEaten whether the key was consumed.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("AA80E7F5-2021-11D2-93E0-0060B067B86E")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfKeyEventSink
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnSetFocus([In] int fForeground);

    /// <summary>
    /// wParam and lParam carry the window message's virtual key and key data, and pfEaten is
    /// marshalled as a 4-byte BOOL.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnTestKeyDown(
        [In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic,
        [In] [ComAliasName("TSF.UINT_PTR")] uint wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] int lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnTestKeyUp(
        [In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic,
        [In] [ComAliasName("TSF.UINT_PTR")] uint wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] int lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnKeyDown(
        [In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic,
        [In] [ComAliasName("TSF.UINT_PTR")] uint wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] int lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnKeyUp(
        [In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic,
        [In] [ComAliasName("TSF.UINT_PTR")] uint wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] int lParam,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);

    /// <summary>
    /// Called for a key registered through ITfKeystrokeMgr.PreserveKey; rguid identifies which
    /// preserved key was pressed.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnPreservedKey([In] [MarshalAs(UnmanagedType.Interface)] ITfContext pic, [In] ref Guid rguid, [MarshalAs(UnmanagedType.Bool)] out bool pfEaten);
}
