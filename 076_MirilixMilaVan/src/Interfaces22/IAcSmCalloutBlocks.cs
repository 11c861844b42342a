/*
 * Declares the managed view of a dual COM interface that adds block record reference members on
 * top of the component and persist contracts. The runtime uses the GUID to query the native object
 * for this interface. A ComImport interface builds its vtable from its own declaration order, so
 * every inherited member is redeclared with new ahead of the added ones to keep the slots aligned
 * with the native table.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Runtime.Versioning;

namespace Mirilix.MilaVan.Interfaces22
{
	[ComImport()]
	[Guid("BC2DE968-8F86-4006-B35C-61B42CE0F597")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmCalloutBlocks : IAcSmComponent, IAcSmPersist
	{
		/// <summary>
		/// TypeLibFunc 64 is the hidden flag, so type browsers skip this member, but it still
		/// occupies its vtable slot.
		/// </summary>
		[TypeLibFunc(64)]
		new Guid GetClassID();

		new bool GetIsDirty();

		new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();

		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		new void Clear();

		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();

		new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetDesc();

		new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmCustomPropertyBag GetCustomPropertyBag();

		/// <summary>
		/// Add, Remove and GetEnumerator follow all the inherited slots; inserting or moving a
		/// declaration above them shifts every later slot.
		/// </summary>
		void Add([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

		void Remove([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumAcDbBlockRecordReference GetEnumerator();
	}
}
