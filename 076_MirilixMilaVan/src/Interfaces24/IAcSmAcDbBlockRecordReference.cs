/*
 * Imports a COM interface for a sheet-set reference to a named drawing object, covering
 * persistence through a filer, ownership, the referenced file, the object handle, a name and an
 * owner handle. The runtime's COM interop dispatches each call by the method's position in this
 * declaration rather than by its name. For that reason the interface restates every method of its
 * base interfaces, in their order, before the name and owner-handle methods. The layout and object
 * reference interfaces in this namespace start with the same list.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// InterfaceIsIUnknown means no IDispatch slots come first, so the first declared method takes
    /// the first slot after the three IUnknown methods.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("90D38457-4C19-4E05-A51E-3B8CF4252347")]
    public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// FHidden only hides this member from type-library browsers. PreserveSig is not set on any
        /// method, so a failing HRESULT is thrown as an exception and the declared return value is
        /// the native out value.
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
        /// The out value is a SAFEARRAY of IUnknown pointers, so each element arrives as a wrapper
        /// object that must be cast to the interface the caller needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// Every string parameter and string result crosses as a BSTR, which the interop marshaller
        /// allocates and frees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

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

        /// <summary>
        /// This setter takes the automation object itself, whereas the resolve method below takes
        /// the automation database.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        /// <summary>
        /// Inserting a method anywhere above this point would shift every later slot, and calls
        /// would then reach the wrong native function.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }
}
