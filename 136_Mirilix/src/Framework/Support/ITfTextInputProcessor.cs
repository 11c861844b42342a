/*
 * Declares the COM contract a text input processor implements. Activate hands it the thread
 * manager and its client id, which later calls such as ITfSourceSingle.AdviseSingleSink take as
 * TfClientId. Deactivate ends that activation.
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
		[Guid("aa80e7f7-2021-11d2-93e0-0060b067b86e")]
		public interface ITfTextInputProcessor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Activate([In][MarshalAs(UnmanagedType.Interface)] ITfThreadMgr ptim, [In][ComAliasName("TSF.TfClientId")] uint tid);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void Deactivate();
		}
	}
}
