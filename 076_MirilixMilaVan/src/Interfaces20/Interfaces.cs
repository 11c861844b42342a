/*
 * Declares four COM interfaces so that managed code can call native objects through runtime
 * callable wrappers, with no managed implementation behind any member. Each interface is laid out
 * as IUnknown-based, so the runtime calls methods by vtable slot, in declaration order, after the
 * three IUnknown slots. Every interface first redeclares, marked new, the members it inherits, in
 * one fixed order, and only then lists its own members. All four share that inherited block and
 * differ only in their last few methods and in their Guid. The interfaces hold no state; every
 * object and string passed through them lives on the native side.
 */
namespace Mirilix.MilaVan.Interfaces20 {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The Guid is the interface identifier the runtime sends to QueryInterface when a wrapper is
    /// cast to this type, so it must equal the native one exactly; a wrong value makes the cast
    /// throw InvalidCastException instead of reaching the object.
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("89F3F790-2CA9-42CE-AC57-52F0FAC70DA0")]
    public interface IAcSmResources : IAcSmComponent, IAcSmPersist {
        
        /// <summary>
        /// COM interop does not put base-interface members into a derived interface's vtable, which
        /// is why each inherited member is restated here with new; moving, adding or dropping one
        /// shifts every later slot, so calls would silently run the wrong native method. The flag
        /// value 64 is TypeLibFuncFlags.FHidden, which marks the method hidden in type-library
        /// terms and does not change how it is called.
        /// </summary>
        [TypeLibFunc(((short)(64)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new System.Guid GetClassID();
        
        /// <summary>
        /// No PreserveSig is set, so a failing HRESULT from any member here is turned into an
        /// exception, and the declared return type maps to the native out-retval parameter; with no
        /// MarshalAs, bool uses the interop default for COM interface methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        /// <summary>
        /// The In attribute limits marshaling of the filer pointer to the call direction only, so
        /// nothing is copied back when Load returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        /// <summary>
        /// The BStr return is copied into a managed string and the native string is then freed by
        /// the marshaler, so callers never release it themselves.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        /// <summary>
        /// The out SafeArray carries IUnknown pointers, so each element arrives as a wrapped COM
        /// object typed only as object; callers must cast each one to the interface they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In()] [MarshalAs(UnmanagedType.BStr)] string desc);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// The members that belong to this interface begin here and take the slots right after the
        /// inherited block, in the order written.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pResource);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pResource);
        
        /// <summary>
        /// The returned object is a COM enumerator interface, not a .NET IEnumerable, so walking it
        /// goes through its own methods rather than through the framework collection interfaces.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumFileReference GetEnumerator();
    }
    
    /// <summary>
    /// Same inherited block as IAcSmResources in the same slot order, behind a different interface
    /// identifier; the two are kept separate, so a change in one is not reflected in the other.
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("A06F3528-419A-44FB-812D-83AAE70D25C2")]
    public interface IAcSmSheet : IAcSmComponent, IAcSmPersist {
        
        /// <summary>
        /// This restated block has to stay in step with the one in IAcSmResources; a member
        /// inserted in only one of them gives the two interfaces different slot numbers for the
        /// same method.
        /// </summary>
        [TypeLibFunc(((short)(64)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new System.Guid GetClassID();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In()] [MarshalAs(UnmanagedType.BStr)] string desc);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// Number is passed as a BSTR in both directions, so the value is plain text and any
        /// numeric meaning is up to callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetNumber();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNumber([In()] [MarshalAs(UnmanagedType.BStr)] string num);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTitle();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetTitle([In()] [MarshalAs(UnmanagedType.BStr)] string title);
        
        /// <summary>
        /// An interface return of a null native pointer comes back as null, so callers of GetLayout
        /// should allow for a sheet that has no layout reference set.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbLayoutReference GetLayout();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayout([In()] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);
        
        /// <summary>
        /// GetDoNotPlot and SetDoNotPlot form one flag pair; both use the default COM bool
        /// marshaling, so their declarations should stay alike if either is changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetDoNotPlot();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDoNotPlot([In()] bool doNotPlot);
        
        /// <summary>
        /// Last slot of IAcSmSheet; new members may only be appended after it, never placed above
        /// it, to keep existing slots where the native table has them.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetViews GetSheetViews();
    }
    
    /// <summary>
    /// A third copy of the shared inherited block comes first, followed by a set whose Add and
    /// Remove accept any IAcSmComponent rather than one concrete kind.
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("A1E4E55A-9F0C-44F4-8A55-7FE4A5D2FE73")]
    public interface IAcSmSheetSelSet : IAcSmComponent, IAcSmPersist {
        
        [TypeLibFunc(((short)(64)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new System.Guid GetClassID();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In()] [MarshalAs(UnmanagedType.BStr)] string desc);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// Since the parameter type is IAcSmComponent, the marshaler passes that interface pointer,
        /// so the argument must be a COM object that supports it; a purely managed object would be
        /// exposed through a generated wrapper instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent comp);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent comp);
        
        /// <summary>
        /// Returns a component enumerator matching the IAcSmComponent items accepted by Add and
        /// Remove above.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumComponent GetEnumerator();
    }
    
    /// <summary>
    /// The fourth copy of the inherited block; its own members manage a collection of
    /// AcSmSheetSelSet objects, which are created through Add, not passed in already built.
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("8682D876-07A1-4A9F-8212-D2BC1CA4535D")]
    public interface IAcSmSheetSelSets : IAcSmComponent, IAcSmPersist {
        
        /// <summary>
        /// As in the other interfaces, these slots must mirror the native order exactly, even
        /// though nothing in this file checks that.
        /// </summary>
        [TypeLibFunc(((short)(64)))]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new System.Guid GetClassID();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=System.Runtime.InteropServices.VarEnum.VT_UNKNOWN)] out System.Array objects);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()] [MarshalAs(UnmanagedType.BStr)] string name);
        
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In()] [MarshalAs(UnmanagedType.BStr)] string desc);
        
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();
        
        /// <summary>
        /// Unlike the other Add methods, the set is passed by ref with no In attribute, so its
        /// interface pointer is marshaled in both directions, and after the call the caller's
        /// variable holds whatever pointer the native method leaves there, possibly a different
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string desc, [MarshalAs(UnmanagedType.Interface)] ref AcSmSheetSelSet selset);
        
        /// <summary>
        /// Remove takes the set marked In only, so it is passed one way and the caller's reference
        /// is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In()] [MarshalAs(UnmanagedType.Interface)] AcSmSheetSelSet selset);
        
        /// <summary>
        /// Final slot of IAcSmSheetSelSets, returning an enumerator typed for the set objects held
        /// by this collection.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumSheetSelSet GetEnumerator();
    }
}
