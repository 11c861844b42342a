/*
 * Lets .NET code call a native view-reference object through its vtable once that object is cast
 * to this interface. Calls go through the runtime's COM interop. The Guid picks the interface that
 * QueryInterface asks for, and each method's place in the list fixes which vtable slot it calls.
 * The twelve persistence methods come first, followed by the file-name, handle, database, object
 * and name accessors. Base members are repeated here because the vtable is built only from this
 * interface's own declarations.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces231
{
	/// <summary>
	/// No method sets PreserveSig, so a failing HRESULT from any call below becomes a managed
	/// exception. The managed return value is taken from the native out-retval parameter.
	/// </summary>
	[ComImport]
	[Guid("D366DB8B-2B90-494A-8B9B-3264C498ED72")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// Strings here cross as BSTRs, which the marshaler allocates and frees on each call; a
		/// null string goes over as a null BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetFileName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ResolveFileName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetAcDbHandle();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbDatabase GetAcSmAcDbDatabase();

		/// <summary>
		/// The object from the interop namespace is passed as a COM interface pointer, so only its
		/// interface identity crosses, not a managed copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

		/// <summary>
		/// SetName is declared before GetName here, while IAcSmComponent puts GetName first. Slot
		/// order belongs to each interface, so do not reorder these to match; swapping them would
		/// make each call land in the other's slot.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOwnerAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetOwnerAcDbHandle();
	}
}
