// ITfUIElement is Windows' own text-services (msctf) interface, the base of ITfCandidateListUIElement and
// ITfReadingInformationUIElement (declared in this part) and the element type of
// 100_MirilixWindows/src/Support/TSF/IEnumTfUIElements.cs; declared here with the interface ID and method order of
// the Windows SDK (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// A piece of text-service UI (candidate list, reading information) that the application may draw itself.
	/// </summary>
	[Guid("EA1EA137-19DF-11D7-A6D2-00065B84435C")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfUIElement
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDescription([MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetGUID(out Guid pguid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Show([In][MarshalAs(UnmanagedType.Bool)] bool bShow);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsShown([MarshalAs(UnmanagedType.Bool)] out bool pbShow);
	}
}
