/*
 * Declares the COM interface for a collection of sheet selection sets, which creates new sets from
 * a name and description, removes them and enumerates them through IAcSmEnumSheetSelSet. Like its
 * sibling interfaces, it repeats the persistence and component members so the vtable slots line
 * up. Every call is forwarded by the runtime to the native object.
 */
namespace Mirilix.MilaVan.Interfaces231
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("7983C44D-5008-4E49-BAD0-1F7E16213C86"), InterfaceType(1)]
    public interface IAcSmSheetSelSets : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// As in the sibling interfaces, the Guid return replaces the native out parameter, and a
        /// failing HRESULT is raised as an exception.
        /// </summary>
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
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
        void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// Add is the only member here with a ref parameter and no In attribute, so the selection
        /// set is marshaled in both directions. The caller must read the variable after the call to
        /// get what the native side wrote back. The name and description go in as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string desc, [MarshalAs(UnmanagedType.Interface)] ref AcSmSheetSelSet selset);
        /// <summary>
        /// Remove takes the concrete AcSmSheetSelSet type, the same type Add hands back through its
        /// ref parameter, so a set obtained from Add can be passed straight to Remove.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Interface), In] AcSmSheetSelSet selset);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumSheetSelSet GetEnumerator();
    }
}
