/*
 * Declares the sink told when an edit transaction on a context starts and ends; the two calls
 * bracket the edits made in between.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("708FBF70-B520-416B-B06C-2C41AB44F8BA")]
	[ComImport]
	public interface ITfEditTransactionSink
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnStartEditTransaction([In][MarshalAs(UnmanagedType.Interface)] ITfContext pic);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnEndEditTransaction([In][MarshalAs(UnmanagedType.Interface)] ITfContext pic);
	}
}
