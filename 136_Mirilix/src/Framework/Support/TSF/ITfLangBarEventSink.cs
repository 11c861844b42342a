/*
 * Declares the TSF language bar event sink, whose calls pass the id of the thread involved in
 * focus changes, item changes and modal input, along with a request to show the floating bar using
 * TF_SFT flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("18A4E900-E0AE-11D2-AFDD-00105A2799B5")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfLangBarEventSink
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnSetFocus([In] uint dwThreadId);

    /// <summary>
    /// Obsolete only warns managed callers; the member must stay in place because each position
    /// maps to a native vtable slot, and dropping it would shift every later method.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [Obsolete]
    void OnThreadTerminate([In] uint dwThreadId);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnThreadItemChange([In] uint dwThreadId);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [Obsolete]
    void OnModalInput([In] uint dwThreadId, [In] uint uMsg, [In] [ComAliasName("TSF.UINT_PTR")] uint wParam, [In] [ComAliasName("TSF.LONG_PTR")] int lParam);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void ShowFloating([In] TF_SFT dwFlags);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [Obsolete]
    void GetItemFloatingRect([In] uint dwThreadId, [In] ref Guid rguid, out RECT prc);
}
