/*
 * Enumerates speech commands through COM interop, with Clone, Next, Reset and Skip as vtable slots
 * in declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("8C5DAC4F-083C-4B85-A4C9-71746048ADCA")]
	[ComConversionLoss]
	public interface IEnumSpeechCommands
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumSpeechCommands ppEnum);

		/// <summary>
		/// pSpCmds is a raw address passed by value, so the caller must supply the buffer and read
		/// the fetched entries out of it; pcFetched gives how many.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [Out] IntPtr pSpCmds, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
