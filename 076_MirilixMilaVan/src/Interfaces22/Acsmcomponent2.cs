/*
 * Declares managed views of four COM interfaces for a resource list, a sheet, a sheet selection
 * set and a collection of selection sets. Each view is bound to its native interface by its Guid
 * and called through an IUnknown-based vtable. Every interface first restates the inherited
 * members with new and then adds its own, and that restated prefix fixes the slot order the native
 * object expects. No member uses PreserveSig, so a failing HRESULT becomes a .NET exception and
 * each declared return value is the native out parameter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces22
{
    /// <summary>
    /// Resource list view. .NET does not place inherited interface members in a COM vtable, so the
    /// inherited methods are declared again here, in native slot order, before Add, Remove and
    /// GetEnumerator. Reordering, inserting or deleting any line shifts every later slot, and calls
    /// then reach the wrong native method with no compile-time error.
    /// </summary>
    [ComImport, Guid("69E79E33-1148-4846-91B9-6228651F4DA2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmResources : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// FHidden only hides the member from type-library browsers. The Guid result is the native
        /// out value, and a failure raises an exception instead of returning an empty Guid.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new Guid GetClassID();
        new bool GetIsDirty();
        /// <summary>
        /// Load and Save both take a caller-supplied filer, so persisting requires a filer object
        /// from the same COM library.
        /// </summary>
        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        /// <summary>
        /// InitNew receives the owner at creation time, while SetOwner can change it later; both
        /// pass the owner as an interface pointer.
        /// </summary>
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        new void Clear();
        /// <summary>
        /// The SafeArray holds VT_UNKNOWN elements, so each item arrives as a COM object wrapper
        /// that must be cast to a concrete interface before use.
        /// </summary>
        new void GetDirectlyOwnedObjects(
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();
        new void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();
        new void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// Add and Remove take a file reference interface, so any object implementing
        /// IAcSmFileReference can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Interface), In] IAcSmFileReference pResource);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Interface), In] IAcSmFileReference pResource);
        /// <summary>
        /// The enumerator is returned as a COM interface, not an IEnumerator, and its members
        /// decide how iteration is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumFileReference GetEnumerator();
    }

    /// <summary>
    /// Sheet view. It repeats the same inherited prefix in the same order, then adds number, title,
    /// layout, plot flag and views in the slots that follow.
    /// </summary>
    [ComImport, Guid("7FBFF59E-1386-45FB-8708-60D893E4548A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheet : IAcSmComponent, IAcSmPersist
    {
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new Guid GetClassID();
        new bool GetIsDirty();
        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        new void Clear();
        new void GetDirectlyOwnedObjects(
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();
        new void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();
        new void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// Number and title cross as BSTRs, so a null string is passed as a null BSTR.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNumber();
        void SetNumber([MarshalAs(UnmanagedType.BStr), In] string num);
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTitle();
        void SetTitle([MarshalAs(UnmanagedType.BStr), In] string title);
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbLayoutReference GetLayout();
        /// <summary>
        /// SetLayout takes the concrete layout reference class, not an interface, so only that
        /// wrapper type can be passed.
        /// </summary>
        void SetLayout([MarshalAs(UnmanagedType.Interface), In] AcSmAcDbLayoutReference pLayoutRef);
        /// <summary>
        /// In COM interop a bool is marshaled as VARIANT_BOOL by default.
        /// </summary>
        bool GetDoNotPlot();
        void SetDoNotPlot([In] bool doNotPlot);
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetViews GetSheetViews();
    }

    /// <summary>
    /// Selection set view. Its Add and Remove accept any IAcSmComponent, so sheets and other
    /// components share one membership list.
    /// </summary>
    [ComImport, Guid("FEC7D0AB-0980-481F-ADC6-E0959DA6FDB0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheetSelSet : IAcSmComponent, IAcSmPersist
    {
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new Guid GetClassID();
        new bool GetIsDirty();
        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        new void Clear();
        new void GetDirectlyOwnedObjects(
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();
        new void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();
        new void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// Membership changes pass the component as an interface pointer, and the native side
        /// decides how duplicates or unknown items are handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Interface), In] IAcSmComponent comp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Interface), In] IAcSmComponent comp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumComponent GetEnumerator();
    }

    /// <summary>
    /// Selection set collection view. Its own members take the concrete AcSmSheetSelSet class
    /// rather than the IAcSmSheetSelSet interface declared above.
    /// </summary>
    [ComImport, Guid("16E183BD-17C4-402C-8EE4-94595AD8E31C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheetSelSets : IAcSmComponent, IAcSmPersist
    {
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new Guid GetClassID();
        new bool GetIsDirty();
        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        new void Clear();
        new void GetDirectlyOwnedObjects(
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();
        new void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();
        new void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// The name and description strings carry no In attribute but marshal as input BSTRs. The
        /// selection set is passed by ref, so the native side can write back a different reference,
        /// and the caller must use the value left in the variable after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string desc,
            [MarshalAs(UnmanagedType.Interface)] ref AcSmSheetSelSet selset);
        /// <summary>
        /// Remove takes the same concrete class that Add writes back, so the reference returned by
        /// Add can be passed straight in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([MarshalAs(UnmanagedType.Interface), In] AcSmSheetSelSet selset);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumSheetSelSet GetEnumerator();
    }
}
