/*
 * Declares the managed view of an IUnknown-based COM interface. The runtime dispatches each call
 * through the native vtable by declaration order, so reordering breaks every later slot. Init
 * takes an IUnknown, an AcSmDatabase and a write flag, and Close takes a success flag. The Push
 * and Pop calls come in pairs that take an IAcSmPersist and an int success flag. Without
 * PreserveSig, a failing HRESULT throws, and each return value is the native method's last out
 * parameter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces19
{
  [ComImport]
  [Guid("2C1A12BE-EBA8-4E9F-B7A1-BCC520F66CF4")]
  [ComConversionLoss]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmFiler
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Init([In] [MarshalAs(UnmanagedType.IUnknown)] object pUnk, [In] [MarshalAs(UnmanagedType.Interface)] AcSmDatabase pDb, [In] bool bForWrite);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Close([In] bool bSuccess);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmDatabase GetDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void PushCurrentWriteObject([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void PopCurrentWriteObject([In] int bSuccess);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void PushCurrentReadObject([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void PopCurrentReadObject([In] int bSuccess);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmPersist GetCurrentObject();

    /// <summary>
    /// Both outputs arrive as SAFEARRAYs of BSTR and surface as System.Array, so elements are read
    /// as strings. Names and values come back as two separate arrays.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetCurrentObjectHeaderInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out Array names, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out Array values);

    [MethodImpl(MethodImplOptions.InternalCall)]
    int GetRevisionNumber();

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmPersist ReadObject();

    /// <summary>
    /// The value comes back as a VARIANT, surfacing as a boxed object whose runtime type follows
    /// the VARIANT's type, next to the property name as a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ReadProperty([MarshalAs(UnmanagedType.BStr)] out string ppPropname, [MarshalAs(UnmanagedType.Struct)] out object pVal);

    /// <summary>
    /// The IntPtr is passed by value, so [Out] cannot change it. The native side can only write
    /// through it, so the caller must already own memory at that address. count returns as its own
    /// out value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ReadRawData([Out] IntPtr p, out int count);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void WriteObject([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void WriteProperty([In] [MarshalAs(UnmanagedType.BStr)] string pPropname, [In] [MarshalAs(UnmanagedType.Struct)] ref object pVal);

    /// <summary>
    /// Passing ref byte hands over the address of one byte. For example, WriteRawData(ref
    /// buffer[0], buffer.Length) exposes the whole array from its first element, so count must not
    /// reach past the array's end.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void WriteRawData([In] ref byte p, [In] int count);

    /// <summary>
    /// FRestricted and FHidden hide this method and the typed Read and Write methods below from
    /// type-library browsers and scripting clients. From C# they remain ordinary vtable calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    Guid ReadGuid();

    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int ReadInt();

    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    double ReadDouble();

    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ReadString();

    /// <summary>
    /// count crosses both ways: the caller's value is sent in, and the value the native side stores
    /// replaces it on return.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    void ReadBytes([Out] IntPtr p, [In] [Out] ref int count);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    void WriteGuid([In] Guid id);

    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void WriteInt([In] int pInt);

    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void WriteDouble([In] double pDbl);

    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void WriteString([In] [MarshalAs(UnmanagedType.BStr)] string s);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
    void WriteBytes([In] ref byte p, [In] int count);
  }
}
