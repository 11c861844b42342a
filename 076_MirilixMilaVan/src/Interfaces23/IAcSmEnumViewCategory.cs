/*
 * Declares a COM enumerator whose Next yields one AcSmViewCategory per call and whose Reset takes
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
	[ComImport, Guid("B8C90893-71D6-4B47-9C57-2CD0CE5A86A6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumViewCategory
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmViewCategory Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
