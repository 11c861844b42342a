/*
 * Declares a managed binding to an unmanaged COM interface, so callers reach a native object
 * through its vtable with no managed implementation. The runtime lays out a ComImport interface's
 * slots from that interface's own declarations alone. So every inherited member of IAcSmPersist
 * and then of IAcSmComponent is listed again with new, keeping the base order, before the three
 * members unique to this interface. No method has a body: the runtime dispatches each call, turns
 * a failed HRESULT into an exception and hands back the out value as the return.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces20;

/// <summary>
/// Deriving from IUnknown only means calls go straight through the vtable rather than through
/// IDispatch. The Guid must match the interface ID the native object answers to when queried.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("538D7CE9-ED1B-41B8-89F9-E071C3C85D4D")]
[ComImport]
public interface IAcSmCalloutBlocks : IAcSmComponent, IAcSmPersist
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

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	new string GetName();

	[MethodImpl(MethodImplOptions.InternalCall)]
	new void SetName([MarshalAs(UnmanagedType.BStr)][In] string name);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.BStr)]
	new string GetDesc();

	[MethodImpl(MethodImplOptions.InternalCall)]
	new void SetDesc([MarshalAs(UnmanagedType.BStr)][In] string desc);

	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	new AcSmCustomPropertyBag GetCustomPropertyBag();

	/// <summary>
	/// These three slots come after all the restated ones, so adding, removing or reordering any
	/// member above them sends these calls to the wrong native method.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	void Add([MarshalAs(UnmanagedType.Interface)][In] AcSmAcDbBlockRecordReference pBlkRef);

	[MethodImpl(MethodImplOptions.InternalCall)]
	void Remove([MarshalAs(UnmanagedType.Interface)][In] AcSmAcDbBlockRecordReference pBlkRef);

	/// <summary>
	/// Items come back through a separate enumerator interface, not as an array the way
	/// GetDirectlyOwnedObjects returns them.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)]
	[return: MarshalAs(UnmanagedType.Interface)]
	IAcSmEnumAcDbBlockRecordReference GetEnumerator();
}
