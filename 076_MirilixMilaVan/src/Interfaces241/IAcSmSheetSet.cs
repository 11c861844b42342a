/*
 * Declares the managed view of a COM sheet-set object so that .NET code can call it through its
 * native vtable. The runtime binds the interface by the IID in its Guid attribute when an object
 * is cast to it. It then dispatches each call to the vtable slot given by declaration order, after
 * the three IUnknown slots. Every member is redeclared with new because a ComImport interface's
 * vtable holds only the members it declares itself, so inherited ones must be repeated in their
 * native order. No member uses PreserveSig, so a failing HRESULT surfaces as an exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces241
{
    /// <summary>
    /// InterfaceIsIUnknown means calls go straight through the vtable rather than IDispatch, so
    /// adding, removing or reordering any member shifts every later slot and makes calls land on
    /// the wrong native method. The Guid must stay equal to the native IID, or casts to this
    /// interface fail with InvalidCastException.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("85AF8C40-BF76-4966-917A-B34739C5FFF3")]
    [ComImport]
    public interface IAcSmSheetSet : IAcSmSubset, IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// InternalCall leaves the body to the runtime's COM call path. TypeLibFunc 64 is
        /// TypeLibFuncFlags.FHidden, which only marks the function hidden in type-library metadata
        /// and does not change dispatch. This is the first declared member, so it sits at vtable
        /// slot 3 counting from zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(64)]
        new Guid GetClassID();

        /// <summary>
        /// No MarshalAs is given, so in COM interop the bool return is marshaled as VARIANT_BOOL.
        /// The native retval becomes the return value, and the runtime checks the HRESULT before
        /// returning it.
        /// </summary>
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
        /// The out parameter receives a SAFEARRAY of IUnknown pointers, surfaced as a System.Array
        /// of runtime-callable wrappers, and callers cast each element to the interface they need.
        /// The method itself returns nothing, so only the HRESULT reports failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// Worked slot: GetName is the thirteenth declared member, index 12, so it occupies vtable
        /// slot 3 + 12 = 15.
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

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmFileReference GetNewSheetLocation();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetNewSheetLocation([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pFileRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmAcDbLayoutReference GetDefDwtLayout();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefDwtLayout([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetPromptForDwt();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetPromptForDwt([In] bool askForDwt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmEnumComponent GetSheetEnumerator();

        /// <summary>
        /// Both strings are sent as BSTRs and the new sheet comes back as an interface pointer
        /// wrapped as AcSmSheet. A failing HRESULT throws a COMException before any value is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmSheet AddNewSheet([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InsertComponent([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InsertComponentAfter([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmSheet ImportSheet([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmSubset CreateSubset([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveSubset([In][MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);

        /// <summary>
        /// The enum argument is marshaled as its underlying integer value. ComAliasName only
        /// records the type-library name and has no effect on the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NotifyRegisteredEventHandlers([In][ComAliasName("ACSMCOMPONENTS12Lib.AcSmEvent")] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateInMemoryDwgHints();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmFileReference GetAltPageSetups();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAltPageSetups([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pDwtRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmNamedAcDbObjectReference GetDefAltPageSetup();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefAltPageSetup([In][MarshalAs(UnmanagedType.Interface)] IAcSmNamedAcDbObjectReference pAltPageSetup);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetPromptForDwgName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetPromptForDwgName([In] bool askForName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmSheetSelSets GetSheetSelSets();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmResources GetResources();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmCalloutBlocks GetCalloutBlocks();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmViewCategories GetViewCategories();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmAcDbBlockRecordReference GetDefLabelBlk();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefLabelBlk([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pLabelBlkRef);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmPublishOptions GetPublishOptions();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Sync([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pXDb);

        /// <summary>
        /// Register returns an int cookie. Keep it and pass the same value to Unregister, declared
        /// right after, to drop the handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Unregister([In] int cookie);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateSheetCustomProps();
    }
}
