/*
 * Declares the COM interface for a system device-type language bar item. Its icon mode is written
 * and read as TF_DTLBI flags.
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
		[Guid("45672eb9-9059-46a2-838d-4530355f6a77")]
		public interface ITfSystemDeviceTypeLangBarItem
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetIconMode([In] TF_DTLBI dwFlags);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetIconMode(out TF_DTLBI pdwFlags);
		}
	}
}
