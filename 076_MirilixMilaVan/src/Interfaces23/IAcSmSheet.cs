/*
 * Declares the COM interface for a sheet object. Beyond the shared persistence and naming members,
 * it exposes a number and title string, a layout reference, a do-not-plot flag and a sheet-views
 * object. Each member maps to a vtable slot by position, so the order of declarations is part of
 * the contract with the COM object.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("803B599E-DFE4-43BD-B8B7-7F17F2145E5D"), InterfaceType((short) 1)]
    public interface IAcSmSheet : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// The seventeen members up to GetCustomPropertyBag repeat the base interfaces because
        /// interop builds this vtable only from members declared here. The sheet-specific slots
        /// start at GetNumber.
        /// </summary>
        [TypeLibFunc((short) 0x40), MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// The number is a BSTR rather than a numeric type, so callers must parse it if they need a
        /// value. A null managed string is passed as a null BSTR.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetNumber();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNumber([MarshalAs(UnmanagedType.BStr), In] string num);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTitle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([MarshalAs(UnmanagedType.BStr), In] string title);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbLayoutReference GetLayout();
        /// <summary>
        /// SetLayout's parameter is the concrete AcSmAcDbLayoutReference wrapper type rather than
        /// an interface, so only that type or a subtype compiles as the argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayout([In, MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);
        /// <summary>
        /// A bool without MarshalAs on a COM interface method is marshaled as a two-byte
        /// VARIANT_BOOL, both here and in SetDoNotPlot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetDoNotPlot();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDoNotPlot([In] bool doNotPlot);
        /// <summary>
        /// No PreserveSig is set, so each getter's value comes from the native retval parameter. A
        /// failing HRESULT is thrown as an exception instead of being returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetViews GetSheetViews();
    }
}
