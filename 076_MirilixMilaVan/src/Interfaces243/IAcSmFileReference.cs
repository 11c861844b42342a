/*
 * Declares the COM interface for a persistable file reference. Twelve inherited members are
 * restated with new, in the same order as in IAcSmDatabase, and three file-name members follow.
 * SetFileName and GetFileName pass the name as a BSTR, while ResolveFileName returns its own
 * string and takes no input.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    
    
    /// <summary>
    /// Because the interface is IUnknown-based, the runtime does not add IAcSmPersist's slots to
    /// this vtable. The redeclared members below must therefore match the base order exactly and
    /// come before the file-name members. Inserting or moving one shifts every later call to the
    /// wrong slot.
    /// </summary>
    [InterfaceType(1), ComImport, Guid("3F245520-4A52-4761-A6D6-626D6C000B2A")]
    public interface IAcSmFileReference : IAcSmPersist
    { 
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(64)]
new  System.Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
new  bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
new  void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
new  void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out System.Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetFileName();
        /// <summary>
        /// Takes no argument and returns its result as a BSTR. A failing HRESULT is raised as an
        /// exception rather than returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string ResolveFileName();
    }
}
