/*
 * Declares managed COM interop views of several native interfaces, so managed code can call
 * objects supplied by a COM server through their vtables; nothing here has a managed
 * implementation. The four component interfaces each start by redeclaring the same 17 members
 * inherited from IAcSmPersist and IAcSmComponent. For IUnknown-based ComImport interfaces the
 * runtime builds the vtable only from the members declared on that interface, so declaration order
 * must match the native slot order exactly. IAcSmSubset2 is a separate interface reached by
 * casting the same object, and PropertyFlags is a bit-valued enum. Because no member uses
 * PreserveSig, the runtime checks each native HRESULT and throws on failure, and a declared return
 * value is the native out value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces23 {
    /// <summary>
    /// ComImport means the runtime supplies the implementation through the COM object. The Guid is
    /// the interface ID sent to QueryInterface when an object is cast to this type, so changing it
    /// makes such casts throw InvalidCastException. InterfaceIsIUnknown limits calls to early-bound
    /// vtable calls with no IDispatch.
    /// </summary>
    [ComImport]
    [Guid("0B9E243B-83EA-46C6-AAB0-5F36EB6BB39B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSubset : Mirilix.MilaVan.Interfaces23.IAcSmComponent, Mirilix.MilaVan.Interfaces23.IAcSmPersist {
        /// <summary>
        /// Slot 3, right after QueryInterface, AddRef and Release. TypeLibFunc value 64 is
        /// TypeLibFuncFlags.FHidden, which only marks the method hidden for type library browsers
        /// and does not change how the call is made.
        /// </summary>
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        /// <summary>
        /// A failing HRESULT arrives as an exception, so false here always means the native call
        /// succeeded and reported false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        /// <summary>
        /// Load and Save both receive the filer as an interface pointer. This interface gives no
        /// indication of which of the two may be called first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        /// <summary>
        /// InitNew and SetOwner take the same owner type that GetOwner returns, so an owner read
        /// from one object can be passed straight to another.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        /// <summary>
        /// The out-only SAFEARRAY of VT_UNKNOWN arrives as a managed Array whose elements are COM
        /// objects. Callers must cast each element to the interface they need, and that cast can
        /// throw if the object does not support it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        /// <summary>
        /// Name and description pass as BSTRs in both directions. Every shared member from GetName
        /// through GetCustomPropertyBag appears in the same order in all four component interfaces,
        /// which keeps their common slots identical.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// First member specific to subsets, at vtable slot 20: 3 IUnknown slots plus the 17 shared
        /// members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmFileReference GetNewSheetLocation();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNewSheetLocation([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmFileReference pFileRef);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmAcDbLayoutReference GetDefDwtLayout();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefDwtLayout([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmAcDbLayoutReference pLayoutRef);
        /// <summary>
        /// Get and set for the same flag sit in adjacent slots. Swapping the two declarations would
        /// send reads to the setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForDwt();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForDwt([In] bool askForDwt);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmEnumComponent GetSheetEnumerator();
        /// <summary>
        /// Name comes before desc, and both are plain strings, so swapped arguments compile without
        /// complaint and reach the native side reversed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmSheet AddNewSheet([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string desc);
        /// <summary>
        /// InsertComponent and InsertComponentAfter share one signature and differ only in their
        /// vtable slot. Reordering the two declarations silently exchanges which native method each
        /// name calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertComponent([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmComponent newSheet, [In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmComponent beforeComp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertComponentAfter([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmComponent newSheet, [In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmComponent afterComp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmSheet ImportSheet([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmAcDbLayoutReference pLayoutRef);
        /// <summary>
        /// Takes the sheet type that AddNewSheet and ImportSheet return. RemoveSubset below takes
        /// IAcSmSubset instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveSheet([MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmSheet sheet);
        /// <summary>
        /// Returns IAcSmSubset, so a nested subset is driven through this same interface and can
        /// create subsets of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmSubset CreateSubset([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveSubset([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmSubset subset);
        /// <summary>
        /// The enum is passed as its underlying integer. ComAliasName only records the type library
        /// name and does not affect marshaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers([In] [ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] Mirilix.MilaVan.Interfaces23.AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist comp);
        /// <summary>
        /// Last slot of this interface. Adding, removing or reordering any member above shifts
        /// every later slot, so calls would land on the wrong native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateInMemoryDwgHints();
    }
    /// <summary>
    /// Does not inherit the component members, so its own members start at slot 3. Reach it by
    /// casting an object already held as IAcSmSubset, which makes the runtime query for this
    /// interface ID and throw InvalidCastException if the object lacks it.
    /// </summary>
    [ComImport]
    [Guid("4C8406E1-E615-4435-87EC-94C2ABE47BA1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSubset2 {
        /// <summary>
        /// Read and write for one bool, in slots 3 and 4 of this separate vtable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetOverrideSheetPublish();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOverrideSheetPublish([In] bool overridePublish);
    }

    /// <summary>
    /// Each nonzero member is a distinct single bit, so members can be combined with bitwise or.
    /// For example CUSTOM_SHEET_PROP | IS_CHILD gives 2 | 8 = 10, which equals no single member and
    /// is tested with a bitwise and rather than equality.
    /// </summary>
    public enum PropertyFlags
    {
      /// <summary>
      /// Zero has no bits set, so testing (value &amp; EMPTY) != 0 is never true; compare with
      /// equality instead.
      /// </summary>
      EMPTY = 0,
      CUSTOM_SHEETSET_PROP = 1,
      CUSTOM_SHEET_PROP = 2,
      CUSTOM_SUBSET_PROP = 4,
      /// <summary>
      /// The highest bit in use here. A new member needs 16 to stay clear of the existing bits.
      /// </summary>
      IS_CHILD = 8,
    }

    /// <summary>
    /// Shares the 17-member prefix with the other component interfaces, followed by members that
    /// enumerate, create and remove view categories.
    /// </summary>
    [ComImport]
    [Guid("BA6B10E2-A5FF-479C-A6FA-F4B955FE7F97")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmViewCategories : Mirilix.MilaVan.Interfaces23.IAcSmComponent, Mirilix.MilaVan.Interfaces23.IAcSmPersist {
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// Returns a COM enumerator interface, not a .NET collection. Its members, not this
        /// declaration, determine how iteration works.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmEnumViewCategory GetEnumerator();
        /// <summary>
        /// Three positional strings in the order name, desc, id. All are BSTRs, so a wrong order
        /// compiles and is only caught, if at all, by the native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmViewCategory CreateViewCategory([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string desc, [In, MarshalAs(UnmanagedType.BStr)] string id);
        /// <summary>
        /// Takes the same type that CreateViewCategory and GetDefaultViewCategory return, so
        /// objects from either can be passed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveViewCategory([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmViewCategory viewCat);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmViewCategory GetDefaultViewCategory();
    }

    /// <summary>
    /// Adds two getters after the shared 17-member prefix, at slots 20 and 21.
    /// </summary>
    [ComImport]
    [Guid("1A9D94B2-93DA-4F6E-903D-BC610A08223C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmViewCategory : Mirilix.MilaVan.Interfaces23.IAcSmComponent, Mirilix.MilaVan.Interfaces23.IAcSmPersist {
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// Returns the same enumerator interface type as IAcSmSheetViews.GetEnumerator, so both can
        /// be walked with the same code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmEnumSheetView GetSheetViewEnumerator();
        /// <summary>
        /// Last slot, so any new member belongs after this one to keep the earlier slots unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.MilaVan.Interfaces23.IAcSmCalloutBlocks GetCalloutBlocks();
    }

    /// <summary>
    /// Declares the shared prefix with unqualified type names. Inside this namespace they resolve
    /// to the same types as the fully qualified names used in the other interfaces, so the vtable
    /// is unaffected.
    /// </summary>
    [ComImport]
    [Guid("9832213F-D0A1-4213-BCE1-504C3D481059")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheetViews : Mirilix.MilaVan.Interfaces23.IAcSmComponent, Mirilix.MilaVan.Interfaces23.IAcSmPersist {
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] Mirilix.MilaVan.Interfaces23.AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        /// <summary>
        /// Same owner type as the other interfaces' InitNew, written without the namespace prefix.
        /// </summary>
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
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// Named GetEnumerator but returns the COM sheet-view enumerator interface, not
        /// IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumSheetView GetEnumerator();
        /// <summary>
        /// Takes a layout reference and a database interface from another interop namespace. Both
        /// pass as interface pointers, so any object cast to those interfaces can be supplied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Sync([In, MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayout, [In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pXDb);
    }
}
