/*
 * Declares a COM interface through which managed code calls a native object by its vtable; the
 * runtime supplies every body, so none is written here. The members of each base interface are
 * repeated first, in their base order, and the name and owner-handle accessors come last. The
 * order matters because an IUnknown-based import binds each declaration to the next native slot.
 * Strings cross as BSTRs, and objects cross as COM interface pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces243
{
	/// <summary>
	/// The Guid is the interface identifier the runtime asks the native object for when a reference
	/// is cast to this type, so changing it makes that cast fail.
	/// </summary>
	[ComImport]
	[Guid("0B66E84D-D0E5-4D55-BC59-32B63592A74A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
	{
		/// <summary>
		/// The slot layout begins here, straight after the three IUnknown slots; inserting,
		/// removing or moving any declaration below shifts every later call onto the wrong native
		/// method.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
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

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();

		/// <summary>
		/// The out SafeArray is marshalled with IUnknown elements, so the managed Array holds COM
		/// objects that callers must cast to a specific interface before using them.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string GetFileName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ResolveFileName();

		/// <summary>
		/// Handles are exchanged as BSTR strings, not as numbers, both here and in the owner-handle
		/// pair at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string GetAcDbHandle();

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		AcSmAcDbDatabase GetAcSmAcDbDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

		/// <summary>
		/// Takes a database from the Mirilix.Interop.acad types as an interface pointer and returns
		/// its result as a BSTR string rather than as an object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetOwnerAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		string GetOwnerAcDbHandle();
	}
}
