/*
 * Declares the COM binding for an interface that extends IAcSmPersist with name, description and
 * custom-property access. The first twelve members restate IAcSmPersist, marked new, because a
 * ComImport interface does not pick up its base's slots by itself, and they must keep the base's
 * order. The five members after them are this interface's own, and IAcSmCalloutBlocks lists them
 * again in the same order. Strings cross as BSTR, and HRESULT failures surface as exceptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces20;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("3A8ABA0E-0A26-45CD-B723-06631E29739A")]
[ComImport]
public interface IAcSmComponent : IAcSmPersist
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

	/// <summary>
	/// The out parameter receives a SAFEARRAY of IUnknown pointers, surfaced as a System.Array of
	/// COM objects. Callers cast each element to the interface they need.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

	/// <summary>
	/// This member is not marked new, so the interface's own slots begin here. Anything inserted
	/// above it moves all five of them.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string GetName();

	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetName([MarshalAs(UnmanagedType.BStr)][In] string name);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	string GetDesc();

	[MethodImpl(MethodImplOptions.InternalCall)]
	void SetDesc([MarshalAs(UnmanagedType.BStr)][In] string desc);

	/// <summary>
	/// Returns the bag typed as AcSmCustomPropertyBag rather than as IAcSmCustomPropertyBag.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	AcSmCustomPropertyBag GetCustomPropertyBag();
}
