/*
 * Declares managed views of native COM interfaces for a collection of view categories, a single
 * view category, sheet views and subsets, plus a small enum of property flags. Each interface
 * first repeats the members of its bases, from GetClassID through GetCustomPropertyBag. A .NET COM
 * interface maps only the methods it declares itself onto the vtable, so every declaration has to
 * spell out the full slot order. Each call goes straight through the runtime to the native object.
 * A failing HRESULT becomes an exception, and the declared return value is the native out value.
 * Objects move between these interfaces as COM pointers; for example, the view category that
 * CreateViewCategory returns is the type RemoveViewCategory accepts.
 */
namespace Mirilix.MilaVan.Interfaces20
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Mirilix.Interop.acad;

    /// <summary>
    /// The Guid is the interface ID that the runtime passes to QueryInterface when an object is
    /// cast to this type, so it must match the native interface exactly; a wrong value makes the
    /// cast throw InvalidCastException. InterfaceIsIUnknown means calls go through vtable slots in
    /// declaration order rather than by name. Reordering, inserting or deleting any member shifts
    /// every later slot and calls the wrong native method.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("ED74A090-361B-4CCA-A643-7DC0595336C3")]
    public interface IAcSmViewCategories : IAcSmComponent, IAcSmPersist
    {
		/// <summary>
		/// 0x40 is the hidden flag of TypeLibFuncFlags. It is metadata only and does not change how
		/// the call is made. GetClassID takes the first slot after the three IUnknown methods, so
		/// no member may be placed above it.
		/// </summary>
		[TypeLibFunc(0x40)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetClassID();
		/// <summary>
		/// In a COM interface a bool is marshaled by default as VARIANT_BOOL, so a native zero
		/// reads as false.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetIsDirty();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		string GetTypeName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();
		/// <summary>
		/// Clear takes no arguments and returns nothing visible here, so callers can only see its
		/// effect by reading the object again afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clear();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		string GetDesc();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmEnumViewCategory GetEnumerator();
		/// <summary>
		/// The arguments name, desc and id are three separate BSTRs in that order. Swapping them at
		/// a call site still compiles because all three are strings. The returned class type is the
		/// one RemoveViewCategory takes, so a created category can be removed again directly.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		AcSmViewCategory CreateViewCategory([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.BStr)] string desc, [In, MarshalAs(UnmanagedType.BStr)] string id);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RemoveViewCategory([MarshalAs(UnmanagedType.Interface), In] AcSmViewCategory viewCat);
		/// <summary>
		/// A null interface pointer from the native side comes back as null, so callers should
		/// check the result before using it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		AcSmViewCategory GetDefaultViewCategory();
    }

    /// <summary>
    /// The slot layout for the base members is identical to the collection interface above, and
    /// only the last two members differ. The Guid, not the shape, is what separates the two when an
    /// object is cast.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("D4552538-F080-413A-A8AE-2A4AD307C122")]
    public interface IAcSmViewCategory : IAcSmComponent, IAcSmPersist
    {
		[TypeLibFunc(0x40)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetClassID();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetIsDirty();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmPersist GetOwner();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clear();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		string GetDesc();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmEnumSheetView GetSheetViewEnumerator();
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmCalloutBlocks GetCalloutBlocks();
    }

    /// <summary>
    /// The base slots again come first in the same order as the interfaces above, followed by the
    /// enumerator and Sync. Sync takes a layout reference together with a database pointer from the
    /// interop assembly.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("C1A17DF6-E09C-495B-ACF4-1189F1DAC4B9")]
    public interface IAcSmSheetViews : IAcSmComponent, IAcSmPersist
    {
		[TypeLibFunc(0x40)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetClassID();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool GetIsDirty();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		string GetTypeName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clear();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();
		/// <summary>
		/// The result is typed IAcSmEnumSheetView, matching
		/// IAcSmViewCategory.GetSheetViewEnumerator.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumSheetView GetEnumerator();
		/// <summary>
		/// This takes a layout reference and an AcadDatabase from the Mirilix.Interop.acad interop
		/// assembly. Both are passed as COM interface pointers.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Sync([In, MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayout, [In, MarshalAs(UnmanagedType.Interface)] AcadDatabase pXDb);
    }

    /// <summary>
    /// This is the largest interface here. After the repeated base slots it has paired getters and
    /// setters, sheet creation and ordering, nested subset creation and event notification.
    /// IAcSmSubset2 is a separate interface, not an extension of this one.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6D9789E7-0D22-4622-82AC-255EC926FD7D")]
    public interface IAcSmSubset : IAcSmComponent, IAcSmPersist
    {
		[TypeLibFunc(0x40)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetClassID();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool GetIsDirty();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmPersist GetOwner();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmObjectId GetObjectId();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void Clear();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetName([MarshalAs(UnmanagedType.BStr), In] string name);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetDesc([MarshalAs(UnmanagedType.BStr), In] string desc);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();
		/// <summary>
		/// GetNewSheetLocation returns IAcSmFileReference, the same type SetNewSheetLocation
		/// accepts, so a location can be copied from one subset to another.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmFileReference GetNewSheetLocation();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetNewSheetLocation([MarshalAs(UnmanagedType.Interface), In] IAcSmFileReference pFileRef);
		/// <summary>
		/// The layout reference returned here is the same type that SetDefDwtLayout and ImportSheet
		/// take.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		AcSmAcDbLayoutReference GetDefDwtLayout();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetDefDwtLayout([MarshalAs(UnmanagedType.Interface), In] AcSmAcDbLayoutReference pLayoutRef);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		bool GetPromptForDwt();
		/// <summary>
		/// The bool argument is marshaled as VARIANT_BOOL, matching GetPromptForDwt, so a value
		/// read from one subset can be written to another unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetPromptForDwt([In] bool askForDwt);
		/// <summary>
		/// The enumerator is typed IAcSmEnumComponent rather than a sheet enumerator, so its items
		/// are components and must be cast to a sheet or subset interface before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumComponent GetSheetEnumerator();
		/// <summary>
		/// The name and desc strings are passed in that order as two BSTRs, and swapping them still
		/// compiles.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		AcSmSheet AddNewSheet([MarshalAs(UnmanagedType.BStr), In] string name, [MarshalAs(UnmanagedType.BStr), In] string desc);
		/// <summary>
		/// Both arguments are typed IAcSmComponent, so anything cast to that interface is accepted
		/// at compile time. The new component comes first and the reference component second, the
		/// same order InsertComponentAfter uses.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void InsertComponent([MarshalAs(UnmanagedType.Interface), In] IAcSmComponent newSheet, [MarshalAs(UnmanagedType.Interface), In] IAcSmComponent beforeComp);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void InsertComponentAfter([MarshalAs(UnmanagedType.Interface), In] IAcSmComponent newSheet, [MarshalAs(UnmanagedType.Interface), In] IAcSmComponent afterComp);
		/// <summary>
		/// ImportSheet takes the same layout reference type that GetDefDwtLayout returns.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		AcSmSheet ImportSheet([MarshalAs(UnmanagedType.Interface), In] AcSmAcDbLayoutReference pLayoutRef);
		/// <summary>
		/// The sheet parameter has no explicit In attribute. An interface passed by value is
		/// in-only by default, so it marshals the same way as the parameters of the other members.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);
		/// <summary>
		/// The created subset is returned as IAcSmSubset, the same type RemoveSubset accepts, so
		/// subsets can be nested and removed through these two calls.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		IAcSmSubset CreateSubset([MarshalAs(UnmanagedType.BStr), In] string name, [MarshalAs(UnmanagedType.BStr), In] string desc);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void RemoveSubset([MarshalAs(UnmanagedType.Interface), In] IAcSmSubset subset);
		/// <summary>
		/// ComAliasName only records the type-library alias for the enum and does not change
		/// marshaling. The AcSmEvent value crosses as its underlying integer, and comp is passed as
		/// an IAcSmPersist pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void NotifyRegisteredEventHandlers([ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent"), In] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void UpdateInMemoryDwgHints();
    }

    /// <summary>
    /// This interface has no base, so its first declared method takes the slot right after
    /// IUnknown. To reach it, cast a COM object to this type; the cast queries its Guid and throws
    /// InvalidCastException if the object does not expose it.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B2059150-A904-4B42-B7E1-9D91B54C4D71")]
    public interface IAcSmSubset2
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool GetOverrideSheetPublish();
        /// <summary>
        /// The flag is passed as VARIANT_BOOL, the same form GetOverrideSheetPublish returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetOverrideSheetPublish([In] bool overridePublish);
    }

    /// <summary>
    /// Each nonzero member is a distinct bit, so values can be combined with the | operator and
    /// still told apart. For example, CUSTOM_SHEETSET_PROP | IS_CHILD gives 9, and testing (value
    /// &amp; 8) != 0 recovers IS_CHILD. The enum has no Flags attribute, so ToString prints a
    /// combined value such as 9 as a number.
    /// </summary>
    public enum PropertyFlags 
    {
        /// <summary>
        /// The members are declared out of numeric order. Only the assigned values matter for
        /// storage and comparison, so new members should take an unused bit rather than a position.
        /// </summary>
        CUSTOM_SHEET_PROP = 2,
        CUSTOM_SHEETSET_PROP = 1,
        CUSTOM_SUBSET_PROP = 4,
        /// <summary>
        /// EMPTY is zero, meaning no bit is set. Testing it with (value &amp; EMPTY) always gives
        /// zero, so check for it with value == EMPTY.
        /// </summary>
        EMPTY = 0,
        /// <summary>
        /// IS_CHILD is bit 8, separate from the three scope bits 1, 2 and 4, so it can be combined
        /// with any of them.
        /// </summary>
        IS_CHILD = 8
    }
}
