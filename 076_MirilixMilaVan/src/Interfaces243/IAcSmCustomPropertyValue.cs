/*
 * Declares a COM interface for a single property value that pairs an arbitrary payload with a
 * PropertyFlags setting, after the repeated IAcSmPersist members. The payload crosses as a
 * VARIANT, so a managed string or int travels as the matching variant type and comes back boxed in
 * an object. The flags are a separate pair of calls, so setting the value leaves them untouched on
 * the managed side.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces243
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("1D9EF28C-01EF-49CB-AFBF-4A26EABC4728")]
	public interface IAcSmCustomPropertyValue : IAcSmPersist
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

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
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
		/// UnmanagedType.Struct on an object means VARIANT here, so the returned object's runtime
		/// type depends on the variant type the native side stores.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetValue([In][MarshalAs(UnmanagedType.Struct)] object value);

		/// <summary>
		/// ComAliasName only records the flags type's name in the type library; the enum itself is
		/// passed by value as its underlying integer.
		/// </summary>
		[return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
		[MethodImpl(MethodImplOptions.InternalCall)]
		PropertyFlags GetFlags();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFlags([In][ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
	}
}
