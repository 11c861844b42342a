/*
 * Declares a COM enumerator whose Next yields one IAcSmComponent per call and whose Reset takes
 * and returns nothing. The Guid and member order must match the native vtable, or calls reach the
 * wrong slot.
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
	[ComImport, Guid("30EE79ED-9CCC-4915-94F8-797F5387AD4D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumComponent
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmComponent Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
