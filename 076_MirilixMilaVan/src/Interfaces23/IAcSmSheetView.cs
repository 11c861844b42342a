/*
 * Declares the COM interface for a sheet view component, giving .NET callers vtable access to its
 * persistence and component members and to its own named view, category, number and title
 * accessors. Every member except GetClassID and the final eight is marked new and repeats a
 * base-interface member. The declared sequence is therefore the whole slot layout. Values come
 * back as marshalled interfaces and BSTR strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces23
{
    /// <summary>
    /// This IID differs from the sheet set's; casting a COM object that does not support it makes
    /// QueryInterface fail, which surfaces as an InvalidCastException.
    /// </summary>
    [Guid("F7576BA9-DBA3-46E1-A110-2E9F29F8A64D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmSheetView : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// The slot sequence begins here and must track the native layout one for one, including
        /// this hidden member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();

        /// <summary>
        /// The out SAFEARRAY of VT_UNKNOWN arrives as a System.Array of object elements that need
        /// casting to a specific interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();

        /// <summary>
        /// Each Get/Set pair takes two adjacent slots. Their order matters as much as their
        /// signatures.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbViewReference GetNamedView();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNamedView([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbViewReference pViewRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmViewCategory GetCategory();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCategory([In] [MarshalAs(UnmanagedType.Interface)] AcSmViewCategory pViewCat);

        /// <summary>
        /// The number is carried as a BSTR, not a numeric type, so callers compare or sort it as
        /// text unless they parse it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetNumber();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNumber([In] [MarshalAs(UnmanagedType.BStr)] string num);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTitle();

        /// <summary>
        /// The last declared member holds the highest slot. Any addition belongs after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([In] [MarshalAs(UnmanagedType.BStr)] string title);
    }
}
