/*
 * Declares a COM enumerator whose Next yields one AcSmSheetView per call and whose Reset takes and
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
	[ComImport, Guid("0DB9AAB3-091B-4180-B12A-C740F4A7D70B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumSheetView
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetView Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
