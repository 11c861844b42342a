/*
 * Presents one custom property value to managed code as a COM interface. It has the twelve
 * persistence slots, then a getter and setter for the value and for the flags. The value travels
 * as a VARIANT that the marshaler converts to and from a managed object. The flags travel as the
 * PropertyFlags enum.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces231
{
	[ComImport]
	[Guid("33FD0F50-73CF-4A1B-B4BB-AA93DC95B281")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmCustomPropertyValue : IAcSmPersist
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
		/// The VARIANT result is unwrapped into its managed equivalent: VT_BSTR becomes string,
		/// VT_I4 becomes int and VT_EMPTY becomes null.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue();

		/// <summary>
		/// The managed type chooses the VARIANT type. Passing 5 sends VT_I4, 5.0 sends VT_R8, "5"
		/// sends VT_BSTR and null sends VT_EMPTY. Callers therefore have to box the numeric type
		/// they mean.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetValue([In][MarshalAs(UnmanagedType.Struct)] object value);

		/// <summary>
		/// ComAliasName only records the type-library name of the enum, and the value crosses as
		/// its underlying integer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
		PropertyFlags GetFlags();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFlags([In][ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
	}
}
