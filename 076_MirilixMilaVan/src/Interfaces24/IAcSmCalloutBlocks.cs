/*
 * Declares a COM interface for a component whose own methods add, remove and enumerate
 * block-record references. It first re-lists every IAcSmPersist and IAcSmComponent method in
 * native order, because a managed COM interface only gets the slots it declares. The three
 * collection methods then take the slots after GetCustomPropertyBag. Inserting or reordering any
 * member shifts the later slots, so calls would run the wrong native function.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// The GUID is the IID used to obtain this interface from a wrapper. Listing IAcSmComponent and
    /// IAcSmPersist as bases only gives C# type compatibility; it does not supply their slots.
    /// </summary>
    [ComImport]
    [Guid("AC463E06-D37A-4BBF-BC79-3537C6795A1A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmCalloutBlocks :
        Mirilix.MilaVan.Interfaces24.IAcSmComponent,
        Mirilix.MilaVan.Interfaces24.IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// GetName through GetCustomPropertyBag repeat IAcSmComponent's members in the same
        /// sequence as that interface. The two lists must be kept identical.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();

        /// <summary>
        /// The block-record reference is passed as a COM interface pointer, so the native
        /// collection receives a reference to the caller's object. A null argument is sent as a
        /// null pointer, and whatever the native method reports comes back through the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

        /// <summary>
        /// This is the last slot, so any member appended to the native interface would be declared
        /// after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumAcDbBlockRecordReference GetEnumerator();
    }
}
