/*
 * Declares a COM enumerator over named custom property values, where Reset takes and returns
 * nothing. Unlike the other enumerators, Next returns nothing and hands back two out values: the
 * name as a BSTR and the value as an interface pointer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;

namespace Mirilix.MilaVan.Interfaces23
{
	[ComImport, Guid("C8C41581-79D8-4980-ADB4-1C9D2951C0C8")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumProperty
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([MarshalAs(UnmanagedType.BStr), Out] out string propname, [MarshalAs(UnmanagedType.Interface), Out] out AcSmCustomPropertyValue ppValue);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
