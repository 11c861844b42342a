/*
 * Declares the COM binding for a store of custom property values keyed by name, which also takes a
 * filer in Load and Save. After the restated IAcSmPersist members come three of its own: lookup by
 * a BSTR name, assignment by name, and an enumerator over the entries. Values travel as
 * AcSmCustomPropertyValue interface pointers, so a caller reads or changes the payload through
 * that object's GetValue and SetValue rather than through this interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces20;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("47B44D9D-4B8A-4A54-90FD-DE0204E7CCBB")]
[ComImport]
public interface IAcSmCustomPropertyBag : IAcSmPersist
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
	/// The name is passed as a BSTR. A failing HRESULT from the native lookup surfaces as an
	/// exception instead of as a return value.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	AcSmCustomPropertyValue GetProperty([MarshalAs(UnmanagedType.BStr)][In] string name);

	/// <summary>
	/// The value is handed over as an interface pointer to an existing AcSmCustomPropertyValue
	/// object, not as a raw VARIANT.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetProperty([MarshalAs(UnmanagedType.BStr)][In] string name, [MarshalAs(UnmanagedType.Interface)][In] AcSmCustomPropertyValue value);

	/// <summary>
	/// Enumeration goes through a separate IAcSmEnumProperty object rather than through a SAFEARRAY
	/// like GetDirectlyOwnedObjects.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	IAcSmEnumProperty GetPropertyEnumerator();
}
