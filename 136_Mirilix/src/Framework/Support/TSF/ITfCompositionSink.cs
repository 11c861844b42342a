/*
 * Declares the callback through which a text service learns that one of its compositions was
 * ended. It receives that composition and a write cookie usable during the notification.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("A781718C-579A-4B15-A280-32B8577ACC5E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCompositionSink
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnCompositionTerminated([In][ComAliasName("TSF.TfEditCookie")] uint ecWrite,[In][MarshalAs(UnmanagedType.Interface)] ITfComposition pComposition);
	}
}
