/*
 * Declares the COM interface for a named selection of components. Besides the shared persistence,
 * naming and property-bag members, it lets callers add and remove IAcSmComponent objects and
 * enumerate them. Each member is bound to a vtable slot by its position, and failure HRESULTs from
 * the COM object come back as exceptions.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIUnknown (value 1) with this Guid means a wrapper whose object does not answer
    /// QueryInterface for that ID cannot be cast to this type.
    /// </summary>
    [ComImport, Guid("3CA17508-0C30-4792-8E30-495F924DA80E"), InterfaceType((short) 1)]
    public interface IAcSmSheetSelSet : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// Repeating the base members keeps Add, Remove and GetEnumerator at the slots the COM
        /// object expects, since interop would not lay out inherited members here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40)]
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
        void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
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
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// Add and Remove accept any IAcSmComponent, so the type system does not limit which
        /// component kinds go into the set. Any rejection comes from the COM object as an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Interface), In] IAcSmComponent comp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Interface), In] IAcSmComponent comp);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumComponent GetEnumerator();
    }
}
