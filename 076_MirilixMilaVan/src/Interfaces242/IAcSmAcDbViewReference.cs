/*
 * Declares a dual COM interface that the runtime binds to an existing COM object through the GUID
 * on the interface, so each call goes through that object's vtable rather than through late
 * binding. Every member repeated from the base interfaces carries new, and their declared order
 * fixes the vtable slot each call uses. The slots run in this order: persistence (class id, dirty
 * flag, load and save through a filer, owner and database), then file name, then drawing handle
 * and object, then name and owner handle. Strings cross as BSTRs and object arguments cross as COM
 * interface pointers.
 */
namespace Mirilix.MilaVan.Interfaces242
{
	using System;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	using GeneratedCodeAttribute=System.CodeDom.Compiler.GeneratedCodeAttribute;
	using DebuggerNonUserCodeAttribute=System.Diagnostics.DebuggerNonUserCodeAttribute;
	using DebuggerStepThroughAttribute=System.Diagnostics.DebuggerStepThroughAttribute;

	using Mirilix.Interop.acad;
	
	
	/// <summary>
	/// The GUID must equal the interface's IID, or the cast from the COM object fails.
	/// InterfaceIsDual puts the IUnknown and IDispatch slots ahead of these members, which then
	/// follow in the order they are declared. Inserting, removing or reordering a line shifts every
	/// later slot, so calls would reach the wrong native method.
	/// </summary>
	[ComImport()]
	[Guid("0B66E84D-D0E5-4D55-BC59-32B63592A74A")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
	{
		/// <summary>
		/// FHidden only hides GetClassID from type-library browsers; its slot still exists and must
		/// stay first.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		/// <summary>
		/// The out parameter is a SAFEARRAY of IUnknown pointers, so callers get plain objects and
		/// must cast each to the interface they need.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string pValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetFileName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string ResolveFileName();

		/// <summary>
		/// Drawing handles travel as BSTR strings, not as numeric ids, both here and in
		/// SetOwnerAcDbHandle.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new string GetAcDbHandle();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmAcDbDatabase GetAcSmAcDbDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string ResolveAcDbObject([In][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);

		/// <summary>
		/// SetName comes before GetName in this interface. Keep that order even where other
		/// interfaces list the getter first.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwnerAcDbHandle([In][MarshalAs(UnmanagedType.BStr)] string handle);

		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new string GetOwnerAcDbHandle();
	}
}
