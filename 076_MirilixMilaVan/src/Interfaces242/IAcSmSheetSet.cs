/*
 * Declares the managed view of a native sheet-set COM object, so .NET code can call it through a
 * runtime-callable wrapper. The interface is IUnknown-based, so the runtime binds each method to a
 * vtable slot by its position in the declaration. COM interop does not place inherited interface
 * members in a derived vtable, so every member is restated here with `new`, in the native slot
 * order. No method opts into PreserveSig, so a failing HRESULT from any call surfaces as a managed
 * exception instead of a return code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces242
{
    [Guid("85AF8C40-BF76-4966-917A-B34739C5FFF3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmSheetSet : IAcSmSubset, IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// Declaration position sets the vtable slot, so inserting, removing or reordering any
        /// member shifts every later slot and makes calls land on the wrong native method. FHidden
        /// only hides this entry from type-library browsers. InternalCall lets the runtime supply
        /// the body by dispatching to the native slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        new System.Guid GetClassID();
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
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmSheet AddNewSheet([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);
        /// <summary>
        /// InsertComponent and InsertComponentAfter type both arguments as IAcSmComponent, so the
        /// compiler accepts any component there, not only sheets.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InsertComponent([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InsertComponentAfter([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmSheet ImportSheet([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);
        /// <summary>
        /// Unlike its neighbours, sheet carries no [In] attribute. A by-value interface parameter
        /// still marshals in one direction only, from caller to native code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmSubset CreateSubset([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveSubset([In][MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);
        /// <summary>
        /// eventcode is a managed enum that is marshaled as its underlying integer. ComAliasName
        /// only records the type-library alias and does not change how the value is marshaled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void NotifyRegisteredEventHandlers([ComAliasName("ACSMCOMPONENTS12Lib.AcSmEvent")][In] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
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
        /// <summary>
        /// Sync takes a database interface from the separate Mirilix.Interop.acad interop library,
        /// so callers need an object from that library here, not one of the sheet-set types.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Sync([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pXDb);
        /// <summary>
        /// Register returns an int cookie that the caller must keep and later pass to Unregister to
        /// detach the same handler. Nothing in this interface stores the cookie for the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Unregister([In] int cookie);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateSheetCustomProps();
    }
}
