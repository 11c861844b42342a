/*
 * Declares the IUnknown-based COM interface for a sheet view, exposing a named-view reference, a
 * view category, a number and a title as getter/setter pairs. COM interop does not place inherited
 * members in a derived interface's vtable, so the IAcSmComponent and IAcSmPersist members are
 * restated first with `new`, in native slot order. The view's own accessors take the slots
 * directly after them. Strings cross as BSTRs, and object arguments cross as interface pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.MilaVan.Interfaces242
{
    [Guid("6B40FE38-CAB5-4C8E-8DF1-A6CD04B8EDF9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmSheetView : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// Each member's position fixes its vtable slot. Adding, removing or reordering anything
        /// here shifts every later slot and sends calls to the wrong native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new System.Guid GetClassID();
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
        /// The SAFEARRAY of VT_UNKNOWN arrives as a managed Array of object references, one per
        /// native element, which callers cast to the interface they need.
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
        /// From here on members carry no `new`, so they are not declared as hiding a base member.
        /// Their order must still match the native slots that follow the restated ones.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbViewReference GetNamedView();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNamedView([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbViewReference pViewRef);
        /// <summary>
        /// The category crosses as an interface pointer typed AcSmViewCategory, so callers get a
        /// wrapped native object and not a copy of its data.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory GetCategory();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCategory([In][MarshalAs(UnmanagedType.Interface)] AcSmViewCategory pViewCat);
        /// <summary>
        /// The number crosses as a BSTR, so on the managed side it is text, not a numeric type;
        /// comparing or sorting views by it works on strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNumber();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNumber([In][MarshalAs(UnmanagedType.BStr)] string num);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTitle();
        /// <summary>
        /// SetTitle passes its string in one direction only. Reading the stored value back needs a
        /// separate GetTitle call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string title);
    }
}
