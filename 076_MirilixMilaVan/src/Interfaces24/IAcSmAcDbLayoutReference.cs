/*
 * Imports a COM interface for a sheet-set reference to a named object in a drawing, with the same
 * member list as the block record reference interface in this namespace. Because COM interop maps
 * methods to native slots by declaration order, inherited methods are restated here rather than
 * taken from the base interfaces. They come in base-chain order: persistence and ownership first,
 * then the file name, then handle and object resolution, then name and owner handle. Any change to
 * this order must match the native layout, or calls will land on the wrong function.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// Deriving from the listed interfaces lets a wrapper be cast to any of them, but only this
    /// declaration's own member order fixes the slots used through this type.
    /// </summary>
    [ComImport]
    [Guid("CB75051A-A571-4BE1-B30A-BAFEEE2F825E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// A hidden type-library flag does not block the call. A failing HRESULT is raised as an
        /// exception because signatures are not preserved.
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

        /// <summary>
        /// InitNew and SetOwner both take the owning persist object, and GetOwner returns one.
        /// </summary>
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
        /// Each element of the returned array is a COM object wrapper taken from an IUnknown
        /// SAFEARRAY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        /// <summary>
        /// ResolveFileName is a separate call from GetFileName, so the two results need not be
        /// equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);

        /// <summary>
        /// The argument is the automation database, and the result comes back as a BSTR string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        /// <summary>
        /// The owner-handle pair occupies the final slots, so nothing may be inserted before it
        /// without shifting them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }
}
