/*
 * Declares the COM sink through which a text services context reports a status change. The changed
 * context is passed in, along with flags kept as a raw uint.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[Guid("6b7d8d73-b267-4f69-b32e-1ca321ce4f45")]
		public interface ITfStatusSink
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void OnStatusChange([In][MarshalAs(UnmanagedType.Interface)] ITfContext pic, [In] uint dwFlags);
		}
	}
}
