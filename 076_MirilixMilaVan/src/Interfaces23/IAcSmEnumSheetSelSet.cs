/*
 * Declares a COM enumerator whose Next yields one AcSmSheetSelSet per call and whose Reset takes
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
	[ComImport, Guid("DBE55089-7128-4132-8FE3-14E61ABFF954")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumSheetSelSet
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetSelSet Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
