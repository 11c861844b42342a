/*
 * Declares the managed COM view of a sheet-view object, reached by the IID in its Guid attribute
 * and called through its vtable in declaration order. The first seventeen members carry new and
 * repeat the inherited ones so that they fill the leading slots. The eight members without new
 * that follow are the view's own getters and setters for a named-view reference, a category, a
 * number and a title. Reordering either group moves every later slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces241
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6B40FE38-CAB5-4C8E-8DF1-A6CD04B8EDF9")]
    [ComImport]
    public interface IAcSmSheetView : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// This member takes slot 3, right after IUnknown's three slots. TypeLibFunc 64 hides it in
        /// type-library metadata only.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(64)]
        new Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();

        /// <summary>
        /// As in the sheet-set interface, the SAFEARRAY of IUnknown comes back as a System.Array
        /// whose elements need casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();

        /// <summary>
        /// Worked slot: this is the eighteenth declared member, index 17, so it sits at vtable slot
        /// 3 + 17 = 20. It is the first member declared here without new.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbViewReference GetNamedView();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNamedView([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbViewReference pViewRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory GetCategory();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCategory([In][MarshalAs(UnmanagedType.Interface)] AcSmViewCategory pViewCat);

        /// <summary>
        /// Number and title are plain BSTR strings in both directions. A failing HRESULT from any
        /// of these accessors throws instead of yielding a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNumber();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNumber([In][MarshalAs(UnmanagedType.BStr)] string num);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTitle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string title);
    }
}
