/*
 * Controls an active composition. GetRange reports the text it covers, ShiftStart and ShiftEnd
 * move its boundaries to the given ranges, and EndComposition finishes it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("20168D64-5A8F-4A5A-B7BD-CFA29F4D0FD9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfComposition
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetRange([MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);

		/// <summary>
		/// Each changing call takes ecWrite, a write edit cookie. That cookie is valid only while
		/// the edit session that produced it is running.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftStart([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite,[In][MarshalAs(UnmanagedType.Interface)] ITfRange pNewStart);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShiftEnd([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite,[In][MarshalAs(UnmanagedType.Interface)] ITfRange pNewEnd);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void EndComposition([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite);
	}
}
