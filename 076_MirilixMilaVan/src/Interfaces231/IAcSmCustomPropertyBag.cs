/*
 * Gives managed code a COM interface onto a collection of properties looked up by name. It has the
 * twelve persistence slots first, then get, set and enumerate calls. Values go in and come out as
 * property-value objects passed as interface pointers. Reading or changing the data inside a value
 * therefore goes through the property-value interface, not through this bag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces231
{
	/// <summary>
	/// Attribute order has no effect. The Guid is the IID the runtime queries when an object is
	/// cast to this interface.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("DD8416A7-BAFF-4D67-8034-CD55295A2227")]
	public interface IAcSmCustomPropertyBag : IAcSmPersist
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
		/// The name crosses as a BSTR. The native object decides how an unknown name is reported,
		/// and a failing HRESULT arrives as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyValue GetProperty([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetProperty([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);

		/// <summary>
		/// The enumerator is a separate native object, and the bag itself does not implement
		/// IEnumerable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmEnumProperty GetPropertyEnumerator();
	}
}
