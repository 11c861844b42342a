/*
 * Declares a sink the Text Services Framework calls to bracket context cleanup:
 * OnStartCleanupContext comes before the cleanup work and OnEndCleanupContext comes after it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("45C35144-154E-4797-BED8-D33AE7BF8794")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfCleanupContextDurationSink
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnStartCleanupContext();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void OnEndCleanupContext();
	}
}
