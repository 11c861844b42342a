/*
 * Declares the sink that is told, through its single method, when display attribute info has been
 * updated.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("AD56F402-E162-4F25-908F-7D577CF9BDA9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfDisplayAttributeNotifySink
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnUpdateInfo();
	}
}
