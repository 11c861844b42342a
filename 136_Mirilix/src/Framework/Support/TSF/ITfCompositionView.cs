/*
 * Gives read access to a composition without control over it. GetOwnerClsid names the text service
 * that owns it and GetRange returns the text it spans.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("D7540241-F9A1-4364-BEFC-DBCD2C4395B7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCompositionView
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetOwnerClsid(out Guid pclsid);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetRange([MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);
	}
}
