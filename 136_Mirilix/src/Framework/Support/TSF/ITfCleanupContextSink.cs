/*
 * Declares a sink that receives a context during cleanup together with a write edit cookie. The
 * implementer can use that cookie to change the context's text before cleanup completes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("01689689-7ACB-4E9B-AB7C-7EA46B12B522")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCleanupContextSink
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnCleanupContext([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite,[In][MarshalAs(UnmanagedType.Interface)] ITfContext pic);
	}
}
