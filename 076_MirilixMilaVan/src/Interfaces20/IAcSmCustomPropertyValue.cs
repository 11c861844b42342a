/*
 * Declares the COM binding for a single custom property value: the restated IAcSmPersist members,
 * then a get/set pair for the value and a get/set pair for its flags. The value is marshaled as a
 * VARIANT, so anything a VARIANT can hold passes through as a boxed object. The flags travel as
 * the PropertyFlags enum.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces20;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("9218AA43-5167-4132-AE21-6953A70BB369")]
[ComImport]
public interface IAcSmCustomPropertyValue : IAcSmPersist
{
	[MethodImpl(MethodImplOptions.InternalCall)]
	[TypeLibFunc((short)0x40)]
	new Guid GetClassID();

	[MethodImpl(MethodImplOptions.InternalCall)]
	new bool GetIsDirty();

	[MethodImpl(MethodImplOptions.InternalCall)]
	new void Load([MarshalAs(UnmanagedType.Interface)][In] AcSmDSTFiler pFiler);

	[MethodImpl(MethodImplOptions.InternalCall)]
	new void Save([MarshalAs(UnmanagedType.Interface)][In] AcSmDSTFiler pFiler);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	new string GetTypeName();

	[MethodImpl(MethodImplOptions.InternalCall)]
	new void InitNew([MarshalAs(UnmanagedType.Interface)][In] IAcSmPersist pOwner);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	new IAcSmPersist GetOwner();

	[MethodImpl(MethodImplOptions.InternalCall)]
	new void SetOwner([MarshalAs(UnmanagedType.Interface)][In] IAcSmPersist pOwner);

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

	/// <summary>
	/// UnmanagedType.Struct on an object marks it as a VARIANT. The runtime converts the boxed
	/// value to and from the matching variant type on each call, in both GetValue and SetValue.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Struct)]
	object GetValue();

	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetValue([MarshalAs(UnmanagedType.Struct)][In] object value);

	/// <summary>
	/// ComAliasName only records the type-library alias for the enum. The value itself marshals as
	/// the underlying integer of PropertyFlags.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
	PropertyFlags GetFlags();

	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetFlags([In][ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
}
