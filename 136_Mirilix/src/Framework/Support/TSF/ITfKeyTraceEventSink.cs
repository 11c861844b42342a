/*
 * Declares the TSF sink that is told of each key down and key up along with the raw message wParam
 * and lParam; neither method returns anything or can mark a key eaten, so the sink only observes
 * keystrokes.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("1CD4C13B-1C36-4191-A70A-7F3E611F367D")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfKeyTraceEventSink
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnKeyTraceDown(
        [In] [ComAliasName("TSF.UINT_PTR")] uint wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] int lParam);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void OnKeyTraceUp(
        [In] [ComAliasName("TSF.UINT_PTR")] uint wParam,
        [In] [ComAliasName("TSF.LONG_PTR")] int lParam);
}
