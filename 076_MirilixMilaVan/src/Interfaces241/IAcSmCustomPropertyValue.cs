/*
 * Imports a COM interface that wraps one property value as a VARIANT together with a PropertyFlags
 * value: GetValue and SetValue move the value, GetFlags and SetFlags move the flags. The
 * persistence methods are declared first because the runtime dispatches by slot position.
 */
namespace Mirilix.MilaVan.Interfaces241
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [ComImport, Guid("1D9EF28C-01EF-49CB-AFBF-4A26EABC4728"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmCustomPropertyValue : IAcSmPersist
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
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        /// <summary>
        /// UnmanagedType.Struct marshals the result as a VARIANT, so its managed type follows the
        /// VARIANT type sent back; for example, VT_BSTR becomes string and VT_I4 becomes int.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue();
        /// <summary>
        /// The managed object is converted to a VARIANT; a null reference becomes VT_EMPTY, and a
        /// type with no VARIANT mapping fails during marshalling before the native call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetValue([In, MarshalAs(UnmanagedType.Struct)] object value);
        /// <summary>
        /// ComAliasName only records the type-library name of the enum; the marshaller passes
        /// PropertyFlags as its underlying integer.
        /// </summary>
        [return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        PropertyFlags GetFlags();
        /// <summary>
        /// The same alias applies to the setter, so GetFlags and SetFlags exchange values of one
        /// enum type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFlags([In, ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
    }
}
