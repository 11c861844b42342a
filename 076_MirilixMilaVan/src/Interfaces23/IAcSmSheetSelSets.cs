/*
 * Declares the COM interface for a collection of sheet selection sets. Alongside the shared
 * persistence, naming and property-bag members, it creates sets from a name and description,
 * removes them and hands out an enumerator. Members map to vtable slots in declaration order,
 * which is why the base-interface members are redeclared before the collection methods.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Value 1 is InterfaceIsIUnknown, and the Guid must be the native interface ID for
    /// QueryInterface to succeed.
    /// </summary>
    [InterfaceType((short) 1), ComImport, Guid("7983C44D-5008-4E49-BAD0-1F7E16213C86")]
    public interface IAcSmSheetSelSets : IAcSmComponent, IAcSmPersist
    {
        [TypeLibFunc((short) 0x40), MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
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
        /// Add passes selset by ref with no In attribute, so the interface pointer is marshaled
        /// both ways. The caller supplies a variable, possibly null, and reads back whatever object
        /// the call writes into it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string desc, [MarshalAs(UnmanagedType.Interface)] ref AcSmSheetSelSet selset);
        /// <summary>
        /// Remove takes the concrete AcSmSheetSelSet wrapper type, the same type Add writes back
        /// through its ref parameter, so a set obtained from Add can be passed straight in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In, MarshalAs(UnmanagedType.Interface)] AcSmSheetSelSet selset);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumSheetSelSet GetEnumerator();
    }
}
