/*
 * Declares the COM source that holds one sink per client and interface. A client registers with
 * AdviseSingleSink using its TfClientId and the sink's interface id, then removes the sink by
 * passing that same pair to UnadviseSingleSink.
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
		[Guid("73131f9c-56a9-49dd-b0ee-d046633f7528")]
		public interface ITfSourceSingle
		{
			/// <summary>
			/// punk crosses as IUnknown, so any managed object that the runtime exposes to COM can
			/// be passed as the sink.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void AdviseSingleSink([In][ComAliasName("TSF.TfClientId")] uint tid, [In] ref Guid riid, [In][MarshalAs(UnmanagedType.IUnknown)] object punk);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void UnadviseSingleSink([In][ComAliasName("TSF.TfClientId")] uint tid, [In] ref Guid riid);
		}
	}
}
