/*
 * Declares a COM interface, used only through the runtime's COM interop, for an object that holds
 * a set of file references. Besides the persistence and component members shared with its sibling
 * interfaces, it adds Add, Remove and GetEnumerator over IAcSmFileReference items. Every member is
 * InternalCall, so each call goes straight to a native vtable slot. The runtime turns a failing
 * HRESULT into an exception, and each managed return type stands for the native out-value.
 */
namespace Mirilix.MilaVan.Interfaces231
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// InterfaceType(1) is InterfaceIsIUnknown, so the slots begin right after the three IUnknown
    /// slots, with no IDispatch slots. Slot order follows declaration order, which is why the
    /// inherited members are declared again here; reordering any member would make calls reach the
    /// wrong native function.
    /// </summary>
    [ComImport, Guid("6728F8B4-E42C-42DA-B200-958ED19EEEB3"), InterfaceType(1)]
    public interface IAcSmResources : IAcSmComponent, IAcSmPersist
    {
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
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
        /// <summary>
        /// The owned objects arrive as a SAFEARRAY of IUnknown pointers, so each element of the
        /// resulting Array is a runtime COM wrapper and has to be cast to the interface wanted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        /// <summary>
        /// Names cross as BSTR; on return the runtime builds the managed string from the BSTR it
        /// receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Interface), In] IAcSmFileReference pResource);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Interface), In] IAcSmFileReference pResource);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumFileReference GetEnumerator();
    }
}
