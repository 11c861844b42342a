/*
 * Declares a COM interface that managed code uses to call an unmanaged object through its vtable.
 * The runtime wraps the native object, queries it for this interface by GUID, and forwards each
 * method to the matching slot. The member list repeats every method of the four base interfaces
 * before its own. .NET gives a managed COM interface only the vtable slots it declares itself, so
 * the order here must match the native interface exactly. Strings cross as BSTRs and object
 * arguments as COM interface pointers. A failing HRESULT reaches the caller as an exception, not
 * as a return code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// The GUID is the IID passed to QueryInterface when a wrapper is cast to this type. Because
    /// the layout is IUnknown-based, no IDispatch slots come before GetClassID. Changing either
    /// attribute makes casts fail or sends calls to the wrong slot.
    /// </summary>
    [ComImport]
    [Guid("0B66E84D-D0E5-4D55-BC59-32B63592A74A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbViewReference :
        Mirilix.MilaVan.Interfaces24.IAcSmNamedAcDbObjectReference,
        Mirilix.MilaVan.Interfaces24.IAcSmAcDbObjectReference,
        Mirilix.MilaVan.Interfaces24.IAcSmFileReference,
        Mirilix.MilaVan.Interfaces24.IAcSmPersist
    {
        /// <summary>
        /// FHidden only hides the method in type-library browsers. It does not move the slot or
        /// change the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        /// <summary>
        /// A bool return with no MarshalAs marshals by default as a COM VARIANT_BOOL in interface
        /// methods.
        /// </summary>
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

        /// <summary>
        /// The out SAFEARRAY of IUnknown pointers arrives as a managed Array whose elements are
        /// runtime-callable wrappers. Each element must be cast to the interface the caller needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In] [MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        /// <summary>
        /// From here on come the object-reference members. Handles are exchanged as strings, not as
        /// numeric identifiers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        /// <summary>
        /// The two object-level methods take interface pointers typed from the separate
        /// Mirilix.Interop.acad namespace, so callers need that interop assembly to use them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In] [MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In] [MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

        /// <summary>
        /// Here SetName precedes GetName, while the component interfaces list GetName first. Only
        /// the native slot order decides which is right, so neither order should be copied between
        /// files.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }
}
