/*
 * Declares the COM interface through which managed code calls a native sheet set object. The
 * interface derives from IUnknown only, so the runtime builds its vtable strictly in declaration
 * order and does not add inherited slots on its own. The members marked new restate the inherited
 * ones first so that their slots match the native layout, and the sheet set's own members follow.
 * Strings cross as BSTRs and objects as interface pointers. Event handlers are attached with
 * Register, and the cookie it returns is later passed to Unregister to detach them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces243
{
    //
    // Summary:
    //     This interface is implemented by an object representing a sheet set data structure.
    [ComImport]
    [Guid("85AF8C40-BF76-4966-917A-B34739C5FFF3")]
    [InterfaceType(1)]
    public interface IAcSmSheetSet : IAcSmSubset, IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// TypeLibFunc(64) is the FHidden flag, which hides this member from type library browsers;
        /// the member still takes the first slot after the IUnknown methods, so it must stay first.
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

        /// <summary>
        /// InitNew, GetOwner and SetOwner all use IAcSmPersist for the owner, so any object that
        /// implements that interface fits as an owner in these calls.
        /// </summary>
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
        /// The out SafeArray of VT_UNKNOWN arrives as a managed Array whose elements are COM
        /// objects, so callers cast each element to the interface they need before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// For getters the marshaler turns the returned BSTR into a managed string and frees the
        /// native copy; for setters it builds a BSTR from the managed string for the duration of
        /// the call.
        /// </summary>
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
        /// From here on the members are declared without new, so their slots come after every
        /// restated one; inserting, removing or reordering any member above this point shifts the
        /// slot that each later call reaches.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference GetNewSheetLocation();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetNewSheetLocation([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pFileRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbLayoutReference GetDefDwtLayout();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefDwtLayout([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForDwt();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForDwt([In] bool askForDwt);

        /// <summary>
        /// Sheets come back as an enumerator interface rather than an array, so callers step
        /// through them with IAcSmEnumComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumComponent GetSheetEnumerator();

        /// <summary>
        /// Name and description are passed in as BSTRs, and the created sheet comes back as an
        /// AcSmSheet interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheet AddNewSheet([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

        /// <summary>
        /// Despite the parameter name, both insert calls accept any IAcSmComponent, for example a
        /// subset as well as a sheet; the second argument is the component that the new one is
        /// placed before here, or after in InsertComponentAfter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertComponent([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertComponentAfter([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheet ImportSheet([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        /// <summary>
        /// The sheet parameter has no [In] attribute, but an interface pointer passed by value is
        /// marshaled inward by default, so it behaves like the neighbouring parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmSubset CreateSubset([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveSubset([In][MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);

        /// <summary>
        /// ComAliasName only records the enum's type library name for tools; it does not change how
        /// the event code is marshaled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers([In] [ComAliasName("ACSMCOMPONENTS12Lib.AcSmEvent")] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateInMemoryDwgHints();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference GetAltPageSetups();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAltPageSetups([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pDwtRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmNamedAcDbObjectReference GetDefAltPageSetup();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefAltPageSetup([In][MarshalAs(UnmanagedType.Interface)] IAcSmNamedAcDbObjectReference pAltPageSetup);

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForDwgName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForDwgName([In] bool askForName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSelSets GetSheetSelSets();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmResources GetResources();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmCalloutBlocks GetCalloutBlocks();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategories GetViewCategories();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbBlockRecordReference GetDefLabelBlk();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefLabelBlk([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pLabelBlkRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmPublishOptions GetPublishOptions();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Sync([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pXDb);

        /// <summary>
        /// Keep the returned cookie, because Unregister identifies the handler by that number and
        /// not by the handler object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] int cookie);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateSheetCustomProps();
    }
}
