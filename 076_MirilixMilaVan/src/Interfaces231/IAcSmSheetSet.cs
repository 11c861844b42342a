/*
 * Exposes a native sheet set object to managed code as a COM vtable. Each declared method is one
 * slot, bound by position rather than by name, so moving, inserting or deleting a member shifts
 * every later slot and calls the wrong native function. .NET does not lay a base interface's
 * methods into a ComImport interface's vtable, so members reached through the listed bases are
 * redeclared here in slot order, before the sheet-set-specific ones. Without PreserveSig, a
 * failing HRESULT becomes an exception, and each declared return type is the native out-value.
 */
namespace Mirilix.MilaVan.Interfaces231
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Guid is the IID requested through QueryInterface when a native object is cast to this
	/// interface. An object that does not support it makes the cast throw InvalidCastException.
	/// </summary>
	[Guid("9059EDB6-5909-43BD-B37E-630EA62EE783")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface IAcSmSheetSet : IAcSmSubset, IAcSmComponent, IAcSmPersist
	{
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		Guid GetClassID();

		/// <summary>
		/// A bool without MarshalAs crosses a COM interface as a two-byte VARIANT_BOOL, where true
		/// is -1.
		/// </summary>
		bool GetIsDirty();

		void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();

		void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();

		void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();

		void Clear();

		/// <summary>
		/// The native SAFEARRAY of IUnknown pointers arrives as a managed Array of runtime-callable
		/// wrappers typed as object, so each element must be cast to a concrete interface before
		/// use.
		/// </summary>
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();

		void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmFileReference GetNewSheetLocation();

		void SetNewSheetLocation([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pFileRef);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbLayoutReference GetDefDwtLayout();

		void SetDefDwtLayout([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

		bool GetPromptForDwt();

		void SetPromptForDwt([In] bool askForDwt);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumComponent GetSheetEnumerator();

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheet AddNewSheet([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

		void InsertComponent([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);

		void InsertComponentAfter([In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, [In][MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheet ImportSheet([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

		void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmSubset CreateSubset([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.BStr)] string desc);

		void RemoveSubset([In][MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);

		/// <summary>
		/// ComAliasName only records the type library's name for the enum; the value is marshaled
		/// as its underlying integer.
		/// </summary>
		void NotifyRegisteredEventHandlers([In][ComAliasName("ACSMCOMPONENTS12Lib.AcSmEvent")] AcSmEvent eventcode, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

		void UpdateInMemoryDwgHints();

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmFileReference GetAltPageSetups();

		void SetAltPageSetups([In][MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pDwtRef);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmNamedAcDbObjectReference GetDefAltPageSetup();

		void SetDefAltPageSetup([In][MarshalAs(UnmanagedType.Interface)] IAcSmNamedAcDbObjectReference pAltPageSetup);

		bool GetPromptForDwgName();

		void SetPromptForDwgName([In] bool askForName);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetSelSets GetSheetSelSets();

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmResources GetResources();

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmCalloutBlocks GetCalloutBlocks();

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmViewCategories GetViewCategories();

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbBlockRecordReference GetDefLabelBlk();

		void SetDefLabelBlk([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pLabelBlkRef);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmPublishOptions GetPublishOptions();

		void Sync([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pXDb);

		/// <summary>
		/// Keep the returned cookie, because it is the only value Unregister accepts to detach this
		/// handler.
		/// </summary>
		int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

		void Unregister([In] int cookie);

		void UpdateSheetCustomProps();
	}
}
