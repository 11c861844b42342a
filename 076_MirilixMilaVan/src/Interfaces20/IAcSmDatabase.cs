/*
 * Declares managed views of COM interfaces for a sheet-set database, its enumerators, an event
 * sink and a file reference, so C# code can call native objects through runtime-callable wrappers.
 * Each interface is bound by its Guid, and calls are dispatched by vtable slot, so the order of
 * members inside each interface is part of the contract. Strings cross as BSTRs, and object lists
 * cross as SAFEARRAYs of IUnknown that arrive as System.Array. A caller obtains a database, walks
 * its contents through the Next/Reset interfaces, and can pass an IAcSmEvents sink to Register to
 * receive OnChanged callbacks.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Mirilix.Interop.acad;

//
// This file contains the IDL definitions of the interfaces
// used by client applications to communicate with an AutoCAD
// Sheet Manager database object.
//


namespace Mirilix.MilaVan.Interfaces20
{
    #region IAcSmDatabase

    /// <summary>
    /// ComImport with this Guid makes the runtime treat the interface as the existing native IID,
    /// and InterfaceIsDual means callers can reach it either through the vtable or through
    /// IDispatch.
    /// </summary>
    [ComImport]
    [Guid("66E0C16D-A16A-4895-8FC9-7EE1944536BC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmDatabase : IAcSmComponent
    {
        #region IAcSmPersist Methods

        /// <summary>
        /// The IAcSmPersist members are restated with new because a COM-imported interface in .NET
        /// does not carry inherited members into its own vtable layout. These slots must stay first
        /// and in this exact order, or every later call lands on the wrong native method.
        /// TypeLibFunc 0x0040 is the FHidden flag, which hides the member from type browsers
        /// without changing how it is called.
        /// </summary>
        [TypeLibFunc(0x0040)]
        new Guid GetClassID();

        new bool GetIsDirty();

        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        new void Clear();

        /// <summary>
        /// The out parameter is a SAFEARRAY of IUnknown, so each element arrives as a plain object
        /// that callers must cast to a known interface before use.
        /// </summary>
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

        #endregion

        /// <summary>
        /// Name and description travel as BSTR pairs of getters and setters rather than as C#
        /// properties, which keeps one vtable slot per accessor in declaration order.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();

        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();

        /// <summary>
        /// When a C# caller omits the argument, the compiler writes the default constant into the
        /// call site, so the native method always receives a string and never a missing value.
        /// </summary>
        void LoadFromFile(
            [In, MarshalAs(UnmanagedType.BStr)] string templateDstFileName = "0");


        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        void SetFileName(
            [In, MarshalAs(UnmanagedType.BStr)] string newVal
            );


        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTemplateDstFileName();

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSet GetSheetSet();


        /// <summary>
        /// LockDb and UnlockDb both take the locking object as a raw IUnknown. When a C# caller
        /// omits bCommit, the call passes true.
        /// </summary>
        void LockDb(
            [In, MarshalAs(UnmanagedType.IUnknown)] object pObject
            );

        void UnlockDb(
            [In, MarshalAs(UnmanagedType.IUnknown)] object pObject,
            [In] bool bCommit = true
            );

        AcSmLockStatus GetLockStatus();

        /// <summary>
        /// Both strings are allocated by the callee and returned through out parameters instead of
        /// a return value.
        /// </summary>
        void GetLockOwnerInfo(
            [MarshalAs(UnmanagedType.BStr)] out string pstrUserName,
            [MarshalAs(UnmanagedType.BStr)] out string pstrMachineName
            );


        /// <summary>
        /// The handle goes in as a BSTR, and the int written to idcookie is the value that
        /// RegisterOwner expects as its first argument.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetNewObjectId(
            [In, MarshalAs(UnmanagedType.BStr)] string hand,
            out int idcookie
            );

        void RegisterOwner(
            [In] int idcookie,
            [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObject,
            [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner
            );

        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumPersist GetEnumerator();

        /// <summary>
        /// The int returned here is the cookie that Unregister takes, so callers need to keep it
        /// for as long as the subscription should last.
        /// </summary>
        int Register([In, MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        void Unregister([In] int cookie);

        /// <summary>
        /// ComAliasName only records the type-library name of the enum as metadata. The value
        /// itself crosses as the enum's underlying integer.
        /// </summary>
        void NotifyRegisteredEventHandlers([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);


        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist FindObject([In, MarshalAs(UnmanagedType.BStr)] string hand);

        /// <summary>
        /// This member is hidden by the same FHidden flag. Its result is a SAFEARRAY of IUnknown,
        /// so the elements need casting before use.
        /// </summary>
        [TypeLibFunc(0x0040)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)]
        Array FindAcDbObjectReferences([In, MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);


        //
        // In Memory DWG Hints
        //
        void UpdateInMemoryDwgHints();

        //
        // Temporary databases
        //
        bool GetIsTemporary();

        void SetIsTemporary();

        //
        // Database version.
        //
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDbVersion();
    } // interface IAcSmDatabase

    #endregion

    #region IAcSmEnumAcDbBlockRecordReference

    /// <summary>
    /// Each enumerator interface has the same two-slot shape: Next returns one item per call and
    /// Reset starts the walk again. Only the element type differs between them.
    /// </summary>
    [ComImport]
    [Guid("AFC3DC49-4C5A-4428-A843-62EF15337E3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumAcDbBlockRecordReference
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbBlockRecordReference Next();

        void Reset();
    } // interface IAcSmEnumAcDbBlockRecordReference

    #endregion

    #region IAcSmEnumComponent

    /// <summary>
    /// Yields IAcSmComponent items through the same Next/Reset pair.
    /// </summary>
    [ComImport]
    [Guid("733A0D8E-2E15-4352-A400-A2AF8CAAFAD7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumComponent
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmComponent Next();

        void Reset();
    } // interface IAcSmEnumComponent

    #endregion

    #region IAcSmEnumDatabase

    /// <summary>
    /// Yields AcSmDatabase items through the same Next/Reset pair.
    /// </summary>
    [ComImport]
    [Guid("0067576B-7F2C-4D57-B5FE-D6108CD09EBD")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumDatabase
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase Next();

        void Reset();
    } // interface IAcSmEnumDatabase

    #endregion

    #region IAcSmEnumFileReference

    /// <summary>
    /// Yields IAcSmFileReference items.
    /// </summary>
    [ComImport]
    [Guid("2453546F-A5E3-4122-AC18-0BD329A2BE63")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumFileReference
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference Next();

        void Reset();
    } // interface IAcSmEnumFileReference

    #endregion

    #region IAcSmEnumPersist

    /// <summary>
    /// GetEnumerator on the database returns this interface, so items arrive typed as IAcSmPersist.
    /// </summary>
    [ComImport]
    [Guid("1C82BC49-889E-43F1-B1DE-B8F2D2722EB3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumPersist
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist Next();

        void Reset();
    } // interface IAcSmEnumPersist

    #endregion

    #region IAcSmEnumProperty

    /// <summary>
    /// Unlike the other enumerators, each Next call delivers two out values: the property name and
    /// its value object.
    /// </summary>
    [ComImport]
    [Guid("BB1C9898-BDAF-4C0E-919B-89753631270B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumProperty
    {
        void Next(
            [MarshalAs(UnmanagedType.BStr)] out string propname,
            [MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue
            );

        void Reset();
    } // interface IAcSmEnumProperty

    #endregion

    #region IAcSmEnumSheetSelSet

    /// <summary>
    /// Yields AcSmSheetSelSet items.
    /// </summary>
    [ComImport]
    [Guid("A47AC388-958D-426D-9450-1BA75ADB1A60")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumSheetSelSet
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSelSet Next();

        void Reset();
    } // interface IAcSmEnumSheetSelSet

    #endregion

    #region IAcSmEnumSheetView

    /// <summary>
    /// Yields AcSmSheetView items.
    /// </summary>
    [ComImport]
    [Guid("D49BDF66-4E36-46D1-ADDA-65E3C203B519")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumSheetView
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetView Next();

        void Reset();
    } // interface IAcSmEnumSheetView

    #endregion

    #region IAcSmEnumViewCategory

    /// <summary>
    /// Yields AcSmViewCategory items.
    /// </summary>
    [ComImport]
    [Guid("82C7F3F1-B053-4418-AAB9-A04BA81CDBF8")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEnumViewCategory
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory Next();

        void Reset();
    } // interface IAcSmEnumViewCategory

    #endregion

    #region IAcSmEvents

    /// <summary>
    /// A managed class that implements this interface can be passed to Register. OnChanged then
    /// receives the same event code and component arguments that NotifyRegisteredEventHandlers
    /// takes.
    /// </summary>
    [ComImport]
    [Guid("2460E604-BCE6-441A-94FE-E22D2553E30F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmEvents
    {
        void OnChanged([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    } // interface IAcSmEvents

    #endregion

    #region IAcSmFileReference

    /// <summary>
    /// As in the database interface, the inherited persistence members are redeclared first and in
    /// base order so that the vtable slots line up.
    /// </summary>
    [ComImport]
    [Guid("59DDB0DD-98D3-4936-A2D4-01903B95C727")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmFileReference : IAcSmPersist
    {
        #region IAcSmPersist Methods

        [TypeLibFunc(0x0040)]
        new Guid GetClassID();

        new bool GetIsDirty();

        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        new void Clear();

        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

        #endregion

        /// <summary>
        /// The file name setter, getter and ResolveFileName follow the persistence slots in this
        /// order, and each string crosses as a BSTR.
        /// </summary>
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);

        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();
    } // interface IAcSmFileReference

    #endregion
}
