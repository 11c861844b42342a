/*
 * Declares the extended text input processor contract, which adds ActivateEx with TF_TMAE flags.
 * Activate and Deactivate are declared again ahead of it because a derived ComImport interface
 * gets no vtable slots from its base. Those first two slots must stay in ITfTextInputProcessor's
 * order.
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
		[Guid("6e4e2102-f9cd-433d-b496-303ce03a6507")]
		public interface ITfTextInputProcessorEx : ITfTextInputProcessor
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Activate([In][MarshalAs(UnmanagedType.Interface)] ITfThreadMgr ptim, [In][ComAliasName("TSF.TfClientId")] uint tid);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void Deactivate();

			/// <summary>
			/// It takes the same thread manager and client id as Activate, plus TF_TMAE flags
			/// describing how the processor is being activated.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void ActivateEx([In][MarshalAs(UnmanagedType.Interface)] ITfThreadMgr ptim, [In][ComAliasName("TSF.TfClientId")] uint tid, [In] TF_TMAE dwFlags);
		}
	}
}
