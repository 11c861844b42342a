/*
 * Declares the COM interface for a native object that holds IAcSmFileReference entries, with its
 * slots in this order: IAcSmPersist, then IAcSmComponent's name, description and property bag,
 * then Add, Remove and GetEnumerator. Listing two bases in C# adds no COM slots, so the
 * new-redeclared members alone set the vtable layout. Callers add and remove references through
 * this interface and walk them through the returned enumerator interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces17
{
	/// <summary>
	/// Both bases are listed so the wrapper can be cast to either of them, but the C# base list
	/// contributes nothing to the vtable; only the members declared below do.
	/// </summary>
	[ComImport]
	[Guid("AEA7A931-2FBA-4503-A988-8DAE4AA26BC5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmResources : IAcSmComponent, IAcSmPersist
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		new Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects(
			[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// IAcSmComponent's slots begin here, after every IAcSmPersist slot, matching the native
		/// inheritance order.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();

		/// <summary>
		/// Strings cross as BSTRs: the marshaler allocates one for the call and frees it
		/// afterwards, and a returned BSTR is copied into a managed string and freed.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetDesc();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmCustomPropertyBag GetCustomPropertyBag();

		/// <summary>
		/// A failing HRESULT from Add or Remove surfaces as an exception, not as a return code.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Add([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pResource);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Remove([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pResource);

		/// <summary>
		/// Enumeration goes through the returned IAcSmEnumFileReference, because this interface
		/// does not implement IEnumerable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumFileReference GetEnumerator();
	}
}
