// ITfSource is Windows' own text-services (msctf) interface; declared here with the interface ID and method order of
// the Windows SDK (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// Installs and removes advise sinks (event sinks) on a text-services object.
	/// </summary>
	[Guid("4EA48A35-60AE-446F-8FD6-E6A8D82459F7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfSource
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AdviseSink([In] ref Guid riid, [In, MarshalAs(UnmanagedType.Interface)] object punk, out uint pdwCookie);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnadviseSink([In] uint dwCookie);
	}
}
