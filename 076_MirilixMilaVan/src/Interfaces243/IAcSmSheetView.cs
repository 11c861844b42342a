/*
 * Declares the COM interface through which managed code calls a native sheet view object. The
 * interface derives from IUnknown only, so the runtime lays out its vtable in declaration order
 * and does not add inherited slots on its own. The members marked new restate the inherited
 * component and persistence members first so that their slots match the native object. They are
 * followed by the view's own get/set pairs for the named view, category, number and title. Strings
 * cross as BSTRs and objects as interface pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces243
{
    //
    // Summary:
    //     This interface is implemented by an object representing a sheet view data structure.
    [Guid("6B40FE38-CAB5-4C8E-8DF1-A6CD04B8EDF9")]
    [InterfaceType(1)]
    [ComImport]
    public interface IAcSmSheetView : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// TypeLibFunc(64) is the FHidden flag, which only hides the member from type library
        /// browsers; its position as the first slot after IUnknown still matters.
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
        /// The VT_UNKNOWN SafeArray is returned as a managed Array of COM objects, so each element
        /// must be cast to a concrete interface before use.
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
        /// The view's own members begin here, after every restated one; each getter comes right
        /// before its setter, and moving either one changes the native slot that the call lands on.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbViewReference GetNamedView();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNamedView([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbViewReference pViewRef);

        /// <summary>
        /// The category is passed as an AcSmViewCategory interface pointer, the same type that
        /// GetCategory returns, so a value read from one view can be handed straight to SetCategory
        /// on another.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory GetCategory();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCategory([In][MarshalAs(UnmanagedType.Interface)] AcSmViewCategory pViewCat);

        /// <summary>
        /// Number and title are BSTRs: the marshaler converts and frees each returned string and
        /// builds a native copy of each string passed in.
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
