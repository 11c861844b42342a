/*
 * Declares managed views of three COM interfaces so that .NET code can call an unmanaged sheet-set
 * component through runtime-callable wrappers: a sheet set, a manager that creates, opens, finds
 * and closes the databases holding sheet sets, and a sheet view. Each interface is bound by its
 * GUID and uses IUnknown-based vtable dispatch, so calls are matched to native methods by slot
 * position, not by name. The two derived interfaces redeclare their inherited members with new, in
 * base-first order, so that their slots line up with the native layout. Event handlers attach
 * through Register, which returns an int cookie that the matching Unregister takes later.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// The GUID must equal the interface identifier that the native object answers to in
    /// QueryInterface; casting a wrapper to this type throws InvalidCastException when the object
    /// does not support it. Because dispatch goes by slot, reordering, inserting or removing any
    /// member below shifts every later call onto the wrong native method.
    /// </summary>
    [ComImport]
    [Guid("85AF8C40-BF76-4966-917A-B34739C5FFF3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheetSet : IAcSmSubset, IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// PreserveSig is not set, so a failing HRESULT from this or any later call is thrown as a
        /// managed exception, and the Guid is the native out-retval parameter turned into the
        /// return value. FHidden only hides the member from type-library browsers and has no effect
        /// on the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        /// <summary>
        /// In marks the filer as input only, so the marshaler passes the interface pointer in and
        /// copies nothing back after the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        /// <summary>
        /// Owner and database accessors return interface pointers that the runtime wraps on the way
        /// out; calling the same getter twice may return the same wrapper object when the native
        /// pointer is the same.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();

        /// <summary>
        /// The native SAFEARRAY of VT_UNKNOWN arrives as a System.Array whose elements are wrapped
        /// IUnknown pointers typed as object, so a caller must cast each element to the interface
        /// it needs before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// Strings in this and the following members are marshaled as BSTRs; the interop layer
        /// allocates a BSTR for each argument and frees it after the call, and it copies returned
        /// BSTRs into managed strings.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmFileReference GetNewSheetLocation();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetNewSheetLocation([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pFileRef);

        /// <summary>
        /// The default layout reference and the two prompt flags form getter and setter pairs, and
        /// each pair occupies two consecutive slots.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmAcDbLayoutReference GetDefDwtLayout();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefDwtLayout([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetPromptForDwt();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetPromptForDwt([In] bool askForDwt);

        /// <summary>
        /// AddNewSheet returns the newly created sheet as a wrapped interface, while ImportSheet
        /// builds a sheet from an existing layout reference passed in.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmEnumComponent GetSheetEnumerator();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmSheet AddNewSheet([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

        /// <summary>
        /// Both insert methods accept IAcSmComponent for the new item and for the reference item,
        /// so the signature allows any component type; they differ in whether the new item goes
        /// before or after the reference component.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InsertComponent([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InsertComponentAfter([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmSheet ImportSheet([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmSubset CreateSubset([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveSubset([In][MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);

        /// <summary>
        /// ComAliasName only records the type-library name of the enum for tools; the value still
        /// crosses the boundary as the underlying integer of AcSmEvent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NotifyRegisteredEventHandlers([In][ComAliasName("ACSMCOMPONENTS12Lib.AcSmEvent")] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateInMemoryDwgHints();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmFileReference GetAltPageSetups();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAltPageSetups([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pDwtRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmNamedAcDbObjectReference GetDefAltPageSetup();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefAltPageSetup([In][MarshalAs(UnmanagedType.Interface)] IAcSmNamedAcDbObjectReference pAltPageSetup);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetPromptForDwgName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetPromptForDwgName([In] bool askForName);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmSheetSelSets GetSheetSelSets();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmResources GetResources();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmCalloutBlocks GetCalloutBlocks();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmViewCategories GetViewCategories();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmAcDbBlockRecordReference GetDefLabelBlk();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefLabelBlk([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pLabelBlkRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmPublishOptions GetPublishOptions();

        /// <summary>
        /// The database argument comes from a separate interop namespace and is passed as a raw
        /// interface pointer, so it must be a wrapper created by that interop layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Sync([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pXDb);

        /// <summary>
        /// The int returned here is the only handle to the registration; a caller must keep it and
        /// pass the same value to Unregister to detach the handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Unregister([In] int cookie);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateSheetCustomProps();
    }

    /// <summary>
    /// This interface has no COM base besides IUnknown, so it declares no new members; its
    /// declaration order alone fixes the slot order.
    /// </summary>
    [ComImport]
    [Guid("FF31D373-6F52-4E66-AFA3-2547DA803079")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheetSetMgr
    {
        /// <summary>
        /// When a caller omits the arguments, an empty template name and bAlwaysCreate true are
        /// compiled into the call site. Changing these defaults has no effect on already-built
        /// callers until they are recompiled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase CreateDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In][MarshalAs(UnmanagedType.BStr)] string templatefilename = "", [In] bool bAlwaysCreate = true);

        /// <summary>
        /// As with CreateDatabase, the default of true for bFailIfAlreadyOpen is compiled into each
        /// caller that omits it. A call passing false does not throw for that condition.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase OpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bFailIfAlreadyOpen = true);

        /// <summary>
        /// FindOpenDatabase looks up a database by file name among those already open.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase FindOpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename);

        /// <summary>
        /// CloseAll and Close end the manager's hold on its databases; a database wrapper obtained
        /// earlier should not be used after it has been closed.
        /// </summary>
        void CloseAll();

        void Close([In][MarshalAs(UnmanagedType.Interface)] AcSmDatabase db);

        /// <summary>
        /// The manager keeps its own event registrations, separate from those on a sheet set, so a
        /// cookie from one is not meant for the other's Unregister.
        /// </summary>
        int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        void Unregister([In] int cookie);

        /// <summary>
        /// The call yields two results, the owning database as the return value and the sheet set
        /// through the out parameter; Out without In means nothing is sent in for that parameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetParentSheetSet([In][MarshalAs(UnmanagedType.BStr)] string dwg, [In][MarshalAs(UnmanagedType.BStr)] string layout, [MarshalAs(UnmanagedType.Interface)][Out] out AcSmSheetSet sheetSet);

        /// <summary>
        /// The layout goes in as a generic interop object pointer, and the matching sheet comes
        /// back through the out parameter together with its database as the return value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetSheetFromLayout([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbLayout, [MarshalAs(UnmanagedType.Interface)][Out] out AcSmSheet sheet);

        /// <summary>
        /// The enumerator is a separate COM object for walking the open databases.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumDatabase GetDatabaseEnumerator();
    }

    /// <summary>
    /// The redeclared IAcSmPersist members come first, then the IAcSmComponent members, then the
    /// view's own members, which mirrors how the native vtable extends each base.
    /// </summary>
    [ComImport]
    [Guid("6B40FE38-CAB5-4C8E-8DF1-A6CD04B8EDF9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmSheetView : IAcSmComponent, IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmDatabase GetDatabase();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();

        /// <summary>
        /// Same SAFEARRAY marshaling as on the sheet set: each element comes back as an untyped
        /// wrapped IUnknown that the caller must cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]out Array objects);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();

        /// <summary>
        /// The named view and the category are held as reference objects and passed by interface
        /// pointer in both directions.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmAcDbViewReference GetNamedView();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetNamedView([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbViewReference pViewRef);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new AcSmViewCategory GetCategory();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetCategory([In][MarshalAs(UnmanagedType.Interface)] AcSmViewCategory pViewCat);

        /// <summary>
        /// Number and title are plain BSTR strings; the interop layer copies them into managed
        /// strings on return.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetNumber();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetNumber([In][MarshalAs(UnmanagedType.BStr)] string num);

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTitle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string title);
    }
}
