/*
 * Declares the dual COM interface for one custom property value on top of the persist contract.
 * The persist members are redeclared with new so the vtable keeps its native order. It then adds
 * one pair of slots for the value and one for the flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Runtime.Versioning;

namespace Mirilix.MilaVan.Interfaces22
{
	[ComImport]
	[Guid("902836A8-BA18-4A39-9185-1CE1EBD1D6FF")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmCustomPropertyValue : IAcSmPersist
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
		/// UnmanagedType.Struct marshals the object as a VARIANT, so the value can hold any type
		/// the VARIANT marshaler supports.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue();

		void SetValue([In][MarshalAs(UnmanagedType.Struct)] object value);

		/// <summary>
		/// ComAliasName only records the type library name of the flags type; the value crosses the
		/// boundary as a PropertyFlags enum.
		/// </summary>
		[return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
		PropertyFlags GetFlags();

		void SetFlags([In][ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
	}
}
