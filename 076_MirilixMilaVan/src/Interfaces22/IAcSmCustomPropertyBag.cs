/*
 * Declares the dual COM interface for a named collection of custom property values, built on the
 * persist contract whose members are redeclared with new in slot order. Values are read and
 * written by name, and an enumerator object walks the whole bag. Names cross the boundary as BSTRs
 * and values as interface pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Runtime.Versioning;

namespace Mirilix.MilaVan.Interfaces22
{
	[ComImport()]
	[Guid("3E05347A-238A-4F45-92BB-5348B6F9DDAE")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmCustomPropertyBag : IAcSmPersist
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

		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// GetProperty, SetProperty and GetPropertyEnumerator occupy the slots after the persist
		/// group, so they must stay in this order.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyValue GetProperty([In][MarshalAs(UnmanagedType.BStr)] string name);

		void SetProperty([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumProperty GetPropertyEnumerator();
	}
}
