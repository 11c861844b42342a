// ITfFunction is Windows' own text-services (msctf) interface, the base of the function extensions declared beside
// it (ITfFnConfigure, ITfFnConfigureRegisterWord, ITfFnConfigureRegisterEudc, ITfFnAdviseText,
// ITfFnCustomSpeechCommand, ITfFnGetSAPIObject); declared here with the interface ID and method order of the Windows
// SDK (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// Base of every function object a text service offers through a function provider.
	/// </summary>
	[Guid("DB593490-098F-11D3-8DF0-00105A2799B5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);
	}
}
