/*
 * Declares the COM interface for a sheet object. It first repeats the persistence and component
 * members shared by the other interfaces in this namespace, then adds get and set pairs for
 * number, title, layout reference and a do-not-plot flag, plus access to the sheet views. The
 * interface describes only slot layout and marshaling, and the runtime forwards each call to the
 * native object where the behaviour lives. A failing HRESULT from any call reaches the caller as
 * an exception rather than a return value.
 */
namespace Mirilix.MilaVan.Interfaces231
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The GUID must match the native interface identifier, because the runtime uses it in
    /// QueryInterface when a COM object is cast to this type. With the IUnknown-only layout, the
    /// declaration order below fixes the vtable slots.
    /// </summary>
    [ComImport, Guid("803B599E-DFE4-43BD-B8B7-7F17F2145E5D"), InterfaceType(1)]
    public interface IAcSmSheet : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// The Guid return stands for the native out parameter, and the runtime consumes the
        /// HRESULT itself.
        /// </summary>
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNumber();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNumber([MarshalAs(UnmanagedType.BStr), In] string num);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTitle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([MarshalAs(UnmanagedType.BStr), In] string title);
        /// <summary>
        /// GetLayout and SetLayout exchange the layout reference as an interface pointer, which the
        /// runtime wraps in a managed object on return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbLayoutReference GetLayout();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayout([MarshalAs(UnmanagedType.Interface), In] AcSmAcDbLayoutReference pLayoutRef);
        /// <summary>
        /// The flag uses the runtime's default COM bool marshaling. GetDoNotPlot and SetDoNotPlot
        /// sit in adjacent slots, so inserting a member between them would shift every later slot,
        /// including GetSheetViews.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetDoNotPlot();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDoNotPlot([In] bool doNotPlot);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetViews GetSheetViews();
    }
}
