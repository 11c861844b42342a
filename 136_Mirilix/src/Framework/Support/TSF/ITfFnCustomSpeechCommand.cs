/*
 * Declares a function object that gives a display name and accepts a speech command provider
 * object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("FCA6C349-A12F-43A3-8DD6-5A5A4282577B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFnCustomSpeechCommand : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// The provider is passed as a bare IUnknown, so any COM object can be handed in. The
		/// interfaces it must support are left to the callee.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetSpeechCommandProvider([In][MarshalAs(UnmanagedType.IUnknown)] object pspcmdProvider);
	}
}
