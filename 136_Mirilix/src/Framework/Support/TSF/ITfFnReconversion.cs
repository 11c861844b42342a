// ITfFnReconversion is Windows' own text-services (msctf) interface, a function extension of ITfFunction; declared
// here with the interface ID and method order of the Windows SDK (msctf.idl).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	/// <summary>
	/// The reconversion function of a text service: finds the range of text that can be
	/// converted again, and gives its candidates or reconverts it.
	/// </summary>
	[Guid("4CEA93C0-0A58-11D3-8DF0-00105A2799B5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFnReconversion : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void QueryRange([In, MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In, Out, MarshalAs(UnmanagedType.Interface)] ref ITfRange ppNewRange, [MarshalAs(UnmanagedType.Bool)] out bool pfConvertable);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetReconversion([In, MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [MarshalAs(UnmanagedType.Interface)] out ITfCandidateList ppCandList);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reconvert([In, MarshalAs(UnmanagedType.Interface)] ITfRange pRange);
	}
}
