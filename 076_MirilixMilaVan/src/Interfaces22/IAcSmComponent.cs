/*
 * Declares the dual COM interface for a component. The persist members come first, redeclared with
 * new so they occupy the first vtable slots in native order, and the name, description and
 * property-bag accessors follow. Strings cross the boundary as BSTRs and interface results as COM
 * interface pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Runtime.Versioning;

namespace Mirilix.MilaVan.Interfaces22
{
	[ComImport()]
	[Guid("CAB5D298-692D-4566-BA6B-C4EACF43D16B")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmComponent : IAcSmPersist
	{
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

		/// <summary>
		/// The owned objects come back through an out SAFEARRAY of IUnknown pointers, surfaced as
		/// an untyped Array.
		/// </summary>
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// These four members are this interface's own slots, and IAcSmCalloutBlocks redeclares
		/// them after the persist group.
		/// </summary>
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();

		void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();
	}
}
