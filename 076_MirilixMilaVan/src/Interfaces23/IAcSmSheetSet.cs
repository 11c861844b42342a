/*
 * Declares the managed form of a native COM interface for a sheet set object, so .NET code can
 * call it through its vtable. Members marked new repeat ones declared by the base interfaces, and
 * the rest add the sheet set's own accessors and operations. An IUnknown-based ComImport interface
 * does not carry its base interfaces' slots, so the full member list below, in this order, sets
 * which native function each call reaches. Results come back as marshalled COM interfaces, BSTR
 * strings, VARIANT_BOOL flags and SAFEARRAYs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces23
{
    /// <summary>
    /// The Guid is the interface ID passed to QueryInterface when a COM object is cast to this
    /// type, so it must match the native interface exactly. InterfaceIsIUnknown means calls go
    /// through the vtable, not IDispatch.
    /// </summary>
    [Guid("9059EDB6-5909-43BD-B37E-630EA62EE783")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmSheetSet : IAcSmSubset, IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// Slot order starts here: each declaration maps to the next vtable slot after the three
        /// IUnknown methods. Inserting, removing or reordering members shifts every later call onto
        /// a different native function.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        /// <summary>
        /// In C#, new only hides the same-named base-interface member; the declaration must still
        /// stay so that this slot exists in this interface's layout.
        /// </summary>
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
        /// The out SAFEARRAY of VT_UNKNOWN arrives as a System.Array of object elements, each a COM
        /// wrapper the caller must cast to the interface it needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// The native BSTR result is copied into a managed string and the native string is then
        /// freed by the marshaller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmCustomPropertyBag GetCustomPropertyBag();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmFileReference GetNewSheetLocation();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNewSheetLocation([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pFileRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbLayoutReference GetDefDwtLayout();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefDwtLayout([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        /// <summary>
        /// In COM interface methods a bool parameter or result is marshalled as a 16-bit
        /// VARIANT_BOOL by default, not as a 32-bit Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForDwt();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForDwt([In] bool askForDwt);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmEnumComponent GetSheetEnumerator();

        /// <summary>
        /// PreserveSig is not set, so a failing HRESULT is thrown as an exception and the declared
        /// return value is the native method's final out parameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheet AddNewSheet([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] [MarshalAs(UnmanagedType.BStr)] string desc);

        /// <summary>
        /// Both parameters are typed IAcSmComponent, so any component wrapper can be passed here,
        /// not only a sheet.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertComponent([In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertComponentAfter([In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheet ImportSheet([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmSubset CreateSubset([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] [MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveSubset([In] [MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);

        /// <summary>
        /// ComAliasName only records the type-library name of the enum; the value crosses as the
        /// AcSmEvent enum's integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers([In] [ComAliasName("ACSMCOMPONENTS12Lib.AcSmEvent")] AcSmEvent eventcode, [In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateInMemoryDwgHints();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmFileReference GetAltPageSetups();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAltPageSetups([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pDwtRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmNamedAcDbObjectReference GetDefAltPageSetup();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefAltPageSetup([In] [MarshalAs(UnmanagedType.Interface)] IAcSmNamedAcDbObjectReference pAltPageSetup);

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForDwgName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForDwgName([In] bool askForName);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmSheetSelSets GetSheetSelSets();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmResources GetResources();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmCalloutBlocks GetCalloutBlocks();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmViewCategories GetViewCategories();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbBlockRecordReference GetDefLabelBlk();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefLabelBlk([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pLabelBlkRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmPublishOptions GetPublishOptions();

        /// <summary>
        /// The parameter type is written with its full namespace because this file has no using
        /// directive for Mirilix.Interop.acad.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Sync([In] [MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pXDb);

        /// <summary>
        /// Register yields an int and Unregister takes an int cookie, so a caller should keep the
        /// value from Register to pass back later.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Register([In] [MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] int cookie);

        /// <summary>
        /// This is the highest slot; new members can only be appended after it without moving any
        /// earlier slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateSheetCustomProps();
    }
}
