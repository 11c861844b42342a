#pragma warning disable 1591

namespace Mirilix.MilaVan.Interfaces19
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// IAcSmCalloutBlocks Interface
    /// </summary>
    [Guid("2853F472-124D-4162-893A-95BF8551F021")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface IAcSmCalloutBlocks : IAcSmComponent
    {
        
        /// <summary>
        /// Begins the twelve IAcSmPersist members repeated with new. COM interop does not put
        /// inherited interface methods into a derived interface's vtable, so these redeclarations
        /// fill the leading slots and must keep the base order. TypeLibFunc(64) is the FHidden
        /// flag, so the method stays bindable but is not shown in type-library browsers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(64)]
        new System.Guid GetClassID();
        
        /// <summary>
        /// With no MarshalAs, a bool return on a COM interface marshals as a VARIANT_BOOL, not a
        /// four-byte BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        /// <summary>
        /// The attributes pass the filer in as an interface pointer. Because PreserveSig is absent,
        /// a failing HRESULT from the unmanaged side surfaces as a managed exception instead of a
        /// return code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        /// <summary>
        /// The out parameter receives a SAFEARRAY of IUnknown pointers, which arrives as a managed
        /// System.Array of COM objects. Callers must cast its elements to the interface they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        /// <summary>
        /// The five IAcSmComponent members are redeclared here for the same slot-layout reason.
        /// They follow all twelve persist members, as in the base interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In()] [MarshalAs(UnmanagedType.BStr)] string desc);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// These three members are the first that IAcSmCalloutBlocks adds itself. Their slots come
        /// after all seventeen inherited ones, so any new member must go after GetEnumerator,
        /// because inserting one earlier would shift every later slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In()] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In()] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);
        
        /// <summary>
        /// The enumerator comes back as an interface pointer, and the runtime wraps it in a managed
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumAcDbBlockRecordReference GetEnumerator();
    }
    
    /// <summary>
    /// IAcSmComponent Interface
    /// </summary>
    [Guid("7F913E91-AF0C-44F3-ABA1-C4A4ECB53B05")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface IAcSmComponent : IAcSmPersist
    {
        
        /// <summary>
        /// IAcSmComponent repeats the same twelve IAcSmPersist members in the same order. Keeping
        /// these blocks identical across interfaces keeps each vtable's leading slots consistent
        /// with IAcSmPersist.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(64)]
        new System.Guid GetClassID();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        /// <summary>
        /// GetName has no new modifier because IAcSmComponent introduces it. Its string crosses as
        /// a BSTR, which the marshaller converts to and from a managed string and frees after the
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In()] [MarshalAs(UnmanagedType.BStr)] string desc);
        
        /// <summary>
        /// The return type is the AcSmCustomPropertyBag type, marshaled as an interface pointer.
        /// The bag's GetProperty then yields the individual value objects, so the custom properties
        /// are reached through this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
    }
    
    /// <summary>
    /// IAcSmCustomPropertyBag Interface
    /// </summary>
    [Guid("10CEF5B2-F731-49E8-B6FA-A4A1077F6AD2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface IAcSmCustomPropertyBag : IAcSmPersist
    {
        
        /// <summary>
        /// The property bag repeats the twelve IAcSmPersist members first, so GetProperty and its
        /// neighbours sit at the thirteenth slot onward.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(64)]
        new System.Guid GetClassID();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        /// <summary>
        /// GetProperty looks a value up by a BSTR name, and SetProperty takes the same name
        /// together with a value object. Both pass the value as an interface pointer rather than as
        /// a raw variant.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyValue GetProperty([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProperty([In()] [MarshalAs(UnmanagedType.BStr)] string name, [In()] [MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);
        
        /// <summary>
        /// GetPropertyEnumerator returns a separate enumerator interface for walking the bag's
        /// entries. It is listed last among the bag's members, so it occupies the last slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumProperty GetPropertyEnumerator();
    }
    
    /// <summary>
    /// IAcSmCustomPropertyValue Interface
    /// </summary>
    [Guid("E919715E-DEBA-4CC5-B3F6-4E66F2063C6D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    public interface IAcSmCustomPropertyValue : IAcSmPersist
    {
        
        /// <summary>
        /// The value interface also starts with the twelve redeclared persist members before its
        /// four own accessors.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(64)]
        new System.Guid GetClassID();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        /// <summary>
        /// UnmanagedType.Struct on an object marshals it as a VARIANT. For example, a boxed int
        /// becomes VT_I4, a string becomes VT_BSTR and null becomes VT_EMPTY, and each comes back
        /// as the matching boxed managed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue();
        
        /// <summary>
        /// SetValue takes the same VARIANT conversion in the opposite direction. The managed type
        /// of the argument decides which variant type the unmanaged side receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In()] [MarshalAs(UnmanagedType.Struct)] object value);
        
        /// <summary>
        /// ComAliasName only records the type-library alias of the enum and does not change
        /// marshaling. The flags travel as the enum's underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
        PropertyFlags GetFlags();
        
        /// <summary>
        /// SetFlags marshals its argument the same way as GetFlags, so the two calls round-trip the
        /// same integer value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFlags([In()] [ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
    }
}
#pragma warning restore 1591
