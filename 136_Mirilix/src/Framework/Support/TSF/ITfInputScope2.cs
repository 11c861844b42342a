/*
 * Extends the input scope interface with EnumWordList, which returns a COM string enumerator over
 * a word list. The five inherited getters are declared again with new ahead of it, so the managed
 * layout keeps the base slots first and EnumWordList in the slot after them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("5731EAA0-6BC2-4681-A532-92FBB74D7C41")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfInputScope2 : ITfInputScope
{
    /// <summary>
    /// A ComImport interface takes no vtable slots from its base, so removing or reordering these
    /// redeclarations would send EnumWordList calls to the wrong native method.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void GetInputScopes([Out] [ComAliasName("TSF.InputScope")] IntPtr pprgInputScopes, out uint pcCount);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void GetPhrase([Out] IntPtr ppbstrPhrases, out uint pcCount);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void GetRegularExpression([MarshalAs(UnmanagedType.BStr)] out string pbstrRegExp);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void GetSRGS([MarshalAs(UnmanagedType.BStr)] out string pbstrSRGS);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void GetXML([MarshalAs(UnmanagedType.BStr)] out string pbstrXML);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void EnumWordList([MarshalAs(UnmanagedType.Interface)] out IEnumString ppEnumString);
}
