/*
 * Declares a COM enumerator whose Next yields one IAcSmFileReference per call and whose Reset
 * takes and returns nothing. The Guid and member order must match the native vtable, or calls
 * reach the wrong slot.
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
	[ComImport, Guid("5CEADACF-042D-4C91-B12A-A92A64A241B1")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumFileReference
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmFileReference Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
