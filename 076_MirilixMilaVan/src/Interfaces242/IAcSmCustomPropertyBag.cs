/*
 * Declares a dual COM interface for a named collection of custom property values. It repeats the
 * persistence members first with new, keeping their slot order. Values are then read with
 * GetProperty, stored with SetProperty and walked through an enumerator. Names cross as BSTRs and
 * values cross as AcSmCustomPropertyValue interface pointers.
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
	
	
	/// <summary>
	/// The GUID must match the IID the COM object exposes, and the dual layout places IDispatch
	/// slots first.
	/// </summary>
	[ComImport()]
	[Guid("C263658F-EC23-4B2B-9AD1-5D591302589F")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmCustomPropertyBag : IAcSmPersist
	{
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// Properties are keyed by a BSTR name: GetProperty returns the value object for a name,
		/// and SetProperty stores a value object under a name.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyValue GetProperty([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetProperty([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);

		/// <summary>
		/// The enumerator is returned as an interface pointer and covers the bag's properties. It
		/// is the way to list names that aren't known in advance.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumProperty GetPropertyEnumerator();
	}
}
