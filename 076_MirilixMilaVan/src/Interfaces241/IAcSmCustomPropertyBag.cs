/*
 * Imports a COM interface that keeps custom property values under string names: GetProperty looks
 * a value up by name, SetProperty stores one under a name, and GetPropertyEnumerator returns a
 * separate enumerator for listing entries. The twelve persistence methods are declared first
 * because slot position, not name, decides which native method each call reaches.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [ComImport, Guid("C263658F-EC23-4B2B-9AD1-5D591302589F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmCustomPropertyBag : IAcSmPersist
    {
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
        /// <summary>
        /// What GetProperty does for a name it does not hold is up to the native object: a failing
        /// HRESULT becomes an exception, while a null interface pointer comes back as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyValue GetProperty([In, MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// The value is passed as an interface pointer, so it must be an object of the value type,
        /// not a raw managed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);
        /// <summary>
        /// Listing entries goes through the returned enumerator interface rather than a managed
        /// collection.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumProperty GetPropertyEnumerator();
    }
}
