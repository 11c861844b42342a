/*
 * Declares an imported COM interface through which .NET code calls a native object's vtable
 * directly, passing strings as BSTRs, objects as COM interface pointers and the owned-object list
 * as a SAFEARRAY of IUnknown. Because the interface is imported and IUnknown-based, the runtime
 * gives each method a slot in declaration order and adds no slots from base interfaces, so the
 * whole list here is the slot order. Members shared with the other interfaces in this set come
 * first, followed by file-name, handle, object and name members. No method sets PreserveSig, so
 * every failing HRESULT is raised as a .NET exception.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Mirilix.Interop.acad;

    /// <summary>
    /// The Guid must equal the native interface identifier, because casting a COM object to this
    /// type runs QueryInterface with it; InterfaceIsIUnknown sends calls straight through the
    /// vtable with no IDispatch name lookup.
    /// </summary>
    [ComImport, Guid("0B66E84D-D0E5-4D55-BC59-32B63592A74A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// FHidden only hides the method from type-library browsers; it still takes the first
        /// declared slot, so removing it would shift every later call onto the wrong native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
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
        /// <summary>
        /// The marshaller builds the out Array from a SAFEARRAY of IUnknown, so its elements arrive
        /// typed as object and must be cast to a specific interface before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetFileName();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string ResolveFileName();
        /// <summary>
        /// The handle travels as BSTR text in both SetAcDbHandle and GetAcDbHandle rather than as a
        /// numeric type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetAcDbHandle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();
        /// <summary>
        /// AcadObject and AcadDatabase come from the Mirilix.Interop.acad namespace imported above,
        /// which is what ties this interface to those interop types.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
        /// <summary>
        /// ResolveAcDbObject takes a database interface but returns a BSTR, so its result arrives
        /// as text, not as an object reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetOwnerAcDbHandle();
    }
}
