/*
 * Declares a COM interface for a single custom property. After the re-listed IAcSmPersist methods
 * come a pair of methods for the value and a pair for the flags. GetValue and SetValue move the
 * content as a COM VARIANT, so a managed value must be one the marshaler can convert to a variant.
 * GetFlags and SetFlags carry a PropertyFlags enumeration as its underlying integer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [ComImport]
    [Guid("1D9EF28C-01EF-49CB-AFBF-4A26EABC4728")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmCustomPropertyValue :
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
        /// UnmanagedType.Struct on an object means VARIANT. A BSTR variant arrives as
        /// System.String, numeric variants arrive as their boxed managed types, and an empty
        /// variant arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue();

        /// <summary>
        /// A managed object with no variant mapping fails in the marshaler before the native method
        /// runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In] [MarshalAs(UnmanagedType.Struct)] object value);

        /// <summary>
        /// ComAliasName only records the native type name for tools. The flags value itself crosses
        /// as the enumeration's integer, so combined bits pass through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
        PropertyFlags GetFlags();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFlags([In] [ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
    }
}
