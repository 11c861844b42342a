/*
 * Declares the Text Services Framework input scope interface, through which a text service reads
 * what kind of input a control expects: input scope values, suggested phrases, a regular
 * expression, a speech grammar or XML. The three string getters return BSTRs that the marshaler
 * turns into managed strings, while GetInputScopes and GetPhrase write raw native pointers through
 * the IntPtr slot and report a count.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("FDE1EAEE-6924-4CDF-91E7-DA38CFF5559D")]
[ComConversionLoss]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfInputScope
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetInputScopes([Out] [ComAliasName("TSF.InputScope")] IntPtr pprgInputScopes, out uint pcCount);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetPhrase([Out] IntPtr ppbstrPhrases, out uint pcCount);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetRegularExpression([MarshalAs(UnmanagedType.BStr)] out string pbstrRegExp);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetSRGS([MarshalAs(UnmanagedType.BStr)] out string pbstrSRGS);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetXML([MarshalAs(UnmanagedType.BStr)] out string pbstrXML);
}
