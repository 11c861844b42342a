/*
 * Declares the TSF language bar item interface, through which the language bar reads an item's
 * TF_LANGBARITEMINFO description and TF_LBI_STATUS flags, shows or hides the item, and fetches its
 * tooltip as a BSTR converted to a managed string.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("73540D69-EDEB-4EE9-96C9-23AA30B25916")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfLangBarItem
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetInfo(out TF_LANGBARITEMINFO pInfo);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetStatus(out TF_LBI_STATUS pdwStatus);

    /// <summary>
    /// fShow is an int holding a Win32 BOOL, where nonzero shows the item and zero hides it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Show([In] int fShow);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetTooltipString([MarshalAs(UnmanagedType.BStr)] out string pbstrToolTip);
}
