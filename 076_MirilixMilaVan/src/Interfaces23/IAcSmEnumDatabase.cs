/*
 * Declares a COM enumerator whose Next yields one AcSmDatabase per call and whose Reset takes and
 * returns nothing. The Guid and member order must match the native vtable, or calls reach the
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
	[ComImport, Guid("E27D12D6-3DDC-4A6C-A9AF-14467AEB487B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumDatabase
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
