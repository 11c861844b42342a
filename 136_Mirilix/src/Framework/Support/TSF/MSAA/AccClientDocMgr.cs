/*
 * Declares three COM classes for accessibility document managers and term dictionaries. Each is a
 * ComImport class whose Guid serves as its CLSID, so constructing one asks COM to create that
 * object. None of the methods has a managed body: the runtime forwards each call to the COM object
 * through the interface the class implements. Results come back only through out parameters,
 * marshaled as interface pointers, IUnknown objects or BSTR strings, and no state is kept on the
 * managed side.
 */
namespace Mirilix.Framework.Support.TSF.MSAA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    #region AccClientDocMgr

    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so callers reach the object
    /// through IAccClientDocMgr.
    /// </summary>
    [Guid("FC48CC30-4F3E-4FA1-803B-AD0E196A83B1")]
    [ComImport()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AccClientDocMgrClass : AccClientDocMgr, IAccClientDocMgr
    {
        /// <summary>
        /// The enumerator arrives as a COM interface pointer in the out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetDocuments([MarshalAs(UnmanagedType.Interface), Out] out IEnumUnknown enumUnknown);
        /// <summary>
        /// riid names the interface wanted, and the object comes back IUnknown-marshaled, so the
        /// caller casts it to that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetFocused([In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown), Out] out object ppunk);
        /// <summary>
        /// The window handle is passed by reference under the wire-HWND alias, and riid picks the
        /// interface returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void LookupByHWND([In, ComAliasName("TSF.wireHWND")] ref nint hWnd, [In] ref System.Guid riid, [MarshalAs(UnmanagedType.IUnknown), Out] out object ppunk);
        /// <summary>
        /// The point is passed by value as a tagPOINT struct, and only the interface pointer is
        /// passed back out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void LookupByPoint([In] tagPOINT pt, [In] ref System.Guid riid, [MarshalAs(UnmanagedType.IUnknown), Out] out object ppunk);
    }

    #endregion

    #region AccDictionary

    /// <summary>
    /// Created through COM by this CLSID, like the other two classes here.
    /// </summary>
    [Guid("6572EE16-5FE5-4331-BB6D-76A49C56E423")]
    [ComImport()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AccDictionaryClass : AccDictionary, IAccDictionary
    {
        /// <summary>
        /// UnmanagedType.Struct sends varValue as a VARIANT, and the BSTR result comes back with a
        /// locale id in plcid.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ConvertValueToString([In] ref Guid Term, [In] uint lcid, [In, MarshalAs(UnmanagedType.Struct)] object varValue, [Out, MarshalAs(UnmanagedType.BStr)] out string pbstrResult, [Out] out uint plcid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetLocalizedString([In] ref Guid Term, [In] uint lcid, [Out, MarshalAs(UnmanagedType.BStr)] out string pResult, [Out] out uint plcid);
        /// <summary>
        /// The only string lookup here that takes no lcid and returns no locale.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetMnemonicString([In] ref Guid Term, [Out, MarshalAs(UnmanagedType.BStr)] out string pResult);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetParentTerm([In] ref Guid Term, [Out] out Guid pParentTerm);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void LookupMnemonicTerm([In, MarshalAs(UnmanagedType.BStr)] string bstrMnemonic, [Out] out Guid pTerm);
    }

    #endregion

    #region AccServerDocMgr

    /// <summary>
    /// A third COM-created manager, used through IAccServerDocMgr.
    /// </summary>
    [Guid("6089A37E-EB8A-482D-BD6F-F9F46904D16D")]
    [ComImport()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AccServerDocMgrClass : AccServerDocMgr, IAccServerDocMgr
    {
        /// <summary>
        /// punk is passed as a raw IUnknown, and riid tells the COM side which interface it
        /// supports.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void NewDocument([In] ref Guid riid, [In, MarshalAs(UnmanagedType.IUnknown)] object punk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OnDocumentFocus([In, MarshalAs(UnmanagedType.IUnknown)] object punk);
        /// <summary>
        /// Takes the same IUnknown form that NewDocument receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void RevokeDocument([In, MarshalAs(UnmanagedType.IUnknown)] object punk);
    }

    #endregion
}
