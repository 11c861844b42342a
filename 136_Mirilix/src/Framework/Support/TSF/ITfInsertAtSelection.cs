/*
 * Declares the TSF interface for inserting text or an embedded data object at a context's current
 * selection, inside the edit session named by the ec cookie. Each call hands back the inserted
 * range through ppRange.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

[Guid("55CE16BA-3014-41C1-9CEB-FADE1446AC6C")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfInsertAtSelection
{
    /// <summary>
    /// pchText is a ref to the first 16-bit unit of a contiguous buffer, and cch gives how many
    /// units to read.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void InsertTextAtSelection(
        [In] [ComAliasName("TSF.TfEditCookie")] uint ec,
        [In] TF_IAS dwFlags,
        [In] ref ushort pchText,
        [In] int cch,
        [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void InsertEmbeddedAtSelection(
        [In] [ComAliasName("TSF.TfEditCookie")] uint ec,
        [In] TF_IAS dwFlags,
        [In] [MarshalAs(UnmanagedType.Interface)] IDataObject pDataObject,
        [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);
}
