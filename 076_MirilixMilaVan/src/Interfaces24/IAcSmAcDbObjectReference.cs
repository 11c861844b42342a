/*
 * Imports the base COM interface for a sheet-set reference to an object inside a drawing file,
 * covering persistence through a filer, ownership, the file name, the object handle, the drawing
 * database wrapper and resolution against an automation database. COM interop assigns native slots
 * by declaration order, so the persistence and file-reference methods are restated here ahead of
 * the handle and object methods. The block record and layout reference interfaces in this
 * namespace repeat this exact sequence before adding their own members. Reordering it here
 * therefore means reordering it in those interfaces too.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// Calls are made through IUnknown vtable slots, with no IDispatch layer, so names play no part
    /// in dispatch.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("7E158634-6AA2-48F8-BABA-3BB754D42B95")]
    public interface IAcSmAcDbObjectReference : IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// PreserveSig is not set, so an error HRESULT becomes an exception and the Guid is the
        /// native out value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        /// <summary>
        /// The SAFEARRAY holds IUnknown pointers, and each element arrives as a wrapper object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        /// <summary>
        /// The handle travels as a BSTR string in both directions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        /// <summary>
        /// Returns the wrapper whose interface exposes both the automation database and a raw
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);

        /// <summary>
        /// Takes the automation database, while the setter above takes the automation object
        /// itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
    }
}
