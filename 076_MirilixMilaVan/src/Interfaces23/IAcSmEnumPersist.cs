/*
 * Declares a COM enumerator whose Next yields one IAcSmPersist per call and whose Reset takes and
 * returns nothing. IAcSmDatabase.GetEnumerator hands out this type. Member order must match the
 * native vtable.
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
	[ComImport, Guid("FF0A1E3D-1BB1-43BF-826A-DEE8B7C91C8B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumPersist
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
