/*
 * Declares a read-only COM view of a Text Services Framework property. Callers read its type GUID
 * and its owning context, enumerate the ranges it covers, and read its value over a range. Every
 * read of ranges or values needs an edit cookie.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("17d49a3d-f8b8-4b2f-b254-52319dd64c53")]
		public interface ITfReadOnlyProperty
		{
			/// <summary>
			/// Takes an out Guid, so it overloads object.GetType rather than hiding it. Only the
			/// call with an out argument reaches the native method.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetType(out Guid pguid);

			/// <summary>
			/// pTargetRange limits the enumeration to the ranges that overlap it.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void EnumRanges([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)] out IEnumTfRanges ppEnum, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pTargetRange);

			/// <summary>
			/// UnmanagedType.Struct marshals the native VARIANT to a managed object, so callers
			/// must cast the result to whatever type the property stores.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetValue([In][ComAliasName("TSF.TfEditCookie")] uint ec, [MarshalAs(UnmanagedType.Interface)][In] ITfRange pRange, [MarshalAs(UnmanagedType.Struct)] out object pvarValue);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetContext([MarshalAs(UnmanagedType.Interface)] out ITfContext ppContext);
		}
	}
}
