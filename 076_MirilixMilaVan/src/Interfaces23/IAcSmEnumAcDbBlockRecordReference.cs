/*
 * Declares a COM enumerator whose Next yields one AcSmAcDbBlockRecordReference per call and whose
 * Reset takes and returns nothing. The Guid and member order must match the native vtable, or
 * calls reach the wrong slot.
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
	[ComImport, Guid("AC40C1A2-93E9-43F6-8CC7-803C32BAC1D7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEnumAcDbBlockRecordReference
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbBlockRecordReference Next();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
	}
}
