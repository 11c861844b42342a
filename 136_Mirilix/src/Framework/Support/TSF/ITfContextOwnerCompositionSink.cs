/*
 * Declares the sink a context owner implements so the framework can ask before a composition
 * starts, then report the composition's new ranges and its end.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("5F20AA40-B57A-4F34-96AB-3576F377CC79")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfContextOwnerCompositionSink
	{
		/// <summary>
		/// The owner returns its consent through pfOk, which is marshalled as a four-byte Win32
		/// BOOL rather than a one-byte bool.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnStartComposition([In][MarshalAs(UnmanagedType.Interface)] ITfCompositionView pComposition, [MarshalAs(UnmanagedType.Bool)] out bool pfOk);

		/// <summary>
		/// pRangeNew holds the range the composition now covers.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnUpdateComposition([In][MarshalAs(UnmanagedType.Interface)] ITfCompositionView pComposition, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pRangeNew);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnEndComposition([In][MarshalAs(UnmanagedType.Interface)] ITfCompositionView pComposition);
	}
}
