// ITfFunctionProvider is Windows' own text-services (msctf) interface, named by the function-provider enumerator
// (100_MirilixWindows/src/Support/TSF/IEnumTfFunctionProviders.cs) and by ITfThreadMgr.GetFunctionProvider; declared
// here with the interface ID and method order of the Windows SDK (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// Hands out a text service's function objects (ITfFunction and its extensions) by function GUID.
	/// </summary>
	[Guid("101D6610-0990-11D3-8DF0-00105A2799B5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFunctionProvider
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetType(out Guid pguid);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDescription([MarshalAs(UnmanagedType.BStr)] out string pbstrDesc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetFunction([In] ref Guid rguid, [In] ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
	}
}
