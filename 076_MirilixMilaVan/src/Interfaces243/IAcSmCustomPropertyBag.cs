/*
 * Declares a COM interface for a store of AcSmCustomPropertyValue objects keyed by a BSTR name,
 * with a COM enumerator over its entries. The persistence members of IAcSmPersist are repeated
 * first, in their base order, because each declaration binds to the next native vtable slot. The
 * runtime supplies every body.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces243
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("C263658F-EC23-4B2B-9AD1-5D591302589F")]
	public interface IAcSmCustomPropertyBag : IAcSmPersist
	{
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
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

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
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
		/// A name that is absent or a duplicate is handled on the native side, and any failure
		/// reaches managed code as a COM exception.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		AcSmCustomPropertyValue GetProperty([In][MarshalAs(UnmanagedType.BStr)] string name);

		/// <summary>
		/// Arguments go in the order name, then value, to match the native slot: the name as a BSTR
		/// and the value as an interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetProperty([In][MarshalAs(UnmanagedType.BStr)] string name, [In][MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);

		/// <summary>
		/// Returns the enumerator as a COM interface pointer, not as a .NET IEnumerable.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IAcSmEnumProperty GetPropertyEnumerator();
	}
}
